using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.DependencyViewer.UI.Forms
{
	/// <summary>
	/// Asks for the login to one database when no stored or integrated login opens it
	/// (ProjectDiagram's credential lookup, shown through the progress dialog). Written for this
	/// build from that caller; the original form is in no file. The caller sets InstanceName and
	/// DatabaseName and, on OK, reads UseIntegratedSecurity, UserName and Password.
	/// </summary>
	internal class SinglePasswordForm : Form
	{
		private readonly Label targetLabel = new Label();

		private readonly RadioButton integratedRadio = new RadioButton();

		private readonly RadioButton sqlRadio = new RadioButton();

		private readonly TextBox userNameBox = new TextBox();

		private readonly TextBox passwordBox = new TextBox();

		private string instanceName = string.Empty;

		private string databaseName = string.Empty;

		public SinglePasswordForm()
		{
			Text = "Log in";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 190);
			targetLabel.SetBounds(12, 12, 336, 32);
			integratedRadio.Text = "Windows authentication";
			integratedRadio.SetBounds(12, 48, 336, 20);
			sqlRadio.Text = "SQL Server authentication";
			sqlRadio.SetBounds(12, 70, 336, 20);
			sqlRadio.Checked = true;
			sqlRadio.CheckedChanged += delegate { UpdateState(); };
			Label userLabel = new Label { Text = "User name:", Bounds = new Rectangle(30, 97, 90, 20) };
			userNameBox.SetBounds(124, 94, 224, 20);
			Label passwordLabel = new Label { Text = "Password:", Bounds = new Rectangle(30, 123, 90, 20) };
			passwordBox.SetBounds(124, 120, 224, 20);
			passwordBox.UseSystemPasswordChar = true;
			Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(192, 156, 75, 23) };
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(273, 156, 75, 23) };
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.AddRange(new Control[] { targetLabel, integratedRadio, sqlRadio, userLabel, userNameBox, passwordLabel, passwordBox, okButton, cancelButton });
			UpdateTarget();
		}

		public string InstanceName
		{
			get { return instanceName; }
			set { instanceName = value ?? string.Empty; UpdateTarget(); }
		}

		public string DatabaseName
		{
			get { return databaseName; }
			set { databaseName = value ?? string.Empty; UpdateTarget(); }
		}

		public bool UseIntegratedSecurity
		{
			get { return integratedRadio.Checked; }
		}

		public string UserName
		{
			get { return userNameBox.Text; }
		}

		public string Password
		{
			get { return passwordBox.Text; }
		}

		private void UpdateTarget()
		{
			targetLabel.Text = databaseName.Length == 0 ? string.Format("Log in to {0}:", instanceName) : string.Format("Log in to {0} on {1}:", databaseName, instanceName);
		}

		private void UpdateState()
		{
			userNameBox.Enabled = sqlRadio.Checked;
			passwordBox.Enabled = sqlRadio.Checked;
		}
	}
}
