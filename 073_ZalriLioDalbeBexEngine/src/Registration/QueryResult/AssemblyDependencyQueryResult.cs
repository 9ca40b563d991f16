/*
 * Maps each row of an assembly-reference query to a pair of assembly ids, one object per
 * referencing and referenced pair. It does this by passing a row-projection lambda and the
 * caller's cancellation status to the shared QueryResult.CreateFrom helper.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class AssemblyDependencyQueryResult
    {
        public int ReferencingAssembly { get; set; }
        public int ReferencedAssembly { get; set; }

        /// <summary>
        /// Both columns are unboxed directly to int, so a NULL or non-int value in either one
        /// throws InvalidCastException.
        /// </summary>
        internal static IEnumerable<AssemblyDependencyQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet queryReader)
        {
            return QueryResult.CreateFrom(status, queryReader, r => new AssemblyDependencyQueryResult
                                                            {
                                                                ReferencingAssembly = (int)r["assembly_id"],
                                                                ReferencedAssembly = (int)r["referenced_assembly_id"]
                                                            }
                              );
        }
    }
}
