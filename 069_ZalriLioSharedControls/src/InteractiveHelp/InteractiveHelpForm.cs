using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.Utils;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    /// <summary>
    /// The pop-up showing one help request: its help (text, RTF, or HTML made RTF) in an
    /// <see cref="Html2RtfBox"/>, titled and sized as the help asks, beside the control it was
    /// asked from. A link clicked is followed by the box and reported to the request; closing
    /// reports the form's size to the request, and a help that cannot be shown reports its
    /// exception there and shows its message instead.
    /// </summary>
    public class InteractiveHelpForm : Form
    {
        private readonly Html2RtfBox m_HelpBox;
        private AnchorHelpRequest m_Request;

        public InteractiveHelpForm()
        {
            m_HelpBox = new Html2RtfBox();
            m_HelpBox.Dock = DockStyle.Fill;
            m_HelpBox.RichTextBox.LinkClicked += OnLinkClicked;
            Controls.Add(m_HelpBox);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(300, 300);
        }

        public void SetRequest(AnchorHelpRequest request)
        {
            m_Request = request;
            if (request.Font != null)
                Font = request.Font;
            m_HelpBox.BackColor = request.BackColor;
            try
            {
                FormattedHelp help = request.GetFormattedHelp();
                Text = help.Title;
                if (help.Size.Width > 0 && help.Size.Height > 0)
                    ClientSize = help.Size;
                help.Display(m_HelpBox.RichTextBox);
            }
            catch (Exception e)
            {
                request.DoExceptionThrown(e);
                m_HelpBox.RichTextBox.Text = e.Message;
            }

            // To the right of the control, level with its top, kept on the control's screen.
            Rectangle anchor = request.ControlScreenRectangle;
            Rectangle screen = Screen.FromRectangle(anchor).WorkingArea;
            int left = Math.Min(anchor.Right, screen.Right - Width);
            int top = Math.Min(anchor.Top, screen.Bottom - Height);
            Location = new Point(Math.Max(screen.Left, left), Math.Max(screen.Top, top));
        }

        private void OnLinkClicked(object sender, LinkClickedEventArgs e)
        {
            Uri uri;
            if (m_Request != null && Uri.TryCreate(e.LinkText, UriKind.Absolute, out uri))
                m_Request.DoUriLaunched(new UriLaunchedEventArgs(uri));
        }

        protected override void OnClosed(EventArgs e)
        {
            if (m_Request != null)
                m_Request.DoHelpFormClosed(Size);
            base.OnClosed(e);
        }
    }
}
