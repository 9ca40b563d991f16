/*
 * Reads user_type_id, name and system_type_id from sys.types into LinkedDataType objects,
 * optionally through a linked-server qualifier. Unlike DataTypeQuery, it keeps the system type id
 * and drops schema and table-type data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class DataTypeQueryLinkedServer : BaseQuery<LinkedDataType>
    {
        /// <summary>
        /// This is null until SetLinkedServerQualifier runs, and string.Format then writes nothing
        /// before "sys.types". A set qualifier's text is inserted directly in front of "sys.types"
        /// with no separator added here.
        /// </summary>
        private LinkedServerQualifier _qualifier;
        public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
        {
            _qualifier = qualifier;
        }

        public override ICollection<LinkedDataType> Execute(IDbCommand command)
        {
            command.CommandText = string.Format(@"
SELECT
user_type_id,
name,
system_type_id
FROM {0}sys.types", _qualifier);

            var dataTypes = new List<LinkedDataType>();
            using (var reader = command.ExecuteReader())
            {
                int ordinalId = reader.GetOrdinal("user_type_id");
                int ordinalName = reader.GetOrdinal("name");
                int ordinalSystemTypeId = reader.GetOrdinal("system_type_id");
                while (reader.Read())
                {
                    int dataTypeId = Convert.ToInt32(reader[ordinalId]);
                    string dataTypeName = reader[ordinalName].ToString();
                    // All three fields pass through Convert or ToString. A NULL id or system type
                    // id throws, while a NULL name becomes an empty string.
                    int systemTypeId = Convert.ToInt32(reader[ordinalSystemTypeId]);

                    var dataType = new LinkedDataType(dataTypeId, dataTypeName, systemTypeId);
                    dataTypes.Add(dataType);
                }
            }

            return dataTypes;
        }
    }
}
