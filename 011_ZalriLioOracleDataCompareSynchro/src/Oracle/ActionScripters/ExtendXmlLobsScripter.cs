/*
 * Writes XML columns whose source value is at least one LOB block long. Each such value is built
 * up through a scratch table. The table is created once per action and given a single row holding
 * an empty CLOB. The value is then appended block by block to a LOB variable. A PL/SQL block reads
 * the CLOB from the scratch table, copies it to a temporary LOB and updates the target row with
 * XMLTYPE of it. The scratch table is truncated after each value and dropped after the last row.
 */
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle.ActionScripters
{
    static class ExtendXmlLobsScripter
    {
        internal const string TempColumnName = "templob";

        /// <summary>
        /// The name is built in the table's schema from a fixed prefix plus the table name's hash
        /// code as eight uppercase hex digits.
        /// </summary>
        internal static string TempTableNameFor(ITableObject table)
        {
            return StringUtils.BuildFullyQualifiedName(table.Schema, "ZALRILIO_TEMP_XML_" + table.Name.GetHashCode().ToString("X8"));
        }

        [ActionScripter(typeof(ExtendXmlLobsAction))]
        public static void Script(PlSqlScripter scripter, ExtendXmlLobsAction action)
        {
            var tableResult = action.TableComparisonResult;
            var settings = action.SynchronizationSettings;
            var tempTableName = TempTableNameFor(tableResult.Settings.GetDirectedTargetTable(scripter.Direction));
            // Tracks whether the scratch table exists, so CREATE runs once and DROP runs only if
            // CREATE did.
            var hadXmllob = false;

            using (var investigatedRowSet = tableResult.GetView(action.ResultTypeFilter))
            {
                foreach (var investigatedRow in investigatedRowSet)
                {
                    if (action.RowIncludeStatesFilter[investigatedRow])
                    {
                        foreach (var columnIndex in action.ColumnIndices)
                        {
                            var targetColumn = tableResult.Settings.ColumnComparisonSettings[columnIndex].GetDirectedTargetColumn(scripter.Direction);
                            var nationalCharset = DatatypeUtils.IsNationalCharset(targetColumn.Datatype.OracleType);
                            var lobVariable = new PlSqlLobVariable(targetColumn, investigatedRow, tableResult);

                            var lobResult = investigatedRow.CellResults[columnIndex];
                            var sourceLob = lobResult.GetDirectedSourceValue(scripter.Direction) as Lob;
                            var sourceXml = lobResult.GetDirectedSourceValue(scripter.Direction) as ComparableOracleXml;
                            if (sourceLob != null || sourceXml != null)
                            {
                                object value = sourceLob == null ? sourceXml.Value : (object)sourceLob.Value;
                                // Unlike ExtendLobsScripter, appending starts at offset 0, so the
                                // whole value goes through the LOB variable.
                                var blockIndex = 0;
                                var lobLength = sourceLob == null ? sourceXml.Length : sourceLob.Length;
                                // Values shorter than one block are not handled here.
                                if (lobLength >= DatatypeUtils.LobBlockSize)
                                {
                                    if (!hadXmllob)
                                    {
                                        scripter.AppendSql("CREATE TABLE " + tempTableName + " (id INT, " + TempColumnName + " CLOB);\r\n/\r\n", null);
                                        hadXmllob = true;
                                    }

                                    // After the truncate below, this insert leaves exactly one row
                                    // with id 1. The SELECT INTO further down needs that, because
                                    // a second row would make it fail with too many rows.
                                    scripter.AppendSql("DECLARE\r\nBEGIN\r\n    INSERT INTO " + tempTableName + " VALUES(1, EMPTY_CLOB());\r\nEND;\r\n/\r\n", null);

                                    // With block size B and a length of 2.5B, this writes APPEND
                                    // lines for offsets 0, B and 2B.
                                    while (blockIndex < lobLength)
                                    {
                                        var builder = new StringBuilderLineLimit("  DBMS_LOB.APPEND(lobXX, ");
                                        int outLength;
                                        DatatypeUtils.AppendLobValueToScript(builder, value, blockIndex, DatatypeUtils.LobBlockSize, nationalCharset, scripter.SynchronizationSettings.EscapeNonASCII, scripter.SynchronizationSettings.RemoveControlCharacters, out outLength);
                                        builder.Append(");\r\n");
                                        blockIndex += DatatypeUtils.LobBlockSize;
                                        builder.Replace("{", "{{");
                                        builder.Replace("}", "}}");
                                        CorrectStartLine(builder);
                                        builder.Remove(0, "  DBMS_LOB.APPEND(lobXX, ".Length);
                                        builder.Insert(0, @"  DBMS_LOB.APPEND({0}, ");

                                        scripter.AppendPlSql(builder.ToString(), new[] { lobVariable }, outLength + 2 + 1 + 1 + 1 + builder.NodeCount, targetColumn.Parent.Schema);
                                    }

                                    // The row's WHERE text is built with the settings'
                                    // synchronization direction, while the rest of the method uses
                                    // scripter.Direction.
                                    var whereString = ScripterUtils.GetWhereClauseStatementText(investigatedRow, tableResult, settings.SynchronizationDirection, settings);

                                    // The CLOB is copied into a session-duration temporary LOB,
                                    // and XMLTYPE then converts that copy for the UPDATE.
                                    scripter.AppendSql(
                                        "DECLARE\r\n" +
                                            "    lob CLOB;\r\n" +
                                            "    lob2 CLOB;\r\n" +
                                            "BEGIN\r\n" +
                                            "    SELECT " + TempColumnName + " INTO lob FROM " + tempTableName + " WHERE id = 1;\r\n" +
                                            "    DBMS_LOB.CREATETEMPORARY(lob2, false, dbms_lob.session);\r\n" +
                                            "    DBMS_LOB.COPY(lob2, lob, DBMS_LOB.GETLENGTH(lob), 1, 1);\r\n" +
                                            "    UPDATE " + targetColumn.Parent.FullyQualifiedName +
// ReSharper disable SpecifyACultureInStringConversionExplicitly
                                            " set " + targetColumn.FullyQualifiedName + " = XMLTYPE(lob2) " + whereString + ";\r\n" +
// ReSharper restore SpecifyACultureInStringConversionExplicitly
                                        "END;\r\n" +
                                        "/\r\n", null);
                                    // Truncating empties the scratch table so the next value's
                                    // insert again yields a single row.
                                    scripter.AppendSql("TRUNCATE TABLE " + tempTableName + ";\r\n/\r\n", null);
                                }
                            }
                        }
                    }
                }
            }

            if (hadXmllob)
            {
                // Every statement for the scratch table is passed a null schema.
                scripter.AppendSql("DROP TABLE " + tempTableName + ";\r\n/\r\n", null);
            }
        }

        /// <summary>
        /// This is the same rewrite as in ExtendLobsScripter: "APPEND(lobXX,  ||" becomes
        /// "APPEND(lobXX,", which removes a leading concatenation operator. It must run before the
        /// placeholder prefix is removed.
        /// </summary>
        static void CorrectStartLine(StringBuilderLineLimit line)
        {
            var incorrectStart = @"  DBMS_LOB.APPEND(lobXX,  ||";
            var correctStart = @"  DBMS_LOB.APPEND(lobXX,  ";
            line.Replace(incorrectStart, correctStart.Remove(correctStart.Length - "||".Length));
        }
    }
}
