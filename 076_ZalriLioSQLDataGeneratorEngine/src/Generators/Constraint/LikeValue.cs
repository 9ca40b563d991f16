/*
 * Turns a SQL LIKE pattern into a regular expression: metacharacters are escaped, then % becomes
 * [A-Z0-9]* and _ becomes [A-Z0-9], so "A.B%" yields "A\.B[A-Z0-9]*".
 */
#region Using Statements

using System.Text;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class LikeValue : ValueSet
    {
        public LikeValue(string regexp)
        {
            Regexp = SqlREtoRegexp(regexp);
        }

        public string Regexp { get; }

        public override string ToString()
        {
            return $"RE({Regexp})";
        }

        private static string SqlREtoRegexp(string regexp)
        {
            var sb = new StringBuilder();
            foreach (char ch in regexp)
            {
                if (".^${(|)*+?\\".Contains(ch.ToString()))
                    sb.Append('\\');
                sb.Append(ch);
            }
            // Escaping runs before the replacements, so the inserted brackets and star stay
            // unescaped.
            return sb.ToString().Replace("%", "[A-Z0-9]*").Replace("_", "[A-Z0-9]");
        }
    }
}
