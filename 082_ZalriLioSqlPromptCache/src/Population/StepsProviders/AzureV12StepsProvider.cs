/*
 * Produces the population steps for the later Azure version, in the same order and with the same
 * shared dictionaries as the V11 provider, plus a final description step. GetSchemaPopulationStep
 * returns the schema step on its own, and GetPopulationSteps lazily yields the rest. Every step
 * therefore works on the same schemas, objects, tableColumns and dataTypes instances, and later
 * steps can use what earlier ones added.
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
	/// Steps provider implementation for SQL Azure (second version)
	/// AzureV12 supports setting of default schema for users.
	/// </summary>
	internal sealed class AzureV12StepsProvider : IDatabasePopulationStepsProvider
	{
		/// <summary>
		/// Gives the server owner to the master-object and data type steps, and the whole candidate
		/// to the schema, trigger and synonym steps.
		/// </summary>
		private readonly IDatabaseCandidate _databaseCandidate;
		private readonly bool _synonymsEnabled;
		private readonly bool _cacheSynonymDatabases;

		/// <summary>
		/// The two flags are fixed for the provider's lifetime, so every enumeration of
		/// GetPopulationSteps makes the same synonym choice.
		/// </summary>
		public AzureV12StepsProvider(IDatabaseCandidate databaseCandidate, bool synonymsEnabled, bool cacheSynonymDatabases)
		{
			_databaseCandidate = databaseCandidate;
			_synonymsEnabled = synonymsEnabled;
			_cacheSynonymDatabases = cacheSynonymDatabases;
		}

		public IDatabasePopulationStep GetSchemaPopulationStep(
			IPopulationStepQueryFactory queryFactory,
			ISchemaFilteringSqlConditionGenerator schemaFilterSqlGenerator,
			IDictionary<int, ISchemaCandidate> schemas)
		{
			return new SchemaPopulationStep(queryFactory, schemaFilterSqlGenerator, _databaseCandidate, schemas);
		}

		/// <summary>
		/// Because of yield return, steps are built one at a time as the caller enumerates, and
		/// enumerating twice builds a fresh set of step objects.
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

			yield return new DataTypePopulationStep(queryFactory, _databaseCandidate.ServerOwner, dataTypes, schemas);
			yield return new AnsiDataTypePopulationStep(schemas);

			// Columns and parameters follow the data type step and receive the same dataTypes
			// dictionary. Columns also share tableColumns with the foreign and primary key steps
			// below.
			yield return new ColumnPopulationStep(queryFactory, objects, tableColumns, dataTypes, isMasterDatabase);
			yield return new ParameterPopulationStep(queryFactory, objects, dataTypes, isMasterDatabase);

			yield return new IndexPopulationStep(queryFactory, objects, databasePopulationResult.Indexes);
			yield return new ForeignKeyPopulationStep(queryFactory, objects, tableColumns);
			yield return new PrimaryKeyPopulationStep(queryFactory, tableColumns);

			yield return new DatabaseRolePopulationStep(queryFactory, objects, databasePopulationResult.DatabaseRoles);
			yield return new ServerRolePopulationStep(queryFactory, objects, databasePopulationResult.ServerRoles);

			yield return new UserPopulationStep(queryFactory, objects, databasePopulationResult.Users);
			yield return new DefaultSchemaPopulationStep(queryFactory, databasePopulationResult.SetDefaultSchema);

			if (_synonymsEnabled)
			{
				// True gives SynonymFullPopulationStep and false the partial step; neither is
				// yielded when _synonymsEnabled is false.
				if (_cacheSynonymDatabases)
					yield return new SynonymFullPopulationStep(queryFactory, _databaseCandidate, schemas, objects);
				else
					yield return new SynonymPartialPopulationStep(queryFactory, _databaseCandidate, schemas, objects);
			}

			// Runs last, after any synonym step, and reports through
			// databasePopulationResult.SetDatabaseDescription; the V11 provider yields no
			// description step.
			yield return new DescriptionPopulationStep(queryFactory, objects, schemas, databasePopulationResult.SetDatabaseDescription);
		}
	}
}
