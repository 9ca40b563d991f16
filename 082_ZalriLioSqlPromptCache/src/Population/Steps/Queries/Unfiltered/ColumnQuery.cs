/*
 * Reads column rows from the sys catalog into Column objects, one per row, ordered by owning
 * object id and then by column id. A caller may set a linked-server qualifier before Execute, and
 * that qualifier is prefixed to the catalog view name. The constructor flag picks sys.columns or
 * sys.all_columns. Execute overwrites the command text, drains the reader fully and returns the
 * finished list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class ColumnQuery : BaseQuery<Column>
    {
        /// <summary>
        /// When true, the query reads sys.all_columns instead of sys.columns.
        /// </summary>
        private readonly bool _includeSysObjects;
        /// <summary>
        /// This stays null until SetLinkedServerQualifier runs. string.Format writes a null
        /// argument as an empty string, so an unset qualifier leaves "sys." with nothing in front
        /// of it.
        /// </summary>
        private LinkedServerQualifier _qualifier;

        public ColumnQuery(bool includeSysObjects)
        {
            _includeSysObjects = includeSysObjects;
        }

        public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
        {
            _qualifier = qualifier;
        }

        public override ICollection<Column> Execute(IDbCommand command)
        {
            // {0} is the qualifier and {1} is this prefix. For example, with no qualifier and
            // includeSysObjects true, the FROM clause becomes "sys.all_columns c"; with the flag
            // false it is "sys.columns c".
            var searchPrefix = _includeSysObjects ? "all_" : string.Empty;
            command.CommandText = string.Format(@"
SELECT
c.column_id,
c.name,
c.object_id,
c.user_type_id,
c.is_identity,
c.is_computed,
c.max_length,
c.is_nullable,
c.[precision],
c.scale
FROM {0}sys.{1}columns c
ORDER BY c.object_id, c.column_id", _qualifier, searchPrefix);

            var columns = new List<Column>();
            using (var reader = command.ExecuteReader())
            {
                // Ordinals are looked up once by name so the loop can read by index. The names
                // must match the SQL column names exactly, so renaming a selected column breaks
                // these lookups.
                int columnIdOrdinal = reader.GetOrdinal("column_id");
                int nameOrdinal = reader.GetOrdinal("name");
                int objectIdOrdinal = reader.GetOrdinal("object_id");
                int dataTypeIdOrdinal = reader.GetOrdinal("user_type_id");
                int isIdentityOrdinal = reader.GetOrdinal("is_identity");
                int isComputedOrdinal = reader.GetOrdinal("is_computed");
                int isNullableOrdinal = reader.GetOrdinal("is_nullable");
                int maxLenOrdinal = reader.GetOrdinal("max_length");
                int precOrdinal = reader.GetOrdinal("precision");
                int scaleOrdinal = reader.GetOrdinal("scale");

                while (reader.Read())
                {
                    int columnId = Convert.ToInt32(reader[columnIdOrdinal]);
                    // string.Intern makes equal names, such as one column name repeated across
                    // many tables, share a single string instance.
                    var name = string.Intern(reader[nameOrdinal].ToString());
                    // A direct unbox needs object_id to arrive as a 32-bit int. The other fields
                    // go through Convert, which accepts any convertible type. A NULL in any of
                    // these numeric or flag fields makes the cast or conversion throw.
                    int parentId = (int)reader[objectIdOrdinal];
                    int dataTypeId = Convert.ToInt32(reader[dataTypeIdOrdinal]);
                    bool isIdentity = Convert.ToBoolean(reader[isIdentityOrdinal]);
                    bool isComputed = Convert.ToBoolean(reader[isComputedOrdinal]);
                    bool isNullable = Convert.ToBoolean(reader[isNullableOrdinal]);
                    Int16 maxLength = Convert.ToInt16(reader[maxLenOrdinal]);
                    Int16 precision = Convert.ToInt16(reader[precOrdinal]);
                    Int16 scale = Convert.ToInt16(reader[scaleOrdinal]);

                    var column = new Column(columnId, name, parentId, dataTypeId, isIdentity, isComputed, isNullable, maxLength, precision, scale);
                    columns.Add(column);
                }
            }

            return columns;
        }
    }
}
