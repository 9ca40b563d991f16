/*
 * Export variant of the script data source editor, which hides the source-control option and
 * exposes its header label's visibility as HeaderVisible.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
    public partial class DataSourceScriptExport : DataSourceScript
    {
        public DataSourceScriptExport()
        {
            InitializeComponent();
            this.ShowSourceControl = false;
            // An absolute height of 0 collapses the first row of m_tlpScripts, and the first
            // column is then pinned at 107 pixels.
            m_tlpScripts.RowStyles[0].SizeType = SizeType.Absolute;
            m_tlpScripts.RowStyles[0].Height = 0;
            m_tlpScripts.ColumnStyles[0].SizeType = SizeType.Absolute;
            m_tlpScripts.ColumnStyles[0].Width = 107;
        }

        public override bool HeaderVisible
        {
            get { return m_lblHeader.Visible; }
            set { m_lblHeader.Visible = value; }
        }
    }
}
