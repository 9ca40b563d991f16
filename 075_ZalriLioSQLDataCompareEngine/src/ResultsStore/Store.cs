using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

using Microsoft.Win32.SafeHandles;
using ZalriLio.Legacy.LZ;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.Shared.Utils;

namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
    using SqlType = ZalriLio.DalbeBex.Engine.SqlType;

    /// <summary>
    /// Disk-backed results of one table comparison: a data file of rows plus five offset index
    /// files, one for all rows and one per category. Written once, then switched to read mode;
    /// reference counted.
    /// </summary>
    public class Store : DisposableBase, IEnumerable<Row>
    {
        /// <summary>
        /// Preferred filename prefix for temp files (used for tracking temporary files)
        /// </summary>
        private const string TEMPFILE_PREFIX = "SDC_"; // DO NOT CHANGE THIS - IT IS THE CONTRACT FOR CLEANUP TASKS.

        /// <summary>
        /// Constructor takes an enumerator to FieldPairs
        /// </summary>
        /// <param name="pairsEnum"></param>
        /// <param name="useCompression"></param>
        /// <param name="forScripts"></param>
        internal Store(IEnumerable<FieldPair> pairsEnum, bool useCompression, bool forScripts)
        {
            m_Pairs = new FieldPairs();
            var pairs = pairsEnum.ToList();
            m_ValuesCount = pairs.Count;
            // Single-sided store: the layout comes from whichever side has fields, and it is filed
            // only under In1 (slot 0) or In2 (slot 2).
            if (pairs.Count > 0 && pairs[0].Field1 != null)
            {
                // Slot numbers in m_Types match the RowType values, so a row's category picks its
                // field layout.
                m_Types[0] = new List<FieldType>();
                for (int i = 0; i < m_ValuesCount; i++)
                {
                    m_Types[0].Add(pairs[i].Type1);
                    m_Pairs.Add(pairs[i].Field1, pairs[i].Field1, pairs[i].OrdinalInResults1, 
                        pairs[i].OrdinalInResults1, pairs[i].Matching, i);
                }
            }
            else if (pairs.Count > 0 && pairs[0].Field2 != null)
            {
                m_Types[2] = new List<FieldType>();
                for (int i = 0; i < m_ValuesCount; i++)
                {
                    m_Types[2].Add(pairs[i].Type2);
                    m_Pairs.Add(pairs[i].Field2, pairs[i].Field2, pairs[i].OrdinalInResults2, 
                        pairs[i].OrdinalInResults2, pairs[i].Matching, i);
                }
            }
            m_Compressed = useCompression;

            SetupInternalFiles();
            if (forScripts)
            {
                m_ScriptsStore = InitialiseScriptsStore(pairs, null, useCompression);
            }
        }

        /// <summary>
        /// Adds a reference to this Store - increments the reference counter.
        /// </summary>
        internal void AddRef()
        {
            lock (m_Lock)
            {
                m_RefCount++;
            }
        }

        /// <summary>
        /// Constructor takes an enumerator to FieldPairs for In1 databases and another for In2 databases
        /// </summary>
        /// <param name="in1Enum"></param>
        /// <param name="in2Enum"></param>
        /// <param name="useCompression"></param>
        /// <param name="forScripts"></param>
        internal Store(IEnumerable<FieldPair> in1Enum, IEnumerable<FieldPair> in2Enum, bool useCompression, bool forScripts)
        {
            var in1 = in1Enum.ToList();
            var in2 = in2Enum.ToList();

            m_Pairs = new FieldPairs();

            m_Types[3] = new List<FieldType>();
            m_Types[0] = new List<FieldType>();
            m_Types[2] = new List<FieldType>();
            m_Types[1] = new List<FieldType>();
            var ordinalInResults = 0;
            // in2 is indexed with in1's positions, so both lists must be the same length and
            // aligned.
            for (int i = 0, j = in1.Count; i < j; ++i)
            {
                if (in1[i].Matching)
                {
                    m_Types[3].Add(in1[i].Type1);
                    m_Types[0].Add(in1[i].Type1);
                    m_Types[2].Add(in2[i].Type2);
                    m_Types[1].Add(in1[i].Type1);
                    m_Pairs.Add(in1[i].Field1, in2[i].Field2, ordinalInResults, ordinalInResults, true, i);
                }
                else
                {
                    m_Types[3].Add(in1[i].Type1);
                    m_Types[0].Add(in1[i].Type1);
                    m_Types[2].Add(in2[i].Type2);
                    m_Types[1].Add(in1[i].Type1);
                    m_Types[1].Add(in2[i].Type2);
                    m_Pairs.Add(in1[i].Field1, in2[i].Field2, ordinalInResults, ++ordinalInResults, false, i);
                }
                // Adds to the pre-increment done for a non-matching pair, so such a pair uses two
                // ordinals.
                ordinalInResults++;
            }
            m_ValuesCount = ordinalInResults;

            m_Compressed = useCompression;

            SetupInternalFiles();
            if (forScripts)
            {
                m_ScriptsStore = InitialiseScriptsStore(in1, in2, useCompression);
            }
        }

        /// <summary>
        /// The scripts store holds the same columns, is never itself forScripts, and so never nests
        /// further.
        /// </summary>
        static Store InitialiseScriptsStore(IList<FieldPair> in1, IList<FieldPair> in2, bool useCompression)
        {
            if (in2 != null)
            {
                return new Store(in1, in2, useCompression, false);
            }
            return new Store(in1, useCompression, false);
        }

        /// <summary>
        /// Creates the data file and index files, registers them for deletion, and resets counters;
        /// meant to run once per store.
        /// </summary>
        void SetupInternalFiles()
        {
            DCEngineLogger.Engine.LogDebug("Setting up internal temporary files");
            m_DataFilename = m_FileNameBase + ".tmp";

            m_Mode = Mode.Write;
            if (m_Compressed)
            {
                DCEngineLogger.Engine.LogDebug("Opening compressed LZStream at path \"{0}\"", m_FileNameBase);
                // CreateNew fails if the file already exists, so each store needs a unique base
                // name.
                m_Stream = new LZStream(new FileStream(m_DataFilename, FileMode.CreateNew,
                                                       FileAccess.Write, FileShare.None), CompressionMode.Compress);
            }
            else
            {
                DCEngineLogger.Engine.LogDebug("Opening FileStream at path \"{0}\"", m_FileNameBase);
                m_Stream = new FileStream(m_DataFilename, FileMode.CreateNew,
                                          FileAccess.Write, FileShare.None);
            }
            DCEngineLogger.Engine.LogDebug("Registering file/directory");
            m_TemporaryFileManager.RegisterFileOrDirectory(m_DataFilename);

            m_Writer = new BinaryWriter(m_Stream);
            m_IndexOffsets = CreateOffsetsForFilenameSuffix("");
            m_IndexOffsetsDiff = CreateOffsetsForFilenameSuffix(".D");
            m_IndexOffsetsIn1 = CreateOffsetsForFilenameSuffix(".1");
            m_IndexOffsetsIn2 = CreateOffsetsForFilenameSuffix(".2");
            m_IndexOffsetsSame = CreateOffsetsForFilenameSuffix(".S");
            // Uncompressed files reserve a 4-byte row count that Close fills in; compressed
            // streams cannot seek back, so they have no header.
            if (!m_Compressed)
            {
                m_Writer.Write(0); // number of rows will be added at the end
            }
            // Position just past the header, 4 when uncompressed; Close seeks back 4 bytes from
            // here.
            m_BodyPosition = m_Stream.Position;
            m_RowCount = 0;
            m_CurrentIndex = 0;
            DCEngineLogger.Engine.LogDebug("Finished setting up internal temporary files");
        }

        Offsets CreateOffsetsForFilenameSuffix(string suffix)
        {
            var offsetsFilename = string.Format("{0}{1}.idx", m_FileNameBase, suffix);
            var offsets = new Offsets(offsetsFilename, m_Compressed);
            m_TemporaryFileManager.RegisterFileOrDirectory(offsetsFilename);
            return offsets;
        }

        /// <summary>
        /// Switches to read mode.  THis gets rid of the temp writers
        /// </summary>
        internal void StopWriting()
        {
            if (m_Mode != Mode.Write)
            {
                throw new ResultsStoreException("Results store not in write mode.");
            }
            Close();
            m_Mode = Mode.Read;
            if (m_ScriptsStore != null)
            {
                m_ScriptsStore.StopWriting();
            }
        }

        /// <summary>
        /// Get the row count
        /// </summary>
        public int RowCount
        {
            get { return m_RowCount; }
        }

        /// <summary>
        /// compares two values returns true if they are equal
        /// </summary>
        /// <param name="value1">value 1 </param>
        /// <param name="value2">value 2</param>
        /// <returns></returns>
        [Obsolete("Comparing values without field information can produce unreliable information, please pass Field information.")]
        public static bool IdenticalValues(object value1, object value2)
        {
            return IdenticalValues(value1, value2, null);
        }

        /// <summary>
        /// compares two values returns true if they are equal
        /// </summary>
        /// <param name="value1">value 1 </param>
        /// <param name="value2">value 2</param>
        /// <param name="fieldPair">the field info (to tell how to compare values)</param>
        /// <returns></returns>
        public static bool IdenticalValues(object value1, object value2, FieldPair fieldPair)
        {
            return IdenticalValues(value1, value2, fieldPair, false, false, false);
        }

        /// <summary>
		/// compares two values returns true if they are equal
        /// </summary>
        /// <param name="value1">value 1</param>
        /// <param name="value2">value 2</param>
        /// <param name="fieldPair">the field info (to tell how to compare values)</param>
        /// <param name="forceBinaryString"></param>
        /// <param name="roundDoubles"></param>
        /// <param name="treatEmptyStringAsNull"> </param>
        /// <returns></returns>
        public static bool IdenticalValues(object value1, object value2, FieldPair fieldPair, bool forceBinaryString, bool roundDoubles, bool treatEmptyStringAsNull)
        {
            // Values must be IComparable or null, or the cast throws.
            var o1 = (IComparable) value1;
            var o2 = (IComparable) value2;

            if (treatEmptyStringAsNull)
            {
                SetEmptyStringsToNull(value1, value2, fieldPair, ref o1, ref o2);
            }

            // After optional empty-string folding, null equals only null.
            if (o1 == null)
            {
                return (o2 == null);
            }
            if (o2 == null)
            {
                return (false);
            }
            //only do this if this is a computed column 
            if (fieldPair != null && (fieldPair.Field1 == null || fieldPair.Field1.Field.Computed))
            {
                if (fieldPair.Field2 == null || fieldPair.Field2.Field.Computed)
                {
                    if (o1 is FolderReader.SqlDataCompareComputedColumnMarker || o2 is FolderReader.SqlDataCompareComputedColumnMarker)
                    {
                        return true;
                    }
                }
            }

            // Differing runtime types count as unequal unless one is a string against a CLR or
            // Guid value, both field types are numeric, or a string meets a number, which is
            // compared as text.
            if (o1.GetType() != o2.GetType())
            {
                if (! (o1 is string && (o2 is CLR || o2 is SqlGuid)) && 
                    ! ( (o1 is CLR || o1 is SqlGuid) && o2 is string ))
                {
                    if (fieldPair == null || !(Compare.GetTypeIsNumber(fieldPair.Type1) && Compare.GetTypeIsNumber(fieldPair.Type2)))
                    {
                        if (fieldPair != null && o1 is string && Compare.GetTypeIsNumber(fieldPair.Type2))
                        {
                            // DBNull is not turned into text, so it stays a non-string.
                            if (value2 != DBNull.Value)
                            {
                                o2 = o2.ToString();
                            }
                        }
                        else if (fieldPair != null && o2 is string && Compare.GetTypeIsNumber(fieldPair.Type1))
                        {
                            if (value1 != DBNull.Value)
                            {
                                o1 = o1.ToString();
                            }
                        }
						else
						{
							return false;
						}
					}
				}
			}
			// Without a field pair there is no type or collation to go by, so the values compare
			// as they are; CompareConcreteValues needs the pair.
			if (fieldPair == null)
			{
				return (0 == o1.CompareTo(o2));
			}
			return (0 == Compare.CompareConcreteValues(o1, o2, fieldPair, forceBinaryString, roundDoubles));
		}

	    static void SetEmptyStringsToNull(object value1, object value2, FieldPair fieldPair, ref IComparable o1, ref IComparable o2)
	    {
		    // Folding applies only when the second field is a character type; the first field's
		    // type is not checked.
		    SqlType type = fieldPair.SqlType(FieldPair.FieldPreference.Second);
		    //set null to be an empty string if we are a string
		    if (type == SqlType.Varchar || type == SqlType.NVarchar
			    || type == SqlType.Char || type == SqlType.NChar || type == SqlType.Text || type == SqlType.NText)
		    {
			    if (value1 == DBNull.Value)
			    {
				    o1 = null;
			    }
				else if (o1 != null && o1.ToString().Length == 0)
			    {
				    o1 = null;
			    }
			    if (value2 == DBNull.Value)
			    {
				    o2 = null;
				}
			    if (o2 != null && o2.ToString().Length == 0)
			    {
				    o2 = null;
				}
			}
		}

		/// <summary>
		/// Writes a field to disk.
		/// </summary>
		/// <param name="fieldType">Type of the field.</param>
		/// <param name="value">The value.</param>
		/// <param name="writer">The writer.</param>
		internal static void WriteMissingFieldToDisk(FieldType fieldType, object value, BinaryWriter writer)
		{
			// Tag 2 marks a field absent from the source row, apart from null (1) and present (0).
			if (value == Reader.Missing)
			{
				writer.Write((byte)2);
				return;
			}

			WriteFieldToDisk(fieldType, value, writer);
		}

		/// <summary>
		/// Writes a field to disk.
		/// </summary>
		/// <param name="fieldType">Type of the field.</param>
		/// <param name="value">The value.</param>
		/// <param name="writer">The writer.</param>
		private static void WriteFieldToDisk(FieldType fieldType, object value, BinaryWriter writer)
		{
			object valueToWrite = value;

			if (valueToWrite == null)
			{
				writer.Write((byte)1);
			}
			else
			{
				writer.Write((byte)0);
				if (value is FolderReader.SqlDataCompareComputedColumnMarker)
				{
					fieldType = FieldType.ComputedColumnMarker;
				}
				// Present values store a type byte before the payload so a reader can decode
				// without the schema; markers carry no payload.
				writer.Write((byte)fieldType);

				switch (fieldType)
				{
					case FieldType.Object:
						WriteObject((DataCompareVariant)valueToWrite, writer);
						break;

					case FieldType.String:
					case FieldType.Date:
					case FieldType.Time:
                    case FieldType.DateTime2:
                    case FieldType.DateTimeOffset:
						string s = (string)valueToWrite;
						// Length prefix is in bytes (UTF-16, two per char): "abc" writes 6 then 6
						// bytes.
						writer.Write(s.Length * 2);
						writer.Write(Encoding.Unicode.GetBytes(s));
						break;

					case FieldType.DateTime:
						writer.Write(((DateTime)valueToWrite).Ticks);
						break;

					case FieldType.Double:
						writer.Write((double)valueToWrite);
						break;

					case FieldType.Decimal:
						SqlDecimal d = (SqlDecimal)valueToWrite;
						writer.Write(d.Precision);
						writer.Write(d.Scale);
						if (d.IsPositive)
						{
							writer.Write((byte)1);
						}
						else
						{
							writer.Write((byte)0);
						}
						int[] intArray = d.Data;
						writer.Write(intArray[0]);
						writer.Write(intArray[1]);
						writer.Write(intArray[2]);
						writer.Write(intArray[3]);
						break;

					case FieldType.Binary: // contains an image and an int size
						{
							Blob blob = (Blob)valueToWrite;
							int length = blob.Length;
							writer.Write(length);
							writer.Write(blob.ByteArray);
						}
						break;

					case FieldType.Clr:
						if (valueToWrite is SpatialCLRType)
						{
							SpatialCLRType spatialCLRType = (SpatialCLRType)valueToWrite;
							// Int32.MaxValue cannot be a real CLR length here, so it flags the
							// spatial extras before the normal CLR payload.
							writer.Write(Int32.MaxValue); // indicates this is a spatial type.
							writer.Write(spatialCLRType.IsGeography);
							writer.Write(spatialCLRType.SRID);
						}
						CLR clr = (CLR)valueToWrite;
						int totalLength = clr.Length;
						writer.Write(totalLength);
						writer.Write(clr.ByteArray);
						writer.Write(clr.HasText);
						if (clr.HasText)
						{
							writer.Write((string)clr);
						}
						break;

					case FieldType.Boolean:
						writer.Write(((bool)valueToWrite) ? (byte)1 : (byte)0);
						break;

					case FieldType.Byte:
						// Integer fields arrive boxed as long and are narrowed to their declared
						// width; out-of-range values wrap without error.
						writer.Write((byte)((long)valueToWrite));
						break;

					case FieldType.Integer8:
						writer.Write((sbyte)((long)valueToWrite));
						break;

					case FieldType.Integer16:
						writer.Write((Int16)((long)valueToWrite));
						break;

					case FieldType.Integer32:
						writer.Write((Int32)((long)valueToWrite));
						break;

					case FieldType.Integer64:
						writer.Write((long)valueToWrite);
						break;

					case FieldType.UInteger16:
						writer.Write((UInt16)valueToWrite);
						break;

					case FieldType.UInteger32:
						writer.Write((UInt32)valueToWrite);
						break;

					case FieldType.UInteger64:
						writer.Write((UInt64)valueToWrite);
						break;

					case FieldType.Single:
						writer.Write((Single)valueToWrite);
						break;

					case FieldType.SortByte:
						writer.Write((byte)valueToWrite);
						break;

					case FieldType.Guid:
						writer.Write(((SqlGuid)valueToWrite).ToByteArray());
						break;

					case FieldType.ComputedColumnMarker:
						//device to undertake some of the missing fields we find with computed columns,
						//the particular case we've been encountering is with a computed column from a view
						//where NOEXPAND is specified.
						break;

					default:
						throw new NotSupportedException("Type unsupported");
				}
			}
		}

		/// <summary>
		/// Writes the given data to the stream
		/// </summary>
		/// <param name="values"></param>
		/// <param name="writer"></param>
        /// <param name="rowType">the type of the row being written</param>
		private void WriteDataToDisk(object[] values, BinaryWriter writer, Row.RowType rowType)
		{
			// Field count and types come from the row category's layout, so values must be in that
			// order and at least that long.
			for (int i = 0; i < m_Types[(int)rowType].Count; i++)
			{
				WriteFieldToDisk(m_Types[(int)rowType][i], values[i], writer);
			}
		}

		/// <summary>
		/// Adds a row of values to this store but only to the special scripts store containing the key columns,
		/// therefore need to tell the store that it is a Sort.Same row.
		/// </summary>
		/// <param name="values">values to add</param>
		internal void AddSameRowForScripts(object[] values)
		{
			if (m_ScriptsStore != null)
			{
				m_ScriptsStore.AddRow(values, Row.RowType.Same, -1, null);
			}
		}

        /// <summary>
        /// Adds a row of values to this store.
        /// </summary>
        /// <param name="values">values to add</param>
        /// <param name="rowType">whether row is in 1 or 2</param>
        /// <param name="bookmark">Record number in the databases</param>
        /// <param name="rowDifferences">Bit of the array has aa 1 if the row is different for that field</param>
		internal void AddRow(object[] values, Row.RowType rowType, int bookmark, byte[] rowDifferences)
		{
			if (m_Mode != Mode.Write)
			{
				throw new ResultsStoreException("Results store not in write mode.");
			}

			// Position before the write, so every index points at the record's first byte.
			long offset = m_Stream.Position;

			if (bookmark < 0)
			{
				m_Writer.Write(m_CurrentIndex);
			}
			else
			{
				m_Writer.Write(bookmark);
			}

			m_Writer.Write((byte)rowType);

			WriteDataToDisk(values, m_Writer, rowType);

            if (rowDifferences != null && rowType == Row.RowType.Different)
            {
                m_Writer.Write(rowDifferences);
            }

			// Each index entry keeps the row's sequence number in the full list, so filtered
			// readers keep the same row numbers.
			Offset offsetInfo = new Offset(offset, m_IndexOffsets.Count);
			m_IndexOffsets.Add(offsetInfo);
			switch (rowType)
			{
				case Row.RowType.Same:
					m_IndexOffsetsSame.Add(offsetInfo);
					break;
				case Row.RowType.Different:
					m_IndexOffsetsDiff.Add(offsetInfo);
					break;
				case Row.RowType.In1:
					m_IndexOffsetsIn1.Add(offsetInfo);
					break;
				case Row.RowType.In2:
					m_IndexOffsetsIn2.Add(offsetInfo);
					break;
			}

			m_RowCount++;
			m_CurrentIndex++;
		}

		/// <summary>
		/// Writes a DataCompareVariant to the writer
		/// </summary>
		/// <param name="value"></param>
		/// <param name="writer"></param>
		private static void WriteObject(DataCompareVariant value, BinaryWriter writer)
		{
			// Variant layout: int type tag, base type, a kind char, then kind-specific metadata
			// and the value. Tags are part of the file format and must match the reader.
			object o = value.Value;
			if (o is string)
			{
				writer.Write(11);
				writer.Write(value.BaseType);
				writer.Write('s');
				writer.Write(value.Collation);
				writer.Write(value.MaxLength);
				string s = ((string)o);
				writer.Write(s.Length * 2);
				writer.Write(Encoding.Unicode.GetBytes(s));
			}
			else if (o is DateTime)
			{
				writer.Write(13);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write(((DateTime)o).Ticks);
			}
            else if (o is SqlVariantNull)
            {
                writer.Write(25);
                writer.Write(value.BaseType);
                writer.Write('n');
            }
            else if (o is Double)
			{
				writer.Write(12);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((Double)o);

			}
			else if (o is SqlGuid || o is Guid)
			{
				writer.Write(19);
				writer.Write(value.BaseType);
				writer.Write('n');
				if (o is SqlGuid)
				{
                    writer.Write(((SqlGuid)o).ToByteArray());
				}
				else
				{
					writer.Write(((Guid)o).ToByteArray());
				}
			}
			else if (o is SqlDecimal || o is Decimal)
			{
				writer.Write(15);
				writer.Write(value.BaseType);
				writer.Write('d');
				writer.Write(value.Precision);
				writer.Write(value.Scale);
				SqlDecimal d = o is SqlDecimal ? (SqlDecimal)o : new SqlDecimal((Decimal)o);
				writer.Write(d.Precision);
				writer.Write(d.Scale);
				if (d.IsPositive)
				{
					writer.Write((byte)1);
				}
				else
				{
					writer.Write((byte)0);
				}
				int[] intArray = d.Data;
				writer.Write(intArray[0]);
				writer.Write(intArray[1]);
				writer.Write(intArray[2]);
				writer.Write(intArray[3]);
			}
			else if (o is byte[])
			{
				byte[] bo = (byte[])o;
				writer.Write(14);
				writer.Write(value.BaseType);
				writer.Write('b');
				writer.Write(value.MaxLength);
				writer.Write(bo.Length);
				writer.Write(bo);
			}
			else if (o is Blob)
			{
				Blob blob = (Blob)o;
				writer.Write(14);
				writer.Write(value.BaseType);
				writer.Write('b');
				writer.Write(value.MaxLength);
				writer.Write(blob.Length);
				writer.Write(blob.ByteArray);
			}
			else if (o is long)
			{
				writer.Write(4);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((long)o);
			}
			else if (o is bool)
			{
				writer.Write(10);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((bool)o);
			}
			else if (o is byte)
			{
				writer.Write(5);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((byte)o);
			}
			else if (o is Int16)
			{
				writer.Write(2);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((Int16)o);
			}
			else if (o is Int32)
			{
				writer.Write(3);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((Int32)o);
			}
			else if (o is sbyte)
			{
				writer.Write(1);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((sbyte)o);
			}
			else if (o is UInt16)
			{
				writer.Write(6);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((UInt16)o);
			}
			else if (o is UInt32)
			{
				writer.Write(7);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((UInt32)o);
			}
			else if (o is UInt64)
			{
				writer.Write(8);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((UInt64)o);
			}
			else if (o is Single)
			{
				writer.Write(9);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write((Single)o);
			}
			else if (o is TimeSpan)
			{
				writer.Write(24);
				writer.Write(value.BaseType);
				writer.Write('n');
				writer.Write(((TimeSpan)o).Ticks);
			}
			else
			{
				throw new NotSupportedException("Type unsupported");
			}
		}

		private enum Mode : int
		{
			None = 0, Write = 1, Read = 2
		}

		/// <summary>
		/// Cleans up stuff
		/// </summary>
		/// <param name="disposing">If true calling from the Close of Dispose.</param>
		protected override void Dispose(bool disposing)
		{
			// Disposal only acts when the last reference is released; each AddRef needs a matching
			// Dispose.
			bool shouldClose;
			lock(m_Lock)
			{
				m_RefCount--;
				shouldClose = (m_RefCount == 0);
			}

			if (!shouldClose)
			{
				return;
			}

			if (disposing && IsDisposed == false)
			{
				// Close runs first so writers and streams are released before the files are
				// deleted.
				Close();

				if (m_ScriptsStore != null)
				{
					m_ScriptsStore.Dispose();
				}

				foreach (var reader in m_Readers)
				{
					reader.Dispose();
				}

				m_IndexOffsets.Close();
				m_IndexOffsetsSame.Close();
				m_IndexOffsetsIn1.Close();
				m_IndexOffsetsIn2.Close();
				m_IndexOffsetsDiff.Close();

				try
				{
					m_TemporaryFileManager.DeleteFile(m_DataFilename);
				}
				catch (FileNotFoundException ex)
				{
					DCEngineLogger.Engine.LogTrace(ex, "Unable to delete the file {0} -- the user has possibly deleted it already", m_DataFilename);
				}

				m_TemporaryFileManager.Dispose();
			}
			base.Dispose(disposing);
		}

		private void Close()
		{
			// Writes the real row count into the reserved header while the stream is still
			// writable.
			if (m_Mode == Mode.Write && m_Writer != null && m_BodyPosition >= 4 && !m_Compressed && m_Stream != null)
			{
				m_Stream.Seek(m_BodyPosition - 4, SeekOrigin.Begin);
				m_Writer.Write(m_RowCount);
			}

			if (m_Writer != null)
			{
				m_Writer.Close();
			}

			// The scripts store's streams close with this one, though its mode is set separately.
			if (m_ScriptsStore != null)
			{
				m_ScriptsStore.Close();
			}

			if (m_Stream != null)
			{
				m_Stream.Close();
			}

			m_Writer = null;
			m_Stream = null;

			m_IndexOffsets.CloseWriters();
			m_IndexOffsetsDiff.CloseWriters();
			m_IndexOffsetsIn1.CloseWriters();
			m_IndexOffsetsIn2.CloseWriters();
			m_IndexOffsetsSame.CloseWriters();
		}

        /// <summary>
        /// gets the special sort == sort Reader if the store contains any special rows
        /// </summary>
        /// <returns></returns>
	    internal Reader GetSpecialScriptsSameReader()
	    {
            if (m_Mode != Mode.Read)
            {
                throw new ResultsStoreException("Results store not in read mode.");
            }
            if (m_ScriptsStore == null)
            {
                return null;
            }
            return m_ScriptsStore.GetReader(Row.RowType.Same);
	    }

        /// <summary>
        /// This gets the reader for the given Results store, note you can get multiple readers for the same Results Store 
        /// and these are not thread safe, so you should be careful of that.
        /// </summary>
        /// <returns></returns>
        public Reader GetReader()
        {
            return GetReader(Row.RowType.All);
        }

        /// <summary>
        /// Gets a reader to read the given row type. Reader will be filtered, sorted and 
        /// de-duped per tables properties.
        /// </summary>
        /// <param name="rowType"></param>
        /// <returns></returns>
        public Reader GetReader(Row.RowType rowType)
        {
            if (m_Mode != Mode.Read)
            {
                throw new ResultsStoreException("Results store not in read mode.");
            }
            switch (rowType)
            {
                case Row.RowType.All:
                    {
                        // Readers are tracked so Dispose can close them before the files go.
                        var reader = new Reader(this, m_IndexOffsets, m_TemporaryFileManager);
                        m_Readers.Add(reader);
                        return reader;
                    }
                case Row.RowType.Same:
                    {
                        var reader = new Reader(this, m_IndexOffsetsSame, m_TemporaryFileManager);
                        m_Readers.Add(reader);
                        return reader;
                    }
                case Row.RowType.Different:
                    {
                        var reader = new Reader(this, m_IndexOffsetsDiff, m_TemporaryFileManager);
                        m_Readers.Add(reader);
                        return reader;
                    }
                case Row.RowType.In1:
                    {
                        var reader = new Reader(this, m_IndexOffsetsIn1, m_TemporaryFileManager);
                        m_Readers.Add(reader);
                        return reader;
                    }
                case Row.RowType.In2:
                    {
                        var reader = new Reader(this, m_IndexOffsetsIn2, m_TemporaryFileManager);
                        m_Readers.Add(reader);
                        return reader;
                    }
            }
            // TotalDifferent and any unlisted value reach here.
            throw new ResultsStoreException("Request for invalid Reader");
        }


		/// <summary>
        /// This gets the reader for the given Results store, note you can get multiple readers for the same Results Store 
        /// and these are not thread safe, so you should be careful of that.  Offsets are copied from another reader
		/// </summary>
		/// <returns></returns>
		public Reader GetReader(Reader readerToGetOffsetsFrom)
		{
			var reader = new Reader(this, readerToGetOffsetsFrom, m_TemporaryFileManager);
			m_Readers.Add(reader);
			return reader;
		}

		/// <summary>
		/// gets the tempory disk file name
		/// </summary>
		internal String Filename
		{
			get { return m_DataFilename; }
		}

        /// <summary>
        /// Gets the Field Details for the Result-Store -- what columns exist (and there data types).
        /// </summary>
		public FieldPairs Fields
		{
			get { return m_Pairs; }
		}

		internal List<FieldType>[] Types
		{
			get { return m_Types; }
		}

        /// <summary>
        /// Gets/sets the Where clause for the Result Store
        /// </summary>
        public WhereClause Where
        {
            get;
            set;
        }

        /// <summary>
        /// The number of values stored per row
        /// </summary>
        internal int ValuesCount
        {
            get { return m_ValuesCount; }
        }

		/// <summary>
		/// Gets the enumerator.
		/// </summary>
		/// <returns></returns>
		public IEnumerator<Row> GetEnumerator()
		{
			if (m_Mode == Mode.Read)
			{
				return new StoreEnumerator(this, m_IndexOffsets);
			}
			throw new ResultsStoreException("Results store not in read mode.");
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gets whether objects in the store are compressed
		/// </summary>
		public Boolean Compressed { get { return m_Compressed; } }

		/// <summary>
		/// Indexed by RowType; slots unused for the store's shape stay null.
		/// </summary>
		readonly List<FieldType>[] m_Types = new List<FieldType>[4];

		string m_DataFilename;
		readonly FieldPairs m_Pairs;
		readonly int m_ValuesCount;


		Mode m_Mode;
		BinaryWriter m_Writer;
		Stream m_Stream;
		/// <summary>
		/// Unique per-instance base name; all the store's files share it with different suffixes.
		/// </summary>
		readonly String m_FileNameBase = Path.Combine(TemporaryFileManager.DefaultTempPath, TemporaryFileManager.GenerateName(TEMPFILE_PREFIX, ""));
		Offsets m_IndexOffsets;
		Offsets m_IndexOffsetsSame;
		Offsets m_IndexOffsetsDiff;
		Offsets m_IndexOffsetsIn1;
		Offsets m_IndexOffsetsIn2;
		Int64 m_BodyPosition;
		int m_RowCount;
		int m_CurrentIndex;
	    readonly Store m_ScriptsStore;
		readonly bool m_Compressed;
		readonly TemporaryFileManager m_TemporaryFileManager = new TemporaryFileManager(TEMPFILE_PREFIX);
		readonly List<Reader> m_Readers = new List<Reader>();
		readonly object m_Lock = new object();
		/// <summary>
		/// Starts at 1 for the creator's own reference.
		/// </summary>
		int m_RefCount = 1;
	}
}
