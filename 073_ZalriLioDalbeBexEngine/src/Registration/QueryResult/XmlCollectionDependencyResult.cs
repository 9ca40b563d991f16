/*
 * Maps each row of an XML schema collection dependency query to one XmlCollectionDependencyResult
 * through QueryResult.CreateFrom. Each row links a collection (id, schema, name) to a dependent
 * object (id, schema, name, type). Every column is read with a hard cast.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class XmlCollectionDependencyResult
    {
        /// <summary>
        /// XmlCollectionID and ObjectID are unboxed from xmlCollectionID and objectID, so each must
        /// be a boxed int. DBNull throws.
        /// </summary>
        public int XmlCollectionID { get; set; }
        public int ObjectID { get; set; }
        public string XmlCollectionName { get; set; }
        public string ObjectName { get; set; }
        public string ObjectSchema { get; set; }
        public string XmlCollectionSchema { get; set; }
        /// <summary>
        /// ObjectType is a (string) cast from objectType, like the other strings here, so DBNull
        /// throws rather than giving null.
        /// </summary>
        public string ObjectType { get; set; }

        internal static IEnumerable<XmlCollectionDependencyResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new XmlCollectionDependencyResult
                                                                   {
                                                                       XmlCollectionID = (int) r["xmlCollectionID"],
                                                                       ObjectID = (int) r["objectID"],
                                                                       XmlCollectionSchema = (string) r["xmlCollectionSchema"],
                                                                       ObjectSchema = (string) r["objectSchema"],
                                                                       ObjectName = (string) r["objectName"],
                                                                       XmlCollectionName = (string) r["xmlCollectionName"],
                                                                       ObjectType = (string) r["objectType"]
                                                                   });
        }
    }
}
