/*
 * Marks columns that are already cached as primary-key columns, using the rows returned by the
 * factory's primary key query. The step reads a two-level map (table id, then column id, then
 * column candidate) that must be filled before Populate runs. It only sets a flag on existing
 * candidates and never adds any. Each row names a table by OwnerId and a column by Id. A row whose
 * table or column is missing from the map is logged as a warning and skipped.
 */
using System.Collections.Generic;
using System.Data;
using log4net;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	internal sealed class PrimaryKeyPopulationStep : IDatabasePopulationStep
	{
        private static readonly ILog s_Log = LogService.GetLogger(typeof(PrimaryKeyPopulationStep));

	    /*
		 * _tableColumns dictionary
		 * 
		 * Key = table id
		 * Value = Dictionary
		 * value Dictionary
		 * Key = column id
		 * Value = column candidate for that table with that columnid
		 */
        private readonly IDictionary<int, IDictionary<int, IColumnCandidate>> _tableColumns;
		private readonly IPopulationStepQueryFactory _queryFactory;

	    public PrimaryKeyPopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, IDictionary<int, IColumnCandidate>> tableColumns)
		{
			_queryFactory = queryFactory;
			_tableColumns = tableColumns;
		}

		public string Name
		{
			get { return "primary keys"; }
		}

		public long Populate(IDbCommand command)
		{
		    var primaryKeyQuery = _queryFactory.CreatePrimaryKeyQuery();
		    var primaryKeys = primaryKeyQuery.Execute(command);

		    foreach (var primaryKey in primaryKeys)
		    {
		        IDictionary<int, IColumnCandidate> columns;
		        if (_tableColumns.TryGetValue(primaryKey.OwnerId, out columns))
		        {
		            IColumnCandidate column;
		            if (columns.TryGetValue(primaryKey.Id, out column))
		            {
		                column.IsPrimaryKeyColumn = true;
		            }
		            else
		            {
		                var warningMessage = $"Could not find COLUMN {primaryKey.Id} for PK on {primaryKey.OwnerId}";
		                s_Log.Warn(warningMessage);
		            }
		        }
		        else
		        {
		            s_Log.Warn($"Could not find table {primaryKey.OwnerId} for PK column {primaryKey.Id} - perhaps it's on a table type");
		        }
		    }

            // The count is of rows returned, including those skipped with a warning, not of
            // columns actually marked.
            return primaryKeys.Count;
        }
	}
}
