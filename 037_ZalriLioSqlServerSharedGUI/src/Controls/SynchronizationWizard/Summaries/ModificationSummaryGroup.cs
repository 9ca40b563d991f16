/*
 * Groups the sync actions that share one action type. The title is that type followed by the item
 * count, e.g. "Create tables (3 items)", and the image is the one passed in.
 */
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries
{
    internal sealed class ModificationSummaryGroup : SummaryGroup
    {
        public ModificationSummaryGroup(string actionType, Image actionImage, IEnumerable<ISyncAction> actions)
        {
            Image = actionImage;
            // SyncActions must be filled before the title is built, because GetItemsNumberLabel
            // counts it.
            SyncActions = new List<ISyncAction>(actions);

            GroupTitle = actionType + " " + GetItemsNumberLabel();
        }

        public override string GroupTitle { get; }

        public override Image Image { get; }
    }
}
