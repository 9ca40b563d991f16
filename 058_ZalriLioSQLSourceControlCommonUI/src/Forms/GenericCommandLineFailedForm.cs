using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    /// <summary>
    /// Tells the user a source control command failed, with its output, and lets them stop
    /// (Abort) or carry on as if it had worked (Ignore) (written from the callers: the read-only
    /// callbacks, for which only Ignore carries on).
    /// </summary>
    internal class GenericCommandLineFailedForm : Form
    {
        GenericCommandLineFailedForm(string command, string output, int exitCode, string scriptsFolder)
        {
            Text = "Source control command failed";
            ClientSize = new Size(520, 300);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;

            var abort = new Button { Text = "Abort", DialogResult = DialogResult.Abort, Dock = DockStyle.Right };
            var ignore = new Button { Text = "Ignore", DialogResult = DialogResult.Ignore, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ignore);
            buttons.Controls.Add(abort);
            Controls.Add(new TextBox { Text = output, Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both });
            Controls.Add(new Label
            {
                Text = string.Format("The command {0}\nrun in {1} ended with exit code {2}:", command, scriptsFolder, exitCode),
                Dock = DockStyle.Top,
                Height = 48
            });
            Controls.Add(buttons);
            Padding = new Padding(8);
            CancelButton = abort;
        }

        public static DialogResult Show(string command, string output, int exitCode, string scriptsFolder, WindowStack windowStack)
        {
            using (var form = new GenericCommandLineFailedForm(command, output, exitCode, scriptsFolder))
            {
                return windowStack.ShowDialog(form);
            }
        }
    }
}
