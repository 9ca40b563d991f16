/*
 * Builds the same ForeignKey objects as ForeignKeyQuery from dbo.sysforeignkeys. constid, fkeyid,
 * rkeyid, fkey and rkey fill the constraint, parent object, referenced object, parent column and
 * referenced column arguments, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class ForeignKeyQuery2000 : BaseQuery<ForeignKey>
    {
        public override ICollection<ForeignKey> Execute(IDbCommand command)
        {
            command.CommandText = @"
SELECT
constid,
fkeyid,
rkeyid,
fkey,
rkey
FROM [dbo].sysforeignkeys";

            var columns = new List<ForeignKey>();
            using (var reader = command.ExecuteReader())
            {
                int constraintIdOrdinal = reader.GetOrdinal("constid");
                int fromIdOrdinal = reader.GetOrdinal("fkeyid");
                int toIdOrdinal = reader.GetOrdinal("rkeyid");
                int fromOrdinal = reader.GetOrdinal("fkey");
                int toOrdinal = reader.GetOrdinal("rkey");
                while (reader.Read())
                {
                    // The object ids must be 32-bit ints for the direct casts. fkey and rkey are
                    // converted, so any integer width works, but a NULL in any of the five throws.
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
