/*
 * Lists every row of sys.stats as an Index object holding the owning object id, the name and an
 * is_stats flag. The flag marks rows that have no matching index.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class IndexQuery : BaseQuery<Index>
    {
        public override ICollection<Index> Execute(IDbCommand command)
        {
            // For example, a stats row with stats_id 3 and no index_id 3 on the same object finds
            // no join match, so i.index_id is NULL and is_stats is 1. A stats row that backs an
            // index matches and gives 0.
            command.CommandText = @"
SELECT
s.object_id,
s.name,
CONVERT(BIT, (CASE WHEN i.index_id IS NULL THEN 1 ELSE 0 END)) AS is_stats
FROM [sys].stats s
LEFT JOIN [sys].indexes i ON s.object_id = i.object_id
    AND s.stats_id = i.index_id";

            var indexes = new List<Index>();
            using (var reader = command.ExecuteReader())
            {
                int objectOrdinal = reader.GetOrdinal("object_id");
                int nameOrdinal = reader.GetOrdinal("name");
                int isStatsOrdinal = reader.GetOrdinal("is_stats");
                while (reader.Read())
                {
                    int parentId = (int)reader[objectOrdinal];
                    string name = reader[nameOrdinal].ToString();

                    // The direct bool cast works only because the query converts the CASE result
                    // to BIT. Without the CONVERT an int would come back and the cast would throw.
                    var index = new Index(parentId, name, (bool)reader[isStatsOrdinal]);
                    indexes.Add(index);
                }
            }

            return indexes;
        }
    }
}
