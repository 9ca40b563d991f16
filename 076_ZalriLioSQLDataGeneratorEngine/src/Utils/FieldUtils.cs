/*
 * Turns a column's type into its base SQL type and into a short text description. GetBaseSqlType
 * resolves a user-defined type to the type it is built on. GetDescriptionForType starts from
 * Type2String's lower-case name, adds size, precision or scale, and then appends column flags. For
 * user-defined and unknown types, UDTDescription builds the text instead and calls
 * GetDescriptionForType with the underlying type, placing that type's description inside
 * parentheses.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    /// <summary>
    /// Utility class for IField objects.
    /// </summary>
    public static class FieldUtils
    {
        /// <summary>
        /// sysname maps straight to NVarChar; other user-defined types are looked up by
        /// schema-qualified name, and when the lookup returns null the result stays Udt.
        /// </summary>
        public static SqlType GetBaseSqlType(IField field)
        {
            //return the base type if it is not a UDT
            SqlType firstType = field.SqlType;
            if (firstType == SqlType.Udt)
            {
                //check if a UDT is defined as type of sysname
                if (string.Equals(field.TypeName, "sysname"))
                {
                    return SqlType.NVarChar;
                }

                //Build full udt name
                string typeName = field.FullyQualifiedTypeName;
                // A name without a dot gets the field's type schema in brackets, so schema dbo and
                // name Phone become [dbo].Phone.
                if (!typeName.Contains("."))
                {
                    typeName = "[" + field.TypeSchemaName + "]." + typeName;
                }

                var userDefinedType = field.Database.UserDefinedTypes[typeName];
                if (userDefinedType != null)
                {
                    firstType = userDefinedType.SqlType;
                }
            }
            return firstType;
        }

        /// <summary>
        /// Example: an nvarchar column of defined size 50 that disallows nulls gives
        /// nvarchar(50),not null, and a nullable decimal with precision 10 and scale 2 gives
        /// decimal(10,2),null.
        /// </summary>
        public static string GetDescriptionForType(IField field, SqlType type)
        {
            var retVal = Type2String(type, field);
            switch (type)
            {
                case SqlType.Char:
                case SqlType.NChar:
                case SqlType.VarChar:
                case SqlType.NVarChar:
                case SqlType.Binary:
                case SqlType.VarBinary:
                    var size = field.DefinedSize;
                    if (size == -1)
                    {
                        retVal += "(max)";
                    }
                    else
                    {
                        retVal += string.Format("({0})", size);
                    }
                    break;

                case SqlType.FileStream:
                    break;

                case SqlType.Text:
                case SqlType.NText:
                    break;

                case SqlType.Decimal:
                case SqlType.Numeric:
                    retVal += string.Format("({0},{1})", field.Precision, field.Scale);
                    break;

                case SqlType.Xml:
                    if (field.XmlSchemaCollection != null)
                    {
                        retVal += string.Format("(CONTENT {0})", field.XmlSchemaCollection.FullyQualifiedName);
                    }
                    break;
                // Udt and Unknown replace the whole text instead of adding to it, because
                // Type2String returns an empty string for them.
                case SqlType.Unknown:
                case SqlType.Udt:
                    retVal = UDTDescription(field);
                    break;

                case SqlType.Time:
                case SqlType.DateTime2:
                case SqlType.DateTimeOffset:
                    // Scale 7 is the SQL Server default for these types and is left out, so
                    // datetime2 with scale 3 reads datetime2(3) but with scale 7 just datetime2.
                    if (field.Scale != 7)
                    {
                        retVal += string.Format("({0})", field.Scale);
                    }
                    break;
            }
            // Flags are added only when describing the column's own type; the nested call from
            // UDTDescription passes the underlying type, which is not Udt, so the flags come once,
            // after the outer parentheses, as in Phone(varchar(20)),null.
            if (type == field.SqlType)
            {
                if (field.Computed) retVal += ",computed";
                if (field.Sparse) retVal += ",sparse";
                if (field.ColumnSet) retVal += ",column_set";
                if (field.AllowNulls)
                    retVal += ",null";
                else
                    retVal += ",not null";
            }
            return retVal;
        }

        /// <summary>
        /// Returns only the type name when the column is not Udt or the type cannot be found.
        /// sysname becomes sysname(nvarchar(N)) using the column's defined size, and a CLR type
        /// gets its AssemblyClass appended directly after the name. Any other user-defined type
        /// gets its base type's description in parentheses, such as Phone(varchar(20)).
        /// </summary>
        private static string UDTDescription(IField field)
        {
            //Find UDT type in db
            string retVal = field.TypeName;
            if (field.SqlType == SqlType.Udt)
            {
                //check if a UDT is defined as type of sysname
                if (string.Equals(field.TypeName, "sysname"))
                {
                    retVal += string.Format("({0})", GetDescriptionForType(field, SqlType.NVarChar));
                }
                else
                {
                    string typeName = field.FullyQualifiedTypeName;
                    if (!typeName.Contains("."))
                    {
                        typeName = "[" + field.TypeSchemaName + "]." + typeName;
                    }

                    if (field.Database.UserDefinedTypes != null)
                    {
                        UserDefinedType u = field.Database.UserDefinedTypes[typeName];
                        if (u != null)
                        {
                            if (u.CLRObject)
                            {
                                retVal += u.AssemblyClass;
                            }
                            else
                            {
                                SqlType typeId = u.SqlType;
                                retVal += string.Format("({0})", GetDescriptionForType(field, typeId));
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Every case listed before default, and any type without its own case, uses the lower-case
        /// enum name, so DateTime2 gives datetime2; the explicit cases give names such as int or
        /// sql_variant.
        /// </summary>
        private static string Type2String(SqlType type, IField field)
        {
            string retVal = string.Empty;
            switch (type)
            {
                case SqlType.Binary:
                case SqlType.Char:
                case SqlType.DateTime:
                case SqlType.Decimal:
                case SqlType.Money:
                case SqlType.NChar:
                case SqlType.Numeric:
                case SqlType.SmallDateTime:
                case SqlType.SmallMoney:
                case SqlType.Text:
                case SqlType.NText:
                case SqlType.VarBinary:
                case SqlType.VarChar:
                case SqlType.NVarChar:
                default:
                    retVal = type.ToString().ToLower();
                    break;
                case SqlType.UniqueIdentifier:
                    retVal = "uniqueidentifier";
                    break;
                case SqlType.TinyInt:
                    retVal = "tinyint";
                    break;
                case SqlType.SmallInt:
                    retVal = "smallint";
                    break;
                case SqlType.Int:
                    retVal = "int";
                    break;
                case SqlType.BigInt:
                    retVal = "bigint";
                    break;
                case SqlType.Bit:
                    retVal = "bit";
                    break;
                // Left empty; GetDescriptionForType replaces the text with UDTDescription's
                // result.
                case SqlType.Unknown:
                case SqlType.Udt:
                    break;
                case SqlType.Variant:
                    retVal = "sql_variant";
                    break;
                case SqlType.Xml:
                    // Uses the collection's short Name, while GetDescriptionForType separately
                    // adds the fully qualified name as a CONTENT suffix.
                    retVal = field.XmlSchemaCollection != null ? string.Format("xml({0})", field.XmlSchemaCollection.Name) : "xml(.)";
                    break;
            }
            return retVal;
        }
    }
}
