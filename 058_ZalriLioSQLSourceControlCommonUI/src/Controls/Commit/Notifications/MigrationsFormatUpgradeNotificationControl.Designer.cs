using System.ComponentModel;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

partial class MigrationsFormatUpgradeNotificationControl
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
            this.m_Icon = new System.Windows.Forms.PictureBox();
            this.m_MessageLabel = new ZalriLio.SQLSourceControl.CommonUI.Controls.LinkLabelWithAnchorSupport();
            ((System.ComponentModel.ISupportInitialize)(this.m_Icon)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Icon
            // 
            this.m_Icon.BackColor = System.Drawing.Color.Transparent;
            this.m_Icon.Location = new System.Drawing.Point(18, 10);
            this.m_Icon.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.m_Icon.Name = "m_Icon";
            this.m_Icon.Size = new System.Drawing.Size(16, 16);
            this.m_Icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_Icon.TabIndex = 3;
            this.m_Icon.TabStop = false;
            // 
            // m_MessageLabel
            // 
            this.m_MessageLabel.AutoSize = true;
            this.m_MessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_MessageLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.m_MessageLabel.Location = new System.Drawing.Point(40, 11);
            this.m_MessageLabel.Name = "m_MessageLabel";
            this.m_MessageLabel.Size = new System.Drawing.Size(105, 13);
            this.m_MessageLabel.TabIndex = 10;
            this.m_MessageLabel.Text = "[message goes here]";
            // 
            // MigrationsFormatUpgradeNotificationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_MessageLabel);
            this.Controls.Add(this.m_Icon);
            this.Name = "MigrationsFormatUpgradeNotificationControl";
            this.Padding = new System.Windows.Forms.Padding(0, 4, 0, 3);
            this.Size = new System.Drawing.Size(148, 35);
            ((System.ComponentModel.ISupportInitialize)(this.m_Icon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.PictureBox m_Icon;
    private LinkLabelWithAnchorSupport m_MessageLabel;
}
