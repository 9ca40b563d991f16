/*
 * Hosts five row grids for one compared table or view, each filled with a different row category,
 * plus a centred strip of clickable tabs that picks which grid is visible. Populate hands the same
 * difference row to every grid and builds the warning icon's tooltip. Tab clicks set
 * CurrentTableViewTab and CurrentTableViewControl, which restyle the tabs and show only the chosen
 * grid. Find-panel visibility and the identical-columns choice live in the injected settings
 * service and are reapplied to each grid as it becomes current; the grids' own search events write
 * back into that setting. Navigation calls go down to the current grid, and its NavigationChanged
 * notifications are moved onto the UI thread and raised again to the owner.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.GroupingImages;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data
{
    /// <summary>
    /// The five TableViewControl instances share the same docked area, and at most one is visible
    /// at a time; the tabs act as the selector.
    /// </summary>
    public class TableViewTabs : UserControl
    {
        /// <summary>
        /// Payload for HandleTableControls; Enable tells listeners whether table-level controls
        /// should be usable, which DoTabHeaders bases on whether a difference row has been loaded.
        /// </summary>
        public class TableControlEventArgs : EventArgs
        {
            public bool Enable;

            public TableControlEventArgs(bool enable)
            {
                Enable = enable;
            }
        }


        /// <summary>
        /// The grid currently shown; navigation, find and identical-column changes act only on this
        /// one.
        /// </summary>
        private TableViewControl m_CurrentTableViewControl;

        private TableViewTab m_CurrentTableViewTab;
        /// <summary>
        /// The last row passed to Populate; its LName decides whether a later Populate can skip
        /// repopulating, and its presence decides what DoTabHeaders raises.
        /// </summary>
        private IDataDifferenceRow m_DataObjectDifference;
        /// <summary>
        /// Created in SetUpContextMenu; its check mark mirrors the stored find-visibility setting.
        /// </summary>
        private MenuItem m_FindMenuItem;

        private IContainer components;
        private TableViewControl m_AllRecordsView;
        private TableViewControl m_OnlyInOneView;
        private TableViewControl m_DifferenceView;
        private TableViewControl m_OnlyInTwoView;
        private TableViewControl m_IdenticalView;
        private TableViewTab m_AllRecordsTab;
        private TableViewTab m_OnlyIn1;
        private TableViewTab m_Different;
        private TableViewTab m_OnlyIn2;
        private TableViewTab m_Identical;
        private Panel m_backgroundPanel;
        private PictureBox m_IdenticalWarning;
        private ToolTip toolTip1;
        private ContextMenu m_ShowBtnContextMenu;

        public TableViewTabs()
        {
            // Injection must come first because later steps, including ShowFind below, read
            // DataDifferencesSettingsService.
            ObjectFactory.Inject(this);
            InitializeComponent();
            // This tooltip is cleared and rebuilt by Populate, so it only holds until the first
            // row is loaded.
            this.toolTip1.SetToolTip(m_IdenticalWarning, "Identical items are not shown in these results. Change your comparison options in the Project Configuration dialog to see them.");
            this.toolTip1.SetToolTip(m_Identical, "Rows that exist in both databases and are identical");
            this.toolTip1.SetToolTip(m_Different, "Rows that exist in both databases but differ");
            this.toolTip1.SetToolTip(m_AllRecordsTab, "Every row for this table or view");

            // Centres the tabs for the initial size, since the Resize handler only runs when the
            // size later changes.
            DoColResize();

            // The following is horrid but seems to be the only way of attaching a context menu to the Show Options button.
            // Its current sole use is to add searching support on the difference grid.
            SetUpContextMenu();

            // Disable flicker when dragging the splitter with large datasets
            SetStyle(ControlStyles.DoubleBuffer, true);

            ShowFind(DataDifferencesSettingsService.ShowFind);

            m_IdenticalWarning.Image = HoneycombImageCache.GetImage(HoneycombImage.warning_16x16, Hue.Blue);

            // Replaces the ControlDark border colour set in InitializeComponent with the palette
            // colour.
            var borderColour = HoneycombColors.Gray3;
            m_AllRecordsView.BorderColor = borderColour;
            m_OnlyInOneView.BorderColor = borderColour;
            m_DifferenceView.BorderColor = borderColour;
            m_OnlyInTwoView.BorderColor = borderColour;
            m_IdenticalView.BorderColor = borderColour;

            // Gives every tab its fonts and deselected look, so the selection below only needs to
            // restyle one tab.
            InitialTabStyle(m_AllRecordsTab);
            InitialTabStyle(m_OnlyIn1);
            InitialTabStyle(m_Different);
            InitialTabStyle(m_OnlyIn2);
            InitialTabStyle(m_Identical);

            // m_CurrentTableViewControl is still null here, so the setter hides nothing; hiding
            // all views first ensures only the All rows grid ends up visible.
            HideAllTabViews();
            CurrentTableViewControl = m_AllRecordsView;
            CurrentTableViewTab = m_AllRecordsTab;
        }

        /// <summary>
        /// Reports the stored setting, not the current grid's state; ToggleFind flips from this
        /// value.
        /// </summary>
        public bool SearchVisible => DataDifferencesSettingsService.ShowFind;

        public bool IdenticalColumnsVisible => DataDifferencesSettingsService.ShowIdenticalColumns;

        /// <summary>
        /// Filled by ObjectFactory.Inject in the constructor; hidden from the designer so it is
        /// neither shown nor serialized.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDataDifferencesSettingsService DataDifferencesSettingsService { get; set; }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IHelpService HelpService { get; set; }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICurrentProjectService CurrentProjectService { get; set; }


        /// <summary>
        /// The setter deselects the old tab before selecting the new one; both style helpers ignore
        /// null, so the first assignment, when no tab is current, is handled.
        /// </summary>
        private TableViewTab CurrentTableViewTab
        {
            get => m_CurrentTableViewTab;

            set
            {
                DeselectedTabStyle(m_CurrentTableViewTab);
                m_CurrentTableViewTab = value;
                SelectedTabStyle(m_CurrentTableViewTab);
            }
        }

        /// <summary>
        /// Hides the old grid, shows the new one, and pushes the stored find visibility to it,
        /// since each grid has its own find panel.
        /// </summary>
        private TableViewControl CurrentTableViewControl
        {
            get => m_CurrentTableViewControl;

            set
            {
                if (m_CurrentTableViewControl != null)
                {
                    m_CurrentTableViewControl.Visible = false;
                }
                m_CurrentTableViewControl = value;
                if (m_CurrentTableViewControl != null)
                {
                    m_CurrentTableViewControl.Visible = true;
                    ShowFind(DataDifferencesSettingsService.ShowFind);
                }
            }
        }


        public event EventHandler<EventArgs> SearchVisibilityChanged;
        public event EventHandler<TableControlEventArgs> HandleTableControls;

        public void ToggleFind()
        {
            ShowFind(!SearchVisible);
        }

        /// <summary>
        /// Applies the choice to the current grid only and stores it; the tab click handlers
        /// reapply the stored value to each grid as it is shown.
        /// </summary>
        public void ShowOrHideIdenticalColumns(bool show)
        {
            CurrentTableViewControl.ShowOrHideIdenticalColumns(show);
            DataDifferencesSettingsService.ShowIdenticalColumns = show;
        }

        /// <summary>
        /// NavigationChanged may be raised off the UI thread, so the call is re-posted with
        /// BeginInvoke, which returns at once and runs the handler later on the control's thread.
        /// </summary>
        public void HandleNavigationChanged(bool enableLeft, bool enableUp, bool enableDown, bool enableRight)
        {
			if (InvokeRequired)
			{
				BeginInvoke(new Action(() => { HandleNavigationChanged(enableLeft, enableUp, enableDown, enableRight);}));
				return;
			}

			if (NavigationChanged != null)
            {
                NavigationChanged(enableLeft, enableUp, enableDown, enableRight);
            }
        }

        /// <summary>
        /// The null-conditional makes navigation a no-op while no grid is current.
        /// </summary>
        public void GoDown()
        {
            CurrentTableViewControl?.GoDown();
        }

        public void GoUp()
        {
            CurrentTableViewControl?.GoUp();
        }

        public void GoLeft()
        {
            CurrentTableViewControl?.GoLeft();
        }

        public void GoRight()
        {
            CurrentTableViewControl?.GoRight();
        }

        public void HideViewer()
        {
        }

        internal event EventHandler TabChanged;

        internal event TableViewControl.NavigationChangeEvent NavigationChanged;

        /// <summary>
        /// When forceRepopulate is false and the new row has the same LName as the loaded one, the
        /// grids keep their data and only repaint and refresh tab headers; a null row otherwise
        /// leaves everything as it was.
        /// </summary>
        internal void Populate(IDataDifferenceRow dataDifferenceRow, IRowLevelSelections rls, bool directionChange, bool forceRepopulate)
        {
            if (forceRepopulate == false && m_DataObjectDifference != null && dataDifferenceRow != null && dataDifferenceRow.LName.Equals(m_DataObjectDifference.LName))
            {
                Invalidate(true);
                DoTabHeaders(true);
                return;
            }

            if (dataDifferenceRow == null)
                return;

            m_DataObjectDifference = dataDifferenceRow;
            // The warning icon and its tooltip are reset, then each condition below turns the icon
            // on and sets or extends the text.
            m_IdenticalWarning.Visible = false;
            toolTip1.SetToolTip(m_IdenticalWarning, "");

            if (!CurrentProjectService.IncludeIdenticalRecords)
            {
                toolTip1.SetToolTip(m_IdenticalWarning, "Identical rows were excluded from the project.");
                m_IdenticalWarning.Visible = true;
            }

            // Appends to any earlier text; for example, with identical rows excluded and a WHERE
            // clause, the tooltip reads "Identical rows were excluded from the project." then, on
            // a new line, the WHERE clause note.
            if (!string.IsNullOrEmpty(dataDifferenceRow.LWhereClause) ||
                !string.IsNullOrEmpty(dataDifferenceRow.RWhereClause))
            {
                m_IdenticalWarning.Visible = true;
                var previousToolTip = toolTip1.GetToolTip(m_IdenticalWarning);
                if (previousToolTip.Length != 0)
                {
                    previousToolTip += "\r\nA WHERE clause has been applied to this table";
                }
                else
                {
                    previousToolTip = "A WHERE clause has been applied to this table";
                }
                toolTip1.SetToolTip(m_IdenticalWarning, previousToolTip);
            }

            // Invalid data replaces the whole tooltip rather than appending, so any earlier notes
            // are dropped from it.
            if (dataDifferenceRow.HasInvalidData)
            {
                m_IdenticalWarning.Visible = true;
                toolTip1.SetToolTip(m_IdenticalWarning, "Some rows contain invalid values and cannot be selected for deployment");
            }

            // Every grid gets the same row and row-level selections; the DataRowType argument
            // picks which category each one shows.
            m_AllRecordsView.Populate(m_DataObjectDifference, rls, DataRowType.All);
            m_OnlyInOneView.Populate(m_DataObjectDifference, rls, DataRowType.OnlyInSource);
            m_DifferenceView.Populate(m_DataObjectDifference, rls, DataRowType.In1NotIn2);
            m_OnlyInTwoView.Populate(m_DataObjectDifference, rls, DataRowType.OnlyInTarget);
            m_IdenticalView.Populate(m_DataObjectDifference, rls, DataRowType.InBoth);

            this.toolTip1.SetToolTip(this.m_OnlyIn1, string.Format("Rows only in {0}", CurrentProjectService.LeftComparisonSource.Summary));
            this.toolTip1.SetToolTip(this.m_OnlyIn2, string.Format("Rows only in {0}", CurrentProjectService.RightComparisonSource.Summary));


            DoTabHeaders(true);
        }

        /// <summary>
        /// Detaches HandleNavigationChanged from all five grids; DoTabHeaders later reattaches it
        /// to the current grid only.
        /// </summary>
        internal void ShowTabPage(int index)
        {
            m_AllRecordsView.NavigationChanged -= new TableViewControl.NavigationChangeEvent(HandleNavigationChanged);
            m_OnlyInOneView.NavigationChanged -= new TableViewControl.NavigationChangeEvent(HandleNavigationChanged);
            m_OnlyInTwoView.NavigationChanged -= new TableViewControl.NavigationChangeEvent(HandleNavigationChanged);
            m_DifferenceView.NavigationChanged -= new TableViewControl.NavigationChangeEvent(HandleNavigationChanged);
            m_IdenticalView.NavigationChanged -= new TableViewControl.NavigationChangeEvent(HandleNavigationChanged);
        }

        /// <summary>
        /// High-contrast mode uses system colours so the selection stays visible under the user's
        /// theme; otherwise only the tab and back colours change, and border and text colours keep
        /// their previous values.
        /// </summary>
        private static void SelectedTabStyle(TableViewTab tab)
        {
            if (tab == null)
                return;

            tab.Bold = true;

            if (SystemInformation.HighContrast)
            {
                tab.BorderColor = SystemColors.WindowFrame;
                tab.TabColor = SystemColors.Highlight;
                tab.ForeColor = SystemColors.HighlightText;
                tab.BackColor = SystemColors.Highlight;
            }
            else
            {
                tab.TabColor = HoneycombColors.Blue4;
                tab.BackColor = HoneycombColors.Gray3;
            }
        }


        private static void DeselectedTabStyle(TableViewTab tab)
        {
            if (tab == null)
                return;

            tab.Bold = false;

            if (SystemInformation.HighContrast)
            {
                tab.BorderColor = SystemColors.WindowFrame;
                tab.TabColor = SystemColors.Window;
                tab.ForeColor = SystemColors.WindowText;
                tab.BackColor = SystemColors.Window;
            }
            else
            {
                tab.TabColor = HoneycombColors.Gray1;
                tab.BackColor = HoneycombColors.Gray1;
            }
        }

        private void HideAllTabViews()
        {
            m_AllRecordsView.Visible = false;
            m_OnlyInOneView.Visible = false;
            m_OnlyInTwoView.Visible = false;
            m_DifferenceView.Visible = false;
            m_IdenticalView.Visible = false;
        }

        /// <summary>
        /// The item's click toggles the find panel through ToggleFind, which goes through the same
        /// path as Ctrl+F and the grids' own search events.
        /// </summary>
        private void SetUpContextMenu()
        {
            m_FindMenuItem = new MenuItem(TableView.ObjectDifferences_FindMenuItem_Text, (sender, args) => ToggleFind());

            m_ShowBtnContextMenu.MenuItems.Add(m_FindMenuItem);
        }

        private void DoTableControls(bool enable)
        {
            if (HandleTableControls != null)
            {
                HandleTableControls(this, new TableControlEventArgs(enable));
            }
        }

        /// <summary>
        /// Every caller passes true, so HandleTableControls is first raised with false and then,
        /// when a grid is current, raised again with true or false depending on whether a row has
        /// been loaded.
        /// </summary>
        private void DoTabHeaders(bool unselectTabs)
        {
            DoTableControls(!unselectTabs);

            if (CurrentTableViewControl != null)
            {
                // Removing before adding keeps exactly one subscription, because removing a
                // delegate that is not attached does nothing.
                CurrentTableViewControl.NavigationChanged -=
                new TableViewControl.NavigationChangeEvent(HandleNavigationChanged);
                CurrentTableViewControl.NavigationChanged +=
                new TableViewControl.NavigationChangeEvent(HandleNavigationChanged);

                if (m_DataObjectDifference != null)
                {
                    DoTableControls(true);
                    // Has the current grid report its navigation state at once so the owner's
                    // buttons reflect the newly shown data.
                    CurrentTableViewControl.RaiseNavigationChanged(true);

                }
                else
                {
                    DoTableControls(false);
                }
            }

            m_OnlyIn1.Image = GroupingImageHelper.GetImage(SchemaDifferenceType.Source);
            m_Different.Image = GroupingImageHelper.GetImage(SchemaDifferenceType.NotEqual);
            m_OnlyIn2.Image = GroupingImageHelper.GetImage(SchemaDifferenceType.Target);
        }

        private void InitialTabStyle(TableViewTab tab)
        {
            tab.Font = UIColors.NormalFont;
            tab.BoldFont = UIColors.BoldFont;
            DeselectedTabStyle(tab);
        }

        /// <summary>
        /// Each tab handler selects its tab and grid, then reapplies the stored identical-columns
        /// setting, since that setting is only pushed to the grid that was current when it changed.
        /// </summary>
        private void m_All_Click(object sender, EventArgs e)
        {
            CurrentTableViewTab = m_AllRecordsTab;
            CurrentTableViewControl = m_AllRecordsView;

            ShowOrHideIdenticalColumns(IdenticalColumnsVisible);
        }

        private void m_InOne_Click(object sender, EventArgs e)
        {
            CurrentTableViewTab = m_OnlyIn1;
            CurrentTableViewControl = m_OnlyInOneView;

            ShowOrHideIdenticalColumns(IdenticalColumnsVisible);
        }

        private void m_Different_Click(object sender, EventArgs e)
        {
            CurrentTableViewTab = m_Different;
            CurrentTableViewControl = m_DifferenceView;

            ShowOrHideIdenticalColumns(IdenticalColumnsVisible);
        }

        private void m_InTwo_Click(object sender, EventArgs e)
        {
            CurrentTableViewTab = m_OnlyIn2;
            CurrentTableViewControl = m_OnlyInTwoView;

            ShowOrHideIdenticalColumns(IdenticalColumnsVisible);
        }

        private void m_Identical_Click(object sender, EventArgs e)
        {
            CurrentTableViewTab = m_Identical;
            CurrentTableViewControl = m_IdenticalView;

            ShowOrHideIdenticalColumns(IdenticalColumnsVisible);
        }

        private void TableViewTabs_Resize(object sender, EventArgs e)
        {
            DoColResize();
        }

        /// <summary>
        /// Centres the five tabs with 5 pixels between them and puts the warning icon 10 pixels
        /// after the last; with Width 760 and tab widths 70, 140, 160, 140 and 70, the total is
        /// 600, the start is (760 - 600) / 2 = 80, the tabs land at 80, 155, 300, 465 and 610, and
        /// the icon at 690.
        /// </summary>
        private void DoColResize()
        {
            const int space = 5;
            const int extraSpaceForWarning = 10; //space for warning image

            var tabWidth = 4 * space + m_AllRecordsTab.Width + m_OnlyIn1.Width + m_Different.Width
                           + m_OnlyIn2.Width + m_Identical.Width;
            // When the control is narrower than the tab strip this is negative and the first tabs
            // start beyond the left edge.
            var zeroStart = (Width - tabWidth) / 2;

            // Layout is suspended so the six moves trigger a single layout pass at ResumeLayout.
            SuspendLayout();
            m_AllRecordsTab.Left = zeroStart;

            zeroStart = zeroStart + m_AllRecordsTab.Width + space;
            m_OnlyIn1.Left = zeroStart;

            zeroStart = zeroStart + m_OnlyIn1.Width + space;
            m_Different.Left = zeroStart;

            zeroStart = zeroStart + m_Different.Width + space;
            m_OnlyIn2.Left = zeroStart;

            zeroStart = zeroStart + m_OnlyIn2.Width + space;
            m_Identical.Left = zeroStart;
            
            zeroStart = zeroStart + m_Identical.Width + extraSpaceForWarning;

            m_IdenticalWarning.Left = zeroStart;
            ResumeLayout(true);
        }

        /// <summary>
        /// Tells listeners the page changed, then reapplies the stored find visibility and
        /// refreshes the tab headers and navigation state.
        /// </summary>
        private void m_TabControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            if (TabChanged != null)
            {
                TabChanged(this, EventArgs.Empty);
            }

            ShowFind(DataDifferencesSettingsService.ShowFind);
            DoTabHeaders(true);
        }

        /// <summary>
        /// Marking the event handled stops it from bubbling to a parent that would show a different
        /// help topic.
        /// </summary>
        private void TableViewTabs_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpService.ShowHelpTopicByContextID(this, HelpContextId.SynchronizationNavigatorDataDifferences);
            hlpevent.Handled = true;
        }

        /// <summary>
        /// EventHandler-shaped wrappers so navigation can be bound directly to events; they forward
        /// to the public methods.
        /// </summary>
        private void GoDown(object sender, EventArgs e)
        {
            GoDown();
        }

        private void GoUp(object sender, EventArgs e)
        {
            GoUp();
        }

        private void GoLeft(object sender, EventArgs e)
        {
            GoLeft();
        }

        private void GoRight(object sender, EventArgs e)
        {
            GoRight();
        }

        private void m_TabControl_SelectedPageChanging(object sender, DevExpress.XtraTab.TabPageChangingEventArgs e)
        {
            this.HideViewer();
        }

        /// <summary>
        /// Only Ctrl+F is consumed, and it always opens the find panel rather than toggling it;
        /// every other key is left for other handlers.
        /// </summary>
        private void TableViewTabs_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = false;
            // Ctrl+F
            if (e.KeyValue == 0x46 && e.Control)
            {
                e.Handled = true;
                ShowFind(true);
            }
        }

        /// <summary>
        /// The stored setting is updated even when no grid is current, so the next grid shown picks
        /// it up through the CurrentTableViewControl setter.
        /// </summary>
        private void ShowFind(bool show)
        {
            CurrentTableViewControl?.ShowFind(show);
            UpdateAfterSearchVisibilityChange(show);
        }

        /// <summary>
        /// Keeps the stored setting and menu check in line when a grid's own search panel is closed
        /// or opened.
        /// </summary>
        private void View_SearchClosed(object sender, EventArgs e)
        {
            UpdateAfterSearchVisibilityChange(false);
        }

        private void View_SearchOpened(object sender, EventArgs e)
        {
            UpdateAfterSearchVisibilityChange(true);
        }

        /// <summary>
        /// Single place that persists find visibility, syncs the menu check and raises
        /// SearchVisibilityChanged, so every route to the find panel ends here.
        /// </summary>
        private void UpdateAfterSearchVisibilityChange(bool newVisibility)
        {
            DataDifferencesSettingsService.ShowFind = newVisibility;
            m_FindMenuItem.Checked = newVisibility;

            if (SearchVisibilityChanged != null)
            {
                SearchVisibilityChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The tooltip was created with this container, so disposing components releases it; child
        /// controls are disposed by the base Control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the five grids, all filling the same area and each wired to View_SearchClosed and
        /// View_SearchOpened, a top-docked panel holding the tabs and warning icon, and the help,
        /// key and resize handlers; the tab click handlers are attached here too.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.m_AllRecordsView = new TableViewControl();
            this.m_OnlyInOneView = new TableViewControl();
            this.m_DifferenceView = new TableViewControl();
            this.m_OnlyInTwoView = new TableViewControl();
            this.m_IdenticalView = new TableViewControl();
            this.m_backgroundPanel = new Panel();
            this.m_IdenticalWarning = new PictureBox();
            this.m_Identical = new TableViewTab();
            this.m_OnlyIn2 = new TableViewTab();
            this.m_Different = new TableViewTab();
            this.m_OnlyIn1 = new TableViewTab();
            this.m_AllRecordsTab = new TableViewTab();
            this.toolTip1 = new ToolTip(this.components);
            this.m_ShowBtnContextMenu = new ContextMenu();
            this.m_backgroundPanel.SuspendLayout();
            ((ISupportInitialize)this.m_IdenticalWarning).BeginInit();
            this.SuspendLayout();
            // 
            // m_AllRecordsView
            // 
            this.m_AllRecordsView.BorderColor = SystemColors.ControlDark;
            this.m_AllRecordsView.BorderSize = new Padding(0, 2, 0, 0);
            this.m_AllRecordsView.Dock = DockStyle.Fill;
            this.m_AllRecordsView.Location = new Point(0, 38);
            this.m_AllRecordsView.Name = "m_AllRecordsView";
            this.m_AllRecordsView.Size = new Size(760, 450);
            this.m_AllRecordsView.Status = null;
            this.m_AllRecordsView.TabIndex = 0;
            this.m_AllRecordsView.SearchClosed += new EventHandler(this.View_SearchClosed);
            this.m_AllRecordsView.SearchOpened += new EventHandler(this.View_SearchOpened);
            // 
            // m_OnlyInOneView
            // 
            this.m_OnlyInOneView.BorderColor = SystemColors.ControlDark;
            this.m_OnlyInOneView.BorderSize = new Padding(0, 2, 0, 0);
            this.m_OnlyInOneView.Dock = DockStyle.Fill;
            this.m_OnlyInOneView.Location = new Point(0, 38);
            this.m_OnlyInOneView.Name = "m_OnlyInOneView";
            this.m_OnlyInOneView.Size = new Size(760, 450);
            this.m_OnlyInOneView.Status = null;
            this.m_OnlyInOneView.TabIndex = 0;
            this.m_OnlyInOneView.SearchClosed += new EventHandler(this.View_SearchClosed);
            this.m_OnlyInOneView.SearchOpened += new EventHandler(this.View_SearchOpened);
            // 
            // m_DifferenceView
            // 
            this.m_DifferenceView.BorderColor = SystemColors.ControlDark;
            this.m_DifferenceView.BorderSize = new Padding(0, 2, 0, 0);
            this.m_DifferenceView.Dock = DockStyle.Fill;
            this.m_DifferenceView.Location = new Point(0, 38);
            this.m_DifferenceView.Name = "m_DifferenceView";
            this.m_DifferenceView.Size = new Size(760, 450);
            this.m_DifferenceView.Status = null;
            this.m_DifferenceView.TabIndex = 0;
            this.m_DifferenceView.SearchClosed += new EventHandler(this.View_SearchClosed);
            this.m_DifferenceView.SearchOpened += new EventHandler(this.View_SearchOpened);
            // 
            // m_OnlyInTwoView
            // 
            this.m_OnlyInTwoView.BorderColor = SystemColors.ControlDark;
            this.m_OnlyInTwoView.BorderSize = new Padding(0, 2, 0, 0);
            this.m_OnlyInTwoView.Dock = DockStyle.Fill;
            this.m_OnlyInTwoView.Location = new Point(0, 38);
            this.m_OnlyInTwoView.Name = "m_OnlyInTwoView";
            this.m_OnlyInTwoView.Size = new Size(760, 450);
            this.m_OnlyInTwoView.Status = null;
            this.m_OnlyInTwoView.TabIndex = 0;
            this.m_OnlyInTwoView.SearchClosed += new EventHandler(this.View_SearchClosed);
            this.m_OnlyInTwoView.SearchOpened += new EventHandler(this.View_SearchOpened);
            // 
            // m_IdenticalView
            // 
            this.m_IdenticalView.BorderColor = SystemColors.ControlDark;
            this.m_IdenticalView.BorderSize = new Padding(0, 2, 0, 0);
            this.m_IdenticalView.Dock = DockStyle.Fill;
            this.m_IdenticalView.Location = new Point(0, 38);
            this.m_IdenticalView.Name = "m_IdenticalView";
            this.m_IdenticalView.Size = new Size(760, 450);
            this.m_IdenticalView.Status = null;
            this.m_IdenticalView.TabIndex = 0;
            this.m_IdenticalView.SearchClosed += new EventHandler(this.View_SearchClosed);
            this.m_IdenticalView.SearchOpened += new EventHandler(this.View_SearchOpened);
            // 
            // m_backgroundPanel
            // 
            this.m_backgroundPanel.BackColor = Color.Transparent;
            this.m_backgroundPanel.Controls.Add(this.m_IdenticalWarning);
            this.m_backgroundPanel.Controls.Add(this.m_Identical);
            this.m_backgroundPanel.Controls.Add(this.m_OnlyIn2);
            this.m_backgroundPanel.Controls.Add(this.m_Different);
            this.m_backgroundPanel.Controls.Add(this.m_OnlyIn1);
            this.m_backgroundPanel.Controls.Add(this.m_AllRecordsTab);
            this.m_backgroundPanel.Dock = DockStyle.Top;
            this.m_backgroundPanel.Location = new Point(0, 0);
            this.m_backgroundPanel.Name = "m_backgroundPanel";
            this.m_backgroundPanel.Size = new Size(DpiConversions.Scale(760), DpiConversions.Scale(38));
            this.m_backgroundPanel.TabIndex = 1;
            // 
            // m_IdenticalWarning
            // 
            this.m_IdenticalWarning.Location = new Point(648, 15);
            this.m_IdenticalWarning.Name = "m_IdenticalWarning";
            this.m_IdenticalWarning.Size = new Size(16, 16);
            this.m_IdenticalWarning.TabIndex = 6;
            this.m_IdenticalWarning.TabStop = false;
            // 
            // m_Identical
            // 
            this.m_Identical.Anchor = AnchorStyles.Bottom;
            this.m_Identical.Bold = false;
            this.m_Identical.BoldFont = null;
            this.m_Identical.BorderColor = Color.Transparent;
            this.m_Identical.Cursor = Cursors.Default;
            this.m_Identical.Image = null;
            this.m_Identical.ImageIconPadding = 10;
            this.m_Identical.Location = new Point(571, 8);
            this.m_Identical.Name = "m_Identical";
            this.m_Identical.Size = new Size(DpiConversions.Scale(70), DpiConversions.Scale(30));
            this.m_Identical.TabColor = Color.Empty;
            this.m_Identical.TabHeight = 4;
            this.m_Identical.TabIndex = 4;
            this.m_Identical.Text = "Identical";
            this.m_Identical.Click += new EventHandler(this.m_Identical_Click);
            // 
            // m_OnlyIn2
            // 
            this.m_OnlyIn2.Anchor = AnchorStyles.Bottom;
            this.m_OnlyIn2.Bold = false;
            this.m_OnlyIn2.BoldFont = null;
            this.m_OnlyIn2.BorderColor = Color.Transparent;
            this.m_OnlyIn2.Image = null;
            this.m_OnlyIn2.ImageIconPadding = 10;
            this.m_OnlyIn2.Location = new Point(463, 8);
            this.m_OnlyIn2.Name = "m_OnlyIn2";
            this.m_OnlyIn2.Size = new Size(DpiConversions.Scale(140), DpiConversions.Scale(30));
            this.m_OnlyIn2.TabColor = Color.Empty;
            this.m_OnlyIn2.TabHeight = 4;
            this.m_OnlyIn2.TabIndex = 3;
            this.m_OnlyIn2.Text = "Only in right";
            this.m_OnlyIn2.Click += new EventHandler(this.m_InTwo_Click);
            // 
            // m_Different
            // 
            this.m_Different.Anchor = AnchorStyles.Bottom;
            this.m_Different.Bold = false;
            this.m_Different.BoldFont = null;
            this.m_Different.BorderColor = Color.Transparent;
            this.m_Different.Image = null;
            this.m_Different.ImageIconPadding = 10;
            this.m_Different.Location = new Point(388, 8);
            this.m_Different.Name = "m_Different";
            this.m_Different.Size = new Size(DpiConversions.Scale(160), DpiConversions.Scale(30));
            this.m_Different.TabColor = Color.Empty;
            this.m_Different.TabHeight = 4;
            this.m_Different.TabIndex = 2;
            this.m_Different.Text = "In both but different";
            this.m_Different.Click += new EventHandler(this.m_Different_Click);
            // 
            // m_OnlyIn1
            // 
            this.m_OnlyIn1.Anchor = AnchorStyles.Bottom;
            this.m_OnlyIn1.Bold = false;
            this.m_OnlyIn1.BoldFont = null;
            this.m_OnlyIn1.BorderColor = Color.Transparent;
            this.m_OnlyIn1.Image = null;
            this.m_OnlyIn1.ImageIconPadding = 10;
            this.m_OnlyIn1.Location = new Point(313, 8);
            this.m_OnlyIn1.Margin = new Padding(0);
            this.m_OnlyIn1.Name = "m_OnlyIn1";
            this.m_OnlyIn1.Size = new Size(DpiConversions.Scale(140), DpiConversions.Scale(30));
            this.m_OnlyIn1.TabColor = Color.Empty;
            this.m_OnlyIn1.TabHeight = 4;
            this.m_OnlyIn1.TabIndex = 1;
            this.m_OnlyIn1.Text = "Only in left";
            this.m_OnlyIn1.Click += new EventHandler(this.m_InOne_Click);
            // 
            // m_AllRecordsTab
            // 
            this.m_AllRecordsTab.Anchor = AnchorStyles.Bottom;
            this.m_AllRecordsTab.Bold = false;
            this.m_AllRecordsTab.BoldFont = null;
            this.m_AllRecordsTab.BorderColor = Color.Transparent;
            this.m_AllRecordsTab.Image = null;
            this.m_AllRecordsTab.ImageIconPadding = 0;
            this.m_AllRecordsTab.Location = new Point(207, 8);
            this.m_AllRecordsTab.Name = "m_AllRecordsTab";
            this.m_AllRecordsTab.Size = new Size(DpiConversions.Scale(70), DpiConversions.Scale(30));
            this.m_AllRecordsTab.TabColor = Color.Empty;
            this.m_AllRecordsTab.TabHeight = 4;
            this.m_AllRecordsTab.TabIndex = 0;
            this.m_AllRecordsTab.Text = "All rows";
            this.m_AllRecordsTab.Click += new EventHandler(this.m_All_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 20000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // TableViewTabs
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.m_AllRecordsView);
            this.Controls.Add(this.m_OnlyInOneView);
            this.Controls.Add(this.m_DifferenceView);
            this.Controls.Add(this.m_OnlyInTwoView);
            this.Controls.Add(this.m_IdenticalView);
            this.Controls.Add(this.m_backgroundPanel);
            this.Font = new Font("Segoe UI", 8.25F);
            this.ForeColor = SystemColors.WindowText;
            this.Name = "TableViewTabs";
            this.Size = new Size(760, 488);
            this.HelpRequested += new HelpEventHandler(this.TableViewTabs_HelpRequested);
            this.KeyDown += new KeyEventHandler(this.TableViewTabs_KeyDown);
            this.Resize += new EventHandler(this.TableViewTabs_Resize);
            this.m_backgroundPanel.ResumeLayout(false);
            ((ISupportInitialize)this.m_IdenticalWarning).EndInit();
            this.ResumeLayout(false);
        }
    }
}
