/*
 * Pairs a server's connection properties with the object that creates connections to it, and
 * labels the pair for display in lists through ToString.
 */
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public class ServerOption
    {
        /// <summary>
        /// With integrated security the label uses the name of the user running the process rather
        /// than the stored Username, e.g. "Server - &lt;process user&gt;".
        /// </summary>
        public string Name => ConnectionProperties.Server + " - " + (ConnectionProperties.UseIntegratedSecurity ? System.Environment.UserName : ConnectionProperties.Username);

        public ConnectionProperties ConnectionProperties { get; private set; }

        public IConnectionCreator ConnectionCreator { get; private set; }

        public ServerOption(ConnectionProperties serverConnection, IConnectionCreator connectionCreator)
        {
            ConnectionProperties = serverConnection;
            ConnectionCreator = connectionCreator;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
