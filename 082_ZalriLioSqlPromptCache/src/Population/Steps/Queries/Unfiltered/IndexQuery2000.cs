/*
 * Reads dbo.sysindexes into Index objects, skipping rows whose indid is 0 or 255, and takes
 * is_stats from one bit of status.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class IndexQuery2000 : BaseQuery<Index>
    {
        public override ICollection<Index> Execute(IDbCommand command)
        {
            // status & 64 is either 0 or 64, and CONVERT(BIT) turns 64 into 1. For example, status
            // 96 gives 64, so is_stats is true. The BIT type is what lets the loop cast straight
            // to bool.
            command.CommandText = @"
SELECT
id,
name,
CONVERT(BIT, status & 64) AS is_stats
FROM [dbo].sysindexes
WHERE indid NOT IN (0, 255)";

            var indexes = new List<Index>();
            using (var reader = command.ExecuteReader())
            {
                int idOrdinal = reader.GetOrdinal("id");
                int nameOrdinal = reader.GetOrdinal("name");
                int isStatsOrdinal = reader.GetOrdinal("is_stats");
                while (reader.Read())
                {
                    int id = (int)reader[idOrdinal];
                    string name = reader[nameOrdinal].ToString();

                    var index = new Index(id, name, (bool)reader[isStatsOrdinal]);
                    indexes.Add(index);
                }
            }

            return indexes;
        }
    }
}
