/*
 * Shows a licence dialog while the product is not activated and turns the user's choice into a
 * ProductLicense, a null or an exception. CheckLicence fills the days-left label and disables
 * skipping once the trial has expired. It then shows the dialog repeatedly until the user skips,
 * exits, or activates successfully. A licence that is activated at the end yields one keyed by
 * serial number; otherwise the licence expires after the remaining trial days.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;
using System.Globalization;

internal class LicenseLoader : Form
{
	private Label label2;
	private Label label3;
	internal System.Windows.Forms.Label daysLeftLabel;
	internal System.Windows.Forms.Button skipButton;
	private System.Windows.Forms.Button cmdActivate;
	private System.Windows.Forms.Button cmdExit;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private Container components = null;
	/// <summary>
	/// This static resource manager supplies the messages that CheckLicence formats.
	/// InitializeComponent creates its own instance for layout.
	/// </summary>
	static System.Resources.ResourceManager resman = new System.Resources.ResourceManager(typeof(LicenseLoader)); 

	internal LicenseLoader()
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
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

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LicenseLoader));
		this.label2 = new System.Windows.Forms.Label();
		this.label3 = new System.Windows.Forms.Label();
		this.daysLeftLabel = new System.Windows.Forms.Label();
		this.skipButton = new System.Windows.Forms.Button();
		this.cmdActivate = new System.Windows.Forms.Button();
		this.cmdExit = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// label2
		// 
		this.label2.AccessibleDescription = resources.GetString("label2.AccessibleDescription");
		this.label2.AccessibleName = resources.GetString("label2.AccessibleName");
		this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label2.Anchor")));
		this.label2.AutoSize = ((bool)(resources.GetObject("label2.AutoSize")));
		this.label2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label2.Dock")));
		this.label2.Enabled = ((bool)(resources.GetObject("label2.Enabled")));
		this.label2.Font = ((System.Drawing.Font)(resources.GetObject("label2.Font")));
		this.label2.Image = ((System.Drawing.Image)(resources.GetObject("label2.Image")));
		this.label2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.ImageAlign")));
		this.label2.ImageIndex = ((int)(resources.GetObject("label2.ImageIndex")));
		this.label2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label2.ImeMode")));
		this.label2.Location = ((System.Drawing.Point)(resources.GetObject("label2.Location")));
		this.label2.Name = "label2";
		this.label2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label2.RightToLeft")));
		this.label2.Size = ((System.Drawing.Size)(resources.GetObject("label2.Size")));
		this.label2.TabIndex = ((int)(resources.GetObject("label2.TabIndex")));
		this.label2.Text = resources.GetString("label2.Text");
		this.label2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.TextAlign")));
		this.label2.Visible = ((bool)(resources.GetObject("label2.Visible")));
		// 
		// label3
		// 
		this.label3.AccessibleDescription = resources.GetString("label3.AccessibleDescription");
		this.label3.AccessibleName = resources.GetString("label3.AccessibleName");
		this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label3.Anchor")));
		this.label3.AutoSize = ((bool)(resources.GetObject("label3.AutoSize")));
		this.label3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label3.Dock")));
		this.label3.Enabled = ((bool)(resources.GetObject("label3.Enabled")));
		this.label3.Font = ((System.Drawing.Font)(resources.GetObject("label3.Font")));
		this.label3.Image = ((System.Drawing.Image)(resources.GetObject("label3.Image")));
		this.label3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.ImageAlign")));
		this.label3.ImageIndex = ((int)(resources.GetObject("label3.ImageIndex")));
		this.label3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label3.ImeMode")));
		this.label3.Location = ((System.Drawing.Point)(resources.GetObject("label3.Location")));
		this.label3.Name = "label3";
		this.label3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label3.RightToLeft")));
		this.label3.Size = ((System.Drawing.Size)(resources.GetObject("label3.Size")));
		this.label3.TabIndex = ((int)(resources.GetObject("label3.TabIndex")));
		this.label3.Text = resources.GetString("label3.Text");
		this.label3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.TextAlign")));
		this.label3.Visible = ((bool)(resources.GetObject("label3.Visible")));
		// 
		// daysLeftLabel
		// 
		this.daysLeftLabel.AccessibleDescription = resources.GetString("lblDays.AccessibleDescription");
		this.daysLeftLabel.AccessibleName = resources.GetString("lblDays.AccessibleName");
		this.daysLeftLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblDays.Anchor")));
		this.daysLeftLabel.AutoSize = ((bool)(resources.GetObject("lblDays.AutoSize")));
		this.daysLeftLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblDays.Dock")));
		this.daysLeftLabel.Enabled = ((bool)(resources.GetObject("lblDays.Enabled")));
		this.daysLeftLabel.Font = ((System.Drawing.Font)(resources.GetObject("lblDays.Font")));
		this.daysLeftLabel.Image = ((System.Drawing.Image)(resources.GetObject("lblDays.Image")));
		this.daysLeftLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDays.ImageAlign")));
		this.daysLeftLabel.ImageIndex = ((int)(resources.GetObject("lblDays.ImageIndex")));
		this.daysLeftLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblDays.ImeMode")));
		this.daysLeftLabel.Location = ((System.Drawing.Point)(resources.GetObject("lblDays.Location")));
		this.daysLeftLabel.Name = "lblDays";
		this.daysLeftLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblDays.RightToLeft")));
		this.daysLeftLabel.Size = ((System.Drawing.Size)(resources.GetObject("lblDays.Size")));
		this.daysLeftLabel.TabIndex = ((int)(resources.GetObject("lblDays.TabIndex")));
		this.daysLeftLabel.Text = resources.GetString("lblDays.Text");
		this.daysLeftLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDays.TextAlign")));
		this.daysLeftLabel.Visible = ((bool)(resources.GetObject("lblDays.Visible")));
		// 
		// skipButton
		// 
		this.skipButton.AccessibleDescription = resources.GetString("cmdSkip.AccessibleDescription");
		this.skipButton.AccessibleName = resources.GetString("cmdSkip.AccessibleName");
		this.skipButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSkip.Anchor")));
		this.skipButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSkip.BackgroundImage")));
		this.skipButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.skipButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSkip.Dock")));
		this.skipButton.Enabled = ((bool)(resources.GetObject("cmdSkip.Enabled")));
		this.skipButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSkip.FlatStyle")));
		this.skipButton.Font = ((System.Drawing.Font)(resources.GetObject("cmdSkip.Font")));
		this.skipButton.Image = ((System.Drawing.Image)(resources.GetObject("cmdSkip.Image")));
		this.skipButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSkip.ImageAlign")));
		this.skipButton.ImageIndex = ((int)(resources.GetObject("cmdSkip.ImageIndex")));
		this.skipButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSkip.ImeMode")));
		this.skipButton.Location = ((System.Drawing.Point)(resources.GetObject("cmdSkip.Location")));
		this.skipButton.Name = "cmdSkip";
		this.skipButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSkip.RightToLeft")));
		this.skipButton.Size = ((System.Drawing.Size)(resources.GetObject("cmdSkip.Size")));
		this.skipButton.TabIndex = ((int)(resources.GetObject("cmdSkip.TabIndex")));
		this.skipButton.Text = resources.GetString("cmdSkip.Text");
		this.skipButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSkip.TextAlign")));
		this.skipButton.Visible = ((bool)(resources.GetObject("cmdSkip.Visible")));
		this.skipButton.Click += new System.EventHandler(this.btnSkip_Click);
		// 
		// cmdActivate
		// 
		this.cmdActivate.AccessibleDescription = resources.GetString("cmdActivate.AccessibleDescription");
		this.cmdActivate.AccessibleName = resources.GetString("cmdActivate.AccessibleName");
		this.cmdActivate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdActivate.Anchor")));
		this.cmdActivate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdActivate.BackgroundImage")));
		this.cmdActivate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdActivate.Dock")));
		this.cmdActivate.Enabled = ((bool)(resources.GetObject("cmdActivate.Enabled")));
		this.cmdActivate.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdActivate.FlatStyle")));
		this.cmdActivate.Font = ((System.Drawing.Font)(resources.GetObject("cmdActivate.Font")));
		this.cmdActivate.Image = ((System.Drawing.Image)(resources.GetObject("cmdActivate.Image")));
		this.cmdActivate.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdActivate.ImageAlign")));
		this.cmdActivate.ImageIndex = ((int)(resources.GetObject("cmdActivate.ImageIndex")));
		this.cmdActivate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdActivate.ImeMode")));
		this.cmdActivate.Location = ((System.Drawing.Point)(resources.GetObject("cmdActivate.Location")));
		this.cmdActivate.Name = "cmdActivate";
		this.cmdActivate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdActivate.RightToLeft")));
		this.cmdActivate.Size = ((System.Drawing.Size)(resources.GetObject("cmdActivate.Size")));
		this.cmdActivate.TabIndex = ((int)(resources.GetObject("cmdActivate.TabIndex")));
		this.cmdActivate.Text = resources.GetString("cmdActivate.Text");
		this.cmdActivate.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdActivate.TextAlign")));
		this.cmdActivate.Visible = ((bool)(resources.GetObject("cmdActivate.Visible")));
		this.cmdActivate.Click += new System.EventHandler(this.btnActivate_Click);
		// 
		// cmdExit
		// 
		this.cmdExit.AccessibleDescription = resources.GetString("cmdExit.AccessibleDescription");
		this.cmdExit.AccessibleName = resources.GetString("cmdExit.AccessibleName");
		this.cmdExit.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdExit.Anchor")));
		this.cmdExit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdExit.BackgroundImage")));
		this.cmdExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cmdExit.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdExit.Dock")));
		this.cmdExit.Enabled = ((bool)(resources.GetObject("cmdExit.Enabled")));
		this.cmdExit.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdExit.FlatStyle")));
		this.cmdExit.Font = ((System.Drawing.Font)(resources.GetObject("cmdExit.Font")));
		this.cmdExit.Image = ((System.Drawing.Image)(resources.GetObject("cmdExit.Image")));
		this.cmdExit.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdExit.ImageAlign")));
		this.cmdExit.ImageIndex = ((int)(resources.GetObject("cmdExit.ImageIndex")));
		this.cmdExit.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdExit.ImeMode")));
		this.cmdExit.Location = ((System.Drawing.Point)(resources.GetObject("cmdExit.Location")));
		this.cmdExit.Name = "cmdExit";
		this.cmdExit.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdExit.RightToLeft")));
		this.cmdExit.Size = ((System.Drawing.Size)(resources.GetObject("cmdExit.Size")));
		this.cmdExit.TabIndex = ((int)(resources.GetObject("cmdExit.TabIndex")));
		this.cmdExit.Text = resources.GetString("cmdExit.Text");
		this.cmdExit.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdExit.TextAlign")));
		this.cmdExit.Visible = ((bool)(resources.GetObject("cmdExit.Visible")));
		this.cmdExit.Click += new System.EventHandler(this.btnExit_Click);
		// 
		// LicenseLoader
		// 
		this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
		this.AccessibleName = resources.GetString("$this.AccessibleName");
		this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
		this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
		this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
		this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
		this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
		this.CancelButton = this.skipButton;
		this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
		this.Controls.Add(this.cmdActivate);
		this.Controls.Add(this.skipButton);
		this.Controls.Add(this.daysLeftLabel);
		this.Controls.Add(this.label3);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.cmdExit);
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
		this.Name = "frmRegistration";
		this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
		this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
		this.Text = resources.GetString("$this.Text");
		this.ResumeLayout(false);

	}
	private void btnActivate_Click(object sender, EventArgs e)
	{
		// Retry makes CheckLicence open the activation UI, and show this dialog again if
		// activation does not succeed.
		this.DialogResult = DialogResult.Retry;
	}


	private void btnSkip_Click(object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.OK;
	}

	private void btnExit_Click(object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.Cancel;
	}



	#endregion

	internal static ProductLicense CheckLicence(Type type, object sender, bool allowUnlicensed)
	{
		var licence = Licence.GetLicence(8, "SQL Toolkit", 5, 0);
		bool done = false, failed = false;

		if (!licence.Activated)
		{
			// To get out of nag mode 
			var f = new LicenseLoader();

			// Picks the message by count: 5 days formats DaysLeft with "5", exactly 1 uses
			// OneDayLeft, and 0 or less uses NoDaysLeft.
			if (licence.DaysLeftInTrial > 1)
				f.daysLeftLabel.Text = String.Format(CultureInfo.CurrentCulture, resman.GetString("DaysLeft"), licence.DaysLeftInTrial.ToString(CultureInfo.CurrentCulture));
			else if (licence.DaysLeftInTrial == 1)
				f.daysLeftLabel.Text = resman.GetString("OneDayLeft");
			else
				f.daysLeftLabel.Text = resman.GetString("NoDaysLeft");

			// Once the trial has expired, skip is disabled, so only activation or exit can end the
			// loop.
			if (licence.TrialStatus == TrialStatus.ExpiredClockWarning || licence.TrialStatus == TrialStatus.ExpiredTrial)
				f.skipButton.Enabled = false;

			while (!done && !failed)
			{
				var result = f.ShowDialog();

				switch (result)
				{
					case DialogResult.OK:
						done = true;
						break;
					// Closing the window also makes ShowDialog return Cancel, so it counts as
					// exit.
					case DialogResult.Cancel:
						failed = true;
						break;
					case DialogResult.Retry:
						if (licence.DisplayUI())
							done = true;
						break;
				}
			}

			f.Dispose();
			if (failed)
			{
				// Without allowUnlicensed, exiting raises a LicenseException; otherwise the caller
				// receives null.
				if (!allowUnlicensed)
					throw new System.ComponentModel.LicenseException(type, sender, resman.GetString("NotLicensed"));

				return null;
			}
		}

		if (licence.Activated)
			return new ProductLicense(licence.SerialNumber);
		// For example, 5 trial days left gives an expiry of now plus 5 days.
		return new ProductLicense(DateTime.Now.AddDays(licence.DaysLeftInTrial));
	}
}
