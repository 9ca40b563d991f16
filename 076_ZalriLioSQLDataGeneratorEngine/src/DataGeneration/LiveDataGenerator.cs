using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.TableSources;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    /// <summary>
    /// The rows of one table as the bulk copy reads them: each Read generates a row through
    /// CurrentRow until the table's population details are met (a row count, a proportion of the
    /// counted table, the mapped source's rows, or a time). A row with an invalid cell is skipped
    /// and listed (SkipRow) or stops the table with an exception (RaiseError); skipped rows count
    /// towards the rows to generate. A generator running out or failing stops the table, and
    /// CompletionReason says why.
    /// </summary>
    internal class LiveDataGenerator : DataReaderBase
    {
        private readonly CurrentRow m_CurrentRow;
        private readonly SDGTable m_SDGTable;
        private readonly MappedRecord m_MappedRecord;
        private readonly bool m_StopAtEndOfMappedData;

        public LiveDataGenerator(ConnectionProperties connectionProperties, SDGTable sdgTable, CountAction countAction)
        {
            m_SDGTable = sdgTable;
            m_CurrentRow = new CurrentRow(sdgTable, connectionProperties);
            var populationDetails = sdgTable.PopulationDetails;
            UseRowCount = populationDetails.PopulationType != PopulationType.Time;
            switch (populationDetails.PopulationType)
            {
                case PopulationType.RowCount:
                    Rows = populationDetails.RowCount;
                    break;
                case PopulationType.Proportion:
                    Rows = (long)(countAction.Result * populationDetails.Proportion);
                    break;
                case PopulationType.MappedTableCount:
                    m_StopAtEndOfMappedData = true;
                    Rows = sdgTable.TableDataSource?.Count ?? long.MaxValue;
                    break;
                case PopulationType.Time:
                    Rows = long.MaxValue;
                    break;
                default:
                    throw new ArgumentException("Unrecognized PopulationType");
            }
            if (sdgTable.SDGTableType == SDGTableType.Mapped && sdgTable.TableDataSource != null)
            {
                m_MappedRecord = new MappedRecord(sdgTable.TableDataSource);
                m_CurrentRow.MappedData = m_MappedRecord;
            }
            IgnoredRows = new List<InvalidCellValue>();
            m_CurrentRow.Start();
            StartTime = DateTime.Now;
            EndTime = UseRowCount ? DateTime.MaxValue : StartTime + populationDetails.TimeToPopulate;
        }

        public bool UseRowCount { get; }

        public long Rows { get; }

        public long? RowsToGenerate => UseRowCount && Rows != long.MaxValue ? Rows : (long?)null;

        public long RowsWritten { get; private set; }

        public DateTime StartTime { get; }

        public DateTime EndTime { get; }

        public IList<InvalidCellValue> IgnoredRows { get; }

        public CompletionReason CompletionReason { get; private set; }

        public override int FieldCount => m_CurrentRow.FieldCount;

        public override string GetName(int i)
        {
            return m_CurrentRow.GetName(i);
        }

        public override object GetValue(int i)
        {
            return m_CurrentRow.GetValue(i);
        }

        public override bool Read()
        {
            while (true)
            {
                if (UseRowCount ? m_CurrentRow.RowsGenerated >= Rows : DateTime.Now >= EndTime)
                    return Stop(TerminationEvent.SatisfiedPopulationDetails, new List<string>());
                if (m_MappedRecord != null && !m_MappedRecord.Next(!m_StopAtEndOfMappedData))
                {
                    if (m_MappedRecord.RowsRead == 0)
                        return Stop(TerminationEvent.MappedDataEmpty, new List<string>());
                    return Stop(TerminationEvent.SatisfiedPopulationDetails, new List<string>());
                }
                m_CurrentRow.Read();

                var stopped = new List<string>();
                var stopEvent = TerminationEvent.SatisfiedPopulationDetails;
                var invalidCells = new List<InvalidCellValue>();
                for (var i = 0; i < m_CurrentRow.FieldCount; i++)
                {
                    var name = m_SDGTable.SDGFields[i].Name;
                    switch (m_CurrentRow.GetCellState(i))
                    {
                        case CellState.Exhausted:
                            stopEvent = TerminationEvent.GeneratorHasNoMoreValues;
                            stopped.Add(name);
                            continue;
                        case CellState.NotAvailable:
                            var field = m_SDGTable.SDGFields[i];
                            stopEvent = field.SDGFieldType == SDGFieldType.ForeignKey || field.IsInternalFKGenerator
                                ? TerminationEvent.NoMoreValidForeignKeys : TerminationEvent.ErrorGenerating;
                            stopped.Add(name);
                            continue;
                        case CellState.Exception:
                        case CellState.NotCalculated:
                        case CellState.Calculating:
                            stopEvent = TerminationEvent.ErrorGenerating;
                            stopped.Add(name);
                            continue;
                    }
                    var reason = m_CurrentRow.GetCellErrorReason(i);
                    if (reason != CellErrorReason.NoError && reason != CellErrorReason.Truncated)
                        invalidCells.Add(new InvalidCellValue(name, m_CurrentRow.GetValue(i), reason));
                }
                if (stopped.Count > 0)
                    return Stop(stopEvent, stopped);
                if (invalidCells.Count > 0)
                {
                    if (m_SDGTable.InvalidRowBehaviour == InvalidRowBehaviour.RaiseError)
                        throw new GenerationException(invalidCells[0].CellReasonToErrorText(false));
                    foreach (var invalidCell in invalidCells)
                        IgnoredRows.Add(invalidCell);
                    continue;
                }
                RowsWritten++;
                return true;
            }
        }

        private bool Stop(TerminationEvent terminationEvent, IList<string> columns)
        {
            CompletionReason = new CompletionReason(terminationEvent, columns);
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_CurrentRow.Dispose();
                m_MappedRecord?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The mapped source's current row; when the source runs out it starts again from its
        /// first row, unless the population is the source's own row count.
        /// </summary>
        private class MappedRecord : DataRecordBase, IDisposable
        {
            private readonly ITableDataSource m_TableDataSource;
            private IDataReader m_Reader;

            public MappedRecord(ITableDataSource tableDataSource)
            {
                m_TableDataSource = tableDataSource;
                m_Reader = tableDataSource.ExecuteReader(-1);
            }

            public long RowsRead { get; private set; }

            public bool Next(bool startAgainAtEnd)
            {
                if (m_Reader.Read())
                {
                    RowsRead++;
                    return true;
                }
                if (!startAgainAtEnd || RowsRead == 0)
                    return false;
                m_Reader.Dispose();
                m_Reader = m_TableDataSource.ExecuteReader(-1);
                return Next(false);
            }

            public override int FieldCount => m_Reader.FieldCount;

            public override string GetName(int i)
            {
                return m_Reader.GetName(i);
            }

            public override object GetValue(int i)
            {
                return m_Reader.GetValue(i);
            }

            public void Dispose()
            {
                m_Reader.Dispose();
            }
        }
    }
}
