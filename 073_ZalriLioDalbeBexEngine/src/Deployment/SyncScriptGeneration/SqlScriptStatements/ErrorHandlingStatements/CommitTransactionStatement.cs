namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements
{
    /// <summary>
    /// Marker class representing the "COMMIT" statement.
    /// 
    /// Semantically, this class is used to disambiguate the meanings of:
    /// 
    ///    Marker: SqlScriptStatementsFactory.CommitTransaction()
    ///    Generated SQL: "COMMIT TRANSACTION"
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
    /// The first marker simply means that a transaction was comitted; the second marker means that syncsql was generated
    /// using ways which does not allow transactional deployment.
    ///
    /// Note, SqlScriptStatementsFactory.CommitTransaction() is called in more overloads.
    /// </summary>
    internal class CommitTransactionStatement : IDeploymentScriptStatement
    {
        /// <summary>
        /// There is a single shared instance; equality depends on every use going through Instance.
        /// </summary>
        static readonly CommitTransactionStatement s_Instance = new CommitTransactionStatement();

        /// <summary>
        /// The private constructor makes Instance the only way to get this statement, which keeps
        /// the reference equality check valid.
        /// </summary>
        CommitTransactionStatement()
        {
        }

        public static CommitTransactionStatement Instance
        {
            get { return s_Instance; }
        }

        public string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public BatchType BatchType
        {
            // Uses the same batch type as the begin marker, so the pair is grouped as transaction
            // control.
            get { return BatchType.TransactionControl; }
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
