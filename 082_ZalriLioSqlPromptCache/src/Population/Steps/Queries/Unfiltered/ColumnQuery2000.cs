/*
 * Builds the same Column objects as ColumnQuery, but reads them from dbo.syscolumns and derives
 * is_identity and is_computed from bits of colstat. It has no linked-server qualifier, no
 * system-object switch and no ORDER BY, so rows arrive in server order. A NULL precision or scale
 * becomes -1 instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class ColumnQuery2000 : BaseQuery<Column>
    {
        public override ICollection<Column> Execute(IDbCommand command)
        {
            // CONVERT(BIT, ...) yields 1 for any nonzero value. For example, colstat 5 gives 5 & 1
            // = 1 and 5 & 4 = 4, so both flags come back true.
            command.CommandText = @"
SELECT
colid,
name,
id,
xusertype,
CONVERT(BIT, (colstat & 1)) AS is_identity,
CONVERT(BIT, (colstat & 4)) AS is_computed,
length,
isnullable,
prec,
scale
FROM [dbo].syscolumns";

            var columns = new List<Column>();
            using (var reader = command.ExecuteReader())
            {
                // The catalog names differ from ColumnQuery (colid, id, xusertype, length, prec),
                // but they feed the same Column constructor arguments in the same order.
                int columnIdOrdinal = reader.GetOrdinal("colid");
                int nameOrdinal = reader.GetOrdinal("name");
                int objectIdOrdinal = reader.GetOrdinal("id");
                int dataTypeIdOrdinal = reader.GetOrdinal("xusertype");
                int isIdentityOrdinal = reader.GetOrdinal("is_identity");
                int isComputedOrdinal = reader.GetOrdinal("is_computed");
                int isNullableOrdinal = reader.GetOrdinal("isnullable");
                int maxLenOrdinal = reader.GetOrdinal("length");
                int precOrdinal = reader.GetOrdinal("prec");
                int scaleOrdinal = reader.GetOrdinal("scale");
                while (reader.Read())
                {
                    int columnId = Convert.ToInt32(reader[columnIdOrdinal]);
                    var name = string.Intern(reader[nameOrdinal].ToString());
                    int parentId = (int)reader[objectIdOrdinal];
                    int dataTypeId = Convert.ToInt32(reader[dataTypeIdOrdinal]);
                    bool isIdentity = Convert.ToBoolean(reader[isIdentityOrdinal]);
                    bool isComputed = Convert.ToBoolean(reader[isComputedOrdinal]);
                    bool isNullable = Convert.ToBoolean(reader[isNullableOrdinal]);
                    Int16 maxLength = Convert.ToInt16(reader[maxLenOrdinal]);
                    // Convert.ToInt16 throws on DBNull, so the DBNull test must come first. A NULL
                    // prec or scale is stored as -1.
                    Int16 precision = reader[precOrdinal] == DBNull.Value ? (Int16)(-1) : Convert.ToInt16(reader[precOrdinal]);
                    Int16 scale = reader[scaleOrdinal] == DBNull.Value ? (Int16)(-1) : Convert.ToInt16(reader[scaleOrdinal]);

                    var column = new Column(columnId, name, parentId, dataTypeId, isIdentity, isComputed, isNullable, maxLength, precision, scale);
                    columns.Add(column);
                }
            }

            return columns;
        }
    }
}
