/*
 * Reads sys.foreign_key_columns into ForeignKey objects, one per column pair of a constraint. A
 * constraint over two columns therefore yields two entries that share the same constraint id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class ForeignKeyQuery : BaseQuery<ForeignKey>
    {
        public override ICollection<ForeignKey> Execute(IDbCommand command)
        {
            command.CommandText = @"
SELECT
constraint_object_id,
parent_object_id,
referenced_object_id,
parent_column_id,
referenced_column_id
FROM [sys].foreign_key_columns";

            var columns = new List<ForeignKey>();
            using (var reader = command.ExecuteReader())
            {
                int constraintIdOrdinal = reader.GetOrdinal("constraint_object_id");
                int fromIdOrdinal = reader.GetOrdinal("parent_object_id");
                int toIdOrdinal = reader.GetOrdinal("referenced_object_id");
                int fromOrdinal = reader.GetOrdinal("parent_column_id");
                int toOrdinal = reader.GetOrdinal("referenced_column_id");
                while (reader.Read())
                {
                    // The three object ids are unboxed directly and must arrive as 32-bit ints.
                    // The two column ids go through Convert.ToInt32, which accepts any convertible
                    // integer type. The parent side maps to "from" and the referenced side to
                    // "to", and a NULL in any field throws.
                    int constraintId = (int)reader[constraintIdOrdinal];
                    int fromId = (int)reader[fromIdOrdinal];
                    int toId = (int)reader[toIdOrdinal];
                    int from = Convert.ToInt32(reader[fromOrdinal]);
                    int to = Convert.ToInt32(reader[toOrdinal]);

                    var column = new ForeignKey(constraintId, fromId, toId, from, to);
                    columns.Add(column);
                }
            }

            return columns;
        }
    }
}
