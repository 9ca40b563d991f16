using System;
using System.ComponentModel;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.HoneycombStyling;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

partial class PushToCreateUpstreamNotificationControl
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
            this.m_MessageLabel = new ZalriLio.SQLSourceControl.CommonUI.Controls.LinkLabelWithAnchorSupport();
            this.m_PushButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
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
            this.flowLayoutPanel.Controls.Add(this.m_PushButton);
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Padding = new System.Windows.Forms.Padding(15, 3, 0, 3);
            this.flowLayoutPanel.Size = new System.Drawing.Size(195, 35);
            this.flowLayoutPanel.TabIndex = 11;
            // 
            // m_Icon
            // 
            this.m_Icon.BackColor = System.Drawing.Color.Transparent;
            this.m_Icon.Location = new System.Drawing.Point(18, 9);
            this.m_Icon.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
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
            this.m_MessageLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.m_MessageLabel.Location = new System.Drawing.Point(40, 11);
            this.m_MessageLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.m_MessageLabel.Name = "m_MessageLabel";
            this.m_MessageLabel.Size = new System.Drawing.Size(105, 13);
            this.m_MessageLabel.TabIndex = 9;
            this.m_MessageLabel.Text = "[message goes here]";
            // 
            // m_PushButton
            // 
            this.m_PushButton.AutoSize = true;
            this.m_PushButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_PushButton.Location = new System.Drawing.Point(151, 6);
            this.m_PushButton.Name = "m_PushButton";
            this.m_PushButton.Size = new System.Drawing.Size(41, 23);
            this.m_PushButton.TabIndex = 10;
            this.m_PushButton.Text = "Push";
            this.m_PushButton.UseVisualStyleBackColor = true;
            this.m_PushButton.Click += new System.EventHandler(this.PushButtonClicked);
            // 
            // PushToCreateUpstreamNotificationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "PushToCreateUpstreamNotificationControl";
            this.Size = new System.Drawing.Size(195, 35);
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Icon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
    }

    #endregion

    private LinkLabelWithAnchorSupport m_MessageLabel;
    private ZalriLio.Honeycomb.Winforms.HoneycombButton m_PushButton;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
    private System.Windows.Forms.PictureBox m_Icon;
}
