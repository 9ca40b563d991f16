using ZalriLio.SQLBackup.Engine.Commands.Options;
using ZalriLio.SQLBackup.Engine.Functional;

namespace ZalriLio.SQLBackup.Engine.Commands
{
    /// <summary>
    /// Restore command
    /// </summary>
    public class RestoreCommand : Command
    {
        /// <summary>
        /// Fields are all readonly and copied once from the builder, so a command never changes
        /// after construction, even if its builder later does.
        /// </summary>
        private readonly RestorePoint m_restorePoint;
        private readonly bool m_restrictedUser;
        private readonly bool m_keepReplication;
        private readonly FList<MoveStatement> m_moves;
        private readonly string m_moveTo;
        private readonly bool m_replace;
        private readonly bool m_partial;
        private readonly bool m_orphanCheck;
        private readonly DropOption m_dropOption;
        /// <summary>
        /// Shared instance built through the private constructor, so every field keeps its default
        /// value: false, null or the enum's zero value.
        /// </summary>
        private readonly static RestoreCommand s_Default = new RestoreCommand();
        private readonly DBCCCheckOption m_dbccCheckOption;
        private readonly DBCCCheckSubOptions m_dbccCheckSubOptions;

        /// <summary>
        /// The private constructor runs only for s_Default, so the instance it builds is never
        /// handed out half-made.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214: Do not call overridable methods in constructors", Justification="The RestoreCommand constructed will not be exposed outside of this class.")]
        private RestoreCommand()
        {}

        /// <summary>
        /// Construct a restore command based on the settings in a RestoreCommandBuilder
        /// </summary>
        public RestoreCommand(RestoreCommandBuilder builder) : base(builder)
        {
            m_partial = builder.Partial;
            // The list reference is kept as it is, not copied, so Moves gives back exactly what
            // the builder held.
            m_moves = builder.Moves;
            m_moveTo = builder.MoveTo;
            m_replace = builder.Replace;
            m_restorePoint = builder.RestorePoint;
            m_restrictedUser = builder.RestrictedUser;
            m_keepReplication = builder.KeepReplication;
            m_orphanCheck = builder.OrphanCheck;
            m_dbccCheckOption = builder.DBCCCheckOption;
            m_dbccCheckSubOptions = builder.DbccCheckSubOptions;
            m_dropOption = builder.DropOption;
        }

        /// <summary>
        /// Every caller of Default receives the same object, so nothing may rely on it being a new
        /// instance.
        /// </summary>
        public static RestoreCommand Default
        {
            get { return s_Default; }
        }

        /// <summary>
        /// Never cached. It is worked out again on each call from the log flag, the device
        /// selection and the database selection.
        /// </summary>
        public override BackupType BackupType
        {
            get 
            {
                BackupTypes backupType;
                // A log command counts as a transaction-log restore first, whatever devices or
                // databases are selected.
                if (IsLogCommand)
                {
                    backupType = BackupTypes.TransactionLog;
                }
                else if (DeviceSelection.Latest == Latest.All)
                {
                    backupType = BackupTypes.All;
                }
                else if (DeviceSelection.Latest == Latest.Full)
                {
                    backupType = BackupTypes.Full;
                }
                else if (DatabaseSelection.IsFileOrFilegroupOrPageSelection)
                {
                    backupType = BackupTypes.FileGroup;
                }
                else
                {
                    // Any other case falls back to Full, which is the same result as Latest.Full.
                    backupType = BackupTypes.Full;
                }
 
                // The first argument is always false for a restore.
                return new BackupType(false, backupType);
            }
        }

        /// <summary>
        /// True iff this is a partial restore
        /// </summary>
        public bool Partial
        {
            get { return m_partial; }
        }

        /// <summary>
        /// Statements for specifying new paths and names to be used for files in the target database.
        /// Empty if none are specified.
        /// </summary>
        public FList<MoveStatement> Moves
        {
            get { return m_moves; }
        }

        /// <summary>
        /// Path to which the restoring SQL Server should move files
        /// when it restores on files with paths that are not accessible on the server.
        /// <code>null</code> is this feature is not required.
        /// </summary>
        public string MoveTo
        {
            get { return m_moveTo; }
        }

        /// <summary>
        /// True iff the restore should overwrite existing data on the server.
        /// </summary>
        public bool Replace
        {
            get { return m_replace; }
        }

        /// <summary>
        /// Specification of a backup set's place in the existing restore plan (e.g. the most recent version of the database).
        /// </summary>
        public RestorePoint RestorePoint
        {
            get { return m_restorePoint; }
        }

        /// <summary>
        /// True iff only sa, dbo, db_owner, and database creators should have access to the database after the restore.
        /// </summary>
        public bool RestrictedUser
        {
            get { return m_restrictedUser; }
        }

        /// <summary>
        /// True iff replication settings should be preserved when the database is restored.
        /// </summary>
        public bool KeepReplication
        {
            get { return m_keepReplication; }
        }

        /// <summary>
        /// Whether to check orphan users/logins.
        /// </summary>
        public bool OrphanCheck
        {
            get { return m_orphanCheck; }
        }

        /// <summary>
        /// Specifies whether and how the database should be dropped after the restore.
        /// </summary>
        public DropOption DropOption
        {
            get { return m_dropOption; }
        }

        /// <summary>
        /// Specifies how DBCC checks should be run
        /// </summary>
        public DBCCCheckOption DBCCCheckOption
        {
            get { return m_dbccCheckOption; }
        }

        /// <summary>
        /// Specifies extra DBCC check sub options to be used
        /// </summary>
        public DBCCCheckSubOptions DBCCCheckSubOptions
        {
            get { return m_dbccCheckSubOptions; }
        }
    }
}
