using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.DeployStepControl
{
    partial class DeployStepUserControl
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
            DeployStepControlBackPanel = new System.Windows.Forms.Panel();
            StepSurface = new System.Windows.Forms.PictureBox();
            DeployStepControlBackPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)StepSurface).BeginInit();
            SuspendLayout();
            // 
            // DeployStepControlBackPanel
            // 
            DeployStepControlBackPanel.Controls.Add(StepSurface);
            DeployStepControlBackPanel.Dock = DockStyle.Fill;
            DeployStepControlBackPanel.Location = new System.Drawing.Point(0, 0);
            DeployStepControlBackPanel.Name = "DeployStepControlBackPanel";
            DeployStepControlBackPanel.Size = new System.Drawing.Size(315, 487);
            DeployStepControlBackPanel.TabIndex = 0;
            // 
            // StepSurface
            // 
            StepSurface.Dock = DockStyle.Fill;
            StepSurface.Location = new System.Drawing.Point(0, 0);
            StepSurface.Name = "StepSurface";
            StepSurface.Padding = new Padding(30, 30, 0, 0);
            StepSurface.Size = new System.Drawing.Size(315, 487);
            StepSurface.TabIndex = 0;
            StepSurface.TabStop = false;
            StepSurface.Paint += StepSurface_Paint;
            // 
            // DeployStepUserControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(DeployStepControlBackPanel);
            Name = "DeployStepUserControl";
            Size = new System.Drawing.Size(315, 487);
            DeployStepControlBackPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)StepSurface).EndInit();
            ResumeLayout(false);

        }

        #endregion

        private Panel DeployStepControlBackPanel;
        private PictureBox StepSurface;
    }
}
