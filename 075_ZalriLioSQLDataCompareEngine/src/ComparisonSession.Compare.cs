using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;
using ZalriLio.SQLDataCompare.Engine.SQLProvider;

namespace ZalriLio.SQLDataCompare.Engine
{
    public sealed partial class ComparisonSession : ICancellable
    {
        public StatusEventHandler Status { get; set; }

        private void ReportStatus(string message, int percentage)
        {
            Status?.Invoke(this, new StatusEventArgs(message, percentage));
        }

        /// <summary>
        /// Compares the rows of each included table mapping: both sides are read in the order of
        /// the mapping's comparison key and merged, each row counted as the same, different, only
        /// in 1 or only in 2, and stored as the session settings ask. With no second database
        /// every row of database 1 counts as only in 1.
        /// </summary>
        public void CompareDatabases(Database db1, Database db2, SchemaMappings mappings, SessionSettings settings)
        {
            if (db1 == null)
                throw new ArgumentNullException("db1", ComparisonSessionStrings.ERR_DB1_NULL);
            if (mappings == null)
                throw new ArgumentNullException("mappings", ComparisonSessionStrings.ERR_NOTNULL);
            m_Cancel = false;
            Dispose();
            Database1 = db1;
            Database2 = db2;
            ReportStatus(ComparisonSessionStrings.MSG_CONNECT, 0);
            var tables = mappings.TableMappings.Where(m => m.Include && m.Obj1 != null && (db2 == null || m.Obj2 != null)).ToList();
            using (ISQLProvider provider1 = SQLProviderFactory.GetSQLProvider(db1, settings))
            using (ISQLProvider provider2 = db2 == null ? null : SQLProviderFactory.GetSQLProvider(db2, settings))
            {
                for (int t = 0; t < tables.Count; t++)
                {
                    TestForCancel();
                    TableMapping mapping = tables[t];
                    ReportStatus(db2 == null ? string.Format(ComparisonSessionStrings.MSG_COMPARE1, mapping.Obj1.FullyQualifiedName)
                        : string.Format(ComparisonSessionStrings.MSG_COMPARE2, mapping.Obj1.FullyQualifiedName, mapping.Obj2.FullyQualifiedName), t * 100 / tables.Count);
                    TableDifferences.Add(CompareTable(provider1, provider2, mapping, settings));
                }
            }
            ReportStatus(null, 100);
        }

        private ITableReader OpenReader(ISQLProvider provider, TableMapping mapping, bool runOnTwo)
        {
            ITableReader reader = provider.GetTableReader(this, false, mapping, Options.ComparisonOptions, runOnTwo);
            reader.Open();
            if (reader.LastException != null)
            {
                reader.Close();
                var readerType = provider.IsLiveServer ? ReaderType.Live : provider.IsBackup ? ReaderType.Backup : provider.IsScript ? ReaderType.Script : ReaderType.Unknown;
                throw new ComparisonSessionSQLException(!runOnTwo, readerType, reader.LastException.Message + Environment.NewLine + reader.LastCommand, reader.LastException);
            }
            return reader;
        }

        private TableDifference CompareTable(ISQLProvider provider1, ISQLProvider provider2, TableMapping mapping, SessionSettings settings)
        {
            bool compress = (Options.ComparisonOptions & ComparisonOptions.CompressTemporaryFiles) != 0;
            using (ITableReader reader1 = OpenReader(provider1, mapping, false))
            using (ITableReader reader2 = provider2 == null ? null : OpenReader(provider2, mapping, true))
            {
                FieldPairs pairs = reader1.AllPairs;
                var store = reader2 == null ? new Store(pairs, compress, false) : new Store(pairs, reader2.AllPairs, compress, false);
                var summary = new DifferencesSummary(pairs.Count, reader1.HasBackingStore, reader2 != null && reader2.HasBackingStore);
                object[] row1 = reader1.Read() ? reader1.CurrentRow : null;
                object[] row2 = reader2 != null && reader2.Read() ? reader2.CurrentRow : null;
                while (row1 != null || row2 != null)
                {
                    TestForCancel();
                    int order = row1 == null ? 1 : row2 == null ? -1 : CompareKeys(row1, row2, reader1.MatchingFields);
                    if (order < 0)
                    {
                        summary.AddIn1();
                        if ((settings & SessionSettings.IncludeRecordsInOne) != 0)
                            store.AddRow(row1, Row.RowType.In1, -1, null);
                        row1 = NextRow(reader1, row1, summary, false);
                    }
                    else if (order > 0)
                    {
                        summary.AddIn2();
                        if ((settings & SessionSettings.IncludeRecordsInTwo) != 0)
                            store.AddRow(row2, Row.RowType.In2, -1, null);
                        row2 = NextRow(reader2, row2, summary, true);
                    }
                    else
                    {
                        AddMatchedRow(store, summary, pairs, row1, row2, settings);
                        row1 = NextRow(reader1, row1, summary, false);
                        row2 = NextRow(reader2, row2, summary, true);
                    }
                }
                store.StopWriting();
                var name = mapping.Obj1.FullyQualifiedName;
                var difference = new TableDifference(name, summary, mapping, SqlSynchronization.AllSql);
                difference.pset_ResultsRecords(store);
                return difference;
            }
        }

        /// <summary>
        /// Key order as the readers sort: by each key column in turn, a descending column reversed.
        /// </summary>
        private static int CompareKeys(object[] row1, object[] row2, FieldPairs keys)
        {
            foreach (FieldPair key in keys)
            {
                int order = Compare.CompareValues(row1[key.OrdinalInResults1], row2[key.OrdinalInResults2], key);
                if (order != 0)
                    return key.Field1.Descending ? -order : order;
            }
            return 0;
        }

        /// <summary>
        /// The next row of a reader; a key equal to the row before marks the side's keys as repeated.
        /// </summary>
        private static object[] NextRow(ITableReader reader, object[] previous, DifferencesSummary summary, bool onTwo)
        {
            if (reader == null || !reader.Read())
                return null;
            object[] row = reader.CurrentRow;
            if (reader.MatchingFields.Count > 0 && CompareKeys(previous, row, reader.MatchingFields) == 0)
            {
                if (onTwo)
                    summary.pset_RepeatedKeysIn2(true);
                else
                    summary.pset_RepeatedKeysIn1(true);
            }
            return row;
        }

        /// <summary>
        /// A pair of rows with one key: the same when every other column is identical, else
        /// different, stored with both sides' values of each non-key column and a bit per column
        /// that differs.
        /// </summary>
        private static void AddMatchedRow(Store store, DifferencesSummary summary, FieldPairs pairs, object[] row1, object[] row2, SessionSettings settings)
        {
            var differences = new byte[pairs.Count / 8 + (pairs.Count % 8 > 0 ? 1 : 0)];
            var values = new object[pairs.Count * 2];
            int count = 0;
            bool different = false;
            for (int i = 0; i < pairs.Count; i++)
            {
                FieldPair pair = pairs[i];
                values[count++] = row1[pair.OrdinalInResults1];
                if (pair.Matching)
                    continue;
                values[count++] = row2[pair.OrdinalInResults2];
                if (!Store.IdenticalValues(row1[pair.OrdinalInResults1], row2[pair.OrdinalInResults2], pair))
                {
                    differences[i / 8] |= (byte)(1 << (i % 8));
                    summary.AddDifference(pair);
                    different = true;
                }
            }
            if (different)
            {
                summary.AddDifferent();
                if ((settings & SessionSettings.IncludeDifferentRecords) != 0)
                    store.AddRow(values, Row.RowType.Different, -1, differences);
            }
            else
            {
                summary.AddSame();
                if ((settings & SessionSettings.IncludeIdenticalRecords) != 0)
                    store.AddRow(row1, Row.RowType.Same, -1, null);
            }
        }
    }
}
