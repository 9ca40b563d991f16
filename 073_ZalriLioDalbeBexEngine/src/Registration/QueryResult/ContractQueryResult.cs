/*
 * Reads each contract row into a ContractQueryResult with its id, name and owner, through
 * QueryResult.CreateFrom.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class ContractQueryResult
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }

        internal static IEnumerable<ContractQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r =>
                {
                    var a = new ContractQueryResult();
                    // A NULL owner becomes null through "as string", whereas a NULL name or id
                    // throws InvalidCastException.
                    a.Owner = r["owner"] as string;
                    a.Name = (string)r["name"];
                    a.ID = (int)r["id"];
                    return a;
                }
                );
        }
    }

}
