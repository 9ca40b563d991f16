using System;
using Microsoft.SqlServer.Management.Common;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// A connection to one database, as the add-in's screens use it.
    /// </summary>
    public interface IDatabaseConnection
    {
        DatabaseId DatabaseId { get; }

        string ConnectionString { get; }

        string DatabaseName { get; }

        ServerConnection ServerConnection { get; }

        string ActiveUser { get; }

        bool IsAzure { get; }

        bool IsMasterAvailable { get; }

        bool IsOnline { get; }

        /// <summary>
        /// The server's version; linking refuses major version 8 and below.
        /// </summary>
        Version SqlServerBuild { get; }
    }
}
