/*
 * Lists database objects whose status is INVALID, as seen through ALL_OBJECTS by the connecting
 * user. Each row becomes an InvalidObject whose type name comes from MapObjectType.
 * FindInvalidObjects is an iterator, so the connection opens only when enumeration starts and
 * closes when enumeration ends or the enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Devart.Data.Oracle;
using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.InvalidObjects
{
    public class InvalidObjectsDetector : IInvalidObjectsDetector
    {
        private const string InvalidObjectQuery =
            @"SELECT
    OWNER AS ""SCHEMA_NAME"",
    OBJECT_NAME AS ""OBJECT_NAME"",
    OBJECT_TYPE AS ""OBJECT_TYPE""
FROM
    ALL_OBJECTS
WHERE
    STATUS = 'INVALID'";

        public IEnumerable<InvalidObject> FindInvalidObjects(ILiveDataSource liveDataSource)
        {
            // Because of yield return, each enumeration opens its own connection, so enumerating
            // the result twice runs the query twice.
            using (var connection = new OracleConnection(liveDataSource.ConnectionString))
            {
                connection.Open();
                
                using (var command = new OracleCommand(InvalidObjectQuery, connection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each column value is trimmed before use. An object type that
                            // MapObjectType does not know throws partway through enumeration,
                            // after earlier rows have already been yielded.
                            yield return new InvalidObject(reader.GetString(0).Trim(), // Schema name
                                reader.GetString(1).Trim(), // Object name
                             MapObjectType(reader.GetString(2).Trim())); // Object type
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Translates Oracle object type names to PascalCase names, for example "PACKAGE BODY" to
        /// "PackageBody". Matching is exact and case-sensitive, and any unlisted type throws.
        /// </summary>
        private string MapObjectType(string oracleObjectType)
        {
            switch (oracleObjectType)
            {
                case "INDEX": return "Index";
                case "JOB": return "Job";
                case "CLUSTER": return "Cluster";
                case "SYNONYM": return "Synonym";
                case "SCHEDULE": return "Schedule";
                case "PACKAGE BODY": return "PackageBody";
                case "TRIGGER": return "Trigger";
                case "INDEXTYPE": return "Indextype";
                case "PACKAGE": return "Package";
                case "PROCEDURE": return "Procedure";
                case "FUNCTION": return "Function";
                case "QUEUE": return "Queue";
                case "DATABASE LINK": return "DatabaseLink";
                case "SEQUENCE": return "Sequence";
                case "TYPE": return "Type";
                case "TYPE BODY": return "TypeBody";
                case "OPERATOR": return "Operator";
                case "MATERIALIZED VIEW": return "MaterializedView";
                case "TABLE": return "Table";
                case "VIEW": return "View";
                default:
                    throw new Exception("Unknown object type '" + oracleObjectType + "'");

            }
        }

    }
}
