/*
 * Turns a delete action into Oracle script for the target table chosen by the synchronization
 * direction. If every row of the comparison result is in the filtered view and is also included,
 * one plain DELETE is emitted, limited only by the target WHERE clause. Otherwise a DELETE text
 * with bind placeholders is held in a PL/SQL statement variable, and each included row gets an
 * EXECUTE IMMEDIATE line that supplies its key values. Rows whose key columns hold nulls need a
 * differently shaped WHERE clause, so one statement variable is built and cached for each distinct
 * set of such columns.
 */
using System.Linq;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle.ActionScripters
{
    public static class DeleteRowsScripter
    {
        [ActionScripter(typeof(DeleteRowsAction))]
        internal static void Script(PlSqlScripter scripter, DeleteRowsAction action)
        {
            var targetTable = action.TableComparisonResult.Settings.GetDirectedTargetTable(scripter.Direction);
            var tableResult = action.TableComparisonResult;

            using (var investigatedRowSet = tableResult.GetView(action.ResultTypeFilter))
            {
                // All three counts must match. For example, 500 rows in the result, 500 in the
                // view and 500 included means nothing is kept, so one DELETE replaces 500 per-row
                // statements; 500, 500 and 499 falls through to the per-row path.
                if (tableResult.RowCount == investigatedRowSet.RowCount && investigatedRowSet.RowCount == action.RowIncludeStatesFilter.IncludedRowCount)
                {
                    ScriptDeleteAll(scripter, targetTable, tableResult);
                    return;
                }

                // The same set is passed to every row's where-clause call below, and its contents
                // then decide which statement variable the row uses. It starts empty, so the
                // default variable is built for rows without such columns.
                var nullColumns = new Set<int>();
                var statementVariable = GetVariable(scripter, targetTable, tableResult, nullColumns);

                var statementVariableCache = new ColumnCache<PlSqlStatementVariable>();

                foreach (var rowResult in investigatedRowSet)
                {
                    if (action.RowIncludeStatesFilter[rowResult])
                    {
                        // The builder starts with a placeholder prefix, which is swapped for {0}
                        // once the values are in place.
                        var statementBuilder = new StringBuilderLineLimit(@"  EXECUTE IMMEDIATE statementXX USING ");
                        int charCount;
                        ScripterUtils.AppendWhereClauseValues(statementBuilder, rowResult, tableResult, nullColumns, scripter.SynchronizationSettings, out charCount);
                        statementBuilder.Append(";\r\n");
                        // Braces in row values are doubled so that the later composite-format
                        // pass, which fills {0} with the statement variable, keeps them literal.
                        statementBuilder.Replace("{", "{{");
                        statementBuilder.Replace("}", "}}");
                        // Removing exactly the placeholder's length and inserting {0} leaves the
                        // values text behind the new prefix.
                        statementBuilder.Remove(0, "  EXECUTE IMMEDIATE statementXX USING ".Length);
                        statementBuilder.Insert(0, @"  EXECUTE IMMEDIATE {0} USING ");

                        if (nullColumns.Count == 0)
                        {
                            scripter.AppendPlSql(statementBuilder.ToString(), new[] { statementVariable }, 3 + charCount + statementBuilder.NodeCount, targetTable.Schema);
                        }
                        else
                        {
                            PlSqlStatementVariable variable;
                            if (!statementVariableCache.TryGetValue(nullColumns, out variable))
                            {
                                variable = GetVariable(scripter, targetTable, tableResult, nullColumns);
                                // The key is copied because nullColumns is the same object for
                                // every row; storing it directly would let later rows change the
                                // cached key.
                                statementVariableCache[new Set<int>(nullColumns)] = variable;
                            }
                            scripter.AppendPlSql(statementBuilder.ToString(), new[] { variable }, 3 + charCount + statementBuilder.NodeCount, targetTable.Schema);
                        }
                    }
                }
            }
        }

        static PlSqlStatementVariable GetVariable(PlSqlScripter scripter, IHasConstraints targetTable, TableComparisonResult tableResult, Set<int> nullColumns)
        {
            var statementBuilder = new StringBuilderLineLimit(@"  statementXX := '");
            var tableNameString = GetTableName(scripter.SynchronizationSettings.ExcludeSchemaNames, targetTable);
            statementBuilder.Append("DELETE FROM ");
            statementBuilder.Append(tableNameString);
            ScripterUtils.AppendWhereClauseVariableText(statementBuilder, tableResult, scripter.Direction, nullColumns);
            // The assignment prefix is stripped, so the variable holds only the DELETE text.
            statementBuilder.Remove(0, "  statementXX := '".Length);
            return new PlSqlStatementVariable(statementBuilder.ToString());
        }

        static string GetTableName(bool excludeSchemaNames, IHasConstraints targetTable)
        {
            // With schema names excluded, only the object's own name is written, passed through
            // QualifyName; otherwise the fully qualified name is used.
            return excludeSchemaNames ? targetTable.Name.QualifyName() : targetTable.FullyQualifiedName;
        }

        static void ScriptDeleteAll(PlSqlScripter scripter, IHasConstraints targetTable, TableComparisonResult tableResult)
        {
            var statementBuilder = new StringBuilderLineLimit(@"DELETE FROM ");

            var tableNameString = GetTableName(scripter.SynchronizationSettings.ExcludeSchemaNames, targetTable);
            statementBuilder.Append(tableNameString);
            // A null target WHERE clause counts as empty and gives e.g. "DELETE FROM T;", while "X
            // > 1" gives "DELETE FROM T WHERE X > 1;".
            var whereClause = tableResult.Settings.TargetWhereClause ?? string.Empty;
            if (whereClause.Length > 0)
            {
                statementBuilder.Append(@" WHERE ");
                // The target WHERE clause is embedded as written, including
                // any quoted literals it contains.
                statementBuilder.Append(whereClause);
            }
            statementBuilder.Append(";\r\n");

            // This is sent as plain SQL rather than PL/SQL, since no statement variable is
            // involved.
            scripter.AppendSql(statementBuilder.ToString(), targetTable.Schema);
        }
    }
}
