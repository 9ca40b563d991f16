using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Common
{
    partial class LaunchPartnerProgram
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LaunchPartnerProgram));
            this.m_BottomPanel = new System.Windows.Forms.Panel();
            this.m_DontSaveButton = new System.Windows.Forms.Button();
            this.m_CancelBtn = new System.Windows.Forms.Button();
            this.m_SaveBtn = new System.Windows.Forms.Button();
            this.m_SaveChangesLabel = new System.Windows.Forms.Label();
            this.m_BottomBorder = new System.Windows.Forms.Panel();
            this.m_SpecifyProjectFile = new ZalriLio.SQLToolsUI.Common.SpecifyFileLocationControl();
            this.m_ButtonFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.m_BottomPanel.SuspendLayout();
            this.m_ButtonFlowLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_BottomPanel
            // 
            this.m_BottomPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_BottomPanel.Controls.Add(this.m_ButtonFlowLayout);
            this.m_BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_BottomPanel.Location = new System.Drawing.Point(0, 171);
            this.m_BottomPanel.Name = "m_BottomPanel";
            this.m_BottomPanel.Size = new System.Drawing.Size(622, 43);
            this.m_BottomPanel.TabIndex = 0;
            // 
            // m_DontSaveButton
            // 
            this.m_DontSaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.m_DontSaveButton.DialogResult = System.Windows.Forms.DialogResult.No;
            this.m_DontSaveButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DontSaveButton.Image = ((System.Drawing.Image)(resources.GetObject("m_DontSaveButton.Image")));
            this.m_DontSaveButton.Location = new System.Drawing.Point(350, 9);
            this.m_DontSaveButton.Name = "m_DontSaveButton";
            this.m_DontSaveButton.Size = new System.Drawing.Size(164, 23);
            this.m_DontSaveButton.TabIndex = 5;
            this.m_DontSaveButton.Text = "&Don\'t Save, and Continue";
            this.m_DontSaveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_DontSaveButton.UseVisualStyleBackColor = true;
            // 
            // m_CancelBtn
            // 
            this.m_CancelBtn.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelBtn.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.m_CancelBtn.Location = new System.Drawing.Point(520, 9);
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.Size = new System.Drawing.Size(91, 23);
            this.m_CancelBtn.TabIndex = 4;
            this.m_CancelBtn.Text = "&Cancel";
            this.m_CancelBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_SaveBtn
            // 
            this.m_SaveBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.m_SaveBtn.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.m_SaveBtn.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.m_SaveBtn.Image = ((System.Drawing.Image)(resources.GetObject("m_SaveBtn.Image")));
            this.m_SaveBtn.Location = new System.Drawing.Point(198, 9);
            this.m_SaveBtn.Name = "m_SaveBtn";
            this.m_SaveBtn.Size = new System.Drawing.Size(146, 23);
            this.m_SaveBtn.TabIndex = 3;
            this.m_SaveBtn.Text = "&Save and Continue";
            this.m_SaveBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_SaveBtn.UseVisualStyleBackColor = true;
            // 
            // m_SaveChangesLabel
            // 
            this.m_SaveChangesLabel.Font = new System.Drawing.Font("Tahoma", 12.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SaveChangesLabel.Location = new System.Drawing.Point(12, 9);
            this.m_SaveChangesLabel.Name = "m_SaveChangesLabel";
            this.m_SaveChangesLabel.Size = new System.Drawing.Size(620, 34);
            this.m_SaveChangesLabel.TabIndex = 1;
            this.m_SaveChangesLabel.Text = "Save changes before launching in {0}?";
            // 
            // m_BottomBorder
            // 
            this.m_BottomBorder.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.m_BottomBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_BottomBorder.Location = new System.Drawing.Point(0, 170);
            this.m_BottomBorder.Name = "m_BottomBorder";
            this.m_BottomBorder.Size = new System.Drawing.Size(622, 1);
            this.m_BottomBorder.TabIndex = 3;
            // 
            // m_SpecifyProjectFile
            // 
            this.m_SpecifyProjectFile.BackColor = System.Drawing.SystemColors.Window;
            this.m_SpecifyProjectFile.FileNameLabelMargin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.m_SpecifyProjectFile.LabelColumnWidth = 0F;
            this.m_SpecifyProjectFile.Location = new System.Drawing.Point(16, 68);
            this.m_SpecifyProjectFile.Name = "m_SpecifyProjectFile";
            this.m_SpecifyProjectFile.PathLabelMargin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.m_SpecifyProjectFile.Size = new System.Drawing.Size(599, 61);
            this.m_SpecifyProjectFile.TabIndex = 0;
            this.m_SpecifyProjectFile.FileChanged += new System.EventHandler(this.SpecifySaveDestinationOnFileChance);
            // 
            // m_ButtonFlowLayout
            // 
            this.m_ButtonFlowLayout.BackColor = System.Drawing.Color.Transparent;
            this.m_ButtonFlowLayout.Controls.Add(this.m_CancelBtn);
            this.m_ButtonFlowLayout.Controls.Add(this.m_DontSaveButton);
            this.m_ButtonFlowLayout.Controls.Add(this.m_SaveBtn);
            this.m_ButtonFlowLayout.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_ButtonFlowLayout.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.m_ButtonFlowLayout.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ButtonFlowLayout.Location = new System.Drawing.Point(0, 0);
            this.m_ButtonFlowLayout.Name = "m_ButtonFlowLayout";
            this.m_ButtonFlowLayout.Padding = new System.Windows.Forms.Padding(0, 6, 8, 0);
            this.m_ButtonFlowLayout.Size = new System.Drawing.Size(622, 43);
            this.m_ButtonFlowLayout.TabIndex = 6;
            // 
            // LaunchPartnerProgram
            // 
            this.AcceptButton = this.m_SaveBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(622, 214);
            this.Controls.Add(this.m_BottomBorder);
            this.Controls.Add(this.m_SpecifyProjectFile);
            this.Controls.Add(this.m_SaveChangesLabel);
            this.Controls.Add(this.m_BottomPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LaunchPartnerProgram";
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
        private System.Windows.Forms.Label m_SaveChangesLabel;
        private SpecifyFileLocationControl m_SpecifyProjectFile;
        private System.Windows.Forms.Button m_SaveBtn;
        private System.Windows.Forms.Button m_CancelBtn;
        private System.Windows.Forms.Panel m_BottomBorder;
        private System.Windows.Forms.Button m_DontSaveButton;
        private System.Windows.Forms.FlowLayoutPanel m_ButtonFlowLayout;
    }
}
