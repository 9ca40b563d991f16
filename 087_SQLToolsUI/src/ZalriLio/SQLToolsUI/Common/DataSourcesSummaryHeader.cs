/*
 * Header that shows two data sources side by side, each as a server line, a database line and a
 * 24-pixel icon, over a gradient picked by the sync direction. Populate takes text, colours and
 * trimming from the painter for each source. Set Direction before Populate: the icons read the
 * direction only while Populate runs, and a later change updates only the background. The left
 * half is sized on every resize, and the right half fills the rest.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLToolsUI.Common
{
    public class DataSourcesSummaryHeader : UserControl
    {
        private PanelControl m_BorderPanel;
        private PanelControl panelControl2;
        private PanelControl panelControl3;
        private PictureBox pictureBox2;
        private PictureBox pictureBox1;
        private EllipseLabel m_lblServer1;
        private EllipseLabel m_lblDatabase1;
        private EllipseLabel m_lblServer2;
        private EllipseLabel m_lblDatabase2;

        private bool m_ScrollBarOffset = false;
        private UISyncDirection m_Direction;
        private readonly DefaultToolTipController m_ToolTipController;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// A null source is skipped, so that half keeps whatever text, colours and icon it showed
        /// before.
        /// </summary>
        public void Populate(IDataSource dataSource1, IDataSource dataSource2)
        {
            PopulateDataSource(dataSource1, m_lblServer1, m_lblDatabase1);
            PopulateDataSource(dataSource2, m_lblServer2, m_lblDatabase2);
            SetImage1(dataSource1);
            SetImage2(dataSource2);
        }

        private void PopulateDataSource(IDataSource dataSource, EllipseLabel serverLabel, EllipseLabel databaseLabel)
        {
            if (dataSource == null)
                return;
            DataSourcePainter dsp = ApplicationConfiguration.ProjectUtilities.PainterForDataSource(dataSource);
            serverLabel.Text = dsp.ServerText;
            serverLabel.ForeColor = dsp.ServerColor;
            serverLabel.Trimming = dsp.FormatForServerLine.Trimming;
            m_ToolTipController.SetToolTip(serverLabel, dsp.ServerText);
            databaseLabel.Text = dsp.DatabaseText;
            databaseLabel.Trimming = dsp.FormatForDatabaseLine.Trimming;
            databaseLabel.ForeColor = dsp.DatabaseColor;
            m_ToolTipController.SetToolTip(databaseLabel, dsp.DatabaseText);
            // An Empty painter colour falls back to WindowText. This runs after the painter's
            // colours are assigned, so it overrides them.
            if (dsp.DatabaseColor == Color.Empty)
                databaseLabel.ForeColor = SystemColors.WindowText;
            if (dsp.ServerColor == Color.Empty)
                serverLabel.ForeColor = SystemColors.WindowText;
        }

        private void SetImage1(IDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }
            DataSourcePainter dsp = ApplicationConfiguration.ProjectUtilities.PainterForDataSource(dataSource);
            // For From1To2 the left icon adds TypeLeft. The right icon always uses
            // TypeInactiveRight, and adds TypeLeft when the direction is not From1To2.
            if (m_Direction == UISyncDirection.From1To2)
                pictureBox1.Image = dsp.Image(DataSourceImageStyle.Size24 | DataSourceImageStyle.TypeLeft);
            else
                pictureBox1.Image = dsp.Image(DataSourceImageStyle.Size24);
        }

        private void SetImage2(IDataSource dataSource)
        {
            if (dataSource == null)
                return;
            DataSourcePainter dsp = ApplicationConfiguration.ProjectUtilities.PainterForDataSource(dataSource);
            if (m_Direction == UISyncDirection.From1To2)
                pictureBox2.Image = dsp.Image(DataSourceImageStyle.Size24 | DataSourceImageStyle.TypeInactiveRight);
            else
                pictureBox2.Image = dsp.Image(DataSourceImageStyle.Size24 | DataSourceImageStyle.TypeLeft | DataSourceImageStyle.TypeInactiveRight);
        }

        /// <summary>
        /// Write-only. The pair is applied crosswise: Color2 becomes the start colour and Color1
        /// the end colour of the border panel's gradient.
        /// </summary>
        public UISyncDirection Direction
        {
            set
            {
                m_Direction = value;
                ColorPair cp = ApplicationConfiguration.Colors.GetGradedBackgroundColor(m_Direction);
                m_BorderPanel.Appearance.BackColor = cp.m_Color2;
                m_BorderPanel.Appearance.BackColor2 = cp.m_Color1;
            }
        }

        public bool ScrollBarOffset
        {
            get { return m_ScrollBarOffset; }
            set {
                // Takes effect immediately rather than waiting for the next resize.
                m_ScrollBarOffset = value;
                RepositionControls();
            }
        }

        public DataSourcesSummaryHeader()
        {
            InitializeComponent();
            // Created after InitializeComponent and disposed with the control in Dispose.
            m_ToolTipController = new DefaultToolTipController();
            m_lblServer1.UseCompatibleTextRendering =
                m_lblDatabase1.UseCompatibleTextRendering =
                m_lblServer2.UseCompatibleTextRendering =
                m_lblDatabase2.UseCompatibleTextRendering = true;
        }

        #region Designer

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (m_ToolTipController != null)
                    m_ToolTipController.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_BorderPanel = new DevExpress.XtraEditors.PanelControl();
            panelControl2 = new DevExpress.XtraEditors.PanelControl();
            pictureBox2 = new System.Windows.Forms.PictureBox();
            panelControl3 = new DevExpress.XtraEditors.PanelControl();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            m_lblDatabase2 = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            m_lblServer2 = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            m_lblDatabase1 = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            m_lblServer1 = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_BorderPanel)).BeginInit();
            this.m_BorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_BorderPanel
            // 
            this.m_BorderPanel.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.m_BorderPanel.Appearance.BackColor2 = System.Drawing.SystemColors.Window;
            this.m_BorderPanel.Appearance.Options.UseBackColor = true;
            this.m_BorderPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_BorderPanel.Controls.Add(this.panelControl2);
            this.m_BorderPanel.Controls.Add(this.panelControl3);
            this.m_BorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BorderPanel.Location = new System.Drawing.Point(0, 0);
            this.m_BorderPanel.Name = "panelControl1";
            this.m_BorderPanel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.m_BorderPanel.Size = new System.Drawing.Size(768, 40);
            this.m_BorderPanel.TabIndex = 2;
            // 
            // panelControl2
            // 
            this.panelControl2.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl2.Appearance.Options.UseBackColor = true;
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.m_lblDatabase2);
            this.panelControl2.Controls.Add(this.m_lblServer2);
            this.panelControl2.Controls.Add(this.pictureBox2);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(384, 3);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.panelControl2.Size = new System.Drawing.Size(384, 37);
            this.panelControl2.TabIndex = 0;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox2.Location = new System.Drawing.Point(10, 0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 37);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            // 
            // panelControl3
            // 
            this.panelControl3.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl3.Appearance.Options.UseBackColor = true;
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.m_lblDatabase1);
            this.panelControl3.Controls.Add(this.m_lblServer1);
            this.panelControl3.Controls.Add(this.pictureBox1);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl3.Location = new System.Drawing.Point(0, 3);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.panelControl3.Size = new System.Drawing.Size(384, 37);
            this.panelControl3.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.Location = new System.Drawing.Point(342, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 37);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // m_lblDatabase2
            // 
            this.m_lblDatabase2.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblDatabase2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblDatabase2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_lblDatabase2.Location = new System.Drawing.Point(42, 16);
            this.m_lblDatabase2.Name = "m_lblDatabase2";
            this.m_lblDatabase2.Size = new System.Drawing.Size(342, 16);
            this.m_lblDatabase2.TabIndex = 3;
            this.m_lblDatabase2.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.m_lblDatabase2.UseMnemonic = false;
            // 
            // m_lblServer2
            // 
            this.m_lblServer2.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblServer2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblServer2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_lblServer2.Location = new System.Drawing.Point(42, 0);
            this.m_lblServer2.Name = "m_lblServer2";
            this.m_lblServer2.Size = new System.Drawing.Size(342, 16);
            this.m_lblServer2.TabIndex = 2;
            this.m_lblServer2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.m_lblServer2.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.m_lblServer2.UseMnemonic = false;
            // 
            // m_lblDatabase1
            // 
            this.m_lblDatabase1.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblDatabase1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblDatabase1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_lblDatabase1.Location = new System.Drawing.Point(0, 16);
            this.m_lblDatabase1.Name = "m_lblDatabase1";
            this.m_lblDatabase1.Size = new System.Drawing.Size(342, 16);
            this.m_lblDatabase1.TabIndex = 2;
            this.m_lblDatabase1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_lblDatabase1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.m_lblDatabase1.UseMnemonic = false;
            // 
            // m_lblServer1
            // 
            this.m_lblServer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblServer1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblServer1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_lblServer1.Location = new System.Drawing.Point(0, 0);
            this.m_lblServer1.Name = "m_lblServer1";
            this.m_lblServer1.Size = new System.Drawing.Size(342, 16);
            this.m_lblServer1.TabIndex = 1;
            this.m_lblServer1.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.m_lblServer1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.m_lblServer1.UseMnemonic = false;
            // 
            // DataSourcesSummaryHeader
            // 
            this.Controls.Add(this.m_BorderPanel);
            this.Name = "ProjectConfigurationFormHeader";
            this.Size = new System.Drawing.Size(768, 40);
            this.Resize += new System.EventHandler(this.DataSourcesSummaryHeader_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.m_BorderPanel)).EndInit();
            this.m_BorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void DataSourcesSummaryHeader_Resize(object sender, EventArgs e)
        {
            RepositionControls();
        }

        /// <summary>
        /// Integer halving of the width. At 768 wide with a 17-pixel scroll bar, the left half gets
        /// 375 and the fill-docked right half 393. Without the offset each half gets 384.
        /// </summary>
        private void RepositionControls()
        {
            if (m_ScrollBarOffset)
            {
                panelControl3.Width = (Width - SystemInformation.VerticalScrollBarWidth) / 2;
            }
            else
            {
                panelControl3.Width = Width / 2;
            }
        }
    }
}
