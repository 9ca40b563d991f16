namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    partial class DecimalUpDown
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
            this.domainUpDown = new System.Windows.Forms.DomainUpDown();
            this.SuspendLayout();
            // 
            // domainUpDown
            // 
            this.domainUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.domainUpDown.Location = new System.Drawing.Point(0, 0);
            this.domainUpDown.Name = "domainUpDown";
            this.domainUpDown.Size = new System.Drawing.Size(120, 20);
            this.domainUpDown.TabIndex = 0;
            this.domainUpDown.Text = "0.0";
            this.domainUpDown.SelectedItemChanged += new System.EventHandler(this.domainUpDown_SelectedItemChanged);
            this.domainUpDown.Leave += new System.EventHandler(this.domainUpDown_Leave);
            this.domainUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.domainUpDown_Validating);
            this.domainUpDown.TextChanged += new System.EventHandler(this.domainUpDown_TextChanged);

            // 
            // DecimalUpDown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.domainUpDown);
            this.Name = "DecimalUpDown";
            this.Size = new System.Drawing.Size(120, 20);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DomainUpDown domainUpDown;
    }
}
