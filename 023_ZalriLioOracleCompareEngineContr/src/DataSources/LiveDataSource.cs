/*
 * Base for data sources that connect to a live Oracle database. It holds the credentials, connect
 * mode, proxy and edition settings and persists them through custom serialization. It builds a
 * Devart connection string from them plus the text each subclass supplies through
 * GetDataSourceString. Every setter ignores an unchanged value and otherwise marks the object
 * dirty. GetObjectData and the serialization constructor are a matched pair: SavePassword and
 * ConnectAsProxyUser decide whether the password and proxy user are written, so they must be read
 * back first.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Devart.Data.Oracle;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.IO.Serialization;
using System.ComponentModel;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources
{
    [Serializable]
    public abstract class LiveDataSource : DataSource, ILiveDataSource
    {
        private string m_UserId = "";
        private ConnectMode m_ConnectMode;
        private string m_Password;
        private string m_ProxyUser;
        private bool m_SavePassword;
        private bool m_ConnectAsProxyUser;
        private string m_Edition;

        /// <summary>
        /// Subclasses return the text placed after "Data Source=" in ConnectionString, such as a
        /// TNS alias or a host and port descriptor.
        /// </summary>
        public abstract string GetDataSourceString();

        protected LiveDataSource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected LiveDataSource(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

            // Walks every stored entry by name and skips names it does not know, such as the base
            // class's entries. GetObjectData adds savePassword before password and
            // connectAsProxyUser before proxyUser. Each flag is therefore set before the value it
            // gates; if those adds were reordered, a saved password or proxy user would read back
            // as null.
            foreach (var pair in info)
            {
                switch (pair.Name)
                {
                    case "userName":
                        UserId = pair.Value.ToString();
                        break;
                    case "savePassword":
                        SavePassword = bool.Parse(pair.Value.ToString());
                        break;

                    case "password":
                        Password = SavePassword ? pair.Value.ToString() : null;
                        break;

                    case "connectMode":
                        ConnectMode mode;
                        // A stored mode that does not parse falls back to 0, which is
                        // ConnectMode.Normal.
                        ConnectMode = Enum.TryParse(pair.Value.ToString(), out mode) ? mode : 0;
                        break;
                    case "connectAsProxyUser":
                        ConnectAsProxyUser = bool.Parse(pair.Value.ToString());
                        break;
                    case "proxyUser":
                        ProxyUser = ConnectAsProxyUser ? pair.Value.ToString() : null;
                        break;
                    case "edition":
                        Edition = pair.Value.ToString();
                        break;
                }
            }
        }

        public string UserId
        {
            get { return m_UserId; }
            set
            {
                if (m_UserId == value) return;
                m_UserId = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Stays at its default value until RefreshPermissionsDba computes it from this source
        /// through DatabaseUtils.
        /// </summary>
        public Permissions PermissionsDba { get; private set; }

        public void RefreshPermissionsDba(IDatabaseAdapterFactory databaseAdapterFactory)
        {
            PermissionsDba = DatabaseUtils.GetListOfAccessiblePermissions(this, databaseAdapterFactory);
        }

        public string Password
        {
            get { return m_Password; }
            set
            {
                if (m_Password == value) return;
                m_Password = value;
                // A password is serialized only when SavePassword is true, so changing an unsaved
                // password does not make the source dirty.
                if (SavePassword)
                {
                    IsDirty = true;
                }
            }
        }
        public string ProxyUser
        {
            get { return m_ProxyUser; }
            set
            {
                if (m_ProxyUser == value) return;
                m_ProxyUser = value;
                IsDirty = true;
            }
        }

        public bool ConnectAsProxyUser
        {
            get { return m_ConnectAsProxyUser; }
            set
            {
                if (m_ConnectAsProxyUser == value) return;
                m_ConnectAsProxyUser = value;
                IsDirty = true;
            }
        }

        public bool SavePassword
        {
            get { return m_SavePassword; }
            set
            {
                if (m_SavePassword == value) return;
                m_SavePassword = value;
                IsDirty = true;
            }
        }

        public ConnectMode ConnectMode
        {
            get { return m_ConnectMode; }
            set
            {
                if (m_ConnectMode == value) return;
                m_ConnectMode = value;
                IsDirty = true;
            }
        }

        public string Edition
        {
            get { return m_Edition; }
            set
            {
                if (m_Edition == value) return;
                m_Edition = value;
                IsDirty = true;
            }
        }

        public string ConnectionString
        {
            get
            {
                // For example, a subclass returning MYDB gives Data Source=MYDB, and the mode, key
                // and credentials are then layered onto the builder. Normal mode matches no case
                // and leaves the builder's connect mode as it is.
                var connectionString = new OracleConnectionStringBuilder("Data Source=" + GetDataSourceString());
                switch (ConnectMode)
                {
                        case ConnectMode.SYSDBA:
                            connectionString.ConnectMode = OracleConnectMode.SysDba;
                            break;

                        case ConnectMode.SYSOPER:
                            connectionString.ConnectMode = OracleConnectMode.SysOper;
                            break;
                }
                // The key is read again from the embedded resource on every access of this
                // property.
                connectionString.LicenseKey = GetLicenseKey();

                // OR Authentication requires no password
                if (String.IsNullOrEmpty(UserId))
                {
                    connectionString.ConnectionTimeout = 60;
                    connectionString.Pooling = false;
                    connectionString.Unicode = true;
                }
                else
                {
                    // Proxy authentication is required if both userid and proxy are present
                    if (ConnectAsProxyUser && !String.IsNullOrEmpty(UserId) && !String.IsNullOrEmpty(ProxyUser))
                    {
                        connectionString.UserId = this.UserId;
                        connectionString.ProxyUserId = ProxyUser;
                        connectionString.ProxyPassword = Password;
                    }
                    else
                    {
                        connectionString.UserId = this.UserId;
                        connectionString.Password = this.Password;
                        connectionString.ConnectionTimeout = 60;
                        connectionString.Pooling = false;
                        connectionString.Unicode = true;
                    }
                }
                if (!string.IsNullOrEmpty(m_Edition))
                {
                    if (m_Edition.Contains('\"') || m_Edition.Contains('\0'))
                    {
                        //These characters are prohibited by Oracle (caused risk of SQL injection vulnerabilities)
                        throw new NotSupportedException("Oracle editions cannot contain double quotes or null characters");
                    }
                    // For example, Edition E1 yields the run-once command alter session set
                    // edition = "E1".
                    connectionString.RunOnceCommand = "alter session set edition = \"" + m_Edition + '\"';
                }

                return connectionString.ToString();
            }
        }

        private static string GetLicenseKey()
        {
            return LoadResource("Devart.key.txt");
        }

        protected override void GetObjectData(SerializationInfo info)
        {
            base.GetObjectData(info);

            // Entry names here must match the cases in the serialization constructor. connectMode
            // is always written; edition is written only when it is non-empty.
            info.AddValue("userName", UserId);

            info.AddValue("savePassword", SavePassword);
            info.AddValue("connectAsProxyUser", ConnectAsProxyUser);

            if (SavePassword)
            {
                // Written only when SavePassword is true, with EncryptedObject as the declared
                // type.
                info.AddValue("password", Password, typeof(EncryptedObject));
            }


            if (ConnectAsProxyUser)
            {
                info.AddValue("proxyUser", ProxyUser);
            }
            if (!string.IsNullOrEmpty(Edition))
            {
                info.AddValue("edition", Edition);
            }
            info.AddValue("connectMode", ConnectMode);
        }

        /// <summary>
        /// Reads the contents of an embedded resource. 
        /// </summary>
        /// <param name="resource">Ending of the name of the embedded resource</param>
        /// <example>LoadResource("utl/san/foo.bar")</example>
        /// <returns>Contents of the given resource</returns>
        private static string LoadResource(string resource)
        {
            var fileData = string.Empty;
            var assembly = Assembly.GetExecutingAssembly();
            // Takes the first manifest resource whose name ends with the given suffix, so two
            // resources sharing that ending cannot be told apart.
            var resourceToFind = assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(resource));
            using (var stream = assembly.GetManifestResourceStream(resourceToFind))
            {
                if (stream == null)
                {
                    // The message lists every embedded resource name, so a misnamed resource can
                    // be found.
                    throw new Exception("Resource " + resourceToFind + " not found in " + assembly.FullName + ".  Valid resources are: " + String.Join(", ", assembly.GetManifestResourceNames()) + ".");
                }

                using (var reader = new System.IO.StreamReader(stream))
                {
                    fileData = reader.ReadToEnd();
                }
            }
            return fileData;
        }

        /// <summary>
        /// True only when the ProgramData variable is set and a Devart\dotConnect\Oracle folder
        /// exists beneath it.
        /// </summary>
        private static bool IsConnectorInstalled()
        {
            var programData = System.Environment.GetEnvironmentVariable("ProgramData");
            return !string.IsNullOrEmpty(programData) && System.IO.Directory.Exists(System.IO.Path.Combine(programData, @"Devart\dotConnect\Oracle"));
        }
    }
}
