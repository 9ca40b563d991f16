using System.ComponentModel;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.HoneycombStyling;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

partial class MigrationScriptNeededNotificationControl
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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_Icon = new System.Windows.Forms.PictureBox();
            this.m_MessageLabel = new System.Windows.Forms.Label();
            this.m_LearnMore = new System.Windows.Forms.LinkLabel();
            this.flowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Icon)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.AutoSize = true;
            this.flowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel.Controls.Add(this.m_Icon);
            this.flowLayoutPanel.Controls.Add(this.m_MessageLabel);
            this.flowLayoutPanel.Controls.Add(this.m_LearnMore);
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Padding = new System.Windows.Forms.Padding(20, 5, 0, 5);
            this.flowLayoutPanel.Size = new System.Drawing.Size(352, 44);
            this.flowLayoutPanel.TabIndex = 12;
            this.flowLayoutPanel.WrapContents = false;
            // 
            // m_Icon
            // 
            this.m_Icon.BackColor = System.Drawing.Color.Transparent;
            this.m_Icon.Location = new System.Drawing.Point(24, 14);
            this.m_Icon.Margin = new System.Windows.Forms.Padding(4, 9, 4, 9);
            this.m_Icon.Name = "m_Icon";
            this.m_Icon.Size = new System.Drawing.Size(16, 16);
            this.m_Icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_Icon.TabIndex = 11;
            this.m_Icon.TabStop = false;
            // 
            // m_MessageLabel
            // 
            this.m_MessageLabel.AutoSize = true;
            this.m_MessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_MessageLabel.Location = new System.Drawing.Point(48, 17);
            this.m_MessageLabel.Margin = new System.Windows.Forms.Padding(4, 12, 4, 0);
            this.m_MessageLabel.Name = "m_MessageLabel";
            this.m_MessageLabel.Size = new System.Drawing.Size(146, 20);
            this.m_MessageLabel.TabIndex = 9;
            this.m_MessageLabel.Text = "[message goes here]";
            // 
            // m_LearnMore
            // 
            this.m_LearnMore.AutoSize = true;
            this.m_LearnMore.BackColor = System.Drawing.Color.Transparent;
            this.m_LearnMore.Location = new System.Drawing.Point(202, 17);
            this.m_LearnMore.Margin = new System.Windows.Forms.Padding(4, 12, 4, 0);
            this.m_LearnMore.Name = "m_LearnMore";
            this.m_LearnMore.Size = new System.Drawing.Size(146, 20);
            this.m_LearnMore.TabIndex = 12;
            this.m_LearnMore.Text = "Learn more";
            // 
            // MigrationScriptNeededNotificationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.flowLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.MinimumSize = new System.Drawing.Size(177, 39);
            this.Name = "MigrationScriptNeededNotificationControl";
            this.Size = new System.Drawing.Size(352, 44);
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Icon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
    private System.Windows.Forms.PictureBox m_Icon;
    private System.Windows.Forms.Label m_MessageLabel;
    private System.Windows.Forms.LinkLabel m_LearnMore;
}
