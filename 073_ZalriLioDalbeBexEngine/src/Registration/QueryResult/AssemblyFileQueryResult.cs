/*
 * Turns each row of an assembly-file query into an object holding the assembly id, file id, file
 * name and raw file content bytes, using the shared QueryResult.CreateFrom projection helper.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class AssemblyFileQueryResult
    {
        public int AssemblyID { get; set; }
        public int FileID { get; set; }
        /// <summary>
        /// The getter returns the stored array itself rather than a copy, so a caller that modifies
        /// it changes this object's data.
        /// </summary>
        public byte[] AsmBytes { get; set; }
        public string Name { get; set; }

        internal static IEnumerable<AssemblyFileQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new AssemblyFileQueryResult
                                                          {
                                                              AssemblyID = (int)r["assembly_id"],
                                                              FileID = (int)r["file_id"],
                                                              AsmBytes = (byte[])r["content"],
                                                              Name = (string)r["name"]
                                                          }
                         );
        }
    }
}
