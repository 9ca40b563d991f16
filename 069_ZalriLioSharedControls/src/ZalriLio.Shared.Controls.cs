/*
 * A modal dialog asks whether to share product usage information. It keeps no state of its own:
 * FurEnabled reads and writes the checkbox, so a caller can preset it before ShowDialog and read
 * it back afterwards. OK and Cancel close the dialog with their DialogResult, and Enter and Escape
 * trigger them.
 */
namespace ZalriLio.Shared.Controls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    public class FeatureUsageReportingDialog : Form
    {
        private IContainer components;
        private LinkLabel helpText;
        private Button btn_Cancel;
        private Button btn_Ok;
        private CheckBox m_CheckHelpImprove;
        private LinkLabel lnk_LearnMore;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;

        public FeatureUsageReportingDialog()
        {
            this.InitializeComponent();
        }

        private void FeatureUsageReportingDialog_Load(object sender, EventArgs e)
        {
            // Moves focus past the help text link, which is first in tab order, so the checkbox
            // starts focused.
            this.ActiveControl = this.m_CheckHelpImprove;
        }

        private void LearnMoreLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.vendor.example/usage-information");
        }

        /// <summary>
        /// Only the LinkArea set on helpText is clickable and leads here.
        /// </summary>
        private void PrivacyPolicyLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.vendor.example/privacy");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FeatureUsageReportingDialog));
            this.btn_Ok = new Button();
            this.btn_Cancel = new Button();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.m_CheckHelpImprove = new CheckBox();
            this.lnk_LearnMore = new LinkLabel();
            this.helpText = new LinkLabel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.btn_Ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn_Ok.AutoSize = true;
            this.btn_Ok.DialogResult = DialogResult.OK;
            this.btn_Ok.Location = new Point(0x130, 3);
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Size = new Size(0x2a, 0x1b);
            this.btn_Ok.TabIndex = 0;
            this.btn_Ok.Text = "OK";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn_Cancel.AutoSize = true;
            this.btn_Cancel.DialogResult = DialogResult.Cancel;
            this.btn_Cancel.Location = new Point(0x160, 3);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new Size(0x57, 0x1b);
            this.btn_Cancel.TabIndex = 1;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.BackColor = SystemColors.ControlLightLight;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel2.Controls.Add(this.m_CheckHelpImprove, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.lnk_LearnMore, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.helpText, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(12);
            this.tableLayoutPanel2.RowCount = 4;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel2.Size = new Size(0x1ba, 0xc3);
            this.tableLayoutPanel2.TabIndex = 2;
            this.m_CheckHelpImprove.AutoSize = true;
            this.m_CheckHelpImprove.Location = new Point(15, 0x87);
            this.m_CheckHelpImprove.Name = "m_CheckHelpImprove";
            this.m_CheckHelpImprove.Size = new Size(0x179, 0x13);
            this.m_CheckHelpImprove.TabIndex = 2;
            this.m_CheckHelpImprove.Text = "Yes, I'd like to share information about how I use Zalrilio Products";
            this.m_CheckHelpImprove.UseVisualStyleBackColor = true;
            this.lnk_LearnMore.AutoSize = true;
            this.lnk_LearnMore.Dock = DockStyle.Fill;
            this.lnk_LearnMore.Location = new Point(15, 0x66);
            this.lnk_LearnMore.Margin = new System.Windows.Forms.Padding(3);
            this.lnk_LearnMore.Name = "lnk_LearnMore";
            this.lnk_LearnMore.Padding = new System.Windows.Forms.Padding(0, 0, 0, 12);
            this.lnk_LearnMore.Size = new Size(0x19c, 0x1b);
            this.lnk_LearnMore.TabIndex = 1;
            this.lnk_LearnMore.TabStop = true;
            this.lnk_LearnMore.Text = "Learn more about the information we collect";
            this.lnk_LearnMore.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LearnMoreLinkClicked);
            this.helpText.AutoSize = true;
            this.helpText.Dock = DockStyle.Fill;
            this.helpText.LinkArea = new LinkArea(0x83, 14);
            this.helpText.Location = new Point(15, 15);
            this.helpText.Margin = new System.Windows.Forms.Padding(3);
            this.helpText.MaximumSize = new Size(0x1cf, 0);
            this.helpText.Name = "helpText";
            this.helpText.Padding = new System.Windows.Forms.Padding(0, 0, 0, 12);
            this.helpText.Size = new Size(0x19c, 0x51);
            this.helpText.TabIndex = 0;
            this.helpText.TabStop = true;
            this.helpText.Text = resources.GetString("helpText.Text");
            this.helpText.UseCompatibleTextRendering = true;
            this.helpText.LinkClicked += new LinkLabelLinkClickedEventHandler(this.PrivacyPolicyLinkClicked);
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.BackColor = SystemColors.Control;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.btn_Cancel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btn_Ok, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Bottom;
            this.tableLayoutPanel1.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tableLayoutPanel1.Location = new Point(0, 0xa2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(0x1ba, 0x21);
            this.tableLayoutPanel1.TabIndex = 3;
            base.AcceptButton = this.btn_Ok;
            base.AutoScaleDimensions = new SizeF(7f, 15f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            base.CancelButton = this.btn_Cancel;
            base.ClientSize = new Size(0x1ba, 0xc3);
            base.Controls.Add(this.tableLayoutPanel1);
            base.Controls.Add(this.tableLayoutPanel2);
            this.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.MinimumSize = new Size(458, 0xea);
            base.Name = "FeatureUsageReportingDialog";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Help us improve our products";
            base.Load += new EventHandler(this.FeatureUsageReportingDialog_Load);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Backed directly by the checkbox's Checked state.
        /// </summary>
        public bool FurEnabled
        {
            get => 
                this.m_CheckHelpImprove.Checked;
            set => 
                this.m_CheckHelpImprove.Checked = value;
        }
    }
}
