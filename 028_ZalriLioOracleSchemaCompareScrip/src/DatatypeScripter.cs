/*
 * Turns a column datatype model into the Oracle DDL text for that type. ScriptDatatype switches on
 * the OracleType and either returns a fixed keyword or casts to the matching subclass and hands it
 * to a helper that builds the parameterized form. The helpers leave out a length, precision or
 * scale when it equals Oracle's default, which keeps the text short. User-defined types can go
 * through an optional object mapper, which may rewrite the owning schema.
 */
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.Utils;


namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class DatatypeScripter
    {
        /// <summary>
        /// Each case casts datatype directly, so the object must be the subclass that matches its
        /// OracleType; a mismatch throws InvalidCastException. Types not listed here yield an empty
        /// string rather than an error. objectMapper is read only for OracleType.Other.
        /// </summary>
        public static string ScriptDatatype(Datatype datatype,  IObjectMapper objectMapper = null)
        {
            switch (datatype.OracleType)
            {
                case OracleType.Char:
                case OracleType.NChar:
                case OracleType.NVarchar2:
                case OracleType.Varchar2:
                    return ScriptCharacter((Character)datatype);
                case OracleType.Number:
                    return ScriptNumber((Number)datatype);
                case OracleType.Float:
                    return ScriptFloat((Float)datatype);
                case OracleType.TimestampLTZ:
                case OracleType.TimestampTZ:
                case OracleType.Timestamp:
                    return ScriptTimestamp((Timestamp)datatype);
                case OracleType.IntervalDay:
                case OracleType.IntervalYear:
                    return ScriptInterval((Interval)datatype);
                case OracleType.Long:
                    return "LONG";
                case OracleType.LongRaw:
                    return "LONG RAW";
                case OracleType.Raw:
                    return string.Format("RAW({0})", datatype.Length);
                case OracleType.BinaryFloat:
                    return "BINARY_FLOAT";
                case OracleType.BinaryDouble:
                    return "BINARY_DOUBLE";
                case OracleType.Date:
                    return "DATE";
                case OracleType.RowID:
                    return "ROWID";
                case OracleType.URowID:
                    // 4000 is the default UROWID size, so it is left out; for example, Length 200
                    // gives UROWID(200).
                    if (datatype.Length == 4000)
                        return "UROWID";
                    else
                        return string.Format("UROWID({0})", datatype.Length);
                case OracleType.Clob:
                    return "CLOB";
                case OracleType.NClob:
                    return "NCLOB";
                case OracleType.Blob:
                    return "BLOB";
                case OracleType.BFile:
                    return "BFILE";
                case OracleType.MlsLabel:
                    return "MLSLABEL";
                case OracleType.XmlType:
                    return "XMLTYPE";
                case OracleType.Other:
                    return ScriptObject((ObjectDatatype)datatype,  objectMapper);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Precision holds the leading field precision, and for day intervals Scale holds the
        /// fractional seconds precision. For example, a day interval with Precision 5 and Scale 6
        /// gives INTERVAL DAY(5) TO SECOND, while Precision 2 and Scale 3 gives INTERVAL DAY TO
        /// SECOND(3).
        /// </summary>
        private static string ScriptInterval(Interval datatype)
        {
            if (datatype.OracleType == OracleType.IntervalYear)
            {
                // 2 is Oracle's default year precision, so only other values are written out.
                if (datatype.Precision != 2)
                    return string.Format("INTERVAL YEAR({0}) TO MONTH", datatype.Precision);
                else
                    return "INTERVAL YEAR TO MONTH";
            }
            else if (datatype.OracleType == OracleType.IntervalDay)
            {
                string dayPrecision = "";
                string secondPrecision = "";
                if (datatype.Precision != 2)
                    dayPrecision = string.Format("({0})", datatype.Precision);
                if (datatype.Scale != 6)
                    secondPrecision = string.Format("({0})", datatype.Scale);
                return string.Format("INTERVAL DAY{0} TO SECOND{1}", dayPrecision, secondPrecision);
            }
            throw new System.ArgumentOutOfRangeException("datatype", "Unrecognized interval type");
        }

        /// <summary>
        /// Scale is the fractional seconds precision and is omitted when it is the default 6. LOCAL
        /// is set only for TimestampLTZ and is placed inside the zone clause. For example, Scale 3
        /// with TimestampLTZ gives TIMESTAMP(3) WITH LOCAL TIME ZONE, and Scale 6 with Timestamp
        /// gives plain TIMESTAMP.
        /// </summary>
        static string ScriptTimestamp(Timestamp datatype)
        {
            string scale = "";
            string local = "";
            string zone = "";

            if (datatype.Scale != 6)
                scale = string.Format("({0})", datatype.Scale);

            if (datatype.OracleType == OracleType.TimestampLTZ)
                local = " LOCAL";

            if (datatype.OracleType == OracleType.TimestampTZ || 
                datatype.OracleType == OracleType.TimestampLTZ)
                zone = string.Format(" WITH{0} TIME ZONE", local);
            
            return string.Format("TIMESTAMP{0}{1}", scale, zone);
        }

        private static string ScriptFloat(Float datatype)
        {
            // 126 is the default FLOAT precision, so that value is written as bare FLOAT.
            if (datatype.Precision != 126)
                return string.Format("FLOAT({0})", datatype.Precision);
            else
                return "FLOAT";
        }

        /// <summary>
        /// Precision and Scale are nullable. Both null gives NUMBER. Precision 10 with Scale null
        /// or 0 gives NUMBER(10). Precision 10 with Scale 2 gives NUMBER(10,2). Precision null with
        /// Scale 0 gives NUMBER(*,0).
        /// </summary>
        private static string ScriptNumber(Number datatype)
        {
            if ((datatype.Precision == null) && (datatype.Scale == null))
            {
                return "NUMBER";
            }
            if ((datatype.Precision != null) && ((datatype.Scale == null) || (datatype.Scale == 0)))
            {
                return string.Format("NUMBER({0})", datatype.Precision);
            }
            // When this line is reached, Scale is set; Precision may be null, and is then written
            // as a star.
            string precision = datatype.Precision == null ? "*" : System.Convert.ToString(datatype.Precision);
            string scale = datatype.Scale == null ? "*" : System.Convert.ToString(datatype.Scale);

            return string.Format("NUMBER({0},{1})", precision, scale);
        }

        /// <summary>
        /// VARCHAR2 always gets a length. CHAR drops it only for length 1 without CharLength, and
        /// NCHAR only for length 1. Only CHAR and VARCHAR2 get a BYTE or CHAR qualifier, taken from
        /// CharLength. For example, VARCHAR2 length 20 with CharLength gives VARCHAR2(20 CHAR), and
        /// NVARCHAR2 length 20 gives NVARCHAR2(20).
        /// </summary>
        private static string ScriptCharacter(Character character)
        {
            bool addFormat = true;
            string datatype;
            switch (character.OracleType)
            {
                case OracleType.Varchar2:
                    datatype = "VARCHAR2";
                    break;
                case OracleType.NVarchar2:
                    datatype = "NVARCHAR2";
                    break;
                case OracleType.Char:
                    datatype = "CHAR";
                    addFormat = (character.Length != 1) || character.CharLength;
                    break;
                case OracleType.NChar:
                    datatype = "NCHAR";
                    addFormat = !(character.Length == 1);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("character", "Unrecognized character type");
            }
            if (addFormat)
            {
                bool byteOrChar = (character.OracleType == OracleType.Char) || (character.OracleType == OracleType.Varchar2);
                bool useCharLength = character.CharLength && byteOrChar;
                return string.Format("{0}({1}{2})", datatype, character.Length, byteOrChar ? useCharLength ? " CHAR" : " BYTE" : "");
            }
            else
            {
                return datatype;
            }
        }

        /// <summary>
        /// The owning schema first goes through the mapper when one is given. A PUBLIC owner yields
        /// only the type name passed through StringUtils.QualifyName. Any other owner yields a
        /// schema-qualified name, built either by the mapper or by StringUtils. PL/SQL types
        /// flagged Ref get a REF prefix.
        /// </summary>
        private static string ScriptObject(ObjectDatatype obj, IObjectMapper mapper)
        {
            var plsql = obj as PLSQLType;
            string schema;
            if (mapper != null)
            {
                schema = mapper.GetMappedSchema(obj.TypeSchema);
            }
            else
                schema = obj.TypeSchema;

            string name;
            if (schema == "PUBLIC")
            {
                name = StringUtils.QualifyName(obj.TypeName);
            }
            else
            {
                if (mapper != null)
                {
                    name = mapper.GetMappedFQN(schema, obj.TypeName);
                }
                else
                    name = StringUtils.BuildFullyQualifiedName(schema, obj.TypeName);
            }
            if (plsql != null && plsql.Ref)
            {
                return "REF " + name;
            }
            else
                return name;
        }
    }
}
