using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    /// <summary>
    /// The project's pre- or post-generation scripts in run order: SQL files are added from disk
    /// and removed; Scripts gives the list as it stands.
    /// </summary>
    public class ListOfScripts : UserControl
    {
        private readonly ListBox m_List;
        private readonly Button m_Remove;

        public ListOfScripts()
        {
            m_List = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 90 };
            var add = new Button { Text = "&Add File..." };
            m_Remove = new Button { Text = "&Remove", Enabled = false };
            add.Click += OnAdd;
            m_Remove.Click += (sender, e) => m_List.Items.Remove(m_List.SelectedItem);
            m_List.SelectedIndexChanged += (sender, e) => m_Remove.Enabled = m_List.SelectedItem != null;
            buttons.Controls.Add(add);
            buttons.Controls.Add(m_Remove);
            Controls.Add(m_List);
            Controls.Add(buttons);
        }

        public SQLScripts Scripts
        {
            get { return new SQLScripts(m_List.Items.Cast<SQLScript>().ToList()); }
            set
            {
                m_List.Items.Clear();
                if (value != null)
                {
                    foreach (SQLScript script in value)
                    {
                        m_List.Items.Add(script);
                    }
                }
            }
        }

        private void OnAdd(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "SQL files (*.sql)|*.sql|All files (*.*)|*.*", Multiselect = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    foreach (string fileName in dialog.FileNames)
                    {
                        m_List.Items.Add(new SQLScript { FileName = fileName });
                    }
                }
            }
        }
    }
}
