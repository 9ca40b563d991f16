/*
 * Lists sys.service_contracts as Contract objects, each holding a contract name and its
 * service_contract_id.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class ContractQuery : BaseQuery<Contract>
    {
        public override ICollection<Contract> Execute(IDbCommand command)
        {
            command.CommandText = @"
SELECT
name,
service_contract_id
FROM sys.service_contracts";

            var messages = new List<Contract>();
            using (var reader = (IDataReader)command.ExecuteReader())
            {
                int nameOrdinal = reader.GetOrdinal("name");
                int serviceTypeIdOrdinal = reader.GetOrdinal("service_contract_id");
                while (reader.Read())
                {
                    // The typed getters throw unless name is non-NULL text and service_contract_id
                    // is a 32-bit int. There is no DBNull fallback here.
                    var name = reader.GetString(nameOrdinal);
                    int serviceTypeId = reader.GetInt32(serviceTypeIdOrdinal);

                    var column = new Contract(name, serviceTypeId);
                    messages.Add(column);
                }
            }

            return messages;
        }
    }
}
