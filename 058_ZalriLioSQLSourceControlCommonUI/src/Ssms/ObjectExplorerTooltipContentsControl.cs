/*
 * Lays out an icon beside a text label for tooltip content, and a two-column auto-sizing table
 * sizes the control to fit both.
 */
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
    internal class ObjectExplorerTooltipContentsControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private Label m_InfoLabel;
        private TableLayoutPanel tableLayoutPanel1;
        private PictureBox m_PictureBox;

        internal ObjectExplorerTooltipContentsControl()
        {
            InitializeComponent();
        }

        internal void SetToolTip(ObjectExplorerNodeVisualCue nodeVisualCue)
        {
            // Callers must check HasTooltip before calling.
            if (!nodeVisualCue.HasTooltip)
                throw new ArgumentException("No tooltip on cue", "nodeVisualCue");

            // The old image is read first and disposed only after the new one is assigned, so the
            // PictureBox never shows a disposed bitmap. A cue without an icon leaves the picture
            // empty.
            Image previousImage = m_PictureBox.Image;
            m_PictureBox.Image = nodeVisualCue.Icon?.ToBitmap();
            previousImage?.Dispose();
            m_InfoLabel.Text = nodeVisualCue.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_InfoLabel = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.m_PictureBox = new PictureBox();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.m_PictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // m_InfoLabel
            // 
            this.m_InfoLabel.AutoSize = true;
            this.m_InfoLabel.Dock = DockStyle.Fill;
            this.m_InfoLabel.Location = new Point(25, 3);
            this.m_InfoLabel.Margin = new Padding(3);
            this.m_InfoLabel.Name = "m_InfoLabel";
            this.m_InfoLabel.Size = new Size(54, 19);
            this.m_InfoLabel.TabIndex = 0;
            this.m_InfoLabel.Text = "Some text";
            this.m_InfoLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.m_InfoLabel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_PictureBox, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(82, 25);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // m_PictureBox
            // 
            this.m_PictureBox.Dock = DockStyle.Fill;
            this.m_PictureBox.Location = new Point(3, 3);
            this.m_PictureBox.Margin = new Padding(3, 3, 0, 3);
            this.m_PictureBox.Name = "m_PictureBox";
            this.m_PictureBox.Size = new Size(19, 19);
            this.m_PictureBox.TabIndex = 1;
            this.m_PictureBox.TabStop = false;
            // 
            // ObjectExplorerTooltipContentsControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = Color.FromArgb(0, 0, 0, 0);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ObjectExplorerTooltipContentsControl";
            this.Size = new Size(82, 25);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.m_PictureBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
