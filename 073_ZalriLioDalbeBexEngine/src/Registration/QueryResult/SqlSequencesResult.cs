/*
 * Holds one sequence row: object id, name, schema, owning principal, data type and its schema, the
 * start, increment, bounds and current value, state flags, cache size, precision and scale. The
 * five numeric values are kept as SqlDecimal, which carries up to 38 digits. CreateFrom hands
 * QueryResult.CreateFrom the column mapping for each row.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlSequencesResult
	{
		private byte _scale;
		private byte _precision;
		/// <summary>
		/// _cacheSize is nullable and is set to null when the CacheSize column holds DBNull.
		/// </summary>
		private int? _cacheSize;
		private bool _isCycling;
		private bool _isCached;
		private System.Data.SqlTypes.SqlDecimal _currentValue;
		private bool _isExhausted;
		private System.Data.SqlTypes.SqlDecimal _maxValue;
		private System.Data.SqlTypes.SqlDecimal _minValue;
		private System.Data.SqlTypes.SqlDecimal _increment;
		private System.Data.SqlTypes.SqlDecimal _start;
		private string _typeSchemaName;
		private string _typeName;
		/// <summary>
		/// _authorization and _owner come from different columns: CreateFrom fills Authorization
		/// from SequenceOwner and Owner from SchemaName.
		/// </summary>
		private string _authorization;
		private string _owner;
		/// <summary>
		/// _name is filled from the SequenceName column.
		/// </summary>
		private string _name;
		private int _sysobjectID;

		public byte Scale
		{
			get { return _scale; }
			set { _scale = value; }
		}

		public byte Precision
		{
			get { return _precision; }
			set { _precision = value; }
		}

		public int? CacheSize
		{
			get { return _cacheSize; }
			set { _cacheSize = value; }
		}

		public bool IsCycling
		{
			get { return _isCycling; }
			set { _isCycling = value; }
		}

		public bool IsCached
		{
			get { return _isCached; }
			set { _isCached = value; }
		}

		public System.Data.SqlTypes.SqlDecimal CurrentValue
		{
			get { return _currentValue; }
			set { _currentValue = value; }
		}

		public bool IsExhausted
		{
			get { return _isExhausted; }
			set { _isExhausted = value; }
		}

		public System.Data.SqlTypes.SqlDecimal MaxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; }
		}

		public System.Data.SqlTypes.SqlDecimal MinValue
		{
			get { return _minValue; }
			set { _minValue = value; }
		}

		public System.Data.SqlTypes.SqlDecimal Increment
		{
			get { return _increment; }
			set { _increment = value; }
		}

		public System.Data.SqlTypes.SqlDecimal Start
		{
			get { return _start; }
			set { _start = value; }
		}

		public string TypeSchemaName
		{
			get { return _typeSchemaName; }
			set { _typeSchemaName = value; }
		}

		public string TypeName
		{
			get { return _typeName; }
			set { _typeName = value; }
		}

		public string Authorization
		{
			get { return _authorization; }
			set { _authorization = value; }
		}

		public string Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int SysobjectID
		{
			get { return _sysobjectID; }
			set { _sysobjectID = value; }
		}

		internal static IEnumerable<SqlSequencesResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// Name, Owner and Authorization take SequenceName, SchemaName and SequenceOwner in
			// that order, so the property names do not match the column names. The five numeric
			// values go through GetSqlDecimal. IsExhausted, IsCycling and IsCached are unboxed to
			// bool, and Precision and Scale to byte, so each throws InvalidCastException if its
			// column holds DBNull or another type, such as a boxed int for Precision. CacheSize
			// checks for DBNull first: DBNull gives null and a boxed 50 gives 50.
			return QueryResult.CreateFrom<SqlSequencesResult>(
				status,
				resultSet,
				r => new SqlSequencesResult
				     {
				                         SysobjectID = (int) r["SysobjectID"],
				                         Name = r["SequenceName"] as string,
				                         Owner = r["SchemaName"] as string,
				                         Authorization = r["SequenceOwner"] as string,
				                         TypeName = r["TypeName"] as string,
				                         TypeSchemaName = r["TypeSchemaName"] as string,
				                         Start = r.GetSqlDecimal("Start"),
				                         Increment = r.GetSqlDecimal("Increment"),
				                         MinValue = r.GetSqlDecimal("MinValue"),
				                         MaxValue = r.GetSqlDecimal("MaxValue"),
				                         CurrentValue = r.GetSqlDecimal("CurrentValue"),
				                         IsExhausted = (bool) r["IsExhausted"],
				                         IsCycling = (bool) r["IsCycling"],
				                         IsCached = (bool) r["IsCached"],
				                         CacheSize = r["CacheSize"] is System.DBNull ? default(int?) : (int?) r["CacheSize"],
				                         Precision = (byte) r["Precision"],
				                         Scale = (byte) r["Scale"]
				     });
		}
	}
}
