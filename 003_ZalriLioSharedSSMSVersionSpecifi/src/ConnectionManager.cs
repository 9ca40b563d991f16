/*
 * Translates SQL Server Management Studio connection objects into the shared IConnectionProperties
 * model and back, and lets callers get or prompt for connections. The constructor hooks the static
 * ShellConnectionDialog.DialogIsShown event. It re-raises each shown dialog as
 * ConnectionDialogOpened and its closing as ConnectionDialogClosed. The static converters map
 * between UIConnectionInfo, IConnectionProperties, connection strings and
 * SqlConnectionInfoWithConnection. They keep the initial database in the DATABASE advanced option
 * and encode integrated security as authentication type 0 and a user name and password as 1.
 * GetConnectionFromUser and FocusedObjectConnectionProperties pass dialog results and the active
 * window's connection through the same UIConnectionInfo converter.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE80;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.ConnectionDlg;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.Util;
using ZalriLio.Shared.Utils.SmartAssembly;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public class ConnectionManager : IConnectionManager
    {
        /// <summary>
        /// Each instance adds its own handler to the static event, and that handler holds a
        /// reference to the instance. As a result, every constructed manager reports every dialog
        /// shown after it was created.
        /// </summary>
        public ConnectionManager()
        {
            ShellConnectionDialog.DialogIsShown += (sender, args) =>
            {
                var dialog = sender as ShellConnectionDialog;
                // A sender that is not a ShellConnectionDialog raises no Opened event; Closed is
                // raised at once with DialogResult.OK instead.
                if (dialog == null)
                {
                    FireConnectionDialogClosed(DialogResult.OK);
                }
                else
                {
                    // The close handler is attached before Opened is raised, so a dialog closed by
                    // an Opened subscriber still reports its DialogResult through
                    // ConnectionDialogClosed.
                    dialog.FormClosed += (o, eventArgs) => FireConnectionDialogClosed(((ShellConnectionDialog)o).DialogResult);
                    FireConnectionDialogOpened(dialog);
                }
            };
        }

        public event EventHandler<SsmsConnectionDialogClosedEventArgs> ConnectionDialogClosed;

        public event EventHandler<SsmsConnectionDialogOpenedEventArgs> ConnectionDialogOpened;

        private void FireConnectionDialogOpened(ShellConnectionDialog dialog)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a NullReferenceException.
            var handler = ConnectionDialogOpened;
            if (handler != null)
                handler(this, new SsmsConnectionDialogOpenedEventArgs(dialog));
        }

        private void FireConnectionDialogClosed(DialogResult dialogResult)
        {
            var handler = ConnectionDialogClosed;
            if (handler != null)
                handler(this, new SsmsConnectionDialogClosedEventArgs(dialogResult));
        }

        /// <summary>
        /// Represents the name of the server or engine to connect to
        /// </summary>
        public string ServerName { [DoNotCaptureVariables] get; [DoNotCaptureVariables] set; }

        /// <summary>
        /// Represents the initial database/catalog to connect to
        /// </summary>
        public string DatabaseName { [DoNotCaptureVariables] get; [DoNotCaptureVariables] set; }

        /// <summary>
        /// Represents whether to use windows credentials for authentication
        /// </summary>
        public bool IntegratedSecurity { get; set; }

        /// <summary>
        /// Represents the user name to use when IntegratedSecurity is false
        /// </summary>
        public string UserName { [DoNotCaptureVariables] get; [DoNotCaptureVariables] set; }

        /// <summary>
        /// Represents the password to use when IntegratedSecurity is false
        /// </summary>
        public string Password { [DoNotCaptureVariables] get; [DoNotCaptureVariables] set; }

        /// <summary>
        /// Represents the ApplicationName to be used in the SqlConnection
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Represents the engine type to connect to
        /// </summary>
        public Guid ServerType { get; set; }

        /// <summary>
        /// Builds shared properties from an SSMS UIConnectionInfo. A missing DATABASE option
        /// becomes an empty string. The server version is copied only when present, as
        /// Major.Minor.BuildNumber with no revision; for example, 9.0.1399 stays 9.0.1399.
        /// </summary>
        [DoNotCaptureVariables]
        internal static IConnectionProperties ConvertConnectionProperties(UIConnectionInfo connectionProperties)
        {
            ConnectionProperties properties = new ConnectionProperties
            {
                ApplicationName = connectionProperties.ApplicationName,
                DatabaseName = connectionProperties.AdvancedOptions["DATABASE"] ?? string.Empty,
                UserName = connectionProperties.UserName,
                Password = connectionProperties.Password,
                ServerName = connectionProperties.ServerName,
                ServerType = connectionProperties.ServerType
            };

            if (connectionProperties.ServerVersion != null)
                properties.ServerVersion = new Version(connectionProperties.ServerVersion.Major, connectionProperties.ServerVersion.Minor, connectionProperties.ServerVersion.BuildNumber);

            // Authentication type 0 maps to integrated security and 1 to a user name and password.
            // Any other value throws SsmsIntegrationException, so every returned object has
            // IntegratedSecurity set from a recognised type.
            switch (connectionProperties.AuthenticationType)
            {
                case 0:
                    properties.IntegratedSecurity = true;
                    break;
                case 1:
                    properties.IntegratedSecurity = false;
                    break;
                default:
                    throw new SsmsIntegrationException(string.Format("Unrecognised AuthenticationType encountered: {0}",
                                                                 connectionProperties.AuthenticationType));
            }
            return properties;
        }

        /// <summary>
        /// Does the reverse of the converter above: IntegratedSecurity true becomes authentication
        /// type 0 and false becomes 1, so a round trip keeps the mode. DatabaseName is written to
        /// the DATABASE option as it is, without the empty-string default used in the other
        /// direction.
        /// </summary>
        [DoNotCaptureVariables]
        internal static UIConnectionInfo ConvertConnectionProperties(IConnectionProperties connectionProperties)
        {
            UIConnectionInfo uiConnectionInfo = new UIConnectionInfo
            {
                ServerName = connectionProperties.ServerName,
                AuthenticationType = connectionProperties.IntegratedSecurity ? 0 : 1,
                UserName = connectionProperties.UserName,
                Password = connectionProperties.Password,
                ServerType = connectionProperties.ServerType,
                ApplicationName = connectionProperties.ApplicationName
            };
            uiConnectionInfo.AdvancedOptions["DATABASE"] = connectionProperties.DatabaseName;

            // Version.Build supplies the build number of ServerVersion; a null ServerVersion
            // leaves the dialog info without one.
            if (connectionProperties.ServerVersion != null)
                uiConnectionInfo.ServerVersion = new ServerVersion(connectionProperties.ServerVersion.Major, connectionProperties.ServerVersion.Minor, connectionProperties.ServerVersion.Build);
            return uiConnectionInfo;
        }

        /// <summary>
        /// Parses the string with SqlConnectionStringBuilder, which throws on malformed input. The
        /// server type is always the default SQL Server GUID, and no server version is set.
        /// Example: "Data Source=srv;Initial Catalog=db;Integrated Security=true" gives ServerName
        /// srv, authentication type 0 and DATABASE db.
        /// </summary>
        [DoNotCaptureVariables]
        internal static UIConnectionInfo ConvertConnectionString(string connectionString)
        {
            SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(connectionString);
            UIConnectionInfo uiConnectionInfo = new UIConnectionInfo
            {
                ServerName = connectionStringBuilder.DataSource,
                AuthenticationType = connectionStringBuilder.IntegratedSecurity ? 0 : 1,
                UserName = connectionStringBuilder.UserID,
                Password = connectionStringBuilder.Password,
                ServerType = DefaultServerTypeGuid,
                ApplicationName = connectionStringBuilder.ApplicationName
            };
            uiConnectionInfo.AdvancedOptions["DATABASE"] = connectionStringBuilder.InitialCatalog;
            return uiConnectionInfo;
        }

        [DoNotCaptureVariables]
        internal static bool TryConvertConnectionPropertiesFromSqlConnectionInfoWithConnection(object connectionInfo, out IConnectionProperties connectionProperties)
        {
            // The type is recognised by its full name string, and its properties are read by name
            // through ReflectionUtils, so this compiles without referencing that type. Any other
            // object returns false with a null result.
            if (connectionInfo.GetType().FullName == "Microsoft.SqlServer.Management.Common.SqlConnectionInfoWithConnection")
            {
                object serverConnection = ReflectionUtils.GetPropertyValue<object, object>(connectionInfo, "ServerConnection");
                // The version is rebuilt from the ToString text of ServerConnection.ServerVersion,
                // so the Version constructor throws unless that text is a dotted numeric version.
                var serverVersion = new Version(ReflectionUtils.GetPropertyValue<object, object>(serverConnection, "ServerVersion").ToString());

                // ServerType goes through ServerTypeGuid, which throws ArgumentException for
                // connection types it does not map.
                connectionProperties = new ConnectionProperties
                {
                    ApplicationName = ReflectionUtils.GetPropertyValue<object, string>(connectionInfo, "ApplicationName"),
                    DatabaseName = ReflectionUtils.GetPropertyValue<object, string>(connectionInfo, "DatabaseName"),
                    IntegratedSecurity = ReflectionUtils.GetPropertyValue<object, bool>(connectionInfo, "UseIntegratedSecurity"),
                    Password = ReflectionUtils.GetPropertyValue<object, string>(connectionInfo, "Password"),
                    ServerName = ReflectionUtils.GetPropertyValue<object, string>(connectionInfo, "ServerName"),
                    ServerType = ServerTypeGuid(ReflectionUtils.GetPropertyValue<object, ConnectionType>(connectionInfo, "ServerType")),
                    ServerVersion = serverVersion,
                    UserName = ReflectionUtils.GetPropertyValue<object, string>(connectionInfo, "UserName")
                };
                return true;
            }

            connectionProperties = null;
            return false;
        }

        /// <summary>
        /// Maps the four handled ConnectionType values to the GUIDs of the matching SSMS server
        /// types. Any other value throws ArgumentException naming the type.
        /// </summary>
        private static Guid ServerTypeGuid(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Sql:
                    return SqlServerType.ServerType;
                case ConnectionType.SqlCe:
                    return SqlServerCeType.ServerType;
                case ConnectionType.Olap:
                    return OlapServerType.ServerType;
                case ConnectionType.Rs:
                    return RSType.ServerType;
                default:
                    throw new ArgumentException(string.Format("Unrecognised connection type {0}", connectionType), "connectionType");
            }
        }

        /// <summary>
        /// Reads the connection of the window chosen by ActiveConnectionState and converts it, so
        /// an unrecognised authentication type throws here as well.
        /// </summary>
        public IConnectionProperties FocusedObjectConnectionProperties(DTE2 application)
        {
            return ConvertConnectionProperties(ActiveConnectionState(application).Connection);
        }

        /// <summary>
        /// The interface member forwards to the static property, so static converters and interface
        /// callers use the same SQL Server type GUID.
        /// </summary>
        Guid IConnectionManager.DefaultServerTypeGuid { get { return DefaultServerTypeGuid; } }

        public static Guid DefaultServerTypeGuid { get { return SqlServerType.ServerType; } }

        /// <summary>
        /// Shows the ConnectionDialog for the given server and database
        /// </summary>
        /// <param name="parent">A <see cref="System.Windows.Forms.IWin32Window"/> that is the owner of this window</param>
        /// <param name="connProperties">If successful, will contain the connection information as entered by the user.</param>
        /// <param name="server">The name of the server to connect to</param>
        /// <param name="database">The name of the database to connect to</param>
        /// <returns>True if the connection test was successful; false otherwise</returns>
        [SuppressMessage("Microsoft.Usage", "CA2214")]
        public bool GetConnectionFromUser(IWin32Window parent, out IConnectionProperties connProperties, string server, string database)
        {
            var connectionDialog = new ConnectionDialog();

            // Only the SQL Server server type is registered with the dialog, and the prepared
            // connection info below uses that same type.
            IServerType serverType = new SqlServerType();
            connectionDialog.AddServer(serverType);

            // The database argument is put into the DATABASE advanced option, so the dialog opens
            // with it as the initial database.
            var ci = new UIConnectionInfo
                         {
                             ServerName = server,
                             ServerType = serverType.ServerType
                         };
            ci.AdvancedOptions["DATABASE"] = database;

            // SQL Server 2005 bug:
            // Because the connection dialog has not been shown, DoOneTimeInitialization has not been called
            // This will cause problems when opening the connection dialog, so just call it
            // See http://connect.microsoft.com/VisualStudio/feedback/ViewFeedback.aspx?FeedbackID=254189
            connectionDialog.Shown += delegate(object sender, EventArgs args)
            {
                try
                {
                    // Stores the prepared connection info in the dialog's private ci field, then
                    // calls its private DoOneTimeInitialization. Both are looked up by name, so a
                    // missing field or method raises an exception that the catch below discards,
                    // and the dialog goes on without them.
                    typeof(ConnectionDialog).GetField("ci", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sender, ci);
                    typeof(ConnectionDialog).GetMethod("DoOneTimeInitialization", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sender, null);
                }
                catch (Exception)
                {
                    // No other option but to swallow the exception
                }
            };

            //Store the Connection Properties if the user was prompted with a connection dialog
            System.Data.IDbConnection newConn;
            // ci is passed by reference and comes back holding what the user entered; a non-null
            // newConn is taken as a connection that was opened successfully.
            connectionDialog.ShowDialogValidateConnection(parent, ref ci, out newConn);

            if (newConn != null)
            {
                // The validation connection is closed at once; callers get only the converted
                // properties and must open their own connection.
                newConn.Close();
                connProperties = ConvertConnectionProperties(ci);
                return true;
            }
            
            // With no connection, the out value is null and the method returns false.
            connProperties = null;
            return false;
        }

        /// <summary>
        /// Opens up the new connection dialog, allowing the user to create / edit / discover a SQL server connection
        /// </summary>
        /// <param name="application"></param>
        public void ShowConnectionDialog(DTE2 application)
        {
            // Hands off to the Object Explorer service's NewConnection; nothing is returned to the
            // caller.
            ServiceProvider.GetService<IObjectExplorerService>(application).NewConnection();
        }

        private static ISqlToolsWindowWithConnectionState ActiveConnectionState(DTE2 application)
        {
            try
            {
                // The document view is tried first. Any exception from it falls back to the query
                // document view, and an exception from that fallback reaches the caller.
                return QueryWindowManager.ActiveDocumentView(application);
            }
            catch (Exception)
            {
                return QueryWindowManager.ActiveQueryDocumentView(application);
            }
        }
    }
}
