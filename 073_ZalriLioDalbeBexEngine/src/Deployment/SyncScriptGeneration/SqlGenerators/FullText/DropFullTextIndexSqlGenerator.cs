/*
 * Builds "DROP FULLTEXT INDEX ON <table>" from the parent's fully qualified name, inserted
 * unchanged. It then passes that text, the parent, a null catalog and the options to
 * ExistenceChecker.AddFullTextIndexDropIfNeeded and returns the result.
 */
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal class DropFullTextIndexSqlGenerator
    {
        private readonly DropFullTextIndexStatement m_Statement;
        private readonly Options m_Options;

        public DropFullTextIndexSqlGenerator(DropFullTextIndexStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql()
        {
            return ExistenceChecker
                .AddFullTextIndexDropIfNeeded(m_Statement.Parent, null, GetSqlString(), m_Options);
        }

        private string GetSqlString()
        {
            return string.Format("DROP FULLTEXT INDEX ON {0}", m_Statement.Parent.FullyQualifiedName);
        }
    }
}
