/*
 * Builds an in-memory preview of one table's generated data as three parallel per-row lists:
 * values, per-cell error reasons and per-cell states. A refresh first grows the lists to the
 * target row count, then drives `CurrentRow` one row at a time, copying each generated row into
 * the lists. Two nested readers give `CurrentRow` its inputs: one replays earlier preview rows and
 * one replays cached mapped source rows; both share a cursor that advances with each generated
 * row. For mapped tables, `CacheTableSource` must run before a refresh, or the preview reports
 * empty mapped data. After generation, each column is classified, the rows are cut back to the
 * usable prefix, and `CompletionReason` is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    public class PreviewTable
    {
        /// <summary>
        /// Per-cell states kept parallel to `Rows` and `RowErrors`, so all three lists always have
        /// the same length after `AddEmptyRows` and `TrimRows`.
        /// </summary>
        private readonly List<CellState[]> m_CellStates;
        private readonly CurrentRow m_CurrentRow;
        private readonly ExistingData m_ExistingData;
        private readonly MappedDataReader m_MappedDataReader;
        private readonly SDGTable m_SDGTable;
        private readonly int m_TargetRowCount;
        /// <summary>
        /// Set once any row has been read, and never cleared; `RefreshColumn` uses it to decide
        /// whether a partial regeneration is possible.
        /// </summary>
        private bool m_DoneGeneration;
        private Exception m_MappingException;
        private string[] m_TableSourceColumnHeadings;
        private List<object[]> m_TableSourceValues;

        internal PreviewTable(SDGTable sdgTable, int rowCount, ConnectionProperties connectionProperties)
        {
            m_SDGTable = sdgTable;
            m_TargetRowCount = rowCount;
            // Sized once, with one entry per field as counted at construction; `RefreshData`
            // rewrites every entry on each run.
            PreviewColumnTypes = new PreviewColumnType[FieldCount];

            Rows = new List<object[]>(rowCount);
            m_CellStates = new List<CellState[]>(rowCount);
            RowErrors = new List<CellErrorReason[]>(rowCount);
            // `ExistingData` reads back this table's own `Rows`, so earlier output can feed a
            // later partial regeneration.
            m_ExistingData = new ExistingData(this);
            m_CurrentRow = new CurrentRow(m_SDGTable, connectionProperties) { IsPreview = true };
            // The mapped reader exists only for a mapped table with a data source; when it is
            // null, every mapped-data check in `RefreshData` is skipped.
            if (sdgTable.SDGTableType == SDGTableType.Mapped && sdgTable.TableDataSource != null)
            {
                m_MappedDataReader = new MappedDataReader(this);
                m_CurrentRow.MappedData = m_MappedDataReader;
            }
        }

        public GenerationReports.CompletionReason CompletionReason { get; private set; }
        public List<object[]> Rows { get; }
        public List<CellErrorReason[]> RowErrors { get; }

        public int FieldCount
        {
            get { return m_SDGTable.SDGFields.Count; }
        }

        public PreviewColumnType[] PreviewColumnTypes { get; }

        public void Refresh()
        {
            // Restarts row generation from the beginning before the lists are refilled.
            m_CurrentRow.Start();
            RefreshData();
        }

        public void RefreshColumn(int column)
        {
            // Before any generation, `Rows` holds no generated values for `ExistingData` to
            // supply, so a full `Refresh` is done instead.
            if (m_DoneGeneration)
            {
                // Passes the column and the reader over earlier preview rows, so generation can
                // restart from that column.
                m_CurrentRow.Start(column, m_ExistingData);
                RefreshData();
            }
            else
                Refresh();
        }

        internal void CacheTableSource()
        {
            // A new list is created on every call, so a failed or schema-less read leaves an empty
            // cache rather than stale rows.
            m_TableSourceValues = new List<object[]>(m_TargetRowCount);
            m_MappingException = null;
            if (m_SDGTable.TableDataSource?.TableSchema != null)
            {
                try
                {
                    // Asks the source for at most the target row count; the loop below also stops
                    // at that count, in case more rows come back.
                    using (var dataReader = m_SDGTable.TableDataSource.ExecuteReader(m_TargetRowCount))
                    {
                        for (var n = 0; n < m_TargetRowCount && dataReader.Read(); n++)
                        {
                            var values = new object[dataReader.FieldCount];
                            for (var m = 0; m < dataReader.FieldCount; m++)
                                values[m] = dataReader.GetValue(m);
                            m_TableSourceValues.Add(values);
                        }
                        // Headings are taken from the same reader after the rows are read, so they
                        // match the cached value arrays column for column.
                        m_TableSourceColumnHeadings = new string[dataReader.FieldCount];
                        for (var m = 0; m < dataReader.FieldCount; m++)
                            m_TableSourceColumnHeadings[m] = dataReader.GetName(m);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is kept rather than rethrown, and the partial rows are
                    // dropped; `RefreshData` then reports `ErrorReadingMappedData` and generates
                    // no rows.
                    m_MappingException = ex;
                    m_TableSourceValues.Clear();
                }
            }
        }

        private void AddEmptyRows()
        {
            // Only missing rows are added, so existing arrays are reused and overwritten. For
            // example, a previous run trimmed to 4 rows with a target of 10 gets 6 new blank rows.
            for (var n = Rows.Count; n < m_TargetRowCount; n++)
            {
                Rows.Add(new object[FieldCount]);
                m_CellStates.Add(new CellState[FieldCount]);
                RowErrors.Add(new CellErrorReason[FieldCount]);
            }
        }

        private void TrimRows(int rowCount)
        {
            // `rowCount` must not exceed `Rows.Count`; for example, 10 rows trimmed to 7 removes
            // rows 7 to 9 from all three lists.
            var count = Rows.Count - rowCount;
            Rows.RemoveRange(rowCount, count);
            m_CellStates.RemoveRange(rowCount, count);
            RowErrors.RemoveRange(rowCount, count);
        }

        private void RefreshData()
        {
            AddEmptyRows();
            // Rewinds the earlier-rows reader so generation reads row 0 first.
            m_ExistingData.CurrentRow = 0;

            var rows = m_TargetRowCount;
            GenerationReports.CompletionReason completionReason = null;

            // Each error message from a generated field's generator adds that field's name once,
            // so a field with two errors is listed twice.
            var errorFields = new List<string>();
            foreach (var field in m_SDGTable.SDGFields)
            {
                if (field.SDGFieldType != SDGFieldType.Generated)
                    continue;
                var errorProvider = field.Generator as IErrorsAndWarnings;
                if (errorProvider != null)
                    errorFields.AddRange(
                        errorProvider.GetMessages()
                            .Where(generatorMessage => generatorMessage.MessageType == SDGMessageType.Error)
                            .Select(generatorMessage => field.Name));
            }
            if (errorFields.Count > 0)
            {
                // Any generator error suppresses all rows, so the preview ends empty.
                rows = 0;
                completionReason =
                    new GenerationReports.CompletionReason(GenerationReports.TerminationEvent.ErrorGenerating, errorFields);
            }

            if (m_MappedDataReader != null)
            {
                // An empty mapped cache overrides any generator-error reason set above, because
                // this assignment comes later.
                m_MappedDataReader.CurrentRow = 0;
                if ((m_TableSourceValues == null) ||
                    (m_TableSourceValues.Count == 0))
                {
                    if (m_MappingException != null)
                    {
                        rows = 0;
                        completionReason = new GenerationReports.CompletionReason(
                            GenerationReports.TerminationEvent.ErrorReadingMappedData, new List<string>());
                    }
                    else
                    {
                        rows = 0;
                        completionReason = new GenerationReports.CompletionReason(
                            GenerationReports.TerminationEvent.MappedDataEmpty, new List<string>());
                    }
                }
            }

            // This limit changes only when mapped source rows run out under `MappedTableCount`.
            var rowLimit = rows;
            for (var row = 0; row < rows; ++row)
            {
                // When the cursor passes the last cached source row, `MappedTableCount` ends the
                // preview at this row; otherwise both cursors wrap to 0 and the source rows
                // repeat. For example, with 3 source rows and a target of 10, the first case
                // yields 3 rows, and the second uses source rows 0,1,2,0,1,2,0,1,2,0.
                if ((m_TableSourceValues != null) &&
                    (m_ExistingData.CurrentRow >= m_TableSourceValues.Count))
                {
                    if (m_SDGTable.PopulationDetails.PopulationType == PopulationType.MappedTableCount)
                    {
                        rowLimit = row;
                        completionReason = new GenerationReports.CompletionReason(
                            GenerationReports.TerminationEvent.SatisfiedPopulationDetails, new List<string>());
                        break;
                    }
                    m_ExistingData.CurrentRow = 0;
                    if (m_MappedDataReader != null)
                        m_MappedDataReader.CurrentRow = 0;
                }

                // Generates the next row, and sets the flag that later lets `RefreshColumn` do a
                // partial refresh.
                m_CurrentRow.Read();
                m_DoneGeneration = true;
                // A row is generated but not stored if it falls beyond the stored list.
                if (row >= Rows.Count)
                    continue;
                for (var column = 0; column < m_CurrentRow.FieldCount; ++column)
                {
                    // Only `Valid` and `Exception` cells keep their value; every other state is
                    // shown as `DBNull`, but its state and error reason are still recorded below.
                    if ((m_CurrentRow.GetCellState(column) == CellState.Valid) ||
                        (m_CurrentRow.GetCellState(column) == CellState.Exception))
                        Rows[row][column] = m_CurrentRow.GetValue(column);
                    else
                        Rows[row][column] = DBNull.Value;

                    RowErrors[row][column] = m_CurrentRow.GetCellErrorReason(column);
                    m_CellStates[row][column] = m_CurrentRow.GetCellState(column);
                }

                // Both cursors advance together, so earlier preview data and mapped source data
                // stay on the same row index as the next generated row.
                m_ExistingData.CurrentRow++;
                if (m_MappedDataReader != null)
                    m_MappedDataReader.CurrentRow++;
            }

            // Work out all the preview column types.
            for (var i = 0; i < PreviewColumnTypes.Length; i++)
            {
                // The first classification uses only the field definition: server defaults and
                // foreign keys are never shown as generated, and neither are internal foreign-key
                // generators or ignored generators.
                switch (m_SDGTable.SDGFields[i].SDGFieldType)
                {
                    case SDGFieldType.Default:
                        PreviewColumnTypes[i] = PreviewColumnType.ServerAssigned;
                        break;
                    case SDGFieldType.ForeignKey:
                        PreviewColumnTypes[i] = PreviewColumnType.ColumnNotAvailable;
                        break;
                    default:
                        if (m_SDGTable.SDGFields[i].IsInternalFKGenerator)
                            PreviewColumnTypes[i] = PreviewColumnType.ColumnNotAvailable;
                        else if (m_SDGTable.SDGFields[i].Generator is IUserIgnoredGenerator)
                            PreviewColumnTypes[i] = PreviewColumnType.ServerAssigned;
                        else
                            PreviewColumnTypes[i] = PreviewColumnType.Generated;
                        break;
                }
            }

            // Rows kept after this pass, which can only shrink from `rowLimit`.
            var rowLimit2 = rowLimit;
            // Scans stored rows in order. A still-generated column is demoted by the first cell
            // that is `ServerAssigned` or `NotAvailable`, and is then skipped in later rows.
            for (var row = 0; row < rowLimit; ++row)
            {
                var notCalculated = false;
                var generatorExhausted = false;

                if (row >= Rows.Count)
                    notCalculated = true;
                else
                    for (var column = 0; column < m_CurrentRow.FieldCount; column++)
                    {
                        // Only columns still marked `Generated` are checked; demoted columns no
                        // longer affect row validity.
                        if (PreviewColumnTypes[column] != PreviewColumnType.Generated)
                            continue;
                        switch (m_CellStates[row][column])
                        {
                            case CellState.ServerAssigned:
                                PreviewColumnTypes[column] = PreviewColumnType.ServerAssigned;
                                break;
                            case CellState.NotAvailable:
                                PreviewColumnTypes[column] = PreviewColumnType.ColumnNotAvailable;
                                break;
                            case CellState.NotCalculated:
                            case CellState.Calculating:
                            case CellState.Exception:
                                notCalculated = true;
                                break;
                            case CellState.Exhausted:
                                generatorExhausted = true;
                                break;
                        }
                    }

                // An uncalculated or failed cell discards every row, even earlier good ones. This
                // is checked before exhaustion, so a row with both reports an error.
                if (notCalculated)
                {
                    rowLimit2 = 0;
                    if (row >= Rows.Count)
                        completionReason = new GenerationReports.CompletionReason(
                            GenerationReports.TerminationEvent.GeneratorHasNoMoreValues, null);
                    else
                        completionReason =
                            new GenerationReports.CompletionReason(
                                GenerationReports.TerminationEvent.ErrorGenerating,
                                GetColumns(row, CellState.NotCalculated, CellState.Calculating, CellState.Exception));
                    break;
                }
                if (generatorExhausted)
                {
                    // Exhaustion keeps the rows before this one; for example, exhaustion at row 4
                    // keeps rows 0 to 3.
                    rowLimit2 = row;
                    completionReason = new GenerationReports.CompletionReason(
                        GenerationReports.TerminationEvent.GeneratorHasNoMoreValues,
                        GetColumns(row, CellState.Exhausted));
                    break;
                }
            }

            // No earlier stop means the target count, or the wrapped mapped count, was reached.
            if (completionReason == null)
                completionReason =
                    new GenerationReports.CompletionReason(
                        GenerationReports.TerminationEvent.SatisfiedPopulationDetails, new List<string>());
            // The rows are trimmed before the reason is published, so readers never see rows
            // beyond the limit that was reported.
            TrimRows(rowLimit2);
            CompletionReason = completionReason;
        }

        private List<string> GetColumns(int row, params CellState[] cellStates)
        {
            var columns = new List<string>();
            // Each cell holds one state, so each column name appears at most once, in column
            // order.
            for (var col = 0; col < m_CurrentRow.FieldCount; col++)
                columns.AddRange(cellStates.Where(cellState => m_CellStates[row][col] == cellState)
                    .Select(cellState => m_SDGTable.SDGFields[col].Name));
            return columns;
        }

        #region Nested type: MappedDataReader

        /// <summary>
        /// Exposes the cached source row at `CurrentRow` as a data record; `FieldCount` and
        /// `GetName` depend on headings set by a successful `CacheTableSource` read.
        /// </summary>
        private class MappedDataReader : DataRecordBase
        {
            private readonly PreviewTable m_PreviewTable;

            public MappedDataReader(PreviewTable previewTable)
            {
                m_PreviewTable = previewTable;
            }

            public int CurrentRow { get; set; }

            public override int FieldCount
            {
                get { return m_PreviewTable.m_TableSourceColumnHeadings.Length; }
            }

            public override string GetName(int i)
            {
                return m_PreviewTable.m_TableSourceColumnHeadings[i];
            }

            public override object GetValue(int i)
            {
                // The cursor is kept in range by the wrap and the stop in `RefreshData`.
                return m_PreviewTable.m_TableSourceValues[CurrentRow][i];
            }
        }

        #endregion

        #region Nested type: ExistingData

        /// <summary>
        /// Serves values, error reasons and states from this table's own preview rows at a shared
        /// cursor, so a column-level refresh can reuse earlier output.
        /// </summary>
        private class ExistingData : IExistingGeneratedData
        {
            private readonly PreviewTable m_PreviewTable;

            public ExistingData(PreviewTable previewTable)
            {
                m_PreviewTable = previewTable;
                CurrentRow = 0;
            }

            public int CurrentRow { get; set; }

            public object GetValue(int i)
            {
                if ((CurrentRow >= 0) &&
                    (CurrentRow < m_PreviewTable.Rows.Count))
                    return m_PreviewTable.Rows[CurrentRow][i];
                // An out-of-range cursor returns the text "NoData" rather than throwing.
                return "NoData";
            }

            public CellErrorReason GetCellErrorReason(int i)
            {
                if ((CurrentRow >= 0) &&
                    (CurrentRow < m_PreviewTable.Rows.Count))
                    return m_PreviewTable.RowErrors[CurrentRow][i];
                // Out-of-range rows report no error, which matches the placeholder value above.
                return CellErrorReason.NoError;
            }

            public CellState GetCellState(int i)
            {
                if ((CurrentRow >= 0) &&
                    (CurrentRow < m_PreviewTable.Rows.Count))
                    return m_PreviewTable.m_CellStates[CurrentRow][i];
                // Out-of-range rows report `NotAvailable`, so callers can tell that no stored cell
                // backs the placeholder.
                return CellState.NotAvailable;
            }
        }

        #endregion
    }
}
