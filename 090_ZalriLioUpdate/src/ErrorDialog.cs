using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Update
{
	/// <summary>
	/// Tells the user why the check for updates could not start, with the self-help site.
	/// </summary>
	internal class ErrorDialog : Form
	{
		internal ErrorDialog(Exception exception)
		{
			Text = StringResource.CheckForUpdatesAppTitle;
			ClientSize = new Size(420, 200);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;

			Label message = new Label();
			message.SetBounds(12, 12, 396, 100);
			message.Text = OpenDialog.ErrorText(exception);
			Label troubleshooting = new Label();
			troubleshooting.SetBounds(12, 116, 396, 20);
			troubleshooting.Text = ErrorResource.ErrorDialog_Troubleshooting;
			LinkLabel link = new LinkLabel();
			link.SetBounds(12, 138, 396, 20);
			link.Text = ErrorResource.ErrorDialog_TroubleshootingLink;
			link.LinkClicked += delegate { Process.Start(ErrorResource.ErrorDialog_TroubleshootingLink); };
			Button close = new Button();
			close.SetBounds(328, 166, 80, 26);
			close.Text = StringResource.MainUpdateDialog_CloseButton;
			close.DialogResult = DialogResult.OK;
			AcceptButton = close;
			Controls.AddRange(new Control[] { message, troubleshooting, link, close });
		}
	}
}
