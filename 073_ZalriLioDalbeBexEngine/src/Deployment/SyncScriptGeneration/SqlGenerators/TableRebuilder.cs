using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using FieldTransfer = ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.InsertIntoTableStatement.FieldTransfer;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Emits the core objects of the transactional section: CLR modules rebuilt for a changed
    /// assembly, table renames, then the creates and alters of functions, tables, views,
    /// procedures, security policies and synonyms in dependency order. A table that cannot be altered in
    /// place is rebuilt: a new copy is created under a temporary name, the rows are copied over,
    /// the old table is dropped and the copy takes its name.
    /// </summary>
    internal class TableRebuilder
    {
        /// <summary>
        /// Put before a rebuilt table's name while both copies exist.
        /// </summary>
        private const string c_RebuildPrefix = "tmp_rg_";

        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly SecurityPolicySqlGenerator m_SecurityPolicySqlGenerator;

        public TableRebuilder(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker, IndexSqlGenerator indexSqlGenerator, SecurityPolicySqlGenerator securityPolicySqlGenerator)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
            m_SecurityPolicySqlGenerator = securityPolicySqlGenerator;
        }

        private PlannedChanges PlannedChanges => m_WorkFields.PlannedChanges;

        public void BuildCoreObjectsModuleRebuildsAndTableRenames(Options options, Difference onlyDifferenceToInclude, IDatabase sourceDatabase, IDatabase targetDatabase, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            foreach (Function function in PlannedChanges.Functions.FunctionsToRebuild)
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Rebuilding {0}", function.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message("FunctionRebuild", null, function, WarningSeverity.Information, "Rebuild function {0}", function.FullyQualifiedName));
                sqlBuilder.AddBatch(new DropFunctionStatement(function, options));
                sqlBuilder.AddErrorHandling(options);
                sqlBuilder.AddBatch(new CreateFunctionStatement(function, false, options));
                sqlBuilder.AddErrorHandling(options);
            }
            foreach (StoredProcedure procedure in PlannedChanges.StoredProcedures.ProceduresToRebuild)
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Rebuilding {0}", procedure.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message("ProcedureRebuild", null, procedure, WarningSeverity.Information, "Rebuild procedure {0}", procedure.FullyQualifiedName));
                sqlBuilder.AddBatch(new DropStoredProcedureStatement(procedure, options));
                sqlBuilder.AddErrorHandling(options);
                sqlBuilder.AddBatch(new CreateStoredProcedureStatement(procedure, options));
                sqlBuilder.AddErrorHandling(options);
            }
            m_Canceler.ThrowIfCancelled();

            foreach (Table table in PlannedChanges.Tables.TablesToRename)
            {
                var target = PlannedChanges.Tables.TableTargets[table];
                sqlBuilder.AddPrintStatement(options, string.Format("Renaming {0} to {1}", target.FullyQualifiedName, table.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message("TableRename", null, table, WarningSeverity.Information, "Rename table {0} to {1}", target.FullyQualifiedName, table.FullyQualifiedName));
                sqlBuilder.AddBatch(new RenameStatement(target, table, ObjectType.Table, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Objects are scripted after the objects they depend on in the source; when only one
        /// difference is deployed they keep the order they are gathered in.
        /// </summary>
        public void BuildCoreObjectsCreatesAndAlters(Options options, Difference onlyDifferenceToInclude, ISqlSectionBuilder sqlBuilder, IDatabase sourceDatabase, IDatabase targetDatabase, IFeatureChecker targetFeatures)
        {
            var workItems = new WorkItems();
            foreach (Function function in PlannedChanges.Functions.FunctionsToCreate)
                workItems.Add(new WorkItem(function.SysobjectID, function, WorkType.Create));
            foreach (Function function in PlannedChanges.Functions.FunctionsToAlter)
                workItems.Add(new WorkItem(function.SysobjectID, function, WorkType.Alter));
            foreach (Table table in PlannedChanges.Tables.TablesToCreate)
                workItems.Add(new WorkItem(table.SysobjectID, table, WorkType.Create));
            foreach (TableChange tableChange in PlannedChanges.Tables.TablesToModify)
                workItems.Add(new AlterTableWorkItem(tableChange.Table.SysobjectID, tableChange));
            foreach (Table table in PlannedChanges.Tables.TablesToRebuild)
                workItems.Add(new WorkItem(table.SysobjectID, table, WorkType.Rebuild));
            foreach (View view in PlannedChanges.Views.ViewsToCreate)
                workItems.Add(new WorkItem(view.SysobjectID, view, WorkType.Create));
            foreach (View view in PlannedChanges.Views.ViewsToAlter)
                workItems.Add(new WorkItem(view.SysobjectID, view, WorkType.Alter));
            foreach (View view in PlannedChanges.Views.ViewsToRefresh)
                workItems.Add(new WorkItem(view.SysobjectID, view, WorkType.Refresh));
            foreach (StoredProcedure procedure in PlannedChanges.StoredProcedures.ProceduresToCreate)
                workItems.Add(new WorkItem(procedure.SysobjectID, procedure, WorkType.Create));
            foreach (StoredProcedure procedure in PlannedChanges.StoredProcedures.ProceduresToAlter)
                workItems.Add(new WorkItem(procedure.SysobjectID, procedure, WorkType.Alter));
            foreach (SecurityPolicy securityPolicy in PlannedChanges.SecurityPolicies.SecurityPoliciesToCreate)
                workItems.Add(new WorkItem(securityPolicy.SysobjectID, securityPolicy, WorkType.Create));
            foreach (SecurityPolicy securityPolicy in PlannedChanges.SecurityPolicies.SecurityPoliciesToAlter)
                workItems.Add(new WorkItem(securityPolicy.SysobjectID, securityPolicy, WorkType.Alter));
            foreach (Synonym synonym in PlannedChanges.Synonyms.SynonymsToCreate)
                workItems.Add(new WorkItem(synonym.ID, synonym, WorkType.Create));

            if (onlyDifferenceToInclude == null)
                workItems.SortByDependency(sourceDatabase.DependenciesGraph);

            foreach (WorkItem workItem in workItems)
            {
                m_Canceler.ThrowIfCancelled();
                var item = workItem.ItemToScript;
                sqlBuilder.AddPrintStatement(options, string.Format("{0} {1}", Verb(workItem.WorkType), item.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message(item.ObjectType + workItem.WorkType.ToString(), null, item, WarningSeverity.Information, Verb(workItem.WorkType) + " {0}", item.FullyQualifiedName));
                switch (item.ObjectType)
                {
                    case ObjectType.Function:
                        var function = (Function)item;
                        Function targetFunction;
                        PlannedChanges.Functions.FunctionTargets.TryGetValue(function, out targetFunction);
                        sqlBuilder.AddBatch(workItem.WorkType == WorkType.Create
                            ? (IDeploymentScriptStatement)new CreateFunctionStatement(function, false, options)
                            : new AlterFunctionStatement(function, targetFunction != null && targetFunction.Encrypted, options));
                        break;
                    case ObjectType.View:
                        var view = (View)item;
                        View targetView;
                        PlannedChanges.Views.ViewTargets.TryGetValue(view, out targetView);
                        if (workItem.WorkType == WorkType.Create)
                            sqlBuilder.AddBatch(new CreateViewStatement(view, false, options));
                        else if (workItem.WorkType == WorkType.Alter)
                            sqlBuilder.AddBatch(new AlterViewStatement(view, targetView != null && targetView.Encrypted, options));
                        else
                            sqlBuilder.AddBatch(new RefreshViewStatement(view, options));
                        break;
                    case ObjectType.StoredProcedure:
                        var procedure = (StoredProcedure)item;
                        StoredProcedure targetProcedure;
                        PlannedChanges.StoredProcedures.StoredProcTargets.TryGetValue(procedure, out targetProcedure);
                        sqlBuilder.AddBatch(workItem.WorkType == WorkType.Create
                            ? (IDeploymentScriptStatement)new CreateStoredProcedureStatement(procedure, options)
                            : new AlterStoredProcedureStatement(procedure, targetProcedure != null && targetProcedure.Encrypted, options));
                        break;
                    case ObjectType.SecurityPolicy:
                        var securityPolicy = (SecurityPolicy)item;
                        if (workItem.WorkType == WorkType.Create)
                            m_SecurityPolicySqlGenerator.BuildSecurityPolicyCreate(sqlBuilder, securityPolicy, options);
                        else
                            m_SecurityPolicySqlGenerator.BuildSecurityPolicyAlter(sqlBuilder, securityPolicy, options);
                        break;
                    case ObjectType.Synonym:
                        sqlBuilder.AddBatch(new CreateSynonymStatement((Synonym)item, options));
                        break;
                    case ObjectType.Table:
                        var table = (Table)item;
                        if (workItem.WorkType == WorkType.Create)
                            sqlBuilder.AddBatch(new CreateTableStatement(table, null, options));
                        else if (workItem.WorkType == WorkType.Alter)
                            AlterTable(((AlterTableWorkItem)workItem).TableChange, options, sqlBuilder, targetFeatures);
                        else
                            RebuildTable(table, PlannedChanges.Tables.TableTargets[table], options, sqlBuilder);
                        break;
                }
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
        }

        private static string Verb(WorkType workType)
        {
            switch (workType)
            {
                case WorkType.Create: return "Creating";
                case WorkType.Rebuild: return "Rebuilding";
                case WorkType.Refresh: return "Refreshing";
                default: return "Altering";
            }
        }

        /// <summary>
        /// Renamed, dropped, changed and added columns, with system versioning turned off around
        /// the change when it is to be off.
        /// </summary>
        private void AlterTable(TableChange tableChange, Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            var table = tableChange.Table;
            if (tableChange.DisableSystemVersioning)
                AddBatch(sqlBuilder, options, new AlterTableSetSystemVersioningStatement(table, false));

            foreach (IField field in tableChange.FieldsToRename)
            {
                IField targetField;
                if (PlannedChanges.Tables.ModifiedFieldTargets.TryGetValue(field, out targetField))
                    AddBatch(sqlBuilder, options, new RenameStatement(targetField, field, ObjectType.Column, options, table.FullyQualifiedName));
            }
            foreach (IField field in tableChange.FieldsToDrop)
                AddBatch(sqlBuilder, options, new AlterTableDropColumnStatement(field, options));
            foreach (IField field in tableChange.FieldsToModify)
                AddBatch(sqlBuilder, options, new AlterTableAlterColumnStatement(field, null, options));
            foreach (IField field in tableChange.FieldsToAdd)
                AddBatch(sqlBuilder, options, new ArbitrarySqlStatement("ALTER TABLE " + table.FullyQualifiedName + " ADD " + field.GetSQL(options, true, targetFeatures), BatchType.DataDefinition, ObjectType.Table));

            if (tableChange.EnableSystemVersioning)
                AddBatch(sqlBuilder, options, new AlterTableSetSystemVersioningStatement(table, true));
        }

        /// <summary>
        /// The copy keeps every column the target also has (matched by name, or through a rename);
        /// a column that becomes NOT NULL takes its default where the old value is NULL.
        /// </summary>
        private void RebuildTable(Table table, Table target, Options options, ISqlSectionBuilder sqlBuilder)
        {
            var temporaryName = Utils.BuildFullyQualifiedName(table.Owner, c_RebuildPrefix + table.Name);
            var comparison = options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

            var fieldTransfers = new List<FieldTransfer>();
            foreach (IField field in table.Fields.Where(f => !f.Computed))
            {
                IField targetField;
                if (!PlannedChanges.Tables.ModifiedFieldTargets.TryGetValue(field, out targetField))
                    targetField = target.Fields.FirstOrDefault(f => string.Equals(f.Name, field.Name, comparison));
                if (targetField == null || targetField.Computed)
                    continue;
                fieldTransfers.Add(new FieldTransfer(field, targetField, CastType.Implicit, !field.AllowNulls && targetField.AllowNulls));
            }

            bool identityInsert = table.Fields.Any(f => f.Identity) && fieldTransfers.Any(t => t.InsertIntoField.Identity);
            AddBatch(sqlBuilder, options, new CreateTableWithoutExistenceCheckStatement(table, c_RebuildPrefix, target, PlannedChanges.Tables.ModifiedFieldTargets, options));
            if (identityInsert)
                AddBatch(sqlBuilder, options, new SetIdentityInsertStatement(temporaryName, true, options));
            AddBatch(sqlBuilder, options, new InsertIntoTableStatement(temporaryName, target.FullyQualifiedName, fieldTransfers, c_RebuildPrefix + table.Name));
            if (identityInsert)
                AddBatch(sqlBuilder, options, new SetIdentityInsertStatement(temporaryName, false, options));
            AddBatch(sqlBuilder, options, new DropTableStatement(target, options));
            AddBatch(sqlBuilder, options, new RenameWithoutExistenceCheckStatement(table, temporaryName, table.Name, ObjectType.Table, options));
        }

        /// <summary>
        /// Moves the CLR-typed columns of a table that is rebuilt twice off their types, so that
        /// the types' assembly can be dropped; the second rebuild gives them their new types.
        /// </summary>
        public void RebuildSQLUnbindCLRTypes(ISqlSectionBuilder sqlBuilder, Table target, Options options, IFeatureChecker targetFeatures, ComparisonContext context)
        {
            foreach (IField field in target.Fields.Where(f => f.SqlType == SqlType.ClrType && !f.Computed))
            {
                AddBatch(sqlBuilder, options, new ArbitrarySqlStatement("ALTER TABLE " + target.FullyQualifiedName + " ALTER COLUMN " + field.QualifiedName + " varbinary(max)" + (field.AllowNulls ? " NULL" : " NOT NULL"),
                    BatchType.DataDefinition, ObjectType.Table));
            }
            m_Canceler.ThrowIfCancelled();
        }

        private static void AddBatch(ISqlSectionBuilder sqlBuilder, Options options, IDeploymentScriptStatement statement)
        {
            sqlBuilder.AddBatch(statement);
            sqlBuilder.AddErrorHandling(options);
        }
    }
}
