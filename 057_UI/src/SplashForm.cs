/*
 * A fixed, centered startup form with two images and a label, kept out of the taskbar; ShowSplash
 * shows it and then handles its pending window messages.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ZalriLio.Profiler.Engine;

internal sealed class SplashForm : System.Windows.Forms.Form
{
	private System.Windows.Forms.PictureBox pictureBox2;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.PictureBox pictureBox3;
	private System.ComponentModel.Container components = null;

	public SplashForm()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
		this.pictureBox2 = new System.Windows.Forms.PictureBox();
		this.label1 = new System.Windows.Forms.Label();
		this.pictureBox3 = new System.Windows.Forms.PictureBox();
		((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
		this.SuspendLayout();
		// 
		// pictureBox2
		// 
		this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
		this.pictureBox2.Location = new System.Drawing.Point(264, 296);
		this.pictureBox2.Name = "pictureBox2";
		this.pictureBox2.Size = new System.Drawing.Size(200, 56);
		this.pictureBox2.TabIndex = 1;
		this.pictureBox2.TabStop = false;
		// 
		// label1
		// 
		this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.label1.Location = new System.Drawing.Point(8, 312);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(224, 16);
		this.label1.TabIndex = 2;
		this.label1.Text = "(c) Contoso Corporation 1999-2007";
		// 
		// pictureBox3
		// 
		this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
		this.pictureBox3.Location = new System.Drawing.Point(55, 16);
		this.pictureBox3.Name = "pictureBox3";
		this.pictureBox3.Size = new System.Drawing.Size(368, 256);
		this.pictureBox3.TabIndex = 3;
		this.pictureBox3.TabStop = false;
		// 
		// SplashForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.BackColor = System.Drawing.Color.White;
		this.ClientSize = new System.Drawing.Size(478, 358);
		this.ControlBox = false;
		this.Controls.Add(this.pictureBox3);
		this.Controls.Add(this.label1);
		this.Controls.Add(this.pictureBox2);
		this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.ForeColor = System.Drawing.Color.Black;
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "SplashScreen";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
		this.ResumeLayout(false);
	}

	[DllImport("user32.dll")]
	private static extern bool PeekMessage(ref NativeMessage msg, int hWnd, int messageFilterMin, int messageFilterMax, int flags);

	[DllImport("user32.dll")]
	private static extern bool TranslateMessage(ref NativeMessage m);

	[DllImport("user32.dll")]
	private static extern bool DispatchMessage(ref NativeMessage m);
	
	/// <summary>
	/// Drains pending messages for this window only, using the filter values passed to PeekMessage,
	/// translating and dispatching each one until none are left. Main reaches this through
	/// ShowSplash before Application.Run starts the regular loop.
	/// </summary>
	public void RunMessageLoop()
	{
		NativeMessage msg = new NativeMessage();

		while(PeekMessage(ref msg, Handle.ToInt32(), 15, 15, 1))
		{
			TranslateMessage(ref msg); 
			DispatchMessage(ref msg);
		}
	}

	public void ShowSplash()
	{
		Show();
		RunMessageLoop();
	}

	/// <summary>
	/// PeekMessage fills this struct through ref, so the field order is the layout the native call
	/// writes to.
	/// </summary>
	private struct NativeMessage
	{
		public int WindowHandle;
		public int MessageId;
		public int WParam;
		public int LParam;
		public int ResultsManager;
		public int PointX;
		public int PointY;
	}
}
