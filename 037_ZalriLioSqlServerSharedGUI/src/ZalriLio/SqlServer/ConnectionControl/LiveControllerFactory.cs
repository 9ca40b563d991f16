using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DatabaseServerDiscovery.SqlServer.Logging;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SqlServer.ConnectionControl.Controllers;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.ConnectionControl.ViewModels;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;

namespace ZalriLio.SqlServer.ConnectionControl.Containers
{
    /// <summary>
    /// Makes the live connection controls' controllers. The recently used servers are kept under
    /// the application's key (RecentServers, Server0..Server9), most recent first; the servers
    /// found on this machine and network follow them in each control's list.
    /// </summary>
    public class LiveControllerFactory : ILiveControllerFactory
    {
        const int c_MaxRecentServers = 10;

        private readonly Action<Exception> m_ReportException;
        private readonly RegistryValuesList m_RecentServers;

        /// <summary>The logger is the one server discovery is handed; SQLServerInstances takes none.</summary>
        public LiveControllerFactory(IProgressLogger logger, Action<Exception> reportException, string applicationName, Version applicationVersion)
        {
            m_ReportException = reportException;
            var registryKey = new ApplicationDetailsService(applicationName, applicationVersion).GetRegistryKey("RecentServers");
            m_RecentServers = new RegistryValuesList(new SharedUtilsLoggingService(), c_MaxRecentServers, registryKey, "Server{0}");
        }

        public Task AddRecentlyUsedServer(string serverName)
        {
            var mru = new MRUList<string>(c_MaxRecentServers, m_RecentServers.GetValues());
            mru.AddRecentlyUsed(serverName);
            m_RecentServers.SetValues(mru.GetRecentlyUsed().ToList());
            return Task.CompletedTask;
        }

        public ILiveController Create() => new LiveController(new LiveViewModel(), this);

        internal List<string> GetRecentServers() => m_RecentServers.GetValues();

        internal void Report(Exception e) => m_ReportException(e);
    }
}

namespace ZalriLio.SqlServer.ConnectionControl.Controllers
{
    /// <summary>Fills a live view model's server and database lists and gives its connection string.</summary>
    internal class LiveController : ILiveController
    {
        private readonly LiveViewModel m_ViewModel;
        private readonly Containers.LiveControllerFactory m_Factory;

        public LiveController(LiveViewModel viewModel, Containers.LiveControllerFactory factory)
        {
            m_ViewModel = viewModel;
            m_Factory = factory;
        }

        public ILiveViewModel ViewModel => m_ViewModel;

        /// <summary>Recent servers first, then those found here; the databases when a server is already chosen.</summary>
        public async Task Initialize()
        {
            var servers = m_Factory.GetRecentServers();
            try
            {
                servers.AddRange(await Task.Run(() => SQLServerInstances.GetAvailable(false)));
            }
            catch (Exception e)
            {
                m_Factory.Report(e);
            }
            m_ViewModel.Servers = servers.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (!string.IsNullOrWhiteSpace(m_ViewModel.Model.ServerName))
                await LoadDatabases(false);
        }

        /// <summary>
        /// A server that can't be reached or refuses the login gives an empty list; other failures
        /// are reported. With force unset, a list read before for the same login is kept.
        /// </summary>
        public async Task LoadDatabases(bool force)
        {
            if (string.IsNullOrWhiteSpace(m_ViewModel.Model.ServerName))
            {
                m_ViewModel.Databases = new List<string>();
                return;
            }
            var builder = new SqlConnectionStringBuilder(ToConnectionString().UnredactedString()) { InitialCatalog = "master" };
            var connectionString = builder.ConnectionString;
            try
            {
                m_ViewModel.Databases = await Task.Run(() => ReadDatabases(connectionString, force));
            }
            catch (SqlException)
            {
                m_ViewModel.Databases = new List<string>();
            }
            catch (Exception e)
            {
                m_ViewModel.Databases = new List<string>();
                m_Factory.Report(e);
            }
        }

        private static readonly Dictionary<string, List<string>> s_Databases = new Dictionary<string, List<string>>();

        [DoNotCaptureVariables]
        private static List<string> ReadDatabases(string connectionString, bool force)
        {
            List<string> names;
            lock (s_Databases)
            {
                if (!force && s_Databases.TryGetValue(connectionString, out names))
                    return names;
            }
            names = new List<string>();
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand("SELECT name FROM sys.databases ORDER BY name", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        names.Add(reader.GetString(0));
                }
            }
            lock (s_Databases)
                s_Databases[connectionString] = names;
            return names;
        }

        /// <summary>The model's details as the engine's live source builds them; the user name and password only where the login takes them.</summary>
        [DoNotCaptureVariables]
        public RedactedString ToConnectionString()
        {
            var model = m_ViewModel.Model;
            var source = new LiveDatabaseSource
            {
                ServerName = model.ServerName,
                DatabaseName = model.DatabaseName,
                AuthenticationType = ToDataSourceVisitor.GetEngineAuthenticationType(model.AuthType),
                UserName = model.AuthType.UsernameRequired ? model.UserName : null,
                Password = model.AuthType.PasswordRequired ? model.Password?.UnredactedString() : null
            };
            return new RedactedString(source.ToConnectionString());
        }
    }
}

namespace ZalriLio.SqlServer.ConnectionControl.ViewModels
{
    /// <summary>
    /// The live connection control's state: the model it edits and the server and database lists
    /// it offers. A new model also raises Server and Database, the names LiveDataSourceViewModel
    /// turns into its summary lines.
    /// </summary>
    internal class LiveViewModel : ILiveViewModel
    {
        private LiveModel m_Model = new LiveModel(true, Utils.AuthenticationType.WindowsAuthentication, null, null, null, null, false);
        private List<string> m_Servers = new List<string>();
        private List<string> m_Databases = new List<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public LiveModel Model
        {
            get => m_Model;
            set
            {
                m_Model = value;
                OnPropertyChanged(nameof(Model));
                OnPropertyChanged("Server");
                OnPropertyChanged("Database");
            }
        }

        public List<string> Servers
        {
            get => m_Servers;
            set { m_Servers = value; OnPropertyChanged(nameof(Servers)); }
        }

        public List<string> Databases
        {
            get => m_Databases;
            set { m_Databases = value; OnPropertyChanged(nameof(Databases)); }
        }

        /// <summary>
        /// Nothing in the tree writes passwords to the Windows credential store, so there is none
        /// to find: the model keeps the password it has.
        /// </summary>
        public void PopulatePasswordsFromWindowsCredentialStore()
        {
        }

        public void CopyTo(ILiveViewModel destination)
        {
            if (destination is LiveViewModel live)
            {
                live.Servers = Servers;
                live.Databases = Databases;
            }
            destination.Model = Model;
        }

        private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
