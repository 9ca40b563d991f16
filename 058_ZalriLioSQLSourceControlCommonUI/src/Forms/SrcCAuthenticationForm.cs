using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    /// <summary>
    /// Asks for the user name and password of a source control server (written from the callers:
    /// the sign-in prompts of the user callbacks). Cancel gives the empty result.
    /// </summary>
    internal class SrcCAuthenticationForm : Form
    {
        readonly TextBox m_Username = new TextBox { Dock = DockStyle.Top };
        readonly TextBox m_Password = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };

        SrcCAuthenticationForm(bool gotWrongBefore, string initialUsername, string target)
        {
            Text = "Sign in to source control";
            ClientSize = new Size(380, 190);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            m_Username.Text = initialUsername;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            var message = (gotWrongBefore ? "The user name or password was not accepted. " : "") + "Sign in to " + target;
            // Docked to the top in reverse order: the last added is the highest.
            Controls.Add(m_Password);
            Controls.Add(new Label { Text = "Password", Dock = DockStyle.Top });
            Controls.Add(m_Username);
            Controls.Add(new Label { Text = "User name", Dock = DockStyle.Top });
            Controls.Add(new Label { Text = message, Dock = DockStyle.Top, Height = 48 });
            Controls.Add(buttons);
            Padding = new Padding(8);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public static AuthenticationResult Show(bool gotWrongBefore, string initialUsername, string target, WindowStack windowStack)
        {
            using (var form = new SrcCAuthenticationForm(gotWrongBefore, initialUsername, target))
            {
                return windowStack.ShowDialog(form) == DialogResult.OK
                    ? new AuthenticationResult(form.m_Username.Text, form.m_Password.Text, true)
                    : new AuthenticationResult();
            }
        }
    }
}
