using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    /// <summary>
    /// Builds the single statement that changes a catalog's accent sensitivity, which SQL Server
    /// only allows as part of a catalog rebuild.
    /// </summary>
    internal class AlterFullTextCatalogIsAccentSensitiveSqlGenerator
    {
        private readonly AlterFullTextCatalogSetIsAccentSensitiveStatement m_Statement;
        private readonly Options m_Options;

        public AlterFullTextCatalogIsAccentSensitiveSqlGenerator(AlterFullTextCatalogSetIsAccentSensitiveStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql()
        {
            // It's not possible to turn accent-sensitivity on or off without rebuilding the catalog.
            // There is no way to merely alter a catalog's accent-sensitivity.
            // So force a rebuild.

            var rebuildStatement = new StringBuilder();
            rebuildStatement.Append("ALTER FULLTEXT CATALOG ");
            rebuildStatement.Append(Utils.EncloseInSquareBrackets(m_Statement.Catalog.FullyQualifiedName));
            rebuildStatement.Append("\r\nREBUILD WITH ACCENT_SENSITIVITY = ");
            // The value written is the catalog's desired setting, not a toggle of the current one.
            rebuildStatement.Append(m_Statement.Catalog.IsAccentSensitive ? "ON" : "OFF");

            return rebuildStatement.ToString();
        }
    }
}
