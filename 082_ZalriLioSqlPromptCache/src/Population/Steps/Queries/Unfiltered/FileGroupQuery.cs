/*
 * Returns one FileGroup per row of sys.filegroups, built from the name column alone. Rows come in
 * server order, and a NULL name would become an empty string through ToString.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class FileGroupQuery : BaseQuery<FileGroup>
    {
        public override ICollection<FileGroup> Execute(IDbCommand command)
        {
            command.CommandText = "SELECT name FROM sys.filegroups";

            var tables = new List<FileGroup>();
            using (var reader = (IDataReader)command.ExecuteReader())
            {
                int nameOrdinal = reader.GetOrdinal("name");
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
