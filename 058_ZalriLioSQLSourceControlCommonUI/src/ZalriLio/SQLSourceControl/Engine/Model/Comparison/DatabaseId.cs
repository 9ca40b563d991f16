using System;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// Names one database on one server, with the connection string that reaches it.
    /// Two ids are equal when they name the same database on the same server.
    /// </summary>
    public sealed class DatabaseId : IEquatable<DatabaseId>
    {
        public DatabaseId(string connectionString, string serverAndInstanceName, string databaseName)
        {
            ConnectionString = connectionString;
            ServerAndInstanceName = serverAndInstanceName;
            DatabaseName = databaseName;
        }

        public string ConnectionString { get; }

        public string ServerAndInstanceName { get; }

        public string DatabaseName { get; }

        public bool Equals(DatabaseId other) =>
            other != null
            && string.Equals(ServerAndInstanceName, other.ServerAndInstanceName, StringComparison.OrdinalIgnoreCase)
            && string.Equals(DatabaseName, other.DatabaseName, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => Equals(obj as DatabaseId);

        public override int GetHashCode() =>
            StringComparer.OrdinalIgnoreCase.GetHashCode(ServerAndInstanceName ?? string.Empty) * 397
            ^ StringComparer.OrdinalIgnoreCase.GetHashCode(DatabaseName ?? string.Empty);

        public override string ToString() => ServerAndInstanceName + "." + DatabaseName;
    }
}
