/*
 * Builds the same FileGroup list as FileGroupQuery, read from the groupname column of
 * dbo.sysfilegroups. There is no ORDER BY, and each name passes through ToString, so a NULL
 * becomes an empty string.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class FileGroupQuery2000 : BaseQuery<FileGroup>
    {
        public override ICollection<FileGroup> Execute(IDbCommand command)
        {
            command.CommandText = "SELECT groupname FROM dbo.sysfilegroups";

            var tables = new List<FileGroup>();
            using (var reader = (IDataReader)command.ExecuteReader())
            {
                int nameOrdinal = reader.GetOrdinal("groupname");
                while (reader.Read())
                {
                    var table = new FileGroup(reader[nameOrdinal].ToString());
                    tables.Add(table);
                }
            }

            return tables;
        }
    }
}
