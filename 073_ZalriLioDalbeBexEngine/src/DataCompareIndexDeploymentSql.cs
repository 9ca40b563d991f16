using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The statements data compare wraps its sync script in (dropping or disabling keys, indexes and
    /// triggers, and putting them back), each written by the deployment statements'
    /// DeploymentScriptSqlGenerator for the target server version.
    /// </summary>
    internal class DataCompareIndexDeploymentSql
    {
        readonly Options m_Options;
        readonly DeploymentScriptSqlGenerator m_Generator;

        public DataCompareIndexDeploymentSql(Options options, SQLVersion databaseVersion)
        {
            m_Options = options;
            var version = WellKnownSqlVersions.CreateFromAzurenessAndShuVersion(false, databaseVersion);
            m_Generator = new DeploymentScriptSqlGenerator(options, new CompatibilityChecker(version, false).Features);
        }

        public string AlterTableDropConstraint(ViewTableSuperClass target, Index index)
        {
            return new AlterTableDropConstraintStatement(target.FullyQualifiedName, index.Name, target, index, m_Options).Accept(m_Generator);
        }

        public string AlterTableDropConstraint(ViewTableSuperClass target, ForeignKey foreignKey)
        {
            return new AlterTableDropConstraintStatement(target.FullyQualifiedName, foreignKey.Name, target, foreignKey, m_Options).Accept(m_Generator);
        }

        public string AlterTableAddConstraint(ViewTableSuperClass target, ForeignKey foreignKey)
        {
            return new AlterTableAddForeignKeyStatement(target.FullyQualifiedName, foreignKey, m_Options).Accept(m_Generator);
        }

        public string AlterTableNocheckConstraint(ViewTableSuperClass target, ForeignKey foreignKey)
        {
            return new AlterTableNocheckConstraintStatement(target.FullyQualifiedName, foreignKey.Name, foreignKey, m_Options).Accept(m_Generator);
        }

        /// <summary>
        /// A key that was disabled stays NOCHECK; an untrusted one (or any, when integrity checks are
        /// skipped) is enabled for new rows only; a trusted one is checked against the existing rows.
        /// </summary>
        public string RestoreConstraintEnabledness(ViewTableSuperClass target, ForeignKey foreignKey, bool skipIntegrityChecks)
        {
            if (foreignKey.Disabled)
                return AlterTableNocheckConstraint(target, foreignKey);
            return (foreignKey.NoCheck || skipIntegrityChecks
                ? (IDeploymentScriptStatement)new AlterTableCheckConstraintStatement(target.FullyQualifiedName, foreignKey.Name)
                : new AlterTableWithCheckCheckConstraintStatement(target.FullyQualifiedName, foreignKey.Name)).Accept(m_Generator);
        }

        public string DropIndex(ViewTableSuperClass target, Index index)
        {
            return new DropIndexStatement(index, m_Options).Accept(m_Generator);
        }

        public string CreateIndex(RelationalIndex index, ViewTableSuperClass target)
        {
            return new CreateIndexStatement(index, target.FullyQualifiedName, m_Options).Accept(m_Generator);
        }

        public string CreateIndex(SpatialIndex index, ViewTableSuperClass target)
        {
            return new CreateIndexStatement(index, target.FullyQualifiedName, m_Options).Accept(m_Generator);
        }

        public string CreateIndex(XmlIndex index, ViewTableSuperClass target)
        {
            return new CreateIndexStatement(index, target.FullyQualifiedName, m_Options).Accept(m_Generator);
        }

        /// <summary>
        /// Primary keys and unique constraints are added with ALTER TABLE ... ADD.
        /// </summary>
        public string AlterTableAddIndex(ViewTableSuperClass target, RelationalIndex index)
        {
            return (index.PrimaryKey
                ? (IDeploymentScriptStatement)new AlterTableAddPrimaryKeyStatement(target.FullyQualifiedName, index, m_Options)
                : new AlterTableAddUniqueConstraintStatement(index, target.FullyQualifiedName, null, m_Options)).Accept(m_Generator);
        }

        /// <summary>
        /// A disabled index is enabled again by rebuilding it.
        /// </summary>
        public string AlterIndexRebuild(RelationalIndex index, ViewTableSuperClass target)
        {
            return new EnableIndexStatement(target.FullyQualifiedName, index).Accept(m_Generator);
        }

        public string AlterTableDisableTrigger(ViewTableSuperClass target, Trigger trigger)
        {
            return new DisableTriggerStatement(trigger, m_Options).Accept(m_Generator);
        }

        /// <summary>
        /// The counterpart of DisableTriggerStatement's DISABLE TRIGGER.
        /// </summary>
        public string AlterTableEnableTrigger(ViewTableSuperClass target, Trigger trigger)
        {
            return string.Format("ENABLE TRIGGER {0} ON {1}", trigger.FullyQualifiedName, target.FullyQualifiedName);
        }

        public string AddExtendedProperty(ViewTableSuperClass target, ExtendedProperty extendedProperty)
        {
            return new AddExtendedPropertyStatement(extendedProperty, m_Options).Accept(m_Generator);
        }
    }
}
