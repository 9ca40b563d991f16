/*
 * Scripts inserts of source rows into the target table chosen by the direction. One INSERT text
 * with positional bind names is built once and held in a PL/SQL statement variable. Each included
 * row, optionally narrowed to listed row IDs, then gets an EXECUTE IMMEDIATE line whose USING list
 * gives one value per bind name, in the same column order. Values come first from
 * duplicate-replacement data and otherwise from the source cell. The datatype used to format each
 * value comes from the target column whenever the column exists on the target side.
 */
using System;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle.ActionScripters
{
    static class InsertRowsScripter
    {
        [ActionScripter(typeof(InsertRowsAction))]
        public static void Script(PlSqlScripter scripter, InsertRowsAction action)
        {
            var targetTable = action.TableComparisonResult.Settings.GetDirectedTargetTable(scripter.Direction);
            var tableResult = action.TableComparisonResult;
            var statementVariable = GetVariable(scripter.SynchronizationSettings, targetTable, tableResult);

            using (var investigatedRowSet = tableResult.GetView(action.ResultTypeFilter))
            {
                foreach (var rowResult in investigatedRowSet)
                {
                    // A null RowIDsFilter means no restriction by ID.
                    if (action.RowIncludeStatesFilter[rowResult] && (action.RowIDsFilter == null || action.RowIDsFilter.Contains(rowResult.ID)))
                    {
                        // Replacement values are keyed by column index. A found replacement is
                        // used even for a column outside ColumnIndices.
                        var replacementValues = action.DuplicateReplacementInfos.GetDuplicateReplacementValues(rowResult.ID);
                        var charCount = 0;
                        var statementBuilder = new StringBuilderLineLimit("  EXECUTE IMMEDIATE statementXX USING ");
                        for (var i = 0; i < tableResult.Settings.ColumnComparisonSettings.Count; i++)
                        {
                            var sourceColumnSettings = tableResult.Settings.ColumnComparisonSettings[i];

                            // The ROWID pseudo-column never gets a value, which matches
                            // GetVariable writing no placeholder for it.
                            if (sourceColumnSettings.SourceColumn?.Name != @"ROWID")
                            {
                                int addedLength;
                                // A column without a target side is formatted with its source
                                // column's datatype.
                                if (sourceColumnSettings.TargetColumn == null)
                                {
                                    var column = sourceColumnSettings.GetDirectedSourceColumn(scripter.Direction);
                                    var value = rowResult.CellResults[i].GetDirectedSourceValue(scripter.Direction);
                                    IComparable replacement;
                                    // A replacement wins. Otherwise the source value is used only
                                    // for columns listed in ColumnIndices, and other columns keep
                                    // whatever TryGetValue left in replacement.
                                    if (!replacementValues.TryGetValue(i, out replacement) && action.ColumnIndices.Contains(i))
                                    {
                                        replacement = value;
                                    }
                                    DatatypeUtils.AppendFormattedScriptValue(statementBuilder, replacement, column.Datatype.OracleType, scripter.SynchronizationSettings.EscapeNonASCII, scripter.SynchronizationSettings.RemoveControlCharacters, scripter.SynchronizationSettings.DbTimeZone, out addedLength);
                                }
                                else
                                {
                                    if (sourceColumnSettings.SourceColumn == null)
                                    {   //added column, not part of the query
                                        // GetVariable writes no placeholder for a column with no
                                        // source, so no value may be added here either, or the
                                        // USING list would shift out of line with the
                                        // placeholders.
                                        continue;
                                    }
                                    var column = sourceColumnSettings.GetDirectedTargetColumn(scripter.Direction);
                                    var value = rowResult.CellResults[i].GetDirectedSourceValue(scripter.Direction);
                                    IComparable replacement;
                                    if (!replacementValues.TryGetValue(i, out replacement) && action.ColumnIndices.Contains(i))
                                    {
                                        replacement = value;
                                    }
                                    DatatypeUtils.AppendFormattedScriptValue(statementBuilder, replacement, column.Datatype.OracleType, scripter.SynchronizationSettings.EscapeNonASCII, scripter.SynchronizationSettings.RemoveControlCharacters, scripter.SynchronizationSettings.DbTimeZone, out addedLength);
                                }
                                // charCount adds each formatted value's length plus one and feeds
                                // the size passed to AppendPlSql.
                                charCount += addedLength + 1;
                                statementBuilder.AppendLineBreak(@", ");
                            }
                        }
                        // Drops the trailing ", " left after the last value.
                        statementBuilder.RemoveLast(2);
                        statementBuilder.Append(";\r\n");
                        statementBuilder.Replace("{", "{{");
                        statementBuilder.Replace("}", "}}");
                        // Swaps the placeholder prefix for {0}, which the format pass fills with
                        // the statement variable. Braces in values were doubled just above so they
                        // survive that pass.
                        statementBuilder.Remove(0, "  EXECUTE IMMEDIATE statementXX USING ".Length);
                        statementBuilder.Insert(0, @"  EXECUTE IMMEDIATE {0} USING ");
                        scripter.AppendPlSql(statementBuilder.ToString(), new[] { statementVariable }, 1 + 1 + charCount + statementBuilder.NodeCount, targetTable.Schema);
                    }
                }
            }
        }

        /// <summary>
        /// Example: settings for columns A, ROWID and B with a column list give "INSERT INTO
        /// &lt;table&gt; (&lt;A&gt;,&lt;B&gt;) VALUES (:0, :2)". Bind names are the setting
        /// indices, so skipped columns leave gaps in the numbering.
        /// </summary>
        static PlSqlStatementVariable GetVariable(SynchronizationSettings synchronizationSettings, IHasConstraints targetTable, TableComparisonResult tableResult)
        {
            var statementBuilder = new StringBuilderLineLimit("  statementXX := '");
            statementBuilder.Append("INSERT INTO ");
            var tableName = synchronizationSettings.ExcludeSchemaNames ? targetTable.Name.QualifyName() : targetTable.FullyQualifiedName;
            statementBuilder.Append(tableName);
            // The column list is written when the settings ask for it, or when fewer columns are
            // compared than the target table has, so the VALUES list does not have to cover every
            // target column.
            if (synchronizationSettings.AlwaysUseColumnNames || tableResult.Settings.ColumnComparisonSettings.Count < targetTable.Columns.Count)
            {
                statementBuilder.Append(" (");
                foreach (var columnSettings in tableResult.Settings.ColumnComparisonSettings)
                {
                    if (columnSettings.SourceColumn == null || columnSettings.SourceColumn.Name == @"ROWID")
                    {
                        continue;
                    }
                    // The target name is preferred; the source name is used only for a column
                    // missing on the target.
                    var targetName = columnSettings.TargetColumn == null ? null : columnSettings.TargetColumn.FullyQualifiedName;
                    var sourceName = columnSettings.SourceColumn == null ? null : columnSettings.SourceColumn.FullyQualifiedName;
                    statementBuilder.Append(targetName ?? sourceName);
                    statementBuilder.AppendLineBreak(",");
                }
                // Removes the trailing comma before the list is closed.
                statementBuilder.RemoveLast(1);
                statementBuilder.AppendLineBreak(")");
            }
            statementBuilder.Append(" VALUES (");
            for (var i = 0; i < tableResult.Settings.ColumnComparisonSettings.Count; i++)
            {
                if (tableResult.Settings.ColumnComparisonSettings[i].SourceColumn != null && tableResult.Settings.ColumnComparisonSettings[i].SourceColumn.Name != @"ROWID")
                {
                    statementBuilder.Append(@":");
                    statementBuilder.Append(i);
                    statementBuilder.AppendLineBreak(@", ");
                }
            }
            // Removes the trailing ", " after the last placeholder.
            statementBuilder.RemoveLast(2);
            statementBuilder.Append(@")");
            // The assignment prefix is stripped, so the variable holds only the INSERT text.
            statementBuilder.Remove(0, "  statementXX := '".Length);
            return new PlSqlStatementVariable(statementBuilder.ToString());
        }
    }
}
