/*
 * Specializes the shared server-and-database picker for live SQL Server connections. It fills the
 * server list from SQLServerInstances and the database list from SQLServer. It also folds every
 * edit of server, database, user name, password or sign-in mode into one ConfigurationChanged
 * event. Populate copies a saved LiveDatabaseSource into the controls, and each text and radio
 * assignment there goes through the wired handlers, so one Populate call can raise
 * ConfigurationChanged several times. Lookup failures are absorbed here and become a fallback or
 * empty list rather than exceptions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Controls;

namespace ZalriLio.SQLTools.UI
{
    internal class SelectDatabaseControl : SelectDatabaseControlBase
    {
        #region Events

        public event EventHandler ConfigurationChanged;

        #endregion

        #region Constructors

        public SelectDatabaseControl()
        {
            // The base constructor has already created the controls, so this InitializeComponent
            // and SetUpEvents can attach handlers to them.
            InitializeComponent();
            SetUpEvents();
        }

        #endregion

        #region Exposed Methods
        public void Populate(LiveDatabaseSource dataSource)
        {
            if (dataSource != null)
            {
                // Init sets the combo texts, which raises ServerChanged and so
                // ConfigurationChanged before the credentials below are copied.
                Init(dataSource.ServerName, dataSource.DatabaseName);
                txtPassword1.Text = dataSource.Password;
                txtUserName1.Text = dataSource.UserName;

                if (dataSource.IntegratedSecurity)
                    optWindowsAuthentication1.Checked = true;
                else
                    optSQLAuthentication1.Checked = true;
                m_cbSavePassword.Checked = dataSource.SavePassword;
            }
            else
            {
                // With no source the server falls back to "(local)" with a blank database; the
                // sign-in mode and the save-password box keep whatever they held.
                this.Init("(local)", string.Empty);
                txtPassword1.Text = string.Empty;
                txtUserName1.Text = string.Empty;
            }
        }
        #endregion

        #region Private Methods
        private void SetUpEvents()
        {
            txtPassword1.TextChanged += new System.EventHandler(TextBoxTextChanged);
            txtUserName1.TextChanged += new System.EventHandler(TextBoxTextChanged);
            this.ServerChanged += new System.EventHandler(SelectDatabaseControl_ServerChanged);
            this.DatabaseChanged += new System.EventHandler(SelectDatabaseControl_DatabaseChanged);
            // The handlers were already attached in InitializeComponent, so they are detached
            // first and a sign-in mode change raises ConfigurationChanged once.
            this.optWindowsAuthentication1.CheckedChanged -= new System.EventHandler(optWindowsAuthentication1_CheckedChanged);
            this.optSQLAuthentication1.CheckedChanged -= new System.EventHandler(optSQLAuthentication1_CheckedChanged);
            this.optWindowsAuthentication1.CheckedChanged += new System.EventHandler(optWindowsAuthentication1_CheckedChanged);
            this.optSQLAuthentication1.CheckedChanged += new System.EventHandler(optSQLAuthentication1_CheckedChanged);
        }
        #endregion

        #region Control event handlers
        public override string[] GetServerNames(bool forceRefresh)
        {
            // Seeded with "(local)" so that when enumeration throws, which the empty catch
            // swallows, one choice is still returned.
            string[] TheServers = new string[1] { "(local)" };

            try
            {
                TheServers = SQLServerInstances.GetAvailable(forceRefresh);
            }
            catch
            {
            }

            return TheServers;
        }

        /// <summary>
        /// Every exception is caught and shown here, so PopulateDatabaseList in the base class
        /// receives an empty array rather than an exception. When that differs from its cached
        /// list, it shows just the refresh entry.
        /// </summary>
        public override string[] GetDatabaseNames(bool forceRefresh)
        {

            try
            {
                return SQLServer.GetDatabases(this.ServerName, this.UseIntegratedSecurity,
                    this.UserName, this.Password, forceRefresh);
            }
            catch (SqlException ex)
            {
                CommonUtils.ShowErrorMessageBox("The list of databases for the specified SQL Server could not be retrieved: " + ex.Message, "SQL Tools");
                if (ex.Number == 17) // Server does not exist - focus onto the server selection field
                    this.cboServer1.Focus();
                return new string[0];
            }
            catch (Exception ex)
            {
                CommonUtils.ShowErrorMessageBox("The list of databases for the specified SQL Server could not be retrieved: " + ex.Message, "SQL Tools");
                return new string[0];
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// User name and password typing both report as configuration changes, with no check of
        /// what changed.
        /// </summary>
        private void TextBoxTextChanged(object sender, System.EventArgs e)
        {
            OnConfigurationChanged();
        }

        private void SelectDatabaseControl_ServerChanged(object sender, System.EventArgs e)
        {
            OnConfigurationChanged();
        }

        private void SelectDatabaseControl_DatabaseChanged(object sender, System.EventArgs e)
        {
            OnConfigurationChanged();
        }

        /// <summary>
        /// Raised only when there are subscribers; the sender is this control and the arguments
        /// carry no data.
        /// </summary>
        private void OnConfigurationChanged()
        {
            if (ConfigurationChanged != null)
                ConfigurationChanged(this, new EventArgs());
        }
        #endregion

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDatabaseControl));
			this.SuspendLayout();
			// 
			// optWindowsAuthentication1
			// 
			this.optWindowsAuthentication1.CheckedChanged += new System.EventHandler(this.optWindowsAuthentication1_CheckedChanged);
			// 
			// optSQLAuthentication1
			// 
			this.optSQLAuthentication1.CheckedChanged += new System.EventHandler(this.optSQLAuthentication1_CheckedChanged);
			// 
			// m_cbSavePassword
			//
            resources.ApplyResources(m_cbSavePassword, "m_cbSavePassword");
			// 
			// SelectDatabaseControl
			// 
			this.Name = "SelectDatabaseControl";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        private void optSQLAuthentication1_CheckedChanged(object sender, System.EventArgs e)
        {
            OnConfigurationChanged();
        }

        private void optWindowsAuthentication1_CheckedChanged(object sender, System.EventArgs e)
        {
            OnConfigurationChanged();
        }
    }
}
