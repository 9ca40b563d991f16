using System;
using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.LogRescue.Engine.MTF
{
    /// <summary>
    /// One database backup found in an MTF file: what its SSET, MQCI and MSLS blocks say, where
    /// its data extents lie, and for a striped (RAID) backup the other stripes' backups.
    /// </summary>
    internal sealed class DatabaseBackup : IDisposable
    {
        private RAIDInfo m_RAIDInformation;

        internal DatabaseBackup(ZalriLio.BackupReader.LogRescue.MTF.MTFFile file, Guid databaseBindingID)
        {
            PhysicalBackupFile = file;
            DatabaseBindingID = databaseBindingID;
            FullBackupExtents = new List<FullBackupExtent>();
            Files = new BackupConstituentFiles();
        }

        /// <summary>
        /// The file the backup's blocks are read from.
        /// </summary>
        internal ZalriLio.BackupReader.LogRescue.MTF.MTFFile PhysicalBackupFile { get; }

        internal Guid DatabaseBindingID { get; }

        internal long SsetOffset { get; set; }

        internal string BackupSetName { get; set; }

        internal string DatabaseName { get; set; }

        internal string ServerName { get; set; }

        internal SQLConfigInfo SqlConfigInfo { get; set; }

        internal List<FullBackupExtent> FullBackupExtents { get; }

        /// <summary>
        /// The database files (SFIN entries) with backed-up pages.
        /// </summary>
        internal BackupConstituentFiles Files { get; }

        /// <summary>
        /// Set from the tape's RAID stream only when it names a RAID type.
        /// </summary>
        internal RAIDInfo RAIDInformation
        {
            get { return m_RAIDInformation; }
            set
            {
                m_RAIDInformation = value;
                // One slot per other stripe: sequence numbers 2 to the device count.
                Array.Resize(ref m_RaidDependantsStore, Math.Max(0, value.m_DeviceCount - 1));
            }
        }

        private DatabaseBackup[] m_RaidDependantsStore = new DatabaseBackup[0];

        internal bool IsRaided => m_RAIDInformation.m_RaidType != 0;

        /// <summary>
        /// Files the backup of another stripe under its sequence number (2 and up).
        /// </summary>
        internal void AddRaidDependant(DatabaseBackup dependant)
        {
            m_RaidDependantsStore[dependant.RAIDInformation.m_SequenceNumber - 2] = dependant;
        }

        /// <summary>
        /// The backup of stripe index + 2.
        /// </summary>
        internal DatabaseBackup GetRaidDependant(int index)
        {
            return m_RaidDependantsStore[index];
        }

        /// <summary>
        /// True for a backup that is not striped, or whose every other stripe was added.
        /// </summary>
        internal bool HasAllRaidDependants()
        {
            if (!IsRaided || m_RAIDInformation.m_DeviceCount < 2)
                return true;
            foreach (DatabaseBackup dependant in m_RaidDependantsStore)
                if (dependant == null)
                    return false;
            return true;
        }

        /// <summary>
        /// Closes the file this backup is read from.
        /// </summary>
        public void Dispose()
        {
            PhysicalBackupFile?.Close();
        }
    }
}
