/*
 * Shows an error message as rich text inside the licensing form and resizes that form to fit it.
 * The constructor only stores the message. StartPage then puts the message's RTF description into
 * the label, sizes the form around the label, and hides the other button. It reuses the accept
 * button for the manual option only when the message's ShowManualButton is set.
 */
namespace ZalriLio.Licensing.Client.UI.Pages
{
    using App.Resources;
    using ZalriLio.Licensing.Client.UI;
    using ZalriLio.Licensing.Client.UI.Controls;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ErrorPage : UserControl, ILicensingPage
    {
        private readonly ErrorMessage m_ErrorMessage;
        private IContainer components;
        private RichTextLabel m_richTextLabel;

        public ErrorPage(ErrorMessage errorMessage)
        {
            this.InitializeComponent();
            this.m_ErrorMessage = errorMessage;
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
            this.m_richTextLabel = new RichTextLabel();
            base.SuspendLayout();
            this.m_richTextLabel.Dock = DockStyle.Fill;
            this.m_richTextLabel.Location = new Point(0, 0);
            this.m_richTextLabel.Name = "m_richTextLabel";
            this.m_richTextLabel.RTFText = StringTable2.StringSegment120();
            this.m_richTextLabel.Size = new Size(150, 0x17);
            this.m_richTextLabel.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.m_richTextLabel);
            this.Name = "ErrorPage";
            base.Size = new Size(150, 0x17);
            base.ResumeLayout(false);
        }

        public void StartPage(LicensingForm licensingForm)
        {
            ((Button)licensingForm.CancelButton).Text = StringTable2.StringSegment124();
            licensingForm.Width -= 50;
            this.Width = licensingForm.MainPanel.Width - licensingForm.MainPanel.Padding.Horizontal;
            this.m_richTextLabel.RTFText = this.m_ErrorMessage.RTFDescription;
            // The form height is taken from the label after its text is set, plus 0xa5 (165)
            // pixels, so a 60-pixel label gives a 225-pixel form.
            licensingForm.Height = this.m_richTextLabel.Height + 0xa5;
            Button button = (Button)licensingForm.AcceptButton;
            licensingForm.OtherButton.Visible = false;
            // Without ShowManualButton the accept button is hidden, which leaves cancel as the
            // only visible button.
            if (this.m_ErrorMessage.ShowManualButton)
            {
                button.Text = StringTable2.StringSegment154();
                button.Visible = true;
            }
            else
            {
                button.Visible = false;
            }
        }

        public string Title
        {
            get
            {
                return this.m_ErrorMessage.Title;
            }
        }
    }
}
