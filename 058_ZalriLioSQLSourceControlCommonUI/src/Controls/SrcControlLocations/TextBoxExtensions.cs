using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    internal static class TextBoxExtensions
    {
        /// <summary>
        /// Puts a remembered server in the box (nothing when there is none), the caret at its end
        /// when asked, so the user types the rest of the path (written from the callers).
        /// </summary>
        internal static void PopulateTextBoxWithServerDetails(this TextBox textBox, string server, bool caretAtEnd)
        {
            if (server == null)
                return;

            textBox.Text = server;
            if (caretAtEnd)
                textBox.Select(textBox.Text.Length, 0);
        }
    }
}
