using System.Collections.Generic;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.StepsProviders
{
	/// <summary>
	/// Steps provider for SQL Server 2005 and later: the Azure V12 steps plus the server-only ones
	/// (Service Broker objects, file groups and XML schema collections).
	/// </summary>
	internal sealed class SqlServer2005PlusStepsProvider : IDatabasePopulationStepsProvider
	{
		private readonly IDatabaseCandidate _databaseCandidate;
		private readonly bool _synonymsEnabled;
		private readonly bool _cacheSynonymDatabases;

		public SqlServer2005PlusStepsProvider(IDatabaseCandidate databaseCandidate, bool synonymsEnabled, bool cacheSynonymDatabases)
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

		public IEnumerable<IDatabasePopulationStep> GetPopulationSteps(
			bool isMasterDatabase,
			DatabasePopulationResult databasePopulationResult,
			IPopulationStepQueryFactory queryFactory,
			IDictionary<int, ISchemaCandidate> schemas,
			IDictionary<int, IDictionary<int, IColumnCandidate>> tableColumns,
			IDictionary<int, IDbObject> objects,
			IDictionary<int, IDataType> dataTypes)
		{
			yield return new ObjectPopulationStep(queryFactory, schemas, tableColumns, objects, isMasterDatabase);
			yield return new ObjectsFromMasterPopulationStep(_databaseCandidate.ServerOwner, schemas, isMasterDatabase);
			yield return new TriggerPopulationStep(queryFactory, _databaseCandidate, objects, databasePopulationResult.DatabaseTriggers);
			yield return new XmlSchemaCollectionPopulationStep(queryFactory, schemas, objects);

			yield return new DataTypePopulationStep(queryFactory, _databaseCandidate.ServerOwner, dataTypes, schemas);
			yield return new AnsiDataTypePopulationStep(schemas);

			yield return new ColumnPopulationStep(queryFactory, objects, tableColumns, dataTypes, isMasterDatabase);
			yield return new ParameterPopulationStep(queryFactory, objects, dataTypes, isMasterDatabase);

			yield return new IndexPopulationStep(queryFactory, objects, databasePopulationResult.Indexes);
			yield return new ForeignKeyPopulationStep(queryFactory, objects, tableColumns);
			yield return new PrimaryKeyPopulationStep(queryFactory, tableColumns);

			yield return new DatabaseRolePopulationStep(queryFactory, objects, databasePopulationResult.DatabaseRoles);
			yield return new ServerRolePopulationStep(queryFactory, objects, databasePopulationResult.ServerRoles);
			yield return new UserPopulationStep(queryFactory, objects, databasePopulationResult.Users);
			yield return new DefaultSchemaPopulationStep(queryFactory, databasePopulationResult.SetDefaultSchema);

			yield return new ServicePopulationStep(queryFactory, _databaseCandidate, databasePopulationResult.Services);
			yield return new ContractPopulationStep(queryFactory, _databaseCandidate, databasePopulationResult.Contracts);
			yield return new MessageTypePopulationStep(queryFactory, _databaseCandidate, databasePopulationResult.MessageTypes);
			yield return new RoutePopulationStep(queryFactory, _databaseCandidate, databasePopulationResult.Routes);
			yield return new FileGroupPopulationStep(queryFactory, databasePopulationResult.FileGroups);

			if (_synonymsEnabled)
			{
				if (_cacheSynonymDatabases)
					yield return new SynonymFullPopulationStep(queryFactory, _databaseCandidate, schemas, objects);
				else
					yield return new SynonymPartialPopulationStep(queryFactory, _databaseCandidate, schemas, objects);
			}

			// Last, so that the objects and schemas it reads, synonyms included, are loaded.
			yield return new DescriptionPopulationStep(queryFactory, objects, schemas, databasePopulationResult.SetDatabaseDescription);
		}
	}
}
