/*
 * Converts between JDBC Oracle thin URLs and JdbcOracleThin objects, in both directions. Parsing
 * runs the Superpower grammar, then either builds a TNS-entry object directly or fills in the
 * host, port, service and LDAP fields and hands the URL's query properties to the property
 * matcher. Formatting chooses a TNS, thin or LDAP layout, assembles the URL from fragments, and
 * appends the properties the visitor yields from the object. Property values holding separator
 * characters are quoted. The matcher and visitor are created per instance and are the only state
 * the instance keeps.
 */
using System.Linq;
using Superpower;
using ZalriLio.ConnectionStringConverter.Connection.Oracle;

namespace ZalriLio.ConnectionStringConverter.StringConverters.Oracle;

public sealed class JdbcOracleThinConnectionStringConverter : ConnectionStringConverter<JdbcOracleThin>
{
    /// <summary>
    /// Applies the URL's query properties to the partly built object in FromConnectionString; its
    /// result is what that method returns.
    /// </summary>
    private readonly PropertyMatcher<JdbcOracleThin> _propertyMatcher = JdbcOracleThinPropertyConverter.Matcher();

    /// <summary>
    /// Yields the name and value pairs that GetPropertiesFragment writes into the query string.
    /// </summary>
    private readonly PropertyVisitor<JdbcOracleThin> _propertyVisitor = JdbcOracleThinPropertyConverter.Visitor();

    public override ConversionResult<JdbcOracleThin> FromConnectionString(string connectionString)
    {
        var grammarResult = JdbcOracleThinGrammar.Url.TryParse(connectionString);
        // When parsing fails, the grammar errors become the returned conversion errors and no
        // object is built.
        if (!grammarResult.HasValue)
        {
            return grammarResult.ToConversionErrors().ToParseResult<JdbcOracleThin>();
        }

        // Without thin-style data the URL used the TNS form, and any properties are not read in
        // this branch; TnsEntryName stays null if TnsStyleData is also null.
        if (grammarResult.Value.ThinStyleData is null)
        {
            var simpleConnectionString = new JdbcOracleThin
            {
                TnsEntryName = grammarResult.Value.TnsStyleData?.Entry,
                User = grammarResult.Value.Username,
                Password = grammarResult.Value.Password,
            };

            return new ConversionResult<JdbcOracleThin>(simpleConnectionString);
        }

        var fullConnectionString = new JdbcOracleThin
        {
            NetworkProtocol = grammarResult.Value.ThinStyleData?.Protocol,
            ServerName = grammarResult.Value.ThinStyleData?.Host,
            PortNumber = grammarResult.Value.ThinStyleData?.Port,
            ServiceName = grammarResult.Value.ThinStyleData?.Service?.ServiceName,
            ServiceId = grammarResult.Value.ThinStyleData?.Service?.ServiceId,
            User = grammarResult.Value.Username,
            Password = grammarResult.Value.Password,
            ThinLdapSecurityPrincipal = grammarResult.Value.ThinStyleData?.LdapContext,
        };

        // The properties collection may be null when ThinStyleData carries none, and it is passed
        // on unchanged.
        return _propertyMatcher.Process(fullConnectionString, grammarResult.Value.ThinStyleData?.Properties);
    }

    public override ConversionResult<string> ToConnectionString(JdbcOracleThin connection)
    {
        // For simple TNS style, there is no where for any extra properties (such as ServiceName or NetworkProtocol)
        // so just use the entry name
        if (connection.TnsEntryName is not null)
        {
            return ToTnsStyleConnectionString(connection);
        }

        // LDAP and LDAPS use the layout that can carry the security principal. Null or any other
        // value falls back to the thin layout, whose protocol fragment is then "//".
        string connectionString = connection.NetworkProtocol switch
                                  {
                                      JdbcOracleThin.NetworkProtocolValues.Tcp  => ToThinStyleConnectionString(connection),
                                      JdbcOracleThin.NetworkProtocolValues.Tcps => ToThinStyleConnectionString(connection),
                                      JdbcOracleThin.NetworkProtocolValues.Ldap => ToLdapStyleConnectionString(connection),

                                      JdbcOracleThin.NetworkProtocolValues.Ldaps => ToLdapStyleConnectionString(connection),

                                      _ => ToThinStyleConnectionString(connection)
                                  };

        return new ConversionResult<string>(connectionString);
    }

    private static ConversionResult<string> ToTnsStyleConnectionString(JdbcOracleThin connection)
    {
        var userAndPassword = string.Empty;
        if (connection is not null)
        {
            if (connection.User is not null && connection.Password is not null)
            {
                // The user is escaped against both '@' and '/', since either would end it early;
                // the password is escaped only against '@', because it already follows the '/'.
                userAndPassword = $"{EscapeCredentialValue(connection.User, '@', '/')}/{EscapeCredentialValue(connection.Password, '@')}";
            }
            else
            {
                if (connection.User is not null)
                {
                    return new ConversionResult<string>(null, new[]
                    {
                        new ConversionError(ConversionErrorType.UnsupportedPropertyValue, nameof(JdbcOracleThin.Password),
                            null, "No password provided for user.")
                    });
                }

                if (connection.Password is not null)
                {
                    return new ConversionResult<string>(null, new[]
                    {
                        new ConversionError(ConversionErrorType.UnsupportedPropertyValue, nameof(JdbcOracleThin.User),
                            null, "No user provided with password.")
                    });
                }
            }
        }

        return new ConversionResult<string>($"jdbc:oracle:thin:{userAndPassword}@{connection.TnsEntryName}");
    }

    private string ToThinStyleConnectionString(JdbcOracleThin connection)
    {
        var protocolFragment = GetProtocolFragment(connection.NetworkProtocol);
        var portFragment = connection.PortNumber.HasValue ? $":{connection.PortNumber}" : string.Empty;

        var serviceNameFragment = connection.ServiceName is not null ? $"/{connection.ServiceName}" : null;
        var serviceIdFragment = connection.ServiceId is not null ? $":{connection.ServiceId}" : null;
        // If both a service name and an id are set, the name wins and is written after '/'; an id
        // alone is written after ':'. Example: host "db", port 1521 and service name "svc" give
        // "//db:1521/svc".
        var serviceFragment = serviceNameFragment ?? serviceIdFragment ?? string.Empty;

        var propertiesFragment = GetPropertiesFragment(connection);

        return $"jdbc:oracle:thin:@{protocolFragment}{connection.ServerName}{portFragment}{serviceFragment}{propertiesFragment}";
    }

    private string ToLdapStyleConnectionString(JdbcOracleThin connection)
    {
        var protocolFragment = GetProtocolFragment(connection.NetworkProtocol);
        var portFragment = connection.PortNumber.HasValue ? $":{connection.PortNumber}" : string.Empty;

        var serviceNameFragment = connection.ServiceName is not null ? $"/{connection.ServiceName}" : null;
        var serviceIdFragment = connection.ServiceId is not null ? $":{connection.ServiceId}" : null;
        var serviceFragment = serviceNameFragment ?? serviceIdFragment ?? string.Empty;

        // The principal follows the service fragment, separated by a comma.
        var ldapSecurityPrincipalFragment =
            connection.ThinLdapSecurityPrincipal is not null ? $",{connection.ThinLdapSecurityPrincipal}" : string.Empty;

        var propertiesFragment = GetPropertiesFragment(connection);

        return
            $"jdbc:oracle:thin:@{protocolFragment}{connection.ServerName}{portFragment}{serviceFragment}{ldapSecurityPrincipalFragment}{propertiesFragment}";
    }

    private string GetPropertiesFragment(JdbcOracleThin connection)
    {
        // Each pair becomes name=value with its value escaped. The pairs are then joined with '&'
        // after a single '?', for example "?a=1&b=x".
        var properties = _propertyVisitor.Process(connection)
                                         .Select(x => $"{x.Name}={EscapePropertyValue(x.Value)}")
                                         .ToList();
        // An empty list yields an empty string, so no bare '?' is left at the end of the URL.
        if (!properties.Any())
        {
            return string.Empty;
        }

        return $"?{string.Join("&", properties)}";
    }

    private static string GetProtocolFragment(JdbcOracleThin.NetworkProtocolValues? networkProtocol)
    {
        var protocolFragment = networkProtocol switch
                               {
                                   JdbcOracleThin.NetworkProtocolValues.Tcp => "tcp://",

                                   JdbcOracleThin.NetworkProtocolValues.Tcps => "tcps://",

                                   JdbcOracleThin.NetworkProtocolValues.Ldap => "ldap://",

                                   JdbcOracleThin.NetworkProtocolValues.Ldaps => "ldaps://",

                                   _ => "//",
                               };
        return protocolFragment;
    }

    private static string EscapePropertyValue(string value)
    {
        // Leading or trailing spaces or quotes would be trimmed or misread, and '&' or '=' would
        // split the pair, so such values are quoted; all other values pass through unchanged.
        if (value.StartsWith(' ') ||
            value.EndsWith(' ') ||
            value.StartsWith('"') ||
            value.EndsWith('"') ||
            value.Contains('&') ||
            value.Contains('='))
        {
            return Quote(value);
        }

        return value;
    }

    private static string Quote(string value)
    {
        // Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
        // are not doubled again. Example: a"b becomes "a\"b" with surrounding quotes.
        return '"' + value.Replace("\\", "\\\\")
                          .Replace("\"", "\\\"") +
               '"';
    }

    /// <summary>
    /// Quotes a user that holds '@' or '/', or a password that holds '@', which would otherwise be
    /// read as the entry or password separator; any other value is handled as a property value.
    /// </summary>
    private static string EscapeCredentialValue(string value, params char[] separators)
    {
        // Example: the user a/b is quoted because it holds '/', while a password holding '/' is
        // left to EscapePropertyValue.
        return value.IndexOfAny(separators) >= 0 ? Quote(value) : EscapePropertyValue(value);
    }

}
