using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Web.Services.Protocols;
using System.Windows.Forms;

namespace ZalriLio.Update
{
	/// <summary>
	/// The check for updates dialog: starts the check when it is shown, then lists the updates
	/// found, says the product is up to date, or shows why the check failed.
	/// </summary>
	internal class OpenDialog : Form
	{
		readonly UpdateCheckRequest request;
		readonly Label header = new Label();
		readonly TextBox details = new TextBox();
		readonly LinkLabel moreInformation = new LinkLabel();
		readonly Button closeButton = new Button();
		readonly BackgroundWorker worker = new BackgroundWorker();
		ApplicationUpdate latest;

		internal OpenDialog(UpdateCheckRequest request)
		{
			this.request = request;
			Text = StringResource.CheckForUpdatesAppTitle;
			ClientSize = new Size(480, 260);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;

			header.SetBounds(12, 12, 456, 24);
			header.Font = new Font(Font, FontStyle.Bold);
			header.Text = StringResource.CheckingForUpdatesPanel_WaitingText;
			details.SetBounds(12, 42, 456, 150);
			details.Multiline = true;
			details.ReadOnly = true;
			details.ScrollBars = ScrollBars.Vertical;
			moreInformation.SetBounds(12, 200, 300, 20);
			moreInformation.Text = StringResource.UpdateItem_MoreInformationText;
			moreInformation.Visible = false;
			moreInformation.LinkClicked += delegate { Process.Start(latest.DetailsUrl); };
			closeButton.SetBounds(388, 224, 80, 26);
			closeButton.Text = StringResource.MainUpdateDialog_CloseButton;
			closeButton.AccessibleDescription = StringResource.MainUpdateDialog_CloseButton_Accessible;
			closeButton.DialogResult = DialogResult.Cancel;
			CancelButton = closeButton;
			Controls.AddRange(new Control[] { header, details, moreInformation, closeButton });

			worker.DoWork += delegate(object sender, DoWorkEventArgs e) { e.Result = new UpdatesService().CheckForUpdate(this.request); };
			worker.RunWorkerCompleted += CheckCompleted;
			Shown += delegate { worker.RunWorkerAsync(); };
		}

		void CheckCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				header.Text = ErrorResource.GenericError;
				details.Text = ErrorText(e.Error);
				return;
			}
			List<ApplicationUpdate> updates = (List<ApplicationUpdate>)e.Result;
			if (updates == null || updates.Count == 0)
			{
				header.Text = string.Format(StringResource.MainUpdate_ApplicationUpToDateHeader, request.DisplayName);
				details.Text = StringResource.NoUpdates_Text;
				return;
			}
			header.Text = StringResource.MainUpdate_UpdatesAvailable;
			details.Text = StringResource.UpdateItem_UpdateMessage + Environment.NewLine;
			foreach (ApplicationUpdate update in updates)
			{
				if (latest == null || update.Version > latest.Version)
					latest = update;
				details.Text += Environment.NewLine + update.UpdateName + " (" + update.Version + ")  " + StringResource.UpdateItem_Size + update.SizeAsText
					+ Environment.NewLine + update.Description + Environment.NewLine;
			}
			moreInformation.Visible = !string.IsNullOrEmpty(latest.DetailsUrl);
		}

		/// <summary>
		/// The message for a failed check: network and service failures get their own advice.
		/// </summary>
		internal static string ErrorText(Exception error)
		{
			string text;
			if (error is WebException)
				text = ErrorResource.WebException;
			else if (error is SoapException)
				text = ErrorResource.SoapException;
			else if (error is IOException)
				text = ErrorResource.IOException;
			else
				text = ErrorResource.GenericError + Environment.NewLine + Environment.NewLine + error.Message;
			return text.Replace("{SUPPORT_EMAIL}", ErrorResource.SupportEmail).Replace("\n", Environment.NewLine);
		}
	}
}
