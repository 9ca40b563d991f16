using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The get-latest list of a database linked to a working folder (written from the callers):
    /// the objects whose working-folder definition differs from the working base. Getting them
    /// runs on the live database the script that brings the ticked objects to the folder's, then
    /// brings the working base up to date for them.
    /// </summary>
    internal sealed class LinkedFolderToRetrieveChangeSet : ToRetrieveChangeSet
    {
        private readonly LinkedFolderComparison m_Comparison;
        private readonly CompareDifferences m_SchemaDifferences;
        private readonly IStatusHandlerFactory m_StatusHandlerFactory;

        public LinkedFolderToRetrieveChangeSet(LinkedFolderComparison comparison, IStatusHandlerFactory statusHandlerFactory)
        {
            m_Comparison = comparison;
            m_StatusHandlerFactory = statusHandlerFactory;
            m_SchemaDifferences = new CompareDifferences(comparison.Compare(comparison.WorkingFolder, comparison.WorkingBase));
            NumberOfFilteredObjects = comparison.AddChanges(Changes, m_SchemaDifferences.EngineDifferences, comparison.Compare(comparison.Live, comparison.WorkingBase), false);
        }

        public override int NumberOfFilteredObjects { get; }

        public override IDatabaseConnection LiveDatabaseConnection => m_Comparison.DatabaseConnection;

        public override bool DoCaseSensitiveComparison => m_Comparison.Live.CaseSensitive;

        public override ICompareDifferences SchemaDifferences => m_SchemaDifferences;

        public override ICancellableOperationWithPostTask GetCancellableRetrieve(IWarningsAccepter warningsAccepter, IDependencyCallBacks dependencyCallBacks, IEngineOptions engineOptions) =>
            new CancellableOperationWithPostTask("Get latest", status =>
            {
                // A conflict is got only where the user takes source control's version.
                var ticked = LinkedFolderComparison.Applied(Changes, ConflictResolution.TakeSource);
                var toLive = LinkedFolderComparison.WithSelectionOf(m_Comparison.Compare(m_Comparison.WorkingFolder, m_Comparison.Live), ticked);
                // The user's refusal of the engine's warnings cancels the get, as a cancel would.
                if (!m_Comparison.DeployToLive(toLive, true, SourceControlOperation.GetFromSourceControl, warningsAccepter))
                {
                    status.CancelOperation();
                    return;
                }
                m_Comparison.WriteToFolder(LinkedFolderComparison.WithSelectionOf(m_SchemaDifferences.EngineDifferences, ticked), m_Comparison.WorkingBasePath);
            }, m_StatusHandlerFactory);
    }
}
