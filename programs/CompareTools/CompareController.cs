using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using ZalriLio.SQLToolsUI.Synchronization;

namespace CompareTools
{
    /// <summary>
    /// One project's comparison, run by the engine (073): both data sources are read into
    /// databases (a scripts folder, a snapshot, a live database or a backup through its connection)
    /// and the first is compared with the second, with the project's options.
    /// </summary>
    internal sealed class CompareController : IController
    {
        private CompareProject m_Project;
        private Database m_Database1, m_Database2;
        private EngineComparison m_Comparison;
        private Work m_Work;
        private long m_Options;

        public CompareController(CompareProject project)
        {
            m_Project = project;
        }

        /// <summary>
        /// The owner mappings come from a comparison; none is made until one runs.
        /// </summary>
        public IMappableObject DefaultMappings => null;

        public IMappableObject Mappings { get; set; }

        public IMappableObject GetMappings() => Mappings;

        public IMappableObject CloneMappings(IMappableObject mappings) => mappings;

        public void ReplayMappings(IMappableObject mappings, List<SelectTableEvent> userActions)
        {
            m_Project.Inner.SelectTableActions.Clear();
            m_Project.Inner.SelectTableActions.AddRange(userActions);
        }

        public List<SelectTableEvent> UserActions => m_Project.Inner.SelectTableActions;

        public IProject Project => m_Project;

        public long Options => m_Options;

        public void RefreshOptions(IList<IOption> options, long newValues)
        {
            m_Options = newValues;
        }

        public string ProjectDirectory { get; set; }

        /// <summary>
        /// The script of one difference is made by the synchronization wizard's executor; this
        /// controller keeps none of its own.
        /// </summary>
        public ExecutionBlock GetMigrationSQL(IDifference d) => null;

        public IComparison Comparison => m_Comparison;

        /// <summary>
        /// The higher of the two databases' versions.
        /// </summary>
        public SQLVersion ServerVersion => m_Database1 == null ? default(SQLVersion)
            : (SQLVersion)Math.Max((int)m_Database1.ServerMajorVersion, (int)m_Database2.ServerMajorVersion);

        public bool DoNotSave { get; set; }

        public DialogResult RefreshComparison(ZalriLio.SQLToolsUI.MainForm.MainForm mainForm, bool afterSync, ref bool hideDialog)
        {
            return Compare();
        }

        /// <summary>
        /// The program has no commands of its own beyond AppCommands'.
        /// </summary>
        public void CustomMessage(string command, ref object state)
        {
        }

        /// <summary>
        /// Registers and compares the project's two data sources; OK when the comparison was made,
        /// which the main window then shows when this is the current project's controller.
        /// </summary>
        public DialogResult CompareNow(Form form, Rectangle desktopBounds, bool newDataSources)
        {
            DialogResult result = Compare();
            if (result == DialogResult.OK && ApplicationConfiguration.Controller == this) {
                ApplicationConfiguration.MainForm.NewComparisonCreated(newDataSources);
            }
            return result;
        }

        private DialogResult Compare()
        {
            if (!m_Project.IsValid) {
                return DialogResult.Cancel;
            }
            DisposeDatabases();
            ZalriLio.DalbeBex.Engine.Options options = m_Project.Inner.ComparisonOptions;
            m_Database1 = Read(m_Project.DataSource1, options);
            m_Database2 = Read(m_Project.DataSource2, options);
            m_Comparison = new EngineComparison(m_Database1.CompareWith(m_Database2, options));
            m_Project.LastCompared = DateTime.Now;
            return DialogResult.OK;
        }

        private static Database Read(IDataSource source, ZalriLio.DalbeBex.Engine.Options options)
        {
            var database = new Database();
            if (source is FolderDataSource) {
                database.Register(((FolderDataSource)source).Path, ((FolderDataSource)source).DatabaseInformation, options);
            } else if (source is SourceControlDataSource) {
                // The revision's scripts as the source control page exported them.
                database.Register(((SourceControlDataSource)source).ExportFolder, null, options);
            } else if (source is SnapshotSource) {
                database.LoadFromDisk(((SnapshotSource)source).FileName, options);
            } else if (source is BackupDatabaseSource) {
                database.Register(((BackupDatabaseSource)source).ToConnectionProperties(), options);
            } else {
                database.Register(((LiveDatabaseSource)source).ToConnectionProperties(), options);
            }
            return database;
        }

        public void ChangeProject(IProject p)
        {
            m_Project = (CompareProject)p;
        }

        public void ChangeProjectSynchronizationDirection()
        {
            m_Project.ChangeSynchronizationDirection();
        }

        public IProject ActiveProject => m_Project;

        public string ActiveProjectFilename => m_Project.FileName;

        /// <summary>
        /// The wizard over the comparison; a synchronization it made is compared again when its
        /// option says so.
        /// </summary>
        public void ShowSyncWizard()
        {
            using (var wizard = new SynchronizationWizard()) {
                if (wizard.ShowDialog(ApplicationConfiguration.MainForm) == DialogResult.OK && wizard.GetExecutor().DataSourcesRecomparedAfterSync) {
                    object none = null;
                    AppCommands.ExecuteCommand("Refresh", ref none);
                }
            }
        }

        private bool RunOnTwo => m_Project.Direction == UISyncDirection.From1To2;

        private IDataSource Target => RunOnTwo ? m_Project.DataSource2 : m_Project.DataSource1;

        /// <summary>
        /// The engine's work over the selected differences, in the project's direction: every
        /// target gets its script and messages, a scripts folder target its file actions too. Gives
        /// the number of selected objects.
        /// </summary>
        internal int CreateActions()
        {
            var options = m_Project.Inner.ComparisonOptions;
            m_Work = new Work();
            m_Work.ProcessDifferences(m_Comparison.Differences, null, options, RunOnTwo);
            m_Work.GenerateSql(m_Comparison.Differences, null, options, RunOnTwo);
            if (Target is FolderDataSource) {
                m_Work.GenerateFolderSynchronizationActions(m_Comparison.Differences, null, options, RunOnTwo, ((FolderDataSource)Target).DatabaseInformation);
            }
            int selected = 0;
            foreach (Difference difference in m_Comparison.Differences) {
                if (difference.Selected) selected++;
            }
            return selected;
        }

        /// <summary>
        /// Writes the actions into the target folder (checked first), or runs the script on the
        /// target database.
        /// </summary>
        internal void Synchronize()
        {
            if (Target is FolderDataSource) {
                m_Work.ScriptSynchronizationActions.Check();
                m_Work.ScriptSynchronizationActions.Execute();
            } else {
                ConnectionProperties target = TargetDatabase.ConnectionProperties;
                new ZalriLio.DalbeBex.Engine.BlockExecutor().ExecuteBlock(m_Work.ExecutionBlock, target.ServerName, target.DatabaseName, target.IntegratedSecurity, target.UserName, target.Password);
            }
        }

        public Database TargetDatabase => m_Project.Direction == UISyncDirection.From1To2 ? m_Database2 : m_Database1;

        /// <summary>
        /// The synchronization script and its messages, made by CreateActions (the wizard's
        /// executor); none before it runs.
        /// </summary>
        public ExecutionBlock DirectedExecutionBlock => m_Work?.ExecutionBlock as ExecutionBlock;

        public ZalriLio.DalbeBex.Engine.Messages DirectedWarnings => ToMessages(m_Work?.Warnings);

        /// <summary>
        /// Every message of the work, by object: the engine's result keeps as plain messages only those
        /// of no severity, and its actions ("Creating …", "Altering …") each carry one.
        /// </summary>
        public ZalriLio.DalbeBex.Engine.Messages DirectedMessages => ToMessages(m_Work?.Messages.Concat(m_Work.Warnings));

        private static ZalriLio.DalbeBex.Engine.Messages ToMessages(IEnumerable<ZalriLio.Shared.ComparisonInterfaces.Deployment.IDeploymentMessage> messages)
        {
            var list = new ZalriLio.DalbeBex.Engine.Messages();
            foreach (var message in messages ?? new ZalriLio.Shared.ComparisonInterfaces.Deployment.IDeploymentMessage[0]) {
                list.Add(message);
            }
            return list;
        }

        /// <summary>
        /// Files are checked out by source control, which this program does not drive.
        /// </summary>
        public ZalriLio.DalbeBex.Engine.Messages GetCheckOutFileWarnings(Form parent) => new ZalriLio.DalbeBex.Engine.Messages();

        /// <summary>
        /// A live database's changes run in a transaction; files written to a folder do not.
        /// </summary>
        public bool SqlProviderCanRollBackOnFailure =>
            (m_Project.Direction == UISyncDirection.From1To2 ? m_Project.DataSource2 : m_Project.DataSource1) is LiveDatabaseSource;

        public BackupBeforeSyncController BackupBeforeSyncController { get; set; }

        /// <summary>
        /// A scripts folder's file actions come from the synchronization wizard; none before it.
        /// </summary>
        public SortedDictionary<string, ScriptSynchronizationAction> SortedActions =>
            new SortedDictionary<string, ScriptSynchronizationAction>(m_Work?.ScriptSynchronizationActions?.SynchronizationActions ?? new Dictionary<string, ScriptSynchronizationAction>());

        public bool MappingConfigChanged { get; set; }

        /// <summary>
        /// The project dialog needs nothing beyond 087's own pages.
        /// </summary>
        public void InitializeProjectConfigurationForm(ProjectConfigurationForm pcf)
        {
        }

        /// <summary>
        /// The comparison runs in CompareNow: no tasks wait.
        /// </summary>
        public ProgressExecResult RunPendingTasks(IProgressTaskExecutor executor) => ProgressExecResult.Completed;

        /// <summary>
        /// A copy of the project, for a cancelled edit to go back to.
        /// </summary>
        public object SavedState => ApplicationConfiguration.ProjectUtilities.Clone(m_Project);

        public void DiscardSavedState(object savedState)
        {
        }

        public void RestoreSavedState(object savedState)
        {
            m_Project = (CompareProject)savedState;
        }

        /// <summary>
        /// The comparison runs on the caller's thread, so nothing is left to wait for.
        /// </summary>
        public void WaitTillCancel()
        {
        }

        /// <summary>
        /// The comparison's project is the project itself: nothing to copy back.
        /// </summary>
        public void UpdateOriginalProject()
        {
        }

        public void Dispose()
        {
            DisposeDatabases();
        }

        private void DisposeDatabases()
        {
            m_Comparison = null;
            if (m_Database1 != null) {
                m_Database1.Dispose();
                m_Database2.Dispose();
                m_Database1 = m_Database2 = null;
            }
        }

        /// <summary>
        /// A made comparison: the engine's differences.
        /// </summary>
        internal sealed class EngineComparison : IComparison
        {
            public EngineComparison(Differences differences)
            {
                Differences = differences;
            }

            public Differences Differences { get; }

            public bool AllObjectsIdentical => Differences == null || Differences.AreAllEqual;

            public void Dispose()
            {
            }
        }
    }
}
