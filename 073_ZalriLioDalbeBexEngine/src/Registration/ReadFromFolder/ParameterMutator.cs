/*
 * Fills a Parameter's SQL type, size, precision, scale, type name and XML collection details from
 * a parsed data type. It can also copy a parsed default value. ParameterSetProperties first sets
 * the type's default size, precision and scale. Any explicit type arguments then overwrite those
 * defaults, and the private helpers derive storage size and precision for datetime2,
 * datetimeoffset and decimal/numeric.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
    sealed class ParameterMutator
    {
        public void ParameterSetProperties(DataType dataTypeInformation, Parameter param,
            SQLVersion serverMajorVersion, string defaultOwner)
        {
            var dataTypeName = dataTypeInformation.Name.Object.ToLower();
            // The name is lower-cased before lookup, and the flag passed is true for SQL2008 and
            // later server versions.
            var sqlType = Datatype.GetSqlType(dataTypeName, serverMajorVersion >= SQLVersion.SQL2008);
            param.SqlType = sqlType;
            param.DefinedSize = sqlType.DefaultDefinedSize();
            param.Precision = sqlType.DefaultPrecision();
            param.Scale = sqlType.DefaultScale();

            if (dataTypeInformation.Parameters != null)
            {
                if (dataTypeInformation.Parameters.IsNamed)
                {
                    // Named type arguments skip all the size and scale handling below and only set
                    // DefinedSize to -1.
                    param.DefinedSize = -1;
                }
                else
                {
                    switch (param.SqlType)
                    {
                        case SqlType.DateTime2:
                            param.Scale = dataTypeInformation.Parameters.Size;

                            CalculateDefinedSizeFromScaleDateTime2(param);
                            // Precision is set after the size helper, which reads only Scale. For
                            // example, datetime2(7) gives Scale 7, DefinedSize 8 and Precision 27.
                            param.Precision = 20 + param.Scale;
                            break;

                        case SqlType.DateTimeOffset:
                            param.Scale = dataTypeInformation.Parameters.Size;

                            // This helper sets both Precision and DefinedSize from the scale.
                            CalculateDefinedSizeFromScaleDateTimeOffset(param);
                            break;

                        case SqlType.Decimal:
                        case SqlType.Numeric:
                            param.Precision = dataTypeInformation.Parameters.Size;
                            // Without an explicit scale, the scale keeps the type's default from
                            // above, so decimal(10) keeps the default scale with Precision 10.
                            if (dataTypeInformation.Parameters.HasScale)
                                param.Scale = dataTypeInformation.Parameters.Scale;

                            CalculateDefinedSizeFromPrecision(param);
                            break;

                        default:
                            // For every other type the single argument is taken as the defined
                            // size.
                            param.DefinedSize = dataTypeInformation.Parameters.Size;
                            break;
                    }
                }
            }

            // The type schema is only assigned when one was written, so an unqualified type leaves
            // TypeSchemaName untouched.
            if (dataTypeInformation.Name.Schema != null)
            {
                param.TypeSchemaName = dataTypeInformation.Name.Schema;
            }
            param.TypeName = dataTypeInformation.Name.Object;

            // For xml with arguments, the collection name comes from the argument's Name, or else
            // from a keyword other than "document" or "content". For example, if the keyword is
            // "document" and the Name has object Coll and no schema, XmlDocument is set and the
            // collection becomes defaultOwner-qualified Coll.
            if (param.SqlType == SqlType.Xml && dataTypeInformation.Parameters != null)
            {
                string schema = null;
                string xmlcollection = null;
                if (dataTypeInformation.Parameters.Name != null)
                {
                    schema = dataTypeInformation.Parameters.Name.Schema;
                    xmlcollection = dataTypeInformation.Parameters.Name.Object;
                }

                if (dataTypeInformation.Parameters.Keyword != null)
                {
                    // Keyword comparisons are case-insensitive through ToLower.
                    if (dataTypeInformation.Parameters.Keyword.ToLower() == "document")
                        param.XmlDocument = true;
                    else if (string.IsNullOrEmpty(xmlcollection) && dataTypeInformation.Parameters.Keyword.ToLower() != "content")
                        xmlcollection = dataTypeInformation.Parameters.Keyword;
                }

                if (string.IsNullOrEmpty(schema))
                    schema = defaultOwner;

                if (!string.IsNullOrEmpty(xmlcollection))
                {
                    param.XmlCollectionFromDeserialization = Utils.BuildFullyQualifiedName(schema, xmlcollection);
                }
            }
        }

        /// <summary>
        /// Maps a datetimeoffset scale of 0 to 7 to its precision and storage size; scale 4 gives
        /// Precision 31 and DefinedSize 9. A scale outside 0 to 7 leaves the values as they were.
        /// </summary>
        private static void CalculateDefinedSizeFromScaleDateTimeOffset(Parameter param)
        {
            switch (param.Scale)
            {
                case 0:
                    param.Precision = 26;
                    param.DefinedSize = 8;
                    break;
                case 1:
                    param.Precision = 28;
                    param.DefinedSize = 8;
                    break;
                case 2:
                    param.Precision = 29;
                    param.DefinedSize = 8;
                    break;
                case 3:
                    param.Precision = 30;
                    param.DefinedSize = 9;
                    break;
                case 4:
                    param.Precision = 31;
                    param.DefinedSize = 9;
                    break;
                case 5:
                    param.Precision = 32;
                    param.DefinedSize = 10;
                    break;
                case 6:
                    param.Precision = 33;
                    param.DefinedSize = 10;
                    break;
                case 7:
                    param.Precision = 34;
                    param.DefinedSize = 10;
                    break;
            }
        }

        /// <summary>
        /// Scales 0 to 2 need 6 bytes, 3 and 4 need 7, and anything higher needs 8, including
        /// values above 7.
        /// </summary>
        private static void CalculateDefinedSizeFromScaleDateTime2(Parameter param)
        {
            if (param.Scale < 3)
                param.DefinedSize = 6;
            else if (param.Scale < 5)
                param.DefinedSize = 7;
            else
                param.DefinedSize = 8;
        }

        /// <summary>
        /// Bands the precision into storage sizes: 1–9 gives 5, 10–19 gives 9, 20–28 gives 13 and
        /// 29–38 gives 17. For example, precision 18 gives DefinedSize 9; a precision outside 1–38
        /// leaves DefinedSize unchanged.
        /// </summary>
        private static void CalculateDefinedSizeFromPrecision(Parameter param)
        {
            var precision = param.Precision;
            if (precision >= 1 && precision <= 9)
                param.DefinedSize = 5;
            else if (precision >= 10 && precision <= 19)
                param.DefinedSize = 9;
            else if (precision >= 20 && precision <= 28)
                param.DefinedSize = 13;
            else if (precision >= 29 && precision <= 38)
                param.DefinedSize = 17;
        }

        public void ParameterProcessDefault(Parameter param, ProcedureParameter parameter)
        {
            // Without a parsed default, HasDefaultValue is left as it was rather than cleared.
            if (parameter.DefaultValue == null)
                return;

            param.DefaultValue = parameter.DefaultValue;
            param.HasDefaultValue = true;
        }
    }
}
