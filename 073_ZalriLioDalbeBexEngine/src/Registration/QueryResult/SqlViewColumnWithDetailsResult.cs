/*
 * Builds one SqlViewColumnWithDetailsResult per row of a view-column query through
 * QueryResult.CreateFrom. Every column is read through GetSafeValue, except ViewOwner, ViewName
 * and ColumnName, which use the indexer with as string. The class implements ICacheableQueryResult
 * by returning ParentObjectId as its CacheKey, so each row carries the id of the object it belongs
 * to.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlViewColumnWithDetailsResult : ICacheableQueryResult
    {
        /// <summary>
        /// Also serves as the cache key. It is filled from the ParentObjectId column and is set
        /// last in the initializer.
        /// </summary>
        public int ParentObjectId { get; set; }
        /// <summary>
        /// ViewOwner, ViewName and ColumnName use as string, so DBNull gives null rather than an
        /// exception.
        /// </summary>
        public string ViewOwner { get; set; }
        public string ViewName { get; set; }
        public string ColumnName { get; set; }
        /// <summary>
        /// ColumnID, Length, Precision and Scale are ints read through GetSafeValue&lt;int&gt;.
        /// </summary>
        public int ColumnID { get; set; }
        public int Length { get; set; }
        /// <summary>
        /// Identity, IsComputed, NotForReplication, AllowNulls and IsRowGuidCol are each read from
        /// the column of the same name through GetSafeValue&lt;bool&gt;.
        /// </summary>
        public bool Identity { get; set; }
        public bool IsComputed { get; set; }
        public bool NotForReplication { get; set; }
        public bool AllowNulls { get; set; }
        public bool IsRowGuidCol { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
        /// <summary>
        /// TypeName, Collation, TypeSchemaName, BaseTypeName and TypeOwner all come from same-named
        /// columns via GetSafeValue&lt;string&gt;.
        /// </summary>
        public string TypeName { get; set; }
        public string Collation { get; set; }
        public string TypeSchemaName { get; set; }
        public string BaseTypeName { get; set; }
        public string TypeOwner { get; set; }
        /// <summary>
        /// FullTextIndexed, FullTextLanguage (an int) and FullTextTypeColumn are read through
        /// GetSafeValue. The language number is not decoded here.
        /// </summary>
        public bool FullTextIndexed { get; set; }
        public int FullTextLanguage { get; set; }
        public string FullTextTypeColumn { get; set; }

        /// <summary>
        /// Returns ParentObjectId, so every column row of the same view yields the same key; for
        /// example, five columns of one view give five rows sharing one key. The key groups rows by
        /// parent and does not identify a single column. It is computed on each get, so it tracks
        /// later changes to ParentObjectId.
        /// </summary>
        public int CacheKey
        {
            get { return ParentObjectId; }
        }

        /// <summary>
        /// Passes status and resultSet straight to QueryResult.CreateFrom; the lambda builds one
        /// object per row.
        /// </summary>
        internal static IEnumerable<SqlViewColumnWithDetailsResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new SqlViewColumnWithDetailsResult
                                                             {
                                                                 ViewOwner = r["ViewOwner"] as string,
                                                                 ViewName = r["ViewName"] as string,
                                                                 ColumnName = r["ColumnName"] as string,
                                                                 ColumnID = r.GetSafeValue<int>("ColumnID"),
                                                                 Length = r.GetSafeValue<int>("Length"),
                                                                 Identity = r.GetSafeValue<bool>("Identity"),
                                                                 IsComputed = r.GetSafeValue<bool>("IsComputed"),
                                                                 NotForReplication = r.GetSafeValue<bool>("NotForReplication"),
                                                                 AllowNulls = r.GetSafeValue<bool>("AllowNulls"),
                                                                 IsRowGuidCol = r.GetSafeValue<bool>("IsRowGuidCol"),
                                                                 Precision = r.GetSafeValue<int>("Precision"),
                                                                 Scale = r.GetSafeValue<int>("Scale"),
                                                                 TypeName = r.GetSafeValue<string>("TypeName"),
                                                                 Collation = r.GetSafeValue<string>("Collation"),
                                                                 TypeSchemaName = r.GetSafeValue<string>("TypeSchemaName"),
                                                                 BaseTypeName = r.GetSafeValue<string>("BaseTypeName"),
                                                                 TypeOwner = r.GetSafeValue<string>("TypeOwner"),
                                                                 FullTextIndexed = r.GetSafeValue<bool>("FullTextIndexed"),
                                                                 FullTextLanguage = r.GetSafeValue<int>("FullTextLanguage"),
                                                                 FullTextTypeColumn = r.GetSafeValue<string>("FullTextTypeColumn"),
                                                                 ParentObjectId = r.GetSafeValue<int>("ParentObjectId")
                                                             });
            
                                                                 
        }
    }
}
