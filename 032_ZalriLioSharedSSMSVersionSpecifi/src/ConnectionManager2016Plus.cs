/*
 * Adapts SQL Server Management Studio connection objects to the add-in's IConnectionProperties and
 * back, adding Active Directory password and integrated authentication on top of
 * ConnectionManagerShared. Each static converter here first calls ConnectionManagerShared and then
 * adjusts its result. The class also asks the user for a connection through the SSMS connection
 * dialog and reads the connection of the active query window. It relays the opening and closing of
 * the shell's connection dialog as the ConnectionDialogOpened and ConnectionDialogClosed events,
 * which are the only state the instance members share.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.ConnectionDlg;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Util;
using ZalriLio.SharedSSMS.Interface;
using SmartAssembly.Attributes;
using EnvDTE80;
using Version = System.Version;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public abstract class ConnectionManager2016Plus : IConnectionManager
    {
        public ConnectionManager2016Plus()
        {
            // Every instance adds its own handler to this static shell event. So each shell
            // connection dialog that is shown raises ConnectionDialogOpened once for each instance
            // constructed so far, and later raises ConnectionDialogClosed with the dialog's
            // result.
            ShellConnectionDialog.DialogIsShown += delegate(object sender, EventArgs args)
            {
                ShellConnectionDialog dialog = sender as ShellConnectionDialog;
                // A sender that is not a ShellConnectionDialog gets no Opened event; listeners
                // only see an immediate Closed event with DialogResult.OK.
                if (dialog == null)
                {
                    FireConnectionDialogClosed(DialogResult.OK);
                    return;
                }
                // FormClosed is hooked before ConnectionDialogOpened is raised, so a listener that
                // closes the dialog from inside its Opened handler still produces the matching
                // Closed event.
                dialog.FormClosed += delegate(object o, FormClosedEventArgs eventArgs) { FireConnectionDialogClosed(((ShellConnectionDialog) o).DialogResult); };
                FireConnectionDialogOpened(dialog);
            };
        }

        private void FireConnectionDialogOpened(ShellConnectionDialog dialog)
        {
            // The delegate is copied to a local so that an unsubscribe on another thread, between
            // the null check and the call, cannot leave a null to invoke;
            // FireConnectionDialogClosed uses the same pattern.
            var handler = ConnectionDialogOpened;
            if (handler != null)
            {
                handler(this, new SsmsConnectionDialogOpenedEventArgs(dialog));
            }
        }

        private void FireConnectionDialogClosed(DialogResult dialogResult)
        {
            var handler = ConnectionDialogClosed;
            if (handler != null)
            {
                handler(this, new SsmsConnectionDialogClosedEventArgs(dialogResult));
            }
        }

        [DoNotCaptureVariables]
        internal static IConnectionProperties ConvertConnectionProperties(UIConnectionInfo connectionProperties)
        {
            // The shared conversion fills every field and always sets WindowsIntegrated; the
            // switch below only corrects AuthenticationMethod. IntegratedSecurity stays as the
            // shared code set it, which is true only for type 0. Example: type 2 gives
            // ActiveDirectoryPassword with IntegratedSecurity false.
            var ret = ConnectionManagerShared.ConvertConnectionProperties(connectionProperties);

            switch (connectionProperties.AuthenticationType)
            {
                case 0: // UIConnectionInfo.AuthenticationMethod.Integrated
                    ret.AuthenticationMethod = AuthenticationMethod.WindowsIntegrated;
                    break;
                case 1: // UIConnectionInfo.AuthenticationMethod.Sql
                    ret.AuthenticationMethod = AuthenticationMethod.SqlServerAuthentication;
                    break;
                case 2: // UIConnectionInfo.AuthenticationMethod.ActiveDirectoryPassword
                    ret.AuthenticationMethod = AuthenticationMethod.ActiveDirectoryPassword;
                    break;
                case 3: // UIConnectionInfo.AuthenticationMethod.ActiveDirectoryIntegrated
                    ret.AuthenticationMethod = AuthenticationMethod.ActiveDirectoryIntegrated;
                    break;
                case 4: // Custom authentication keeps the method set by the shared conversion
                    break;
                default:
                    throw new SsmsIntegrationException(string.Format("Unrecognised AuthenticationType encountered: {0}", connectionProperties.AuthenticationType));
            }

            return ret;
        }

        [DoNotCaptureVariables]
        internal static UIConnectionInfo ConvertConnectionProperties(IConnectionProperties connectionProperties)
        {
            // The shared conversion picks AuthenticationType 0 or 1 from IntegratedSecurity alone,
            // and only the two Active Directory methods override it. Example:
            // ActiveDirectoryIntegrated with IntegratedSecurity false becomes 1 and then 3, while
            // SqlServerAuthentication keeps whatever IntegratedSecurity implied.
            var ret = ConnectionManagerShared.ConvertConnectionProperties(connectionProperties);

            switch (connectionProperties.AuthenticationMethod)
            {
                case AuthenticationMethod.ActiveDirectoryPassword:
                    ret.AuthenticationType = 2; // UIConnectionInfo.AuthenticationMethod.ActiveDirectoryPassword
                    break;
                case AuthenticationMethod.ActiveDirectoryIntegrated:
                    ret.AuthenticationType = 3; // UIConnectionInfo.AuthenticationMethod.ActiveDirectoryIntegrated
                    break;
            }

            return ret;
        }

        [DoNotCaptureVariables]
        internal static UIConnectionInfo ConvertConnectionString(string connectionString)
        {
            // The string is parsed twice: once inside the shared conversion, and once here to read
            // the Authentication keyword, which the shared code does not look at. A malformed
            // string makes SqlConnectionStringBuilder throw ArgumentException. Example: Active
            // Directory Password without Integrated Security gets 1 from the shared code, which is
            // then replaced by 2.
            var ret = ConnectionManagerShared.ConvertConnectionString(connectionString);
            var connectionStringBuilder = new SqlConnectionStringBuilder(connectionString);
            switch (connectionStringBuilder.Authentication)
            {
                case SqlAuthenticationMethod.ActiveDirectoryPassword:
                    ret.AuthenticationType = 2; // UIConnectionInfo.AuthenticationMethod.ActiveDirectoryPassword
                    break;
                case SqlAuthenticationMethod.ActiveDirectoryIntegrated:
                    ret.AuthenticationType = 3; // UIConnectionInfo.AuthenticationMethod.ActiveDirectoryIntegrated
                    break;
            }

            return ret;
        }

        [DoNotCaptureVariables]
        internal static bool TryConvertConnectionPropertiesFromSqlConnectionInfo(SqlConnectionInfo connectionInfo, out IConnectionProperties connectionProperties)
        {
            if (connectionInfo != null)
            {
                // Unlike the shared version, this maps Authentication through
                // GetAuthenticationMethod and copies TrustServerCertificate. ServerVersion is
                // rebuilt from its text form with the System.Version string constructor, which
                // throws if that text does not parse.
                connectionProperties = new ConnectionProperties
                {
                    ApplicationName = connectionInfo.ApplicationName,
                    DatabaseName = connectionInfo.DatabaseName,
                    IntegratedSecurity = connectionInfo.UseIntegratedSecurity,
                    Password = connectionInfo.Password,
                    ServerName = connectionInfo.ServerName,
                    ServerType = ConnectionManagerShared.ServerTypeGuid(connectionInfo.ServerType),
                    ServerVersion = connectionInfo.ServerVersion != null ? new Version(connectionInfo.ServerVersion.ToString()) : null,
                    UserName = connectionInfo.UserName,
                    Encrypt = connectionInfo.EncryptConnection,
                    AuthenticationMethod = GetAuthenticationMethod(connectionInfo.Authentication),
                    TrustServerCertificate = connectionInfo.TrustServerCertificate
                };
                return true;
            }

            connectionProperties = null;
            return false;
        }

        /// <summary>
        /// Only SqlPassword and the two Active Directory methods are mapped; every other value,
        /// including integrated Windows authentication, falls to WindowsIntegrated.
        /// </summary>
        private static AuthenticationMethod GetAuthenticationMethod(SqlConnectionInfo.AuthenticationMethod authenticationMethod)
        {
            switch (authenticationMethod)
            {
                case SqlConnectionInfo.AuthenticationMethod.SqlPassword:
                    return AuthenticationMethod.SqlServerAuthentication;
                case SqlConnectionInfo.AuthenticationMethod.ActiveDirectoryPassword:
                    return AuthenticationMethod.ActiveDirectoryPassword;
                case SqlConnectionInfo.AuthenticationMethod.ActiveDirectoryIntegrated:
                    return AuthenticationMethod.ActiveDirectoryIntegrated;
                default:
                    return AuthenticationMethod.WindowsIntegrated;
            }
        }

        public IConnectionProperties FocusedObjectConnectionProperties(DTE2 application)
        {
            // The active window's connection goes through the UIConnectionInfo overload above, so
            // Active Directory methods are reported. Any exception from the fallback lookup in
            // ActiveConnectionState reaches the caller.
            var connectionState = ActiveConnectionState(application);
            return ConvertConnectionProperties(connectionState.Connection);
        }

        /// <summary>
        /// The explicit interface member forwards to the static property, so interface callers and
        /// static callers get the same SQL Server type GUID.
        /// </summary>
        Guid IConnectionManager.DefaultServerTypeGuid
        {
            get
            {
                return DefaultServerTypeGuid;
            }
        }

        public static Guid DefaultServerTypeGuid
        {
            get
            {
                return SqlServerType.ServerType;
            }
        }

        public bool GetConnectionFromUser(IWin32Window parent, out IConnectionProperties connProperties, string server, string database)
        {
            var dlg = new ConnectionDialog();
            var sqlServerType = new SqlServerType();
            dlg.AddServer(sqlServerType);

            // Horrible hack to avoid dealing with the op_Implicit weirdness of UIConnectionInfo -> IConnectionInfoWithConnection
            var ci = new UIConnectionInfo { ServerName = server, ServerType = SqlServerType.ServerType }; // ConnectionDialog will not populate its connection info with the one you give it before calling DoOneTimeInitialization
            // This literal key matches ConnectionManagerShared's private c_Database, so
            // ConvertConnectionProperties reads this database back as DatabaseName if the user
            // keeps it.
            ci.AdvancedOptions["DATABASE"] = database;

            // The Shown handler swaps the prepared ci into the dialog and reruns its
            // initialization, so the server and database appear prefilled. Any reflection failure
            // is swallowed, and the dialog simply opens without them.
            dlg.Shown += (sender, args) =>
            {
                try
                {
                    // Replace the connection info in the connection dialog so that it will be returned filled in
                    typeof(ConnectionDialog).GetField("ci", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(sender, ci);
                    // Call DoOneTimeInitialization via reflection, otherwise the ServerName is not filled in
                    typeof(ConnectionDialog).GetMethod("DoOneTimeInitialization", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(sender, new object[] { });
                    // End of Horrible hack
                }
                catch
                {
                }
            };
            // The returned connection only proves that the entered settings work; it is closed at
            // once, and the result is built from ci, which the dialog hands back through the ref
            // parameter. No connection means the method returns false with connProperties null.
            dlg.ShowDialogValidateConnection(parent, ref ci, out var connection);
            if (connection != null)
            {
                connection.Close();
                connProperties = ConvertConnectionProperties(ci);
                return true;
            }

            connProperties = null;
            return false;
        }

        public void ShowConnectionDialog(DTE2 application)
        {
            var explorer = ServiceProvider.GetService<IObjectExplorerService>(application);
            explorer.NewConnection();
        }

        public event EventHandler<SsmsConnectionDialogClosedEventArgs> ConnectionDialogClosed;
        public event EventHandler<SsmsConnectionDialogOpenedEventArgs> ConnectionDialogOpened;

        /// <summary>
        /// Any exception from ActiveDocumentView makes this fall back to ActiveQueryDocumentView,
        /// whose own exceptions are not caught.
        /// </summary>
        private static ISqlToolsWindowWithConnectionState ActiveConnectionState(DTE2 application)
        {
            try
            {
                return QueryWindowManager.ActiveDocumentView(application);
            }
            catch (Exception)
            {
                return QueryWindowManager.ActiveQueryDocumentView(application);
            }
        }
    }
}
