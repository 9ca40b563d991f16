/*
 * Defines a singleton statement with no instance fields that marks the error-handling cleanup
 * block in a deployment script. It reports batch type ErrorHandling, object type Unknown, no
 * options and a new default SqlSetOptions on each read. The SQL itself comes from whichever
 * ISqlGenerator.SqlFor overload Accept selects.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements
{
    /// <summary>
    /// Marker class representing the error handling cleanup code.
    /// </summary>
    internal class ErrorHandlingCleanupStatement : IDeploymentScriptStatement
    {
        static readonly ErrorHandlingCleanupStatement s_Instance = new ErrorHandlingCleanupStatement();

        /// <summary>
        /// The private constructor makes the static Instance the only object, so Equals can compare
        /// by reference.
        /// </summary>
        ErrorHandlingCleanupStatement()
        {
        }

        public static ErrorHandlingCleanupStatement Instance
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
            get { return new SqlSetOptions(); }
        }

        public bool Equals(IDeploymentScriptStatement other)
        {
            // As this is a singleton we simply do a referential equality check
            return ReferenceEquals(other, s_Instance);
        }
    }
}
