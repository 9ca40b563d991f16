using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;
using ZalriLio.SQLDataGenerator.UI.Properties;

namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    /// <summary>
    /// Lists a project's errors and warnings: one row a message, errors marked with the
    /// high-warning icon, with where it applies (table or column) and what it says.
    /// </summary>
    public class WarningsAndErrorsControl : UserControl
    {
        private readonly ListView m_List;
        private SDGMessages m_Messages;

        public WarningsAndErrorsControl()
        {
            var images = new ImageList();
            images.Images.Add(Resources.Warning_High16);
            images.Images.Add(Resources.warning16);
            m_List = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.Nonclickable,
                SmallImageList = images
            };
            m_List.Columns.Add("Object", 150);
            m_List.Columns.Add("Message", 380);
            Controls.Add(m_List);
        }

        /// <summary>The messages shown; null empties the list.</summary>
        public SDGMessages Messages
        {
            get { return m_Messages; }
            set
            {
                m_Messages = value;
                m_List.BeginUpdate();
                m_List.Items.Clear();
                if (value != null)
                {
                    foreach (SDGMessage message in value)
                    {
                        var item = new ListViewItem(message.Location, message.SDGMessageType == SDGMessageType.Error ? 0 : 1);
                        item.SubItems.Add(message.Title + ": " + message.Message);
                        m_List.Items.Add(item);
                    }
                }
                m_List.EndUpdate();
            }
        }
    }
}
