
/*
 * Holds a FullTextCatalog together with two flags for a create-catalog statement of object type
 * FullTextCatalog. The SQL is built by the ISqlGenerator overload Accept selects, and Equals sends
 * other statement types to EqualsImpl as null.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents a CREATE FULLTEXT CATALOG statement.
    /// </summary>
    internal class CreateFullTextCatalogStatement : DeploymentScriptStatementBase<FullTextCatalog, bool, bool>
    {
        /// <summary>
        /// The addPathToCatalog argument is stored in Item3 and read back through the UseFilegroups
        /// property; includePath goes to Item2.
        /// </summary>
        public CreateFullTextCatalogStatement(FullTextCatalog catalog, bool includePath, bool addPathToCatalog, Options? options = null)
            : base(catalog, includePath, addPathToCatalog, BatchType.DataDefinition, ObjectType.FullTextCatalog, options)
        {
        }

        public FullTextCatalog Catalog
        {
            get { return Item1; }
        }

        public bool IncludePath
        {
            get { return Item2; }
        }

        public bool UseFilegroups
        {
            get { return Item3; }
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public override bool Equals(IDeploymentScriptStatement other)
        {
            return EqualsImpl(other as CreateFullTextCatalogStatement);
        }
    }
}
