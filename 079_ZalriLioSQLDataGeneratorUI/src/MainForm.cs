using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// The data generator's main window. Its views tell each other which table and column is selected
    /// through SelectedTableField.
    /// </summary>
    public class MainForm : Form
    {
        public event TableFieldSelectedEvent SelectedTableField;

        public MainForm()
        {
            Text = "Data Generator";
            ClientSize = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
