/*
 * Describes the state a synchronization wizard works on: the selected differences, whether and
 * where to save a snapshot, dependency inclusion, detected sync issues, direction, target engine
 * edition, backup choice and the chosen action. Its asynchronous steps take a progress reporter
 * for status text and a cancellation token, and resolve to a bool or a deployment result.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.Shared.SQL.Server;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
    public interface ISynchronizationState
    {
        System.Windows.Forms.IWin32Window WindowParent { get; set; }

        IEnumerable<IDifferenceRow> SelectedDifferences { get; }

        bool CanSaveSnapshot { get; }

        bool SaveSnapshot { get; set; }
        FileInfo SaveSnapshotFileInfo { get; set; }

        bool IncludeAllDependencies { get; set; }

        /// <summary>
        /// Maps each difference row to the list of difference rows shown as its dependencies.
        /// </summary>
        IDictionary<IDifferenceRow, IList<IDifferenceRow>> DependenciesToDisplay { get; }

        IEnumerable<ISyncIssue> SyncIssues { get; }

        EngineEdition TargetEngineEdition { get; }

        bool ShowDependencies { get; }

        SynchronizationDirection Direction { get; }

        bool BackupTarget { get; set; }

        SynchronizationAction SyncAction { get; set; }

        ISynchronizationWizardPage BackupPage { get; }

        bool IsGhostObject(IDifferenceRow differenceRow);

        Task<bool> CalculateDependencies(SynchronizationAction syncAction, System.IProgress<string> message,
            CancellationToken token);

        Task<IDeploymentResult> GenerateScriptActions(SynchronizationAction syncAction, System.IProgress<string> progress,
            CancellationToken cancel);

        /// <summary>
        /// Runs synchronously, and takes a script of the same IDeploymentResult type that
        /// GenerateScriptActions produces.
        /// </summary>
        bool RunSynchronization(IDataSource dataSource, FileInfo snapshotFileInfo, IDeploymentResult syncScript);

        Task<bool> FindSyncIssues(System.IProgress<string> message, CancellationToken token);

        IEnumerable<IResolutionType> GetResolutions();
    }
}
