using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Common
{
    partial class LaunchPartnerProgramNoSave
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.m_BottomPanel = new System.Windows.Forms.Panel();
            this.m_ButtonFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.m_CancelBtn = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_LaunchLabel = new System.Windows.Forms.Label();
            this.m_BottomBorder = new System.Windows.Forms.Panel();
            this.m_BottomPanel.SuspendLayout();
            this.m_ButtonFlowLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_BottomPanel
            // 
            this.m_BottomPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_BottomPanel.Controls.Add(this.m_ButtonFlowLayout);
            this.m_BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_BottomPanel.Location = new System.Drawing.Point(0, 54);
            this.m_BottomPanel.Name = "m_BottomPanel";
            this.m_BottomPanel.Size = new System.Drawing.Size(489, 43);
            this.m_BottomPanel.TabIndex = 0;
            // 
            // m_ButtonFlowLayout
            // 
            this.m_ButtonFlowLayout.BackColor = System.Drawing.Color.Transparent;
            this.m_ButtonFlowLayout.Controls.Add(this.m_CancelBtn);
            this.m_ButtonFlowLayout.Controls.Add(this.m_OKButton);
            this.m_ButtonFlowLayout.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_ButtonFlowLayout.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.m_ButtonFlowLayout.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ButtonFlowLayout.Location = new System.Drawing.Point(0, 0);
            this.m_ButtonFlowLayout.Name = "m_ButtonFlowLayout";
            this.m_ButtonFlowLayout.Padding = new System.Windows.Forms.Padding(0, 6, 8, 0);
            this.m_ButtonFlowLayout.Size = new System.Drawing.Size(489, 43);
            this.m_ButtonFlowLayout.TabIndex = 6;
            // 
            // m_CancelBtn
            // 
            this.m_CancelBtn.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelBtn.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.m_CancelBtn.Location = new System.Drawing.Point(387, 9);
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.Size = new System.Drawing.Size(91, 23);
            this.m_CancelBtn.TabIndex = 4;
            this.m_CancelBtn.Text = "&Cancel";
            this.m_CancelBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.m_OKButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.m_OKButton.Location = new System.Drawing.Point(290, 9);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(91, 23);
            this.m_OKButton.TabIndex = 3;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_LaunchLabel
            // 
            this.m_LaunchLabel.Font = new System.Drawing.Font("Tahoma", 12.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LaunchLabel.Location = new System.Drawing.Point(12, 9);
            this.m_LaunchLabel.Name = "m_LaunchLabel";
            this.m_LaunchLabel.Size = new System.Drawing.Size(563, 34);
            this.m_LaunchLabel.TabIndex = 1;
            this.m_LaunchLabel.Text = "Close project and launch in {0}?";
            // 
            // m_BottomBorder
            // 
            this.m_BottomBorder.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.m_BottomBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_BottomBorder.Location = new System.Drawing.Point(0, 53);
            this.m_BottomBorder.Name = "m_BottomBorder";
            this.m_BottomBorder.Size = new System.Drawing.Size(489, 1);
            this.m_BottomBorder.TabIndex = 3;
            // 
            // LaunchPartnerProgramNoSave
            // 
            this.AcceptButton = this.m_OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(489, 97);
            this.Controls.Add(this.m_BottomBorder);
            this.Controls.Add(this.m_LaunchLabel);
            this.Controls.Add(this.m_BottomPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LaunchPartnerProgramNoSave";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Launch project in {0}";
            this.m_BottomPanel.ResumeLayout(false);
            this.m_ButtonFlowLayout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel m_BottomPanel;
        private System.Windows.Forms.Label m_LaunchLabel;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_CancelBtn;
        private System.Windows.Forms.Panel m_BottomBorder;
        private System.Windows.Forms.FlowLayoutPanel m_ButtonFlowLayout;
    }
}
