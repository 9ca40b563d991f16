/*
 * Export variant of the snapshot editor that hides the source-control option, pins the first
 * column of the nested snapshotPanel at 107 pixels, and passes HeaderVisible through to
 * m_scriptFromFileControl1 instead of using a label of its own.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
    public partial class DataSourceSnapshotExport : DataSourceSnapshot
    {
        public DataSourceSnapshotExport()
        {
            InitializeComponent();
            m_scriptFromFileControl1.snapshotPanel.ColumnStyles[0].SizeType = SizeType.Absolute;
            m_scriptFromFileControl1.snapshotPanel.ColumnStyles[0].Width = 107;
            this.ShowSourceControl = false;
        }

        public override bool HeaderVisible
        {
            get { return m_scriptFromFileControl1.HeaderVisible; }
            set { m_scriptFromFileControl1.HeaderVisible = value; }
        }
    }
}
