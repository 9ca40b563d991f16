/*
 * Dialog that installs or uninstalls, depending on the constructor flag, on a server picked in a
 * ServerSelector by passing the connection details to XpInstaller.RunWithProgress. Changes to the
 * server, the username or the authentication mode all re-run the check that enables the action
 * button, and F1 opens a help topic that also depends on the mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ZalriLio.SQL.Controls;

internal class InstallXPDialog : Form
{
	private System.Windows.Forms.Button m_DoIt;
	private System.Windows.Forms.Button m_CloseWindow;
	private ServerSelector m_SelectServer;
	private System.ComponentModel.Container components;
	private bool m_install;

	public InstallXPDialog(bool install)
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
		// InitializeComponent must run first because it creates the button and selector these
		// lines use; the mode-specific title and button text then overwrite the texts loaded from
		// resources.
		m_install = install;
		Text = Messages.GetResourceString(m_install ? "TITLE_INSTALLXP" : "TITLE_UNINSTALLXP");
		m_DoIt.Text = Messages.GetResourceString(m_install ? "ACTION_XPINSTALL" : "ACTION_XPUNINSTALL");
		packageSelectionChanged();
	}

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InstallXPDialog));
		this.m_DoIt = new System.Windows.Forms.Button();
		this.m_CloseWindow = new System.Windows.Forms.Button();
		this.m_SelectServer = new ServerSelector();
		this.SuspendLayout();
		// 
		// m_DoIt
		// 
		this.m_DoIt.AccessibleDescription = resources.GetString("m_DoIt.AccessibleDescription");
		this.m_DoIt.AccessibleName = resources.GetString("m_DoIt.AccessibleName");
		this.m_DoIt.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_DoIt.Anchor")));
		this.m_DoIt.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_DoIt.BackgroundImage")));
		this.m_DoIt.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_DoIt.Dock")));
		this.m_DoIt.Enabled = ((bool)(resources.GetObject("m_DoIt.Enabled")));
		this.m_DoIt.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_DoIt.FlatStyle")));
		this.m_DoIt.Font = ((System.Drawing.Font)(resources.GetObject("m_DoIt.Font")));
		this.m_DoIt.Image = ((System.Drawing.Image)(resources.GetObject("m_DoIt.Image")));
		this.m_DoIt.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_DoIt.ImageAlign")));
		this.m_DoIt.ImageIndex = ((int)(resources.GetObject("m_DoIt.ImageIndex")));
		this.m_DoIt.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_DoIt.ImeMode")));
		this.m_DoIt.Location = ((System.Drawing.Point)(resources.GetObject("m_DoIt.Location")));
		this.m_DoIt.Name = "m_DoIt";
		this.m_DoIt.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_DoIt.RightToLeft")));
		this.m_DoIt.Size = ((System.Drawing.Size)(resources.GetObject("m_DoIt.Size")));
		this.m_DoIt.TabIndex = ((int)(resources.GetObject("m_DoIt.TabIndex")));
		this.m_DoIt.Text = resources.GetString("m_DoIt.Text");
		this.m_DoIt.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_DoIt.TextAlign")));
		this.m_DoIt.Visible = ((bool)(resources.GetObject("m_DoIt.Visible")));
		this.m_DoIt.Click += new System.EventHandler(this.doIt_Click);
		// 
		// m_CloseWindow
		// 
		this.m_CloseWindow.AccessibleDescription = resources.GetString("m_CloseWindow.AccessibleDescription");
		this.m_CloseWindow.AccessibleName = resources.GetString("m_CloseWindow.AccessibleName");
		this.m_CloseWindow.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_CloseWindow.Anchor")));
		this.m_CloseWindow.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_CloseWindow.BackgroundImage")));
		this.m_CloseWindow.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.m_CloseWindow.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_CloseWindow.Dock")));
		this.m_CloseWindow.Enabled = ((bool)(resources.GetObject("m_CloseWindow.Enabled")));
		this.m_CloseWindow.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_CloseWindow.FlatStyle")));
		this.m_CloseWindow.Font = ((System.Drawing.Font)(resources.GetObject("m_CloseWindow.Font")));
		this.m_CloseWindow.Image = ((System.Drawing.Image)(resources.GetObject("m_CloseWindow.Image")));
		this.m_CloseWindow.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_CloseWindow.ImageAlign")));
		this.m_CloseWindow.ImageIndex = ((int)(resources.GetObject("m_CloseWindow.ImageIndex")));
		this.m_CloseWindow.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_CloseWindow.ImeMode")));
		this.m_CloseWindow.Location = ((System.Drawing.Point)(resources.GetObject("m_CloseWindow.Location")));
		this.m_CloseWindow.Name = "m_CloseWindow";
		this.m_CloseWindow.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_CloseWindow.RightToLeft")));
		this.m_CloseWindow.Size = ((System.Drawing.Size)(resources.GetObject("m_CloseWindow.Size")));
		this.m_CloseWindow.TabIndex = ((int)(resources.GetObject("m_CloseWindow.TabIndex")));
		this.m_CloseWindow.Text = resources.GetString("m_CloseWindow.Text");
		this.m_CloseWindow.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_CloseWindow.TextAlign")));
		this.m_CloseWindow.Visible = ((bool)(resources.GetObject("m_CloseWindow.Visible")));
		this.m_CloseWindow.Click += new System.EventHandler(this.cancelButton_Click);
		// 
		// m_SelectServer
		// 
		this.m_SelectServer.AccessibleDescription = resources.GetString("m_SelectServer.AccessibleDescription");
		this.m_SelectServer.AccessibleName = resources.GetString("m_SelectServer.AccessibleName");
		this.m_SelectServer.AllowSelectDatabase = false;
		this.m_SelectServer.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_SelectServer.Anchor")));
		this.m_SelectServer.AutoScroll = ((bool)(resources.GetObject("m_SelectServer.AutoScroll")));
		this.m_SelectServer.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_SelectServer.AutoScrollMargin")));
		this.m_SelectServer.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_SelectServer.AutoScrollMinSize")));
		this.m_SelectServer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_SelectServer.BackgroundImage")));
		this.m_SelectServer.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_SelectServer.Dock")));
		this.m_SelectServer.Enabled = ((bool)(resources.GetObject("m_SelectServer.Enabled")));
		this.m_SelectServer.Font = ((System.Drawing.Font)(resources.GetObject("m_SelectServer.Font")));
		this.m_SelectServer.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_SelectServer.ImeMode")));
		this.m_SelectServer.Location = ((System.Drawing.Point)(resources.GetObject("m_SelectServer.Location")));
		this.m_SelectServer.Name = "m_SelectServer";
		this.m_SelectServer.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_SelectServer.RightToLeft")));
		this.m_SelectServer.Size = ((System.Drawing.Size)(resources.GetObject("m_SelectServer.Size")));
		this.m_SelectServer.SQLProductName = "SQL Log Rescue";
		this.m_SelectServer.TabIndex = ((int)(resources.GetObject("m_SelectServer.TabIndex")));
		this.m_SelectServer.Visible = ((bool)(resources.GetObject("m_SelectServer.Visible")));
		this.m_SelectServer.AuthenticationModeChanged += new System.EventHandler(this.SelectServerChanged);
		this.m_SelectServer.UsernameChanged += new System.EventHandler(this.SelectServerChanged);
		this.m_SelectServer.ServerChanged += new System.EventHandler(this.SelectServerChanged);
		// 
		// InstallXPDialog
		// 
		this.AcceptButton = this.m_CloseWindow;
		this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
		this.AccessibleName = resources.GetString("$this.AccessibleName");
		this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
		this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
		this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
		this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
		this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
		this.CancelButton = this.m_CloseWindow;
		this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
		this.Controls.Add(this.m_SelectServer);
		this.Controls.Add(this.m_CloseWindow);
		this.Controls.Add(this.m_DoIt);
		this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
		this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
		this.KeyPreview = true;
		this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
		this.MaximizeBox = false;
		this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
		this.MinimizeBox = false;
		this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
		this.Name = "InstallXPDialog";
		this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
		this.ShowInTaskbar = false;
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
		this.Text = resources.GetString("$this.Text");
		this.ResumeLayout(false);
	}
	#endregion

	protected override void Dispose( bool disposing )
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void packageSelectionChanged()
	{
		string server = m_SelectServer.ServerName;
		string username = m_SelectServer.UserName;
		// The button is enabled only for a non-blank server plus either integrated security or a
		// non-blank username, so a server of "  " keeps it disabled.
		m_DoIt.Enabled = ((server != null) && (server.Trim().Length > 0))
			&& ((m_SelectServer.UseIntegratedSecurity) || ((username != null) && (username.Trim().Length > 0)));
	}

	private void doIt_Click(object sender, System.EventArgs e)
	{
		string server = m_SelectServer.ServerName;
		string user = null;
		string password = null;
		// Without SQL authentication, user and password are passed as null.
		if (m_SelectServer.UsingSQLAuthentication)
		{
			user = m_SelectServer.UserName;
			password = m_SelectServer.Password;
		}
		new XpInstaller().RunWithProgress(this, server, user, password, m_SelectServer.UseIntegratedSecurity, m_install);
	}

	private void cancelButton_Click(object sender, System.EventArgs e)
	{
		DialogResult = DialogResult.OK;
	}

	private void SelectServerChanged(object sender, System.EventArgs e)
	{
		packageSelectionChanged();
	}

	protected override bool ProcessDialogKey(Keys keyData)
	{
		if (keyData == Keys.F1)
		{
			// Topic 1560 is shown when installing and 1570 when uninstalling; returning true stops
			// any further handling of the key.
			int topicID = 1560;
			if (!m_install)
			{
				topicID = 1570;
			}
			AppHelp.DisplayHelpFromId(topicID);
			return true;
		}
		return base.ProcessDialogKey (keyData);
	}
}
