/*
 * Reads every extended property named MS_Description into Description objects. Each one is keyed
 * by class, major_id and minor_id and carries the property value as text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class DescriptionQuery : BaseQuery<Description>
    {
        public override ICollection<Description> Execute(IDbCommand command)
        {
            command.CommandText = @"
SELECT
class,
major_id,
minor_id,
value
FROM [sys].extended_properties
WHERE name = 'MS_Description'";

            var columns = new List<Description>();
            using (var reader = command.ExecuteReader())
            {
                int classOrdinal = reader.GetOrdinal("class");
                int majorIdOrdinal = reader.GetOrdinal("major_id");
                int minorIdOrdinal = reader.GetOrdinal("minor_id");
                int valueOrdinal = reader.GetOrdinal("value");
                while (reader.Read())
                {
                    // All three ids go through Convert.ToInt32, so class, major_id and minor_id
                    // must be non-NULL. A minor_id of zero is kept as returned.
                    int classId = Convert.ToInt32(reader[classOrdinal]);
                    int majorId = Convert.ToInt32(reader[majorIdOrdinal]);
                    int minorId = Convert.ToInt32(reader[minorIdOrdinal]);
                    // ToString gives the value's text. A NULL value becomes an empty string
                    // instead of throwing.
                    string text = reader[valueOrdinal].ToString();

                    var column = new Description(classId, majorId, minorId, text);
                    columns.Add(column);
                }
            }

            return columns;
        }
    }
}
