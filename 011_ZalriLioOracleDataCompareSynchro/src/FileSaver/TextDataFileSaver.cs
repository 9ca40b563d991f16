/*
 * Writes one text file per compared table into the folder's target-schema "Data" subfolder, named
 * after the source table with a subclass extension; subclasses supply header, footer and row text.
 * With no scripter, every given table gets a file of all rows except target-only ones, taken from
 * the source side. With a scripter, only tables that its insert, delete or update actions
 * reference get a file. In that case each row's side, or its omission, follows those actions.
 * Columns with no source column are dropped from the header and every row. A file that ends up
 * with no rows is deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.DataCompare.Synchronization.Oracle;
using System.IO;

namespace ZalriLio.Oracle.DataCompare.Synchronization.FileSaver
{
    public abstract class TextDataFileSaver : IDataFileSaver
    {
        /// <summary>
        /// Row formatters receive rows whose dropped columns are already removed; having both sides
        /// lets a Different row be written as either its source or its target values.
        /// </summary>
        protected internal abstract string GetTargetRow(RowComparisonResult row);
        protected internal abstract string GetSourceRow(RowComparisonResult row);
        /// <summary>
        /// Receives only source column names, in column-settings order, matching the cells left
        /// after dropped columns are removed.
        /// </summary>
        protected internal abstract string GetHeader(IEnumerable<string> columnNames);
        protected internal abstract string GetFooter();
        /// <summary>
        /// Given without the dot, since FilePath inserts "." between table name and extension.
        /// </summary>
        internal abstract string FileExtension { get; }

        /// <summary>
        /// A null scripter means every table in objectToSave is written in full. Otherwise
        /// objectToSave is ignored and the tables come from the scripter's row actions.
        /// </summary>
        public void SaveFiles(IScriptsFolderDataSource dataSource, IEnumerable<TableComparisonResult> objectToSave, OracleSynchronizationScripter oracleSynchronizationScripter)
        {
            if (oracleSynchronizationScripter == null)
            {
                SaveAllFiles(dataSource, objectToSave);
                return;
            }

            SynchronizedSaveAllFiles(dataSource, oracleSynchronizationScripter);
        }

        private void SynchronizedSaveAllFiles(IScriptsFolderDataSource dataSource, OracleSynchronizationScripter oracleSynchronizationScripter)
        {
            var rowActions = GetActionsFromSynchronizationScripter(oracleSynchronizationScripter);
            var actionToResult = new Dictionary<ISynchronizationAction, TableComparisonResult>();
            // Each row action is mapped to its table result. The same action object appearing
            // twice would make Add throw.
            foreach (var action in rowActions)
            {
                switch (action.ActionType)
                {
                    case SynchronizationActionType.InsertRows:
                        var insertAction = (InsertRowsAction)action;
                        actionToResult.Add(action, insertAction.TableComparisonResult);
                        break;
                    case SynchronizationActionType.DeleteRows:
                        var deleteAction = (DeleteRowsAction)action;
                        actionToResult.Add(action, deleteAction.TableComparisonResult);
                        break;
                    case SynchronizationActionType.UpdateRows:
                        var updateAction = (UpdateRowsAction)action;
                        actionToResult.Add(action, updateAction.TableComparisonResult);
                        break;
                    default:
                        break;
                }
            }
            // Grouping by table result gathers the insert, delete and update actions of one table,
            // so each table is written once with all its actions.
            foreach (var fileActions in actionToResult
                .GroupBy(x => x.Value))
            {
                SaveFile(dataSource, fileActions);
            }
        }

        private static IEnumerable<ISynchronizationAction> GetActionsFromSynchronizationScripter(OracleSynchronizationScripter oracleSynchronizationScripter)
        {
            // Lazily keeps only the three row-level action kinds. Trigger, constraint and LOB
            // actions produce no data file.
            return oracleSynchronizationScripter.SynchronizationActions.Where(
                x =>
                {
                    switch (x.ActionType)
                    {
                        case SynchronizationActionType.InsertRows:
                        case SynchronizationActionType.DeleteRows:
                        case SynchronizationActionType.UpdateRows:
                            return true;
                        default:
                            return false;
                    }
                });
        }

        private void SaveAllFiles(IScriptsFolderDataSource dataSource, IEnumerable<TableComparisonResult> objectToSave)
        {
            foreach (var tableComparisonResult in objectToSave)
            {
                var directoryPath = EnsureDirectoryExists(dataSource, tableComparisonResult);
                var outputFilePath = FilePath(tableComparisonResult, directoryPath);

                WriteSingleTable(tableComparisonResult, outputFilePath);
            }
        }

        /// <summary>
        /// Virtual so subclasses can change where files go. Returns the directory path used by
        /// FilePath.
        /// </summary>
        protected internal virtual string EnsureDirectoryExists(IScriptsFolderDataSource dataSource, TableComparisonResult tableComparisonResult)
        {
            var directoryPath = DirectoryPath(dataSource.Folder, tableComparisonResult);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            return directoryPath;
        }

        /// <summary>
        /// File name comes from the source table while the folder comes from the target schema, for
        /// example source table EMP with extension "csv" gives "&lt;dir&gt;/EMP.csv".
        /// </summary>
        protected internal string FilePath(TableComparisonResult tableComparisonResult, string directoryPath)
        {
            return Path.Combine(directoryPath, tableComparisonResult.Settings.SourceTable.Name + "." + FileExtension);
        }

        protected static string DirectoryPath(string dataSourceFolder, TableComparisonResult tableComparisonResult)
        {
            // For example, folder "C:\scripts" and target schema HR give "C:\scripts\HR\Data".
            return Path.Combine(dataSourceFolder, tableComparisonResult.Settings.TargetTable.Schema, "Data");
        }

        private void SaveFile(IScriptsFolderDataSource dataSource, IGrouping<TableComparisonResult,KeyValuePair<ISynchronizationAction,TableComparisonResult>> fileActions)
        {
            var tableComparisonResult = fileActions.Key;
            var view = tableComparisonResult.GetView();
            var columns = tableComparisonResult.Settings.ColumnComparisonSettings;
            // Positions of columns with no source column, e.g. columns [A, (none), C] give {1}.
            // Cells are later removed by the same positions, so cell order must match column
            // order.
            var droppedIndices = new HashSet<int>(columns
                .Select((x, i) => (x, i))
                .Where(x => x.x.SourceColumn == null)
                .Select(x => x.i));

            var directoryPath = EnsureDirectoryExists(dataSource, tableComparisonResult);
            var outputFilePath = FilePath(tableComparisonResult, directoryPath);

            // Only the first action of each kind is used. The "as" cast yields null when the table
            // has no action of that kind.
            var insAction = fileActions.Select(x => x.Key).FirstOrDefault(x => x.ActionType == SynchronizationActionType.InsertRows) as InsertRowsAction;
            var delAction = fileActions.Select(x => x.Key).FirstOrDefault(x => x.ActionType == SynchronizationActionType.DeleteRows) as DeleteRowsAction;
            var updAction = fileActions.Select(x => x.Key).FirstOrDefault(x => x.ActionType == SynchronizationActionType.UpdateRows) as UpdateRowsAction;

            // The header is delayed until the first row actually written, so a table whose rows
            // are all skipped gets neither header nor footer.
            bool firstWrite = true;
            // Opening the writer creates or truncates the file, which is why an empty result is
            // deleted afterwards.
            using (StreamWriter writer = new StreamWriter(outputFilePath))
            {
                foreach (var row in view.GetRows(0, view.RowCount))
                {
                    var rowToWrite = DroppedColumnsRow(row, droppedIndices);
                    var rowText = GetRowText(rowToWrite, insAction, delAction, updAction);
                    if (rowText != null)
                    {
                        if (firstWrite)
                        {
                            firstWrite = false;
                            writer.Write(GetHeader(columns));
                        }
                        writer.Write(rowText);
                    }
                }
                if (!firstWrite)
                    writer.Write(GetFooter());
            }
            // No row was written, so the empty file just created is removed.
            if (firstWrite)
                File.Delete(outputFilePath);
        }

        /// <summary>
        /// Rebuilds the row with the same ID and result type but without the cells at dropped
        /// positions.
        /// </summary>
        private static RowComparisonResult DroppedColumnsRow(RowComparisonResult row, IEnumerable<int> droppedIndices)
        {
            var merge = new RowComparisonResultBuilder(row.ID);
            foreach (var cell in row.CellResults.Where((a, index) => !droppedIndices.Contains(index)).Select(x => x))
            {
                merge.CellResults.Add(cell);
            }
            merge.ComparisonResultType = row.ComparisonResultType;
            return merge.ToRowComparisonResult();
        }

        /// <summary>
        /// Identical rows always use the source side. SourceOnly rows appear only if the insert
        /// action includes them. TargetOnly rows stay unless the delete action includes them.
        /// Different rows take source values when the update action includes them, else target
        /// values. Null means the row is skipped.
        /// </summary>
        private string GetRowText(RowComparisonResult row, InsertRowsAction actIns, DeleteRowsAction actDel, UpdateRowsAction actUpd)
        {
            string result = null;

            switch (row.ComparisonResultType)
            {
                case RowComparisonResultType.Identical:
                    result = GetSourceRow(row);
                    break;
                case RowComparisonResultType.SourceOnly:
                    if (SourceRowIncluded(row, actIns))
                        result = GetSourceRow(row);
                    break;
                case RowComparisonResultType.TargetOnly:
                    if (TargetRowIncluded(row, actDel))
                        result = GetTargetRow(row);
                    break;
                case RowComparisonResultType.Different:
                    result = SourceRowIncluded(row, actUpd) ? GetSourceRow(row) : GetTargetRow(row);
                    break;
                default:
                    break;
            }
            return result;
        }

        private static bool TargetRowIncluded(RowComparisonResult row, DeleteRowsAction actDel)
        {
            // With no delete action every target-only row is kept. Otherwise a row is kept only
            // when the delete filter reports false for it, and RowIDsFilter is not consulted.
            return actDel == null || (actDel != null && actDel.RowIncludeStatesFilter[row] == false);
        }

        private static bool SourceRowIncluded(RowComparisonResult row, UpdateRowsAction actUpd)
        {
            // The row must pass the include-state filter and, when a RowIDsFilter is set, its ID
            // must be in it. A null RowIDsFilter places no ID restriction.
            return actUpd != null && actUpd.RowIncludeStatesFilter[row] && (actUpd.RowIDsFilter == null || actUpd.RowIDsFilter.Contains(row.ID));
        }

        private static bool SourceRowIncluded(RowComparisonResult row, InsertRowsAction actIns)
        {
            return actIns != null && actIns.RowIncludeStatesFilter[row] && (actIns.RowIDsFilter == null || actIns.RowIDsFilter.Contains(row.ID));
        }

        /// <summary>
        /// Drops columns without a source column, mirroring droppedIndices so header and row cells
        /// line up.
        /// </summary>
        protected string GetHeader(ReadOnlyColumnComparisonSettingsCollection columns)
        {
            return GetHeader(columns.Where(c => c.SourceColumn != null).Select(c => c.SourceColumn.Name));
        }

        /// <summary>
        /// Unsynchronized path: every non-target-only row is written from the source side between
        /// header and footer.
        /// </summary>
        private void WriteSingleTable(TableComparisonResult tableComparisonResult, string outputPath)
        {
            var view = tableComparisonResult.GetView();
            // An empty view also satisfies All, so it too deletes any existing file and writes
            // nothing.
            if (view.All(x => x.ComparisonResultType == RowComparisonResultType.TargetOnly))
            {
                File.Delete(outputPath);
                return;
            }
            using (var writer = new StreamWriter(outputPath))
            {
                var columns = tableComparisonResult.Settings.ColumnComparisonSettings;
                var droppedIndices = new HashSet<int>(columns
                    .Select((x, i) => (x, i))
                    .Where(x => x.x.SourceColumn == null)
                    .Select(x => x.i));
                writer.Write(GetHeader(columns));
                for (var row = 0; row < view.RowCount; row++)
                {
                    // Fetches one row per call rather than the whole view at once.
                    var rowResult = view.GetRows(row, 1)[0];
                    if (rowResult.ComparisonResultType != RowComparisonResultType.TargetOnly)
                    {
                        var text = GetSourceRow(DroppedColumnsRow(rowResult, droppedIndices));
                        writer.Write(text);
                    }
                }
                writer.Write(GetFooter());
            }
        }
    }
}
