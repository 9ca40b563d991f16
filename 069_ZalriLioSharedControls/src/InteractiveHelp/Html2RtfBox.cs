/*
 * Shows HTML by converting it to RTF and loading that into a borderless, read-only RichTextBox
 * that fills the control. Clicking a link builds a Uri from the link text, hands it to
 * HelpSystem.HelpUriEventHandler and then to UriUtils.DoLaunchUri. Whenever the RichTextBox gets
 * focus, focus moves to a zero-size label. The control's BackColor is copied to the inner box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf;
using ZalriLio.Shared.Controls.Utils;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    /// <summary>
    /// User control for displaying HTML content which it converts to RTF.
    /// </summary>
    [DefaultProperty("HTML")]
    public class Html2RtfBox : UserControl
    {
        private string m_Html;
        private IContainer components;
        private RichTextBox m_rtfBox;
        private Label m_LabelForStealingFocus;

        public Html2RtfBox()
        {
            InitializeComponent();
            m_rtfBox.Cursor = Cursors.Arrow;
        }

        [Description("The HTML text to display.")]
        [DefaultValue("")]
        public string HTML
        {
            // Returns an empty string rather than null, which matches the DefaultValue("")
            // attribute.
            get { return m_Html ?? string.Empty; }
            set
            {
                try
                {
                    // The HTML is stored before conversion, so the getter returns the assigned
                    // text even if conversion throws.
                    m_Html = value;
                    string rtf;
                    Size dummySize;
                    // The converter's return value replaces the out rtf value, and the size output
                    // is discarded.
                    rtf = Html2Rtf.ConvertHtml2Rtf(value, out rtf, out dummySize);
                    m_rtfBox.Rtf = rtf;
                }
                catch (Exception ex)
                {
                    // Any conversion failure shows the exception message as plain text, so the
                    // setter itself never throws.
                    m_rtfBox.Text = ex.Message;
                }
            }
        }

        public RichTextBox RichTextBox
        {
            get { return m_rtfBox; }
        }

        private void m_rtfBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            string uriString;
            if (e.LinkText.Contains(")"))
            {
                uriString = e.LinkText.Substring(0, e.LinkText.IndexOf(')'));
            }
            else
            {
                uriString = e.LinkText;
            }
            try
            {
                UriLaunchedEventArgs args = new UriLaunchedEventArgs(new Uri(uriString));
                // The help system's handler runs before the launch, using the same args object.
                HelpSystem.HelpUriEventHandler(this, args);
                UriUtils.DoLaunchUri(this, args);
            }
            catch (UriFormatException ex)
            {
                // Only a malformed URI is caught here, and the user sees an error box that names
                // the URI text.
                MessageBox.Show(
                    string.Format(Resources.UnableToFollowRtfLink, uriString, ex.Message),
                    string.Format(Resources.UnableToFollowHelpRtfLinkTitle, uriString), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void Html2RtfBox_BackColorChanged(object sender, EventArgs e)
        {
            // The inner box fills the whole control, so without this the new back color would not
            // show.
            m_rtfBox.BackColor = BackColor;
        }

        /// <summary>
        /// Need to intercept this event to steal focus to the other (uselsss) control.
        /// Ow there's no way to communicate the mouse-up event to the integrator in a case 
        /// where enter occurs during mouse-down.
        /// </summary>
        private void m_rtfBox_Enter(object sender, EventArgs e)
        {
            m_LabelForStealingFocus.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The RichTextBox is added to Controls before the label; the label's zero size keeps it
        /// invisible while it can still take focus.
        /// </summary>
        private void InitializeComponent()
        {
            m_rtfBox = new RichTextBox();
            m_LabelForStealingFocus = new Label();
            SuspendLayout();
            //
            // m_rtfBox
            //
            m_rtfBox.BorderStyle = BorderStyle.None;
            m_rtfBox.Dock = DockStyle.Fill;
            m_rtfBox.Location = new Point(0, 0);
            m_rtfBox.Name = "m_rtfBox";
            m_rtfBox.ReadOnly = true;
            m_rtfBox.Size = new Size(150, 150);
            m_rtfBox.TabIndex = 0;
            m_rtfBox.Text = "";
            m_rtfBox.LinkClicked += new LinkClickedEventHandler(m_rtfBox_LinkClicked);
            m_rtfBox.Enter += new EventHandler(m_rtfBox_Enter);
            //
            // m_LabelForStealingFocus
            //
            m_LabelForStealingFocus.Location = new Point(0, 0);
            m_LabelForStealingFocus.Name = "m_LabelForStealingFocus";
            m_LabelForStealingFocus.Size = new Size(0, 0);
            m_LabelForStealingFocus.TabIndex = 1;
            m_LabelForStealingFocus.Text = string.Empty;
            //
            // Html2RtfBox
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_rtfBox);
            Controls.Add(m_LabelForStealingFocus);
            Name = "Html2RtfBox";
            BackColorChanged += new EventHandler(Html2RtfBox_BackColorChanged);
            ResumeLayout(false);
        }
    }
}
