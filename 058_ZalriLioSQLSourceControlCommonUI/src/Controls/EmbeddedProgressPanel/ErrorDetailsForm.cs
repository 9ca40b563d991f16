using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel
{
    /// <summary>
    /// The commit panel's "See error details" window: the full text of the last failure (written
    /// from the caller, which makes one, replaces its text at each failure and shows it modally).
    /// </summary>
    internal class ErrorDetailsForm : Form
    {
        readonly TextBox m_Details = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
            Dock = DockStyle.Fill
        };

        public ErrorDetailsForm()
        {
            Text = "Error details";
            ClientSize = new Size(560, 320);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Controls.Add(m_Details);
        }

        public void SetErrorDetailsToDisplay(string details)
        {
            m_Details.Text = details;
        }
    }
}
