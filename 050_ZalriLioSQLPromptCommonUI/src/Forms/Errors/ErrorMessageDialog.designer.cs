using ZalriLio.SQLPrompt.CommonUI.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors
{
    partial class ErrorMessageDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorMessageDialog));
            this.panel1 = new System.Windows.Forms.Panel();
            this._oK = new System.Windows.Forms.Button();
            this.gradientPanel1 = new ZalriLio.SQLPrompt.CommonUI.Controls.GradientPanel();
            this.htmlErrorMessage = new ZalriLio.Shared.Controls.InteractiveHelp.Html2RtfBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this._oK);
            this.panel1.Location = new System.Drawing.Point(0, 86);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(555, 40);
            this.panel1.TabIndex = 0;
            // 
            // _oK
            // 
            this._oK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._oK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._oK.Location = new System.Drawing.Point(468, 9);
            this._oK.Name = "_oK";
            this._oK.Size = new System.Drawing.Size(75, 25);
            this._oK.TabIndex = 0;
            this._oK.Text = "&OK";
            this._oK.UseVisualStyleBackColor = true;
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientPanel1.BackColor = System.Drawing.Color.Transparent;
            this.gradientPanel1.Controls.Add(this.htmlErrorMessage);
            this.gradientPanel1.Controls.Add(this.pictureBox1);
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(555, 86);
            this.gradientPanel1.TabIndex = 1;
            this.gradientPanel1.UseVisualStyles = true;
            // 
            // htmlErrorMessage
            // 
            this.htmlErrorMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.htmlErrorMessage.BackColor = System.Drawing.SystemColors.Window;
            this.htmlErrorMessage.HTML = "<html><head><title>Error</title></head><body>No error message supplied</body></html>";
            this.htmlErrorMessage.Location = new System.Drawing.Point(56, 17);
            this.htmlErrorMessage.Name = "htmlErrorMessage";
            this.htmlErrorMessage.Size = new System.Drawing.Size(487, 63);
            this.htmlErrorMessage.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(17, 17);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // ErrorMessageDialog
            // 
            this.AcceptButton = this._oK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(555, 126);
            this.Controls.Add(this.gradientPanel1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MinimumSize = new System.Drawing.Size(250, 164);
            this.Name = "ErrorMessageDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Error";
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            this.gradientPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private ZalriLio.SQLPrompt.CommonUI.Controls.GradientPanel gradientPanel1;
        private System.Windows.Forms.Button _oK;
        private System.Windows.Forms.PictureBox pictureBox1;
        private ZalriLio.Shared.Controls.InteractiveHelp.Html2RtfBox htmlErrorMessage;
    }
}
