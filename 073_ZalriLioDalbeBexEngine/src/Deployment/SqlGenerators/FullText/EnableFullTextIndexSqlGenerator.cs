/*
 * Builds SQL that re-enables a table's full-text index: an ALTER FULLTEXT INDEX statement when
 * UseTsqlSyntax is set, otherwise an sp_fulltext_table 'activate' call.
 */
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators.FullText
{
    class EnableFullTextIndexSqlGenerator
    {
        readonly AlterFullTextIndexEnableStatement m_Statement;
        readonly Options m_Options;

        public EnableFullTextIndexSqlGenerator(AlterFullTextIndexEnableStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql()
        {
            if (m_Statement.UseTsqlSyntax)
            {
                return "ALTER FULLTEXT INDEX ON " + m_Statement.TableName + " ENABLE";
            }

            // Doubles single quotes for the N'...' literal, so O'Hara becomes O''Hara; a null name
            // concatenates as empty.
            string tableName = m_Statement.TableName == null ? null : m_Statement.TableName.Replace("'", "''");
            return "EXEC sp_fulltext_table N'" + tableName + "', 'activate'";
        }
    }
}
