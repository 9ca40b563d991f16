using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The commit list of a database linked to a working folder (written from the callers): the
    /// objects whose live definition differs from the working base. The commit writes the ticked
    /// objects' scripts into the working folder and the working base; the folder has no version
    /// control, so the message is only remembered (the commit tab does that) and no revision comes
    /// back.
    /// </summary>
    internal sealed class LinkedFolderToCommitChangeSet : ToCommitChangeSet
    {
        private readonly LinkedFolderComparison m_Comparison;
        private readonly CompareDifferences m_SchemaDifferences;

        public LinkedFolderToCommitChangeSet(LinkedFolderComparison comparison)
        {
            m_Comparison = comparison;
            m_SchemaDifferences = new CompareDifferences(comparison.Compare(comparison.Live, comparison.WorkingBase));
            NumberOfFilteredObjects = comparison.AddChanges(Changes, m_SchemaDifferences.EngineDifferences, comparison.Compare(comparison.WorkingFolder, comparison.WorkingBase), true);
        }

        public override int NumberOfFilteredObjects { get; }

        public override IDatabaseConnection LiveDatabaseConnection => m_Comparison.DatabaseConnection;

        public override bool DoCaseSensitiveComparison => m_Comparison.Live.CaseSensitive;

        public override ICompareDifferences SchemaDifferences => m_SchemaDifferences;

        public override ICommitTask CheckInAndDispose(string logMessage, IWarningsAccepter warningsAccepter, IDependencyCallBacks dependencyCallBacks, IEngineOptions engineOptions)
        {
            // A conflict is committed only where the user keeps the database's version.
            var ticked = LinkedFolderComparison.Applied(Changes, ConflictResolution.KeepMine);
            var toBase = LinkedFolderComparison.WithSelectionOf(m_SchemaDifferences.EngineDifferences, ticked);
            var toFolder = LinkedFolderComparison.WithSelectionOf(m_Comparison.Compare(m_Comparison.Live, m_Comparison.WorkingFolder), ticked);
            Dispose();
            return new CommitTask(m_Comparison.DatabaseConnection,
                ("Write the scripts to the working folder", () => m_Comparison.WriteToFolder(toFolder, m_Comparison.WorkingFolderPath)),
                ("Update the working base", () => m_Comparison.WriteToFolder(toBase, m_Comparison.WorkingBasePath)));
        }
    }
}
