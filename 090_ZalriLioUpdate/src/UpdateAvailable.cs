using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Update
{
	/// <summary>
	/// The notification-area icon that a startup check shows when updates are found: its balloon
	/// or its menu opens the check for updates dialog.
	/// </summary>
	internal class UpdateAvailable
	{
		readonly NotifyIcon notifyIcon = new NotifyIcon();
		readonly UpdateCheckRequest request;
		IWin32Window owner;

		internal UpdateAvailable(Icon icon, UpdateCheckRequest request, List<ApplicationUpdate> updates)
		{
			this.request = request;
			notifyIcon.Icon = icon ?? SystemIcons.Information;
			notifyIcon.Text = StringResource.MainUpdate_UpdatesAvailable;
			notifyIcon.BalloonTipTitle = StringResource.MainUpdate_UpdatesAvailable;
			notifyIcon.BalloonTipText = StringResource.SysTray_DefaultBalloonText;
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add(StringResource.SysTray_DisplayUpdateContext.TrimEnd('.'), delegate { OpenDialog(); });
			menu.MenuItems.Add(StringResource.SysTray_ExitContext.Replace("_", "&"), delegate { Close(); });
			notifyIcon.ContextMenu = menu;
			notifyIcon.BalloonTipClicked += delegate { OpenDialog(); };
			notifyIcon.DoubleClick += delegate { OpenDialog(); };
		}

		internal void Show(IWin32Window owner)
		{
			this.owner = owner;
			notifyIcon.Visible = true;
			notifyIcon.ShowBalloonTip(10000);
		}

		void OpenDialog()
		{
			using (OpenDialog dialog = new OpenDialog(request))
			{
				dialog.Icon = notifyIcon.Icon;
				dialog.ShowDialog(owner);
			}
			Close();
		}

		void Close()
		{
			notifyIcon.Visible = false;
			notifyIcon.Dispose();
		}
	}
}
