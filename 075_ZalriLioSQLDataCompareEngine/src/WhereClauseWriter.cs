using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// This is a utility class whose sole purpose is to turn a list of column names and a row into a string representation 
    /// to be used in an SQL WHERE clause.  It is here to simplify the code in SQLStatementWriter which formerly contained 
    /// these methods.
    /// </summary>
    static class WhereClauseWriter
    {
        /// <summary>
        /// Builds a WHERE fragment by appending whereStrings[i] before the value of the i-th field
        /// pair, then any trailing string. whereStrings must hold at least as many entries as pairs
        /// consumed, or indexing throws.
        /// </summary>
        internal static string WhereClause(IWriterBase writer, IEnumerable<FieldPair> fieldPairs, Row row, bool runOnTwo, IList<string> whereStrings, bool repeatedKeys, ZalriLio.DalbeBex.Engine.IDatabaseObject target)
        {
            var sb = new StringBuilder(1024);
            int idx = 0;
            foreach (var fieldPair in fieldPairs)
            {
                // Without repeated keys, the first non-matching pair ends the clause; with them, a
                // pair whose prefix is empty is skipped but still consumes its whereStrings slot.
                if (!fieldPair.Matching)
                {
                    if (!repeatedKeys)
                    {
                        break;
                    }
                    else if (whereStrings[idx].Length == 0)
                    {
                        idx++;
                        continue;
                    }
                }
                sb.Append(whereStrings[idx]);

                // Rows present only in the second database always read side two, rows only in the
                // first always side one; otherwise runOnTwo decides. && binds tighter than ||.
                bool useTwo = runOnTwo && row.Type != Row.RowType.In1 || row.Type == Row.RowType.In2;
                var obj = useTwo ? row.Values[fieldPair.OrdinalInResults2] : row.Values[fieldPair.OrdinalInResults1];

                if (obj == null)
                {
                    // NULL never equals anything in SQL, so IS NULL is required to match it.
                    sb.Append(" IS NULL");
                }
                else
                {
                    var castIt = fieldPair.NeedsCast(useTwo);
                    var field = fieldPair.Field(useTwo).Field;
                    // Field can be a CLR field - where the column name used other than what the
                    // underlying datatype is. Check if we need to write the value out as a string
                    // rather than as str.ToSqlChars() - we care about things like geometry and
                    // geography which must be restored with the STGeomFromText method.
                    bool writeAsText =  SqlWriter.ShouldWriteClrAsText(writer, field);

                    // Spatial types are UDTs and cannot be compared with =, so call the
                    // .STEquals(..) method.
                    if ((field.TypeName == "geometry" || field.TypeName == "geography") &&
                        obj is CLR && ((CLR) obj).HasText)
                    {
                        sb.Append(".STEquals(");
                        SqlWriter.SqlValue(sb, obj, castIt, writeAsText);
                        sb.Append(")=1");
                    }
                    else
                    {
                        var str = obj as string;

                        if (str != null &&
                            LargeValueWriter.NeedsToBeWrittenOutInMoreThanOneBatch(writer, obj, fieldPair, useTwo, target))
                        {
                            // Long strings that are written out in more than one batch are matched
                            // with the LIKE predicate on an escaped prefix of at most 3999 characters.
                            obj = EscapeLikePrefix(str) + "%";
                            sb.Append(" LIKE ");
                        }
                        else
                        {
                            sb.Append(" = ");
                        }

                        // Non-Unicode values that need a cast are collated and cast to the column
                        // type; a DefinedSize of zero or less means a max type, e.g. varchar(max).
                        if (castIt && !fieldPair.IsUnicode(useTwo))
                        {
                            sb.Append("cast(");
                            SqlWriter.SqlValue(sb, obj, castIt, writeAsText);
                            sb.Append(" COLLATE ");
                            sb.Append(field.Collation);
                            sb.Append(" as ");
                            sb.Append(TypeMapping.GetSqlTypeName(field));

                            sb.Append("(");
                            sb.Append(field.DefinedSize <= 0 ? "max" : field.DefinedSize.ToString());
                            sb.Append("))");
                        }
                        else
                        {
                            SqlWriter.SqlValue(sb, obj, castIt, writeAsText);
                        }
                    }
                }
                

                idx++;
            }

            // Appends the trailing text after the last consumed pair, such as a closing part of
            // the clause.
            if (whereStrings.Count > idx)
            {
                sb.Append(whereStrings[idx]);
            }
            return sb.ToString();
        }

        private const int MaxLikeStatementLength = 4000;

        private static string EscapeLikePrefix(string str)
        {
            var sb = new StringBuilder(MaxLikeStatementLength);
            foreach (char c in str)
            {
                string part = c == '%' || c == '_' || c == '[' ? "[" + c + "]" : c.ToString();
                if (sb.Length + part.Length > MaxLikeStatementLength - 1)
                {
                    break;
                }
                sb.Append(part);
            }
            return sb.ToString();
        }
    }
}
