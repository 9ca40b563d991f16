using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Forms.MainForm
{
	// Devexpress has a bug where tabbing through the main menu items of a form will cause
	// the editable combobox to change value. The code in this class prevents this.
	internal class FixedTabBarManager : BarManager
	{
		/// <summary>
		/// Down-arrow and disabled-link handling do nothing until this is set.
		/// </summary>
		public MainForm MainForm { get; set; }

		public FixedTabBarManager(IContainer container) : base(container)
		{
			HighlightedLinkChanged += FixedTabBarManager_HighlightedLinkChanged;
		}

		protected override bool ProcessCommandKey(Keys key)
		{
			if (key == Keys.Left ||
				key == Keys.Right)
			{
				// Left and Right go to the active editor and are reported as handled, so the base
				// manager never acts on them.
				if (ActiveEditItemLink != null)
				{
					// intercept the left/right key hit to this bar item,
					// and don't let base.ProcessCommandKey handle it,
					// so that no one else changes the checkbox state by accident
					ActiveEditItemLink.ActiveEditor.SendKey(new KeyEventArgs(key));
					return true;
				}
			}
			else if (key == Keys.Down &&
					 MainForm != null &&
					 ActiveEditItemLink == MainForm.m_GroupTypeControl.Links[0])
			{
				// Down on the first link of m_GroupTypeControl opens its dropdown. The base
				// manager is skipped.
				MainForm.m_GroupTypeControl.Click();
				return false; // ignore down arrow press
			}

			return base.ProcessCommandKey(key);
		}

		private static int GetLinkPos(BarItemLinkReadOnlyCollection links, BarItemLink link)
		{
			for (int i = 0; i < links.Count; i++)
			{
				if (link.Equals(links[i]))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// When the highlight moves onto a disabled main-menu link, posts Tab or Shift+Tab to the
		/// main form so keyboard navigation passes over it. Nothing happens when the highlight
		/// enters or leaves the bar.
		/// </summary>
		void FixedTabBarManager_HighlightedLinkChanged(object sender, HighlightedLinkChangedEventArgs e)
		{
			if (e.Link == null || e.PrevLink == null)
			{
				return;
			}
			if (MainForm != null &&
				!e.Link.Enabled &&
				e.Link.Bar == MainForm.m_MainMenuBar)
			{
				int highlightedLinkPos = GetLinkPos(e.Link.Links, e.Link);
				int previousLinkPos = GetLinkPos(e.Link.Links, e.PrevLink);

				if (highlightedLinkPos == -1 || previousLinkPos == -1)
				{
					return;
				}

				int key = 0;
				bool isShifting = false;

				// Detects the direction, with wrap-around. With 5 links, moving from 4 to 0 is
				// forward; moving from 0 to 4 is backward. Links that are not adjacent post
				// nothing.
				if ((previousLinkPos + 1) % e.Link.Links.Count == highlightedLinkPos)
				{
					key = (int)Keys.Tab;
				}
				else if ((highlightedLinkPos + 1) % e.Link.Links.Count == previousLinkPos)
				{
					key = (int)Keys.Tab;
					isShifting = true;
				}
				if (key > 0)
				{
					if (isShifting)
					{
						// Shift goes down before Tab and up after it, as a real key press would.
						// The messages are queued and arrive after this handler returns.
						Native.PostMessage(MainForm.Handle, (uint)AppMessages.WM_KEYDOWN, new IntPtr((int)Keys.ShiftKey),
								   IntPtr.Zero);
					}

					Native.PostMessage(MainForm.Handle, (uint) AppMessages.WM_KEYDOWN, new IntPtr(key), IntPtr.Zero);
					Native.PostMessage(MainForm.Handle, (uint) AppMessages.WM_KEYUP, new IntPtr(key), IntPtr.Zero);

					if (isShifting)
					{
						Native.PostMessage(MainForm.Handle, (uint)AppMessages.WM_KEYUP, new IntPtr((int)Keys.ShiftKey),
								   IntPtr.Zero);
					}
				}
			}
		}
	}
}
