/*
 * Appends the rest of long source LOB or XML values to target LOB variables, with one
 * DBMS_LOB.APPEND call per block of DatatypeUtils.LobBlockSize characters. For every included row
 * in the filtered view and every listed column, the value is read from the directed source side
 * and split into blocks. Each block becomes a PL/SQL line bound to a LOB variable for that row and
 * column.
 */
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle.ActionScripters
{
    static class ExtendLobsScripter
    {
        [ActionScripter(typeof(ExtendLobsAction))]
        public static void Script(PlSqlScripter scripter, ExtendLobsAction action)
        {
            var tableResult = action.TableComparisonResult;
            using (var investigatedRowSet = tableResult.GetView(action.ResultTypeFilter))
            {
                foreach (var investigatedRow in investigatedRowSet)
                {
                    if (action.RowIncludeStatesFilter[investigatedRow])
                    {
                        foreach (var columnIndex in action.ColumnIndices)
                        {
                            // The target column supplies the datatype, which decides
                            // national-charset literal handling, and also the schema the line is
                            // scripted against.
                            var targetColumn = tableResult.Settings.ColumnComparisonSettings[columnIndex].GetDirectedTargetColumn(scripter.Direction);
                            var nationalCharset = DatatypeUtils.IsNationalCharset(targetColumn.Datatype.OracleType);
                            var lobVariable = new PlSqlLobVariable(targetColumn, investigatedRow, tableResult);

                            var lobResult = investigatedRow.CellResults[columnIndex];
                            var sourceLob = lobResult.GetDirectedSourceValue(scripter.Direction) as Lob;
                            var sourceXml = lobResult.GetDirectedSourceValue(scripter.Direction) as ComparableOracleXml;
                            // Cells that hold neither a Lob nor an XML value are skipped.
                            if (sourceLob != null || sourceXml != null)
                            {
                                object value = sourceLob == null ? sourceXml.Value : (object)sourceLob.Value;
                                // Appending starts at the second block, so the first LobBlockSize
                                // characters are never appended here. With block size B and a
                                // length of 2.5B, APPEND lines are written for offsets B and 2B;
                                // any length up to B writes none.
                                var blockIndex = DatatypeUtils.LobBlockSize;
                                var lobLength = sourceLob == null ? sourceXml.Length : sourceLob.Length;
                                while (blockIndex < lobLength)
                                {
                                    var builder = new StringBuilderLineLimit("  DBMS_LOB.APPEND(lobXX, ");
                                    int outLength;
                                    DatatypeUtils.AppendLobValueToScript(builder, value, blockIndex, DatatypeUtils.LobBlockSize, nationalCharset, scripter.SynchronizationSettings.EscapeNonASCII, scripter.SynchronizationSettings.RemoveControlCharacters, out outLength);
                                    builder.Append(");\r\n");
                                    blockIndex += DatatypeUtils.LobBlockSize;
                                    builder.Replace("{", "{{");
                                    builder.Replace("}", "}}");
                                    // This must run while the placeholder prefix is still present,
                                    // because the text it matches begins with that prefix.
                                    CorrectStartLine(builder);
                                    builder.Remove(0, "  DBMS_LOB.APPEND(lobXX, ".Length);
                                    // The later format pass fills {0} with the LOB variable;
                                    // braces in the data were doubled above so they survive it.
                                    builder.Insert(0, @"  DBMS_LOB.APPEND({0}, ");

                                    scripter.AppendPlSql(builder.ToString(), new[] { lobVariable }, outLength + 2 + 1 + 1 + 1 + builder.NodeCount, targetColumn.Parent.Schema);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns "APPEND(lobXX,  ||" into "APPEND(lobXX,", dropping the leading concatenation
        /// operator and its spacing when the formatted value begins with one; any other start is
        /// left unchanged.
        /// </summary>
        static void CorrectStartLine(StringBuilderLineLimit line)
        {
            var incorrectStart = @"  DBMS_LOB.APPEND(lobXX,  ||";
            var correctStart = @"  DBMS_LOB.APPEND(lobXX,  ";
            // The replacement text is correctStart without its last two characters, which are the
            // two trailing spaces.
            line.Replace(incorrectStart, correctStart.Remove(correctStart.Length - "||".Length));
        }
    }
}
