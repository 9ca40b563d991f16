namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    partial class ScriptValidatorUserControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptValidatorUserControl));
            this.m_SchemaProgress = new System.Windows.Forms.Label();
            this.m_CheckImage = new System.Windows.Forms.PictureBox();
            this.m_Spinny = new ZalriLio.Shared.Controls.Spinner.SpinnyWidget();
            ((System.ComponentModel.ISupportInitialize)(this.m_CheckImage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_SchemaProgress
            // 
            this.m_SchemaProgress.Location = new System.Drawing.Point(39, 0);
            this.m_SchemaProgress.Name = "m_SchemaProgress";
            this.m_SchemaProgress.Size = new System.Drawing.Size(246, 31);
            this.m_SchemaProgress.TabIndex = 1;
            this.m_SchemaProgress.Text = "Schema Message Label";
            this.m_SchemaProgress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_CheckImage
            // 
            this.m_CheckImage.Location = new System.Drawing.Point(3, 0);
            this.m_CheckImage.Name = "m_CheckImage";
            this.m_CheckImage.Padding = new System.Windows.Forms.Padding(3);
            this.m_CheckImage.Size = new System.Drawing.Size(30, 31);
            this.m_CheckImage.TabIndex = 2;
            this.m_CheckImage.TabStop = false;
            // 
            // m_Spinny
            // 
            this.m_Spinny.Location = new System.Drawing.Point(3, 0);
            this.m_Spinny.Name = "m_Spinny";
            this.m_Spinny.Padding = new System.Windows.Forms.Padding(3);
            this.m_Spinny.Size = new System.Drawing.Size(30, 31);
            this.m_Spinny.TabIndex = 4;
            this.m_Spinny.TabStop = false;
            // 
            // ScriptValidatorUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_Spinny);
            this.Controls.Add(this.m_CheckImage);
            this.Controls.Add(this.m_SchemaProgress);
            this.Name = "ScriptValidatorUserControl";
            this.Size = new System.Drawing.Size(383, 31);
            ((System.ComponentModel.ISupportInitialize)(this.m_CheckImage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label m_SchemaProgress;
        private System.Windows.Forms.PictureBox m_CheckImage;
        private ZalriLio.Shared.Controls.Spinner.SpinnyWidget m_Spinny;
    }
}
