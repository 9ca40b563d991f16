/*
 * Export variant of the live-database editor, which exposes its header label's visibility as
 * HeaderVisible.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
    public partial class DataSourceLiveExport : DataSourceLive
    {
        public DataSourceLiveExport()
        {
            InitializeComponent();
            // Fixes the first column of m_tlpDatabase at 110 pixels.
            m_tlpDatabase.ColumnStyles[0].SizeType = SizeType.Absolute;
            m_tlpDatabase.ColumnStyles[0].Width = 110;
        }

        public override bool HeaderVisible
        {
            get { return m_lblHeader.Visible; }
            set { m_lblHeader.Visible = value; }
        }
    }
}
