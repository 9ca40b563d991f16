using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	partial class DeleteMigrationScriptForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_Picture = new System.Windows.Forms.PictureBox();
			this.m_Text = new System.Windows.Forms.Label();
			this.m_Panel = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.m_Picture)).BeginInit();
			this.m_Panel.SuspendLayout();
			this.SuspendLayout();
			this.m_Text.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.m_Text.Margin = new System.Windows.Forms.Padding(0);
			this.m_Picture.Anchor = ((AnchorStyles.None));
			this.m_Picture.Image = ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork.UiArtwork.Warning32x32;
			this.m_Picture.Name = "m_Picture";
			this.m_Picture.Padding = new Padding(6, 0, 6, 0);
			this.m_Picture.AutoSize = true;
			this.m_Picture.TabIndex = 0;
			this.m_Text.Anchor = AnchorStyles.Left;
			this.m_Text.Location = new System.Drawing.Point(0, 0);
			this.m_Text.Name = "m_Text";
			this.m_Text.AutoSize = true;
			this.m_Text.TabIndex = 1;
			this.m_Text.TabStop = false;
			this.m_Text.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.m_Text.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.m_Text.Margin = new System.Windows.Forms.Padding(0);
			this.m_Panel.ColumnCount = 2;
			this.m_Panel.ColumnStyles.Add(new ColumnStyle());
			this.m_Panel.ColumnStyles.Add(new ColumnStyle());
			this.m_Panel.Controls.Add(this.m_Picture, 0, 0);
			this.m_Panel.Controls.Add(this.m_Text, 1, 0);
			this.m_Panel.Padding = new Padding(25);
			this.m_Panel.Name = "m_Panel";
			this.m_Panel.RowStyles.Add(new RowStyle());
			this.m_Panel.AutoSize = true;
			this.m_Panel.TabIndex = 20;
			this.m_Panel.Margin = new Padding(0, 0, 0, 25);
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(292, 130);
			this.AutoSize = true;
			this.Controls.Add(this.m_Panel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "DeleteMigrationScriptForm";
			this.Controls.SetChildIndex(this.m_Panel, 0);
			this.Controls.SetChildIndex(this.m_ButtonPanel, 0);
			((System.ComponentModel.ISupportInitialize)(this.m_Picture)).EndInit();
			this.m_Panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		private System.Windows.Forms.PictureBox m_Picture;
		private System.Windows.Forms.Label m_Text;
		private System.Windows.Forms.TableLayoutPanel m_Panel;
	}
}
