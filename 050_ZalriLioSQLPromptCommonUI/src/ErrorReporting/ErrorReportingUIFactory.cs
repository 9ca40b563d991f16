/*
 * Builds a modal WinForms dialog that shows an error's details and lets the user add a description
 * and an email address before deciding whether to send a report. The factory replaces null inputs
 * with empty strings and pushes them into the form's properties. Those properties read and write
 * the text boxes directly. GetUserConsentToSendReport shows the form modally and returns true when
 * the send button closed it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ErrorReporting
{
    public sealed class ErrorReportingUIFactory : IErrorReportingUIFactory
    {
        /// <summary>
        /// An email that is null or "" becomes "", which is the same result the other two fields
        /// get from ??. No text box is ever handed null.
        /// </summary>
        public IErrorReportingUI Create(string errorMessage, string description, string emailAddress)
        {
            return new ExceptionReportingForm
            {
                EmailAddress = string.IsNullOrEmpty(emailAddress) ? string.Empty : emailAddress,
                ErrorDetails = errorMessage ?? String.Empty,
                Description = description ?? String.Empty
            };
        }
    }

    public sealed class ExceptionReportingForm : Form, IErrorReportingUI
    {
        private System.Windows.Forms.Panel _panelEmail;
        private System.Windows.Forms.Label _label3;
        private System.Windows.Forms.Button _sendErrorReport;
        private System.Windows.Forms.TextBox _email;
        private System.Windows.Forms.Label _labelEmail;
        private System.Windows.Forms.Label _label1;
        private System.Windows.Forms.Label _label4;
        private System.Windows.Forms.TextBox _errorDetails;
        private System.Windows.Forms.Label _label2;
        private System.Windows.Forms.Panel _buttonPanel;
        private System.Windows.Forms.PictureBox _pictureBox1;
        private System.Windows.Forms.GroupBox _theGrayLine;
        private System.Windows.Forms.TextBox _userDescription;
        private System.Windows.Forms.Button _cancelNotify;

        public ExceptionReportingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each getter reads the live text box, so after the dialog closes it returns whatever the
        /// user typed, not the value the factory set.
        /// </summary>
        public string Description
        {
            get { return _userDescription.Text; }
            set { _userDescription.Text = value; }
        }

        public string ErrorDetails
        {
            get { return _errorDetails.Text; }
            set { _errorDetails.Text = value; }
        }

        public string EmailAddress
        {
            get { return _email.Text; }
            set { _email.Text = value; }
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionReportingForm));
            _panelEmail = new System.Windows.Forms.Panel();
            _theGrayLine = new System.Windows.Forms.GroupBox();
            _pictureBox1 = new System.Windows.Forms.PictureBox();
            _buttonPanel = new System.Windows.Forms.Panel();
            _sendErrorReport = new System.Windows.Forms.Button();
            _userDescription = new System.Windows.Forms.TextBox();
            _label4 = new System.Windows.Forms.Label();
            _errorDetails = new System.Windows.Forms.TextBox();
            _label2 = new System.Windows.Forms.Label();
            _label1 = new System.Windows.Forms.Label();
            _labelEmail = new System.Windows.Forms.Label();
            _email = new System.Windows.Forms.TextBox();
            _label3 = new System.Windows.Forms.Label();
            _cancelNotify = new System.Windows.Forms.Button();
            _panelEmail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_pictureBox1)).BeginInit();
            _buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // panelEmail
            // 
            _panelEmail.Controls.Add(_theGrayLine);
            _panelEmail.Controls.Add(_pictureBox1);
            _panelEmail.Controls.Add(_buttonPanel);
            _panelEmail.Controls.Add(_userDescription);
            _panelEmail.Controls.Add(_label4);
            _panelEmail.Controls.Add(_errorDetails);
            _panelEmail.Controls.Add(_label2);
            _panelEmail.Controls.Add(_label1);
            _panelEmail.Controls.Add(_labelEmail);
            _panelEmail.Controls.Add(_email);
            _panelEmail.Controls.Add(_label3);
            _panelEmail.Location = new System.Drawing.Point(9, 5);
            _panelEmail.Name = "_panelEmail";
            _panelEmail.Size = new System.Drawing.Size(413, 434);
            _panelEmail.TabIndex = 4;
            // 
            // theGrayLine
            // 
            _theGrayLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            _theGrayLine.BackColor = System.Drawing.Color.Black;
            _theGrayLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            _theGrayLine.ForeColor = System.Drawing.Color.Black;
            _theGrayLine.Location = new System.Drawing.Point(-114, 396);
            _theGrayLine.Name = "_theGrayLine";
            _theGrayLine.Size = new System.Drawing.Size(640, 1);
            _theGrayLine.TabIndex = 20;
            _theGrayLine.TabStop = false;
            // 
            // _pictureBox1
            // 
            _pictureBox1.Image = (System.Drawing.Image)(resources.GetObject("pictureBox1.Image"));
            _pictureBox1.Location = new System.Drawing.Point(16, 39);
            _pictureBox1.Name = "_pictureBox1";
            _pictureBox1.Size = new System.Drawing.Size(32, 32);
            _pictureBox1.TabIndex = 19;
            _pictureBox1.TabStop = false;
            // 
            // _buttonPanel
            // 
            _buttonPanel.BackColor = System.Drawing.SystemColors.Control;
            _buttonPanel.Controls.Add(_cancelNotify);
            _buttonPanel.Controls.Add(_sendErrorReport);
            _buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            _buttonPanel.Location = new System.Drawing.Point(0, 396);
            _buttonPanel.Name = "_buttonPanel";
            _buttonPanel.Size = new System.Drawing.Size(413, 38);
            _buttonPanel.TabIndex = 18;
            // 
            // _sendErrorReport
            // 
            _sendErrorReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            _sendErrorReport.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _sendErrorReport.Location = new System.Drawing.Point(207, 7);
            _sendErrorReport.Name = "_sendErrorReport";
            _sendErrorReport.Size = new System.Drawing.Size(105, 24);
            _sendErrorReport.TabIndex = 1;
            _sendErrorReport.Text = "&Send Error Report";
            _sendErrorReport.Click += OnSendReport;
            // 
            // _userDescription
            // 
            _userDescription.Location = new System.Drawing.Point(15, 195);
            _userDescription.Multiline = true;
            _userDescription.Name = "_userDescription";
            _userDescription.Size = new System.Drawing.Size(382, 128);
            _userDescription.TabIndex = 4;
            // 
            // _label4
            // 
            _label4.AutoSize = true;
            _label4.Location = new System.Drawing.Point(12, 179);
            _label4.Name = "_label4";
            _label4.Size = new System.Drawing.Size(269, 13);
            _label4.TabIndex = 16;
            _label4.Text = "Describe what you were doing when the error occurred:";
            // 
            // _errorDetails
            // 
            _errorDetails.Location = new System.Drawing.Point(15, 98);
            _errorDetails.Multiline = true;
            _errorDetails.Name = "_errorDetails";
            _errorDetails.ReadOnly = true;
            _errorDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            _errorDetails.Size = new System.Drawing.Size(382, 60);
            _errorDetails.TabIndex = 3;
            // 
            // _label2
            // 
            _label2.AutoSize = true;
            _label2.Location = new System.Drawing.Point(12, 82);
            _label2.Name = "_label2";
            _label2.Size = new System.Drawing.Size(65, 13);
            _label2.TabIndex = 14;
            _label2.Text = "Error details:";
            // 
            // _label1
            // 
            _label1.AutoSize = true;
            _label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _label1.Location = new System.Drawing.Point(12, 11);
            _label1.Name = "_label1";
            _label1.Size = new System.Drawing.Size(241, 19);
            _label1.TabIndex = 13;
            _label1.Text = "Notify ZalriLio of this error";
            // 
            // _labelEmail
            // 
            _labelEmail.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _labelEmail.Location = new System.Drawing.Point(13, 339);
            _labelEmail.Name = "_labelEmail";
            _labelEmail.Size = new System.Drawing.Size(288, 17);
            _labelEmail.TabIndex = 9;
            _labelEmail.Text = "&Your email - so we can notify you of a fix:";
            // 
            // _email
            // 
            _email.Location = new System.Drawing.Point(15, 359);
            _email.Name = "_email";
            _email.Size = new System.Drawing.Size(298, 20);
            _email.TabIndex = 5;
            // 
            // _label3
            // 
            _label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            _label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _label3.Location = new System.Drawing.Point(55, 39);
            _label3.Name = "_label3";
            _label3.Size = new System.Drawing.Size(342, 43);
            _label3.TabIndex = 10;
            _label3.Text = "A full report of the error will be sent to ZalriLio to inform them of the problem " +
                "you encountered.";
            // 
            // cancelNotify
            // 
            _cancelNotify.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancelNotify.Location = new System.Drawing.Point(326, 8);
            _cancelNotify.Name = "_cancelNotify";
            _cancelNotify.Size = new System.Drawing.Size(75, 23);
            _cancelNotify.TabIndex = 2;
            _cancelNotify.Text = "Cancel";
            _cancelNotify.UseVisualStyleBackColor = true;
            _cancelNotify.Click += OnCancel;
            // 
            // ExceptionReportingForm
            // 
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            BackColor = System.Drawing.SystemColors.Window;
            CancelButton = _cancelNotify;
            ClientSize = new System.Drawing.Size(434, 443);
            Controls.Add(_panelEmail);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExceptionReportingForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "SQL Prompt";
            TopMost = true;
            _panelEmail.ResumeLayout(false);
            _panelEmail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_pictureBox1)).EndInit();
            _buttonPanel.ResumeLayout(false);
            ResumeLayout(false);

        }

        /// <summary>
        /// Setting DialogResult before Close makes the pending ShowDialog call return OK.
        /// </summary>
        private void OnSendReport(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancel(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closing with the title bar button or Escape, through CancelButton, returns Cancel, so
        /// that counts as refusal.
        /// </summary>
        public bool GetUserConsentToSendReport()
        {
            return ShowDialog() == DialogResult.OK;
        }
    }
}
