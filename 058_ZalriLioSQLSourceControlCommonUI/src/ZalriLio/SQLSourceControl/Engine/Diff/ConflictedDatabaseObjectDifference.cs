using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using CompareEngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// An object changed both in the database and in the working folder since the working base
    /// (written from the callers): it can be ticked once the user has chosen a side. The choice is
    /// kept in the database's store, as the lists are fetched anew on each refresh.
    /// </summary>
    internal sealed class ConflictedDatabaseObjectDifference : DatabaseObjectDifference, IConflictedDifference
    {
        private readonly ConflictResolutionStore m_Resolutions;
        private readonly string m_ObjectKey;

        public ConflictedDatabaseObjectDifference(Difference difference, bool databaseIsOne, CompareEngineOptions options, ConflictResolutionStore resolutions, string objectKey)
            : base(difference, ChangeType.ChangedInScriptsFolderAndDatabase, databaseIsOne, options)
        {
            m_Resolutions = resolutions;
            m_ObjectKey = objectKey;
        }

        public ConflictResolution ConflictResolution
        {
            get => m_Resolutions[m_ObjectKey];
            set => m_Resolutions[m_ObjectKey] = value;
        }

        public override bool CanBeSelected => EngineUtils.IsResolved(ConflictResolution);

        public override bool RelatedToConflict => true;
    }
}
