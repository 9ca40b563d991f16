/*
 * Lists rows of sys.database_principals whose type is 'R' or 'A' as DatabaseRole objects, each
 * holding a principal id and a name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class DatabaseRoleQuery : BaseQuery<DatabaseRole>
    {
        public override ICollection<DatabaseRole> Execute(IDbCommand command)
        {
            command.CommandText = @"
SELECT
principal_id,
name
FROM [sys].database_principals
WHERE type='R'
OR type='A'";

            var roles = new List<DatabaseRole>();
            using (var reader = command.ExecuteReader())
            {
                int ordinalId = reader.GetOrdinal("principal_id");
                int ordinalName = reader.GetOrdinal("name");
                while (reader.Read())
                {
                    // These locals hold the principal id and the role name. A NULL principal_id
                    // makes Convert.ToInt32 throw, while a NULL name becomes an empty string
                    // through ToString.
                    int dataTypeId = Convert.ToInt32(reader[ordinalId]);
                    string dataTypeName = reader[ordinalName].ToString();

                    var dataType = new DatabaseRole(dataTypeId, dataTypeName);
                    roles.Add(dataType);
                }
            }

            return roles;
        }
    }
}
