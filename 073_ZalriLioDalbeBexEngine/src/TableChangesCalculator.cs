/*
 * Works out what must happen to one table when deploying a source schema over a target: create it,
 * drop it, alter it column by column, or rebuild it. Results are not returned but written into the
 * shared change collections and warning list passed to the constructor. CalculateWork is the entry
 * point. A missing side sends the table to PrepareTableForDrop or PrepareTableForCreation.
 * Otherwise each source column is matched to a target column and a chain of checks passes a single
 * mustRebuild flag along, each check adding warnings as it goes. A rebuild goes to
 * CalculateNecessaryWorkForRebuild; otherwise field-level drops, alters and adds are queued and a
 * TableChange is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Keeps no results of its own; every decision lands in collections received through the
    /// constructor. Because TablesChanges is shared, CalculateWork can see tables already queued
    /// for rebuild or double rebuild and stop early for them.
    /// </summary>
    internal class TableChangesCalculator
    {
        /// <summary>
        /// Maps a source field to the target field it is altered or renamed from. It is filled in
        /// CalculateWork's column loop, and the modify loop indexes it directly for every entry of
        /// fieldsToModify. Each field put into fieldsToModify must therefore also get an entry
        /// here, or that lookup throws. CalculateWorkCheckColumnOrderDifferences also reads it, so
        /// that positions are compared by the target column's name.
        /// </summary>
        private readonly Dictionary<IField, IField> m_ModifiedFieldTargets;
        private readonly Differences m_Differences;
        /// <summary>
        /// Field bindings read by CalculateWorkStripUdtDependentColumns; only bindings whose field
        /// belongs to the target table being processed have any effect.
        /// </summary>
        private readonly FieldBindings m_UdTsToRemoveFromFields;
        /// <summary>
        /// Receives computed target columns whose dependent field list names a field from
        /// m_UdTsToRemoveFromFields; filled by CalculateWorkStripUdtDependentColumns.
        /// </summary>
        private readonly TableFields m_FieldsToStripFunctionsAndComputedUdTsFrom;
        /// <summary>
        /// Compared by reference with the source table. When they are the same object,
        /// CalculateWork skips the extended property and ownership comparison and re-applies
        /// permissions through AlterPermissionsAfterCreate instead of diffing them. A null value
        /// means no table gets this treatment.
        /// </summary>
        private readonly IDatabaseObject m_RenamedObject;
        /// <summary>
        /// Receives every warning raised here. The filestream rebuild warnings go through
        /// AddIfNotExists, because several checks can raise the same message for one table; all
        /// other warnings use Add.
        /// </summary>
        private readonly Messages m_Warnings;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly DatatypeMigrationWarningsCalculator m_DatatypeMigrationWarningsCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly SchemaBindingsToUnbindCalculator m_SchemaBindingsToUnbindCalculator;
        /// <summary>
        /// Types whose definitions are being rebuilt. When it is non-empty, the early exit in
        /// CalculateWork tests the double-rebuild set instead of the rebuild set. A column of a CLR
        /// type found here marks its table for double rebuild.
        /// </summary>
        private readonly TypeRebuilderCollector m_TypesToRebuild;
        private readonly TriggerChangesCalculator m_TriggerChangesCalculator;
        private readonly ViewTableFulltextChangesCalculator m_ViewTableFulltextChangesCalculator;
        private readonly CheckConstraintChangesCalculator m_CheckConstraintChangesCalculator;
        private readonly TableChangeTrackingChangesCalculator m_TableChangeTrackingChangesCalculator;
        private readonly FullTextChangesCalculator m_FullTextChangesCalculator;
        private readonly ForeignKeyChangesCalculator m_ForeignKeyChangesCalculator;
        private readonly IndexesChangeCalculator m_IndexesChangeCalculator;
        private readonly FilestreamIndexCalculator m_FilestreamIndexCalculator;
        private readonly DefaultsChanges m_DefaultsChanges;
        private readonly DRIDefaultsChanges m_DriDefaultsChanges;
        private readonly RulesChanges m_RulesChanges;
        /// <summary>
        /// Shared table-level queues: target pairings, create, drop, rename, modify, rebuild and
        /// double-rebuild sets. Later steps look up the target of a source table through its
        /// TableTargets entry.
        /// </summary>
        private readonly TablesChanges m_TablesChanges;

        /// <summary>
        /// Only stores the collaborators; no calculation happens until CalculateWork is called. The
        /// databaseObject argument becomes m_RenamedObject.
        /// </summary>
        public TableChangesCalculator(
            TypeRebuilderCollector typesToRebuild,
            Messages warnings,
            ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator,
            Dictionary<IField, IField> modifiedFieldTargets,
            IDatabaseObject databaseObject,
            ViewTableFulltextChangesCalculator viewTableFulltextChangesCalculator,
            PermissionChangesCalculator permissionChangesCalculator,
            SchemaBindingsToUnbindCalculator schemaBindingsToUnbindCalculator,
            TableFields fieldsToStripFunctionsAndComputedUdTsFrom,
            FieldBindings udTsToRemoveFromFields,
            DatatypeMigrationWarningsCalculator datatypeMigrationWarningsCalculator,
            Differences differences,
            DependenciesCollector dependenciesCollector,
            DefaultsChanges defaultsChanges,
            DRIDefaultsChanges driDefaultsChanges,
            TriggerChangesCalculator triggerChangesCalculator,
            CheckConstraintChangesCalculator checkConstraintChangesCalculator,
            TableChangeTrackingChangesCalculator tableChangeTrackingChangesCalculator,
            FullTextChangesCalculator fullTextChangesCalculator,
            ForeignKeyChangesCalculator foreignKeyChangesCalculator,
            IndexesChangeCalculator indexesChangeCalculator,
            TablesChanges tablesChanges,
            RulesChanges rulesChanges,
            FilestreamIndexCalculator filestreamIndexCalculator
            )
        {
            m_IndexesChangeCalculator = indexesChangeCalculator;
            m_FilestreamIndexCalculator = filestreamIndexCalculator;
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_TableChangeTrackingChangesCalculator = tableChangeTrackingChangesCalculator;
            m_DatatypeMigrationWarningsCalculator = datatypeMigrationWarningsCalculator;
            m_DefaultsChanges = defaultsChanges;
            m_DependenciesCollector = dependenciesCollector;
            m_TriggerChangesCalculator = triggerChangesCalculator;
            m_CheckConstraintChangesCalculator = checkConstraintChangesCalculator;
            m_Differences = differences;
            m_DriDefaultsChanges = driDefaultsChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_RulesChanges = rulesChanges;
            m_ModifiedFieldTargets = modifiedFieldTargets;
            m_FieldsToStripFunctionsAndComputedUdTsFrom = fieldsToStripFunctionsAndComputedUdTsFrom;
            m_ForeignKeyChangesCalculator = foreignKeyChangesCalculator;
            m_FullTextChangesCalculator = fullTextChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_RenamedObject = databaseObject;
            m_SchemaBindingsToUnbindCalculator = schemaBindingsToUnbindCalculator;
            m_TablesChanges = tablesChanges;
            m_TypesToRebuild = typesToRebuild;
            m_UdTsToRemoveFromFields = udTsToRemoveFromFields;
            m_ViewTableFulltextChangesCalculator = viewTableFulltextChangesCalculator;
            m_Warnings = warnings;
        }

        /// <summary>
        /// Classifies one source/target table pair. A null source means drop, a null target means
        /// create, and two tables mean a column-by-column comparison. runOnTwo picks the direction
        /// of fieldMappings lookups for source fields and is inverted for target fields. The method
        /// throws ArgumentException when both tables are null, and otherwise reports everything
        /// through the shared collections and m_Warnings.
        /// </summary>
        public void CalculateWork(Table table, Table targetTable, Database sourceDatabase, Database targetDatabase, Options options, DalbeBexFieldMappings fieldMappings, bool runOnTwo, ComparisonContext context)
        {
            var sourceFeatures = sourceDatabase.GetSupportedFeatures();
            // The target's feature set decides which warnings are raised and whether things like
            // filestream, sparse columns or data compression can be kept.
            var targetFeatures = targetDatabase.GetSupportedFeatures();

            if (table == null && targetTable == null)
                throw new ArgumentException("Calculate Work: both compared items are null.");

            if (table == null)
            {
                // A target-only table is not dropped when any source table names it as its history
                // table. The match compares each source table's HistoryTable with this target
                // table through AreDatabaseObjectNamesEqual.
                if (sourceDatabase.Tables.Any(t => Utils.AreDatabaseObjectNamesEqual(null, t.HistoryTable, targetTable, null, options)))
                {
                    return; // Skip history tables when source deployment
                }
                // Target-only table: queue it and its dependents for dropping, then stop.
                PrepareTableForDrop(targetTable, options, context);
                return;
            }

            // Skips tables whose rebuild was already decided. Which set counts depends on
            // m_TypesToRebuild: with no type rebuilds, membership in TablesToRebuild ends the
            // call; with type rebuilds pending, only TablesToDoubleRebuild does. In that second
            // case the table can go on and may be promoted to a double rebuild.
            var doubleRebuildTables = m_TablesChanges.TablesToDoubleRebuild;
            var rebuildTables = m_TablesChanges.TablesToRebuild;
            if ((m_TypesToRebuild.IsEmpty() && rebuildTables.Contains(table))
                || (!m_TypesToRebuild.IsEmpty() && doubleRebuildTables.Contains(table)))
                return;

            // Warning only: processing carries on, so the memory-optimized table is still created,
            // compared or rebuilt as usual.
            if (table.IsMemoryOptimized && !targetFeatures.SupportsMemoryOptimizedFeatures)
            {
                m_Warnings.Add(
                    new Message("TargetDatabaseUnsupportedMemoryOptimizedTables", table,
                        WarningSeverity.High,
                        "The memory-optimized table {0} is not supported in database versions older than SQL Server 2014 or in Microsoft Azure SQL Databases.",
                        table.FullyQualifiedName)
                );
            }

            // Raises one warning per masked column when the target has no dynamic data masking;
            // nothing stops the deployment.
            WarnAboutTargetUnsupportedDynamicDataMasking(table, targetFeatures);
            // SingleOrDefault gives null when no column is flagged RowGUIDCol and throws when more
            // than one is. After the column loop, this value and targetRowGuidColumn show whether
            // a row guid column was added, removed or renamed.
            var sourceRowGuidColumn = table.Fields.SingleOrDefault(x => x.RowGUIDCol); // could be null

            // Source-only table: the creation path.
            if (targetTable == null)
            {
                // A filetable cannot be created on a target without filetable support, so after
                // the warning the table is skipped entirely and nothing is queued for it.
                if (table is FileTable && !targetFeatures.SupportsFiletables)
                {
                    m_Warnings.Add(
                        new Message("TargetUnsupportedFiletable", table,
                            WarningSeverity.High,
                            "The filetable {0} is not supported in the target database version.",
                            table.FullyQualifiedName)
                    );
                    return;
                }

                // Mirror of the drop-side rule: a source-only table that a target table uses as
                // its history table is not created as a table of its own.
                if (targetDatabase.Tables.Any(t => Utils.AreDatabaseObjectNamesEqual(null, t.HistoryTable, table, null, options)))
                {
                    return; // Skip history tables when target deployment
                }

                // Warns when a new temporal table meets a target without temporal support, or when
                // its retention period cannot be expressed there; the return value is not used on
                // this path.
                AddSystemVersioningWarningIfNecessary(table, targetFeatures, table.TemporalType == TemporalType.TemporalTable);
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(table.ExtendedProperties, null, options, null, targetFeatures);
                m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(table, null, options);
                // Queues the table and each column's dependents, foreign keys, triggers, check
                // constraints, indexes, change tracking and permissions for creation.
                PrepareTableForCreation(table, sourceDatabase, targetDatabase, options, targetFeatures);
                // The creation is already queued, so this can only add a warning: it fires when
                // the table has more than one data compression partition entry and the target
                // lacks compression.
                TryWarnAboutDataCompression(table, options, targetFeatures);
                return;
            }

            // Records the pairing so later steps can get from the source table to its target, such
            // as the schema binding drop when a TableChange is queued.
            m_TablesChanges.TableTargets[table] = targetTable;

            // Decide whether to rebuild, and fields to remove from the rebuilt table
            var mustRebuild = false;
            // Set together with mustRebuild when a CLR type dependency or a partitioning change
            // needs the table rebuilt twice.
            var andDoubleRebuild = false;

            // The field sets match names case-sensitively when any CaseSensitiveObjectDefinition
            // flag is enabled. Name lookups in these sets, such as ContainsField and Remove by
            // name, follow that choice.
            var areFieldsCaseSensitive = options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition);
            // True when the target database is read from a script folder. In that case the
            // memory-optimized and stretch rebuild checks are skipped, and filegroup and column
            // order changes force a rebuild without raising a warning.
            var runOnDatabase = targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder;

            var fieldsToAdd = new Fields(areFieldsCaseSensitive);
            var fieldsToDrop = new Fields(areFieldsCaseSensitive);
            var fieldsToModify = new Fields(areFieldsCaseSensitive);
            var fieldsToRename = new Fields(areFieldsCaseSensitive);

            // Maps a renamed target field back to its source field. It is only consulted by
            // CalculateWorkCheckColumnOrderRenames, which runs when ForceColumnOrder is on and no
            // other rebuild reason exists. Dictionary.Add throws if two source fields map to the
            // same target field.
            var memoryOptimisedColumnStoredOnDisk = new Dictionary<IField, IField>();

            var targetRowGuidColumn = targetTable.Fields.SingleOrDefault(x => x.RowGUIDCol);
            
            // Memory optimised tables are handled differently to normal tables, so we cannot rebuild
            if (!runOnDatabase)
            {
                // If either side is memory-optimized, any difference at all forces a whole-table
                // rebuild. Statistics and permissions are ignored in that comparison.
                if (table.IsMemoryOptimized || targetTable.IsMemoryOptimized)
                {
                    mustRebuild = !table.Equals(targetTable, context.WithOptions(options.Plus(Options.IgnoreStatistics, Options.IgnorePermissions)));
                }
            }
            
            // A source text filegroup is compared with the target's text filegroup, falling back
            // to its data filegroup and then to "PRIMARY". Example: source "FG2", target text and
            // data filegroups both null, so the comparison is with "PRIMARY" and the table is
            // rebuilt. A null source text filegroup skips this check.
            if (table.TextFileGroup != null)
                mustRebuild = mustRebuild || !table.TextFileGroup.Equals(targetTable.TextFileGroup ?? targetTable.FileGroup ?? "PRIMARY");

            // Applies only when remote data archive is enabled on both sides. Any other
            // difference, with permissions and extended properties ignored, then means a rebuild,
            // with a warning that remote data is downloaded first.
            if (!runOnDatabase && table.RemoteDataArchiveState != RemoteDataArchiveState.Disabled && targetTable.RemoteDataArchiveState != RemoteDataArchiveState.Disabled)
            {
                var tableOptions = options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties);
                if (!table.Equals(targetTable, context.WithOptions(tableOptions)))
                {
                    m_Warnings.AddMediumPriorityWarning("TableRebuildDueAlterWithRemoteDataArchive", "Table rebuild", "The deployment will alter the stretch table {0}. To do this, SQL Compare will download the table's remote data from Azure and then rebuild the table. Downloading remote data may cause the deployment to take a long time.", table, table.FullyQualifiedName);
                    mustRebuild = true;
                }
            }

            // A name difference under the comparison options is queued as a plain rename for
            // ordinary tables. If either side is memory-optimized, the rename is only reached by
            // rebuilding.
            if (!Utils.IdenticalStrings(table.FullyQualifiedName, targetTable.FullyQualifiedName, options))
            {
                //rename table
                if (!table.IsMemoryOptimized && !targetTable.IsMemoryOptimized)
                    m_TablesChanges.TablesToRename.Add(table);
                else
                {
                    //memory optimised only, rebuild is required
                    mustRebuild = true;
                }
            }

            // Filegroup, text filegroup, filestream filegroup and partitioning differences are
            // skipped only when every IgnoreFileGroups flag is on. They can set both mustRebuild
            // and andDoubleRebuild through ref.
            if (!options.AreAllEnabled(Options.IgnoreFileGroups))
                CalculateWorkTableFileGroups(table, targetTable, options, ref andDoubleRebuild, ref mustRebuild, runOnDatabase);

            // Turning an ordinary table into a node or edge table needs a rebuild. A table
            // changing from edge to node meets this test and the next one, so it raises both
            // warnings.
            if (table.IsNode && !targetTable.IsNode || table.IsEdge && !targetTable.IsEdge)
            {
                m_Warnings.Add(new Message("TableRebuildAddGraph", table,
                    WarningSeverity.Medium,
                    "The table {0} must be rebuilt to convert it from a normal table into a SQL Graph table.",
                    table.FullyQualifiedName));
                mustRebuild = true;
            }
            if (!table.IsNode && targetTable.IsNode || !table.IsEdge && targetTable.IsEdge)
            {
                m_Warnings.Add(new Message("TableRebuildRemoveGraph", table,
                    WarningSeverity.Medium,
                    "The table {0} must be rebuilt to convert it from a SQL Graph table into a normal table.",
                    table.FullyQualifiedName));
                mustRebuild = true;
            }

            // Set when both matched columns are row guid columns but still differ; it feeds
            // rowGuidColChanged on the non-rebuild path.
            var sourceRowGuidColumnChanged = false;
            // The last identity column seen on each side, excluding one that is also the row guid
            // column. IsTableRebuildDueToIdentityChange compares the two after both column loops.
            IField sourceIdentity = null;
            IField targetIdentity = null;
            // When both sides are filetables, the filestream rebuild checks that receive this flag
            // do not fire.
            var bothAsFileTables = table is FileTable && targetTable is FileTable;

            // Per-field difference lists for every matched source column. The modify loop passes
            // them on, so dropping and recreating dependents can be limited to what actually
            // changed.
            var differences = new Dictionary<IField, IEnumerable<EqualityDifference>>();
            // Graph system columns (GraphType other than None) are skipped on the source side.
            // Each remaining column is matched to a target column by mapping or by name.
            foreach (var fieldAsNotComputed in table.Fields.Where(f => f.GraphType == GraphType.None))
            {
                if (!fieldAsNotComputed.RowGUIDCol && fieldAsNotComputed.Identity)
                    sourceIdentity = fieldAsNotComputed;

                var targetField = GetMappedField(fieldAsNotComputed, targetTable, runOnTwo, fieldMappings);
                // Feature-support warnings and data type migration checks run for every source
                // column, matched or not.
                CalculateWorkTableCheckFieldMigration(targetDatabase, options, fieldAsNotComputed);
                // A filestream column with no target match can only arrive through a rebuild,
                // except when both sides are filetables.
                mustRebuild = IsTableRebuildDueToNewFileStream(table, fieldAsNotComputed, targetField, bothAsFileTables, mustRebuild, targetFeatures);
                if (targetField != null)
                {
                    // The name comparison ignores case unless every CaseSensitiveObjectDefinition
                    // flag is on. So "Id" mapped to "ID" is not a rename by default.
                    if (string.Compare(targetField.Name, fieldAsNotComputed.Name, !options.AreAllEnabled(Options.CaseSensitiveObjectDefinition)) != 0)
                    {
                        m_ModifiedFieldTargets[fieldAsNotComputed] = targetField;

                        fieldsToRename.AddIfNotExists(fieldAsNotComputed);
                        // Stored as target → source so that the column order check after the loop
                        // can confirm the renamed column keeps its position.
                        memoryOptimisedColumnStoredOnDisk.Add(targetField, fieldAsNotComputed);
                        // A rename of a column that is a column set on both sides forces a
                        // rebuild.
                        mustRebuild = IsRebuildDueToColumnSet(table, fieldAsNotComputed, targetField, mustRebuild);
                    }

                    // With nullability ignored, the pairing is still recorded even though the
                    // field may compare equal and never reach fieldsToModify.
                    if (options.AreAllEnabled(Options.IgnoreNullability) && fieldAsNotComputed.AllowNulls != targetField.AllowNulls)
                    {
                        m_ModifiedFieldTargets[fieldAsNotComputed] = targetField;
                    }

                    // Differences are stored before the equality test, so the list exists for
                    // every matched column whether or not it changed.
                    var fieldDifferences = fieldAsNotComputed.CompareWith(targetField, context);
                    differences[fieldAsNotComputed] = fieldDifferences;

                    if (!fieldAsNotComputed.Equals(targetField, context))
                    {
                        // definitely need to alter the column
                        if (!fieldAsNotComputed.Equals(targetField, context.WithOptions(options.Plus(Options.IgnoreFullTextIndexing))))
                        {
                            mustRebuild = IsTableRebuildDueToChangedFileStream(table, options, fieldAsNotComputed, targetField, bothAsFileTables, mustRebuild, targetFeatures, context);
                            // CanMigrateTo decides how the type change is applied. Implicit leaves
                            // a plain column alter. ImplicitWithWarning alters the column with a
                            // precision-loss warning. Any other result needs a rebuild, unless
                            // both columns are computed.
                            var canMigrateTo = Field.CanMigrateTo(fieldAsNotComputed, targetField);
                            if (canMigrateTo != CastType.Implicit)
                            {
                                // When both sides are computed, the column is dropped and added
                                // again rather than altered: the target is marked for dropping
                                // and the source for adding.
                                if (fieldAsNotComputed.Computed && targetField.Computed)
                                {
                                    // The target copy goes to fieldsToDrop and the source copy to
                                    // fieldsToAdd, so the computed column is recreated instead of
                                    // rebuilding the table.
                                    fieldsToDrop.Add(targetField);
                                    fieldsToAdd.Add(fieldAsNotComputed);
                                }
                                else
                                {
                                    if (canMigrateTo != CastType.ImplicitWithWarning)
                                    {
                                        // The message renders both column definitions with the
                                        // target's nullability, so a type change is not also shown
                                        // as a nullability change.
                                        m_Warnings.Add(new Message("TableRebuildDueColumnAlter", table,
                                            WarningSeverity.Medium,
                                            "Cannot alter column {0} to {1} on table {2}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.", targetField.GetSQL(options, false, targetFeatures, targetField.AllowNulls), fieldAsNotComputed.GetSQL(options, false, targetFeatures, targetField.AllowNulls), table.FullyQualifiedName));
                                        mustRebuild = true;
                                    }
                                    else
                                    {
                                        // The alter still goes ahead; this high-severity warning
                                        // only points out the possible loss of precision.
                                        m_Warnings.Add(new Message("ColumnCastPrecisionLossableType", table,
                                            WarningSeverity.High, 
                                            "This deployment casts the column [{0}] on table {1} from {2} to {3}. Any data that exceeds the new column size might lose precision, or the deployment could fail. To avoid this, make sure a migration script covers the change.",
                                            fieldAsNotComputed.Name, 
                                            table.FullyQualifiedName, 
                                            targetField.GetDataTypeSql(options), 
                                            fieldAsNotComputed.GetDataTypeSql(options)));
                                    }
                                }
                            }
                        }

                        // Skipped only when every IgnoreIdentityProperties flag is on. Otherwise
                        // adding or removing IDENTITY, or changing seed or increment, forces a
                        // rebuild.
                        if (!options.AreAllEnabled(Options.IgnoreIdentityProperties))
                        {
                            mustRebuild = IsRebuildDueToIdentityAlterAndAddWarnings(table, options, fieldAsNotComputed, targetField, mustRebuild);
                        }

                        // Only adds the field to fieldsToModify when NOT FOR REPLICATION differs;
                        // mustRebuild passes through unchanged.
                        mustRebuild = TableRebuildDueToNotForReplication(table, fieldAsNotComputed, targetField, fieldsToModify, mustRebuild, targetFeatures);

                        if (fieldAsNotComputed.RowGUIDCol && targetField.RowGUIDCol)
                            sourceRowGuidColumnChanged = true; // can't alter row guid column directly

                        // A sparse difference queues an alter, while a column set difference
                        // forces a rebuild; both are skipped on targets without sparse support.
                        mustRebuild = TableRebuildDueToColumnSet(table, fieldAsNotComputed, targetField, fieldsToModify, mustRebuild, targetFeatures);

                        m_FullTextChangesCalculator.AddFullTextRemoveAlters(table, options, fieldAsNotComputed, targetField);
                        // The pairing is set here for every changed column. This keeps the modify
                        // loop's dictionary lookup valid for fields added to fieldsToModify by the
                        // two helpers above.
                        m_ModifiedFieldTargets[fieldAsNotComputed] = targetField;
                        // A computed pair already queued as drop-and-add is not altered as well.
                        if (!fieldsToAdd.Contains(fieldAsNotComputed))
                        {
                            fieldsToModify.AddIfNotExists(fieldAsNotComputed);
                        }
                    }

                    // A column whose CLR type is being rebuilt needs the table rebuilt twice. This
                    // applies whether or not the column itself changed.
                    if (fieldAsNotComputed.SqlType == SqlType.ClrType && m_TypesToRebuild.Contains(fieldAsNotComputed.FullyQualifiedTypeName))
                    {
                        mustRebuild = true;
                        andDoubleRebuild = true;
                        m_Warnings.Add(
                            new Message("TableRebuildDueClrDependence", table,
                                WarningSeverity.Medium,
                                "The column [{0}] on table {1} depends on a CLR type that has been modified. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                                fieldAsNotComputed.Name,
                                table.FullyQualifiedName)
                        );
                    }
                }
                else
                {
                    // Unmatched source columns are added; the NOT NULL, column set and order
                    // checks below may turn this into a rebuild.
                    fieldsToAdd.Add(fieldAsNotComputed); // No target field
                }
            }

            // Repeats the early exit now that andDoubleRebuild is known. Example: types are
            // pending and the table is in TablesToRebuild but not in the double set; the first
            // check let it through. If no CLR column set andDoubleRebuild, the plain set applies
            // and the call ends here, after the target pairing and any rename were already
            // recorded.
            if (!andDoubleRebuild && rebuildTables.Contains(table) || (andDoubleRebuild && doubleRebuildTables.Contains(table)))
                return;

            // andDoubleRebuild is only ever set together with mustRebuild, so this table also
            // reaches CalculateNecessaryWorkForRebuild and enters TablesToRebuild too.
            if (andDoubleRebuild)
                doubleRebuildTables.AddIfNotExists(table);

            // Every target column is checked against the source through the mapping in reverse.
            // Unmatched columns are dropped, except filestream columns on a target with filestream
            // support, which force a rebuild instead.
            foreach (var targetField in targetTable.Fields)
            {
                if (!targetField.RowGUIDCol && targetField.Identity)
                    targetIdentity = targetField;
                // The target field is looked up on the source side, so the mapping direction
                // flips.
                var mappedField = GetMappedField(targetField, table, !runOnTwo, fieldMappings); // invert "runOnTwo" because mapping
                if (mappedField == null)
                {
                    if (targetFeatures.SupportsFilestreamColumns && targetField.Filestream)
                    {
                        m_Warnings.Add(
                            new Message("TableRebuildDueFilestream", table,
                                WarningSeverity.Medium,
                                "Table {0} contains filestream data in column {1}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                                targetTable.FullyQualifiedName, targetField.Name)
                        );
                        mustRebuild = true;
                    }
                    else
                    {
                        fieldsToDrop.Add(targetField);
                    }
                }
            }

            // When both sides have an identity column under different names, the table is rebuilt;
            // a missing identity on either side makes this a no-op.
            mustRebuild = IsTableRebuildDueToIdentityChange(table, options, sourceIdentity, targetIdentity, mustRebuild);

            // Is column order the same? Could be that new column was added
            if (!mustRebuild && options.AreAnyEnabled(Options.ForceColumnOrder))
            {
                mustRebuild = CalculateWorkCheckColumnOrderDifferences(table, targetTable, areFieldsCaseSensitive, fieldsToAdd, fieldsToDrop, options) || mustRebuild;
                // Renames are checked only when the plain order check found nothing and at least
                // one column was renamed.
                if (!mustRebuild && memoryOptimisedColumnStoredOnDisk.Count > 0)
                    mustRebuild = CalculateWorkCheckColumnOrderRenames(table, targetTable, fieldsToDrop, memoryOptimisedColumnStoredOnDisk) || mustRebuild;
            }

            // Each of these checks starts from false and is OR-ed in, so none can undo an earlier
            // rebuild decision. The computed-column check receives mustRebuild instead and may
            // also move computed columns into fieldsToDrop and fieldsToAdd. It runs after the NOT
            // NULL check, which skips computed columns anyway.
            mustRebuild = CalculateWorkTableCheckMustRebuildForColumnSets(table, targetTable, fieldsToAdd) || mustRebuild;
            mustRebuild = CalculateWorkTableCheckMustRebuildForDefaultsAndNulls(table, fieldsToAdd) || mustRebuild;
            mustRebuild = CalculateWorkTableCheckMustRebuildForChangedFilestreamUniqueIndex(table, targetTable, bothAsFileTables, options, targetFeatures, context) || mustRebuild;
            mustRebuild = CalculateWorkTableCheckComputedRebuilds(table, targetTable, fieldsToAdd, fieldsToDrop, fieldsToModify, mustRebuild);

            // Any change of memory-optimized durability setting is only reachable by a rebuild.
            if (table.Durability != targetTable.Durability)
                mustRebuild = true;

            // Turning remote data archive off is only possible through a rebuild; the helper
            // raises the warning.
            if(CalculateWorkCheckMustRebuildForRemoteDataArchiveRemoval(table, targetTable, targetFeatures))
                mustRebuild = true;

            // Rebuild path: the table is recreated with all its dependents, so none of the
            // field-level work below is done.
            if (mustRebuild)
            {
                CalculateNecessaryWorkForRebuild(table, targetTable, sourceDatabase, options, targetFeatures, context);
            }
            else
            {
                // check other changes if not rebuilding
                if (m_RenamedObject == null || table != m_RenamedObject)
                {
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(table.ExtendedProperties, targetTable.ExtendedProperties, options, targetTable, targetTable.Database.GetSupportedFeatures());
                    m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(table, targetTable, options);
                }
                // Full-text changes are worked out with knowledge of the dropped and renamed
                // columns.
                m_ViewTableFulltextChangesCalculator.CalculateWorkFulltexts(table, targetTable, sourceDatabase, targetDatabase, fieldsToDrop, fieldsToRename, options);

                // FileTable differences
                bool fileTableDirectoryChanged = false;
                bool lockEscalationChanged = false;
                bool rowGuidColChanged = false;
                var sourceAsFileTable = table as FileTable;
                var targetAsFileTable = targetTable as FileTable;

                // For two filetables, a change limited to the directory name can be altered in
                // place; any other filetable difference leaves the flag false.
                if (sourceAsFileTable != null && targetAsFileTable != null)
                {
                    var filetableDifferences = sourceAsFileTable.CompareWith(targetAsFileTable, context);
                    // Only a change limited to the directory name can be applied by ALTER.
                    // A filetable pair with no differences does not set the flag.
                    if (filetableDifferences.Any() && filetableDifferences.All(x => x.Name == "Directory name"))
                        fileTableDirectoryChanged = true;
                }

                // A lock escalation change is always flagged. The warning is added only when the
                // source value is not the default and the target does not support the setting.
                if (table.LockEscalation != targetTable.LockEscalation)
                {
                    if (!table.LockEscalation.IsDefault() && !targetFeatures.SupportsLockEscalation)
                    {
                        m_Warnings.Add(new Message("TargetUnsupportedLockEscalation", table,
                            WarningSeverity.High,
                            "LOCK_ESCALATION on table {0} is not supported in the target database version.",
                            table.FullyQualifiedName));
                    }
                    lockEscalationChanged = true;
                }

                if (sourceRowGuidColumnChanged)
                    rowGuidColChanged = true;

                // Only one side has a row guid column: treat it as a row guid change.
                if (sourceRowGuidColumn == null && targetRowGuidColumn != null
                    || sourceRowGuidColumn != null && targetRowGuidColumn == null)
                {
                    // should be picked up by field change anyway, but in case
                    rowGuidColChanged = true;
                }

                if (sourceRowGuidColumn != null && targetRowGuidColumn != null)
                {
                    // Names are compared via ToUpper unless any CaseSensitiveObjectDefinition flag
                    // is on; then they must match exactly.
                    if (!options.AreAllEnabled(Options.CaseSensitiveObjectDefinition) && sourceRowGuidColumn.Name.ToUpper() != targetRowGuidColumn.Name.ToUpper()
                        || options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition) && sourceRowGuidColumn.Name != targetRowGuidColumn.Name)
                        rowGuidColChanged = true; // changed row guid column
                }

                // Names of the dropped columns for one combined data-loss warning; computed
                // columns are left out of that list.
                var deployed = new List<string>();
                foreach (var fieldToDrop in fieldsToDrop)
                {
                    // The source table is passed so index drops can be weighed against what the
                    // source still has.
                    PrepareFieldForDrop(fieldToDrop, options, table, context);
                    if (!fieldToDrop.Computed) deployed.Add(fieldToDrop.QualifiedName);
                }

                if (deployed.Count > 0)
                {
                    var columns = Utils.JoinWithCommas(deployed);
                    m_Warnings.Add(new Message("TableColumnDropDataLoss", table,
                        WarningSeverity.High,
                        "This deployment drops the column(s) {0} from table {1}. To preserve any data in these column(s), make sure a migration script covers the change.",
                        columns, table.FullyQualifiedName));
                }

                // Fields whose change is fully covered once their dependents have been rebuilt.
                var fullyModifiedFields = new List<IField>();

                foreach (var fieldToModify in fieldsToModify)
                {
                    // Drops dependents of the old target column, limited by that field's own
                    // differences; the lookup relies on the pairing recorded in the column loop.
                    PrepareFieldForDrop(m_ModifiedFieldTargets[fieldToModify], options, table, context, differences[fieldToModify]);
                    // With indexes ignored, the referencing indexes are taken from the target
                    // table, so existing target indexes are the ones put back.
                    var ownerTable = options.AreAllEnabled(Options.IgnoreIndexes) ? targetTable : fieldToModify.Table;
                    var indexesReferencingField = ownerTable.Indexes.GetIndexesReferencingField(fieldToModify);
                    // IgnoreIndexes and IgnoreStatistics are taken out of the options here, so
                    // indexes tied to an altered column are still handled.
                    var fieldOptions = options.Except(Options.IgnoreIndexes, Options.IgnoreStatistics);
                    RebuildFieldAfterCreate(fieldToModify, sourceDatabase, targetTable, targetDatabase, false, false, fieldOptions, targetFeatures, indexesReferencingField, differences[fieldToModify]);
                    // If the field equals its target once bindings, full-text indexing and
                    // constraint names are ignored, the dependent rebuild above covers the whole
                    // change. The field is then taken out of fieldsToModify.
                    if (fieldToModify.Equals(m_ModifiedFieldTargets[fieldToModify], context.WithOptions(options.Plus(Options.IgnoreBindings, Options.IgnoreFullTextIndexing, Options.IgnoreConstraintNames)), true))
                    {
                        fullyModifiedFields.Add(fieldToModify);
                    }
                }

                // remove modified fields that I've already done
                foreach (var fieldToModify in fullyModifiedFields)
                    fieldsToModify.Remove(fieldToModify.Name);

                // Rebuild all field constraints associated with dropped or altered columns
                foreach (var fieldToAdd in fieldsToAdd)
                {
                    RebuildFieldAfterCreate(fieldToAdd, sourceDatabase, targetTable, targetDatabase, true, false, options, targetFeatures, fieldToAdd.Table.Indexes.GetIndexesReferencingField(fieldToAdd));
                }

                // Table check constraints are dropped and recreated only if some column is added,
                // dropped or still modified.
                if (fieldsToModify.Count != 0 || fieldsToAdd.Count != 0 || fieldsToDrop.Count != 0)
                {
                    m_CheckConstraintChangesCalculator.DropAndRecreateTableConstraints(table.CheckConstraints, targetTable.CheckConstraints, fieldsToAdd, fieldsToDrop, fieldsToModify, false);
                }

                // The renamed object gets its permissions re-applied; any other table only gets
                // alters when its permissions differ under the options.
                if (m_RenamedObject != null && table == m_RenamedObject)
                {
                    m_PermissionChangesCalculator.AlterPermissionsAfterCreate(table, options);
                }
                else if (!table.Permissions.Equals(targetTable.Permissions, options))
                {
                    m_PermissionChangesCalculator.AddTarget(table.Permissions, targetTable.Permissions);
                    m_PermissionChangesCalculator.AddAlterPermission(table.Permissions);
                }


                // Triggers, check constraints, foreign keys, indexes and change tracking are each
                // compared by their own calculator. Change tracking is told whether primary key
                // indexes on the target are being dropped.
                m_TriggerChangesCalculator.CalculateWorkTableTriggers(options, table, table.Triggers, targetTable.Triggers, targetTable.Database);
                m_CheckConstraintChangesCalculator.CalculateWorkTableCheckConstraints(table.CheckConstraints, targetTable, targetDatabase.DatabaseSource, options, false);
                m_ForeignKeyChangesCalculator.CalculateWorkTableForeignKeys(table, targetTable, targetDatabase, options, false);
                m_IndexesChangeCalculator.CalculateWorkTableIndexes(table, targetTable, targetDatabase, fieldsToModify, options, context);
                m_TableChangeTrackingChangesCalculator.CalculateWorkTableChangeTracking(table, targetTable, targetDatabase, options, m_IndexesChangeCalculator.AnyIndexesBeingDroppedForPrimaryKeys(targetTable));

                // With rebind true, defaults stripped from target columns are bound again from the
                // same-named source column.
                CalculateWorkStripUdtDependentColumns(table, targetTable, true);
                // Compression differences produce a warning when the target cannot support them.
                // They count as a change only when the target supports compression and compression
                // is not ignored.
                var dataCompressionOutOfSync = DataCompressionHelper.DataCompressionDifferences(table, targetTable, options).Any();
                if (dataCompressionOutOfSync)
                    TryWarnAboutDataCompression(table, options, targetFeatures);

                var compressionModified = dataCompressionOutOfSync && targetFeatures.SupportsDataCompression && !options.AreAllEnabled(Options.IgnoreDataCompression);
                // True only when moving to an enabled remote data archive state on a target that
                // supports it.
                var enableRemoteDataAccess = AlterRemoteDataArchiveStateOrWarn(table, table.RemoteDataArchiveState, targetTable.RemoteDataArchiveState, targetFeatures);
                // Renaming the history table sets both flags, so versioning is turned off and then
                // back on.
                var disableSystemVersioning = ShouldDisableSystemVersioning(table, targetTable, options);
                var enableSystemVersioning = ShouldEnableSystemVersioning(table, targetTable, options);
                // Enabling is reported as false, with a warning, when the target has no temporal
                // support.
                var showSystemVersioningWarning = AddSystemVersioningWarningIfNecessary(table, targetFeatures, enableSystemVersioning);

                // Bundles all field sets and flags; an empty change is discarded just below.
                var change = new TableChange(table, fieldsToDrop, fieldsToModify, fieldsToAdd, fieldsToRename, rowGuidColChanged, compressionModified, lockEscalationChanged, fileTableDirectoryChanged,
                    enableRemoteDataAccess, disableSystemVersioning, showSystemVersioningWarning);
                
                // Only a change with something to do is queued. Schema bindings on the target are
                // dropped through the pairing recorded earlier in TableTargets.
                if (change.HasChanges())
                {
                    m_TablesChanges.TablesToModify.Add(change);
                    m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(m_TablesChanges.TableTargets[change.Table], options);
                }
            }
        }

        /// <summary>
        /// Versioning is turned off when the history table name changes, when the source is no
        /// longer temporal, or when a temporal target is losing its primary key index.
        /// </summary>
        private bool ShouldDisableSystemVersioning(Table sourceTable, Table targetTable, Options options)
        {
            if (HistoryTableNeedsRenaming(sourceTable, targetTable, options))
                return true;

            return sourceTable.TemporalType == TemporalType.NonTemporalTable && targetTable.TemporalType == TemporalType.TemporalTable
                || targetTable.TemporalType == TemporalType.TemporalTable && m_IndexesChangeCalculator.AnyIndexesBeingDroppedForPrimaryKeys(targetTable);
        }

        /// <summary>
        /// True only when both sides name a history table and the names differ under the options.
        /// </summary>
        private static bool HistoryTableNeedsRenaming(Table sourceTable, Table targetTable, Options options)
        {
            return sourceTable.HistoryTable != null && targetTable.HistoryTable != null && !Utils.IdenticalStrings(sourceTable.HistoryTable, targetTable.HistoryTable, options);
        }

        /// <summary>
        /// Only applies when both sides are temporal. The periods are compared with Equals, and a
        /// shorter source period also adds a data-loss warning. Example: target 12 months, source 6
        /// months; CompareTo gives less than zero, so the method warns and returns true. Called
        /// from ShouldEnableSystemVersioning, so the warning comes with the comparison.
        /// </summary>
        private bool HistoryRetentionPeriodNeedsUpdating(Table sourceTable, Table targetTable)
        {
            if (sourceTable.TemporalType == TemporalType.TemporalTable && targetTable.TemporalType == TemporalType.TemporalTable)
            {
                if (!Equals(sourceTable.HistoryRetentionPeriod, targetTable.HistoryRetentionPeriod))
                {
                    if(sourceTable.HistoryRetentionPeriod.CompareTo(targetTable.HistoryRetentionPeriod) < 0)
                        m_Warnings.AddHighPriorityWarning("RetentionPeriodDataLoss", "Retention period shortened", "This deployment shortens the history retention period for table {0}. This may cause a loss of history data for this table.", sourceTable, sourceTable.FullyQualifiedName);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Versioning is turned on for a history rename, a retention change, a newly temporal
        /// source, or a source temporal table whose primary key index is being created.
        /// </summary>
        private bool ShouldEnableSystemVersioning(Table sourceTable, Table targetTable, Options options)
        {
            if (HistoryTableNeedsRenaming(sourceTable, targetTable, options))
                return true;

            if (HistoryRetentionPeriodNeedsUpdating(sourceTable, targetTable))
                return true;

            var enableSystemVersioning = sourceTable.TemporalType == TemporalType.TemporalTable
                                      && (targetTable.TemporalType == TemporalType.NonTemporalTable
                                          || m_IndexesChangeCalculator.AnyIndexesBeingCreatedForPrimaryKeys(sourceTable));
            return enableSystemVersioning;
        }
        
        /// <summary>
        /// Returns false, with a warning, when enabling meets a target without temporal support; in
        /// that case it returns before the retention check. Otherwise it warns about a finite
        /// retention period the target cannot hold and returns the input unchanged.
        /// </summary>
        private bool AddSystemVersioningWarningIfNecessary(Table sourceTable, IFeatureChecker targetFeatures, bool enablingSystemVersioning)
        {
            if (enablingSystemVersioning && ! targetFeatures.SupportsTemporalTables)
            {
                m_Warnings.AddHighPriorityWarning("TargetUnsupportedTemporalTables", "Temporal tables not supported", "Temporal tables are not supported in the target database version. {0} can be deployed but will not be a temporal table in the target database.", sourceTable, sourceTable);
                return false;
            }

            if(! sourceTable.HistoryRetentionPeriod.IsInfinite && ! targetFeatures.SupportsTemporalHistoryRetentionPeriods)
            {
                m_Warnings.AddMediumPriorityWarning("TargetUnsupportedTemporalHistoryRetentionPeriods", "History table retention period not supported", "The temporal {0} has a history retention policy, which is a Server 2017 feature. This deployment will omit the retention period.", sourceTable, sourceTable);
            }

            return enablingSystemVersioning;
        }

        /// <summary>
        /// Only a change into an enabled state returns true, and only on a target that supports
        /// stretch. A change to Disabled returns false here because
        /// CalculateWorkCheckMustRebuildForRemoteDataArchiveRemoval has already sent that case down
        /// the rebuild path.
        /// </summary>
        private bool AlterRemoteDataArchiveStateOrWarn(Table sourceTable, RemoteDataArchiveState sourceState, RemoteDataArchiveState targetState, IFeatureChecker targetFeatures)
        {
            if (sourceState == targetState)
                return false;

            if (sourceState == RemoteDataArchiveState.Disabled)
                return false; // would disable - not good

            if(! targetFeatures.SupportsStretchDatabase)
            {
                m_Warnings.AddHighPriorityWarning("TargetUnsupportedStretchDatabase", "Stretch Database not supported", "TODO", sourceTable);
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when the source is Disabled and the target is not. Example: target enabled, source
        /// disabled, so the table is rebuilt, with a warning about downloading remote data first.
        /// </summary>
        private bool CalculateWorkCheckMustRebuildForRemoteDataArchiveRemoval(Table sourceTable, Table targetTable, IFeatureChecker targetFeatures)
        {
            var sourceState = sourceTable.RemoteDataArchiveState;
            var targetState = targetTable.RemoteDataArchiveState;
            if (sourceState == targetState)
                return false;

            if (sourceState != RemoteDataArchiveState.Disabled)
                return false;

            m_Warnings.AddMediumPriorityWarning("TableRebuildDueRemoteDataArchiveRemoval", "Table rebuild", "The deployment will disable Stretch Database on the {0} table. To do this, SQL Compare will download the table's remote data from Azure and then rebuild the table. Downloading remote data may cause the deployment to take a long time.", sourceTable, sourceTable.FullyQualifiedName);

            return true;
        }

        private void WarnAboutTargetUnsupportedDynamicDataMasking(Table table, IFeatureChecker targetFeatures)
        {
            // A deferred query: it is evaluated once by Any and again by the foreach.
            var fieldsWithMaskingFunctions = table.Fields.Where(x => !string.IsNullOrEmpty(x.DataMaskingFunction));
            if (fieldsWithMaskingFunctions.Any() && !targetFeatures.SupportsDynamicDataMasking)
            {
                foreach (var fieldWithMaskingFunction in fieldsWithMaskingFunctions)
                {
                    m_Warnings.Add(
                        new Message("DynamicDataMaskingNotSupported", table, WarningSeverity.Medium,
                            "The masking function for column {0} will be ignored. The dynamic data masking option is not supported in the target database version.",
                            fieldWithMaskingFunction.Name, table.FullyQualifiedName));
                }
            }
        }

        /// <summary>
        /// Checks whether the target's filestream unique index survives in the source. Returns
        /// false when the target lacks filestream support or both sides are filetables. Otherwise
        /// it looks for the source index that matches the target's best filestream index; if none
        /// matches or the match differs, a rebuild is forced.
        /// </summary>
        private bool CalculateWorkTableCheckMustRebuildForChangedFilestreamUniqueIndex(Table table, Table targetTable, bool isFileTable, Options options, IFeatureChecker targetFeatures, ComparisonContext context)
        {
            if (!targetFeatures.SupportsFilestreamColumns | isFileTable)
                return false;

            // No target filestream index means there is nothing to convert.
            var targetFilestreamFulltextIndex = m_FilestreamIndexCalculator.GetBestFilestreamIndexInTarget(targetTable, table, options, context);

            // Filestream & Fulltext indexes are the special case where it cannot be converted from unique non-filestream to unique filestream
            if (targetFilestreamFulltextIndex == null)
                return false;

            var matchForSystemNameableObject = table.Indexes.GetMatchForSystemNameableObject(targetFilestreamFulltextIndex, options);
            if (matchForSystemNameableObject == null || !targetFilestreamFulltextIndex.Equals(matchForSystemNameableObject, context))
            {
                // The warning names the target's first filestream column.
                var filestreamColumn = targetTable.Fields.First(f => f.Filestream);
                m_Warnings.AddIfNotExists(
                    new Message("TableRebuildDueFilestream", table,
                    WarningSeverity.Medium,
                        "Table {0} contains filestream data in column {1}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.", table.FullyQualifiedName, filestreamColumn.Name));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the column to name in the warning. A filestream source column comes first, then a
        /// filestream target column. Failing those, for a non-null row guid column, the filestream
        /// column on the side whose best filestream index starts with this column. Any column found
        /// forces a rebuild, warned once; otherwise mustRebuild is returned as it came.
        /// </summary>
        private bool IsTableRebuildDueToChangedFileStream(Table table, Options options, IField sourceField, IField targetField,
                                     bool isFileTable, bool mustRebuild, IFeatureChecker targetFeatures, ComparisonContext context)
        {
            if (targetFeatures.SupportsFilestreamColumns && !isFileTable)
            {
                IField field = null;
                if (sourceField.Filestream)
                    field = sourceField;
                else if (targetField != null && targetField.Filestream)
                    field = targetField;
                else if (FilestreamUtils.IsNonNullRowGuidColField(sourceField))
                {
                    //source filestream unique index?
                    var targetNonFilestreamUniqueIndexGuid = m_FilestreamIndexCalculator.GetBestFilestreamIndexInSource(table, targetField == null ? null : targetField.Table, options);
                    // The index's first key column must be this row guid column, compared under
                    // the options.
                    if (targetNonFilestreamUniqueIndexGuid != null &&
                        Utils.IdenticalStrings(sourceField.Name, targetNonFilestreamUniqueIndexGuid.Fields[0].Name, options))
                    {
                        field = table.Fields.First(f => f.Filestream);
                    }
                }
                else if (targetField != null && FilestreamUtils.IsNonNullRowGuidColField(targetField))
                {
                    //target filestream unique index?
                    var targetNonFilestreamUniqueIndexGuid = m_FilestreamIndexCalculator.GetBestFilestreamIndexInTarget(targetField.Table, table, options, context);

                    if (targetNonFilestreamUniqueIndexGuid != null &&
                        Utils.IdenticalStrings(sourceField.Name, targetNonFilestreamUniqueIndexGuid.Fields[0].Name, options))
                    {
                        field = targetField.Table.Fields.First(f => f.Filestream);
                    }
                }

                if (field != null)
                {
                    m_Warnings.AddIfNotExists(
                        new Message("TableRebuildDueFilestream", table,
                            WarningSeverity.Medium,
                            "Table {0} contains filestream data in column {1}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                            table.FullyQualifiedName, field.Name));
                    mustRebuild = true;
                }
            }
            return mustRebuild;
        }

        /// <summary>
        /// A source filestream column with no target match forces a rebuild, unless both sides are
        /// filetables or the target lacks filestream support.
        /// </summary>
        private bool IsTableRebuildDueToNewFileStream(Table table, IField sourceField, IField targetField,
                                                      bool isFileTable, bool mustRebuild, IFeatureChecker targetFeatures)
        {
            if (targetFeatures.SupportsFilestreamColumns)
            {
                if (sourceField.Filestream && targetField == null && !isFileTable)
                {
                    m_Warnings.AddIfNotExists(
                        new Message("TableRebuildDueFilestream", table,
                            WarningSeverity.Medium,
                            "Table {0} contains filestream data in column {1}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                            table.FullyQualifiedName, sourceField.Name));
                    mustRebuild = true;
                }
            }
            return mustRebuild;
        }

        /// <summary>
        /// Only queues the column for modification when NOT FOR REPLICATION differs; mustRebuild is
        /// returned unchanged.
        /// </summary>
        private bool TableRebuildDueToNotForReplication(Table table, IField sourceField, IField targetField, Fields fieldsToModify,
                                                        bool mustRebuild, IFeatureChecker targetFeatures)
        {
            if (sourceField.NotForReplication != targetField.NotForReplication)
            {
                fieldsToModify.Add(sourceField);
            }
            return mustRebuild;
        }

        /// <summary>
        /// Example: source identity on OrderId, target identity on Id, so the names differ and the
        /// table is rebuilt. When either side has no identity column, or identity properties are
        /// ignored, the flag is returned unchanged.
        /// </summary>
        private bool IsTableRebuildDueToIdentityChange(Table table, Options options, IField sourceIdentity, IField targetIdentity, bool mustRebuild)
        {
            if (!options.AreAllEnabled(Options.IgnoreIdentityProperties) && sourceIdentity != null && targetIdentity != null)
            {
                //changed identity columns
                if (!Utils.IdenticalStrings(sourceIdentity.Name, targetIdentity.Name, options))
                {
                    m_Warnings.Add(new Message("TableRebuildDueIdentityChange", table,
                        WarningSeverity.Medium,
                        "The IDENTITY column on table {0} has changed. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                        table.FullyQualifiedName));
                    mustRebuild = true;
                }
            }
            return mustRebuild;
        }

        /// <summary>
        /// Skipped on targets without sparse support. A sparse difference only queues an alter; a
        /// column set difference forces a rebuild.
        /// </summary>
        private bool TableRebuildDueToColumnSet(Table table, IField sourceField, IField targetField, Fields fieldsToModify,
                                                bool mustRebuild, IFeatureChecker targetFeatures)
        {
            if (!targetFeatures.SupportsColumnSetSparse) return mustRebuild;

            if (sourceField.Sparse != targetField.Sparse)
            {
                fieldsToModify.Add(sourceField);
            }

            if (sourceField.ColumnSet != targetField.ColumnSet)
            {
                m_Warnings.Add(new Message("TableRebuildDueColumnSet", table,
                    WarningSeverity.Medium,
                    "Cannot add column set on field {0} to table {1}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.", sourceField.Name, table.FullyQualifiedName));
                mustRebuild = true;
            }

            return mustRebuild;
        }

        /// <summary>
        /// Called only for renamed columns: when both sides are column sets, it returns true
        /// outright instead of updating the flag it was given.
        /// </summary>
        private bool IsRebuildDueToColumnSet(Table table, IField sourceField, IField targetField, bool mustRebuild)
        {
            if (sourceField.ColumnSet && targetField.ColumnSet)
            {
                m_Warnings.Add(new Message("TableRebuildDueColumnSet", table,
                    WarningSeverity.Medium,
                    "Cannot add column set on field {0} to table {1}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.", sourceField.Name, table.FullyQualifiedName));
                return true;
            }
            return mustRebuild;
        }

        /// <summary>
        /// Adding or removing IDENTITY forces a rebuild. When both sides have IDENTITY, a seed or
        /// increment difference does too, unless every IgnoreIdentitySeedAndIncrement flag is on.
        /// Example: seed 1 increment 1 against seed 1000 increment 1 means a rebuild.
        /// </summary>
        private bool IsRebuildDueToIdentityAlterAndAddWarnings(Table table, Options options, IField sourceField, IField targetField, bool mustRebuild)
        {
            {
                if (sourceField.Identity != targetField.Identity)
                {
                    m_Warnings.Add(new Message("TableRebuildDueIdentityAlter", table,
                        WarningSeverity.Medium,
                        "Cannot alter IDENTITY property on column [{0}] on table {1}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                        targetField.Name, table.FullyQualifiedName));
                    mustRebuild = true;
                }
                else if (!options.AreAllEnabled(Options.IgnoreIdentitySeedAndIncrement))
                {
                    if (sourceField.Identity == targetField.Identity && sourceField.Identity)
                    {
                        // identity values are changing
                        if (
                            sourceField.IdentityIncrement != targetField.IdentityIncrement ||
                            !sourceField.IdentitySeed.Equals(targetField.IdentitySeed)
                            )
                        {
                            m_Warnings.Add(new Message("TableRebuildDueIdentityAlter", table,
                                WarningSeverity.Medium,
                                "Cannot alter IDENTITY property on column [{0}] on table {1}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                                targetField.Name, table.FullyQualifiedName));
                            mustRebuild = true;
                        }

                    }
                }
            }
            return mustRebuild;
        }

        /// <summary>
        /// With mappings, runOnTwo true looks the name up among side one's names and returns the
        /// side-two object; false does the reverse. A mapping to a computed field is ignored and
        /// the name lookup is used instead. A mapping whose mapped object is null returns null, so
        /// the field counts as unmatched. Without any mapping, the same name is looked up in
        /// targetTable.
        /// </summary>
        public IField GetMappedField(IField field, Table targetTable, bool runOnTwo, DalbeBexFieldMappings fieldMappings)
        {
            if (fieldMappings != null)
            {
                var map = runOnTwo ? fieldMappings.FromOne(field.Name) : fieldMappings.FromTwo(field.Name);
                if (map != null)
                {
                    var mapped = runOnTwo ? map.Obj2 : map.Obj1;
                    if (mapped == null || !mapped.Computed)
                        return mapped;
                }
            }
            return targetTable.Fields[field.Name];
        }

        /// <summary>
        /// Warns only when compression is not ignored, the target lacks compression, and the table
        /// has more than one compression partition entry; a single entry gives no warning.
        /// </summary>
        private void TryWarnAboutDataCompression(Table table, Options options, IFeatureChecker targetFeatures)
        {
            if (table == null || options.AreAllEnabled(Options.IgnoreDataCompression) || targetFeatures.SupportsDataCompression)
                return;

            if (table.DataCompressionPartitionsInternal != null && table.DataCompressionPartitionsInternal.Count > 1)
            {
                m_Warnings.Add(new Message("TargetUnsupportedDataCompression", table,
                    WarningSeverity.High,
                    "The table {0} uses data compression which is not supported in the target database version.",
                    table.Name, table.FullyQualifiedName));
            }
        }

        /// <summary>
        /// Feature-support warnings for one column, followed by the data type migration check. Both
        /// CalculateWork's column loop and RebuildFieldAfterCreate call this, so a modified or
        /// added column goes through it twice.
        /// </summary>
        private void CalculateWorkTableCheckFieldMigration(IDatabase targetDatabase, Options options, IField field)
        {
            var table = field.Table;
            var targetFeatures = targetDatabase.GetSupportedFeatures();
            if (!targetFeatures.SupportsColumnSetSparse)
            {
                if (field.ColumnSet)
                {
                    m_Warnings.Add(new Message("TargetUnsupportedColumnSet", table, WarningSeverity.High, "The column set property on column {0} in table {1} is not supported in the target database version.",
                        field.Name, table.FullyQualifiedName));
                }
                if (field.Sparse)
                {
                    m_Warnings.Add(new Message("TargetUnsupportedSparseField", table, WarningSeverity.High, "The sparse property on column {0} in table {1} is not supported in the target database version.",
                        field.Name, table.FullyQualifiedName));
                }
            }
            if (!targetFeatures.SupportsFilestreamColumns && field.Filestream)
            {
                m_Warnings.Add(new Message("TargetUnsupportedFilestream", table, WarningSeverity.High, "The filestream property on column {0} in table {1} is not supported in the target database version.",
                    field.Name, table.FullyQualifiedName));
            }

            // The column is reported as the table's qualified name followed by the field's
            // qualified name in brackets.
            m_DatatypeMigrationWarningsCalculator.CalculateWorkCheckDatatypeMigration(field.Table, string.Format("{0}.[{1}]", table.FullyQualifiedName, field.FullyQualifiedName), field.SqlType, field.DefinedSize, targetFeatures);
        }

        /// <summary>
        /// For each binding whose field is on targetTable, walks every column of that table.
        /// Computed columns whose dependent fields name the bound field are queued for stripping.
        /// Every column with a default has that default unbound, not just the bound field. When
        /// rebind is true, the same-named source column's default is bound again; the rebuild path
        /// passes false.
        /// </summary>
        private void CalculateWorkStripUdtDependentColumns(Table table, Table targetTable, bool rebind)
        {
            // strip udts and dependent computed columns from table definitions

            // Strip from all dependent Computed columns on target table
            foreach (var fieldBinding in m_UdTsToRemoveFromFields)
            {
                if (fieldBinding.Field.Table == targetTable)
                {
                    foreach (var field in fieldBinding.Field.Table.Fields)
                    {
                        if (field.Computed && field.DependentFields != null)
                        {
                            foreach (var dependentField in field.DependentFields)
                            {
                                if (dependentField == fieldBinding.Field.Name)
                                {
                                    m_FieldsToStripFunctionsAndComputedUdTsFrom.Add(field);
                                }
                            }
                        }

                        // strip default from column
                        if (field.Default != null)
                        {
                            m_DefaultsChanges.FieldDefaultsToUnbind.AddIfNotExists(new FieldBinding(field, field.Default.FullyQualifiedName));
                            var rebindTableField = table.Fields[field.Name];
                            if (rebind && rebindTableField != null && rebindTableField.Default != null)
                                m_DefaultsChanges.FieldDefaultsToBind.AddIfNotExists(new FieldBinding(rebindTableField, rebindTableField.Default.FullyQualifiedName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks for computed columns that depend on a field being modified. A persisted one forces
        /// a rebuild, and break ends the scan of its dependencies. A non-persisted one not already
        /// dropped has its target copy dropped by name and the source copy added. Example: C = A +
        /// B, A modified, C not persisted: target C goes to fieldsToDrop and source C to
        /// fieldsToAdd.
        /// </summary>
        private bool CalculateWorkTableCheckComputedRebuilds(Table table, Table targetTable, Fields fieldsToAdd, Fields fieldsToDrop, Fields fieldsToModify, bool mustRebuild)
        {
            foreach (var field in table.Fields)
            {
                if (field.Computed && field.DependentFields != null)
                {
                    foreach (var dependentField in field.DependentFields)
                    {
                        if (fieldsToModify.ContainsField(dependentField))
                        {
                            if (field.Persisted)
                            {
                                m_Warnings.Add(
                                    new Message("TableRebuildDuePersistedReference", table, WarningSeverity.Medium,
                                        "The column [{0}] on table {1} is a persisted computed column that references columns that need to be rebuilt. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                                        field.Name, table.FullyQualifiedName));
                                mustRebuild = true;
                                break;
                            }
                            if (!fieldsToDrop.Contains(field))
                            {
                                if (targetTable.Fields.ContainsField(field.Name))
                                {
                                    fieldsToDrop.Add(targetTable.Fields[field.Name]);
                                }
                                fieldsToAdd.AddIfNotExists(field);
                            }
                        }
                    }
                }
            }

            return mustRebuild;
        }

        /// <summary>
        /// An added NOT NULL column without a DRI default, identity, timestamp type or computation
        /// forces a rebuild. With no bound default the warning is high severity; with a bound
        /// default it is medium.
        /// </summary>
        private bool CalculateWorkTableCheckMustRebuildForDefaultsAndNulls(Table table, IEnumerable<IField> fieldsToAdd)
        {
            var mustRebuild = false;
            foreach (var field in fieldsToAdd)
            {
                if (field.AllowNulls == false && field.DRIDefault.Length == 0 && field.Identity == false && field.SqlType != SqlType.Timestamp && !field.Computed)
                {
                    if (field.Default == null)
                    {
                        m_Warnings.Add(new Message("TableAddColumnNoDefaultNoNull", table,
                            WarningSeverity.High,
                            "This deployment adds the column [{0}] to table {1} as NOT NULL, with no default value specified. The table will be rebuilt. Any data in the table will cause the deployment to fail, unless a migration script covers the change.",
                            field.Name, table.FullyQualifiedName));
                        mustRebuild = true;
                    }
                    else
                    {
                        m_Warnings.Add(new Message("TableAddColumnNoNullWithDefault", table,
                            WarningSeverity.Medium,
                            "The column [{0}] on table {1} must be added and does not allow NULL values. The default {2} must be bound to it. The table must be rebuilt. The data in the table will be preserved.",
                            field.Name, table.FullyQualifiedName, field.Default.FullyQualifiedName));
                        mustRebuild = true;
                    }
                }
            }
            return mustRebuild;
        }

        /// <summary>
        /// Adding a column set to a target that already has sparse columns needs a rebuild; one
        /// warning is raised per such column.
        /// </summary>
        private bool CalculateWorkTableCheckMustRebuildForColumnSets(Table table, Table targetTable, IEnumerable<IField> fieldsToAdd)
        {
            var mustRebuild = false;

            foreach (var fieldToAdd in fieldsToAdd)
            {
                if (fieldToAdd.ColumnSet)
                {
                    if (targetTable.Fields.Any(tfield => tfield.Sparse))
                    {
                        m_Warnings.Add(new Message("TableRebuildDueColumnSet", table,
                            WarningSeverity.Medium,
                            "Cannot add column set on field {0} to table {1}. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.", fieldToAdd.Name, targetTable.FullyQualifiedName));
                        mustRebuild = true;
                    }
                }
            }
            return mustRebuild;
        }

        /// <summary>
        /// Builds the expected order: target columns that are not dropped, in target order,
        /// followed by added columns. It then compares this position by position with the source
        /// order, using the target's name for mapped fields. Example: source (A, B, X), target (A,
        /// X), B added: expected (A, X, B) differs at position 1, so rebuild. A count mismatch also
        /// rebuilds, without a warning.
        /// </summary>
        private bool CalculateWorkCheckColumnOrderDifferences(Table table, Table targetTable, bool caseSensitive, IEnumerable<IField> fieldsToAdd,
                                                              Fields fieldsToDrop,
                                                              Options options)
        {
            bool scriptFolder = targetTable.Database.DatabaseSource == DatabaseSource.ScriptFolder;
            bool mustRebuildCheckColOrder = false;

            // calc existing order
            var existingColumnOrder = new Fields(caseSensitive);

            foreach (var x in targetTable.Fields)
                if (!fieldsToDrop.ContainsField(x.Name))
                    existingColumnOrder.Add(x);

            foreach (var x in fieldsToAdd)
                existingColumnOrder.Add(x);

            if (table.Fields.Count != existingColumnOrder.Count)
            {
                mustRebuildCheckColOrder = true;
            }
            else
            {
                for (var i = 0; i < table.Fields.Count; i++)
                {
                    var sourceField = table.Fields[i];
                    var name = sourceField.Name;
                    if (m_ModifiedFieldTargets.ContainsKey(sourceField))
                    {
                        name = m_ModifiedFieldTargets[sourceField].Name;
                    }
                    if (!Utils.IdenticalStrings(name, existingColumnOrder[i].Name, options))
                    {
                        if (!scriptFolder)
                        {
                            m_Warnings.Add(new Message("TableRebuildDueColumnOrderChange", table,
                                WarningSeverity.Medium,
                                "The column order in table {0} has changed. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                                table.FullyQualifiedName));
                        }
                        mustRebuildCheckColOrder = true;
                        break;
                    }
                }
            }
            return mustRebuildCheckColOrder;
        }

        /// <summary>
        /// Walks target columns and counts the kept ones. A renamed target column whose source
        /// field's Ordinal differs from that count forces a rebuild. Example: target (A, OldB),
        /// nothing dropped; OldB is reached with the count at 1, and if NewB's Ordinal is 0, the
        /// table is rebuilt.
        /// </summary>
        private bool CalculateWorkCheckColumnOrderRenames(Table table, Table targetTable, Fields fieldsToDrop, Dictionary<IField, IField> renameMapping)
        {
            // calc existing order
            bool scriptFolder = targetTable.Database.DatabaseSource == DatabaseSource.ScriptFolder;
            int cnt = 0;
            foreach (var x in targetTable.Fields)
            {
                if (renameMapping.ContainsKey(x) && renameMapping[x].Ordinal != cnt)
                {
                    if (!scriptFolder)
                    {
                        m_Warnings.Add(new Message("TableRebuildDueColumnOrderChange", table,
                            WarningSeverity.Medium,
                            "The column order in table {0} has changed. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.",
                            table.FullyQualifiedName));
                    }
                    return true;
                }
                if (!fieldsToDrop.ContainsField(x.Name))
                    ++cnt;
            }
            return false;
        }

        /// <summary>
        /// Each kind of filegroup difference sets mustRebuild, and warnings are skipped for a
        /// script-folder target. Text and filestream filegroups are compared only when both sides
        /// name one. All filegroup names are compared with the case-sensitive string operator.
        /// </summary>
        private void CalculateWorkTableFileGroups(Table table, Table targetTable, Options options, ref bool mustDoubleRebuild, ref bool mustRebuild, bool targetIsScript)
        {
            if (table.FileGroup != targetTable.FileGroup)
            {
                if (!targetIsScript)
                {
                    m_Warnings.Add(new Message("TableRebuildDueToFilegroup", table,
                        WarningSeverity.Medium,
                        "The filegroup of table {0} has changed. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.", table.FullyQualifiedName));
                }
                mustRebuild = true;
            }

            //check text file group
            if (!string.IsNullOrEmpty(table.TextFileGroup) && !string.IsNullOrEmpty(targetTable.TextFileGroup) && table.TextFileGroup != targetTable.TextFileGroup)
            {
                if (!targetIsScript)
                {
                    m_Warnings.Add(new Message("TableRebuildDueToTextFilegroup", table,
                        WarningSeverity.Medium,
                        "The text filegroup of table {0} has changed. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.", table.FullyQualifiedName));
                }
                mustRebuild = true;
            }

            //check filestream file group
            if (!string.IsNullOrEmpty(table.FilestreamFileGroup) && !string.IsNullOrEmpty(targetTable.FilestreamFileGroup) && table.FilestreamFileGroup != targetTable.FilestreamFileGroup)
            {
                if (!targetIsScript)
                {
                    m_Warnings.Add(new Message("TableRebuildDueToFilestreamFilegroup", table,
                        WarningSeverity.Medium,
                        "The filestream filegroup of table {0} has changed. The table must be rebuilt. The data in the table apart from dropped columns will be preserved.", table.FullyQualifiedName));
                }
                mustRebuild = true;
            }

            // check other partition info
            if (table.PartitionScheme != null || targetTable.PartitionScheme != null)
            {
                if (table.PartitionScheme == null || targetTable.PartitionScheme == null)
                {
                    mustRebuild = true;
                    if (targetTable.PartitionScheme == null) //adding partitioning
                    {
                        if (!targetIsScript)
                        {
                            m_Warnings.Add(new Message("TableRebuildDueToPartitioning", table,
                                WarningSeverity.Medium,
                                "The partitioning of table {0} has changed in a way that requires a table rebuild. The data in the table apart from dropped columns will be preserved.", table.FullyQualifiedName));
                        }
                        mustDoubleRebuild = true;
                    }
                }
                else
                {
                    // A different scheme name, or a different partitioning column when both sides
                    // have one, means a double rebuild; the return skips the remaining partition
                    // checks.
                    if (!Utils.IdenticalStrings(table.PartitionScheme.Name, targetTable.PartitionScheme.Name, options)
                        || table.PartitionedField != null && targetTable.PartitionedField != null && !Utils.IdenticalStrings(
                            table.PartitionedField.Name, targetTable.PartitionedField.Name, options))
                    {
                        if (!targetIsScript)
                        {
                            m_Warnings.Add(new Message("TableRebuildDueToPartitioning", table,
                                WarningSeverity.Medium,
                                "The partitioning of table {0} has changed in a way that requires a table rebuild. The data in the table apart from dropped columns will be preserved.",
                                table.FullyQualifiedName));
                        }
                        mustRebuild = true;
                        mustDoubleRebuild = true; // partitioning could be weird
                        return;
                    }

                    // function is of right type
                    if (table.PartitionScheme.Function == null || targetTable.PartitionScheme.Function == null || !Utils.IdenticalStrings(table.PartitionScheme.Name, targetTable.PartitionScheme.Name, options))
                    {
                        // problems on drop old partition scheme
                        if (!targetIsScript)
                        {
                            m_Warnings.Add(new Message("TableRebuildDueToPartitioning", table,
                                WarningSeverity.Medium,
                                "The partitioning of table {0} has changed in a way that requires a table rebuild. The data in the table apart from dropped columns will be preserved.",
                                table.FullyQualifiedName));
                        }
                        mustRebuild = true;
                        return;
                    }
                    //check partition function changed
                    if (!table.PartitionScheme.CanUseAlter(targetTable.PartitionScheme, options))
                    {
                        if (!targetIsScript)
                        {
                            m_Warnings.Add(new Message("TableRebuildDueToPartitioning", table,
                                WarningSeverity.Medium,
                                "The partitioning of table {0} has changed in a way that requires a table rebuild. The data in the table apart from dropped columns will be preserved.",
                                table.FullyQualifiedName));
                        }
                        mustRebuild = true;
                        mustDoubleRebuild = true;
                    }
                }
            }
        }

        /// <summary>
        /// Queues the drop together with the table's schema bindings, full-text index, change
        /// tracking, each column's dependents, foreign keys, check constraints, indexes (except on
        /// memory-optimized tables), statistics and triggers. PrepareFieldForDrop receives no
        /// source table.
        /// </summary>
        private void PrepareTableForDrop(Table targetTable, Options options, ComparisonContext context)
        {
            m_TablesChanges.TablesToDrop.Add(targetTable);
            m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(targetTable, options);

            // Full-Text Indexing
            if (targetTable.HasFullTextIndex)
                m_FullTextChangesCalculator.AddDropForFullText(targetTable);
            m_TableChangeTrackingChangesCalculator.CalculateWorkTableChangeTracking(null, targetTable, targetTable.Database, options, m_IndexesChangeCalculator.AnyIndexesBeingDroppedForPrimaryKeys(targetTable));

            foreach (var targetField in targetTable.Fields)
            {
                PrepareFieldForDrop(targetField, options, null, context);
            }

            // The drop's difference entry is passed along when dropping foreign keys.
            var difference = m_Differences.GetDifferenceFromObject(targetTable);

            m_ForeignKeyChangesCalculator.DropForeignKeys(targetTable.ForeignKeys, difference);
            m_CheckConstraintChangesCalculator.DropAll(targetTable.CheckConstraints);
            if (!targetTable.IsMemoryOptimized)
            {
                m_IndexesChangeCalculator.DropIndexes(targetTable);
            }

            m_IndexesChangeCalculator.DropStatistics(targetTable);
            m_TriggerChangesCalculator.DropTriggers(targetTable.Triggers);
        }

        /// <summary>
        /// Each source column's dependents are rebuilt with includeDRIOnColumn and viewTableRebuilt
        /// true and no target table. After that come foreign keys, triggers, check constraints,
        /// indexes, change tracking and, if there are any, permissions.
        /// </summary>
        private void PrepareTableForCreation(Table table, Database sourceDatabase, Database targetDatabase,
                                             Options options, IFeatureChecker targetFeatures)
        {
            m_TablesChanges.TablesToCreate.Add(table);
            // Full-Text Indexing
            if (table.HasFullTextIndex)
                m_FullTextChangesCalculator.AddCreateForFullText(table);

            foreach (var field in table.Fields)
            {
                RebuildFieldAfterCreate(field, sourceDatabase, null, targetDatabase,
                                        true, true, options, targetFeatures, field.Table.Indexes.GetIndexesReferencingField(field));
            }
            
            var foreignKeys = table.ForeignKeys;
            m_ForeignKeyChangesCalculator.AddForeignKeys(foreignKeys);
            AddTriggers(table, targetDatabase, options);
            AddConstraintsAndIndexes(table, null, targetDatabase, options);
            m_TableChangeTrackingChangesCalculator.CalculateWorkTableChangeTracking(table, null, targetDatabase, options, false);
            if (table.Permissions.Any())
            {
                m_PermissionChangesCalculator.AddAlterPermission(table.Permissions);
            }
        }

        private void AddTriggers(Table table, IDatabase targetDatabase, Options options)
        {
            foreach (var trigger in table.Triggers)
            {
                m_TriggerChangesCalculator.AddTrigger(table, targetDatabase, options, trigger);
            }
        }

        /// <summary>
        /// Check constraints are all added. Each index is added or warned about, except the one
        /// IsProbablyFilestreamUniqueIndex picks out; a table without indexes returns right after
        /// the constraints.
        /// </summary>
        private void AddConstraintsAndIndexes(Table sourceTable, Table targetTable, IDatabase targetDatabase, Options options)
        {
            m_CheckConstraintChangesCalculator.AddAll(sourceTable.CheckConstraints);
            if (sourceTable.Indexes.Count == 0)
                return;

            foreach (var index in sourceTable.Indexes)
            {
                if (!IsProbablyFilestreamUniqueIndex(m_FilestreamIndexCalculator, options, index, sourceTable, targetTable))
                    m_IndexesChangeCalculator.TryAddOrWarnAboutIndex(index, targetDatabase, options);
            }
        }

        /// <summary>
        /// Filestream unique indexes come in 2 parts so we may not see one some of the time
        /// Doesn't check for user choice to disabled filestream indexes 
        /// </summary>
        internal static bool IsProbablyFilestreamUniqueIndex(FilestreamIndexCalculator filestreamIndexCalculator, Options options, Index index, Table sourceTable, Table targetTable)
        {
            // The best source filestream index is worked out again for each index checked. Only
            // relational indexes qualify, and the match is by name under the options.
            var sourceFilestreamFulltextIndex = filestreamIndexCalculator.GetBestFilestreamIndexInSource(sourceTable, targetTable, options);
            var relationalIndex = index as RelationalIndex;
            return relationalIndex != null && sourceFilestreamFulltextIndex != null && Utils.IdenticalStrings(relationalIndex.Name, sourceFilestreamFulltextIndex.Name, options);
        }

        /// <summary>
        /// Returns at once for memory-optimized tables. Otherwise FieldDropRules lists the column's
        /// dependents, limited by differencesOnField when given. Each kind is queued for dropping
        /// or unbinding in its own collection. Foreign keys and check constraints that reference
        /// the column are handed on without a presence check.
        /// </summary>
        private void PrepareFieldForDrop(IField targetField, Options options, Table sourceTable, ComparisonContext context,
                                         IEnumerable<EqualityDifference> differencesOnField = null)
        {
            if (targetField.Table.IsMemoryOptimized)
                return; //no checks needed for in-memory

            var difference = m_Differences.GetDifferenceFromObject(targetField.Table);
            var droppedFieldDependents = FieldDropRules.GetDependentObjects(targetField, targetField.Table, m_TablesChanges, differencesOnField);

            // DRI Default
            if (droppedFieldDependents.HasDriDefaultToDrop)
                m_DriDefaultsChanges.DRIDefaultsToDrop.AddIfNotExists(droppedFieldDependents.DriDefaultToDrop);

            // Default
            if (droppedFieldDependents.HasDefaultToUnbind)
                m_DefaultsChanges.FieldDefaultsToUnbind.AddIfNotExists(droppedFieldDependents.DefaultToUnbind);

            //Rule
            if (droppedFieldDependents.HasRuleToUnbind)
                m_RulesChanges.FieldRulesToUnbind.AddIfNotExists(droppedFieldDependents.RuleToUnbind);

            // Indexes
            if (droppedFieldDependents.HasIndexesToDrop)
                m_IndexesChangeCalculator.DropIndexesIfNeeded(droppedFieldDependents.IndexesToDrop, targetField.Table, sourceTable, options, context);

            //Foreign Keys
            m_ForeignKeyChangesCalculator.DropForeignKeys(droppedFieldDependents.ForeignKeysToDrop, difference);

            // Full-text
            if (droppedFieldDependents.ShouldDropAsFullTextColumn)
                m_FullTextChangesCalculator.AddFullTextColumnToDrop(targetField);

            m_CheckConstraintChangesCalculator.DropCheckConstraintIfReferencingDroppedColumn(targetField.Table.CheckConstraints, targetField);
        }

        /// <summary>
        /// Re-creates everything that depends on one column. Migration warnings, DRI default,
        /// default and rule bindings, type defaults, foreign keys, check constraint and full-text
        /// entries are always considered. Indexes are reconsidered only when a difference list is
        /// given.
        /// </summary>
        private void RebuildFieldAfterCreate(IField field,
            Database sourceDatabase, Table targetTable,
            Database targetDatabase,
            bool includeDRIOnColumn, bool viewTableRebuilt,
            Options options,
            IFeatureChecker targetFeatures, Indexes indexesReferencingField, IEnumerable<EqualityDifference> fieldDifferences = null)
        {
            CalculateWorkTableCheckFieldMigration(targetDatabase, options, field);

            var fieldRebuildRules = new FieldRebuildRules(field);

            // DRI Default
            var driDefaultToRebuildAfterCreate = fieldRebuildRules.GetDriDefaultToRebuildAfterCreate();
            if (driDefaultToRebuildAfterCreate != null)
                m_DriDefaultsChanges.DRIDefaultsToCreate.AddIfNotExists(driDefaultToRebuildAfterCreate);

            // Defaults
            RebuildDefaultAfterCreate(field, options, targetDatabase.Defaults, field.Default, targetFeatures);

            // Rules
            RebuildRuleAfterCreate(field, options, targetDatabase.Rules, field.Rule, targetFeatures);

            // UDT Defaults
            RebuildUdtDefaultsAfterCreate(field, targetDatabase.UserDefinedTypes);
            
            //add indexes - as with constraints will become added for a view (via references)
            //not certain if we will pick these up for tables though
            if (fieldDifferences != null)
                //if there are no difference on the field there's no need to check for related indexes 
                if(fieldDifferences.Any(x => x.Name != "Default value"))
                   m_IndexesChangeCalculator.TryAddOrWarnAboutIndexes(targetDatabase, options, indexesReferencingField, field.Table, targetTable);
            
            // Foreign Keys
            ForeignKeys foreignKeysToRebuild = new ForeignKeys(targetDatabase.CaseSensitive);
            // Foreign keys from the source database tied to this column are re-added only when
            // their defining table is selected or a dependent.
            ForeignKeys rebuildAfterCreate = fieldRebuildRules.GetForeignKeysToRebuild(sourceDatabase.ForeignKeys);
            foreach (ForeignKey fk in rebuildAfterCreate)
            {
                if (m_Differences.IsSelectedOrIsDependent(fk.DefinedTable))
                    foreignKeysToRebuild.AddIfNotExists(fk);
            }
            m_ForeignKeyChangesCalculator.AddForeignKeys(foreignKeysToRebuild);

            m_CheckConstraintChangesCalculator.CreateCheckConstraintForField(field.Table.CheckConstraints, field);

            // Full-Text Search
            if (fieldRebuildRules.ShouldRebuildFullTextColumnAfterCreate(viewTableRebuilt, options))
                m_FullTextChangesCalculator.AddFullTextColumnToCreate(field);
        }

        /// <summary>
        /// For columns of user-defined or CLR type that have a DRI default, the target type named
        /// [schema].[name] has its default unbound and then bound again.
        /// </summary>
        private void RebuildUdtDefaultsAfterCreate(IField field, UserDefinedTypes targetDatabaseUserDefinedTypes)
        {
            if (field.SqlType == SqlType.Other || field.SqlType == SqlType.ClrType)
            {
                //Needs to cope with assemblies that have changed and need re-creating 
                if (field.DRIDefault.Length != 0)
                {
                    string fullyQualTypeName = String.Format("[{0}].[{1}]", field.TypeSchemaName, field.TypeName);
                    UserDefinedType udType = targetDatabaseUserDefinedTypes[fullyQualTypeName];
                    if (udType != null && udType.Default != null)
                    {
                        m_DefaultsChanges.UDTDefaultsToUnbind.AddIfNotExists(
                            new UDTBinding(udType, udType.Default.FullyQualifiedName));

                        udType = targetDatabaseUserDefinedTypes[fullyQualTypeName]; // reget
                        if (udType != null && udType.Default != null)
                        {
                            m_DefaultsChanges.UDTDefaultsToBind.AddIfNotExists(new UDTBinding(udType, udType.Default.FullyQualifiedName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The rule binding is always queued. The rule itself is created, with its extended
        /// properties, only when the target lacks it, and a dependency between the rule and the
        /// column's table is recorded.
        /// </summary>
        private void RebuildRuleAfterCreate(IField field, Options options, Rules targetDatabaseRules,
            Rule rule, IFeatureChecker targetFeatures)
        {
            if (rule != null)
            {
                m_RulesChanges.FieldRulesToBind.AddIfNotExists(new FieldBinding(field, rule.FullyQualifiedName));
                if (!targetDatabaseRules.Contains(rule))
                {
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(rule.ExtendedProperties, null, options, null, targetFeatures);
                    m_RulesChanges.RulesToCreate.AddIfNotExists(rule);
                    m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(rule),
                        m_Differences.GetDifferenceFromObject(field.TableOrView), false);
                }
            }
        }

        /// <summary>
        /// The same pattern as rules: the binding is always queued, while the default object is
        /// created and linked as a dependency only when the target does not already have it.
        /// </summary>
        private void RebuildDefaultAfterCreate(IField field, Options options, Defaults targetDatabaseDefaults,
            Default fieldDefault, IFeatureChecker targetFeatures)
        {
            if (fieldDefault != null)
            {
                m_DefaultsChanges.FieldDefaultsToBind.AddIfNotExists(new FieldBinding(field, fieldDefault.FullyQualifiedName));
                if (!targetDatabaseDefaults.Contains(fieldDefault))
                {
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(fieldDefault.ExtendedProperties, null, options, null, targetFeatures);
                    m_DefaultsChanges.DefaultsToCreate.AddIfNotExists(fieldDefault);
                    m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(fieldDefault),
                                               m_Differences.GetDifferenceFromObject(field.TableOrView), false);
                }
            }
        }

        /// <summary>
        /// Queues a full recreate. Rebuild membership and the pairing are recorded first. Then
        /// full-text indexes, type-bound defaults and change tracking are handled, then foreign
        /// keys and check constraints. Next every target column's dependents are dropped and every
        /// source column's rebuilt, followed by triggers, constraints, indexes, permissions,
        /// extended properties, ownership and finally schema bindings.
        /// </summary>
        public void CalculateNecessaryWorkForRebuild(Table sourceTable, Table targetTable, Database sourceDatabase, Options options, IFeatureChecker targetFeatures, ComparisonContext context)
        {
            m_TablesChanges.TableTargets[sourceTable] = targetTable;
            m_TablesChanges.TablesToRebuild.AddIfNotExists(sourceTable);
            DropAndRecreateFullTextIndexes(sourceTable, targetTable);

            // unbind lose udts
            CalculateWorkStripUdtDependentColumns(sourceTable, targetTable, false);
            // Change tracking is removed using the target's state and added again from the
            // source's.
            m_TableChangeTrackingChangesCalculator.CalculateWorkTableChangeTracking(null, targetTable, targetTable.Database, options, m_IndexesChangeCalculator.AnyIndexesBeingDroppedForPrimaryKeys(targetTable));
            m_TableChangeTrackingChangesCalculator.CalculateWorkTableChangeTracking(sourceTable, null, targetTable.Database, options, false);

            // cross table constraints
            if (targetTable.Database.DatabaseSource != DatabaseSource.ScriptFolder)
            {
                var difference = m_Differences.GetDifferenceFromObject(sourceTable);
                m_ForeignKeyChangesCalculator.DropForeignKeys(targetTable.ForeignKeys, difference);
                m_ForeignKeyChangesCalculator.AddForeignKeys(sourceTable.ForeignKeys);
            }
            else
            {
                m_ForeignKeyChangesCalculator.CalculateWorkTableForeignKeys(sourceTable, targetTable, targetTable.Database, options, true);
            }

            //check constraints
            m_CheckConstraintChangesCalculator.DropAndRecreateTableConstraints(sourceTable.CheckConstraints, targetTable.CheckConstraints, null, null, null, true);

            // Remove columns - we do this since the target database might have different columns - otherwise
            //  we could just do columns to create and columns to drop
            foreach (var field in targetTable.Fields)
            {
                PrepareFieldForDrop(field, options, sourceTable, context);
            }

            foreach (var field in sourceTable.Fields)
            {
                RebuildFieldAfterCreate(field, sourceDatabase, targetTable,
                                        targetTable.Database, true, true, options, targetFeatures, field.Table.Indexes.GetIndexesReferencingField(field));
            }

            m_TriggerChangesCalculator.DropTriggers(targetTable.Triggers);

            AddTriggers(sourceTable, targetTable.Database, options);
            AddConstraintsAndIndexes(sourceTable, targetTable, targetTable.Database, options);

            // Permissions
            m_PermissionChangesCalculator.AddAlterPermission(sourceTable.Permissions);
            // When permissions are ignored, the source permissions are also recorded for restoring
            // after the rebuild.
            if (options.AreAnyEnabled(Options.IgnorePermissions))
            {
                m_PermissionChangesCalculator.AddPermissionToRestore(sourceTable.Permissions);
            }

            // Extended Properties
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(null, targetTable.ExtendedProperties, options, targetTable, targetTable.Database.GetSupportedFeatures());
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(sourceTable.ExtendedProperties, null, options, targetTable, targetTable.Database.GetSupportedFeatures());

            // Alter Authorization
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(sourceTable, targetTable, options);

            // Schema Binding
            // must come last because of dependencies
            m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(targetTable, options);
        }

        /// <summary>
        /// A full-text index on the source is queued for creation and one on the target for
        /// dropping; a table with both gets a drop and a create.
        /// </summary>
        private void DropAndRecreateFullTextIndexes(Table sourceTable, Table targetTable)
        {
            // Full-Text Indexing
            if (sourceTable.HasFullTextIndex)
                m_FullTextChangesCalculator.AddCreateForFullText(sourceTable);
            if (targetTable.HasFullTextIndex)
                m_FullTextChangesCalculator.AddDropForFullText(targetTable);
        }
    }
}
