using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLToolsUI.Synchronization
{
    // The rest of BackupBeforeSyncController that is in no file: the fields its constructor and
    // properties read, and their types. The registry keeps these settings as numbers (Type and
    // EncryptionLevel are clamped to 0-2); no code reads the values by name, so the enums name
    // only what is used.
    public sealed partial class BackupBeforeSyncController
    {
        private BackupTargetInfo backupTarget;
        private EncryptionOptions encryptionLevel;

        /// <summary>
        /// The slow half of the set-up, which the backup page runs off its thread: the saved folder
        /// and file name, and a connection to the live target, through which the folder is looked
        /// for. Which SQL Backup edition the server has is read by code in no file, so the licence
        /// type stays None (only the server's own backup is offered).
        /// </summary>
        public void Init()
        {
            m_Folder = GetRegistryProperty("Folder", string.Empty);
            m_Filename = GetRegistryProperty("Filename", string.Empty);
            ConnectionProperties target = TargetConnection;
            if (target != null)
            {
                try
                {
                    sqlConnection = new SqlConnection(target.ConnectionString);
                    sqlConnection.Open();
                }
                catch (SqlException)
                {
                    // No server: no folder can be found on it, so ValidateFolder refuses it.
                }
            }
            isInitialized = true;
        }

        /// <summary>
        /// Null when the backup folder will do: none is needed for a target that is no live
        /// database; otherwise it must be given and found on the server (looked for once per
        /// folder name).
        /// </summary>
        public string ValidateFolder()
        {
            if (!DestinationIsLiveDatabase)
            {
                return null;
            }
            if (Folder.Length == 0)
            {
                return Strings.BackupBeforeSyncFolderNotEmpty();
            }
            if (!m_isFolderValid)
            {
                bool exists;
                if (!folderExistsCache.TryGetValue(Folder, out exists))
                {
                    folderExistsCache[Folder] = exists = XP_FileExist(Folder);
                }
                m_isFolderValid = exists;
            }
            return m_isFolderValid ? null : string.Format(Strings.BackupBeforeSyncFolderNotFound(), Folder);
        }

        /// <summary>Kept as the backup settings' "Type".</summary>
        public BackupType BackupType
        {
            get { return (BackupType)backupTarget; }
            set
            {
                backupTarget = (BackupTargetInfo)value;
                SetRegistryProperty("Type", (int)value);
            }
        }

        /// <summary>0 no encryption, else the strength (kept as "EncryptionLevel").</summary>
        public int EncryptionStrength
        {
            get { return (int)encryptionLevel; }
            set
            {
                encryptionLevel = (EncryptionOptions)value;
                SetRegistryProperty("EncryptionLevel", value);
            }
        }

        internal enum BackupTargetInfo
        {
        }

        internal enum EncryptionOptions
        {
        }

        internal enum FolderType
        {
            Remote
        }

        internal partial class ShareEntry
        {
            private readonly FolderType sourceKind;
        }
    }
}
