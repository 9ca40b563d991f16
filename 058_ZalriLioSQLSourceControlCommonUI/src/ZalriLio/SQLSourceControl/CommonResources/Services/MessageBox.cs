using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Forms;

namespace ZalriLio.SQLSourceControl.CommonResources.Services
{
    /// <summary>
    /// A message under a title with an OK button (written from the callers): shown as this part's
    /// scrollable message box.
    /// </summary>
    internal sealed class MessageBox
    {
        private readonly string m_Title;
        private readonly string m_Message;

        public MessageBox(string title, string message)
        {
            m_Title = title;
            m_Message = message;
        }

        public DialogResult ShowDialog()
        {
            return ScrollableMessageBox.Show(m_Message, m_Title, MessageBoxButtons.OK);
        }
    }
}
