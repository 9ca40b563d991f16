using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.UI.Controls;
using ZalriLio.SQLDataGenerator.UI.Forms.TableDetails;

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// The data generator's main window: the project's tables and columns on the left, the selected
    /// column's generator on the right. Its views tell each other which table and column is selected
    /// through SelectedTableField.
    /// </summary>
    public class MainForm : Form
    {
        private readonly DatabaseTree m_DatabaseTree;
        private readonly ColumnDetail m_ColumnDetail;

        public event TableFieldSelectedEvent SelectedTableField;

        public MainForm()
        {
            Text = "Data Generator";
            ClientSize = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;

            m_ColumnDetail = new ColumnDetail { Dock = DockStyle.Fill, Visible = false };
            m_DatabaseTree = new DatabaseTree { Dock = DockStyle.Left, Width = 420 };
            m_DatabaseTree.SelectedTableField += OnSelectedTableField;
            m_DatabaseTree.ModifiedHandler += (sender, e) => MarkDirty();
            m_ColumnDetail.Modified += (sender, e) => MarkDirty();
            Controls.Add(m_ColumnDetail);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(m_DatabaseTree);
        }

        /// <summary>
        /// Shows the open project (Controller.Engine): its tables in the tree.
        /// </summary>
        internal void ShowProject()
        {
            m_ColumnDetail.SetUpGeneratorFactory(EngineClass.DataGeneratorController);
            m_DatabaseTree.ReloadingProject(Controller.Engine?.Project);
        }

        private void OnSelectedTableField(object sender, TableFieldSelectedEventArgs eventArgs)
        {
            m_ColumnDetail.Visible = eventArgs.SDGField != null;
            if (eventArgs.SDGField != null)
            {
                m_ColumnDetail.ConfigureFieldAndTable(eventArgs.SDGTable, eventArgs.SDGField);
            }
            SelectedTableField?.Invoke(sender, eventArgs);
        }

        private static void MarkDirty()
        {
            if (Controller.Engine != null)
            {
                Controller.Engine.IsProjectDirty = true;
            }
        }
    }
}
