/*
 * Fills in the default length, precision and scale of a user-defined type from its base SqlType,
 * writing them onto the passed object in place. Each case assigns only the properties it names,
 * and the others keep their current values. The switch has no default branch, so a SqlType with no
 * case leaves all three properties unchanged.
 */
namespace ZalriLio.DalbeBex.Engine.Model.ExtensionMethods
{
    /// <summary>
    /// Extension methods for <see cref="UserDefinedType"/>, which represents a column type, declared in (normal
    /// or CLR) CREATE TYPE statements.
    /// </summary>
    internal static class UserDefinedTypeExtensions
    {
        /// <summary>
        /// Sets the default length, precision and scale of the base type of the given <see cref="UserDefinedType"/>.
        /// </summary>
        public static void AddTypeSetBaseTypeDefaultAttributes(this UserDefinedType udt)
        {
            // The values here must stay in step with DefaultDefinedSize, DefaultPrecision and
            // DefaultScale.
            switch (udt.SqlType)
            {
                // Each length-taking type (see HasLength) gets 1 here. GetSqlForType writes a
                // positive length such as 1 as "(1)" and writes "max" for 0 or less.
                case SqlType.Binary:
                    udt.Length = 1;
                    break;
                case SqlType.Boolean:
                    udt.Length = 1;
                    udt.Precision = 1;
                    break;
                case SqlType.Byte:
                    udt.Length = 1;
                    udt.Precision = 3;
                    break;
                case SqlType.Char:
                case SqlType.NChar:
                    udt.Length = 1;
                    break;
                // DateTime is one of the cases that sets all three properties. Length 8, Precision
                // 23 and Scale 3 equal DefaultDefinedSize, DefaultPrecision and DefaultScale for
                // DateTime.
                case SqlType.DateTime:
                    udt.Length = 8;
                    udt.Precision = 23;
                    udt.Scale = 3;
                    break;
                // Date assigns Scale 0 explicitly, so a prior non-zero scale is overwritten.
                case SqlType.Date:
                    udt.Length = 3;
                    udt.Precision = 10;
                    udt.Scale = 0;
                    break;
                // GetSqlForType writes no scale suffix for Time, DateTimeOffset or DateTime2 when
                // the scale is 7. Any other scale, such as 3, is written as " (3)".
                case SqlType.Time:
                    udt.Length = 5;
                    udt.Precision = 16;
                    udt.Scale = 7;
                    break;
                case SqlType.DateTimeOffset:
                    udt.Length = 10;
                    udt.Precision = 34;
                    udt.Scale = 7;
                    break;
                case SqlType.DateTime2:
                    udt.Length = 8;
                    udt.Precision = 27;
                    udt.Scale = 7;
                    break;
                // Scale is not assigned for Decimal or Numeric, so it keeps its current value.
                // GetSqlForType always writes both precision and scale for these types, e.g.
                // precision 18 and scale 2 give " (18, 2)".
                case SqlType.Decimal:
                case SqlType.Numeric:
                    udt.Length = 9;
                    udt.Precision = 18;
                    break;
                case SqlType.Float:
                    udt.Length = 8;
                    udt.Precision = 53;
                    break;
                case SqlType.Guid:
                    udt.Length = 16;
                    break;
                case SqlType.NText:
                case SqlType.Text:
                    udt.Length = 16;
                    break;
                case SqlType.Image:
                    udt.Length = 16;
                    break;
                case SqlType.Integer32:
                    udt.Precision = 10;
                    udt.Length = 4;
                    break;
                case SqlType.Integer64:
                    udt.Precision = 19;
                    udt.Length = 8;
                    break;
                // Money and SmallMoney set a Scale of 4, the same value DefaultScale returns for
                // them.
                case SqlType.Money:
                    udt.Length = 8;
                    udt.Scale = 4;
                    udt.Precision = 19;
                    break;
                case SqlType.NVarchar:
                    udt.Length = 1;
                    break;
                case SqlType.Real:
                    udt.Length = 4;
                    udt.Precision = 24;
                    break;
                // SmallDatetime gets a length and a precision but no Scale assignment.
                case SqlType.SmallDatetime:
                    udt.Length = 4;
                    udt.Precision = 16;
                    break;
                case SqlType.Integer16:
                    udt.Length = 2;
                    udt.Precision = 5;
                    break;
                case SqlType.SmallMoney:
                    udt.Length = 4;
                    udt.Scale = 4;
                    udt.Precision = 10;
                    break;
                // The value 8016 here is the same value DefaultDefinedSize returns for Variant.
                case SqlType.Variant:
                    udt.Length = 8016;
                    break;
                case SqlType.Varbinary:
                    udt.Length = 1;
                    break;
                case SqlType.Varchar:
                    udt.Length = 1;
                    break;
                // Xml is given a length of -1, the same value DefaultDefinedSize returns.
                // GetSqlForType ignores the length for Xml and adds only a DOCUMENT or CONTENT
                // clause, and only when a schema collection is passed.
                case SqlType.Xml:
                    udt.Length = -1;
                    break;
            }
        }
    }
}
