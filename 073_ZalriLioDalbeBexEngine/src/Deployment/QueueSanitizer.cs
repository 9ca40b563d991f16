using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment
{
	/// <summary>
	/// Adjusts the planned change queues after planning so that alters, drops and creates do not
	/// contradict each other.
	/// </summary>
	class QueueSanitizer
	{
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
		private readonly PlannedChanges m_PlannedChanges;
		private readonly Differences m_Differences;
		private readonly TableChangesCalculator m_TableChangesCalculator;
		private readonly WorkFields m_WorkFields;

		public QueueSanitizer(
			ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
			PlannedChanges plannedChanges,
			Differences differences,
			TableChangesCalculator tableChangesCalculator,
			WorkFields workFields)
		{
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_PlannedChanges = plannedChanges;
			m_Differences = differences;
			m_TableChangesCalculator = tableChangesCalculator;
			m_WorkFields = workFields;
		}

		public void SanitizeQueues(Options options, Database database, Database targetDatabase, bool runOnTwo, out Message fullTextWarning, out Message remoteDataArchiveWarning)
		{
			fullTextWarning = null;
			remoteDataArchiveWarning = null;

			IFeatureChecker supportedFeatures = targetDatabase.GetSupportedFeatures();

			var FunctionsToDrop = new Functions(database.CaseSensitive);
			var ProceduresToDrop = new StoredProcedures(database.CaseSensitive);
			Functions functionsToAlter = m_PlannedChanges.Functions.FunctionsToAlter;
			StoredProcedures proceduresToAlter = m_PlannedChanges.StoredProcedures.ProceduresToAlter;

			// Check each function can be altered by dropping and recreating.
			foreach (Function functionToAlter in functionsToAlter)
			{
				// An object that is both dropped and altered cannot be altered after the drop. It
				// is recreated instead, unless a create or rebuild is already queued for it.
				if (m_PlannedChanges.Functions.FunctionsToDrop.Contains(functionToAlter))
				{
					FunctionsToDrop.Add(functionToAlter);
					if (!m_PlannedChanges.Functions.FunctionsToCreate.Contains(functionToAlter) && !m_PlannedChanges.Functions.FunctionsToRebuild.Contains(functionToAlter))
					{
						m_PlannedChanges.Functions.FunctionsToCreate.Add(functionToAlter);
					}
				}
			}
			// The removal happens after the loop because the collection cannot change while it is
			// being enumerated.
			functionsToAlter.RemoveAll(FunctionsToDrop.ToList());

			// Check each stored procedure can be altered by dropping and recreating.
			foreach (StoredProcedure procedureToAlter in proceduresToAlter)
			{
				if (m_PlannedChanges.StoredProcedures.ProceduresToDrop.Contains(procedureToAlter))
				{
					ProceduresToDrop.Add(procedureToAlter);
					if (!m_PlannedChanges.StoredProcedures.ProceduresToCreate.Contains(procedureToAlter) && !m_PlannedChanges.StoredProcedures.ProceduresToRebuild.Contains(procedureToAlter))
					{
						m_PlannedChanges.StoredProcedures.ProceduresToCreate.Add(procedureToAlter);
					}
				}
			}
			proceduresToAlter.RemoveAll(ProceduresToDrop.ToList());

			if (options.AreAnyEnabled(Options.IncludeDependencies))
			{
				foreach (UDTBinding udt in m_PlannedChanges.Rules.UDTRulesToBind)
				{
					// Rules bound to types are created on the target when they are missing there.
					// Their extended properties are compared against null, so all of them are
					// scripted as new.
					Rule rule = database.Rules[udt.BoundObjectName];

					if (rule != null && !targetDatabase.Rules.Contains(rule))
					{
						m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(rule.ExtendedProperties, null, options, null, supportedFeatures);
						m_PlannedChanges.Rules.RulesToCreate.AddIfNotExists(rule);
					}
				}
				foreach (UDTBinding udt in m_PlannedChanges.Defaults.UDTDefaultsToBind)
				{
					Default theDefault = database.Defaults[udt.BoundObjectName];

					if (theDefault != null && !targetDatabase.Defaults.Contains(theDefault))
					{
						m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(theDefault.ExtendedProperties, null, options, null, supportedFeatures);
						m_PlannedChanges.Defaults.DefaultsToCreate.AddIfNotExists(theDefault);
					}
				}
			}

			// Foreign key field types are brought into line first, so that later steps see the
			// added table modifications.
			UpdateDataTypesOfFieldsReferencedByForeignKeys(runOnTwo);
			DropForeignKeysReferencingDroppedPrimaryKeysAndUniqueIndexes(options, targetDatabase, runOnTwo);

			// This is needed because target columns for full text searching may have been
			// created "inline" with a create/rebuild/alter table, but may need altering
			// later. If that's the case, then we should explicitly create the full text
			// column here.
			//
			// We need to be aware when the target is a script folder, because 
			// we determine if a column needs modifying based on whether it was defined
			// in the baseline. Script folders have no "baseline", so they don't store all 
			// the information we require. However, when a col also needing modifying when 
			// "inline" create table for full text columns option is selected, more than select 
			// action is required. 
			if (targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder && !options.AreAllEnabled(Options.InlineTableObjects))
			{
				foreach (var vtsc in m_PlannedChanges.Fulltext.FullTextViewsAndTablesToAlter)
				{
					foreach (var f in vtsc.Fields.Where(f => f.IsIncludedInFullTextIndex)
						.Select(f => new { f, targetField = m_WorkFields.VtscTarget(vtsc).Fields[f.Name] })
						.Where(a => a.targetField != null && a.targetField.IsIncludedInFullTextIndex && a.targetField.IsFullTextFromInlineCreate)
						.Where(a => !m_PlannedChanges.Fulltext.FullTextColumnsToDrop.Contains(a.targetField))
						.Select(a => a.f))
					{
						m_PlannedChanges.Fulltext.FullTextColumnsToCreate.AddIfNotExists(f);
					}
				}
			}

			// This is a fairly inefficient way of getting the DRI defaults for recreated/rebuilt
			// tables, but there shouldn't be too many candidates here, so should be quick enough.
			FieldBinding[] driDefaults = m_PlannedChanges.DriDefaults.DRIDefaultsToCreate.InnerList.ToArray();
			// The queue is iterated over an array copy so entries can be removed during the loop.
			// Created or rebuilt tables already script their DRI defaults inline, so a separate
			// create would run twice.
			foreach (FieldBinding driDefault in driDefaults)
			{
				if (m_PlannedChanges.Tables.TablesToCreate.Contains(driDefault.Table)
					|| m_PlannedChanges.Tables.TablesToRebuild.Contains(driDefault.Table)
					|| m_PlannedChanges.Tables.TablesToDoubleRebuild.Contains(driDefault.Table))
				{
					m_PlannedChanges.DriDefaults.DRIDefaultsToCreate.Remove(driDefault);
				}
			}

			// If a message type is to be dropped, but is still in the tree of things to be altered (due to
			// something referencing it), the filter all the drop messages and generate alter message that
			// wouldn't work. To work around this, we move all the alter messages whose drop is to be filtered
			// into the tree of things to create
			if (m_PlannedChanges.MessageTypes.MessageTypesToAlter.Count > 0)
			{
				foreach (MessageType messageType in m_PlannedChanges.MessageTypes.MessageTypesToDrop)
				{
					MessageType matchingAlter = m_PlannedChanges.MessageTypes.MessageTypesToAlter[messageType.FullyQualifiedName];
					if (matchingAlter != null)
					{
						m_PlannedChanges.MessageTypes.MessageTypesToAlter.Remove(matchingAlter);
						// ForceAdd is used so the object is queued even when it would otherwise be
						// filtered out as a drop.
						m_PlannedChanges.MessageTypes.MessageTypesToCreate.ForceAdd(matchingAlter);
					}
				}
			}

			// If a service is to be dropped, but is still in the tree of things to be altered (due to
			// something referencing it), the filter all the drop services and generate alter service that
			// wouldn't work. To work around this, we move all the alter services whose drop is to be filtered
			// into the tree of things to create.
			if (m_PlannedChanges.Services.ServicesToAlter.Count > 0)
			{
				foreach (Service service in m_PlannedChanges.Services.ServicesToDrop)
				{
					Service matchingAlter = m_PlannedChanges.Services.ServicesToAlter[service.FullyQualifiedName];
					if (matchingAlter != null)
					{
						m_PlannedChanges.Services.ServicesToAlter.Remove(matchingAlter);
						m_PlannedChanges.Services.ServicesToCreate.ForceAdd(matchingAlter);
					}
				}
			}

			// Deal with unfilterable alters to ClrAssemblies by un-filtering dependencies
			if (m_PlannedChanges.ClrAssemblies.ClrAssembliesToAlter.Count > 0)
			{
				foreach (var classAssembly in m_PlannedChanges.ClrAssemblies.ClrAssembliesToDrop)
				{
					ClrAssembly matchingAlter = m_PlannedChanges.ClrAssemblies.ClrAssembliesToAlter[classAssembly.FullyQualifiedName];
					if (matchingAlter != null)
					{
						m_PlannedChanges.ClrAssemblies.ClrAssembliesToAlter.Remove(matchingAlter);
						m_PlannedChanges.ClrAssemblies.ClrAssembliesToCreate.ForceAdd(matchingAlter);
					}
				}
			}

			// Deal with unfilterable alters to Queues by un-filtering dependencies
			if (m_PlannedChanges.Queues.QueuesToAlter.Count > 0)
			{
				foreach (var queue in m_PlannedChanges.Queues.QueuesToDrop)
				{
					Queue matchingAlter = m_PlannedChanges.Queues.QueuesToAlter[queue.FullyQualifiedName];
					if (matchingAlter != null)
					{
						m_PlannedChanges.Queues.QueuesToAlter.Remove(matchingAlter);
						m_PlannedChanges.Queues.QueuesToCreate.ForceAdd(matchingAlter);
					}
				}
			}

			// Deal with unfilterable alters to Sequences by un-filtering dependencies
			if (m_PlannedChanges.Sequences.SequencesToAlter.Count > 0)
			{
				foreach (var sequence in m_PlannedChanges.Sequences.SequencesToDrop)
				{
					Sequence matchingAlter = m_PlannedChanges.Sequences.SequencesToAlter[sequence.FullyQualifiedName];
					if (matchingAlter != null)
					{
						m_PlannedChanges.Sequences.SequencesToAlter.Remove(matchingAlter);
						m_PlannedChanges.Sequences.SequencesToCreate.ForceAdd(matchingAlter);
					}
				}
			}

			// Deal with unfilterable alters to SearchPropertyLists by un-filtering dependencies
			if (m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToAlter.Count > 0)
			{
				foreach (var searchPropertyList in m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToDrop)
				{
					SearchPropertyList matchingAlter = m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToAlter[searchPropertyList.FullyQualifiedName];
					if (matchingAlter != null)
					{
						m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToAlter.Remove(matchingAlter);
						m_PlannedChanges.SearchPropertyLists.SearchPropertyListsToCreate.ForceAdd(matchingAlter);
					}
				}
			}

			// Deal with unfilterable alters to Routes by un-filtering dependencies
			if (m_PlannedChanges.Routes.RoutesToAlter.Count > 0)
			{
				foreach (var route in m_PlannedChanges.Routes.RoutesToDrop)
				{
					Route matchingAlter = m_PlannedChanges.Routes.RoutesToAlter[route.FullyQualifiedName];
					if (matchingAlter != null)
					{
						m_PlannedChanges.Routes.RoutesToAlter.Remove(matchingAlter);
						m_PlannedChanges.Routes.RoutesToCreate.ForceAdd(matchingAlter);
					}
				}
			}

			// Deal with unfilterable alters to Dml Triggers by un-filtering dependencies
			if (m_PlannedChanges.DmlTriggers.TriggersToAlter.Count > 0)
			{
				foreach (var trigger in m_PlannedChanges.DmlTriggers.TriggersToDrop)
				{
					// Triggers are matched by parent as well as by name, because the name alone
					// does not identify them within the queue.
					var matchingAlter = m_PlannedChanges.DmlTriggers.TriggersToAlter[trigger.FullyQualifiedName];
					if (matchingAlter != null)
					{
						m_PlannedChanges.DmlTriggers.TriggersToAlter.Remove(matchingAlter);
						m_PlannedChanges.DmlTriggers.TriggersToCreate.ForceAdd(matchingAlter);
					}
				}
			}

			// if db FT is not yet enabled, and we are creating fulltext objects, need to store a statement to set it enabled
			if (database.FullTextEnabled && !targetDatabase.FullTextEnabled && m_PlannedChanges.Fulltext.CatalogsToCreate.Count > 0)
			{
				m_PlannedChanges.DatabaseFulltext.EnableFullText = true;

				// A script folder target gets the enable flag, but no warning about the live state
				// of full text.
				if (targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder)
				{
					fullTextWarning = new Message("FullTextMakeSureEnabled", null, WarningSeverity.High, "Full text information is being added to the database, but the database might not be full text enabled (possibly because it has recently been restored from a backup). Make sure any full text catalogs have been rebuilt before running the script.");
				}
			}
			if (m_PlannedChanges.Tables.TablesToCreate.Any(IsStretchEnabled) || m_PlannedChanges.Tables.TablesToRebuild.Any(IsStretchEnabled) || m_PlannedChanges.Tables.TablesToModify.Any(IsStretchEnabled))
			{
				// Stretch enablement can only be checked on a live database, so the warning is
				// limited to that case.
				if (targetDatabase.DatabaseSource == DatabaseSource.LiveDatabase && !targetDatabase.RemoteDataArchiveEnabled)
				{
					remoteDataArchiveWarning = new Message("StretchDatabaseMakeSureEnabled", null, WarningSeverity.Critical, "The deployment includes stretch tables but Stretch Database isn't enabled on the target database. Make sure Stretch Database is enabled on the target database before you run the deployment script.");
				}
			}
			// if db FT is enabled in target, and is not enabled in source, there is more to do, but..
			if (!database.FullTextEnabled && targetDatabase.FullTextEnabled)
			{
				// ..the only objects capable of holding full text data are FT indexes, so only need to do something if;
				// 1) source is a database, since FT indexes cannot be dropped if there are no catalogs
				// 2) number of catalogs that will be dropped == number of catalogs in target. This is just to stop a 
				//    warning when all we will do is drop database FT entirely
				if (database.DatabaseSource != DatabaseSource.ScriptFolder &&
					targetDatabase.FullTextCatalogs.Count == m_PlannedChanges.Fulltext.CatalogsToDrop.Count)
				{
					// target won't be FT enabled after deployment, FT Index drop statements will be
					// commented throughout the script, so disable it
					m_PlannedChanges.DatabaseFulltext.DisableFullText = true;
				}
			}
		}

		/// <summary>
		/// For a modified table, what counts is whether its remote data archive state is being
		/// altered.
		/// </summary>
		private bool IsStretchEnabled(TableChange tableChange)
		{
			return tableChange.AlterRemoteDataArchiveState;
		}

		private bool IsStretchEnabled(Table table)
		{
			return table.RemoteDataArchiveState != RemoteDataArchiveState.Disabled;
		}

		private void DropForeignKeysReferencingDroppedPrimaryKeysAndUniqueIndexes(Options options, Database targetDatabase, bool runOnTwo)
		{
			// Collects the target foreign keys that reference fields of unique or primary key
			// table indexes being dropped. Distinct stops a key that spans several such fields
			// from being handled twice.
			var foreignKeys = m_PlannedChanges.Indexes.IndexesToDrop.Relational
				.Where(i => (i.Unique || i.PrimaryKey) && i.Parent.ObjectType == ObjectType.Table)
				.SelectMany(i => i.Fields)
				.SelectMany(f => targetDatabase.ForeignKeys.GetForeignKeysReferencingField(f.Field))
				.Distinct();
			foreach (var key in foreignKeys)
			{
				// The key must go before the index it depends on, and is then recreated when it
				// can be.
				m_PlannedChanges.ForeignKeys.ForeignKeysToDrop.AddIfNotExists(key);
				Table referencedTable = key.ReferencedTable;
				if (referencedTable != null)
				{
					Difference diffDefineTable = m_Differences.GetDifferenceFromObject(key.DefinedTable);
					Difference diffReferencedTable = m_Differences.GetDifferenceFromObject(referencedTable);
					Table oDefineTable;
					Table oReferenceTable;
					if (runOnTwo)
					{
						oDefineTable = diffDefineTable != null ? (Table) diffDefineTable.ObjectIn1 : null;
						oReferenceTable = diffReferencedTable != null ? (Table) diffReferencedTable.ObjectIn1 : null;
					}
					else
					{
						oDefineTable = diffDefineTable != null ? (Table) diffDefineTable.ObjectIn2 : null;
						oReferenceTable = diffReferencedTable != null ? (Table) diffReferencedTable.ObjectIn2 : null;
					}
					if (oReferenceTable != null)
					{
						// If the defining table is itself selected or dependent, the other side's
						// version of the key is recreated. Otherwise the same key is kept only if
						// the referenced table still has a matching unique index.
						var isDefineTableDependentOnDroppedPrimaryKeyOrUniqueIndex = m_Differences.IsSelectedOrIsDependent(key.DefinedTable);
						if (isDefineTableDependentOnDroppedPrimaryKeyOrUniqueIndex)
						{
							if (oDefineTable != null)
							{
								// Queue the matching foreign key from the other side so it is created later.
								ForeignKey matchingKey = oDefineTable.ForeignKeys.GetMatchForSystemNameableObject(key, options);
								if (matchingKey != null)
								{
									m_PlannedChanges.ForeignKeys.ForeignKeysToCreate.AddIfNotExists(matchingKey);
								}
							}
						}
						else
						{
							if (oReferenceTable.Indexes.Relational.Any(i => IndexCanBeReferencedByKey(i, key)))
							{
								m_PlannedChanges.ForeignKeys.ForeignKeysToCreate.AddIfNotExists(key);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// An index qualifies only if it is unique or a primary key and covers exactly the
		/// referenced fields. The same count plus full containment means an identical set, in any
		/// order.
		/// </summary>
		private static bool IndexCanBeReferencedByKey(RelationalIndex index, ForeignKey key)
		{
			if (index.Unique || index.PrimaryKey)
			{
				if(key.ReferencedFieldNames.Count == index.Fields.Count)
				{
					return key.ReferencedFieldNames.All(fieldName => index.Fields.ContainsField(fieldName));
				}
			}
			return false;
		}

		/// <summary>
		/// For every unselected, differing table whose foreign keys reference a field being
		/// modified, this adds a modification of the key fields so their types follow the
		/// referenced column.
		/// </summary>
		private void UpdateDataTypesOfFieldsReferencedByForeignKeys(bool runOnTwo)
		{
			// if all the datatypes of the fields in the primary key is going to change to the source database
			// then the encapsulating FK datatype must also be the matching type in the source.

			// if will not necessarily be listed in the plan yet, so fix up all FKs that reference fields being altered
			var newTableModifications = new System.Collections.Generic.List<TableChange>();
			foreach (TableChange tableModification in m_PlannedChanges.Tables.TablesToModify)
			{ // for each table being modified
				foreach (IField pkField in tableModification.FieldsToModify)
				{ // for each field being modified
					foreach (Difference diff in m_Differences.Where(d => !d.Selected && d.DatabaseObjectType == ObjectType.Table && d.Type == DifferenceType.Different))
					{ // for each unselected table that differs
						var matchingOriginalTableOne = (Table) diff.ObjectIn1;
						var matchingOriginalTableTwo = (Table) diff.ObjectIn2;
						var fieldMappings = MappingsConverter.GetFieldMappings(diff, m_Differences.TableMappings, runOnTwo);
						foreach (ForeignKey foreignKey in matchingOriginalTableOne.ForeignKeys)
						{
							// if this FK refers to the table & field being modified
							if (foreignKey.ReferencedFields.Contains(pkField) && foreignKey.ReferencedFields[foreignKey.ReferencedFields.IndexOf(pkField)].Table == pkField.Table)
							{
								// make one source table modify
								bool caseSensitive = matchingOriginalTableOne.Database.CaseSensitive;
								var fieldsToModify = new Fields(caseSensitive);
								foreach (IField fkField in foreignKey.Fields)
								{
									// The first mapping recorded for a field wins, so a field
									// reached from several keys keeps its original target.
									if (!m_PlannedChanges.Tables.ModifiedFieldTargets.ContainsKey(fkField))
									{
										IField fkFieldTwo = m_TableChangesCalculator.GetMappedField(fkField, matchingOriginalTableTwo, runOnTwo, fieldMappings);
										m_PlannedChanges.Tables.ModifiedFieldTargets.Add(fkField, fkFieldTwo);
									}
									fieldsToModify.Add(fkField);
								}
								// A change that only modifies fields, with no adds or drops and
								// every flag false.
								var fakeForeignKeyTableMod = new TableChange(matchingOriginalTableOne, new Fields(caseSensitive), fieldsToModify, new Fields(caseSensitive), new Fields(caseSensitive), false, false, false, false, false, false, false);
								newTableModifications.Add(fakeForeignKeyTableMod);
							}
						}
					}
				}
			}
			// New changes are gathered and added afterwards, because TablesToModify is being
			// enumerated in the loop.
			m_PlannedChanges.Tables.TablesToModify.AddRange(newTableModifications);
		}
	}
}
