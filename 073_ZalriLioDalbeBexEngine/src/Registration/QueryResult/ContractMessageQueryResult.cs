/*
 * Turns each row of a contract-message query into a ContractMessageQueryResult. Each result names
 * the contract and the message and records two sender flags, using QueryResult.CreateFrom.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class ContractMessageQueryResult
    {
        public bool SentByTarget { get; set; }
        public bool SentByInitiator { get; set; }
        public string MessageName { get; set; }
        public string ContractName { get; set; }

        internal static IEnumerable<ContractMessageQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // All four columns are cast directly, so a NULL in any of them throws
            // InvalidCastException; the two sender flags are stored independently of each other.
            return QueryResult.CreateFrom(status, resultSet, r => new ContractMessageQueryResult
                                                          {
                                                              ContractName = (string)r["contractname"],
                                                              MessageName = (string)r["messagename"],
                                                              SentByInitiator = (bool)r["is_sent_by_initiator"],
                                                              SentByTarget = (bool)r["is_sent_by_target"]
                                                          }
                              );
        }
    }
}
