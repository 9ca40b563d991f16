using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.Dependencies;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Emits the user-defined type sections. Columns of a type that is dropped or recreated are
    /// first moved to the type's base type (unbind), and moved back to the type once it exists
    /// again (rebind).
    /// </summary>
    internal class UdtSqlGenerator
    {
        private readonly DeploymentScriptSectionsBuilder m_DeploymentScriptSectionsBuilder;

        public UdtSqlGenerator(DeploymentScriptSectionsBuilder deploymentScriptSectionsBuilder)
        {
            m_DeploymentScriptSectionsBuilder = deploymentScriptSectionsBuilder;
        }

        private WorkFields WorkFields => m_DeploymentScriptSectionsBuilder.WorkFields;

        public void BuildUdtsUnbind(ISqlSectionBuilder sqlBuilder, Options options, IDatabase targetDatabase)
        {
            var bindings = WorkFields.PlannedChanges.UDTsToRemoveFromFields;
            var targetTypes = (targetDatabase as IDatabaseObjects)?.UserDefinedTypes;
            if (bindings.Count == 0 || targetTypes == null)
                return;

            sqlBuilder.AddPrintStatement(options, "Unbinding types from columns");
            foreach (FieldBinding binding in bindings)
            {
                var type = targetTypes[binding.BoundObjectName];
                if (type != null)
                {
                    IField field = binding.Field;
                    WorkFields.WorkResult.Messages.Add(new Message("UDTsUnbind", null, field.Table, WarningSeverity.Information, "Unbind type {0} from column [{1}] on table {2}", binding.BoundObjectName, field.Name, field.Table.FullyQualifiedName));
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement("ALTER TABLE " + field.Table.FullyQualifiedName + " ALTER COLUMN " + Utils.EncloseInSquareBrackets(field.Name) + " " +
                        BaseTypeSql(type) + (field.AllowNulls ? " NULL" : " NOT NULL"), BatchType.DataDefinition, ObjectType.Table));
                    sqlBuilder.AddErrorHandling(options);
                }
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// The base type as a column takes it: for example "decimal (10, 2)" or "varchar (max)".
        /// </summary>
        private static string BaseTypeSql(UserDefinedType type)
        {
            switch (type.SqlType)
            {
                case SqlType.Decimal:
                case SqlType.Numeric:
                    return type.BaseTypeName + " (" + type.Precision + ", " + type.Scale + ")";
                case SqlType.DateTime2:
                case SqlType.DateTimeOffset:
                case SqlType.Time:
                    return type.Scale != 7 ? type.BaseTypeName + " (" + type.Scale + ")" : type.BaseTypeName;
                default:
                    return type.SqlType.HasLength() ? type.BaseTypeName + " (" + (type.Length <= 0 ? "max" : type.Length.ToString()) + ")" : type.BaseTypeName;
            }
        }

        public void BuildUdtsDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var types = WorkFields.PlannedChanges.Types.TypesToDrop;
            if (types.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping types");
            foreach (UserDefinedType type in types)
            {
                WorkFields.WorkResult.Messages.Add(new Message("UDTsDrop", null, type, WarningSeverity.Information, "Drop type {0}", type.FullyQualifiedName));
                sqlBuilder.AddBatch(new DropTypeStatement(type, options));
                sqlBuilder.AddErrorHandling(options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Types are created after the types they depend on (a table type may use alias types).
        /// </summary>
        public void BuildUdtsCreate(ISqlSectionBuilder sqlBuilder, Options options, DependenciesGraph dependencies)
        {
            var types = WorkFields.PlannedChanges.Types.TypesToCreate;
            if (types.Count == 0)
                return;

            IEnumerable<UserDefinedType> ordered = types;
            if (dependencies != null)
            {
                var byId = types.ToDictionary(t => t.ID);
                ordered = dependencies.SortByDependency(byId.Keys).Select(id => byId[id]);
            }

            sqlBuilder.AddPrintStatement(options, "Creating types");
            foreach (UserDefinedType type in ordered)
            {
                WorkFields.WorkResult.Messages.Add(new Message("UDTsCreate", null, type, WarningSeverity.Information, "Create type {0}", type.FullyQualifiedName));
                type.GetSql(sqlBuilder, options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildUdtsRebind(ISqlSectionBuilder sqlBuilder, Options options, IDatabase sourceDatabase, IFeatureChecker targetFeatures)
        {
            var bindings = WorkFields.PlannedChanges.UDTsToRebindToFields;
            if (bindings.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Binding types to columns");
            foreach (FieldBinding binding in bindings)
            {
                IField field = binding.Field;
                WorkFields.WorkResult.Messages.Add(new Message("UDTsRebind", null, field.Table, WarningSeverity.Information, "Bind type {0} to column [{1}] on table {2}", binding.BoundObjectName, field.Name, field.Table.FullyQualifiedName));
                sqlBuilder.AddBatch(new AlterTableAlterColumnStatement(field, null, options));
                sqlBuilder.AddErrorHandling(options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }
    }
}
