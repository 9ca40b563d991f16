/*
 * Describes one column of a live table or view by its provider-specific SqlTypes CLR type, and
 * decides whether that column can feed a generator field. CanConvertTo maps the field's base SQL
 * type to the CLR types it accepts. Convert hands values through untouched, so that type check is
 * the only gate between source column and field.
 */
using System;
using System.Data.SqlTypes;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources.SQL
{
    public sealed class SQLColumn : IColumn
    {
        /// <summary>
        /// Comes from the ProviderSpecificDataType cell of the reader's schema table and can be
        /// null, because the as cast there yields null for a cell that is not a Type.
        /// </summary>
        private readonly Type m_SqlDataType;

        public SQLColumn(string name, Type sqlDataType)
        {
            Name = name;
            m_SqlDataType = sqlDataType;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Matching uses exact Type equality, not assignability. An NVarChar field accepts a
        /// SqlString or SqlChars column and rejects SqlInt32. A Date field accepts SqlDateTime or
        /// DateTime but not DateTimeOffset.
        /// </summary>
        public bool CanConvertTo(SDGField field)
        {
            SqlType _fieldType = field.BaseSqlType;
            switch (_fieldType)
            {
                // An Empty field type matches only a column whose type is unknown, that is null.
                case SqlType.Empty:
                    return (m_SqlDataType == null);
                case SqlType.Table:
                case SqlType.SqlVariant:
                case SqlType.Timestamp:
                    return false;
                case SqlType.Binary:
                case SqlType.VarBinary:
                case SqlType.Image:
                    return (m_SqlDataType == typeof(SqlBinary)) || (m_SqlDataType == typeof(SqlBytes));
                case SqlType.Char:
                case SqlType.NChar:
                case SqlType.VarChar:
                case SqlType.NVarChar:
                case SqlType.Text:
                case SqlType.NText:
                    return (m_SqlDataType == typeof(SqlString)) || (m_SqlDataType == typeof(SqlChars));
                case SqlType.DateTime2:
                case SqlType.SmallDateTime:
                case SqlType.DateTime:
                case SqlType.Date:
                    return (m_SqlDataType == typeof(SqlDateTime)) || (m_SqlDataType == typeof(DateTime));
                case SqlType.Numeric:
                case SqlType.Decimal:
                    return (m_SqlDataType == typeof(SqlDecimal));
                case SqlType.Float:
                    return (m_SqlDataType == typeof(SqlDouble));
                case SqlType.Real:
                    return (m_SqlDataType == typeof(SqlSingle));
                case SqlType.BigInt:
                    return (m_SqlDataType == typeof(SqlInt64));
                case SqlType.Int:
                    return (m_SqlDataType == typeof(SqlInt32));
                case SqlType.SmallInt:
                    return (m_SqlDataType == typeof(SqlInt16));
                case SqlType.TinyInt:
                    return (m_SqlDataType == typeof(SqlByte));
                case SqlType.Money:
                case SqlType.SmallMoney:
                    return (m_SqlDataType == typeof(SqlMoney));
                case SqlType.Bit:
                    return (m_SqlDataType == typeof(SqlBoolean));
                case SqlType.UniqueIdentifier:
                    return (m_SqlDataType == typeof(SqlGuid));
                // FileStream fields accept any column type, including an unknown one.
                case SqlType.FileStream:
                    return true;
                case SqlType.Xml:
                    return (m_SqlDataType == typeof(SqlString)) || (m_SqlDataType == typeof(SqlChars)) || (m_SqlDataType == typeof(SqlXml));
                case SqlType.DateTimeOffset:
                    return (m_SqlDataType == typeof(DateTimeOffset));
                // Any field type not named in the cases above yields false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the value unchanged, so callers rely on CanConvertTo having paired compatible
        /// types beforehand.
        /// </summary>
        public object Convert(SDGField field, object value)
        {
            return value;
        }
    }
}
