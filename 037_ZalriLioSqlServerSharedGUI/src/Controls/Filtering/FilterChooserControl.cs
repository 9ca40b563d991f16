/*
 * A WinForms panel that shows the saved filters in a drop-down and, for the active filter, an
 * include/exclude row per object type under a summary "all object types" row. The host calls
 * LoadFilters to fill the drop-down and rows. Most user actions are not applied here; they are
 * raised as events (ObjectTypeModified, SelectAll, SelectNone, OpenFilter, SaveFilter,
 * DeleteFilter, custom-rule events) for the host to handle. Keyboard input on the rows goes
 * through ProcessCmdKey to the nested ActiveObjectFilterTypes, which tracks one highlighted row.
 * After load, drop-down items are owner-drawn and show a delayed tooltip with the filter's file
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using DevExpress.XtraPrinting.Native;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.HelpTextService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.InteractiveHelp;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Controls.Filtering.FilteringEventArgs;
using ZalriLio.SqlServer.SharedGUI.Forwarders;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.DalbeBex.Engine;
using Control = System.Windows.Forms.Control;
using Font = System.Drawing.Font;
using Object = System.Object;
using String = System.String;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Filtering
{
    internal class FilterChooserControl : UserControl, IFilterChooserControl
    {
        /// <summary>
        /// Wrapper of the filter flagged IsActive in the last LoadFilters call; null until then,
        /// which UpdateAllObjectsTypesIncluded checks for.
        /// </summary>
        private FilterWrapper m_ActiveFilter;
        private ActiveObjectFilterTypes m_ActiveObjectFilterTypes;
        private bool m_CustomFiltersEnabled;
        private bool m_Loaded;
        /// <summary>
        /// Null until the first width adjustment, so that first call never matches and always lays
        /// out the rows.
        /// </summary>
        private bool? m_PreviousScrollabarVisibility;
        /// <summary>
        /// True only while LoadFilters runs, so check-state and selection changes caused by the
        /// load raise no events and call no OnSelected.
        /// </summary>
        private bool m_ReloadingFilters;
        /// <summary>
        /// Created in SetupDropDownToolTips; each tick runs whatever m_TimerAction currently holds,
        /// which DrawItem replaces for the highlighted item.
        /// </summary>
        private Timer m_Timer;
        private Action m_TimerAction;

        private IContainer components;
        private Panel m_RightLinePanel;
        private ConfigurableAutoScrollFlowLayoutPanel m_ObjectTypesPanel;
        private Panel m_BackPanel;
        private InteractiveHelpAnchor m_HelpAnchor;
        private Button m_HideFilterPanelButton;
        private FlowLayoutPanel flowLayoutPanel2;
        private Label m_TitleLabel;
        private Label m_FilterCountLabel;
        private Label m_FilterCount;
        private ComboBoxWithBorder m_FilterComboBox;
        private LinkLabel m_EditFilterRulesLink;
        private Button m_SaveFilterButton;
        private Button m_DeleteFilterButton;
        private ToolTip m_ToolTip;
        private Button m_OpenFilterButton;
        private ObjectTypeFilterControl m_AllObjectsTypesIncluded;
        private TableLayoutPanel m_MainTableLayoutPanel;
        private TableLayoutPanel m_ObjectExcludedTableLayoutPanel;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel m_CustomFilterPanel;

        /// <summary>
        /// Last combo index that was accepted, used to put the selection back when a filter refuses
        /// selection.
        /// </summary>
        private int m_PreviousSelectedIndex = -1;

        /// <summary>
        /// The instance is registered with the forwarder before InitializeComponent, so it is
        /// reachable through the forwarder even if later setup throws.
        /// </summary>
        public FilterChooserControl(IHelpTextService helpTextService, IEnumerable<IObjectTypeDescription> objectTypes)
        {
            ObjectFactory.Inject(this);
            ObjectFactory.Get<FilterChooserControlForwarder>().FilterChooserControl = this;

            InitializeComponent();

            m_HelpAnchor.HelpText = helpTextService.Filtering;
            ((Control)m_HelpAnchor).ForeColor = HoneycombColors.White;

            // Must follow InitializeComponent, because it uses m_ObjectTypesPanel and
            // m_AllObjectsTypesIncluded created there.
            CreateObjectTypeFilterControls(objectTypes);

            m_EditFilterRulesLink.LinkColor = HoneycombColors.Blue4;
            m_EditFilterRulesLink.VisitedLinkColor = HoneycombColors.Blue4;
            m_EditFilterRulesLink.ActiveLinkColor = HoneycombColors.Blue5;
            m_EditFilterRulesLink.DisabledLinkColor = HoneycombColors.Gray4;

            m_RightLinePanel.BackColor = HoneycombColors.Gray2;
            m_FilterComboBox.BorderColor = HoneycombColors.Gray4;

            // The panel's vertical scrollbar can appear or vanish on resize, which changes the
            // width left for the rows.
            m_ObjectTypesPanel.Resize += (s, a) => AdjustWidthToAccomodateScrollbar();

            m_HideFilterPanelButton.Image = Images.Helpers.HoneycombImageCache.GetImage(HoneycombImage.clear_cross_20x20, Hue.Blue).Scale();
            m_OpenFilterButton.Image = Images.Helpers.HoneycombImageCache.GetImage(HoneycombImage.folder_open_24x24, Hue.Blue).Scale();
            m_DeleteFilterButton.Image = Images.Helpers.HoneycombImageCache.GetImage(HoneycombImage.icon_24_delete, Hue.Blue).Scale();
            m_SaveFilterButton.Image = Images.Helpers.HoneycombImageCache.GetImage(HoneycombImage.save_24x24, Hue.Blue).Scale();

            m_ToolTip.SetToolTip(m_OpenFilterButton, "Open an existing filter");
            m_ToolTip.SetToolTip(m_SaveFilterButton, "Save the current filter");
            m_ToolTip.SetToolTip(m_DeleteFilterButton, "Delete the current filter");

            // Same wiring as each per-type row gets in CreateObjectTypeFilterControl; this row's
            // CheckStateChanged is wired in InitializeComponent to its own handler instead.
            m_AllObjectsTypesIncluded.EditClicked += (s, a) => OnDisplayCustomFilterRulesDialogue(a);
            m_AllObjectsTypesIncluded.DeleteClicked += (s, a) => OnDeleteCustomFilterRules(a);
            m_AllObjectsTypesIncluded.MouseEntered += (s, a) => Activate(a.ObjectTypeDescription);

            m_AllObjectsTypesIncluded.ReceivedFocus += (s, a) => Activate(a.ObjectTypeDescription);
        }

        bool IFilterChooserControl.Visible
        {
            get => Visible;
            set => Visible = value;
        }

        event HelpEventHandler IFilterChooserControl.HelpRequested
        {
            add { HelpRequested += value; }
            remove { HelpRequested -= value; }
        }

        public event EventHandler<ObjectTypeEventArgs> DisplayCustomFilterRulesDialogue;

        public event EventHandler OpenFilter;

        public event EventHandler SaveFilter;

        public event EventHandler<FilterEventArgs> DeleteFilter;

        public event EventHandler HideFilterChooser;

        public event EventHandler<ObjectTypeFilterEventArgs> ObjectTypeModified;

        public event EventHandler SelectAll;

        public event EventHandler SelectNone;

        public event EventHandler<ObjectTypeEventArgs> DeleteObjectTypeFilter;

        /// <summary>
        /// Setting this shows or hides the custom-rules link and the drop-down/button strip, and
        /// pushes the value to every row in the panel, the summary row included.
        /// </summary>
        public bool CustomFiltersEnabled
        {
            get => m_CustomFiltersEnabled;
            set
            {
                m_CustomFiltersEnabled = value;
                m_EditFilterRulesLink.Visible = m_CustomFiltersEnabled;
                m_CustomFilterPanel.Visible = m_CustomFiltersEnabled;
                ObjectTypeFilterControls.ForEach(x => x.CustomFiltersEnabled = m_CustomFiltersEnabled);
            }
        }

        /// <summary>
        /// The setter also copies the font to the count caption, the link and the drop-down; the
        /// count value and title use BoldFont and TitleFont instead.
        /// </summary>
        Font IFilterChooserControl.Font
        {
            get => Font;
            set
            {
                Font = value;
                m_FilterCountLabel.Font = Font;
                m_EditFilterRulesLink.Font = Font;
                m_FilterComboBox.Font = Font;
            }
        }

        public Font BoldFont
        {
            get => m_FilterCount.Font;
            set => m_FilterCount.Font = value;
        }

        public Font TitleFont
        {
            get => m_TitleLabel.Font;
            set => m_TitleLabel.Font = value;
        }

        /// <summary>
        /// Wraps each filter, takes the one flagged IsActive (First throws if none is, including
        /// when the sequence is empty), and sets the delete/save buttons from its flags. Each of
        /// its object-type filters is copied to the row whose ObjectTypeOrNone matches; types with
        /// no row are skipped. SelectedItem can be set to m_ActiveFilter because it is the same
        /// instance placed in the data source. The flag keeps the combo handler from calling
        /// OnSelected, though it still records the new index as accepted.
        /// </summary>
        public void LoadFilters(IEnumerable<IFilter> filters)
        {
            m_ReloadingFilters = true;
            var filterWrappers = filters.Select(FilterWrapper.Create).ToList();

            m_ActiveFilter = filterWrappers.First(x => x.IsActive);
            m_DeleteFilterButton.Enabled = m_ActiveFilter.CanBeDeleted;
            m_SaveFilterButton.Enabled = m_ActiveFilter.CanBeSaved;
            
            foreach (var objectTypeFilter in m_ActiveFilter.ObjectTypeFilters)
            {
                var filterControl = ObjectTypeFilterControls.FirstOrDefault(x => x.ObjectTypeOrNone == objectTypeFilter.ObjectType);
                if (filterControl == null) continue;
                
                filterControl.ObjectFilterType = objectTypeFilter.FilterType;
                filterControl.SetFilterText(RemoveNewLines(objectTypeFilter.Description));
            }

            m_FilterComboBox.DataSource = filterWrappers;
            m_FilterComboBox.SelectedItem = m_ActiveFilter;

            ExpandDropDownWidthToFitFilterNames();
            UpdateAllObjectsTypesIncluded();
            m_ReloadingFilters = false;
        }

        public void SetFilterCount(int filterCount)
        {
            m_FilterCount.Text = filterCount.ToString();
        }

        /// <summary>
        /// Clears the keyboard highlight when focus leaves the control.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            m_ActiveObjectFilterTypes.Reset();
        }

        /// <summary>
        /// m_Loaded is set first, so from here on widths are recomputed only when scrollbar
        /// visibility changes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_Loaded = true;
            AdjustWidthToAccomodateScrollbar();
            SetupDropDownToolTips();
        }

        /// <summary>
        /// Row keys are handled before the base class so they are consumed and never reach the
        /// focused child or the form.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            if (ProcessObjectTypeCmdKey(keyData))
                return true;

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The "\r\n" pair is replaced first so it becomes one space, not two: "a\r\nb" gives "a
        /// b". A null description gives null.
        /// </summary>
        private static string RemoveNewLines(string description)
        {
            return description?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
        }

        /// <summary>
        /// Rows are sized to the panel width minus the scrollbar width, when shown. Example: panel
        /// width 244 with a 17-pixel scrollbar visible gives rows 227 wide. The horizontal
        /// scrollbar is then turned off so the narrowed rows never cause sideways scrolling.
        /// </summary>
        private void AdjustWidthToAccomodateScrollbar()
        {
            if (m_Loaded && m_PreviousScrollabarVisibility == VerticalScrollVisible)
                return;

            m_PreviousScrollabarVisibility = VerticalScrollVisible;

            var scrollBarWidth = VerticalScrollVisible ? SystemInformation.VerticalScrollBarWidth : 0; 
            var newObjectTypeFilterWidth = m_ObjectTypesPanel.Width - scrollBarWidth;

            ObjectTypeFilterControls.ForEach(x => x.SetWidth(newObjectTypeFilterWidth));

            m_ObjectTypesPanel.HorizontalScroll.Enabled = false;
            m_ObjectTypesPanel.HorizontalScroll.Visible = false;
        }

        private bool VerticalScrollVisible => m_ObjectTypesPanel.VerticalScroll.Visible;

        /// <summary>
        /// Skips work until the data source is a List&lt;FilterWrapper&gt;, as set by LoadFilters.
        /// Each display name is measured with the combo font plus a 5-pixel margin, and the list is
        /// never narrower than the box. Example: box width 133 and a name measuring 180.4 gives a
        /// drop-down 185 wide.
        /// </summary>
        private void ExpandDropDownWidthToFitFilterNames()
        {
            var filters = m_FilterComboBox.DataSource as List<FilterWrapper>;
            if (filters == null) return;

            using (var graphics = Graphics.FromHwnd(m_FilterComboBox.Handle))
            {
                var longestSize = m_FilterComboBox.Width;
                foreach (var filter in filters)
                {
                    var size = graphics.MeasureString(filter.ToString(), m_FilterComboBox.Font);
                    var filterSize = (int)size.Width + 5;
                    if (filterSize > longestSize)
                        longestSize = filterSize;
                }
                m_FilterComboBox.DropDownWidth = longestSize;
            }
        }
         
        /// <summary>
        /// Rows are sorted by singular name and get tab indices from 1 upward. The navigation list
        /// puts the summary row first, matching the panel, where the designer added it before these
        /// rows. m_ActiveObjectFilterTypes is first created here, so OnLeave and key handling rely
        /// on the constructor having run this.
        /// </summary>
        private void CreateObjectTypeFilterControls(IEnumerable<IObjectTypeDescription> objectTypeDescriptions)
        {
            var objectTypes = objectTypeDescriptions
                .OrderBy(t => t.NameSingular)
                .Select((x, i) => CreateObjectTypeFilterControl(x, i + 1))
                .ToArray();

            var controls = new List<ObjectTypeFilterControl>(objectTypes.Length + 1) { m_AllObjectsTypesIncluded };
            controls.AddRange(objectTypes);

            m_ActiveObjectFilterTypes = new ActiveObjectFilterTypes(controls);
            
            var controlsToAdd = objectTypes.OfType<Control>().ToArray();
            m_ObjectTypesPanel.Controls.AddRange(controlsToAdd);
        }

        /// <summary>
        /// The left padding of 22 indents type rows under the summary row. CustomFiltersEnabled is
        /// copied from this control's property as it stands at creation.
        /// </summary>
        private ObjectTypeFilterControl CreateObjectTypeFilterControl(IObjectTypeDescription objectType, int tabIndex)
        {
            var control = new ObjectTypeFilterControl(objectType)
            {
                TabIndex = tabIndex,
                CustomFiltersEnabled = CustomFiltersEnabled,
                Padding = new Padding(22, 0, 0, 0),
                Margin = new Padding(0),
                ChangeBackColor = true
            };

            control.CheckStateChanged += ObjectTypeCheckStateChanged;

            control.EditClicked += (s, a) => OnDisplayCustomFilterRulesDialogue(a);
            control.DeleteClicked += (s, a) => OnDeleteCustomFilterRules(a);
            control.MouseEntered += (s, a) => Activate(a.ObjectTypeDescription);

            control.ReceivedFocus += (s, a) => Activate(a.ObjectTypeDescription);

            return control;
        }

        /// <summary>
        /// Mouse hover or focus moves the keyboard highlight to that row; a description with no row
        /// changes nothing.
        /// </summary>
        private void Activate(IObjectTypeDescription objectType)
        {
            m_ActiveObjectFilterTypes.Select(objectType);
        }

        /// <summary>
        /// With a global rule the summary row shows its description in Custom state. Otherwise it
        /// summarises rows that have a description; Custom rows count as neither. Example: Include
        /// and Exclude gives Mixed; Exclude and Custom gives Exclude; all Custom, or no rows, gives
        /// Include.
        /// </summary>
        private void UpdateAllObjectsTypesIncluded()
        {
            if (m_ActiveFilter != null && m_ActiveFilter.HasGlobalFilter)
            {
                m_AllObjectsTypesIncluded.SetFilterText(RemoveNewLines(m_ActiveFilter.GlobalFilterDescription));
                m_AllObjectsTypesIncluded.ObjectFilterType = ObjectFilterType.Custom;
            }
            else
            {
                var allIncluded = true;
                var noneIncluded = true;

                foreach (var filterControl in ObjectTypeFilterControls.Where(otfc => otfc.ObjectTypeDescription != null))
                {
                    switch (filterControl.ObjectFilterType)
                    {
                        case ObjectFilterType.Include:
                            noneIncluded = false;
                            break;
                        case ObjectFilterType.Exclude:
                            allIncluded = false;
                            break;
                    }
                }

                m_AllObjectsTypesIncluded.ObjectFilterType = allIncluded 
                    ? ObjectFilterType.Include 
                    : noneIncluded ? ObjectFilterType.Exclude : ObjectFilterType.Mixed;
            }
        }

        /// <summary>
        /// The summary is refreshed before the host is told, so it is current when the host reacts.
        /// </summary>
        private void ObjectTypeCheckStateChanged(object sender, ObjectTypeFilterEventArgs ea)
        {
            if (m_ReloadingFilters) return;

            UpdateAllObjectsTypesIncluded();
            ObjectTypeModified?.Invoke(this, ea);
        }

        /// <summary>
        /// In Custom state the summary row stands for the global rule, so a click there raises
        /// neither SelectAll nor SelectNone.
        /// </summary>
        private void m_AllObjectsTypesIncludedCheckStateChanged(object sender, ObjectTypeFilterEventArgs e)
        {
            if (m_ReloadingFilters) return;
            if (m_AllObjectsTypesIncluded.ObjectFilterType == ObjectFilterType.Custom) return;

            if (e.Include)
                SelectAll?.Invoke(this, EventArgs.Empty);
            else
                SelectNone?.Invoke(this, EventArgs.Empty);
        }

        private void m_HideFilterPanelButton_Click(object sender, EventArgs e)
        {
            HideFilterChooser?.Invoke(this, EventArgs.Empty);
        }

        private void m_SaveFilterButton_Click(object sender, EventArgs e)
        {
            SaveFilter?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The name comes from the drop-down's current selection, not from m_ActiveFilter.
        /// </summary>
        private void m_DeleteFilterButton_Click(object sender, EventArgs e)
        {
            DeleteFilter?.Invoke(this, new FilterEventArgs(CurrentFilter.Name));
        }

        private FilterWrapper CurrentFilter => m_FilterComboBox.SelectedItem as FilterWrapper;

        /// <summary>
        /// Includes the summary row, since the designer put it in the same panel.
        /// </summary>
        private IEnumerable<IObjectTypeFilterControl> ObjectTypeFilterControls => m_ObjectTypesPanel.Controls.OfType<IObjectTypeFilterControl>().Where(x => x != null);

        /// <summary>
        /// When a filter's OnSelected returns false the previous index is restored. Example: index
        /// 0 accepted, user picks 2, filter 2 refuses, selection goes back to 0. Setting
        /// SelectedIndex raises this handler again, so OnSelected also runs for the restored item.
        /// </summary>
        private void m_FilterComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_ReloadingFilters && CurrentFilter != null && !CurrentFilter.OnSelected())
            {
                m_FilterComboBox.SelectedIndex = m_PreviousSelectedIndex;
                return;
            }

            m_PreviousSelectedIndex = m_FilterComboBox.SelectedIndex;
        }


        /// <summary>
        /// Passes a null object type, whereas row edit clicks pass their own type description.
        /// </summary>
        private void m_EditFilterRulesLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnDisplayCustomFilterRulesDialogue(new ObjectTypeEventArgs(null));
        }

        private void OnDisplayCustomFilterRulesDialogue(ObjectTypeEventArgs objectTypeEventArgs)
        {
            DisplayCustomFilterRulesDialogue?.Invoke(this, objectTypeEventArgs);
        }

        private void OnDeleteCustomFilterRules(ObjectTypeEventArgs objectTypeEventArgs)
        {
            DeleteObjectTypeFilter?.Invoke(this, objectTypeEventArgs);
        }

        /// <summary>
        /// Masking with KeyCode drops modifiers, so Shift+Space also toggles. Returns false when no
        /// row has focus so keys behave normally elsewhere.
        /// </summary>
        private bool ProcessObjectTypeCmdKey(Keys keyData)
        {
            if (!m_ActiveObjectFilterTypes.HasFocus)
                return false;

            switch (keyData & Keys.KeyCode)
            {
                case Keys.Space:
                    m_ActiveObjectFilterTypes.OnSpace();
                    return true;

                case Keys.Enter:
                    m_ActiveObjectFilterTypes.OnEnter();
                    return true;

                case Keys.Delete:
                    m_ActiveObjectFilterTypes.OnDelete();
                    return true;

                case Keys.Up:
                    m_ActiveObjectFilterTypes.Previous();
                    return true;

                case Keys.Down:
                    m_ActiveObjectFilterTypes.Next();
                    return true;
            }
            return false;
        }

        private void m_OpenFilterButton_Click(object sender, EventArgs e)
        {
            OpenFilter?.Invoke(this, e);
        }

        /// <summary>
        /// The timer starts enabled with an empty action; it belongs to components so Dispose
        /// releases it.
        /// </summary>
        private void SetupDropDownToolTips()
        {
            m_FilterComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            m_FilterComboBox.DrawItem += m_FilterComboBox_DrawItem;
            m_FilterComboBox.DropDownClosed += m_FilterComboBox_DropDownClosed;

            m_TimerAction = () => { };
            m_Timer = new Timer(components)
            {
                Interval = 1500,
                Enabled = true,
            };
            m_Timer.Tick += (sender, args) => m_TimerAction();
        }

        /// <summary>
        /// Stops a pending tooltip so it cannot show after the list closes.
        /// </summary>
        private void m_FilterComboBox_DropDownClosed(object sender, EventArgs e)
        {
            m_Timer.Stop();
            m_ToolTip.Hide(m_FilterComboBox);
        }

        /// <summary>
        /// Index is negative when there is no item to draw. Tooltip text is the filter's file name,
        /// or its project file name when that is blank. Drawing the highlighted item hides the
        /// current tooltip and swaps in an action for this item's bounds; on the next tick it stops
        /// the timer and shows the tooltip only while the list is still open, so repaints of the
        /// closed box show nothing.
        /// </summary>
        private void m_FilterComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            var filter = m_FilterComboBox.Items[e.Index] as FilterWrapper;
            var toolTipText = String.IsNullOrWhiteSpace(filter?.Filename) ? filter?.ProjectFilename : filter.Filename;
            var displayText = m_FilterComboBox.GetItemText(filter);

            e.DrawBackground();
            using (var brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(displayText, e.Font, brush, e.Bounds);
            }

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                m_ToolTip.Hide(m_FilterComboBox);
                m_TimerAction = () =>
                {
                    m_Timer.Stop();
                    if (!String.IsNullOrWhiteSpace(toolTipText) && m_FilterComboBox.DroppedDown)
                    {
                        m_ToolTip.Show(toolTipText, m_FilterComboBox, e.Bounds.Right, e.Bounds.Bottom);
                    }
                };
                m_Timer.Start();
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// components owns the tooltip and, after load, the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Main table rows, top to bottom: title with help icon and hide button, excluded-object
        /// count, drop-down with open/save/delete buttons, custom-rules link, and the scrolling row
        /// panel taking the rest of the height.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            m_BackPanel = new Panel();
            m_MainTableLayoutPanel = new TableLayoutPanel();
            m_ObjectExcludedTableLayoutPanel = new TableLayoutPanel();
            m_FilterCount = new Label();
            m_FilterCountLabel = new Label();
            m_ObjectTypesPanel = new ConfigurableAutoScrollFlowLayoutPanel();
            m_AllObjectsTypesIncluded = new ObjectTypeFilterControl();
            tableLayoutPanel2 = new TableLayoutPanel();
            flowLayoutPanel2 = new FlowLayoutPanel();
            m_TitleLabel = new Label();
            m_HelpAnchor = new InteractiveHelpAnchor();
            m_HideFilterPanelButton = new Button();
            m_EditFilterRulesLink = new LinkLabel();
            m_CustomFilterPanel = new TableLayoutPanel();
            m_FilterComboBox = new ComboBoxWithBorder();
            m_OpenFilterButton = new Button();
            m_DeleteFilterButton = new Button();
            m_SaveFilterButton = new Button();
            m_RightLinePanel = new Panel();
            m_ToolTip = new ToolTip(components);
            m_BackPanel.SuspendLayout();
            m_MainTableLayoutPanel.SuspendLayout();
            m_ObjectExcludedTableLayoutPanel.SuspendLayout();
            m_ObjectTypesPanel.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            flowLayoutPanel2.SuspendLayout();
            m_CustomFilterPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_BackPanel
            // 
            m_BackPanel.BackColor = Color.Transparent;
            m_BackPanel.Controls.Add(m_MainTableLayoutPanel);
            m_BackPanel.Dock = DockStyle.Fill;
            m_BackPanel.Location = new Point(0, 0);
            m_BackPanel.Margin = new Padding(0);
            m_BackPanel.Name = "m_BackPanel";
            m_BackPanel.Size = new Size(244, 618);
            m_BackPanel.TabIndex = 0;
            // 
            // m_MainTableLayoutPanel
            // 
            m_MainTableLayoutPanel.ColumnCount = 1;
            m_MainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            m_MainTableLayoutPanel.Controls.Add(m_ObjectExcludedTableLayoutPanel, 0, 1);
            m_MainTableLayoutPanel.Controls.Add(m_ObjectTypesPanel, 0, 4);
            m_MainTableLayoutPanel.Controls.Add(tableLayoutPanel2, 0, 0);
            m_MainTableLayoutPanel.Controls.Add(m_EditFilterRulesLink, 0, 3);
            m_MainTableLayoutPanel.Controls.Add(m_CustomFilterPanel, 0, 2);
            m_MainTableLayoutPanel.Dock = DockStyle.Fill;
            m_MainTableLayoutPanel.Location = new Point(0, 0);
            m_MainTableLayoutPanel.Name = "m_MainTableLayoutPanel";
            m_MainTableLayoutPanel.RowCount = 5;
            m_MainTableLayoutPanel.RowStyles.Add(new RowStyle());
            m_MainTableLayoutPanel.RowStyles.Add(new RowStyle());
            m_MainTableLayoutPanel.RowStyles.Add(new RowStyle());
            m_MainTableLayoutPanel.RowStyles.Add(new RowStyle());
            m_MainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            m_MainTableLayoutPanel.Size = new Size(244, 618);
            m_MainTableLayoutPanel.TabIndex = 5;
            // 
            // m_ObjectExcludedTableLayoutPanel
            // 
            m_ObjectExcludedTableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_ObjectExcludedTableLayoutPanel.ColumnCount = 2;
            m_ObjectExcludedTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            m_ObjectExcludedTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            m_ObjectExcludedTableLayoutPanel.Controls.Add(m_FilterCount, 1, 0);
            m_ObjectExcludedTableLayoutPanel.Controls.Add(m_FilterCountLabel, 0, 0);
            m_ObjectExcludedTableLayoutPanel.Location = new Point(3, 43);
            m_ObjectExcludedTableLayoutPanel.Name = "m_ObjectExcludedTableLayoutPanel";
            m_ObjectExcludedTableLayoutPanel.RowCount = 1;
            m_ObjectExcludedTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            m_ObjectExcludedTableLayoutPanel.Size = new Size(238, 20);
            m_ObjectExcludedTableLayoutPanel.TabIndex = 6;
            // 
            // m_FilterCount
            // 
            m_FilterCount.Anchor = AnchorStyles.Left;
            m_FilterCount.AutoSize = true;
            m_FilterCount.Location = new Point(154, 3);
            m_FilterCount.Margin = new Padding(0);
            m_FilterCount.Name = "m_FilterCount";
            m_FilterCount.Size = new Size(25, 13);
            m_FilterCount.TabIndex = 1;
            m_FilterCount.Text = "153";
            // 
            // m_FilterCountLabel
            // 
            m_FilterCountLabel.Anchor = AnchorStyles.Left;
            m_FilterCountLabel.AutoSize = true;
            m_FilterCountLabel.Location = new Point(0, 3);
            m_FilterCountLabel.Margin = new Padding(0);
            m_FilterCountLabel.Name = "m_FilterCountLabel";
            m_FilterCountLabel.Size = new Size(154, 13);
            m_FilterCountLabel.TabIndex = 0;
            m_FilterCountLabel.Text = "Objects excluded by this filter:";
            // 
            // m_ObjectTypesPanel
            // 
            m_ObjectTypesPanel.AutoScroll = true;
            m_ObjectTypesPanel.AutoSize = true;
            m_ObjectTypesPanel.BackColor = Color.Transparent;
            m_ObjectTypesPanel.Controls.Add(m_AllObjectsTypesIncluded);
            m_ObjectTypesPanel.Dock = DockStyle.Fill;
            m_ObjectTypesPanel.HorizontalScrollEnabled = false;
            m_ObjectTypesPanel.Location = new Point(0, 128);
            m_ObjectTypesPanel.Margin = new Padding(0);
            m_ObjectTypesPanel.Name = "m_ObjectTypesPanel";
            m_ObjectTypesPanel.Size = new Size(244, 490);
            m_ObjectTypesPanel.TabIndex = 1;
            m_ObjectTypesPanel.VerticalScrollEnabled = true;
            // 
            // m_AllObjectsTypesIncluded
            // 
            m_AllObjectsTypesIncluded.BackColor = Color.Transparent;
            m_AllObjectsTypesIncluded.ChangeBackColor = false;
            m_AllObjectsTypesIncluded.CustomFiltersEnabled = false;
            m_AllObjectsTypesIncluded.Location = new Point(0, 0);
            m_AllObjectsTypesIncluded.Margin = new Padding(0);
            m_AllObjectsTypesIncluded.Name = "m_AllObjectsTypesIncluded";
            m_AllObjectsTypesIncluded.ObjectFilterType = ObjectFilterType.Include;
            m_AllObjectsTypesIncluded.Size = new Size(190, 36);
            m_AllObjectsTypesIncluded.TabIndex = 1;
            m_AllObjectsTypesIncluded.CheckStateChanged += m_AllObjectsTypesIncludedCheckStateChanged;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.Controls.Add(flowLayoutPanel2, 0, 0);
            tableLayoutPanel2.Controls.Add(m_HideFilterPanelButton, 1, 0);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(3, 3);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new Size(238, 34);
            tableLayoutPanel2.TabIndex = 2;
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            flowLayoutPanel2.Controls.Add(m_TitleLabel);
            flowLayoutPanel2.Controls.Add(m_HelpAnchor);
            flowLayoutPanel2.Location = new Point(0, 1);
            flowLayoutPanel2.Margin = new Padding(0);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Padding = new Padding(0, 8, 0, 0);
            flowLayoutPanel2.Size = new Size(206, 32);
            flowLayoutPanel2.TabIndex = 0;
            // 
            // m_TitleLabel
            // 
            m_TitleLabel.AutoSize = true;
            m_TitleLabel.Location = new Point(0, 8);
            m_TitleLabel.Margin = new Padding(0);
            m_TitleLabel.Name = "m_TitleLabel";
            m_TitleLabel.Size = new Size(31, 13);
            m_TitleLabel.TabIndex = 0;
            m_TitleLabel.Text = "Filter";
            // 
            // m_HelpAnchor
            // 
            ((Control)m_HelpAnchor).Anchor = AnchorStyles.Left;
            ((Control)m_HelpAnchor).BackColor = Color.Transparent;
            ((Control)m_HelpAnchor).Cursor = Cursors.Hand;
            m_HelpAnchor.HelpSource = null;
            ((Control)m_HelpAnchor).Location = new Point(31, 8);
            ((Control)m_HelpAnchor).Margin = new Padding(0);
            ((Control)m_HelpAnchor).MaximumSize = new Size(16, 16);
            ((Control)m_HelpAnchor).MinimumSize = new Size(16, 16);
            ((Control)m_HelpAnchor).Name = "m_HelpAnchor";
            ((Control)m_HelpAnchor).Padding = new Padding(0, 1, 0, 0);
            ((Control)m_HelpAnchor).Size = new Size(16, 16);
            ((Control)m_HelpAnchor).TabIndex = 1;
            // 
            // m_HideFilterPanelButton
            // 
            m_HideFilterPanelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_HideFilterPanelButton.FlatAppearance.BorderSize = 0;
            m_HideFilterPanelButton.FlatStyle = FlatStyle.Flat;
            m_HideFilterPanelButton.Image = Properties.Resources.clear_cross_16x16;
            m_HideFilterPanelButton.Location = new Point(206, 0);
            m_HideFilterPanelButton.Margin = new Padding(0);
            m_HideFilterPanelButton.Name = "m_HideFilterPanelButton";
            m_HideFilterPanelButton.Size = new Size(32, 32);
            m_HideFilterPanelButton.TabIndex = 1;
            m_HideFilterPanelButton.UseVisualStyleBackColor = true;
            m_HideFilterPanelButton.Click += m_HideFilterPanelButton_Click;
            // 
            // m_EditFilterRulesLink
            // 
            m_EditFilterRulesLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_EditFilterRulesLink.AutoSize = true;
            m_EditFilterRulesLink.LinkBehavior = LinkBehavior.NeverUnderline;
            m_EditFilterRulesLink.Location = new Point(0, 109);
            m_EditFilterRulesLink.Margin = new Padding(0, 5, 0, 6);
            m_EditFilterRulesLink.Name = "m_EditFilterRulesLink";
            m_EditFilterRulesLink.Size = new Size(111, 13);
            m_EditFilterRulesLink.TabIndex = 3;
            m_EditFilterRulesLink.TabStop = true;
            m_EditFilterRulesLink.Text = "Custom filter rules...";
            m_EditFilterRulesLink.LinkClicked += m_EditFilterRulesLink_LinkClicked;
            // 
            // m_CustomFilterPanel
            // 
            m_CustomFilterPanel.ColumnCount = 4;
            m_CustomFilterPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            m_CustomFilterPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
            m_CustomFilterPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
            m_CustomFilterPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
            m_CustomFilterPanel.Controls.Add(m_FilterComboBox, 0, 0);
            m_CustomFilterPanel.Controls.Add(m_OpenFilterButton, 1, 0);
            m_CustomFilterPanel.Controls.Add(m_DeleteFilterButton, 3, 0);
            m_CustomFilterPanel.Controls.Add(m_SaveFilterButton, 2, 0);
            m_CustomFilterPanel.Location = new Point(3, 69);
            m_CustomFilterPanel.Name = "m_CustomFilterPanel";
            m_CustomFilterPanel.RowCount = 1;
            m_CustomFilterPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            m_CustomFilterPanel.Size = new Size(238, 32);
            m_CustomFilterPanel.TabIndex = 4;
            // 
            // m_FilterComboBox
            // 
            m_FilterComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            m_FilterComboBox.BorderColor = Color.Black;
            m_FilterComboBox.BorderStyle = ButtonBorderStyle.Solid;
            m_FilterComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_FilterComboBox.FlatStyle = FlatStyle.Flat;
            m_FilterComboBox.FormattingEnabled = true;
            m_FilterComboBox.Location = new Point(0, 5);
            m_FilterComboBox.Margin = new Padding(0);
            m_FilterComboBox.Name = "m_FilterComboBox";
            m_FilterComboBox.Size = new Size(133, 21);
            m_FilterComboBox.TabIndex = 0;
            m_FilterComboBox.SelectedIndexChanged += m_FilterComboBox_SelectedIndexChanged;
            // 
            // m_OpenFilterButton
            // 
            m_OpenFilterButton.Anchor = AnchorStyles.None;
            m_OpenFilterButton.FlatAppearance.BorderSize = 0;
            m_OpenFilterButton.FlatStyle = FlatStyle.Flat;
            m_OpenFilterButton.Image = Properties.Resources.folder_open_24x24;
            m_OpenFilterButton.Location = new Point(138, 4);
            m_OpenFilterButton.Margin = new Padding(0);
            m_OpenFilterButton.Name = "m_OpenFilterButton";
            m_OpenFilterButton.Size = new Size(24, 24);
            m_OpenFilterButton.TabIndex = 0;
            m_OpenFilterButton.UseVisualStyleBackColor = true;
            m_OpenFilterButton.Click += m_OpenFilterButton_Click;
            // 
            // m_DeleteFilterButton
            // 
            m_DeleteFilterButton.Anchor = AnchorStyles.None;
            m_DeleteFilterButton.FlatAppearance.BorderSize = 0;
            m_DeleteFilterButton.FlatStyle = FlatStyle.Flat;
            m_DeleteFilterButton.Image = Properties.Resources.icon_24_delete;
            m_DeleteFilterButton.Location = new Point(210, 4);
            m_DeleteFilterButton.Margin = new Padding(0);
            m_DeleteFilterButton.Name = "m_DeleteFilterButton";
            m_DeleteFilterButton.Size = new Size(20, 24);
            m_DeleteFilterButton.TabIndex = 2;
            m_DeleteFilterButton.UseVisualStyleBackColor = true;
            m_DeleteFilterButton.Click += m_DeleteFilterButton_Click;
            // 
            // m_SaveFilterButton
            // 
            m_SaveFilterButton.Anchor = AnchorStyles.None;
            m_SaveFilterButton.FlatAppearance.BorderSize = 0;
            m_SaveFilterButton.FlatStyle = FlatStyle.Flat;
            m_SaveFilterButton.Image = Properties.Resources.save_24x24;
            m_SaveFilterButton.Location = new Point(173, 4);
            m_SaveFilterButton.Margin = new Padding(0);
            m_SaveFilterButton.Name = "m_SaveFilterButton";
            m_SaveFilterButton.Size = new Size(24, 24);
            m_SaveFilterButton.TabIndex = 1;
            m_SaveFilterButton.UseVisualStyleBackColor = true;
            m_SaveFilterButton.Click += m_SaveFilterButton_Click;
            // 
            // m_RightLinePanel
            // 
            m_RightLinePanel.BackColor = Color.DodgerBlue;
            m_RightLinePanel.Dock = DockStyle.Right;
            m_RightLinePanel.Location = new Point(244, 0);
            m_RightLinePanel.Margin = new Padding(0);
            m_RightLinePanel.Name = "m_RightLinePanel";
            m_RightLinePanel.Size = new Size(3, 618);
            m_RightLinePanel.TabIndex = 1;
            // 
            // FilterChooserControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(m_BackPanel);
            Controls.Add(m_RightLinePanel);
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Margin = new Padding(0);
            Name = "FilterChooserControl";
            Size = new Size(247, 618);
            m_BackPanel.ResumeLayout(false);
            m_MainTableLayoutPanel.ResumeLayout(false);
            m_MainTableLayoutPanel.PerformLayout();
            m_ObjectExcludedTableLayoutPanel.ResumeLayout(false);
            m_ObjectExcludedTableLayoutPanel.PerformLayout();
            m_ObjectTypesPanel.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel2.PerformLayout();
            m_CustomFilterPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Passes every member to the wrapped filter; ToString returns DisplayName, which the
        /// drop-down shows and ExpandDropDownWidthToFitFilterNames measures. New wrappers are made
        /// on every LoadFilters call.
        /// </summary>
        class FilterWrapper : IFilter
        {
            private readonly IFilter m_Filter;

            private FilterWrapper(IFilter filter)
            {
                m_Filter = filter;
            }

            public string Name => m_Filter.Name;

            public string DisplayName => m_Filter.DisplayName;

            public string Filename => m_Filter.Filename;

            public string ProjectFilename => m_Filter.ProjectFilename;

            public bool CanBeSaved => m_Filter.CanBeSaved;

            public bool CanBeEdited => m_Filter.CanBeEdited;

            public bool CanBeDeleted => m_Filter.CanBeDeleted;
            public bool HasGlobalFilter => m_Filter.HasGlobalFilter;

            public string GlobalFilterDescription => m_Filter.GlobalFilterDescription;

            public IEnumerable<IObjectTypeFilter> ObjectTypeFilters => m_Filter.ObjectTypeFilters;

            public bool IsActive
            {
                get => m_Filter.IsActive;
                set => m_Filter.IsActive = value;
            }

            public bool OnSelected()
            {
                return m_Filter.OnSelected();
            }

            public void OnDeselected()
            {
                m_Filter.OnDeselected();
            }

            public void IncludeObjectType(ObjectType objectType)
            {
                m_Filter.IncludeObjectType(objectType);
            }

            public void ExcludeObjectType(ObjectType objectType)
            {
                m_Filter.ExcludeObjectType(objectType);
            }

            public static FilterWrapper Create(IFilter filter)
            {
                return new FilterWrapper(filter);
            }

            public override string ToString()
            {
                return DisplayName;
            }
        }

        /// <summary>
        /// Keeps one highlighted row by index into a fixed array in the order given, with -1
        /// meaning none. Next from -1 goes to the first row; Previous stops at the first row and
        /// Next at the last, with no wrap-around.
        /// </summary>
        private class ActiveObjectFilterTypes
        {
            private readonly IObjectTypeFilterControl[] m_Controls;

            public ActiveObjectFilterTypes(IEnumerable<IObjectTypeFilterControl> controls)
            {
                m_Controls = controls.ToArray();
            }

            private IObjectTypeFilterControl ActiveFilterControl { get; set; }
            public bool HasFocus => m_Controls.Any(c => c.HasFocus);

            private int m_Index = -1;

            public void Next() 
            {
                if (m_Index >= (m_Controls.Length - 1)) return;
                SetIndex(m_Index + 1);
            }

            public void Previous()
            {
                if (m_Index <= 0) return;
                SetIndex(m_Index - 1);
            }

            /// <summary>
            /// Un-highlights the current row before forgetting it, so no row stays drawn as active.
            /// </summary>
            public void Reset()
            {
                Deactivate();
                m_Index = -1;
                ActiveFilterControl = null;
            }

            public void OnSpace()
            {
                if (ActiveFilterControl != null)
                    ActiveFilterControl.OnSpace();
            }

            public void OnDelete()
            {
                if (ActiveFilterControl != null)
                    ActiveFilterControl.OnDelete();
            }

            public void OnEnter()
            {
                if (ActiveFilterControl != null)
                    ActiveFilterControl.OnEnter();
            }

            /// <summary>
            /// Highlights the first row whose description equals the one given; with no match the
            /// highlight is unchanged.
            /// </summary>
            public void Select(IObjectTypeDescription objectType)
            {
                for (var i = 0; i < m_Controls.Length; i++)
                {
                    if (m_Controls[i].ObjectTypeDescription == objectType)
                    {
                        SetIndex(i);
                        break;
                    }
                }
            }

            /// <summary>
            /// Same index does nothing; otherwise the old row is un-highlighted before the new one
            /// is highlighted. Callers keep the index in range.
            /// </summary>
            private void SetIndex(int newIndex)
            {
                if (newIndex == m_Index) return;

                Deactivate();
                m_Index = newIndex;
                ActiveFilterControl = m_Controls[m_Index];
                Activate();
            }

            private void Activate()
            {
                if (ActiveFilterControl != null)
                    ActiveFilterControl.SetActive(true);
            }

            private void Deactivate()
            {
                if (ActiveFilterControl != null)
                    ActiveFilterControl.SetActive(false);
            }
        }
        
    }
}
