/*
 * Grid view that vertically centres preview and row text when printing. It hands print layout to a
 * print-info object made by the application configuration, and passes that object the
 * GroupingStyle and AllObjectsControl values held here.
 */
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Printing;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Common
{
    public class CustomGridView : SafeGridView
    {
        private int m_GroupingStyle;
        private BaseObjectGridControl m_AllObjectsControl;
        public CustomGridView()
            : base()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            //
            // CustomGridView
            //
            this.AppearancePrint.Preview.TextOptions.VAlignment = VertAlignment.Center;
            this.AppearancePrint.Row.Options.UseTextOptions = true;
            this.AppearancePrint.Row.TextOptions.VAlignment = VertAlignment.Center;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion

        /// <summary>
        /// The grid calls this when it builds print info. Both properties are read at that moment,
        /// so set them before printing starts.
        /// </summary>
        protected override BaseViewPrintInfo CreatePrintInfoInstance(
            PrintInfoArgs args)
        {
            return ApplicationConfiguration.ComponentSettings.CustomGridViewPrintInfo(args, GroupingStyle, AllObjectsControl);
        }

        public BaseObjectGridControl AllObjectsControl
        {
            get { return m_AllObjectsControl; }
            set { m_AllObjectsControl = value; }
        }
        public int GroupingStyle
        {
            get { return m_GroupingStyle; }
            set { m_GroupingStyle = value; }
        }
    }
}
