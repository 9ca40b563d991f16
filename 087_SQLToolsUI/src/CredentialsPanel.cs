/*
 * A user control for editing the authentication settings of a `LiveDatabaseSource`: Windows or SQL
 * Server authentication, user name, password, and whether the password is saved. `LoadSettings`
 * copies a source's values into the controls and `SaveSettings` writes them back. The radio
 * buttons enable or disable the user name and password fields. Each radio, user name or password
 * change calls the handlers registered through `AddCredentialsChanged`, so a host can re-read
 * `HasValidCredentials` and react.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;

internal class CredentialsPanel : System.Windows.Forms.UserControl
{
	protected System.Windows.Forms.CheckBox SavePasswordCheckBox;
	protected System.Windows.Forms.TextBox UserNameTextBox;
	private System.Windows.Forms.Label m_UsernameLabel;
	protected System.Windows.Forms.RadioButton WindowsAuthRadio;
	protected System.Windows.Forms.RadioButton SqlAuthRadio;
	protected DevExpress.XtraEditors.TextEdit PasswordTextEdit;
	private System.Windows.Forms.Label m_PasswordLabel;
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Combined delegate of all subscribers. It is null when nobody is registered, which
	/// `OnSqlCredentialsChange` checks before invoking.
	/// </summary>
	private EventHandler m_SqlCredentialsChange;

	internal void AddCredentialsChanged(EventHandler value)
	{
		m_SqlCredentialsChange = (EventHandler) Delegate.Combine(m_SqlCredentialsChange, value);
	}

	internal void RemoveCredentialsChanged(EventHandler value)
	{
		m_SqlCredentialsChange = (EventHandler) Delegate.Remove(m_SqlCredentialsChange, value);
	}

	public CredentialsPanel()
	{
		InitializeComponent();
	}

	public void LoadSettings(LiveDatabaseSource l_LiveDatabaseSource)
	{
		// Setting the radios' `Checked` here fires their `CheckedChanged` handlers, so loading
		// settings also raises the credentials-changed notification.
		if (l_LiveDatabaseSource.IntegratedSecurity)
		{
			WindowsAuthRadio.Checked = true;
			SqlAuthRadio.Checked = false;

			UserNameTextBox.Enabled = false;
			PasswordTextEdit.Enabled = false;
		}
		else
		{
			WindowsAuthRadio.Checked = false;
			SqlAuthRadio.Checked = true;

			UserNameTextBox.Enabled = true;
			PasswordTextEdit.Enabled = true;
		}
		UserNameTextBox.Text = l_LiveDatabaseSource.UserName;
		// The stored password is shown only when `SavePassword` is set; otherwise the field is
		// blanked even if the source holds a password.
		PasswordTextEdit.Text = l_LiveDatabaseSource.SavePassword ?
			l_LiveDatabaseSource.Password : string.Empty;

		// Check Save check box
		SavePasswordCheckBox.Checked = l_LiveDatabaseSource.SavePassword;
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Component Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.SavePasswordCheckBox = new System.Windows.Forms.CheckBox();
		this.UserNameTextBox = new System.Windows.Forms.TextBox();
		this.m_UsernameLabel = new System.Windows.Forms.Label();
		this.WindowsAuthRadio = new System.Windows.Forms.RadioButton();
		this.SqlAuthRadio = new System.Windows.Forms.RadioButton();
		this.PasswordTextEdit = new DevExpress.XtraEditors.TextEdit();
		this.m_PasswordLabel = new System.Windows.Forms.Label();
		((System.ComponentModel.ISupportInitialize)(this.PasswordTextEdit.Properties)).BeginInit();
		this.SuspendLayout();
		// 
		// SavePasswordCheckBox
		// 
		this.SavePasswordCheckBox.Checked = true;
		this.SavePasswordCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
		this.SavePasswordCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.SavePasswordCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.SavePasswordCheckBox.Location = new System.Drawing.Point(80, 112);
		this.SavePasswordCheckBox.Name = "m_cbSavePassword";
		this.SavePasswordCheckBox.Size = new System.Drawing.Size(176, 16);
		this.SavePasswordCheckBox.TabIndex = 15;
		this.SavePasswordCheckBox.Text = "&Save password";
		// 
		// UserNameTextBox
		// 
		this.UserNameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.UserNameTextBox.Text = "";
		this.UserNameTextBox.Enabled = false;
		this.UserNameTextBox.Location = new System.Drawing.Point(80, 64);
		this.UserNameTextBox.Name = "txtUserName1";
		this.UserNameTextBox.Size = new System.Drawing.Size(172, 20);
		this.UserNameTextBox.TabIndex = 12;
		this.UserNameTextBox.TextChanged += new System.EventHandler(this.txtUserName1_TextChanged);
		// 
		// m_UsernameLabel
		// 
		this.m_UsernameLabel.Enabled = false;
		this.m_UsernameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_UsernameLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_UsernameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.m_UsernameLabel.Location = new System.Drawing.Point(-16, 64);
		this.m_UsernameLabel.Name = "m_UsernameLabel";
		this.m_UsernameLabel.Size = new System.Drawing.Size(80, 16);
		this.m_UsernameLabel.TabIndex = 11;
		this.m_UsernameLabel.Text = "&User name:";
		this.m_UsernameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// WindowsAuthRadio
		// 
		this.WindowsAuthRadio.Checked = true;
		this.WindowsAuthRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.WindowsAuthRadio.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.WindowsAuthRadio.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.WindowsAuthRadio.Location = new System.Drawing.Point(80, 8);
		this.WindowsAuthRadio.Name = "optWindowsAuthentication1";
		this.WindowsAuthRadio.Size = new System.Drawing.Size(160, 24);
		this.WindowsAuthRadio.TabIndex = 9;
		this.WindowsAuthRadio.TabStop = true;
		this.WindowsAuthRadio.Text = "&Windows authentication";
		this.WindowsAuthRadio.CheckedChanged += new System.EventHandler(this.optWindowsAuthentication1_CheckedChanged);
		// 
		// SqlAuthRadio
		// 
		this.SqlAuthRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.SqlAuthRadio.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.SqlAuthRadio.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.SqlAuthRadio.Location = new System.Drawing.Point(80, 32);
		this.SqlAuthRadio.Name = "optSQLAuthentication1";
		this.SqlAuthRadio.Size = new System.Drawing.Size(164, 24);
		this.SqlAuthRadio.TabIndex = 10;
		this.SqlAuthRadio.Text = "SQL Server &authentication";
		this.SqlAuthRadio.CheckedChanged += new System.EventHandler(this.optSQLAuthentication1_CheckedChanged);
		// 
		// PasswordTextEdit
		// 
		this.PasswordTextEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.PasswordTextEdit.EditValue = "";
		this.PasswordTextEdit.Enabled = false;
		this.PasswordTextEdit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.PasswordTextEdit.Location = new System.Drawing.Point(80, 88);
		this.PasswordTextEdit.Name = "txtPassword1";
		this.PasswordTextEdit.Properties.PasswordChar = '*';
		this.PasswordTextEdit.Size = new System.Drawing.Size(172, 20);
		this.PasswordTextEdit.TabIndex = 14;
		this.PasswordTextEdit.EditValueChanged += new System.EventHandler(this.txtPassword1_TextChanged);
		// 
		// m_PasswordLabel
		// 
		this.m_PasswordLabel.Enabled = false;
		this.m_PasswordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_PasswordLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_PasswordLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.m_PasswordLabel.Location = new System.Drawing.Point(-16, 88);
		this.m_PasswordLabel.Name = "m_PasswordLabel";
		this.m_PasswordLabel.Size = new System.Drawing.Size(80, 16);
		this.m_PasswordLabel.TabIndex = 13;
		this.m_PasswordLabel.Text = "&Password:";
		this.m_PasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// CredentialsPanel
		// 
		this.Controls.Add(this.SavePasswordCheckBox);
		this.Controls.Add(this.UserNameTextBox);
		this.Controls.Add(this.m_UsernameLabel);
		this.Controls.Add(this.WindowsAuthRadio);
		this.Controls.Add(this.SqlAuthRadio);
		this.Controls.Add(this.PasswordTextEdit);
		this.Controls.Add(this.m_PasswordLabel);
		this.Name = "UserCredentials";
		this.Size = new System.Drawing.Size(264, 144);
		((System.ComponentModel.ISupportInitialize)(this.PasswordTextEdit.Properties)).EndInit();
		this.ResumeLayout(false);

	}
	#endregion

	private void optSQLAuthentication1_CheckedChanged(object sender, System.EventArgs e)
	{
		// When the selection moves, both radios raise `CheckedChanged`. The one losing its check
		// skips the enable step but still notifies, so one mode switch calls subscribers twice.
		if (SqlAuthRadio.Checked == true)
		{
			UserNameTextBox.Enabled = true;
			PasswordTextEdit.Enabled = true;
		}

		OnSqlCredentialsChange();
	}

	private void optWindowsAuthentication1_CheckedChanged(object sender, System.EventArgs e)
	{
		if (WindowsAuthRadio.Checked == true)
		{
			UserNameTextBox.Enabled = false;
			PasswordTextEdit.Enabled = false;
		}

		OnSqlCredentialsChange();
	}

	public bool SaveSettings(LiveDatabaseSource l_LiveDatabaseSource)
	{
		if (l_LiveDatabaseSource == null)
			return false;

		// User name and password are copied whatever the mode, so SQL values typed earlier survive
		// a switch to Windows authentication.
		l_LiveDatabaseSource.IntegratedSecurity = WindowsAuthRadio.Checked;
		l_LiveDatabaseSource.UserName = UserNameTextBox.Text;
		l_LiveDatabaseSource.Password = PasswordTextEdit.Text;
		l_LiveDatabaseSource.SavePassword = SavePasswordCheckBox.Checked;

		// The result is the save-password flag, not a success flag; a null source also yields
		// false.
		return SavePasswordCheckBox.Checked;
	}

	private void txtUserName1_TextChanged(object sender, System.EventArgs e)
	{
		OnSqlCredentialsChange();
	}

	private void txtPassword1_TextChanged(object sender, System.EventArgs e)
	{
		OnSqlCredentialsChange();
	}

	private void OnSqlCredentialsChange()
	{
		if (m_SqlCredentialsChange != null)
		{
			m_SqlCredentialsChange(this, EventArgs.Empty);
		}
	}

	internal bool HasValidCredentials
	{
		get
		{
			// Windows mode needs no input. In SQL mode only a non-empty user name is required:
			// name "sa" with an empty password gives true, while an empty name gives false.
			if (WindowsAuthRadio.Checked == true)
			{
				return true;
			}
			if (SqlAuthRadio.Checked == true && UserNameTextBox.Text != String.Empty)
			{
				return true;
			}
			
			return false;
		}
	}

	/// <summary>
	/// Whether the password is kept (saved with the data source).
	/// </summary>
	internal bool Persist
	{
		get { return SavePasswordCheckBox.Checked; }
		set { SavePasswordCheckBox.Checked = value; }
	}

	internal bool IsSavePasswordVisible()
	{
		return SavePasswordCheckBox.Visible;
	}

	internal void SetSavePasswordVisible(bool value)
	{
		SavePasswordCheckBox.Visible = value;
	}
}
