/*
 * Wraps a SqlException together with the SQL text that failed. It keeps the inner error number and
 * adds a shortened copy of the SQL to the message.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.Engine
{
    [Serializable]
    public class SqlExceptionWithSql : Exception
    {
        /// <summary>
        /// inner must not be null, because its Message and Number are read directly.
        /// </summary>
        public SqlExceptionWithSql(string failedSql, SqlException inner)
            : base(BuildMessage(failedSql, inner.Message), inner)
        {
            FailedSql = failedSql;
            ErrorNumber = inner.Number;
        }

        internal static string BuildMessage(string failedSql, string innerMessage)
        {
            if (string.IsNullOrEmpty(failedSql))
            {
                return innerMessage;
            }
            // Example: a 250-character statement shows its first 200 characters followed by "...".
            // Empty or null SQL leaves only the inner message.
            return innerMessage + Environment.NewLine + "Error executing the following SQL:" + Environment.NewLine + TruncateWithEllipsis(failedSql, 200, "...");
        }

        private static string TruncateWithEllipsis(string text, int maxLength, string ellipsis)
        {
            if (text.Length <= maxLength)
                return text;
            return text.Substring(0, maxLength) + ellipsis;
        }

        public string FailedSql { get; }
        public int ErrorNumber { get; }


        #region Serialization stuff

        protected SqlExceptionWithSql(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // FailedSql is read back under the same key that GetObjectData writes.
            FailedSql = info.GetString("FailedSql");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FailedSql", FailedSql);
            base.GetObjectData(info, context);
        }

        #endregion
    }
}
