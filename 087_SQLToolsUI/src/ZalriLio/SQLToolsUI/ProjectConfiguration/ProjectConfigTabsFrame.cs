/*
 * Provides a base frame for project configuration tabs: a data-source summary header, a one-pixel
 * dark border and a fill panel for content. The constructor is protected, so only subclasses are
 * created, and Register, UnRegister, Populate and ContentCreated do nothing or return false here,
 * leaving their behaviour to those subclasses.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Projects;


namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    public class ProjectConfigTabsFrame : UserControl
    {
        private IContainer components;
        private DataSourcesSummaryHeader HeaderControl;
        private PanelControl m_TopBorder;
        private PanelControl ContentPanelControl;

        protected ProjectConfigTabsFrame()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Gives access to the interior of the panel controls. Do not subscribe to events - use the "Register"
        /// and "UnRegister" methods instead.
        /// </summary>
        public PanelControl ContentPanel
        {
            get { return ContentPanelControl; }
        }

        public DataSourcesSummaryHeader Header
        {
            get { return HeaderControl; }
        }

        public virtual bool ContentCreated
        {
            get { return false; }
        }

    	public virtual void Register(IMappingExecutor executor)
    	{
    	}

    	public virtual void UnRegister(IMappingExecutor executor)
    	{
    	}

    	public virtual void Populate(IMappingExecutor executor, ZalriLio.Shared.SQL.IDataSource dataSource1, ZalriLio.Shared.SQL.IDataSource dataSource2, bool fullyPopulated)
    	{
    	}

		public void RepopulateHeading(IMappingExecutor executor, ZalriLio.Shared.SQL.IDataSource dataSource1, ZalriLio.Shared.SQL.IDataSource dataSource2)
        {
            // The direction is taken from the executor's project before the header is filled with
            // the two data sources.
            Header.Direction = executor.Controller.Project.Direction;
            Header.Populate(dataSource1, dataSource2);
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls are added content first and header last, so docking puts the header at the top,
        /// the border under it and the content in the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.HeaderControl = new DataSourcesSummaryHeader();
            this.m_TopBorder = new PanelControl();
            this.ContentPanelControl = new PanelControl();
            ((ISupportInitialize)(this.m_TopBorder)).BeginInit();
            ((ISupportInitialize)(this.ContentPanelControl)).BeginInit();
            this.ContentPanelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // HeaderControl
            // 
            this.HeaderControl.Dock = DockStyle.Top;
            this.HeaderControl.Location = new Point(0, 0);
            this.HeaderControl.Name = "m_DataSourcesSummaryHeader1";
            this.HeaderControl.ScrollBarOffset = false;
            this.HeaderControl.Size = new Size(568, 40);
            this.HeaderControl.TabIndex = 1;
            // 
            // m_TopBorder
            // 
            this.m_TopBorder.Appearance.BackColor = SystemColors.ControlDarkDark;
            this.m_TopBorder.Appearance.Options.UseBackColor = true;
            this.m_TopBorder.BorderStyle = BorderStyles.Simple;
            this.m_TopBorder.Dock = DockStyle.Top;
            this.m_TopBorder.Location = new Point(0, 40);
            this.m_TopBorder.Name = "m_TopBorder";
            this.m_TopBorder.Size = new Size(568, 1);
            this.m_TopBorder.TabIndex = 3;
            // 
            // ContentPanelControl
            // 
            this.ContentPanelControl.BorderStyle = BorderStyles.NoBorder;
            this.ContentPanelControl.Dock = DockStyle.Fill;
            this.ContentPanelControl.Location = new Point(0, 41);
            this.ContentPanelControl.Margin = new Padding(0);
            this.ContentPanelControl.Name = "m_ContentPanel";
            this.ContentPanelControl.Size = new Size(568, 413);
            this.ContentPanelControl.TabIndex = 5;
            // 
            // ProjectConfigTabsFrame
            // 
            this.Controls.Add(this.ContentPanelControl);
            this.Controls.Add(this.m_TopBorder);
            this.Controls.Add(this.HeaderControl);
            this.Name = "ProjectConfigTabsFrame";
            this.Size = new Size(568, 454);
            ((ISupportInitialize)(this.m_TopBorder)).EndInit();
            ((ISupportInitialize)(this.ContentPanelControl)).EndInit();
            this.ContentPanelControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
