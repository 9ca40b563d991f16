/*
 * Builds "DROP FULLTEXT CATALOG" for one catalog and passes it, with the catalog and options, to
 * ExistenceChecker.AddDropTestIfNeeded. The checker's result is the returned SQL.
 */
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal class DropFullTextCatalogSqlGenerator
    {
        readonly Options m_Options;
        private readonly DropFullTextCatalogStatement m_Statement;

        public DropFullTextCatalogSqlGenerator(DropFullTextCatalogStatement statement, Options options)
        {
            m_Options = options;
            m_Statement = statement;
        }

        public string GetSql()
        {
            return ExistenceChecker
                .AddDropTestIfNeeded(m_Statement.Catalog, GetSqlString(), m_Options);
        }

        private string GetSqlString()
        {
            // The fully qualified name goes between literal brackets rather than through
            // Utils.EncloseInSquareBrackets.
            return "DROP FULLTEXT CATALOG [" + m_Statement.Catalog.FullyQualifiedName + "]";
        }
    }
}
