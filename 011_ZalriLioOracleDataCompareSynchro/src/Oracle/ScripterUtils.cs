/*
 * Builds WHERE clauses that pick out one compared row by its comparison-key columns, in either of
 * two forms. One form writes bind placeholders :w0, :w1 and so on, with the values to bind written
 * separately. The other writes the values as literals. Both walk ColumnComparisonSettings in order
 * and use IS NULL for null key values, so the placeholder clause depends on the null-column set
 * that AppendWhereClauseValues fills. When no key columns exist and none is required, ROWID serves
 * as the key. GetDuplicateReplacementValues hands out substitute values for duplicate rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle
{
    static class ScripterUtils
    {
        /// <summary>
        /// Placeholders are numbered only for non-null key columns. For example, key columns A, B
        /// and C with B in nullColumns give A=:w0 AND B IS NULL AND C=:w1.
        /// </summary>
        public static void AppendWhereClauseVariableText(StringBuilderLineLimit text,
                                                 TableComparisonResult tableComparisonResult,
                                                 SynchronizationDirection direction,
                                                 Set<int> nullColumns)
        {
            text.AppendLineBreak(" WHERE ");

            int parameterCount = 0;

            bool foundWhereClause = false;
            //Since we already will have bound the parameters when checking the table all we need is the where-clause itself.
            //We need to bind ALL the parameters, even though they are not used in some cases (don't ask)
            for (int i = 0; i < tableComparisonResult.Settings.ColumnComparisonSettings.Count; i++)
            {
                ReadOnlyColumnComparisonSettings columnResult = tableComparisonResult.Settings.ColumnComparisonSettings[i];
                if (columnResult.ComparisonKey)
                {
                    foundWhereClause = true;

                    IColumn targetColumn = SynchronizationUtils.GetDirectedTargetColumn(columnResult, direction);
                    text.Append(targetColumn.FullyQualifiedName);

                    if (nullColumns.Contains(i))
                    {
                        text.Append(" IS NULL");
                    }
                    else
                    {
                        text.Append("=:w");
                        text.Append(parameterCount);
                        parameterCount++;
                    }
                    text.AppendLineBreak(" AND ");
                }
            }

            // With no key column and none required, the clause is ROWID=:w0, since no placeholder
            // was numbered before it. When key columns were written, the trailing " AND " is cut.
            if (!foundWhereClause && !tableComparisonResult.Settings.RequiresComparisonKey)
            {
                text.Append("ROWID");
                text.Append("=:w");
                text.Append(parameterCount);
            }
            else
            text.RemoveLast(" AND ".Length);
        }


        /// <summary>
        /// Gives the same clause shape with the values written as literals. It takes the source
        /// value for source-only rows and the target value otherwise, and discards the node count
        /// that formatting reports.
        /// </summary>
        public static void AppendWhereClauseStatementText(StringBuilderLineLimit text,
                                                  RowComparisonResult rowComparisonResult,
                                                  TableComparisonResult tableComparisonResult,
                                                  SynchronizationDirection direction,
                                                  SynchronizationSettings settings)
        {
            text.AppendLineBreak(" WHERE ");

            int resultValueIndex = 0;
            foreach (ReadOnlyColumnComparisonSettings columnResult in tableComparisonResult.Settings.ColumnComparisonSettings)
            {
                if (columnResult.ComparisonKey)
                {
                    IColumn targetColumn = SynchronizationUtils.GetDirectedTargetColumn(columnResult, direction);
                    text.Append(targetColumn.FullyQualifiedName);
                    // CellResults is indexed by position in ColumnComparisonSettings, because
                    // resultValueIndex advances for every column, key or not.
                    CellComparisonResult cellResult = rowComparisonResult.CellResults[resultValueIndex];

                    IComparable value = (rowComparisonResult.ComparisonResultType == RowComparisonResultType.SourceOnly) ? cellResult.SourceValue : cellResult.TargetValue;
                    if (value == null)
                    {
                        text.Append(" IS NULL");
                    }
                    else
                    {
                        text.Append('=');
                        int ignoreNodeCount;
                        DatatypeUtils.AppendFormattedScriptValue(text, value, columnResult.TargetColumn.Datatype.OracleType,
                                                                 settings.EscapeNonASCII,
                                                                 settings.RemoveControlCharacters,
                                                                 settings.DbTimeZone, out ignoreNodeCount);
                    }
                    text.AppendLineBreak(" AND ");
                }
                resultValueIndex++;
            }

            text.RemoveLast(" AND ".Length);
        }

        public static string GetWhereClauseStatementText(RowComparisonResult rowComparisonResult,
                                                  TableComparisonResult tableComparisonResult,
                                                  SynchronizationDirection direction,
                                                  SynchronizationSettings settings)
        {
            StringBuilderLineLimit text = new StringBuilderLineLimit();

            AppendWhereClauseStatementText(text, rowComparisonResult, tableComparisonResult, direction, settings);

            return text.ToString();
        }

        /// <summary>
        /// Writes the values to bind to AppendWhereClauseVariableText's placeholders,
        /// comma-separated and in the same order, and puts the positions of null key values into
        /// nullColumns, clearing it first. nodeCount adds each value's formatting estimate plus
        /// one, so two values estimated at 3 give 8.
        /// </summary>
        public static void AppendWhereClauseValues(StringBuilderLineLimit text,
                                                   RowComparisonResult rowComparisonResult,
                                                   TableComparisonResult tableComparisonResult,
                                                   Set<int> nullColumns,
                                                   SynchronizationSettings settings,
                                                   out int nodeCount)
        {
            nullColumns.Clear();
            nodeCount = 0;

            // Collect null colummns
            int resultValueIndex = 0;
            bool foundWhereClause = false;
            for (int i = 0; i < tableComparisonResult.Settings.ColumnComparisonSettings.Count; i++)
            {
                ReadOnlyColumnComparisonSettings columnResult = tableComparisonResult.Settings.ColumnComparisonSettings[i];
                if (columnResult.ComparisonKey)
                {
                    foundWhereClause = true;

                    CellComparisonResult cellResult = rowComparisonResult.CellResults[resultValueIndex];

                    IComparable value = (rowComparisonResult.ComparisonResultType == RowComparisonResultType.SourceOnly) ? cellResult.SourceValue : cellResult.TargetValue;
                    if (value == null)
                    {
                        nullColumns.Add(i);
                    }
                    else
                    {
                        int localNodeCount;
                        DatatypeUtils.AppendFormattedScriptValue(text, value, columnResult.TargetColumn.Datatype.OracleType,
                                                                 settings.EscapeNonASCII,
                                                                 settings.RemoveControlCharacters,
                                                                 settings.DbTimeZone, out localNodeCount);
                        nodeCount += (localNodeCount + 1); // 1 variable assignment  (parameters)
                        text.AppendLineBreak(", ");
                    }
                }
                resultValueIndex++;
            }

            // With no key column and none required, the cell at the index equal to the column
            // count is used as the ROWID value, formatted as a number. A non-null value returns at
            // once with no separator to strip, while a null one records that index in nullColumns.
            if (!foundWhereClause && !tableComparisonResult.Settings.RequiresComparisonKey)
            {
                
                CellComparisonResult cellResult = rowComparisonResult.CellResults[resultValueIndex];
                IComparable value = (rowComparisonResult.ComparisonResultType == RowComparisonResultType.SourceOnly) ? cellResult.SourceValue : cellResult.TargetValue;
                if (value == null)
                {
                    nullColumns.Add(resultValueIndex);
                }
                else
                {
                    int localNodeCount;
                    DatatypeUtils.AppendFormattedScriptValue(text, value, OracleType.Number,
                                                             settings.EscapeNonASCII,
                                                             settings.RemoveControlCharacters,
                                                             settings.DbTimeZone, out localNodeCount);
                    nodeCount += (localNodeCount + 1); // 1 variable assignment  (parameters)
                    return;
                }
            }
            // nodeCount is above zero once a value and its trailing ", " have been written. If
            // every key value was null, nothing is removed.
            if (nodeCount > 0)
                text.RemoveLast(2); // ", "
        }

        /// <summary>
        /// For each info whose DuplicateSourceRowIDs contains rowID, advances its FreeValues
        /// enumerator and maps ColumnIndex to the new current value. Each call for a duplicate row
        /// therefore uses up one free value per matching column, and two infos with the same
        /// ColumnIndex make Add throw.
        /// </summary>
        public static Dictionary<int, IComparable> GetDuplicateReplacementValues(this IEnumerable<DuplicateReplacementInfo> duplicateReplacementInfos, long rowID)
        {
            Dictionary<int, IComparable> duplicateReplacementValues = new Dictionary<int, IComparable>();
            foreach (var info in duplicateReplacementInfos)
            {
                if (info.DuplicateSourceRowIDs.Contains(rowID))
                {
                    info.FreeValues.MoveNext();
                    duplicateReplacementValues.Add(info.ColumnIndex, info.FreeValues.Current);
                }
            }
            return duplicateReplacementValues;
        }
    }
}
