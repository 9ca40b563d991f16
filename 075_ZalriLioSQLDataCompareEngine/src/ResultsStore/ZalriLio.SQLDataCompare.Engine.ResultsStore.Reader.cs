/*
 * Reads comparison rows back from a results-store file, which is either plain or LZ-decompressed.
 * An offsets index maps each row position to a file offset and a bookmark, so setting Position
 * seeks the stream, and GetRow or GetSummaryRow decode the record there and cache the result.
 * Filtering and sorting never rewrite the data file. They build a replacement index through
 * UseNewOffsets, Add and FinaliseNewOffsets, and if cancelled they return to the previous index.
 * Sorting is an external merge: keys are sorted in batches, flushed to temporary files, then
 * merged. The internal static read helpers decode the shared record format for other callers too.
 */
namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    using ZalriLio.Legacy.LZ;
    using System.IO.Compression;
    using System.Linq;

    using ZalriLio.DalbeBex.Engine;
    using ZalriLio.DalbeBex.Engine.IO;
    using DisposableBase = ZalriLio.Shared.Utils.DisposableBase;
    using ZalriLio.Legacy.ProgressTasks;

    using System.Data.SqlTypes;
    using ZalriLio.SQLDataCompare.Engine.FolderReader;

    using System.Text;

    public class Reader : DisposableBase, IEnumerable<Row>, ICancellable, IReader
	{
		#region Members

		private Stream m_Stream;
		private BinaryReader m_Reader;
		private readonly Store m_store;
		/// <summary>
		/// A private copy is made in the constructor; RowCount follows it, while m_RowCount keeps
		/// the count taken when the file was opened.
		/// </summary>
		private readonly Offsets m_IndexOffsets; // Used when reading with a filter or sorting
		private Filter m_Filter;
		private Sort m_Sort;
		/// <summary>
		/// CancelOperation sets this flag and TestForCancel checks it inside the filter and sort
		/// loops; ApplyFilter and ApplySort clear it when they start.
		/// </summary>
		private bool m_Cancel;
		/// <summary>
		/// A single shared sentinel stands for a value absent from one side; the filter code tests
		/// for it with reference comparison against Reader.Missing.
		/// </summary>
		private static readonly Missing m_Missing = new Missing();
		/// <summary>
		/// The last decoded row; the summary flag marks it as read with truncated strings and
		/// skipped binary content, so GetRow decodes it again in full.
		/// </summary>
		private Row m_CurrentRow;
		private bool m_CurrentRowIsSummary;

		private int m_RowCount;
		/// <summary>
		/// -1 means no row is positioned. m_CurrentOffset holds the stream position after the last
		/// read, so Position can skip a Seek when the next row starts where the previous one ended.
		/// </summary>
		private int m_CurrentIndex = -1;
		private long m_CurrentOffset;
		private int m_ValuesCount;
		private WhereClause m_WhereClause;
		private List<FieldType>[] m_Types;
		private FieldPairs m_Pairs;
		/// <summary>
		/// One-byte placeholders returned in summary mode in place of binary and CLR content, which
		/// is skipped on disk.
		/// </summary>
		private static readonly byte[] m_emptyBytes = CreateEmptyBytes();
		private static readonly Blob m_emptyBlob = CreateEmptyBlob();
		/// <summary>
		/// 256 characters is what 512 bytes of UTF-16 decode to, so summary strings keep at most
		/// the first 256 characters.
		/// </summary>
		private const int m_stringSummaryLength = 256;
		private const int m_DecodingBufferSize = 512;
		/// <summary>
		/// Static and allocated lazily on the first string read, holding 513 chars; every Reader
		/// instance shares it.
		/// </summary>
		private static char[] m_DecodingByteBuffer;

        /// <summary>
        /// Supplies the temporary chunk files used by sorting and the new index files built by
        /// filtering and sorting.
        /// </summary>
        private readonly TemporaryFileManager m_TemporaryFileManager;
		#endregion

		#region Constructors
		/// <summary>
		/// Opens another reader over the same store, starting from the other reader's current
		/// offsets, which may already be filtered or sorted.
		/// </summary>
		internal Reader(Store store, Reader readerToGetOffsetsFrom, TemporaryFileManager temporaryFileManager)
            : this(store, readerToGetOffsetsFrom.m_IndexOffsets, temporaryFileManager)
		{
        }

        /// <summary>
        /// The given offsets are wrapped in a new Offsets object together with the store's
        /// compression flag; OpenForReading does not use the temporary file manager, so assigning
        /// it afterwards is harmless.
        /// </summary>
        internal Reader(Store store, Offsets offsets, TemporaryFileManager temporaryFileManager)
        {
            m_store = store;
            m_IndexOffsets = new Offsets(offsets, true, m_store.Compressed);

            OpenForReading();

            m_TemporaryFileManager = temporaryFileManager;
        }

		/// <summary>
		/// Counts the entries in the current index, so after a filter it gives the number of
		/// matching rows, not the total.
		/// </summary>
		public int RowCount
        {
            get { return m_IndexOffsets.Count; }
		}

		public FieldPairs Fields
		{
			get { return m_Pairs; }
		}

        public WhereClause Where
        {
            get { return m_WhereClause; }
        }
		#endregion

		#region Stream Methods    
		/// <summary>
		/// Copies the schema metadata from the store, then opens the file only when rows exist; for
		/// an empty store m_Stream and m_Reader stay null, and Position rejects every index before
		/// either is touched.
		/// </summary>
		private void OpenForReading()
		{
			m_RowCount = m_IndexOffsets.Count;
			m_WhereClause = m_store.Where;
			m_ValuesCount = m_store.ValuesCount;
			m_Types = m_store.Types;
			m_Pairs = m_store.Fields;

            if (m_RowCount > 0)
            {
                if (m_store.Compressed)
                {
                    m_Stream = new LZStream(
                        new FileStream(m_store.Filename, FileMode.Open, FileAccess.Read,
                                       FileShare.Read), CompressionMode.Decompress);
                }
                else
                {
                    m_Stream = new FileStream(m_store.Filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                m_Reader = new BinaryReader(m_Stream);
                // Moves to the first row in index order, seeking only when its file offset is not
                // 0.
                Position = 0;
            }
		}
		#endregion

		#region Reader ReadMethods

		/// <summary>
		/// Field encoding: a first byte of 1 means null and 2 means Missing; any other value is
		/// followed by a type byte and then the value itself. The type is taken from the stream,
		/// not from the parameter.
		/// </summary>
		internal static object ReadMissingFieldFromDisk(FieldType fieldType, BinaryReader reader, bool summary)
		{
			byte content = reader.ReadByte();
			if (content == 1)
			{
				return null;
			}
			else if (content == 2)
			{
				return m_Missing;
			}
			else
			{
				FieldType type = (FieldType) reader.ReadByte();
				return ReadFieldFromDiskAfterFirstByte(type, reader, summary);
			}
		}
		
		/// <summary>
		/// Same encoding as ReadMissingFieldFromDisk without the Missing case, so every non-null
		/// content byte leads to reading the type byte next.
		/// </summary>
		internal static object ReadFieldFromDisk(BinaryReader reader, bool summary)
		{
			byte content = reader.ReadByte();
			if (content == 1)
			{
				return null;
			}
			// Not allowed to read Missing

			FieldType type = (FieldType) reader.ReadByte();
			return ReadFieldFromDiskAfterFirstByte(type, reader, summary);
		}

		/// <summary>
		/// Object fields carry a wrapped value: an Int32 inner type, a type name, then a marker
		/// char. 's' adds a schema collection and a max length, 'b' a max length, and 'd' a
		/// precision and scale. Any other marker leaves the -1 and empty defaults. The inner value
		/// is then decoded with the inner type.
		/// </summary>
		private static object ReadFieldFromDiskAfterFirstByte(FieldType fieldType, BinaryReader reader, bool summary)
		{
            if (fieldType == FieldType.Object) // Test here to avoid unecessary work.
            {
                FieldType internalType = (FieldType)reader.ReadInt32(); // Cast is required.
                string typeName = reader.ReadString();

                char marker = reader.ReadChar();

                int decimalPrecision = -1;
                int decimalScale = -1;

                string xmlSchemaCollection = "";
                int maxLength = -1; // To most other types

                if (marker == 's')
                {
                    xmlSchemaCollection = reader.ReadString();
                    maxLength = reader.ReadInt32();
                }
                else if (marker == 'b')
                {
                    maxLength = reader.ReadInt32();
                }
                else if (marker == 'd')
                {
                    decimalPrecision = reader.ReadInt32();
                    decimalScale = reader.ReadInt32();
                }

                return new DataCompareVariant(ReadValue(internalType, reader, summary), typeName, decimalPrecision, decimalScale, xmlSchemaCollection, maxLength);
            }
            else
            {
                return ReadValue(fieldType, reader, summary);
            }
        }

		/// <summary>
		/// Record layout after the row-type byte depends on the type. In1 and In2 read one value
		/// per pair into their own side; non-matching pairs get Missing on the other side. Same
		/// reads one value and stores it under both ordinals. Different reads one value for
		/// matching pairs and two (side 1, then side 2) for the others.
		/// </summary>
		internal static void ReadDataFromDisk(object[] values, out Row.RowType rowType, BinaryReader reader,
			FieldPairs fieldPairs, List<FieldType>[] types, bool summary, out byte[] rowDifferences)
		{
			rowType = (Row.RowType) reader.ReadByte();

			rowDifferences = null;
			switch (rowType)
			{
				case Row.RowType.In1:
					foreach(FieldPair pair in fieldPairs)
					{
						if (pair.Matching == true)
							values[pair.OrdinalInResults1] = ReadFieldFromDisk(reader, summary);
						else
						{
							values[pair.OrdinalInResults2] = Missing;
							values[pair.OrdinalInResults1] = ReadFieldFromDisk(reader, summary);
						}
					}
					break;
				case Row.RowType.In2:
					foreach(FieldPair pair in fieldPairs)
					{
						if (pair.Matching == true)
							values[pair.OrdinalInResults2] = ReadFieldFromDisk(reader, summary);
						else
						{
							values[pair.OrdinalInResults1] = Missing;
							values[pair.OrdinalInResults2] = ReadFieldFromDisk(reader, summary);
						}
					}
					break;
				case Row.RowType.Same:
					foreach(FieldPair pair in fieldPairs)
					{
						values[pair.OrdinalInResults1] = ReadFieldFromDisk(reader, summary);
						values[pair.OrdinalInResults2] = values[pair.OrdinalInResults1];
					}
                    break;
				case Row.RowType.Different:
					int count = 0;
					foreach(FieldPair pair in fieldPairs)
					{
						if (pair.Matching == true)
						{
							count++;
							values[pair.OrdinalInResults1] = ReadFieldFromDisk(reader, summary);
						}
						else
						{
							count++;
							values[pair.OrdinalInResults1] = ReadFieldFromDisk(reader, summary);
							values[pair.OrdinalInResults2] = ReadFieldFromDisk(reader, summary);
						}
					}
					// A bitmap with one bit per field pair, rounded up to whole bytes: with 10
					// pairs, 10 / 8 = 1 plus 1 for the remainder gives 2 bytes.
					rowDifferences = reader.ReadBytes(count / 8 + (count % 8 > 0 ? 1 : 0));
					break;
				default:
					throw new ComparisonSessionException("Unknown rowtype");
			}
		}

		/// <summary>
		/// A row record starts with an Int32 bookmark. currentOffset is stored in the Row so
		/// filtering and sorting can rebuild index entries from enumerated rows.
		/// </summary>
		internal static Row GetRow(BinaryReader reader, int valuesCount, int currentIndex, long currentOffset, FieldPairs fields, List<FieldType>[] types, bool summary)
		{
			int bookmark = reader.ReadInt32();
			IComparable[] values = new IComparable[valuesCount];
			Row.RowType rowType;
			byte[] rowDifferences;
			ReadDataFromDisk(values, out rowType, reader, fields, types, summary, out rowDifferences);

			return new Row(currentIndex, bookmark, rowType, values, currentOffset, rowDifferences);
		}

		private static byte[] CreateEmptyBytes()
		{
			return new byte[1];
		}

		private static Blob CreateEmptyBlob()
		{
			return new Blob(new byte[1]);
		}

		private static Decoder GetDecoder()
		{
			return Encoding.Unicode.GetDecoder();
		}

		/// <summary>
		/// A stateful Decoder keeps any trailing partial character between GetChars calls, so the
		/// chunked long-string path decodes as one continuous sequence.
		/// </summary>
		private static readonly Decoder m_Decoder = GetDecoder();

		/// <summary>
		/// Strings and the listed date and time types are stored as an Int32 byte count followed by
		/// UTF-16 bytes.
		/// </summary>
		private static IComparable ReadValue(FieldType type, BinaryReader reader, bool summary)
		{
			switch(type)
			{
				case FieldType.String:
                case FieldType.Date:
                case FieldType.Time:
                case FieldType.DateTime2:
                case FieldType.DateTimeOffset:

					string result;
					int resultLength = reader.ReadInt32();

					if(m_DecodingByteBuffer == null)
						m_DecodingByteBuffer = new char[(m_DecodingBufferSize + 1)];

                    // Summary mode for long text decodes only the first 512 bytes and seeks past
                    // the rest: a 2000-byte value keeps 256 chars and skips 1488 bytes.
                    if (summary && resultLength > m_DecodingBufferSize)
                    {
                        m_DecodingByteBuffer[m_stringSummaryLength] = '…';
                        int resultCount = m_Decoder.GetChars(reader.ReadBytes(m_DecodingBufferSize), 0, m_DecodingBufferSize, m_DecodingByteBuffer, 0);
                        result = new string(m_DecodingByteBuffer, 0, resultCount);
                        reader.BaseStream.Seek((resultLength - m_DecodingBufferSize), SeekOrigin.Current);
                    }
                    else if (resultLength <= m_DecodingBufferSize)
					{
						int resultCount = m_Decoder.GetChars(reader.ReadBytes(resultLength), 0, resultLength, m_DecodingByteBuffer, 0);
						result = new string(m_DecodingByteBuffer, 0, resultCount);
					}
					else
					{
						// Full reads of long text decode in 1024-byte chunks, each at most 512
						// chars, so each chunk fits the buffer. For example, 2500 bytes are read
						// as 1024, 1024 and 452. An empty read ends the loop early.
						StringBuilder builder = new StringBuilder(resultLength + 1);
						int currentByteCount = 0;
					
						while (currentByteCount < resultLength)
						{
							int byteCount = currentByteCount + 1024 > resultLength
								? resultLength - currentByteCount
								: 1024;
							byte [] bytes = reader.ReadBytes(byteCount);
							if (bytes.Length == 0)
								break;

							int resultCount = m_Decoder.GetChars(bytes, 0, bytes.Length, m_DecodingByteBuffer, 0);
							builder.Append(m_DecodingByteBuffer, 0, resultCount);
							currentByteCount += bytes.Length;
						}
						result = builder.ToString();
					}
					return result;

				case FieldType.DateTime:
					// Stored as ticks.
					return new DateTime(reader.ReadInt64());
				case FieldType.Double:
					return reader.ReadDouble();
				case FieldType.Single:
					return reader.ReadSingle();
				case FieldType.TimeSpan:
					long ticks = reader.ReadInt64();
					return new TimeSpan(ticks);
				// Stored as precision byte, scale byte, sign byte (any value above 0 means
				// positive) and the four Int32 words of the magnitude.
				case FieldType.Decimal:
					byte precision = reader.ReadByte();
					byte scale = reader.ReadByte();
					bool positive = false;
					if(reader.ReadByte() > 0 ){
						positive = true;
					}
					int x1 = reader.ReadInt32();
					int x2 = reader.ReadInt32();
					int x3 = reader.ReadInt32();
					int x4 = reader.ReadInt32();
					return new SqlDecimal(precision, scale, positive, new int[]{x1,x2,x3,x4} );
				case FieldType.Boolean:
					return reader.ReadByte() == 1;
				// Byte and the signed 8-, 16- and 32-bit types are widened to long, matching
				// Integer64; the unsigned types keep their own width.
				case FieldType.Byte:
					return (long) reader.ReadByte();
				case FieldType.Integer8:
					return (long) reader.ReadSByte();
				case FieldType.Integer16:
					return (long) reader.ReadInt16();
				case FieldType.Integer32:
					return (long) reader.ReadInt32();
				case FieldType.Integer64:
					return reader.ReadInt64();
				case FieldType.UInteger16:
					return reader.ReadUInt16();
				case FieldType.UInteger32:
					return reader.ReadUInt32();
				case FieldType.UInteger64:
					return reader.ReadUInt64();
                // Int32 length then content; summary mode seeks over the content and returns the
                // shared one-byte blob.
                case FieldType.Binary:
                    int count = reader.ReadInt32();
                    if (summary)
                    {
                        reader.BaseStream.Seek(count, SeekOrigin.Current);
                        return m_emptyBlob;
                    }

                    return new Blob(reader.ReadBytes(count));

				case FieldType.ComputedColumnMarker:
					return new SqlDataCompareComputedColumnMarker();

				case FieldType.SqlVariantNull:
					return new SqlVariantNull();

				case FieldType.Clr:
					bool spatial = false;
					bool spatialIsNull = false;
					int spatialFormat = 0;

					// A length of Int32.MaxValue marks a spatial value. It is followed by a null
					// flag, an Int32 format and the real byte length.
					count = reader.ReadInt32();
					if (count == Int32.MaxValue)
					{
						spatial = true;
						spatialIsNull = reader.ReadBoolean();
						spatialFormat = reader.ReadInt32();
						count = reader.ReadInt32();
					}

					byte[] rawdata;
				    if (summary)
				    {
				        reader.BaseStream.Seek(count, SeekOrigin.Current);
				        rawdata = m_emptyBytes;
				    }
				    else
				    {
				        rawdata = reader.ReadBytes(count);
				    }

					// Does CLR type have Udt Display string
					if (reader.ReadBoolean())
					{
                        return spatial ? new SpatialCLRType(spatialIsNull, spatialFormat, rawdata, reader.ReadString()) : new CLR(rawdata, reader.ReadString());
					}
					else // Does not have a Udt Display String
					{
						return spatial ? new SpatialCLRType(spatialIsNull, spatialFormat, rawdata) : new CLR(rawdata);
					}

				// Holds the row type as a byte; PerformSort writes this type for sort-by-type
				// columns in its keys.
				case FieldType.SortByte:
					return reader.ReadByte();
                case FieldType.Guid:
                    // Exactly 16 raw bytes.
                    return new SqlGuid(reader.ReadBytes(16));
				default:
					throw new NotSupportedException("Type not supported");
			}

		}
		#endregion

		#region Reader Methods
		/// <summary>
		/// Rejects indexes outside the row count taken at open and index entries that are null. It
		/// seeks only when the target file offset differs from where the last read ended, so rows
		/// laid out consecutively are read without seeking. The cached row is not cleared here.
		/// </summary>
		public int Position
		{
			get{ return m_CurrentIndex; }
			set
			{
				if (value >= m_RowCount || value < 0)
				{
					throw new ResultsStoreException("Invalid row index.");
				}

				Offset offset = m_IndexOffsets[value];

				if (offset == null)
				{
					throw new ResultsStoreException("Invalid row index.");
				}

				if (m_CurrentOffset != offset.FileOffset)
				{
					m_CurrentOffset = offset.FileOffset;
					m_Stream.Seek(m_CurrentOffset, SeekOrigin.Begin);
				}
				m_CurrentIndex = value;
			}
		}

        /// <summary>
        /// Returns the cached Row instance when the index matches and it was read in full; a cached
        /// summary row is decoded again. Afterwards m_CurrentOffset is set to the end of the
        /// record, so a following read of the next row in the file needs no Seek.
        /// </summary>
        public Row GetRow(int index)
		{
            if (m_CurrentIndex != index || m_CurrentRow == null || m_CurrentRowIsSummary == true)
			{
                Position = index;
                m_CurrentRow = GetRow(m_Reader, m_ValuesCount, index, m_CurrentOffset, m_Pairs, m_Types, false);
				m_CurrentRowIsSummary = false;
                m_CurrentOffset = m_Reader.BaseStream.Position;
			}

			return m_CurrentRow;
		}

		/// <summary>
		/// A cached row is accepted whether it was read in full or as a summary, because either one
		/// serves a summary request.
		/// </summary>
		public Row GetSummaryRow(int index)
		{
			if (m_CurrentIndex != index || m_CurrentRow == null)
            {
                Position = index;
                m_CurrentRow = GetRow(m_Reader, m_ValuesCount, index, m_CurrentOffset, m_Pairs, m_Types, true);
				m_CurrentRowIsSummary = true;
                m_CurrentOffset = m_Reader.BaseStream.Position;
			}
			return m_CurrentRow;
		}

		/// <summary>
		/// Reads only the bookmark and the row-type byte. The cached row is cleared because the
		/// stream now stands mid-record. m_CurrentOffset points just past the type byte, which
		/// matches no row start, so the next Position call seeks back to the row start.
		/// </summary>
		public Row.RowType GetRowType(int index)
		{
            if (m_CurrentIndex != index || m_CurrentRow == null)
			{
				Position = index;

                int bookmark = m_Reader.ReadInt32();
                Row.RowType rowType = (Row.RowType)m_Reader.ReadByte();

				m_CurrentRow = null;
                m_CurrentOffset = m_Reader.BaseStream.Position;

				return rowType;
			}
            return m_CurrentRow.Type;
		}

        /// <summary>
        /// Runs only once and only for explicit disposal: it closes the stream and the reader, then
        /// disposes the offsets index.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed == false && disposing == true)
            {
                if (m_Stream != null)
                    m_Stream.Close();
                if (m_Reader != null)
                    m_Reader.Close();

                m_Stream = null;
                m_Reader = null;

                m_IndexOffsets.Dispose();
            }
            base.Dispose(disposing);
		}
		#endregion

		#region Filter Methods
		/// <summary>
		/// Created on first access; ApplyFilter reads m_Filter directly, so it expects this getter
		/// to have been used first.
		/// </summary>
		public Filter Filter
		{
			get 
			{
				if (m_Filter == null)
				{
					m_Filter = new Filter();
				}
				return m_Filter;
			}
		}

        /// <summary>
        /// With no constraints the index goes back to the original offsets. Otherwise the filter
        /// runs on the current index, or on the original one when useOriginalResultsStore is set,
        /// so earlier filters or sorts can be discarded. Resetting the cursor to -1 forces a Seek
        /// on the next read. If cancelled, the previous index is restored.
        /// </summary>
        public void ApplyFilter(bool useOriginalResultsStore)
		{
			m_Cancel = false;
			try
			{
				if (m_Filter.ColumnConstraints.Count == 0)
				{
					m_IndexOffsets.UseOriginalOffsets();
				}
				else
                {
                    if (useOriginalResultsStore)
                    {
                        m_IndexOffsets.UseOriginalOffsets();
                    }
					PeformFilter();
                }

				m_CurrentIndex = -1;
				m_CurrentOffset = -1;
				m_CurrentRow = null;
			}
			catch (OperationCanceledException)
			{
				m_IndexOffsets.UsePreviousOffsets();
			}
		}

		/// <summary>
		/// Rows are read through the current index and the matching entries are written into a new
		/// one. Compressed stores are refused.
		/// </summary>
		private void PeformFilter()
		{
			if (m_RowCount == 0)
			{
				return;
			}

            if (m_store.Compressed)
            {
                throw new ResultsStoreException("Unable to filter when compressing temporary files.");
            }

			// Taken before UseNewOffsets switches the index that is being written.
			int readerRowCount = RowCount;

			UseNewOffsets(); // temporary filter place

			// Fast path: when the first sort column is the same field and side as the only filter
			// constraint, which has a single range, and more than 200 rows exist, binary searches
			// narrow a [min, max] window instead of reading every row.
			if (
                m_Sort != null 
                && m_Sort.ColumnSorts.Any()
				&& m_Filter.ColumnConstraints.Count == 1
				&& m_Sort.ColumnSorts[0].FieldPair == m_Filter.ColumnConstraints[0].FieldPair
				&& m_Sort.ColumnSorts[0].InOne == m_Filter.ColumnConstraints[0].InOne
				&& m_Filter.ColumnConstraints[0].ConstraintRanges.Count == 1
				&& readerRowCount > 200
				)
			{
				// Have a sorted column with a single filter of a single column. Perform an optimised filter.
                var range = m_Filter.ColumnConstraints[0].ConstraintRanges[0];
				var field = m_Sort.ColumnSorts[0].FieldPair;
				// Holds the first sort column's Ascending flag, which GetNextSplit receives as its
				// direction.
				var field1or2 = m_Sort.ColumnSorts[0].Ascending;
				var columnOrdinal = m_Filter.ColumnConstraints[0].InOne
					? m_Filter.ColumnConstraints[0].FieldPair.OrdinalInResults1
					: m_Filter.ColumnConstraints[0].FieldPair.OrdinalInResults2;
				Row rowa;
                Row rowb;


                int min = 0;
                int max = readerRowCount - 1;
				


                bool hittarget;
                int split;

				// Chances are range includes Nulls or Misings so first find out how many to filter out here

				if ((range.IsNull || range.MinValue == null && range.IsMissing == false) 
                    && field.Field(!(m_Sort.ColumnSorts[0].InOne)).Field.AllowNulls == true)
				{
					int low = min;
					int high = max;
					hittarget = false;
					while (low < high - 1)
					{
						split = GetNextSplit(readerRowCount, field1or2, hittarget, field1or2, low, high, out rowa, out rowb);

						if (hittarget)
						{
							if (rowa.Values[columnOrdinal] != null)
							{
								high = split;
							}
							else if (rowb == null || rowb.Values[columnOrdinal] != null)
							{
								min = split;
								break;
							}
							else if (Math.Abs(high - low) == 1)
							{
								min = high;
								break;
							}
							else
							{
								high = split;
							}
						}
						else if (rowa.Values[columnOrdinal] == null)
						{
							hittarget = true;
						}
						else
						{
							high = split;
						}
					}
				}

				// Now ready to deal with upper range of Missing
				if (range.IsMissing || range.MaxValue == null)
				{
					int low = min;
					int high = max;
					hittarget = false;
					while (low < high - 1)
					{
						split = GetNextSplit(readerRowCount, field1or2, hittarget, !field1or2, low, high, out rowa, out rowb);
						if (hittarget)
						{
							if (rowa.Values[columnOrdinal] != Reader.Missing)
							{
								low = split;
							}
							else if (rowb == null || rowb.Values[columnOrdinal] != Reader.Missing)
							{
								max = split;
								break;
							}
							else if (Math.Abs(high - low) == 1)
							{
								max = low;
								break;
							}
							else
							{
								low = split;
							}
						}
						else if (rowa.Values[columnOrdinal] == Reader.Missing)
						{
							hittarget = true;
						}
						else
						{
							low = split;
						}
					}
				}

				// MinValue: if Missing or Nulls are NOT included
				if (range.MinValue != null)
				{
					int low = min;
					int high = max;
					hittarget = false;
					while (low < high - 1)
					{
						split = GetNextSplit(readerRowCount, field1or2, hittarget, field1or2, low, high, out rowa, out rowb);
						int comparison = Compare.CompareConcreteValues(rowa.Values[columnOrdinal] as IComparable,
																	   range.MinValue, field, false, false);
						if (comparison == -1)
						{
							if (hittarget && Math.Abs(high - low) == 1)
							{
								min = high;
								break;
							}
							low = split;
						}
						else if (comparison == 0)
						{
							if (hittarget)
							{
								if (rowb == null || Compare.CompareConcreteValues(rowb.Values[columnOrdinal] as IComparable, range.MinValue, field, false, false) != 0)
								{
									min = split;
									break;
								}
								else if (rowb != null && Compare.CompareConcreteValues(rowb.Values[columnOrdinal] as IComparable, range.MinValue, field, false, false) == 0)
								{
									min = low;
									break;
								}
							}
							else
							{
								hittarget = true;
							}
							high = split;
						}
						else
						{
							high = split;
						}
					}
				}

				// MaxValue: if Missing or Nulls are NOT included
				if (range.MaxValue != null)
				{
					int low = min;
					int high = max;
					hittarget = false;
					while (low < high - 1)
					{
						split = GetNextSplit(readerRowCount, field1or2, hittarget, !field1or2, low, high, out rowa, out rowb);
						int comparison = Compare.CompareConcreteValues(rowa.Values[columnOrdinal] as IComparable, range.MaxValue, field, false, false);
						if (comparison == -1)
						{
							low = split;
						}
						else if (comparison == 0)
						{
							if (hittarget)
							{
								if (rowb == null || Compare.CompareConcreteValues(rowb.Values[columnOrdinal] as IComparable, range.MaxValue, field, false, false) != 0)
								{
									max = split;
									break;
								}
								else if (rowb != null && Compare.CompareConcreteValues(rowb.Values[columnOrdinal] as IComparable, range.MaxValue, field, false, false) == 0)
								{
									max = high;
									break;
								}
							}
							else
							{
								hittarget = true;
							}
							low = split;
						}
						else
						{
							if (hittarget && Math.Abs(high - low) == 1)
							{
								min = high;
								break;
							}
							high = split;
						}
					}
				}

				// Create new offset index
				if (max < min)
				{
					int temporarySwap = max;
					max = min;
					min = temporarySwap;
				}
				for (int i = min; i < max + 1; i++)
				{
					Offset currentOffset = m_IndexOffsets[i];
					if (currentOffset != null)
						m_IndexOffsets.Add(m_IndexOffsets[i]);
				}

				m_IndexOffsets.FinaliseNewOffsets();

			}
			else
			{
                // General path: enumerates every row in current index order, reports progress per
                // row, and keeps the offset and bookmark of each row the filter accepts.
                ProgressPercentageTracker tracker = new ProgressPercentageTracker(this) { Message = "Filtering", LowerLimit = 0, UpperLimit = readerRowCount };

				foreach (Row row in this)
				{
					TestForCancel();

					if (m_Filter.Check(row) == true)
					{
						m_IndexOffsets.Add(new Offset(row.Offset, row.Bookmark));
					}

					tracker.Increment();
				}
			}
			m_IndexOffsets.FinaliseNewOffsets();
		}

		/// <summary>
		/// Takes the midpoint of low and high in sorted-order positions. For a descending sort it
		/// mirrors the position, so with maxcount 1000 a split of 250 reads row 749, and it flips
		/// wantprevious so callers can search as if ascending. Once a target has been hit, it also
		/// fetches the neighbour before or after into rowb when that neighbour is in range.
		/// </summary>
		private int GetNextSplit(int maxcount, bool ascending, bool hittarget, bool wantprevious, int low, int high, out Row rowa, out Row rowb)
		{
			int split = low + (high - low) / 2;
			int splitA = split;

			if (!ascending)
			{
				splitA = maxcount - split - 1;
				wantprevious = !wantprevious;
			}

			rowb = null;
			if (hittarget)
			{
				if (wantprevious && splitA - 1 > 0)
				{
					rowb = GetRow(splitA - 1);
				}

				rowa = GetRow(splitA);

				if (!wantprevious && splitA + 1 < maxcount)
				{
					rowb = GetRow(splitA + 1);
				}
			}
			else
			{
				rowa = GetRow(splitA);
			}
			return split;
		}

		#endregion

		#region Sort Methods    
		/// <summary>
		/// Created on first access; ApplySort and PerformSort read m_Sort directly.
		/// </summary>
		public Sort SortOrder
		{
			get
			{
				if (m_Sort == null)
				{
					m_Sort = new Sort();
				}
				return m_Sort;
			}
		}

        /// <summary>
        /// One entry per row for external sorting: its file offset, its bookmark and one value per
        /// sort column, compared through m_Sort as an IComparer&lt;SortKey&gt;.
        /// </summary>
        internal sealed class SortKey
        {
            internal readonly int Bookmark;
            internal object[] Values;
            internal readonly long Offset;


            public SortKey(long offset, int bookmark, int noOrdinals)
			{
                Bookmark = bookmark;
                Offset = offset;
                Values = new object[noOrdinals];
			}
		}

		/// <summary>
		/// Reads the layout written by SortAndFlushRowsToDisk: an Int64 offset, an Int32 bookmark,
		/// then each value in Missing-aware field encoding.
		/// </summary>
		private static SortKey ReadSortKey(BinaryReader reader, IEnumerable<FieldType> types, int noOrdinals)
		{
			long rowOffset = reader.ReadInt64();
			int rowBookmark = reader.ReadInt32();
            SortKey sk = new SortKey(rowOffset, rowBookmark, noOrdinals);

			int i = 0;
            foreach (FieldType type in types)
			{
				sk.Values[i] = ReadMissingFieldFromDisk(type, reader, false);
				i++;
			}
			return sk;
		}
        /// <summary>
        /// A rough memory estimate that is only used to decide when to flush. Null counts 1,
        /// strings their char length, byte arrays and blobs their length, and anything else 24.
        /// </summary>
        private static int GetSizeOf(object value)
		{
			if (value == null)
			{
				return 1;
			}

			if (value is string)
			{
				return ((string)value).Length;
			}

			if (value is byte[])
			{
				return ((byte[])value).Length;
			}

			if (value is Blob)
			{
				return ((Blob)value).Length;
			}

			return 24;
		}

	    /// <summary>
	    /// Stage 1 builds a key for each row and flushes a sorted batch to a temporary file
	    /// whenever the estimated size passes 50 MB. Stage 2 merges the batch files by repeatedly
	    /// taking the smallest head key and appending its offset to a new index.
	    /// </summary>
	    private void PerformSort()
	    {
	        if (m_RowCount == 0)
	        {
	            return;
	        }

	        if (m_store.Compressed)
	        {
	            throw new ResultsStoreException("Unable to sort when using a compressed results store.");
	        }

	        const long maxSizeBeforeFlush = 50*1024*1024; // 50Mb

	        List<SortKey> l = new List<SortKey>(10000);
	        List<Stream> names = new List<Stream>(100);

	        int[] ordinals = new int[m_Sort.ColumnSorts.Count()];
	        List<FieldType> types = new List<FieldType>();

	        int counter = 0;
	        foreach (ColumnSort column in m_Sort.ColumnSorts)
	        {
	            if (column.SortByType)
	            {
	                // A sort-by-type column uses ordinal -1, and its key value is the row type as
	                // a byte.
	                ordinals[counter] = -1;
                    types.Add(FieldType.SortByte);
	            }
	            else
	            {
	                ordinals[counter] = column.InOne ? column.FieldPair.OrdinalInResults1 : column.FieldPair.OrdinalInResults2;
	                types.Add(column.FieldPair.Type(!column.InOne));
	            }
	            counter++;
	        }

	        int result = RowCount;

	        // Progress units: two per row in stage 1 and one per row in stage 2.
	        const int one_read_two_write = 3;

	        ProgressPercentageTracker tracker = new ProgressPercentageTracker(this)
	                                                {
	                                                    Message = "Sorting stage 1 of 2",
	                                                    LowerLimit = 0,
	                                                    UpperLimit = (result*one_read_two_write)
	                                                };

	        try
	        {
	            long keysize = 0;

	            foreach (Row row in this)
	            {
	                TestForCancel();

	                SortKey sk = new SortKey(row.Offset, row.Bookmark, counter);

	                int j = 0;
	                foreach (int ordinal in ordinals)
	                {
	                    if (ordinal != -1)
	                    {
	                        object value = row.Values[ordinal];
	                        sk.Values[j] = value;
	                        keysize += GetSizeOf(value);
	                    }
	                    else
	                    {
	                        sk.Values[j] = (byte)(int)row.Type;
	                        keysize += 25;
	                    }
	                    j++;
	                }

	                l.Add(sk);

	                if (keysize > maxSizeBeforeFlush)
	                {
	                    names.Add(SortAndFlushRowsToDisk(l, types));
	                    l.Clear();
	                    keysize = 0;
	                }

	                tracker.Increment(2);
	            }

	            if (l.Count > 0)
	            {
	                names.Add(SortAndFlushRowsToDisk(l, types));
	            }

	            List<BinaryReader> readers = new List<BinaryReader>(names.Count);

	            tracker.Message = "Sorting stage 2 of 2";
	            try
	            {
	                // Every entry in names is a FileStream returned by SortAndFlushRowsToDisk.
	                foreach (FileStream name in names)
	                {
	                    readers.Add(new BinaryReader(name));
	                }

	                SortKey[] nextRows = new SortKey[readers.Count];
	                int[] counts = new int[readers.Count];

	                for (int i = 0; i < readers.Count; i++)
	                {
	                    // Each batch file starts with an Int32 key count. The first key is
	                    // preloaded and the count decremented, so counts[i] holds the keys still
	                    // unread.
	                    names[i].Seek(0, SeekOrigin.Begin);
	                    BinaryReader reader = readers[i];
	                    counts[i] = reader.ReadInt32();
	                    if (counts[i] > 0)
	                    {
                            nextRows[i] = ReadSortKey(reader, types, counter);
	                        counts[i]--;
	                    }
	                }

	                TestForCancel();

	                UseNewOffsets();
	                while (true)
	                {
	                    TestForCancel();

	                    int min = -1;

	                    // Scans every head linearly; only a strictly greater current minimum is
	                    // replaced, so equal keys go to the lower-numbered batch.
	                    for (int i = 0; i < readers.Count; i++)
	                    {
	                        if (nextRows[i] != null)
	                        {
	                            if (min == -1)
	                            {
	                                min = i;
	                            }
	                            else
	                            {
	                                // compare & set
	                                IComparer<SortKey> comparer = m_Sort;
	                                if (comparer.Compare(nextRows[min], nextRows[i]) > 0)
	                                {
	                                    min = i;
	                                }
	                            }
	                        }
	                    }

	                    // Every head is exhausted, so all keys have been merged.
	                    if (min == -1)
	                    {
	                        break;
	                    }

	                    // min
	                    m_IndexOffsets.Add(new Offset(nextRows[min].Offset, nextRows[min].Bookmark));

	                    if (counts[min] > 0)
	                    {
	                        nextRows[min] = ReadSortKey(readers[min], types, counter);
	                        counts[min]--;
	                    }
	                    else
	                    {
	                        nextRows[min] = null;
	                    }
	                    tracker.Increment();
	                }
	            }
	            finally
	            {
                    // Closing the BinaryReaders also closes their FileStreams; the outer finally
                    // closes the streams again and deletes the temporary files even after
                    // cancellation or failure.
                    foreach (BinaryReader name in readers)
                    {
                        if (name != null)
                        {
                            name.Close();
                        }
                    }
	            }
	        }
	        finally
	        {
                foreach (FileStream name in names)
                {
                    name.Close();
                    m_TemporaryFileManager.DeleteFile(name.Name);
                }
	        }

	        m_IndexOffsets.FinaliseNewOffsets();
	    }

		/// <summary>
		/// Starts a new index backed by a fresh temporary file with the nidx extension.
		/// </summary>
		private void UseNewOffsets()
		{
			m_IndexOffsets.UseNewOffsets(m_TemporaryFileManager.GetNewTempFile(String.Empty, "nidx", false, true));
		}


		/// <summary>
		/// Sorts the batch in memory with m_Sort and writes the count followed by each key. It then
		/// reopens the file read-only for the merge; the caller owns the returned stream and must
		/// close it and delete the file.
		/// </summary>
		private FileStream SortAndFlushRowsToDisk(List<SortKey> keys, List<FieldType> types)
		{
			keys.Sort(m_Sort);
			string tempName = m_TemporaryFileManager.GetNewTempFile("SK.idx");
			using (FileStream tempfs = new FileStream(tempName,
											FileMode.Create, FileAccess.ReadWrite,
											FileShare.ReadWrite))
			{

				using (BinaryWriter flushwriter = new BinaryWriter(tempfs))
				{
					flushwriter.Write(keys.Count);
					foreach (SortKey key in keys)
					{
						flushwriter.Write(key.Offset);
						flushwriter.Write(key.Bookmark);

						int j = 0;
						foreach (object currentkey in key.Values)
						{
							Store.WriteMissingFieldToDisk(types[j], currentkey, flushwriter);
							++j;
						}
					}
					flushwriter.Flush();
				}
			}
			return new FileStream(tempName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		}

		/// <summary>
		/// Reverses the current index in place without rereading rows, then resets the cursor so
		/// the next read seeks.
		/// </summary>
		public void ReverseSort()
		{
			if (m_store.Compressed)
			{
				throw new ResultsStoreException("Unable to reverse a sort when compressing temporary files.");
			}
			m_IndexOffsets.Reverse();

			m_CurrentIndex = -1;
			m_CurrentOffset = -1;
			m_CurrentRow = null;
		}

		/// <summary>
		/// With no sort columns the index reverts to the original offsets; otherwise PerformSort
		/// builds a new one. If cancelled, the previous index is restored.
		/// </summary>
		public void ApplySort()
		{
			m_Cancel = false;
			try
			{
				if (!m_Sort.ColumnSorts.Any())
				{
					m_IndexOffsets.UseOriginalOffsets();
				}
				else
				{
					PerformSort();
				}
			
				m_CurrentIndex = -1;
				m_CurrentOffset = -1;
				m_CurrentRow = null;
			}
			catch (OperationCanceledException)
			{
				m_IndexOffsets.UsePreviousOffsets();
			}
		}
		#endregion

		#region Cancel Methods
		/// <summary>
		/// Takes effect at the next TestForCancel check inside a filter or sort; a cancel issued
		/// before ApplyFilter or ApplySort starts is discarded, because both clear the flag first.
		/// </summary>
		public void CancelOperation()
		{
			m_Cancel = true;
		}

		private void TestForCancel()
		{
			// The OperationCanceledException is caught by ApplyFilter and ApplySort, which restore
			// the previous offsets.
			if (m_Cancel)
			{
				throw new OperationCanceledException();
			}
		}
		#endregion

		#region Passthrough Methods

		public ZalriLio.Legacy.ProgressTasks.StatusEventHandler Status { get; set; }

		#endregion

		#region IEnumerable Implementation
		
		public static Missing Missing
		{
			get{ return m_Missing; }
		}

		/// <summary>
		/// Each call creates a new StoreEnumerator from the store and the current offsets index.
		/// </summary>
		public IEnumerator<Row> GetEnumerator()
		{
			return new StoreEnumerator(m_store, m_IndexOffsets);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion IEnumerable Implementation
	}
}
