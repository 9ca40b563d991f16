using System;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    /// <summary>
    /// Shows the message of an exception that stopped a pane from loading, in place of the pane's
    /// content.
    /// </summary>
    internal class ExceptionDisplayControl : UserControl
    {
        private readonly TextBox m_MessageBox;

        internal ExceptionDisplayControl()
        {
            m_MessageBox = new TextBox
            {
                Dock = DockStyle.Fill,
                Multiline = true,
                ReadOnly = true,
                BorderStyle = BorderStyle.None,
                ScrollBars = ScrollBars.Vertical,
                Name = "m_MessageBox"
            };
            Controls.Add(m_MessageBox);
        }

        public void SetException(Exception exception)
        {
            m_MessageBox.Text = exception.Message;
        }
    }
}
