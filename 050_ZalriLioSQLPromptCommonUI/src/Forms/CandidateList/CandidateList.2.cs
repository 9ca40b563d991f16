/*
 * Shows a borderless popup beside the editor caret that lists the suggestions returned by a
 * PromptEngineEmulator, narrowed by the category chosen in a row of tabs and a drop-down filter
 * menu. A caller shows it with ShowCandidateList, which restores any saved size, pulls the current
 * suggestions through SuggestionsChanged into the inner CandidateListBox, places the window with
 * native calls that do not activate it, and starts a timer that later opens an object-definition
 * popup next to the highlighted item. Keyboard and selection calls are forwarded to the list box,
 * while its scroll, check and completion events flow back here to move the side popups, update the
 * column-count tooltip and raise CompleteCandidate. The caret position, the visible flag, the
 * owner-name column width and the last seen filter start index are shared across these paths, so
 * the window can be moved again and the filter tab reset when the typed word changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.ToolTips;
using ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation;
using ZalriLio.SQLPrompt.CommonUI.Forms.TooltipPopup;
using ZalriLio.SQLPrompt.CommonUI.Hooks;
using ZalriLio.SQLPrompt.CommonUI.Properties;
using ZalriLio.SQLPrompt.CommonUI.Transparency;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Format;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList
{
    /// <summary>
    /// A form showing the list of suggestions the engine has found.
    /// </summary>
    public class CandidateList :
        Form,
        ICandidateList,
        ITransparentEnabledControl
    {
        /// <summary>
        /// Setting of the _candidateListInfo field, which determines the default candidate list filter
        /// that appears in the drop-down tab.
        /// </summary>
        private readonly CandidateListInfo _candidateListInfo = CandidateListInfo.AllSuggestionsFilter;

        /// <summary>
        /// The <see cref="PromptEngineEmulator"/> instance for this candidate list.
        /// </summary>
        private readonly PromptEngineEmulator _sqlPromptEngine;

        /// <summary>
        /// The UI options needed by the candidate list, its filters and tooltips.
        /// </summary>
        private readonly IUIOptions _uIOptions;

        /// <summary>
        /// The window that actually has the focus.
        /// </summary>
        private readonly IFocusableWindow _parentWindow;

        /// <summary>
        /// A popup window showing information about the selected object.
        /// </summary>
        private readonly ObjectDefinitionBox _schemaInformationForm;
        /// <summary>
        /// A popup window with the number of columns selected by the select all button.
        /// </summary>
        private readonly TooltipForm _selectedColumnTooltip;

        /// <summary>
        /// Tab whose text and Tag follow the filter last chosen from FilterMenu; it sits at index 1
        /// of FilterTabs and is the one SetFilterTab selects.
        /// </summary>
        private readonly MiniTab _dropDownTab;

        /// <summary>
        /// Tab at index 0 of FilterTabs for the column picker; its Area drives where the column
        /// picker tips and the unavailable tooltip appear.
        /// </summary>
        private readonly MiniTab _columnTab;

        /// <summary>
        /// Raised when the list box reports that the current candidate should be completed.
        /// </summary>
        public event EventHandler CompleteCandidate;

        /// <summary>
        /// Last position and size passed to SetWindowPos; -1 ensures the first SetCandidateListPos
        /// call always reaches the native call.
        /// </summary>
        private int _lastSetX = -1;
        private int _lastSetY = -1;
        private int _lastSetWidth = -1;
        private int _lastSetHeight = -1;

        /// <summary>
        /// Caret position and line height from the last MoveCandidateList call, kept so the window
        /// can be placed again when the owner-name column width changes.
        /// </summary>
        private int _caretX;
        private int _caretY;
        private int _lineHeight;

        /// <summary>
        /// Set by ShowCandidateList and cleared by HideCandidateList; it gates repositioning, the
        /// schema panel timer, the tips and refreshes from tab changes.
        /// </summary>
        private bool _visible;

        /// <summary>
        /// Width last given to the list box for the owner-name column; 0 disables the
        /// expand/contract button.
        /// </summary>
        private int _ownerWidth;
        private IContainer components;
        private CandidateListBox _candidateListBox;
        private TableLayoutPanel tableLayoutPanel1;
        private Toolbar toolbar1;
        private TableLayoutPanel tableLayoutPanel2;
        private SizeGrip sizeGrip1;
        private FlatButton _expandContractButton;
        private MiniTabSelector FilterTabs;
        private ContextMenuStrip FilterMenu;
        private Toolbar ColumnPickerToolbar;
        private TableLayoutPanel tableLayoutPanel3;
        private FlatButton _selectAllButton;
        private Timer _schemaPanelTimer;
        private ToolTipTarget _switchToColumnPickerTipTarget;
        private ToolTipTarget _columnPickerTip;
        private CheckBoxWithoutFocus SortOrderCheckBox;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel4;
        private LinkLabel linkLabel1;
        private PictureBox pictureBox1;
        private ToolTip objectOwnerToolTip;
        private ToolTip columnPickerUnavailableToolTip;
        /// <summary>
        /// FilterStartIndex seen by the last SuggestionsChanged call; -1 after hiding, so the next
        /// call treats the suggestions as new and resets the filter tab.
        /// </summary>
        private int _lastIndex = -1;

        /// <summary>
        /// Builds only the designer controls; the engine, options and filters are wired in by the
        /// other constructor.
        /// </summary>
        public CandidateList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here: controls from this() must exist before the list box is initialised,
        /// the tabs are created, and UpdateSchemaNames measures text with them.
        /// </summary>
        public CandidateList(
            PromptEngineEmulator engine,
            IUIOptions uiOptions,
            IFocusableWindow parentWindow,
            IConnectionCreator connectionCreator,
            IFormatterFactory formatterFactory)
            : this()
        {
            // The engine and options are dereferenced by almost every method, so they are rejected
            // up front; the parent window is not checked.
            _sqlPromptEngine = engine ?? throw new ArgumentNullException("engine");
            _uIOptions = uiOptions ?? throw new ArgumentNullException("uiOptions");
            _parentWindow = parentWindow;
            // Reading Handle creates the form's window handle so it can be given to the definition
            // popup.
            _schemaInformationForm = new ObjectDefinitionBox(_uIOptions, Handle, enableIntellisenseColoring: true,
                connectionCreator);
            _candidateListBox.Initialise(_uIOptions, formatterFactory);
            _selectedColumnTooltip = new TooltipForm();

            TransparencyManager.RegisterControls(this);

            FilterMenu.ImageScalingSize = DrawingUtils.ScaleForDpi(new Size(16, 16));

            // Each menu item carries its CandidateListInfo in Tag, which OnDropDownItemClick and
            // EnableDisableFilters read back.
            foreach (var listInfo in CandidateListInfo.GetFilters())
            {
                var item =
                    new ToolStripMenuItem(listInfo.Description, listInfo.NormalImage) { Tag = listInfo };
                item.Click += OnDropDownItemClick;
                FilterMenu.Items.Add(item);
            }

            _columnTab = new MiniTab { Text = CandidateListInfo.ColumnPickerFilter.Description, Tag = CandidateListInfo.ColumnPickerFilter };
            _dropDownTab = new MiniTab { Text = _candidateListInfo.Description, Tag = _candidateListInfo, DropDownMenu = FilterMenu };
            FilterTabs.Tabs.Add(_columnTab);
            FilterTabs.Tabs.Add(_dropDownTab);
            // Index 1 is the drop-down tab, so the list opens on the default filter rather than
            // the column picker.
            FilterTabs.SelectedTabIndex = 1;

            WindowHooks.Instance.RegisterMouseWheelControl(this);

            _columnPickerTip.Html = Resources.SPT_IH_ColumnPickerShortcuts;
            _switchToColumnPickerTipTarget.Html = Resources.SPT_IH_SwitchToColumnPickerShortcut;

            // The check box reads as table order, so it is the inverse of the alphabetical option;
            // the handler is called directly because setting Checked raises CheckedChanged only
            // when the value changes, and the list box must be synced either way.
            SortOrderCheckBox.Checked = !_uIOptions.CandidateListOrderColumnsAlphabetically;
            OnSortOrderCheckBoxCheckedChanged(this, EventArgs.Empty);

            // The owner-name tooltip is shown whenever the pointer is over the button and dropped
            // when it leaves.
            _expandContractButton.MouseEnter += (a, b) =>
            {
                this.objectOwnerToolTip.ShowAlways = true;
            };

            _expandContractButton.MouseLeave += (a, b) =>
            {
                this.objectOwnerToolTip.ShowAlways = false;
            };
            // This tooltip only becomes active through ShowToolTips when the column tab is
            // disabled, and it shows only while the pointer is inside the column tab's area.
            this.columnPickerUnavailableToolTip.SetToolTip(this.FilterTabs, "The Column Picker is only available:" +
                "\n- after a SELECT statement with a completed FROM clause" +
                "\n- after an ORDER BY or GROUP BY clause ");

            this.FilterTabs.MouseLeave += (a, b) =>
            {
                this.columnPickerUnavailableToolTip.ShowAlways = false;
            };

            this.FilterTabs.MouseMove += (sender, e) =>
            {
                this.columnPickerUnavailableToolTip.ShowAlways = _columnTab.Area.Contains(e.Location);
            };

            UpdateSchemaNames();

            UpdateExpandContractButton();
        }

        /// <summary>
        /// Besides the designer components, the two popups created in the constructor are owned
        /// here and disposed with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                _schemaInformationForm.Dispose();
                _selectedColumnTooltip.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs through ErrorReporter.Do so a failure in the menu click is handled there; the
        /// clicked item's Tag is the filter to apply.
        /// </summary>
        private void OnDropDownItemClick(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                var listInfo = (CandidateListInfo)((ToolStripMenuItem)sender).Tag;
                SelectCandidateListInfo(listInfo);
            });
        }

        /// <summary>
        /// Switches the drop-down tab to the filter and reloads the list with it.
        /// </summary>
        private void SelectCandidateListInfo(CandidateListInfo listInfo)
        {
            SetFilterTab(listInfo);
            SuggestionsChanged();
        }

        /// <summary>
        /// Only the drop-down tab is retargeted; the column tab keeps its fixed column picker
        /// filter.
        /// </summary>
        private void SetFilterTab(CandidateListInfo listInfo)
        {
            if (listInfo == null)
            {
                throw new ArgumentNullException("listInfo");
            }

            _dropDownTab.Text = listInfo.Description;
            _dropDownTab.Tag = listInfo;
            FilterTabs.SelectedTab = _dropDownTab;
        }

        public void MoveFilterDown()
        {
            MoveFilterDown(1);
        }

        public void MoveFilterUp()
        {
            MoveFilterDown(-1);
        }

        /// <summary>
        /// Steps through the filters that are available for the current suggestions, wrapping with
        /// MathsUtils.Mod over their count; with five filters and the current one at index 4, a
        /// delta of 1 asks for Mod(5, 5). If the current filter is not in the list, IndexOf gives
        /// -1 and the step starts from there.
        /// </summary>
        private void MoveFilterDown(int delta)
        {
            var filters = CandidateListInfo.GetAvailableFilters(_sqlPromptEngine.GetSuggestions());
            var currentFilter = (CandidateListInfo)_dropDownTab.Tag;
            var currentIndex = filters.IndexOf(currentFilter);
            var newIndex = MathsUtils.Mod(currentIndex + delta, filters.Count);
            var newFilter = filters[newIndex];
            SelectCandidateListInfo(newFilter);
        }

        /// <summary>
        /// Sizes the owner-name column from the widest visible schema name plus a dot, adding 10
        /// pixels of room, within a floor and a ceiling. With a scale where ScaleForDpi(40) is 40
        /// and ScaleForDpi(100) is 100: a name measuring 22 gives 32 and the floor of 40 wins; one
        /// measuring 150 gives 160 and is capped at 100.
        /// </summary>
        private void UpdateSchemaNames()
        {
            // In the column picker the floor is 0, so with no schema names the width stays 0 and
            // the expand/contract button is disabled.
            var width = ShowingColumnPicker ? 0 : DrawingUtils.ScaleForDpi(40);
            var visibleSchemas = _candidateListBox.GetVisibleSchemas();
            using (var graphics = Graphics.FromHwnd(Handle))
            {
                foreach (var schemaName in
                    visibleSchemas)
                {
                    const TextFormatFlags Flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
                                                  TextFormatFlags.Right | TextFormatFlags.NoPadding;
                    width = Math.Max(TextRenderer.MeasureText(graphics, schemaName + ".", _candidateListBox.Font,
                        TextDrawingUtils.MaxSize, Flags).Width + 10, width);
                }
            }
            width = Math.Min(width, DrawingUtils.ScaleForDpi(100));
            // A new width is pushed to the list box, and the window is placed again only when
            // prefixes are shown and the list is visible, since the left edge depends on the text
            // offset.
            if (width != _ownerWidth)
            {
                _candidateListBox.OwnerWidth = width;
                if (_uIOptions.ShowSchemaPrefixes && _visible)
                {
                    MoveCandidateList(_caretX, _caretY, _lineHeight);
                }
                _ownerWidth = width;
            }
            UpdateExpandContractButton();
        }

        /// <summary>
        /// The button is enabled only when there is an owner-name column to show or hide; its text
        /// and tooltip follow the ShowSchemaPrefixes option.
        /// </summary>
        private void UpdateExpandContractButton()
        {
            _expandContractButton.Enabled = _ownerWidth > 0;
            _expandContractButton.Text = _uIOptions.ShowSchemaPrefixes ? "3" : "4";
            objectOwnerToolTip.SetToolTip(_expandContractButton, _uIOptions.ShowSchemaPrefixes ? "Hide owner names" : "Show owner names");
        }

        /// <summary>
        /// Draws a separator line along the top edge of the bottom toolbar.
        /// </summary>
        private void OnToolbarPaint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(SystemPens.ControlDark, ClientRectangle.Left, ClientRectangle.Top,
                ClientRectangle.Right, ClientRectangle.Top);
        }

        /// <summary>
        /// A saved size is applied only if it is more than a third of the current size; with a
        /// width of 253, a saved width of 80 is ignored because 80 is not above 84. The saved
        /// column divider is restored only together with the height.
        /// </summary>
        public void ShowCandidateList(int x, int y, int lineHeight)
        {
            // make window the right size
            if (_uIOptions.CandidateListSaveSizeBetweenSessions)
            {
                if (_uIOptions.CandidateListWidth > Width / 3)
                {
                    Width = _uIOptions.CandidateListWidth;
                }

                if (_uIOptions.CandidateListHeight > Height / 3)
                {
                    Height = _uIOptions.CandidateListHeight;
                    _candidateListBox.ColumnDivider = _uIOptions.CandidateListColumnDivider;
                }
            }

            // Suggestions are loaded before moving, so the width used for placement already
            // includes any new owner-name column.
            SuggestionsChanged();

            MoveCandidateList(x, y, lineHeight);

            // SW_SHOWNA shows the window without activating it.
            Native.ShowWindow(Handle, ShowWindowCmd.SW_SHOWNA);
            _parentWindow.SetChildWindow(this);
            _visible = true;

            // _visible must already be true here, as both the timer reset and the tips check it.
            ResetSchemaInformationFormTimer();

            ShowToolTips();
        }

        /// <summary>
        /// Saves the current size and divider when saving is enabled, then hides the window and
        /// both side popups.
        /// </summary>
        public void HideCandidateList()
        {
            if (_uIOptions.CandidateListSaveSizeBetweenSessions)
            {
                _uIOptions.CandidateListWidth = Width;
                _uIOptions.CandidateListHeight = Height;
                _uIOptions.CandidateListColumnDivider = _candidateListBox.ColumnDivider;
                _uIOptions.SaveOptions();
            }

            Native.ShowWindow(Handle, ShowWindowCmd.SW_HIDE);
            _schemaInformationForm.HideSchemaInformationForm();
            _selectedColumnTooltip.HideTooltip();
            _visible = false;
            // Resetting the index makes the next SuggestionsChanged restore the default filter
            // tab.
            _lastIndex = -1;
            _candidateListBox.OnHide();

            // With _visible false this only hides both tips.
            ShowToolTips();
        }

        /// <summary>
        /// Places both tips under the column tab, using the tab's Area plus the FilterTabs offset
        /// inside the toolbar, and shows each only when the options allow it and the matching mode
        /// is active.
        /// </summary>
        private void ShowToolTips()
        {
            if (_visible)
            {
                var baseX = _columnTab.Area.Location.X + _columnTab.Area.Width;
                var y = _columnTab.Area.Location.Y + _columnTab.Area.Height;

                _switchToColumnPickerTipTarget.Location = new Point(baseX + FilterTabs.Location.X, y);

                var columnPickerX = baseX - _columnTab.Area.Width / 2;
                _columnPickerTip.Location = new Point(columnPickerX + FilterTabs.Location.X, y);

                _switchToColumnPickerTipTarget.TipVisible = AllowedToShowSwitchToColumnPickerTip && _columnTab.Enabled && !ShowingColumnPicker;
                _columnPickerTip.TipVisible = AllowedToShowColumnPickerTip && ShowingColumnPicker;
                this.columnPickerUnavailableToolTip.Active = !_columnTab.Enabled;
            }
            else
            {
                _switchToColumnPickerTipTarget.TipVisible = false;
                _columnPickerTip.TipVisible = false;
            }
        }

        /// <summary>
        /// True when the selected tab is the column tab.
        /// </summary>
        public bool ShowingColumnPicker
        {
            get { return (this.FilterTabs.SelectedTab as MiniTab == _columnTab); }
        }

        private bool ShowingObjectDefinitionBox
        {
            get { return this._schemaInformationForm.Visible; }
        }

        /// <summary>
        /// Hides the list when the window is told to hide for the reason given below, and answers
        /// mouse activation itself.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0018) // WM_SHOWWINDOW
            {
                if (m.LParam.ToInt32() == 1)
                {
                    /* The parent window is closing or being minimised. Hide */
                    HideCandidateList();
                }

                // now get base to process the message
                base.WndProc(ref m);
                return;
            }

            // The message is answered with a fixed result and the base handler is skipped
            // entirely.
            if (m.Msg == 0x0021) // WM_MOUSEACTIVATE
            {
                m.Result = new IntPtr(3);
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// The navigation and selection members below forward straight to the list box.
        /// </summary>
        public void MoveUp()
        {
            _candidateListBox.MoveUp();
        }

        public void MoveDown()
        {
            _candidateListBox.MoveDown();
        }

        public void MovePageUp()
        {
            _candidateListBox.MovePageUp();
        }

        public void MovePageDown()
        {
            _candidateListBox.MovePageDown();
        }

        public void MoveHome()
        {
            _candidateListBox.MoveHome();
        }

        public void MoveEnd()
        {
            _candidateListBox.MoveEnd();
        }

        public ICandidate GetSelectedItem()
        {
            return _candidateListBox.GetCurrentItem();
        }

        public int GetSelectedItemIndex()
        {
            return _candidateListBox.CurrentItemIndex;
        }

        /// <summary>
        /// Walks the tabs from the selected one, selecting each enabled tab it meets; the selected
        /// index is re-read on each pass. With two tabs, both enabled and index 1 selected, the
        /// first pass keeps 1 and the second moves to Mod(2, 2), so it returns true; if the other
        /// tab is disabled nothing changes and it returns false.
        /// </summary>
        public bool MoveFilterRight()
        {
            var tabIndex = FilterTabs.SelectedTabIndex;

            for (var index = 0; index < FilterTabs.Tabs.Count; index++)
            {
                var nextIndex = MathsUtils.Mod(FilterTabs.SelectedTabIndex + index, FilterTabs.Tabs.Count);
                if (FilterTabs.Tabs[nextIndex].Enabled)
                    FilterTabs.SelectedTabIndex = nextIndex;
            }

            return tabIndex != FilterTabs.SelectedTabIndex;
        }

        /// <summary>
        /// Mirror of MoveFilterRight, stepping through the tabs in the other direction from the
        /// selected one.
        /// </summary>
        public bool MoveFilterLeft()
        {
            var tabIndex = FilterTabs.SelectedTabIndex;

            for (var index = 0; index < FilterTabs.Tabs.Count; index++)
            {
                var nextIndex = MathsUtils.Mod(FilterTabs.SelectedTabIndex - index, FilterTabs.Tabs.Count);
                if (FilterTabs.Tabs[nextIndex].Enabled)
                    FilterTabs.SelectedTabIndex = nextIndex;
            }

            return tabIndex != FilterTabs.SelectedTabIndex;
        }

        private void SelectAll()
        {
            _candidateListBox.SelectAll();
        }

        public bool IsMultiSelect()
        {
            return _candidateListBox.IsMultiSelect;
        }

        public IList<ICandidate> GetSelectedItems()
        {
            return _candidateListBox.GetCheckedItems();
        }

        public void ToggleCheckBoxes()
        {
            _candidateListBox.ToggleCheckBoxes();
        }

        /// <summary>
        /// Aligns the candidate text with the caret by subtracting the list box's text offset, then
        /// keeps the window inside the screen containing the caret. With a screen bottom of 1080,
        /// caret y 900, line height 16 and height 360, 900 + 16 + 360 exceeds 1080, and 900 - 360 =
        /// 540 is below the top, so the list opens above the caret.
        /// </summary>
        public void MoveCandidateList(int x, int y, int lineHeight)
        {
            _caretX = x;
            _caretY = y;
            _lineHeight = lineHeight;

            // find the available area
            var screen = Screen.FromPoint(new Point(x, y));

            // make sure left side is on screen, remembering the X offset of the text
            var left = _caretX - 1 - _candidateListBox.CandidateTextOffset;
            if (left + Width > screen.Bounds.Right)
            {
                left = screen.Bounds.Right - Width;
            }

            // Checked after the right-edge clamp, so on a screen narrower than the window the left
            // edge wins.
            if (left < screen.Bounds.Left)
            {
                left = screen.Bounds.Left;
            }

            if (_caretY + lineHeight + Height > screen.Bounds.Bottom)
            {
                // check whether whether can fit above
                if (_caretY - Height > screen.Bounds.Top)
                {
                    SetCandidateListPos(left, _caretY - Height, Width, Height);
                }
                else
                {
                    // If it fits neither above nor below, it still goes below the line.
                    SetCandidateListPos(left, _caretY + lineHeight, Width, Height);
                }
            }
            else
            {
                SetCandidateListPos(left, _caretY + lineHeight, Width, Height);
            }

            UpdateSchemaPanelPosition();
        }

        /// <summary>
        /// Skips SetWindowPos when nothing changed since the last call; SWP_NOACTIVATE keeps the
        /// window from taking activation when moved.
        /// </summary>
        private void SetCandidateListPos(int x, int y, int width, int height)
        {
            if (x == _lastSetX && y == _lastSetY && width == _lastSetWidth && height == _lastSetHeight)
            {
                return;
            }

            Native.SetWindowPos(Handle, HWNDConstant.HWND_TOP, x, y, width, height, SWPConstant.SWP_NOACTIVATE);

            _lastSetX = x;
            _lastSetY = y;
            _lastSetWidth = width;
            _lastSetHeight = height;
        }

        private void OnCandidateListBoxScrolled(object sender, EventArgs e)
        {
            UpdateSchemaPanelPosition();
        }

        /// <summary>
        /// Each change of highlighted item hides the definition popup and restarts the delay;
        /// turning the timer off before on restarts its count.
        /// </summary>
        private void ResetSchemaInformationFormTimer()
        {
            if (_visible && _uIOptions.ShowSchemaPanel)
            {
                _schemaInformationForm.HideSchemaInformationForm();
                _schemaPanelTimer.Enabled = false;
                _schemaPanelTimer.Interval = _uIOptions.SchemaPanelDelayMilliseconds;
                _schemaPanelTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Shows the definition popup for the highlighted item, offering positions just right and
        /// just left of the list, with its title centred on the item's row.
        /// </summary>
        private void ShowSchemaInformationForm()
        {
            if (!_uIOptions.ShowSchemaPanel)
            {
                return;
            }

            if (!_visible)
            {
                return;
            }

            var currentItem = _candidateListBox.GetCurrentItem();

            if (currentItem == null)
            {
                _schemaInformationForm.HideSchemaInformationForm();
                return;
            }

            var y = _candidateListBox.GetCurrentItemY();

            if (_schemaInformationForm.HaveInformationForInCandidateList(currentItem))
            {
                _schemaInformationForm.ShowSchemaInformationForm(
                    currentItem,
                    Right + 1,
                    Left - 1, y + _candidateListBox.ItemHeight / 2 -
                    _schemaInformationForm.TitleCentreOffset);
            }
            else
            {
                _schemaInformationForm.HideSchemaInformationForm();
            }
        }

        /// <summary>
        /// Hides the definition popup when the centre of the highlighted row is outside the list
        /// box's visible client area in screen coordinates, and otherwise moves it to follow the
        /// row.
        /// </summary>
        private void UpdateSchemaPanelPosition()
        {
            try
            {
                var y = _candidateListBox.GetCurrentItemY();
                var centre = y + _candidateListBox.ItemHeight / 2;
                if (centre < _candidateListBox.PointToScreen(_candidateListBox.ClientRectangle.Location).Y ||
                    centre >= _candidateListBox.PointToScreen(new Point(0, _candidateListBox.ClientRectangle.Bottom)).Y)
                {
                    _schemaInformationForm.HideSchemaInformationForm();
                }
                else
                {
                    _schemaInformationForm.MoveSchemaInformationForm(Right + 1, Left - 1,
                        centre - _schemaInformationForm.TitleCentreOffset);
                }
                _selectedColumnTooltip.MoveTooltip(Right + 1, Left - 1, Top, 0);
                ShowToolTips();
            }
            catch (Exception e)
            {
                ErrorReporter.SendErrorWithRateLimit("Failed to update schema panel position", e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (Visible)
            {
                UpdateSchemaPanelPosition();
            }
        }

        /// <summary>
        /// With the list box disabled every filter is off. Otherwise a tab stays enabled if its
        /// filter has candidates, or if it is a multi-select filter while items are checked, so the
        /// column picker stays reachable with checked items; menu items only look at candidates.
        /// </summary>
        private void EnableDisableFilters()
        {
            if (!_candidateListBox.Enabled)
            {
                FilterMenu.Enabled = false;
                FilterTabs.Enabled = false;
                foreach (var miniTab in FilterTabs.Tabs)
                {
                    miniTab.Enabled = false;
                }
            }
            else
            {
                FilterMenu.Enabled = true;
                FilterTabs.Enabled = true;
                var suggestions = _sqlPromptEngine.GetSuggestions();
                foreach (var obj in FilterTabs.Tabs)
                {
                    var tab = (MiniTab)obj;
                    var listInfo = (CandidateListInfo)tab.Tag;
                    tab.Enabled = listInfo.HaveCandidates(suggestions) || (listInfo.IsMultiSelect && _candidateListBox.CheckedItemsCount > 0);
                }
                foreach (var obj in FilterMenu.Items)
                {
                    var item = (ToolStripMenuItem)obj;
                    var listInfo = (CandidateListInfo)item.Tag;
                    item.Enabled = listInfo.HaveCandidates(suggestions);
                }
            }
        }

        /// <summary>
        /// Reloads the list for the selected tab's filter. A new FilterStartIndex means a new word
        /// is being typed, so the filter tab returns to the default and the list box is told to
        /// replace its candidates.
        /// </summary>
        public void SuggestionsChanged()
        {
            EnableDisableFilters();

            var suggestions = _sqlPromptEngine.GetSuggestions();

            var filter = suggestions.Filter;
            var newIndex = suggestions.FilterStartIndex;

            var replaceCandidates = (newIndex != _lastIndex);
            // _lastIndex is updated before SetFilterTab, so if the tab change re-enters this
            // method through OnFilterTabsSelectedTabChanged, the nested call sees no index change.
            _lastIndex = newIndex;
            if (replaceCandidates)
            {
                SetFilterTab(_candidateListInfo);
            }

            var listInfo = (CandidateListInfo)FilterTabs.SelectedTab.Tag;
            if (listInfo == null)
            {
                return;
            }

            _candidateListBox.ChangeCandidateLists(filter, listInfo.GetCandidateLists(suggestions), listInfo, replaceCandidates);

            UpdateSchemaNames();

            _candidateListBox.Refresh();

            ResetSchemaInformationFormTimer();

            ShowToolTips();
        }

        /// <summary>
        /// Empties the list with the default filter and an empty filter text, without touching the
        /// tabs.
        /// </summary>
        public void ClearSuggestions()
        {
            _candidateListBox.ChangeCandidateLists(string.Empty, Enumerable.Empty<ICandidate>(), _candidateListInfo, true);
            _candidateListBox.Refresh();
        }

        /// <summary>
        /// Reloads with the default filter regardless of the selected tab, always replacing the
        /// candidates; nothing happens while hidden.
        /// </summary>
        public void ChangedDatabase()
        {
            if (_visible)
            {
                var suggestions = _sqlPromptEngine.GetSuggestions();
                _candidateListBox.ChangeCandidateLists(suggestions.Filter, _candidateListInfo.GetCandidateLists(suggestions), _candidateListInfo, true);

                UpdateSchemaNames();

                _candidateListBox.Refresh();
                ResetSchemaInformationFormTimer();
            }
        }

        internal void UpdateFont(Font font)
        {
            _candidateListBox.UpdateFont(font);
            _schemaInformationForm.UpdateFont(font);
        }

        /// <summary>
        /// Draws a one-pixel border; the width and height are reduced by 1 so the right and bottom
        /// lines fall inside the client area, around the layout panel placed at (1, 1).
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.None;

            e.Graphics.DrawRectangle(SystemPens.ControlDark, ClientRectangle.X, ClientRectangle.Y,
                ClientRectangle.Width - 1, ClientRectangle.Height - 1);
        }

        /// <summary>
        /// Grows the window by the owner-name width when prefixes are turned on and shrinks it by
        /// the same amount when turned off; a width of 60 takes 300 to 360 and back. The width is
        /// recomputed before growing, and the window is placed again because it got wider.
        /// </summary>
        private void OnExpandContractButtonClick(object sender, EventArgs e)
        {
            _uIOptions.ShowSchemaPrefixes = !_uIOptions.ShowSchemaPrefixes;

            if (_uIOptions.ShowSchemaPrefixes)
            {
                UpdateSchemaNames();
                Width += _ownerWidth;
                MoveCandidateList(_caretX, _caretY, _lineHeight);
            }
            else
            {
                Width -= _ownerWidth;
            }

            UpdateExpandContractButton();

            _candidateListBox.Invalidate();
        }

        /// <summary>
        /// The column picker toolbar is shown only for filters grouped by column; the list reloads
        /// only while visible.
        /// </summary>
        private void OnFilterTabsSelectedTabChanged(object sender, EventArgs e)
        {
            var selectedTab = FilterTabs.SelectedTab;

            var listInfo = selectedTab?.Tag as CandidateListInfo;
            ColumnPickerToolbar.Visible = listInfo != null && listInfo.CandidateListFilterGrouping == CandidateListGrouping.Column;

            if (_visible)
            {
                SuggestionsChanged();
            }
        }

        private void OnCandidateListBoxCompleteCandidate(object sender, EventArgs e)
        {
            OnCompleteCandidate();
        }

        private void OnCandidateListBoxChangedCandidate(object sender, ChangedCandidateEventArgs e)
        {
            ResetSchemaInformationFormTimer();
        }

        /// <summary>
        /// The timer acts as a one-shot delay: it stops itself before showing the popup.
        /// </summary>
        private void OnSchemaPanelTimerTick(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                _schemaPanelTimer.Enabled = false;
                ShowSchemaInformationForm();
            });
        }

        /// <summary>
        /// Select All is checked only when every checkable item is checked; with 3 checked the
        /// tooltip reads "3 columns selected", and with none it is hidden.
        /// </summary>
        private void OnCandidateListBoxCheckedItemsChanged(object sender, EventArgs e)
        {
            _selectAllButton.Checked = _candidateListBox.CheckedItemsCount == _candidateListBox.TotalCheckableItemsCount;
            if (_candidateListBox.CheckedItemsCount > 0)
            {
                var text = string.Format(CultureInfo.CurrentCulture, "{0} columns selected", _candidateListBox.CheckedItemsCount);
                _selectedColumnTooltip.ShowTooltip(text, Right + 1, Left - 1, Top, 0);
            }
            else
            {
                _selectedColumnTooltip.HideTooltip();
            }
        }

        /// <summary>
        /// The button's new checked state decides whether all items are checked or none.
        /// </summary>
        private void OnSelectAllButtonClick(object sender, EventArgs e)
        {
            if (_selectAllButton.Checked)
            {
                _candidateListBox.CheckAll();
            }
            else
            {
                _candidateListBox.CheckNone();
            }
        }

        /// <summary>
        /// The list box and the saved option both get the inverse of the table-order check box.
        /// </summary>
        private void OnSortOrderCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            var value = !SortOrderCheckBox.Checked;
            _candidateListBox.OrderAlphabetically = value;
            _uIOptions.CandidateListOrderColumnsAlphabetically = value;
        }

        /// <summary>
        /// Closing a tip turns its option off, so ShowToolTips stops showing it.
        /// </summary>
        private void OnColumnPickerTipUserRequestedClose(object sender, EventArgs e)
        {
            AllowedToShowColumnPickerTip = false;
        }

        private void OnSwitchToColumnPickerTipTargetUserRequestedClose(object sender, EventArgs e)
        {
            AllowedToShowSwitchToColumnPickerTip = false;
        }

        /// <summary>
        /// Backed by the options object, so a closed tip stays closed wherever those options are
        /// kept.
        /// </summary>
        private bool AllowedToShowColumnPickerTip
        {
            get { return _uIOptions.ShowColumnPickerTip; }
            set { _uIOptions.ShowColumnPickerTip = value; }
        }

        private bool AllowedToShowSwitchToColumnPickerTip
        {
            get { return _uIOptions.ShowSwitchToColumnPickerTip; }
            set { _uIOptions.ShowSwitchToColumnPickerTip = value; }
        }

        /// <summary>
        /// Copy is handled only when the definition popup is showing and it handles the copy
        /// itself.
        /// </summary>
        public bool HandleCopy()
        {
            return ShowingObjectDefinitionBox && _schemaInformationForm.HandleCopy();
        }

        /// <summary>
        /// In the column picker Select All checks every item; otherwise it is passed to the
        /// definition popup if that is showing.
        /// </summary>
        public bool HandleSelectAll()
        {
            if (ShowingColumnPicker)
            {
                SelectAll();
                return true;
            }
            return ShowingObjectDefinitionBox && _schemaInformationForm.HandleSelectAll();
        }

        private void OnLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            WebPageUtils.ShowFeedbackPage(URLResources.CandidateListFeedbackCommand);
        }

        private void OnCompleteCandidate()
        {
            CompleteCandidate?.Invoke(this, EventArgs.Empty);
        }

        public ICandidate GetHighestMatchForFilter(string filter)
        {
            return _candidateListBox.GetHighestMatchForFilter(filter);
        }

        /// <summary>
        /// Lays out four rows: the column picker toolbar, the list box filling the spare height, a
        /// feedback panel in a row of absolute height 0, and a 28-pixel toolbar with the
        /// expand/contract button, filter tabs and size grip.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _candidateListBox = new CandidateListBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1 = new Panel();
            tableLayoutPanel5 = new TableLayoutPanel();
            tableLayoutPanel4 = new TableLayoutPanel();
            linkLabel1 = new LinkLabel();
            pictureBox1 = new PictureBox();
            toolbar1 = new Toolbar();
            _columnPickerTip = new ToolTipTarget();
            _switchToColumnPickerTipTarget = new ToolTipTarget();
            tableLayoutPanel2 = new TableLayoutPanel();
            sizeGrip1 = new SizeGrip();
            _expandContractButton = new FlatButton();
            FilterTabs = new MiniTabSelector();
            ColumnPickerToolbar = new Toolbar();
            tableLayoutPanel3 = new TableLayoutPanel();
            _selectAllButton = new FlatButton();
            SortOrderCheckBox = new CheckBoxWithoutFocus();
            FilterMenu = new ContextMenuStrip(components);
            _schemaPanelTimer = new Timer(components);
            objectOwnerToolTip = new ToolTip(components);
            columnPickerUnavailableToolTip = new ToolTip(components);
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            toolbar1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ColumnPickerToolbar.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(panel1, 0, 2);
            tableLayoutPanel1.Controls.Add(_candidateListBox, 0, 1);
            tableLayoutPanel1.Controls.Add(toolbar1, 0, 3);
            tableLayoutPanel1.Controls.Add(ColumnPickerToolbar, 0, 0);
            tableLayoutPanel1.Location = new Point(1, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 0F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            tableLayoutPanel1.Size = new Size(251, 358);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // panel1
            // 
            panel1.Controls.Add(tableLayoutPanel5);
            panel1.Dock = DockStyle.Fill;
            panel1.ForeColor = SystemColors.ControlText;
            panel1.Location = new Point(0, 310);
            panel1.Margin = new Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new Size(251, 20);
            panel1.TabIndex = 1;
            // 
            // tableLayoutPanel5
            // 
            tableLayoutPanel5.BackColor = SystemColors.ControlDark;
            tableLayoutPanel5.ColumnCount = 1;
            tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel5.Controls.Add(tableLayoutPanel4, 0, 1);
            tableLayoutPanel5.Dock = DockStyle.Fill;
            tableLayoutPanel5.Location = new Point(0, 0);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.RowCount = 2;
            tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
            tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel5.Size = new Size(251, 20);
            tableLayoutPanel5.TabIndex = 1;
            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.BackColor = SystemColors.Info;
            tableLayoutPanel4.ColumnCount = 2;
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel4.Controls.Add(linkLabel1, 1, 0);
            tableLayoutPanel4.Controls.Add(pictureBox1, 0, 0);
            tableLayoutPanel4.Dock = DockStyle.Fill;
            tableLayoutPanel4.ForeColor = SystemColors.ControlText;
            tableLayoutPanel4.Location = new Point(0, 1);
            tableLayoutPanel4.Margin = new Padding(0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 1;
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Absolute, 19F));
            tableLayoutPanel4.Size = new Size(251, 19);
            tableLayoutPanel4.TabIndex = 3;
            // 
            // linkLabel1
            // 
            linkLabel1.AutoSize = true;
            linkLabel1.ForeColor = SystemColors.ActiveCaptionText;
            linkLabel1.LinkBehavior = LinkBehavior.HoverUnderline;
            linkLabel1.LinkColor = Color.Black;
            linkLabel1.Location = new Point(23, 3);
            linkLabel1.Margin = new Padding(3, 3, 3, 0);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new Size(200, 13);
            linkLabel1.TabIndex = 0;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "Bugs? Suggestions? Feedback? Tell us...";
            linkLabel1.LinkClicked += OnLinkLabelLinkClicked;
            // 
            // pictureBox1
            // 
            pictureBox1.Dock = DockStyle.Right;
            pictureBox1.Image = Resources.message1;
            pictureBox1.Location = new Point(4, 3);
            pictureBox1.Margin = new Padding(0, 3, 0, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(16, 16);
            pictureBox1.TabIndex = 1;
            pictureBox1.TabStop = false;
            // 
            // _candidateListBox
            // 
            _candidateListBox.BackColor = SystemColors.Window;
            _candidateListBox.ColumnDivider = 0.5F;
            _candidateListBox.Dock = DockStyle.Fill;
            _candidateListBox.Location = new Point(0, 27);
            _candidateListBox.Margin = new Padding(0);
            _candidateListBox.Name = "_candidateListBox";
            _candidateListBox.OrderAlphabetically = false;
            _candidateListBox.OwnerWidth = 0;
            _candidateListBox.Size = new Size(251, 283);
            _candidateListBox.TabIndex = 0;
            _candidateListBox.ChangedCandidate += OnCandidateListBoxChangedCandidate;
            _candidateListBox.CompleteCandidate += OnCandidateListBoxCompleteCandidate;
            _candidateListBox.Scrolled += OnCandidateListBoxScrolled;
            _candidateListBox.CheckedItemsChanged += OnCandidateListBoxCheckedItemsChanged;
            // 
            // toolbar1
            // 
            toolbar1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            toolbar1.Controls.Add(_columnPickerTip);
            toolbar1.Controls.Add(_switchToColumnPickerTipTarget);
            toolbar1.Controls.Add(tableLayoutPanel2);
            toolbar1.CornerRadius = 0F;
            toolbar1.Dock = DockStyle.Fill;
            toolbar1.Invisible = false;
            toolbar1.Location = new Point(0, 330);
            toolbar1.Margin = new Padding(0);
            toolbar1.Name = "toolbar1";
            toolbar1.Size = new Size(251, 28);
            toolbar1.TabIndex = 1;
            toolbar1.Paint += OnToolbarPaint;
            // 
            // _columnPickerTip
            // 
            _columnPickerTip.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            _columnPickerTip.BeakOffset = 30;
            _columnPickerTip.Html = "";
            _columnPickerTip.Location = new Point(59, 21);
            _columnPickerTip.Name = "_columnPickerTip";
            _columnPickerTip.Size = new Size(1, 1);
            _columnPickerTip.TabIndex = 3;
            _columnPickerTip.TipVisible = false;
            _columnPickerTip.ToolTipStyle = BeakyManualToolTip.Style.UpwardsBeak;
            _columnPickerTip.UserRequestedClose += OnColumnPickerTipUserRequestedClose;
            // 
            // _switchToColumnPickerTipTarget
            // 
            _switchToColumnPickerTipTarget.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            _switchToColumnPickerTipTarget.BeakOffset = 180;
            _switchToColumnPickerTipTarget.Html = "";
            _switchToColumnPickerTipTarget.Location = new Point(120, 21);
            _switchToColumnPickerTipTarget.Name = "_switchToColumnPickerTipTarget";
            _switchToColumnPickerTipTarget.Size = new Size(1, 1);
            _switchToColumnPickerTipTarget.TabIndex = 2;
            _switchToColumnPickerTipTarget.TipVisible = false;
            _switchToColumnPickerTipTarget.ToolTipStyle = BeakyManualToolTip.Style.UpwardsBeak;
            _switchToColumnPickerTipTarget.UserRequestedClose += OnSwitchToColumnPickerTipTargetUserRequestedClose;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.BackColor = Color.Transparent;
            tableLayoutPanel2.ColumnCount = 3;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.Controls.Add(sizeGrip1, 2, 0);
            tableLayoutPanel2.Controls.Add(_expandContractButton, 0, 0);
            tableLayoutPanel2.Controls.Add(FilterTabs, 1, 0);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(0, 0);
            tableLayoutPanel2.Margin = new Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new Size(251, 28);
            tableLayoutPanel2.TabIndex = 1;
            // 
            // sizeGrip1
            // 
            sizeGrip1.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            sizeGrip1.AutoSize = true;
            sizeGrip1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            sizeGrip1.BackColor = Color.Transparent;
            sizeGrip1.Location = new Point(235, 12);
            sizeGrip1.Margin = new Padding(0);
            sizeGrip1.MinimumFormSize = new Size(0, 0);
            sizeGrip1.Name = "sizeGrip1";
            sizeGrip1.Size = new Size(16, 16);
            sizeGrip1.SizeGripPosition = SizeGripPosition.BottomRight;
            sizeGrip1.TabIndex = 0;
            // 
            // _expandContractButton
            // 
            _expandContractButton.Borderless = false;
            _expandContractButton.ButtonType = ButtonType.Button;
            _expandContractButton.Checked = false;
            _expandContractButton.CheckState = CheckState.Unchecked;
            _expandContractButton.Dock = DockStyle.Left;
            _expandContractButton.DropDownMenu = null;
            _expandContractButton.Font = new Font("Marlett", 12F, FontStyle.Bold, GraphicsUnit.Point, 2);
            _expandContractButton.Image = null;
            _expandContractButton.ImageSize = new Size(16, 16);
            _expandContractButton.Location = new Point(3, 3);
            _expandContractButton.Name = "_expandContractButton";
            _expandContractButton.RaisedStyle = false;
            _expandContractButton.Size = new Size(15, 22);
            _expandContractButton.TabIndex = 1;
            _expandContractButton.Text = "4";
            _expandContractButton.Click += OnExpandContractButtonClick;
            // 
            // FilterTabs
            // 
            FilterTabs.BackColor = Color.Transparent;
            FilterTabs.Dock = DockStyle.Fill;
            FilterTabs.Location = new Point(25, 0);
            FilterTabs.Margin = new Padding(4, 0, 4, 4);
            FilterTabs.Name = "FilterTabs";
            FilterTabs.SelectedTab = null;
            FilterTabs.SelectedTabIndex = -1;
            FilterTabs.Size = new Size(206, 24);
            FilterTabs.TabIndex = 2;
            FilterTabs.TabsBelow = true;
            FilterTabs.TabsOnRight = true;
            FilterTabs.Text = "miniTabSelector1";
            FilterTabs.SelectedTabChanged += OnFilterTabsSelectedTabChanged;
            //
            // ColumnPickerToolbar
            //
            ColumnPickerToolbar.AutoSize = true;
            ColumnPickerToolbar.Controls.Add(tableLayoutPanel3);
            ColumnPickerToolbar.CornerRadius = 0F;
            ColumnPickerToolbar.Dock = DockStyle.Top;
            ColumnPickerToolbar.Invisible = false;
            ColumnPickerToolbar.Location = new Point(0, 0);
            ColumnPickerToolbar.Margin = new Padding(0);
            ColumnPickerToolbar.Name = "ColumnPickerToolbar";
            ColumnPickerToolbar.Size = new Size(251, 27);
            ColumnPickerToolbar.TabIndex = 2;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.BackColor = Color.Transparent;
            tableLayoutPanel3.ColumnCount = 3;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.Controls.Add(_selectAllButton, 0, 0);
            tableLayoutPanel3.Controls.Add(SortOrderCheckBox, 2, 0);
            tableLayoutPanel3.Dock = DockStyle.Top;
            tableLayoutPanel3.Location = new Point(0, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Size = new Size(251, 27);
            tableLayoutPanel3.TabIndex = 0;
            // 
            // _selectAllButton
            // 
            _selectAllButton.AutoSize = true;
            _selectAllButton.Borderless = false;
            _selectAllButton.ButtonType = ButtonType.CheckBox;
            _selectAllButton.Checked = false;
            _selectAllButton.CheckState = CheckState.Unchecked;
            _selectAllButton.DropDownMenu = null;
            _selectAllButton.Image = null;
            _selectAllButton.ImageSize = new Size(16, 16);
            _selectAllButton.Location = new Point(3, 3);
            _selectAllButton.Margin = new Padding(3, 3, 1, 3);
            _selectAllButton.Name = "_selectAllButton";
            _selectAllButton.RaisedStyle = true;
            _selectAllButton.Size = new Size(55, 21);
            _selectAllButton.TabIndex = 0;
            _selectAllButton.Text = "Select All";
            _selectAllButton.Click += OnSelectAllButtonClick;
            // 
            // SortOrderCheckBox
            // 
            SortOrderCheckBox.AutoSize = true;
            SortOrderCheckBox.Location = new Point(139, 6);
            SortOrderCheckBox.Margin = new Padding(3, 6, 3, 3);
            SortOrderCheckBox.Name = "SortOrderCheckBox";
            SortOrderCheckBox.Size = new Size(109, 17);
            SortOrderCheckBox.TabIndex = 4;
            SortOrderCheckBox.Text = "List in table order";
            SortOrderCheckBox.UseVisualStyleBackColor = true;
            SortOrderCheckBox.CheckedChanged += OnSortOrderCheckBoxCheckedChanged;
            // 
            // FilterMenu
            // 
            FilterMenu.Name = "FilterMenu";
            FilterMenu.Size = new Size(61, 4);
            // 
            // _schemaPanelTimer
            // 
            _schemaPanelTimer.Tick += OnSchemaPanelTimerTick;
            // 
            // CandidateList
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(253, 360);
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            MinimumSize = new Size(253, 96);
            Name = "CandidateList";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "CandidateList";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            toolbar1.ResumeLayout(false);
            toolbar1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ColumnPickerToolbar.ResumeLayout(false);
            ColumnPickerToolbar.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ResumeLayout(false);

        }

        /// <summary>
        /// Explicit interface implementation that reports the form's Visible value.
        /// </summary>
        bool ITransparentEnabledControl.Visible
        {
            get { return Visible; }
        }
    }
}
