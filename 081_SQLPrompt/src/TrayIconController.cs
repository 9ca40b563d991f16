using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The tray icon of the main form: its menu, caption and balloon tips. A balloon can be closed at
/// once or after a delay.
/// </summary>
internal class TrayIconController : Component
{
	private NotifyIcon icon = new NotifyIcon();
	private Timer closeTimer = new Timer();

	public event EventHandler MouseDoubleClick;

	public TrayIconController()
	{
		icon.DoubleClick += new EventHandler(this.OnDoubleClick);
		closeTimer.Tick += new EventHandler(this.OnCloseTimer);
	}

	public ContextMenu ContextMenu
	{
		get { return icon.ContextMenu; }
		set { icon.ContextMenu = value; }
	}

	public Icon Icon
	{
		get { return icon.Icon; }
		set { icon.Icon = value; }
	}

	public string Text
	{
		get { return icon.Text; }
		set { icon.Text = value.Length > 63 ? value.Substring(0, 63) : value; }
	}

	public bool Visible
	{
		get { return icon.Visible; }
		set { icon.Visible = value; }
	}

	/// <summary>
	/// iconType is a ToolTipIcon value (1 is Info); a timeout of 0 leaves the tip up until closed.
	/// </summary>
	public void ShowBalloon(string text, string title, int iconType, int timeout)
	{
		closeTimer.Stop();
		icon.ShowBalloonTip(timeout, title, text, (ToolTipIcon)iconType);
	}

	public void CloseBalloon(int delay)
	{
		closeTimer.Interval = delay;
		closeTimer.Start();
	}

	public void CloseBalloonImmediately()
	{
		closeTimer.Stop();
		// Hiding and showing the icon again takes its balloon down.
		icon.Visible = false;
		icon.Visible = true;
	}

	private void OnCloseTimer(object sender, EventArgs e)
	{
		CloseBalloonImmediately();
	}

	private void OnDoubleClick(object sender, EventArgs e)
	{
		if (MouseDoubleClick != null)
			MouseDoubleClick(this, e);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			closeTimer.Dispose();
			icon.Dispose();
		}
		base.Dispose(disposing);
	}
}
