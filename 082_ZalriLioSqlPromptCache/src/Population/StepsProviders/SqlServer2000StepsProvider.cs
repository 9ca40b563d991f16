using System.Collections.Generic;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.StepsProviders
{
	/// <summary>
	/// Steps provider for SQL Server 2000: only the steps whose queries the 2000 factories read from
	/// the 2000 system tables. Parameters come back in the 2000 column query; 2000 has no triggers or
	/// descriptions in the sys views, no Service Broker, XML schema collections or synonyms.
	/// </summary>
	internal sealed class SqlServer2000StepsProvider : IDatabasePopulationStepsProvider
	{
		private readonly IDatabaseCandidate _databaseCandidate;

		public SqlServer2000StepsProvider(IDatabaseCandidate databaseCandidate)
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
			yield return new ObjectsFromMasterPopulationStep2000(_databaseCandidate.ServerOwner, schemas);

			yield return new DataTypePopulationStep(queryFactory, _databaseCandidate.ServerOwner, dataTypes, schemas);
			yield return new AnsiDataTypePopulationStep(schemas);
			yield return new ColumnPopulationStep2000(queryFactory, objects, tableColumns, dataTypes);

			yield return new IndexPopulationStep(queryFactory, objects, databasePopulationResult.Indexes);
			yield return new ForeignKeyPopulationStep(queryFactory, objects, tableColumns);
			yield return new PrimaryKeyPopulationStep(queryFactory, tableColumns);

			yield return new DatabaseRolePopulationStep(queryFactory, objects, databasePopulationResult.DatabaseRoles);
			yield return new UserPopulationStep(queryFactory, objects, databasePopulationResult.Users);
			yield return new DefaultSchemaPopulationStep(queryFactory, databasePopulationResult.SetDefaultSchema);
			yield return new FileGroupPopulationStep(queryFactory, databasePopulationResult.FileGroups);
		}
	}
}
