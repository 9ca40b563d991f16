
/*
 * Holds the table or view parent of a full-text index and three flags, passed positionally into
 * Item1 through Item4, for a create statement. Accept picks the matching ISqlGenerator.SqlFor
 * overload, and Equals passes an as cast of the other statement to EqualsImpl.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents a CREATE FULLTEXT INDEX statement.
    /// </summary>
    internal class CreateFullTextIndexStatement : DeploymentScriptStatementBase<ViewTableSuperClass, bool, bool, bool>
    {
        /// <summary>
        /// Argument order matters: useTsqlSyntax becomes Item2, includeStoplists Item3 and
        /// includeSearchPropertyList Item4, so swapping the booleans silently changes which
        /// property each one feeds.
        /// </summary>
        public CreateFullTextIndexStatement(ViewTableSuperClass parent, bool useTsqlSyntax, bool includeStoplists, 
            bool includeSearchPropertyList, Options? options = null)
            : base(parent, useTsqlSyntax, includeStoplists, includeSearchPropertyList, BatchType.DataDefinition, 
            ObjectType.FullTextIndex, options)
        {
        }

        public ViewTableSuperClass Parent
        {
            get { return Item1; }
        }

        public bool UseTsqlSyntax
        {
            get { return Item2; }
        }

        public bool IncludeStoplists
        {
            get { return Item3; }
        }

        public bool IncludeSearchPropertyList
        {
            get { return Item4; }
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public override bool Equals(IDeploymentScriptStatement other)
        {
            return EqualsImpl(other as CreateFullTextIndexStatement);
        }
    }
}
