/*
 * Parses Oracle JDBC thin-driver URLs into token records using Superpower combinators. Url matches
 * the prefix without regard to case, then tries the host-based form and falls back to the TNS
 * alias form if that fails. The whole input must be consumed. Both forms share the optional
 * user/password prefix, and quoted or bare values come from ValueExcept. The result sets exactly
 * one of ThinStyleData or TnsStyleData.
 */
using System;
using System.Globalization;
using static ZalriLio.ConnectionStringConverter.Connection.Oracle.JdbcOracleThin;
using Superpower;
using Superpower.Parsers;
using static Superpower.Parse;

namespace ZalriLio.ConnectionStringConverter.StringConverters.Oracle;

internal static class JdbcOracleThinGrammar
{
    public static TextParser<UrlTokens> Url => Span.EqualToIgnoreCase("jdbc:oracle:thin:").IgnoreThen(ThinStyleSpecifier.Try().Or(TnsStyleSpecifier)).AtEnd();

    /// <summary>
    /// Both parts stop before '@', so "scott/tiger@//h" yields ("scott", "tiger"). The name also
    /// stops at '/', which separates it from the password.
    /// </summary>
    private static TextParser<(string, string)> UserAndPassword => from name in ValueExcept('/', '@') from _2 in Character.EqualTo('/') from password in ValueExcept('@') select (name, password);

    /// <summary>
    /// Port and service may both begin with ':'. Try on the port rewinds when no digits follow, so
    /// "@//h:1521/svc" gives port 1521 and ServiceName "svc", while "@//h:orcl" gives no port and
    /// ServiceId "orcl". The optional ',' part collects everything up to '?' as the LDAP context.
    /// </summary>
    private static TextParser<UrlTokens> ThinStyleSpecifier => from maybeCredentials in UserAndPassword.OptionalOrNull() from protocol in Character.EqualTo('@').IgnoreThen(ProtocolSpecifier) from host in HostSpecifier from port in Character.EqualTo(':').IgnoreThen(PortSpecifier).Try().OptionalOrNull() from service in ServiceSpecifier.OptionalOrNull() from ldapContext in Character.EqualTo(',').IgnoreThen(Character.Except('?').AtLeastOnce()).Select(x => new string(x)).OptionalOrNull() from properties in PropertiesSpecifier select new UrlTokens(maybeCredentials?.Item1, maybeCredentials?.Item2, new ThinStyleData(protocol, host, port, service, ldapContext, properties), null);

    private static TextParser<UrlTokens> TnsStyleSpecifier => from maybeCredentials in UserAndPassword.OptionalOrNull() from entry in Character.EqualTo('@').IgnoreThen(TnsEntrySpecifier) select new UrlTokens(maybeCredentials?.Item1, maybeCredentials?.Item2, null, new TnsStyleData(entry));

    /// <summary>
    /// Rejecting a leading '/' keeps "//host" forms out of the TNS alias, and the rest of the input
    /// is taken as is.
    /// </summary>
    private static TextParser<string> TnsEntrySpecifier => from firstChar in Character.Except('/') from remainingChars in Character.AnyChar.Many().Select(x => new string(x)) select $"{firstChar}{remainingChars}";

    private static TextParser<string> HostSpecifier => Character.ExceptIn(':', '/', '?', ',').AtLeastOnce().Select(x => new string(x));

    private static TextParser<int> PortSpecifier => Character.Digit.AtLeastOnce().Select(x => int.Parse(new string(x), NumberStyles.Integer));

    /// <summary>
    /// The bare "//" form maps to a null protocol, leaving the protocol unspecified.
    /// </summary>
    private static TextParser<NetworkProtocolValues?> ProtocolSpecifier => OneOf(Span.EqualToIgnoreCase("//").Value((NetworkProtocolValues?)null).Try(), Span.EqualToIgnoreCase("tcps://").Value((NetworkProtocolValues?)NetworkProtocolValues.Tcps).Try(), Span.EqualToIgnoreCase("tcp://").Value((NetworkProtocolValues?)NetworkProtocolValues.Tcp).Try(), Span.EqualToIgnoreCase("ldaps://").Value((NetworkProtocolValues?)NetworkProtocolValues.Ldaps).Try(), Span.EqualToIgnoreCase("ldap://").Value((NetworkProtocolValues?)NetworkProtocolValues.Ldap).Try());

    /// <summary>
    /// Not succeeds without consuming input when no '?' follows, including at the end of input, and
    /// gives an empty array. A lone "?" also yields an empty array.
    /// </summary>
    private static TextParser<(string name, string value)[]> PropertiesSpecifier => Not(Character.EqualTo('?')).Value(Array.Empty<(string name, string value)>()).Or(
        from _ in Character.EqualTo('?')
        from properties in PropertySpecifier.ManyDelimitedBy(Character.EqualTo('&'))
        select properties)
        ;

    /// <summary>
    /// Names are trimmed and stop only at '=', so "a = 1&amp;b=2" gives ("a", "1") and ("b", "2").
    /// </summary>
    private static TextParser<(string name, string value)> PropertySpecifier => from name in Character.Except('=').AtLeastOnce().Select(x => new string(x).Trim()) from _2 in Character.EqualTo('=') from value in ValueExcept('&', '=') select (name, value);

    /// <summary>
    /// Many allows an empty name or id, so "@//h/" gives ServiceName "".
    /// </summary>
    private static TextParser<Service> ServiceSpecifier => Character.EqualTo('/').IgnoreThen(Character.ExceptIn('?', ',').Many()).Select(x => new Service(new string(x), null)).Or(Character.EqualTo(':').IgnoreThen(Character.ExceptIn('?', ',').Many()).Select(x => new Service(null, new string(x))));

    /// <summary>
    /// Quoted text is tried first and kept untrimmed, with \" and \\ unescaped. Bare text needs at
    /// least one character outside chars and is trimmed.
    /// </summary>
    private static TextParser<string> ValueExcept(params char[] chars)
    {
        var escapedChar = Character.EqualTo('\\').IgnoreThen(OneOf(Character.EqualTo('"'), Character.EqualTo('\\')));

        TextParser<string> quotedTextParser =
            from _1 in Character.EqualTo('"')
            from text in Character.ExceptIn('"', '\\').Or(escapedChar).Many()
            from _2 in Character.EqualTo('"')
            select new string(text);

        TextParser<string> notQuotedTextParser =
            from text in Character.ExceptIn(chars).AtLeastOnce().Select(x => new string(x))
            select text.Trim();

        return quotedTextParser.Or(notQuotedTextParser);
    }

    /// <summary>
    /// The parser sets only one of the two, depending on whether '/' or ':' introduced it.
    /// </summary>
    public sealed record Service(string? ServiceName, string? ServiceId);

    public sealed record ThinStyleData(
        NetworkProtocolValues? Protocol,
        string Host,
        int? Port,
        Service? Service,
        string? LdapContext,
        (string Name, string Value)[] Properties
    );

    public sealed record TnsStyleData(string Entry);

    /// <summary>
    /// Username and Password are null when the URL has no user/password prefix.
    /// </summary>
    public sealed record UrlTokens(string? Username, string? Password, ThinStyleData? ThinStyleData, TnsStyleData? TnsStyleData);
}
