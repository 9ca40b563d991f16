/*
 * Builds the statement that makes one full-text catalog the database default. The first line is
 * "ALTER FULLTEXT CATALOG" with the catalog's fully qualified name passed through
 * Utils.EncloseInSquareBrackets; "AS DEFAULT" follows after a CRLF. The caller constructs the
 * generator with the statement and options, then calls GetSql.
 */
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal class AlterFullTextCatalogSetIsDefaultSqlGenerator
    {
        private readonly AlterFullTextCatalogSetIsDefaultStatement m_Statement;
        private readonly Options m_Options;

        public AlterFullTextCatalogSetIsDefaultSqlGenerator(AlterFullTextCatalogSetIsDefaultStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql()
        {
            var rebuildStatement = new StringBuilder();
            rebuildStatement.Append("ALTER FULLTEXT CATALOG ");
            rebuildStatement.Append(Utils.EncloseInSquareBrackets(m_Statement.Catalog.FullyQualifiedName));
            // Unlike the create and drop generators in this folder, GetSql returns this text
            // directly without passing it to ExistenceChecker.
            rebuildStatement.Append("\r\nAS DEFAULT");

            return rebuildStatement.ToString();
        }
    }
}
