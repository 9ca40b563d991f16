/*
 * A hidden main window that keeps the app running from the system tray. Zero opacity, no taskbar
 * entry and re-hiding on activation keep it out of sight, while a tray icon with a context menu
 * opens the options, the log or exits. On load it starts a second thread that runs a message loop
 * for a HiddenHostForm. The static balloon helpers work through the Instance field, which starts
 * null, so it must be assigned before either is called.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

internal class TrayMainForm : System.Windows.Forms.Form
{
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button ViewLogButton;
	private System.Windows.Forms.MenuItem menuAbout;
	private System.Windows.Forms.MenuItem menuViewLog;
	private System.Windows.Forms.MenuItem menuExit;
	private System.Windows.Forms.ContextMenu contextMenu;
	private System.Windows.Forms.Button button3;

	private TrayIconController notifyIcon;
	private HiddenHostForm win32Message = new HiddenHostForm();

	internal static TrayMainForm Instance = null;
	/// <summary>
	/// Deadline before which close requests are delayed; starting at Now means a first close with
	/// no prior show closes at once.
	/// </summary>
	private System.DateTime balloonCloseRequestTime = System.DateTime.Now;

	public TrayMainForm()
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
	}


	public static void ShowBalloonTip( string aText, string aTitle )
	{
		// Example: a show at 10:00:00 sets the deadline to 10:00:02, so a ShowPendingNotification
		// at 10:00:01 passes 2000 to CloseBalloon instead of closing immediately.
		Instance.balloonCloseRequestTime = System.DateTime.Now.AddSeconds( 2 );
		Instance.notifyIcon.ShowBalloon( aText, aTitle, 1, 0 );
	}

	public static void ShowPendingNotification()
	{
		// Delay close requests that are within 2 seconds of an open request in case 
		// the requests were on different threads and were processed in the wrong order.
		
		if ( System.DateTime.Now < Instance.balloonCloseRequestTime )
			Instance.notifyIcon.CloseBalloon( 2000 );
		else
			Instance.notifyIcon.CloseBalloonImmediately();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if ( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TrayMainForm));
		this.button3 = new System.Windows.Forms.Button();
		this.ViewLogButton = new System.Windows.Forms.Button();
		this.contextMenu = new System.Windows.Forms.ContextMenu();
		this.menuAbout = new System.Windows.Forms.MenuItem();
		this.menuViewLog = new System.Windows.Forms.MenuItem();
		this.menuExit = new System.Windows.Forms.MenuItem();
		this.notifyIcon = new TrayIconController();
		this.SuspendLayout();
		// 
		// button3
		// 
		this.button3.Location = new System.Drawing.Point(96, 8);
		this.button3.Name = "button3";
		this.button3.TabIndex = 2;
		this.button3.Text = "Exit";
		this.button3.Click += new System.EventHandler(this.button3_Click);
		// 
		// ViewLogButton
		// 
		this.ViewLogButton.Location = new System.Drawing.Point(8, 8);
		this.ViewLogButton.Name = "ViewLogButton";
		this.ViewLogButton.TabIndex = 4;
		this.ViewLogButton.Text = "View Log";
		this.ViewLogButton.Click += new System.EventHandler(this.ViewLogButton_Click);
		// 
		// contextMenu
		// 
		this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.menuAbout,
																					this.menuViewLog,
																					this.menuExit});
		// 
		// menuAbout
		// 
		this.menuAbout.Index = 0;
		this.menuAbout.Text = "Options ...";
		this.menuAbout.Click += new System.EventHandler(this.menuOptions_Click);
		// 
		// menuViewLog
		// 
		this.menuViewLog.Index = 1;
		this.menuViewLog.Text = "View log ...";
		this.menuViewLog.Click += new System.EventHandler(this.menuViewLog_Click);
		// 
		// menuExit
		// 
		this.menuExit.Index = 2;
		this.menuExit.Text = "Exit";
		this.menuExit.Click += new System.EventHandler(this.AppExit_Click);
		// 
		// notifyIcon
		// 
		this.notifyIcon.ContextMenu = this.contextMenu;
		this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
		this.notifyIcon.Text = "SQL Prompt";
		this.notifyIcon.Visible = false;
		this.notifyIcon.MouseDoubleClick += new System.EventHandler(this.NotifyIcon_MouseDoubleClick);

		// 
		// TrayMainForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(178, 40);
		this.ControlBox = false;
		this.Controls.Add(this.ViewLogButton);
		this.Controls.Add(this.button3);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.Name = "MainForm";
		this.Opacity = 0;
		this.ShowInTaskbar = false;
		this.Text = "SQL Prompt";
		this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
		this.Load += new System.EventHandler(this.OnLoad);
		this.Activated += new System.EventHandler(this.AutoCompleteReminder_Activated);

		this.ResumeLayout(false);
	}
	#endregion

	/// <summary>
	/// On load, we run an invisible form
	/// </summary>
	private void OnLoad(object sender, System.EventArgs e)
	{
		// The form stays loaded and is only hidden, with Opacity 0 and ShowInTaskbar false.
		this.Visible = false;
		this.Text = Logger.CurrentVersionTagString();

		notifyIcon.Visible = true;
		
		// The host form gets its own thread and Application.Run loop, so its messages are pumped
		// separately from this form's thread.
		System.Threading.ThreadStart aThreadStart = new ThreadStart(RunWin32Loop);
		Thread aMessageLoopThread = new Thread(aThreadStart);
		aMessageLoopThread.Start();

		notifyIcon.Text = Logger.CurrentVersionTagString();
		
		// The log menu entry is only shown when IsMainAppPage returns true.
		this.menuViewLog.Visible = AppSettings.OptionsAccess.IsMainAppPage();
		CacheRegistry.GetInstance().StartWatching();
	}

	private void RunWin32Loop() 
	{
		win32Message.Create(this);
		Application.Run(win32Message);
	}

	private void button3_Click(object sender, System.EventArgs e)
	{
		Application.Exit();
	}

	private void ViewLogButton_Click(object sender, System.EventArgs e)
	{
		// Refresh first so the content is current whether the dialog is newly shown or already
		// open.
		LogViewForm.Instance.RefreshView();
		if ( ! LogViewForm.Instance.Visible )
			LogViewForm.Instance.ShowDialog(this);
		else
		{
			LogViewForm.Instance.BringToFront();
			LogViewForm.Instance.Activate();
			LogViewForm.Instance.WindowState = FormWindowState.Normal;
		}
	}

	private void OnClosing(object sender, CancelEventArgs e)
	{
		// Hide before disposing so the icon does not linger in the tray.
		notifyIcon.Visible = false;			
		notifyIcon.Dispose();
	}

	private void menuViewLog_Click(object sender, System.EventArgs e)
	{
		LogViewForm.Instance.RefreshView();
		if ( !LogViewForm.Instance.Visible )
			LogViewForm.Instance.ShowDialog(this);
		else
		{
			LogViewForm.Instance.BringToFront();
			LogViewForm.Instance.Activate();
			LogViewForm.Instance.WindowState = FormWindowState.Normal;
		}
	}

	/// <summary>
	/// Same tray cleanup as OnClosing, done before Application.Exit.
	/// </summary>
	private void AppExit_Click(object sender, EventArgs e)
	{
		notifyIcon.Visible = false;
		notifyIcon.Dispose();
		Application.Exit();
	}

	private void AutoCompleteReminder_Activated(object sender, EventArgs e)
	{
		// Hides again whenever activated, so activation never reveals the window.
		this.Visible = false;
	}

	private void NotifyIcon_MouseDoubleClick(object sender, System.EventArgs e)
	{
		ShowOptionsForm();
	}

	private void menuOptions_Click(object sender, System.EventArgs e)
	{
		ShowOptionsForm();
	}

	private void ShowOptionsForm()
	{
		// there's state in the Options menu (as far as the tabs have been navigated).
		// so fetch that, popup that, and then ignore the return value so we never have
		// more than one open.
		OptionsForm optionsForm = OptionsForm.GetInstance();
		// A visible instance is activated instead of opening a second dialog.
		if (!optionsForm.Visible)
		{
			DialogResult result = optionsForm.ShowDialog();

			// a retry result asks for the form to be recreated and shown again.
			while (result == DialogResult.Retry)
			{
				// Each retry shows a fresh OptionsForm and disposes it after it closes. The
				// instance from GetInstance is not disposed here.
				optionsForm = new OptionsForm();
				result = optionsForm.ShowDialog();
				optionsForm.Dispose();
			}
		}
		else
			optionsForm.Activate();
	}
	
	/// <summary>
	/// Calls to this method are removed by the compiler in builds without DEBUG defined.
	/// </summary>
	[Conditional("DEBUG")]
	private void ShowTestForm()
	{
		if (!TestHarnessForm.GetInstance().Visible)
		{
			TestHarnessForm.GetInstance().ShowDialog(this);
		}
		else
		{
			TestHarnessForm.GetInstance().BringToFront();
			TestHarnessForm.GetInstance().Activate();
			TestHarnessForm.GetInstance().WindowState = FormWindowState.Normal;
		}
	}
}
