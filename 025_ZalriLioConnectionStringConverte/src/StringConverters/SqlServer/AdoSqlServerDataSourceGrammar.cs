/*
 * Parses the SQL Server data source value into host, instance, port, pipe name and protocol. It
 * accepts three forms: the shared-memory literal "lpc:(local)", a named pipe such as
 * "np:\\host\pipe\name", and TCP with an optional "tcp:" prefix, instance and port.
 */
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;
using Superpower;
using Superpower.Parsers;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SqlServer;

internal static class AdoSqlServerDataSourceGrammar
{
    /// <summary>
    /// The two pipe-style forms are tried first. `Try` rewinds the input so the TCP parser starts
    /// again from the beginning if they fail after consuming part of it.
    /// </summary>
    public static TextParser<AdoSqlServer.DataSourceValues> DataSource =>
        LpDataSource
            .Or(NpDataSource)
            .Try()
            .Or(TcpDataSource);

    private static TextParser<AdoSqlServer.DataSourceValues> LpDataSource =>
        from _1 in Span.EqualToIgnoreCase("lpc:(local)")
        select new AdoSqlServer.DataSourceValues(
            "(local)",
            null,
            null,
            null,
            AdoSqlServer.DataSourceProtocol.Lpc);

    /// <summary>
    /// The host ends at its first backslash, and the pipe name takes all remaining input:
    /// "np:\\srv\pipe\sql\query" gives host "srv" and pipe "sql\query".
    /// </summary>
    private static TextParser<AdoSqlServer.DataSourceValues> NpDataSource =>
        from _1 in Span.EqualToIgnoreCase(@"np:\\")
        from host in Character.Except('\\').AtLeastOnce().Select(x => new string(x))
        from _2 in Span.EqualTo(@"\pipe\")
        from pipe in Character.AnyChar.AtLeastOnce().Select(x => new string(x))
        select new AdoSqlServer.DataSourceValues(
            host,
            null,
            null,
            pipe,
            AdoSqlServer.DataSourceProtocol.Np);


    /// <summary>
    /// The protocol is set to Tcp only when the "tcp:" prefix is present, otherwise it is null. For
    /// example, "srv\inst, 1433" gives host "srv", instance "inst" and port 1433.
    /// </summary>
    private static TextParser<AdoSqlServer.DataSourceValues> TcpDataSource =>
        from hasProtocol in Span.EqualToIgnoreCase("tcp:").Try()
            .Value(true)
            .OptionalOrDefault(false)
        from host in TcpHost
        from instance in Character.EqualTo('\\').IgnoreThen(TcpInstance).OptionalOrNull()
        from port in Character.EqualTo(',').IgnoreThen(TcpPort).OptionalOrNull()
        select new AdoSqlServer.DataSourceValues(
            host,
            instance,
            port,
            null,
            hasProtocol ? AdoSqlServer.DataSourceProtocol.Tcp : null);

    private static TextParser<string> TcpHost =>
        Character.ExceptIn('\\', ',')
            .AtLeastOnce()
            .Select(x => new string(x));

    /// <summary>
    /// The instance runs up to the first comma, so it can itself contain backslashes.
    /// </summary>
    private static TextParser<string> TcpInstance =>
        Character.Except(',')
            .AtLeastOnce()
            .Select(x => new string(x));

    /// <summary>
    /// Leading whitespace after the comma is skipped before the digits are read.
    /// </summary>
    private static TextParser<int> TcpPort =>
        from _1 in Character.WhiteSpace.IgnoreMany()
        from digits in Character.Digit.AtLeastOnce()
        select int.Parse(new string(digits));
}
