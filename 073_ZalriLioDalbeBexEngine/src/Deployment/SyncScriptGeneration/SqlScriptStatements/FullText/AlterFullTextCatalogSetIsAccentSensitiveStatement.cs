
/*
 * Carries a single FullTextCatalog in Item1, exposed as Catalog, as a data-definition statement
 * for altering the catalog's accent sensitivity. Accept routes to the matching
 * ISqlGenerator.SqlFor overload. Equals uses an as cast, so statements of other types reach
 * EqualsImpl as null.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents an "Alter Fulltext Catalog" statement that sets the AccentSensitivity property of a FullTextCatalog
    /// </summary>
    internal class AlterFullTextCatalogSetIsAccentSensitiveStatement : DeploymentScriptStatementBase<FullTextCatalog>
    {
        public AlterFullTextCatalogSetIsAccentSensitiveStatement(FullTextCatalog catalog, Options? options = null)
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
            return EqualsImpl(other as AlterFullTextCatalogSetIsAccentSensitiveStatement);
        }
    }
}
