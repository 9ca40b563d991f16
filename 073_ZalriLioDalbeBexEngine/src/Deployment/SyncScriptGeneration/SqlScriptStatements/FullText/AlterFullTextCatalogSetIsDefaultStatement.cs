
/*
 * Wraps one FullTextCatalog, read back through Catalog from Item1, as a data-definition statement
 * that sets whether the catalog is the default. SQL rendering is left to the generator overload
 * that Accept picks, and equality is checked only against this same statement type.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents an "Alter Fulltext Catalog" statement that sets the IsDefault property of a FullTextCatalog
    /// </summary>
    internal class AlterFullTextCatalogSetIsDefaultStatement : DeploymentScriptStatementBase<FullTextCatalog>
    {
        public AlterFullTextCatalogSetIsDefaultStatement(FullTextCatalog catalog, Options? options = null)
            : base(catalog, BatchType.DataDefinition, ObjectType.FullTextIndex, options)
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
            return EqualsImpl(other as AlterFullTextCatalogSetIsDefaultStatement);
        }
    }
}
