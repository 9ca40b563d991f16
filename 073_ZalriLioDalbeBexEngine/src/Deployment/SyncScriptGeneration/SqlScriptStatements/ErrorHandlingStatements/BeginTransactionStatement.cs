namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements
{
    /// <summary>
    /// Marker class representing the "BEGIN TRANSACTION" statement.
    ///
    /// Semantically, this class is used to disambiguate the meanings of:
    /// 
    ///    Marker: SqlScriptStatementsFactory.BeginTransaction()
    ///    Generated SQL: "BEGIN TRANSACTION"
    ///   
    /// versus
    /// 
    ///    Marker: SqlScriptStatementsFactory.DisallowTransactionalDeployment()
    ///     Generated SQL:
    /// 
    /// ---
    ///     BEGIN TRANSACTION
    ///     COMMIT
    /// ---
    ///
    /// The first marker simply means that a transaction was started; the second marker means that syncsql was generated
    /// using ways which does not allow transactional deployment.
    ///
    /// Note, SqlScriptStatementsFactory.BeginTransaction() is called in more overloads.
    /// 
    /// Usage example: SqlSectionBuilder#HasTransaction
    /// </summary>
    internal class BeginTransactionStatement : IDeploymentScriptStatement
    {
        /// <summary>
        /// There is a single shared instance, and code can test a section for a transaction start
        /// by comparing references to it.
        /// </summary>
        static readonly BeginTransactionStatement s_Instance = new BeginTransactionStatement();

        /// <summary>
        /// The private constructor makes Instance the only way to get this statement, which keeps
        /// the reference equality check valid.
        /// </summary>
        BeginTransactionStatement()
        {
        }

        public static BeginTransactionStatement Instance
        {
            get { return s_Instance; }
        }

        public string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public BatchType BatchType
        {
            // Marked as transaction control, not data definition, so batching code can tell it
            // apart from object changes.
            get { return BatchType.TransactionControl; }
        }

        public ObjectType ObjectType
        {
            get { return ObjectType.Unknown; }
        }

        /// <summary>
        /// Always null; this marker carries no per-statement options.
        /// </summary>
        public Options? Options
        {
            get { return null;}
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
