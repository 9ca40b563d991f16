/*
 * Projects each row of an assembly metadata query into an AssemblyQueryResult carrying the id, CLR
 * name, permission set code, visibility, name and owner, via QueryResult.CreateFrom with the
 * caller's cancellation status.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class AssemblyQueryResult
    {
        public int AssemblyId { get; set; }
        public string ClrName { get; set; }
        /// <summary>
        /// Unboxing requires the permission_set value to be a boxed byte; any other numeric type,
        /// or NULL, throws InvalidCastException.
        /// </summary>
        public byte PermissionSet { get; set; }
        public bool IsVisible { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }

        /// <summary>
        /// Only clr_name and owner go through GetSafeValue, while the other four columns are cast
        /// directly, so a NULL in any of those four throws.
        /// </summary>
        internal static IEnumerable<AssemblyQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new AssemblyQueryResult
                                                          {
                                                              AssemblyId = (int)r["assembly_id"],
                                                              ClrName = r.GetSafeValue<string>("clr_name"),
                                                              PermissionSet = (byte)r["permission_set"],
                                                              IsVisible = (bool)r["is_visible"],
                                                              Name = (string)r["name"],
                                                              Owner = r.GetSafeValue<string>("owner")
                                                          }
                         );
        }
    }
}
