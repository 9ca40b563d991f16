using System;
using Superpower;
using System.Text;
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SqlServer;

/// <summary>
/// Converts between SQL Server JDBC URLs and JdbcSqlServer, keeping server, port and instance in
/// the URL body rather than among the properties.
/// </summary>
public sealed class JdbcSqlServerConnectionStringConverter
    : ConnectionStringConverter<JdbcSqlServer>
{
    private readonly PropertyMatcher<JdbcSqlServer> _propertyMatcher = JdbcSqlServerPropertyConverter.Matcher();
    private readonly PropertyVisitor<JdbcSqlServer> _propertyVisitor = JdbcSqlServerPropertyConverter.Visitor();

    public override ConversionResult<JdbcSqlServer> FromConnectionString(string connectionString)
    {
        // Parse connection string into URI parts
        var result = JdbcSqlServerUrlGrammar.Url.TryParse(connectionString);
        // A failed parse is returned as conversion errors before any settings object is built.
        if (!result.HasValue)
            return result.ToConversionErrors().ToParseResult<JdbcSqlServer>();

        var initial = new JdbcSqlServer
        {
            ServerName = result.Value.Server,
            PortNumber = result.Value.Port,
            InstanceName = result.Value.Instance,
        };

        // The remaining properties are applied over the values taken from the URL body.
        return _propertyMatcher.Process(initial, result.Value.Properties);
    }

    public override ConversionResult<string> ToConnectionString(JdbcSqlServer connection)
    {
        var properties = new StringBuilder();
        string? server = null;
        string? instance = null;
        string? port = null;

        // Server, instance and port are collected separately because they must appear before all
        // other properties, whatever order the visitor yields them in.
        foreach (var (name, value) in  _propertyVisitor.Process(connection))
        {
            // The server name goes in unescaped, straight after the scheme.
            if (string.Equals(name, "serverName", StringComparison.OrdinalIgnoreCase))
                server = value;
            else if (string.Equals(name, "instanceName", StringComparison.OrdinalIgnoreCase))
                instance = ";instanceName=" + EscapePropertyValue(value);
            else if (string.Equals(name, "portNumber", StringComparison.OrdinalIgnoreCase))
                port = ":" + value;
            else
                properties.Append($";{name}={EscapePropertyValue(value)}");
        }
            
        properties.Insert(0, "jdbc:sqlserver://" + server + port + instance);

        return new(properties.ToString());
    }

    /// <summary>
    /// Escape property values when required by the JDBC specification
    /// </summary>
    private static string EscapePropertyValue(string value) =>
        // If it contains leading or trailing whitespace, or spaces inside then they need to be escaped.
        // Also if it contains semicolons or equals signs (possibly accidentally part of Active Directory passwords!)
        // Also if it contains opening curly brace because that must be escaped (and it's not good practice to escape closing curlies!)
        value.StartsWith(" ", StringComparison.Ordinal) ||
        value.EndsWith(" ", StringComparison.Ordinal) ||
        value.Contains(';') ||
        value.Contains('=') ||
        value.Contains('{') ?
            "{" + value.Replace("}", "}}") + "}" :
            value;
}
