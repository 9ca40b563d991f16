using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Syncronization;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser;
using ZalriLio.Shared.SQL.Server;
using ExecutionBlock = ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Services.BackupSettings;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;
using EngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
    /// <summary>
    /// The synchronization of one SQL Server comparison, over the engine's generation queues. The
    /// rows are the differences that are not equal; a row is included when its difference is
    /// Selected. The direction picks the target: LeftToRight deploys into the second data source.
    /// A scripts-folder target gets the engine's folder actions beside the script; any other
    /// target runs the script.
    /// </summary>
    public class SqlServerSynchronizationState : ISynchronizationState
    {
        private readonly Differences m_Differences;
        private readonly EngineOptions m_Options;
        private readonly IDataSource m_Target;
        private readonly Dictionary<Difference, SchemaDifferenceRow> m_Rows;
        private readonly ProjectBackupOptions m_BackupOptions = new ProjectBackupOptions();
        private ISynchronizationWizardPage m_BackupPage;

        public SqlServerSynchronizationState(SqlServerComparisonState comparison, SynchronizationDirection direction)
        {
            var project = ((SqlServerProject)comparison.Project).Project;
            m_Differences = comparison.Differences;
            m_Options = project.ComparisonOptions;
            Direction = direction;
            m_Target = direction == SynchronizationDirection.LeftToRight ? project.DataSource2 : project.DataSource1;
            m_Rows = m_Differences.Where(d => d.Type != DifferenceType.Equal).ToDictionary(d => d, d => new SchemaDifferenceRow(d, m_Options, direction));
        }

        /// <summary>The engine's runOnTwo: true when database 2 is the target.</summary>
        private bool RunOnTwo => Direction == SynchronizationDirection.LeftToRight;

        public System.Windows.Forms.IWin32Window WindowParent { get; set; }

        public IEnumerable<IDifferenceRow> SelectedDifferences => m_Rows.Values.Where(r => r.Include);

        public bool CanSaveSnapshot => m_Target is LiveDatabaseSource;

        public bool SaveSnapshot { get; set; }

        public FileInfo SaveSnapshotFileInfo { get; set; }

        public bool IncludeAllDependencies { get; set; } = true;

        public IDictionary<IDifferenceRow, IList<IDifferenceRow>> DependenciesToDisplay { get; private set; } =
            new Dictionary<IDifferenceRow, IList<IDifferenceRow>>();

        public IEnumerable<ISyncIssue> SyncIssues => Enumerable.Empty<ISyncIssue>();

        public EngineEdition TargetEngineEdition => EngineEdition.Unknown;

        public bool ShowDependencies => true;

        public SynchronizationDirection Direction { get; }

        public bool BackupTarget { get; set; }

        public SynchronizationAction SyncAction { get; set; }

        /// <summary>
        /// The step the wizard inserts when a backup of the target is asked for, made on first use;
        /// only a live database is backed up. What it sets in the backup options goes into the
        /// script (GenerateScriptActions).
        /// </summary>
        public ISynchronizationWizardPage BackupPage => !(m_Target is LiveDatabaseSource) ? null : m_BackupPage ?? (m_BackupPage = new Dialogs.SynchronizationWizard.SyncBackupPage(this, m_BackupOptions, m_Target,
            TargetEngineEdition, ObjectFactory.Get<IBackupSettingsService>(), CanSaveSnapshot));

        public bool IsGhostObject(IDifferenceRow differenceRow) => false;

        /// <summary>
        /// Each unselected difference that a selected one needs is listed with the selected rows
        /// that need it.
        /// </summary>
        public Task<bool> CalculateDependencies(SynchronizationAction syncAction, IProgress<string> message, CancellationToken token)
        {
            return Task.Run(() =>
            {
                var queues = new SqlGenerationQueueBuilder().ProcessDifferences(m_Differences, null, m_Options.Plus(EngineOptions.IncludeDependencies), RunOnTwo);
                var dependencies = new Dictionary<IDifferenceRow, IList<IDifferenceRow>>();
                foreach (var pair in queues.Dependencies.Where(p => p.Key.Selected && m_Rows.ContainsKey(p.Key)))
                {
                    foreach (var needed in pair.Value.Where(d => !d.Selected && m_Rows.ContainsKey(d)))
                    {
                        if (!dependencies.TryGetValue(m_Rows[needed], out var neededBy))
                            dependencies[m_Rows[needed]] = neededBy = new List<IDifferenceRow>();
                        neededBy.Add(m_Rows[pair.Key]);
                    }
                }
                DependenciesToDisplay = dependencies;
                return true;
            }, token);
        }

        public Task<IDeploymentResult> GenerateScriptActions(SynchronizationAction syncAction, IProgress<string> progress, CancellationToken cancel)
        {
            return Task.Run(() =>
            {
                var options = IncludeAllDependencies ? m_Options.Plus(EngineOptions.IncludeDependencies) : m_Options;
                var builder = new SqlGenerationQueueBuilder();
                if (BackupTarget)
                    builder.BackupOptions = m_BackupOptions;
                var queues = builder.ProcessDifferences(m_Differences, null, options, RunOnTwo);
                var script = queues.GenerateSql();
                ScriptSynchronizationActions folderActions = null;
                if (syncAction == SynchronizationAction.UpdateScriptsFolder)
                {
                    m_Differences.GetSourceAndTargetDatabase(RunOnTwo, out var source, out var target);
                    folderActions = queues.GenerateFolderSynchronizationActions(options, ((FolderDataSource)m_Target).DatabaseInformation,
                        source, target, FileNameGeneratorFactory.CreateFromDatabase(target)).ScriptSynchronizationActions;
                }
                return (IDeploymentResult)new SyncScript(script, new FolderOperations(folderActions));
            }, cancel);
        }

        /// <summary>
        /// A scripts folder gets the folder actions (checked first, so a file that can't be
        /// written stops them all); a live database runs the script, after the snapshot when one
        /// is asked for.
        /// </summary>
        public bool RunSynchronization(IDataSource dataSource, FileInfo snapshotFileInfo, IDeploymentResult syncScript)
        {
            var folderActions = ((FolderOperations)syncScript.FileOperations).ScriptActions;
            if (folderActions != null)
            {
                folderActions.Check();
                folderActions.Execute();
                return true;
            }

            if (snapshotFileInfo != null)
                m_Differences.GetTargetDatabase(RunOnTwo).SaveToDisk(snapshotFileInfo.FullName);
            var connection = ((LiveDatabaseSource)dataSource).ToConnectionProperties();
            new BlockExecutor().ExecuteBlock(syncScript.DeploymentScript.ExecutionBlock, connection.ServerName, connection.DatabaseName,
                connection.IntegratedSecurity, connection.UserName, connection.Password);
            return true;
        }

        /// <summary>
        /// The deployment script of the row's difference alone (the engine's single-difference
        /// path), found by the row's object names and type.
        /// </summary>
        public ExecutionBlock GetObjectScript(IDifferenceRow row)
        {
            var difference = m_Differences.First(d => d.ObjectIn1?.FullyQualifiedName == row.LFullyQualifiedName
                && d.ObjectIn2?.FullyQualifiedName == row.RFullyQualifiedName && (d.ObjectIn1 ?? d.ObjectIn2).ObjectType == (row.LeftObjectType ?? row.RightObjectType));
            return new SqlGenerationQueueBuilder().ProcessDifferences(m_Differences, difference, m_Options, RunOnTwo).GenerateSql().ExecutionBlock;
        }

        public Task<bool> FindSyncIssues(IProgress<string> message, CancellationToken token) => Task.FromResult(true);

        public IEnumerable<IResolutionType> GetResolutions() => Enumerable.Empty<IResolutionType>();

        /// <summary>The engine's scripts-folder actions (null for any other target), one file an object.</summary>
        private sealed class FolderOperations : IFileOperations
        {
            public FolderOperations(ScriptSynchronizationActions scriptActions)
            {
                ScriptActions = scriptActions;
            }

            public ScriptSynchronizationActions ScriptActions { get; }

            public IEnumerable<ISyncFileAction> Actions =>
                ScriptActions?.SynchronizationActions.Values.Select(a => new FileAction(a)) ?? Enumerable.Empty<ISyncFileAction>();

            public void Dispose()
            {
            }

            private sealed class FileAction : ISyncFileAction
            {
                private readonly ScriptSynchronizationAction m_Action;

                public FileAction(ScriptSynchronizationAction action)
                {
                    m_Action = action;
                }

                public ObjectType ObjectType => m_Action.DatabaseObjectType;

                public string FileName => m_Action.FileName;
            }
        }
    }
}
