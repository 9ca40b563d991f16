/*
 * Compares the rows of paired Oracle tables, whether the readers come from a database or from
 * script data, and stores each row result on disk. Compare walks the table pairs in the settings
 * and builds select and key column lists for each pair. It opens one reader per side and merges
 * the two row streams: CompareCells orders the current rows by key, AddCellComparisonResults
 * records the cell values, and AdvanceReaders moves one or both readers forward. ParseTypes turns
 * raw provider values or text into comparable wrappers chosen by Oracle type name. The cancel and
 * in-progress flags are shared state, and the in-progress flag is cleared on each exit from
 * Compare.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Devart.Data.Oracle;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.DataCompare.Results.Store;
using DiskComparisonResultStore = ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore.DiskComparisonResultStore;
using ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.Utils;
using Column = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Column;
using IColumn = ZalriLio.Oracle.SchemaCompare.ObjectModel.IColumn;
// ReSharper disable CompareOfFloatsByEqualityOperator

#endregion

namespace ZalriLio.Oracle.DataCompare
{
    /// <summary>
    /// Implements ICancellable through a flag that Compare polls before each table and each row, so
    /// a cancel request takes effect only between rows.
    /// </summary>
    public sealed class DataComparer : ICancellable
    {
        /// <summary>
        /// Matches uppercase hex byte pairs joined by one or more dashes, such as "0A-FF-10". The
        /// repeated group forces at least two bytes, so a lone "0A" does not match. Lowercase hex
        /// does not match either.
        /// </summary>
        private static readonly Regex s_BinaryAsString =
            new Regex(@"^([\dA-F]{2}-+)+([\dA-F]{2})$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Matches uppercase hex with no separators, one or more whole pairs, such as "0A1B". An
        /// odd digit count or lowercase letters do not match.
        /// </summary>
        private static readonly Regex s_HexAsString =
            new Regex(@"^([\dA-F]{2})+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Both factories are fixed at construction; Compare refuses to run when either is null.
        /// </summary>
        private readonly IDataReaderFactory m_SourceDataReaderFactory;
        private readonly IDataReaderFactory m_TargetDataReaderFactory;
        /// <summary>
        /// Backing fields for the two flags; their setters write under lock(this), while the
        /// getters read without locking.
        /// </summary>
        private bool m_CancelComparison;
        private bool m_ComparisonInProgress;

        public DataComparer(IComparisonOptions comparisonSettings, IDataReaderFactory sourceDataReaderFactory,
            IDataReaderFactory targetDataReaderFactory)
        {
            ComparisonSettings = comparisonSettings;
            m_SourceDataReaderFactory = sourceDataReaderFactory;
            m_TargetDataReaderFactory = targetDataReaderFactory;
        }

        public IComparisonOptions ComparisonSettings { get; set; }

        public IDataReaderFactory SourceDataReaderFactory => m_SourceDataReaderFactory;

        public IDataReaderFactory TargetDataReaderFactory => m_TargetDataReaderFactory;

        /// <summary>
        /// Has no effect unless a comparison is running. The flag is checked only at the top of
        /// each table and each row iteration, so the current row is finished and stored before
        /// Compare stops. Compare then discards the partial results and returns an empty
        /// ComparisonResult.
        /// </summary>
        public void CancelOperation()
        {
            if (ComparisonInProgress)
                ComparisonCancelled = true;
        }

        /// <summary>
        /// Raised once per table, before that table's readers are opened, with a message naming
        /// both tables and a whole-number percentage.
        /// </summary>
        public StatusEventHandler Status { get; set; }

        private bool ComparisonCancelled
        {
            get => m_CancelComparison;
            set
            {
                lock (this)
                {
                    m_CancelComparison = value;
                }
            }
        }

        public bool ComparisonInProgress
        {
            get => m_ComparisonInProgress;
            set
            {
                lock (this)
                {
                    m_ComparisonInProgress = value;
                }
            }
        }

        public List<Tuple<IHasConstraints, IHasConstraints>> UnmappedTables { get; set; }

        /// <summary>
        /// Runs the whole comparison synchronously on the calling thread. The settings and both
        /// factories are checked first, then every table's comparison keys, and each failure clears
        /// the in-progress flag before it throws. The result holds one TableComparisonResult for
        /// each table finished. After a cancel, a new empty result is returned instead. Any failure
        /// inside the table loop disposes the partial result and rethrows.
        /// </summary>
        public ComparisonResult Compare()
        {
            ComparisonInProgress = true;

            if (ComparisonSettings == null)
            {
                ComparisonInProgress = false;
                throw new InvalidOperationException("ComparisonSettings can not be null");
            }

            if (m_SourceDataReaderFactory == null)
            {
                ComparisonInProgress = false;
                throw new InvalidOperationException("Source DataReaderFactory can not be null");
            }

            if (m_TargetDataReaderFactory == null)
            {
                ComparisonInProgress = false;
                throw new InvalidOperationException("Target DataReaderFactory can not be null");
            }

            // Checks the keys of all tables before any reader is opened, so a table missing its
            // key fails the call before any data is read.
            try
            {
                CheckComparisonKeysPresent();
            }
            catch
            {
                ComparisonInProgress = false;
                throw;
            }

            var result = new ComparisonResult();
            ComparisonInProgress = true;

            var tableCount = 0;

            // Declared outside the loop so the outer catch can close and dispose the store of the
            // table being compared when it fails.
            ComparisonResultStore? resultStore = null;
            RowComparisonResultBuilder? rowResultBuilder = null;

            try
            {
                foreach (var tableSettings in ComparisonSettings.TableComparisonSettings)
                {
                    if (ComparisonCancelled)
                        break;
                    // The post-increment makes the first table report 0%; with four tables the
                    // reported values are 0, 25, 50 and 75.
                    UpdateStatus(tableSettings, tableCount++);

                    // Each table gets its own disk store, serialised with that table's column
                    // settings together with the global options.
                    resultStore = new DiskComparisonResultStore(
                        new OracleSerialisationStrategy(tableSettings.ColumnComparisonSettings,
                            ComparisonSettings), "ODC");

                    IList<string> srcSelectCols;
                    IList<string> srcIndexCols;
                    Dictionary<string, Datatype> srcExtraColumns;
                    IList<string> tgtSelectCols;
                    IList<string> tgtIndexCols;
                    Dictionary<string, Datatype> tgtExtraColumns;
                    // The source and target key lists come back paired by position, which
                    // CompareCells requires.
                    GetSelectAndIndexCols(tableSettings, out srcSelectCols, out srcIndexCols, out srcExtraColumns,
                        out tgtSelectCols, out tgtIndexCols, out tgtExtraColumns);

                    // Writes any fallback ROWID columns into
                    // tableSettings.ColumnComparisonSettings as key columns. The added entries
                    // stay in the settings object after the run.
                    IncludeExtraColumns(srcExtraColumns, tableSettings);

                    Dictionary<string, string>? sourceTypesPair = null,
                        targetTypesPair = null; // key = column name, value = column type
                    // Type maps are built only for script-based factories. For other readers they
                    // stay null, and TryParse then hands values back unchanged. Each key is a
                    // fully qualified column name and each value is an OracleType name such as
                    // "Varchar2", the strings ParseTypes switches on. ToDictionary throws if two
                    // settings share a fully qualified name.
                    if (m_SourceDataReaderFactory is IScriptsDataReaderFactory)

                        sourceTypesPair = tableSettings.ColumnComparisonSettings.ToDictionary(source =>
                                source.SourceColumn.FullyQualifiedName,
                            source => source.SourceColumn.Datatype.OracleType.ToString());

                    if (m_TargetDataReaderFactory is IScriptsDataReaderFactory)
                        targetTypesPair = tableSettings.ColumnComparisonSettings.ToDictionary(target =>
                                target.TargetColumn.FullyQualifiedName,
                            target => target.TargetColumn.Datatype.OracleType.ToString());

                    // Each reader gets its select columns, key columns, extra column names and
                    // where clause. The reported reader type is kept for the table result. Both
                    // readers are disposed at the end of each table iteration.
                    using var sourceDataReader = m_SourceDataReaderFactory.CreateDataReader(tableSettings.SourceTable,
                        srcSelectCols, out var srcReaderType, ComparisonSettings, srcIndexCols,
                        srcExtraColumns.ToList().ConvertAll(pair => pair.Key), tableSettings.SourceWhereClause);
                    using var targetDataReader = m_TargetDataReaderFactory.CreateDataReader(tableSettings.TargetTable,
                        tgtSelectCols, out var tgtReaderType, ComparisonSettings, tgtIndexCols,
                        tgtExtraColumns.ToList().ConvertAll(pair => pair.Key), tableSettings.TargetWhereClause);

                    var srcRowCount = 0;
                    var tgtRowCount = 0;

                    // Reader field names are passed through QualifyName so they can be matched by
                    // Contains and IndexOf against the fully qualified names in the column lists.
                    var sourceColumnNames = new List<string>();
                    for (var i = 0; i < sourceDataReader.FieldCount; i++)
                        sourceColumnNames.Add(StringUtils.QualifyName(sourceDataReader.GetName(i)));

                    var targetColumnNames = new List<string>();
                    for (var i = 0; i < targetDataReader.FieldCount; i++)
                        targetColumnNames.Add(StringUtils.QualifyName(targetDataReader.GetName(i)));

                    try
                    {
                        // Primes both readers. A false flag means that side has no rows left.
                        var proceedSrc = sourceDataReader.Read();
                        var proceedTgt = targetDataReader.Read();

                        // Keeps going while either side has rows. Once one side is exhausted,
                        // every remaining row of the other side is recorded as one-sided.
                        while ((proceedSrc || proceedTgt) && !ComparisonCancelled)
                        {
                            // Each row result takes the next id from the store of the current
                            // table.
                            rowResultBuilder = new RowComparisonResultBuilder(resultStore.NextID);

                            // Worked example with keys 1,2,4 in the source and 2,3,4 in the
                            // target. First 1 is less than 2, so the row is SourceOnly and only
                            // the source advances. Then 2 equals 2, so the row stays Undefined and
                            // both readers advance. Then 4 against 3 is TargetOnly and only the
                            // target advances. Finally 4 equals 4 matches.
                            if (proceedSrc && proceedTgt)
                            {
                                var compareCellResult = CompareCells(sourceDataReader, targetDataReader, srcIndexCols,
                                    tgtIndexCols, sourceColumnNames, targetColumnNames, sourceTypesPair,
                                    targetTypesPair, ComparisonSettings);
                                // A zero result leaves the type Undefined, which
                                // AddCellComparisonResults reads as a matched row and resolves to
                                // Identical or Different.
                                if (compareCellResult != 0)
                                {
                                    if (compareCellResult < 0)
                                        rowResultBuilder.ComparisonResultType = RowComparisonResultType.SourceOnly;
                                    else
                                        rowResultBuilder.ComparisonResultType = RowComparisonResultType.TargetOnly;
                                }
                            }
                            else if (proceedSrc)
                                rowResultBuilder.ComparisonResultType = RowComparisonResultType.SourceOnly;
                            else
                                rowResultBuilder.ComparisonResultType = RowComparisonResultType.TargetOnly;

                            // The extra columns, such as a fallback ROWID, are appended after the
                            // select columns, so their cells come last in the row result.
                            AddCellComparisonResults(rowResultBuilder, sourceDataReader,
                                srcSelectCols.Concat(srcExtraColumns.Keys.ToList()).ToList(), targetDataReader,
                                tgtSelectCols.Concat(srcExtraColumns.Keys.ToList()).ToList(), sourceColumnNames,
                                sourceTypesPair, targetTypesPair, ComparisonSettings);

                            // Runs after the cell values are copied into the builder, because Read
                            // moves the reader off the row those values came from.
                            AdvanceReaders(sourceDataReader, targetDataReader, rowResultBuilder.ComparisonResultType,
                                ref proceedSrc, ref proceedTgt);

                            resultStore.Add(rowResultBuilder.ToRowComparisonResult());

                            // These counters go up each time a reader moves onto a further row
                            // after the first read. They are passed to ComparisonException.
                            if (proceedSrc)
                                srcRowCount++;
                            if (proceedTgt)
                                tgtRowCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ComparisonException(sourceDataReader,
                            m_SourceDataReaderFactory?.LastStatement,
                            targetDataReader,
                            m_TargetDataReaderFactory!.LastStatement,
                            rowResultBuilder,
                            new TableComparisonResult(tableSettings, resultStore, srcReaderType, tgtReaderType),
                            srcRowCount,
                            tgtRowCount,
                            ex);
                    }

                    // The store is closed before it is handed to the table result.
                    resultStore.Close();

                    result.TableResults.Items.Add(
                        new TableComparisonResult(tableSettings, resultStore, srcReaderType, tgtReaderType));
                }
            }
            catch (Exception ex)
            {
                if (resultStore != null)
                {
                    resultStore.Close();
                    resultStore.Dispose();
                }

                result.Dispose();
                ComparisonInProgress = false;
                ComparisonCancelled = false;
                throw;
            }

            // A cancel discards everything compared so far. Resetting both flags lets a later
            // Compare call start cleanly.
            if (ComparisonCancelled)
            {
                ComparisonCancelled = false;
                ComparisonInProgress = false;
                result.Dispose();
                return new ComparisonResult();
            }

            ComparisonInProgress = false;
            return result;
        }

        /// <summary>
        /// The dictionary holds entries only when GetSelectAndIndexCols fell back to ROWID. Each
        /// entry becomes a source and target Column pair with the same name and datatype, marked as
        /// a comparison key.
        /// </summary>
        private static void IncludeExtraColumns(Dictionary<string, Datatype> srcExtraColumns,
            TableComparisonSettings tableSettings)
        {
            foreach (var extraCol in srcExtraColumns)
                tableSettings.ColumnComparisonSettings.Add(
                    new Column(tableSettings.SourceTable, extraCol.Key, -1) {Datatype = extraCol.Value},
                    new Column(tableSettings.TargetTable, extraCol.Key, -1) {Datatype = extraCol.Value}).ComparisonKey =
                    true;
        }

        /// <summary>
        /// The percentage is truncated to an integer. For example, table index 1 of 3 gives
        /// (int)(100 * 0.333) = 33.
        /// </summary>
        private void UpdateStatus(TableComparisonSettings tableSettings, int tableCount)
        {
            Status?.Invoke(this, new StatusEventArgs("Comparing tables " + tableSettings.SourceTable.Name + " and " +
                                                     tableSettings.TargetTable.Name,
                (int) (100 * (tableCount / (double) ComparisonSettings.TableComparisonSettings.Count))));
        }

        /// <summary>
        /// A table fails only when it has no key column and its settings require one. Tables that
        /// do not require a key fall back to ROWID in GetSelectAndIndexCols.
        /// </summary>
        private void CheckComparisonKeysPresent()
        {
            foreach (var tableSettings in ComparisonSettings.TableComparisonSettings)
            {
                if (!tableSettings.ColumnComparisonSettings.Any(columnSettings => columnSettings.ComparisonKey)
                    && tableSettings.RequiresComparisonKey)
                {
                    throw new InvalidOperationException("Missing comparison key for source table: " +
                                                        tableSettings.SourceTable.Name + ", target table: " +
                                                        tableSettings.TargetTable.Name +
                                                        ".  Compared tables must have at least one column with the ComparisonKey property set to true.");
                }
            }
        }

        /// <summary>
        /// SourceOnly and TargetOnly advance only the reader whose row was used. Identical and
        /// Different advance both readers. Undefined reaches the default case and throws, which is
        /// why Compare calls this only after AddCellComparisonResults has resolved a matched row.
        /// </summary>
        public static void AdvanceReaders(DbDataReader srcReader, DbDataReader tgtReader,
            RowComparisonResultType rowComparisonResultType, ref bool proceedSrc, ref bool proceedTgt)
        {
            switch (rowComparisonResultType)
            {
                case RowComparisonResultType.SourceOnly:
                    proceedSrc = srcReader.Read();
                    break;
                case RowComparisonResultType.TargetOnly:
                    proceedTgt = tgtReader.Read();
                    break;
                case RowComparisonResultType.Identical:
                case RowComparisonResultType.Different:
                    proceedTgt = tgtReader.Read();
                    proceedSrc = srcReader.Read();
                    break;
                default:
                    throw new InvalidOperationException("Unexpected value of rowComparisonResultType");
            }
        }

        /// <summary>
        /// Looks up the type by column name. A null map means no conversion. A name missing from a
        /// non-null map throws KeyNotFoundException through the indexer.
        /// </summary>
        private static IComparable? TryParse(IReadOnlyDictionary<string, string>? colType, string key,
            IComparable? value,
            IComparisonOptions settings)
        {
            if (colType == null)
                return value;
            return ParseTypes(colType[key], value, settings);
        }

        /// <summary>
        /// Looks up the type by position in the map's enumeration order, so the map's entries must
        /// line up with the column positions the caller uses. A position past the end throws from
        /// ElementAt.
        /// </summary>
        private static IComparable? TryParse(Dictionary<string, string>? colType, int key, IComparable? value,
            IComparisonOptions settings)
        {
            if (colType == null)
                return value;
            return ParseTypes(colType.ElementAt(key).Value, value, settings);
        }

        /// <summary>
        /// A matched row starts as Identical and becomes Different at the first unequal cell, while
        /// every cell is still recorded. One-sided rows record values from a single reader, with
        /// null for the other side. Source columns are located by name in sourceReaderCols.
        /// </summary>
        private static void AddCellComparisonResults(RowComparisonResultBuilder rowResultBuilder,
            DbDataReader srcReader, IList<string> srcCols, DbDataReader tgtReader, IList<string> tgtCols,
            IList<string> sourceReaderCols,
            Dictionary<string, string>? sourceColTypes = null, Dictionary<string, string>? targetColTypes = null,
            IComparisonOptions? settings = null)
        {
            switch (rowResultBuilder.ComparisonResultType)
            {
                case RowComparisonResultType.Undefined:
                {
                    rowResultBuilder.ComparisonResultType = RowComparisonResultType.Identical;

                    // The target lookup uses ordinal, case-sensitive names. Two reader fields that
                    // qualify to the same name would make Add throw.
                    var tgtColumnMap = new Dictionary<string, int>(StringComparer.Ordinal);
                    for (var i = 0; i < tgtReader.FieldCount; i++)
                        tgtColumnMap.Add(StringUtils.QualifyName(tgtReader.GetName(i)), i);

                    for (var i = 0; i < srcCols.Count; i++)
                    {
                        //Compare common columns
                        IComparable? srcValue = null, tgtValue = null;
                        // A column the source reader lacks leaves both values null, so the cell is
                        // built from null and null.
                        if (sourceReaderCols.Contains(srcCols[i]))
                        {
                            var colIndex = sourceReaderCols.IndexOf(srcCols[i]);
                            srcValue = srcReader.GetProviderSpecificValue(colIndex) as IComparable;
                            srcValue = TryParse(sourceColTypes, i, srcValue, settings);


                            // The target value is read only when the source had the column, and
                            // only when the target reader has a field with the same qualified
                            // name.
                            if (tgtColumnMap.ContainsKey(srcCols[i]))
                            {
                                tgtValue = tgtReader.GetProviderSpecificValue(tgtColumnMap[srcCols[i]]) as IComparable;
                                var indexTarget = tgtCols.IndexOf(srcCols[i]);
                                tgtValue = TryParse(targetColTypes, indexTarget, tgtValue, settings);
                            }
                        }

                        var cellResult = new CellComparisonResult(srcValue, tgtValue);

                        if (!cellResult.Equal)
                            rowResultBuilder.ComparisonResultType = RowComparisonResultType.Different;

                        rowResultBuilder.CellResults.Add(cellResult);
                    }

                    break;
                }
                // Target fields are read by position, 0 to tgtCols.Count - 1, not by name, so the
                // first fields of the target reader must be these columns in order.
                case RowComparisonResultType.TargetOnly:
                    for (var i = 0; i < tgtCols.Count; i++)
                    {
                        var tgtValue = tgtReader.GetProviderSpecificValue(i) as IComparable;
                        tgtValue = TryParse(targetColTypes, i, tgtValue, settings);
                        var cellResult = new CellComparisonResult(null, tgtValue);
                        rowResultBuilder.CellResults.Add(cellResult);
                    }

                    break;
                case RowComparisonResultType.SourceOnly:
                    for (var i = 0; i < srcCols.Count; i++)
                    {
                        IComparable? srcValue = null;
                        if (sourceReaderCols.Contains(srcCols[i]))
                        {
                            var colIndex = sourceReaderCols.IndexOf(srcCols[i]);
                            srcValue = srcReader.GetProviderSpecificValue(colIndex) as IComparable;
                            srcValue = TryParse(sourceColTypes, i, srcValue, settings);
                        }

                        var cellResult = new CellComparisonResult(srcValue, null);
                        rowResultBuilder.CellResults.Add(cellResult);
                    }

                    break;
                default:
                    throw new InvalidOperationException("Unexpected value of RowComparisonResultType");
            }
        }

        /// <summary>
        /// A variant driven by a column settings collection, where columns are found by name
        /// through GetOrdinal with double quotes removed. colsett must not be null, since each
        /// branch enumerates it. A missing column on one side of a matched row is recorded as a
        /// one-sided cell.
        /// </summary>
        public static void AddCellComparisonResultsStaticData(RowComparisonResultBuilder rowResultBuilder,
            DbDataReader srcReader, IList<string> srcCols, DbDataReader tgtReader, IList<string> tgtCols,
            Dictionary<string, string>? colsTypesA = null, Dictionary<string, string>? colsTypesB = null,
            ComparisonSettings? settings = null, ColumnComparisonSettingsCollection? colsett = null)
        {
            var rowResultBuilderComparisonResultType = rowResultBuilder.ComparisonResultType;

            switch (rowResultBuilderComparisonResultType)
            {
                case RowComparisonResultType.Undefined:
                {
                    rowResultBuilder.ComparisonResultType = RowComparisonResultType.Identical;

                    foreach (var csItem in colsett)
                    {
                        // "<nocol>" stays in place when a side has no fully qualified column name.
                        // PrepareTgtValue turns this marker into a fixed number when a numeric
                        // type is applied.
                        IComparable? colValueA = "<nocol>", colValueB = "<nocol>";
                        var eKeyNotFoundSource = false;
                        var eKeyNotFoundTgt = false;
                        var csSource = "";

                        // A GetOrdinal failure of ArgumentException or ArgumentOutOfRangeException
                        // marks the source column as missing. The more derived catch is listed
                        // first.
                        try
                        {
                            if (!string.IsNullOrEmpty(csItem.SourceColumn?.FullyQualifiedName))
                            {
                                var col = srcReader.GetOrdinal(
                                    csItem?.SourceColumn?.FullyQualifiedName.Replace("\"", "") ?? null!);
                                colValueA = srcReader.GetProviderSpecificValue(col) as IComparable;
                            }
                        }
                        catch (ArgumentOutOfRangeException) { eKeyNotFoundSource = true; }
                        catch (ArgumentException) { eKeyNotFoundSource = true; }

                        try
                        {
                            if (!string.IsNullOrEmpty(csItem.TargetColumn?.FullyQualifiedName))
                            {
                                var col = tgtReader.GetOrdinal(
                                    csItem.TargetColumn?.FullyQualifiedName.Replace("\"", "") ?? null!);
                                colValueB = tgtReader.GetProviderSpecificValue(col) as IComparable;
                            }
                        }
                        catch (ArgumentOutOfRangeException) { eKeyNotFoundTgt = true; }
                        catch (ArgumentException) { eKeyNotFoundTgt = true; }

                        // A column found on neither side produces no cell at all.
                        if (eKeyNotFoundSource && eKeyNotFoundTgt)
                            continue;
                        // When only the source has the column, a value whose text is not "null"
                        // becomes a one-sided cell and the row becomes Different. A value whose
                        // text is "null" falls through to the normal comparison below, against
                        // "<nocol>".
                        if (eKeyNotFoundTgt)
                        {
                            if (colValueA?.ToString() != "null")
                            {
                                if (colsTypesA != null)
                                {
                                    colsTypesA.TryGetValue(
                                        csItem?.SourceColumn?.FullyQualifiedName ??
                                        csItem?.TargetColumn?.FullyQualifiedName ?? null!, out var type);
                                    colValueA = ParseTypes(type, colValueA, settings);
                                }

                                // This case passes true and the target-only case below passes
                                // false; that flag is the only difference between the two
                                // constructor calls.
                                var cellComparisonResult = new CellComparisonResult(colValueA, true);
                                rowResultBuilder.ComparisonResultType = RowComparisonResultType.Different;
                                rowResultBuilder.CellResults.Add(cellComparisonResult);
                                continue;
                            }
                        }

                        if (eKeyNotFoundSource)
                        {
                            if (colValueB?.ToString() != "null")
                            {
                                if (colsTypesB != null)
                                {
                                    colsTypesB.TryGetValue(
                                        csItem?.TargetColumn?.FullyQualifiedName ??
                                        csItem?.SourceColumn?.FullyQualifiedName ?? null!, out var type);
                                    colValueB = ParseTypes(type, colValueB, settings);
                                }

                                var cellComparisonResult = new CellComparisonResult(colValueB, false);
                                rowResultBuilder.ComparisonResultType = RowComparisonResultType.Different;
                                rowResultBuilder.CellResults.Add(cellComparisonResult);
                                continue;
                            }
                        }

                        // Both values are parsed with one type, found by the target name first and
                        // the source name second, in the source map. ParseTypes returns
                        // already-wrapped Date, Timestamp, IntervalDay, Raw and XmlType values
                        // unchanged, so a value parsed here can pass through it again below.
                        if (colsTypesA != null && colsTypesB != null && colValueB != null && colValueA != null)
                        {
                            colsTypesA.TryGetValue(
                                csItem?.TargetColumn?.FullyQualifiedName ??
                                csItem?.SourceColumn?.FullyQualifiedName ?? null!, out var tipo);
                            colValueA = ParseTypes(tipo, colValueA, settings);
                            colValueB = ParseTypes(tipo, colValueB, settings);
                        }

                        // The type found here is remembered in csSource and takes priority for the
                        // source value in the next step.
                        if (colsTypesA != null && colValueB != null)
                        {
                            colsTypesA.TryGetValue(csItem?.TargetColumn?.FullyQualifiedName ??
                                                   csItem?.SourceColumn?.FullyQualifiedName ?? null!,
                                out var tipo);
                            colValueB = ParseTypes(tipo, colValueB, settings);
                            csSource = tipo ?? null!;
                        }

                        CellComparisonResult cellResult;
                        // The source value uses csSource when that type was found and the target
                        // type otherwise. The target value always uses the target type, which is
                        // also handed to the cell result.
                        if (colsTypesB != null && colValueA != null)
                        {
                            colsTypesB.TryGetValue(csItem?.TargetColumn?.FullyQualifiedName ??
                                                   csItem?.SourceColumn?.FullyQualifiedName ?? null!,
                                out var tipoTgt);
                            string tipo;
                            if (!string.IsNullOrEmpty(csSource))
                                tipo = csSource;
                            else
                                tipo = tipoTgt;
                            colValueA = ParseTypes(tipo, colValueA, settings);
                            colValueB = ParseTypes(tipoTgt, colValueB, settings);
                            cellResult = new CellComparisonResult(colValueA, colValueB, tipoTgt);
                        }
                        else
                        {
                            cellResult = new CellComparisonResult(colValueA, colValueB);
                        }

                        if (!cellResult.Equal)
                            rowResultBuilder.ComparisonResultType = RowComparisonResultType.Different;
                        rowResultBuilder.CellResults.Add(cellResult);
                    }

                    break;
                }
                // Every setting with a source column gets a cell. Here GetOrdinal failures are not
                // caught and propagate to the caller.
                case RowComparisonResultType.SourceOnly:
                    foreach (var csItem in colsett)
                    {
                        if (csItem?.SourceColumn != null)
                        {
                            var col = srcReader.GetOrdinal(
                                csItem.SourceColumn.FullyQualifiedName.Replace("\"", ""));
                            var colValue = srcReader.GetProviderSpecificValue(col) as IComparable;
                            CellComparisonResult cellComparisonResult;
                            if (colsTypesA != null && colValue != null)
                            {
                                colsTypesA.TryGetValue(csItem.SourceColumn?.FullyQualifiedName ?? null!,
                                    out var tipo);
                                colValue = ParseTypes(tipo, colValue, settings);
                                cellComparisonResult = new CellComparisonResult(colValue, null, tipo);
                            }
                            else
                            {
                                cellComparisonResult = new CellComparisonResult(colValue, null);
                            }

                            rowResultBuilder.CellResults.Add(cellComparisonResult);
                        }
                    }

                    break;
                // Mirrors the source-only branch, using the target column, the target type map and
                // the target reader.
                case RowComparisonResultType.TargetOnly:
                    foreach (var csItem in colsett)
                    {
                        if (csItem?.TargetColumn != null)
                        {
                            var col = tgtReader.GetOrdinal(
                                csItem.TargetColumn.FullyQualifiedName.Replace("\"", ""));
                            var colValue = tgtReader.GetProviderSpecificValue(col) as IComparable;
                            CellComparisonResult cellComparisonResult;
                            if (colsTypesB != null && colValue != null)
                            {
                                colsTypesB.TryGetValue(csItem?.TargetColumn?.FullyQualifiedName ?? null!,
                                    out var tipo);
                                colValue = ParseTypes(tipo, colValue, settings);
                                cellComparisonResult = new CellComparisonResult(null, colValue, tipo);
                            }
                            else
                            {
                                cellComparisonResult = new CellComparisonResult(null, colValue);
                            }

                            rowResultBuilder.CellResults.Add(cellComparisonResult);
                        }
                    }

                    break;
                default:
                    throw new InvalidOperationException("Unexpected value of RowComparisonResultType");
            }
        }

        /// <summary>
        ///     Converts a column value into a comparable form according to its Oracle type name.
        /// </summary>
        public static IComparable? ParseTypes(string? oType, IComparable? tgt, IComparisonOptions? comparisonOptions)
        {
            if (tgt == null)
                return tgt;

            switch (oType)
            {
                // Character and rowid types are compared as OracleString wrappers built from the
                // value's text.
                case "RowID":
                case "NChar":
                case "URowID":
                case "Long":
                case "Char":
                case "Varchar2":
                case "NVarchar2":
                    return new ComparableOracleString(new OracleString(tgt.ToString()));

                // Numeric types are converted to OracleNumber from their text, or from a fixed
                // number when the value is "<nocol>".
                case "Float":
                case "Number":
                case "BinaryFloat":
                case "BinaryDouble":
                    tgt = PrepareTgtValue(tgt);
                    break;
                case "Date" when tgt is ComparableOracleDate || comparisonOptions == null:
                    break;
                // Text is parsed with the format "dd/MM/yyyy hh24:mi:ss". The date is then rebuilt
                // from year through second, so any fractional part is not carried into the
                // comparison. The comparer comes from the options.
                case "Date":
                {
                    var comparer =
                        DatatypeUtils
                            .GetCustomDateTypeComparer<ComparableOracleDate>(comparisonOptions);

                    OracleDate aux;
                    if (tgt is OracleDate date)
                        aux = date;
                    else
                        OracleDate.TryParse(tgt.ToString(), "dd/MM/yyyy hh24:mi:ss", out aux);

                    // A null date still gets a wrapper with the same comparer, so it can be
                    // compared against other dates.
                    if (aux.Equals(null))
                        return new ComparableOracleDate(OracleDate.Null, comparer);

                    var y = aux.Year;
                    var m = aux.Month;
                    var d = aux.Day;
                    var h = aux.Hour;
                    var min = aux.Minute;
                    var s = aux.Second;

                    tgt = new ComparableOracleDate(new OracleDate(y, m, d, h, min, s), comparer);
                    break;
                }
                case "Timestamp" when tgt is ComparableOracleTimestamp || comparisonOptions == null:
                case "TimestampTZ" when tgt is ComparableOracleTimestamp || comparisonOptions == null:
                case "TimestampLTZ" when tgt is ComparableOracleTimestamp || comparisonOptions == null:
                    break;
                case "Timestamp":
                case "TimestampTZ":
                case "TimestampLTZ":
                {
                    // Plain timestamps use the format "rr-MM-dd HH24:MI:SS.FF", and the TZ and LTZ
                    // variants add " TZR" and parse as TimeStampTZ. For text with a leading "-",
                    // the format gains a leading "-", and the parsed year is negated afterwards.
                    var strFormat = "rr-MM-dd HH24:MI:SS.FF";
                    var type = OracleDbType.TimeStamp;
                    if (oType == "TimestampTZ" || oType == "TimestampLTZ")
                    {
                        type = OracleDbType.TimeStampTZ;
                        strFormat = "rr-MM-dd HH24:MI:SS.FF TZR";
                    }

                    var isNegative = tgt.ToString().StartsWith("-");
                    if (isNegative)
                        strFormat = "-" + strFormat;

                    var comparer =
                        DatatypeUtils
                            .GetCustomDateTypeComparer<ComparableOracleTimestamp>(comparisonOptions);
                    OracleTimeStamp aux;
                    if (tgt is OracleTimeStamp timeStamp)
                        aux = timeStamp;
                    else
                        OracleTimeStamp.TryParse(tgt.ToString(), strFormat, type, out aux);

                    if (aux.Equals(null))
                        return new ComparableOracleTimestamp(OracleTimeStamp.Null, comparer);

                    if (isNegative)
                        aux = new OracleTimeStamp(-aux.Year, aux.Month, aux.Day, aux.Hour, aux.Minute, aux.Second,
                            aux.Nanosecond, aux.TimeZone, type);

                    tgt = new ComparableOracleTimestamp(aux, comparer);
                    break;
                }
                // Interval year-to-month is always parsed from text, with no guard, and is not
                // wrapped.
                case "IntervalYear":
                    tgt = OracleIntervalYM.Parse(tgt.ToString());
                    break;
                case "IntervalDay" when tgt is ComparableOracleIntervalDs || comparisonOptions == null:
                    break;
                // Interval day-to-second values are wrapped, parsing text when the value is not
                // already an OracleIntervalDS.
                case "IntervalDay":
                {
                    OracleIntervalDS i;
                    if (tgt is OracleIntervalDS oracleIntervalDs)
                        i = oracleIntervalDs;
                    else
                        OracleIntervalDS.TryParse(tgt.ToString(), out i);
                    tgt = new ComparableOracleIntervalDs(i);
                    break;
                }
                case "Raw" when tgt is ComparableOracleBinary || comparisonOptions == null:
                case "LongRaw" when tgt is ComparableOracleBinary || comparisonOptions == null:
                    break;
                // Dashes are removed before parsing, so "0A-FF" and "0AFF" give the same bytes.
                case "Raw":
                case "LongRaw":
                    tgt = new ComparableOracleBinary(tgt is OracleBinary binary
                        ? binary
                        : OracleBinary.Parse(tgt.ToString().Replace("-", string.Empty)));
                    break;
                // Character LOBs go through ConvertToLob, which reads provider LOBs fully or
                // builds a LOB from text.
                case "Clob":
                    tgt = ConvertToLob(OracleDbType.Clob, tgt, comparisonOptions);
                    break;
                case "NClob":
                    tgt = ConvertToLob(OracleDbType.NClob, tgt, comparisonOptions);
                    break;
                // Only string values are converted; any other value is returned as it is.
                case "Blob":
                {
                    if (tgt is not string aux)
                        break;
                    // Hex without dashes, such as the one byte "0A" a data file holds, gives
                    // those bytes; any other text gives a binary LOB of the text.
                    tgt = s_HexAsString.IsMatch(aux)
                        ? new Lob(OracleDbType.Blob, false, OracleBinary.Parse(aux).Value,
                            comparisonOptions.IgnoreWhiteSpace, comparisonOptions.IgnoreControlCharacters)
                        : ConvertStringToLob(OracleDbType.Blob, comparisonOptions, aux);
                    break;
                }
                // XML values are wrapped with the whitespace and control-character options unless
                // they are already wrapped.
                case "XmlType" when tgt is ComparableOracleXml:
                    break;
                case "XmlType":
                    tgt = new ComparableOracleXml(new OracleXml(tgt.ToString()), comparisonOptions.IgnoreWhiteSpace,
                        comparisonOptions.IgnoreControlCharacters);
                    break;
            }

            return tgt;
        }

        /// <summary>
        /// A provider LOB is read in full into a buffer of its Length, with the Unicode flag taken
        /// from its connection, and then checked by ReturnCorrectLob. A string is converted through
        /// ConvertStringToLob. Any other value is returned unchanged.
        /// </summary>
        private static IComparable? ConvertToLob(OracleDbType lobType, IComparable? tgt,
            IComparisonOptions comparisonOptions)
        {
            if (tgt is OracleLob oracleLob)
            {
                var buffer = new byte[oracleLob.Length];
                oracleLob.Read(buffer, 0, buffer.Length);
                tgt = ReturnCorrectLob(new Lob(oracleLob.LobType, oracleLob.Connection.Unicode, buffer,
                    comparisonOptions.IgnoreWhiteSpace, comparisonOptions.IgnoreControlCharacters), comparisonOptions);
            }
            else if (tgt is string strVal)
            {
                tgt = ConvertStringToLob(lobType, comparisonOptions, strVal);
            }

            return tgt;
        }

        /// <summary>
        /// Walks the column settings once, in order. Every setting adds a source select column, so
        /// each needs a source column. A target select column is added only when a target column
        /// exists. Key columns are added only when the setting is a key and has both sides, which
        /// keeps the two key lists the same length and paired by position.
        /// </summary>
        private static void GetSelectAndIndexCols(TableComparisonSettings tableSettings,
            out IList<string> srcSelectCols,
            out IList<string> srcIndexCols, out Dictionary<string, Datatype> srcExtraColumns,
            out IList<string> tgtSelectCols,
            out IList<string> tgtIndexCols, out Dictionary<string, Datatype> tgtExtraColumns)
        {
            srcSelectCols = new List<string>();
            srcIndexCols = new List<string>();
            srcExtraColumns = new Dictionary<string, Datatype>();

            tgtSelectCols = new List<string>();
            tgtIndexCols = new List<string>();
            tgtExtraColumns = new Dictionary<string, Datatype>();

            for (int k = tableSettings.ColumnComparisonSettings.Count, j = 0; j < k; j++)
            {
                var csItem = tableSettings.ColumnComparisonSettings[j];
                srcSelectCols.Add(csItem.SourceColumn.FullyQualifiedName);
                if (csItem.TargetColumn != null)
                    tgtSelectCols.Add(csItem.TargetColumn.FullyQualifiedName);

                if (csItem is not {ComparisonKey: true} || csItem.TargetColumn == null)
                    continue;

                srcIndexCols.Add(csItem.SourceColumn.FullyQualifiedName);
                tgtIndexCols.Add(csItem.TargetColumn.FullyQualifiedName);
            }

            // With no key columns and none required, ROWID becomes the key on both sides. Its
            // URowID type makes ParseTypes compare it as a string.
            if (!tableSettings.RequiresComparisonKey && srcIndexCols.Count == 0 && tgtIndexCols.Count == 0)
            {
                var rowid = "ROWID";

                srcIndexCols.Add(rowid);
                srcExtraColumns.Add(rowid, new Datatype(OracleType.URowID));
                tgtIndexCols.Add(rowid);
                tgtExtraColumns.Add(rowid, new Datatype(OracleType.URowID));
            }
        }

        /// <summary>
        /// Throws when either reader lacks the key column. Otherwise it converts both values by
        /// name through TryParse and returns the sign from DatatypeUtils.CompareValues, where
        /// negative means the source row sorts first.
        /// </summary>
        private static int CompareCell(DbDataReader srcReader, DbDataReader tgtReader, string srcCol, string tgtCol,
            IList<string> sourceReaderCols, IList<string> targetReaderCols,
            Dictionary<string, string>? coltypeA = null, Dictionary<string, string>? coltypeB = null,
            IComparisonOptions? settings = null)
        {
            if (!sourceReaderCols.Contains(srcCol))
                throw new Exception("Source data reader does not contain column " + srcCol + " of the comparison key");
            if (!targetReaderCols.Contains(tgtCol))
                throw new Exception("Target data reader does not contain column " + tgtCol + " of the comparison key");

            var colIdxA = sourceReaderCols.IndexOf(srcCol);
            var colIdxB = targetReaderCols.IndexOf(tgtCol);

            var colValueA = srcReader.GetProviderSpecificValue(colIdxA) as IComparable;
            var colValueB = tgtReader.GetProviderSpecificValue(colIdxB) as IComparable;

            colValueA = TryParse(coltypeA, srcCol, colValueA, settings);
            colValueB = TryParse(coltypeB, tgtCol, colValueB, settings);

            return DatatypeUtils.CompareValues(colValueA, colValueB);
        }

        /// <summary>
        /// Compares key columns in order, and the first non-zero result decides. For example, keys
        /// (1,5) against (1,7) give 0 and then a negative value, so the source row sorts first and
        /// is recorded as SourceOnly. Equal counts are required because the two lists are paired by
        /// position.
        /// </summary>
        public static int CompareCells(DbDataReader srcReader, DbDataReader tgtReader, IList<string> srcIndexCols,
            IList<string> tgtIndexCols,
            List<string> sourceReaderCols, List<string> targetReaderCols,
            Dictionary<string, string>? coltypeA = null, Dictionary<string, string>? coltypeB = null,
            IComparisonOptions? settings = null)
        {
            if (srcIndexCols.Count != tgtIndexCols.Count)
                throw new InvalidOperationException(
                    "Source and Target do not contain the same number of comparison columns");

            for (var i = 0; i < srcIndexCols.Count; i++)
            {
                var result = CompareCell(srcReader, tgtReader, srcIndexCols[i], tgtIndexCols[i], sourceReaderCols,
                    targetReaderCols, coltypeA, coltypeB, settings);
                if (result != 0) return result;
            }

            return 0;
        }


        /// <summary>
        /// A string LOB made up only of ASCII characters is rebuilt through ConvertStringToLob,
        /// which can turn dash-separated hex text into BLOB bytes. Non-ASCII strings and non-string
        /// values are returned as they are.
        /// </summary>
        internal static Lob ReturnCorrectLob(Lob lob, IComparisonOptions comparisonOptions)
        {
            if (lob.Value is string)
            {
                if (!IsUnicodeString(lob.Value.ToString()))
                    return ConvertStringToLob(lob.LobType, comparisonOptions, lob.Value.ToString());
            }

            return lob;
        }

        /// <summary>
        /// Null text is treated as empty. Dash-separated hex such as "0A-FF" always becomes a Blob
        /// with bytes 0x0A and 0xFF, whatever lobType says. Any other text is encoded as UTF-16
        /// when it has non-ASCII characters and with Encoding.Default otherwise, and keeps lobType.
        /// </summary>
        internal static Lob ConvertStringToLob(OracleDbType lobType, IComparisonOptions comparisonOptions,
            string? asString = null)
        {
            var strToParse = asString ?? string.Empty;
            var unicode = IsUnicodeString(strToParse);
            if (s_BinaryAsString.IsMatch(strToParse))
            {
                var byteArray = strToParse.Split('-').Select(b => Convert.ToByte(b, 16)).ToArray();
                return new Lob(OracleDbType.Blob, unicode, byteArray, comparisonOptions.IgnoreWhiteSpace,
                    comparisonOptions.IgnoreControlCharacters);
            }

            var bytes = unicode ? Encoding.Unicode.GetBytes(strToParse) : Encoding.Default.GetBytes(strToParse);

            return new Lob(lobType, unicode, bytes, comparisonOptions.IgnoreWhiteSpace,
                comparisonOptions.IgnoreControlCharacters);
        }


        /// <summary>
        /// ASCII counts one byte per character, even for characters it cannot encode, while UTF-8
        /// needs two or more bytes for any non-ASCII character. For example, "abc" gives 3 and 3,
        /// so false; "é" gives 1 and 2, so true.
        /// </summary>
        private static bool IsUnicodeString(string input)
        {
            var asciiBytesCount = Encoding.ASCII.GetByteCount(input);
            var unicodeBytesCount = Encoding.UTF8.GetByteCount(input);
            return asciiBytesCount != unicodeBytesCount;
        }

        /// <summary>
        /// The "&lt;nocol&gt;" marker is parsed as a fixed number instead of its text. Every other
        /// value is parsed from its ToString form.
        /// </summary>
        private static OracleNumber PrepareTgtValue(IComparable? tgt)
        {
            return tgt?.ToString() == "<nocol>" ? OracleNumber.Parse("-123456") : OracleNumber.Parse(tgt?.ToString());
        }
    }
}
