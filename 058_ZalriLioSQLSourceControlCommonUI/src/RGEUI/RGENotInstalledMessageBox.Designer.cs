using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.RGEUI
{
	partial class RGENotInstalledMessageBox
	{
	    /// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_HtmlRtfBox = new ZalriLio.Shared.Controls.InteractiveHelp.Html2RtfBox();
            this.m_OkButton = new System.Windows.Forms.Button();
            this.m_ButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.Controls.Add(this.m_OkButton);
            this.m_ButtonPanel.Location = new System.Drawing.Point(0, 100);
            this.m_ButtonPanel.Size = new System.Drawing.Size(473, 37);
            // 
            // m_HtmlRtfBox
            //
            this.m_HtmlRtfBox.Location = new System.Drawing.Point(0, 0);
            this.m_HtmlRtfBox.Name = "m_HtmlRtfBox";
            this.m_HtmlRtfBox.Padding = new System.Windows.Forms.Padding(10);
            this.m_HtmlRtfBox.Size = new System.Drawing.Size(472, 88);
            this.m_HtmlRtfBox.TabIndex = 1;
            this.m_HtmlRtfBox.TabStop = false;
            // 
            // m_OkButton
            // 
            this.m_OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OkButton.Location = new System.Drawing.Point(386, 7);
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.Size = new System.Drawing.Size(75, 23);
            this.m_OkButton.TabIndex = 20;
            this.m_OkButton.Text = "&OK";
            this.m_OkButton.UseVisualStyleBackColor = true;
            this.m_OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // RGENotInstalledMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(473, 137);
            this.Controls.Add(this.m_HtmlRtfBox);
            this.Name = "RGENotInstalledMessageBox";
            this.Controls.SetChildIndex(this.m_HtmlRtfBox, 0);
            this.Controls.SetChildIndex(this.m_ButtonPanel, 0);
            this.m_ButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        private Shared.Controls.InteractiveHelp.Html2RtfBox m_HtmlRtfBox;
        private System.Windows.Forms.Button m_OkButton;

        private void SetTitleAndSize(string html)
        {
            string title;
            Size size;

            Shared.Controls.InteractiveHelp.ConvertHtml2Rtf.Html2Rtf.ConvertHtml2Rtf(html, out title, out size);

            Text = title;
            m_HtmlRtfBox.Size = size;
            ClientSize = new Size(m_HtmlRtfBox.Size.Width, m_HtmlRtfBox.Size.Height + m_ButtonPanel.Size.Height);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            Close();
        }
	}
}
