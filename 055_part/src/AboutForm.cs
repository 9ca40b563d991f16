using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The tool's about box, opened from the Settings menu: the tool's name and version and an OK
/// button.
/// </summary>
public class AboutForm : Form {
	private Label titleLabel;
	private Label versionLabel;
	private Button okButton;

	public AboutForm() {
		titleLabel = new Label();
		versionLabel = new Label();
		okButton = new Button();

		titleLabel.Location = new Point(12, 12);
		titleLabel.Size = new Size(260, 20);
		titleLabel.Font = new Font(Font, FontStyle.Bold);
		titleLabel.Text = "ZalriLio Memory Tool";

		versionLabel.Location = new Point(12, 36);
		versionLabel.Size = new Size(260, 20);
		versionLabel.Text = string.Format("Version {0}", typeof(AboutForm).Assembly.GetName().Version);

		okButton.Location = new Point(197, 68);
		okButton.Size = new Size(75, 23);
		okButton.Text = "OK";
		okButton.DialogResult = DialogResult.OK;

		AcceptButton = okButton;
		ClientSize = new Size(284, 103);
		Controls.Add(titleLabel);
		Controls.Add(versionLabel);
		Controls.Add(okButton);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		StartPosition = FormStartPosition.CenterParent;
		Text = "About";
	}
}
