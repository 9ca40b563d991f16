using System;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI
{
	enum CancelResult
	{
		/// <summary>
		/// Returned by IWizardPage.TryCancel; besides allowing or refusing, a page can leave the
		/// cancel undecided.
		/// </summary>
		DoCancel,
		DontCancel,
		PendingCancellation
	}

	/// <summary>
	/// Flags, so a page combines these bits in Actions; None clears them all.
	/// </summary>
	[Flags]
	internal enum PageActionOptions : int
	{
		None = 0x0,
		CanMoveNext = 0x1,
		/// <summary>
		/// Declared beside CanMoveNext as a separate bit, so a page sets both when the retry
		/// caption goes with an enabled button.
		/// </summary>
		NextIsRetry = 0x2,
		CanRestoreDefaults = 0x4,
		ShowPictures = 0x8,
		CancelDisabled = 0x10,
		NoReturn = 0x20
	}

	//These options dictate what the wizard will display in the "Next" button
	[Flags]
	internal enum NavigationOptions : int
	{
		//The options to be used in most situations
		Default = 0x0,
		// Option to change Next button's caption to Install
		NextToInstall = 0x1,
		//Option to change Next button's caption to Finish
		NextToFinish = 0x2,
		// Back button is disabled
		CannotMoveBack = 0x4,
		// Option to change Next button's caption to Reboot
		NextToReboot = 0x8,
		// Option to change Next button's caption to Finish and Launch
		NextToFinishAndLaunch = 0x10
	}

	/// <summary>
	/// One wizard page; Actions may change, and the page raises StateChange when it does.
	/// </summary>
	interface IWizardPage
	{
		//The title of the page
		string Title
		{
			get;
		}

		//The page
		// We now use user controls as pages
		Control Control
		{
			get;
		}

		//The buttons to be enabled on the page
		PageActionOptions Actions
		{
			get;
		}

		//Notification that a page within the group has changed their button options.
		event EventHandler StateChange;

		//Each page is asked if it is ready to continue. 
		//False keeps the wizard on the current page
		bool ValidateBeforeContinuing();

		//Each page is asked if it wants to allow the user to cancel the wizard.
		//False prevents the user from cancelling
		CancelResult TryCancel();

		//shows the page's defaults
		void RestoreDefaults();

		//sent just before the page is rendered
		void Activated();

		/// <summary>
		/// Raised by the page to ask the wizard to advance on its own.
		/// </summary>
		event EventHandler ForceContinue;
	}

	/// <summary>
	/// One link in the chain of steps; GetNext gives the following step.
	/// </summary>
	interface IWizardSequence
	{
		NavigationOptions Navigation
		{
			get;
		}

		IWizardSequence GetNext();

		IWizardPage Page
		{
			get;
		}
	}
}
