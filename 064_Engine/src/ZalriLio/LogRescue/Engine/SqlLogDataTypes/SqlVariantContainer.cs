/*
 * Decodes one sql_variant value held inside a row buffer. The constructor reads the base type byte
 * at the variant's start and maps it to a base type through the helper. For each supported type it
 * records where the value bytes begin and builds an unnamed SqlColumnInfo with that type's length,
 * precision and scale. Value and SqlType hand the buffer, that start offset and the column
 * description to the helper, which does the reading and naming. The object keeps the caller's
 * buffer, not a copy, so later changes to those bytes show up in Value.
 */
using System;

namespace ZalriLio.LogRescue.Engine.SqlLogDataTypes
{
	// SqlVariantContainer contains all information to retrieve the correct datatype out of a variant.
	public class SqlVariantContainer
	{
		private byte[] rowData;
		private SqlDataTypeHelper helper;
		private SqlColumnInfo columnInfo;
		/// <summary>
		/// dataTypeOffset is where the variant starts in rowData; dataOffset is where its value
		/// bytes start, past the header.
		/// </summary>
		private short dataTypeOffset = 0;
		private SqlDataTypeExtract.BaseSqlDataTypes baseType = SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN;
		private short dataOffset = 0;
		/// <summary>
		/// The variant's whole byte length, header included; VARBINARY, VARCHAR and NVARCHAR derive
		/// their value length from it.
		/// </summary>
		private short variantLength = 0;
		
		/// <summary>
		/// Create a new variant representation from a non-null variant field.
		/// </summary>
		internal unsafe SqlVariantContainer(byte[] data, short offset, short length, SqlDataTypeHelper dataTypeHelper)
		{
			rowData = data;
			dataTypeOffset = offset;
			variantLength = length;
			helper = dataTypeHelper;
			
			// Check if this variant is supported
			baseType = helper.GetBaseTypeByKey((short)this.BaseTypeID);
			// Types not listed leave columnInfo null and dataOffset zero, and Value logs and
			// returns null for them.
			switch(baseType)
			{
					// Fixed sized variants
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIGINT:
					// Fixed-size types have a two-byte header, so the value starts at offset+2 and
					// its length is the type's fixed size, here 8.
					dataOffset = (short)(dataTypeOffset + 2);
					// Each case builds the same kind of description: empty name, id -1, table 0,
					// BaseTypeID as both xtype and user type, plus the value's length.
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 8, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BINARY:
					{
						// Data: SqlType + 1 baseType + 1 propBytes
						Int16 dataLength = BitConverter.ToInt16(data, offset+2);
						// BINARY skips a four-byte header; the length put in the description is
						// the short at offset+2.
						dataOffset =  (short)(dataTypeOffset + 4);
						columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, dataLength, 0, 0, 0, 0, 0, 0);
					}
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIT:
					dataOffset =  (short)(dataTypeOffset + 2);
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 1, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_CHAR:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NCHAR:
					{
						// Variant data: SqlType + 1 baseType + 1 propBytes + 4 MaxLength + 2 Comparison Style Information
						Int16 dataLength = BitConverter.ToInt16(data, offset+2);
						// CHAR and NCHAR skip an eight-byte header and take the short at offset+2
						// as the length.
						dataOffset = (short)(dataTypeOffset + 8);
						columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, dataLength, 0, 0, 0, 0, 0, 0);
					}
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_DATETIME:
					dataOffset = (short)(dataTypeOffset + 2);
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 8, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_FLOAT:
					dataOffset = (short)(dataTypeOffset + 2);
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 8, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_REAL:
					dataOffset = (short)(dataTypeOffset + 2);
					columnInfo =new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 4, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_DECIMAL:
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NUMERIC:
					// Data: SqlType + 1 baseType + 1 propBytes + 1 precision + 1 scale
					dataOffset = (short)(dataTypeOffset + 4);
					// Find length from precision..
					byte BytesOfData;					
					// Storage size follows precision, the byte at offset+2, with scale at
					// offset+3: below 10 gives 5 bytes, below 20 gives 9, below 29 gives 13,
					// otherwise 17. Precision 12 therefore takes 9 bytes.
					if( this.rowData[dataTypeOffset + 2] < 10)
					{
						BytesOfData = 5;
					}
					else if( this.rowData[dataTypeOffset + 2] < 20)
					{
						BytesOfData = 9;
					}
					else if( this.rowData[dataTypeOffset + 2] < 29)
					{
						BytesOfData = 13;
					}
					else
					{
						BytesOfData = 17;
					}
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, BytesOfData, this.rowData[dataTypeOffset + 2], this.rowData[dataTypeOffset + 3], 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_INT:
					dataOffset = (short)(dataTypeOffset + 2);
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 4, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_MONEY:
					// Data: SqlType + 1+1 baseType
					dataOffset = (short)(dataTypeOffset + 2);
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 8, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NVARCHAR:
					// Data: SqlType + 1 baseType + 1 propBytes + 4 int Maxlength + 2 CSI
					dataOffset = (short)(dataTypeOffset + 8);
					// Length is the whole variant minus the eight-byte header: a 20-byte NVARCHAR
					// variant has 12 value bytes starting at offset+8.
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, (short)(length-8), 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLDATETIME:
					// Data: 1+SqlType byte + 1 baseType
					dataOffset = (short)(dataTypeOffset + 2);
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 4, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLINT:
					dataOffset = (short)(dataTypeOffset + 2);
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 2, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLMONEY:
					// Data: SqlType + 1+1 baseType
					dataOffset = (short)(dataTypeOffset + 2);
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 4, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_TINYINT:
					dataOffset = (short)(dataTypeOffset + 2);
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, 1, 0, 0, 0, 0, 0, 0);
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARBINARY:
					{
						// Data: SqlType + 1 baseType + 1 propBytes
						Int16 dataLength = BitConverter.ToInt16(data, offset+2);
						dataOffset =  (short)(dataTypeOffset + 4);
						columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, dataLength, 0, 0, 0, 0, 0, 0);
					}
					break;
				case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARCHAR:

					// Variant data: SqlType + 1 baseType + 1 propBytes + 4 MaxLength + 2 Comparison Style Information
					dataOffset =  (short)(dataTypeOffset +8);
					// VARCHAR uses the same eight-byte header and length rule as NVARCHAR.
					columnInfo = new SqlColumnInfo("", -1, 0, BaseTypeID, (short)BaseTypeID, (short)(length-8), 0, 0, 0, 0, 0, 0);
					break;
				default:
					break;
			}
		}
		#region Properties
		/// <summary>
		/// Returns the type name (eg. SqlVarChar)
		/// </summary>
		public string SqlType
		{
			get 
			{
				// The description is passed as is, including null when the constructor did not
				// handle the base type.
				if( helper != null)
					return helper.GetTypeName(this.columnInfo);
				else
					LogEngine.Log("SqlVariant - Cannot resolve datatype.");
		
				return null;
			}
		}
		/// <summary>
		/// Returns the base datatype
		/// </summary>
		public SqlDataTypeExtract.BaseSqlDataTypes BaseDataType
		{
			get
			{
				return this.baseType;
			}
		}

		/// <summary>
		/// Returns the base type id of the variant.
		/// </summary>
		public byte BaseTypeID
		{
			get 
			{
				// The base type id is the first byte of the variant.
				return rowData[dataTypeOffset];
			}
		}
		/// <summary>
		/// Extract the value at the variant
		/// </summary>
		public object Value
		{
			get
			{
				// SQL 8 datatypes
				if( helper != null)
				{
					// Each supported type is read with the offset and description set by the
					// constructor. Fixed types and DECIMAL/NUMERIC use the fixed reader; the
					// others use the variable reader with an explicit byte count.
					switch(this.baseType)
					{
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIGINT:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BINARY:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_BIT:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_CHAR:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_DATETIME:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_FLOAT:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_INT:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_MONEY:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NCHAR:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_REAL:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLDATETIME:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLINT:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_SMALLMONEY:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_TINYINT:
							return helper.ReadFixedValue(this.rowData, this.dataOffset, this.columnInfo);
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_DECIMAL:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NUMERIC:
							return helper.ReadFixedValue(this.rowData, this.dataOffset, this.columnInfo);
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_NVARCHAR:
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARCHAR:
							// These pass the length stored in the description, which equals
							// variantLength - 8.
							return helper.ReadVarLengthValue(this.rowData, this.dataOffset, this.columnInfo.Length, this.columnInfo );
						case SqlDataTypeExtract.BaseSqlDataTypes.SQL_VARBINARY:
							// VARBINARY takes its byte count from the variant length minus its
							// four-byte header, e.g. 10 - 4 = 6 bytes, not from the description's
							// length.
							return helper.ReadVarLengthValue(this.rowData, this.dataOffset, (short)(this.variantLength - 4), this.columnInfo);
						default:
							LogEngine.Log("SqlVariant - Unknown datatype in a variant  " + this.baseType + ".");
							return null;
					}
				}
				else
				{
					// Without a helper nothing can be read, so the getter logs and returns null.
					LogEngine.Log("SqlVariant - Unable to resolve variant data type content.");
					return null;
				}
			}
		}
		#endregion
	}

}
