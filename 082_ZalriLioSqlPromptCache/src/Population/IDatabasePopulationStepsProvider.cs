/*
 * Supplies the steps that populate one database's metadata. The schema step is requested
 * separately, with a schema filter generator and the schema dictionary. The remaining steps
 * receive the same query factory, dictionaries of schemas, table columns, objects and data types
 * keyed by int, the master-database flag and a result object.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population
{
  internal interface IDatabasePopulationStepsProvider
  {
    IDatabasePopulationStep GetSchemaPopulationStep(
      IPopulationStepQueryFactory queryFactory,
      ISchemaFilteringSqlConditionGenerator schemaFilterSqlGenerator,
      IDictionary<int, ISchemaCandidate> schemas);
    IEnumerable<IDatabasePopulationStep> GetPopulationSteps(
      bool isMasterDatabase,
      DatabasePopulationResult databasePopulationResult,
      IPopulationStepQueryFactory queryFactory,
      IDictionary<int, ISchemaCandidate> schemas,
      IDictionary<int, IDictionary<int, IColumnCandidate>> tableColumns,
      IDictionary<int, IDbObject> objects,
      IDictionary<int, IDataType> dataTypes);
  }
}
