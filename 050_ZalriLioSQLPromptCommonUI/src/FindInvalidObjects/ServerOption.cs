/*
 * Wraps a server connection together with the factory used to reach it, as one item in the server
 * drop-down. ToString supplies the text shown in that list.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public class ServerOption
    {
        public ConnectionProperties ConnectionProperties { get; }

        public IConnectionFactory ConnectionFactory { get; }

        public ServerOption(ConnectionProperties serverConnection, IConnectionFactory connectionFactory)
        {
            ConnectionProperties = serverConnection;
            ConnectionFactory = connectionFactory;
        }

        public override string ToString()
        {
            // For example, a SQL login gives "db01 - sa". Integrated security shows the current
            // Windows user name instead of the stored username.
            return ConnectionProperties.Server + " - " + (ConnectionProperties.UseIntegratedSecurity ? Environment.UserName : ConnectionProperties.Username);
        }
    }
}
