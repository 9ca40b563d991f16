/*
 * Post-processes the planned change queues after the per-object calculators have filled them,
 * rewriting entries that conflict or are incomplete. SanitizeQueues runs a fixed sequence of
 * passes over the shared PlannedChanges. In order: alters that are also drops become creates, and
 * objects named by rule and default bindings are queued for creation. Foreign key columns then
 * follow modifications of the fields they reference, and foreign keys on dropped unique or primary
 * key indexes are dropped and, where possible, recreated. Inline fulltext columns are re-queued,
 * DRI default creates on created or rebuilt tables are removed, and database fulltext is enabled
 * or disabled. Only the fulltext-enable pass can produce a warning, which is the return value.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZalriLio.Shared.ComparisonInterfaces;
    using ZalriLio.Shared.ComparisonInterfaces.Deployment;
    using ZalriLio.DalbeBex.Engine.Deployment.Changes;
    using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators;
    using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
    using ZalriLio.DalbeBex.Engine.Worker.WorkSet;

    internal class QueueSanitizer
    {
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        /// <summary>
        /// Shared plan edited in place; every pass reads and mutates these queues, so the order of
        /// passes in SanitizeQueues decides what each later pass sees.
        /// </summary>
        private readonly PlannedChanges m_PlannedChanges;
        private readonly Differences m_Differences;
        private readonly TableChangesCalculator m_TableChangesCalculator;
        private readonly WorkFields m_WorkFields;

        public QueueSanitizer(ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, PlannedChanges plannedChanges, Differences differences, TableChangesCalculator tableChangesCalculator, WorkFields workFields)
        {
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PlannedChanges = plannedChanges;
            m_Differences = differences;
            m_TableChangesCalculator = tableChangesCalculator;
            m_WorkFields = workFields;
        }
        
        /// <summary>
        /// Returns the warning from EnableFulltextIfCreatingCatalogs, or null when none applies.
        /// The enable and disable fulltext conditions require opposite FullTextEnabled states on
        /// the two databases, so a single call sets at most one of the two flags.
        /// </summary>
        public Message SanitizeQueues(Options options, Database sourceDatabase, Database targetDatabase, bool runOnTwo, bool generatingScriptActions)
        {
            TurnAlterDropIntoDropRecreate(sourceDatabase);
            BindingAdditionsNeedBoundObject(options, sourceDatabase, targetDatabase);
            UpdateDataTypesOfFieldsReferencedByForeignKeys(runOnTwo);
            DropForeignKeysReferencingDroppedPrimaryKeysAndUniqueIndexes(options, targetDatabase, runOnTwo);
            InlineFulltextNeedsToComeOutIfAltered(options, generatingScriptActions);
            DRIDefaultCreateIsPartOfTableCreate();
            var errorMessage = EnableFulltextIfCreatingCatalogs(sourceDatabase, targetDatabase, generatingScriptActions);
            DisableFulltextOnlyIfDroppingAllCatalogs(sourceDatabase, targetDatabase, generatingScriptActions);
            return errorMessage;
        }

        /// <summary>
        /// Disables fulltext only when the source has it off, the target has it on, real actions
        /// rather than script actions are being produced, and the number of planned catalog drops
        /// equals the number of target catalogs. Only counts are compared: 3 target catalogs with 3
        /// planned drops sets the flag, while 2 planned drops leaves fulltext enabled.
        /// </summary>
        private void DisableFulltextOnlyIfDroppingAllCatalogs(Database sourceDatabase, Database targetDatabase, bool generatingScriptActions)
        {
            if (!sourceDatabase.FullTextEnabled &&
                targetDatabase.FullTextEnabled &&
                !generatingScriptActions &&
                targetDatabase.FullTextCatalogs.Count == m_PlannedChanges.Fulltext.CatalogsToDrop.Count)
            {
                m_PlannedChanges.DatabaseFulltext.DisableFullText = true;
            }
        }

        /// <summary>
        /// With fulltext on in the source, off in the target and at least one catalog planned for
        /// creation, the enable flag is set in every mode. The medium-severity warning is only
        /// built when not generating script actions; in every other case the result is null.
        /// </summary>
        private Message EnableFulltextIfCreatingCatalogs(Database sourceDatabase, Database targetDatabase, bool generatingScriptActions)
        {
            Message errorMessage = null;
            if (sourceDatabase.FullTextEnabled &&
                !targetDatabase.FullTextEnabled &&
                m_PlannedChanges.Fulltext.CatalogsToCreate.Count > 0)
            {
                m_PlannedChanges.DatabaseFulltext.EnableFullText = true;
                if (!generatingScriptActions)
                {
                    errorMessage = new Message(
                        "FullTextMakeSureEnabled",
                        "Need to enable full text search",
                        null,
                        WarningSeverity.Medium,
                        "Full text information is being added to the database, but the database might not be full text enabled (possibly because it has recently been restored from a backup). Make sure any full text catalogs have been rebuilt before running the script."
                    );
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Removes DRI default creations whose table is in TablesToCreate, TablesToRebuild or
        /// TablesToDoubleRebuild. For example, a default on a table queued for creation is removed,
        /// while a default on a table that is only in TablesToModify stays.
        /// </summary>
        private void DRIDefaultCreateIsPartOfTableCreate()
        {
            // Iterates a copied array because the loop removes entries from DRIDefaultsToCreate,
            // which would otherwise be changed while being enumerated.
            var array = m_PlannedChanges.DriDefaults.DRIDefaultsToCreate.InnerList.ToArray();
            foreach (FieldBinding fieldBinding in array)
            {
                if (m_PlannedChanges.Tables.TablesToCreate.Contains(fieldBinding.Table) ||
                    m_PlannedChanges.Tables.TablesToRebuild.Contains(fieldBinding.Table) ||
                    m_PlannedChanges.Tables.TablesToDoubleRebuild.Contains(fieldBinding.Table))
                {
                    m_PlannedChanges.DriDefaults.DRIDefaultsToCreate.Remove(fieldBinding);
                }
            }
        }

        /// <summary>
        /// Runs only when generating script actions with InlineTableObjects not fully enabled. For
        /// each view or table whose fulltext index is altered, a source field is queued for
        /// fulltext column creation under three conditions. It must be in the fulltext index, and
        /// the same-named target field must be in the index and come from an inline create. That
        /// target field must also not already be queued for fulltext column drop.
        /// </summary>
        private void InlineFulltextNeedsToComeOutIfAltered(Options options, bool generatingScriptActions)
        {
            if (generatingScriptActions && !options.AreAllEnabled(Options.InlineTableObjects))
            {
                foreach (ViewTableSuperClass vtsc in m_PlannedChanges.Fulltext.FullTextViewsAndTablesToAlter)
                {
                    foreach (IField field in vtsc.Fields
                        .Where(f => f.IsIncludedInFullTextIndex)
                        .Select(f => new { f, targetField = m_WorkFields.PlannedChanges.VtscTarget(vtsc).Fields[f.Name] })
                        .Where(a => a.targetField != null && a.targetField.IsIncludedInFullTextIndex && a.targetField.IsFullTextFromInlineCreate)
                        .Where(a => !m_PlannedChanges.Fulltext.FullTextColumnsToDrop.Contains(a.targetField))
                        .Select(a => a.f))
                    {
                        // AddIfNotExists leaves the queue unchanged if the field is already
                        // present.
                        m_PlannedChanges.Fulltext.FullTextColumnsToCreate.AddIfNotExists(field);
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once unless some IncludeDependencies option is enabled. For each type binding
        /// to a rule or default, the bound object is looked up by name in the source database. It
        /// is queued for creation, with its extended properties processed first, only when it
        /// exists there but not in the target; a name absent from the source is skipped.
        /// </summary>
        private void BindingAdditionsNeedBoundObject(Options options, Database sourceDatabase, Database targetDatabase)
        {
            if (!options.AreAnyEnabled(Options.IncludeDependencies))
            {
                return;
            }

            foreach (UDTBinding binding in m_PlannedChanges.Rules.UDTRulesToBind)
            {
                Rule ruleToCreate = sourceDatabase.Rules[binding.BoundObjectName];
                if (ruleToCreate != null && !targetDatabase.Rules.Contains(ruleToCreate))
                {
                    m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(ruleToCreate.ExtendedProperties, null, null);
                    m_PlannedChanges.Rules.RulesToCreate.AddIfNotExists(ruleToCreate);
                }
            }

            foreach (UDTBinding binding in m_PlannedChanges.Defaults.UDTDefaultsToBind)
            {
                Default defaultToCreate = sourceDatabase.Defaults[binding.BoundObjectName];
                if (defaultToCreate != null && !targetDatabase.Defaults.Contains(defaultToCreate))
                {
                    m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(defaultToCreate.ExtendedProperties, null, null);
                    m_PlannedChanges.Defaults.DefaultsToCreate.AddIfNotExists(defaultToCreate);
                }
            }
        }

        /// <summary>
        /// For each object kind, an object queued both for alter and for drop leaves the alter
        /// queue and goes to the create queue, so it is dropped and recreated instead of altered.
        /// Functions and stored procedures are matched by containment and not added to create when
        /// already queued for create or rebuild. The other kinds are looked up by fully qualified
        /// name in the alter queue and added with ForceAdd.
        /// </summary>
        private void TurnAlterDropIntoDropRecreate(Database sourceDatabase)
        {
            // Functions to remove are gathered in a separate collection, using the source
            // database's case sensitivity, and removed after the loop because FunctionsToAlter is
            // the collection being enumerated.
            var functions = new Functions(sourceDatabase.CaseSensitive);
            foreach (Function function in m_PlannedChanges.Functions.FunctionsToAlter)
            {
                if (m_PlannedChanges.Functions.FunctionsToDrop.Contains(function))
                {
                    functions.Add(function);
                    
                    if (!m_PlannedChanges.Functions.FunctionsToCreate.Contains(function) &&
                        !m_PlannedChanges.Functions.FunctionsToRebuild.Contains(function))
                    {
                        m_PlannedChanges.Functions.FunctionsToCreate.Add(function);
                    }
                }
            }
            m_PlannedChanges.Functions.FunctionsToAlter.RemoveAll(functions.ToList());

            // Same gather-then-remove pattern as for functions, because ProceduresToAlter is being
            // enumerated.
            var procedures = new StoredProcedures(sourceDatabase.CaseSensitive);
            foreach (StoredProcedure procedure in m_PlannedChanges.StoredProcedures.ProceduresToAlter)
            {
                if (m_PlannedChanges.StoredProcedures.ProceduresToDrop.Contains(procedure))
                {
                    procedures.Add(procedure);
                    
                    if (!m_PlannedChanges.StoredProcedures.ProceduresToCreate.Contains(procedure) && 
                        !m_PlannedChanges.StoredProcedures.ProceduresToRebuild.Contains(procedure))
                    {
                        m_PlannedChanges.StoredProcedures.ProceduresToCreate.Add(procedure);
                    }
                }
            }
            m_PlannedChanges.StoredProcedures.ProceduresToAlter.RemoveAll(procedures.ToList());

            // From here on each loop enumerates the drop queue and removes from the alter queue,
            // so the collection being enumerated is not the one modified. The Count check skips
            // the loop when nothing of that kind is altered.
            if (m_PlannedChanges.MessageTypes.MessageTypesToAlter.Count > 0)
            {
                foreach (MessageType messageTypeToDrop in m_PlannedChanges.MessageTypes.MessageTypesToDrop)
                {
                    MessageType messageTypetoAlter =
                        m_PlannedChanges.MessageTypes.MessageTypesToAlter[
                            messageTypeToDrop.FullyQualifiedName];
                    // The indexer gives null when no alter entry has the drop's fully qualified
                    // name, and such drops are left alone.
                    if (messageTypetoAlter != null)
                    {
                        m_PlannedChanges.MessageTypes.MessageTypesToAlter.Remove(messageTypetoAlter);
                        m_PlannedChanges.MessageTypes.MessageTypesToCreate.ForceAdd(messageTypetoAlter);
                    }
                }
            }

            if (m_PlannedChanges.Services.ServicesToAlter.Count > 0)
            {
                foreach (Service serviceToDrop in m_PlannedChanges.Services.ServicesToDrop)
                {
                    Service serviceToAlter =
                        m_PlannedChanges.Services.ServicesToAlter[serviceToDrop.FullyQualifiedName];
                    if (serviceToAlter != null)
                    {
                        m_PlannedChanges.Services.ServicesToAlter.Remove(serviceToAlter);
                        m_PlannedChanges.Services.ServicesToCreate.ForceAdd(serviceToAlter);
                    }
                }
            }

            if (m_PlannedChanges.ClrAssemblies.ClrAssembliesToAlter.Count > 0)
            {
                foreach (ClrAssembly clrAssemblyToDrop in m_PlannedChanges.ClrAssemblies.ClrAssembliesToDrop)
                {
                    ClrAssembly clrAssemblyToAlter =
                        m_PlannedChanges.ClrAssemblies.ClrAssembliesToAlter[
                            clrAssemblyToDrop.FullyQualifiedName];
                    if (clrAssemblyToAlter != null)
                    {
                        m_PlannedChanges.ClrAssemblies.ClrAssembliesToAlter.Remove(clrAssemblyToAlter);
                        m_PlannedChanges.ClrAssemblies.ClrAssembliesToCreate.ForceAdd(clrAssemblyToAlter);
                    }
                }
            }

            if (m_PlannedChanges.Queues.QueuesToAlter.Count > 0)
            {
                foreach (Queue queueToDrop in m_PlannedChanges.Queues.QueuesToDrop)
                {
                    Queue queueToAlter =
                        m_PlannedChanges.Queues.QueuesToAlter[queueToDrop.FullyQualifiedName];
                    if (queueToAlter != null)
                    {
                        m_PlannedChanges.Queues.QueuesToAlter.Remove(queueToAlter);
                        m_PlannedChanges.Queues.QueuesToCreate.ForceAdd(queueToAlter);
                    }
                }
            }

            if (m_PlannedChanges.Sequences.SequencesToAlter.Count > 0)
            {
                foreach (Sequence sequenceToDrop in m_PlannedChanges.Sequences.SequencesToDrop)
                {
                    Sequence sequenceToAlter =
                        m_PlannedChanges.Sequences.SequencesToAlter[sequenceToDrop.FullyQualifiedName];
                    if (sequenceToAlter != null)
                    {
                        m_PlannedChanges.Sequences.SequencesToAlter.Remove(sequenceToAlter);
                        m_PlannedChanges.Sequences.SequencesToCreate.ForceAdd(sequenceToAlter);
                    }
                }
            }

            if (m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToAlter.Count > 0)
            {
                foreach (SearchPropertyList SearchPropertyListToDrop in
                    m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToDrop)
                {
                    SearchPropertyList SearchPropertyListToAlter =
                        m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToAlter[
                            SearchPropertyListToDrop.FullyQualifiedName];
                    if (SearchPropertyListToAlter != null)
                    {
                        m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToAlter.Remove(
                            SearchPropertyListToAlter);
                        m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToCreate.ForceAdd(
                            SearchPropertyListToAlter);
                    }
                }
            }

            if (m_PlannedChanges.Routes.RoutesToAlter.Count > 0)
            {
                foreach (Route RouteToDrop in m_PlannedChanges.Routes.RoutesToDrop)
                {
                    Route RouteToAlter =
                        m_PlannedChanges.Routes.RoutesToAlter[
                            RouteToDrop.FullyQualifiedName];
                    if (RouteToAlter != null)
                    {
                        m_PlannedChanges.Routes.RoutesToAlter.Remove(RouteToAlter);
                        m_PlannedChanges.Routes.RoutesToCreate.ForceAdd(RouteToAlter);
                    }
                }
            }

            if (m_PlannedChanges.DmlTriggers.TriggersToAlter.Count > 0)
            {
                foreach (Trigger triggerToDrop in m_PlannedChanges.DmlTriggers.TriggersToDrop)
                {
                    // Triggers are looked up by parent and fully qualified name together, so a
                    // drop only matches an alter on the same parent.
                    Trigger triggerToAlter =
                        m_PlannedChanges.DmlTriggers.TriggersToAlter[
                            triggerToDrop.Parent, triggerToDrop.FullyQualifiedName];
                    if (triggerToAlter != null)
                    {
                        m_PlannedChanges.DmlTriggers.TriggersToAlter.Remove(triggerToAlter);
                        m_PlannedChanges.DmlTriggers.TriggersToCreate.ForceAdd(triggerToAlter);
                    }
                }
            }

            if (m_PlannedChanges.Services.ServicesToAlter.Count > 0)
            {
                foreach (Service ServiceToDrop in m_PlannedChanges.Services.ServicesToDrop)
                {
                    Service ServiceToAlter =
                        m_PlannedChanges.Services.ServicesToAlter[ServiceToDrop.FullyQualifiedName];
                    if (ServiceToAlter != null)
                    {
                        m_PlannedChanges.Services.ServicesToAlter.Remove(ServiceToAlter);
                        m_PlannedChanges.Services.ServicesToCreate.ForceAdd(ServiceToAlter);
                    }
                }
            }
        }

        /// <summary>
        /// Finds every target-database foreign key that references a column of a unique or primary
        /// key index being dropped from a table, queues it for drop, then decides whether to
        /// recreate it. The query yields the key once per referenced column, so a key on a
        /// two-column primary key appears twice; Distinct reduces it to one.
        /// </summary>
        private void DropForeignKeysReferencingDroppedPrimaryKeysAndUniqueIndexes(Options options, Database targetDatabase, bool runOnTwo)
        {
            var foreignKeys = from index in m_PlannedChanges.Indexes.IndexesToDrop.Relational
                where (index.Unique || index.PrimaryKey) && index.Parent.ObjectType == ObjectType.Table
                from field in index.Fields
                from key in targetDatabase.ForeignKeys.GetForeignKeysReferencingField(field.Field)
                select key;

            foreach (var key in foreignKeys.Distinct())
            {
                m_PlannedChanges.ForeignKeys.ForeignKeysToDrop.AddIfNotExists(key);

                // Recreation needs the referenced table; a key whose ReferencedTable is null is
                // only dropped.
                Table otherTable = key.ReferencedTable;
                if (otherTable != null)
                {
                    var keyDifference = m_Differences.GetDifferenceFromObject(key.DefinedTable);
                    var referenceDifference = m_Differences.GetDifferenceFromObject(otherTable);

                    Table keyTable;
                    Table referenceTable;
                    // Deploying to the second side takes each table's counterpart from ObjectIn1,
                    // otherwise from ObjectIn2. A missing difference leaves that counterpart null.
                    if (runOnTwo)
                    {
                        keyTable = keyDifference == null ? null : (Table)keyDifference.ObjectIn1;
                        referenceTable = referenceDifference == null ? null : (Table)referenceDifference.ObjectIn1;
                    }
                    else
                    {
                        keyTable = keyDifference == null ? null : (Table)keyDifference.ObjectIn2;
                        referenceTable = referenceDifference == null ? null : (Table)referenceDifference.ObjectIn2;
                    }

                    // Without a counterpart of the referenced table, the key stays dropped and is
                    // not recreated.
                    if (referenceTable != null)
                    {
                        bool isSelected = m_Differences.IsSelectedOrIsDependent(key.DefinedTable);

                        // If the key's own table is selected or a dependency, the matching key on
                        // that table's counterpart is recreated, found under the current options;
                        // no match means nothing is recreated. Otherwise, the original key is
                        // recreated only when the counterpart referenced table has a unique or
                        // primary key index over exactly the referenced columns.
                        if (isSelected)
                        {
                            if (keyTable != null)
                            {
                                ForeignKey matchingKey = keyTable.ForeignKeys.GetMatchForSystemNameableObject(key, options);
                                if (matchingKey != null)
                                {
                                    m_PlannedChanges.ForeignKeys.ForeignKeysToCreate.AddIfNotExists(matchingKey);
                                }
                            }
                        }
                        else if (referenceTable.Indexes.Relational.Any(i => IndexCanBeReferencedByKey(i, key)))
                        {
                            m_PlannedChanges.ForeignKeys.ForeignKeysToCreate.AddIfNotExists(key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares column sets by name and ignores order. A key referencing (A, B) fits a unique
        /// index on (B, A), but not one on (A, B, C), because the counts differ, and not a
        /// non-unique index on (A, B).
        /// </summary>
        private static bool IndexCanBeReferencedByKey(RelationalIndex index, ForeignKey key)
        {
            if (index.Unique || index.PrimaryKey)
            {
                if (key.ReferencedFieldNames.Count == index.Fields.Count)
                {
                    return key.ReferencedFieldNames.All(fieldName => index.Fields.ContainsField(fieldName));
                }
            }

            return false;
        }

        private void UpdateDataTypesOfFieldsReferencedByForeignKeys(bool runOnTwo)
        {
            // If we're modifying a field, and dependent foreign keys exist on the target (because the tables aren't synchronized)
            // then we need to modify the foreign key fields to the same data type as the referenced field so it can be recreated
            var additionalTableChanges = new List<TableChange>();
            // New table changes are collected in additionalTableChanges and appended after the
            // outer loop, because TablesToModify is the collection being enumerated here.
            foreach (TableChange tableChange in m_PlannedChanges.Tables.TablesToModify)
            {
                foreach (IField field in tableChange.FieldsToModify)
                {
                    // for each field that is modified, find any parent relationships with the target database
                    var couldHaveParents = from Difference difference in m_Differences
                        where !difference.Selected &&
                              difference.DatabaseObjectType == ObjectType.Table &&
                              difference.Type == DifferenceType.Different
                        select difference;

                    // Candidates are unselected table differences of type Different; the lazy
                    // query is evaluated again for each modified field. The first-side table is
                    // searched for referencing keys, and the second-side table is the target for
                    // field mapping.
                    foreach (Difference difference in couldHaveParents)
                    {
                        var parent = (Table)difference.ObjectIn1;
                        var target = (Table)difference.ObjectIn2;
                        
                        DalbeBexFieldMappings fieldMappings = MappingsConverter.GetFieldMappings(difference, m_Differences.TableMappings, runOnTwo);

                        foreach (ForeignKey key in parent.ForeignKeys)
                        {
                            // A key qualifies when its referenced field of this name belongs to
                            // the same table as the modified field, so a same-named column on
                            // another table does not match.
                            if (key.ReferencedFields.Contains(field) && key.ReferencedFields[field.Name].Table == field.Table)
                            {
                                bool isCaseSensitive = parent.Database.CaseSensitive;
                                var fieldsToModify = new Fields(isCaseSensitive);
                                // Every column of a qualifying key is queued for modification, not
                                // only the one referencing the modified field.
                                // ModifiedFieldTargets gets one mapped target per column; the
                                // ContainsKey check skips columns already registered.
                                foreach (IField f in key.Fields)
                                {
                                    if (!m_PlannedChanges.Tables.ModifiedFieldTargets.ContainsKey(f))
                                    {
                                        var targetField = m_TableChangesCalculator.GetMappedField(f, target,
                                            fieldMappings, false);
                                        m_PlannedChanges.Tables.ModifiedFieldTargets.Add(f, targetField);
                                    }

                                    fieldsToModify.Add(f);
                                }
                                // The extra change only modifies fields: drop, add and rename are
                                // empty, and all flags are false. One such entry is added per
                                // qualifying key for each modified field.
                                var extraTableChange = new TableChange(parent, new Fields(isCaseSensitive), fieldsToModify, new Fields(isCaseSensitive), new Fields(isCaseSensitive), false, false, false, false, false);
                                additionalTableChanges.Add(extraTableChange);
                            }
                        }
                    }
                }
            }
            m_PlannedChanges.Tables.TablesToModify.AddRange(additionalTableChanges);
        }
    }
}
