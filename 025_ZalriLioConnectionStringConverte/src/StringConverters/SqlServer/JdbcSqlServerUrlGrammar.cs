using Superpower;
using Superpower.Parsers;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SqlServer
{
    [SuppressMessage("Performance", "SYSLIB1045:Convert to 'GeneratedRegexAttribute'.", Justification = "generated regex used in context of method caching parser")]
    internal static class JdbcSqlServerUrlGrammar
    {
        /// <summary>
        /// Server, Instance and Port are null when their part is missing; Properties is empty when
        /// there are none.
        /// </summary>
        public sealed record Tokens(string? Server, string? Instance, int? Port, (string Name, string Value)[] Properties);

        public static TextParser<Tokens> Url =>
            from prefix in Span.EqualToIgnoreCase("jdbc:sqlserver://")
            from server in Server.Named("server").OptionalOrNull()
            from instance in (
                from _ in Character.EqualTo('\\')
                from instance in Instance.Named("instance")
                select instance).OptionalOrNull()
            from port in (
                from _ in Character.EqualTo(':')
                from port in Port.Named("port")
                select port).OptionalOrNull()
            from properties in Property.Named("property").Try().Many()
            from terminator in Character.EqualTo(';').Optional().AtEnd()
            select new Tokens(server, instance, port, properties);

        private static TextParser<string> Server => Character.ExceptIn(':', '\\', ';').AtLeastOnce().Select(x => new string(x));

        private static TextParser<string> Instance => Character.ExceptIn(':', ';').AtLeastOnce().Select(x => new string(x));

        private static TextParser<int> Port => Character.Digit.AtLeastOnce().Select(x => int.Parse(new string(x)));

        private static TextParser<(string name, string value)> Property =>
            from _ in Character.EqualTo(';')
            from name in PropertyName
            from value in Character.EqualTo('=').IgnoreThen(PropertyValue)
            select (name, value);

        /// <summary>
        /// The name may be empty and is trimmed.
        /// </summary>
        private static TextParser<string> PropertyName => Character.ExceptIn('=', ';').Many().Select(x => new string(x).Trim());

        private static TextParser<string> PropertyValue => EscapedChars.Or(UnescapedChars).Many().Select(string.Concat);

        /// <summary>
        /// Each unbraced run is trimmed by itself, so "a {b} c" reads as "abc".
        /// </summary>
        private static TextParser<string> UnescapedChars => Character.ExceptIn('{', ';').AtLeastOnce().Select(x => new string(x).Trim());

        /// <summary>
        /// '}' followed by '}' yields one '}'; a single '}' ends the braced block, and ';' inside
        /// braces is kept.
        /// </summary>
        private static TextParser<char> EscapedChar => Character.Except('}').Or(Span.EqualTo("}}").Try().Value('}'));

        private static TextParser<string> EscapedChars =>
            from _1 in Character.EqualTo('{')
            from chars in EscapedChar.Many()
            from _2 in Character.EqualTo('}')
            select new string(chars);
    }
}
