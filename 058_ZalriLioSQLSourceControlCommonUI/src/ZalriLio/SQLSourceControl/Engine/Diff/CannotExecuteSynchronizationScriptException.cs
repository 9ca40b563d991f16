using System;
using System.IO;
using Microsoft.Data.SqlClient;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A synchronization script that SQL Server refused (written from the callers: the error
    /// explainer reads the operation, the target database and the SQL error, and the task runner
    /// writes the script into a query window so the user can edit it).
    /// </summary>
    public class CannotExecuteSynchronizationScriptException : Exception
    {
        private readonly string m_Script;

        public CannotExecuteSynchronizationScriptException(SourceControlOperation operationType, string targetDatabase, string script, SqlException innerException)
            : base(innerException.Message, innerException)
        {
            OperationType = operationType;
            TargetDatabase = targetDatabase;
            m_Script = script;
        }

        public SourceControlOperation OperationType { get; }

        public string TargetDatabase { get; }

        public new SqlException InnerException => (SqlException) base.InnerException;

        public void AppendSqlScript(TextWriter writer)
        {
            writer.Write(m_Script);
        }
    }
}
