/*
 * Parses a JDBC connection URL for the "mariadb" or "mysql" subprotocol into a flat Tokens record,
 * using Superpower text-parser combinators. Url chains the pieces in order: the subprotocol, an
 * optional failover mode, the "//" marker, one host written either as "address=(...)" or as
 * host[:port], an optional database and optional query properties. Smaller parsers feed the host
 * parsers, which build a HostDetails that Url copies into Tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;

namespace ZalriLio.ConnectionStringConverter.StringConverters.MySQL;

/// <summary>
/// Based on: https://mariadb.com/kb/en/about-mariadb-connector-j/
/// </summary>
internal static class JdbcMariaConnectorJGrammar
{
    /// <summary>
    /// Optional URL parts come back null, except OtherProperties, which is empty when no "?"
    /// section is present.
    /// </summary>
    public record Tokens(string Subprotocol, string FailoverOrLoadBalancing, string HostName, int? Port, string DatabaseName, bool? HostIsPrimary,
        (string key, string Value)[] OtherProperties);

    record HostDetails(string host, int? port = null, bool? isPrimary = null)
    {
        internal static HostDetails From(Dictionary<string, string> propertiesLookup)
        {
            var host = propertiesLookup.GetValueOrDefault("host");
            var port = propertiesLookup.GetValueOrDefault("port");
            // A non-numeric port inside "(port=...)" is passed to int.Parse, so it throws instead
            // of making the parse fail.
            int? portValue = port == null ? null : int.Parse(port);
            var type = propertiesLookup.GetValueOrDefault("type");
            // An absent type gives null, "master" or "primary" gives true, and any other type
            // value gives false.
            bool? isPrimary = type == null ? null : type is "master" or "primary";
            return new HostDetails(host, portValue, isPrimary);
        }
    }

    /// <summary>
    /// AtEnd makes the parse fail if any characters are left after the properties.
    /// </summary>
    public static TextParser<Tokens> Url => (from subprotocol in Subprotocol()
                                            from failover in FailoverOrLoadBalancing.OptionalOrNull()
                                            from _2 in Span.EqualTo("//")
                                            from hostDetails in Parse.OneOf(Combinators.Try(AddressEqualsForm), HostPortForm)
                                            from database in Database.OptionalOrDefault()
                                            from properties in Character.EqualTo('?').IgnoreThen(MultipleProperties).OptionalOrDefault(Array.Empty<(string, string)>())
                                            select new Tokens(subprotocol, failover, hostDetails.host, hostDetails.port, database, hostDetails.isPrimary,
                                                properties)).AtEnd();

    /// <summary>
    /// Both literals start with 'm', so Try rewinds after "mariadb" fails partway and lets "mysql"
    /// be tried.
    /// </summary>
    private static TextParser<string> Subprotocol() =>
        from _ in Span.EqualTo("jdbc:")
        from subprotocol in Parse.OneOf(Span.EqualTo("mariadb").Try(), Span.EqualTo("mysql"))
        from _3 in Character.EqualTo(':')
        select subprotocol.ToString();

    private static TextParser<string> FailoverOrLoadBalancing =>
        from value in Parse.OneOf(Span.EqualTo("loadbalance"), Span.EqualTo("replication"), Span.EqualTo("sequential"))
        from _ in Character.EqualTo(':')
        select value.ToString();

    private static TextParser<string> Database =>
        from _ in Character.EqualTo('/')
        from db in Character.Except('?').AtLeastOnce().Select(x => new string(x)).OptionalOrNull()
        select db;

    private static TextParser<HostDetails> AddressEqualsForm =>
        from _ in Span.EqualTo("address=")
        from properties in AddressEqualsKeyValuePair.AtLeastOnce()
        select new { properties, propertiesLookup = properties.ToDictionary(x => x.key, x => x.Value) }
            into a
        select HostDetails.From(a.propertiesLookup);

    private static TextParser<(string key, string Value)> AddressEqualsKeyValuePair =>
        from _1 in Character.EqualTo('(')
        from key in Span.EqualTo("host").Or(Span.EqualTo("port")).Or(Span.EqualTo("type")).Select(x => x.ToString())
        from _2 in Character.EqualTo('=')
        from value in Character.Except(')').AtLeastOnce().Select(x => new string(x))
        from _3 in Character.EqualTo(')')
        select (key, value);

    private static TextParser<HostDetails> HostPortForm =>
        from host in Host
        from port in Character.EqualTo(':').IgnoreThen(Port).OptionalOrDefault()
        select new HostDetails(host, port);

    private static TextParser<string> Host => Parse.OneOf(Ipv6Host, RegularHost);

    /// <summary>
    /// Stopping at ':', '/' and '?' means "db1:3306/app" yields "db1". Excluding '[' leaves
    /// bracketed hosts to Ipv6Host.
    /// </summary>
    private static TextParser<string> RegularHost => Character.ExceptIn('[', ':', '/', '?').AtLeastOnce().Select(x => new string(x));

    private static TextParser<string> Ipv6Host =>
        from _1 in Character.EqualTo('[')
        from addr in Character.ExceptIn(']').AtLeastOnce().Select(x => new string(x))
        from _2 in Character.EqualTo(']')
        select addr;

    /// <summary>
    /// A digit run too large for int makes int.Parse throw.
    /// </summary>
    private static TextParser<int?> Port => Character.Digit.AtLeastOnce().Select(x => (int?)int.Parse(new string(x)));

    private static TextParser<(string, string)[]> MultipleProperties => SingleProperty.ManyDelimitedBy(Character.EqualTo('&'));

    /// <summary>
    /// A key without '=' gets an empty value, so "ssl" becomes ("ssl", ""). The value runs to the
    /// next '&amp;' and is unescaped, so "a=b%20c" becomes ("a", "b c").
    /// </summary>
    private static TextParser<(string, string)> SingleProperty =>
        from key in Character.ExceptIn('=', '&').AtLeastOnce().Select(a => new string(a))
        from equalsSign in Character.EqualTo('=').Optional()
        from value in Character.Except('&').Many().Select(x => Uri.UnescapeDataString(new string(x)))
        select (key, value);
}
