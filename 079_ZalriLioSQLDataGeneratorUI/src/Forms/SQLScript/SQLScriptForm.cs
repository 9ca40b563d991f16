using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.UI.Forms.SQLScript
{
    /// <summary>
    /// Shows a SQL script read-only, in a fixed-width font, for the user to read or copy.
    /// </summary>
    internal class SQLScriptForm : Form
    {
        private SQLScriptForm(string title, string script)
        {
            Text = title;
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            var text = new TextBox
            {
                Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill,
                Font = new Font(FontFamily.GenericMonospace, 9f), Text = script
            };
            Controls.Add(text);
        }

        public static void Show(string title, string script)
        {
            using (var form = new SQLScriptForm(title, script))
            {
                form.ShowDialog(Program.MainForm);
            }
        }
    }
}
