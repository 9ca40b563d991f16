/*
 * Implements the borderless code-completion popup that lists the engine's current suggestions
 * beside the editor caret. Callers show, move and hide it through the public methods, drive its
 * selection through the Move methods, and call SuggestionsChanged whenever the engine's
 * suggestions change. The filter tabs, the schema (owner) name column, a delayed object-definition
 * panel and a checked-columns tooltip are all kept in step with the selected candidate. Window
 * size, column divider, sort order, owner-name visibility and tip dismissals are written back to
 * UIOptions and persisted through the options saver.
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
using ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SQLPrompt.CommonUI.Transparency;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.Format.Engine.Styles;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ICandidate = ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.ICandidate;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Options.UI;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList
{
    public class CandidateList : Form, ITransparentEnabledControl, ICandidateList
    {
        private readonly PromptEngineEmulator _sqlPromptEngine;
        /// <summary>
        /// Default filter; the drop-down tab returns to it whenever the engine starts a new
        /// completion point, a database change arrives or suggestions are cleared.
        /// </summary>
        private readonly CandidateListInfo _candidateListInfo = CandidateListInfo.AllSuggestionsFilter;
        private readonly UIOptions _uIOptions;
        private readonly IUIOptionsSaver _uiOptionsSaver;
        private readonly IFocusableWindow _parentWindow;

        private readonly ObjectDefinitionBox _schemaInformationForm;
        private readonly TooltipForm _selectedColumnTooltip;
        private readonly MiniTab _dropDownTab;
        private readonly MiniTab _columnTab;

        /// <summary>
        /// Last caret position and line height, kept so the window can be repositioned later
        /// without the caller supplying them again.
        /// </summary>
        private int _caretX;
        private int _caretY;
        private int _lineHeight;
        /// <summary>
        /// Set by ShowCandidateList and cleared by HideCandidateList; the window is shown with
        /// ShowWindow, so this flag rather than Form.Visible gates the refresh and timer logic.
        /// </summary>
        private bool _visible;

        /// <summary>
        /// Last bounds passed to SetWindowPos; -1 guarantees the first positioning call is never
        /// skipped.
        /// </summary>
        private int _lastSetX = -1;
        private int _lastSetY = -1;
        private int _lastSetWidth = -1;
        private int _lastSetHeight = -1;
        /// <summary>
        /// Owner-name column width last pushed to the list box; the expand/contract button is
        /// disabled while it is 0.
        /// </summary>
        private int _ownerWidth;
        /// <summary>
        /// FilterStartIndex of the suggestions last shown; -1 forces the next SuggestionsChanged to
        /// treat the list as new.
        /// </summary>
        private int _lastIndex = -1;

        private IContainer components;
        private Toolbar _topToolbar;
        private FlatButton _selectAllButton;
        private CheckBoxWithoutFocus _sortOrderCheckBox;
        private CandidateListBox _candidateListBox;
        private Toolbar _bottomToolbar;
        private FlatButton _expandContractButton;
        private MiniTabSelector _filterTabs;
        private ContextMenuStrip _filterMenu;
        private SizeGrip _sizeGrip;
        private ToolTip _columnPickerUnavailableToolTip;
        private ToolTip _objectOwnerToolTip;
        private ToolTipTarget _columnPickerTipTarget;
        private ToolTipTarget _switchToColumnPickerTipTarget;
        private Timer _schemaPanelTimer;

        public event EventHandler CompleteCandidate;

        private void OnCompleteCandidate()
        {
            CompleteCandidate?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds only the designed layout; engine, options and the schema panel stay null, so
        /// members that use them need the full constructor.
        /// </summary>
        public CandidateList()
        {
            InitializeComponent();
        }

        public CandidateList(FontManager fontManager, PromptEngineEmulator engine, IActiveStyleTracker activeStyleTracker, UIOptions uiOptions, IUIOptionsSaver uiOptionsSaver, IFocusableWindow parentWindow, IConnectionFactory connectionFactory, TransparencyManager transparencyManager, IDependenciesProvider dependenciesProvider, IDependenciesAvailabilityChecker dependenciesAvailabilityChecker, ILicensedFeatureWarningChecker licensedFeatureWarningChecker)
            : this()
        {
            // The engine and both options objects are required; parentWindow is stored without a
            // check.
            _sqlPromptEngine = engine ?? throw new ArgumentNullException("engine");
            _uIOptions = uiOptions ?? throw new ArgumentNullException("uiOptions");
            _uiOptionsSaver = uiOptionsSaver ?? throw new ArgumentNullException("uiOptionsSaver");
            _parentWindow = parentWindow;

            // Reading Handle here forces creation of this window's handle before it is passed to
            // the definition panel.
            _schemaInformationForm = new ObjectDefinitionBox(fontManager, activeStyleTracker, _uIOptions, uiOptionsSaver, Handle, true, connectionFactory, transparencyManager, dependenciesProvider, dependenciesAvailabilityChecker, licensedFeatureWarningChecker);
            _candidateListBox.Initialise(_uIOptions, activeStyleTracker, transparencyManager);
            _selectedColumnTooltip = new TooltipForm();
            transparencyManager.RegisterControls(new ITransparentEnabledControl[] { this });

            _filterMenu.ImageScalingSize = DrawingUtils.ScaleForDpi(new Size(16, 16));

            // One menu item per filter, tagged with its CandidateListInfo so OnDropDownItemClick
            // can recover it.
            foreach (var candidateListInfo in CandidateListInfo.GetFilters())
            {
                var menuItem = new ToolStripMenuItem(candidateListInfo.Description, candidateListInfo.Image);
                menuItem.Tag = candidateListInfo;
                menuItem.Click += OnDropDownItemClick;
                _filterMenu.Items.Add(menuItem);
            }

            // Tab 0 is the column picker and tab 1 the drop-down filter tab; SelectedTabIndex 1
            // makes the default filter active at start.
            _columnTab = new MiniTab { Text = CandidateListInfo.ColumnPickerFilter.Description, Tag = CandidateListInfo.ColumnPickerFilter };
            _dropDownTab = new MiniTab { Text = _candidateListInfo.Description, Tag = _candidateListInfo, DropDownMenu = _filterMenu };

            _filterTabs.Tabs.Add(_columnTab);
            _filterTabs.Tabs.Add(_dropDownTab);
            _filterTabs.SelectedTabIndex = 1;

            WindowHooks.Instance.RegisterMouseWheelControl(this);

            _columnPickerTipTarget.Html = HtmlResources.ColumnPickerShortcuts;
            _switchToColumnPickerTipTarget.Html = HtmlResources.SwitchToColumnPickerShortcut;

            // The check box reads as "list in table order", so it holds the inverse of the
            // alphabetical option. The handler is called directly because CheckedChanged is raised
            // only when the value actually changes.
            _sortOrderCheckBox.Checked = !_uIOptions.CandidateListOrderColumnsAlphabetically;
            OnSortOrderCheckBoxCheckedChanged(this, EventArgs.Empty);

            // The owner-name tooltip is forced to show only while the pointer is over the button.
            _expandContractButton.MouseEnter += delegate { _objectOwnerToolTip.ShowAlways = true; };
            _expandContractButton.MouseLeave += delegate { _objectOwnerToolTip.ShowAlways = false; };

            _columnPickerUnavailableToolTip.SetToolTip(_filterTabs, "The Column Picker is only available:\n" +
                "- after a SELECT statement with a completed FROM clause\n" +
                "- after an ORDER BY or GROUP BY clause ");
            _filterTabs.MouseLeave += delegate { _columnPickerUnavailableToolTip.ShowAlways = false; };
            // The "unavailable" tooltip is forced on only while the pointer is inside the column
            // tab's area; ShowToolTips activates it only when that tab is disabled.
            _filterTabs.MouseMove += delegate (object _, MouseEventArgs e) { _columnPickerUnavailableToolTip.ShowAlways = _columnTab.Area.Contains(e.Location); };

            UpdateSchemaNames();
            UpdateExpandContractButton();
        }

        /// <summary>
        /// The schema panel and column tooltip are created outside the components container, so
        /// they are disposed here explicitly.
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

        private void OnDropDownItemClick(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                delegate
                {
                    var item = (CandidateListInfo)((ToolStripMenuItem)sender).Tag;
                    SelectCandidateListInfo(item);
                });
        }

        /// <summary>
        /// Switches the drop-down tab to the chosen filter, then rebuilds the list for it.
        /// </summary>
        private void SelectCandidateListInfo(CandidateListInfo listInfo)
        {
            SetFilterTab(listInfo);

            SuggestionsChanged();
        }

        /// <summary>
        /// Changes the drop-down tab's label and tag and selects it; selecting it can raise
        /// SelectedTabChanged, which calls SuggestionsChanged again while the list is visible.
        /// </summary>
        private void SetFilterTab(CandidateListInfo listInfo)
        {
            if (listInfo == null)
            {
                throw new ArgumentNullException("listInfo");
            }

            _dropDownTab.Text = listInfo.Description;
            _dropDownTab.Tag = listInfo;
            _filterTabs.SelectedTab = _dropDownTab;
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
        /// Steps through only the filters that have candidates for the current suggestions. If the
        /// current filter is not in that list, IndexOf gives -1, so a delta of 1 yields index 0 and
        /// the first available filter is selected.
        /// </summary>
        private void MoveFilterDown(int delta)
        {
            var listsInfos = CandidateListInfo.GetAvailableFilters(_sqlPromptEngine.GetSuggestions());
            var currentIndex = listsInfos.IndexOf((CandidateListInfo)_dropDownTab.Tag);
            var newIndex = MathsUtils.Mod(currentIndex + delta, listsInfos.Count);
            var newListInfo = listsInfos[newIndex];
            SelectCandidateListInfo(newListInfo);
        }

        /// <summary>
        /// Measures each visible schema name plus a trailing dot, adds 10 pixels, and keeps the
        /// widest, starting from a scaled minimum of 40, or 0 in the column picker. A name
        /// measuring 150 pixels gives 160, which the scaled cap of 100 then limits.
        /// </summary>
        private void UpdateSchemaNames()
        {
            var newWidth = ShowingColumnPicker ? 0 : DrawingUtils.ScaleForDpi(40);
            var items = _candidateListBox.GetVisibleSchemas();
            using (var graphics = Graphics.FromHwnd(Handle))
            {
                foreach (var item in items)
                {
                    newWidth = Math.Max(
                        TextRenderer.MeasureText(
                            graphics,
                            item + ".",
                            _candidateListBox.Font,
                            TextDrawingUtils.MaxSize,
                            TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.NoPadding
                            ).Width + 10,
                            newWidth);
                }
            }

            // Set a maximum width...
            newWidth = Math.Min(newWidth, DrawingUtils.ScaleForDpi(100));

            // Only a changed width is applied. While owner names are shown and the list is
            // visible, the window is repositioned against the stored caret so the candidate text
            // stays aligned.
            if (newWidth != _ownerWidth)
            {
                _candidateListBox.OwnerWidth = newWidth;

                if (_uIOptions.ShowSchemaPrefixes && _visible)
                {
                    MoveCandidateList(_caretX, _caretY, _lineHeight);
                }

                _ownerWidth = newWidth;
            }

            UpdateExpandContractButton();
        }

        /// <summary>
        /// The button uses the Marlett symbol font, so the characters "3" and "4" render as arrow
        /// glyphs rather than digits.
        /// </summary>
        private void UpdateExpandContractButton()
        {
            _expandContractButton.Enabled = _ownerWidth > 0;
            _expandContractButton.Text = _uIOptions.ShowSchemaPrefixes ? "3" : "4";
            _objectOwnerToolTip.SetToolTip(_expandContractButton, _uIOptions.ShowSchemaPrefixes ? "Hide owner names" : "Show owner names");
        }

        /// <summary>
        /// Draws a dark separator at y 0 of the painted toolbar, across the form's client width.
        /// </summary>
        private void OnToolbarPaint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(SystemPens.ControlDark, ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Right, ClientRectangle.Top);
        }

        /// <summary>
        /// A saved size is applied only if it exceeds a third of the current size. With a 443-pixel
        /// width, a saved width of 100 is ignored. The column divider is restored only together
        /// with a restored height.
        /// </summary>
        public void ShowCandidateList(int x, int y, int lineHeight)
        {
            if (_uIOptions.CandidateListWidth > (Width / 3))
            {
                Width = _uIOptions.CandidateListWidth;
            }

            if (_uIOptions.CandidateListHeight > (Height / 3))
            {
                Height = _uIOptions.CandidateListHeight;
                _candidateListBox.ColumnDivider = _uIOptions.CandidateListColumnDivider;
            }

            // The list is filled before positioning so that schema widths and the text offset are
            // current when placement is calculated.
            SuggestionsChanged();

            MoveCandidateList(x, y, lineHeight);
            // SW_SHOWNA shows the popup without activating it, so keyboard focus stays in the
            // editor.
            Native.ShowWindow(Handle, ShowWindowCmd.SW_SHOWNA);
            _parentWindow.SetChildWindow(this);

            _visible = true;
            ResetSchemaInformationFormTimer();

            // Re-show the tooltips, in case they were hidden
            ShowToolTips();
        }

        /// <summary>
        /// Persists the size and divider only when one differs. The 0.01 tolerance avoids saving
        /// for float noise in the divider.
        /// </summary>
        public void HideCandidateList()
        {
            // Only save the size if it has changed
            if (_uIOptions.CandidateListWidth != Width ||
                _uIOptions.CandidateListHeight != Height ||
                Math.Abs(_uIOptions.CandidateListColumnDivider - _candidateListBox.ColumnDivider) > 0.01)
            {
                _uIOptions.CandidateListWidth = Width;
                _uIOptions.CandidateListHeight = Height;
                _uIOptions.CandidateListColumnDivider = _candidateListBox.ColumnDivider;
                SaveUIOptions();
            }

            Native.ShowWindow(Handle, ShowWindowCmd.SW_HIDE);
            _schemaInformationForm.HideSchemaInformationForm();
            _selectedColumnTooltip.HideTooltip();
            _visible = false;
            // Resetting the last index makes the next SuggestionsChanged treat its suggestions as
            // new and return to the default filter.
            _lastIndex = -1;
            _candidateListBox.OnHide();

            ShowToolTips();
        }

        /// <summary>
        /// While visible, anchors the two tip targets below the column tab, one at its right edge
        /// and one at its centre, and shows each only if the user has not dismissed it. When
        /// hidden, both tips are turned off.
        /// </summary>
        private void ShowToolTips()
        {
            if (_visible)
            {
                // Position tooltip at right end of tab
                var extremityRightX = _columnTab.Area.Location.X + _columnTab.Area.Width;
                var extremityBottomY = _columnTab.Area.Location.Y + _columnTab.Area.Height;
                _switchToColumnPickerTipTarget.Location = new Point(extremityRightX + _filterTabs.Location.X, extremityBottomY);

                // Position tooltip at centre of tab
                var centreX = extremityRightX - (_columnTab.Area.Width / 2);
                _columnPickerTipTarget.Location = new Point(centreX + _filterTabs.Location.X, extremityBottomY);

                _switchToColumnPickerTipTarget.TipVisible = AllowedToShowSwitchToColumnPickerTip && _columnTab.Enabled && !ShowingColumnPicker;
                _columnPickerTipTarget.TipVisible = AllowedToShowColumnPickerTip && ShowingColumnPicker;

                _columnPickerUnavailableToolTip.Active = !_columnTab.Enabled;
            }
            else
            {
                _switchToColumnPickerTipTarget.TipVisible = false;
                _columnPickerTipTarget.TipVisible = false;
            }
        }

        public bool ShowingColumnPicker
        {
            get { return _filterTabs.SelectedTab == _columnTab; }
        }

        private bool ShowingObjectDefinitionBox
        {
            get { return _schemaInformationForm.Visible; }
        }

        /// <summary>
        /// WM_SHOWWINDOW with SW_PARENTCLOSING hides and saves the list when its owner closes.
        /// WM_MOUSEACTIVATE answers MA_NOACTIVATE (3), so clicking the popup does not take
        /// activation from the editor, and it is not passed to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0018) //Native.WM_SHOWWINDOW
            {
                if (m.LParam.ToInt32() == 1) //SW_PARENTCLOSING
                {
                    HideCandidateList();
                }
                base.WndProc(ref m);
            }
            else if (m.Msg == 0x0021) //Native.WM_MOUSEACTIVATE
            {
                var MA_NOACTIVATE = new IntPtr(3);
                m.Result = MA_NOACTIVATE;
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// The navigation and checking members below only forward to the list box.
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

        /// <summary>
        /// Cycles from the selected tab, selecting each enabled tab it meets, and returns whether
        /// the selection changed. Because the start index is re-read on each pass, with both tabs
        /// enabled and tab 1 selected, pass 0 keeps 1 and pass 1 selects 0, so the call toggles
        /// between the two tabs.
        /// </summary>
        public bool MoveFilterRight()
        {
            var curIndex = _filterTabs.SelectedTabIndex;
            for (var i = 0; i < _filterTabs.Tabs.Count; i++)
            {
                var newIndex = MathsUtils.Mod(_filterTabs.SelectedTabIndex + i, _filterTabs.Tabs.Count);

                if (_filterTabs.Tabs[newIndex].Enabled)
                {
                    _filterTabs.SelectedTabIndex = newIndex;
                }
            }
            return (curIndex != _filterTabs.SelectedTabIndex);
        }

        /// <summary>
        /// Mirror of MoveFilterRight stepping backwards; with the two tabs this also toggles
        /// between them when both are enabled.
        /// </summary>
        public bool MoveFilterLeft()
        {
            var curIndex = _filterTabs.SelectedTabIndex;
            for (var i = 0; i < _filterTabs.Tabs.Count; i++)
            {
                var newIndex = MathsUtils.Mod(_filterTabs.SelectedTabIndex - i, _filterTabs.Tabs.Count);

                if (_filterTabs.Tabs[newIndex].Enabled)
                {
                    _filterTabs.SelectedTabIndex = newIndex;
                }
            }
            return (curIndex != _filterTabs.SelectedTabIndex);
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

        public void MoveCandidateList(int x, int y, int lineHeight)
        {
            _caretX = x;
            _caretY = y;
            _lineHeight = lineHeight;

            var screen = Screen.FromPoint(new Point(x, y));

            //adjust the x if it's too far to the left or right
            var adX = _caretX - 1 - _candidateListBox.CandidateTextOffset;
            if (adX + Width > screen.Bounds.Right)
            {
                // the window is too wide for the remaining screen area
                adX = screen.Bounds.Right - Width;
            }
            if (adX < screen.Bounds.Left)
            {
                // the window is too wide for the total screen area. We need to removing overlapping
                adX = screen.Bounds.Left;
            }

            //try and position the window below the line first
            if (_caretY + lineHeight + Height > screen.Bounds.Bottom)
            {
                //the window won't fit below the screen

                if (_caretY - Height > screen.Bounds.Top)
                {
                    //it will fit above the line
                    SetCandidateListPos(adX, _caretY - Height, Width, Height);
                }
                else
                {
                    //it won't fit above either so move below
                    SetCandidateListPos(adX, _caretY + lineHeight, Width, Height);
                }
            }
            else
            {
                //it fits below so move there
                SetCandidateListPos(adX, _caretY + lineHeight, Width, Height);
            }

            UpdateSchemaPanelPosition();
        }

        /// <summary>
        /// Skips SetWindowPos when the bounds equal the last ones set; SWP_NOACTIVATE keeps focus
        /// in the editor.
        /// </summary>
        private void SetCandidateListPos(int x, int y, int width, int height)
        {
            if (x == _lastSetX && y == _lastSetY && width == _lastSetWidth && height == _lastSetHeight)
            {
                return;
            }
            Native.SetWindowPos(Handle, HWNDConstant.HWND_TOP, x, y, width, height, Native.SWP_NOACTIVATE);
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
        /// While the list is visible and the schema panel is enabled, hides the panel and restarts
        /// the 500 ms timer, so the panel reappears only after the selection has stopped changing
        /// for that long.
        /// </summary>
        private void ResetSchemaInformationFormTimer()
        {
            // Reset the timer to zero out the delay for scrolling
            if (_visible && _uIOptions.ShowSchemaPanel)
            {
                _schemaInformationForm.HideSchemaInformationForm();
                _schemaPanelTimer.Enabled = false;
                _schemaPanelTimer.Interval = 500;
                _schemaPanelTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Uses the vertical centre of the current item and moves the definition panel there only
        /// if that point lies inside the list box's visible client area, otherwise hides it. Right
        /// + 1 and Left - 1 are the x positions to either side of the list. Failures are reported
        /// rather than thrown.
        /// </summary>
        private void UpdateSchemaPanelPosition()
        {
            try
            {
                var currentItemY = _candidateListBox.GetCurrentItemY() + _candidateListBox.ItemHeight / 2;

                if (currentItemY >= _candidateListBox.PointToScreen(_candidateListBox.ClientRectangle.Location).Y &&
                    currentItemY < _candidateListBox.PointToScreen(new Point(0, _candidateListBox.ClientRectangle.Bottom)).Y)
                {
                    _schemaInformationForm.MoveSchemaInformationForm(Right + 1, Left - 1, currentItemY - _schemaInformationForm.TitleCentreOffset);
                }
                else
                {
                    _schemaInformationForm.HideSchemaInformationForm();
                }

                _selectedColumnTooltip.MoveTooltip(Right + 1, Top, 0);

                ShowToolTips();
            }
            catch (Exception ex)
            {
                ErrorReporter.SendError("Failed to update schema panel position", ex);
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
        /// Tabs stay enabled while any items are checked, so the column picker can still be reached
        /// with columns checked even when it has no candidates; menu items depend only on
        /// candidates.
        /// </summary>
        private void EnableDisableFilters()
        {
            if (!_candidateListBox.Enabled)
            {
                _filterMenu.Enabled = false;
                _filterTabs.Enabled = false;
                foreach (MiniTab tab in _filterTabs.Tabs)
                {
                    tab.Enabled = false;
                }
            }
            else
            {
                _filterMenu.Enabled = true;
                _filterTabs.Enabled = true;
                var suggestions = _sqlPromptEngine.GetSuggestions();
                foreach (MiniTab tab in _filterTabs.Tabs)
                {
                    var candidateListInfo = (CandidateListInfo)tab.Tag;
                    tab.Enabled = candidateListInfo.HaveCandidates(suggestions) || _candidateListBox.CheckedItemsCount > 0;
                }

                foreach (ToolStripMenuItem menuItem in _filterMenu.Items)
                {
                    var candidateListInfo = (CandidateListInfo)menuItem.Tag;
                    menuItem.Enabled = candidateListInfo.HaveCandidates(suggestions);
                }
            }
        }

        /// <summary>
        /// Filters are enabled first, so the tab read below reflects the new suggestions. A changed
        /// FilterStartIndex marks a new completion point: the default filter is reselected and the
        /// list box is told the lists are new.
        /// </summary>
        public void SuggestionsChanged()
        {
            EnableDisableFilters();

            var suggestions = _sqlPromptEngine.GetSuggestions();
            var filter = suggestions.Filter;
            var filterStartIndex = suggestions.FilterStartIndex;

            var suggestionsChanged = (filterStartIndex != _lastIndex);
            _lastIndex = filterStartIndex;
            if (suggestionsChanged)
            {
                SetFilterTab(_candidateListInfo);
            }

            // Getting the current filter as this could change if the last one's been removed
            var newList = (CandidateListInfo)_filterTabs.SelectedTab.Tag;
            // No selected tab, or a tab without a filter, leaves the list unchanged and skips the
            // refreshes below.
            if (newList == null)
            {
                return;
            }

            _candidateListBox.ChangeCandidateLists(filter, newList.GetCandidateLists(suggestions), newList, suggestionsChanged);

            UpdateSchemaNames();
            _candidateListBox.Refresh();
            ResetSchemaInformationFormTimer();
            ShowToolTips();
        }

        /// <summary>
        /// Empties the list under the default filter and flags it as new; the tab selection and
        /// _lastIndex are left as they were.
        /// </summary>
        public void ClearSuggestions()
        {
            _candidateListBox.ChangeCandidateLists(String.Empty, Enumerable.Empty<ICandidate>(), _candidateListInfo, true);
            _candidateListBox.Refresh();
        }

        /// <summary>
        /// Ignored while hidden. Otherwise it reloads using the default filter, whichever tab is
        /// selected, and flags the list as new.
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

        /// <summary>
        /// Width and height are reduced by one because DrawRectangle draws one pixel past its size,
        /// so the full border stays inside the client area.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.None;
            e.Graphics.DrawRectangle(SystemPens.ControlDark, ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
        }

        /// <summary>
        /// Growing or shrinking by the owner-column width keeps the candidate column the same size.
        /// When showing, widths are recomputed before growing, and the list is then repositioned so
        /// the wider window is clamped to the screen.
        /// </summary>
        private void OnExpandContractButtonClick(object sender, EventArgs e)
        {
            _uIOptions.ShowSchemaPrefixes = !_uIOptions.ShowSchemaPrefixes;
            SaveUIOptions();

            // We want the first half of the window to stay anchored so increment/decrement our width by the schemaNameWidth.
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
        /// The top toolbar with Select All and the sort check box appears only for filters grouped
        /// by candidate match; the list is rebuilt only while visible.
        /// </summary>
        private void OnFilterTabsSelectedTabChanged(object sender, EventArgs e)
        {
            var candidateListInfo = _filterTabs.SelectedTab?.Tag as CandidateListInfo;
            var filteredByCandidateMatchGroup = (candidateListInfo != null && candidateListInfo.CandidateListFilterGrouping == CandidateListGrouping.CandidateMatch);
            _topToolbar.Visible = filteredByCandidateMatchGroup;
            if (_visible)
            {
                SuggestionsChanged();
            }
        }

        private void OnCandidateListBoxCompleteCandidate(object sender, EventArgs e)
        {
            OnCompleteCandidate();
        }

        private void OnCandidateListBoxChangedCandidate(object sender, EventArgs e)
        {
            ResetSchemaInformationFormTimer();
        }

        /// <summary>
        /// The timer is disabled first, so each reset produces a single tick. The panel is shown
        /// only if it has information for the current item, vertically centred on that item.
        /// </summary>
        private void OnSchemaPanelTimerTick(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                delegate
                {
                    _schemaPanelTimer.Enabled = false;
                    if (!_uIOptions.ShowSchemaPanel || !_visible)
                    {
                        // if schemaPanel disabled or candidate list not visible
                        return;
                    }

                    var currentItem = _candidateListBox.GetCurrentItem();
                    if (currentItem == null)
                    {
                        // if no item in candidate list
                        _schemaInformationForm.HideSchemaInformationForm();
                        return;
                    }
                    var y = _candidateListBox.GetCurrentItemY();
                    if (_schemaInformationForm.HaveInformationForInCandidateList(currentItem))
                    {
                        _schemaInformationForm.ShowSchemaInformationForm(currentItem, Right + 1, Left - 1, y + _candidateListBox.ItemHeight / 2 - _schemaInformationForm.TitleCentreOffset);
                    }
                    else
                    {
                        _schemaInformationForm.HideSchemaInformationForm();
                    }
                });
        }

        /// <summary>
        /// Select All reads as checked only when every checkable item is checked; the count tooltip
        /// is shown beside the list's top-right corner while any are checked.
        /// </summary>
        private void OnCandidateListBoxCheckedItemsChanged(object sender, EventArgs e)
        {
            _selectAllButton.Checked = _candidateListBox.CheckedItemsCount == _candidateListBox.TotalCheckableItemsCount;

            if (_candidateListBox.CheckedItemsCount > 0)
            {
                var displayString = string.Format(CultureInfo.CurrentCulture, "{0} columns selected", _candidateListBox.CheckedItemsCount);
                _selectedColumnTooltip.ShowTooltip(displayString, Right + 1, Top, 0);
            }
            else
            {
                _selectedColumnTooltip.HideTooltip();
            }
        }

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
        /// Checked means table order, so alphabetical ordering is its inverse; every change is
        /// saved immediately.
        /// </summary>
        private void OnSortOrderCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            var orderByBookOrder = !_sortOrderCheckBox.Checked;
            _candidateListBox.OrderAlphabetically = orderByBookOrder;
            _uIOptions.CandidateListOrderColumnsAlphabetically = orderByBookOrder;
            SaveUIOptions();
        }

        /// <summary>
        /// Closing a tip clears its UIOptions flag, which ShowToolTips checks, so the tip stays
        /// hidden from then on. The flag is not saved here.
        /// </summary>
        private void OnColumnPickerTipUserRequestedClose(object sender, EventArgs e)
        {
            AllowedToShowColumnPickerTip = false;
        }

        private void OnSwitchToColumnPickerTipTargetUserRequestedClose(object sender, EventArgs e)
        {
            AllowedToShowSwitchToColumnPickerTip = false;
        }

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
        /// Returns true only if the open definition panel handled the copy, so the caller can fall
        /// back otherwise.
        /// </summary>
        public bool HandleCopy()
        {
            return ShowingObjectDefinitionBox && _schemaInformationForm.HandleCopy();
        }

        /// <summary>
        /// In the column picker, Select All always applies to the list; otherwise the open
        /// definition panel may handle it.
        /// </summary>
        public bool HandleSelectAll()
        {
            if (ShowingColumnPicker)
            {
                _candidateListBox.SelectAll();
                return true;
            }

            return ShowingObjectDefinitionBox && _schemaInformationForm.HandleSelectAll();
        }

        bool ITransparentEnabledControl.Visible => Visible;

        public ICandidate GetHighestMatchForFilter(string filter)
        {
            return _candidateListBox.GetHighestMatchForFilter(filter);
        }

        private void SaveUIOptions()
        {
            _uiOptionsSaver.Save(_uIOptions);
        }

        /// <summary>
        /// Laid out at 168 DPI with DPI auto-scaling. The tip targets get empty HTML here that the
        /// full constructor replaces. Controls are docked in reverse order of addition, so the
        /// toolbars take their edges before the list box fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _candidateListBox = new CandidateListBox();
            _bottomToolbar = new Toolbar();
            _columnPickerTipTarget = new ToolTipTarget();
            _switchToColumnPickerTipTarget = new ToolTipTarget();
            _sizeGrip = new SizeGrip();
            _expandContractButton = new FlatButton();
            _filterTabs = new MiniTabSelector();
            _topToolbar = new Toolbar();
            _selectAllButton = new FlatButton();
            _sortOrderCheckBox = new CheckBoxWithoutFocus();
            _filterMenu = new ContextMenuStrip(components);
            _schemaPanelTimer = new Timer(components);
            _objectOwnerToolTip = new ToolTip(components);
            _columnPickerUnavailableToolTip = new ToolTip(components);
            _bottomToolbar.SuspendLayout();
            _topToolbar.SuspendLayout();
            SuspendLayout();
            //
            // _candidateListBox
            //
            _candidateListBox.AutoSize = true;
            _candidateListBox.BackColor = SystemColors.Window;
            _candidateListBox.ColumnDivider = 0.5F;
            _candidateListBox.Dock = DockStyle.Fill;
            _candidateListBox.Location = new Point(0, 56);
            _candidateListBox.Margin = new Padding(0);
            _candidateListBox.Name = "_candidateListBox";
            _candidateListBox.OrderAlphabetically = false;
            _candidateListBox.OwnerWidth = 0;
            _candidateListBox.Size = new Size(443, 525);
            _candidateListBox.TabIndex = 0;
            _candidateListBox.CompleteCandidate += OnCandidateListBoxCompleteCandidate;
            _candidateListBox.ChangedCandidate += OnCandidateListBoxChangedCandidate;
            _candidateListBox.Scrolled += OnCandidateListBoxScrolled;
            _candidateListBox.CheckedItemsChanged += OnCandidateListBoxCheckedItemsChanged;
            //
            // _bottomToolbar
            //
            _bottomToolbar.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _bottomToolbar.Controls.Add(_columnPickerTipTarget);
            _bottomToolbar.Controls.Add(_switchToColumnPickerTipTarget);
            _bottomToolbar.Controls.Add(_filterTabs);
            _bottomToolbar.Controls.Add(_sizeGrip);
            _bottomToolbar.Controls.Add(_expandContractButton);
            _bottomToolbar.CornerRadius = 0F;
            _bottomToolbar.Dock = DockStyle.Bottom;
            _bottomToolbar.Invisible = false;
            _bottomToolbar.Location = new Point(0, 581);
            _bottomToolbar.Margin = new Padding(0);
            _bottomToolbar.Name = "_bottomToolbar";
            _bottomToolbar.Size = new Size(443, 49);
            _bottomToolbar.TabIndex = 1;
            _bottomToolbar.Paint += OnToolbarPaint;
            //
            // _columnPickerTipTarget
            //
            _columnPickerTipTarget.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _columnPickerTipTarget.BeakOffset = 30;
            _columnPickerTipTarget.Html = "<html><head><title></title></head><body width='0' height='0'></body></html>";
            _columnPickerTipTarget.Location = new Point(107, 37);
            _columnPickerTipTarget.Margin = new Padding(10);
            _columnPickerTipTarget.Name = "_columnPickerTipTarget";
            _columnPickerTipTarget.Size = new Size(2, 2);
            _columnPickerTipTarget.TabIndex = 3;
            _columnPickerTipTarget.TipVisible = false;
            _columnPickerTipTarget.ToolTipStyle = BeakyManualToolTip.Style.UpwardsBeak;
            _columnPickerTipTarget.UserRequestedClose += OnColumnPickerTipUserRequestedClose;
            //
            // _switchToColumnPickerTipTarget
            //
            _switchToColumnPickerTipTarget.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _switchToColumnPickerTipTarget.BeakOffset = 180;
            _switchToColumnPickerTipTarget.Html = "<html><head><title></title></head><body width='0' height='0'></body></html>";
            _switchToColumnPickerTipTarget.Location = new Point(214, 37);
            _switchToColumnPickerTipTarget.Margin = new Padding(10);
            _switchToColumnPickerTipTarget.Name = "_switchToColumnPickerTipTarget";
            _switchToColumnPickerTipTarget.Size = new Size(2, 2);
            _switchToColumnPickerTipTarget.TabIndex = 2;
            _switchToColumnPickerTipTarget.TipVisible = false;
            _switchToColumnPickerTipTarget.ToolTipStyle = BeakyManualToolTip.Style.UpwardsBeak;
            _switchToColumnPickerTipTarget.UserRequestedClose += OnSwitchToColumnPickerTipTargetUserRequestedClose;
            //
            // _sizeGrip
            //
            _sizeGrip.AutoSize = true;
            _sizeGrip.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _sizeGrip.BackColor = Color.Transparent;
            _sizeGrip.Dock = DockStyle.Right;
            _sizeGrip.Location = new Point(50, 0);
            _sizeGrip.Margin = new Padding(0);
            _sizeGrip.MinimumFormSize = new Size(0, 0);
            _sizeGrip.Name = "_sizeGrip";
            _sizeGrip.Size = new Size(28, 49);
            _sizeGrip.SizeGripPosition = SizeGripPosition.BottomRight;
            _sizeGrip.TabIndex = 0;
            //
            // _expandContractButton
            //
            _expandContractButton.BackColor = Color.Transparent;
            _expandContractButton.Borderless = false;
            _expandContractButton.ButtonType = ButtonType.Button;
            _expandContractButton.Checked = false;
            _expandContractButton.CheckState = CheckState.Unchecked;
            _expandContractButton.Dock = DockStyle.Left;
            _expandContractButton.DropDownMenu = null;
            _expandContractButton.Font = new Font("Marlett", 12F, FontStyle.Bold, GraphicsUnit.Point, 2);
            _expandContractButton.Image = null;
            _expandContractButton.ImageSize = new Size(16, 16);
            _expandContractButton.Location = new Point(0, 0);
            _expandContractButton.Margin = new Padding(5);
            _expandContractButton.Name = "_expandContractButton";
            _expandContractButton.RaisedStyle = false;
            _expandContractButton.Size = new Size(26, 49);
            _expandContractButton.TabIndex = 1;
            _expandContractButton.Text = "4";
            _expandContractButton.Click += OnExpandContractButtonClick;
            //
            // _filterTabs
            //
            _filterTabs.BackColor = Color.Transparent;
            _filterTabs.Dock = DockStyle.Right;
            _filterTabs.Location = new Point(78, 0);
            _filterTabs.Margin = new Padding(7, 0, 7, 7);
            _filterTabs.Name = "_filterTabs";
            _filterTabs.SelectedTab = null;
            _filterTabs.SelectedTabIndex = -1;
            _filterTabs.Size = new Size(365, 49);
            _filterTabs.TabIndex = 2;
            _filterTabs.TabsBelow = true;
            _filterTabs.TabsOnRight = true;
            _filterTabs.Text = "miniTabSelector1";
            _filterTabs.SelectedTabChanged += OnFilterTabsSelectedTabChanged;
            //
            // _topToolbar
            //
            _topToolbar.Controls.Add(_selectAllButton);
            _topToolbar.Controls.Add(_sortOrderCheckBox);
            _topToolbar.CornerRadius = 0F;
            _topToolbar.Dock = DockStyle.Top;
            _topToolbar.Invisible = false;
            _topToolbar.Location = new Point(0, 0);
            _topToolbar.Margin = new Padding(7);
            _topToolbar.Name = "_topToolbar";
            _topToolbar.Padding = new Padding(5);
            _topToolbar.Size = new Size(443, 56);
            _topToolbar.TabIndex = 2;
            //
            // _selectAllButton
            //
            _selectAllButton.AutoSize = true;
            _selectAllButton.BackColor = Color.Transparent;
            _selectAllButton.Borderless = false;
            _selectAllButton.ButtonType = ButtonType.CheckBox;
            _selectAllButton.Checked = false;
            _selectAllButton.CheckState = CheckState.Unchecked;
            _selectAllButton.Dock = DockStyle.Left;
            _selectAllButton.DropDownMenu = null;
            _selectAllButton.Image = null;
            _selectAllButton.ImageSize = new Size(16, 16);
            _selectAllButton.Location = new Point(5, 5);
            _selectAllButton.Margin = new Padding(5, 5, 2, 5);
            _selectAllButton.Name = "_selectAllButton";
            _selectAllButton.Padding = new Padding(5);
            _selectAllButton.RaisedStyle = true;
            _selectAllButton.Size = new Size(104, 46);
            _selectAllButton.TabIndex = 0;
            _selectAllButton.Text = "Select All";
            _selectAllButton.Click += OnSelectAllButtonClick;
            //
            // _sortOrderCheckBox
            //
            _sortOrderCheckBox.AutoSize = true;
            _sortOrderCheckBox.BackColor = Color.Transparent;
            _sortOrderCheckBox.Checked = true;
            _sortOrderCheckBox.CheckState = CheckState.Checked;
            _sortOrderCheckBox.Dock = DockStyle.Right;
            _sortOrderCheckBox.Location = new Point(245, 5);
            _sortOrderCheckBox.Margin = new Padding(5, 10, 5, 5);
            _sortOrderCheckBox.Name = "_sortOrderCheckBox";
            _sortOrderCheckBox.Size = new Size(193, 46);
            _sortOrderCheckBox.TabIndex = 4;
            _sortOrderCheckBox.Text = "List in table order";
            _sortOrderCheckBox.UseVisualStyleBackColor = true;
            _sortOrderCheckBox.CheckedChanged += OnSortOrderCheckBoxCheckedChanged;
            //
            // _filterMenu
            //
            _filterMenu.ImageScalingSize = new Size(28, 28);
            _filterMenu.Name = "_filterMenu";
            _filterMenu.Size = new Size(61, 4);
            //
            // _schemaPanelTimer
            //
            _schemaPanelTimer.Tick += OnSchemaPanelTimerTick;
            //
            // CandidateList
            //
            AutoScaleDimensions = new SizeF(168F, 168F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(443, 630);
            Controls.Add(_candidateListBox);
            Controls.Add(_topToolbar);
            Controls.Add(_bottomToolbar);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(5);
            MinimumSize = new Size(443, 168);
            Name = "CandidateList";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "CandidateList";
            _bottomToolbar.ResumeLayout(false);
            _bottomToolbar.PerformLayout();
            _topToolbar.ResumeLayout(false);
            _topToolbar.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
