/*
 * Joins name/value pairs into a "; "-separated ADO-style connection string, quoting any value that
 * a parser would otherwise split or trim. One extension method escapes embedded quotes by doubling
 * them. The other can only wrap a value in single or double quotes. When a value holds both quote
 * kinds, it strips the single quotes and still emits the string, adding an
 * UnsupportedPropertyValue error for that key.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SharedGrammars
{
    internal static class AdoStyleConnectionStringBuilder
    {
        public static ConversionResult<string> WithDoubleQuoteEscaping(this IEnumerable<(string, string)> propertyPairs) => new(
            string.Join("; ", propertyPairs.Select(x => $"{x.Item1}={DoubleQuoteEscape(x.Item2)}")));

        public static ConversionResult<string> WithoutDoubleQuoteEscaping(this IEnumerable<(string, string)> propertyPairs)
        {
            var builder = new StringBuilder();
            var conversionErrors = new List<ConversionError>();
            foreach (var (key, value) in propertyPairs)
            {
                var (escapedValue, fullyEscaped) = BasicQuoteEscape(value);
                // The "; " separator goes only before the second and later pairs, so the output
                // has no leading or trailing separator.
                builder.Append(builder.Length > 0 ? $"; {key}={escapedValue}" : $"{key}={escapedValue}");
                if (!fullyEscaped)
                {
                    // The error keeps the original value, while the string holds the stripped one.
                    conversionErrors.Add(new(ConversionErrorType.UnsupportedPropertyValue, key, value, $"Property value could not be fully escaped"));
                }
            }

            return new(builder.ToString(), conversionErrors);
        }

        /// <summary>
        /// Values without a leading quote, space or '=', a trailing quote or space, or any ';' pass
        /// through unchanged. For example "a;b" becomes "'a;b'", "it's;x" becomes "\"it's;x\"", and
        /// a value holding both quote kinds loses its single quotes and returns false.
        /// </summary>
        private static (string value, bool fullyEscaped) BasicQuoteEscape(string value)
        {
            var startsWithTokenisedChar = value.StartsWith('\'') || value.StartsWith('"') || value.StartsWith(' ') || value.StartsWith('=');
            var endsWithTokenisedChar = value.EndsWith('\'') || value.EndsWith('"') || value.EndsWith(' ');
            var containsSemiColon = value.Contains(';');
            if (!startsWithTokenisedChar && !endsWithTokenisedChar && !containsSemiColon)
            {
                return (value, true);
            }
            
            var containsSingleQuote = value.Contains('\'');
            var containsDoubleQuote = value.Contains('"');
            switch (containsSingleQuote, containsDoubleQuote)
            {
                // With no single quote inside, single quotes are enough even if double quotes are
                // present.
                case (false, _):
                    return ($"'{value}'", true);
                case (true, false):
                    return ($"\"{value}\"", true);
            }
            return ($"'{value.Replace("'", "")}'", false);
        }

        private static string DoubleQuoteEscape(string value)
        {
            // A value starting or ending with '"' goes in single quotes with inner single quotes
            // doubled, so "\"x'y" becomes "'\"x''y'".
            if (value.StartsWith('"') || value.EndsWith('"'))
            {
                return $"'{value.Replace("'", "''")}'";
            }

            // Otherwise risky values go in double quotes with inner double quotes doubled, so
            // "a;b" becomes "\"a;b\"".
            return value.StartsWith(' ') || value.StartsWith('\'') || value.StartsWith('=') || value.EndsWith(' ') || value.EndsWith('\'') || value.Contains(';')
                ? $"\"{value.Replace("\"", "\"\"")}\"" 
                : value;
        }
    }
}
