using System;
using System.Data;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Represents an attempt to copy a backup from one place to another
    /// </summary>
    public class CopyAttempt
    {
        /// <summary>
        /// Constructor
        /// This uses an IDataReader interface to provide flexibility over the type of reader used
        /// </summary>
        /// <param name="reader">The IDataReader interface to the source of the data</param>
        public CopyAttempt(IDataReader reader)
        {
            // No null check here: a DBNull attempt number makes Convert throw an
            // InvalidCastException.
            AttemptNumber = Convert.ToInt32(reader[CopyAttemptColumn.attempt]);
            // Only the code "C" is a file copy; every other value, including null, is treated as a
            // move.
            CopyType = Convert.ToString(reader[CopyAttemptColumn.type]) == "C" ? CopyType.Copy : CopyType.Mail;
            // A missing start or end time becomes DateTime.MinValue, so an attempt still running
            // has CopyEnd of MinValue.
            CopyStart = reader.IsDBNull(CopyAttemptColumn.copystart) ? DateTime.MinValue : reader.GetDateTime(CopyAttemptColumn.copystart);
            CopyEnd = reader.IsDBNull(CopyAttemptColumn.copyend) ? DateTime.MinValue : reader.GetDateTime(CopyAttemptColumn.copyend);
            // A null success flag counts as failure; the short circuit keeps Convert from seeing
            // DBNull.
            Success = !reader.IsDBNull(CopyAttemptColumn.success) && Convert.ToBoolean(reader[CopyAttemptColumn.success]);
            Message = reader.IsDBNull(CopyAttemptColumn.message) ? String.Empty : reader.GetString(CopyAttemptColumn.message);
            FileName = reader.IsDBNull(CopyAttemptColumn.filename) ? String.Empty : reader.GetString(CopyAttemptColumn.filename);
        }
        /// <summary>
        /// The attempt number starts at 1
        /// </summary>
        public int AttemptNumber
        {
            get;
            set;
        }
        /// <summary>
        /// Whether we attempted to copy the backup or move it
        /// </summary>
        public CopyType CopyType
        {
            get;
            set;
        }
        /// <summary>
        /// The time this attempt was started
        /// </summary>
        public DateTime CopyStart
        {
            get;
            set;
        }
        /// <summary>
        /// The ime this attempt was completed
        /// </summary>
        public DateTime CopyEnd
        {
            get;
            set;
        }
        /// <summary>
        /// Whether the attempt in the sucessful or not
        /// </summary>
        public bool Success
        {
            get;
            set;
        }
        /// <summary>
        /// Any error message returned by the .Net framework when this attempt was made
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// The file name copied
        /// </summary>
        public string FileName
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Helper class for ties the DataReader column ordinals to the properties in CopyAttempt
    /// </summary>
    public class CopyAttemptColumn
    {
        /// <summary>
        /// The attempt number starts at 1
        /// </summary>
        public static readonly int attempt = 0;
        /// <summary>
        /// Whether we attempted to copy the backup or move it
        /// </summary>
        public static readonly int type = 1;
        /// <summary>
        /// The time this attempt was started
        /// </summary>
        public static readonly int copystart = 2;
        /// <summary>
        /// The ime this attempt was completed
        /// </summary>
        public static readonly int copyend = 3;
        /// <summary>
        /// Whether the attempt in the sucessful or not
        /// </summary>
        public static readonly int success = 4;
        /// <summary>
        /// Any error message returned by the .Net framework when this attempt was made
        /// </summary>
        public static readonly int message = 5;
        /// <summary>
        /// The file name copied
        /// </summary>
        public static readonly int filename = 6;
    }
}
