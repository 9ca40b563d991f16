/*
 * Projects each security-policy row into a SecurityPolicyQueryResult. Each result combines the
 * policy's id, name, schema, owner, state and replication flag with one predicate's function
 * definition, target table or view, predicate type and block-DML operation code. Every column is
 * read through GetSafeValue inside a lambda handed to QueryResult.CreateFrom, so the mapping
 * itself has no direct casts.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SecurityPolicyQueryResult
    {
        public string Name { get; set; }
        public string Schema { get; set; }
        public string Owner { get; set; }
        public int Id { get; set; }
        public bool State { get; set; }
        public bool NotForReplication { get; set; }
        /// <summary>
        /// Holds the predicate function definition as a string, exactly as returned by the column.
        /// </summary>
        public string SecurityPredicateFunctionDefinition { get; set; }
        /// <summary>
        /// Filled from SecurityPredicateTableOrViewSchema, and SecurityPredicateTable from
        /// SecurityPredicateTableOrViewName, so the target may be a view despite the property
        /// names.
        /// </summary>
        public string SecurityPredicateSchema { get; set; }
        public string SecurityPredicateTable { get; set; }
        public int SecurityPredicateType { get; set; }
        /// <summary>
        /// Read from the BlockDmlOperation column and kept as the raw int code.
        /// </summary>
        public int SecurityPredicateBlockDmlOperation { get; set; }

        internal static IEnumerable<SecurityPolicyQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new SecurityPolicyQueryResult
                                                          {
                                                              Id = r.GetSafeValue<int>("SecurityPolicyId"),
                                                              Name = r.GetSafeValue<string>("SecurityPolicyName"),
                                                              Schema = r.GetSafeValue<string>("SecurityPolicySchema"),
                                                              Owner = r.GetSafeValue<string>("SecurityPolicyOwner"),
                                                              State = r.GetSafeValue<bool>("State"),
                                                              NotForReplication = r.GetSafeValue<bool>("NotForReplication"),
                                                              SecurityPredicateFunctionDefinition = r.GetSafeValue<string>("SecurityPredicateFunctionDefinition"),
                                                              SecurityPredicateSchema = r.GetSafeValue<string>("SecurityPredicateTableOrViewSchema"),
                                                              SecurityPredicateTable = r.GetSafeValue<string>("SecurityPredicateTableOrViewName"),
                                                              SecurityPredicateType = r.GetSafeValue<int>("SecurityPredicateType"),
                                                              SecurityPredicateBlockDmlOperation = r.GetSafeValue<int>("BlockDmlOperation")
                                                          }
                      );
        }
    }
}
