/*
 * Turns each row of a selective XML index namespace result set into a read-only object that pairs
 * the owning index name with a namespace URI and its prefix.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult.XmlIndexes.Selective
{
    public class SelectiveXmlIndexNamespacesQueryResult
    {
        private SelectiveXmlIndexNamespacesQueryResult() { }

        public string Uri { get; private set; }
        public string Prefix { get; private set; }

        public string IndexName { get; private set; }

        internal static IEnumerable<SelectiveXmlIndexNamespacesQueryResult> CreateFrom(
            ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // The private constructor and setters mean instances are only built here; the
            // row-to-object projection is handed, with the cancellation status, to the shared
            // QueryResult.CreateFrom helper.
            return QueryResult.CreateFrom(status, resultSet, r => new SelectiveXmlIndexNamespacesQueryResult
                                                                       {
                                                                           IndexName = r.GetSafeValue<string>("index_name"),
                                                                           Uri = r.GetSafeValue<string>("uri"),
                                                                           Prefix = r.GetSafeValue<string>("prefix")
                                                                       });
        }
    }
}
