/*
 * Popup menu whose bar control has mouse-leave and leave handlers attached when the control is
 * created.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using System;

namespace App.Controls
{
	internal class HoverPopupMenu : PopupMenu
	{
		public HoverPopupMenu(BarManager barManager) : base(barManager)
		{
		}

		protected override PopupMenuBarControl CreatePopupControl(BarManager manager)
		{
			// Builds the control through the base CreateSubControl, then subscribes both handlers
			// before returning it.
			PopupMenuBarControl popupMenuBarControl = base.CreateSubControl(manager);
			popupMenuBarControl.MouseLeave += new EventHandler(this.PopupControl_MouseLeave);
			popupMenuBarControl.Leave += new EventHandler(this.PopupControl_Leave);
			return popupMenuBarControl;
		}

		private void PopupControl_Leave(object sender, EventArgs e)
		{
		}

		private void PopupControl_MouseLeave(object sender, EventArgs e)
		{
		}
	}
}
