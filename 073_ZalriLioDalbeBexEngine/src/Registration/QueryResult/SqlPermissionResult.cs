/*
 * Maps each permission row into a SqlPermissionResult through QueryResult.CreateFrom. Every column
 * is guarded by HasColumn, so the same mapper accepts result sets that carry different subsets of
 * columns. An absent column leaves the property at null, 0, false or, for UID, -1.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	public class SqlPermissionResult
    {
		public string ObjectType { get; set; }
        public string ObjectOwner { get; set; }
        /// <summary>
        /// Columns and ColumnsAsByteArray are both read from the same columns column, once as int?
        /// and once as byte[]. A boxed value has one type, so at most one of them is non-null.
        /// </summary>
        public int? Columns { get; set; }
        public byte ProtectType { get; set; }
        public byte Action { get; set; }
        public string UserName { get; set; }
        public string ObjectName { get; set; }
        public int ColumnPermissionID { get; set; }
        /// <summary>
        /// UID is -1 when the uid column is absent but 0 when it is present and null, so the two
        /// cases stay distinct. A value is read only when it is boxed as short.
        /// </summary>
        public int UID { get; set; }
        public bool IsTable { get; set; }
        public bool IsView { get; set; }
        public bool IsFunction { get; set; }
        public bool IsProcedure { get; set; }
        public byte[] ColumnsAsByteArray { get; set; }
		public string Name { get; set; }
		public string State { get; set; }
		public int Class { get; set; }

		internal static IEnumerable<SqlPermissionResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // Each as cast needs the exact boxed type. A value of another numeric type, such as an
            // int in the action column, falls back to 0 just as DBNull does.
            return QueryResult.CreateFrom(status, resultSet, r =>
            {
                return new SqlPermissionResult
                {
					ObjectType = r.HasColumn("ObjectType") ? r["ObjectType"] as string : null,
                    ObjectOwner = r.HasColumn("ObjectOwner") ? r["ObjectOwner"] as string : null,
                    ObjectName = r.HasColumn("ObjectName") ? r["ObjectName"] as string : null,

                    Columns = r.HasColumn("columns") ? r["columns"] as int? : null,
                    ColumnPermissionID = r.HasColumn("ColumnPermissionID") ? r["ColumnPermissionID"] as int? ?? 0 : 0,

                    UserName = r.HasColumn("UserName") ? r["UserName"] as string : null,

                    Action = r.HasColumn("action") ? r["action"] as byte? ?? 0 : (byte)0,
                    ProtectType = r.HasColumn("protecttype") ? r["protecttype"] as byte? ?? 0 : (byte)0,
                    UID = r.HasColumn("uid") ? r["uid"] as short? ?? 0 : -1,

                    IsTable = r.HasColumn("IsTable") ? r["IsTable"] as bool? ?? false : false,
                    IsView = r.HasColumn("IsView") ? r["IsView"] as bool? ?? false : false,
                    IsFunction = r.HasColumn("IsFunction") ? r["IsFunction"] as bool? ?? false : false,
                    IsProcedure = r.HasColumn("IsProcedure") ? r["IsProcedure"] as bool? ?? false : false,

                    ColumnsAsByteArray = r.HasColumn("columns") ? r["columns"] as byte[] : null,
					Name = r.HasColumn("permission_name") ? r["permission_name"] as string : null,
					State = r.HasColumn("state") ? r["state"] as string : null,
					Class = r.HasColumn("class") ? r["class"] as int? ?? 0 : 0

                };
            });
        }
    }
}
