/*
 * A bordered panel with a link label and a picture; clicking either one opens the address read
 * from the class's resources. The constructor replaces the designer text with resource strings
 * when both are present, and the border is drawn on every Paint event.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SourceContolAd
{
	public class SourceControlAdPanel : UserControl
	{
		private readonly string m_LinkUrl;

		public SourceControlAdPanel()
		{
			InitializeComponent();

			ComponentResourceManager resources = new ComponentResourceManager(typeof(SourceControlAdPanel));
			string description = resources.GetString("Descripton");
			string linkText = resources.GetString("LinkText");
			// The link part starts right after the description: a 10-character description with
			// 5-character link text gives LinkArea(10, 5) over a 15-character label.
			if (description != null && linkText != null)
			{
				m_LinkLabel.Text = description + linkText;
				m_LinkLabel.LinkArea = new LinkArea(description.Length, linkText.Length);
			}
			// Null when the resource is missing, in which case OpenLink does nothing.
			m_LinkUrl = resources.GetString("LinkURL");
		}

		private void OnPanelPaint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
		}

		private void OnPanelResize(object sender, EventArgs e)
		{
			// Invalidate(true) repaints the child controls as well, so the border is redrawn at
			// the new size; this is skipped in a terminal server session.
			if (!SystemInformation.TerminalServerSession)
			{
				Invalidate(true);
			}
		}

		private void OpenLink()
		{
			// Any failure to start the process is swallowed, so a click that cannot open the link
			// has no visible effect.
			try
			{
				if (m_LinkUrl != null)
				{
					Process.Start(m_LinkUrl);
				}
			}
			catch (Exception)
			{}
		}

		private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OpenLink();
		}

		private void OnPictureClicked(object sender, EventArgs e)
		{
			OpenLink();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SourceControlAdPanel));
			this.m_LinkLabel = new System.Windows.Forms.LinkLabel();
			this.m_Picture = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.m_Picture)).BeginInit();
			this.SuspendLayout();
			// 
			// linkLabel
			// 
			this.m_LinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_LinkLabel.LinkArea = new System.Windows.Forms.LinkArea(57, 27);
			this.m_LinkLabel.LinkColor = System.Drawing.Color.Blue;
			this.m_LinkLabel.Location = new System.Drawing.Point(4, 2);
			this.m_LinkLabel.Name = "linkLabel";
			this.m_LinkLabel.Size = new System.Drawing.Size(219, 50);
			this.m_LinkLabel.TabIndex = 3;
			this.m_LinkLabel.TabStop = true;
			this.m_LinkLabel.Text = "Comparing to a version in source control requires you to Download SQL Source Control";
			this.m_LinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_LinkLabel.UseCompatibleTextRendering = true;
			this.m_LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
			// 
			// picture
			// 
			this.m_Picture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Picture.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_Picture.Image = ((System.Drawing.Image)(resources.GetObject("picture.Image")));
			this.m_Picture.Location = new System.Drawing.Point(226, 1);
			this.m_Picture.Margin = new System.Windows.Forms.Padding(0);
			this.m_Picture.Name = "picture";
			this.m_Picture.Size = new System.Drawing.Size(84, 52);
			this.m_Picture.TabIndex = 2;
			this.m_Picture.TabStop = false;
			this.m_Picture.Click += new System.EventHandler(this.OnPictureClicked);
			// 
			// SourceControlAdPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.m_LinkLabel);
			this.Controls.Add(this.m_Picture);
			this.Name = "SourceControlAdPanel";
			this.Size = new System.Drawing.Size(311, 54);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPanelPaint);
			this.Resize += new System.EventHandler(this.OnPanelResize);
			((System.ComponentModel.ISupportInitialize)(this.m_Picture)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.LinkLabel m_LinkLabel;
		private System.Windows.Forms.PictureBox m_Picture;
	}
}
