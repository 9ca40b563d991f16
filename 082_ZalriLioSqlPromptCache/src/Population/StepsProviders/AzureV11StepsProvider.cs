/*
 * Builds the ordered set of population steps for an Azure database. The caller gets the schema
 * step from GetSchemaPopulationStep and the remaining steps from GetPopulationSteps. All steps
 * receive the same schemas, objects, tableColumns and dataTypes dictionary instances, so the order
 * in which they run decides what each can see of the others' results. Synonym handling depends on
 * the two flags fixed in the constructor.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.StepsProviders
{
	/// <summary>
	/// Steps provider implementation for SQL Azure (original version).
	/// </summary>
	internal sealed class AzureV11StepsProvider : IDatabasePopulationStepsProvider
	{
		/// <summary>
		/// Supplies the server owner to the master and data type steps, and is handed whole to the
		/// schema, trigger and synonym steps.
		/// </summary>
		private readonly IDatabaseCandidate _databaseCandidate;
		private readonly bool _synonymsEnabled;
		/// <summary>
		/// Read only when _synonymsEnabled is true, where it chooses between the full and partial
		/// synonym step.
		/// </summary>
		private readonly bool _cacheSynonymDatabases;

		public AzureV11StepsProvider(IDatabaseCandidate databaseCandidate, bool synonymsEnabled, bool cacheSynonymDatabases)
		{
			_databaseCandidate = databaseCandidate;
			_synonymsEnabled = synonymsEnabled;
			_cacheSynonymDatabases = cacheSynonymDatabases;
		}

		/// <summary>
		/// Returned separately from GetPopulationSteps, and receives the same schemas dictionary
		/// that is later passed to the object, master, data type, ANSI data type and synonym steps.
		/// </summary>
		public IDatabasePopulationStep GetSchemaPopulationStep(
			IPopulationStepQueryFactory queryFactory,
			ISchemaFilteringSqlConditionGenerator schemaFilterSqlGenerator,
			IDictionary<int, ISchemaCandidate> schemas)
		{
			return new SchemaPopulationStep(queryFactory, schemaFilterSqlGenerator, _databaseCandidate, schemas);
		}

		/// <summary>
		/// This is an iterator, so each step is constructed only when the caller's enumeration
		/// reaches it, and stopping early leaves later steps uncreated.
		/// </summary>
		public IEnumerable<IDatabasePopulationStep> GetPopulationSteps(
			bool isMasterDatabase,
			DatabasePopulationResult databasePopulationResult,
			IPopulationStepQueryFactory queryFactory,
			IDictionary<int, ISchemaCandidate> schemas,
			IDictionary<int, IDictionary<int, IColumnCandidate>> tableColumns,
			IDictionary<int, IDbObject> objects,
			IDictionary<int, IDataType> dataTypes)
		{
			// Populate the database objects.
			yield return new ObjectPopulationStep(queryFactory, schemas, tableColumns, objects, isMasterDatabase);

			// Populate some objects from master even if the entire database was skipped by the filter.
			yield return new ObjectsFromMasterPopulationStep(_databaseCandidate.ServerOwner, schemas, isMasterDatabase);

			yield return new TriggerPopulationStep(queryFactory, _databaseCandidate, objects, databasePopulationResult.DatabaseTriggers);

			// Data types come before columns and parameters, which are handed the same dataTypes
			// dictionary.
			yield return new DataTypePopulationStep(queryFactory, _databaseCandidate.ServerOwner, dataTypes, schemas);
			yield return new AnsiDataTypePopulationStep(schemas);

			yield return new ColumnPopulationStep(queryFactory, objects, tableColumns, dataTypes, isMasterDatabase);
			yield return new ParameterPopulationStep(queryFactory, objects, dataTypes, isMasterDatabase);

			yield return new IndexPopulationStep(queryFactory, objects, databasePopulationResult.Indexes);
			// Foreign keys share tableColumns with the column step above and the primary key step
			// after it.
			yield return new ForeignKeyPopulationStep(queryFactory, objects, tableColumns);
			yield return new PrimaryKeyPopulationStep(queryFactory, tableColumns);

			yield return new DatabaseRolePopulationStep(queryFactory, objects, databasePopulationResult.DatabaseRoles);
			yield return new ServerRolePopulationStep(queryFactory, objects, databasePopulationResult.ServerRoles);

			yield return new UserPopulationStep(queryFactory, objects, databasePopulationResult.Users);
			yield return new DefaultSchemaPopulationStep(queryFactory, databasePopulationResult.SetDefaultSchema);

			// With synonyms disabled the sequence ends at the default schema step; otherwise
			// exactly one synonym step is added.
			if (_synonymsEnabled)
			{
				if (_cacheSynonymDatabases)
					yield return new SynonymFullPopulationStep(queryFactory, _databaseCandidate, schemas, objects);
				else
					yield return new SynonymPartialPopulationStep(queryFactory, _databaseCandidate, schemas, objects);
			}
		}
	}
}
