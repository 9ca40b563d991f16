/*
 * Parses semicolon-separated name=value text into an array of pairs, in two variants that match
 * the builder's two escaping styles. One variant reads a doubled quote inside a quoted value as
 * one literal quote. The other ends a quoted value at its first matching quote. Names and unquoted
 * values are trimmed, and quoted values are kept exactly as written.
 */
using System.Linq;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SharedGrammars
{
    [SuppressMessage("Performance", "SYSLIB1045:Convert to 'GeneratedRegexAttribute'.", Justification = "generated regex used in context of method caching parser")]
    internal static class AdoStyleGrammar
    {
        /// <summary>
        /// Each property is optional and the empty ones are filtered out, so "a=1;;b=2;" yields
        /// [("a","1"),("b","2")].
        /// </summary>
        public static TextParser<(string, string)[]> UrlWithDoubleQuoteEscaping => Property(ValueWithDoubleQuoteEscaping)
            .Optional()
            .ManyDelimitedBy(Character.EqualTo(';'))
            .Select(properties => properties.Where(x => x.HasValue).Select(x => (x!.Value.Item1, x!.Value.Item2)).ToArray());

        public static TextParser<(string, string)[]> UrlWithoutDoubleQuoteEscaping => Property(ValueWithoutDoubleQuoteEscaping)
            .Optional()
            .ManyDelimitedBy(Character.EqualTo(';'))
            .Select(properties => properties.Where(x => x.HasValue).Select(x => (x!.Value.Item1, x!.Value.Item2)).ToArray());

        /// <summary>
        /// The name is everything before the first '=' or ';', trimmed of surrounding whitespace.
        /// </summary>
        private static TextParser<(string, string)> Property(TextParser<string> valueParser) =>
            from name in Character.ExceptIn('=', ';').AtLeastOnce().Select(x => new string(x).Trim())
            from _1 in Character.EqualTo('=')
            from value in valueParser
            select (name, value);

        /// <summary>
        /// The quoted forms are tried before UnescapedValue, which would otherwise take the quote
        /// characters literally.
        /// </summary>
        private static TextParser<string> ValueWithDoubleQuoteEscaping => Parse.OneOf(
            QuotedValueWithEscaping('\''),
            QuotedValueWithEscaping('"'),
            UnescapedValue);

        private static TextParser<string> ValueWithoutDoubleQuoteEscaping => Parse.OneOf(
            QuotedValueWithoutEscaping('\''),
            QuotedValueWithoutEscaping('"'),
            UnescapedValue);

        /// <summary>
        /// This can match nothing, so "a=" yields ("a", "").
        /// </summary>
        private static TextParser<string> UnescapedValue => Character.Except(';').Many().Select(x => new string(x).Trim());

        private static TextParser<string> QuotedValueWithEscaping(char q) =>
            from _1 in Character.EqualTo(q)
            from text in Character.Except(q).Or(Span.EqualTo($"{q}{q}").Try().Value(q)).Many()
            from _2 in Character.EqualTo(q)
            select new string(text);

        /// <summary>
        /// With no escape, the value cannot contain its own quote character.
        /// </summary>
        private static TextParser<string> QuotedValueWithoutEscaping(char q) =>
            from _1 in Character.EqualTo(q)
            from text in Character.Except(q).Many()
            from _2 in Character.EqualTo(q)
            select new string(text);
    }
}
