using System;
using ZalriLio.Legacy.Serialization;
using System.ComponentModel;
using ZalriLio.BackupReader.SqbReader.SmartAssemblyAttributes;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

namespace ZalriLio.BackupReader
{
    /// <summary>
    /// Represents a single SQL Server database backup.
    /// </summary>
    [DoNotObfuscate]
    public sealed class BackupSet : IBackupSet, IZalriLioSerializable, ICloneable, IComparable<BackupSet>
    {
        #region Private Fields

        private string m_BackupSetName;
        private string m_DatabaseName;
        private string m_ServerName;
        private DateTime m_StartDate;
        private DateTime m_EndDate;
        private BackupType m_BackupType;
        private Guid m_BindingID;
        private Guid m_DifferentialBaseGuid;
        private Guid m_FamilyID;
        private uint m_RaidSequenceNumber;
        private string m_FirstLsn;
        private string m_LastLsn;
        private string m_CheckpointLsn;
        private string m_FullLsn;
        private ulong m_Size;
        private bool m_Encrypted;
        private bool m_Incomplete;
        private int m_FileCount;
        private int m_FileIndex;
        private bool[] m_RaidDependancy;
        private int m_DevCount;
        /// <summary>
        /// Starts at 5, the highest version Deserialize knows how to read. Deserialize overwrites
        /// it with the stored version, and Equals uses that to pick its comparison.
        /// </summary>
        private int m_Version = 5;
        private int m_PositionInFile;

        #endregion

        #region Constructor

        /// <summary>
        /// Default public constructor. This will create an empty backup set. The only
        /// useful thing you cand do with this is call IZalriLioSerializable::Deserialize() to init its fields
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public BackupSet()
        {
        }

        /// <summary>
        /// Create a backupset from a Sql MTF header. 
        /// </summary>
        /// <param name="databaseBackup">The backup to translate</param>
        internal BackupSet(ZalriLio.LogRescue.Engine.MTF.DatabaseBackup databaseBackup)
        {
            m_BindingID = databaseBackup.SqlConfigInfo.BindingID;
            m_BackupSetName = databaseBackup.BackupSetName;
            this.m_DatabaseName = databaseBackup.DatabaseName;
            this.m_ServerName = databaseBackup.ServerName;
            this.m_StartDate = databaseBackup.SqlConfigInfo.BackupStart.Value;
            this.m_EndDate = databaseBackup.SqlConfigInfo.BackupFinish.Value;
            this.m_FirstLsn = databaseBackup.SqlConfigInfo.FirstLsn.ToString();
            this.m_LastLsn = databaseBackup.SqlConfigInfo.LastLsn.ToString();
            this.m_CheckpointLsn = databaseBackup.SqlConfigInfo.CheckpointLsn.ToString();
            this.m_FullLsn = databaseBackup.SqlConfigInfo.DifferentialBaseLsn.ToString();
            this.m_Size = databaseBackup.SqlConfigInfo.BackupSize;
            // Starts as incomplete with file count and index at -1. The MTF header supplies
            // neither value.
            this.m_Incomplete = true;
            this.m_FileCount = -1;
            this.m_FileIndex = -1;
            this.m_DevCount = databaseBackup.RAIDInformation.m_DeviceCount;
            this.m_Encrypted = false;
            if (databaseBackup.RAIDInformation.m_DeviceCount > 0)
                m_RaidDependancy = new bool[databaseBackup.RAIDInformation.m_DeviceCount - 1];

            // A non-RAID set gets an empty family ID and sequence number 1, the same state
            // IsRaided tests for.
            if (databaseBackup.IsRaided)
            {
                this.m_FamilyID = databaseBackup.RAIDInformation.m_FamilyID;
                this.m_RaidSequenceNumber = databaseBackup.RAIDInformation.m_SequenceNumber;
            }
            else
            {
                this.m_FamilyID = Guid.Empty;
                m_RaidSequenceNumber = 1;
            }

            switch (databaseBackup.SqlConfigInfo.BackupType)
            {
                case 0x44:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.Database;
                    break;
                case 0x49:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.DifferentialDatabase;
                    break;
                case 0x4C:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.Log;
                    break;
                case 0x46:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.File;
                    break;
                case 0x51:
                case 0x50:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.FileOrFileGroup;
                    break;
                default:
                    // The unknown type code is logged as a character.
                    Logger.Default.Log("Unknown backup type '{0}'", (char)databaseBackup.SqlConfigInfo.BackupType);
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.Unknown;
                    break;
            }
            // A full backup stores its own database binding ID as the differential base, so a
            // differential's DifferentialBaseGuid can be compared straight against it in
            // MatchesBackup.
            if (this.m_BackupType == global::ZalriLio.BackupReaderInterfaces.BackupType.Database)
                this.m_DifferentialBaseGuid = databaseBackup.DatabaseBindingID;
            else
                this.m_DifferentialBaseGuid = databaseBackup.SqlConfigInfo.DifferentialBaseGuid;
        }

        /// <summary>
        /// Create a backupset from a SQB header
        /// </summary>
        /// <param name="sqbHeader">SQB header to intialize from</param>
        internal BackupSet(ZalriLio.BackupReader.SqbReader.SqbHeader sqbHeader)
        {
            // Names in this header may be padded with NUL characters. Everything from the first
            // NUL on is dropped, so "db\0\0" becomes "db".
            if (sqbHeader.Database.IndexOf('\0') >= 0)
                m_DatabaseName = sqbHeader.Database.Substring(0, sqbHeader.Database.IndexOf('\0'));
            else
                m_DatabaseName = sqbHeader.Database;

            if (sqbHeader.Server.IndexOf('\0') >= 0)
                m_ServerName = sqbHeader.Server.Substring(0, sqbHeader.Server.IndexOf('\0'));
            else
                m_ServerName = sqbHeader.Server;

            this.m_StartDate = FromDelphiTDateTime(sqbHeader.BackupStart);
            this.m_EndDate = FromDelphiTDateTime(sqbHeader.BackupEnd);
            this.m_FirstLsn = LogSequenceNumber.ParseSqbFormat(sqbHeader.FirstLsn).ToString();
            this.m_LastLsn = LogSequenceNumber.ParseSqbFormat(sqbHeader.LastLsn).ToString();
            this.m_CheckpointLsn = LogSequenceNumber.ParseSqbFormat(sqbHeader.CheckpointLsn).ToString();
            this.m_Size = (ulong)sqbHeader.Size;
            this.m_FileCount = sqbHeader.GroupCount;
            this.m_FileIndex = sqbHeader.GroupIndex;
            // A set spread over more than one file is only one piece of the backup until its other
            // files are found.
            this.m_Incomplete = m_FileCount > 1;
            // An empty family ID makes IsRaided false, so SQB sets never take part in RAID
            // dependency checks.
            this.m_FamilyID = Guid.Empty;
            this.m_DevCount = 0;
            this.m_Encrypted = false;

            switch (sqbHeader.BackupType)
            {
                case 1:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.Database;
                    break;
                case 2:
                case 5:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.DifferentialDatabase;
                    break;
                case 3:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.Log;
                    break;
                case 4:
                case 6:
                case 14:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.File;
                    break;
                case 7:
                case 8:
                case 19:
                case 20:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.FileOrFileGroup;
                    break;
                default:
                    this.m_BackupType = global::ZalriLio.BackupReaderInterfaces.BackupType.Unknown;
                    break;
            }
        }

        /// <summary>
        /// Fills the binding ID, backup set name and differential base, which the SQB constructor
        /// leaves unset. It uses the same full-versus-other rule as the MTF constructor, so
        /// BackupType must already be set.
        /// </summary>
        internal void PopulateWithExtraMtfFields(ZalriLio.LogRescue.Engine.MTF.DatabaseBackup dbb)
        {
            m_BindingID = dbb.SqlConfigInfo.BindingID;
            m_BackupSetName = dbb.BackupSetName;
            if (BackupType == global::ZalriLio.BackupReaderInterfaces.BackupType.Database)
                m_DifferentialBaseGuid = dbb.DatabaseBindingID;
            else
                m_DifferentialBaseGuid = dbb.SqlConfigInfo.DifferentialBaseGuid;
        }

        /// <summary>
        /// Converts a day count in which the whole part is days since 1899-12-30 and the fraction
        /// is the time of day. Floor keeps the fraction in [0, 1) even for negative input, and
        /// partial seconds are dropped. Example: 2.25 gives 2 days plus 21600 seconds, so
        /// 1900-01-01 06:00:00.
        /// </summary>
        private static DateTime FromDelphiTDateTime(double val)
        {
            int days = (int)Math.Floor(val);
            long secs = (long)Math.Floor((val - days) * 60.0 * 60.0 * 24.0);
            DateTime time = new DateTime(1899, 12, 30);
            time = time.AddDays(days);
            time = time.AddSeconds(secs);
            return time;
        }

        #endregion

        #region Extra support fields for RAID tracking

        /// <summary>
        /// Sequence number (position in tape) of the backup. Usually 1. There should be FileCount number
        /// of sets with different sequence numbers for a RAID-backup. Backups can be located after reading in blocks.
        /// </summary>
        internal uint RaidSequenceNumber
        {
            get { return this.m_RaidSequenceNumber; }
        }

        /// <summary>
        /// true for backups that are part of a RAID backup and false otherwise.
        /// </summary>
        internal bool IsRaided
        {
            // RAID membership follows only from a non-empty family ID.
            get { return !this.m_FamilyID.Equals(Guid.Empty); }
        }

        /// <summary>
        /// Mark a backupset as 'other backup set that I need for restore'.
        /// </summary>
        internal void AddRaidDependent(BackupSet set)
        {
            if (set == null || this.m_RaidDependancy == null) return;
            // Slot i holds sequence number i + 2, so only sequence numbers 2 through the device
            // count have a slot. Any other value, including 1, whose unsigned subtraction wraps,
            // indexes outside the array.
            m_RaidDependancy[set.RaidSequenceNumber - 2] = true;
        }

        /// <summary>
        /// returns true if this backupset has all the dependents it is marked to have. Always returns true for
        /// non-RAID backups and backups that don't have any dependents.
        /// </summary>
        /// <returns>false if a backup was marked 'I need this RAID backup' but there is no RAID backup for that seqence number</returns>
        internal bool HasAllRaidDependents()
        {
            //They are all OK!
            if (!IsRaided || m_DevCount < 2)
                return true;
            //Expected devices, but could not read header info!
            if (m_RaidDependancy == null || m_RaidDependancy.Length < 1)
                return false;
            //See if any were missed.
            for (int i = 0; i < m_RaidDependancy.Length; i++)
            {
                // Any sequence number never passed to AddRaidDependent leaves its slot false.
                if (!m_RaidDependancy[i])
                    return false;
            }

            //They are all OK!
            return true;
        }

        #endregion

        #region Internal only properties

        internal int FileCount
        {
            get { return m_FileCount; }
        }

        internal int FileIndex
        {
            get { return m_FileIndex; }
        }

        internal Guid BindingID
        {
            get { return m_BindingID; }
        }

        internal int PositionInFile
        {
            get { return m_PositionInFile; }
            set { m_PositionInFile = value; }
        }

        internal Guid DifferentialBaseGuid
        {
            get { return m_DifferentialBaseGuid; }
        }

        /// <summary>
        /// Returns true of the backupset is encrypted.
        /// </summary>
        public bool Encrypted
        {
            get { return m_Encrypted; }
            set { m_Encrypted = value; }
        }

        /// <summary>
        /// Returns true if this is only one peice of a backup.
        /// </summary>
        public bool IsIncomplete
        {
            get { return m_Incomplete; }
            set { m_Incomplete = value; }
        }

        /// <summary>
        /// Returns true if the backupset is an unencrypted full or differential database backup.
        /// </summary>
        public bool CanHandle
        {
            get
            {
                // Encrypted sets are excluded even when they are full or differential backups.
                return (((BackupType == BackupType.Database) || (BackupType == BackupType.DifferentialDatabase)) && !Encrypted);
            }
        }

        #endregion

        #region IBackupSet Members

        /// <summary>
        /// Retruns the name of the database that was backed up (may not be the same name as the one on the server!)
        /// </summary>
        public string DatabaseName
        {
            get { return m_DatabaseName; }
        }

        /// <summary>
        /// Returns the name of the server where the database lived when it was backed up.
        /// </summary>
        public string ServerName
        {
            get { return m_ServerName; }
        }

        /// <summary>
        /// Date and time the backup was started.
        /// </summary>
        public DateTime StartDate
        {
            get { return m_StartDate; }
        }

        /// <summary>
        /// Date and time the backup finished.
        /// </summary>
        public DateTime EndDate
        {
            get { return m_EndDate; }
        }

        /// <summary>
        /// Returns the type of backup.
        /// </summary>
        public BackupType BackupType
        {
            get { return m_BackupType; }
        }

        /// <summary>
        /// Version of the backup type. Pretty much all types have a version, but old style backups (SQL 2000 and earlier)
        /// have versions 0-3 and everything after that is actually a serialization version number.
        /// </summary>
        public int Version
        {
            get { return m_Version; }
        }

        /// <summary>
        /// First LSN number in the backup
        /// </summary>
        public string FirstLsn
        {
            get { return m_FirstLsn; }
        }

        /// <summary>
        /// Last LSN in a backup.
        /// </summary>
        public string LastLsn
        {
            get { return m_LastLsn; }
        }

        /// <summary>
        /// LSN of the last checkpoint,
        /// </summary>
        public string CheckpointLsn
        {
            get { return m_CheckpointLsn; }
        }

        /// <summary>
        /// Full backup LSN that a differential is based on.
        /// </summary>
        public string FullBackupLsn
        {
            get { return m_FullLsn; }
        }

        /// <summary>
        /// Returns the size of the backup (uncompressed).
        /// </summary>
        public ulong Size
        {
            get { return m_Size; }
        }

        /// <summary>
        /// Returns a descriptive name for the backup.
        /// </summary>
        public string Name
        {
            get { return m_BackupSetName; }
        }

        #endregion

        #region IZalriLioSerializable Members

        /// <summary>
        /// Create a clone of the backup set.
        /// </summary>
        /// <returns>a clone if the backup set</returns>
        public object Clone()
        {
            BackupSet bkset = new BackupSet();
            bkset.m_BackupSetName = m_BackupSetName;
            bkset.m_DatabaseName = this.m_DatabaseName;
            bkset.m_ServerName = this.m_ServerName;
            bkset.m_StartDate = this.m_StartDate;
            bkset.m_EndDate = this.m_EndDate;
            bkset.m_BackupType = this.m_BackupType;
            bkset.m_BindingID = this.m_BindingID;
            bkset.m_DifferentialBaseGuid = this.m_DifferentialBaseGuid;
            bkset.m_FamilyID = this.m_FamilyID;
            bkset.m_RaidSequenceNumber = this.m_RaidSequenceNumber;
            bkset.m_FirstLsn = this.m_FirstLsn;
            bkset.m_LastLsn = this.m_LastLsn;
            bkset.m_CheckpointLsn = this.m_CheckpointLsn;
            bkset.m_FullLsn = this.m_FullLsn;
            bkset.m_Size = this.m_Size;
            bkset.m_Encrypted = this.m_Encrypted;
            bkset.m_Incomplete = this.m_Incomplete;
            bkset.m_FileCount = this.m_FileCount;
            bkset.m_FileIndex = this.m_FileIndex;
            // The dependency flags are copied into a new array, so marking dependents on the clone
            // leaves the original unchanged.
            if (m_RaidDependancy == null)
                bkset.m_RaidDependancy = null;
            else
            {
                bkset.m_RaidDependancy = new bool[m_RaidDependancy.Length];
                for (int i = 0; i < m_RaidDependancy.Length; i++)
                    bkset.m_RaidDependancy[i] = this.m_RaidDependancy[i];
            }
            bkset.m_DevCount = this.m_DevCount;
            bkset.m_Version = m_Version;
            bkset.m_PositionInFile = m_PositionInFile;
            return bkset;
        }

        /// <summary>
        /// Unserialize/rebuild a BackupSet class and restore its fields.
        /// </summary>
        /// <param name="versionId">The version of the attribute set saved. Can be used to check for backwards compatability</param>
        /// <param name="formatter">Formatter to use for the Serialization</param>
        /// <returns>unused</returns>
        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            m_BackupSetName = formatter.ReadString("BackupSetName");
            m_DatabaseName = formatter.ReadString("DatabaseName");
            m_ServerName = formatter.ReadString("ServerName");
            m_StartDate = formatter.ReadDateTime("StartDate");
            m_BackupType = (BackupType)formatter.ReadInt("BackupType");
            // The GUIDs are stored as strings, and the Guid constructor throws if a stored value
            // is null or not in GUID form.
            m_BindingID = new Guid(formatter.ReadString("BindingID"));
            m_DifferentialBaseGuid = new Guid(formatter.ReadString("DifferentialBaseGuid"));
            m_FamilyID = new Guid(formatter.ReadString("FamilyID"));
            m_RaidSequenceNumber = (uint)formatter.ReadInt("RaidSequenceNumber");
            m_FirstLsn = formatter.ReadString("FirstLsn");
            m_LastLsn = formatter.ReadString("LastLsn");
            m_CheckpointLsn = formatter.ReadString("CheckpointLsn");
            m_FullLsn = formatter.ReadString("FullLsn");
            // Size is stored as a signed 64-bit value. The unchecked cast restores the same bits,
            // so sizes above long.MaxValue come back unchanged.
            m_Size = (ulong)formatter.ReadInt64("Size");
            m_Encrypted = false;
            // Versions below 4 carry no flag, so Encrypted stays false.
            if (versionId >= 4)
                m_Encrypted = formatter.ReadBool("Encrypted");
            // Versions below 5 carry no flag, so Incomplete keeps the value it already had, which
            // is false on a new instance.
            if (versionId >= 5)
                m_Incomplete = formatter.ReadBool("Incomplete");
            m_Version = versionId;
            return true;
        }

        /// <summary>
        /// Serialize/save a BackupSet object to a format that can be used with ISerializeFormatter.
        /// </summary>
        /// <param name="formatter">Formatter to use for the Serialization</param>
        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("BackupSetName", m_BackupSetName);
            formatter.Write("DatabaseName", m_DatabaseName);
            formatter.Write("ServerName", m_ServerName);
            formatter.Write("StartDate", m_StartDate);
            formatter.Write("BackupType", (int)m_BackupType);
            formatter.Write("BindingID", m_BindingID.ToString());
            formatter.Write("DifferentialBaseGuid", m_DifferentialBaseGuid.ToString());
            formatter.Write("FamilyID", m_FamilyID.ToString());
            // Widened to long, so every unsigned 32-bit sequence number is written without a sign
            // change.
            formatter.Write("RaidSequenceNumber", (long)m_RaidSequenceNumber);
            formatter.Write("FirstLsn", m_FirstLsn);
            formatter.Write("LastLsn", m_LastLsn);
            formatter.Write("CheckpointLsn", m_CheckpointLsn);
            formatter.Write("FullLsn", m_FullLsn);
            formatter.Write("Size", (long)m_Size);
            formatter.Write("Encrypted", m_Encrypted);
            formatter.Write("Incomplete", m_Incomplete);
        }

        /// <summary>
        /// This is to help support Whidbey2Orcas client serialization differences. Added
        /// to this class to help comparison of two backupsets (useful for verifying that 
        /// restores came from the "correct" backup set).
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int CompareTo(BackupSet other)
        {
            if (other == null)
                return 1;
            // Orders by start date only, so two different sets started at the same moment compare
            // as 0. A null argument sorts before every set.
            return this.StartDate.CompareTo(other.StartDate);
        }

        #endregion

        #region some Equals and GetHashCodes

        internal bool MatchesBackup(BackupSet bkset)
        {
            // Different binding IDs never match, whatever the backup types.
            if (this.BindingID != bkset.BindingID)
                return false;

            // Both full: same first LSN. This full but the other not: no match. This not full but
            // the other full: this set's differential base must equal the full backup's
            // DifferentialBaseGuid, which the constructors fill with the database binding ID.
            // Neither full: same first LSN. bkset must not be null.
            if (this.BackupType == global::ZalriLio.BackupReaderInterfaces.BackupType.Database)
            {
                if (bkset.BackupType == global::ZalriLio.BackupReaderInterfaces.BackupType.Database)
                    return (this.FirstLsn == bkset.FirstLsn);
            }
            else
            {
                if (bkset.BackupType == global::ZalriLio.BackupReaderInterfaces.BackupType.Database)
                    return (this.DifferentialBaseGuid == bkset.DifferentialBaseGuid);
                else
                    return (this.FirstLsn == bkset.FirstLsn);
            }
            return false;
        }

        internal bool MatchesBackup(ZalriLio.LogRescue.Engine.MTF.DatabaseBackup db)
        {
            if (this.BindingID != db.SqlConfigInfo.BindingID)
                return false;

            if (this.BackupType == global::ZalriLio.BackupReaderInterfaces.BackupType.Database)
            {
                // 68 is 0x44, the code the MTF constructor maps to Database, so both overloads
                // sort backups the same way.
                if (db.SqlConfigInfo.BackupType == 68)
                    return (this.FirstLsn == db.SqlConfigInfo.FirstLsn.ToString());
            }
            else
            {
                if (db.SqlConfigInfo.BackupType == 68)
                    return (this.DifferentialBaseGuid == db.DatabaseBindingID);
                else
                    return (this.FirstLsn == db.SqlConfigInfo.FirstLsn.ToString());
            }
            return false;
        }

        /// <summary>
        /// Used to check equality of dictionary keys and uniqueness of the objects.
        /// </summary>
        /// <param name="obj">object to test agains</param>
        /// <returns>true or false</returns>
        public override bool Equals(object obj)
        {
            BackupSet bkset = obj as BackupSet;
            // Anything that is not a BackupSet, including null, is unequal.
            if (bkset == null)
                return false;
            // Sets read back with a version below 3 are compared by database name, server name and
            // first LSN. Otherwise binding ID and both LSN bounds must agree.
            if (this.Version < 3 || bkset.Version < 3)
                return (this.DatabaseName == bkset.DatabaseName
                    && bkset.ServerName == this.ServerName
                    && bkset.FirstLsn == this.FirstLsn);

            return (this.BindingID == bkset.BindingID && bkset.FirstLsn == this.FirstLsn && bkset.LastLsn == this.LastLsn);
        }

        /// <summary>
        /// Returns a simple hash code that can be used for dictionary insertion.
        /// </summary>
        /// <returns>a semi-unique integer thing used for dictionary keys</returns>
        public override int GetHashCode()
        {
            // Reads all three strings, so a set whose names or first LSN are still null, as after
            // the default constructor, throws here.
            return this.DatabaseName.GetHashCode() ^ this.ServerName.GetHashCode() ^ this.FirstLsn.GetHashCode();
        }
        #endregion
    }
}
