/*
 * Builds a CREATE FULLTEXT CATALOG statement for one catalog and passes it, with the options, to
 * ExistenceChecker.AddCreateTestIfNeeded. Clauses appear in a fixed order, each on its own
 * CRLF-separated line: name, optional ON FILEGROUP, optional IN PATH, ACCENT_SENSITIVITY, optional
 * AS DEFAULT, then optional AUTHORIZATION. Which optional clauses appear depends on the catalog's
 * properties, the statement's UseFilegroups and IncludePath flags, and the IgnoreFileGroups
 * option.
 */
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal class CreateFullTextCatalogSqlGenerator
    {
        private readonly Options m_Options;
        private readonly CreateFullTextCatalogStatement m_Statement;

        public CreateFullTextCatalogSqlGenerator(CreateFullTextCatalogStatement statement, Options options)
        {
            m_Options = options;
            m_Statement = statement;
        }

        public string GetSql()
        {
            return ExistenceChecker
                .AddCreateTestIfNeeded(m_Statement.Catalog, GetSqlString(), m_Options);
        }

        private string GetSqlString()
        {
            var statement = new StringBuilder();

            statement.Append("CREATE FULLTEXT CATALOG ");
            statement.Append(Utils.EncloseInSquareBrackets(m_Statement.Catalog.FullyQualifiedName));

            // The filegroup clause needs all three of the following: a catalog filegroup,
            // UseFilegroups on the statement, and IgnoreFileGroups not fully enabled. Here the
            // name goes between literal brackets instead of through Utils.
            if (m_Statement.Catalog.FileGroup != null && m_Statement.UseFilegroups)
            {
                if (!m_Options.AreAllEnabled(Options.IgnoreFileGroups))
                {
                    statement.Append("\r\nON FILEGROUP [");
                    statement.Append(m_Statement.Catalog.FileGroup);
                    statement.Append("]");
                }
            }

            // The path line depends on UseFilegroups and a non-null Path, but not on
            // IgnoreFileGroups. When IncludePath is false, the line is prefixed with "--", so
            // T-SQL treats it as a comment. The path then shows in the script but is not applied.
            // Example: Path D:\FT with IncludePath false yields "--IN PATH 'D:\FT'".
            if (m_Statement.UseFilegroups && m_Statement.Catalog.Path != null)
            {
                statement.Append("\r\n");

                if (!m_Statement.IncludePath)
                {
                    statement.Append("--");
                }

                statement.Append("IN PATH '");
                statement.Append(m_Statement.Catalog.Path);
                statement.Append("'");
            }

            // Accent sensitivity is written on every call, explicitly as ON or OFF.
            statement.Append("\r\nWITH ACCENT_SENSITIVITY = ");
            statement.Append(m_Statement.Catalog.IsAccentSensitive ? "ON" : "OFF");

            if (m_Statement.Catalog.IsDefault)
            {
                statement.Append("\r\nAS DEFAULT");
            }

            // The owner clause is added only when Owner is set, and the owner name is bracketed.
            if (m_Statement.Catalog.Owner != null)
            {
                statement.Append("\r\nAUTHORIZATION ");
                statement.Append(Utils.EncloseInSquareBrackets(m_Statement.Catalog.Owner));
            }

            return statement.ToString();
        }
    }
}
