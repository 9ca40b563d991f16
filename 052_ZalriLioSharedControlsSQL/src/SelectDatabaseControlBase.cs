/*
 * A Windows Forms user control that collects a SQL server name, an authentication mode with an
 * optional user name and password, and a database name. The server and database dropdowns are
 * filled lazily from the virtual GetServerNames and GetDatabaseNames whenever they are opened or
 * arrowed through, and a Refresh entry is inserted as their first item; choosing that entry forces
 * a reload and reselects the previous choice. After each change EnableControls recomputes which
 * inputs are usable, so they unlock in order: server, then authentication, then user name, then
 * password and database. The name getters prefer typed text over the selected item and return null
 * while the Refresh entry is selected. Hosts hear about changes through five events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Shared.Controls.SQL
{
    public class SelectDatabaseControlBase : UserControl
    {
        #region Properties

        /// <summary>
        /// Both name getters run because of the non-short-circuit |. A null DatabaseName, which
        /// happens while its Refresh entry is selected, also yields InvalidServerName. Under SQL
        /// authentication only an empty user name fails; the password is never checked.
        /// </summary>
        public ValidState State
        {
            get
            {
                if (string.IsNullOrEmpty(ServerName) | string.IsNullOrEmpty(DatabaseName))
                {
                    return ValidState.InvalidServerName;
                }

                if (UsingSQLAuthentication && string.IsNullOrEmpty(UserName))
                {
                    return ValidState.InvalidUsernamePassword;
                }

                return ValidState.Valid;
            }
        }

        /// <summary>
        /// This value is used as the caption of the error boxes shown when listing servers or
        /// databases throws a SqlException.
        /// </summary>
        public string SQLProductName
        {
            get
            {
                return m_sUnknownProduct;
            }
            set
            {
                m_sUnknownProduct = value;
            }
        }

        private string m_sUnknownProduct = Resources.Get("MSG_PRODUCTUNKNOWN");

        /// <summary>
        /// With no item selected, the trimmed text is returned. If an item is selected but its text
        /// was edited, the typed text wins: with "server1" selected and the field changed to
        /// "server1x", the result is "server1x".
        /// </summary>
        public string ServerName
        {
            get
            {
                if (cboServer1.SelectedItem == null)
                {
                    return cboServer1.Text.Trim();
                }

                // The cast requires every item in the list to be an ImageComboBoxEntry; an item of
                // any other type throws here.
                if (((ImageComboBoxEntry)cboServer1.SelectedItem).Value is RefreshItem)
                {
                    return null;
                }
                string sComboText = cboServer1.SelectedItem.ToString().Trim();
                string sFieldText = cboServer1.Text.Trim();
                if (sComboText != sFieldText)
                {
                    return sFieldText;
                }
                return sComboText;
            }
        }

        public string UserName
        {
            get
            {
                // The user name is trimmed, but Password returns its text untrimmed, so leading or
                // trailing spaces in a password are kept.
                return txtUserName1.Text.Trim();
            }
        }


        public string Password
        {
            get
            {
                return txtPassword1.Text;
            }
        }

        public string DatabaseName
        {
            get
            {
                if (cboDatabase1.SelectedItem == null)
                {
                    return cboDatabase1.Text.Trim();
                }

                // As with ServerName, text typed over a selected item wins over the item's name.
                if (((ImageComboBoxEntry)cboDatabase1.SelectedItem).Value is RefreshItem)
                {
                    return null;
                }
                string sComboText = cboDatabase1.SelectedItem.ToString().Trim();
                string sFieldText = cboDatabase1.Text.Trim();
                if (sComboText != sFieldText)
                {
                    return sFieldText;
                }
                return sComboText;
            }
        }


        /// <summary>
        /// The two radio buttons share one container, so exactly one of UseIntegratedSecurity and
        /// UsingSQLAuthentication is true; Windows authentication starts checked.
        /// </summary>
        public bool UseIntegratedSecurity
        {
            get
            {
                return optWindowsAuthentication1.Checked;
            }
        }

        public bool UsingSQLAuthentication
        {
            get
            {
                return optSQLAuthentication1.Checked;
            }
        }

        /// <summary>
        /// Gets and sets whether the user should be allowed to select a database;
        /// if this is not allowed the database selection control will be hidden.
        /// </summary>
        public bool AllowSelectDatabase
        {
            get { return m_bAllowSelectDatabase; }
            // Hiding the database combo does not clear its text, so DatabaseName and State still
            // read whatever it holds.
            set
            {
                m_bAllowSelectDatabase = value;
                cboDatabase1.Visible = m_bAllowSelectDatabase;
                m_DatabaseLabel.Visible = m_bAllowSelectDatabase;
            }
        }

        #endregion

        /// <summary>
        /// ServerChanged fires both on every server text edit and on each selection of a real item;
        /// DatabaseChanged behaves the same way for the database combo.
        /// </summary>
        public event EventHandler ServerChanged;
        public event EventHandler AuthenticationModeChanged;
        public event EventHandler UsernameChanged;
        public event EventHandler PasswordChanged;
        public event EventHandler DatabaseChanged;

        #region Constructors / Destructors

        public SelectDatabaseControlBase()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // This runs right after the controls exist, so with an empty server field everything
            // except the server combo starts disabled.
            EnableControls();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns imageList1 and m_tooltip, because both were constructed with it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region InitializeComponent

        private System.Windows.Forms.Label m_UsernameLabel;
        private System.Windows.Forms.Label m_ServerLabel;
        protected System.Windows.Forms.TextBox txtUserName1;
        private System.Windows.Forms.Label m_PasswordLabel;
        private System.Windows.Forms.Label m_DatabaseLabel;
        protected System.Windows.Forms.RadioButton optWindowsAuthentication1;
        protected ImageComboBox cboServer1;
        protected System.Windows.Forms.RadioButton optSQLAuthentication1;
        protected System.Windows.Forms.TextBox txtPassword1;
        protected ImageComboBox cboDatabase1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.ContextMenu contextMenu2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Every layout value and text comes from the ResourceManager for this type. Only the
        /// Windows radio button's CheckedChanged is hooked; because the buttons toggle together, it
        /// fires for switches in both directions. Images[0] and Images[1] of imageList1 are later
        /// used for server and database entries.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources =
                new System.Resources.ResourceManager(typeof(SelectDatabaseControlBase));
            this.txtUserName1 = new System.Windows.Forms.TextBox();
            this.m_UsernameLabel = new System.Windows.Forms.Label();
            this.m_ServerLabel = new System.Windows.Forms.Label();
            this.optWindowsAuthentication1 = new System.Windows.Forms.RadioButton();
            this.cboServer1 = new ZalriLio.Shared.Controls.ImageComboBox();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.optSQLAuthentication1 = new System.Windows.Forms.RadioButton();
            this.txtPassword1 = new System.Windows.Forms.TextBox();
            this.m_PasswordLabel = new System.Windows.Forms.Label();
            this.m_DatabaseLabel = new System.Windows.Forms.Label();
            this.cboDatabase1 = new ZalriLio.Shared.Controls.ImageComboBox();
            this.contextMenu2 = new System.Windows.Forms.ContextMenu();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.m_tooltip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            //
            // txtUserName1
            //
            this.txtUserName1.AccessibleDescription = resources.GetString("txtUserName1.AccessibleDescription");
            this.txtUserName1.AccessibleName = resources.GetString("txtUserName1.AccessibleName");
            this.txtUserName1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtUserName1.Anchor")));
            this.txtUserName1.AutoSize = ((bool)(resources.GetObject("txtUserName1.AutoSize")));
            this.txtUserName1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtUserName1.BackgroundImage")));
            this.txtUserName1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtUserName1.Dock")));
            this.txtUserName1.Enabled = ((bool)(resources.GetObject("txtUserName1.Enabled")));
            this.txtUserName1.Font = ((System.Drawing.Font)(resources.GetObject("txtUserName1.Font")));
            this.txtUserName1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtUserName1.ImeMode")));
            this.txtUserName1.Location = ((System.Drawing.Point)(resources.GetObject("txtUserName1.Location")));
            this.txtUserName1.MaxLength = ((int)(resources.GetObject("txtUserName1.MaxLength")));
            this.txtUserName1.Multiline = ((bool)(resources.GetObject("txtUserName1.Multiline")));
            this.txtUserName1.Name = "txtUserName1";
            this.txtUserName1.PasswordChar = ((char)(resources.GetObject("txtUserName1.PasswordChar")));
            this.txtUserName1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtUserName1.RightToLeft")));
            this.txtUserName1.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtUserName1.ScrollBars")));
            this.txtUserName1.Size = ((System.Drawing.Size)(resources.GetObject("txtUserName1.Size")));
            this.txtUserName1.TabIndex = ((int)(resources.GetObject("txtUserName1.TabIndex")));
            this.txtUserName1.Text = resources.GetString("txtUserName1.Text");
            this.txtUserName1.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtUserName1.TextAlign")));
            this.m_tooltip.SetToolTip(this.txtUserName1, resources.GetString("txtUserName1.ToolTip"));
            this.txtUserName1.Visible = ((bool)(resources.GetObject("txtUserName1.Visible")));
            this.txtUserName1.WordWrap = ((bool)(resources.GetObject("txtUserName1.WordWrap")));
            this.txtUserName1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TxtUserName_KeyUp);
            //
            // m_UsernameLabel
            //
            this.m_UsernameLabel.AccessibleDescription = resources.GetString("m_UsernameLabel.AccessibleDescription");
            this.m_UsernameLabel.AccessibleName = resources.GetString("m_UsernameLabel.AccessibleName");
            this.m_UsernameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_UsernameLabel.Anchor")));
            this.m_UsernameLabel.AutoSize = ((bool)(resources.GetObject("m_UsernameLabel.AutoSize")));
            this.m_UsernameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_UsernameLabel.Dock")));
            this.m_UsernameLabel.Enabled = ((bool)(resources.GetObject("m_UsernameLabel.Enabled")));
            this.m_UsernameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_UsernameLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_UsernameLabel.Font")));
            this.m_UsernameLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_UsernameLabel.Image")));
            this.m_UsernameLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_UsernameLabel.ImageAlign")));
            this.m_UsernameLabel.ImageIndex = ((int)(resources.GetObject("m_UsernameLabel.ImageIndex")));
            this.m_UsernameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_UsernameLabel.ImeMode")));
            this.m_UsernameLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_UsernameLabel.Location")));
            this.m_UsernameLabel.Name = "m_UsernameLabel";
            this.m_UsernameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_UsernameLabel.RightToLeft")));
            this.m_UsernameLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_UsernameLabel.Size")));
            this.m_UsernameLabel.TabIndex = ((int)(resources.GetObject("m_UsernameLabel.TabIndex")));
            this.m_UsernameLabel.Text = resources.GetString("m_UsernameLabel.Text");
            this.m_UsernameLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_UsernameLabel.TextAlign")));
            this.m_tooltip.SetToolTip(this.m_UsernameLabel, resources.GetString("m_UsernameLabel.ToolTip"));
            this.m_UsernameLabel.Visible = ((bool)(resources.GetObject("m_UsernameLabel.Visible")));
            //
            // m_ServerLabel
            //
            this.m_ServerLabel.AccessibleDescription = resources.GetString("m_ServerLabel.AccessibleDescription");
            this.m_ServerLabel.AccessibleName = resources.GetString("m_ServerLabel.AccessibleName");
            this.m_ServerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ServerLabel.Anchor")));
            this.m_ServerLabel.AutoSize = ((bool)(resources.GetObject("m_ServerLabel.AutoSize")));
            this.m_ServerLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ServerLabel.Dock")));
            this.m_ServerLabel.Enabled = ((bool)(resources.GetObject("m_ServerLabel.Enabled")));
            this.m_ServerLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_ServerLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_ServerLabel.Font")));
            this.m_ServerLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_ServerLabel.Image")));
            this.m_ServerLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_ServerLabel.ImageAlign")));
            this.m_ServerLabel.ImageIndex = ((int)(resources.GetObject("m_ServerLabel.ImageIndex")));
            this.m_ServerLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ServerLabel.ImeMode")));
            this.m_ServerLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_ServerLabel.Location")));
            this.m_ServerLabel.Name = "m_ServerLabel";
            this.m_ServerLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ServerLabel.RightToLeft")));
            this.m_ServerLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_ServerLabel.Size")));
            this.m_ServerLabel.TabIndex = ((int)(resources.GetObject("m_ServerLabel.TabIndex")));
            this.m_ServerLabel.Text = resources.GetString("m_ServerLabel.Text");
            this.m_ServerLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_ServerLabel.TextAlign")));
            this.m_tooltip.SetToolTip(this.m_ServerLabel, resources.GetString("m_ServerLabel.ToolTip"));
            this.m_ServerLabel.Visible = ((bool)(resources.GetObject("m_ServerLabel.Visible")));
            //
            // optWindowsAuthentication1
            //
            this.optWindowsAuthentication1.AccessibleDescription = resources.GetString("optWindowsAuthentication1.AccessibleDescription");
            this.optWindowsAuthentication1.AccessibleName = resources.GetString("optWindowsAuthentication1.AccessibleName");
            this.optWindowsAuthentication1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optWindowsAuthentication1.Anchor")));
            this.optWindowsAuthentication1.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optWindowsAuthentication1.Appearance")));
            this.optWindowsAuthentication1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optWindowsAuthentication1.BackgroundImage")));
            this.optWindowsAuthentication1.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optWindowsAuthentication1.CheckAlign")));
            this.optWindowsAuthentication1.Checked = true;
            this.optWindowsAuthentication1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optWindowsAuthentication1.Dock")));
            this.optWindowsAuthentication1.Enabled = ((bool)(resources.GetObject("optWindowsAuthentication1.Enabled")));
            this.optWindowsAuthentication1.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optWindowsAuthentication1.FlatStyle")));
            this.optWindowsAuthentication1.Font = ((System.Drawing.Font)(resources.GetObject("optWindowsAuthentication1.Font")));
            this.optWindowsAuthentication1.Image = ((System.Drawing.Image)(resources.GetObject("optWindowsAuthentication1.Image")));
            this.optWindowsAuthentication1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optWindowsAuthentication1.ImageAlign")));
            this.optWindowsAuthentication1.ImageIndex = ((int)(resources.GetObject("optWindowsAuthentication1.ImageIndex")));
            this.optWindowsAuthentication1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optWindowsAuthentication1.ImeMode")));
            this.optWindowsAuthentication1.Location = ((System.Drawing.Point)(resources.GetObject("optWindowsAuthentication1.Location")));
            this.optWindowsAuthentication1.Name = "optWindowsAuthentication1";
            this.optWindowsAuthentication1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optWindowsAuthentication1.RightToLeft")));
            this.optWindowsAuthentication1.Size = ((System.Drawing.Size)(resources.GetObject("optWindowsAuthentication1.Size")));
            this.optWindowsAuthentication1.TabIndex = ((int)(resources.GetObject("optWindowsAuthentication1.TabIndex")));
            this.optWindowsAuthentication1.TabStop = true;
            this.optWindowsAuthentication1.Text = resources.GetString("optWindowsAuthentication1.Text");
            this.optWindowsAuthentication1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optWindowsAuthentication1.TextAlign")));
            this.m_tooltip.SetToolTip(this.optWindowsAuthentication1, resources.GetString("optWindowsAuthentication1.ToolTip"));
            this.optWindowsAuthentication1.Visible = ((bool)(resources.GetObject("optWindowsAuthentication1.Visible")));
            this.optWindowsAuthentication1.CheckedChanged += new System.EventHandler(this.OptAuth_CheckedChanged);
            //
            // cboServer1
            //
            this.cboServer1.AccessibleDescription = resources.GetString("cboServer1.AccessibleDescription");
            this.cboServer1.AccessibleName = resources.GetString("cboServer1.AccessibleName");
            this.cboServer1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cboServer1.Anchor")));
            this.cboServer1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cboServer1.BackgroundImage")));
            this.cboServer1.ContextMenu = this.contextMenu1;
            this.cboServer1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cboServer1.Dock")));
            this.cboServer1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboServer1.Enabled = ((bool)(resources.GetObject("cboServer1.Enabled")));
            this.cboServer1.Font = ((System.Drawing.Font)(resources.GetObject("cboServer1.Font")));
            this.cboServer1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cboServer1.ImeMode")));
            this.cboServer1.IntegralHeight = ((bool)(resources.GetObject("cboServer1.IntegralHeight")));
            this.cboServer1.ItemHeight = ((int)(resources.GetObject("cboServer1.ItemHeight")));
            this.cboServer1.Location = ((System.Drawing.Point)(resources.GetObject("cboServer1.Location")));
            this.cboServer1.MaxDropDownItems = ((int)(resources.GetObject("cboServer1.MaxDropDownItems")));
            this.cboServer1.MaxDropDownWidth = 350;
            this.cboServer1.MaxLength = ((int)(resources.GetObject("cboServer1.MaxLength")));
            this.cboServer1.Name = "cboServer1";
            this.cboServer1.Padding = 3;
            this.cboServer1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cboServer1.RightToLeft")));
            this.cboServer1.Size = ((System.Drawing.Size)(resources.GetObject("cboServer1.Size")));
            this.cboServer1.TabIndex = ((int)(resources.GetObject("cboServer1.TabIndex")));
            this.cboServer1.Text = resources.GetString("cboServer1.Text");
            this.m_tooltip.SetToolTip(this.cboServer1, resources.GetString("cboServer1.ToolTip"));
            this.cboServer1.Visible = ((bool)(resources.GetObject("cboServer1.Visible")));
            this.cboServer1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboServer1_KeyDown);
            this.cboServer1.DropDown += new System.EventHandler(this.cboServer1_DropDown);
            this.cboServer1.TextChanged += new System.EventHandler(this.cboServer_TextChanged);
            this.cboServer1.SelectedIndexChanged += new System.EventHandler(this.cboServer1_SelectedIndexChanged);
            //
            // contextMenu1
            //
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
                                                     {
                                                         this.menuItem1
                                                     });
            this.contextMenu1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("contextMenu1.RightToLeft")));
            //
            // menuItem1
            //
            this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
            this.menuItem1.Index = 0;
            this.menuItem1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem1.Shortcut")));
            this.menuItem1.ShowShortcut = ((bool)(resources.GetObject("menuItem1.ShowShortcut")));
            this.menuItem1.Text = resources.GetString("menuItem1.Text");
            this.menuItem1.Visible = ((bool)(resources.GetObject("menuItem1.Visible")));
            this.menuItem1.Click += new System.EventHandler(this.ServerRefresh_Click);
            //
            // optSQLAuthentication1
            //
            this.optSQLAuthentication1.AccessibleDescription = resources.GetString("optSQLAuthentication1.AccessibleDescription");
            this.optSQLAuthentication1.AccessibleName = resources.GetString("optSQLAuthentication1.AccessibleName");
            this.optSQLAuthentication1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optSQLAuthentication1.Anchor")));
            this.optSQLAuthentication1.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optSQLAuthentication1.Appearance")));
            this.optSQLAuthentication1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optSQLAuthentication1.BackgroundImage")));
            this.optSQLAuthentication1.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSQLAuthentication1.CheckAlign")));
            this.optSQLAuthentication1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optSQLAuthentication1.Dock")));
            this.optSQLAuthentication1.Enabled = ((bool)(resources.GetObject("optSQLAuthentication1.Enabled")));
            this.optSQLAuthentication1.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optSQLAuthentication1.FlatStyle")));
            this.optSQLAuthentication1.Font = ((System.Drawing.Font)(resources.GetObject("optSQLAuthentication1.Font")));
            this.optSQLAuthentication1.Image = ((System.Drawing.Image)(resources.GetObject("optSQLAuthentication1.Image")));
            this.optSQLAuthentication1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSQLAuthentication1.ImageAlign")));
            this.optSQLAuthentication1.ImageIndex = ((int)(resources.GetObject("optSQLAuthentication1.ImageIndex")));
            this.optSQLAuthentication1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optSQLAuthentication1.ImeMode")));
            this.optSQLAuthentication1.Location = ((System.Drawing.Point)(resources.GetObject("optSQLAuthentication1.Location")));
            this.optSQLAuthentication1.Name = "optSQLAuthentication1";
            this.optSQLAuthentication1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optSQLAuthentication1.RightToLeft")));
            this.optSQLAuthentication1.Size = ((System.Drawing.Size)(resources.GetObject("optSQLAuthentication1.Size")));
            this.optSQLAuthentication1.TabIndex = ((int)(resources.GetObject("optSQLAuthentication1.TabIndex")));
            this.optSQLAuthentication1.Text = resources.GetString("optSQLAuthentication1.Text");
            this.optSQLAuthentication1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optSQLAuthentication1.TextAlign")));
            this.m_tooltip.SetToolTip(this.optSQLAuthentication1, resources.GetString("optSQLAuthentication1.ToolTip"));
            this.optSQLAuthentication1.Visible = ((bool)(resources.GetObject("optSQLAuthentication1.Visible")));
            //
            // txtPassword1
            //
            this.txtPassword1.AccessibleDescription = resources.GetString("txtPassword1.AccessibleDescription");
            this.txtPassword1.AccessibleName = resources.GetString("txtPassword1.AccessibleName");
            this.txtPassword1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtPassword1.Anchor")));
            this.txtPassword1.AutoSize = ((bool)(resources.GetObject("txtPassword1.AutoSize")));
            this.txtPassword1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtPassword1.BackgroundImage")));
            this.txtPassword1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtPassword1.Dock")));
            this.txtPassword1.Enabled = ((bool)(resources.GetObject("txtPassword1.Enabled")));
            this.txtPassword1.Font = ((System.Drawing.Font)(resources.GetObject("txtPassword1.Font")));
            this.txtPassword1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtPassword1.ImeMode")));
            this.txtPassword1.Location = ((System.Drawing.Point)(resources.GetObject("txtPassword1.Location")));
            this.txtPassword1.MaxLength = ((int)(resources.GetObject("txtPassword1.MaxLength")));
            this.txtPassword1.Multiline = ((bool)(resources.GetObject("txtPassword1.Multiline")));
            this.txtPassword1.Name = "txtPassword1";
            this.txtPassword1.PasswordChar = ((char)(resources.GetObject("txtPassword1.PasswordChar")));
            this.txtPassword1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtPassword1.RightToLeft")));
            this.txtPassword1.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtPassword1.ScrollBars")));
            this.txtPassword1.Size = ((System.Drawing.Size)(resources.GetObject("txtPassword1.Size")));
            this.txtPassword1.TabIndex = ((int)(resources.GetObject("txtPassword1.TabIndex")));
            this.txtPassword1.Text = resources.GetString("txtPassword1.Text");
            this.txtPassword1.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtPassword1.TextAlign")));
            this.m_tooltip.SetToolTip(this.txtPassword1, resources.GetString("txtPassword1.ToolTip"));
            this.txtPassword1.Visible = ((bool)(resources.GetObject("txtPassword1.Visible")));
            this.txtPassword1.WordWrap = ((bool)(resources.GetObject("txtPassword1.WordWrap")));
            this.txtPassword1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TxtPassword_KeyUp);
            //
            // m_PasswordLabel
            //
            this.m_PasswordLabel.AccessibleDescription = resources.GetString("m_PasswordLabel.AccessibleDescription");
            this.m_PasswordLabel.AccessibleName = resources.GetString("m_PasswordLabel.AccessibleName");
            this.m_PasswordLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_PasswordLabel.Anchor")));
            this.m_PasswordLabel.AutoSize = ((bool)(resources.GetObject("m_PasswordLabel.AutoSize")));
            this.m_PasswordLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_PasswordLabel.Dock")));
            this.m_PasswordLabel.Enabled = ((bool)(resources.GetObject("m_PasswordLabel.Enabled")));
            this.m_PasswordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_PasswordLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_PasswordLabel.Font")));
            this.m_PasswordLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_PasswordLabel.Image")));
            this.m_PasswordLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_PasswordLabel.ImageAlign")));
            this.m_PasswordLabel.ImageIndex = ((int)(resources.GetObject("m_PasswordLabel.ImageIndex")));
            this.m_PasswordLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_PasswordLabel.ImeMode")));
            this.m_PasswordLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_PasswordLabel.Location")));
            this.m_PasswordLabel.Name = "m_PasswordLabel";
            this.m_PasswordLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_PasswordLabel.RightToLeft")));
            this.m_PasswordLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_PasswordLabel.Size")));
            this.m_PasswordLabel.TabIndex = ((int)(resources.GetObject("m_PasswordLabel.TabIndex")));
            this.m_PasswordLabel.Text = resources.GetString("m_PasswordLabel.Text");
            this.m_PasswordLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_PasswordLabel.TextAlign")));
            this.m_tooltip.SetToolTip(this.m_PasswordLabel, resources.GetString("m_PasswordLabel.ToolTip"));
            this.m_PasswordLabel.Visible = ((bool)(resources.GetObject("m_PasswordLabel.Visible")));
            //
            // m_DatabaseLabel
            //
            this.m_DatabaseLabel.AccessibleDescription = resources.GetString("m_DatabaseLabel.AccessibleDescription");
            this.m_DatabaseLabel.AccessibleName = resources.GetString("m_DatabaseLabel.AccessibleName");
            this.m_DatabaseLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_DatabaseLabel.Anchor")));
            this.m_DatabaseLabel.AutoSize = ((bool)(resources.GetObject("m_DatabaseLabel.AutoSize")));
            this.m_DatabaseLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_DatabaseLabel.Dock")));
            this.m_DatabaseLabel.Enabled = ((bool)(resources.GetObject("m_DatabaseLabel.Enabled")));
            this.m_DatabaseLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_DatabaseLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_DatabaseLabel.Font")));
            this.m_DatabaseLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_DatabaseLabel.Image")));
            this.m_DatabaseLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_DatabaseLabel.ImageAlign")));
            this.m_DatabaseLabel.ImageIndex = ((int)(resources.GetObject("m_DatabaseLabel.ImageIndex")));
            this.m_DatabaseLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_DatabaseLabel.ImeMode")));
            this.m_DatabaseLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_DatabaseLabel.Location")));
            this.m_DatabaseLabel.Name = "m_DatabaseLabel";
            this.m_DatabaseLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_DatabaseLabel.RightToLeft")));
            this.m_DatabaseLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_DatabaseLabel.Size")));
            this.m_DatabaseLabel.TabIndex = ((int)(resources.GetObject("m_DatabaseLabel.TabIndex")));
            this.m_DatabaseLabel.Text = resources.GetString("m_DatabaseLabel.Text");
            this.m_DatabaseLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_DatabaseLabel.TextAlign")));
            this.m_tooltip.SetToolTip(this.m_DatabaseLabel, resources.GetString("m_DatabaseLabel.ToolTip"));
            this.m_DatabaseLabel.Visible = ((bool)(resources.GetObject("m_DatabaseLabel.Visible")));
            //
            // cboDatabase1
            //
            this.cboDatabase1.AccessibleDescription = resources.GetString("cboDatabase1.AccessibleDescription");
            this.cboDatabase1.AccessibleName = resources.GetString("cboDatabase1.AccessibleName");
            this.cboDatabase1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cboDatabase1.Anchor")));
            this.cboDatabase1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cboDatabase1.BackgroundImage")));
            this.cboDatabase1.ContextMenu = this.contextMenu2;
            this.cboDatabase1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cboDatabase1.Dock")));
            this.cboDatabase1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboDatabase1.Enabled = ((bool)(resources.GetObject("cboDatabase1.Enabled")));
            this.cboDatabase1.Font = ((System.Drawing.Font)(resources.GetObject("cboDatabase1.Font")));
            this.cboDatabase1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cboDatabase1.ImeMode")));
            this.cboDatabase1.IntegralHeight = ((bool)(resources.GetObject("cboDatabase1.IntegralHeight")));
            this.cboDatabase1.ItemHeight = ((int)(resources.GetObject("cboDatabase1.ItemHeight")));
            this.cboDatabase1.Location = ((System.Drawing.Point)(resources.GetObject("cboDatabase1.Location")));
            this.cboDatabase1.MaxDropDownItems = ((int)(resources.GetObject("cboDatabase1.MaxDropDownItems")));
            this.cboDatabase1.MaxDropDownWidth = 350;
            this.cboDatabase1.MaxLength = ((int)(resources.GetObject("cboDatabase1.MaxLength")));
            this.cboDatabase1.Name = "cboDatabase1";
            this.cboDatabase1.Padding = 3;
            this.cboDatabase1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cboDatabase1.RightToLeft")));
            this.cboDatabase1.Size = ((System.Drawing.Size)(resources.GetObject("cboDatabase1.Size")));
            this.cboDatabase1.TabIndex = ((int)(resources.GetObject("cboDatabase1.TabIndex")));
            this.cboDatabase1.Text = resources.GetString("cboDatabase1.Text");
            this.m_tooltip.SetToolTip(this.cboDatabase1, resources.GetString("cboDatabase1.ToolTip"));
            this.cboDatabase1.Visible = ((bool)(resources.GetObject("cboDatabase1.Visible")));
            this.cboDatabase1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboDatabase_KeyDown);
            this.cboDatabase1.DropDown += new System.EventHandler(this.cboDatabase_DropDown);
            this.cboDatabase1.TextChanged += new System.EventHandler(this.cboDatabase_TextChanged);
            this.cboDatabase1.SelectedIndexChanged += new System.EventHandler(this.cboDatabase_SelectedIndexChanged);
            this.cboDatabase1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cboDatabase_KeyUp);
            //
            // contextMenu2
            //
            this.contextMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
                                                     {
                                                         this.menuItem3
                                                     });
            this.contextMenu2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("contextMenu2.RightToLeft")));
            //
            // menuItem3
            //
            this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
            this.menuItem3.Index = 0;
            this.menuItem3.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem3.Shortcut")));
            this.menuItem3.ShowShortcut = ((bool)(resources.GetObject("menuItem3.ShowShortcut")));
            this.menuItem3.Text = resources.GetString("menuItem3.Text");
            this.menuItem3.Visible = ((bool)(resources.GetObject("menuItem3.Visible")));
            this.menuItem3.Click += new System.EventHandler(this.DatabaseRefresh_Click);
            //
            // imageList1
            //
            this.imageList1.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageList1.ImageSize")));
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            //
            // menuItem2
            //
            this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
            this.menuItem2.Index = -1;
            this.menuItem2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem2.Shortcut")));
            this.menuItem2.ShowShortcut = ((bool)(resources.GetObject("menuItem2.ShowShortcut")));
            this.menuItem2.Text = resources.GetString("menuItem2.Text");
            this.menuItem2.Visible = ((bool)(resources.GetObject("menuItem2.Visible")));
            //
            // SelectDatabaseControlBase
            //
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.txtUserName1);
            this.Controls.Add(this.m_UsernameLabel);
            this.Controls.Add(this.m_ServerLabel);
            this.Controls.Add(this.optWindowsAuthentication1);
            this.Controls.Add(this.cboServer1);
            this.Controls.Add(this.optSQLAuthentication1);
            this.Controls.Add(this.txtPassword1);
            this.Controls.Add(this.m_PasswordLabel);
            this.Controls.Add(this.m_DatabaseLabel);
            this.Controls.Add(this.cboDatabase1);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "SelectDatabaseControlBase";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.m_tooltip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
        }

        #endregion

        #region Methods

        #region Populating Dropdowns

        /// <summary>
        /// Gets a possible/suggested list of servers for the dropdown.
        /// </summary>
        /// <param name="forceRefresh">Whether to force a refresh from the provider; relevant for databases.</param>
        public virtual string[] GetServerNames(bool forceRefresh)
        {
            // This is the default sample list; subclasses override it, and forceRefresh is ignored
            // here.
            return new[] { "server1", "server2", "server3" };
        }

        /// <summary>
        /// Gets a possible/suggested list of databases for the dropdown.
        /// </summary>
        /// <param name="forceRefresh">Whether to force a refresh from the provider; relevant for databases.</param>
        public virtual string[] GetDatabaseNames(bool forceRefresh)
        {
            // The names are built from the current ServerName: for server "srvA" this gives "srvA
            // DB1", "srvA DB2" and "srvA DB3".
            return new[] { ServerName + " DB1", ServerName + " DB2", ServerName + " DB3" };
        }

        #endregion

        /// <summary>
        /// The database text is set first, so ServerChanged handlers triggered by the server text
        /// already see the new database name. Both assignments raise their TextChanged handlers
        /// before the final EnableControls.
        /// </summary>
        public void Init(string serverName, string databaseName)
        {
            cboDatabase1.Text = databaseName;
            cboServer1.Text = serverName;
            EnableControls();
        }

        #region Server and Database Refreshs & Enables

        /// <summary>
        /// Enables/disables server and database controls
        /// </summary>
        private void EnableControls()
        {
            bool bEnabled = Enabled;
            // SQL authentication is taken to mean "Windows authentication not checked".
            bool bSQLAuthEnabled = !optWindowsAuthentication1.Checked;

            m_ServerLabel.Enabled = bEnabled;
            cboServer1.Enabled = Enabled;

            // A server counts as usable when a real item is selected or non-blank text is typed;
            // the Refresh entry never counts.
            bool canConnect = false;
            if (cboServer1.SelectedItem != null)
            {
                // An item in the server list is selected, but what if the user typed something and then hit
                // one of arrow keys which changes the selected item? Don't want to be considered valid then.
                ImageComboBoxEntry item = cboServer1.SelectedItem as ImageComboBoxEntry;
                canConnect = (!(item.Value is RefreshItem));
            }
            else
            {
                //check text, something present means valid
                canConnect = ((cboServer1.Text != null) && (cboServer1.Text.Trim().Length > 0));
            }

            optWindowsAuthentication1.Enabled = bEnabled && canConnect;
            optSQLAuthentication1.Enabled = bEnabled && canConnect;

            m_UsernameLabel.Enabled = bEnabled && bSQLAuthEnabled && canConnect;
            m_PasswordLabel.Enabled = bEnabled && bSQLAuthEnabled && canConnect;
            txtUserName1.Enabled = bEnabled && bSQLAuthEnabled && canConnect;
            bool hasUsername = (txtUserName1.Text != null) && (txtUserName1.Text.Trim().Length > 0);
            // The password needs a user name as well as SQL authentication. Typing a name
            // therefore unlocks the password box on the next key release.
            txtPassword1.Enabled =
                bEnabled && bSQLAuthEnabled && hasUsername && canConnect; //enabled true if username has text
            // Example: with SQL authentication, server "s1" and an empty user name, the database
            // combo is disabled; switching to Windows authentication enables it without a user
            // name.
            cboDatabase1.Enabled = bEnabled && canConnect && (!bSQLAuthEnabled || hasUsername);
            m_DatabaseLabel.Enabled = cboDatabase1.Enabled;
        } // EnableControls()

        /// <summary>
        /// This handler also covers switching to SQL authentication, because the Windows button
        /// raises CheckedChanged when it becomes unchecked.
        /// </summary>
        private void OptAuth_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
            OnAuthenticationModeChanged();
        }

        /// <summary>
        /// The new list is compared with the cached one position by position. Previous {a,b}
        /// against new {a,c} differs at index 1 and returns true. An unchanged list returns false,
        /// and RefreshServer then leaves the items and selection alone.
        /// </summary>
        private bool RefreshChanged(string[] names)
        {
            if (m_previousServerNameList == null)
            {
                return true;
            }

            if (m_previousServerNameList.Length != names.Length)
            {
                return true;
            }

            for (int i = 0; i < m_previousServerNameList.Length; i++)
            {
                if (m_previousServerNameList[i] != names[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This is the same comparison, made against the cached database list.
        /// </summary>
        private bool DatabaseRefreshChanged(string[] names)
        {
            if (m_previousDatabaseNameList == null)
            {
                return true;
            }

            if (m_previousDatabaseNameList.Length != names.Length)
            {
                return true;
            }

            for (int i = 0; i < m_previousDatabaseNameList.Length; i++)
            {
                if (m_previousDatabaseNameList[i] != names[i])
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Refresh the database dropdown by fetching names via GetDatabaseNames() with the given force refresh preference.
        /// </summary>
        private void RefreshDatabase(bool forceRefresh)
        {
            try
            {
                // Without a server there is nothing to list. This also covers the server Refresh
                // entry being selected, where ServerName is null.
                if ((ServerName == null) || (ServerName.Trim().Length == 0))
                {
                    return;
                }

                // The text and index are saved before Populate replaces the items, so the user's
                // choice can be restored afterwards.
                string currText = cboDatabase1.Text;
                int selectedIndex = cboDatabase1.SelectedIndex;

                // The finally block resets the cursor on every path, including the early return.
                Cursor.Current = Cursors.WaitCursor;

                string[] names = GetDatabaseNames(forceRefresh);

                // A forced refresh always repopulates, even when the names are unchanged.
                if (forceRefresh || DatabaseRefreshChanged(names))
                {
                    IList<object> objects = new List<object>(names);
                    // Index 0 is always the Refresh entry, which is why index 0 is treated
                    // specially below.
                    objects.Insert(0, new ImageComboBoxEntry(m_refreshItem, null));

                    // While this flag is set, cboDatabase_SelectedIndexChanged ignores the Refresh
                    // entry, so Populate's selection changes cannot start a nested forced refresh.
                    m_isUpdatingDatabaseList = true;
                    cboDatabase1.Populate(objects, imageList1.Images[1]);
                    m_isUpdatingDatabaseList = false;

                    m_previousDatabaseNameList = names;

                    // If the Refresh entry was selected, the first real name is picked when there
                    // is one. Otherwise the selection is cleared and the saved text is put back,
                    // so a typed name survives the repopulation.
                    if (selectedIndex == 0)
                    {
                        if (cboDatabase1.Items.Count > 1)
                        {
                            cboDatabase1.SelectedIndex = 1;
                        }
                    }
                    else
                    {
                        cboDatabase1.SelectedItem = null;
                        cboDatabase1.Text = currText;
                    }
                }
            }
            catch (SqlException SQLex)
            {
                // After a SqlException the list keeps only the Refresh entry, and the cache is
                // cleared so the next open fetches again. Exceptions of other types are not caught
                // here.
                cboDatabase1.Items.Clear();
                m_previousDatabaseNameList = null;
                cboDatabase1.Items.Add(new ImageComboBoxEntry(m_refreshItem, null));

                MessageBox.Show(this, SQLex.Message, m_sUnknownProduct, MessageBoxButtons.OK, MessageBoxIcon.Error);
                EnableControls();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        } // RefreshDatabase();

        /// <summary>
        /// Refresh the server dropdown by fetching names via GetServerNames() with the given force refresh preference.
        /// </summary>
        private void RefreshServer(bool forceRefresh)
        {
            try
            {
                // Unlike RefreshDatabase, no server precondition applies; listing servers needs no
                // prior input.
                string currText = cboServer1.Text;
                int selectedIndex = cboServer1.SelectedIndex;

                Cursor.Current = Cursors.WaitCursor;

                string[] names = GetServerNames(forceRefresh);
                if (forceRefresh || RefreshChanged(names))
                {
                    IList<object> objects = new List<object>(names);
                    objects.Insert(0, new ImageComboBoxEntry(m_refreshItem, null));

                    m_isUpdatingServerList = true;
                    cboServer1.Populate(objects, imageList1.Images[0]);
                    m_isUpdatingServerList = false;

                    m_previousServerNameList = names;

                    if (selectedIndex == 0)
                    {
                        if (cboServer1.Items.Count > 1)
                        {
                            cboServer1.SelectedIndex = 1;
                        }
                    }
                    else
                    {
                        cboServer1.SelectedItem = null;
                        cboServer1.Text = currText;
                    }
                }
            }
            catch (SqlException SQLex)
            {
                // On failure the server list and its cache are left unchanged.
                MessageBox.Show(this, SQLex.Message, m_sUnknownProduct, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        } // RefreshServer();

        #endregion

        #region GUI Events

        /// <summary>
        /// Each opening asks for a non-forced list; RefreshChanged skips repopulating when nothing
        /// changed.
        /// </summary>
        private void cboServer1_DropDown(object sender, EventArgs e)
        {
            RefreshServer(false);
        }

        private void cboServer1_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down can change the selection without opening the list, so the list is loaded
            // first.
            if (e.KeyCode == Keys.Up | e.KeyCode == Keys.Down)
            {
                RefreshServer(false);
            }
        }

        private void cboDatabase_DropDown(object sender, EventArgs e)
        {
            RefreshDatabase(false);
        }

        private void cboDatabase_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up | e.KeyCode == Keys.Down)
            {
                RefreshDatabase(false);
            }
        }

        /// <summary>
        /// This is the Refresh item of the server combo's context menu.
        /// </summary>
        private void ServerRefresh_Click(object sender, EventArgs e)
        {
            RefreshServer(true);
        }

        private void DatabaseRefresh_Click(object sender, EventArgs e)
        {
            RefreshDatabase(true);
        }

        private void cboServer1_SelectedIndexChanged(object sender, EventArgs e)
        {
            object item = cboServer1.SelectedItem;
            // The Refresh entry only acts when the user chose it, not while Populate is changing
            // items.
            if (item != null && (((ImageComboBoxEntry)item).Value is RefreshItem))
            {
                if (!m_isUpdatingServerList)
                {
                    RefreshServer(true);
                    // After a forced reload the last real item is reselected, if one was recorded.
                    if (m_previouslySelectedItem != null)
                    {
                        cboServer1.SelectedItem = m_previouslySelectedItem;
                    }
                }
            }
            else
            {
                // Only real items are remembered, so the Refresh entry is never restored as a
                // choice.
                m_previouslySelectedItem = cboServer1.SelectedItem;
                OnServerChanged();
            }

            EnableControls();
        }

        /// <summary>
        /// The check runs on every key release, so the password and database fields update as the
        /// name is typed.
        /// </summary>
        private void TxtUserName_KeyUp(object sender, KeyEventArgs e)
        {
            EnableControls();
            OnUsernameChanged();
        }

        private void TxtPassword_KeyUp(object sender, KeyEventArgs e)
        {
            EnableControls();
            OnPasswordChanged();
        }

        /// <summary>
        /// This mirrors cboServer1_SelectedIndexChanged, with its own flag and remembered
        /// selection.
        /// </summary>
        private void cboDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            object item = cboDatabase1.SelectedItem;
            if ((item != null) && (((ImageComboBoxEntry)item).Value is RefreshItem))
            {
                if (!m_isUpdatingDatabaseList)
                {
                    RefreshDatabase(true);
                    if (m_previouslySelectedDatabase != null)
                    {
                        cboDatabase1.SelectedItem = m_previouslySelectedDatabase;
                    }
                }
            }
            else
            {
                m_previouslySelectedDatabase = cboDatabase1.SelectedItem;
                OnDatabaseChanged();
            }

            EnableControls();
        }

        private void cboDatabase_TextChanged(object sender, EventArgs e)
        {
            // This fires on every database text edit as well, so one selection can raise
            // DatabaseChanged from both this handler and cboDatabase_SelectedIndexChanged. No
            // input depends on the database text, so EnableControls is not called here.
            OnDatabaseChanged();
        }

        private void cboDatabase_KeyUp(object sender, KeyEventArgs e)
        {
        }
        #endregion

        #endregion

        /// <summary>
        /// These methods are protected so subclasses can raise the events; each one is skipped when
        /// nobody has subscribed.
        /// </summary>
        protected void OnServerChanged()
        {
            if (ServerChanged != null)
            {
                ServerChanged(this, EventArgs.Empty);
            }
        }

        protected void OnAuthenticationModeChanged()
        {
            if (AuthenticationModeChanged != null)
            {
                AuthenticationModeChanged(this, EventArgs.Empty);
            }
        }

        protected void OnUsernameChanged()
        {
            if (UsernameChanged != null)
            {
                UsernameChanged(this, EventArgs.Empty);
            }
        }

        protected void OnPasswordChanged()
        {
            if (PasswordChanged != null)
            {
                PasswordChanged(this, EventArgs.Empty);
            }
        }

        protected void OnDatabaseChanged()
        {
            if (DatabaseChanged != null)
            {
                DatabaseChanged(this, EventArgs.Empty);
            }
        }

        private void cboServer_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke in the server field re-evaluates which inputs are usable and
            // notifies hosts.
            EnableControls();
            OnServerChanged();
        }

        #region Private instance variables

        /// <summary>
        /// These hold the last lists that were loaded. Null means a list was never loaded or was
        /// reset after an error, and the next refresh then always repopulates.
        /// </summary>
        private string[] m_previousServerNameList;
        private string[] m_previousDatabaseNameList;

        /// <summary>
        /// Represents the "Refresh" item in the dropdowns.
        /// </summary>
        private class RefreshItem
        {
            /// <summary>
            /// This text is what the dropdown shows for the Refresh entry.
            /// </summary>
            public override string ToString()
            {
                return Resources.Get("ACTION_REFRESH");
            }
        }


        /// <summary>
        /// Instance of "Refresh" item that is added first in the dropdowns.
        /// </summary>
        private static readonly RefreshItem m_refreshItem = new RefreshItem();

        /// <summary>
        /// These flags are true only for the duration of a Populate call.
        /// </summary>
        private bool m_isUpdatingServerList = false;
        private bool m_isUpdatingDatabaseList = false;

        /// <summary>
        /// These are the last non-Refresh selections, restored after a forced reload.
        /// </summary>
        private object m_previouslySelectedItem;
        private object m_previouslySelectedDatabase;
        
        private ToolTip m_tooltip;
        /// <summary>
        /// This starts as true; only the AllowSelectDatabase setter changes the database combo's
        /// visibility from code.
        /// </summary>
        private bool m_bAllowSelectDatabase = true;

#endregion

    }
}
