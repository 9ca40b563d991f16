/*
 * Reads data rows out of SQL insert scripts and presents them through a data-reader interface. The
 * abstract base turns each parsed column token (a ColumnValue) into .NET and SqlTypes values, and
 * relies on a subclass to supply the token and its sign. ScriptFastDataReader opens one stream and
 * InsertParser per file. Its Read either follows an index of file-number and offset entries,
 * seeking the parser to each offset, or walks the files in order and moves on when a parser yields
 * no further statement. The statement chosen by Read is the state every column accessor reads
 * from, and several accessors fall back to empty or null results when there is none; GetSqlVariant
 * picks a typed getter from the column's declared type and wraps the value with precision, scale,
 * collation and a length.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Text;
using System.Xml;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataCompare.Engine.FolderReader;
using ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex;
using ZalriLio.Shared.SQL.Server;

#pragma warning disable 1591

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader
{
	#region class ScriptDataReaderBase

	/// <summary>
	/// Implements the reader surface over script tokens: subclasses supply the per-column token and
	/// its sign, and the typed getters here parse the token text into the requested type.
	/// </summary>
	internal abstract class ScriptDataReaderBase : IDCDataReader
	{
		/// <summary>
		/// Set only by Close, after Dispose has run.
		/// </summary>
		bool m_Closed;

		#region Abstract methods
		/// <summary>
		/// The token's Value is the literal text; a minus sign is held apart (IsNegative) and the
		/// getters add it back where numbers are parsed.
		/// </summary>
		protected abstract ColumnValue GetColumnValue(int i);
		protected abstract bool IsColumnNegative(int i);
		public abstract IEnumerable<Error> LastParseErrors();
		public abstract DataCompareVariant GetSqlVariant(ref int sqlIndex, ComparisonOptions comparisonOptions, SQLVersion version);
		public abstract int GetOrdinal(string name);
		public abstract int GetValues(object[] values);
		#endregion
		#region Inherited methods from IDataReader
		public abstract bool IsDBNull(int i);
		public abstract Type GetFieldType(int i);
		public int Depth { get { return 0; } }
		public bool IsClosed { get { return m_Closed; } }
		public int RecordsAffected { get { return 0; } }

		public bool IsBackup { get { return false; } }

		/// <summary>
		/// Disposes first and marks closed afterwards, so IsClosed turns true only once the
		/// subclass has released its resources.
		/// </summary>
		public void Close()
		{
			Dispose();
			m_Closed = true;
		}
		public bool NextResult() { return false; }
		public abstract string GetName(int i);

		/// <summary>
		/// Reports the runtime type's short name; in ScriptFastDataReader a string literal column
		/// gives "StringBuilder" and a decimal literal "SqlDecimal".
		/// </summary>
		public string GetDataTypeName(int i)
		{
			var type = GetFieldType(i);
			return type == null ? null : type.Name;
		}
		public abstract object this[string colName] { get; }
		public abstract object this[int colNum] { get; }
		public abstract void Dispose();
		public abstract bool Read();
		public abstract int FieldCount { get; }
		public object GetValue(int colNum) { return this[colNum]; }
		public abstract int GetStringFieldLength(int i);
		/// <summary>
		/// These three members are not available for script data and always throw
		/// NotSupportedException.
		/// </summary>
		public string CollationNameFromId(int id)
		{
			throw new NotSupportedException();
		}
		public DataTable GetSchemaTable()
		{
			throw new NotSupportedException();
		}
		public IDataReader GetData(int i)
		{
			throw new NotSupportedException();
		}
		#endregion
		#region Possibly faster data reading methods
		/// <summary>
		/// Guard for the plain getters: a Null token raises ArgumentNullException, whereas the
		/// GetSql* methods return their type's Null instead.
		/// </summary>
		private void ErrorIfNull (int i)
		{
			if (IsDBNull(i))
				throw new ArgumentNullException(string.Format("The column {0} is null", i));
		}

		/// <summary>
		/// Suffix for conversion errors naming the column index and raw token text, e.g. " on
		/// column 3 (0x1F)".
		/// </summary>
		private static string LocationMessage(int i, ColumnValue value)
		{
			return string.Format(" on column {0} ({1})", i, value.Value ?? "<null>");
		}

		/// <summary>
		/// Any nonzero integer literal reads as true; the sign is not consulted, which cannot
		/// change a zero test.
		/// </summary>
		public bool GetBoolean ( int i )
		{
			ErrorIfNull(i);
			return Convert.ToInt32(GetColumnValue(i).Value) != 0;
		}
		public byte GetByte ( int i )
		{
			ErrorIfNull(i);
			var value = GetColumnValue(i);
			// The token text lacks its sign, so a negative literal has to be rejected here;
			// otherwise "-5" would convert as 5.
			if (IsColumnNegative(i))
				throw new Exception("Byte values can not be negative" + LocationMessage(i, value));
			return Convert.ToByte(value.Value);
		}
		/// <summary>
		/// Decodes a hex literal such as 0x1F2A: the two prefix characters are skipped, so
		/// dataLength is (6 - 2) / 2 = 2 bytes. With a null buffer only that length is returned,
		/// which lets a caller size its buffer first.
		/// </summary>
		public long GetBytes ( int i , long fieldOffset , byte[] buffer , int bufferoffset , int length )
		{
			ErrorIfNull(i);
			ColumnValue value = GetColumnValue(i);
			if (value.Type != TokenType.HexLiteral)
				throw new Exception("Expected token HexLiteral (but got " + value.Type + ")" + LocationMessage(i, value));
			long dataLength = (value.Value.Length - 2) / 2;
			if (buffer == null)
				return dataLength;
			long byteCount = 0;
			// Positions past the data or past the end of buffer are skipped, so the result counts
			// only bytes written; e.g. 2 data bytes, fieldOffset 1, length 4 writes one byte and
			// returns 1.
			for ( long sourceIndex =(long) fieldOffset ; sourceIndex < fieldOffset + length ; sourceIndex++, bufferoffset++ )
			{
				if (sourceIndex < dataLength && bufferoffset < buffer.Length)
				{
					// Data byte k sits at characters 2k+2 and 2k+3, just after the prefix.
					char c1 = char.ToLowerInvariant(value.Value[(int)sourceIndex * 2+2]);
					char c2 = char.ToLowerInvariant(value.Value[(int)sourceIndex * 2 + 3]);
					// Digits are lowered above and decoded as a-f or 0-9; the high nibble is written
					// first and the low nibble added to it.
					buffer[bufferoffset] = (byte)(((c1 >= 'a' && c1 <= 'f' ? c1 - 'a' + 10 : c1 - '0') << 4));
					// For the pair "1f" this gives (1 << 4) + 15 = 31.
					buffer[bufferoffset] += (byte)(c2 >= 'a' && c2 <= 'f' ? c2 - 'a' + 10 : c2 - '0');
					byteCount++;
				}
			}
			return byteCount;
		}
		public char GetChar ( int i )
		{
			ErrorIfNull(i);
			var value = GetColumnValue(i);
			if (IsColumnNegative(i))
				throw new Exception("Char values can not be negative" + LocationMessage(i, value));
			return Convert.ToChar(value.Value);
		}
		/// <summary>
		/// Reads from GetString, so a negative token places '-' at index 0 of the copied text; a
		/// null buffer returns the full length, otherwise the same skipping rules as GetBytes
		/// apply.
		/// </summary>
		public long GetChars ( int i , long fieldoffset , char[] buffer , int bufferoffset , int length )
		{
			ErrorIfNull(i);
			string data = GetString(i);
			if (buffer == null)
				return data.Length;
			long charCount = 0;
			for ( int sourceIndex = (int)fieldoffset ; sourceIndex < fieldoffset + length ; sourceIndex++, bufferoffset++ )
			{
				if (sourceIndex < data.Length && bufferoffset < buffer.Length)
				{
					buffer[bufferoffset] = data[sourceIndex];
					charCount++;
				}
			}
			return charCount;
		}
		/// <summary>
		/// Parses the literal text with the Guid constructor; no token-type check is made.
		/// </summary>
		public Guid GetGuid ( int i )
		{
			ErrorIfNull(i);
			return new Guid(GetColumnValue(i).Value);
		}
		/// <summary>
		/// The numeric getters go through GetColumnNumberValueAsString so the separately held minus
		/// sign is restored before conversion.
		/// </summary>
		public Int16 GetInt16 ( int i )
		{
			ErrorIfNull(i);
			return Convert.ToInt16(GetColumnNumberValueAsString(i));
		}
		public Int32 GetInt32 ( int i )
		{
			ErrorIfNull(i);
			return Convert.ToInt32(GetColumnNumberValueAsString(i));
		}
		public Int64 GetInt64 ( int i )
		{
			ErrorIfNull(i);
			return Convert.ToInt64(GetColumnNumberValueAsString(i));
		}
		public float GetFloat ( int i )
		{
			ErrorIfNull(i);
			return Convert.ToSingle(GetColumnNumberValueAsString(i));
		}
		public double GetDouble ( int i )
		{
			ErrorIfNull(i);
			return Convert.ToDouble(GetColumnNumberValueAsString(i));
		}
		/// <summary>
		/// Uses the token's own IsNegative flag, so a negative number comes back as e.g. "-12"
		/// while a string literal comes back as its text.
		/// </summary>
		public string GetString ( int i )
		{
			ErrorIfNull(i);
			var value = GetColumnValue(i);
			if (value.IsNegative)
				return "-" + value.Value;
			return value.Value;
		}
		public decimal GetDecimal ( int i )
		{
			ErrorIfNull(i);
			return Convert.ToDecimal(GetColumnNumberValueAsString(i));
		}
		/// <summary>
		/// Only string-literal tokens are accepted; Convert.ToDateTime parses them with the current
		/// culture's rules.
		/// </summary>
		public DateTime GetDateTime ( int i )
		{
			ErrorIfNull(i);
			ColumnValue value = GetColumnValue(i);
			if (value.Type == TokenType.ASCIIStringLiteral || value.Type == TokenType.UnicodeStringLiteral)
				return Convert.ToDateTime(value.Value);
			else
				throw new Exception("Invalid type");
		}
		/// <summary>
		/// SqlXml takes its content from an XmlReader over the literal text.
		/// </summary>
		public SqlXml GetSqlXml(int i)
		{
			if (IsDBNull(i)) return SqlXml.Null;
			ColumnValue value = GetColumnValue(i);
			if (value.Type == TokenType.ASCIIStringLiteral || value.Type == TokenType.UnicodeStringLiteral)
			{
				var stringReader = new StringReader(value.Value);
				var xmlReader = XmlReader.Create(stringReader);
				return new SqlXml(xmlReader);
			}
			else
				throw new Exception("Invalid token type for reading xml (expected ASCIIStringLiteral or UnicodeStringLiteral" + " but got " + value.Type + ")" + LocationMessage(i, value));
		}
		/// <summary>
		/// Allocates exactly the decoded size and fills it through GetBytes, so a literal holding
		/// only the prefix gives an empty SqlBinary.
		/// </summary>
		public SqlBinary GetSqlBinary(int i)
		{
			if (IsDBNull(i)) return SqlBinary.Null;
			ColumnValue value = GetColumnValue(i);
			if (value.Type != TokenType.HexLiteral)
				throw new Exception("Invalid token type for reading binary (expected HexLiteral" + " but got " + value.Type + ")" + LocationMessage(i, value));
			long dataLength = (value.Value.Length - 2) / 2;
			byte[] data = new byte[dataLength];
			GetBytes(i, 0, data, 0, data.Length);
			return new SqlBinary(data);
		}

		/// <summary>
		/// Null-aware getters: each returns its SqlTypes Null for a Null token, otherwise parses
		/// the token text, with the sign restored for numbers.
		/// </summary>
		public SqlBoolean GetSqlBoolean(int i)
		{
			if ( IsDBNull( i ) ) return SqlBoolean.Null;
			return new SqlBoolean(Convert.ToInt32(GetColumnValue(i).Value) != 0);
		}
		public SqlByte GetSqlByte(int i)
		{
			if ( IsDBNull( i ) ) return SqlByte.Null;
			ColumnValue value = GetColumnValue(i);
			if (IsColumnNegative(i))
				throw new Exception("Byte values can not be negative" + LocationMessage(i, value));
			return SqlByte.Parse(value.Value);
		}
		public SqlGuid GetSqlGuid(int i)
		{
			if ( IsDBNull( i ) ) return SqlGuid.Null;
			return new SqlGuid(GetColumnValue(i).Value);
		}
		public SqlInt16 GetSqlInt16(int i)
		{
			if ( IsDBNull( i ) ) return SqlInt16.Null;
			return SqlInt16.Parse(GetColumnNumberValueAsString(i));
		}
		public SqlInt32 GetSqlInt32(int i)
		{
			if ( IsDBNull( i ) ) return SqlInt32.Null;
			return SqlInt32.Parse(GetColumnNumberValueAsString(i));
		}
		public SqlInt64 GetSqlInt64(int i)
		{
			if ( IsDBNull( i ) ) return SqlInt64.Null;
			return SqlInt64.Parse(GetColumnNumberValueAsString(i));
		}
		public SqlSingle GetSqlSingle(int i)
		{
			if ( IsDBNull( i ) ) return SqlSingle.Null;
			return SqlSingle.Parse(GetColumnNumberValueAsString(i));
		}
		public SqlMoney GetSqlMoney(int i)
		{
			if ( IsDBNull( i ) ) return SqlMoney.Null;
			return SqlMoney.Parse(GetColumnNumberValueAsString(i));
		}
		public SqlDouble GetSqlDouble(int i)
		{
			if ( IsDBNull( i ) ) return SqlDouble.Null;
			return SqlDouble.Parse(GetColumnNumberValueAsString(i));
		}
		public SqlString GetSqlString(int i)
		{
			if (IsDBNull(i)) return SqlString.Null;
			ColumnValue value = GetColumnValue(i);
			if (value.Type == TokenType.ASCIIStringLiteral || value.Type == TokenType.UnicodeStringLiteral)
				return new SqlString(value.Value);
			else
				throw new Exception("Invalid token type for reading string (expected ASCIIStringLiteral or UnicodeStringLiteral" + " but got " + value.Type + ")" + LocationMessage(i, value));
		}
		public SqlDecimal GetSqlDecimal(int i)
		{
			if ( IsDBNull( i ) ) return SqlDecimal.Null;
			return SqlDecimal.Parse(GetColumnNumberValueAsString(i));
		}
		/// <summary>
		/// Rebuilds signed numeric text: a token "42" flagged negative becomes "-42", which the
		/// parsers then read as a negative value.
		/// </summary>
		private string GetColumnNumberValueAsString(int i)
		{
			if (IsColumnNegative(i))
				return "-" + GetColumnValue(i).Value;
			return GetColumnValue(i).Value;
		}
		public SqlDateTime GetSqlDateTime(int i)
		{
			if ( IsDBNull( i ) ) return SqlDateTime.Null;
			var value = GetColumnValue(i);
			if (value.Type == TokenType.ASCIIStringLiteral || value.Type == TokenType.UnicodeStringLiteral)
				return SqlDateTime.Parse(value.Value);
			else
				throw new Exception("Invalid token type for reading datetime (expected ASCIIStringLiteral or UnicodeStringLiteral" + " but got " + value.Type + ")" + LocationMessage(i, value));
		}

		/// <summary>
		/// Reads spatial or CLR user-type data stored as a hex literal. fieldIndex picks the
		/// declared type name in td and drives the null check, while sqlIndex picks the token
		/// actually decoded; geography and geometry become SpatialCLRType, anything else a plain
		/// CLR wrapper. sqlIndex is taken by ref but not changed here.
		/// </summary>
		public CLR GetSqlClr( ref int sqlIndex, TableReaderHelper.TypeData td, int fieldIndex)
		{
			if ( IsDBNull( fieldIndex ) ) return null;
			bool geo = td.typeNames[ fieldIndex ]== "geography";
			bool geom = td.typeNames[ fieldIndex ]== "geometry";
			var binary = GetSqlBinary(sqlIndex);
			if (!binary.IsNull)
				return geom || geo ?
                                    (CLR)new SpatialCLRType(geo, binary.Value) :
                                    new CLR(binary.Value);
			else
			{
				return null;
			}
		}
		#endregion

		#region Protected default constructor
		protected ScriptDataReaderBase() { }
		#endregion

	}

	#endregion

	#region class ScriptFastDataReader

	/// <summary>
	/// Reads rows from one or more script files, each with its own stream and InsertParser;
	/// m_CurrentStatement is the parser positioned on the current row, so column accessors read
	/// straight from that parser's last parsed statement.
	/// </summary>
	internal class ScriptFastDataReader : ScriptDataReaderBase
	{
		/// <summary>
		/// Parallel lists indexed by file number; a null FileInfo leaves null entries in both so
		/// positions stay aligned with the index entries' FNumber.
		/// </summary>
		private readonly IList<Stream> m_Streams;
		private readonly IList<InsertParser> m_Parsers;
		protected IInsertParser m_CurrentStatement;
		private readonly IDatabase m_Database;
		/// <summary>
		/// When present it drives Read, each entry giving the file number and offset of one
		/// statement; when null, files are read in order.
		/// </summary>
		private readonly IEnumerator<ScriptFileEntry> m_Index;
		private bool m_Disposed;
		/// <summary>
		/// Parser in use; in sequential mode it only moves forward.
		/// </summary>
		private int m_ParserIndex;
		private readonly ScriptDatabaseInformation m_DbInfo;
		/// <summary>
		/// Byte length of the encoding preamble, added to every index offset in Read, so index
		/// offsets are counted from after the preamble.
		/// </summary>
		private readonly uint m_PreambleLength;

		internal ScriptFastDataReader(ScriptDatabaseInformation dbInfo, IDatabase db, IEnumerable<ScriptFileEntry> index, string filename) : this(dbInfo, db, index, new[] { new FileInfo(filename) })
		{
		}

		internal ScriptFastDataReader(ScriptDatabaseInformation dbInfo, IDatabase db, IEnumerable<ScriptFileEntry> index, IList<FileInfo> ffs)
		{
			m_DbInfo = dbInfo;
			// Length 0 when there is no encoder.
			var preamble = m_DbInfo != null && m_DbInfo.TextEncoder != null ? m_DbInfo.TextEncoder.GetPreamble() : new byte[0];
			m_PreambleLength = (uint)(preamble == null ? 0 : preamble.Length);
			m_Streams = new List<Stream>(ffs.Count);
			m_Parsers = new List<InsertParser>(ffs.Count);
			for ( int i = 0 ; i < ffs.Count ; i++ )
				if (ffs[i] == null)
				{
					m_Streams.Add( null );
					m_Parsers.Add( null );
				}
				else
				{
					// Each file is opened now and stays open until Dispose; the lexer reads it
					// through a StreamReader using the database's encoding, or UTF-8 without
					// database information.
					Stream s = File.OpenRead( ffs[i].FullName);
					Encoding encoding = m_DbInfo == null ? Encoding.UTF8 : m_DbInfo.TextEncoder;
					m_Streams.Add( s );
					m_Parsers.Add( new InsertParser( new InsertLexer( new StreamReader( s, encoding ), encoding, ffs[ i ].FullName ) ));
				}
			m_Index = index == null ? null : index.GetEnumerator();
			m_Database = db;
		}

		#region Implemented Abstract methods from ScriptDataReaderBase
		/// <summary>
		/// Without a current statement an Unknown token with empty text is returned, so IsDBNull
		/// reports false instead of throwing.
		/// </summary>
		protected override ColumnValue GetColumnValue(int i)
		{
			if (m_CurrentStatement != null)
				return m_CurrentStatement.Values[ i ];
			return new ColumnValue(TokenType.Unknown, false, false,"");
		}

		protected override bool IsColumnNegative(int i)
		{
			return m_CurrentStatement != null && m_CurrentStatement.Values[i].IsNegative;
		}
		#endregion
		#region Implemented methods from ScriptDataReaderBase
		public override bool IsDBNull(int i)
		{
			return GetColumnValue(i).Type == TokenType.Null;
		}
		#endregion
		#region Methods for gaining access to some additional data read by the parser
		/// <summary>
		/// Byte offset of the current statement as reported by the parser; needs a current row.
		/// </summary>
		public int ParserFilePosition { get { return m_CurrentStatement.StatementByteOffset; } }


		#endregion
		/// <summary>
		/// This reader collects no parse errors; the sequence is always empty.
		/// </summary>
		public override IEnumerable<Error> LastParseErrors()
		{
			yield break;
		}

		#region Implemented methods from ScriptDataReaderBase
		/// <summary>
		/// Chooses the getter from the declared data type recorded with the token, not from the
		/// literal's token type. f and i carry precision and scale, utf8MaxLength a length: bytes
		/// for binary, characters for single-byte strings and twice that for Unicode, so NVarChar
		/// 'abc' gives 6.
		/// </summary>
		public override DataCompareVariant GetSqlVariant(ref int sqlIndex, ComparisonOptions comparisonOptions, SQLVersion version)
		{
			if (m_CurrentStatement == null)
				return null;
			ColumnValue val = m_CurrentStatement.Values[sqlIndex];
			object obj = null;
			var f = 0; //variantPrecision;
			var i = 0; //variantScale;
			var collation = "";
			var utf8MaxLength = 0;

			// Lower-case enum name, e.g. NVarChar becomes "nvarchar"; it names the variant's type
			// and also tells geography from geometry below.
			var type = Enum.GetName(typeof(BuiltInDataType), val.BuiltInDataType).ToLowerInvariant();

			switch (val.BuiltInDataType)
			{
					// Non-built-in types yield no object, so the null variant is returned.
					case BuiltInDataType.NotBuiltin:
						IsDBNull(sqlIndex);
						obj = null;
						break;
					case BuiltInDataType.Image:
						obj = GetSqlBinary(sqlIndex);
						break;
					case BuiltInDataType.Binary:
					case BuiltInDataType.VarBinary:
						var varbinaryBytes = GetSqlBinary(sqlIndex);
						// A declared maximum length wins; otherwise the decoded byte count is
						// used.
						utf8MaxLength = val.MaxByteLength ?? varbinaryBytes.Length;
						obj = varbinaryBytes;
						break;
					case BuiltInDataType.Bit:
						obj = GetSqlBoolean(sqlIndex);
						break;
					case BuiltInDataType.UniqueIdentifier:
						obj = GetSqlGuid(sqlIndex);
						break;
					case BuiltInDataType.SmallInt:
						obj = GetSqlInt16(sqlIndex);
						break;
					case BuiltInDataType.TinyInt:
						obj = GetSqlByte(sqlIndex);
						break;
					case BuiltInDataType.Geography:
					case BuiltInDataType.Geometry:
					case BuiltInDataType.HierarchyID:
						var geo = type == "geography";
						var geom = type == "geometry";
						var binary = GetSqlBinary(sqlIndex);
						if (!binary.IsNull)
							obj = (geom || geo) ? new SpatialCLRType(geo, binary.Value) : new CLR(binary.Value) as object;
						break;
					case BuiltInDataType.Char:
					case BuiltInDataType.Text:
					case BuiltInDataType.VarChar:
						var string1Value = GetSqlString(sqlIndex);
							// With TrimTrailingSpaces only spaces are cut from the end, so 'ab  '
							// compares as 'ab'.
							if(!string1Value.IsNull)
								obj = (comparisonOptions & ComparisonOptions.TrimTrailingSpaces) == ComparisonOptions.TrimTrailingSpaces
								? string1Value.Value.TrimEnd(' ')
								: string1Value.Value;
							else
								obj = string1Value;
						utf8MaxLength = string1Value.Value.Length;
						// A collation given with the value overrides the database default.
						collation = val.Collation ?? m_DbInfo.DefaultCollation;
						break;
					case BuiltInDataType.NChar:
					case BuiltInDataType.NText:
					case BuiltInDataType.NVarChar:
					case BuiltInDataType.Xml:
						SqlString stringValue = GetSqlString(sqlIndex);
							if(!stringValue.IsNull)
								obj = (comparisonOptions & ComparisonOptions.TrimTrailingSpaces) == ComparisonOptions.TrimTrailingSpaces
									          ? stringValue.Value.TrimEnd(' ')
									          : stringValue.Value;
							else
								obj = stringValue;
						utf8MaxLength = stringValue.Value.Length*2;
						collation = val.Collation ?? m_DbInfo.DefaultCollation;
						break;
					case BuiltInDataType.BigInt:
						obj = GetSqlInt64(sqlIndex);
						break;
					case BuiltInDataType.Int:
						obj = GetSqlInt32(sqlIndex);
						break;
					case BuiltInDataType.TimeStamp:
						obj = GetSqlBinary(sqlIndex);
						break;
					case BuiltInDataType.Real:
						obj = GetSqlSingle(sqlIndex);
						break;
					case BuiltInDataType.Float:
						obj = GetSqlDouble(sqlIndex);
						break;
					case BuiltInDataType.SmallDateTime:
					case BuiltInDataType.DateTime:
						obj = GetSqlDateTime(sqlIndex);
						break;
					case BuiltInDataType.Numeric:
					case BuiltInDataType.Decimal:
						var sqlDecimal = GetSqlDecimal(sqlIndex);
						// Declared precision and scale take precedence; otherwise they come from
						// the parsed value, e.g. 12.50 gives precision 4 and scale 2.
						f = val.Precision ?? sqlDecimal.Precision;
						i = val.Scale ?? sqlDecimal.Scale;
						obj = sqlDecimal;
						break;
					case BuiltInDataType.Money:
						obj = GetSqlMoney(sqlIndex);
						// Money and smallmoney use SQL Server's fixed precision and scale, 19,4
						// and 10,4.
						f = 19;
						i = 4;
						break;
					case BuiltInDataType.SmallMoney:
						obj = GetSqlMoney(sqlIndex);
						f = 10;
						i = 4;
						break;
					case BuiltInDataType.DateTime2:
					case BuiltInDataType.Time:
					case BuiltInDataType.DateTimeOffset:
					case BuiltInDataType.Date:
						// These date and time types are carried as their string text with the
						// default collation rather than parsed.
						obj = GetSqlString(sqlIndex);
						collation = m_DbInfo.DefaultCollation;
						break;
			}
			// Only cases that set no object reach the null variant, e.g. a geography column whose
			// binary is null; SqlTypes Null values are still converted.
			if (obj != null)
				return new DataCompareVariant(TableReaderHelper.ConvertSQLToNet(obj, comparisonOptions), type, f, i, collation, utf8MaxLength);
			return new DataCompareVariant(new SqlVariantNull(), "null", 0, 0, "", 0);
		}

		#endregion
		#region Implemented inherited methods from IDataReader
		/// <summary>
		/// Follows the runtime type of GetValue, so it reflects the literal's token type, such as
		/// SqlDecimal or StringBuilder, not the column's declared type.
		/// </summary>
		public override Type GetFieldType ( int i )
		{
			if ( m_CurrentStatement == null )
				return null;
			return GetValue(i).GetType();
		}
		public override string GetName(int i)
		{
			if ( m_CurrentStatement == null )
				return null;
			return m_CurrentStatement.Columns[ i ];
		}
		/// <summary>
		/// Fills as many slots as both the row and the array have and returns that count.
		/// </summary>
		public override int GetValues(object[] values)
		{
			if ( m_CurrentStatement == null )
				return 0;
			int count = Math.Min(m_CurrentStatement.Values.Count, values.Length);
			for ( int i = 0 ; i < count ; i++ )
				values[ i ] = GetValue(i);
			return count;
		}
		/// <summary>
		/// Linear search over the statement's column names, case-sensitive only when the database
		/// is; -1 when absent or there is no row.
		/// </summary>
		public override int GetOrdinal(string name)
		{
			if ( m_CurrentStatement == null )
				return -1;
			var compare = m_DbInfo.CaseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
			for ( int i = 0 ; i < m_CurrentStatement.Columns.Count ; i++ )
				if (compare.Equals(m_CurrentStatement.Columns[i], name))
					return i;
			return -1;
		}
		public override object this[string colName]
		{
			get { return m_CurrentStatement != null ? this[GetOrdinal(colName)] : null; }
		}
		/// <summary>
		/// Maps token types to values: exact decimals as SqlDecimal; ambiguous numeric literals as
		/// SqlDecimal unless that parse fails with a format or overflow error, then as SqlDouble;
		/// text as a StringBuilder of the literal; money as SqlMoney; Null as null.
		/// </summary>
		public override object this[int colNum]
		{
			get
			{
				var type = m_CurrentStatement.Values[colNum].Type;
				switch (type)
				{
					case TokenType.NumericOrDecimalLiteral: return GetSqlDecimal(colNum);
					case TokenType.IntegerOrFloatOrDecimalLiteral:
						try
						{
							return GetSqlDecimal(colNum);
						}
						catch (Exception exception)
						{
							if (exception is FormatException || exception is OverflowException)
								return GetSqlDouble(colNum);
							throw;
						}
					case TokenType.HexLiteral:
						var value = GetColumnValue(colNum);
						// Hex literals come back as text with their prefix, not decoded.
						return new StringBuilder(value.Value);
					case TokenType.ASCIIStringLiteral: return new StringBuilder(GetSqlString(colNum).Value);
					case TokenType.UnicodeStringLiteral: return new StringBuilder(GetSqlString(colNum).Value);
					case TokenType.MoneyLiteral: return GetSqlMoney(colNum);
					case TokenType.Null: return null;
					default: throw new Exception("Unknown type");
				}
			}
		}

		/// <summary>
		/// Length of the literal text as written, 0 for a Null token; a minus sign held apart is
		/// not counted.
		/// </summary>
		public override int GetStringFieldLength(int i)
		{
			return IsDBNull(i) ? 0 : GetColumnValue(i).Value.Length;
		}
		#endregion
		#region Methods for calculating and accessing column lengths
		/// <summary>
		/// Brackets schema and table, doubling any ']' so a name a]b becomes [a]]b].
		/// </summary>
		public string TableName
		{
			get { return m_CurrentStatement != null ? string.Format("[{0}].[{1}]", m_CurrentStatement.Schema.Replace("]", "]]"), m_CurrentStatement.Table.Replace("]", "]]")) : null; }
		}

		/// <summary>
		/// Prefers the field count of the matching table in the database model, so a statement
		/// listing fewer columns still reports the table's width; otherwise the statement's own
		/// column count.
		/// </summary>
		public override int FieldCount
		{
			get
			{
				if (m_CurrentStatement == null)
					return 0;
				if (m_Database != null)
				{
					Table t = m_Database.Tables[ m_CurrentStatement.Schema, m_CurrentStatement.Table ];
					if (t != null)
						return t.Fields.Count;
					else
						return m_CurrentStatement.Columns.Count;
				}
				else
					return m_CurrentStatement.Columns.Count;
			}
		}
		#endregion
		#region Inherited methods from IDataReader
		/// <summary>
		/// Runs once; each parser is released before the streams, then both lists are emptied.
		/// </summary>
		public override void Dispose ( )
		{
			if (!m_Disposed)
			{
				for (int i = 0; i < m_Parsers.Count; i++)
					if(m_Parsers[i] != null)
					{
						m_Parsers[i].Dispose();
						m_Parsers[i] = null;
					}
				m_Parsers.Clear();
				for ( int i = 0 ; i < m_Streams.Count ; i++ )
				{
					if(m_Streams[i] != null)
					{
						m_Streams[i].Close();
						m_Streams[ i ].Dispose();
						m_Streams[i] = null;
					}
				}
				m_Streams.Clear();
				m_Disposed = true;
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Index mode: each call takes the next entry, seeks that file's parser to the entry offset
		/// plus preamble length and parses one statement there; a file number out of range, a
		/// failed seek or an IndexOutOfRangeException ends with false. Sequential mode: the current
		/// parser parses its next statement, and when none comes the next file is tried
		/// recursively.
		/// </summary>
		public override bool Read()
		{
			// Cleared first so a failed read leaves no stale row for the accessors.
			m_CurrentStatement = null;
			if (m_Index != null)
			{
				try
				{
					m_Index.MoveNext();
					uint pos = m_Index.Current.FOffset;
					// E.g. a 3-byte UTF-8 preamble turns index offset 100 into stream position
					// 103.
					pos += m_PreambleLength;
					uint idx = m_Index.Current.FNumber;
					if (idx >= 0 && idx < m_Parsers.Count)
					{
						m_ParserIndex = (int)idx;
						if ( m_Parsers[ m_ParserIndex ] != null && m_Parsers[ m_ParserIndex ].SeekToPosition( (int)pos ) == false )
							return false;
					}
					else
						return false;
				}
				catch (IndexOutOfRangeException)
				{
					m_CurrentStatement = null;
					return false;
				}
			}
			// A null parser stands for a missing file; in sequential mode it is skipped by moving
			// to the next file.
			if (m_Parsers[m_ParserIndex] == null)
			{
				m_CurrentStatement = null;
				if (m_Index == null && m_ParserIndex < m_Parsers.Count - 1)
				{
					m_ParserIndex++;
					return Read();
				}
				return false;
			}
			bool success = false;
			try
			{
				m_CurrentStatement = m_Parsers[m_ParserIndex];
				success = m_CurrentStatement.ParseDataCompareStatement();
			}
			catch (Exception e)
			{
				// Any parse failure is logged and rethrown as FolderScriptParserException, naming
				// the file when its stream is a FileStream.
				DCEngineLogger.Parser.LogError(e, "Scripts Parser failed to understand script");
				string filename = null;
				if(m_Streams != null && m_ParserIndex >= 0 && m_ParserIndex < m_Streams.Count && m_Streams[m_ParserIndex] != null)
				{
					var stream = m_Streams[m_ParserIndex];
					if (stream is FileStream)
						filename = ((FileStream)stream).Name;
				}
				var message = new StringBuilder("The parser encountered an error while parsing the Script Folder.");
				if(filename != null)
					message.AppendFormat("\nThe file that was being read was {0}", filename);

				throw new FolderScriptParserException(message.ToString());
			}
			// In sequential mode a file with no further statement hands over to the next; in index
			// mode a failed parse just returns false.
			if ( !success && m_Index == null && m_ParserIndex < m_Parsers.Count - 1 )
			{
				m_ParserIndex++;
				return Read();
			}
			return success ? m_CurrentStatement != null : false;
		}
		#endregion
	}

	#endregion

}
