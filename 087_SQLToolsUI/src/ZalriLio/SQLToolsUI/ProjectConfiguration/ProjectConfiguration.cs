/*
 * Shows two data source editors side by side, with buttons that copy one side's details to the
 * other or swap them. Populate loads both editors from the controller's project, and it has to run
 * before a direction change or a SyncDirection read, because both use the stored controller. A
 * change reported by either editor, or a direction change from the project header, goes through
 * RefreshState. RefreshState recomputes which buttons are enabled, then raises
 * ConfigurationChanged. SaveSoftState writes the editors' current sources back into the project.
 * When the project has no second source, the right editor and all buttons are hidden, and
 * validation then checks only the left side.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    public class ProjectConfiguration : UserControl
    {
        /// <summary>
        /// Backing delegate behind the explicit add/remove, so FireConfigurationChanged can invoke
        /// the field directly.
        /// </summary>
        private EventHandler<ConfigurationChangedEventArgs> m_ConfigurationChanged;
        public event EventHandler<ConfigurationChangedEventArgs> ConfigurationChanged
        {
            add { m_ConfigurationChanged += value; }
            remove { m_ConfigurationChanged -= value; }
        }
        private IController m_Controller;

        private ProjectHeaderNewControl projectHeader;

        private System.ComponentModel.IContainer components;

        public ProjectConfiguration()
        {
            InitializeComponent();
            if(ApplicationConfiguration.ImageRepository != null)
            {
                m_Switch.SetLeftImage(ApplicationConfiguration.ImageRepository.ReplaceLeft);
                m_Switch.SetRightImage(ApplicationConfiguration.ImageRepository.ReplaceRight);
            }
            // The left editor starts in new mode and the right one does not.
            m_LeftDataSource.IsNewMode = true;
            m_RightDataSource.IsNewMode = false;

            HookupEvents();

            // On a bounds change the width is split into two equal panels at full height. For
            // example, a Width of 760 gives leftWidth 378: the left panel sits at x 0 and the
            // right at x 378, each 378 wide.
            this.Layout += (o, e) =>
            {
                if (e.AffectedComponent == this && e.AffectedProperty == "Bounds")
                {
                    try
                    {
                        m_PanelLeft.SuspendLayout();
                        m_PanelRight.SuspendLayout();
                        int leftWidth = Width/2 - 2;
                        m_PanelLeft.Location = new Point(0, 0);
                        m_PanelLeft.Size = new Size(leftWidth, Height);
                        m_PanelRight.Location = new Point(leftWidth, 0);
                        m_PanelRight.Size = new Size(leftWidth, Height);
                    }
                    finally
                    {
                        // Resuming layout in finally keeps both panels from staying suspended if a
                        // size or location assignment throws.
                        m_PanelLeft.ResumeLayout();
                        m_PanelRight.ResumeLayout();
                    }
                }
            };
            EnableOrDisableButtons();
        }

        internal void SetParentForm(Form form)
        {
            m_LeftDataSource.ParentForm = form;
            m_RightDataSource.ParentForm = form;
        }

        public ProjectHeaderNewControl ProjectHeader
        {
            // The handler is detached from the previous header first, so a replaced header no
            // longer drives direction changes here. A null value only clears the subscription, and
            // both editors still receive the null.
            set
            {
                if(projectHeader != null)
                {
                    projectHeader.ProjectDirectionChanged -= OnProjectDirectionChanged;
                }
                projectHeader = value;
                if (projectHeader != null) projectHeader.ProjectDirectionChanged += OnProjectDirectionChanged;
                m_LeftDataSource.ProjectHeader = projectHeader;
                m_RightDataSource.ProjectHeader = projectHeader;
            }
        }

        /// <summary>
        /// m_Controller is set only by Populate, so this handler needs Populate to have run. It
        /// passes false, so listeners are not asked to refresh mappings.
        /// </summary>
        internal void OnProjectDirectionChanged(object sender, EventArgs e)
        {
            m_Controller.Project.ChangeSynchronizationDirection();
            RefreshState(false);
        }

        private void HookupEvents()
        {
            m_LeftDataSource.AddConfigurationChangedHandler(ConfigurationChangedHandler);
            m_RightDataSource.AddConfigurationChangedHandler(ConfigurationChangedHandler);
        }

        private void ConfigurationChangedHandler(object sender, ConfigurationChangedEventArgs e)
        {
            // Forwards the editor's RefreshMappings flag unchanged to this control's listeners.
            RefreshState(e.RefreshMappings);
        }

        /// <summary>
        /// Each copy button depends on the side it copies from: copy-left loads the right source
        /// into the left, so it needs a valid right source. Switch is enabled only when both sides
        /// are valid.
        /// </summary>
        private void EnableOrDisableButtons()
        {
            m_CopyLeft.Enabled = m_RightDataSource.IsDataSourceValid;
            m_CopyRight.Enabled = m_LeftDataSource.IsDataSourceValid;

            m_Switch.Enabled = m_CopyRight.Enabled && m_CopyLeft.Enabled;
        }

        internal void RefreshState(bool refreshMappings)
        {
            EnableOrDisableButtons();
            FireConfigurationChanged(refreshMappings);
        }

        public void FireConfigurationChanged(bool refreshMappings)
        {
            // With no subscribers this does nothing.
            if (m_ConfigurationChanged != null) m_ConfigurationChanged(this, new ConfigurationChangedEventArgs(refreshMappings));
        }

        internal void FocusLeftDataSource()
        {
            Select();
            m_LeftDataSource.Select();
        }


        /// <summary>
        /// Keeps the controller for later calls. The right editor and the three buttons are visible
        /// only when the project has a DataSource2.
        /// </summary>
        public void Populate(IController controller)
        {
            m_Controller = controller;
            IDataSource leftDataSource = m_Controller.Project.DataSource1;
            IDataSource rightDataSource = m_Controller.Project.DataSource2;
            m_LeftDataSource.LoadDataSource(leftDataSource);
            m_RightDataSource.LoadDataSource(rightDataSource);

            m_RightDataSource.Visible =
            m_CopyLeft.Visible =
            m_CopyRight.Visible =
            m_Switch.Visible = rightDataSource != null;
        }


        private void OnCopyRightClick(object sender, EventArgs e)
        {
            DataSource2 = DataSource1;
        }

        /// <summary>
        /// Swaps through a temporary. Because each setter ignores null, a null side is not copied
        /// across. For example, with DataSource1 null and DataSource2 X, the left editor loads X,
        /// the right keeps X, and both sides end up showing X.
        /// </summary>
        private void OnSwitchClick(object sender, EventArgs e)
        {
            IDataSource tmpView = DataSource1;
            DataSource1 = DataSource2;
            DataSource2 = tmpView;
        }

        private void OnCopyLeftClick(object sender, EventArgs e)
        {
            DataSource1 = DataSource2;
        }

        public bool DataSource1Valid
        {
            get { return m_LeftDataSource.IsDataSourceValid; }
        }

        public bool DataSource2Valid
        {
            get { return m_RightDataSource.IsDataSourceValid; }
        }

        /// <summary>
        /// The right side counts only while visible, so a single-source project is valid as soon as
        /// its left source is valid.
        /// </summary>
        public bool IsValidSourcesConfiguration()
        {
            return m_LeftDataSource.IsDataSourceValid
                && (!m_RightDataSource.Visible || m_RightDataSource.IsDataSourceValid);
        }

        public UISyncDirection SyncDirection
        {
            get
            {
                return m_Controller.Project.Direction;
            }
        }

        /// <summary>
        /// The getter reads the editor's current source, not the project's. The setter ignores
        /// null, so the editor keeps whatever it already holds.
        /// </summary>
        public IDataSource DataSource1
        {
            get
            {
                return m_LeftDataSource.GetDataSource();
            }
            set
            {
                if (value != null)
                {
                    m_LeftDataSource.LoadDataSource(value);
                }
            }
        }

        public IDataSource DataSource2
        {
            get
            {
                return m_RightDataSource.GetDataSource();
            }
            set
            {
                if (value != null)
                {
                    m_RightDataSource.LoadDataSource(value);
                }
            }
        }

        /// <summary>
        /// Only non-null editor sources overwrite the project, so a null leaves the project's
        /// stored source in place.
        /// </summary>
        public void SaveSoftState()
        {
            if (DataSource1 != null) m_Controller.Project.DataSource1 = DataSource1;
            if (DataSource2 != null) m_Controller.Project.DataSource2 = DataSource2;
        }

        private void OnConfigurationLoaded(object sender, EventArgs e)
        {
            // When the control loads, both editors take on its background colour.
            m_LeftDataSource.BackColor = m_RightDataSource.BackColor = BackColor;
        }

        internal void ClearDataSources()
        {
            m_LeftDataSource.ApplyNewDataSource();
            m_RightDataSource.ApplyNewDataSource();
        }

        /// <summary>
        /// The centre divider is drawn only while the right editor is visible, as a vertical line
        /// at half the width, running from the top to the full height.
        /// </summary>
        protected override void OnPaint(PaintEventArgs paintEventArgs)
        {
            base.OnPaint(paintEventArgs);
            if (m_RightDataSource.Visible)
            {
                BringToFront();
                Rectangle workRect = new Rectangle(new Point(0, 0), Size);
                // draw middle lines
                paintEventArgs.Graphics.SetClip(paintEventArgs.ClipRectangle);

                // gradient
                var gradient = new System.Drawing.Drawing2D.LinearGradientBrush(
                    new Point(workRect.Width / 2, workRect.Y),
                    new Point(workRect.Width / 2, workRect.Height), SystemColors.Window,
                    SystemColors.ControlDarkDark);
                // Blend factor 1 means the end colour (ControlDarkDark) and 0 the start colour
                // (Window). The line is therefore dark over its top 75%, fades to the window
                // colour by 90%, and stays that colour to the bottom. At a height of 408 it is
                // dark to about 306 and faded by about 367.
                var b = new System.Drawing.Drawing2D.Blend(4);
                b.Factors = new float[] {1, 1, 0, 0};
                b.Positions = new float[] {0, 0.75f, 0.9f, 1};
                gradient.Blend = b;

                // The pen is disposed here; the gradient brush is disposed after the line is
                // drawn.
                using (var mPen = new Pen(gradient))
                {
                    paintEventArgs.Graphics.DrawLine(mPen, new Point(workRect.Width / 2, workRect.Y),
                                                     new Point(workRect.Width / 2, workRect.Height));
                }
                gradient.Dispose();

                paintEventArgs.Graphics.ResetClip();

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Disposes the components container; child controls are disposed by the base
                // class.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent

        /// <summary>
        /// Designer layout: the left panel docks left, the right panel docks right and the button
        /// strip docks at the bottom. The Layout handler resets the panels' positions and sizes
        /// whenever the bounds change. The button panel is anchored only top and bottom, so it is
        /// not pinned to either side edge.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectConfiguration));
            this.m_PanelRight = new PanelControl();
            this.m_RightDataSource = new DataSourceControl();
            this.m_CopyLeft = new SimpleButton();
            this.m_PanelLeft = new PanelControl();
            this.m_LeftDataSource = new DataSourceControl();
            this.m_ButtonPanel = new Panel();
            this.m_CopyRight = new SimpleButton();
            this.m_Switch = new DualImageButton();
            this.m_CopyButtonPanel = new Panel();
            this.m_BottomPanel = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelRight)).BeginInit();
            this.m_PanelRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelLeft)).BeginInit();
            this.m_PanelLeft.SuspendLayout();
            this.m_ButtonPanel.SuspendLayout();
            this.m_CopyButtonPanel.SuspendLayout();
            this.m_BottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PanelRight
            // 
            this.m_PanelRight.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.m_PanelRight.Appearance.Options.UseBackColor = true;
            this.m_PanelRight.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_PanelRight.Controls.Add(this.m_RightDataSource);
            this.m_PanelRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_PanelRight.Location = new Point(385, 0);
            this.m_PanelRight.Margin = new Padding(0);
            this.m_PanelRight.Name = "m_PanelRight";
            this.m_PanelRight.Size = new Size(375, 375);
            this.m_PanelRight.TabIndex = 1;
            // 
            // m_RightDataSource
            // 
            this.m_RightDataSource.Dock = DockStyle.Fill;
            this.m_RightDataSource.Location = new Point(0, 0);
            this.m_RightDataSource.Margin = new Padding(0);
            this.m_RightDataSource.Name = "m_RightDataSource";
            this.m_RightDataSource.Persistent = true;
            this.m_RightDataSource.Size = new Size(375, 375);
            this.m_RightDataSource.TabIndex = 0;
            // 
            // m_CopyLeft
            // 
            this.m_CopyLeft.Image = ((Image)(resources.GetObject("m_CopyLeft.Image")));
            this.m_CopyLeft.Location = new Point(150, 0);
            this.m_CopyLeft.LookAndFeel.UseWindowsXPTheme = true;
            this.m_CopyLeft.Name = "m_CopyLeft";
            this.m_CopyLeft.Size = new Size(58, 23);
            this.m_CopyLeft.TabIndex = 7;
            this.m_CopyLeft.Text = "Cop&y";
            this.m_CopyLeft.ToolTip = "Use these data source details for the source";
            this.m_CopyLeft.Click += new EventHandler(this.OnCopyLeftClick);
            // 
            // m_PanelLeft
            // 
            this.m_PanelLeft.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.m_PanelLeft.Appearance.Options.UseBackColor = true;
            this.m_PanelLeft.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_PanelLeft.Controls.Add(this.m_LeftDataSource);
            this.m_PanelLeft.Dock = DockStyle.Left;
            this.m_PanelLeft.Location = new Point(0, 0);
            this.m_PanelLeft.Margin = new Padding(0, 0, 5, 0);
            this.m_PanelLeft.Name = "m_PanelLeft";
            this.m_PanelLeft.Size = new Size(375, 375);
            this.m_PanelLeft.TabIndex = 0;
            // 
            // m_LeftDataSource
            // 
            this.m_LeftDataSource.Dock = DockStyle.Fill;
            this.m_LeftDataSource.Location = new Point(0, 0);
            this.m_LeftDataSource.Margin = new Padding(0);
            this.m_LeftDataSource.Name = "m_LeftDataSource";
            this.m_LeftDataSource.Persistent = true;
            this.m_LeftDataSource.Size = new Size(375, 375);
            this.m_LeftDataSource.TabIndex = 0;
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom)));
            this.m_ButtonPanel.Controls.Add(this.m_CopyRight);
            this.m_ButtonPanel.Controls.Add(this.m_Switch);
            this.m_ButtonPanel.Controls.Add(this.m_CopyLeft);
            this.m_ButtonPanel.Location = new Point(276, 0);
            this.m_ButtonPanel.Margin = new Padding(0);
            this.m_ButtonPanel.Name = "m_ButtonPanel";
            this.m_ButtonPanel.Size = new Size(209, 23);
            this.m_ButtonPanel.TabIndex = 1;
            // 
            // m_CopyRight
            // 
            this.m_CopyRight.Image = ((Image)(resources.GetObject("m_CopyRight.Image")));
            this.m_CopyRight.ImageAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_CopyRight.Location = new Point(0, 0);
            this.m_CopyRight.LookAndFeel.UseWindowsXPTheme = true;
            this.m_CopyRight.Name = "m_CopyRight";
            this.m_CopyRight.Size = new Size(58, 23);
            this.m_CopyRight.TabIndex = 7;
            this.m_CopyRight.Text = "Co&py";
            this.m_CopyRight.ToolTip = "Use these data source details for the target";
            this.m_CopyRight.Click += new EventHandler(this.OnCopyRightClick);
            // 
            // m_Switch
            // 
            this.m_Switch.Appearance.Options.UseTextOptions = true;
            this.m_Switch.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_Switch.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.m_Switch.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.m_Switch.Location = new Point(64, 0);
            this.m_Switch.LookAndFeel.UseWindowsXPTheme = true;
            this.m_Switch.Name = "m_Switch";
            this.m_Switch.Size = new Size(80, 23);
            this.m_Switch.TabIndex = 7;
            this.m_Switch.Text = "S&witch";
            this.m_Switch.ToolTip = "Switch source and target";
            this.m_Switch.Click += new EventHandler(this.OnSwitchClick);
            // 
            // m_CopyButtonPanel
            // 
            this.m_CopyButtonPanel.Controls.Add(this.m_BottomPanel);
            this.m_CopyButtonPanel.Dock = DockStyle.Bottom;
            this.m_CopyButtonPanel.Location = new Point(0, 375);
            this.m_CopyButtonPanel.Margin = new Padding(0);
            this.m_CopyButtonPanel.Name = "m_CopyButtonPanel";
            this.m_CopyButtonPanel.Size = new Size(760, 23);
            this.m_CopyButtonPanel.TabIndex = 0;
            // 
            // m_BottomPanel
            // 
            this.m_BottomPanel.Controls.Add(this.m_ButtonPanel);
            this.m_BottomPanel.Dock = DockStyle.Fill;
            this.m_BottomPanel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.m_BottomPanel.Location = new Point(0, 0);
            this.m_BottomPanel.Margin = new Padding(0, 0, 0, 10);
            this.m_BottomPanel.Name = "m_BottomPanel";
            this.m_BottomPanel.Size = new Size(760, 23);
            this.m_BottomPanel.TabIndex = 0;
            // 
            // ProjectConfiguration
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_PanelLeft);
            this.Controls.Add(this.m_PanelRight);
            this.Controls.Add(this.m_CopyButtonPanel);
            this.Name = "ProjectConfiguration";
            this.Padding = new Padding(0, 0, 0, 10);
            this.Size = new Size(760, 408);
            this.Load += new EventHandler(this.OnConfigurationLoaded);
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelRight)).EndInit();
            this.m_PanelRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelLeft)).EndInit();
            this.m_PanelLeft.ResumeLayout(false);
            this.m_ButtonPanel.ResumeLayout(false);
            this.m_CopyButtonPanel.ResumeLayout(false);
            this.m_BottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// A button that paints one image flush left and another flush right inside its padded
        /// client area, greyed when disabled.
        /// </summary>
        internal class DualImageButton : SimpleButton
        {
            private Image myClickImage;
            private Image myClickImageOver;

            public Image GetLeftImage()
            {
                return myClickImage;
            }

            public void SetLeftImage(Image image)
            {
                myClickImage = image;
            }

            public Image GetRightImage()
            {
                return myClickImageOver;
            }

            public void SetRightImage(Image image)
            {
                myClickImageOver = image;
            }

            /// <summary>
            /// Clearing Image before the base paint stops the base button from drawing its own
            /// image, so only the two custom images appear.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                Image = null;
                base.OnPaint(e);
                e.Graphics.SetClip(e.ClipRectangle);
                Rectangle r = ClientRectangle;
                // Pads 6 pixels horizontally and 4 vertically inside the client area before placing
                // the images.
                r.Inflate(-6, -4);
                Image iImage = GetLeftImage();
                var colorFilter = new System.Drawing.Imaging.ImageAttributes();
                // One grayscale colour matrix is applied to both images while the button is
                // disabled; when enabled the attributes leave colours unchanged.
                if (!Enabled)
                {
                    colorFilter.SetColorMatrix(NativeUtils.CreateGrayscaleMatrix());
                }
                if (iImage != null)
                    e.Graphics.DrawImage(iImage, new Rectangle(new Point(r.Left, r.Y),
                        iImage.Size), 0, 0, iImage.Width, iImage.Height,
                        GraphicsUnit.Pixel, colorFilter);

                iImage = GetRightImage();
                // The right image is aligned to the right of the padded rectangle. On the
                // 80-pixel-wide switch, the padding leaves r spanning x 6 to 74, so a
                // 16-pixel-wide image starts at x 58.
                if (iImage != null)
                    e.Graphics.DrawImage(iImage, new Rectangle(new Point(r.Right - iImage.Width, r.Y),
                        iImage.Size), 0, 0, iImage.Width, iImage.Height,
                        GraphicsUnit.Pixel, colorFilter);
                colorFilter.Dispose();
                e.Graphics.ResetClip();
            }
        }

        private PanelControl m_PanelRight;
        private PanelControl m_PanelLeft;
        private DataSourceControl m_LeftDataSource;
        private DataSourceControl m_RightDataSource;
        private SimpleButton m_CopyRight;
        private SimpleButton m_CopyLeft;
        private DualImageButton m_Switch;
        private Panel m_ButtonPanel;
        private Panel m_CopyButtonPanel;
        private Panel m_BottomPanel;
        #endregion
    }
}
