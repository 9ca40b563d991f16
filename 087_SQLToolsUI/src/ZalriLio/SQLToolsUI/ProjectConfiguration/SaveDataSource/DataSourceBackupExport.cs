/*
 * Export variant of the backup data source editor, whose HeaderVisible maps directly onto the
 * visibility of the m_lblHeader label.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
    public partial class DataSourceBackupExport : DataSourceBackup
    {
        public DataSourceBackupExport()
        {
            InitializeComponent();
        }

        public override bool HeaderVisible
        {
            get { return m_lblHeader.Visible; }
            set { m_lblHeader.Visible = value; }
        }
    }
}
