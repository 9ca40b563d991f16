/*
 * Supplies sample data for the designer: three summary groups built from fixed fake actions and a
 * fake table row, so the details panel can be previewed. The two object groups show both title
 * paths, a named object and "No object", and the modification group shows an action-type title.
 */
using System.Drawing;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Images;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries.ViewModels
{
    class DesignTimeSummaryDetailsViewModel : SummaryDetailsViewModel
    {
        public DesignTimeSummaryDetailsViewModel()
        {
            // Each group gets its own three actions, so the titles read "[dbo].[MyTable] (3
            // items)", "No object (3 items)" and "Create tables (3 items)". With AtoB and RExists
            // true, the right-side name is used.
            SummaryGroups = new SummaryGroup[]
                                {
                                    new ObjectSummaryGroup(new DesignTimeDbObject(), SynchronizationDirection.AtoB, GetActions()),
                                    new ObjectSummaryGroup(null, SynchronizationDirection.AtoB, GetActions()),
                                    new ModificationSummaryGroup("Create tables", Images.ImageResources.modification_new, GetActions())
                                };
        }

        /// <summary>
        /// Returns a new array on each call, so the groups do not share action instances.
        /// </summary>
        private static DesignTimeSyncAction[] GetActions()
        {
            return new[]
                       {
                           new DesignTimeSyncAction(),
                           new DesignTimeSyncAction(),
                           new DesignTimeSyncAction()
                       };
        }

        /// <summary>
        /// Fake action with an empty type and no top-level difference. Only Description carries
        /// text for the item lines.
        /// </summary>
        private class DesignTimeSyncAction : ISyncAction
        {
            public Image ActionImage
            {
                get { throw new System.NotImplementedException(); }
            }

            public string ActionType
            {
                get { return string.Empty; }
            }

            public string Description
            {
                get { return "This is a sync action which should be displayed under the summary group heading"; }
            }

            public IDifferenceRow TopLevelDifference
            {
                get { return null; }
            }
        }

        /// <summary>
        /// Fake difference row for the same table on both sides, so both exist and either side's
        /// name gives the same title. Include can be written and defaults to true.
        /// </summary>
        private class DesignTimeDbObject : IDifferenceRow
        {
            public bool LExists
            {
                get { return true; }
            }

            public string LOwner
            {
                get { return "dbo"; }
            }

            public string LName
            {
                get { return "MyTable" ; }
            }

            public string LFullyQualifiedName
            {
                get { return "[dbo].[MyTable]"; }
            }

            public ObjectType? LeftObjectType
            {
                get { return ObjectType.Table; }
            }

            public bool RExists
            {
                get { return true; }
            }

            public string ROwner
            {
                get { return "dbo"; }
            }

            public string RName
            {
                get { return "MyTable"; }
            }

            public string RFullyQualifiedName
            {
                get { return "[dbo].[MyTable]"; }
            }

            public ObjectType? RightObjectType
            {
                get { return ObjectType.Table; }
            }

            public bool IsMigrations
            {
                get { return false; }
            }

            public bool Include { get; set; } = true;
        }
    }
}
