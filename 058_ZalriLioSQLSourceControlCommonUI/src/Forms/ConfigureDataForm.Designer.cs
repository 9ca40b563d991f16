using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	partial class ConfigureDataForm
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
			this.components = new System.ComponentModel.Container();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_SaveButton = new System.Windows.Forms.Button();
			this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.m_ContentPanel = new System.Windows.Forms.Panel();
			this.m_DatabaseContextNameLabel = new ZalriLio.SQLSourceControl.CommonUI.Controls.DatabaseContextNameLabel();
			this.m_ButtonPanel.SuspendLayout();
			this.SuspendLayout();
			this.m_ButtonPanel.Controls.Add(this.m_SaveButton);
			this.m_ButtonPanel.Controls.Add(this.m_CancelButton);
			this.m_ButtonPanel.Location = new System.Drawing.Point(0, 843);
			this.m_ButtonPanel.Size = new System.Drawing.Size(901, 37);
			this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.Location = new System.Drawing.Point(795, 6);
			this.m_CancelButton.Margin = new System.Windows.Forms.Padding(2);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(100, 23);
			this.m_CancelButton.TabIndex = 2;
			this.m_CancelButton.Text = "Cancel";
			this.m_CancelButton.UseVisualStyleBackColor = true;
			this.m_SaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_SaveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_SaveButton.Location = new System.Drawing.Point(691, 6);
			this.m_SaveButton.Margin = new System.Windows.Forms.Padding(2);
			this.m_SaveButton.Name = "m_SaveButton";
			this.m_SaveButton.Size = new System.Drawing.Size(100, 23);
			this.m_SaveButton.TabIndex = 1;
			this.m_SaveButton.Text = "Save and close";
			this.m_SaveButton.UseVisualStyleBackColor = true;
			this.m_SaveButton.Click += new System.EventHandler(this.m_SaveButton_Click);
			this.m_ContentPanel.Dock = DockStyle.Fill;
			this.m_ContentPanel.Location = new System.Drawing.Point(0, 28);
			this.m_ContentPanel.Name = "m_ContentPanel";
			this.m_ContentPanel.TabIndex = 0;
			this.m_ContentPanel.Size = new System.Drawing.Size(901, 815);
			this.m_DatabaseContextNameLabel.BackColor = System.Drawing.Color.White;
			this.m_DatabaseContextNameLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_DatabaseContextNameLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_DatabaseContextNameLabel.ForeColor = System.Drawing.Color.Silver;
			this.m_DatabaseContextNameLabel.Location = new System.Drawing.Point(0, 0);
			this.m_DatabaseContextNameLabel.Name = "m_DatabaseContextNameLabel";
			this.m_DatabaseContextNameLabel.Size = new System.Drawing.Size(901, 28);
			this.m_DatabaseContextNameLabel.TabIndex = 20;
			this.m_DatabaseContextNameLabel.TabStop = false;
			this.AcceptButton = this.m_SaveButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.m_CancelButton;
			this.ClientSize = new System.Drawing.Size(901, 880);
			this.Controls.Add(this.m_ContentPanel);
			this.Controls.Add(this.m_DatabaseContextNameLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.MinimumSize = new System.Drawing.Size(650, 300);
			this.Name = "ConfigureDataForm";
			this.RememberPosition = true;
			this.Text = "Link or Unlink Static Data";
			this.Controls.SetChildIndex(this.m_ButtonPanel, 0);
			this.Controls.SetChildIndex(this.m_DatabaseContextNameLabel, 0);
			this.Controls.SetChildIndex(this.m_ContentPanel, 0);
			this.m_ButtonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ToolTip m_ToolTip;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.Button m_SaveButton;
		private System.Windows.Forms.Panel m_ContentPanel;
		private Controls.DatabaseContextNameLabel m_DatabaseContextNameLabel;
		private readonly Events.IEventAggregator m_EventAggregator;
		private readonly SQLSourceControl.CommonUI.Controls.ConfigureDataControl m_ConfigureDataControl;
		private readonly SQLSourceControl.Analytics.IUsageReporter m_UsageReporter;
	}
}
