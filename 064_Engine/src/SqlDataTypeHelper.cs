/*
 * Converts SQL Server column types and raw row bytes taken from log records into typed .NET
 * values. One Hashtable, filled by AddDataType and keyed by each entry's user type id, is shared
 * by every lookup. ResolveUnknownTypes should run after all entries are added, so that
 * user-declared types take the base type of the system type they derive from. A column's metadata
 * then picks an entry, and that entry's base type chooses how ReadFixedValue, ReadVarLengthValue
 * or ReadBlobValue decode the bytes. GetTypeName builds cached display names, and ValuesEqual
 * compares decoded values by base type.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

/// <summary>
/// Class for tracking conversion from server identifier to base types.
/// Note: This only applies to usertables.
/// </summary>
/// 
internal class SqlDataTypeHelper
{
	/// <summary>
	/// Initialises a new instance of the <see cref="SqlDataTypeHelper"/> class.
	/// Constructor.
	/// </summary>
	/// 
	internal SqlDataTypeHelper(EngineSettings enigneSettings)
	{
		// The capacity is only a starting size; the table grows as AddDataType adds entries.
		_DataConversioMap			= new Hashtable(30);
		_BareDataTypeString			= new TypeStringCache();
		// Settings are read only in ReadBlobValue, where maximumLOBSize caps in-row LOB retrieval.
		_EngineSettings				= enigneSettings;
	}

	/// <summary>
	/// Add a data type mapping.
	/// </summary>
	/// <param name="name"></param>
	/// <param name="xType"></param>
	/// <param name="length"></param>
	/// <param name="prec"></param>
	/// <param name="scale"></param>
	/// <param name="status"></param>
	/// 
	internal void				AddDataType(string name, byte xType, short length, short prec, byte scale, byte status)
	{
		// Only the exact lowercase system type names below map to a known base type; matching is
		// case-sensitive, so "INT" falls to the default branch.
		SqlDataTypeExtract.BaseSqlDataTypes	sqlDataType;
		switch (name)
		{
			case "bigint":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIGINT; }				break;
			case "binary":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_BINARY; }				break;
			case "bit":					{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIT; }					break;
			case "char":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_CHAR; }					break;
			case "datetime":			{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_DATETIME; }				break;
			case "decimal":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_DECIMAL; }				break;
			case "float":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_FLOAT; }				break;
			case "image":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_IMAGE; }				break;
			case "int":					{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_INT; }					break;
			case "money":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_MONEY; }				break;
			case "nchar":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_NCHAR; }				break;
			case "ntext":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_NTEXT; }				break;
			case "numeric":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_NUMERIC; }				break;
			case "nvarchar":			{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_NVARCHAR; }				break;
			case "real":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_REAL; }					break;
			case "smalldatetime":		{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLDATETIME; }		break;
			case "smallint":			{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLINT; }				break;
			case "smallmoney":			{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLMONEY; }			break;
			case "sql_variant":			{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_SQL_VARIANT; }			break;
			case "sysname":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_SYSNAME; }				break;
			case "text":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_TEXT; }					break;
			case "timestamp":			{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_TIMESTAMP; }			break;
			case "tinyint":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_TINYINT; }				break;
			case "uniqueidentifier":	{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNIQUEIDENTIFIER; }	break;
			case "varbinary":			{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARBINARY; }			break;
			case "varchar":				{ sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARCHAR; }				break;
			default:
			{
				// A user-declared type name lands here and stays SQL_UNKNOWN until
				// ResolveUnknownTypes copies in the base type of its system type.
				sqlDataType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN;
				LogEngine.Debug(string.Format("Unknown xtype envcountered ({0} - {1}).", xType, name));
			} 
			break;
		}

		SqlDataTypeExtract dataTypeExtract	= new SqlDataTypeExtract(name, xType, length, prec, scale, status, sqlDataType);
		// Hashtable.Add throws ArgumentException when the key is already present, so a repeated
		// user type id stops the load. Lookups elsewhere box a short, and boxed keys match only
		// through Equals on the same type, so XUserType() must yield a short for those lookups to
		// hit.
		_DataConversioMap.Add(dataTypeExtract.XUserType(), dataTypeExtract);
	}

	/// <summary>
	/// Map the user declared data types onto the base type of their system data type.
	/// </summary>
	/// 
	internal void				ResolveUnknownTypes()
	{
		// loop though all the types - ie the returned results are from user decalred data types.

		SqlDataTypeExtract baseDataTypeExtract;

		// Only the entries' base types are changed inside the loop, and the table itself is not
		// altered, so enumerating Values stays valid.
		foreach(SqlDataTypeExtract dte in _DataConversioMap.Values)
		{
			// Entries that already have a known base type, such as the system types themselves,
			// are left untouched.
			if(dte.BaseType() == SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN)
			{
				// find the base type
				baseDataTypeExtract	= _DataConversioMap[(short)dte.XType()] as SqlDataTypeExtract;

				// If no entry exists under the system type id, the user type stays SQL_UNKNOWN;
				// ReadFixedValue then returns null for such columns and ReadVarLengthValue throws.
				if(baseDataTypeExtract != null)
					dte.BaseType(baseDataTypeExtract.BaseType());
			}
		}
	}

	/// <summary>
	/// Return a reference to a data type decription object.
	/// </summary>
	/// <param name="xtype"></param>
	/// <returns></returns>
	/// 
	internal SqlDataTypeExtract	this[short xtype]
	{
		// Returns null for an id that was never added, because the Hashtable indexer returns null
		// for a missing key.
		get
		{
			return (SqlDataTypeExtract)_DataConversioMap[xtype];
		}
	}

	/// <summary>
	/// Given a object decribing a users data type definition, work out what 
	/// the base type is.
	/// Note - Requires the system data type to be mapped and cached.
	/// </summary>
	/// <param name="columnColumn"></param>
	/// <returns></returns>
	/// 
	internal SqlDataTypeExtract.BaseSqlDataTypes	GetBaseDataType(SqlColumnInfo columnColumn)
	{
		// Debug.Assert is active only in debug builds; in a release build a null column fails with
		// NullReferenceException on the next line.
		Debug.Assert(columnColumn != null, "Invalid paramter.");

		// The column's LengthDataType is tried first, so a user-declared type id resolves to its
		// own entry before the system type is consulted.
		SqlDataTypeExtract dataTypeExtract = (SqlDataTypeExtract)_DataConversioMap[columnColumn.LengthDataType];
		if (dataTypeExtract == null)
		{
			// revert back to a system data type...
			dataTypeExtract = (SqlDataTypeExtract)_DataConversioMap[(short)columnColumn.xType];
			// The fallback casts xType to short so the boxed key has the same type as the stored
			// keys; SQL_UNKNOWN is returned only when neither id is mapped.
			if (dataTypeExtract == null)
				return SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN;

			return dataTypeExtract.BaseType();
		}

		return dataTypeExtract.BaseType();
	}

	/// <summary>
	/// Given a object decribing a users data type definition, work out what 
	/// the base type is.
	/// Note - Requires the system data type to be mapped and cached.
	/// </summary>
	/// <param name="sysDataType"></param>
	/// <returns></returns>
	/// 
	internal SqlDataTypeExtract.BaseSqlDataTypes GetBaseTypeByKey(short sysDataType)
	{
		// Unlike GetBaseDataType there is no fallback key, so an unmapped id gives SQL_UNKNOWN
		// directly.
		SqlDataTypeExtract dataTypeExtract = 
			(SqlDataTypeExtract)_DataConversioMap[sysDataType];

		if (dataTypeExtract == null)
			return SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN;

		return dataTypeExtract.BaseType();
	}

	/// <summary>
	/// Returns a datatype and length string representation given a column information.
	/// </summary>
	/// <param name="columnColumn"></param>
	/// <returns></returns>
	/// 
	internal string				GetTypeName(SqlColumnInfo columnColumn)
	{
		// Note - return the "cooked" data type (ie as per the original XML DDL).

		string			bareName;

		// Only LengthDataType is looked up here, so a column whose id is not mapped gets a null
		// name even if its xType is mapped.
		SqlDataTypeExtract dataTypeExtract = (SqlDataTypeExtract)_DataConversioMap[columnColumn.LengthDataType];

		if (dataTypeExtract == null)
		{
			bareName			= null;
		}
		else
		{
			// RAW defined type
			if (dataTypeExtract.XUserType() != dataTypeExtract.XType())
			{
				// When the user type id differs from the system type id, the entry is a
				// user-declared type, and its declared name is returned without any length or
				// precision suffix.
				bareName			= dataTypeExtract.Name();
			}
			else
			{
				// none-raw types incling varchar, binary and decimal types

				switch(dataTypeExtract.BaseType())
				{
					// Sized types get a cached "name(length)" string. The cache key is the
					// column's xType, precision, scale and length, so columns that share all four
					// values reuse one string.
					case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BINARY:
					case SqlDataTypeExtract.BaseSqlDataTypes.SQL_CHAR:
					case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARBINARY:
					case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARCHAR:
						bareName = _BareDataTypeString.Lookup(columnColumn.xType,
															columnColumn.xPrecision,
															columnColumn.xScale,
															columnColumn.Length);
						// A miss builds the string once and stores it under the same four values,
						// so later columns with that shape skip the formatting.
						if (bareName == null)
						{
							// not found creation and caching required...
							bareName = string.Format("{0}({1})", dataTypeExtract.Name, columnColumn.Length);

							_BareDataTypeString.Store(columnColumn.xType,
												columnColumn.xPrecision,
												columnColumn.xScale,
												columnColumn.Length, bareName);
						}
						break;
					// The column length is in bytes, and each character takes two bytes, so the
					// shown size is half: a stored Length of 40 yields 20 in the parentheses.
					case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NCHAR:
					case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NVARCHAR:
						// double the space length as it recorded in 16 bit chars but presented as 8.
						bareName = _BareDataTypeString.Lookup(columnColumn.xType,
															columnColumn.xPrecision,
															columnColumn.xScale,
															columnColumn.Length);
						if (bareName == null)
						{
							// not found creation and caching required...
							bareName		= string.Format("{0}({1})", dataTypeExtract.Name, columnColumn.Length / 2);

							_BareDataTypeString.Store(columnColumn.xType,
												columnColumn.xPrecision,
												columnColumn.xScale,
												columnColumn.Length, bareName);
						}
						break;
					// Decimal and numeric names show precision and scale rather than length;
					// precision 10 and scale 2 give "decimal(10,2)".
					case SqlDataTypeExtract.BaseSqlDataTypes.SQL_DECIMAL:
					case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NUMERIC:
						bareName = _BareDataTypeString.Lookup(columnColumn.xType,
															columnColumn.xPrecision,
															columnColumn.xScale,
															columnColumn.Length);
						if (bareName == null)
						{
							// not found creation and caching required...
							bareName		= string.Format("{0}({1},{2})", dataTypeExtract.Name(), columnColumn.xPrecision, columnColumn.xScale);

							_BareDataTypeString.Store(columnColumn.xType,
												columnColumn.xPrecision,
												columnColumn.xScale,
												columnColumn.Length, bareName);
						}
						break;
					// Fixed-size types such as int or datetime need no suffix, so the plain entry
					// name is returned without using the cache.
					default:
						bareName		= dataTypeExtract.Name();
						break;
				}

			}
		}

		return bareName;
	}


	/// <summary>
	/// Raw variable length data is passed through to this point 
	/// (for text and image types).  This function then returns an object of
	/// the correct data type.
	/// </summary>
	/// <param name="fieldData"></param>
	/// <param name="dataOffset"></param>
	/// <param name="length"></param>
	/// <param name="tableColumn"></param>
	/// <returns></returns>
	/// 
	internal object				ReadVarLengthValue(byte[] fieldData, short dataOffset, short length, SqlColumnInfo tableColumn)
	{
		// A negative length is logged and clamped to 0, and every case below treats a zero length
		// as an empty value.
		if (length < 0)
		{
			LogEngine.Debug("SqlDataTypeHelper - dodgy request: - negative length :(");
			length				= 0;
		}

		// The lookup order is the same as in GetBaseDataType: the user type id first, then the
		// system type id.
		SqlDataTypeExtract dataTypeExtract = (SqlDataTypeExtract)_DataConversioMap[tableColumn.LengthDataType];
		if (dataTypeExtract == null)
			dataTypeExtract = (SqlDataTypeExtract)_DataConversioMap[(short)tableColumn.xType];

		// An unmapped or unresolved type throws ArgumentException, whereas ReadFixedValue returns
		// null in the same situation.
		if (dataTypeExtract == null || dataTypeExtract.BaseType() == SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN)
			throw new ArgumentException(string.Format("Unknown variable length datatype ({0}).", tableColumn.LengthDataType));

		SqlDataTypeExtract sqlDataType	= dataTypeExtract;

		// A negative offset throws, but an offset of 0 passes here and then gives an empty result
		// in each bounds check below.
		if (dataOffset < 0)
			throw new ArgumentException(string.Format("Corrupt field offset value ({0}) detected.", dataOffset));

		switch(sqlDataType.BaseType())
		{
			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NVARCHAR:
			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SYSNAME:
			{
				// Data that would run past the buffer, a zero length or a zero offset all give an
				// empty string rather than an exception.
				if (dataOffset + length > fieldData.Length || length <= 0 || dataOffset <= 0)
					return "";
				
				// Each character is two bytes of UTF-16 little-endian data, so a 10-byte value
				// decodes into 5 characters.
				char[] varBuffer	= new char[length / 2];
				Decoder valueDecoder= Encoding.Unicode.GetDecoder();
				valueDecoder.GetChars(fieldData, dataOffset, length, varBuffer, 0);
				
				return new string(varBuffer);
			}
			
			// ntext data stored in the row is decoded exactly like nvarchar.
			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NTEXT:
			{
				if (dataOffset + length > fieldData.Length || length <= 0 || dataOffset <= 0)
					return "";
				
				char[] varBuffer	= new char[length / 2];
				Decoder valueDecoder= Encoding.Unicode.GetDecoder();
				valueDecoder.GetChars(fieldData, dataOffset, length, varBuffer, 0);
				
				return new string(varBuffer);
			}

			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_TEXT:
			{
				if (dataOffset + length > fieldData.Length || length <= 0 || dataOffset <= 0)
					return "";
				
				// Each byte is widened straight to a char with no code page, so byte values 0x80
				// to 0xFF become the Unicode characters U+0080 to U+00FF.
				char[] varBuffer	= new char[length];

				for(int i = 0; i != length; i++)
				{
					varBuffer[i]	= (char)fieldData[dataOffset + i];
				}

				return new string(varBuffer);
			}
				
			// varchar uses the same byte-to-char widening as text.
			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARCHAR:
			{
				if (dataOffset + length > fieldData.Length || length <= 0 || dataOffset <= 0)
					return "";

				char[] varBuffer	= new char[length];
				
				for(int i = 0; i != length; i++)
				{
					varBuffer[i]	= (char)fieldData[i + dataOffset];
				}

				return new string(varBuffer);
			}

			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARBINARY:
			{
				// Binary results are returned as a fresh copy, and out-of-range input gives an
				// empty array rather than null.
				if (dataOffset + length > fieldData.Length || length <= 0 || dataOffset <= 0)
					return new byte[0];

				byte[] varBuffer	= new byte[length];
				Array.Copy(fieldData, dataOffset, varBuffer, 0, length);

				return varBuffer;
			}

			// image data stored in the row is copied exactly like varbinary.
			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_IMAGE:
			{
				if (dataOffset + length > fieldData.Length || length <= 0 || dataOffset <= 0)
					return new byte[0];

				byte[] varBuffer	= new byte[length];
				Array.Copy(fieldData, dataOffset, varBuffer, 0, length);

				return varBuffer;
			}

			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SQL_VARIANT:
			{
				// This case has no bounds check here; the container receives the raw buffer,
				// offset and length, together with this helper so it can resolve the type it
				// holds.
				return new SqlVariantContainer(fieldData, dataOffset, length, this);
			}
		}

		
		// Base types with no variable-length case, such as int, throw EngineException.
		throw new EngineException(string.Format("Data type helper - unknown variable datatype {0}", sqlDataType.BaseType()));
	}

	/// <summary>
	/// Given a a field and column definition (pulled from a User Table).
	/// Convert an input set of bytes into an appropriate object.
	/// </summary>
	/// <param name="fieldData"></param>
	/// <param name="offset"></param>
	/// <param name="columnColumn"></param>
	/// <returns></returns>
	/// 
	unsafe internal object		ReadFixedValue(byte[] fieldData, short offset, SqlColumnInfo columnColumn)
	{
		object						dataObject;
		
		// A missing column is logged and gives null instead of throwing.
		if (columnColumn == null)
		{
			LogEngine.Debug("SqlDataTypeHelper - Empty column information.");
			return null;
		}

		// Only LengthDataType is looked up, with no fallback to xType; an unmapped or unresolved
		// type is logged and gives null.
		SqlDataTypeExtract dataTypeExtract = (SqlDataTypeExtract)_DataConversioMap[columnColumn.LengthDataType];
		if (dataTypeExtract == null || dataTypeExtract.BaseType() == SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN)
		{
			LogEngine.Debug("SqlDataTypeHelper - Unable to identify requested datatype.");
			return null;
		}
		SqlDataTypeExtract sqlDataType	= dataTypeExtract;

		// This check also ensures the array is non-empty, so taking the address of its first
		// element below is valid, and it is the only bounds check for the bit and tinyint cases.
		if (offset < 0 || fieldData.Length <= offset)
			return null;

		string			returnString;
		int				dataOffcut;

		// The array is pinned for the whole switch so the pointer reads stay valid. The reads use
		// the machine's byte order, which matches the little-endian on-disk layout only on
		// little-endian hardware.
		fixed (byte *fieldPtr = &fieldData[0])
		{
			// Handle non-variable length types.
			switch(sqlDataType.BaseType())
			{
				// Each multi-byte case first checks with HasBytes that the full width fits after
				// the offset, and gives null when it does not.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIGINT:
					if (!HasBytes(fieldData, offset, sizeof(long)))
					{
						dataObject	= null;
						break;
					}
					dataObject = *((long *)(fieldPtr + offset));
					break;

				// Fixed binary is copied at the column's declared byte length into a new array.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BINARY:
					if (!HasBytes(fieldData, offset, columnColumn.Length))
					{
						dataObject	= null;
						break;
					}
					byte[]	valueBuffer = new byte[columnColumn.Length];

					Array.Copy(fieldData, offset, valueBuffer, 0, columnColumn.Length);

					dataObject	= valueBuffer;
					break;

				// The result is the byte 0 or 1 taken from one bit of the byte at the offset.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIT:

					int				bitValue;

					// Bit fields are bit packed (instead of byte packed) and so have a different storage workflow to normal fields.

					if ((fieldData[offset] & (int)(1 << columnColumn.BitPosition)) == 0)
						bitValue		= 0;
					else
						bitValue		= 1;

					// For example, a BitPosition of 3 tests the mask 0x08, so a byte of 0x0C
					// yields 1.
					dataObject	= (byte)bitValue;
					break;

				// Bytes are widened to chars one by one, in the same way as varchar in
				// ReadVarLengthValue.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_CHAR:
					
					// Treat char's as strings and sort the padding out later.
					if (!HasBytes(fieldData, offset, columnColumn.Length))
					{
						dataObject	= null;
						break;
					}
					char[] charBuffer	= new char[columnColumn.Length];

					for(int i = 0; i != columnColumn.Length; i++)
					{
						charBuffer[i]	= (char)fieldData[i + offset];
					}

					// Trim out the padding from the string.
					returnString		= new string(charBuffer);
					// Passing an empty array to TrimEnd trims trailing white space, which removes
					// the fixed-width space padding.
					returnString		= returnString.TrimEnd(new char[]{});

					dataObject	= returnString;
					break;

				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_DATETIME:

					try 
					{
						// Decoding is left to SqlDateTimeHelper, and any OverflowException it
						// raises becomes a null value instead of stopping the read.
						System.Data.SqlTypes.SqlDateTime dateTimeHelper= SqlDateTimeHelper.FromLogData(fieldData, (ushort)offset);
						dataObject	= dateTimeHelper.Value;

					}
					catch(OverflowException)
					{
						dataObject	= null;	// replace value with null
					}
					break;

				// A float column is read as an 8-byte double.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_FLOAT:
					if (!HasBytes(fieldData, offset, sizeof(double)))
					{
						dataObject	= null;
						break;
					}
					dataObject	= *(double *)(fieldPtr + offset);
					break;
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_INT:
					if (!HasBytes(fieldData, offset, sizeof(int)))
					{
						dataObject	= null;
						break;
					}
					dataObject	= *(int *)(fieldPtr + offset);
					break;
				
				// Money is stored as a 64-bit integer scaled by 10000, so a raw value of 123456
				// becomes 12.3456m.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_MONEY:

					if (!HasBytes(fieldData, offset, sizeof(long)))
					{
						dataObject	= null;
						break;
					}
					dataObject	= (decimal)(*(long *)(fieldPtr + offset)) / 10000;
					break;
				
				// nchar uses the same half-length UTF-16 decoding as nvarchar, followed by the
				// same trim as char.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NCHAR:
				{
					if (!HasBytes(fieldData, offset, columnColumn.Length))
					{
						dataObject	= null;
						break;
					}

					// Handle as a string, decode, and like char strip padding.
					char[] unicodeBuffer	= new char[columnColumn.Length / 2];

					// Decode binary string.
					Decoder valueDecoder= Encoding.Unicode.GetDecoder();
					valueDecoder.GetChars(fieldData, offset, columnColumn.Length, unicodeBuffer, 0);

					returnString		= new string(unicodeBuffer);
					returnString		= returnString.TrimEnd(new char[]{});

					dataObject			= returnString;
					break;
				}

				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_DECIMAL:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NUMERIC:
					
					// Copy in array of data for conversion - note the start position need to be one byte further on than the 
					// base offset (data shuffle for alignment optimisation).

					dataOffcut			= ((int)columnColumn.Length - 1) / 4;
					// dataOffcut is the number of 4-byte words after the sign byte. For example, a
					// Length of 9 gives (9 - 1) / 4 = 2 words, so 9 bytes must be available.
					if (!HasBytes(fieldData, offset, 1 + dataOffcut * 4))
					{
						dataObject	= null;
						break;
					}
					// The SqlDecimal constructor needs four ints, and unused high words stay zero.
					int[] decimalBuffer	= new int[4];
					for(int i = 0; i != dataOffcut; i++)
					{
						// Reading starts one byte past the offset, because the first byte holds
						// the sign.
						decimalBuffer[i]= ((int *)(fieldPtr + offset + 1))[i];
					}
					
					// A first byte of 1 is passed as positive. The precision is always 38 and the
					// scale comes from the column.
					System.Data.SqlTypes.SqlDecimal myDecimal	= new System.Data.SqlTypes.SqlDecimal(38, columnColumn.xScale, (fieldPtr[offset] == 1), decimalBuffer);
					dataObject	= myDecimal;
					break;
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_REAL:
					if (!HasBytes(fieldData, offset, sizeof(float)))
					{
						dataObject	= null;
						break;
					}
					dataObject	= *(float *)(fieldPtr + offset);
					break;
				
				// smalldatetime is two ushorts: minutes at the offset and days at offset + 2.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLDATETIME:

					if (!HasBytes(fieldData, offset, 2 * sizeof(ushort)))
					{
						dataObject	= null;
						break;
					}
					ushort	myDays = *(ushort *)(fieldPtr + offset + 2);
					ushort	myMinutes= *(ushort *)(fieldPtr + offset);

					try
					{
						// The days and minutes are added to 1900-01-01, so 1 day and 90 minutes
						// give 1900-01-02 01:30.
						DateTime	dateVal = new DateTime(1900, 1, 1, 0, 0, 0, 0);
						dateVal		= dateVal.AddDays(myDays);
						dataObject	= dateVal.AddMinutes(myMinutes);
					}
					catch(OverflowException)
					{
						dataObject = null;  // replace it with null
					}

					break;

				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLINT:
					if (!HasBytes(fieldData, offset, sizeof(short)))
					{
						dataObject	= null;
						break;
					}
					dataObject	= *(short *)(fieldPtr + offset);
					break;
				
				// Smallmoney uses the same 10000 scaling as money, but on a 32-bit integer: a raw
				// value of 50000 gives 5m.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLMONEY:

					if (!HasBytes(fieldData, offset, sizeof(int)))
					{
						dataObject	= null;
						break;
					}
					dataObject	= (decimal)(*(int *)(fieldPtr + offset)) / 10000;
					break;
				
				// Timestamp values are kept as their 8 raw bytes rather than converted to a
				// number.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_TIMESTAMP:
					
					if (!HasBytes(fieldData, offset, 8))
					{
						dataObject	= null;
						break;
					}
					byte[]	convBuffer	= new byte[8];
					Array.Copy(fieldData, offset, convBuffer, 0, 8);

					dataObject	= convBuffer;
					break;
					
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_TINYINT:
					// A single byte needs no HasBytes call, because the earlier offset check
					// already keeps it inside the array.
					dataObject	= fieldData[offset];
					break;
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNIQUEIDENTIFIER:

					if (!HasBytes(fieldData, offset, 16))
					{
						dataObject	= null;
						break;
					}
					byte[]	guidBuffer	= new byte[16];
					Array.Copy(fieldData, offset, guidBuffer, 0, 16);

					// Guid(byte[]) needs exactly 16 bytes and reads its first three fields
					// little-endian, which matches the stored layout.
					dataObject	= new Guid(guidBuffer);
					break;

					// Variable data types (text messages and records).
				default:
					// Variable-length base types such as varchar arrive here, and the method
					// returns null for them.
					LogEngine.Debug(string.Format("SqlDataTypeHelper - Unknown datatype ({0}, {1}).", columnColumn.LengthDataType, columnColumn.xType));
					dataObject	= null;
					break;
			}
		}
		return dataObject;
	}

	/// <summary>
	/// Return a text or image data held within a SQL Server LOB.
	/// </summary>
	/// <param name="fieldData"></param>
	/// <param name="dataOffset"></param>
	/// <param name="length"></param>
	/// <param name="tableColumn"></param>
	/// <param name="logEngine"></param>
	/// <param name="currentSequenceNumber"></param>
	/// <returns></returns>
	/// 
	unsafe internal object		ReadBlobValue(byte[] fieldData, short dataOffset, short length, SqlColumnInfo tableColumn, 
											LogEngine logEngine, LogSequenceNumber currentSequenceNumber)
	{
		// Only LengthDataType is looked up, and an unmapped type throws rather than returning
		// null.
		SqlDataTypeExtract dataTypeExtract = (SqlDataTypeExtract)_DataConversioMap[tableColumn.LengthDataType];
		if (dataTypeExtract == null)
			throw new EngineException(string.Format("SqlDataTypeHelper - Unknown variable length datatype ({0}).", tableColumn.LengthDataType));
		
		SqlDataTypeExtract sqlDataType	= dataTypeExtract;

		switch(sqlDataType.BaseType())
		{
			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NTEXT:

				// The in-row pointer and the off-row locator differ in size, so the check uses the
				// size of whichever struct the length selects.
				if (!HasBytes(fieldData, dataOffset, length == 16 ? sizeof(RecordLocator) : sizeof(LobLocator)))
					throw new EngineException(string.Format("Corrupt LOB pointer offset ({0}) detected.", dataOffset));

				// A 16-byte field is read as a RecordLocator, and retrieval starts at position 0
				// and is capped by maximumLOBSize. Any other length is read as a LobLocator and
				// passed on whole.
				if (length == 16)
				{
					fixed (byte *lobPtr = &fieldData[0])
					{
						RecordLocator		myBlobText = *(RecordLocator *)(lobPtr + dataOffset);
						LogEngine.Debug(string.Format("SqlDataTypeHelper - LOB data  text ptr: {0}:{1}:{2}", myBlobText.RelatedRecordIdentifier.File, myBlobText.RelatedRecordIdentifier.Page, myBlobText.RelatedRecordIdentifier.Slot) );
						// The pointer is copied out of the pinned buffer into a local struct
						// before the call, so the engine never sees the array's address.
						return logEngine.RetrieveUnicodeLOB(ref myBlobText, currentSequenceNumber, 0, this._EngineSettings.maximumLOBSize);
					}
				}
				else
				{
					fixed (byte *lobPtr = &fieldData[0])
					{
						LobLocator	lobDataValue			= *(LobLocator *)(lobPtr + dataOffset);
						return logEngine.RetrieveUnicodeLOB(lobDataValue, currentSequenceNumber);
					}
				}

			// image uses the same locator choice as ntext but retrieves raw bytes through
			// RetrieveImageLOB.
			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_IMAGE:

				if (!HasBytes(fieldData, dataOffset, length == 16 ? sizeof(RecordLocator) : sizeof(LobLocator)))
					throw new EngineException(string.Format("Corrupt LOB pointer offset ({0}) detected.", dataOffset));

				if (length == 16)
				{
					fixed (byte *lobPtr = &fieldData[0])
					{

						RecordLocator		myBlobText = *(RecordLocator *)(lobPtr + dataOffset);
						return logEngine.RetrieveImageLOB(ref myBlobText, currentSequenceNumber, 0, _EngineSettings.maximumLOBSize);
					}
				}
				else
				{
					fixed (byte *lobPtr = &fieldData[0])
					{
						LobLocator	lobDataValue			= *(LobLocator *)(lobPtr + dataOffset);
						return logEngine.RetrieveImageLOB(lobDataValue, currentSequenceNumber);
					}
				}

			// text follows the same pattern and retrieves through RetrieveLOB.
			case SqlDataTypeExtract.BaseSqlDataTypes.SQL_TEXT:

				if (!HasBytes(fieldData, dataOffset, length == 16 ? sizeof(RecordLocator) : sizeof(LobLocator)))
					throw new EngineException(string.Format("Corrupt LOB pointer offset ({0}) detected.", dataOffset));

				if (length == 16)
				{
					fixed (byte *lobPtr = &fieldData[0])
					{
						RecordLocator		myBlobText = *(RecordLocator *)(lobPtr + dataOffset);
						LogEngine.Debug(string.Format("SqlDataTypeHelper - LOB data  text ptr: {0}:{1}:{2}", myBlobText.RelatedRecordIdentifier.File, myBlobText.RelatedRecordIdentifier.Page, myBlobText.RelatedRecordIdentifier.Slot) );
						return logEngine.RetrieveLOB(ref myBlobText, currentSequenceNumber, 0, _EngineSettings.maximumLOBSize);
					}
				}
				else
				{
					fixed (byte *lobPtr = &fieldData[0])
					{
						LobLocator	lobDataValue	= *(LobLocator *)(lobPtr + dataOffset);
						return logEngine.RetrieveLOB(lobDataValue, currentSequenceNumber);
					}
				}

			// check for NULL length 
			default:

				// Only a 10-byte field starting with the bytes 0 and 4 gives null; any other
				// unhandled type throws.
				if (length == 10 && fieldData[dataOffset] == 0 && fieldData[dataOffset + 1] == 4)
					return null;

				throw new EngineException(string.Format("Unhandled BLOB type for {0}.", tableColumn.LengthDataType));
		}
	}

	/// <summary>
	/// Static function to compare two generic objects assuming they are both
	/// of the appropriate database type.
	/// </summary>
	/// <param name="aObject"></param>
	/// <param name="bObject"></param>
	/// <param name="dataType"></param>
	/// <returns></returns>
	/// 
	internal static bool		ValuesEqual(object aObject, object bObject, SqlDataTypeExtract.BaseSqlDataTypes dataType)
	{
		// Two nulls are equal, and exactly one null falls through to the final false.
		if (aObject == null && bObject == null)
			return true;

		// Each case casts to the type the Read methods produce, so a boxed value of another type
		// throws InvalidCastException instead of returning false.
		if (aObject != null && bObject != null)
		{
			switch(dataType)
			{
				// Both date kinds are compared as DateTime values, which ReadFixedValue produces
				// for smalldatetime and takes from SqlDateTime.Value for datetime.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_DATETIME:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLDATETIME:
				{
					if (aObject != null && bObject != null)
						if (((DateTime)aObject).Equals((DateTime)bObject))
							return true;
					break;
				}
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_CHAR:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NCHAR:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NVARCHAR:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SYSNAME:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARCHAR:
				{
					if (aObject != null && bObject != null)
						if (((string)aObject).Equals((string)bObject))
							return true;
					break;
				}
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIGINT:
				{
					if (((long)aObject).Equals((long)bObject))
						return true;
					break;
				}

				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_MONEY:
				{
					if (((decimal)aObject).Equals((decimal)bObject))
						return true;
					break;
				}
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLMONEY:
				{
					if (((decimal)aObject).Equals((decimal)bObject))
						return true;
					break;
				}

				// Arrays of different lengths fall through to false; arrays of the same length
				// must match byte for byte.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BINARY:
				{
					byte[]		aValue		= (byte[])aObject;
					byte[]		bValue		= (byte[])bObject;

					int			length		= aValue.Length;
					if (length == bValue.Length)
					{
						for(int i = 0; i != length; i++)
						{
							if (aValue[i] != bValue[i])
							{
								return false;
							}
						}
						return true;
					}
					break;
				}

				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIT:
				{
					if (((byte)aObject).Equals((byte)bObject))
						return true;
					break;
				}


				// Values are compared with SqlDecimal.Equals.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_DECIMAL:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NUMERIC:
				{
					if (((System.Data.SqlTypes.SqlDecimal)aObject).Equals((System.Data.SqlTypes.SqlDecimal)bObject))
						return true;
					break;
				}
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_FLOAT:
				{
					if (((double)aObject).Equals((double)bObject))
						return true;
					break;

				}
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_REAL:
				{
					if (((float)aObject).Equals((float)bObject))
						return true;
					break;
				}

				// Inline text values are strings, while values fetched through a locator may be
				// LOBExtract objects, so both forms are tried. A string and a LOBExtract never
				// compare equal.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NTEXT:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_TEXT:
				{
					string	aAsText	= aObject as string;
					string	bAsText = bObject as string;

					if (aAsText != null && bAsText != null)
					{
						return aAsText.Equals(bAsText);
					}

					if (aObject is LOBExtract && bObject is LOBExtract)
					{
						if (((LOBExtract)aObject).Equals((LOBExtract)bObject))
							return true;
					}
					break;
				}
				
				// Byte arrays are compared byte for byte. LOBExtract values compare only by the
				// row id of their first block, so two LOBs that start at the same row count as
				// equal.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_IMAGE:
				{
					byte[]		aValue	= aObject as byte[];
					byte[]		bValue	= bObject as byte[];
					if (aValue != null && bValue != null)
					{
						if (aValue.Length != bValue.Length)
							return false;
						
						for(int i = 0; i != aValue.Length; i++)
						{
							if (aValue[i] != bValue[i])
								return false;
						}
						return true;
					}

					LOBExtract		aAsLOB	= aObject as LOBExtract;
					LOBExtract		bAsLOB	= bObject as LOBExtract;

					if (bAsLOB != null && aAsLOB != null)
					{
						// base on the page id of the first block and ignore the rest
						if (RowId.IsEqual(bAsLOB.GetRowId(), aAsLOB.GetRowId()))
							return true;
						return false;
					}
					break;
				}
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARBINARY:
				{
					byte[] aValue	= aObject as byte[];
					byte[] bValue	= bObject as byte[];
					
					if (aValue != null && bValue != null)
					{
						if (aValue.Length != bValue.Length)
							return false;

						for(int i = 0; i != aValue.Length; i++)
						{
							if (aValue[i] != bValue[i])
								return false;
						}
						return true;
					}
					break;
				}

				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_INT:
				{
					if (((int)aObject).Equals((int)bObject))
						return true;
					break;
				}
				
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLINT:
				{
					if (((short)aObject).Equals((short)bObject))
						return true;
					break;
				}

				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_TINYINT:
				{
					if (((byte)aObject).Equals((byte)bObject))
						return true;
					break;
				}

				// Variants are equal only when their base types match and their inner values are
				// equal under that type, using a recursive call.
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SQL_VARIANT:
				{
					SqlVariantContainer	aVariant = aObject as SqlVariantContainer;
					SqlVariantContainer	bVariant = bObject as SqlVariantContainer;

					if (aVariant != null && bVariant != null)
					{
						return aVariant.BaseDataType == bVariant.BaseDataType && 
							SqlDataTypeHelper.ValuesEqual(aVariant.Value, bVariant.Value, aVariant.BaseDataType);
					}
					break;
				}

				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNIQUEIDENTIFIER:
				{
					if (((System.Guid)aObject).Equals((System.Guid)bObject))
						return true;
					break;
				}

				default:
				{
					// Unlisted types use reference equality on the boxed objects, so two
					// separately boxed equal numbers compare false.
					return (aObject == bObject);
				}
			}
		}

		// This is reached when exactly one value is null or when a typed comparison found no
		// match.
		return false;
	}

	/// <summary>
	/// Return the byte array as a string hex dump.
	/// </summary>
	/// <param name="buffer"></param>
	/// 
	internal static string		ToHexString(byte[] buffer)
	{
		// A null buffer gives the literal text "null", so it can be told apart from an empty
		// buffer, which gives "".
		if (buffer == null)
			return "null";

		if (buffer.Length == 0)
			return "";

		StringBuilder sb = new StringBuilder(buffer.Length * 6);
		for(int n = 0, count = buffer.Length; n != count; n++)
		{
			// Each byte becomes two lowercase hex digits with no separator, so { 0x0A, 0xFF }
			// gives "0aff".
			sb.AppendFormat("{0:x2}", buffer[n]);
		}

		return sb.ToString();
	}

	/// <summary>
	/// Returns true if the buffer holds at least size bytes from offset onwards.
	/// </summary>
	/// 
	private static bool			HasBytes(byte[] data, int offset, int size)
	{
		// Comparing against Length - size avoids overflow in offset + size. For a 10-byte array,
		// offset 6 with size 4 is true and size 5 is false.
		return offset >= 0 && size >= 0 && offset <= data.Length - size;
	}

	// State for the SqlDataTypeHelper.

	private Hashtable			_DataConversioMap;


	/// <summary>
	/// Caches the sized type names that GetTypeName builds, keyed by xType, precision, scale and
	/// length.
	/// </summary>
	private TypeStringCache			_BareDataTypeString;
	/// <summary>
	/// Supplies maximumLOBSize for the in-row LOB reads in ReadBlobValue.
	/// </summary>
	private EngineSettings			_EngineSettings;
}
