using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The undo list of a database linked to a working folder (written from the callers): the live
    /// changes since the working base. The undo runs on the live database the script that takes the
    /// ticked objects back to the working base, which stays as it is.
    /// </summary>
    internal sealed class LinkedFolderToRevertChangeSet : ToRevertChangeSet
    {
        private readonly LinkedFolderComparison m_Comparison;
        private readonly CompareDifferences m_SchemaDifferences;
        private readonly IStatusHandlerFactory m_StatusHandlerFactory;

        public LinkedFolderToRevertChangeSet(LinkedFolderComparison comparison, IStatusHandlerFactory statusHandlerFactory)
        {
            m_Comparison = comparison;
            m_StatusHandlerFactory = statusHandlerFactory;
            m_SchemaDifferences = new CompareDifferences(comparison.Compare(comparison.Live, comparison.WorkingBase));
            // Undoing goes back to the working base whatever the folder holds: no change is a conflict here.
            NumberOfFilteredObjects = comparison.AddChanges(Changes, m_SchemaDifferences.EngineDifferences, null, true);
        }

        public override int NumberOfFilteredObjects { get; }

        public override IDatabaseConnection LiveDatabaseConnection => m_Comparison.DatabaseConnection;

        public override bool DoCaseSensitiveComparison => m_Comparison.Live.CaseSensitive;

        public override ICompareDifferences SchemaDifferences => m_SchemaDifferences;

        // The live database is database 1 of these differences, so the script runs on it; only the
        // listed changes the user ticked are undone. The undo is handed no warnings accepter, so none is asked.
        public override ICancellableOperationWithPostTask GetCancellableRevert() =>
            new CancellableOperationWithPostTask("Undo changes", status =>
                m_Comparison.DeployToLive(LinkedFolderComparison.WithSelectionOf(m_SchemaDifferences.EngineDifferences, LinkedFolderComparison.Applied(Changes, ConflictResolution.None)),
                    false, SourceControlOperation.RevertFromSourceControl, null), m_StatusHandlerFactory);
    }
}
