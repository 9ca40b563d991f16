/*
 * Reads the default schema name with a single-row query and passes it to the callback supplied by
 * the caller.
 */
using System;
using System.Data;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	sealed class DefaultSchemaPopulationStep : IDatabasePopulationStep
	{
		public DefaultSchemaPopulationStep(IPopulationStepQueryFactory queryFactory, Action<string> assignDefaultSchema)
		{
			_queryFactory = queryFactory;
			_assignDefaultSchema = assignDefaultSchema;
		}

		public string Name => "default schema";

		public long Populate(IDbCommand command)
		{
			var query = _queryFactory.CreateDefaultSchemaQuery();

			var ie = query.Execute(command);

			// Single throws when the query returns no row or more than one, so the callback runs
			// only for exactly one name.
			_assignDefaultSchema(ie.Single());

			// Always reports one item.
			return 1;
		}

		private readonly Action<string> _assignDefaultSchema;
		private readonly IPopulationStepQueryFactory _queryFactory;
	}
}
