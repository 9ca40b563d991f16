using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SQLSourceControl.Engine.Model.CrossCutting.ErrorReporting;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    /// <summary>
    /// The dialog for an error the user can act on: its description, and its details beneath it
    /// (written from the caller, which shows it modally through the window stack).
    /// </summary>
    internal class UserErrorForm : Form
    {
        public UserErrorForm(UserException exception, HelpSystem helpSystem)
        {
            Text = exception.Description;
            ClientSize = new Size(480, 220);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(new TextBox
            {
                Text = exception.Details,
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill
            });
            Controls.Add(new Label { Text = exception.Description, Dock = DockStyle.Top, Height = 40, Padding = new Padding(6) });
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
