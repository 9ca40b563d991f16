namespace ZalriLio.SQL.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

	public class AboutBoxBase : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Label lblBuild;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label lblSerialNumber;
		private System.Windows.Forms.Panel panel1;
		private FadeBox fadeBox1;
		private Image[] imageColection = new Image[3];
		/// <summary>
		/// Runs from 0 to 5: even steps wait on the timer, odd steps change the image, and step 5
		/// wraps back to 0.
		/// </summary>
		private int cycleOrder = 0;

		public AboutBoxBase()
		{
			InitializeComponent();
			fadeBox1.FadeFinished += new EventHandler(fadeBox1_FadeFinished);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutBoxBase));
			this.lblBuild = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.OKButton = new System.Windows.Forms.Button();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.lblSerialNumber = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.fadeBox1 = new ZalriLio.SQL.Controls.FadeBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblBuild
			// 
			this.lblBuild.AccessibleDescription = resources.GetString("lblBuild.AccessibleDescription");
			this.lblBuild.AccessibleName = resources.GetString("lblBuild.AccessibleName");
			this.lblBuild.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblBuild.Anchor")));
			this.lblBuild.AutoSize = ((bool)(resources.GetObject("lblBuild.AutoSize")));
			this.lblBuild.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblBuild.Dock")));
			this.lblBuild.Enabled = ((bool)(resources.GetObject("lblBuild.Enabled")));
			this.lblBuild.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblBuild.Font = ((System.Drawing.Font)(resources.GetObject("lblBuild.Font")));
			this.lblBuild.Image = ((System.Drawing.Image)(resources.GetObject("lblBuild.Image")));
			this.lblBuild.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblBuild.ImageAlign")));
			this.lblBuild.ImageIndex = ((int)(resources.GetObject("lblBuild.ImageIndex")));
			this.lblBuild.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblBuild.ImeMode")));
			this.lblBuild.Location = ((System.Drawing.Point)(resources.GetObject("lblBuild.Location")));
			this.lblBuild.Name = "lblBuild";
			this.lblBuild.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblBuild.RightToLeft")));
			this.lblBuild.Size = ((System.Drawing.Size)(resources.GetObject("lblBuild.Size")));
			this.lblBuild.TabIndex = ((int)(resources.GetObject("lblBuild.TabIndex")));
			this.lblBuild.Text = resources.GetString("lblBuild.Text");
			this.lblBuild.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblBuild.TextAlign")));
			this.lblBuild.Visible = ((bool)(resources.GetObject("lblBuild.Visible")));
			// 
			// timer1
			// 
			this.timer1.Interval = 3000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// OKButton
			// 
			this.OKButton.AccessibleDescription = resources.GetString("button1.AccessibleDescription");
			this.OKButton.AccessibleName = resources.GetString("button1.AccessibleName");
			this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("button1.Anchor")));
			this.OKButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button1.BackgroundImage")));
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.OKButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("button1.Dock")));
			this.OKButton.Enabled = ((bool)(resources.GetObject("button1.Enabled")));
			this.OKButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("button1.FlatStyle")));
			this.OKButton.Font = ((System.Drawing.Font)(resources.GetObject("button1.Font")));
			this.OKButton.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.OKButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button1.ImageAlign")));
			this.OKButton.ImageIndex = ((int)(resources.GetObject("button1.ImageIndex")));
			this.OKButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("button1.ImeMode")));
			this.OKButton.Location = ((System.Drawing.Point)(resources.GetObject("button1.Location")));
			this.OKButton.Name = "button1";
			this.OKButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("button1.RightToLeft")));
			this.OKButton.Size = ((System.Drawing.Size)(resources.GetObject("button1.Size")));
			this.OKButton.TabIndex = ((int)(resources.GetObject("button1.TabIndex")));
			this.OKButton.Text = resources.GetString("button1.Text");
			this.OKButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button1.TextAlign")));
			this.OKButton.Visible = ((bool)(resources.GetObject("button1.Visible")));
			// 
			// lblCopyright
			// 
			this.lblCopyright.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.lblCopyright.AccessibleName = resources.GetString("label1.AccessibleName");
			this.lblCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.lblCopyright.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.lblCopyright.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.lblCopyright.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.lblCopyright.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblCopyright.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.lblCopyright.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.lblCopyright.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.lblCopyright.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.lblCopyright.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.lblCopyright.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.lblCopyright.Name = "label1";
			this.lblCopyright.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.lblCopyright.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.lblCopyright.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.lblCopyright.Text = resources.GetString("label1.Text");
			this.lblCopyright.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.lblCopyright.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// lblSerialNumber
			// 
			this.lblSerialNumber.AccessibleDescription = resources.GetString("lblSerialNumber.AccessibleDescription");
			this.lblSerialNumber.AccessibleName = resources.GetString("lblSerialNumber.AccessibleName");
			this.lblSerialNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblSerialNumber.Anchor")));
			this.lblSerialNumber.AutoSize = ((bool)(resources.GetObject("lblSerialNumber.AutoSize")));
			this.lblSerialNumber.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblSerialNumber.Dock")));
			this.lblSerialNumber.Enabled = ((bool)(resources.GetObject("lblSerialNumber.Enabled")));
			this.lblSerialNumber.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSerialNumber.Font = ((System.Drawing.Font)(resources.GetObject("lblSerialNumber.Font")));
			this.lblSerialNumber.Image = ((System.Drawing.Image)(resources.GetObject("lblSerialNumber.Image")));
			this.lblSerialNumber.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSerialNumber.ImageAlign")));
			this.lblSerialNumber.ImageIndex = ((int)(resources.GetObject("lblSerialNumber.ImageIndex")));
			this.lblSerialNumber.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblSerialNumber.ImeMode")));
			this.lblSerialNumber.Location = ((System.Drawing.Point)(resources.GetObject("lblSerialNumber.Location")));
			this.lblSerialNumber.Name = "lblSerialNumber";
			this.lblSerialNumber.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblSerialNumber.RightToLeft")));
			this.lblSerialNumber.Size = ((System.Drawing.Size)(resources.GetObject("lblSerialNumber.Size")));
			this.lblSerialNumber.TabIndex = ((int)(resources.GetObject("lblSerialNumber.TabIndex")));
			this.lblSerialNumber.Text = resources.GetString("lblSerialNumber.Text");
			this.lblSerialNumber.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSerialNumber.TextAlign")));
			this.lblSerialNumber.Visible = ((bool)(resources.GetObject("lblSerialNumber.Visible")));
			// 
			// panel1
			// 
			this.panel1.AccessibleDescription = resources.GetString("panel1.AccessibleDescription");
			this.panel1.AccessibleName = resources.GetString("panel1.AccessibleName");
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panel1.Anchor")));
			this.panel1.AutoScroll = ((bool)(resources.GetObject("panel1.AutoScroll")));
			this.panel1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMargin")));
			this.panel1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMinSize")));
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.fadeBox1});
			this.panel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panel1.Dock")));
			this.panel1.Enabled = ((bool)(resources.GetObject("panel1.Enabled")));
			this.panel1.Font = ((System.Drawing.Font)(resources.GetObject("panel1.Font")));
			this.panel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panel1.ImeMode")));
			this.panel1.Location = ((System.Drawing.Point)(resources.GetObject("panel1.Location")));
			this.panel1.Name = "panel1";
			this.panel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panel1.RightToLeft")));
			this.panel1.Size = ((System.Drawing.Size)(resources.GetObject("panel1.Size")));
			this.panel1.TabIndex = ((int)(resources.GetObject("panel1.TabIndex")));
			this.panel1.Text = resources.GetString("panel1.Text");
			this.panel1.Visible = ((bool)(resources.GetObject("panel1.Visible")));
			// 
			// fadeBox1
			// 
			this.fadeBox1.AccessibleDescription = resources.GetString("fadeBox1.AccessibleDescription");
			this.fadeBox1.AccessibleName = resources.GetString("fadeBox1.AccessibleName");
			this.fadeBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fadeBox1.Anchor")));
			this.fadeBox1.AutoScroll = ((bool)(resources.GetObject("fadeBox1.AutoScroll")));
			this.fadeBox1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("fadeBox1.AutoScrollMargin")));
			this.fadeBox1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("fadeBox1.AutoScrollMinSize")));
			this.fadeBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("fadeBox1.BackgroundImage")));
			this.fadeBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fadeBox1.Dock")));
			this.fadeBox1.Enabled = ((bool)(resources.GetObject("fadeBox1.Enabled")));
			this.fadeBox1.Font = ((System.Drawing.Font)(resources.GetObject("fadeBox1.Font")));
			this.fadeBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("fadeBox1.Image")));
			this.fadeBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fadeBox1.ImeMode")));
			this.fadeBox1.Location = ((System.Drawing.Point)(resources.GetObject("fadeBox1.Location")));
			this.fadeBox1.Name = "fadeBox1";
			this.fadeBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fadeBox1.RightToLeft")));
			this.fadeBox1.Size = ((System.Drawing.Size)(resources.GetObject("fadeBox1.Size")));
			this.fadeBox1.TabIndex = ((int)(resources.GetObject("fadeBox1.TabIndex")));
			this.fadeBox1.Visible = ((bool)(resources.GetObject("fadeBox1.Visible")));
			// 
			// AboutBoxBase
			// 
			this.AcceptButton = this.OKButton;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.OKButton;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1,
																		  this.lblSerialNumber,
																		  this.OKButton,
																		  this.lblCopyright,
																		  this.lblBuild});
			this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "AboutBoxBase";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Visible = ((bool)(resources.GetObject("$this.Visible")));
			this.VisibleChanged += new System.EventHandler(this.AboutBox_VisibleChanged);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Gets or sets the copyright text of the about box
		/// </summary>
		public string CopyRightText
		{
			get { return lblCopyright.Text; }
			set { lblCopyright.Text = value; }
		}

		/// <summary>
		/// Gets or sets the build information text of the about box
		/// </summary>
		public string BuildInformation
		{
			get { return lblBuild.Text; }
			set { lblBuild.Text = value; }
		}

		/// <summary>
		/// Gets or sets the serial number of the product
		/// </summary>
		public string SerialNumber
		{
			get { return lblSerialNumber.Text; }
			set { lblSerialNumber.Text = value; }
		}

		/// <summary>
		/// Slot 0 is only loaded at step 5, so the first FadeIn shows the designer's image instead.
		/// </summary>
		public Image MainImage
		{
			get { return imageColection[0]; }
			set { imageColection[0] = value; }
		}

		public Image SecondImage
		{
			get { return imageColection[1]; }
			set { imageColection[1] = value; }
		}

		public Image ThirdImage
		{
			get { return imageColection[2]; }
			set { imageColection[2] = value; }
		}

		/// <summary>
		/// This also fires on hide, so the check limits FadeIn to showing.
		/// </summary>
		private void AboutBox_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible) fadeBox1.FadeIn();
		}

		void fadeBox1_FadeFinished(object sender, EventArgs e)
		{
			switch (cycleOrder)
			{
				case 0:
					timer1.Interval = 3000;
					timer1.Enabled = true;
					break;
				case 1:
					// Moves to 2 before fading so the next FadeFinished starts the timer instead
					// of swapping again.
					cycleOrder++;
					fadeBox1.Image = imageColection[1];
					fadeBox1.FadeIn();
					break;
				case 2:
					timer1.Interval = 3000;
					timer1.Enabled = true;
					break;
				case 3:
					cycleOrder++;
					fadeBox1.Image = imageColection[2];
					fadeBox1.FadeIn();
					break;
				case 4:
					timer1.Interval = 3000;
					timer1.Enabled = true;
					break;
				case 5:
					fadeBox1.Image = imageColection[0];
					fadeBox1.FadeIn();
					cycleOrder = 0;
					break;
			}
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// Turning the timer off makes each wait a single tick.
			timer1.Enabled = false;
			cycleOrder++;
			fadeBox1.FadeOut();
		}
	}
}
