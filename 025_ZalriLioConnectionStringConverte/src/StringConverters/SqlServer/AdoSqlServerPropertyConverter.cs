/*
 * Translates between SQL Server ADO connection-string keywords and an AdoSqlServer object in both
 * directions. Matcher supplies the reading side: each accepted keyword, synonyms included, is
 * paired with a setter. Visitor supplies the writing side: each property is paired with one
 * keyword and a getter. Both sides share the same value-case arrays, so booleans, enums and
 * authentication modes are read and written with one spelling table. Data Source text goes through
 * AdoSqlServerDataSourceGrammar when read and through WriteDataSource when written.
 */
using System;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SqlServer
{
    internal static class AdoSqlServerPropertyConverter
    {
        /// <summary>
        /// Every call builds a fresh matcher. Several keywords feed the same setter, so "Server",
        /// "Addr", "Address", "Network Address" and "Data Source" all end up in DataSource.
        /// </summary>
        public static PropertyMatcher<AdoSqlServer> Matcher()
        {
            // The initializer is shorthand for the same two-argument Add used on the lines below.
            // Those entries take the raw text unchanged.
            var matcher = new PropertyMatcher<AdoSqlServer>
            {
                { "App", (t, v) => t.ApplicationName = v },
                { "Application Name", (t, v) => t.ApplicationName = v },
            };
            // The third argument supplies the accepted spellings and their typed results, so
            // "readOnly" becomes ApplicationIntentValues.ReadOnly instead of being stored as text.
            matcher.Add("ApplicationIntent", (t, v) => t.ApplicationIntent = v, ApplicationIntentCases);
            matcher.Add("Application Intent", (t, v) => t.ApplicationIntent = v, ApplicationIntentCases);
            matcher.Add("Async", (t, v) => t.Async = v, BoolCases);
            matcher.Add("Asynchronous Processing", (t, v) => t.Async = v, BoolCases);
            matcher.Add("AttachDBFilename", (t, v) => t.AttachDbFilename = v);
            // "Extended Properties" and "Initial File Name" are accepted here as further synonyms
            // that also fill AttachDbFilename.
            matcher.Add("Extended Properties", (t, v) => t.AttachDbFilename = v);
            matcher.Add("Initial File Name", (t, v) => t.AttachDbFilename = v);
            matcher.Add("Authentication", (t, v) => t.Authentication = v, AuthCases);
            matcher.Add("Column Encryption Setting", (t, v) => t.ColumnEncryptionSetting = v, ColumnEncryptionCases);
            // Three keywords share ConnectTimeout. The visitor writes this property back only as
            // "Timeout".
            matcher.Add("Connect Timeout", (t, v) => t.ConnectTimeout = v);
            matcher.Add("Connection Timeout", (t, v) => t.ConnectTimeout = v);
            matcher.Add("Timeout", (t, v) => t.ConnectTimeout = v);
            matcher.Add("Connection Lifetime", (t, v) => t.ConnectLifetime = v);
            matcher.Add("Load Balance Timeout", (t, v) => t.ConnectLifetime = v);
            matcher.Add("ConnectRetryCount", (t, v) => t.ConnectRetryCount = v);
            matcher.Add("Connect Retry Count", (t, v) => t.ConnectRetryCount = v);
            matcher.Add("ConnectRetryInterval", (t, v) => t.ConnectRetryInterval = v);
            matcher.Add("Connect Retry Interval", (t, v) => t.ConnectRetryInterval = v);
            matcher.Add("Context Connection", (t, v) => t.ContextConnection = v, BoolCases);
            // Data source keywords pass their text through ParseDataSource, which turns it into
            // structured DataSourceValues. It yields null when the grammar does not match.
            matcher.Add("Addr", (t, v) => t.DataSource = v, ParseDataSource);
            matcher.Add("Address", (t, v) => t.DataSource = v, ParseDataSource);
            matcher.Add("Data Source", (t, v) => t.DataSource = v, ParseDataSource);
            matcher.Add("Server", (t, v) => t.DataSource = v, ParseDataSource);
            matcher.Add("Network Address", (t, v) => t.DataSource = v, ParseDataSource);
            matcher.Add("Encrypt", (t, v) => t.Encrypt = v, BoolCases);
            matcher.Add("Enlist", (t, v) => t.Enlist = v, BoolCases);
            matcher.Add("Failover Partner", (t, v) => t.FailoverPartner = v);
            matcher.Add("Initial Catalog", (t, v) => t.InitialCatalog = v);
            matcher.Add("Database", (t, v) => t.InitialCatalog = v);
            matcher.Add("Integrated Security", (t, v) => t.IntegratedSecurity = v, BoolCases);
            matcher.Add("Trusted_Connection", (t, v) => t.IntegratedSecurity = v, BoolCases);
            matcher.Add("Current Language", (t, v) => t.Language = v);
            matcher.Add("Language", (t, v) => t.Language = v);
            matcher.Add("Max Pool Size", (t, v) => t.MaxPoolSize = v);
            matcher.Add("Min Pool Size", (t, v) => t.MinPoolSize = v);
            matcher.Add("MultipleActiveResultSets", (t, v) => t.MultipleActiveResultSets = v, BoolCases);
            matcher.Add("Multiple Active Result Sets", (t, v) => t.MultipleActiveResultSets = v, BoolCases);
            matcher.Add("MultiSubnetFailover", (t, v) => t.MultiSubnetFailover = v, BoolCases);
            matcher.Add("Multi Subnet Failover", (t, v) => t.MultiSubnetFailover = v, BoolCases);
            matcher.Add("Network Library", (t, v) => t.Network = v);
            matcher.Add("Network", (t, v) => t.Network = v);
            matcher.Add("Net", (t, v) => t.Network = v);
            matcher.Add("Packet Size", (t, v) => t.PacketSize = v);
            matcher.Add("Password", (t, v) => t.Password = v);
            matcher.Add("PWD", (t, v) => t.Password = v);
            matcher.Add("Persist Security Info", (t, v) => t.PersistSecurityInfo = v, BoolCases);
            matcher.Add("PersistSecurityInfo", (t, v) => t.PersistSecurityInfo = v, BoolCases);
            matcher.Add("PoolBlockingPeriod", (t, v) => t.PoolBlockingPeriod = v);
            matcher.Add("Pool Blocking Period", (t, v) => t.PoolBlockingPeriod = v);
            matcher.Add("Pooling", (t, v) => t.Pooling = v, BoolCases);
            matcher.Add("Replication", (t, v) => t.Replication = v, BoolCases);
            matcher.Add("Transaction Binding", (t, v) => t.TransactionBinding = v);
            matcher.Add("TransparentNetworkIPResolution", (t, v) => t.TransparentNetworkIpResolution = v, BoolCases);
            matcher.Add("Transparent Network IP Resolution", (t, v) => t.TransparentNetworkIpResolution = v, BoolCases);
            matcher.Add("TrustServerCertificate", (t, v) => t.TrustServerCertificate = v, BoolCases);
            matcher.Add("Trust Server Certificate", (t, v) => t.TrustServerCertificate = v, BoolCases);
            matcher.Add("Type System Version", (t, v) => t.TypeSystemVersion = v);
            matcher.Add("User ID", (t, v) => t.User = v);
            matcher.Add("User", (t, v) => t.User = v);
            matcher.Add("UID", (t, v) => t.User = v);
            matcher.Add("User Instance", (t, v) => t.UserInstance = v, BoolCases);
            matcher.Add("Workstation ID", (t, v) => t.WorkstationId = v);
            matcher.Add("WSID", (t, v) => t.WorkstationId = v);
            return matcher;
        }

        /// <summary>
        /// Each property set by Matcher appears here exactly once, under a single keyword. Synonyms
        /// therefore collapse on output: a value read from "Server" is written as "Data Source",
        /// one read from "UID" is written as "User", and one read from "Connect Timeout" is written
        /// as "Timeout".
        /// </summary>
        public static PropertyVisitor<AdoSqlServer> Visitor()
        {
            var visitor = new PropertyVisitor<AdoSqlServer>();
            // DataSource is a structured value, so WriteDataSource is passed to turn it back into
            // text.
            visitor.Add("Data Source", (t) => t.DataSource, WriteDataSource);
            visitor.Add("Initial Catalog", (t) => t.InitialCatalog);
            visitor.Add("User", (t) => t.User);
            visitor.Add("Authentication", (t) => t.Authentication, AuthCases);
            visitor.Add("Integrated Security", (t) => t.IntegratedSecurity, BoolCases);
            visitor.Add("Password", (t) => t.Password);
            visitor.Add("Application Name", (t) => t.ApplicationName);
            visitor.Add("ApplicationIntent", (t) => t.ApplicationIntent, ApplicationIntentCases);
            visitor.Add("Async", (t) => t.Async, BoolCases);
            visitor.Add("AttachDBFilename", (t) => t.AttachDbFilename);
            visitor.Add("Column Encryption Setting", (t) => t.ColumnEncryptionSetting, ColumnEncryptionCases);
            visitor.Add("Timeout", (t) => t.ConnectTimeout);
            visitor.Add("Connection Lifetime", (t) => t.ConnectLifetime);
            visitor.Add("ConnectRetryCount", (t) => t.ConnectRetryCount);
            visitor.Add("ConnectRetryInterval", (t) => t.ConnectRetryInterval);
            visitor.Add("Context Connection", (t) => t.ContextConnection, BoolCases);
            visitor.Add("Encrypt", (t) => t.Encrypt, BoolCases);
            visitor.Add("Enlist", (t) => t.Enlist, BoolCases);
            visitor.Add("Failover Partner", (t) => t.FailoverPartner);
            visitor.Add("Language", (t) => t.Language);
            visitor.Add("Max Pool Size", (t) => t.MaxPoolSize);
            visitor.Add("Min Pool Size", (t) => t.MinPoolSize);
            visitor.Add("MultipleActiveResultSets", (t) => t.MultipleActiveResultSets, BoolCases);
            visitor.Add("MultiSubnetFailover", (t) => t.MultiSubnetFailover, BoolCases);
            visitor.Add("Network", (t) => t.Network);
            visitor.Add("Packet Size", (t) => t.PacketSize);
            visitor.Add("Persist Security Info", (t) => t.PersistSecurityInfo, BoolCases);
            visitor.Add("PoolBlockingPeriod", (t) => t.PoolBlockingPeriod);
            visitor.Add("Pooling", (t) => t.Pooling, BoolCases);
            visitor.Add("Replication", (t) => t.Replication, BoolCases);
            visitor.Add("Transaction Binding", (t) => t.TransactionBinding);
            visitor.Add("TransparentNetworkIPResolution", (t) => t.TransparentNetworkIpResolution, BoolCases);
            visitor.Add("TrustServerCertificate", (t) => t.TrustServerCertificate, BoolCases);
            visitor.Add("Type System Version", (t) => t.TypeSystemVersion);
            visitor.Add("User Instance", (t) => t.UserInstance, BoolCases);
            visitor.Add("Workstation ID", (t) => t.WorkstationId);
            return visitor;
        }

        /// <summary>
        /// Uses Superpower's TryParse so that a malformed value gives a null result rather than an
        /// exception. The caller sees null whenever parsed.HasValue is false.
        /// </summary>
        private static AdoSqlServer.DataSourceValues? ParseDataSource(string str)
        {
            var parsed = AdoSqlServerDataSourceGrammar.DataSource.TryParse(str);
            return parsed.HasValue ? parsed.Value : null;
        }

        /// <summary>
        /// Rebuilds the text form from the protocol, and each protocol decides which fields are
        /// used. For example, Tcp with host "db1", instance "SQLEXPRESS" and port 1433 gives
        /// "tcp:db1\SQLEXPRESS,1433". A null protocol gives the same text without the "tcp:"
        /// prefix.
        /// </summary>
        private static string WriteDataSource(AdoSqlServer.DataSourceValues dataSource)
        {
            switch (dataSource.Protocol)
            {
                case null:
                    // Instance and port are optional. Prefix drops each one together with its
                    // separator when it is null, so a bare host "db1" stays "db1".
                    return dataSource.HostName + Prefix("\\", dataSource.InstanceName) + Prefix(",", dataSource.PortNumber);
                case AdoSqlServer.DataSourceProtocol.Tcp:
                    return "tcp:" + dataSource.HostName + Prefix("\\", dataSource.InstanceName) + Prefix(",", dataSource.PortNumber);
                case AdoSqlServer.DataSourceProtocol.Np:
                    // The C# literal "np:\\\\" produces np:\\ in the output. Host "srv" and pipe
                    // "sql\query" give np:\\srv\pipe\sql\query. Instance and port are ignored for
                    // named pipes.
                    return "np:\\\\" + dataSource.HostName + "\\pipe\\" + dataSource.PipeName;
                case AdoSqlServer.DataSourceProtocol.Lpc:
                    // Shared-memory output is fixed text, and every field of dataSource is
                    // ignored.
                    return "lpc:(local)";
                default:
                    // Reached only for protocol values not listed above.
                    throw new ArgumentOutOfRangeException(nameof(dataSource));
            }
        }

        /// <summary>
        /// Joins the separator and the value only when the value is non-null, and otherwise returns
        /// an empty string. For example, Prefix(",", 1433) gives ",1433" and Prefix(",", null)
        /// gives "".
        /// </summary>
        private static string Prefix<T>(string prefix, T maybe)
        {
            return maybe != null ? prefix + maybe : "";
        }

        /// <summary>
        /// Expression-bodied, so every access allocates a new array. Three spellings map to true
        /// and three to false, so on output the visitor must choose one spelling per boolean from
        /// this table.
        /// </summary>
        private static (string ActualValue, bool Result)[] BoolCases => new[]
        {
            ("true", true),
            ("false", false),
            ("yes", true),
            ("no", false),
            ("1", true),
            ("0", false)
        };

        /// <summary>
        /// The column encryption setting is spelled Enabled or Disabled rather than as a boolean.
        /// </summary>
        private static (string ActualValue, bool Result)[] ColumnEncryptionCases => new[]
        {
            ("Enabled", true),
            ("Disabled", false)
        };

        /// <summary>
        /// Each intent has a single spelling, so reading and writing use the same text.
        /// </summary>
        private static (string ActualValue, AdoSqlServer.ApplicationIntentValues Result)[] ApplicationIntentCases => new[]
        {
            ("readOnly", AdoSqlServer.ApplicationIntentValues.ReadOnly),
            ("readWrite", AdoSqlServer.ApplicationIntentValues.ReadWrite),
        };

        /// <summary>
        /// "Active Directory Managed Identity" and "Active Directory MSI" map to two distinct enum
        /// members rather than one shared value.
        /// </summary>
        private static (string ActualValue, AdoSqlServer.AuthenticationValues Result)[] AuthCases => new[]
        {
            ("Sql Password", AdoSqlServer.AuthenticationValues.SqlPassword),
            ("Active Directory Integrated", AdoSqlServer.AuthenticationValues.ActiveDirectoryIntegrated),
            ("Active Directory Password", AdoSqlServer.AuthenticationValues.ActiveDirectoryPassword),
            ("Active Directory Interactive", AdoSqlServer.AuthenticationValues.ActiveDirectoryInteractive),
            ("Active Directory Service Principal", AdoSqlServer.AuthenticationValues.ActiveDirectoryServicePrincipal),
            ("Active Directory Device Code Flow", AdoSqlServer.AuthenticationValues.ActiveDirectoryDeviceCodeFlow),
            ("Active Directory Managed Identity", AdoSqlServer.AuthenticationValues.ActiveDirectoryManagedIdentity),
            ("Active Directory MSI", AdoSqlServer.AuthenticationValues.ActiveDirectoryMsi),
            ("Active Directory Default", AdoSqlServer.AuthenticationValues.ActiveDirectoryDefault)
        };
    }
}
