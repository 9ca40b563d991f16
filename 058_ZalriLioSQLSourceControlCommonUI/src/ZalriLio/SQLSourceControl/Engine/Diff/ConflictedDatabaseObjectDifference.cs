using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using CompareEngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// An object changed both in the database and in the working folder since the working base
    /// (written from the callers): it can be ticked once the user has chosen a side.
    /// </summary>
    internal sealed class ConflictedDatabaseObjectDifference : DatabaseObjectDifference, IConflictedDifference
    {
        public ConflictedDatabaseObjectDifference(Difference difference, bool databaseIsOne, CompareEngineOptions options)
            : base(difference, ChangeType.ChangedInScriptsFolderAndDatabase, databaseIsOne, options)
        {
        }

        public ConflictResolution ConflictResolution { get; set; }

        public override bool CanBeSelected => EngineUtils.IsResolved(ConflictResolution);

        public override bool RelatedToConflict => true;
    }
}
