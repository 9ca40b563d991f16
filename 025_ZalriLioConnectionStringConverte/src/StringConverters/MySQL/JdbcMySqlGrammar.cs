/*
 * Defines a Superpower grammar that splits a MySQL JDBC URL into Tokens: a protocol prefix, "//",
 * one host description, an optional /database and an optional ?key=value&... query, with AtEnd
 * requiring all input to be consumed. The host description is a parenthesised comma list, an
 * address= run of (key=value) groups, or plain host[:port]. The first two go through
 * FromKeyValues, which lifts host and port out and keeps other keys as properties. Url then merges
 * the host Tokens with a second Tokens holding protocol, database and query properties.
 */
using System;
using System.Linq;
using Superpower;
using Superpower.Parsers;

namespace ZalriLio.ConnectionStringConverter.StringConverters.MySQL;

internal static class JdbcMySqlGrammar
{
    // jdbc:mysql://address=(host=myhost1)(port=1111)(key=value),address=(host=myhost2)(port=2222)(type=primary)/db?prop1=value1&prop2=value2

    // jdbc:mysql://                                                                                /db?prop1=value1&prop2=value2
    // jdbc:mysql://                                                (host=address1:port1,(hostN:portN)/db?prop1=value1&prop2=value2
    // jdbc:mysql://                      host1:port1,host2:port2/db?prop1=value1&prop2=value2
    // jdbc:mysql://                      host1:port1/db?prop1=value1&prop2=value2
    // jdbc:mysql://                                               db?prop1=value1&prop2=value2

    public static TextParser<Tokens> Url =>
        (from protocol in Protocol
        from _2 in Span.EqualTo("//")
        from hostDetails in HostDetails
        from database in Database.OptionalOrNull()
        from properties in Character.EqualTo('?')
            .IgnoreThen(MultipleProperties)
            .OptionalOrDefault([])
        select Tokens.Merge(
            hostDetails,
            new Tokens(protocol, null, null, database, properties)
        )).AtEnd();

    /// <summary>
    /// OneOf takes the first alternative that succeeds, so the loadbalance and replication prefixes
    /// come before jdbc:mysql:, which is a prefix of them. Try lets an alternative that matched
    /// part of the input be undone, so the next one starts from the same position.
    /// </summary>
    private static TextParser<string> Protocol => Parse.OneOf(
        Span.EqualTo("jdbc:mysql:loadbalance:").Try(),
        Span.EqualTo("jdbc:mysql:replication:").Try(),
        Span.EqualTo("jdbc:mysql:").Try(),
        Span.EqualTo("jdbc:mysql+srv:loadbalance:").Try(),
        Span.EqualTo("jdbc:mysql+srv:replication:").Try(),
        Span.EqualTo("jdbc:mysql+srv:").Try(),
        Span.EqualTo("mysqlx+srv:").Try(),
        Span.EqualTo("mysqlx:")
    ).Select(protocol => protocol.ToString());

    /// <summary>
    /// The name runs from '/' up to '?' or the end of input and must be at least one character.
    /// </summary>
    private static TextParser<string> Database =>
        from _ in Character.EqualTo('/')
        from databaseName in Character.Except('?').AtLeastOnce().Select(x => new string(x))
        select databaseName;

    /// <summary>
    /// Order matters: HostPortForm stops only at ':', '/' or '?', so if tried first it would take
    /// address=(host=h)(port=1) whole as a host name.
    /// </summary>
    private static TextParser<Tokens> HostDetails => Parse.OneOf(
        KeyValueForm.Try(),
        AddressEqualsForm.Try(),
        HostPortForm
    );

    /// <summary>
    /// For db1:3306 this yields host db1 and port 3306; with no colon the port is null.
    /// </summary>
    private static TextParser<Tokens> HostPortForm =>
        from host in Character.ExceptIn(':', '/', '?').AtLeastOnce().Select(x => new string(x))
        from port in Character.EqualTo(':')
            .IgnoreThen(Port)
            .OptionalOrDefault()
        select new Tokens(null, host, port, null, []);

    /// <summary>
    /// For (host=h,port=3306,user=x) the result has HostName h, Port 3306 and OtherProperties
    /// [(user, x)].
    /// </summary>
    private static TextParser<Tokens> KeyValueForm =>
        from _1 in Character.EqualTo('(')
        from kvps in CommaSeparatedKeyValuePairs
        from _2 in Character.EqualTo(')')
        select Tokens.FromKeyValues(kvps);

    private static TextParser<(string Key, string Value)[]> CommaSeparatedKeyValuePairs =>
        CommaSeparatedKeyValuePair.ManyDelimitedBy(Character.EqualTo(','));

    private static TextParser<(string Key, string Value)> CommaSeparatedKeyValuePair =>
        from key in Character.Except('=').AtLeastOnce().Select(x => new string(x))
        from _ in Character.EqualTo('=')
        from value in Character.ExceptIn(',', ')').AtLeastOnce().Select(x => new string(x))
        select (key.ToString(), value.ToString());

    private static TextParser<Tokens> AddressEqualsForm =>
        from _1 in Span.EqualTo("address=")
        from kvps in SingleKeyValuePairInParens.AtLeastOnce()
        select Tokens.FromKeyValues(kvps);

    private static TextParser<(string Key, string Value)> SingleKeyValuePairInParens =>
        from _1 in Character.EqualTo('(')
        from key in Character.Except('=').AtLeastOnce().Select(x => new string(x))
        from _2 in Character.EqualTo('=')
        from value in Character.Except(')').AtLeastOnce().Select(x => new string(x))
        from _3 in Character.EqualTo(')')
        select (key.ToString(), value.ToString());

    /// <summary>
    /// A digit run beyond int range makes int.Parse throw OverflowException instead of producing a
    /// parse error.
    /// </summary>
    private static TextParser<int?> Port =>
        from digits in Character.Digit.AtLeastOnce()
        select (int?)int.Parse(new string(digits));

    private static TextParser<(string Key, string Value)[]> MultipleProperties =>
        SingleProperty.ManyDelimitedBy(Character.EqualTo('&'));

    /// <summary>
    /// The value may be empty and is percent-decoded, matching the Uri.EscapeDataString used when
    /// writing, so a=x%20y yields (a, "x y"); keys are not decoded.
    /// </summary>
    private static TextParser<(string Key, string Value)> SingleProperty =>
        from key in Character.Except('=').AtLeastOnce().Select(a => new string(a))
        from _ in Character.EqualTo('=')
        from value in Character.Except('&').Many().Select(x => Uri.UnescapeDataString(new string(x)))
        select (key, value);

    public record Tokens(
        string? Protocol,
        string? HostName,
        int? Port,
        string? DatabaseName,
        (string Key, string Value)[] OtherProperties)
    {
        /// <summary>
        /// Each scalar field takes the first non-null value in argument order, and the property
        /// arrays are joined in that order. In Url the host Tokens never carry a protocol or
        /// database, so the two inputs do not compete.
        /// </summary>
        public static Tokens Merge(params Tokens[] tokens) => new(
            tokens.Select(x => x.Protocol).FirstOrDefault(x => x is not null),
            tokens.Select(x => x.HostName).FirstOrDefault(x => x is not null),
            tokens.Select(x => x.Port).FirstOrDefault(x => x is not null),
            tokens.Select(x => x.DatabaseName).FirstOrDefault(x => x is not null),
            tokens.SelectMany(x => x.OtherProperties).ToArray()
        );

        /// <summary>
        /// Keys are matched case-sensitively. A repeated host or port overwrites the earlier one,
        /// and a non-numeric port makes int.Parse throw. Any other key is appended to
        /// OtherProperties in input order.
        /// </summary>
        public static Tokens FromKeyValues((string Key, string Value)[] kvps) =>
            kvps.Aggregate(
                new Tokens(null, null, null, null, []),
                static (builder, kvp) => kvp.Key switch
                {
                    "host" => builder with { HostName = kvp.Value },
                    "port" => builder with { Port = int.Parse(kvp.Value) },
                    _ => builder with { OtherProperties = builder.OtherProperties.Append(kvp).ToArray() }
                }
            );
    }
}
