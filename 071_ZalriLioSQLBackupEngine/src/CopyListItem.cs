using System;
using System.Text;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Represents an item used by the recopy dialog
    /// </summary>
    public class CopyListItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reader">The ActivityHistoryReader to read data from</param>
        public CopyListItem(ActivityHistoryReader reader)
        {
            // Columns are read by fixed position from CopyListColumn, so the query feeding the
            // reader must keep that column order.
            Id = reader.GetInt32(CopyListColumn.id);
            BackupId = reader.GetInt32(CopyListColumn.backupid);
            DataBase = reader.GetString(CopyListColumn.dbname);
            FileName = reader.GetString(CopyListColumn.filename);
            CopyTo = reader.GetString(CopyListColumn.copyto);
            // Status is stored as a single letter code; any code not listed, including an empty
            // one, becomes unknown rather than throwing.
            string stat = reader.GetString(CopyListColumn.copystatus);
            switch (stat)
            {
                case "A":
                    CopyStatus = FileCopyStatus.Copying;
                    break;
                case "P":
                    CopyStatus = FileCopyStatus.Pending;
                    break;
                case "S":
                    CopyStatus = FileCopyStatus.Copied;
                    break;
                case "C":
                    CopyStatus = FileCopyStatus.Canceled;
                    break;
                case "E":
                    CopyStatus = FileCopyStatus.Expired;
                    break;
                default:
                    CopyStatus = FileCopyStatus.unknown;
                    break;
            }
            // Both times are stored as raw tick counts, not database datetimes; zero gives
            // DateTime.MinValue. Values outside the DateTime tick range throw.
            Created = new DateTime(reader.GetInt64(CopyListColumn.created));
            LastCopyAttempt = new DateTime(reader.GetInt64(CopyListColumn.lastattempt));
            DatabaseIdentity = reader.GetInt32(CopyListColumn.dbid);
            ServerIdentity = reader.GetInt32(CopyListColumn.serverid);
        }
        /// <summary>
        /// Id of the backup copy
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Id of the backup
        /// </summary>
        public int BackupId { get; set; }
        /// <summary>
        /// Database that was backed up
        /// </summary>
        public string DataBase { get; set; }
        /// <summary>
        /// Name of the file of the backups
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Where to copy the backup to
        /// </summary>
        public string CopyTo { get; set; }
        /// <summary>
        /// Status of the copy
        /// </summary>
        public FileCopyStatus CopyStatus { get; set; }
        /// <summary>
        /// Whan was this copy created
        /// </summary>
        public DateTime Created { get; set; }
        /// <summary>
        /// Time of the last attempt to copy ths backup
        /// </summary>
        public DateTime LastCopyAttempt
        {
            get;
            set;
        }
        /// <summary>
        /// Identity of the SQL server instance that created the backup
        /// </summary>
        public int ServerIdentity { get; set; }
        /// <summary>
        /// Identity of the database that created the backup
        /// </summary>
        public int DatabaseIdentity { get; set; }
    }
    /// <summary>
    /// helper class for providing column indexs for the CopyListItem class
    /// </summary>
    public class CopyListColumn
    {
        /// <summary>
        /// Id of the backup copy
        /// </summary>
        public static readonly int id = 0;
        /// <summary>
        /// Id of the backup
        /// </summary>
        public static readonly int backupid = 1;
        /// <summary>
        /// Database that was backed up
        /// </summary>
        public static readonly int dbname = 2;
        /// <summary>
        /// The name of the backup file
        /// </summary>
        public static readonly int filename = 3;
        /// <summary>
        /// Where to copy the backup to
        /// </summary>
        public static readonly int copyto = 4;
        /// <summary>
        /// Status of the copy
        /// </summary>
        public static readonly int copystatus = 5;
        /// <summary>
        /// Whan was this copy created
        /// </summary>
        public static readonly int created = 6;
        /// <summary>
        /// Time of the last attempt to copy ths backup
        /// </summary>
        public static readonly int lastattempt = 7;
        /// <summary>
        /// Identity of the database that created the backup
        /// </summary>
        public static readonly int dbid = 8;
        /// <summary>
        /// Identity of the SQL server instance that created the backup
        /// </summary>
        public static readonly int serverid = 9;
    }
}
