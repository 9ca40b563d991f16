/*
 * Shows a fixed-size notice that patch mode stays disabled until the user interface addin is
 * installed, with an OK button that closes it.
 */
using System.Windows.Controls;

namespace Reflector.Application.UserInterface
{
	class AddinNotInstalledForm : Dialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_Button_Ok;
		private System.Windows.Forms.Label m_Label_Summary;
		private System.Windows.Forms.Label m_Label_Infobubble;

		public AddinNotInstalledForm()
		{
			this.InitializeComponent();
			// The image is set after InitializeComponent, because the label does not exist before
			// that call.
			this.m_Label_Infobubble.Image = new System.Drawing.Bitmap(typeof(ImageResource).Assembly.GetManifestResourceStream("Reflector.Application.UserInterface.Images.Info24.bmp"));
		}

		private void m_Button_Ok_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so it stays null and this check keeps
			// Dispose from failing.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_Button_Ok = new System.Windows.Forms.Button();
			this.m_Label_Infobubble = new System.Windows.Forms.Label();
			this.m_Label_Summary = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// m_Button_Ok
			this.m_Button_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Button_Ok.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_Button_Ok.Location = new System.Drawing.Point(408, 77);
			this.m_Button_Ok.Name = "m_Button_Ok";
			this.m_Button_Ok.Size = new System.Drawing.Size(75, 23);
			this.m_Button_Ok.TabIndex = 4;
			this.m_Button_Ok.Text = "OK";
			this.m_Button_Ok.Click += new System.EventHandler(this.m_Button_Ok_Click);
			// m_Label_Infobubble
			this.m_Label_Infobubble.Location = new System.Drawing.Point(12, 9);
			this.m_Label_Infobubble.Name = "m_Label_Infobubble";
			this.m_Label_Infobubble.Size = new System.Drawing.Size(66, 64);
			this.m_Label_Infobubble.TabIndex = 11;
			// m_Label_Summary
			this.m_Label_Summary.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_Label_Summary.Location = new System.Drawing.Point(98, 18);
			this.m_Label_Summary.Name = "m_Label_Summary";
			this.m_Label_Summary.Size = new System.Drawing.Size(385, 55);
			this.m_Label_Summary.TabIndex = 9;
			this.m_Label_Summary.Text = "Patch mode is disabled until you install the Reflector.Application.UserInterface" +
			  " addin.";
			// AddinNotInstalledForm
			this.ClientSize = new System.Drawing.Size(495, 112);
			this.Controls.Add(this.m_Label_Infobubble);
			this.Controls.Add(this.m_Label_Summary);
			this.Controls.Add(this.m_Button_Ok);
			this.Name = "AddinManagerReflector.Application.UserInterface.AddinNotInstalledForm";
			this.Text = "User Interface Addin Not Found";
			this.ResumeLayout(false);
		}
	}
}
