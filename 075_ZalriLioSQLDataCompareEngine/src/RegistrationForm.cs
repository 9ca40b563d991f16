/*
 * Checks the product licence and, when it is not activated, shows this modal dialog with the
 * remaining trial days until the user continues, activates or exits. The button handlers only set
 * DialogResult, and CheckLicence turns that result into a decision. If the user exits, it throws
 * LicenseException, or returns null when usableWithoutLicense is true. Otherwise it returns a
 * LicenseInfo holding either the serial number or a trial end date.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using ZalriLio.Licensing.Client;

internal class RegistrationForm : System.Windows.Forms.Form
{
	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.Label label3;
	internal System.Windows.Forms.Label DaysLabel;
	internal System.Windows.Forms.Button SkipButton;
	private System.Windows.Forms.Button cmdActivate;
	private System.Windows.Forms.Button cmdExit;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	internal RegistrationForm()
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
			if(components != null)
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
		ResourceManager rm= new ResourceManager(typeof(RegistrationForm));
		this.label2 = new System.Windows.Forms.Label();
		this.label3 = new System.Windows.Forms.Label();
		this.DaysLabel = new System.Windows.Forms.Label();
		this.SkipButton = new System.Windows.Forms.Button();
		this.cmdActivate = new System.Windows.Forms.Button();
		this.cmdExit = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// label2
		// 
		this.label2.AccessibleDescription = ((string)(rm.GetObject("label2.AccessibleDescription")));
		this.label2.AccessibleName = ((string)(rm.GetObject("label2.AccessibleName")));
		this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("label2.Anchor")));
		this.label2.AutoSize = ((bool)(rm.GetObject("label2.AutoSize")));
		this.label2.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("label2.Dock")));
		this.label2.Enabled = ((bool)(rm.GetObject("label2.Enabled")));
		this.label2.Font = ((System.Drawing.Font)(rm.GetObject("label2.Font")));
		this.label2.Image = ((System.Drawing.Image)(rm.GetObject("label2.Image")));
		this.label2.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("label2.ImageAlign")));
		this.label2.ImageIndex = ((int)(rm.GetObject("label2.ImageIndex")));
		this.label2.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("label2.ImeMode")));
		this.label2.Location = ((System.Drawing.Point)(rm.GetObject("label2.Location")));
		this.label2.Name = "label2";
		this.label2.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("label2.RightToLeft")));
		this.label2.Size = ((System.Drawing.Size)(rm.GetObject("label2.Size")));
		this.label2.TabIndex = ((int)(rm.GetObject("label2.TabIndex")));
		this.label2.Text = rm.GetString("label2.Text");
		this.label2.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("label2.TextAlign")));
		this.label2.Visible = ((bool)(rm.GetObject("label2.Visible")));
		// 
		// label3
		// 
		this.label3.AccessibleDescription = ((string)(rm.GetObject("label3.AccessibleDescription")));
		this.label3.AccessibleName = ((string)(rm.GetObject("label3.AccessibleName")));
		this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("label3.Anchor")));
		this.label3.AutoSize = ((bool)(rm.GetObject("label3.AutoSize")));
		this.label3.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("label3.Dock")));
		this.label3.Enabled = ((bool)(rm.GetObject("label3.Enabled")));
		this.label3.Font = ((System.Drawing.Font)(rm.GetObject("label3.Font")));
		this.label3.Image = ((System.Drawing.Image)(rm.GetObject("label3.Image")));
		this.label3.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("label3.ImageAlign")));
		this.label3.ImageIndex = ((int)(rm.GetObject("label3.ImageIndex")));
		this.label3.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("label3.ImeMode")));
		this.label3.Location = ((System.Drawing.Point)(rm.GetObject("label3.Location")));
		this.label3.Name = "label3";
		this.label3.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("label3.RightToLeft")));
		this.label3.Size = ((System.Drawing.Size)(rm.GetObject("label3.Size")));
		this.label3.TabIndex = ((int)(rm.GetObject("label3.TabIndex")));
		this.label3.Text = rm.GetString("label3.Text");
		this.label3.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("label3.TextAlign")));
		this.label3.Visible = ((bool)(rm.GetObject("label3.Visible")));
		// 
		// lblDays
		// 
		this.DaysLabel.AccessibleDescription = ((string)(rm.GetObject("lblDays.AccessibleDescription")));
		this.DaysLabel.AccessibleName = ((string)(rm.GetObject("lblDays.AccessibleName")));
		this.DaysLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("lblDays.Anchor")));
		this.DaysLabel.AutoSize = ((bool)(rm.GetObject("lblDays.AutoSize")));
		this.DaysLabel.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("lblDays.Dock")));
		this.DaysLabel.Enabled = ((bool)(rm.GetObject("lblDays.Enabled")));
		this.DaysLabel.Font = ((System.Drawing.Font)(rm.GetObject("lblDays.Font")));
		this.DaysLabel.Image = ((System.Drawing.Image)(rm.GetObject("lblDays.Image")));
		this.DaysLabel.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("lblDays.ImageAlign")));
		this.DaysLabel.ImageIndex = ((int)(rm.GetObject("lblDays.ImageIndex")));
		this.DaysLabel.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("lblDays.ImeMode")));
		this.DaysLabel.Location = ((System.Drawing.Point)(rm.GetObject("lblDays.Location")));
		this.DaysLabel.Name = "lblDays";
		this.DaysLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("lblDays.RightToLeft")));
		this.DaysLabel.Size = ((System.Drawing.Size)(rm.GetObject("lblDays.Size")));
		this.DaysLabel.TabIndex = ((int)(rm.GetObject("lblDays.TabIndex")));
		this.DaysLabel.Text = rm.GetString("lblDays.Text");
		this.DaysLabel.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("lblDays.TextAlign")));
		this.DaysLabel.Visible = ((bool)(rm.GetObject("lblDays.Visible")));
		// 
		// cmdSkip
		// 
		this.SkipButton.AccessibleDescription = ((string)(rm.GetObject("cmdSkip.AccessibleDescription")));
		this.SkipButton.AccessibleName = ((string)(rm.GetObject("cmdSkip.AccessibleName")));
		this.SkipButton.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("cmdSkip.Anchor")));
		this.SkipButton.BackgroundImage = ((System.Drawing.Image)(rm.GetObject("cmdSkip.BackgroundImage")));
		this.SkipButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.SkipButton.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("cmdSkip.Dock")));
		this.SkipButton.Enabled = ((bool)(rm.GetObject("cmdSkip.Enabled")));
		this.SkipButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(rm.GetObject("cmdSkip.FlatStyle")));
		this.SkipButton.Font = ((System.Drawing.Font)(rm.GetObject("cmdSkip.Font")));
		this.SkipButton.Image = ((System.Drawing.Image)(rm.GetObject("cmdSkip.Image")));
		this.SkipButton.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("cmdSkip.ImageAlign")));
		this.SkipButton.ImageIndex = ((int)(rm.GetObject("cmdSkip.ImageIndex")));
		this.SkipButton.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("cmdSkip.ImeMode")));
		this.SkipButton.Location = ((System.Drawing.Point)(rm.GetObject("cmdSkip.Location")));
		this.SkipButton.Name = "cmdSkip";
		this.SkipButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("cmdSkip.RightToLeft")));
		this.SkipButton.Size = ((System.Drawing.Size)(rm.GetObject("cmdSkip.Size")));
		this.SkipButton.TabIndex = ((int)(rm.GetObject("cmdSkip.TabIndex")));
		this.SkipButton.Text = rm.GetString("cmdSkip.Text");
		this.SkipButton.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("cmdSkip.TextAlign")));
		this.SkipButton.Visible = ((bool)(rm.GetObject("cmdSkip.Visible")));
		this.SkipButton.Click += new System.EventHandler(this.cmdSkip_Click);
		// 
		// cmdActivate
		// 
		this.cmdActivate.AccessibleDescription = ((string)(rm.GetObject("cmdActivate.AccessibleDescription")));
		this.cmdActivate.AccessibleName = ((string)(rm.GetObject("cmdActivate.AccessibleName")));
		this.cmdActivate.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("cmdActivate.Anchor")));
		this.cmdActivate.BackgroundImage = ((System.Drawing.Image)(rm.GetObject("cmdActivate.BackgroundImage")));
		this.cmdActivate.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("cmdActivate.Dock")));
		this.cmdActivate.Enabled = ((bool)(rm.GetObject("cmdActivate.Enabled")));
		this.cmdActivate.FlatStyle = ((System.Windows.Forms.FlatStyle)(rm.GetObject("cmdActivate.FlatStyle")));
		this.cmdActivate.Font = ((System.Drawing.Font)(rm.GetObject("cmdActivate.Font")));
		this.cmdActivate.Image = ((System.Drawing.Image)(rm.GetObject("cmdActivate.Image")));
		this.cmdActivate.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("cmdActivate.ImageAlign")));
		this.cmdActivate.ImageIndex = ((int)(rm.GetObject("cmdActivate.ImageIndex")));
		this.cmdActivate.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("cmdActivate.ImeMode")));
		this.cmdActivate.Location = ((System.Drawing.Point)(rm.GetObject("cmdActivate.Location")));
		this.cmdActivate.Name = "cmdActivate";
		this.cmdActivate.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("cmdActivate.RightToLeft")));
		this.cmdActivate.Size = ((System.Drawing.Size)(rm.GetObject("cmdActivate.Size")));
		this.cmdActivate.TabIndex = ((int)(rm.GetObject("cmdActivate.TabIndex")));
		this.cmdActivate.Text = rm.GetString("cmdActivate.Text");
		this.cmdActivate.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("cmdActivate.TextAlign")));
		this.cmdActivate.Visible = ((bool)(rm.GetObject("cmdActivate.Visible")));
		this.cmdActivate.Click += new System.EventHandler(this.cmdActivate_Click);
		// 
		// cmdExit
		// 
		this.cmdExit.AccessibleDescription = ((string)(rm.GetObject("cmdExit.AccessibleDescription")));
		this.cmdExit.AccessibleName = ((string)(rm.GetObject("cmdExit.AccessibleName")));
		this.cmdExit.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("cmdExit.Anchor")));
		this.cmdExit.BackgroundImage = ((System.Drawing.Image)(rm.GetObject("cmdExit.BackgroundImage")));
		this.cmdExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cmdExit.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("cmdExit.Dock")));
		this.cmdExit.Enabled = ((bool)(rm.GetObject("cmdExit.Enabled")));
		this.cmdExit.FlatStyle = ((System.Windows.Forms.FlatStyle)(rm.GetObject("cmdExit.FlatStyle")));
		this.cmdExit.Font = ((System.Drawing.Font)(rm.GetObject("cmdExit.Font")));
		this.cmdExit.Image = ((System.Drawing.Image)(rm.GetObject("cmdExit.Image")));
		this.cmdExit.ImageAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("cmdExit.ImageAlign")));
		this.cmdExit.ImageIndex = ((int)(rm.GetObject("cmdExit.ImageIndex")));
		this.cmdExit.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("cmdExit.ImeMode")));
		this.cmdExit.Location = ((System.Drawing.Point)(rm.GetObject("cmdExit.Location")));
		this.cmdExit.Name = "cmdExit";
		this.cmdExit.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("cmdExit.RightToLeft")));
		this.cmdExit.Size = ((System.Drawing.Size)(rm.GetObject("cmdExit.Size")));
		this.cmdExit.TabIndex = ((int)(rm.GetObject("cmdExit.TabIndex")));
		this.cmdExit.Text = rm.GetString("cmdExit.Text");
		this.cmdExit.TextAlign = ((System.Drawing.ContentAlignment)(rm.GetObject("cmdExit.TextAlign")));
		this.cmdExit.Visible = ((bool)(rm.GetObject("cmdExit.Visible")));
		this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
		// 
		// frmRegistration
		// 
		this.AccessibleDescription = ((string)(rm.GetObject("$this.AccessibleDescription")));
		this.AccessibleName = ((string)(rm.GetObject("$this.AccessibleName")));
		this.AutoScaleBaseSize = ((System.Drawing.Size)(rm.GetObject("$this.AutoScaleBaseSize")));
		this.AutoScroll = ((bool)(rm.GetObject("$this.AutoScroll")));
		this.AutoScrollMargin = ((System.Drawing.Size)(rm.GetObject("$this.AutoScrollMargin")));
		this.AutoScrollMinSize = ((System.Drawing.Size)(rm.GetObject("$this.AutoScrollMinSize")));
		this.BackgroundImage = ((System.Drawing.Image)(rm.GetObject("$this.BackgroundImage")));
		this.CancelButton = this.SkipButton;
		this.ClientSize = ((System.Drawing.Size)(rm.GetObject("$this.ClientSize")));
		this.Controls.Add(this.cmdActivate);
		this.Controls.Add(this.SkipButton);
		this.Controls.Add(this.DaysLabel);
		this.Controls.Add(this.label3);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.cmdExit);
		this.Enabled = ((bool)(rm.GetObject("$this.Enabled")));
		this.Font = ((System.Drawing.Font)(rm.GetObject("$this.Font")));
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(rm.GetObject("$this.Icon")));
		this.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("$this.ImeMode")));
		this.Location = ((System.Drawing.Point)(rm.GetObject("$this.Location")));
		this.MaximizeBox = false;
		this.MaximumSize = ((System.Drawing.Size)(rm.GetObject("$this.MaximumSize")));
		this.MinimizeBox = false;
		this.MinimumSize = ((System.Drawing.Size)(rm.GetObject("$this.MinimumSize")));
		this.Name = "frmRegistration";
		this.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("$this.RightToLeft")));
		this.StartPosition = ((System.Windows.Forms.FormStartPosition)(rm.GetObject("$this.StartPosition")));
		this.Text = rm.GetString("$this.Text");
		this.ResumeLayout(false);

	}
	#endregion

	private void cmdActivate_Click(object sender, System.EventArgs e)
	{
		this.DialogResult = DialogResult.Retry;
	}

	/// <summary>
	/// Button.OnClick first applies the button's own Cancel result, then raises Click, so this
	/// handler's OK is the value the form keeps.
	/// </summary>
	private void cmdSkip_Click(object sender, System.EventArgs e)
	{
		this.DialogResult = DialogResult.OK;
	}

	private void cmdExit_Click(object sender, System.EventArgs e)
	{
		this.DialogResult = DialogResult.Cancel;
	}
	private static System.Resources.ResourceManager res_man = new System.Resources.ResourceManager(typeof(RegistrationForm));


	internal static LicenseInfo CheckLicence(Type type, object instance, bool usableWithoutLicense, string serialNumber)
	{
		ZalriLio.Licensing.Client.Licence licence = null;
		if (serialNumber == null)
			licence = ZalriLio.Licensing.Client.Licence.GetLicence(ZalriLio.Licensing.Client.ProductCode.SQLToolkit, "SQL Toolkit", 4, 0);
		else
			licence = ZalriLio.Licensing.Client.Licence.GetLicence(ZalriLio.Licensing.Client.ProductCode.SQLToolkit, "SQL Toolkit", 4, 0, serialNumber);

		bool GoOn = false;
		bool NoGo = false;
		if (!licence.Activated)
		{
			RegistrationForm nagForm = new RegistrationForm();
			// For example, 5 days shows the formatted DaysLeft text with 5, exactly 1 shows the
			// singular text, and 0 or fewer shows NoDaysLeft.
			if (licence.DaysLeftInTrial > 1)
				nagForm.DaysLabel.Text = string.Format(res_man.GetString("DaysLeft"), licence.DaysLeftInTrial.ToString());
			else if (licence.DaysLeftInTrial == 1)
				nagForm.DaysLabel.Text = res_man.GetString("OneDayLeft");
			else
				nagForm.DaysLabel.Text = res_man.GetString("NoDaysLeft");

			if ((licence.TrialStatus == ZalriLio.Licensing.Client.TrialStatus.Expired) || (licence.TrialStatus == ZalriLio.Licensing.Client.TrialStatus.NeverInstalled))
				nagForm.SkipButton.Enabled = false;

			// The same form is shown again when Retry's activation UI returns false, because
			// neither flag gets set in that case.
			while (!GoOn && !NoGo)
			{
				switch (nagForm.ShowDialog())
				{
					case DialogResult.OK:
						GoOn = true;
						break;
					case DialogResult.Cancel:
						NoGo = true;
						break;
					case DialogResult.Retry:
						if (licence.DisplayUI())
							GoOn = true;
						break;
				}
			}

			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
			nagForm.Dispose();
			if (NoGo)
			{
				if (usableWithoutLicense == false)
					throw new System.ComponentModel.LicenseException(type, instance, res_man.GetString("NotLicensed"));
				else
					return null;
			}
		}
		// Checked again because DisplayUI may have activated the licence; a trial licence with 5
		// days left gives now plus 5 days.
		if (licence.Activated)
			return new LicenseInfo(licence.SerialNumber);
		else
			return new LicenseInfo(System.DateTime.Now.AddDays(licence.DaysLeftInTrial));
	}
}
