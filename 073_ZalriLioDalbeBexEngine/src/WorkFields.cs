/*
 * Holds the shared state of one deployment run: the differences being deployed, their dependency
 * map, the planned changes, backup options, rollback behaviour and the result.
 * EstimateTotalWorkEntryCount adds up the sizes of the planned-change collections to give a total
 * number of work entries, skipping categories that the options say to ignore. VtscTarget and
 * VtscTargetTryGetValue map a source table or view to its target counterpart through the planned
 * table and view maps. The constructor does not set PlannedChanges, so it must be assigned before
 * any of these methods is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// This internal class contains all the fields that define our current state.
    /// </summary>
    public class WorkFields
    {
        internal WorkResult WorkResult { get; set; }
        internal Differences Differences { get; set; }
        /// <summary>
        /// Only the constructor assigns this map because the setter is private, so the instance is
        /// never replaced after construction. Its contents can still be changed through the getter.
        /// </summary>
        internal IDictionary<Difference, HashSet<Difference>> Dependencies { get; private set; }
        /// <summary>
        /// Starts as true in the constructor and can be switched off by any code in the assembly.
        /// </summary>
        internal bool CanRollBackOnFailure { get; set; }
        internal BackupOptions BackupOptions { get; set; }
        internal IDatabaseObject RenamedObject { get; set; }
        internal PlannedChanges PlannedChanges { get; set; }

        /// <summary>
        /// Sets defaults: rollback on failure enabled, a new WorkResult, default BackupOptions and
        /// an empty dependency map. Differences, RenamedObject and PlannedChanges stay null until
        /// assigned.
        /// </summary>
        internal WorkFields()
        {
            CanRollBackOnFailure = true;
            WorkResult = new WorkResult();
            BackupOptions = new BackupOptions();
            Dependencies = new Dictionary<Difference, HashSet<Difference>>();
        }

        /// <summary>
        /// Returns an estimate built by summing the Count of each planned-change collection. A
        /// category guarded by an Ignore option contributes nothing when options.AreAllEnabled
        /// reports that option on, and where such a category has both drop and create entries, the
        /// same option guards both. Example: 2 tables to create, 3 indexes to drop and 4 to create
        /// gives 9, or 2 when IgnoreIndexes is enabled. PlannedChanges and options must not be
        /// null.
        /// </summary>
        internal long EstimateTotalWorkEntryCount(Options options, IFeatureChecker targetFeatures)
        {
            // A long accumulator, so adding many int counts together cannot overflow.
            long count = 0;

            count += PlannedChanges.Users.UsersToCreate.Count;
            count += PlannedChanges.Roles.RolesToCreate.Count;
            count += PlannedChanges.Roles.RolesToAlter.Count;

            if (!options.AreAllEnabled(Options.IgnoreFullTextIndexing))
            {

                // FullTextColumnsToDrop, and later FullTextColumnsToCreate, is counted with LINQ
                // Count(), which walks the sequence when it is not a collection.
                count += PlannedChanges.Fulltext.FullTextColumnsToDrop.Count();
                count += PlannedChanges.Fulltext.FullTextViewsAndTablesToDrop.Count;
                count += PlannedChanges.Fulltext.CatalogsToDrop.Count;
            }

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                count += PlannedChanges.ExtendedProperties.PropertiesToDrop.Count;
            }
            if (!options.AreAllEnabled(Options.IgnoreKeys))
            {
                count += PlannedChanges.ForeignKeys.ForeignKeysToDrop.Count;
            }
            if (!options.AreAllEnabled(Options.IgnoreChecks))
            {
                count += PlannedChanges.CheckConstraints.CheckConstraintsToDrop.Count;
            }
            if (!options.AreAllEnabled(Options.IgnoreIndexes))
            {
                count += PlannedChanges.Indexes.IndexesToDrop.Count;
            }

            // DRI defaults and DML triggers are counted whatever the options say; no Ignore flag
            // is checked for them here.
            count += PlannedChanges.DriDefaults.DRIDefaultsToDrop.Count;

            count += PlannedChanges.DmlTriggers.TriggersToDrop.Count;
            count += PlannedChanges.DmlTriggers.TriggersToAlter.Count;

            // Unbinding is counted here and rebinding further down; both halves are skipped
            // together when IgnoreBindings is on.
            if (!options.AreAllEnabled(Options.IgnoreBindings))
            {
                count += PlannedChanges.Defaults.FieldDefaultsToUnbind.Count;
                count += PlannedChanges.Rules.FieldRulesToUnbind.Count;
                count += PlannedChanges.Defaults.UDTDefaultsToUnbind.Count;
                count += PlannedChanges.Rules.UDTRulesToUnbind.Count;
            }

            // These field preparation steps are not gated by any option: stripping functions and
            // computed UDTs, removing schema binding and removing UDTs from fields each add their
            // full Count.
            var fieldsToRemoveCount = PlannedChanges.FieldsToStripFunctionsAndComputedUDTsFrom.Count;
            count += fieldsToRemoveCount;
            count += PlannedChanges.SchemaBindingsToUnbind.Count;
            count += PlannedChanges.UDTsToRemoveFromFields.Count;
            count += PlannedChanges.Functions.FunctionsToDrop.Count;

            count += PlannedChanges.Tables.TablesToDrop.Count;
            count += PlannedChanges.Views.ViewsToDrop.Count;
            count += PlannedChanges.StoredProcedures.ProceduresToDrop.Count;

            count += PlannedChanges.Rules.RulesToDrop.Count;
            count += PlannedChanges.Defaults.DefaultsToDrop.Count;

            count += PlannedChanges.Defaults.DefaultsToCreate.Count;
            count += PlannedChanges.Rules.RulesToCreate.Count;

            count += PlannedChanges.Types.TypesToDrop.Count;
            count += PlannedChanges.Types.TypesToCreate.Count;

            count += PlannedChanges.UDTsToRebindToFields.Count;

            count += PlannedChanges.Functions.FunctionsToAlter.Count;
            count += PlannedChanges.Functions.FunctionsToCreate.Count;

            // Each table to modify, create, rename or rebuild counts as one entry, regardless of
            // how many field changes it carries.
            count += PlannedChanges.Tables.TablesToModify.Count;
            count += PlannedChanges.Tables.TablesToCreate.Count;
            count += PlannedChanges.Tables.TablesToRename.Count;
            count += PlannedChanges.Tables.TablesToRebuild.Count;
            count += PlannedChanges.Views.ViewsToAlter.Count;
            count += PlannedChanges.Views.ViewsToCreate.Count;
            count += PlannedChanges.StoredProcedures.ProceduresToAlter.Count;
            count += PlannedChanges.StoredProcedures.ProceduresToCreate.Count;

            if (!options.AreAllEnabled(Options.IgnoreBindings))
            {
                count += PlannedChanges.Defaults.FieldDefaultsToBind.Count;
                count += PlannedChanges.Rules.FieldRulesToBind.Count;
                count += PlannedChanges.Defaults.UDTDefaultsToBind.Count;
                count += PlannedChanges.Rules.UDTRulesToBind.Count;
            }

            if (!options.AreAllEnabled(Options.IgnoreChecks))
            {
                count += PlannedChanges.CheckConstraints.CheckConstraintsToCreate.Count;
            }
            if (!options.AreAllEnabled(Options.IgnoreIndexes))
            {
                count += PlannedChanges.Indexes.IndexesToCreate.Count;
            }

            count += PlannedChanges.DriDefaults.DRIDefaultsToCreate.Count;

            if (!options.AreAllEnabled(Options.IgnoreKeys))
            {
                count += PlannedChanges.ForeignKeys.ForeignKeysToCreate.Count;
            }
            // Permissions are counted only as alterations, via LINQ Count(), and only when
            // IgnorePermissions is off.
            if (!options.AreAllEnabled(Options.IgnorePermissions))
            {
                count += PlannedChanges.Permissions.PermissionsToAlter.Count();
            }

            count += PlannedChanges.DmlTriggers.TriggersToCreate.Count;

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                count += PlannedChanges.ExtendedProperties.PropertiesToAlter.Count;
                count += PlannedChanges.ExtendedProperties.PropertiesToCreate.Count;
            }

            // Users and roles are counted in two places: creation and role alteration at the
            // start, and drops here.
            count += PlannedChanges.Users.UsersToDrop.Count;
            count += PlannedChanges.Roles.RolesToDrop.Count;

            if (!options.AreAllEnabled(Options.IgnoreFullTextIndexing))
            {
                count += PlannedChanges.Fulltext.CatalogsToCreate.Count;
                count += PlannedChanges.Fulltext.FullTextViewsAndTablesToCreate.Count;
                count += PlannedChanges.Fulltext.FullTextColumnsToCreate.Count();
                count += PlannedChanges.Fulltext.CatalogsToAlter.Count;
                count += PlannedChanges.Fulltext.FullTextViewsAndTablesToAlter.Count;
            }

            // From here most remaining object categories are added with no option check, with each
            // create, drop, alter or rebuild collection contributing its Count. These include
            // schemas, synonyms, XML schema collections, CLR assemblies, queues, keys,
            // certificates, partitioning and sequences.
            count += PlannedChanges.Schemas.SchemasToCreate.Count;
            count += PlannedChanges.Schemas.SchemasToDrop.Count;
            count += PlannedChanges.Schemas.SchemasToAlter.Count;
            count += PlannedChanges.Synonyms.SynonymsToCreate.Count;
            count += PlannedChanges.Synonyms.SynonymsToDrop.Count;
            count += PlannedChanges.XmlSchemaCollections.XmlSchemaCollectionsToCreate.Count;
            count += PlannedChanges.XmlSchemaCollections.XmlSchemaCollectionsToDrop.Count;
            count += PlannedChanges.XmlSchemaCollections.XmlSchemaCollectionsToAlter.Count;
            count += PlannedChanges.ClrAssemblies.ClrAssembliesToCreate.Count;
            count += PlannedChanges.ClrAssemblies.ClrAssembliesToDrop.Count;
            count += PlannedChanges.ClrAssemblies.ClrAssembliesToAlter.Count;
            count += PlannedChanges.MessageTypes.MessageTypesToCreate.Count;
            count += PlannedChanges.MessageTypes.MessageTypesToDrop.Count;
            count += PlannedChanges.MessageTypes.MessageTypesToAlter.Count;
            count += PlannedChanges.Contracts.ContractsToCreate.Count;
            count += PlannedChanges.Contracts.ContractsToDrop.Count;
            count += PlannedChanges.Contracts.ContractsToAlter.Count;
            count += PlannedChanges.Queues.QueuesToCreate.Count;
            count += PlannedChanges.Queues.QueuesToDrop.Count;
            count += PlannedChanges.Queues.QueuesToAlter.Count;
            count += PlannedChanges.Services.ServicesToCreate.Count;
            count += PlannedChanges.Services.ServicesToDrop.Count;
            count += PlannedChanges.Services.ServicesToAlter.Count;
            count += PlannedChanges.EventNotifications.EventNotificationsToCreate.Count;
            count += PlannedChanges.EventNotifications.EventNotificationsToDrop.Count;
            count += PlannedChanges.Routes.RoutesToCreate.Count;
            count += PlannedChanges.Routes.RoutesToDrop.Count;
            count += PlannedChanges.Routes.RoutesToAlter.Count;
            count += PlannedChanges.DdlTriggers.DdlTriggersToCreate.Count;
            count += PlannedChanges.DdlTriggers.DdlTriggersToDrop.Count;
            count += PlannedChanges.DdlTriggers.DdlTriggersToAlter.Count;
            count += PlannedChanges.PartitionFunctions.PartitionFunctionsToCreate.Count;
            count += PlannedChanges.PartitionFunctions.PartitionFunctionsToDrop.Count;
            count += PlannedChanges.PartitionFunctions.PartitionFunctionsToAlter.Count;
            count += PlannedChanges.PartitionSchemes.PartitionSchemesToCreate.Count;
            count += PlannedChanges.PartitionSchemes.PartitionSchemesToDrop.Count;
            count += PlannedChanges.PartitionSchemes.PartitionSchemesToRebuild.Count;
            count += PlannedChanges.PartitionSchemes.PartitionSchemesToAlter.Count;
            count += PlannedChanges.ServiceBindings.ServiceBindingsToCreate.Count;
            count += PlannedChanges.ServiceBindings.ServiceBindingsToDrop.Count;
            count += PlannedChanges.ServiceBindings.ServiceBindingsToAlter.Count;
            count += PlannedChanges.SymmetricKeys.SymmetricKeysToCreate.Count;
            count += PlannedChanges.SymmetricKeys.SymmetricKeysToDrop.Count;
            count += PlannedChanges.SymmetricKeys.SymmetricKeysToAlter.Count;
            count += PlannedChanges.AsymmetricKeys.AsymmetricKeysToCreate.Count;
            count += PlannedChanges.AsymmetricKeys.AsymmetricKeysToDrop.Count;
            count += PlannedChanges.AsymmetricKeys.AsymmetricKeysToAlter.Count;
            count += PlannedChanges.Certificates.CertificatesToCreate.Count;
            count += PlannedChanges.Certificates.CertificatesToDrop.Count;
            count += PlannedChanges.Certificates.CertificatesToAlter.Count;
            count += PlannedChanges.SchemaObjectAuthorizations.SchemaObjectAuthorizationsToAlter.Count;
            count += PlannedChanges.Stoplists.StoplistsToCreate.Count;
            count += PlannedChanges.Stoplists.StoplistsToAlter.Count;
            count += PlannedChanges.Stoplists.StoplistsToDrop.Count;
            count += PlannedChanges.ChangeTrackings.ChangeTrackingToAlter.Count;
            count += PlannedChanges.ChangeTrackings.ChangeTrackingToDisable.Count;

            count += PlannedChanges.Sequences.SequencesToCreate.Count;
            count += PlannedChanges.Sequences.SequencesToAlter.Count;
            count += PlannedChanges.Sequences.SequencesToDrop.Count;

            // Search property lists are the only late category gated again, by the same
            // IgnoreFullTextIndexing option as the full-text catalogs.
            if (!options.AreAllEnabled(Options.IgnoreFullTextIndexing))
            {
                count += PlannedChanges.SearchPropertyLists.SearchPropertyListsToCreate.Count;
                count += PlannedChanges.SearchPropertyLists.SearchPropertyListsToAlter.Count;
                count += PlannedChanges.SearchPropertyLists.SearchPropertyListsToDrop.Count;
            }

            // Zero when every counted collection is empty or ignored.
            return count;
        }

        /// <summary>
        /// Looks up the target for a source table or view. A Table goes to the TableTargets map;
        /// anything else is cast to View and looked up in ViewTargets, so a type that is neither
        /// throws InvalidCastException. An entry must exist for the source; VtscTargetTryGetValue
        /// is the variant for sources that may have no target.
        /// </summary>
        internal ViewTableSuperClass VtscTarget(ViewTableSuperClass sourceVtsc)
        {
            var table = sourceVtsc as Table;
            if (table != null)
            {
                return PlannedChanges.Tables.TableTargets[table];
            }

            return PlannedChanges.Views.ViewTargets[(View)sourceVtsc];
        }

        /// <summary>
        /// Uses the same dispatch as VtscTarget but reports a missing entry instead of failing. It
        /// returns the map's TryGetValue result and passes the found table or view out as
        /// ViewTableSuperClass. A source that is neither Table nor View still fails on the View
        /// cast.
        /// </summary>
        internal bool VtscTargetTryGetValue(ViewTableSuperClass sourceVtsc, out ViewTableSuperClass targetVtsc)
        {
            var table = sourceVtsc as Table;
            if (table != null)
            {
                // The typed local is needed because TryGetValue's out parameter must match the
                // map's value type; it is then widened to ViewTableSuperClass.
                Table targetTable;
                bool tryGetValue = PlannedChanges.Tables.TableTargets.TryGetValue(table, out targetTable);
                targetVtsc = targetTable;
                return tryGetValue;
            }

            View targetView;
            bool tryGetViewValue = PlannedChanges.Views.ViewTargets.TryGetValue((View) sourceVtsc, out targetView);

            targetVtsc = targetView;

            return tryGetViewValue;
        }
    }
}
