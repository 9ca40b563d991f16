/*
 * Turns an add-unique-constraint statement into SQL: "ALTER TABLE <ParentName> ADD " followed by
 * the constraint's own GetSQL output, passed with the options through
 * ExistenceChecker.AddCreateTestIfNeeded.
 */
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    class AlterTableAddUniqueConstraintSqlGenerator
    {
        readonly AlterTableAddUniqueConstraintStatement m_Statement;
        private readonly Options m_Options;

        public AlterTableAddUniqueConstraintSqlGenerator(AlterTableAddUniqueConstraintStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql(IFeatureChecker targetFeatures)
        {
            // GetSQL also receives the constraint parent's fully qualified name, the target
            // feature checker and the statement's temporary constraint prefix.
            var index = m_Statement.UniqueConstraint;
            return ExistenceChecker.AddCreateTestIfNeeded(index,
                "ALTER TABLE " + m_Statement.ParentName + " ADD " + index.GetSQL(m_Options, true, index.Parent.FullyQualifiedName, targetFeatures, m_Statement.TemporaryConstraintPrefix), m_Options);
        }
    }

}
