using System;
using System.Data;

namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// Collects the parts of a datatype as a reader finds them (a snapshot, a script, the data
    /// dictionary) and then makes the Datatype object of the right class. Parts not given take
    /// Oracle's defaults: TIMESTAMP(6), INTERVAL DAY(2) TO SECOND(6), FLOAT(126), CHAR(1).
    /// </summary>
    public sealed class DatatypeBuilder
    {
        private readonly OracleType m_OracleType;
        private readonly string m_TypeSchema;
        private readonly string m_TypeName;
        private readonly ObjectCollectionType m_CollectionType;
        private readonly bool m_IsObject;
        private int? m_Length;
        private int? m_Precision;
        private int? m_Scale;
        private bool m_LengthInChars;
        private bool m_Ref;
        private bool m_ReturnAsLocator;
        private string m_NestedTable;
        private bool m_RealType = true;

        public DatatypeBuilder(OracleType oracleType)
        {
            m_OracleType = oracleType;
        }

        /// <summary>
        /// An object datatype: a plain object type, a nested table or a varray.
        /// </summary>
        public DatatypeBuilder(string typeSchema, string typeName, ObjectCollectionType collectionType)
        {
            m_OracleType = OracleType.Other;
            m_TypeSchema = typeSchema;
            m_TypeName = typeName;
            m_CollectionType = collectionType;
            m_IsObject = true;
        }

        public void SetDataLength(int length)
        {
            m_Length = length;
        }

        public void SetLengthInChars(bool lengthInChars)
        {
            m_LengthInChars = lengthInChars;
        }

        public void SetPrecision(int precision)
        {
            m_Precision = precision;
        }

        public void SetScale(int scale)
        {
            m_Scale = scale;
        }

        public void SetRef(bool isRef)
        {
            m_Ref = isRef;
        }

        public void SetTableReturnAsLocator(bool returnAsLocator)
        {
            m_ReturnAsLocator = returnAsLocator;
        }

        public void SetNestedTable(string tableName)
        {
            m_NestedTable = tableName;
        }

        public Datatype GetDatatype()
        {
            Datatype datatype;
            if (m_IsObject)
            {
                ObjectDatatype objectDatatype;
                switch (m_CollectionType)
                {
                    case ObjectCollectionType.NestedTable:
                        objectDatatype = new NestedTable(m_TypeSchema, m_TypeName) { NestedTableName = m_NestedTable, ReturnAsLocator = m_ReturnAsLocator };
                        break;
                    case ObjectCollectionType.Varray:
                        objectDatatype = new Varray(m_TypeSchema, m_TypeName);
                        break;
                    default:
                        objectDatatype = new PLSQLType(m_TypeSchema, m_TypeName) { Ref = m_Ref };
                        break;
                }
                objectDatatype.RealType &= m_RealType;
                datatype = objectDatatype;
            }
            else
            {
                switch (m_OracleType)
                {
                    case OracleType.Char:
                    case OracleType.Varchar2:
                        datatype = new Character(m_OracleType, m_Length ?? 1, m_LengthInChars);
                        break;
                    case OracleType.NChar:
                    case OracleType.NVarchar2:
                        // National character types are always measured in characters.
                        datatype = new Character(m_OracleType, m_Length ?? 1, true);
                        break;
                    case OracleType.Number:
                        datatype = new Number(m_Precision, m_Scale);
                        break;
                    case OracleType.Float:
                        datatype = new Float(m_Precision ?? 126);
                        break;
                    case OracleType.Timestamp:
                    case OracleType.TimestampTZ:
                    case OracleType.TimestampLTZ:
                        datatype = new Timestamp(m_OracleType, m_Scale ?? 6);
                        break;
                    case OracleType.IntervalYear:
                        datatype = new Interval(m_OracleType, m_Precision ?? 2, m_Scale ?? 0);
                        break;
                    case OracleType.IntervalDay:
                        datatype = new Interval(m_OracleType, m_Precision ?? 2, m_Scale ?? 6);
                        break;
                    case OracleType.URowID:
                        datatype = new Datatype(m_OracleType) { Length = m_Length ?? 4000 };
                        break;
                    default:
                        datatype = new Datatype(m_OracleType);
                        break;
                }
            }
            if (m_Length.HasValue && !(datatype is Character) && datatype.OracleType != OracleType.URowID)
            {
                datatype.Length = m_Length.Value;
            }
            return datatype;
        }

        /// <summary>
        /// The datatype of the current row of a column query (DATA_TYPE, DATA_TYPE_OWNER,
        /// DATA_LENGTH, CHAR_USED, DATA_PRECISION, DATA_SCALE, DATA_TYPE_MOD, REAL_TYPE). For a
        /// table column (isTableColumn) the row also tells whether the column is a nested table
        /// (NESTED_TABLE_NAME, NESTED_RETURN_TYPE) or a varray (VARRAY_COLUMN).
        /// </summary>
        public static Datatype GetDatatype(IDataReader reader, bool isTableColumn)
        {
            var dataType = (string)reader["DATA_TYPE"];
            var owner = GetString(reader, "DATA_TYPE_OWNER");
            var oracleType = OracleTypeParser.GetOracleType(dataType);
            DatatypeBuilder builder;
            if (oracleType == OracleType.Other || (owner != null && oracleType != OracleType.XmlType))
            {
                var collectionType = ObjectCollectionType.None;
                if (isTableColumn && GetString(reader, "NESTED_TABLE_NAME") != null)
                {
                    collectionType = ObjectCollectionType.NestedTable;
                }
                else if (isTableColumn && GetString(reader, "VARRAY_COLUMN") == "Y")
                {
                    collectionType = ObjectCollectionType.Varray;
                }
                builder = new DatatypeBuilder(owner ?? "PUBLIC", dataType, collectionType);
                builder.m_RealType = GetString(reader, "REAL_TYPE") != "N";
                builder.SetRef(GetString(reader, "DATA_TYPE_MOD") == "REF");
                if (collectionType == ObjectCollectionType.NestedTable)
                {
                    builder.SetNestedTable(GetString(reader, "NESTED_TABLE_NAME"));
                    builder.SetTableReturnAsLocator(GetString(reader, "NESTED_RETURN_TYPE") == "LOCATOR");
                }
            }
            else
            {
                builder = new DatatypeBuilder(oracleType);
                builder.SetLengthInChars(GetString(reader, "CHAR_USED") == "C");
            }
            var length = GetInt(reader, "DATA_LENGTH");
            if (length.HasValue)
            {
                builder.SetDataLength(length.Value);
            }
            builder.m_Precision = GetInt(reader, "DATA_PRECISION");
            builder.m_Scale = GetInt(reader, "DATA_SCALE");
            return builder.GetDatatype();
        }

        private static string GetString(IDataReader reader, string name)
        {
            var value = reader[name];
            return value == null || value is DBNull ? null : Convert.ToString(value);
        }

        private static int? GetInt(IDataReader reader, string name)
        {
            var value = reader[name];
            return value == null || value is DBNull ? (int?)null : Convert.ToInt32(value);
        }
    }
}
