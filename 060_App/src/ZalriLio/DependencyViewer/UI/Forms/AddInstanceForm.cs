using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.DependencyViewer.UI.Forms
{
	/// <summary>
	/// Asks for the name of a SQL Server instance to add to the project's server list
	/// (DatabaseSelectControl's "add instance" node). Written for this build from that caller; the
	/// original form is in no file. On OK the caller reads InstanceName.
	/// </summary>
	internal class AddInstanceForm : Form
	{
		private readonly TextBox instanceBox = new TextBox();

		public AddInstanceForm()
		{
			Text = "Add SQL Server";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 90);
			Label label = new Label { Text = "SQL Server name:", Bounds = new Rectangle(12, 15, 100, 20) };
			instanceBox.SetBounds(116, 12, 192, 20);
			Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(152, 55, 75, 23) };
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(233, 55, 75, 23) };
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.AddRange(new Control[] { label, instanceBox, okButton, cancelButton });
		}

		public string InstanceName
		{
			get { return instanceBox.Text.Trim(); }
		}
	}
}
