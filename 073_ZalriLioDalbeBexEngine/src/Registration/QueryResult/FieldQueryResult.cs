/*
 * Maps each row of a column-metadata result set into one FieldQueryResult, passing the row mapper
 * to the shared QueryResult.CreateFrom together with a cancellation status. The class is a plain
 * property bag: CreateFrom fills every property from a named column, and no other member holds
 * state or logic. It implements ICacheableQueryResult, with a settable CacheKey that is filled
 * from the row's ParentObjectId column.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	public class FieldQueryResult : ICacheableQueryResult
	{
		public string SchemaName { get; set; }
		public string TableOwner { get; set; }
		public string Type { get; set; }
		public string TableName { get; set; }
		public int Length { get; set; }
		public bool Identity { get; set; }
		public bool IsComputed { get; set; }
		public bool NotForReplication { get; set; }
		public bool AllowNulls { get; set; }
		public string ComputedText { get; set; }
		public bool Filestream { get; set; }
		public bool Sparse { get; set; }
		public bool ColumnSet { get; set; }
		public int ColumnID { get; set; }

		public bool IsBoundDefault { get; set; }
		public string DefaultName { get; set; }
		public int Defaultid { get; set; }
		public bool IsSystemNamed { get; set; }
		public string DefaultSchemaName { get; set; }

		public string RuleName { get; set; }
		public string RuleSchemaName { get; set; }
		public string XMLCollection { get; set; }
		public string XMLCollectionSchemaName { get; set; }
		public bool XMLDocument { get; set; }
		public bool IsPersisted { get; set; }
		public string TypeSchemaName { get; set; }
		public string TypeOwner { get; set; }
		public string DRIDefaultName { get; set; }
		public int DefaultTextID { get; set; }
		public bool FullTextIndexed { get; set; }
		/// <summary>
		/// These two are declared nullable, unlike the other numeric properties, so a null here
		/// stands apart from a stored zero.
		/// </summary>
		public int? FullTextLanguage { get; set; }
		public long? IdentityIncrement { get; set; }

		/// <summary>
		/// SqlDecimal instead of decimal keeps up to 38 digits of precision and a distinct Null
		/// state, so seed and current values beyond the range of System.Decimal can still be held.
		/// </summary>
		public SqlDecimal IdentitySeed { get; set; }
		public SqlDecimal IdentityCurrent { get; set; }
		public bool IsRowGuidCol { get; set; }
	    public string TypeName { get; set; }
		public int Precision { get; set; }
		public int Scale { get; set; }
		public string BaseTypeName { get; set; }
	    public string Collation { get; set; }
		public string FullTextTypeColumn { get; set; }
		public string ColumnName { get; set; }
		public string DataMaskingFunction { get; set; }
        /// <summary>
        /// Filled from the ParentObjectId column rather than from ColumnID, so every row with the
        /// same ParentObjectId gets the same cache key.
        /// </summary>
        public int CacheKey { get; set; }
        public int GeneratedAlwaysType { get; set; }
        public bool IsHidden { get; set; }
        public int GraphType { get; set; }

		/// <summary>
		/// Hands the status and result set to QueryResult.CreateFrom with a lambda that turns the
		/// current row r into one FieldQueryResult. The column names below must match the query
		/// that produced the result set, including lower-case ones such as type, defaultid and
		/// is_system_named, and renamed ones such as MaskingFunction for DataMaskingFunction.
		/// </summary>
		internal static IEnumerable<FieldQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet results)
		{
			// Most columns go through GetSafeValue<T>. RuleName, ComputedText, TableName,
			// TypeName, BaseTypeName, FullTextTypeColumn and ColumnName use the indexer with as
			// string, which yields null for DBNull or any non-string value. DefaultName alone
			// calls ToString on the indexer value, so a DBNull there comes back as a string rather
			// than null. IdentitySeed and IdentityCurrent go through GetSqlDecimal to keep their
			// SqlDecimal form.
			return QueryResult.CreateFrom(status, results, r => new FieldQueryResult
				{
					TableOwner = r.GetSafeValue<string>("TableOwner"),
					TypeOwner = r.GetSafeValue<string>("TypeOwner"),
					DRIDefaultName = r.GetSafeValue<string>("DRIDefaultName"),
					SchemaName = r.GetSafeValue<string>("SchemaName"),
					Type = r.GetSafeValue<string>("type"),
					IsBoundDefault = r.GetSafeValue<bool>("IsBoundDefault"),
					RuleSchemaName = r.GetSafeValue<string>("RuleSchemaName"),
					Defaultid = r.GetSafeValue<int>("defaultid"),
					IsSystemNamed = r.GetSafeValue<bool>("is_system_named"),
					DefaultSchemaName = r.GetSafeValue<string>("DefaultSchemaName"),
					XMLCollection = r.GetSafeValue<string>("XMLCollection"),
					XMLCollectionSchemaName = r.GetSafeValue<string>("XMLCollectionSchemaName"),
					XMLDocument = r.GetSafeValue<bool>("XMLDocument"),
					IsPersisted = r.GetSafeValue<bool>("IsPersisted"),
					TypeSchemaName = r.GetSafeValue<string>("TypeSchemaName"),
					Filestream = r.GetSafeValue<bool>("Filestream"),
					Sparse = r.GetSafeValue<bool>("Sparse"),
					ColumnSet = r.GetSafeValue<bool>("ColumnSet"),
					DataMaskingFunction = r.GetSafeValue<string>("MaskingFunction"),
					RuleName = r["RuleName"] as string,
					ComputedText = r["ComputedText"] as string,
					TableName = r["TableName"] as string,
					Length = r.GetSafeValue<int>("Length"),
					Identity = r.GetSafeValue<bool>("Identity"),
					IsComputed = r.GetSafeValue<bool>("IsComputed"),
					NotForReplication = r.GetSafeValue<bool>("NotForReplication"),
					AllowNulls = r.GetSafeValue<bool>("AllowNulls"),
					ColumnID = r.GetSafeValue<int>("ColumnID"),
					DefaultName = r["DefaultName"].ToString(),
					DefaultTextID = r.GetSafeValue<int>("DefaultTextID"),
					FullTextIndexed = r.GetSafeValue<bool>("FullTextIndexed"),
					FullTextLanguage = r.GetSafeValue<int?>("FullTextLanguage"),
					IdentityIncrement = r.GetSafeValue<long?>("IdentityIncrement"),
					IsRowGuidCol = r.GetSafeValue<bool>("IsRowGuidCol"),
					TypeName = r["TypeName"] as string,
					Precision = r.GetSafeValue<int>("Precision"),
					Scale = r.GetSafeValue<int>("Scale"),
					BaseTypeName = r["BaseTypeName"] as string,
					Collation = r.GetSafeValue<string>("Collation"),
					FullTextTypeColumn = r["FullTextTypeColumn"] as string,
					ColumnName = r["ColumnName"] as string,
					IdentitySeed = r.GetSqlDecimal("IdentitySeed"),
					IdentityCurrent = r.GetSqlDecimal("IdentityCurrent"),
					CacheKey = r.GetSafeValue<int>("ParentObjectId"),
					GeneratedAlwaysType = r.GetSafeValue<int>("GeneratedAlwaysType"),
					IsHidden = r.GetSafeValue<bool>("IsHidden"),
					GraphType = r.GetSafeValue<int>("GraphType")
				});
		}
	}
}
