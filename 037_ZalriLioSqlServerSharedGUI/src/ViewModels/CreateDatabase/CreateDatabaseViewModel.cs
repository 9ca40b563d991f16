/*
 * Backs a create-database dialog. LoadDefaults fetches creation defaults from the server on a
 * worker thread, then ExecRestoreDefaults fills the server name, database name, collation and file
 * list from them. Renaming the database rewrites each file's name and logical name unless the user
 * has edited it, which is tracked through each file's Original and Default values.
 * PopulateCollationsIfNeeded lists the server's collations once over a copy of the source
 * connection pointed at master, and ExecCreateDatabase sends the name, collation and file list to
 * the creator service with a cancellable token. IsWorking, IsCreating and LoadingErrorDetails gate
 * the create command, and failures are shown through ErrorDetails instead of being rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation;
using ZalriLio.SqlServer.SharedGUI.Utils;
using Microsoft.Data.SqlClient;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.CreateDatabase
{
    public class CreateDatabaseViewModel : INotifyPropertyChanged
    {
        static readonly string DEFAULT_LOG_FILEGROUP = "";
        /// <summary>
        /// Filegroup given to row-data files that AddDatabaseFile or ExecRestoreDefaults adds
        /// themselves.
        /// </summary>
        static readonly string DEFAULT_DATA_FILEGROUP = "PRIMARY";
        readonly DelegateCommand m_AddFile;
        readonly DelegateCommand m_Cancel;
        readonly DelegateCommand m_CreateDatabase;
        readonly IDatabaseCreatorService m_DatabaseCreatorService;
        readonly IDialogService m_DialogService;
        readonly IFileNameSanitizer m_FileNameSanitizer;
        readonly IMessageBoxPresenterService m_MessageBoxPresenterService;
        readonly DelegateCommand m_RemoveFile;
        readonly DelegateCommand m_RestoreDefaults;
        readonly RedactedString m_SourceConnectionProperties;
        readonly RedactedString m_TargetConnectionProperties;
        /// <summary>
        /// Replaced on every ExecCreateDatabase attempt, so ExecCancel cancels only the latest
        /// attempt. The initial instance lets Cancel run before any attempt has been made.
        /// </summary>
        CancellationTokenSource m_CancelSource = new CancellationTokenSource();
        string m_CollationName;
        /// <summary>
        /// Null until LoadDefaults succeeds. AddDatabaseFile, ExecRestoreDefaults,
        /// PopulateCollationsIfNeeded and UpdateDefaults (once files exist) all read it.
        /// </summary>
        DatabaseCreationInformation m_CreationInfo;
        string m_DatabaseName;
        MessageBoxViewModel m_ErrorDetails;
        bool m_HasPopulatedCollations;
        bool m_IsCreating;
        /// <summary>
        /// Set while a collation query is awaited, so a second call returns at once instead of
        /// adding the list twice.
        /// </summary>
        bool m_IsPopulatingCollations;
        bool m_IsWorking;
        MessageBoxViewModel m_LoadingErrorDetails;
        DatabaseFileViewModel m_SelectedItem;
        string m_ServerName;
        bool m_ServerSupportsFiletypes;
        string m_WorkingMessage;

        public CreateDatabaseViewModel(IDialogService dialogService,
            IDatabaseCreatorService databaseCreatorService,
            IMessageBoxPresenterService messageBoxPresenterService,
            IFileNameSanitizer fileNameSanitizer,
            RedactedString sourceConnectionString,
            RedactedString targetConnectionString)
        {
            m_DialogService = dialogService;
            m_DatabaseCreatorService = databaseCreatorService;
            m_MessageBoxPresenterService = messageBoxPresenterService;
            m_FileNameSanitizer = fileNameSanitizer;
            m_SourceConnectionProperties = sourceConnectionString;
            m_TargetConnectionProperties = targetConnectionString;

            // Create is enabled only when idle, with a non-empty name and no loading error.
            // LoadingErrorDetails is set only by a failed LoadDefaults and is never cleared here,
            // so that failure keeps Create disabled.
            m_CreateDatabase = new AsyncDelegateCommand(async obj =>
                {
                    await ExecCreateDatabase();
                },
                obj => (!IsCreating && !IsWorking && !string.IsNullOrEmpty(DatabaseName) && LoadingErrorDetails == null));
            m_Cancel = new DelegateCommand(obj => ExecCancel(), obj => true);
            m_AddFile = new DelegateCommand(AddDatabaseFile);
            // Only editable files can be removed. ExecRestoreDefaults marks the first rows file
            // and the first log file non-editable, so those two always stay in the list.
            m_RemoveFile = new DelegateCommand(obj => DatabaseFiles.Remove(SelectedItem),
                obj => SelectedItem != null && SelectedItem.IsEditable);
            m_RestoreDefaults = new DelegateCommand(ExecRestoreDefaults);
        }

        public ObservableCollectionEx<string> Collations { get; } = new ObservableCollectionEx<string>();

        public ObservableCollection<DatabaseFileViewModel> DatabaseFiles { get; } = new ObservableCollection<DatabaseFileViewModel>();

        /// <summary>
        /// File rows hold references to these instances, found by FirstOrDefault on FileTypeOption.
        /// A file's type is therefore one of these three objects and matches them by reference.
        /// </summary>
        public ObservableCollection<FileTypeViewModel> FileTypes { get; } = new ObservableCollection<FileTypeViewModel>
        {
            new FileTypeViewModel(DatabaseFile.FileTypeOption.Rows, "Rows Data"),
            new FileTypeViewModel(DatabaseFile.FileTypeOption.Filestream, "Filestream"),
            new FileTypeViewModel(DatabaseFile.FileTypeOption.Log, "Log")
        };

        public ICommand CreateDatabase
        {
            get { return m_CreateDatabase; }
        }

        public ICommand Cancel
        {
            get { return m_Cancel; }
        }

        public ICommand AddFile
        {
            get { return m_AddFile; }
        }

        public ICommand RemoveFile
        {
            get { return m_RemoveFile; }
        }

        public ICommand RestoreDefaults
        {
            get { return m_RestoreDefaults; }
        }

        /// <summary>
        /// Empty until LoadDefaults has stored the creation information.
        /// </summary>
        public string DatabaseDefaultCollation
        {
            get
            {
                if (m_CreationInfo != null)
                {
                    return m_CreationInfo.DefaultCollation;
                }
                return "";
            }
        }

        public string ServerName
        {
            get { return m_ServerName; }
            set
            {
                if (value == m_ServerName)
                {
                    return;
                }
                m_ServerName = value;
                OnPropertyChanged();
            }
        }

        public string DatabaseName
        {
            get { return m_DatabaseName; }
            set
            {
                if (value == m_DatabaseName)
                {
                    return;
                }
                // Files are renamed before the field changes. The rename uses the stored default
                // database name and each file's own defaults, not the previous value of this
                // property. With no files, nothing happens.
                UpdateDefaults(value);
                m_DatabaseName = value;
                OnPropertyChanged();
                // Whether the name is empty is part of the create command's condition, so the
                // button state is refreshed here.
                m_CreateDatabase.RaiseCanExecuteChanged();
            }
        }

        public string CollationName
        {
            get { return m_CollationName; }
            set
            {
                if (value == m_CollationName)
                {
                    return;
                }
                m_CollationName = value;
                OnPropertyChanged();
            }
        }

        public DatabaseFileViewModel SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                if (Equals(value, m_SelectedItem))
                {
                    return;
                }
                m_SelectedItem = value;
                OnPropertyChanged();
                // Removal depends on the selection being editable, so the button state is
                // refreshed here.
                m_RemoveFile.RaiseCanExecuteChanged();
            }
        }

        public bool HasPopulatedCollations
        {
            get { return m_HasPopulatedCollations; }
            set
            {
                if (value == m_HasPopulatedCollations)
                {
                    return;
                }
                m_HasPopulatedCollations = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This setter does not refresh the create command. Callers that change it raise
        /// CanExecuteChanged themselves.
        /// </summary>
        public bool IsWorking
        {
            get { return m_IsWorking; }
            set
            {
                if (value == m_IsWorking)
                {
                    return;
                }
                m_IsWorking = value;
                OnPropertyChanged();
            }
        }

        public bool ServerSupportsFiletypes
        {
            get { return m_ServerSupportsFiletypes; }
            set
            {
                if (value == m_ServerSupportsFiletypes)
                {
                    return;
                }
                m_ServerSupportsFiletypes = value;
                OnPropertyChanged();
            }
        }

        public string WorkingMessage
        {
            get { return m_WorkingMessage; }
            set
            {
                if (value == m_WorkingMessage)
                {
                    return;
                }
                m_WorkingMessage = value;
                OnPropertyChanged();
            }
        }

        public bool IsCreating
        {
            get { return m_IsCreating; }
            set
            {
                if (value == m_IsCreating)
                {
                    return;
                }
                m_IsCreating = value;

                // Both commands are refreshed before PropertyChanged, so bound buttons see the new
                // state when the view reacts.
                m_Cancel.RaiseCanExecuteChanged();
                m_CreateDatabase.RaiseCanExecuteChanged();

                OnPropertyChanged();
            }
        }

        public MessageBoxViewModel ErrorDetails
        {
            get { return m_ErrorDetails; }
            set
            {
                if (value == m_ErrorDetails)
                {
                    return;
                }
                m_ErrorDetails = value;
                OnPropertyChanged();
            }
        }

        public MessageBoxViewModel LoadingErrorDetails
        {
            get { return m_LoadingErrorDetails; }
            set
            {
                if (Equals(value, m_LoadingErrorDetails))
                {
                    return;
                }
                m_LoadingErrorDetails = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Must complete successfully before the other members are used, because it is the only
        /// place m_CreationInfo is set. On failure the error goes to LoadingErrorDetails,
        /// Collations stays empty, and the form keeps its blank values.
        /// </summary>
        public async Task LoadDefaults()
        {
            try
            {
                IsWorking = true;
                WorkingMessage = "Loading settings from server";

                m_CreationInfo = await Task.Run(() => m_DatabaseCreatorService.GenerateDatabaseCreationInformation(m_SourceConnectionProperties,
                    m_TargetConnectionProperties));

                // The default collation goes in first. PopulateCollationsIfNeeded later skips it,
                // so it appears only once and at the top.
                Collations.Add(m_CreationInfo.DefaultCollation);

                // Reuses the Restore Defaults command body to fill the form from the freshly
                // loaded information.
                ExecRestoreDefaults(null);
            }
            catch (Exception loadingErrorException)
            {
                LoadingErrorDetails = m_MessageBoxPresenterService.GetErrorDetails(loadingErrorException);
            }
            finally
            {
                IsWorking = false;

                // Because we are setting LoadingErrorDetails in calling this asynchronous update id does not force and UI change event to the Create button.
                m_CreateDatabase.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Appends an editable rows file in the data filegroup, placed under the default data path
        /// and named after the current database name. For example, the name Orders gives logical
        /// name Orders and file Orders.mdf. Needs LoadDefaults to have succeeded first.
        /// </summary>
        public void AddDatabaseFile(object param)
        {
            var defaultFile = new DatabaseFileViewModel(
                m_FileNameSanitizer,
                DatabaseName,
                FileTypes.FirstOrDefault(ftvm => ftvm.FileTypeOption == DatabaseFile.FileTypeOption.Rows),
                DEFAULT_DATA_FILEGROUP,
                m_CreationInfo.DefaultDataPath,
                DatabaseName + ".mdf",
                true);
            DatabaseFiles.Add(defaultFile);
        }

        /// <summary>
        /// Sets the busy flags, sends the current form to the creator service, and closes the
        /// dialog with true on success. Any exception, including cancellation, lands in
        /// ErrorDetails and re-enables Create. The finally block clears both flags on either path.
        /// </summary>
        public async Task ExecCreateDatabase()
        {
            try
            {
                ErrorDetails = null;

                // Built before the busy flags are set. If the source connection string can't be
                // parsed, the exception goes to ErrorDetails with the flags still false.
                RedactedString connectionProperties = CreateConnectionToMaster();

                IsWorking = true;
                IsCreating = true;
                WorkingMessage = "Creating database";

                // Strips a parenthesised note from the chosen collation, e.g.
                // "Latin1_General_CI_AS (default)" becomes "Latin1_General_CI_AS".
                string modifiedCollationName = RemoveInformationMessageFromCollationName(CollationName);

                m_CancelSource = new CancellationTokenSource();

                // Copies each row's current values into a new DatabaseFileToCreate list, so edits
                // made during the await don't reach the request.
                var databaseFilesToCreate = DatabaseFiles.Select(df =>
                        new DatabaseFileToCreate(df.LogicalName, df.FileType.FileTypeOption, df.Filegroup, df.FilePath, df.FileName))
                    .ToList();

                await m_DatabaseCreatorService.CreateDatabase(connectionProperties, DatabaseName, modifiedCollationName, databaseFilesToCreate, m_CancelSource.Token);

                IsWorking = false;
                // Success closes with true; ExecCancel closes with false.
                m_DialogService.Close(true);
            }
            catch (Exception e)
            {
                // Create becomes clickable again once the finally block clears IsCreating. The
                // explicit refresh also covers IsWorking, whose setter doesn't do it.
                ErrorDetails = m_MessageBoxPresenterService.GetErrorDetails(e);
                m_CreateDatabase.RaiseCanExecuteChanged();
            }
            finally
            {
                IsWorking = false;
                IsCreating = false;
            }
        }

        /// <summary>
        /// Loads the server's collation list once per view model. The HasPopulatedCollations and
        /// m_IsPopulatingCollations flags turn repeat and overlapping calls into no-ops. Assumes
        /// LoadDefaults succeeded, since the filter reads the default collation from
        /// m_CreationInfo.
        /// </summary>
        public async Task PopulateCollationsIfNeeded()
        {
            if (HasPopulatedCollations || m_IsPopulatingCollations)
            {
                return;
            }
            m_IsPopulatingCollations = true;

            try
            {
                ErrorDetails = null;
                RedactedString connectionProperties = CreateConnectionToMaster();

                var items = await Task.Run(() => m_DatabaseCreatorService.ListCollations(connectionProperties));

                // Skips the default collation already added by LoadDefaults. A server list of A,
                // B, C with default B leaves Collations as B, A, C.
                Collations.AddRange(items.Where(c => c != m_CreationInfo.DefaultCollation));

                HasPopulatedCollations = true;
            }
            catch (Exception e)
            {
                ErrorDetails = m_MessageBoxPresenterService.GetErrorDetails(e);
                m_CreateDatabase.RaiseCanExecuteChanged();
            }

            // Reached after success and after a caught error alike. After an error
            // HasPopulatedCollations stays false, so a later call tries again.
            m_IsPopulatingCollations = false;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [DoNotCaptureVariables]
        static string GetServerName(RedactedString connectionString)
        {
            if (connectionString == null)
            {
                return null;
            }

            var sqlConnectionStringBuilder = new SqlConnectionStringBuilder(connectionString.UnredactedString());
            return sqlConnectionStringBuilder.DataSource;
        }

        /// <summary>
        /// Cancels the token of the current or latest creation attempt, then closes the dialog with
        /// false without waiting for the service to stop.
        /// </summary>
        void ExecCancel()
        {
            m_CancelSource.Cancel();
            m_DialogService.Close(false);
        }

        /// <summary>
        /// Resets the form to the loaded defaults and rebuilds the file list. The first rows file
        /// and the first log file from the defaults become non-editable, and later ones editable.
        /// If the defaults lack either kind, a non-editable one is added, named after the default
        /// database name.
        /// </summary>
        void ExecRestoreDefaults(object obj)
        {
            ServerName = GetServerName(m_SourceConnectionProperties);
            // Going through the property runs UpdateDefaults on the current files, but they are
            // cleared on the next line anyway.
            DatabaseName = m_CreationInfo.DefaultDbName;
            CollationName = m_CreationInfo.DefaultCollation;
            DatabaseFiles.Clear();

            // An empty default log path sets ServerSupportsFiletypes to false and returns with the
            // file list empty. Creation then sends no files.
            ServerSupportsFiletypes = !string.IsNullOrEmpty(m_CreationInfo.DefaultLogPath);
            if (!ServerSupportsFiletypes)
            {
                return;
            }

            // A file is non-editable when it is the first of its kind to be added. With defaults
            // Rows, Rows, Log, the flags are false, true, false.
            foreach (DatabaseFile dbFile in m_CreationInfo.DefaultDbFiles)
            {
                bool dbFileIsEditable = true;
                if (dbFile.FileType == DatabaseFile.FileTypeOption.Rows &&
                    DatabaseFiles.All(df => df.FileType.FileTypeOption != DatabaseFile.FileTypeOption.Rows))
                {
                    dbFileIsEditable = false;
                }
                if (dbFile.FileType == DatabaseFile.FileTypeOption.Log &&
                    DatabaseFiles.All(df => df.FileType.FileTypeOption != DatabaseFile.FileTypeOption.Log))
                {
                    dbFileIsEditable = false;
                }

                DatabaseFiles.Add(new DatabaseFileViewModel(
                    m_FileNameSanitizer,
                    dbFile.LogicalName,
                    FileTypes.FirstOrDefault(ftvm => ftvm.FileTypeOption == dbFile.FileType),
                    dbFile.FileGroup,
                    dbFile.Path,
                    dbFile.FileName,
                    dbFileIsEditable));
            }

            // Ensures at least one rows file: DefaultDbName gives logical name DefaultDbName and
            // file DefaultDbName.mdf under the default data path.
            if (DatabaseFiles.All(df => df.FileType.FileTypeOption != DatabaseFile.FileTypeOption.Rows))
            {
                DatabaseFiles.Add(new DatabaseFileViewModel(
                    m_FileNameSanitizer,
                    m_CreationInfo.DefaultDbName,
                    FileTypes.FirstOrDefault(ftvm => ftvm.FileTypeOption == DatabaseFile.FileTypeOption.Rows),
                    DEFAULT_DATA_FILEGROUP,
                    m_CreationInfo.DefaultDataPath,
                    m_CreationInfo.DefaultDbName + ".mdf",
                    false));
            }

            // Ensures at least one log file: logical name DefaultDbName_log and file
            // DefaultDbName.ldf under the default log path.
            if (DatabaseFiles.All(df => df.FileType.FileTypeOption != DatabaseFile.FileTypeOption.Log))
            {
                DatabaseFiles.Add(new DatabaseFileViewModel(
                    m_FileNameSanitizer,
                    m_CreationInfo.DefaultDbName + "_log",
                    FileTypes.FirstOrDefault(ftvm => ftvm.FileTypeOption == DatabaseFile.FileTypeOption.Log),
                    DEFAULT_LOG_FILEGROUP,
                    m_CreationInfo.DefaultLogPath,
                    m_CreationInfo.DefaultDbName + ".ldf",
                    false));
            }
        }

        /// <summary>
        /// For each file, computes new names from its unchanging Original names. It replaces the
        /// current name only if the name still equals the last generated default, so user edits
        /// survive. It then stores the new names as the defaults for the next rename.
        /// </summary>
        void UpdateDefaults(string newName)
        {
            foreach (var file in DatabaseFiles)
            {
                string newFileName = GenerateNewName(file.OriginalFileName, m_CreationInfo.DefaultDbName, newName);
                string newLogicalName = GenerateNewName(file.OriginalLogicalName, m_CreationInfo.DefaultDbName, newName);

                if (file.DefaultFileName == file.FileName)
                {
                    file.FileName = newFileName;
                }
                if (file.DefaultLogicalName == file.LogicalName)
                {
                    file.LogicalName = newLogicalName;
                }

                // Defaults are updated even for edited names. If the user later types the
                // generated name back, the next rename will move it again.
                file.DefaultFileName = newFileName;
                file.DefaultLogicalName = newLogicalName;
            }
        }

        /// <summary>
        /// Replaces the default-database-name prefix with the new name, keeping any suffix. With
        /// the prefix Sales, the name Sales_log becomes Orders_log, and the name data1.mdf becomes
        /// Ordersdata1.mdf. The result then passes through the file-name sanitizer.
        /// </summary>
        string GenerateNewName(string orginalName, string originalServerName, string newDatabaseName)
        {
            string modifiedName;
            // We derive the default new filename by changing the original instance name to a new database name, retaining any suffix
            // on the original instance name (i.e. SERVER1 => db1 , SERVER1_log => db1_log, SERVER1_2ndFileGroup => db1_2ndFileGroup)
            if (orginalName.StartsWith(originalServerName))
            {
                // Handles names where the suffix is '' or '_suffix'
                if (orginalName.Length == originalServerName.Length)
                {
                    modifiedName = newDatabaseName;
                }
                else
                {
                    modifiedName = newDatabaseName + orginalName.Substring(originalServerName.Length);
                }
            }
            else
            {
                // Names such as SERVER2_mssql.mdf don't start with the original name, so the
                // new database name is put in front of the whole original name.
                modifiedName = newDatabaseName + orginalName;
            }

            // The sanitizer runs on logical names too, since UpdateDefaults uses this for both
            // kinds of name.
            return m_FileNameSanitizer.SanitizeForFileName(modifiedName);
        }

        string RemoveInformationMessageFromCollationName(string collationName)
        {
            // The greedy pattern removes everything from the first "(" to the last ")", then trims
            // spaces. A null name makes Regex.Replace throw ArgumentNullException, which
            // ExecCreateDatabase catches.
            return Regex.Replace(collationName, @"\(.*\)", "").Trim();
        }

        /// <summary>
        /// Copies the source connection string with its initial catalog set to master. This way,
        /// listing collations and creating the database don't depend on the source database itself.
        /// </summary>
        RedactedString CreateConnectionToMaster()
        {
            var connectionStringBuilder = new SqlConnectionStringBuilder(m_SourceConnectionProperties.UnredactedString())
            {
                InitialCatalog = "master"
            };

            return new RedactedString(connectionStringBuilder.ConnectionString);
        }
    }
}
