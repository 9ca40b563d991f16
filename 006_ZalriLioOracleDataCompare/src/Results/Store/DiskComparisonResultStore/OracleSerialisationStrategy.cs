/*
 * Writes row comparison results to a binary stream and reads them back, with one value layout per
 * Oracle type. Each row starts with a header listing which cells hold invalid data and their
 * messages, then a result-type byte, then per cell an equality flag, a presence flag and value
 * bytes for the source and, unless the row is Identical, the same for the target. The stream
 * carries no type tags: Deserialise walks the column settings in order and picks each value's
 * reader from its column's Oracle type, so the settings must describe the same columns, in the
 * same order, as the cells written. Invalid values are rebuilt from the header message plus a
 * string stored in the cell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Logging;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore
{
    public class OracleSerialisationStrategy : SerialisationStrategy
    {
        /// <summary>
        /// Column pairs in cell order; each supplies the source and target datatypes that decide
        /// how Deserialise reads a cell.
        /// </summary>
        private readonly IComparisonSettingsCollection<IColumn, ColumnComparisonSettings> m_ColumnsMetaData;
        private static readonly IMessageLogger s_Logger = LogManager.GetLogger("OracleSerialisationStrategy");

        public OracleSerialisationStrategy(
            IComparisonSettingsCollection<IColumn, ColumnComparisonSettings> columnComparisonSettingsCollection, IComparisonOptions comparisonOptions)
            :base(comparisonOptions)
        {
            m_ColumnsMetaData = columnComparisonSettingsCollection;
        }

        /// <summary>
        /// Writes one row in the layout Deserialise reads; the header must come first because the
        /// reader needs the invalid-cell indices before reading any value.
        /// </summary>
        public override void Serialise(RowComparisonResult rowComparisonResult, BinaryWriter writer, IComparisonOptions comparisonOptions = null, bool staticData = false)
        {
            WriteInvalidDataInformation(rowComparisonResult, writer);

            writer.Write((byte)rowComparisonResult.ComparisonResultType);

            foreach (var cellResult in rowComparisonResult.CellResults)
            {
                writer.Write(cellResult.Equal);
                writer.Write(cellResult.SourceValue != null && !cellResult.SourceValue.Equals("<nocol>"));
                // A source equal to "<nocol>" is written as absent, with no value bytes.
                if (cellResult.SourceValue != null && !cellResult.SourceValue.Equals("<nocol>") )
                    SerialiseValue(cellResult.SourceValue, writer);

                // With staticData set, the cell's own TargetValue is replaced by the
                // DataComparer.ParseTypes result before writing, even for Identical rows whose
                // target is not written.
                if (cellResult.TargetValue != null && staticData )
                {
                    var userRowData = cellResult.TargetValue;
                    cellResult.TargetValue = DataComparer.ParseTypes(cellResult.m_type, userRowData, comparisonOptions);
                }
                // Identical rows store only the source; Deserialise reuses it as the target.
                if (rowComparisonResult.ComparisonResultType != RowComparisonResultType.Identical)
                {
                    writer.Write(cellResult.TargetValue != null && !cellResult.TargetValue.Equals("<nocol>"));
                    // A target equal to "<nocol>" is written as absent, with no value bytes.
                    if (cellResult.TargetValue != null && !cellResult.TargetValue.Equals("<nocol>"))
                        SerialiseValue(cellResult.TargetValue, writer);
                }
            }
        }

        /// <summary>
        /// A row whose cell 2 has an invalid source and cell 0 an invalid target writes 1, 1, then
        /// 2 and the source message, then 0 and the target message. Indices come from the cell
        /// loop, so each appears once per side and the dictionaries built when reading never meet
        /// duplicates.
        /// </summary>
        private static void WriteInvalidDataInformation(RowComparisonResult rowComparisonResult, BinaryWriter writer)
        {
            var invalidSrcResultsIndices = new List<Tuple<int, string>>();
            var invalidTgtResultsIndices = new List<Tuple<int, string>>();
            for (int i = 0; i < rowComparisonResult.CellResults.Count; i++)
            {
                var cellResult = rowComparisonResult.CellResults[i];
                var srcInvalidData = cellResult.SourceValue as InvalidData;
                var tgtInvalidData = cellResult.TargetValue as InvalidData;

                // make note of the index for invalid data (these will be handled in a certain manner below).
                if (srcInvalidData != null)
                {
                    invalidSrcResultsIndices.Add(Tuple.Create(i, srcInvalidData.Message));
                }

                if (tgtInvalidData != null)
                {
                    invalidTgtResultsIndices.Add(Tuple.Create(i, tgtInvalidData.Message));
                }
            }

            // Write the information built above
            writer.Write(invalidSrcResultsIndices.Count);
            writer.Write(invalidTgtResultsIndices.Count);
            invalidSrcResultsIndices.ForEach(x =>
            {
                writer.Write(x.Item1);
                writer.Write(x.Item2);
            });

            invalidTgtResultsIndices.ForEach(x =>
            {
                writer.Write(x.Item1);
                writer.Write(x.Item2);
            });
        }

        /// <summary>
        /// The stream position before the header is given to the builder, tying the result to where
        /// its record starts. Any read failure inside a cell is rethrown as an Exception naming the
        /// column index, side, table and Oracle type, with the original as inner exception.
        /// </summary>
        public override RowComparisonResult Deserialise(BinaryReader reader, IComparisonOptions comparisonOptions)
        {
            IDictionary<int, string> invalidSrcDataIndices = new Dictionary<int, string>();
            IDictionary<int, string> invalidTgtDataIndices = new Dictionary<int, string>();
            var position = reader.BaseStream.Position;
            GetInvalidData(reader, ref invalidSrcDataIndices, ref invalidTgtDataIndices);

            var rowComparisonResultBuilder = new RowComparisonResultBuilder(position) { ComparisonResultType = (RowComparisonResultType)reader.ReadByte() };

            for (var i = 0; i < m_ColumnsMetaData.Count; i++)
            {
                // For TargetOnly rows, columns with no target column are skipped without reading
                // any bytes, so the written cells must leave them out too.
                if (m_ColumnsMetaData[i].TargetColumn == null && rowComparisonResultBuilder.ComparisonResultType == RowComparisonResultType.TargetOnly)
                    continue;

                IComparable sourceValue = null;
                IComparable targetValue = null;
                bool cellsAreEqual;
                var sourceRead = false;
                try
                {
                    cellsAreEqual = reader.ReadBoolean();
                    if (reader.ReadBoolean())
                    {
                        // A column missing on one side is read with the other side's type.
                        var oracleType = m_ColumnsMetaData[i].SourceColumn == null
                                             ? m_ColumnsMetaData[i].TargetColumn.Datatype.OracleType
                                             : m_ColumnsMetaData[i].SourceColumn.Datatype.OracleType;
                        // Cells listed in the header are read as a plain string and paired with
                        // the header message instead of being parsed by type.
                        sourceValue = !invalidSrcDataIndices.ContainsKey(i)
                                          ? DeserialiseValue(reader, oracleType, comparisonOptions)
                                          : DeserialiseInvalidData(reader, invalidSrcDataIndices[i]);
                    }

                    sourceRead = true;
                    // Identical rows hold no target bytes; in that case the source value becomes
                    // the target as well.
                    if (rowComparisonResultBuilder.ComparisonResultType != RowComparisonResultType.Identical)
                    {
                        if (reader.ReadBoolean())
                        {
                            var oracleType = m_ColumnsMetaData[i].TargetColumn == null
                                                 ? m_ColumnsMetaData[i].SourceColumn.Datatype.OracleType
                                                 : m_ColumnsMetaData[i].TargetColumn.Datatype.OracleType;
                            targetValue = !invalidTgtDataIndices.ContainsKey(i)
                                              ? DeserialiseValue(reader, oracleType, comparisonOptions)
                                              : DeserialiseInvalidData(reader, invalidTgtDataIndices[i]);
                        }
                    }
                    else
                        targetValue = sourceValue;
                }
                catch (Exception ex)
                {
                    // A failure before the source read completed blames the source; otherwise the
                    // target read is blamed.
                    var sourceMissing = !sourceRead;
                    var dataType = "Couldn't deserialise column " + i + " of  " + (sourceMissing ? "SOURCE" : "TARGET");
                    OracleType oracleType;
                    if (sourceMissing)
                    {
                        dataType = dataType + " TABLE " + (m_ColumnsMetaData[i]?.SourceColumn?.Parent?.FullyQualifiedName);
                        oracleType = m_ColumnsMetaData[i].SourceColumn.Datatype.OracleType;
                    } else {
                        dataType = dataType + " TABLE " + m_ColumnsMetaData[i].TargetColumn.Parent.FullyQualifiedName;
                        oracleType = m_ColumnsMetaData[i].TargetColumn.Datatype.OracleType;
                    }

                    dataType = dataType + " of type " + oracleType.ToString();
                    
                    throw new Exception(dataType, ex);
                }

                // The equality flag is kept as read, not recomputed from the two values.
                rowComparisonResultBuilder.CellResults.Add(new CellComparisonResult(sourceValue, targetValue) { Equal = cellsAreEqual });
            }

            return rowComparisonResultBuilder.ToRowComparisonResult();
        }

        private static IComparable DeserialiseInvalidData(BinaryReader reader, string message)
        {
            return new InvalidData(reader.ReadString(), message);
        }

        /// <summary>
        /// Reads both counts first, then the source pairs, then the target pairs, keyed by cell
        /// index, in the order WriteInvalidDataInformation writes them.
        /// </summary>
        private void GetInvalidData(BinaryReader reader, ref IDictionary<int, string> invalidSrcDataIndices, ref IDictionary<int, string> invalidTgtDataIndices)
        {
            var invalidSrcResultsIndices = reader.ReadInt32();
            var invalidTgtResultsIndices = reader.ReadInt32();

            for (var i = 0; i < invalidSrcResultsIndices; i++)
            {
                invalidSrcDataIndices.Add(reader.ReadInt32(), reader.ReadString());
            }

            for (var i = 0; i < invalidTgtResultsIndices; i++)
            {
                invalidTgtDataIndices.Add(reader.ReadInt32(), reader.ReadString());
            }
        }


        /// <summary>
        /// Picks the layout from the value's runtime type, tested in order; DeserialiseValue must
        /// read the same layout for the column's Oracle type. An unmatched type is logged and
        /// rejected with ArgumentOutOfRangeException.
        /// </summary>
        void SerialiseValue(IComparable data, BinaryWriter writer)
        {
            if (data is ComparableOracleString)
            {
                var value = (ComparableOracleString)data;
                writer.Write(value.Value);
            }
            else if (data is OracleNumber)
            {
                var value = (OracleNumber)data;
                // Stored as an Int32 length and the raw bytes, the layout read back for Number,
                // Float, BinaryDouble and BinaryFloat columns.
                if (value.BinData != null)
                {
                    writer.Write(value.BinData.Length);
                    writer.Write(value.BinData);
                }
            }
            else if (data is ComparableOracleDate)
            {
                var value = ((ComparableOracleDate)data).OracleDate;
                // A leading flag marks null; otherwise six fields, year to second, follow and are
                // read back as Int32, so no fractional seconds are kept.
                if (value.IsNull)
                {
                    writer.Write(true);
                }
                else
                {
                    writer.Write(false);
                    writer.Write(value.Year);
                    writer.Write(value.Month);
                    writer.Write(value.Day);
                    writer.Write(value.Hour);
                    writer.Write(value.Minute);
                    writer.Write(value.Second);
                }
            }
            else if (data is ComparableOracleTimestamp)
            {
                // Layout: null flag, a constant true, then when not null seven date-time fields,
                // the time zone (empty when absent) and the timestamp type as a byte, which
                // DeserialiseValue casts to OracleDbType.
                var value = ((ComparableOracleTimestamp)data).Timestamp;
                writer.Write(value.IsNull);
                writer.Write(true); // for serialisation backwards compatibility: previously value.IsNull was stored as this boolean
                if (!value.IsNull)
                {
                    writer.Write(value.Year);
                    writer.Write(value.Month);
                    writer.Write(value.Day);
                    writer.Write(value.Hour);
                    writer.Write(value.Minute);
                    writer.Write(value.Second);
                    writer.Write(value.Nanosecond);
                    writer.Write(value.TimeZone ?? string.Empty);
                    writer.Write((byte)value.TimeStampType);
                }
            }
            else if (data is OracleIntervalYM)
            {
                var value = (OracleIntervalYM)data;
                // Both interval types write their fields only when not null, matching the reader,
                // which stops after the null flag.
                writer.Write(value.IsNull);
                if (!value.IsNull)
                {
                    writer.Write(value.Years);
                    writer.Write(value.Months);
                }
            }

            else if (data is ComparableOracleIntervalDs)
            {
                var value = ((ComparableOracleIntervalDs)data).Interval;
                writer.Write(value.IsNull);

                if (!value.IsNull)
                {
                    writer.Write(value.Days);
                    writer.Write(value.Hours);
                    writer.Write(value.Minutes);
                    writer.Write(value.Seconds);
                    writer.Write(value.Nanoseconds);
                }
            }
            else if (data is Lob)
            {
                var value = (Lob) data;
                SerialiseLob(writer, value);
            }
            else if (data is ComparableOracleBinary)
            {
                // Int32 length then raw bytes, matching the Raw and LongRaw reader.
                var value = ((ComparableOracleBinary)data).OracleBinary;
                writer.Write(value.Length);
                writer.Write(value.Value);
            }

            else if (data is ComparableOracleXml)
            {
                var value = (ComparableOracleXml)data;
                writer.Write(value.Value);
            }
            else if (data is InvalidData)
            {
                // Only the field type is stored here; the message travels in the row header.
                var value = data as InvalidData;
                writer.Write(value.FieldType);
            }
            else if (data is ComparableOracleNumber)
            {
                // Same layout as OracleNumber, so it is read back as a plain OracleNumber.
                var value = ((ComparableOracleNumber)data).OracleNumber;
                writer.Write(value.BinData.Length);
                writer.Write(value.BinData);
            }
            else
            {
                s_Logger.Error("Failed to serialize data: {0}", data);
                throw new ArgumentOutOfRangeException("data");
            }
        }

        /// <summary>
        /// Layout: LOB type byte, a 1 or 0 unicode byte, an Int32 length and the raw bytes; a
        /// 5-byte value takes 1 + 1 + 4 + 5 = 11 bytes.
        /// </summary>
        private static void SerialiseLob(BinaryWriter writer, Lob lob)
        {
            writer.Write((Byte) lob.LobType);
            writer.Write((byte) (lob.Unicode ? 1 : 0));

            var val = lob;
            writer.Write(val.Bytes.Length);
            writer.Write(val.Bytes, 0, val.Bytes.Length);
        }

        /// <summary>
        /// Reads the layout SerialiseValue writes for the given Oracle type; an unlisted type
        /// throws ArgumentOutOfRangeException. String and XML values take their whitespace and
        /// control-character settings from the comparisonOptions argument.
        /// </summary>
        IComparable DeserialiseValue(BinaryReader reader, OracleType oracleType, IComparisonOptions comparisonOptions)
        {
            switch (oracleType)
            {
                case OracleType.Char:
                case OracleType.NChar:
                case OracleType.Varchar2:
                case OracleType.NVarchar2:
                case OracleType.Long:
                case OracleType.VarChar:
                case OracleType.NVarChar:
                    return new ComparableOracleString(new OracleString(reader.ReadString()), comparisonOptions.IgnoreWhiteSpace, comparisonOptions.IgnoreControlCharacters);
                case OracleType.Number:
                case OracleType.Float:
                case OracleType.BinaryDouble:
                case OracleType.BinaryFloat:
                    {
                        var count = reader.ReadInt32();
                        return new OracleNumber(reader.ReadBytes(count));
                    }
                case OracleType.Date:
                    var nullOracleDate = reader.ReadBoolean();
                    // The date comparer comes from the strategy's ComparisonOptions property, not
                    // from the comparisonOptions argument; timestamps below do the same.
                    var comparer = DatatypeUtils.GetCustomDateTypeComparer<ComparableOracleDate>(ComparisonOptions);

                    if (nullOracleDate) return new ComparableOracleDate(OracleDate.Null, comparer);
                    var year = reader.ReadInt32();
                    var month = reader.ReadInt32();
                    var day = reader.ReadInt32();
                    var hour = reader.ReadInt32();
                    var minute = reader.ReadInt32();
                    var second = reader.ReadInt32();
                    return new ComparableOracleDate(new OracleDate(year, month, day, hour, minute, second), comparer);

                case OracleType.Timestamp:
                case OracleType.TimestampLTZ:
                case OracleType.TimestampTZ:

                    var nullTimestamp = reader.ReadBoolean(); 
                    reader.ReadBoolean(); // First boolean indicates if the value is null, second is erroneous
                    var comparerTimestamp = DatatypeUtils.GetCustomDateTypeComparer<ComparableOracleTimestamp>(ComparisonOptions);

                    if (nullTimestamp) return new ComparableOracleTimestamp(OracleTimeStamp.Null, comparerTimestamp);
                    var yearTimestamp = reader.ReadInt32();
                    var monthTimestamp = reader.ReadInt32();
                    var dayTimestamp = reader.ReadInt32();
                    var hourTimestamp = reader.ReadInt32();
                    var minuteTimestamp = reader.ReadInt32();
                    var secondTimestamp = reader.ReadInt32();
                    var nanosecond = reader.ReadInt32();
                    var timeZone = reader.ReadString();
                    var oracleDbType = (OracleDbType)reader.ReadByte();
                    return new ComparableOracleTimestamp(new OracleTimeStamp(yearTimestamp, monthTimestamp, dayTimestamp, hourTimestamp, minuteTimestamp, secondTimestamp, nanosecond, timeZone, oracleDbType ), comparerTimestamp);
                case OracleType.IntervalYear:
                    var nullOracleIntervalYm = reader.ReadBoolean();

                    // A null interval stops after the flag, matching the writer, which stores no
                    // fields for it.
                    if (nullOracleIntervalYm) return OracleIntervalYM.Null;
                    var years = reader.ReadInt32();
                    var months = reader.ReadInt32();
                    return new OracleIntervalYM(years, months);
                case OracleType.IntervalDay:
                    var nullOracleIntervalDs = reader.ReadBoolean();

                    if (nullOracleIntervalDs) return OracleIntervalDS.Null;
                    var days = reader.ReadInt32();
                    var hours = reader.ReadInt32();
                    var minutes = reader.ReadInt32();
                    var seconds = reader.ReadInt32();
                    var nanoSeconds = reader.ReadInt32();

                    return new ComparableOracleIntervalDs(new OracleIntervalDS(days, hours, minutes, seconds, nanoSeconds));
                case OracleType.Blob:
                case OracleType.Clob:
                case OracleType.NClob:
                // RowID values are read with the LOB layout as well.
                case OracleType.RowID:
                    return DeserialiseLob(reader, comparisonOptions);
                case OracleType.LongRaw:
                case OracleType.Raw:
                    {
                        var count = reader.ReadInt32();
                        return new ComparableOracleBinary(new OracleBinary(reader.ReadBytes(count)));
                    }
                case OracleType.XmlType:
                    {
                        var value = new OracleXml(reader.ReadString());
                        return new ComparableOracleXml(value, comparisonOptions.IgnoreWhiteSpace, comparisonOptions.IgnoreControlCharacters);
                    }
                default:
                    throw new ArgumentOutOfRangeException("oracleType");
            }
        }

        /// <summary>
        /// Reads the SerialiseLob layout, rebuilds the Lob with the comparison options, and returns
        /// whatever DataComparer.ReturnCorrectLob gives for it.
        /// </summary>
        private static Lob DeserialiseLob(BinaryReader reader, IComparisonOptions comparisonOptions)
        {
            var lobType = reader.ReadByte();
            var unicode = reader.ReadByte() == 1;

            var count = reader.ReadInt32();
            var bytearr = reader.ReadBytes(count);

            return DataComparer.ReturnCorrectLob(new Lob((OracleDbType) lobType, unicode, bytearr, comparisonOptions.IgnoreWhiteSpace, comparisonOptions.IgnoreControlCharacters), comparisonOptions);
        }
    }
}
