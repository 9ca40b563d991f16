/*
 * Produces the same LinkedDataType list as DataTypeQueryLinkedServer, read from dbo.systypes.
 * xusertype becomes the id and xtype the system type id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class DataTypeQueryLinkedServer2000 : BaseQuery<LinkedDataType>
    {
        /// <summary>
        /// No qualifier is kept or applied, so the query text is fixed to the connection's own
        /// dbo.systypes.
        /// </summary>
        public override ICollection<LinkedDataType> Execute(IDbCommand command)
        {
            command.CommandText = @"
SELECT
xusertype,
name,
xtype
FROM [dbo].systypes";

            var dataTypes = new List<LinkedDataType>();
            using (var reader = command.ExecuteReader())
            {
                int ordinalId = reader.GetOrdinal("xusertype");
                int ordinalName = reader.GetOrdinal("name");
                int ordinalSystemTypeId = reader.GetOrdinal("xtype");
                while (reader.Read())
                {
                    int dataTypeId = Convert.ToInt32(reader[ordinalId]);
                    string dataTypeName = reader[ordinalName].ToString();
                    int systemTypeId = Convert.ToInt32(reader[ordinalSystemTypeId]);

                    var dataType = new LinkedDataType(dataTypeId, dataTypeName, systemTypeId);
                    dataTypes.Add(dataType);
                }
            }

            return dataTypes;
        }
    }
}
