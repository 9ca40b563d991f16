/*
 * Turns index rows into statistics or index candidates for tables already in the shared object
 * map. The row id is looked up as the owning table. Statistics rows are added to that table, and
 * other rows go into the shared index collection.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	sealed class IndexPopulationStep : IDatabasePopulationStep
	{
		public IndexPopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, IDbObject> objects, ICandidateCollection<IIndexCandidate> indexes)
		{
			_queryFactory = queryFactory;
			_objects = objects;
			_indexes = indexes;
		}

		public string Name => "indexes";

		public long Populate(IDbCommand command)
		{
			var query = _queryFactory.CreateIndexQuery();

			var query2 = query.Execute(command);

			foreach (Index index in query2)
			{
				// Rows whose id is missing from the map, or maps to something other than a table,
				// are dropped.
				if (_objects.TryGetValue(index.Id, out var dbObject) && dbObject is ITableCandidate tableCandidate)
				{
					if (index.IsStats)
					{
						tableCandidate.AddStatistic(new StatisticsCandidate(index.Id, index.Name, tableCandidate));
					}
					else
					{
						var indexCandidate = new IndexCandidate(index.Name, tableCandidate);
						_indexes.Add(indexCandidate);
					}
				}
			}

			// Counts all rows, dropped ones included.
			return query2.Count;
		}

		private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly IDictionary<int, IDbObject> _objects;
		private readonly ICandidateCollection<IIndexCandidate> _indexes;
	}
}
