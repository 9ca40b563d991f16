/*
 * Reads table rows parsed from a scripts-folder set of files and serves them through a data-reader
 * interface. Files are opened once per file number, and each gets its own SQLDataCompareAnalyser,
 * which parses statements into the current row. Read either follows an index of (file number,
 * offset) entries, seeking for each row, or walks every file in turn until each runs out. The
 * column accessors all read from the row that the last Read produced, and they return null, zero
 * or -1 before any row or after the end. ParserFilePosition turns the row's end character position
 * into a byte offset for the current file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Reader;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.Server;
using System.Text;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex;
using System.Data.SqlTypes;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
	/// <summary>
	/// Data reader for reading from the folder format.
	/// </summary>
	internal class SQLDataCompareScriptsDataReader : SQLDataCompareScriptsDataReaderBase
	{
		/// <summary>
		/// Both lists are indexed by file number, so a null FileInfo still takes a slot as a null
		/// entry to keep later files at their right positions.
		/// </summary>
		private readonly IList<Stream> m_Streams;
		private readonly IList<SQLDataCompareAnalyser> m_Analysers;
		private SQLDataCompareRow m_CurrentStatement;
		private readonly IDatabase m_Schema;
		/// <summary>
		/// When set, Read is driven by index entries; when null, files are read one after another
		/// from the start.
		/// </summary>
		private readonly IEnumerator<ScriptFileEntry> m_Index;
		private bool m_Disposed;
		/// <summary>
		/// Points at the file and analyser in use, for both the indexed and sequential paths of
		/// Read.
		/// </summary>
		private int m_AnalyserIndex;
		private readonly ScriptDatabaseInformation m_DbInfo;
		/// <summary>
		/// Byte length of the encoding's preamble, added to every index offset so offsets count
		/// from after it.
		/// </summary>
		private readonly uint m_PreambleLength;
		/// <summary>
		/// A separate read-only stream on the current file, kept between ParserFilePosition calls
		/// so a later position can resume counting instead of starting again.
		/// </summary>
		private FileStream m_fs;
		/// <summary>
		/// Number of characters already decoded from m_fs, which is the point the next
		/// ParserFilePosition call continues from.
		/// </summary>
		private int m_FileStreamCharPos;
		
		#region Constructors
		/// <summary>
		/// Wraps a single file path into a one-element list, so that file becomes file number 0.
		/// </summary>
		internal SQLDataCompareScriptsDataReader(ScriptDatabaseInformation dbInfo, IDatabase db, IEnumerable<ScriptFileEntry> index, String filename) : this(dbInfo, db, index, new FileInfo[] {new FileInfo(filename)}) { }
		
		internal SQLDataCompareScriptsDataReader(ScriptDatabaseInformation dbInfo, IDatabase db, IEnumerable<ScriptFileEntry> index, IList<FileInfo> ffs)
		{
			m_DbInfo = dbInfo;
			// With no database information or no encoder, the preamble is taken as empty and
			// offsets are used as they are.
			byte[] preamble = (m_DbInfo != null && m_DbInfo.TextEncoder != null) ? m_DbInfo.TextEncoder.GetPreamble() : new byte[0];
			m_PreambleLength = (preamble == null) ? 0 : (uint) preamble.Length;
			
			//the indicies to these lists should be fileNumbers
			m_Streams = new List<Stream>(ffs.Count);
			m_Analysers = new List<SQLDataCompareAnalyser>(ffs.Count);
			try
			{
			for (int i = 0; i < ffs.Count; i++)
			{
				if(ffs[i] == null)
				{
					m_Streams.Add(null);
					m_Analysers.Add(null);
				}
				else
				{
					FileStream fs = File.OpenRead(ffs[i].FullName);
					m_Streams.Add(fs);
					m_Analysers.Add(new SQLDataCompareAnalyser(fs, ((m_DbInfo != null) ? m_DbInfo.TextEncoder : Encoding.UTF8)));
				}
			}
			}
			catch
			{
				// If any file fails to open, every analyser and stream created so far is disposed
				// before the exception is rethrown.
				foreach(SQLDataCompareAnalyser analyser in m_Analysers)
				{
					if(analyser != null)
					{
						analyser.Dispose();
					}
				}
				foreach(Stream stream in m_Streams)
				{
					if(stream != null)
					{
						stream.Dispose();
					}
				}
				throw;
			}
			// A null index selects the sequential mode of Read.
			m_Index = (index == null) ? null : index.GetEnumerator();
			m_Schema = db;
		}
		#endregion
		
		/// <summary>
		/// Gives the byte offset in the current file where the last parsed statement ended, and it
		/// must not be read before the first statement.
		/// </summary>
		public int ParserFilePosition
		{
			get
			{
				Aver.NotNull(m_CurrentStatement, "ParserFilePosition is only valid after at least one statement has been processed");
				int charPosition = m_CurrentStatement.EndFilePosition;
				// Missing database information counts as UTF-8.
				switch(m_DbInfo==null?ScriptEncodingType.UTF8 : m_DbInfo.ScriptEncodingType)
				{
					case ScriptEncodingType.Unicode:
					case ScriptEncodingType.Default:
						return charPosition;
					case ScriptEncodingType.UTF16:
						// For UTF-16 each character is taken as two bytes, so character 10 gives
						// byte 20.
						return charPosition*2;
					case ScriptEncodingType.UTF8:
					case ScriptEncodingType.UTF32:
						string currentName = ((FileStream) m_Streams[m_AnalyserIndex]).Name;
						// The helper stream is reopened and the count reset when there is none,
						// the file has changed, or the wanted position is behind what has already
						// been counted.
						if(m_fs == null || m_fs.Name != currentName || m_FileStreamCharPos > charPosition)
						{
							if(m_fs != null)
							{
								m_fs.Dispose();
							}
							m_fs = new FileStream(currentName, FileMode.Open, FileAccess.Read);
							m_FileStreamCharPos = 0;
						}

						// Bytes are fed one at a time into a buffer until the decoder yields a
						// character, so multi-byte characters are counted once; in UTF-8 for "aé"
						// with charPosition 2, byte 1 gives one char, byte 2 gives none, byte 3
						// gives one, and the result is 3.
						int byteCount = 0;
						byte[] tempBytes = new byte[4];
						while(m_FileStreamCharPos < charPosition)
						{
							int curByte = m_fs.ReadByte();
							if(curByte == -1)
							{
								// Reaching end of file before the wanted character gives 0.
								return 0;
							}
							tempBytes[byteCount++] = (byte)curByte;
							int charCount = (m_DbInfo!=null?m_DbInfo.TextEncoder:Encoding.UTF8).GetDecoder().GetCharCount(tempBytes, 0, byteCount, false);
							if(charCount != 0)
							{
								byteCount = 0;
								m_FileStreamCharPos += charCount;
							}
						}
						return (int) m_fs.Position;
					default:
						throw new NotSupportedException(string.Format("The script encoding type {0} is not supported", m_DbInfo.ScriptEncodingType));
				}
			}
		}

		/// <summary>
		/// Returns parse errors for the most recent data reader. 
		/// </summary>
		/// <returns></returns>
		public override IEnumerable<Error> LastParseErrors()
		{
			// Gathers the errors of every open analyser into one list.
			return m_Analysers.Where(analyser => analyser!=null).SelectMany(analyser => analyser.LastParseErrors).ToList();
		}

		#region DataReader implementation
		/// <summary>
		/// A DataCompare reader for a scripts folder always returns LargeDataTypeMemoryObjects.
		/// </summary>
		public override bool UseLargeDataTypeMemoryObject{
			get { return true; }
		}

		// Indexer for SQL Variants
		public override DataCompareVariant GetSqlVariant(ref int sqlIndex, ComparisonOptions comparisonOptions, SQLVersion version)
		{
			// No current row means there is no value to return.
			if (m_CurrentStatement == null) return null;

			ObjectValuePair tempReference = m_CurrentStatement.ColumnValues[sqlIndex];
			object tempBaseType = null;
			// The lower-cased enum name is passed on as the variant's type name.
			string name = Enum.GetName(typeof(BuiltInDataType), tempReference.BuiltInDataType).ToLowerInvariant();
			switch(tempReference.BuiltInDataType)
			{
				case BuiltInDataType.None:
					return null;
				case BuiltInDataType.Binary:
				case BuiltInDataType.Image:
				case BuiltInDataType.VarBinary:
					tempBaseType = GetSqlBinary(sqlIndex);
					break;
				case BuiltInDataType.Boolean:
					tempBaseType = GetSqlBoolean(sqlIndex);
					break;
				case BuiltInDataType.UniqueIdentifier:
					tempBaseType = GetSqlGuid(sqlIndex);
					break;
				case BuiltInDataType.SmallInt:
					tempBaseType = GetSqlInt16(sqlIndex);
					break;
				case BuiltInDataType.TinyInt:
					tempBaseType = GetSqlByte(sqlIndex);
					break;
				case BuiltInDataType.Udt:
					//CLR data types
					bool isGeography = (name == "geography");
					bool isGeometry = (name == "geometry");
					SqlBinary value = GetSqlBinary(sqlIndex);

					if (!value.IsNull)
					{
						tempBaseType = (isGeography || isGeometry) ? new SpatialCLRType(isGeography, value.Value) : new CLR(value.Value);
					}
					break;
				case BuiltInDataType.Char:
				case BuiltInDataType.NChar:
				case BuiltInDataType.NText:
				case BuiltInDataType.NVarChar:
				case BuiltInDataType.Text:
				case BuiltInDataType.VarChar:
				case BuiltInDataType.XML:
					SqlString stringValue = GetSqlString(sqlIndex);
					if (!stringValue.IsNull)
					{
						// With IgnorePaddingOfValues set, trailing spaces are dropped, so "ab  "
						// compares as "ab".
						tempBaseType = (comparisonOptions & ComparisonOptions.IgnorePaddingOfValues) != 0 ? stringValue.Value.TrimEnd(' ') : stringValue.Value;
					}
					else
					{
						// A null SqlString is kept as it is, so it still reaches the non-null
						// branch below and is converted there.
						tempBaseType = stringValue;
					}
					break;
				case BuiltInDataType.BigInt:
					tempBaseType = GetSqlInt64(sqlIndex);
					break;
				case BuiltInDataType.Int:
					tempBaseType = GetSqlInt32(sqlIndex);
					break;
				case BuiltInDataType.Timestamp:
					tempBaseType = GetSqlBinary(sqlIndex);
					break;
				case BuiltInDataType.Real:
					tempBaseType = GetSqlSingle(sqlIndex);
					break;
				case BuiltInDataType.Float:
					tempBaseType = GetSqlDouble(sqlIndex); 
					break;
				case BuiltInDataType.DateTime:
				case BuiltInDataType.SmallDateTime:
					tempBaseType = GetSqlDateTime(sqlIndex);
					break;
				case BuiltInDataType.Decimal:
				case BuiltInDataType.Numeric:
					tempBaseType = GetSqlDecimal(sqlIndex);
					break;
				case BuiltInDataType.Money:
				case BuiltInDataType.SmallMoney:
					tempBaseType = GetSqlMoney(sqlIndex);
					break;
				case BuiltInDataType.Date:
				case BuiltInDataType.DateTime2:
				case BuiltInDataType.DateTimeOffset:
				case BuiltInDataType.Time:
					// Date and time types are handed on as their text, labelled with the
					// database's default collation.
					tempBaseType = GetSqlString(sqlIndex);
					tempReference.Collation = m_DbInfo.DefaultCollation;
					break;
			}
			if(tempBaseType != null)
			{
				return new DataCompareVariant(TableReaderHelper.ConvertSQLToNet(tempBaseType, comparisonOptions), name, tempReference.Precision, tempReference.Scale, 
										tempReference.Collation, tempReference.Length);
			} 
			// None types, and Udt values that are null, end here as a typed null variant.
			return new DataCompareVariant(new SqlVariantNull(), "null", 0, 0, "", 0);
		}
		
		public override Type GetFieldType(int i)
		{
			if(m_CurrentStatement == null)
			{
				return null;
			}
			ObjectValuePair o = m_CurrentStatement.ColumnValues[i];
			// Null values report DBNull rather than a CLR type.
			return (o.ColumnValue != null) ? o.ColumnValue.GetType() : typeof (DBNull);
		}

		public override string GetName(int i)
		{
			return (m_CurrentStatement == null) ? null : m_CurrentStatement.ColumnValues[i].ColumnIdentifier.ToString();
		}

		public override int GetValues(object[] values)
		{
			if(m_CurrentStatement == null)
			{
				return 0;
			}
			int ncol = Math.Min(m_CurrentStatement.ColumnValues.Count, values.Length);
			for(int i = 0; i < ncol; i++)
			{
				values[i] = m_CurrentStatement.ColumnValues[i].ColumnValue;
			}
			return ncol;
		}

		public override int GetOrdinal(string name)
		{
			if(m_CurrentStatement == null)
			{
				return -1;
			}
			// Column-name matching follows the database's case sensitivity and ignores case when
			// there is no database information.
			var tempComparer = (m_DbInfo != null && m_DbInfo.CaseSensitive) ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
			int count = 0;
			foreach(ObjectValuePair temp in m_CurrentStatement.ColumnValues)
			{
				if(tempComparer.Equals(temp.ColumnIdentifier, name))
				{
					return count;
				}
				count++;
			}
			return -1;
		}

		public override object this[string colName]
		{
			get { return (m_CurrentStatement != null) ? m_CurrentStatement.ColumnValues[colName].ColumnValue : null; }
		}

		public override object this[int colNum]
		{
			get { return (m_CurrentStatement != null) ? m_CurrentStatement.ColumnValues[colNum].ColumnValue : null; }
		}
		public override int GetStringFieldLength(int i)
		{
			if(IsDBNull(i))
			{
				return 0;
			}
			object value = this[i];
			// A null value gives 0, a StringBuilder value gives its length, and any other value
			// gives -1.
			return (value is StringBuilder)?((StringBuilder)value).Length : -1;
		}

		public String TableName { get { return m_CurrentStatement != null ? m_CurrentStatement.TableName : null; } }

		public override int FieldCount
		{
			get
			{
				if(m_CurrentStatement == null)
				{
					return 0;
				}
				// When the schema knows the table, its field count is used, which may differ from
				// how many values the statement holds.
				if(m_Schema != null)
				{
					Table t = m_Schema.Tables[m_CurrentStatement.TableName];
					return t != null ? t.Fields.Count : m_CurrentStatement.ColumnValues.ColumnCount;
				}
				return m_CurrentStatement.ColumnValues.ColumnCount;
			}
		}

		public override void Dispose()
		{
			// The m_Disposed flag makes a second Dispose do nothing.
			if(!m_Disposed) {
				m_FileStreamCharPos = 0;
				if(m_fs != null)
				{
					m_fs.Dispose();
					m_fs = null;
				}
				// Analysers are disposed before the streams they read from.
				for(int i = 0; i < m_Analysers.Count; i++)
				{
					if(m_Analysers[i] != null)
					{
						m_Analysers[i].Dispose();
						m_Analysers[i] = null;
					}
				}
				m_Analysers.Clear();
				for(int i = 0; i < m_Streams.Count; i++)
				{
					if(m_Streams[i] != null)
					{
						m_Streams[i].Close();
						m_Streams[i].Dispose();
						m_Streams[i] = null;
					}
				}
				m_Streams.Clear();
				m_Disposed = true;
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Returns true only when a new row is held in m_CurrentStatement.
		/// </summary>
		public override bool Read()
		{
			//m_CurrentStatement is always set to null unless we have a new statement to process.
			m_CurrentStatement = null;
			if(m_Index != null)
			{
				try
				{
					// The result of MoveNext is not checked: once past the end, Current throws
					// IndexOutOfRangeException, which the catch below turns into a false return.
					m_Index.MoveNext();
					uint fileOffset = m_Index.Current.FOffset;
					fileOffset += m_PreambleLength;
					uint fileNumber = m_Index.Current.FNumber;
					if(fileNumber >= 0 && fileNumber < m_Analysers.Count)
					{
						m_AnalyserIndex = (int) fileNumber;
						// A missing file, or a seek the analyser rejects, ends reading.
						if(m_Analysers[m_AnalyserIndex] == null || !m_Analysers[m_AnalyserIndex].SeekToPosition((int) fileOffset))
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				catch(IndexOutOfRangeException)
				{
					//No more record.
					m_CurrentStatement = null;
					return false;
				}
			}

			// In sequential mode a null analyser is skipped by moving to the next file through
			// recursion.
			if(m_Analysers[m_AnalyserIndex] == null)
			{
				// no more statements in this analyser
				m_CurrentStatement = null;
				if(m_Index == null && m_AnalyserIndex < m_Analysers.Count - 1)
				{
					//Move onto the next File as we have finished with this one.
					m_AnalyserIndex++;
					return Read();
				}
				return false;
			}
			try
			{
				// Any parser exception is logged and rethrown as FolderScriptParserException, with
				// the file name when the stream is a FileStream.
				m_CurrentStatement = m_Analysers[m_AnalyserIndex].NextDataCompareStatement();
			}
			catch(Exception e)
			{
				DCEngineLogger.Parser.LogError(e,"Scripts Parser failed to understand script");
				String currentFile = null;
				if(m_Streams != null && m_AnalyserIndex >= 0 && m_AnalyserIndex < m_Streams.Count && m_Streams[m_AnalyserIndex] != null)
				{
					Stream fs = m_Streams[m_AnalyserIndex];
					if(fs is FileStream)
					{
						currentFile = ((FileStream) fs).Name;
					}
				}
				StringBuilder tempSB = new StringBuilder("The parser encountered an error while parsing the Script Folder.");
				if(currentFile != null)
				{
					tempSB.AppendFormat("\nThe file that was being read was {0}", currentFile);
				}
				throw new FolderScriptParserException(tempSB.ToString());
			}
			// In sequential mode, a file that yields no statement moves reading on to the next
			// file, and false comes only after the last file.
			if(m_CurrentStatement == null && m_Index == null && m_AnalyserIndex < m_Analysers.Count -1)
			{
				m_AnalyserIndex++;
				return Read();
			}
			return m_CurrentStatement != null;
		}
		#endregion
	}
}
