using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    /// <summary>
    /// Asks for a commit comment under a message, starting from the given comment (written from the
    /// callers: a new folder made while linking, and a comment a hook refused).
    /// </summary>
    internal class CommitCommentForm : Form
    {
        readonly TextBox m_Comment = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };

        public CommitCommentForm(string message, string comment)
        {
            Text = "Commit comment";
            ClientSize = new Size(420, 220);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            m_Comment.Text = comment;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(m_Comment);
            Controls.Add(new Label { Text = message, Dock = DockStyle.Top, Height = 60 });
            Controls.Add(buttons);
            Padding = new Padding(8);
            CancelButton = cancel;
        }

        public string Comment => m_Comment.Text;
    }
}
