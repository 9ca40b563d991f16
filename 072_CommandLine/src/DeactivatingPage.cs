/*
 * Shows deactivation progress on a WorkerPage. The base class runs DoWork on a background thread
 * while this page sets the progress texts, replaces them with a failure message when the work
 * fails, and stops the worker on cancel.
 */
using System;
using System.Drawing;
using ZalriLio.Licensing.Client;

internal class DeactivatingPage : WorkerPage
{
	internal DeactivatingPage(LicensingWizardForm.WizardParameters wizfrmparampacket, WorkerPage.WorkerEventDelegate lwevth, Image imgIcon) : base(wizfrmparampacket, lwevth, imgIcon)
	{
        this.TextInitialize();
	}

	internal override void DoWork()
	{
		// Runs on the worker thread. WorkerPage.Work turns a ConnectionException,
		// LicensingException or ApplicationFailureException thrown here into a result.
		this.Packet.refreshHandler.Invoke(this.Packet.licence, this.Packet.context);
	}

	internal override void HandleButtons(WorkerPage.ButtonBinding hcp, object source, EventArgs e, string strCmd)
	{
		if (strCmd == "DeactivationPageDeactivating-Cancel")
		{
			this.StopWorker();
			hcp.ClickHandler(source, e);
		}
	}

	private void TextInitialize()
	{
		this.GetConnectLabel().Text = this.Packet.placeholders.NormalizeProdNameToWindowsLicensingWizard(ClientResources.DeactivateLicenceBefore());
		base.GetTitleLabel().Text = this.Packet.placeholders.NormalizeProdNameToWindowsLicensingWizard(ClientResources.DeactivateLicenceAfter());
		this.GetPleaseWaitLabel().Text = this.Packet.placeholders.NormalizeProdNameToWindowsLicensingWizard(ClientResources.DeactivationInProgress());
	}

	internal override void SetFailureMessages()
	{
		this.GetConnectLabel().Text = this.Packet.placeholders.NormalizeProdNameToWindowsLicensingWizard(ClientResources.CannotDeactivate());
		this.GetPleaseWaitLabel().Text = "";
	}

	internal override void DoVisibleWork()
	{
		// DoVisibleWork runs each time the worker restarts, so this restores the progress texts
		// that SetFailureMessages replaced after a failed attempt.
		this.TextInitialize();
	}
}
