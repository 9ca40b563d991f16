/*
 * Shows a modal error dialog whose message is rendered from HTML. The two wrapper helpers put
 * their text into a resource format string and then call ShowHtmlErrorMessage, which builds the
 * form, shows it modally and disposes it. The constructor is private, so every dialog is created
 * through these static methods.
 */
using System.Windows.Forms;
using ZalriLio.SQLPrompt.Analysis.Engine;
using ZalriLio.SQLPrompt.CommonUI.External.SharedControls.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Properties;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors
{
    public class ErrorMessageDialog : BaseDialogForm
    {
        private System.ComponentModel.IContainer components;

        private Panel panel1;
        private ZalriLio.SQLPrompt.CommonUI.Controls.GradientPanel gradientPanel1;
        private Button _oK;
        private PictureBox pictureBox1;

        private Html2RtfBox htmlErrorMessage;

        /// <summary>
        /// InitializeComponent runs first, so the designer's placeholder HTML and title exist
        /// before the caller's values replace them.
        /// </summary>
        private ErrorMessageDialog(string title,string htmlText)
        {
            InitializeComponent();
            Text = title;
			htmlErrorMessage.HTML = htmlText;
            // The OK button is both AcceptButton and CancelButton, so Enter and Escape each close
            // the dialog with DialogResult.OK.
            CancelButton = _oK;
        }

        public static void ShowPlainTextErrorMessage(string title, string plainText)
        {
            // string.Format places the text into the template verbatim and does not escape it.
            ShowHtmlErrorMessage(title, string.Format(UiStrings.HtmlPlaintextWrapper, plainText));
        }

        public static void ShowHtmlFragmentErrorMessage(string title, string htmlFragment)
        {
            ShowHtmlErrorMessage(title, string.Format(UiStrings.HtmlBodyWrapper, htmlFragment));
        }

        public static void ShowHtmlErrorMessage(string title, string htmlPage)
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // releases it once ShowDialog returns.
            using (var dlg = new ErrorMessageDialog(title, htmlPage))
            {
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorMessageDialog));
            this.panel1 = new Panel();
            this._oK = new Button();
            this.gradientPanel1 = new Controls.GradientPanel();
            this.htmlErrorMessage = new External.SharedControls.Controls.InteractiveHelp.Html2RtfBox();
            this.pictureBox1 = new PictureBox();
            this.panel1.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.panel1.Controls.Add(this._oK);
            this.panel1.Location = new System.Drawing.Point(0, 86);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(555, 40);
            this.panel1.TabIndex = 0;
            // 
            // _oK
            // 
            this._oK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._oK.DialogResult = DialogResult.OK;
            this._oK.Location = new System.Drawing.Point(468, 9);
            this._oK.Name = "_oK";
            this._oK.Size = new System.Drawing.Size(75, 25);
            this._oK.TabIndex = 0;
            this._oK.Text = "&OK";
            this._oK.UseVisualStyleBackColor = true;
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)
                        | AnchorStyles.Right)));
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
            this.htmlErrorMessage.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) 
            | AnchorStyles.Right)));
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
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // ErrorMessageDialog
            // 
            this.AcceptButton = this._oK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(555, 126);
            this.Controls.Add(this.gradientPanel1);
            this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.MinimumSize = new System.Drawing.Size(250, 164);
            this.Name = "ErrorMessageDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Error";
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            this.gradientPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
