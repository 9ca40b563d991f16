/*
 * Carries a launched Uri and a settable Handled flag. The help URI handler skips events already
 * handled and sets the flag when it shows help.
 */
using System;

namespace ZalriLio.Shared.Controls.Utils
{
	public class UriLaunchedEventArgs : EventArgs
	{
		private Uri m_Uri;
		private bool m_Handled;

		public UriLaunchedEventArgs(Uri uri)
			: this(uri, false)
		{
		}

		public UriLaunchedEventArgs(Uri uri, bool handled)
		{
			m_Uri = uri;
			m_Handled = handled;
		}

		public Uri Uri
		{
			get { return m_Uri; }
			set { m_Uri = value; }
		}

		public bool Handled
		{
			get { return m_Handled; }
			set { m_Handled = value; }
		}
	}
}
