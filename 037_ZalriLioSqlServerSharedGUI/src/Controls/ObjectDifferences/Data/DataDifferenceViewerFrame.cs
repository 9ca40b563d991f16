/*
 * Shows the row-level data differences for the result selected in the main grid. On
 * DifferenceChanged, DataDifferenceViewerFrame stores the selected row, fills TableViewTabs and
 * puts it into SqlDiffsPanel. When several results are selected, or the table cannot be compared
 * row by row, it takes the tabs out and shows a message instead. MainGridDoubleClick picks a tab.
 * DifferenceNavigation forwards button clicks to TableViewTabs, and TableViewTabs reports back
 * which moves are possible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using Ninject;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Images;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ObjectDifferencesGridImages = ZalriLio.SqlServer.SharedGUI.Images.ObjectDifferencesGridImages;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data
{
    public class DataDifferenceViewerFrame :
        ObjectDifferenceViewerFrame,
        IListener<DifferenceChanged>,
        IListener<MainGridDoubleClick>
    {
        private readonly Button m_SettingsButton;
        private readonly ContextMenu m_SettingsContextMenu;
        private readonly MenuItem m_ShowFindMenuItem;
        private readonly MenuItem m_ShowIdenticalColumns;
        private readonly DifferenceNavigation m_DifferenceNavigation;
        /// <summary>
        /// Selected data difference, or null after a multiple selection; set only by
        /// LoadDifference.
        /// </summary>
        private IDataDifferenceRow m_DifferenceRow;
        public DataDifferenceViewerFrame()
        {
            InitializeComponent();
            LineDifferencesBorder.Visible = false;

            using (var graphics = CreateGraphics())
            {
                // Scales a width of 300 pixels at 96 DPI to the screen's DPI; at 144 DPI the panel
                // is 450 pixels wide.
                RightButtonPanel.Width = (int)(300 * (graphics.DpiX / 96f));
            }

            // Column 0 auto-sizes to the navigation buttons, and column 1 takes the rest, with the
            // settings button anchored to its right edge.
            var controls = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0),
                Padding = new Padding(0),
                RowCount = 1
            };
            controls.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            controls.ColumnCount = 2;
            controls.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            controls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Created here but not added to any panel; LoadDifference adds it and the message
            // paths remove it. It must exist before the menu checks and CreateDifferenceNavigation
            // below, which read it or subscribe to it.
            TableViewTabs = new TableViewTabs
            {
                Dock = DockStyle.Fill,
                Font = Font
            };

            // Keeps the Find tick in step however search is shown or hidden, not only from this
            // menu.
            TableViewTabs.SearchVisibilityChanged += (sender, args) => UpdateShowFindMenuCheck();

            m_ShowFindMenuItem = new MenuItem("Find", (sender, args) => TableViewTabs.ToggleFind());

            // Flips the state and then reads it back, so the tick shows what TableViewTabs reports
            // after the change.
            m_ShowIdenticalColumns = new MenuItem("Show identical columns", (sender, args) =>
            {
                TableViewTabs.ShowOrHideIdenticalColumns(!TableViewTabs.IdenticalColumnsVisible);
                m_ShowIdenticalColumns.Checked = TableViewTabs.IdenticalColumnsVisible;
            });

            m_SettingsContextMenu = new ContextMenu();
            m_SettingsContextMenu.MenuItems.Add(m_ShowFindMenuItem);
            m_SettingsContextMenu.MenuItems.Add(m_ShowIdenticalColumns);
            // Sets both ticks from the tabs' starting state.
            UpdateShowFindMenuCheck();
            m_ShowIdenticalColumns.Checked = TableViewTabs.IdenticalColumnsVisible;

            m_SettingsButton = new Button
            {
                Anchor = AnchorStyles.Right,
                Image = ObjectDifferencesGridImages.GeneralObjectDifferencesGridImages.Settings,
                ImageAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding(0),
                Padding = new Padding(0),
                Name = "m_ShowBtn",
                Size = new Size(24, 24),
                TabIndex = 0,
                FlatStyle = FlatStyle.Flat,
                BackColor = HoneycombColors.Gray6,
                FlatAppearance =
                {
                    BorderSize = 0,
                    MouseOverBackColor = HoneycombColors.Gray5,
                    MouseDownBackColor = HoneycombColors.Gray6,
                }
            };
            m_SettingsButton.Click += ShowBtn_Click;

            m_DifferenceNavigation = CreateDifferenceNavigation();
            m_DifferenceNavigation.Anchor = AnchorStyles.Left;


            controls.Controls.Add(m_SettingsButton, 1, 0);
            controls.Controls.Add(m_DifferenceNavigation, 0, 0);

            RightButtonPanel.Padding = new Padding(0);
            RightButtonPanel.Controls.Add(controls);
        }

        /// <summary>
        /// Filled by Ninject property injection and must be set before a single row difference is
        /// loaded, since LoadDifference calls it. The attributes keep it out of the designer's
        /// property grid and generated code.
        /// </summary>
        [Inject]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obfuscation(Exclude=true)]
        public IRowLevelSelectionsService RowLevelSelectionsService { get; set; }

        public TableViewTabs TableViewTabs { get; }

        /// <summary>
        /// A multiple selection clears the stored row, then shows the multiple-differences message.
        /// A single selection is cast to IDataDifferenceRow, so the event must carry that type.
        /// </summary>
        public void OnNext(DifferenceChanged e)
        {
            if (e.MultipleDiffsSelected)
            {
                LoadDifference(null);
                MultipleDifference();
            }
            else
            {
                var d = (IDataDifferenceRow)e.DifferenceRow;
                LoadDifference(d);
                // TableNotPresentInRight still counts as a row difference in LoadDifference. The
                // tabs are therefore filled and added before NoValidDifference removes them again.
                if (d.DifferenceType == DataDifferenceType.TableSchemaDifferent ||
                    d.DifferenceType == DataDifferenceType.TableNotPresentInRight)
                {
                    NoValidDifference();
                }
            }
        }

        public void OnNext(MainGridDoubleClick e)
        {
            // Maps the double-clicked column name to a tab index from 0 to 4 in the order listed.
            // Any other name leaves the current tab unchanged.
            switch (e.ColumnName)
            {
                case "AllDifferentRecords":
                    TableViewTabs.ShowTabPage(0);
                    break;
                case "LOnly":
                    TableViewTabs.ShowTabPage(1);
                    break;
                case "Different":
                    TableViewTabs.ShowTabPage(2);
                    break;
                case "ROnly":
                    TableViewTabs.ShowTabPage(3);
                    break;
                case "IdenticalRecords":
                    TableViewTabs.ShowTabPage(4);
                    break;
            }
        }

        /// <summary>
        /// Removing the tabs leaves only the message. OnSizeChanged re-runs the frame's size
        /// handling for the new content.
        /// </summary>
        public void MultipleDifference()
        {
            SqlDiffsPanel.SuspendLayout();
            SqlDiffsPanel.Controls.Remove(TableViewTabs);
            SqlDiffsPanel.ResumeLayout(true);

            GridMessageText = TableView.SQLDataCompareObjectDifferences_MultipleDifferences;
            Populate(null, true);
            OnSizeChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Each button calls the matching TableViewTabs move. In return, TableViewTabs switches the
        /// whole strip through HandleTableControls and sets each button through NavigationChanged.
        /// </summary>
        private DifferenceNavigation CreateDifferenceNavigation()
        {
            var nav = new DifferenceNavigation { Dock = DockStyle.Fill };

            nav.GoLeft += (s, a) => TableViewTabs.GoLeft();
            nav.GoRight += (s, a) => TableViewTabs.GoRight();
            nav.GoUp += (s, a) => TableViewTabs.GoUp();
            nav.GoDown += (s, a) => TableViewTabs.GoDown();

            // Reaches DifferenceNavigation.Enabled, which hides Control.Enabled and remembers each
            // button's state, because nav is typed as DifferenceNavigation.
            TableViewTabs.HandleTableControls += (sender, args) => nav.Enabled = args.Enable;
            TableViewTabs.NavigationChanged += nav.NavigationChanged;

            return nav;
        }

        private void UpdateShowFindMenuCheck()
        {
            m_ShowFindMenuItem.Checked = TableViewTabs.SearchVisible;
        }

        private void ShowBtn_Click(object sender, EventArgs e)
        {
            // Opens the menu just under the button, 2 pixels in from its left edge.
            var p = new Point(2, m_SettingsButton.Height);
            m_SettingsContextMenu.Show(m_SettingsButton, p);
        }

        /// <summary>
        /// A null row only clears the stored row and repaints. Only TableSchemaDifferent counts as
        /// not a row difference; every other type fills TableViewTabs with that row's row-level
        /// selections. In both cases the tabs go into SqlDiffsPanel inside one suspended layout.
        /// </summary>
        private void LoadDifference(IDataDifferenceRow d)
        {
            m_DifferenceRow = d;

            if (m_DifferenceRow != null)
            {
                var isRowDifference = m_DifferenceRow.DifferenceType != DataDifferenceType.TableSchemaDifferent;
                Populate(m_DifferenceRow, !isRowDifference);
                if (isRowDifference)
                {
                    var rowLevelSelections = RowLevelSelectionsService.GetRowLevelSelections(m_DifferenceRow);
                    TableViewTabs.Populate(m_DifferenceRow, rowLevelSelections, true, true);
                }

                SqlDiffsPanel.SuspendLayout();
                SqlDiffsPanel.Controls.Add(TableViewTabs);
                SqlDiffsPanel.ResumeLayout(true);
            }

            Invalidate();
        }

        /// <summary>
        /// Same removal as MultipleDifference, with its own message and no Populate call.
        /// </summary>
        private void NoValidDifference()
        {
            SqlDiffsPanel.SuspendLayout();
            SqlDiffsPanel.Controls.Remove(TableViewTabs);
            SqlDiffsPanel.ResumeLayout(true);
            GridMessageText = TableView.SQLDataCompareObjectDifferences_NoValidDifference;
            OnSizeChanged(EventArgs.Empty);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Disposed here because it may have been removed from SqlDiffsPanel, and then it
                // would not be disposed with the frame's child controls.
                TableViewTabs?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DataDifferenceViewerFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DataDifferenceViewerFrame";
            this.Size = new System.Drawing.Size(657, 436);
            this.ResumeLayout(false);

        }
        private IContainer components;
        #endregion
    }

    /// <summary>
    /// Previous, Next, Up and Down buttons in grid columns 0 to 3; clicks raise GoLeft, GoRight,
    /// GoUp and GoDown.
    /// </summary>
    public class DifferenceNavigation : UserControl
    {
        /// <summary>
        /// Per-button states last set by NavigationChanged, kept so that turning the strip off and
        /// on restores them; m_Enabled is the strip-wide switch.
        /// </summary>
        private bool m_DownEnabled = true;
        private bool m_Enabled = true;
        private bool m_LeftEnabled = true;
        private bool m_RightEnabled = true;
        private bool m_UpEnabled = true;
        public DifferenceNavigation()
        {
            InitializeComponent();
            SetHelpTexts(false);
            Style(m_left, HoneycombImage.left_16x16);
            Style(m_right, HoneycombImage.right_16x16);
            Style(m_up, HoneycombImage.up_16x16);
            Style(m_down, HoneycombImage.down_16x16);
            // Adds a 25-pixel gap after Next, so Previous and Next sit apart from Up and Down.
            m_right.Margin = new Padding(m_right.Margin.Left, m_right.Margin.Top, 25, m_right.Margin.Bottom);
        }
        /// <summary>
        /// Hides Control.Enabled, so it applies only through a DifferenceNavigation reference; the
        /// control stays enabled and only the buttons change. Example: after
        /// NavigationChanged(false, true, true, true), setting false and then true leaves Previous
        /// disabled and the other three enabled.
        /// </summary>
        public bool Enabled
        {
            get => m_Enabled;
            set
            {
                m_Enabled = value;
                if (m_Enabled)
                {
                    m_left.Enabled = m_LeftEnabled;
                    m_up.Enabled = m_UpEnabled;
                    m_down.Enabled = m_DownEnabled;
                    m_right.Enabled = m_RightEnabled;
                }
                else
                {
                    m_left.Enabled = false;
                    m_up.Enabled = false;
                    m_down.Enabled = false;
                    m_right.Enabled = false;
                }
            }
        }
        public event EventHandler GoLeft;
        public event EventHandler GoRight;
        public event EventHandler GoUp;
        public event EventHandler GoDown;
        
        /// <summary>
        /// Pivot mode changes only the Previous and Next tips, to moves within the selected
        /// database column.
        /// </summary>
        public void SetHelpTexts(bool pivotModeOn)
        {
            if(!pivotModeOn)
            {
                toolTip1.SetToolTip(m_left, "Previous difference");
                toolTip1.SetToolTip(m_up, "Previous record with a difference");
                toolTip1.SetToolTip(m_down, "Next record with a difference");
                toolTip1.SetToolTip(m_right, "Next difference");
            }
            else
            {
                toolTip1.SetToolTip(m_left, "Previous difference for the selected database column");
                toolTip1.SetToolTip(m_up, "Previous record with a difference");
                toolTip1.SetToolTip(m_down, "Next record with a difference");
                toolTip1.SetToolTip(m_right, "Next difference for the selected database column");
            }
        }

        /// <summary>
        /// Stores each flag and applies it to its button in one step.
        /// </summary>
        internal void NavigationChanged(bool enableLeft, bool enableUp, bool enableDown, bool enableRight)
        {
            m_LeftEnabled = m_left.Enabled = enableLeft;
            m_UpEnabled = m_up.Enabled = enableUp;
            m_DownEnabled = m_down.Enabled = enableDown;
            m_RightEnabled = m_right.Enabled = enableRight;
        }

        /// <summary>
        /// White image when enabled and gray when disabled, both scaled for the screen DPI. Buttons
        /// start disabled while the remembered flags start true, so setting Enabled to true before
        /// any NavigationChanged turns on all four.
        /// </summary>
        private void Style(FlatButton flatButton, HoneycombImage image)
        {
            flatButton.Image = DpiConversions.Scale(HoneycombImageCache.GetImage(image, Hue.White));
            flatButton.DisabledImage = DpiConversions.Scale(HoneycombImageCache.GetImage(image, Hue.Gray));
            flatButton.AutoSize = true;
            flatButton.ForeColor = HoneycombColors.White;
            flatButton.BackColor = HoneycombColors.Gray6;
            flatButton.DisabledForeColor = HoneycombColors.Gray5;
            flatButton.ImageTextPadding = 4;
            flatButton.FlatAppearance.BorderSize = 0;
            flatButton.FlatAppearance.MouseOverBackColor = HoneycombColors.Gray5;
            flatButton.FlatAppearance.MouseDownBackColor = HoneycombColors.Gray6;
            flatButton.FlatStyle = FlatStyle.Flat;
            flatButton.Margin = new Padding(0, 2, 0, 2);
            flatButton.Font = UIColors.NormalFont;
            flatButton.Enabled = false;
            flatButton.Padding = new Padding(0);
        }
        /// <summary>
        /// A click with no subscribers does nothing.
        /// </summary>
        private void m_left_NavClicked(object sender, EventArgs e)
        {
            GoLeft?.Invoke(this, e);
        }

        private void m_up_NavClicked(object sender, EventArgs e)
        {
            GoUp?.Invoke(this, e);
        }

        private void m_down_NavClicked(object sender, EventArgs e)
        {
            GoDown?.Invoke(this, e);
        }

        private void m_right_NavClicked(object sender, EventArgs e)
        {
            GoRight?.Invoke(this, e);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and owns toolTip1.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_down = new FlatButton();
            this.m_up = new FlatButton();
            this.m_right = new FlatButton();
            this.m_left = new FlatButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.m_down, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_up, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_right, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_left, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(270, 33);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // m_down
            // 
            this.m_down.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_down.DisabledForeColor = System.Drawing.Color.Empty;
            this.m_down.DisabledImage = null;
            this.m_down.ImageTextPadding = 0;
            this.m_down.Location = new System.Drawing.Point(192, 4);
            this.m_down.Name = "m_down";
            this.m_down.Size = new System.Drawing.Size(60, 24);
            this.m_down.TabIndex = 3;
            this.m_down.Text = "Down";
            this.m_down.UseVisualStyleBackColor = true;
            this.m_down.Click += new System.EventHandler(this.m_down_NavClicked);
            // 
            // m_up
            // 
            this.m_up.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_up.DisabledForeColor = System.Drawing.Color.Empty;
            this.m_up.DisabledImage = null;
            this.m_up.ImageTextPadding = 0;
            this.m_up.Location = new System.Drawing.Point(136, 4);
            this.m_up.Name = "m_up";
            this.m_up.Size = new System.Drawing.Size(50, 24);
            this.m_up.TabIndex = 2;
            this.m_up.Text = "Up";
            this.m_up.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.m_up.UseVisualStyleBackColor = true;
            this.m_up.Click += new System.EventHandler(this.m_up_NavClicked);
            // 
            // m_right
            // 
            this.m_right.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_right.DisabledForeColor = System.Drawing.Color.Empty;
            this.m_right.DisabledImage = null;
            this.m_right.ImageTextPadding = 0;
            this.m_right.Location = new System.Drawing.Point(70, 4);
            this.m_right.Name = "m_right";
            this.m_right.Size = new System.Drawing.Size(60, 24);
            this.m_right.TabIndex = 1;
            this.m_right.Text = "Next";
            this.m_right.UseVisualStyleBackColor = true;
            this.m_right.Click += new System.EventHandler(this.m_right_NavClicked);
            // 
            // m_left
            // 
            this.m_left.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_left.DisabledForeColor = System.Drawing.Color.Empty;
            this.m_left.DisabledImage = null;
            this.m_left.ImageTextPadding = 0;
            this.m_left.Location = new System.Drawing.Point(3, 4);
            this.m_left.Name = "m_left";
            this.m_left.Size = new System.Drawing.Size(61, 24);
            this.m_left.TabIndex = 0;
            this.m_left.Text = "Previous";
            this.m_left.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.m_left.UseVisualStyleBackColor = true;
            this.m_left.Click += new System.EventHandler(this.m_left_NavClicked);
            // 
            // DifferenceNavigation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DifferenceNavigation";
            this.Size = new System.Drawing.Size(270, 33);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private IContainer components;
        private FlatButton m_left;
        private FlatButton m_right;
        private FlatButton m_up;
        private FlatButton m_down;
        private ToolTip toolTip1;
        private TableLayoutPanel tableLayoutPanel1;
        #endregion

    }
}
