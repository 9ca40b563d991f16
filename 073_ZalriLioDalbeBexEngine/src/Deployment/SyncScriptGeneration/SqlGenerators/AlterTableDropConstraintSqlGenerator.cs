/*
 * Turns a drop-constraint statement into "ALTER TABLE <TableName> DROP CONSTRAINT <name>", with
 * only the constraint name passed through Utils.EncloseInSquareBrackets, then hands it to
 * ExistenceChecker.AddDropTestIfNeeded.
 */
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Generates SQL for DROP CONSTRAINT clauses on objects to be recreated.
    /// </summary>
    class AlterTableDropConstraintSqlGenerator
    {
        readonly AlterTableDropConstraintStatement m_Statement;
        private readonly Options m_Options;

        public AlterTableDropConstraintSqlGenerator(AlterTableDropConstraintStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql()
        {
            // The existence test uses the statement's ExistenceCheckParent and
            // ExistenceCheckObject rather than TableName or ConstraintName, so the object that is
            // checked and the constraint that is dropped come from separate fields.
            return ExistenceChecker.AddDropTestIfNeeded(m_Statement.ExistenceCheckParent,
                       m_Statement.ExistenceCheckObject,
                       string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}", m_Statement.TableName,
                                     Utils.EncloseInSquareBrackets(m_Statement.ConstraintName)), m_Options);
        }
    }

}
