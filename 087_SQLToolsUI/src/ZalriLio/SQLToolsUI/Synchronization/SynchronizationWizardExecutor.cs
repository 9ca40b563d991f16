using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.SQL;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.Synchronization

{
    /// <summary>
    /// Holds the wizard's sync choices. It loads them from saved options on construction, and most
    /// setters write back to SavedApplicationOptions so the next wizard run starts with the same
    /// choices.
    /// </summary>
    public abstract class SynchronizationWizardExecutor
    {
        /// <summary>
        /// Format for the timestamp in autosave file names. It is always 13 characters (8 digits, a
        /// hyphen, 4 digits), so trimming for length never depends on the time.
        /// </summary>
        protected const string FILENAME_DATETIME_PATTERN = "yyyyMMdd-HHmm";

        BackupAction _targetBackupAction;
        SynchronizationAction _syncAction;
        ViewerType _viewerType;

        bool _recompareAfterSync;
        bool _backupTargetDB;

        bool _autoSaveScript;
        FileInfo _autoSaveScriptFilename;

        bool _launchFolderInExplorer;
        ScriptEncodingType _scriptEncodingType;

        int _objectSyncCount;

        /// <summary>
        /// Set this property to True, if the custom order or use drop/create should change.
        /// </summary>
        protected abstract bool ForceSyncScriptGeneration { set; }

        /// <summary>
        /// Flag used to inidicate whether dependencies have been calculated.
        /// </summary>
        protected abstract bool CalculatedDependencies { get; set; }

        /// <summary>
        /// Flag used to inidicate whether the action list has been calculated.
        /// </summary>
        protected abstract bool CreatedActions { get; set; }

        /// <summary>
        /// Whether the synchronization should happen against a database source control
        /// database or not.
        /// </summary>
        public abstract bool CheckOutFromSourceControl { get; set; }

        /// <summary>
        /// True, all necessary dependencies will be synchronized
        /// </summary>
        public abstract bool IncludeDependencies { get; set; }

        /// <summary>
        /// Align the dependencies for the selected projects.
        /// </summary>
        /// <returns>An appropriate DialogResult for the operation. Possible values are OK (all OK), Abort (something
        /// significant failed) and Ignore (something minor failed, and the error was ignored).</returns>
        public abstract DialogResult CalculateDependencies(Form parent);

        /// <summary>
        /// The filename of the snapshot to be created and written to.
        /// </summary>
        public abstract FileInfo SnapshotFilename { get; set; }

        /// <summary>
        /// Generates a fileinfo for where the snapshot file should be stored. This is a calculated property coming off the
        /// ApplicationConfiguration otherwise, and should reflect the current state of the app.
        /// </summary>
        protected abstract FileInfo GetSnapshotFileInfo();

        /// <summary>
        /// Create a list of the actions to take.
        /// </summary>
        /// <returns>An appropriate DialogResult for the operation. Possible values are OK (all OK), Abort (something
        /// significant failed) and Ignore (something minor failed, and the error was ignored).</returns>
        public abstract DialogResult CreateActionList(Form parent);

        /// <summary>
        /// Perform the necessary synchronizations.
        /// </summary>
        /// <returns>An appropriate DialogResult for the operation. Possible values are OK (all OK), Abort (something
        /// significant failed) and Ignore (something minor failed, and the error was ignored).</returns>
        protected abstract DialogResult PerformSynchronization(
            
            ApplicationHandling.IController c, 
            Form ParentForm, 
            HelpEventHandler helpHandler,
                WorkerThreadExceptionEvent handler,
                ref bool AutoQuitDialog);
        #region Constructors
        /// <summary>
        ///  Constructor taking the host for r controls so that we can respond to its events.
        /// </summary>
        /// <param name="syncWizard">The control hosting the sync comparison control.</param>
        protected SynchronizationWizardExecutor(SynchronizationWizard syncWizard)
        {
            // Both handlers are attached before Initialize, which needs Controller.Project with
            // both data sources set, because the default autosave path reads their names.
            syncWizard.Closed += new EventHandler(OnClosed);
            syncWizard.Cancelled += new EventHandler<EventArgs>(onCancelled);
            Initialize();
        }

        void onCancelled(object sender, EventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Want to be able to clean up any UI state after cancellation of the wizard.
        /// </summary>
        protected virtual void Cancel()
        {
        }


        /// <summary>
        /// Create a concrete executor to handle the filegroup. 
        /// </summary>
        public virtual FilesSummaryGroup GetFileSummaryGroupForUnknownType(Object obj)
        {
            // Returns null by default; subclasses override it to handle their own types.
            return null;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Performs the bulk of the initialization of internal sync state
        /// </summary>
        void Initialize()
        {
            _targetBackupAction = ApplicationConfiguration.SavedApplicationOptions.BackupTargetType;
            _syncAction = ApplicationConfiguration.SavedApplicationOptions.SyncAction;
            _viewerType = ApplicationConfiguration.SavedApplicationOptions.ViewerType;

            _recompareAfterSync = ApplicationConfiguration.SavedApplicationOptions.RecompareAfterSync;
            _backupTargetDB = ApplicationConfiguration.SavedApplicationOptions.BackupTargetDB;

            _autoSaveScript = ApplicationConfiguration.SavedApplicationOptions.AutoSaveSQLScripts;
            _launchFolderInExplorer = ApplicationConfiguration.SavedApplicationOptions.LaunchFolderInExplorer;
            _scriptEncodingType = ApplicationConfiguration.SavedApplicationOptions.ScriptEncodingType;

            this._autoSaveScriptFilename = GetDefaultAutoSaveFile();
        }
        #endregion Initialization


        #region UI Wizard convenience properties
        /// <summary>
        /// The current validated target database for the user.
        /// </summary>
        public static IDataSource Target
        {
            get
            {
                // When Direction is Right, the target is DataSource1; any other direction makes
                // DataSource2 the target. Controller.Project must not be null.
                if(ApplicationConfiguration.Controller.Project.Direction == UISyncDirection.From2To1) 
				{
                    return ApplicationConfiguration.Controller.Project.DataSource1;
                } else
				{
                    return ApplicationConfiguration.Controller.Project.DataSource2;
                }
            }
        }

        /// <summary>
        /// Whether a backup of the target database can be made.
        /// </summary>
        public static bool CanDoBackup
        {
            get
            {
                // The null check on Project must stay first: && short-circuits, so Target is never
                // evaluated without a project. Backup is offered only for a live database on
                // Sql70.
                return ApplicationConfiguration.Controller.Project != null && (Target is LiveDatabaseSource) && ApplicationConfiguration.Controller.TargetDatabase.ServerMajorVersion == ZalriLio.Shared.SQL.Server.SQLVersion.SQL7;

            }
        }

        /// <summary>
        ///  Target can be used for synchronization
        /// </summary>
        public static bool CanSynchronize
        {
            get
            {
                return (Target is LiveDatabaseSource || Target is FolderDataSource);
            }
        }

        /// <summary>
        /// Flag indicates whether we're synchronizing to a folder or not.
        /// </summary>
        public bool SynchronizeToFolder
        {
            get
            {
                // True only for a folder target with the sync action. DoSync skips the script
                // autosave in this case.
                return (Target is FolderDataSource
                    && _syncAction == SynchronizationAction.SynchronizeDatabases);
            }
        }

        /// <summary>
        /// Whether the target of the sync is a folder.
        /// </summary>
        public bool FolderDestination
        {
            get
            {
                return (Target is FolderDataSource);
            }
        }

        /// <summary>
        /// Whether the sync should be followed by showing the destination folder in explorer.
        /// </summary>
        public bool LaunchFolderInExplorer
        {
            get
            {
                return _launchFolderInExplorer;
            }
            set
            {
                ApplicationConfiguration.SavedApplicationOptions.LaunchFolderInExplorer = value;
                this._launchFolderInExplorer = value;
            }
        }

        /// <summary>
        /// The Encoding type of the synchronization script.
        /// </summary>
        public ScriptEncodingType ScriptEncodingType
        {
            get
            {
                return _scriptEncodingType;
            }
            set
            {
                ApplicationConfiguration.SavedApplicationOptions.ScriptEncodingType = value;
                this._scriptEncodingType = value;
            }
        }

        /// <summary>
        /// Called when the wizard is closed.
        /// </summary>
        void OnClosed(object sender, EventArgs e)
        {
            // Clears the forced script generation on close so the next run of the wizard does not
            // inherit it.
            ForceSyncScriptGeneration = false;
        }


        /// <summary>
        /// Recalculate the path to use for autosaving sync scripts.
        /// </summary>
        /// <returns>The filename to use</returns>
        internal static FileInfo GetDefaultAutoSaveFile()
        {
            return ComputeSynchronizeScriptPath(
                CleanFilename(ApplicationConfiguration.Controller.Project.DataSource1.DatabaseName),
                CleanFilename(ApplicationConfiguration.Controller.Project.DataSource2.DatabaseName)
                );
        }
        /// <summary>
        /// Computes a filename to use for autosaving of the scripts.
        /// </summary>
        /// <param name="d1name">The name of the database on the left</param>
        /// <param name="d2name">The name of the database on the right</param>
        private static FileInfo ComputeSynchronizeScriptPath(string d1name, string d2name)
        {

            StringBuilder filename = new StringBuilder();
            // The location is concatenated without adding a separator, so it must already end with
            // one. The AutoSaveScriptFilename setter stores it with a trailing backslash.
            filename.Append(ApplicationConfiguration.SavedApplicationOptions.AutoSaveSyncScriptLocation);
            filename.Append( CleanFilename(ApplicationConfiguration.Controller.Project.DataSource1.ServerName) );
            filename.Append( "." );
            filename.Append( d1name );
            filename.Append( "-" );
            filename.Append( CleanFilename(ApplicationConfiguration.Controller.Project.DataSource2.ServerName) );
            filename.Append( "." );
            filename.Append( d2name );
            filename.Append( "-" );
            filename.Append( CleanFilename(DateTime.Now.ToString(FILENAME_DATETIME_PATTERN)) );
            filename.Append(".sql");

            // Worked example: a 270-character path gives extraChars = 11. The longer database name
            // is cut by 11 and the path is rebuilt, so the second pass yields exactly 259 and the
            // recursion stops.
            int extraChars = filename.Length - 259; // filename max is 259, +2 for other things 

            if (extraChars > 0 && (d1name.Length > 0 || d2name.Length > 0))
            {
                //shorten the DB names in the file name by the extraChars ammount total rounded up
                if(d1name.Length <= d2name.Length)
                {
                    // The longer of the two names is trimmed; on a tie the right-hand name is
                    // trimmed.
                    return ComputeSynchronizeScriptPath(d1name, d2name.Substring(0, Math.Max(0, d2name.Length - extraChars)));
                } else
                {
                    return ComputeSynchronizeScriptPath(d1name.Substring(0, Math.Max(0, d1name.Length - extraChars)), d2name);
                }
            }

            return new FileInfo(filename.ToString());
        }

        /// <summary>
        /// How to view the results of the sync.
        /// </summary>
        public ViewerType ViewerType
        {
            get
            {
                return _viewerType;
            }
            // Unlike the other options, this value is not written back to the saved settings.
            set
            {
                _viewerType = value;
            }
        }



        /// <summary>
        /// What to do for the sync.
        /// </summary>
        public SynchronizationAction SyncAction
        {
            get
            {
                return _syncAction;
            }
            set
            {
                _syncAction = value;
                ApplicationConfiguration.SavedApplicationOptions.SyncAction = value;
                // For a folder target, changing the action clears the computed dependencies and
                // actions so they are rebuilt. Script generation is forced only when the script
                // will be opened in the external editor.
                if (Target is FolderDataSource)
                {
                    ForceSyncScriptGeneration = (value == SynchronizationAction.LaunchExternalSQLEditor);
                    CalculatedDependencies = false;
                    CreatedActions = false;
                }
            }
        }

        /// <summary>
        /// Whether or not to do a backup or a snapshot for the target database.
        /// </summary>
        public bool BackupOrSnapshotTarget
        {
            get
            {
                // The saved choice is combined with whether the current target can be backed up. A
                // stored true therefore reads false for a target that cannot be backed up, while
                // the setter keeps the raw choice.
                return _backupTargetDB && ApplicationConfiguration.ComponentSettings.ValidDataSourceToBackup(Target);
            }
            set
            {
                _backupTargetDB = value;
                ApplicationConfiguration.SavedApplicationOptions.BackupTargetDB = value;
            }
        }

        /// <summary>
        /// Whether or not to recompare after sync.
        /// </summary>
        public bool DataSourcesRecomparedAfterSync
        {
            get
            {
                return _recompareAfterSync;
            }
            set
            {
                _recompareAfterSync = value;
                ApplicationConfiguration.SavedApplicationOptions.RecompareAfterSync = value;
            }
        }


        /// <summary>
        /// Whether or not to autosave the scripts
        /// </summary>
        public bool AutoSaveScript
        {
            get
            {
                return this._autoSaveScript;
            }
            set
            {
                ApplicationConfiguration.SavedApplicationOptions.AutoSaveSQLScripts = value;
                this._autoSaveScript = value;
            }
        }

        /// <summary>
        /// The path of the auto save script..
        /// </summary>
        public FileInfo AutoSaveScriptFilename
        {
            get
            {
                return this._autoSaveScriptFilename;
            }
            set
            {
                // A trailing backslash is added because ComputeSynchronizeScriptPath appends the
                // file name directly to this location. A null value throws NullReferenceException
                // here.
                ApplicationConfiguration.SavedApplicationOptions.AutoSaveSyncScriptLocation = value.DirectoryName + "\\";
                this._autoSaveScriptFilename = value;
            }
        }

        /// <summary>
        /// The number of objects to sync during the synchronization step.
        /// </summary>
        public int ObjectSyncCount
        {
            get { return _objectSyncCount; }
            set { _objectSyncCount = value; }
        }

        /// <summary>
        /// The actual backup action for the target.
        /// </summary>
        public BackupAction TargetBackupAction
        {
            get
            {
                return _targetBackupAction;
            }
            set
            {
                _targetBackupAction = value;
                ApplicationConfiguration.SavedApplicationOptions.BackupTargetType = value;
            }
        }
        #endregion

        /// <summary>
        /// Run the selected sync action once all the options are filled in.
        /// </summary>
        public DialogResult RunSyncAction(Form parent, WorkerThreadExceptionEvent exceptionHandler)
        {
            // Abort is returned for any action the switch does not handle, and when the external
            // editor fails to launch.
            var result = DialogResult.Abort;

            switch (_syncAction)
            {
                case SynchronizationAction.SynchronizeDatabases:
                    result = SynchronizeDatabases(parent, exceptionHandler);
                    // Explorer is opened only after a successful sync to a folder with the option
                    // turned on.
                    if (result == DialogResult.OK && this.FolderDestination && this.LaunchFolderInExplorer)
                    {
                        LaunchFolderInExplorerPostSync();
                    }
                    break;
                case SynchronizationAction.LaunchExternalSQLEditor:
                    if (LaunchExternalSqlEditor(parent))
                        result = DialogResult.OK;
                    break;
            }

            return result;
        }

        /// <summary>
        /// After the sync, launch a folder in explorer.
        /// </summary>
        static void LaunchFolderInExplorerPostSync()
        {
            // Nothing happens for an empty folder path. A launch failure is shown to the user and
            // not rethrown.
            if (Target is FolderDataSource)
            {
                FolderDataSource databasFolderDataSource = (FolderDataSource)Target;
                if (!string.IsNullOrEmpty(databasFolderDataSource.Path))
                {
                    try
                    {
                        System.Diagnostics.Process.Start("explorer.exe", databasFolderDataSource.Path);
                    }
                    catch (Exception)
                    {
                        UsefulFunctions.ShowErrorMessageBox("Can't launch folder in Explorer");
                    }
                }

            }
        }

        /// <summary>
        /// Performs the validation of the backup/snapshot/sync and then actually kicks off the synchronization to the folder or database.
        /// </summary>
        DialogResult SynchronizeDatabases(Form parent, WorkerThreadExceptionEvent exceptionHandler)
        {
            // A target that can't be changed (a snapshot) is refused before anything is asked.
            if (!CanSynchronize)
            {
                ShowFailureMessageBox(parent, Strings.SyncTargetCannotBeSynchronized());
                return DialogResult.Abort;
            }

            // The confirmation form is disposed before the sync starts. Any result other than OK
            // cancels without syncing.
            using (var form = new ConfirmSynchronization(ApplicationConfiguration.Controller, this))
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return DialogResult.Cancel;
                }
            }

            return DoSync(parent, exceptionHandler);
        }

        DialogResult DoSync(Form parent, WorkerThreadExceptionEvent exceptionHandler)
        {
            // The autosave runs before the sync, so a failed save cancels the sync.
            if (!SynchronizeToFolder && this._autoSaveScript && !SaveScriptToAutoSaveLocation())
            {
                return DialogResult.Cancel;
            }

            // The target is backed up first when the backup page asked for it: its schema saved
            // as a snapshot to the page's file, or the server's own backup.
            if (BackupOrSnapshotTarget)
            {
                if (TargetBackupAction == BackupAction.Snapshot)
                {
                    ApplicationConfiguration.Controller.TargetDatabase.SaveToDisk(GetSnapshotFileInfo().FullName);
                }
                else
                {
                    BackupBeforeSyncController.DoBackup();
                }
            }

            // Passed by ref so the progress dialog can change the auto-hide choice, which is then
            // saved.
            bool AutoQuitDialog = ApplicationConfiguration.SavedApplicationOptions.AutoHideSyncProgressBar;
            DialogResult tempResult = this.PerformSynchronization(ApplicationConfiguration.Controller, parent, null, exceptionHandler, ref AutoQuitDialog);
            ApplicationConfiguration.SavedApplicationOptions.AutoHideSyncProgressBar = AutoQuitDialog;

            return tempResult;
        }

        /// <summary>
        /// Displayes a standard fail message box.
        /// </summary>
        protected static void ShowFailureMessageBox(IWin32Window parent, string message)
        {
            MessageBox.Show(parent, message, ApplicationConfiguration.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Saves the script to the autosave location. Ensures that the path exists before
        /// saving the script, and shows a message box if the path creation fails, or the
        /// script save fails.
        /// </summary>
        private bool SaveScriptToAutoSaveLocation()
        {

            try
            {
                // A failure to create the directory is reported here and returns false, which
                // cancels the sync in DoSync.
                if (!System.IO.Directory.Exists(ApplicationConfiguration.SavedApplicationOptions.AutoSaveSyncScriptLocation))
                {
                    System.IO.Directory.CreateDirectory(ApplicationConfiguration.SavedApplicationOptions.AutoSaveSyncScriptLocation);
                }
            }
            catch (Exception eX)
            {
                MessageBox.Show(eX.Message, ApplicationConfiguration.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            DialogResult tempResult = UsefulFunctions.SaveSQL(_autoSaveScriptFilename.FullName, ApplicationConfiguration.SavedApplicationOptions.DefaultEncoding, ApplicationConfiguration.Controller.DirectedExecutionBlock);

            return tempResult == DialogResult.OK;
        }


        static bool LaunchExternalSqlEditor(IWin32Window parent)
        {
            // Starts empty so the failure message can be built even when creating the temp file
            // throws.
            string fileName = string.Empty;
            try
            {
                fileName = ApplicationConfiguration.TemporaryFileManager
                    .GetNewTempFile(String.Empty, "sql", false, true);

                UsefulFunctions.SaveSQL(fileName,
                                        ApplicationConfiguration.SavedApplicationOptions.DefaultEncoding,
                                        ApplicationConfiguration.Controller.DirectedExecutionBlock);
            }
            catch
            {
                UsefulFunctions.ShowErrorMessageBox("Failed to save SQL to file " + fileName);
                return false;
            }

            // A folder target has no connection, so the editor gets null connection properties.
            ConnectionProperties connectionProperties = (Target is FolderDataSource) ? null : ApplicationConfiguration.Controller.TargetDatabase.ConnectionProperties; 

            return UsefulFunctions.LaunchExternalSQLEditor(parent, fileName, connectionProperties, true);
        }

        /// <summary>
        /// Clean the filename
        /// </summary>
        protected static string CleanFilename(string strIn)
        {
            // Keeps only word characters, dots and hyphens. For example, "SQL01\INST" becomes
            // "SQL01INST". A null input throws ArgumentNullException.
            return Regex.Replace(strIn, @"[^\w\.-]", "");
        }
    }
}
