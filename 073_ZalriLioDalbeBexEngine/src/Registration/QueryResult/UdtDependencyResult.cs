/*
 * Maps each row of a user-defined-type dependency query to one UdtDependencyResult through
 * QueryResult.CreateFrom. Each row pairs a type (UDTOwner, UDTName) with a dependent object
 * (ObjectOwner, ObjectName) and flags for that object's kind.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class UdtDependencyResult
    {
        /// <summary>
        /// IsProcedure, IsFunction and IsTable are hard bool casts with no DBNull test. The mapping
        /// sets each one on its own.
        /// </summary>
        public bool IsProcedure { get; set; }
        public bool IsFunction { get; set; }
        public bool IsTable { get; set; }
        /// <summary>
        /// All four name and owner strings use (string) casts, so DBNull throws instead of yielding
        /// null.
        /// </summary>
        public string ObjectName { get; set; }
        public string ObjectOwner { get; set; }
        public string UDTName { get; set; }
        public string UDTOwner { get; set; }
        /// <summary>
        /// The only value read through GetSafeValue&lt;bool&gt;, from the IsUDT column.
        /// </summary>
        public bool IsUDT { get; set; }

        internal static IEnumerable<UdtDependencyResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new UdtDependencyResult
                                                                 {
                                                                     UDTOwner = (string) r["UDTOwner"],
                                                                     UDTName = (string) r["UDTName"],
                                                                     ObjectOwner = (string) r["ObjectOwner"],
                                                                     ObjectName = (string) r["ObjectName"],
                                                                     IsTable = (bool) r["IsTable"],
                                                                     IsFunction = (bool) r["IsFunction"],
                                                                     IsProcedure = (bool) r["IsProcedure"],
                                                                     IsUDT =  r.GetSafeValue<bool>("IsUDT")
                                                                 });
        }
    }
}
