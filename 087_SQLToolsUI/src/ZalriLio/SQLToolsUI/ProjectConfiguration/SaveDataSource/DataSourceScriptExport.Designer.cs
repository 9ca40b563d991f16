using System.ComponentModel;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
    public partial class DataSourceScriptExport
    {
        // UserControl overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Required by the Windows Form Designer
        private IContainer components;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }

}
