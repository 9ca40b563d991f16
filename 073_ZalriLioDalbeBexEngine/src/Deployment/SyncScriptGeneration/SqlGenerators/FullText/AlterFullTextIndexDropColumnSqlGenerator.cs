/*
 * Produces the SQL that removes one column from a full-text index. GetPreExistenceCheckSql formats
 * the ALTER statement. GetSql passes it, the field, a null catalog and the options to
 * ExistenceChecker.AddFullTextIndexDropIfNeeded and returns the result.
 */
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal class AlterFullTextIndexDropColumnSqlGenerator
    {
        private readonly AlterFullTextIndexDropColumnStatement m_Statement;
        private readonly Options m_Options;

        public AlterFullTextIndexDropColumnSqlGenerator(AlterFullTextIndexDropColumnStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql()
        {
            return ExistenceChecker
                .AddFullTextIndexDropIfNeeded(m_Statement.Field, null, GetPreExistenceCheckSql(), m_Options);
        }

        private string GetPreExistenceCheckSql()
        {
            // Both names are inserted unchanged. Example: parent [dbo].[Docs] and field [Body]
            // give "ALTER FULLTEXT INDEX ON [dbo].[Docs] DROP ([Body])".
            return string.Format("ALTER FULLTEXT INDEX ON {0} DROP ({1})", m_Statement.ParentName, m_Statement.Field.QualifiedName);
        }
    }
}
