/*
 * Holds the shared state for one deployment run: the planned changes, the differences being
 * deployed, a map from each difference to a set of differences, backup options, a renamed object,
 * a rollback flag and a WorkResult that gathers messages and warnings. The constructor fills in
 * only the rollback flag, the result, the backup options and the dependency map. PlannedChanges,
 * Differences and RenamedObject stay null until a caller assigns them. EstimateTotalWorkEntryCount
 * reads PlannedChanges and adds up the sizes of its change lists into one total of work entries.
 * It leaves out the groups whose ignore option is set, and PlannedChanges must be assigned before
 * it is called.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
	using System.Collections.Generic;
    using System.Linq;
	using ZalriLio.DalbeBex.Engine.Deployment.Changes;
    using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
    
	public class WorkFields
	{
        /// <summary>
        /// Starts as true in the constructor; nothing in this class sets it back to false.
        /// </summary>
        internal bool CanRollBackOnFailure { get; set; }
        internal BackupOptions BackupOptions { get; set; }
        /// <summary>
        /// Left null by the constructor, so readers must allow for no renamed object.
        /// </summary>
        internal IDatabaseObject RenamedObject { get; set; }

		internal PlannedChanges PlannedChanges { get; set; }

		/// <summary>
		/// Only sets defaults. PlannedChanges and Differences are not set here, so the estimate
		/// below cannot run until a caller assigns PlannedChanges.
		/// </summary>
		internal WorkFields()
		{
			CanRollBackOnFailure = true;
			WorkResult = new WorkResult();
			BackupOptions = new BackupOptions();
			// Created once here. Because the setter is private, outside code can add or remove
			// entries but cannot swap in a different dictionary. Each value is a HashSet, so a
			// difference added twice under the same key is stored once.
			Dependencies = new Dictionary<Difference, HashSet<Difference>>();
		}

		/// <summary>
		/// Adds the Count of each planned change list and returns the sum as a long, so the total
		/// is not limited to the int range of the single counts. Some groups are added only when
		/// options.AreAllEnabled does not report the matching ignore option. For example, take 2
		/// tables to create and 3 indexes to drop, with every other list empty. The result is 2
		/// with IgnoreIndexes enabled and 5 with it off.
		/// </summary>
		internal long EstimateTotalWorkEntryCount(Options options, IFeatureChecker targetFeatures)
		{
			long count = 0;

			// Throws a NullReferenceException if PlannedChanges has not been assigned.
			count += PlannedChanges.Users.UsersToCreate.Count;
			
			count += PlannedChanges.Roles.RolesToCreate.Count;

			count += PlannedChanges.Roles.RolesToAlter.Count;

			if (!options.AreAllEnabled(Options.IgnoreFullTextIndexing))
			{
				// Uses the LINQ Count() extension rather than a Count property, unlike the lists
				// next to it.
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

			// DRI default drops are counted whatever the options, unlike the index and check
			// constraint drops above.
			count += PlannedChanges.DriDefaults.DRIDefaultsToDrop.Count;

			count += PlannedChanges.DmlTriggers.TriggersToDrop.Count;
			count += PlannedChanges.DmlTriggers.TriggersToAlter.Count;


			// bindings (unbind)
			if (!options.AreAllEnabled(Options.IgnoreBindings))
			{
				// The unbind counts here and the bind counts further down are gated by the same
				// IgnoreBindings test, so both halves are added or skipped together.
				count += PlannedChanges.Defaults.FieldDefaultsToUnbind.Count;
				count += PlannedChanges.Rules.FieldRulesToUnbind.Count;
				count += PlannedChanges.Defaults.UDTDefaultsToUnbind.Count;
				count += PlannedChanges.Rules.UDTRulesToUnbind.Count;
			}

			// These three lists and the rebind list further down are counted with no option check.
			count += PlannedChanges.FieldsToStripFunctionsAndComputedUDTsFrom.Count;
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

			count += PlannedChanges.Tables.TablesToModify.Count;
			count += PlannedChanges.Tables.TablesToCreate.Count;
			count += PlannedChanges.Tables.TablesToRename.Count;
			count += PlannedChanges.Tables.TablesToRebuild.Count;


			count += PlannedChanges.Views.ViewsToAlter.Count;
			count += PlannedChanges.Views.ViewsToCreate.Count;


			count += PlannedChanges.StoredProcedures.ProceduresToAlter.Count;
			count += PlannedChanges.StoredProcedures.ProceduresToCreate.Count;

			// rest of bindings (bind)
			if (!options.AreAllEnabled(Options.IgnoreBindings))
			{
				count += PlannedChanges.Defaults.FieldDefaultsToBind.Count;
				count += PlannedChanges.Rules.FieldRulesToBind.Count;
				count += PlannedChanges.Defaults.UDTDefaultsToBind.Count;
				count += PlannedChanges.Rules.UDTRulesToBind.Count;
			}

			if (!options.AreAllEnabled(Options.IgnoreChecks))
			{
				// Gated by IgnoreChecks, the same test used for the check constraint drops, so
				// drops and creates are counted or skipped as a pair.
				count += PlannedChanges.CheckConstraints.CheckConstraintsToCreate.Count;
			}

			if (!options.AreAllEnabled(Options.IgnoreIndexes))
			{
				// Same IgnoreIndexes test as the index drops, so one setting removes both.
				count += PlannedChanges.Indexes.IndexesToCreate.Count;
			}

			count += PlannedChanges.DriDefaults.DRIDefaultsToCreate.Count;

			if (!options.AreAllEnabled(Options.IgnoreKeys))
			{
				count += PlannedChanges.ForeignKeys.ForeignKeysToCreate.Count;
			}

			if (!options.AreAllEnabled(Options.IgnorePermissions))
			{
				// Counted with the LINQ Count() extension, like the full-text column lists.
				count += PlannedChanges.Permissions.PermissionsToAlter.Count();
			}

			count += PlannedChanges.DmlTriggers.TriggersToCreate.Count;

			if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
			{
				count += PlannedChanges.ExtendedProperties.PropertiesToAlter.Count;
				count += PlannedChanges.ExtendedProperties.PropertiesToCreate.Count;
			}

			count += PlannedChanges.Users.UsersToDrop.Count;

			count += PlannedChanges.Roles.RolesToDrop.Count;

			if (!options.AreAllEnabled(Options.IgnoreFullTextIndexing))
			{
				// Full-text creates and alters fall under the same IgnoreFullTextIndexing test as
				// the full-text drops near the top.
				count += PlannedChanges.Fulltext.CatalogsToCreate.Count;
				count += PlannedChanges.Fulltext.FullTextViewsAndTablesToCreate.Count;
                count += PlannedChanges.Fulltext.FullTextColumnsToCreate.Count();

				count += PlannedChanges.Fulltext.CatalogsToAlter.Count;
				count += PlannedChanges.Fulltext.FullTextViewsAndTablesToAlter.Count;
			}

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

			// Change tracking alters and disables are counted whatever the options.
			count += PlannedChanges.ChangeTrackings.ChangeTrackingToAlter.Count;

			count += PlannedChanges.ChangeTrackings.ChangeTrackingToDisable.Count;

			count += PlannedChanges.Sequences.SequencesToCreate.Count;

			count += PlannedChanges.Sequences.SequencesToAlter.Count;

			count += PlannedChanges.Sequences.SequencesToDrop.Count;

			if (!options.AreAllEnabled(Options.IgnoreFullTextIndexing))
			{
				// Search property lists are also skipped when IgnoreFullTextIndexing is reported
				// as enabled.
				count += PlannedChanges.SearchPropertyLists.SearchPropertyListsToCreate.Count;
				count += PlannedChanges.SearchPropertyLists.SearchPropertyListsToAlter.Count;
				count += PlannedChanges.SearchPropertyLists.SearchPropertyListsToDrop.Count;
			}

			// A result of zero means every counted list is empty or was left out by its ignore
			// option.
			return count;
		}

		internal WorkResult WorkResult { get; set; }
		/// <summary>
		/// Not set by the constructor, so it is null until assigned.
		/// </summary>
		internal Differences Differences { get; set; }
		internal IDictionary<Difference, HashSet<Difference>> Dependencies { get; private set; }

	}
}
