using System.Collections.Generic;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories;

namespace ZalriLio.SqlPrompt.Cache.Population.StepsProviders
{
	/// <summary>
	/// Steps provider for a database on a linked server. The queries go through
	/// LinkedServerPopulationStepQueryFactory, which gives only the schema, object, column,
	/// parameter and linked data type queries the linked server's qualifier, so only those steps run.
	/// </summary>
	internal sealed class LinkedServerStepsProvider : IDatabasePopulationStepsProvider
	{
		private readonly ILinkedDatabaseCandidate _databaseCandidate;

		public LinkedServerStepsProvider(ILinkedDatabaseCandidate databaseCandidate)
		{
			_databaseCandidate = databaseCandidate;
		}

		private IPopulationStepQueryFactory Linked(IPopulationStepQueryFactory queryFactory)
		{
			return new LinkedServerPopulationStepQueryFactory(queryFactory, ((LinkedDatabaseCandidate) _databaseCandidate).Qualifier);
		}

		public IDatabasePopulationStep GetSchemaPopulationStep(
			IPopulationStepQueryFactory queryFactory,
			ISchemaFilteringSqlConditionGenerator schemaFilterSqlGenerator,
			IDictionary<int, ISchemaCandidate> schemas)
		{
			return new SchemaPopulationStep(Linked(queryFactory), schemaFilterSqlGenerator, _databaseCandidate, schemas);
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
			queryFactory = Linked(queryFactory);
			yield return new ObjectPopulationStep(queryFactory, schemas, tableColumns, objects, false);
			yield return new DataTypePopulationStepLinkedServer(queryFactory, _databaseCandidate.ServerOwner, dataTypes);
			yield return new ColumnPopulationStep(queryFactory, objects, tableColumns, dataTypes, false);
			yield return new ParameterPopulationStep(queryFactory, objects, dataTypes, false);
		}
	}
}
