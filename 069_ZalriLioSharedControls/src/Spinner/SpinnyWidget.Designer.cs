namespace ZalriLio.Shared.Controls.Spinner
{
    partial class SpinnyWidget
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
            this.SuspendLayout();
            // 
            // SpinnyWidget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "SpinnyWidget";
            this.Size = new System.Drawing.Size(32, 32);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.SpinnyWidget_Layout);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SpinnyWidget_Paint);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
