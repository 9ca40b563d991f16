/*
 * Describes one file in the synchronization summary: the title is the file name, and the icon
 * comes from the object type when one is given.
 */
using System.Drawing;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries
{
    internal sealed class FilesSummaryGroup : SummaryGroup
    {
        public FilesSummaryGroup(IObjectTypeDescription createObjectType, string fileName)
        {
            ObjectType = createObjectType;
            GroupTitle = fileName;
        }
        public IObjectTypeDescription ObjectType { get; }
        public override string GroupTitle { get; }
        public override Image Image
        {
            get
            {
                // A null ObjectType is allowed; it falls back to the cached green 16x16 edit icon
                // instead.
                return ObjectType != null ? ObjectType.ObjectTypeImage : HoneycombImageCache.GetImage(HoneycombImage.edit_16x16, Hue.Green);
            }
        }
    }
}
