/*
 * Holds one statistics row: index id, schema, parent-is-table flag and parent name, statistics
 * name, no-recompute flag, filter, column name and incremental flag. CreateFrom maps each row
 * through QueryResult.CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlStatisticsResult
	{
		private string _columnName;
		private string _filterDefinition;
		private bool _noRecompute;
		private string _indexName;
		private string _parentName;
		private bool _isTable;
		private string _schemaName;
		private int _indexid;
		/// <summary>
		/// _incremental is filled from the IsIncremental column.
		/// </summary>
		private bool _incremental;

		public string ColumnName
		{
			get { return _columnName; }
			set { _columnName = value; }
		}

		public string FilterDefinition
		{
			get { return _filterDefinition; }
			set { _filterDefinition = value; }
		}

		public bool NoRecompute
		{
			get { return _noRecompute; }
			set { _noRecompute = value; }
		}

		public string IndexName
		{
			get { return _indexName; }
			set { _indexName = value; }
		}

		public string ParentName
		{
			get { return _parentName; }
			set { _parentName = value; }
		}

		public bool IsTable
		{
			get { return _isTable; }
			set { _isTable = value; }
		}

		public string SchemaName
		{
			get { return _schemaName; }
			set { _schemaName = value; }
		}

		public int IndexID
		{
			get { return _indexid; }
			set { _indexid = value; }
		}

		public bool Incremental
		{
			get { return _incremental; }
			set { _incremental = value; }
		}

		internal static IEnumerable<SqlStatisticsResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// indexid, IsTable and NoRecompute use unboxing casts that throw InvalidCastException
			// on DBNull or a mismatched type, so those columns must always hold int and bool
			// values. SchemaName, ParentName and IndexName use as string. filter_definition,
			// ColumnName and IsIncremental go through GetSafeValue.
			return QueryResult.CreateFrom<SqlStatisticsResult>(
				status,
				resultSet,
				r =>  new SqlStatisticsResult
				     {
				                         IndexID = (int) r["indexid"],
				                         SchemaName = r["SchemaName"] as string,
				                         IsTable = (bool) r["IsTable"],
				                         ParentName = r["ParentName"] as string,
				                         IndexName = r["IndexName"] as string,
				                         NoRecompute = (bool) r["NoRecompute"],
				                         FilterDefinition = r.GetSafeValue<string>("filter_definition"),
				                         ColumnName = r.GetSafeValue<string>("ColumnName"),
				                         Incremental = r.GetSafeValue<bool>("IsIncremental")
				     });
		}
	}
}
