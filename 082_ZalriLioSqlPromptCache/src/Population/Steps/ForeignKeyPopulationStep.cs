/*
 * Links foreign key objects already in the shared object map to their column pairs. Each row names
 * a key, a left and a right table, and one column of each. The columns are looked up per table in
 * the column map and appended to the key as a pair.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SQLPrompt.Utilities;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	sealed class ForeignKeyPopulationStep : IDatabasePopulationStep
	{
		public ForeignKeyPopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, IDbObject> objects, IDictionary<int, IDictionary<int, IColumnCandidate>> tableColumns)
		{
			_queryFactory = queryFactory;
			_objects = objects;
			_tableColumns = tableColumns;
		}

		public string Name => "foreign keys";

		public long Populate(IDbCommand command)
		{
			var query = _queryFactory.CreateForeignKeyQuery();

			var result = query.Execute(command);

			foreach (ForeignKey foreignKey in result)
			{
				// A row is skipped when the key or either table is missing. It is also skipped
				// when either column id is absent from its table.
				if (_objects.TryGetValue(foreignKey.Id, out var dbObject) && _tableColumns.TryGetValue(foreignKey.LeftTableId, out var leftColumns) && _tableColumns.TryGetValue(foreignKey.RightTableId, out var rightColumns))
				{
					var foreignKey2 = (IForeignKey)dbObject;
					if (leftColumns.TryGetValue(foreignKey.LeftColumnId, out var column) && rightColumns.TryGetValue(foreignKey.RightColumnId, out var column2))
					{
						foreignKey2.AddPairColumns(new Pair<IColumnCandidate, IColumnCandidate>(column, column2));
						// Only the left column is flagged as a foreign key column; the right
						// column is left unchanged.
						column.IsForeignKeyColumn = true;
					}
				}
			}

			// Counts every row, skipped ones included.
			return result.Count;
		}

		private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly IDictionary<int, IDbObject> _objects;
		private readonly IDictionary<int, IDictionary<int, IColumnCandidate>> _tableColumns;
	}
}
