using System;
using System.Collections.Generic;
using System.Threading;
using SmartAssembly.Attributes;
using ZalriLio.SQLBackup.Engine.Commands.Options;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// A class that represents an SQL Backup backup file
    /// </summary>
    [DoNotCapture]
    public class BackupFile
    {
        #region Private data members

        private ActivityHistoryItem     m_ActivityHistoryItem;
        private BackupTypes             m_BackupType;
        private decimal                 m_CheckpointLSN;
        private int                     m_DatabaseVersion;
        private string                  m_DatabaseName              = string.Empty;
        private decimal                 m_DifferentialBaseLSN;
        private System.DateTime         m_Date                      = System.DateTime.MinValue;
        private bool                    m_Encrypted;
        private TriState                m_Exists;
        private int                     m_FileCount;
        private string                  m_FileName;
        private int                     m_FileNumber;
        private decimal                 m_FirstLSN;
        private List<IFileGroupDescription> m_FileGroups                = new List<IFileGroupDescription>();
        private string                  m_GeneralErrorText              = string.Empty;
        private long                    m_GroupID;
        private bool                    m_IsSelected;
        private bool                    m_IsSQLBackupFile;
        private decimal                 m_LastLSN;
        private Password      m_Password;
        private bool                    m_PasswordCorrect;
        private Version                 m_RequiredProductLevel;
        private string                  m_ServerName                    = string.Empty;
        private Server                  m_ServerHostingFile;
        private BackupFileStatus        m_Status;
        private object                  m_Tag;
        private object                  m_Tag2;
        private bool                    m_Updated;
        private object                  m_UserData;

        #endregion

        #region Constructors

        /// <summary>
        /// A constructor
        /// </summary>
        /// <param name="server">The server that is hosting the backup file</param>
        /// <param name="fileName">The full path, as seen by SQL Server, of the backup file</param>
        public BackupFile(Server server, string fileName)
        {
            m_ServerHostingFile = server;
            m_FileName = fileName;
        }

        /// <summary>
        /// A default constructor
        /// </summary>
        /// <remarks>This constructor is required as BackupFile is used as a component of ListView</remarks>
        public BackupFile()
        {
        }

        #endregion

        #region Public methods


        /// <summary>
        /// Check to see if a valid set of backups can be restored to the specified database.
        /// </summary>
        /// <remarks>
        /// The backups are sorted into restore order and the first one is checked.
        /// </remarks>
        /// <param name="database">The database the backup files will be restored onto.</param>
        /// <param name="backupFiles">An enumeration of the backups to be restored.</param>
        public static RestoreStatus CanRestoreToDatabase(Database database, IEnumerable<BackupFile> backupFiles)
        {
            // Copies the sequence into a list so it can be sorted in place; the caller's
            // collection is never reordered.
            List<BackupFile> files = new List<BackupFile>();
            
            foreach( BackupFile file in backupFiles)
            {
                files.Add(file);
            }

            // Sorting comes before the empty check and the index; only the first file in restore
            // order decides the result, so later differential or log files never change the
            // answer.
            ServerUtilities.SortBackupsForRestore(files);

            // An empty set has nothing that could conflict with the database state, so it counts
            // as restorable.
            if (files.Count == 0)
            {
                return RestoreStatus.Good;
            }

            // Assumes the sort leaves the base backup first; if that first file is a full backup
            // the whole set is reported Good even when later files are logs.
            return files[0].CanRestoreToDatabase(database);
        }
        
        /// <summary>
        /// Takes a list of backup files and sorts them into a specified order
        /// </summary>
        /// <param name="backupFiles">The list of BackupFile objects to sort</param>
        public static void SortBackupsForRestore (List<BackupFile> backupFiles)
        {
            ServerUtilities.SortBackupsForRestore(backupFiles);
        }

        /// <summary>
        /// Forwards to ServerUtilities; errors and warnings are filled by that call, so pass
        /// non-null lists.
        /// </summary>
        public static bool ValidateBackupsForRestore(IEnumerable<BackupFile> backupFiles, List<string> errors, List<string> warnings)
        {
            return ServerUtilities.ValidateBackupsForRestore(backupFiles, errors, warnings);
        }
        
        /// <summary>
        /// Update information on the backup
        /// </summary>
        /// <remarks>The update will be done on background thread</remarks>
        public void RequestUpdate()
        {
            
            // Queue the backup file get details method on a background thread
            ThreadPool.QueueUserWorkItem(new WaitCallback(Update));           

        }


        /// <summary>
        /// Gets the information from the backup
        /// </summary>
        public void Update()
        {
            // Runs the same work as RequestUpdate but on the calling thread, blocking until the
            // server has been queried.
            Update(null);
        }

        /// <summary>
        /// Check to see if the selected file can be restored to a database - mainly intended to sort differential/log backups on to restoring databases
        /// </summary>
        /// <param name="database">The database information on the database you wish to check</param>
        public RestoreStatus CanRestoreToDatabase(Database database)
        {
            // The primary type folds variants into their base kind, so only the three incremental
            // kinds below need naming.
            BackupTypes selectedFileType = Engine.BackupType.GetPrimaryBackupType(this.BackupType);
            
            // Differential, log and filegroup differential backups can only be applied on top of a
            // database left restoring or in standby; an online database would reject them.
            if ((selectedFileType == BackupTypes.Differential || selectedFileType == BackupTypes.TransactionLog || selectedFileType == BackupTypes.FileGroupDifferential)
                && (!database.IsRestoring && !database.IsInStandby))
            {
                // A null database throws here, but only for incremental backup types; other types
                // return before the database is touched.
                return RestoreStatus.NeedRestoringOrStandby;
            }
            
            return RestoreStatus.Good;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The server that is hosting the backup file
        /// </summary>
        public Server ServerHostingFile
        {
            get
            {
                return (m_ServerHostingFile);
            }
            set
            {
                // Any change to where or how the file is read makes the cached header values stale
                // until the next Update.
                m_ServerHostingFile = value;

                // Mark that this backup file informatino is out of date with respect to the server
                m_Updated = false;
            }
        }

        /// <summary>
        /// The database version of the hosting server (this is invalid until the file has been updated)
        /// </summary>
        public int HostingServerDatabaseVersion
        {
            get
            {
                // Zero means unknown; Update treats zero as "skip the version check" rather than a
                // mismatch.
                int databaseVersion = 0;

                // Throws when no server has been assigned, as with the default constructor.
                if (m_ServerHostingFile.Databases.Count > 0)
                {
                    // The loop does not stop at master, so if several databases are named master
                    // the last one wins.
                    foreach (Database database in m_ServerHostingFile.Databases)
                    {
                        // We want to use the master database version if possible
                        if (database.Name == "master")
                        {
                            databaseVersion = database.Version;
                        }
                    }
                    // Falls back to the first database when master is absent or reports version
                    // zero.
                    if (databaseVersion == 0)
                    {
                        databaseVersion = m_ServerHostingFile.Databases[0].Version;
                    }
                }
                return databaseVersion;
            }
        }

        /// <summary>
        /// The full path of the backup file as seen by SQL Server on the server hosting the backup file
        /// </summary>
        public string FileName
        {
            get
            {
                return (m_FileName);
            }
            set
            {
                m_FileName = value;

                // Mark that this backup file informatino is out of date with respect to the server
                m_Updated = false;
            }
        }


        /// <summary>
        /// Gets if the file exists as seen by the server hosting the file
        /// </summary>
        public TriState Exists
        {
            get
            {
                return (m_Exists);
            }
            set
            {
                m_Exists = value;
            }
        }

        /// <summary>
        /// Gets if the file is a SQL Backup file or not
        /// </summary>
        public bool IsSQLBackupFile
        {
            get
            {
                return (m_IsSQLBackupFile);
            }
            set
            {
                m_IsSQLBackupFile = value;
            }
        }

        /// <summary>
        /// The date the file was created
        /// </summary>
        public DateTime Date
        {
            get
            {
                return (m_Date);
            }
            set
            {
                m_Date = value;
            }
        }
      
        /// <summary>
        /// Whether the file is password protected or not
        /// </summary>
        public bool Encrypted
        {
            get
            {
                return (m_Encrypted);
            }
            set
            {
                m_Encrypted = value;
            }
        }

        /// <summary>
        /// Status returned during update process
        /// </summary>
        public BackupFileStatus Status
        {
            get { return (m_Status); }
            set { m_Status = value; }
        }

        public bool IsErrorStatus
        {
            get
            {
                // GoodButWrongPassword and None are not errors: the first means the header was
                // read, the second that no update has run yet.
                return ((Status != BackupFileStatus.Good)
                     && (Status != BackupFileStatus.GoodButWrongPassword)
                     && (Status != BackupFileStatus.Unknown));
            }
        }

        /// <summary>
        /// The error status as a string
        /// </summary>
        public string StatusText
        {
            get
            {
                // Statuses with no message, such as Good, give an empty string, so callers can
                // show StatusText unconditionally.
                return Status switch
                {
                    BackupFileStatus.CannotAccessFile => string.Format(Properties.Resources.BackupFile_Status_CannotAccessFile, FileName),
                    BackupFileStatus.CouldNotRetrieveInformation => string.Format(Properties.Resources.BackupFile_Status_CouldNotRetrieveInformation, FileName),
                    BackupFileStatus.DatabaseVersionMismatch => string.Format(Properties.Resources.BackupFile_Status_DatabaseVersionMismatch, DatabaseVersionFromFileHeader, HostingServerDatabaseVersion),
                    BackupFileStatus.FileFormatMismatch => string.Format(Properties.Resources.BackupFile_Status_FileFormatMismatch, m_RequiredProductLevel),
                    BackupFileStatus.DoesNotExist => string.Format(Properties.Resources.BackupFile_Status_DoesNotExist, FileName),
                    BackupFileStatus.GeneralError => string.IsNullOrEmpty(GeneralErrorText) ? string.Format(Properties.Resources.BackupFile_Status_GeneralError, FileName) : GeneralErrorText,
                    BackupFileStatus.NoFileGroupInformation => string.Format(Properties.Resources.BackupFile_Status_NoFileGroupInformation, FileName),
                    BackupFileStatus.NotValidBackup => string.Format(Properties.Resources.BackupFile_Status_NotValidBackup, FileName),
                    _ => string.Empty,
                };
            }
        }

        /// <summary>
        /// The text to be used when StatusText is GeneralError
        /// </summary>
        public string GeneralErrorText
        {
            get { return (m_GeneralErrorText); }
            // Null is stored as an empty string so StatusText can rely on IsNullOrEmpty and never
            // sees null; assigning through the property re-enters the setter with the empty
            // string.
            set { if (value != null) { m_GeneralErrorText = value; } else { GeneralErrorText = string.Empty; } }
        }

        /// <summary>
        /// Sometimes you want to select files in a list to work on later
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return (m_IsSelected);
            }
            set
            {
                m_IsSelected = value;
            }
        }

        /// <summary>
        /// An arbitrary object associated with this backup file
        /// </summary>
        public object Tag
        {
            get
            {
                return (m_Tag);
            }
            set
            {
                m_Tag = value;
            }
        }

        /// <summary>
        /// A second arbitrary object associated with this backup file
        /// </summary>
        public object Tag2
        {
            get
            {
                return (m_Tag2);
            }
            set
            {
                m_Tag2 = value;
            }
        }

        /// <summary>
        /// Free to use for user
        /// </summary>
        public object UserData
        {
            get
            {
                return (m_UserData);
            }
            set
            {
                m_UserData = value;
            }
        }

        /// <summary>
        /// The password to use when getting information about this backup file
        /// </summary>
        public Password Password
        {
            get
            {
                return (m_Password);
            }
            set
            {
                m_Password = value;

                // Mark that this backup file informatino is out of date
                m_Updated = false;
            }
        }

        /// <summary>
        /// The type of backup/Currently only valid if the backup has been opened to update the file
        /// </summary>
        public BackupTypes BackupType
        {
            get
            {
                return m_BackupType;
            }
            set
            {
                m_BackupType = value;
            }
        }

        /// <summary>
        /// Gets whether the password was correct
        /// </summary>
        public bool PasswordCorrect
        {
            get
            {
                return (m_PasswordCorrect);
            }
        }

        /// <summary>
        /// A list of file group descriptions of the files groups in this backup (this is invalid until the file has been updated)
        /// </summary>
        public IEnumerable<IFileGroupDescription> FileGroups
        {
            get
            {
                return (m_FileGroups);
            }
        }

        /// <summary>
        /// /Gets or sets the Activity History Item for this backup file
        /// </summary>
        public ActivityHistoryItem ActivityHistoryItem
        {
            get
            {
                return (m_ActivityHistoryItem);
            }
            set
            {
                m_ActivityHistoryItem = value;
            }
        }

        // ----------------------------------------------------------------------------------------
        // - The following are available once an Update() has been done successfully

        /// <summary>
        /// Gets the name of the server as specified in the file header of the backup (this is invalid until the file has been updated)
        /// </summary>
        public string ServerNameFromFileHeader
        {
            get
            {
                return (m_ServerName);
            }
        }

        /// <summary>
        /// Gets the database name as specified in the file header of the backup (this is invalid until the file has been updated)
        /// </summary>
        public string DatabaseNameFromFileHeader
        {
            get
            {
                return (m_DatabaseName);
            }
        }

        /// <summary>
        /// Gets the database version as specified in the file header of the backup (this is invalid until the file has been updated)
        /// </summary>
        public int DatabaseVersionFromFileHeader
        {
            get
            {
                return (m_DatabaseVersion);
            }
        }

        /// <summary>
        /// The LSN (Log Sequence Number) of the first entry for this backup file (this is invalid until the file has been updated)
        /// </summary>
        public decimal FirstLSN
        {
            get
            {
                return (m_FirstLSN);
            }
        }

        /// <summary>
        /// The LSN (Log Sequence Number) of the last entry for this backup file (this is invalid until the file has been updated)
        /// </summary>
        public decimal LastLSN
        {
            get
            {
                return (m_LastLSN);
            }
        }
        
        /// <summary>
        /// The LSN (Log Sequence Number) of the last checkpoint taken (this is invalid until the file has been updated)
        /// </summary>
        public decimal CheckpointLSN
        {
            get
            {
                return (m_CheckpointLSN);
            }
        }


        /// <summary>
        /// The LSN (Log Sequence Number) of the base of the backup if this is a differential backup (this is invalid until the file has been updated, and invalid for non-differential backups)
        /// </summary>
        public decimal DifferentialBaseLSN
        {
            get
            {
                return (m_DifferentialBaseLSN);
            }
        }

        /// <summary>
        /// The numeric GroupID of this backup file (this is invalid until the file has been updated)
        /// </summary>
        /// <remarks>
        /// This value is not guaranteed to be distinct - consider the case with only the file number 1 being identical (for example)
        /// </remarks>
        public long RawGroupID
        {
            get
            {
                return (m_GroupID);
            }
        }

        /// <summary>
        /// The text form of the GroupID (this is invalid until the file has been updated)
        /// </summary>
        public string DistinctGroupID
        {
            get
            {
                // Date ticks are prefixed because RawGroupID alone can repeat; for example ticks
                // 637000000000000000 and group 5 give "637000000000000000 5". Before an update
                // both parts are defaults.
                return string.Format("{0} {1}", m_Date.Ticks, m_GroupID);
            }
        }

        /// <summary>
        /// The file number of this backup file (this is invalid until the file has been updated)
        /// </summary>
        public int FileNumber
        {
            get
            {
                return (m_FileNumber);
            }
        }

        /// <summary>
        /// The number of files for this backup (this is invalid until the file has been updated)
        /// </summary>
        public int FileCount
        {
            get
            {
                return (m_FileCount);
            }
        }

        /// <summary>
        /// Whether the backup has been updated (this is marked as false if the server, file name or password are changed)
        /// </summary>
        public bool IsUpdated
        {
            get
            {
                return (m_Updated);
            }
        }


        /// <summary>
        /// Result of the restore-order check; only the database state for incremental backups is
        /// judged here.
        /// </summary>
        public enum RestoreStatus
        {
            Good,
            NeedRestoringOrStandby
        }


        #endregion

        #region Private methods

        /// <summary>
        /// The target function for Update() and RequestUpdate()
        /// </summary>
        /// <param name="state"></param>
        private void Update(object state)
        {
            bool notified = false;
            try
            {
                ServerUtilities.BackupFileInformation information;
                // A network or SQL call; any exception from it lands in the catch below, which
                // marks the status as not retrieved and raises the event.
                ServerUtilities.GetRemoteFileInformation(m_ServerHostingFile, m_FileName, m_Password, out information);

                if (information.InformationValid)
                {
                    // Get the WMI details regardless of the validity of the rest of the information
                    m_Exists = information.Exists;
                    m_Encrypted = information.IsEncrypted;
                    m_PasswordCorrect = information.IsPasswordCorrect;
                    m_IsSQLBackupFile = information.IsSQLBackupFile;

                    // Header fields keep their previous values when the header cannot be read, for
                    // example when the file is encrypted and the password is wrong.
                    if (information.HeaderInformationValid)
                    {
                        m_Date = information.Date;
                        m_BackupType = information.BackupType;
                        m_ServerName = information.ServerName;
                        m_DatabaseName = information.DatabaseName;
                        m_DatabaseVersion = information.DatabaseVersion;
                        m_FirstLSN = information.FirstLSN;
                        m_LastLSN = information.LastLSN;
                        m_CheckpointLSN = information.CheckpointLSN;
                        m_DifferentialBaseLSN = information.DifferentialBaseLSN;
                        m_GroupID = information.GroupID;
                        m_FileNumber = information.FileNumber;
                        m_FileCount = information.FileCount;
                    }

                    // Taken outside the header check so a format mismatch can be reported even for
                    // files whose header could not be read.
                    m_RequiredProductLevel = information.RequiredProductLevel;

                    // Only update the list of file groups if we had some valid information
                    if (information.FileGroupsValid)
                    {
                        m_FileGroups = information.FileGroups;
                    }

                    // Set the status depending on what the file could tell us
                    if (m_Exists == TriState.False)
                    {
                        m_Status = BackupFileStatus.DoesNotExist;
                    }
                    else if (m_Exists == TriState.Partial)
                    {
                        m_Status = BackupFileStatus.CannotAccessFile;
                    }
                    else if (m_ServerHostingFile.BackupInstallationInformation.ServiceApplicationVersion < m_RequiredProductLevel)
                    {
                        m_Status = BackupFileStatus.FileFormatMismatch;
                    }
                    else if (!m_IsSQLBackupFile)
                    {
                        m_Status = BackupFileStatus.NotValidBackup;
                    }
                    else if (HostingServerDatabaseVersion != 0 &&
                             HostingServerDatabaseVersion < m_DatabaseVersion)
                    {
                        m_Status = BackupFileStatus.DatabaseVersionMismatch;
                    }
                    else if (!information.FileGroupsValid && m_PasswordCorrect)
                    {
                        if (!string.IsNullOrEmpty(information.FileGroupsError))
                        {
                            m_Status = BackupFileStatus.GeneralError;
                            m_GeneralErrorText = information.FileGroupsError;
                        }
                        else
                        {
                            m_Status = BackupFileStatus.NoFileGroupInformation;
                        }
                    }
                    else if (m_PasswordCorrect)
                    {
                        m_Status = BackupFileStatus.Good;
                    }
                    else
                    {
                        m_Status = BackupFileStatus.GoodButWrongPassword;
                    }
                }
                else
                {
                    m_Status = BackupFileStatus.CouldNotRetrieveInformation;
                }

                // Set even when the information was invalid; IsUpdated means an attempt finished,
                // not that it succeeded.
                m_Updated = true;

                // Copying to a local would avoid a race with a handler unsubscribing between the
                // null check and the call; as written the event is read twice.
                notified = true;
                if (Updated != null)
                {
                    Updated(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
                if (!notified)
                {
                    m_Status = BackupFileStatus.CouldNotRetrieveInformation;
                    m_Updated = true;
                    Updated?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised on the thread that ran Update, which is a pool thread when started through
        /// RequestUpdate; UI handlers must marshal back themselves.
        /// </summary>
        public event System.EventHandler Updated;

        #endregion

    }
}
