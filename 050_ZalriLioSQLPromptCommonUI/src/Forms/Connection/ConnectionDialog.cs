using LiveDatabaseSource = ZalriLio.DalbeBex.Engine.LiveDatabaseSource;
using ZalriLio.SqlPrompt.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Connection
{
    /// <summary>
    /// The connection dialog the older add-in shells open (019's connection commands): the data
    /// generator's dialog (079), read and filled as the add-in's connection properties. Written from
    /// the callers.
    /// </summary>
    public class ConnectionDialog : SQLDataGenerator.UI.Forms.Connection.ConnectionDialog
    {
        public ConnectionProperties ConnectionProperties => UseIntegratedSecurity
            ? new ConnectionProperties(ServerName, DatabaseName)
            : new ConnectionProperties(ServerName, DatabaseName, UserName, Password);

        public void Initialize(ConnectionProperties properties)
        {
            Initialize(new LiveDatabaseSource
            {
                ServerName = properties.Server,
                DatabaseName = properties.Database,
                IntegratedSecurity = properties.UseIntegratedSecurity,
                UserName = properties.Username,
                Password = properties.Password
            });
        }
    }
}
