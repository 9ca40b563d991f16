/*
 * Projects each expression-dependency row into an ExpressionDependencyQueryResult. Each result
 * links a referencing id to a referenced entity by class, id, name, schema, database and server,
 * plus a schema-bound flag. Every column is read through GetSafeValue inside a lambda handed to
 * QueryResult.CreateFrom.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class ExpressionDependencyQueryResult
    {
        public bool IsSchemaBound { get; set; }
        public string ReferencedServerName { get; set; }
        public string ReferencedDatabaseName { get; set; }
        public string ReferencedSchemaName { get; set; }
        public string ReferencedEntityName { get; set; }
        public int ReferencedId { get; set; }
        /// <summary>
        /// Stored as an int although it is read as a byte; the byte widens implicitly, so 1 stays
        /// 1.
        /// </summary>
        public int ReferencedClass { get; set; }
        public int ReferencingId { get; set; }

        internal static IEnumerable<ExpressionDependencyQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // The mapping has no direct unboxing casts, so how NULL or mismatched types are
            // handled here depends entirely on GetSafeValue.
            return QueryResult.CreateFrom(status, resultSet, r =>
                new ExpressionDependencyQueryResult
                    {
                        ReferencingId = r.GetSafeValue<int>("referencing_id"),
                        ReferencedClass = r.GetSafeValue<byte>("referenced_class"),
                        ReferencedId = r.GetSafeValue<int>("referenced_id"),
                        ReferencedEntityName = r.GetSafeValue<string>("referenced_entity_name"),
                        ReferencedSchemaName = r.GetSafeValue<string>("referenced_schema_name"),
                        ReferencedDatabaseName = r.GetSafeValue<string>("referenced_database_name"),
                        ReferencedServerName = r.GetSafeValue<string>("referenced_server_name"),
                        IsSchemaBound = r.GetSafeValue<bool>("is_schema_bound_reference")
                    }
                );
        }
    }
}
