/*
 * Holds only a table name (Item1, TableName) for a full-text enable statement, rendered through
 * the generator's SqlFor overload.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents a ALTER FULLTEXT INDEX ... ENABLE.
    /// </summary>
    internal class AlterFullTextIndexEnableStatement : DeploymentScriptStatementBase<string>
    {
        /// <summary>
        /// Unlike most statements here, options has no default value and must be passed explicitly.
        /// </summary>
        public AlterFullTextIndexEnableStatement(string tableName, Options options)
            : base(tableName, BatchType.DataDefinition, ObjectType.FullTextIndex, options)
        {
        }

        public string TableName
        {
            get { return Item1; }
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public override bool Equals(IDeploymentScriptStatement other)
        {
            return EqualsImpl(other as AlterFullTextIndexEnableStatement);
        }
    }
}
