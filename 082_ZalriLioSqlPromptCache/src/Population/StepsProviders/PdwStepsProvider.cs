using System.Collections.Generic;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.StepsProviders
{
	/// <summary>
	/// Steps provider for Parallel Data Warehouse: objects, types, columns, parameters, indexes,
	/// roles and users; the appliance has no triggers, foreign keys, Service Broker, XML schema
	/// collections or synonyms.
	/// </summary>
	internal sealed class PdwStepsProvider : IDatabasePopulationStepsProvider
	{
		private readonly IDatabaseCandidate _databaseCandidate;

		public PdwStepsProvider(IDatabaseCandidate databaseCandidate)
		{
			_databaseCandidate = databaseCandidate;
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

			yield return new DataTypePopulationStep(queryFactory, _databaseCandidate.ServerOwner, dataTypes, schemas);
			yield return new AnsiDataTypePopulationStep(schemas);

			yield return new ColumnPopulationStep(queryFactory, objects, tableColumns, dataTypes, isMasterDatabase);
			yield return new ParameterPopulationStep(queryFactory, objects, dataTypes, isMasterDatabase);
			yield return new IndexPopulationStep(queryFactory, objects, databasePopulationResult.Indexes);

			yield return new DatabaseRolePopulationStep(queryFactory, objects, databasePopulationResult.DatabaseRoles);
			yield return new ServerRolePopulationStep(queryFactory, objects, databasePopulationResult.ServerRoles);
			yield return new UserPopulationStep(queryFactory, objects, databasePopulationResult.Users);
			yield return new DefaultSchemaPopulationStep(queryFactory, databasePopulationResult.SetDefaultSchema);
		}
	}
}
