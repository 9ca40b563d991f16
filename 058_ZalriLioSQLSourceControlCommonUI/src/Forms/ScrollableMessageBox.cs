/*
 * Shows long text in a read-only, scrollable box with either OK alone or OK and Cancel. The static
 * Show method creates the dialog inside a delegate run by the delayed invoker and displays it
 * through the window stack. It returns the result that delegate stored.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.UI.Services;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    internal partial class ScrollableMessageBox : Form
    {
        private ScrollableMessageBox()
        {
            InitializeComponent();
        }

        private ScrollableMessageBox(string text, string title, MessageBoxButtons buttons) : this()
        {
            m_MessageBox.Text = text;
            Text = title;

            // Only OK and OKCancel are accepted; any other button set throws.
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    m_OkButton.Visible = true;
                    m_CancelButton.Visible = true;
                    break;
                case MessageBoxButtons.OK:
                    m_OkButton.Visible = true;
                    m_CancelButton.Visible = false;
                    // With Cancel hidden, OK moves into Cancel's bottom-right spot so the lone
                    // button sits in the corner.
                    m_OkButton.Location = m_CancelButton.Location;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(buttons));
            }
        }

        internal static DialogResult Show(string text, string title, MessageBoxButtons buttons)
        {
            // If the delegate has not run by the time Invoke returns, the caller gets
            // DialogResult.None.
            var ret = DialogResult.None;

            ServiceLocator.Get<IDelayedInvoker>().Invoke(new MethodInvoker(() =>
                {
                    using (var messageBox = new ScrollableMessageBox(text, title, buttons))
                    {
                        ret = ServiceLocator.Get<WindowStack>().ShowDialog(messageBox);
                    }
                }));

            return ret;
        }

        private void m_OkButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape is matched on the message's WParam and cancels the dialog. The key is still
            // passed on to the base handler afterwards.
            if (msg.WParam.ToInt32() == Convert.ToInt32(Keys.Escape))
                m_CancelButton_Click(this, EventArgs.Empty);

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
