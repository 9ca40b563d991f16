/*
 * Maps each procedure row into a SqlProcedureResult through QueryResult.CreateFrom, mixing hard
 * casts, GetSafeValue reads and HasColumn guards. The class implements ICacheableQueryResult with
 * a read-only CacheKey that returns ID.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	public class SqlProcedureResult : ICacheableQueryResult
	{
		public bool IsSystemObject { get; set; }
        public bool Encrypted { get; set; }
        public bool ExecuteAsOwner { get; set; }
        public string ExecuteAs { get; set; }
        public string AssemblyMethod { get; set; }
        public string AssemblyClass { get; set; }
        public string Assembly { get; set; }
        public string ProcedureType { get; set; }
        public bool IsAnsiNulls { get; set; }
        public bool IsQuotedIdentifier { get; set; }
        public bool IsNativelyCompiled { get; set; }
        public int TextID { get; set; }
		public int ID { get; set; }
        public string ProcedureName { get; set; }
        public string ProcedureOwner { get; set; }
        public string SchemaName { get; set; }
        /// <summary>
        /// There is no setter: the key follows ID, so assigning ID changes the cache key too.
        /// </summary>
        public int CacheKey { get { return ID; } }
        public System.DateTime LastModified { get; set; }

		internal static IEnumerable<SqlProcedureResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // id, QuotedIdentifier and AnsiNulls are hard-cast and throw on DBNull; ID and TextID
            // both come from id. SchemaName is null when its column is absent. encrypted and
            // systemObject use &&, so the cast runs only when the column exists and an absent
            // column gives false, but a present column must hold a bool.
            return QueryResult.CreateFrom(status, resultSet, (r) => new SqlProcedureResult()
            {
                SchemaName = r.HasColumn("SchemaName") ? r["SchemaName"] as string : null,
                ProcedureOwner = r["ProcedureOwner"] as string,
                ProcedureName = r["ProcedureName"] as string,
                ID = (int)r["id"],
                TextID = (int)r["id"],
                IsQuotedIdentifier = (bool)r["QuotedIdentifier"],
                IsAnsiNulls = (bool)r["AnsiNulls"],
                IsNativelyCompiled = r.GetSafeValue<bool>("NativelyCompiled"),
                ProcedureType = r.GetSafeValue<string>("ProcedureType"),
                Assembly = r.GetSafeValue<string>("assembly"),
                AssemblyClass = r.GetSafeValue<string>("assembly_class"),
                AssemblyMethod = r.GetSafeValue<string>("assembly_method"),
                ExecuteAs = r.GetSafeValue<string>("execute_as"),
                ExecuteAsOwner = r.GetSafeValue<bool>("execute_as_owner"),
                Encrypted = r.HasColumn("encrypted") && (bool)r["encrypted"],
                IsSystemObject = r.HasColumn("systemObject") && (bool)r["systemObject"],
                LastModified = r.GetSafeValue<System.DateTime>("LastModified")
            });
        }
	}
}
