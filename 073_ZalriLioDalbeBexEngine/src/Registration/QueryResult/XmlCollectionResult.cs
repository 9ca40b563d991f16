/*
 * Maps each row of an XML schema collection query to one XmlCollectionResult through
 * QueryResult.CreateFrom and a per-row lambda.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class XmlCollectionResult
    {
        /// <summary>
        /// Owner and Name use as string, so DBNull becomes null. SchemaName, ObjectId and Document
        /// are hard casts that throw on DBNull.
        /// </summary>
        public string Owner { get; set; }
        public string SchemaName { get; set; }
        public int ObjectId { get; set; }
        /// <summary>
        /// Filled by a (string) cast from the document column.
        /// </summary>
        public string Document { get; set; }
        public string Name { get; set; }
        
        internal static IEnumerable<XmlCollectionResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new XmlCollectionResult
                                                                 {
                                                                     Owner = r["owner"] as string,
                                                                     SchemaName = (string) r["schemaname"],
                                                                     ObjectId = (int) r["object_id"],
                                                                     Document = (string) r["document"],
                                                                     Name = r["name"] as string
                                                                 });
        }
    }
}
