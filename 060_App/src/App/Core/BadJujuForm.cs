using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Core
{
	/// <summary>
	/// The window that reports an unhandled error (AppHost.ShowUnhandledError): the message, or
	/// the exception's own when none is given, above the exception's full text, with an OK button.
	/// Written for this build from its callers; the original form is in no file.
	/// </summary>
	internal class BadJujuForm : Form
	{
		public BadJujuForm(Exception exception, string message)
		{
			Text = "SQL Dependency Tracker";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(520, 320);
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			Label label = new Label
			{
				Dock = DockStyle.Top,
				Height = 48,
				Padding = new Padding(8),
				Text = message ?? exception.Message
			};
			TextBox details = new TextBox
			{
				Dock = DockStyle.Fill,
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Both,
				WordWrap = false,
				Text = exception.ToString()
			};
			Button ok = new Button
			{
				Text = "OK",
				DialogResult = DialogResult.OK,
				Dock = DockStyle.Bottom
			};
			Controls.Add(details);
			Controls.Add(label);
			Controls.Add(ok);
			AcceptButton = ok;
		}
	}
}
