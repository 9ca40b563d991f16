using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Emits the table-level sections for foreign keys, check constraints, DRI defaults, keys and
    /// indexes. Drops run early (foreign keys first, then XML and spatial indexes, which must go
    /// before the key they are built on, then constraints and keys, then the other indexes);
    /// creates run after the tables exist, and the enabled state of constraints is set last.
    /// </summary>
    internal class TableFeatureSqlGenerator
    {
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly CheckConstraintBuilder m_CheckConstraintBuilder;
        private readonly DriDefaultBuilder m_DriDefaultBuilder;

        public TableFeatureSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
            m_CheckConstraintBuilder = new CheckConstraintBuilder(workFields);
            m_DriDefaultBuilder = new DriDefaultBuilder(workFields);
        }

        public void BuildForeignKeysDrops(Options options, ISqlSectionBuilder sqlBuilder)
        {
            var foreignKeys = m_WorkFields.PlannedChanges.ForeignKeys.ForeignKeysToDrop;
            if (options.AreAllEnabled(Options.IgnoreKeys) || foreignKeys.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping foreign keys");
            foreach (ForeignKey foreignKey in foreignKeys)
            {
                var table = foreignKey.DefinedTable;
                m_WorkFields.WorkResult.Messages.Add(new Message("ForeignKeysDrop", null, table, WarningSeverity.Information, "Drop foreign key [{0}] from table {1}", foreignKey.Name, table.FullyQualifiedName));
                sqlBuilder.AddBatch(new AlterTableDropConstraintStatement(table.FullyQualifiedName, foreignKey.Name, table, foreignKey, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildIndexesXmlSpatialDrops(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreIndexes))
                return;
            var indexes = m_WorkFields.PlannedChanges.Indexes.IndexesToDrop;
            ScriptIndexesDrops(options, sqlBuilder, indexes.Xml.Cast<Index>().Concat(indexes.Spatial));
        }

        /// <summary>
        /// Drops check constraints, DRI defaults, and primary keys and unique constraints, all with
        /// ALTER TABLE ... DROP CONSTRAINT.
        /// </summary>
        public void BuildCheckConstraintsAndKeysDrops(Options options, ISqlSectionBuilder sqlBuilder)
        {
            foreach (IObjectSqlPair pair in m_CheckConstraintBuilder.GetCheckConstraintsToDrop(options).Concat(m_DriDefaultBuilder.GetDriDefaultsToDrop()))
            {
                // The pair's text is the constraint name.
                m_WorkFields.WorkResult.Messages.Add(pair.Message);
                sqlBuilder.AddBatch(new AlterTableDropConstraintStatement(pair.Parent.FullyQualifiedName, pair.Sql, pair.Parent, pair.Object, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }

            if (!options.AreAllEnabled(Options.IgnoreIndexes))
            {
                foreach (RelationalIndex key in m_WorkFields.PlannedChanges.Indexes.IndexesToDrop.Relational.Where(i => i.PrimaryKey || i.UniqueConstraint))
                {
                    m_WorkFields.WorkResult.Messages.Add(new Message("KeysDrop", null, key.Parent, WarningSeverity.Information, "Drop constraint [{0}] from {1}", key.Name, key.Parent.FullyQualifiedName));
                    sqlBuilder.AddBatch(new AlterTableDropConstraintStatement(key.Parent.FullyQualifiedName, key.Name, key.Parent, key, options));
                    sqlBuilder.AddErrorHandling(options);
                    m_ProgressTracker.Increment();
                }
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// The relational indexes that are not keys. Clustered indexes of history tables are left
        /// for their own step, after the tables are rebuilt.
        /// </summary>
        public void BuildIndexesDrops(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreIndexes))
                return;
            ScriptIndexesDrops(options, sqlBuilder, m_WorkFields.PlannedChanges.Indexes.IndexesToDrop.Relational
                .Where(i => !i.PrimaryKey && !i.UniqueConstraint && !i.IsHistoryTableClusteredIndex()));
        }

        /// <summary>
        /// The only index alter planned is a change of the disabled state.
        /// </summary>
        public void BuildIndexesAlters(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreIndexes))
                return;
            foreach (var indexToAlter in m_WorkFields.PlannedChanges.Indexes.IndexesToAlter)
            {
                var source = indexToAlter.SourceObject as RelationalIndex;
                if (source == null)
                    continue;
                var tableName = indexToAlter.TargetObject.Parent.FullyQualifiedName;
                m_WorkFields.WorkResult.Messages.Add(new Message("IndexesAlter", null, indexToAlter.TargetObject.Parent, WarningSeverity.Information, (source.IsDisabled ? "Disable" : "Enable") + " index [{0}] on {1}", source.Name, tableName));
                sqlBuilder.AddBatch(source.IsDisabled ? (IDeploymentScriptStatement)new DisableIndexStatement(tableName, source) : new EnableIndexStatement(tableName, source));
                sqlBuilder.AddErrorHandling(options);
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void ScriptIndexesDrops(Options options, ISqlSectionBuilder sqlBuilder, IEnumerable<Index> indexes)
        {
            var indexList = indexes.ToList();
            if (indexList.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping indexes");
            foreach (Index index in indexList)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("IndexesDrop", null, index.Parent, WarningSeverity.Information, "Drop index {0} from {1}", index.QualifiedName, index.Parent.FullyQualifiedName));
                sqlBuilder.AddBatch(new DropIndexStatement(index, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Adds check constraints and DRI defaults, then foreign keys, which need the keys they
        /// reference to exist.
        /// </summary>
        public void CreateCheckConstraintsAndForeignKeys(Options options, ISqlSectionBuilder sqlBuilder, IDatabase targetDatabase)
        {
            var pairs = m_CheckConstraintBuilder.GetCheckConstraintsToCreate(options, m_WorkFields.PlannedChanges.CheckConstraints.CheckConstraintsToCreate.Cast<CheckConstraint>())
                .Concat(m_DriDefaultBuilder.GetDriDefaultsToCreate()).ToList();
            if (pairs.Count > 0)
                sqlBuilder.AddPrintStatement(options, "Adding constraints");
            foreach (IObjectSqlPair pair in pairs)
            {
                m_WorkFields.WorkResult.Messages.Add(pair.Message);
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(pair.Parent, pair.Object, "ALTER TABLE " + pair.Parent.FullyQualifiedName + " ADD " + pair.Sql, options), BatchType.DataDefinition, pair.Parent.ObjectType));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }

            var foreignKeys = m_WorkFields.PlannedChanges.ForeignKeys.ForeignKeysToCreate;
            if (options.AreAllEnabled(Options.IgnoreKeys) || foreignKeys.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Adding foreign keys");
            foreach (ForeignKey foreignKey in foreignKeys)
            {
                var table = foreignKey.DefinedTable;
                m_WorkFields.WorkResult.Messages.Add(new Message("ForeignKeysAdd", null, table, WarningSeverity.Information, "Add foreign key [{0}] to {1}", foreignKey.Name, table.FullyQualifiedName));
                sqlBuilder.AddBatch(new AlterTableAddForeignKeyStatement(table.FullyQualifiedName, foreignKey, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// New check constraints and foreign keys that are disabled in the source, and foreign keys
        /// disabled by an alter, get NOCHECK CONSTRAINT.
        /// </summary>
        public void DisableCheckConstraintsAndForeignKeys(Options options, ISqlSectionBuilder sqlBuilder, IDatabase targetDatabase)
        {
            if (!options.AreAllEnabled(Options.IgnoreChecks))
            {
                foreach (CheckConstraint constraint in m_WorkFields.PlannedChanges.CheckConstraints.CheckConstraintsToCreate.Cast<CheckConstraint>().Where(c => c.Disabled))
                {
                    sqlBuilder.AddBatch(new AlterTableNocheckConstraintStatement(constraint.Table.FullyQualifiedName, constraint.Name, constraint, options));
                    sqlBuilder.AddErrorHandling(options);
                }
            }
            if (options.AreAllEnabled(Options.IgnoreKeys))
                return;

            var foreignKeys = m_WorkFields.PlannedChanges.ForeignKeys;
            var disabled = foreignKeys.ForeignKeysToCreate.Cast<ForeignKey>().Where(fk => fk.Disabled)
                .Concat(foreignKeys.ForeignKeysToAlter.Where(a => a.SourceObject.Disabled && !a.TargetObject.Disabled).Select(a => a.SourceObject));
            foreach (ForeignKey foreignKey in disabled)
            {
                sqlBuilder.AddBatch(new AlterTableNocheckConstraintStatement(foreignKey.DefinedTable.FullyQualifiedName, foreignKey.Name, foreignKey, options));
                sqlBuilder.AddErrorHandling(options);
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Foreign keys enabled or made trusted by an alter: a trusted key is checked against the
        /// existing rows (WITH CHECK), an untrusted one only for new rows.
        /// </summary>
        public void EnableForeignKeys(Options options, ISqlSectionBuilder sqlBuilder, IDatabase targetDatabase)
        {
            if (options.AreAllEnabled(Options.IgnoreKeys))
                return;

            foreach (var foreignKeyToAlter in m_WorkFields.PlannedChanges.ForeignKeys.ForeignKeysToAlter)
            {
                var source = foreignKeyToAlter.SourceObject;
                var target = foreignKeyToAlter.TargetObject;
                if (source.Disabled || (!target.Disabled && source.NoCheck == target.NoCheck))
                    continue;

                var tableName = source.DefinedTable.FullyQualifiedName;
                m_WorkFields.WorkResult.Messages.Add(new Message("ForeignKeysEnable", null, source.DefinedTable, WarningSeverity.Information, "Enable foreign key [{0}] on {1}", source.Name, tableName));
                sqlBuilder.AddBatch(source.NoCheck
                    ? (IDeploymentScriptStatement)new AlterTableCheckConstraintStatement(tableName, source.Name)
                    : new AlterTableWithCheckCheckConstraintStatement(tableName, source.Name));
                sqlBuilder.AddErrorHandling(options);
            }
            m_Canceler.ThrowIfCancelled();
        }
    }
}
