namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements
{
    /// <summary>
    /// Marker class for generating the error handling NOEXEC logic (including the SQLCMD error handling)
    /// </summary>
    internal class ErrorHandlingSetNoExecStatement : IDeploymentScriptStatement
    {
        /// <summary>
        /// This is a shared marker; the NOEXEC and SQLCMD handling text comes from the visitor.
        /// </summary>
        static readonly ErrorHandlingSetNoExecStatement s_Instance = new ErrorHandlingSetNoExecStatement();

        /// <summary>
        /// The private constructor makes Instance the only way to get this statement, which keeps
        /// the reference equality check valid.
        /// </summary>
        ErrorHandlingSetNoExecStatement()
        {
        }

        public static ErrorHandlingSetNoExecStatement Instance
        {
            get { return s_Instance; }
        }

        public string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public BatchType BatchType
        {
            get { return BatchType.ErrorHandling; }
        }

        public ObjectType ObjectType
        {
            get { return ObjectType.Unknown; }
        }

        public Options? Options
        {
            get { return null; }
        }

        public SqlSetOptions RequiredSqlSetOptions
        {
            // A new empty value is returned on every call, so changing it does not affect other
            // callers.
            get { return new SqlSetOptions(); }
        }

        public bool Equals(IDeploymentScriptStatement other)
        {
            // As this is a singleton we simply do a referential equality check
            return ReferenceEquals(other, s_Instance);
        }
    }
}
