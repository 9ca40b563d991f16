/*
 * Builds the DROP VIEW text for one statement and passes it through ExistenceChecker, so the
 * options decide whether an existence test wraps the drop.
 */
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class DropViewSqlGenerator
    {
        private readonly DropViewStatement m_Statement;
        private readonly Options m_Options;
        
        public DropViewSqlGenerator(DropViewStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql()
        {    
            return ExistenceChecker.AddDropTestIfNeeded(m_Statement.View, "DROP VIEW " + m_Statement.ViewName, m_Options);
        }
    }
}
