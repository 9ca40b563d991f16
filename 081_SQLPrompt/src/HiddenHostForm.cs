using System;
using System.Windows.Forms;

/// <summary>
/// The hidden message window of the tray program. It is created for the main form and runs its
/// own message loop on its own thread; it never shows, and closes when the main form is disposed
/// (on Exit), which ends that loop.
/// </summary>
internal class HiddenHostForm : Form
{
	private Form owner;

	public HiddenHostForm()
	{
		this.ShowInTaskbar = false;
		this.Opacity = 0;
		this.Text = "SQL Prompt message window";
	}

	public void Create(Form owner)
	{
		this.owner = owner;
		this.CreateHandle();
		owner.Disposed += new EventHandler(this.OnOwnerDisposed);
		Logger.GetInstance().Write("Message window created for {0}", owner.Text);
	}

	protected override void SetVisibleCore(bool value)
	{
		base.SetVisibleCore(false);
	}

	private void OnOwnerDisposed(object sender, EventArgs e)
	{
		if (this.IsHandleCreated && !this.IsDisposed)
			this.BeginInvoke(new MethodInvoker(this.Close));
	}
}
