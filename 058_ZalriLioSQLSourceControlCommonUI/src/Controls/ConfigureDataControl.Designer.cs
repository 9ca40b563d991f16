using System.Windows;
using ZalriLio.SQLSourceControl.CommonUI.Controls;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    partial class ConfigureDataControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            var panel1 = new System.Windows.Forms.Panel();
            this.m_HelpLabel = new System.Windows.Forms.Label();
            this.m_InteractiveHelpAnchor = new ZalriLio.SQLSourceControl.CommonUI.Controls.InteractiveHelpAnchor();
            this.m_CancellableConfigureDataControl = new CancellableConfigureDataGridControl();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(this.m_HelpLabel);
            panel1.Controls.Add(this.m_InteractiveHelpAnchor);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "instructionsPanel";
            panel1.Padding = new System.Windows.Forms.Padding(3);
            panel1.Size = new System.Drawing.Size(645, 34);
            panel1.TabIndex = 4;
            // 
            // m_HelpLabel
            // 
            this.m_HelpLabel.AutoSize = true;
            this.m_HelpLabel.Location = new System.Drawing.Point(6, 9);
            this.m_HelpLabel.Name = "m_HelpLabel";
            this.m_HelpLabel.Size = new System.Drawing.Size(345, 13);
            this.m_HelpLabel.TabIndex = 0;
            this.m_HelpLabel.Text = "Select tables that contain static data you want to keep in source control";
            // 
            // m_InteractiveHelpAnchor
            // 
            this.m_InteractiveHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_InteractiveHelpAnchor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_InteractiveHelpAnchor.Location = new System.Drawing.Point(357, 7);
            this.m_InteractiveHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.Name = "m_InteractiveHelpAnchor";
            this.m_InteractiveHelpAnchor.ResourceName = "SOC_IH_ConfigureData";
            this.m_InteractiveHelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.TabIndex = 3;
            // 
            // m_CancellableConfigureDataControl
            // 
            this.m_CancellableConfigureDataControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CancellableConfigureDataControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_CancellableConfigureDataControl.Location = new System.Drawing.Point(0, 34);
            this.m_CancellableConfigureDataControl.Name = "m_CancellableConfigureDataControl";
            this.m_CancellableConfigureDataControl.Size = new System.Drawing.Size(645, 302);
            this.m_CancellableConfigureDataControl.TabIndex = 0;
            // 
            // ConfigureDataControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_CancellableConfigureDataControl);
            this.Controls.Add(panel1);
            this.MinimumSize = new System.Drawing.Size(624, 124);
            this.Name = "ConfigureDataControl";
            this.Size = new System.Drawing.Size(645, 336);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolTip m_ToolTip;
        private System.Windows.Forms.Label m_HelpLabel;
        private InteractiveHelpAnchor m_InteractiveHelpAnchor;
        private CancellableConfigureDataGridControl m_CancellableConfigureDataControl;
    }
}
