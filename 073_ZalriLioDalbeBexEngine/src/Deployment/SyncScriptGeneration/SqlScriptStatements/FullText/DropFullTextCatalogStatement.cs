
/*
 * Wraps the FullTextCatalog to drop (Item1, Catalog) in a data-definition statement of object type
 * FullTextCatalog, with its SQL built by the generator overload that Accept selects and equality
 * restricted to this type.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents a DROP FULLTEXT CATALOG statement.
    /// </summary>
    internal class DropFullTextCatalogStatement : DeploymentScriptStatementBase<FullTextCatalog>
    {
        public DropFullTextCatalogStatement(FullTextCatalog catalog, Options? options = null)
            : base(catalog, BatchType.DataDefinition, ObjectType.FullTextCatalog, options)
        {
        }

        public FullTextCatalog Catalog
        {
            get { return Item1; }
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public override bool Equals(IDeploymentScriptStatement other)
        {
            return EqualsImpl(other as DropFullTextCatalogStatement);
        }
    }
}
