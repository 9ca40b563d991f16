using System;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.TableSources.SQL;
using ZalriLio.SQLDataGenerator.UI.Controls;

namespace ZalriLio.SQLDataGenerator.UI.Helpers
{
    /// <summary>
    /// The SQL import wizard's second page: the tables and views of the chosen database (less the
    /// table being generated), of which the user picks one. ValidUserSelection tells whether one is
    /// picked.
    /// </summary>
    public class SelectTableOrViewORSQL : UserControl
    {
        private readonly ListBox m_List;
        private DBObject m_DBObject;

        public SelectTableOrViewORSQL()
        {
            m_List = new ListBox { Dock = DockStyle.Fill, DisplayMember = "FullyQualifiedName" };
            m_List.SelectedIndexChanged += OnSelectedIndexChanged;
            Controls.Add(m_List);
        }

        public event EnabledEventHandler ValidUserSelection;

        /// <summary>The table being generated, which is not offered as its own source.</summary>
        public SDGTable SDGTable { get; set; }

        /// <summary>The picked table or view, or null.</summary>
        public DBObject DBObject
        {
            get { return m_DBObject; }
            set
            {
                m_DBObject = value;
                SelectCurrent();
            }
        }

        /// <summary>Lists the source's tables and views; a failed query throws its SqlException.</summary>
        public void RepopulateList(LiveDatabaseSource source)
        {
            var current = m_DBObject;
            m_List.BeginUpdate();
            m_List.Items.Clear();
            foreach (var dbObject in Controller.Engine.GetListOfTables(source, SDGTable))
            {
                m_List.Items.Add(dbObject);
            }
            m_List.EndUpdate();
            m_DBObject = current;
            SelectCurrent();
        }

        private void SelectCurrent()
        {
            m_List.SelectedIndex = -1;
            if (m_DBObject != null)
            {
                for (int i = 0; i < m_List.Items.Count; i++)
                {
                    var item = (DBObject)m_List.Items[i];
                    if (item.Schema == m_DBObject.Schema && item.Name == m_DBObject.Name)
                    {
                        m_List.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_List.SelectedItem != null)
            {
                m_DBObject = (DBObject)m_List.SelectedItem;
            }
            ValidUserSelection?.Invoke(this, new EnabledEventArgs(m_List.SelectedItem != null));
        }
    }
}
