using System.Data.SqlTypes;

namespace ZalriLio.SQLDataCompare.Engine
{
    using System;
    using Microsoft.SqlServer.Server;
    using ZalriLio.DalbeBex.Engine;
    using DBSqlType = ZalriLio.DalbeBex.Engine.SqlType;
    using ZalriLio.Shared.SQL.Server;

    /// <summary>
    /// Helper class for the TableReader implementation, moved into a separate class for better manageability
    /// </summary>
    internal static class TableReaderHelper
    {
        /// <summary>
        /// The reader type names this class is written in, as the engine's SqlType members (the
        /// long, file-stream and hierarchyid kinds as the engine's binary, timestamp, sysname and
        /// CLR types, which read the same way).
        /// </summary>
        private static class SqlType
        {
            internal const DBSqlType SqlVarBinary = DBSqlType.Varbinary;
            internal const DBSqlType SqlLongVarBinary = DBSqlType.Binary;
            internal const DBSqlType SqlImage = DBSqlType.Image;
            internal const DBSqlType SqlBoolean = DBSqlType.Boolean;
            internal const DBSqlType SqlGuid = DBSqlType.Guid;
            internal const DBSqlType SqlInt2 = DBSqlType.Integer16;
            internal const DBSqlType SqlTinyInt = DBSqlType.Byte;
            internal const DBSqlType SqlHierarchyID = DBSqlType.ClrType;
            internal const DBSqlType SqlChar = DBSqlType.Char;
            internal const DBSqlType SqlNChar = DBSqlType.NChar;
            internal const DBSqlType SqlNText = DBSqlType.NText;
            internal const DBSqlType SqlText = DBSqlType.Text;
            internal const DBSqlType SqlVarChar = DBSqlType.Varchar;
            internal const DBSqlType SqlLongVarChar = DBSqlType.SysName;
            internal const DBSqlType SqlNVarChar = DBSqlType.NVarchar;
            internal const DBSqlType SqlBigInt = DBSqlType.Integer64;
            internal const DBSqlType SqlInt = DBSqlType.Integer32;
            internal const DBSqlType SqlFileStream = DBSqlType.Timestamp;
            internal const DBSqlType SqlReal = DBSqlType.Real;
            internal const DBSqlType SqlFloat = DBSqlType.Float;
            internal const DBSqlType SqlDate = DBSqlType.SmallDatetime;
            internal const DBSqlType SqlDateTime = DBSqlType.DateTime;
            internal const DBSqlType SqlDecimal = DBSqlType.Decimal;
            internal const DBSqlType SqlNumeric = DBSqlType.Numeric;
            internal const DBSqlType SqlSmallMoney = DBSqlType.SmallMoney;
            internal const DBSqlType SqlMoney = DBSqlType.Money;
            internal const DBSqlType SqlVariant = DBSqlType.Variant;
            internal const DBSqlType SqlDateMigrationOnlyForIntelliMerge = DBSqlType.Date;
            internal const DBSqlType SqlTimeMigrationOnlyForIntelliMerge = DBSqlType.Time;
            internal const DBSqlType SqlDateTime2MigrationOnlyForIntelliMerge = DBSqlType.DateTime2;
            internal const DBSqlType SqlDateTimeOffsetMigrationOnlyForIntelliMerge = DBSqlType.DateTimeOffset;
        }

        /// <summary>
        /// Container for field information common to all rows
        /// </summary>
        internal class TypeData
		{
            internal int readerTypeCount;

            internal DBSqlType[] readerTypes;
            internal string[] typeNames;

            internal TypeInfo[] typeInfo;
		}

        /// <summary>
        /// Container for type size, precision and scale information
        /// </summary>
        internal class TypeInfo
        {
            internal byte m_Length;
            internal byte m_Precision;
            internal byte m_Scale;
        }

        /// <summary>
        /// Returns the TypeData object containing SQL type details for the supplied table
        /// </summary>
        /// <param name="allPairs">The table data pairs that we are interested in</param>
        /// <param name="runOnTwo">Flag to specify that the pairs should use the second name rather than the first if set to <code>false</code></param>
        /// <returns>The generated TypeData object containing the SQL type information</returns>
        internal static TypeData GetTypeInfo(FieldPairs allPairs, bool runOnTwo)
        {
            TypeData td = new TypeData();
            
            td.readerTypeCount = allPairs.Count;

            td.readerTypes = new DBSqlType[td.readerTypeCount];
            td.typeNames = new string[td.readerTypeCount];

            td.typeInfo = new TypeInfo[td.readerTypeCount];
            

            for (int i = 0; i < td.readerTypeCount; i++)
            {
                // runOnTwo chooses which side of each pair supplies the field, so one TypeData
                // describes only one side of the comparison.
                ZalriLio.DalbeBex.Engine.Model.IndexField field = allPairs[i].Field(runOnTwo);

                td.readerTypes[i] = TypeMapping.GetSqlType(field.Field);
                td.typeNames[i] = field.Field.TypeName;

                td.typeInfo[i] = new TypeInfo();
                // Scale, size and precision are cast to byte, so values above 255 wrap; for
                // example a defined size of 300 becomes 44.
                td.typeInfo[i].m_Scale = (byte) field.Field.Scale;
                td.typeInfo[i].m_Length = (byte) field.Field.DefinedSize;
                td.typeInfo[i].m_Precision = (byte) field.Field.Precision;
            }

            return td;
        }

        /// <summary>
        /// Returns the collation name for the supplied collation id
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="collationID">The collation id from the server</param>
        /// <returns>The collation name as per the server</returns>
        internal static string GetCollationName(IDCDataReader reader, long collationID)
        {
            string collationStr;
            // Zero or negative ids give an empty string rather than a lookup.
            if (collationID > 0)
            {
                try
                {
                    // The id is cast to int, so ids above int.MaxValue wrap.
                    collationStr = reader.CollationNameFromId((int) collationID);
                }
                catch (ArgumentException)
                {
                    // When the reader cannot resolve the id, a SQL expression text that names the
                    // id is returned instead of a name, so callers can get a query fragment rather
                    // than a collation name.
                    collationStr = string.Format("collationpropertyfromid({0},'name')", collationID);
                }
            }
            else
                collationStr = "";
            return collationStr;
        }

		/// <summary>
		/// converts SQLType to .Net equivalents
		/// </summary>
		/// <param name="o"></param>
		/// <param name="comparisonOptions"></param>
		/// <returns></returns>
		internal static object ConvertSQLToNet(object o, ComparisonOptions comparisonOptions)
		{
			// DBNull is mapped to null so that callers see one representation for missing values.
			if (o is DBNull)
			{
				return null;
			}

			if (o is SqlBinary) return new Blob(((SqlBinary)(o)).Value);
			if (o is SqlBoolean) return ((SqlBoolean)(o)).Value;
			if (o is SqlByte) return ((SqlByte)(o)).Value;
			if (o is SqlDateTime) return ((SqlDateTime)(o)).Value;
			if (o is SqlDecimal) return ((SqlDecimal)(o));
			if (o is SqlDouble) return ((SqlDouble)(o)).Value;
			if (o is SqlGuid) return ((SqlGuid)(o)).Value;
			if (o is SqlInt16) return ((SqlInt16)(o)).Value;
			if (o is SqlInt32) return ((SqlInt32)(o)).Value;
			if (o is SqlInt64) return ((SqlInt64)(o)).Value;
			if (o is SqlMoney) return ((SqlMoney)(o)).ToSqlDecimal();
			if (o is SqlSingle) return ((SqlSingle)(o)).Value;
			if (o is SqlString) {
				bool ignoreWhitespaceDifferences = (comparisonOptions & ComparisonOptions.TrimTrailingSpaces) != 0;
				if (!ignoreWhitespaceDifferences)
					return ((SqlString)(o)).Value;

				// SQLString.Value returns a new string, but it may return the cached constructed string so we shouldn't modify it.
				return ((SqlString)(o)).Value.TrimEnd();
			}

			// Values that are not Sql* types are returned unchanged.
			return o;
		}

        /// <summary>
        /// Processes all the data in the data row
        /// snapshot readers and base tables still don't support SqlVariant structures yet so we'll have to handle that here too
        /// </summary>
        internal static void ProcessRowData(IDCDataReader reader, TypeData td, ComparisonOptions comparisonOptions, SQLVersion version, bool binaryNewDataTypes, FieldPairs allPairs, bool runOnTwo, object[] values) {
            int i = 0;
            // ProcessRowDataEx may advance o by ref for multi-column values such as sql_variant
            // and hierarchyid, so i and o can drift apart; the field index i and the reader index
            // o must stay separate counters.
            int o = 0; // current index on sql datareader
            while (i < td.readerTypeCount)
            {
                // values must hold at least td.readerTypeCount slots; each entry is null when the
                // column is NULL.
                values[i] = ProcessRowDataEx(reader, ref o, i, td, comparisonOptions, version, binaryNewDataTypes, allPairs, runOnTwo);
                i++;
                o++;
            }
        }

		/// <summary>
		/// Processes a single row in the data row
		/// Handles special cases where we need to access the data differently between sqlreader and our own table readers
		/// </summary>
		/// <param name="reader">The reader we are processing data for</param>
		/// <param name="sqlIndex">The index into the sql datareader</param>
		/// <param name="fieldIndex">The index into the field datatypes structure</param>
		/// <param name="td">The TypeData structure</param>
		/// <param name="comparisonOptions">The Comparison options; ignorewhitespacedifferences etc.</param>
		/// <param name="version">The SQL version on the target server</param>
		/// <param name="binaryNewDataTypes">Whether the target server supports new data types</param>
		/// <param name="allPairs">All the pairs to be processed</param>
		/// <param name="runOnTwo">Whether we are operating on source or target</param>
		/// <returns>Data at this level in .net format</returns>
		internal static object ProcessRowDataEx(IDCDataReader reader, ref int sqlIndex, int fieldIndex, TypeData td, ComparisonOptions comparisonOptions, SQLVersion version, bool binaryNewDataTypes, FieldPairs allPairs, bool runOnTwo) {
            DBSqlType readerType = td.readerTypes[fieldIndex];
            switch (readerType)
            {
                case SqlType.SqlVarBinary:
                case SqlType.SqlLongVarBinary:
                case SqlType.SqlImage:
                    if (!reader.IsDBNull(sqlIndex))
                    {
                        SqlBinary s = reader.GetSqlBinary(sqlIndex);
                        if (!s.IsNull)
                            return new Blob(s.Value);
                    }
                    break;

                case SqlType.SqlBoolean:
                    {
                        SqlBoolean d = reader.GetSqlBoolean(sqlIndex);
                        if (!d.IsNull)
                            return d.Value;
                        break;
                    }

                case SqlType.SqlGuid:
                    {
                        SqlGuid g = reader.GetSqlGuid(sqlIndex);
                        // The SqlGuid itself is returned, not its Value, unlike ConvertSQLToNet,
                        // which unwraps it to a Guid.
                        if (!g.IsNull)
                            return g;
                        break;
                    }

                case SqlType.SqlInt2:
                    {
                        SqlInt16 d = reader.GetSqlInt16(sqlIndex);
                        // smallint, tinyint and int are widened to long, so equal numbers from
                        // different integer column types compare as the same boxed type.
                        if (!d.IsNull)
                            return (long)d.Value;
                        break;
                    }

                case SqlType.SqlTinyInt:
                    {
                        SqlByte d = reader.GetSqlByte(sqlIndex);
                        if (!d.IsNull)
                            return (Int64)d.Value;
                        break;
                    }

                case SqlType.SqlHierarchyID:
                    // The reader may consume more than one column and moves sqlIndex itself, so no
                    // index bookkeeping is done here.
                    return reader.GetSqlClr(ref sqlIndex, td, fieldIndex);

                case SqlType.SqlChar:
                case SqlType.SqlNChar:
                case SqlType.SqlNText:
                case SqlType.SqlText:
                case SqlType.SqlVarChar:
                case SqlType.SqlLongVarChar:
                case SqlType.SqlNVarChar:
                    if (!reader.IsDBNull(sqlIndex))
                    {
                        SqlString d = reader.GetSqlString(sqlIndex);
                        if (!d.IsNull)
                        {
                            bool ignoreWhitespaceDifferences = (comparisonOptions & ComparisonOptions.TrimTrailingSpaces) != 0;
                            if (!ignoreWhitespaceDifferences)
                                return d.Value;

                            // SQLString.Value returns a new string, but it may return the cached constructed string so we shouldn't modify it.
                            return d.Value.TrimEnd(' ');
                        }
                    }
                    break;

                case SqlType.SqlBigInt:
                    {
                        SqlInt64 d = reader.GetSqlInt64(sqlIndex);
                        if (!d.IsNull)
                            return d.Value;
                        break;
                    }

                case SqlType.SqlInt:
                    {
                        SqlInt32 d = reader.GetSqlInt32(sqlIndex);
                        if (!d.IsNull)
                            return (long)d.Value;
                        break;
                    }

                case SqlType.SqlFileStream:
                    {
                        // Unlike the other binary types, there is no IsDBNull check first; NULL is
                        // caught only through SqlBinary.IsNull.
                        SqlBinary s = reader.GetSqlBinary(sqlIndex);
                        if (!s.IsNull)
                            return new Blob(s.Value);
                        break;
                    }

                case SqlType.SqlReal:
                    {
                        SqlSingle d = reader.GetSqlSingle(sqlIndex);
                        if (!d.IsNull)
                            return d.Value;
                        break;
                    }

                case SqlType.SqlFloat:
                    {
                        SqlDouble d = reader.GetSqlDouble(sqlIndex);
                        if (!d.IsNull)
                            return d.Value;
                        break;
                    }

                case SqlType.SqlDate:
                case SqlType.SqlDateTime:
                    {
                        // date columns are read through GetSqlDateTime as well and come back as
                        // DateTime.
                        SqlDateTime d = reader.GetSqlDateTime(sqlIndex);
                        if (!d.IsNull)
                            return d.Value;
                        break;
                    }

                case SqlType.SqlDecimal:
                case SqlType.SqlNumeric:
                    {
                        SqlDecimal d = reader.GetSqlDecimal(sqlIndex);
                        // Decimals stay as SqlDecimal to keep the full precision; money is
                        // converted to SqlDecimal so it compares in the same form.
                        if (!d.IsNull)
                            return d;
                        break;
                    }

                case SqlType.SqlSmallMoney:
                case SqlType.SqlMoney:
                    {
                        SqlMoney d = reader.GetSqlMoney(sqlIndex);
                        if (!d.IsNull)
                            return d.ToSqlDecimal();
                        break;
                    }
                case SqlType.SqlVariant:
                    // As with hierarchyid, the reader may advance sqlIndex past extra columns that
                    // make up the variant value.
                    return reader.GetSqlVariant(ref sqlIndex, comparisonOptions, version);

                case SqlType.SqlDateMigrationOnlyForIntelliMerge:
                    if (!reader.IsDBNull(sqlIndex))
                    {
                        if (binaryNewDataTypes)
                        {
                            // The buffer size comes from DefinedSize cast to a byte in
                            // GetTypeInfo, so the date bytes read here are sized by the column
                            // definition, not by the value.
                            byte[] binaryVal = new byte[td.typeInfo[fieldIndex].m_Length];
                            reader.GetBytes(sqlIndex, 0, binaryVal, 0, td.typeInfo[fieldIndex].m_Length);
                            return NewDataTypesFormatting.GetBinaryDateString(binaryVal);
                        }
                        
                        object objectValue = reader.GetValue(sqlIndex);
                        IFormattable sqlIntermediateResult = objectValue as IFormattable;
                        if (sqlIntermediateResult != null)
                        {
                            // A null format provider uses the current culture, so the separators
                            // in the text can vary with system settings.
                            objectValue = sqlIntermediateResult.ToString("yyyy-MM-dd", null); // 10 characters (depends on system settings)
                        }

                        return objectValue.ToString();
                    }
                    break;

                case SqlType.SqlTimeMigrationOnlyForIntelliMerge:
                    if (!reader.IsDBNull(sqlIndex))
                    {
                        if (binaryNewDataTypes)
                        {
                            byte[] binaryVal = new byte[td.typeInfo[fieldIndex].m_Length];
                            if (reader.IsBackup)
                            {
                                reader.GetBytes(sqlIndex, 0, binaryVal, 0, td.typeInfo[fieldIndex].m_Length);
                            }
                            else
                            {
                                // For a live server reader the bytes are read from offset 1, while
                                // a backup reader starts at 0. Changing either offset shifts every
                                // byte handed to the formatter.
                                reader.GetBytes(sqlIndex, 1, binaryVal, 0, td.typeInfo[fieldIndex].m_Length);
                            }
                            return NewDataTypesFormatting.GetBinaryTimeString(binaryVal, td.typeInfo[fieldIndex].m_Precision, td.typeInfo[fieldIndex].m_Length, td.typeInfo[fieldIndex].m_Scale);
                        }
                        
                        return reader.GetValue(sqlIndex).ToString();
                    }
                    break;

                case SqlType.SqlDateTime2MigrationOnlyForIntelliMerge:
                    if (!reader.IsDBNull(sqlIndex))
                    {
                        if (binaryNewDataTypes)
                        {
                            byte[] binaryVal = new byte[td.typeInfo[fieldIndex].m_Length];
                            if (reader.IsBackup)
                            {
                                reader.GetBytes(sqlIndex, 0, binaryVal, 0, td.typeInfo[fieldIndex].m_Length);
                            }
                            else
                            {
                                reader.GetBytes(sqlIndex, 1, binaryVal, 0, td.typeInfo[fieldIndex].m_Length);
                            }
                            return NewDataTypesFormatting.GetBinaryDateTime2String(binaryVal, td.typeInfo[fieldIndex].m_Precision, td.typeInfo[fieldIndex].m_Length, td.typeInfo[fieldIndex].m_Scale);
                        }
                        
                        object objectValue = reader.GetValue(sqlIndex);
                        IFormattable sqlIntermediateResult = objectValue as IFormattable;
                        if (sqlIntermediateResult != null)
                        {
                            // FFFFFFF drops trailing zero fractional digits, so 12:00:00.5000000
                            // formats as 12:00:00.5.
                            objectValue = sqlIntermediateResult.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", null);
                            // 10 characters (depends on system settings) then one space then 7 digits
                        }

                        return objectValue.ToString();
                    }
                    break;

                case SqlType.SqlDateTimeOffsetMigrationOnlyForIntelliMerge:
                    if (!reader.IsDBNull(sqlIndex))
                    {
                        if (binaryNewDataTypes)
                        {
                            byte[] binaryVal = new byte[td.typeInfo[fieldIndex].m_Length];
                            if (reader.IsBackup)
                            {
                                reader.GetBytes(sqlIndex, 0, binaryVal, 0, td.typeInfo[fieldIndex].m_Length);
                            }
                            else
                            {
                                reader.GetBytes(sqlIndex, 1, binaryVal, 0, td.typeInfo[fieldIndex].m_Length);
                            }
                            return NewDataTypesFormatting.GetBinaryDateTimeOffsetString(binaryVal, td.typeInfo[fieldIndex].m_Precision, td.typeInfo[fieldIndex].m_Length, td.typeInfo[fieldIndex].m_Scale);
                        }
                        
                        object objectValue = reader.GetValue(sqlIndex);
                        IFormattable sqlIntermediateResult = objectValue as IFormattable;
                        if (sqlIntermediateResult != null)
                        {
                            objectValue = sqlIntermediateResult.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF zzz", null);
                            // 10 characters (depends on system settings) then one space then 7 digits then one space then 6 characters
                        }

                        return objectValue.ToString();
                    }
                    break;

                default:
                    // Any reader type without a case here stops the row with an exception that
                    // names the column's SQL type.
                    throw new NotSupportedException("Unsupported column type - " + allPairs[fieldIndex].Field(runOnTwo).Field.SqlType);
            }
            
            // Reached only by a NULL value after a break, so NULL columns always come back as
            // null.
            return null;
        }
    }
}
