/*
 * Lets the user pick a server and then a database from two linked drop-down lists.
 * ShowNewConnectionProperties fills the server list from the object explorer's connections and
 * selects the entry that matches the given connection. That selection raises SelectedIndexChanged,
 * which reports the server change and rebuilds the database list for the chosen server. Each
 * database change raises SelectedDatabaseChanged, and it raises HasValidSelectionChanged only when
 * the validity actually changes. Any failure while showing connection properties is sent to the
 * error reporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SQLPrompt.CommonUI.ObjectExplorer;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public partial class ServerAndDatabaseSelector : UserControl
    {
        /// <summary>
        /// Supplies the database names for whichever server connection is selected.
        /// </summary>
        private readonly CachedDatabaseList _cachedDatabaseList = new CachedDatabaseList();

        public ServerOption SelectedServer => (ServerOption)_server.SelectedItem;

        public event EventHandler<EventArgs> SelectedServerChanged;

        public IEnumerable<ServerOption> AvailableServers => _server.Items.Cast<ServerOption>();

        public event EventHandler AvailableServersChanged;

        public string SelectedDatabase => _database.SelectedItem?.ToString();

        public event EventHandler SelectedDatabaseChanged;

        /// <summary>
        /// Holds the last validity value reported to listeners. It starts as false, so the first
        /// database selection raises HasValidSelectionChanged.
        /// </summary>
        private bool _hadValidSelection;

        /// <summary>
        /// True iff the selected server has a selected database.
        /// </summary>
        public bool HasValidSelection => SelectedDatabase != null;

        public event EventHandler HasValidSelectionChanged;

        public ServerAndDatabaseSelector()
        {
            InitializeComponent();
        }

        public void ShowNewConnectionProperties(ConnectionProperties connectionProperties, IObjectExplorer objectExplorer, IConnectionFactory connectionFactory)
        {
            try
            {
                PopulateServerDropDown(connectionProperties, objectExplorer, connectionFactory);

                // PopulateServerDropDown has already picked a database through the server's own
                // connection properties. This step then applies the requested database, or falls
                // back to the first entry when no database is requested.
                if (string.IsNullOrEmpty(connectionProperties.Database))
                {
                    if (_database.Items.Count > 0)
                    {
                        _database.SelectedIndex = 0;
                    }
                }
                else
                {
                    _database.SelectedItem = connectionProperties.Database;
                }
            }
            catch (Exception e)
            {
                ErrorReporter.SendError("Failed to show new connection properties", e);
            }
        }

        #region Private members

        private void PopulateServerDropDown(ConnectionProperties connectionProperties,
            IObjectExplorer objectExplorer, IConnectionFactory connectionFactory)
        {
            _server.Items.Clear();

            foreach (var serverConnection in objectExplorer.GetServerConnections())
            {
                _server.Items.Add(new ServerOption(serverConnection, connectionFactory));
            }

            OnAvailableServersChanged();

            if (_server.Items.Count == 0)
            {
                _server.Enabled = false;
                // With no servers there is no selection change to trigger the handler, so it is
                // called directly. The null selection clears and disables the database list and
                // raises the database events.
                _server_SelectedIndexChanged(_server, null);
                return;
            }

            var serverToSelect = (ServerOption)_server.Items[0];

            // A server matches when the server name and the integrated-security flag are equal
            // and, for SQL logins only, the username is also equal. For example, integrated
            // connections to db01 match whatever username they hold. The first match wins, and
            // item 0 is used when nothing matches.
            foreach (ServerOption serverOption in _server.Items)
            {
                ConnectionProperties oxSqlQueryConnectionProperties = serverOption.ConnectionProperties;

                if (oxSqlQueryConnectionProperties.Server == connectionProperties.Server
                    && oxSqlQueryConnectionProperties.UseIntegratedSecurity == connectionProperties.UseIntegratedSecurity
                    && (oxSqlQueryConnectionProperties.UseIntegratedSecurity
                        || oxSqlQueryConnectionProperties.Username == connectionProperties.Username))
                {
                    serverToSelect = serverOption;
                    break;
                }
            }

            // The items were just cleared, so this always changes the selection and fires
            // _server_SelectedIndexChanged, which repopulates the database list.
            _server.SelectedItem = serverToSelect;
            _server.Enabled = true;
        }

        private void PopulateDatabasesDropDown(ConnectionProperties connectionProperties, IConnectionFactory connectionFactory)
        {
            _database.Items.Clear();

            if (connectionProperties != null)
            {
                _database.Items.AddRange(_cachedDatabaseList.GetDatabases(connectionProperties, connectionFactory));
            }

            if (_database.Items.Count == 0)
            {
                _database.Enabled = false;
                _database_SelectedIndexChanged(_server, null);
                return;
            }

            var databaseToSelect = 0;

            // Uses an exact, case-sensitive string comparison. When the connection names no
            // database or no entry matches, the first database stays selected.
            for (var i = 0; i < _database.Items.Count; i++)
            {
                if ((string)_database.Items[i] == connectionProperties?.Database)
                {
                    databaseToSelect = i;
                    break;
                }
            }

            _database.SelectedIndex = databaseToSelect;
            _database.Enabled = true;
        }

        private void _server_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedOption = (ServerOption)_server.SelectedItem;
            var selectedOptionConnectionProperties = selectedOption?.ConnectionProperties;
            var selectedOptionServerName = selectedOption?.ConnectionFactory;

            // Listeners run before the database list is rebuilt, so SelectedDatabase still shows
            // the previous server's choice at that moment.
            OnSelectedServerChanged();
            PopulateDatabasesDropDown(selectedOptionConnectionProperties, selectedOptionServerName);
        }

        private void _database_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedDatabaseChanged();
        }

        private void OnAvailableServersChanged()
        {
            AvailableServersChanged?.Invoke(this, new EventArgs());
        }

        private void OnSelectedServerChanged()
        {
            SelectedServerChanged?.Invoke(this, new EventArgs());
        }

        private void OnSelectedDatabaseChanged()
        {
            SelectedDatabaseChanged?.Invoke(this, new EventArgs());

            // For example, a change from one database to another keeps the value true and raises
            // only SelectedDatabaseChanged. A change to an empty list flips it to false and raises
            // both events.
            if (_hadValidSelection != HasValidSelection)
            {
                _hadValidSelection = HasValidSelection;
                HasValidSelectionChanged?.Invoke(this, new EventArgs());
            }
        }

        #endregion
    }
}
