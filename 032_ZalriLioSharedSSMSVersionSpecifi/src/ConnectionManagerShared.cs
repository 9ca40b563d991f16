/*
 * Converts between SSMS connection descriptions (UIConnectionInfo, connection strings and
 * SqlConnectionInfo) and the add-in's IConnectionProperties. Database, encryption and certificate
 * trust are stored as string entries in AdvancedOptions under the keys below, so each direction
 * reads what the other writes. Authentication is reduced here to a single integrated-or-not
 * choice; ConnectionManager2016Plus calls these static converters and ServerTypeGuid and then
 * refines the method. The instance side asks the user for a connection through the SSMS dialog,
 * reads the active query window's connection, and forwards the shell connection dialog's opening
 * and closing as events.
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
    public abstract class ConnectionManagerShared : IConnectionManager
    {
        /// <summary>
        /// These are AdvancedOptions keys. Both conversion directions and GetConnectionFromUser
        /// must use the same spelling, or values written by one are read back as missing.
        /// </summary>
        private const string c_Database = "DATABASE";
        private const string c_EncryptConnection = "ENCRYPT_CONNECTION";
        private const string c_TrustServerCertificate = "TRUST_SERVER_CERTIFICATE";

        public ConnectionManagerShared()
        {
            // Every instance adds a handler to this static event, so each shell connection dialog
            // shown raises the events once for each instance constructed. FormClosed is subscribed
            // before ConnectionDialogOpened fires, so a listener that closes the dialog at once
            // still gets ConnectionDialogClosed. A sender of another type yields only a Closed
            // event with OK.
            ShellConnectionDialog.DialogIsShown += delegate(object sender, EventArgs args)
            {
                ShellConnectionDialog dialog = sender as ShellConnectionDialog;
                if (dialog == null)
                {
                    FireConnectionDialogClosed(DialogResult.OK);
                    return;
                }
                dialog.FormClosed += delegate(object o, FormClosedEventArgs eventArgs) { FireConnectionDialogClosed(((ShellConnectionDialog) o).DialogResult); };
                FireConnectionDialogOpened(dialog);
            };
        }

        private void FireConnectionDialogOpened(ShellConnectionDialog dialog)
        {
            // Copying the delegate to a local keeps an unsubscribe from another thread, between
            // the check and the call, from leaving a null to invoke; FireConnectionDialogClosed
            // does the same.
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
            // A missing database entry becomes an empty name, and a missing flag becomes the text
            // of false. Convert.ToBoolean reads that text case-insensitively, and other text such
            // as yes throws FormatException. Example: ENCRYPT_CONNECTION of True gives Encrypt
            // true, and no entry gives false. AuthenticationMethod is always WindowsIntegrated at
            // this point.
            var ret = new ConnectionProperties
            {
                ApplicationName = connectionProperties.ApplicationName,
                DatabaseName = connectionProperties.AdvancedOptions[c_Database] ?? string.Empty,  //Database name set by 'Options' tab
                UserName = connectionProperties.UserName,
                Password = connectionProperties.Password,
                ServerName = connectionProperties.ServerName,
                ServerType = connectionProperties.ServerType,
                Encrypt = Convert.ToBoolean(connectionProperties.AdvancedOptions[c_EncryptConnection] ?? false.ToString()),
                AuthenticationMethod = AuthenticationMethod.WindowsIntegrated,
                TrustServerCertificate = Convert.ToBoolean(connectionProperties.AdvancedOptions[c_TrustServerCertificate] ?? false.ToString()),
            };
            // Only major, minor and build are copied, so the System.Version has no revision; a
            // null ServerVersion leaves ret.ServerVersion unset.
            if (connectionProperties.ServerVersion != null)
            {
                ret.ServerVersion = new Version(
                    connectionProperties.ServerVersion.Major, 
                    connectionProperties.ServerVersion.Minor, 
                    connectionProperties.ServerVersion.BuildNumber);
            }
            // Only type 0 counts as integrated security; types 1 to 4 all give false, and the
            // method stays WindowsIntegrated for ConnectionManager2016Plus to refine. Any other
            // number throws, so an unknown authentication type stops the conversion instead of
            // being guessed.
            switch (connectionProperties.AuthenticationType)
            {
                case 0: // UIConnectionInfo.AuthenticationMethod.Integrated
                    ret.IntegratedSecurity = true;
                    break;
                case 1: // UIConnectionInfo.AuthenticationMethod.Sql
                    ret.IntegratedSecurity = false;
                    break;
                case 2: // UIConnectionInfo.AuthenticationMethod.ActiveDirectoryPassword
                    ret.IntegratedSecurity = false;
                    break;
                case 3: // UIConnectionInfo.AuthenticationMethod.ActiveDirectoryIntegrated
                    ret.IntegratedSecurity = false;
                    break;
                case 4: // UIConnectionInfo.UseCustomAuth
                    ret.IntegratedSecurity = false;
                    break;
                default:
                    throw new SsmsIntegrationException(string.Format("Unrecognised AuthenticationType encountered: {0}", connectionProperties.AuthenticationType));
            }

            return ret;
        }

        [DoNotCaptureVariables]
        internal static UIConnectionInfo ConvertConnectionProperties(IConnectionProperties connectionProperties)
        {
            // This direction uses only IntegratedSecurity (true gives 0, false gives 1) and
            // ignores AuthenticationMethod. So Active Directory settings come back as SQL
            // authentication unless ConnectionManager2016Plus adjusts them.
            var ret = new UIConnectionInfo
            {
                ServerName = connectionProperties.ServerName,
                AuthenticationType = (connectionProperties.IntegratedSecurity
                                          ? 0  //UIConnectionInfo.AuthenticationMethod.Integrated
                                          : 1  //UIConnectionInfo.AuthenticationMethod.Sql
                                     ),
                UserName = connectionProperties.UserName,
                Password = connectionProperties.Password,
                ServerType = connectionProperties.ServerType,
                ApplicationName = connectionProperties.ApplicationName,
            };
            ret.AdvancedOptions[c_Database] = connectionProperties.DatabaseName;   //Database name set by 'Options' tab 
            // Convert.ToString on a bool yields True or False, which the opposite conversion
            // parses back, so Encrypt and TrustServerCertificate survive a round trip.
            ret.AdvancedOptions[c_EncryptConnection] = Convert.ToString(connectionProperties.Encrypt);
            ret.AdvancedOptions[c_TrustServerCertificate] = Convert.ToString(connectionProperties.TrustServerCertificate);

            // Build maps onto ServerVersion's build number, the field the opposite conversion
            // reads back; the revision is dropped.
            if (connectionProperties.ServerVersion != null)
            {
                ret.ServerVersion = new ServerVersion(connectionProperties.ServerVersion.Major,
                                                      connectionProperties.ServerVersion.Minor,
                                                      connectionProperties.ServerVersion.Build);
            }

            return ret;
        }

        [DoNotCaptureVariables]
        internal static UIConnectionInfo ConvertConnectionString(string connectionString)
        {
            // SqlConnectionStringBuilder throws ArgumentException on a malformed string. Absent
            // keywords read as the builder's defaults, so a string with only Data Source gives an
            // empty user, password and database, AuthenticationType 1, and both flags False.
            var sqlConnectionString = new SqlConnectionStringBuilder(connectionString);
            // ServerType is always the default SQL Server GUID and ServerVersion is left unset.
            var ret = new UIConnectionInfo
            {
                ServerName = sqlConnectionString.DataSource,
                AuthenticationType = (sqlConnectionString.IntegratedSecurity
                                        ? 0  //UIConnectionInfo.AuthenticationMethod.Integrated
                                        : 1  //UIConnectionInfo.AuthenticationMethod.Sql
                                     ),
                UserName = sqlConnectionString.UserID,
                Password = sqlConnectionString.Password,
                ServerType = DefaultServerTypeGuid,
                ApplicationName = sqlConnectionString.ApplicationName,
                AdvancedOptions =
                {
                    [c_Database] = sqlConnectionString.InitialCatalog, 
                    [c_EncryptConnection] = Convert.ToString(sqlConnectionString.Encrypt),
                    [c_TrustServerCertificate] = Convert.ToString(sqlConnectionString.TrustServerCertificate),
                },
            };

            return ret;
        }

        [DoNotCaptureVariables]
        internal static bool TryConvertConnectionPropertiesFromSqlConnectionInfo(SqlConnectionInfo connectionInfo, out IConnectionProperties connectionProperties)
        {
            if (connectionInfo != null)
            {
                // This shared version does not copy TrustServerCertificate, and it fixes
                // AuthenticationMethod at WindowsIntegrated whatever connectionInfo.Authentication
                // says. An unrecognised ServerType throws from ServerTypeGuid, and an unparsable
                // version text throws from System.Version, so the method can throw instead of
                // returning false.
                connectionProperties = new ConnectionProperties
                    {
                        ApplicationName = connectionInfo.ApplicationName,
                        DatabaseName = connectionInfo.DatabaseName,
                        IntegratedSecurity = connectionInfo.UseIntegratedSecurity,
                        Password = connectionInfo.Password,
                        ServerName = connectionInfo.ServerName,
                        ServerType = ServerTypeGuid(connectionInfo.ServerType),
                        ServerVersion = connectionInfo.ServerVersion != null ? new Version(connectionInfo.ServerVersion.ToString()) : null,
                        UserName = connectionInfo.UserName,
                        Encrypt = connectionInfo.EncryptConnection,
                        AuthenticationMethod = AuthenticationMethod.WindowsIntegrated
                    };
                return true;
            }

            connectionProperties = null;
            return false;
        }

        /// <summary>
        /// This is protected internal so ConnectionManager2016Plus can reuse it. Four connection
        /// types map to their server type GUIDs; any other ConnectionType value throws
        /// ArgumentException naming the parameter.
        /// </summary>
        protected internal static Guid ServerTypeGuid(ConnectionType connectionType)
        {
            switch(connectionType)
            {
                case ConnectionType.Sql:
                    return SqlServerType.ServerType;
                case ConnectionType.SqlCE:
                    return SqlServerCeType.ServerType;
                case ConnectionType.Olap:
                    return OlapServerType.ServerType;
                case ConnectionType.ReportServer:
                    return RSType.ServerType;
                default:
                    throw new System.ArgumentException(string.Format("Unrecognised connection type {0}", connectionType), "connectionType");
            }
        }

        public IConnectionProperties FocusedObjectConnectionProperties(DTE2 application)
        {
            // This goes through this class's conversion, so an Active Directory connection in the
            // active window is reported as WindowsIntegrated with IntegratedSecurity false.
            var connectionState = ActiveConnectionState(application);
            return ConvertConnectionProperties(connectionState.Connection);
        }

        /// <summary>
        /// This forwards to the static property, so callers through the interface and static
        /// callers see the same SQL Server GUID.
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
            // The prepared info carries only the server, type and database;
            // ShowDialogValidateConnection later hands back the dialog's filled-in info through
            // this same ref variable.
            ci.AdvancedOptions[c_Database] = database;

            // Once the dialog is visible, reflection replaces its private ci field with the
            // prepared info and reruns DoOneTimeInitialization, so the server and database are
            // shown prefilled. Any reflection failure is swallowed, and the dialog opens without
            // them.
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
            // The connection is opened only to validate the entered settings and is closed at
            // once; the result comes from ci. A null connection means nothing was validated, so
            // the method returns false with connProperties null.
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
        /// Any exception from ActiveDocumentView makes this fall back to ActiveQueryDocumentView;
        /// exceptions from the fallback reach the caller.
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
