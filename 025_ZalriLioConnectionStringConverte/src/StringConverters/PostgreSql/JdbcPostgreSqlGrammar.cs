/*
 * Parses PostgreSQL JDBC URLs into a Tokens record of database, host, port and query properties.
 * Each parser property builds a fresh Superpower parser on access, and Url combines them into one
 * of three URL shapes, each of which must consume the input to its end.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;

#pragma warning disable SP1000
#pragma warning disable SP1001
#pragma warning disable SP1002

namespace ZalriLio.ConnectionStringConverter.StringConverters.PostgreSql
{
    internal static class JdbcPostgreSqlGrammar
    {
        /// <summary>
        /// The prefix is matched case-insensitively. The first two shapes are wrapped in Try so
        /// that a failed attempt backtracks and the next shape can start again at the same
        /// position.
        /// </summary>
        public static TextParser<Tokens> Url =>
            Span.EqualToIgnoreCase("jdbc:postgresql:")
                .IgnoreThen(Parse.OneOf(DatabaseForm.Try(), PropertiesForm.Try(), HostPortForm))
                .AtEnd();

        /// <summary>
        /// Matches a name right after the prefix, as in "jdbc:postgresql:mydb?ssl=true". Properties
        /// is null when no '?' follows.
        /// </summary>
        private static TextParser<Tokens> DatabaseForm =>
            from database in Database
            from properties in Properties.OptionalOrNull().AtEnd()
            select new Tokens(database, null, null, properties);

        /// <summary>
        /// Matches a single slash with no host or database, as in "jdbc:postgresql:/?user=x".
        /// </summary>
        private static TextParser<Tokens> PropertiesForm =>
            from _ in Character.EqualTo('/')
            from properties in Properties.OptionalOrNull().AtEnd()
            select new Tokens(null, null, null, properties);

        /// <summary>
        /// Matches "//host:5432/db?a=b". The port and the database after the slash may each be left
        /// out.
        /// </summary>
        private static TextParser<Tokens> HostPortForm =>
            from _1 in Span.EqualTo("//")
            from host in Host
            from port in Character.EqualTo(':').IgnoreThen(Port).OptionalOrNull()
            from _2 in Character.EqualTo('/')
            from database in Database.OptionalOrNull()
            from properties in Properties.OptionalOrNull().AtEnd()
            select new Tokens(database, host, port, properties);

        private static TextParser<int> Port =>
            Character.Digit.AtLeastOnce().Select(x => int.Parse(new string(x), NumberStyles.Integer));

        private static TextParser<string> Host =>
            Character.ExceptIn('?', '/', ':').AtLeastOnce().Select(x => new string(x));

        /// <summary>
        /// Host and Database stop at '?', '/' or ':', so neither can contain those characters.
        /// </summary>
        private static TextParser<string> Database =>
            Character.ExceptIn('?', '/', ':').AtLeastOnce().Select(x => new string(x));

        private static TextParser<(string Name, string Value)[]> Properties =>
            from _ in Character.EqualTo('?')
            from properties in Property.ManyDelimitedBy(Character.EqualTo('&'))
            select properties;

        /// <summary>
        /// Only the value is percent-decoded; the name is kept as written. "ssl" with no '=' yields
        /// an empty value, not null.
        /// </summary>
        private static TextParser<(string Name, string? Value)> Property =>
            from name in Character.ExceptIn('=', '&').AtLeastOnce().Select(x => new string(x))
            from value in Character.EqualTo('=').Optional().IgnoreThen(PropertyValue)
            select (name, value);

        private static TextParser<string> PropertyValue =>
            Character.Except('&').Many().Select(x => Uri.UnescapeDataString(new string(x)));

        public sealed record Tokens(
            string? Database,
            string? Host,
            int? Port,
            (string Name, string? Value)[] Properties);
    }
}
