using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.Utils
{
	/// <summary>
	/// Opens web pages and help links in the user's browser.
	/// </summary>
	public static class UriUtils
	{
		/// <summary>
		/// Opens the address, which must be an absolute http, https or file address; anything
		/// else is refused with ArgumentOutOfRangeException.
		/// </summary>
		public static void ShowWebPage(string webAddress)
		{
			Uri uri;
			if (!Uri.TryCreate(webAddress, UriKind.Absolute, out uri) ||
				(uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeFile))
			{
				throw new ArgumentOutOfRangeException("webAddress", webAddress, "Not a web address");
			}
			Process.Start(uri.AbsoluteUri);
		}

		/// <summary>
		/// Opens the link unless a handler has already dealt with it, and marks it handled.
		/// </summary>
		public static void DoLaunchUri(Control owner, UriLaunchedEventArgs args)
		{
			if (args.Handled)
				return;
			ShowWebPage(args.Uri.AbsoluteUri);
			args.Handled = true;
		}
	}
}
