using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;

namespace ZalriLio.SQLSourceControl.Engine.Diff.IDifferences
{
    /// <summary>
    /// A change of the pre-deployment or post-deployment script of the scripts folder.
    /// </summary>
    public class PrePostScriptDifference : IDifference
    {
        public PrePostScriptDifference(PresentableObjectType objectType, string objectName, ChangeType changeType)
        {
            ObjectType = objectType;
            ObjectName = objectName;
            ChangeType = changeType;
        }

        public string OwnerName => string.Empty;

        public string ObjectName { get; }

        public bool Selected { get; set; }

        public bool CanBeSelected => true;

        /// <summary>
        /// The scripts are files of the working folder, changed by the user running the add-in.
        /// </summary>
        public AssociatedUser AssociatedUser { get; } = new AssociatedUser(AssociatedUserState.Success, true);

        public PresentableObjectType ObjectType { get; }

        public ChangeType ChangeType { get; }

        public bool RelatedToConflict => false;

        public System.Collections.Generic.IEnumerable<IDifference> RelatedChanges => new IDifference[0];

        /// <summary>
        /// The difference names the script only, without its text, so there are no rows to show.
        /// </summary>
        public System.Collections.Generic.List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString> GetComparisonStrings(out System.Collections.Generic.List<ObjectDifferencePane.ComparisonRegion> collapsedRegions)
        {
            collapsedRegions = new System.Collections.Generic.List<ObjectDifferencePane.ComparisonRegion>();
            return new System.Collections.Generic.List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString>();
        }
    }
}
