using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    partial class ScrollableMessageBox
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
            this.m_OkButton = new Button();
            this.m_CancelButton = new Button();
            this.m_MessageBox = new RichTextBox();
            this.SuspendLayout();
            // 
            // m_OkButton
            // 
            this.m_OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_OkButton.Location = new Point(654, 326);
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.Size = new Size(75, 23);
            this.m_OkButton.TabIndex = 0;
            this.m_OkButton.Text = "&OK";
            this.m_OkButton.UseVisualStyleBackColor = true;
            this.m_OkButton.Click += new System.EventHandler(this.m_OkButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_CancelButton.DialogResult = DialogResult.Cancel;
            this.m_CancelButton.Location = new Point(735, 326);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new Size(75, 23);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.Text = "&Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.m_CancelButton_Click);
            // 
            // m_MessageBox
            // 
            this.m_MessageBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_MessageBox.HideSelection = false;
            this.m_MessageBox.Location = new Point(12, 9);
            this.m_MessageBox.Name = "m_MessageBox";
            this.m_MessageBox.ReadOnly = true;
            this.m_MessageBox.Size = new Size(798, 307);
            this.m_MessageBox.TabIndex = 2;
            this.m_MessageBox.Text = "";
            // 
            // ScrollableMessageBox
            // 
            this.AcceptButton = this.m_OkButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new Size(823, 361);
            this.Controls.Add(this.m_MessageBox);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OkButton);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(605, 204);
            this.Name = "ScrollableMessageBox";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ScrollableMessageBox";
            this.ResumeLayout(false);
        }

        private Button m_OkButton;
        private Button m_CancelButton;
        private RichTextBox m_MessageBox;
    }
}
