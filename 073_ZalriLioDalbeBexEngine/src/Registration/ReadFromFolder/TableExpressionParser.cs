using System.Globalization;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
    /// <summary>
    /// Puts the text of a default or check constraint read from a script into the form SQL Server
    /// stores it in: the expression in parentheses, and a number constant in two pairs, so that
    /// "0", "(0)" and "((0))" all become "((0))" and "getdate()" becomes "(getdate())".
    /// </summary>
    internal static class TableExpressionParser
    {
        internal static string RewriteConstraintText(string text, bool caseSensitiveCollation, CompatibilityChecker compatibility)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var expression = Utils.StripParentheses(text);
            if (expression.Length == 0)
                return text;
            return IsNumber(expression) ? "((" + expression + "))" : "(" + expression + ")";
        }

        private static bool IsNumber(string expression)
        {
            decimal value;
            return decimal.TryParse(expression, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent,
                CultureInfo.InvariantCulture, out value);
        }
    }
}
