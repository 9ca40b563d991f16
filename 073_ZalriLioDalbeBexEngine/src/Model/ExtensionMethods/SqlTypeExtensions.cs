using System.Text;

namespace ZalriLio.DalbeBex.Engine.Model.ExtensionMethods
{
    /// <summary>
    /// Extension methods for <see cref="SqlType"/>, which represents the basic SQL data types, as in "Book Online" (BOL).
    /// </summary>
    internal static class SqlTypeExtensions
    {
        /// <summary>
        /// Gets the default precision for the <see cref="SqlType"/>.
        /// </summary>
        /// <param name="type">The <see cref="SqlType"/> to get the precision for.</param>
        /// <returns>The default precision. Will be 0 if the type does not have default precision.</returns>
        public static int DefaultPrecision(this SqlType type)
        {
            switch (type)
            {
                case SqlType.Boolean:
                    return 1;
                case SqlType.Byte:
                    return 3;
                case SqlType.DateTime:
                    return 23;
                case SqlType.Date:
                    return 10;
                case SqlType.Time:
                    return 16;
                case SqlType.DateTimeOffset:
                    return 34;
                case SqlType.DateTime2:
                    return 27;
                case SqlType.Decimal:
                case SqlType.Numeric:
                    return 18;
                case SqlType.Float:
                    return 53;
                case SqlType.Integer16:
                    return 5;
                case SqlType.Integer32:
                    return 10;
                case SqlType.Integer64:
                    return 19;
                case SqlType.Money:
                    return 19;
                case SqlType.Real:
                    return 24;
                case SqlType.SmallDatetime:
                    return 16;
                case SqlType.SmallMoney:
                    return 10;
                default:
                    // Types not listed, such as strings with variable length, return 0, so 0 means
                    // no default rather than a real precision.
                    return 0;
            }
        }

        /// <summary>
        /// Gets the default scale for the <see cref="SqlType"/>.
        /// </summary>
        /// <param name="type">The <see cref="SqlType"/> to get the scale for.</param>
        /// <returns>The default scale. Will be 0 if the type does not have default scale.</returns>
        public static int DefaultScale(this SqlType type)
        {
            switch (type)
            {
                case SqlType.DateTime:
                    return 3;
                case SqlType.Date:
                    return 0;
                case SqlType.Time:
                    return 7;
                case SqlType.DateTimeOffset:
                    return 7;
                case SqlType.DateTime2:
                    return 7;
                case SqlType.Money:
                    return 4;
                case SqlType.SmallMoney:
                    return 4;
                default:
                    // Date returns 0 explicitly, the same as the default, so callers cannot tell a
                    // real scale of 0 from no scale.
                    return 0;
            }
        }

        /// <summary>
        /// Gets the default length for the <see cref="SqlType"/>.
        /// </summary>
        /// <param name="type">The <see cref="SqlType"/> to get the length for.</param>
        /// <returns>The default length. Will be 0 if the type does not have default length.</returns>
        public static int DefaultDefinedSize(this SqlType type)
        {
            switch (type)
            {
                case SqlType.Binary:
                    return 1;
                case SqlType.Boolean:
                    return 1;
                case SqlType.Byte:
                    return 1;
                case SqlType.Char:
                case SqlType.NChar:
                    return 1;
                case SqlType.DateTime:
                    return 8;
                case SqlType.Date:
                    return 3;
                case SqlType.Time:
                    return 5;
                case SqlType.DateTimeOffset:
                    return 10;
                case SqlType.DateTime2:
                    return 8;
                case SqlType.Decimal:
                case SqlType.Numeric:
                    return 9;
                case SqlType.Float:
                    return 8;
                case SqlType.Guid:
                    return 16;
                case SqlType.NText:
                case SqlType.Text:
                    return 16;
                case SqlType.Image:
                    return 16;
                case SqlType.Integer16:
                    return 2;
                case SqlType.Integer32:
                    return 4;
                case SqlType.Integer64:
                    return 8;
                case SqlType.Money:
                    return 8;
                case SqlType.NVarchar:
                    return 1;
                case SqlType.Real:
                    return 4;
                case SqlType.SmallDatetime:
                    return 4;
                case SqlType.SmallMoney:
                    return 4;
                case SqlType.Variant:
                    return 8016;
                case SqlType.Varbinary:
                    return 1;
                case SqlType.Varchar:
                    return 1;
                case SqlType.Xml:
                    // Xml reports -1 here, which GetSqlForType would treat like max if xml ever
                    // took the length branch.
                    return -1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets whether the given <see cref="SqlType"/> has length.
        /// </summary>
        /// <param name="type">The <see cref="SqlType"/> to check.</param>
        /// <returns><c>true</c> if the given <see cref="SqlType"/> has length, <c>false</c> otherwise.</returns>
        public static bool HasLength(this SqlType type)
        {
            switch (type)
            {
                case SqlType.Char:
                case SqlType.NChar:
                case SqlType.Varchar:
                case SqlType.NVarchar:
                case SqlType.Binary:
                case SqlType.Varbinary:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets whether the given <see cref="SqlType"/> has precision.
        /// </summary>
        /// <param name="type">The <see cref="SqlType"/> to check.</param>
        /// <returns><c>true</c> if the given <see cref="SqlType"/> has precision, <c>false</c> otherwise.</returns>
        public static bool HasPrecision(this SqlType type)
        {
            return type == SqlType.Decimal || type == SqlType.Numeric;
        }

        /// <summary>
        /// Gets whether the given <see cref="SqlType"/> has scale.
        /// </summary>
        /// <param name="type">The <see cref="SqlType"/> to check.</param>
        /// <returns><c>true</c> if the given <see cref="SqlType"/> has scale, <c>false</c> otherwise.</returns>
        public static bool HasScale(this SqlType type)
        {
            // Scale applies to decimal and numeric and to the three time types whose fractional
            // seconds are declarable; money types report a default scale but cannot declare one.
            return type.HasPrecision() || type == SqlType.DateTime2 || type == SqlType.DateTimeOffset || type == SqlType.Time;
        }

        public static string GetSqlForType(this SqlType sqlType, string typeName, XmlSchemaCollection xmlSchemaCollection, bool xmlDocument,
            int precision, int scale, int definedSize, bool encloseInSquareBrackets = true)
        {
            var sb = new StringBuilder();
            // When brackets are not requested the type name is appended as given, so a caller
            // passing a name that needs quoting must quote it itself.
            sb.Append(encloseInSquareBrackets ? Utils.EncloseInSquareBracketsIfNotNull(typeName) : typeName);

            switch (sqlType)
            {
                case SqlType.Decimal:
                case SqlType.Numeric:
                    // Precision and scale are always written for decimal and numeric, even when
                    // they equal the defaults 18 and 0, giving "[decimal] (18, 0)".
                    sb.Append(" (");
                    sb.Append(precision);
                    sb.Append(", ");
                    sb.Append(scale);
                    sb.Append(")");
                    break;

                case SqlType.Time:
                case SqlType.DateTimeOffset:
                case SqlType.DateTime2:
                    // A scale of 7 is the default for these types, so it is left out of the
                    // declaration; any other scale, including 0, is written, as in "[time] (3)".
                    if (scale != 7)
                    {
                        sb.Append(" (");
                        sb.Append(scale);
                        sb.Append(")");
                    }
                    break;

                case SqlType.Xml:
                    // Untyped xml gets no suffix; with a schema collection it becomes "[xml]
                    // (DOCUMENT name)" or "[xml] (CONTENT name)".
                    if (xmlSchemaCollection != null)
                    {
                        if (xmlDocument)
                        {
                            sb.Append(" (" + "DOCUMENT");
                        }
                        else
                        {
                            sb.Append(" (" + "CONTENT");
                        }
                        sb.Append(" ");
                        sb.Append(xmlSchemaCollection.FullyQualifiedName);
                        sb.Append(")");
                    }
                    break;
                default:
                    if (sqlType.HasLength())
                    {
                        sb.Append(" (");
                        // A defined size of zero or less is written as max, so -1 gives "[varchar]
                        // (max)".
                        sb.Append(definedSize > 0 ? definedSize.ToString() : "max");
                        sb.Append(")");
                    }
                    break;
            }

            return sb.ToString();
        }
    }
}
