/*
 * A flat, borderless refresh button inside a user control. Its clicks are raised again as
 * RefreshClicked, and its text colour moves between two palette shades as the pointer enters and
 * leaves it.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	public partial class RefreshButtonControl : UserControl
	{
		public RefreshButtonControl()
		{
			InitializeComponent();
			m_RefreshButton.ForeColor = ZalriLio.Honeycomb.Winforms.Drawing.HoneycombColors.Blue4;
			// The shared artwork icon replaces the image that the designer loaded from resources.
			m_RefreshButton.Image = UiArtwork.RefreshButtonIcon;
		}
		
		public event EventHandler RefreshClicked;

		void OnRefreshButtonClick(object sender, EventArgs e)
		{
			// The delegate is copied to a local before the null check so the check and the call
			// see the same value. The button, not this control, is passed on as sender.
			var handler = RefreshClicked;
			if (handler != null)
				handler(sender, e);
		}

		void OnRefreshButtonMouseEnter(object sender, EventArgs e)
		{
			m_RefreshButton.ForeColor = ZalriLio.Honeycomb.Winforms.Drawing.HoneycombColors.Blue6;
		}

		void OnRefreshButtonMouseLeave(object sender, EventArgs e)
		{
			m_RefreshButton.ForeColor = ZalriLio.Honeycomb.Winforms.Drawing.HoneycombColors.Blue4;
		}
	}
}
