/*
 * Builds the PL/SQL script for an update action. One UPDATE statement is stored in a statement
 * variable, with bind placeholders :0, :1, … for the updated columns followed by the where-clause
 * values. Each selected row then becomes an EXECUTE IMMEDIATE line that binds that row's values to
 * the variable. When the where-clause step reports null key columns for a row, the row needs
 * different WHERE text. A separate statement variable is therefore created for each distinct set
 * of null columns and cached. The column filters in Script and GetVarable must match, so that the
 * USING values line up with the placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle.ActionScripters
{
    internal static class UpdateRowsScripter
    {
        [ActionScripterAttribute(typeof(UpdateRowsAction))]
        public static void Script(PlSqlScripter scripter, UpdateRowsAction action)
        {
            var targetTable = SynchronizationUtils.GetDirectedTargetTable(action.TableComparisonResult.Settings, scripter.Direction);
            var tableResult = action.TableComparisonResult;
            // This one set instance is shared by every row: each row passes it to
            // AppendWhereClauseValues, and its contents decide which statement variable the row
            // uses.
            var nullColumns = new Set<int>();

            // Built while nullColumns is still empty, so it serves rows that report no null
            // columns.
            var startingVariable = GetVarable(scripter, targetTable, tableResult, action, nullColumns);
            var statementVariables = new ColumnCache<PlSqlStatementVariable>();

            using (var rows = tableResult.GetView(action.ResultTypeFilter))
            {
                foreach (var row in rows)
                {
                    // A row is skipped if its state is not included. A null RowIDsFilter means no
                    // filtering by ID.
                    if (!action.RowIncludeStatesFilter[row]) 
                        continue;
                    if (action.RowIDsFilter != null && !action.RowIDsFilter.Contains(row.ID)) 
                        continue;
                    
                    // For columns listed in this row's replacement map, the replacement value is
                    // bound instead of the directed source value.
                    var duplicateReplacementValues = ScripterUtils.GetDuplicateReplacementValues(action.DuplicateReplacementInfos, row.ID);

                    // The placeholder prefix is included while the values are appended, so the
                    // line-limiting builder counts its width. It is swapped for the real prefix
                    // only after the braces have been escaped.
                    var stmtText = new StringBuilderLineLimit("  EXECUTE IMMEDIATE statementXX USING ");
                    var currentStatementTextLength = 0;

                    // Go through columns updating rows with new data
                    foreach (var colIndex in action.ColumnIndices)
                    {
                        var colSettings = tableResult.Settings.ColumnComparisonSettings[colIndex];

                        var directedTargetColumn = colSettings.TargetColumn;
                        var directedSourceColumn = colSettings.SourceColumn;
                        var directedUpdateColumn = SynchronizationUtils.GetDirectedTargetColumn(colSettings, scripter.Direction);
                        var directedSourceValue = SynchronizationUtils.GetDirectedSourceValue(row.CellResults[colIndex], scripter.Direction);
                        IComparable updateValue;
                        if (!duplicateReplacementValues.TryGetValue(colIndex, out updateValue))
                        {
                            updateValue = directedSourceValue;
                        }

                        int length;
                        // This mirrors GetVarable: a column that has a target but no source gets
                        // neither a SET entry nor a bound value, so the positions of the remaining
                        // values still match :0, :1, ….
                        if (directedTargetColumn is object)
                        {
                            if (directedSourceColumn is null)
                            {
                                continue;
                            }

                            DatatypeUtils.AppendFormattedScriptValue(stmtText, updateValue, directedUpdateColumn.Datatype.OracleType, scripter.SynchronizationSettings.EscapeNonASCII, scripter.SynchronizationSettings.RemoveControlCharacters, scripter.SynchronizationSettings.DbTimeZone, out length);
                        }
                        else
                        {
                            // With no target column, the value is formatted using the datatype of
                            // the directed source column, which is also the column GetVarable
                            // names in SET.
                            var nonDirectedSourceColumn = SynchronizationUtils.GetDirectedSourceColumn(colSettings, scripter.Direction);

                            DatatypeUtils.AppendFormattedScriptValue(stmtText, updateValue, nonDirectedSourceColumn.Datatype.OracleType, scripter.SynchronizationSettings.EscapeNonASCII, scripter.SynchronizationSettings.RemoveControlCharacters, scripter.SynchronizationSettings.DbTimeZone, out length);
                        }

                        currentStatementTextLength += length + 1; // An extra 1 to account for the comma
                        stmtText.AppendLineBreak(", ");
                    }

                    // Now add where clause
                    ScripterUtils.AppendWhereClauseValues(stmtText, row, tableResult, nullColumns, scripter.SynchronizationSettings, out var addedLength);
                    currentStatementTextLength += addedLength;

                    stmtText.Append(";\r\n");

                    // Literal braces in the data are doubled so that the {0} inserted just below
                    // is the only format placeholder. Doing this before the insert keeps {0}
                    // itself from being escaped.
                    stmtText.Replace("{", "{{");
                    stmtText.Replace("}", "}}");

                    // Removes exactly the placeholder prefix written when the builder was created.
                    stmtText.Remove(0, "  EXECUTE IMMEDIATE statementXX USING ".Length);
                    stmtText.Insert(0, "  EXECUTE IMMEDIATE {0} USING ");

                    if (nullColumns.Count == 0)
                    {
                        // Rows without null columns all share the starting variable.
                        scripter.AppendPlSql(stmtText.ToString(), new[] { startingVariable }, 2 + currentStatementTextLength + stmtText.NodeCount, targetTable.Schema);
                    }
                    else
                    {
                        PlSqlStatementVariable statementVariable;
                        if (!statementVariables.TryGetValue(nullColumns, out statementVariable))
                        {
                            statementVariable = GetVarable(scripter, targetTable, tableResult, action, nullColumns);
                            // The cache key is stored as a copy because the nullColumns instance
                            // is passed to AppendWhereClauseValues again for the next row.
                            statementVariables[new Set<int>(nullColumns)] = statementVariable;
                        }

                        scripter.AppendPlSql(stmtText.ToString(), new[] { statementVariable }, 3 + addedLength + stmtText.NodeCount, targetTable.Schema);
                    }
                }
            }
        }

        /// <summary>
        /// Produces the text of the UPDATE statement, without the assignment prefix that the
        /// builder starts with. The WHERE part is chosen by nullColumns, so two rows with the same
        /// null columns can share one variable.
        /// </summary>
        private static PlSqlStatementVariable GetVarable(PlSqlScripter scripter, IHasConstraints targetTable, TableComparisonResult tableResult, UpdateRowsAction action, Set<int> nullColumns)
        {
            var stmtVariable = new StringBuilderLineLimit("  statementXX := '");

            // When ExcludeSchemaNames is set, only the qualified table name is written; otherwise
            // the fully qualified name is used.
            var targetTableName = scripter.SynchronizationSettings.ExcludeSchemaNames ? StringUtils.QualifyName(targetTable.Name) : targetTable.FullyQualifiedName;

            stmtVariable.Append("UPDATE ");
            stmtVariable.Append(targetTableName);
            stmtVariable.Append(" SET ");

            // Counts only the columns actually written, so skipped columns leave no gaps. For
            // updated columns A and B the text is "UPDATE T SET A=:0, B=:1".
            var aliasCount = 0;
            foreach (var colIndex in action.ColumnIndices)
            {
                var directedColumn = tableResult.Settings.ColumnComparisonSettings[colIndex].TargetColumn;
                if (directedColumn is null)
                {
                    var nonDirectedColumn = SynchronizationUtils.GetDirectedSourceColumn(tableResult.Settings.ColumnComparisonSettings[colIndex], scripter.Direction);
                    // The surrounding double quotes are trimmed from this column name, unlike the
                    // target-column branch.
                    stmtVariable.Append(nonDirectedColumn.FullyQualifiedName.Trim('"'));
                }
                else
                {
                    if (tableResult.Settings.ColumnComparisonSettings[colIndex].SourceColumn is null)
                    {
                        continue;
                    }

                    var directedColumn2 = SynchronizationUtils.GetDirectedTargetColumn(tableResult.Settings.ColumnComparisonSettings[colIndex], scripter.Direction);
                    stmtVariable.Append(directedColumn2.FullyQualifiedName);
                }

                stmtVariable.Append('=');
                stmtVariable.Append(":");
                stmtVariable.Append(aliasCount);
                aliasCount++;

                stmtVariable.AppendLineBreak(", ");
            }

            // Drops the ", " left by the last column before the WHERE text is appended.
            stmtVariable.RemoveLast(2);

            ScripterUtils.AppendWhereClauseVariableText(stmtVariable, tableResult, scripter.Direction, nullColumns);
            // The removed length includes the opening quote of the prefix.
            stmtVariable.Remove(0, "  statementXX := '".Length);
            return new PlSqlStatementVariable(stmtVariable.ToString());
        }
    }
}
