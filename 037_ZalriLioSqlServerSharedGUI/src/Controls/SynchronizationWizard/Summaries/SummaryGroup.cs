/*
 * Base type for one titled group of sync actions. Subclasses supply the title and image and fill
 * SyncActions, which also drives the item-count label.
 */
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries
{
    public abstract class SummaryGroup
    {
        public List<ISyncAction> SyncActions { get; protected set; } = new List<ISyncAction>();

        public abstract string GroupTitle { get; }
        public abstract Image Image { get; }

        protected string GetItemsNumberLabel()
        {
            // Only counts above 1 use "items". The non-breaking space keeps the number and word
            // together, e.g. "(3 items)".
            var itemSuffix = SyncActions.Count > 1 ? "items" : "item";
            return $"({SyncActions.Count}\u00A0{itemSuffix})";
        }
    }
}
