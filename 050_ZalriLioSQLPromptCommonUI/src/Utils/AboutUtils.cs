/*
 * Shows the product's about dialog with the currently active window as its parent, passing the
 * product details, images and an edition label. EditionToString turns the licence edition into
 * that label, and QuickWin32Window wraps the raw window handle so it can be passed as the dialog's
 * parent.
 */
using System;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Core.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
	internal static class AboutUtils
	{
		private static string EditionToString(Edition edition)
		{
			switch (edition)
			{
				case Edition.Unknown:
					return @"unknown";
				case Edition.TrialExpired:
					return @"Trial (expired)";
				case Edition.PerpetualExpired:
				// PerpetualExpired falls through and shares the "Subscription" label.
				case Edition.Subscription:
					return @"Subscription";
				case Edition.Trial:
					return @"Trial";
				// A perpetual licence gets an empty label.
				case Edition.Perpetual:
					return @"";
				case Edition.SubscriptionExpired:
					return @"Subscription (expired)";
				case Edition.WaitingForPermissions:
					return @"Sign in required";
				default:
					throw new ArgumentOutOfRangeException(nameof(edition), edition, null);
			}
		}

		public static void ShowAboutBox(bool licenceActivated, Edition edition)
		{
			// A zero active-window handle makes the constructor throw, so no dialog is shown.
			var parent = new QuickWin32Window(Native.GetActiveWindow());
			Shared.Controls.UI.AboutBox.ShowAboutBoxDialog(
				parent,
				ProductInfo.ProductName,
				ProductInfo.ProductCopyright,
				ProductInfo.ProductVersion,
				licenceActivated,
				EditionToString(edition),
				Resources.Images.SqlPromptIcon,
				Resources.Images.SplashScreen,
				(sender, e) => { }
			);
		}

		class QuickWin32Window : System.Windows.Forms.IWin32Window
		{
			private readonly IntPtr _handle;

			public IntPtr Handle => _handle;

			public QuickWin32Window(IntPtr handle)
			{
				if (handle == IntPtr.Zero)
					throw new ArgumentNullException(nameof(handle));

				_handle = handle;
			}
		}
	}
}
