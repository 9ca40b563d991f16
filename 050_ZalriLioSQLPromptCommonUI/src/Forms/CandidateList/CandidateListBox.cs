/*
 * Paints and drives a scrollable list of completion candidates, with keyboard and mouse navigation
 * and an optional check-box multi-select mode. A caller passes each new candidate set to
 * ChangeCandidateLists. That method stores the raw sequence, rebuilds the displayed list through
 * SetCandidateList (which groups by match quality in multi-select mode) and resets the current row
 * through SetupList. OnPaint walks the visible rows from the scroll bar value and hands each
 * candidate to a type-specific drawing routine; each routine advances a shared horizontal offset.
 * Selected row indices, the checked-candidate set, the current index and the divider index are
 * shared by painting, hit testing and navigation. Initialise and UpdateFont must run before layout
 * and painting, because those read the options, formatter factory and row height that these two
 * calls set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ZalriLio.Shared.Controls.SQL;
using ZalriLio.SQLPrompt.CommonUI.Transparency;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ICandidate = ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.ICandidate;
using ZalriLio.SqlPrompt.Metadata.Format;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList
{
    /// <summary>
    /// Owner-drawn list control that also registers with TransparencyManager, through the
    /// ITransparentEnabledControl interface, when Initialise runs.
    /// </summary>
    internal class CandidateListBox : UserControl, ITransparentEnabledControl
    {
        /// <summary>
        /// Unbounded layout size, so MeasureText returns the natural one-line width of a string
        /// rather than a width limited by the row.
        /// </summary>
        private static readonly Size s_MaxSize = new Size(int.MaxValue, int.MaxValue);

        /// <summary>
        /// Semi-transparent grey overlay painted across the whole client area when the control is
        /// disabled.
        /// </summary>
        private static readonly SolidBrush s_DisabledCandidateListColour = new SolidBrush(Color.FromArgb(150, 150, 150, 150));

        /// <summary>
        /// Shared empty list used in place of null. Count then reads zero and OnPaint shows the
        /// no-suggestions text; the code only reads this array and never writes to it.
        /// </summary>
        private static readonly IList<ICandidate> s_EmptyCandidateList = new ICandidate[0];

        /// <summary>
        /// Holds IsMultiSelect and the selection Brush for the current list. It is null until the
        /// first ChangeCandidateLists call, so properties read it with ?. or check it. DrawItem and
        /// DrawOwner read it directly, but they only run for a non-empty list, and only
        /// SetCandidateList with stored candidates produces one.
        /// </summary>
        private CandidateListInfo _candidateListInfo;
        /// <summary>
        /// Starts at 1 rather than 0, so the Height / ItemHeight divisions in UpdateScrollBar,
        /// OnPaint and hit testing cannot divide by zero before SetUpLineHeight sets the real
        /// value.
        /// </summary>
        public int ItemHeight { get; private set; } = 1;
        /// <summary>
        /// Fraction of the row width, after the image area, at which the second text column starts.
        /// The setter clamps it to 0.125–0.875, so a drag to 0.95 stores 0.875 and neither column
        /// can collapse.
        /// </summary>
        public float ColumnDivider
        {
            get => _columnDivider;
            set => _columnDivider = Math.Max(0.125f, Math.Min(0.875f, value));
        }
        /// <summary>
        /// Pixel width of the schema-prefix strip at the left edge. Layout, painting and hit
        /// testing use it only while ShowSchemaPrefixes is on.
        /// </summary>
        public int OwnerWidth { get; set; }
        /// <summary>
        /// -1 means no current row; GetItem then returns null and navigation starts from either
        /// end.
        /// </summary>
        public int CurrentItemIndex { get; private set; }
        /// <summary>
        /// When true, OnPaint draws the vertical column border line. It is set while the pointer
        /// hovers over the divider or drags it.
        /// </summary>
        private bool _drawResizeColumn;
        private int _fontHeight;
        private IFormatterFactory _formatterFactory;
        private int _imageAreaWidth;
        private Size _imageSize;
        /// <summary>
        /// Number of rows that fit in the control, recomputed by UpdateScrollBar; MakeLineVisible
        /// and GetVisibleSchemas rely on it.
        /// </summary>
        private int _itemsPerPage;
        private bool _mouseDown;
        private bool _mouseDownInCheckBox;
        /// <summary>
        /// Row under the pointer at mouse down. OnMouseUp compares it with the release row, so a
        /// check-box toggle needs the press and the release on the same row.
        /// </summary>
        private int _mouseDownIndex;
        private bool _mouseDownResizeColumn;

        private bool _orderAlphabetically;
        /// <summary>
        /// Unsorted input from the last ChangeCandidateLists call. It is kept so the
        /// OrderAlphabetically setter can rebuild the list, and so the next call can compare names
        /// against it.
        /// </summary>
        private IEnumerable<ICandidate> _originalCandidateLists;
        /// <summary>
        /// Anchor row for Shift range selection, or -1 when there is none. Ctrl clicks and plain
        /// moves reset it to the current row; Shift moves leave it in place.
        /// </summary>
        private int _selectionStart;
        /// <summary>
        /// Refreshed on every paint outside design mode and passed to the auto-casing of candidate
        /// names.
        /// </summary>
        private ISharedLayoutOptions _sharedLayoutOptions;
        private IUIOptions _uIOptions;
        private IContainer components;
        private VScrollBar _vScrollBar;

        /// <summary>
        /// The setter rebuilds from the stored input with the current filter. Ordering only changes
        /// results in SortMultiSelectCandidates, so a single-select list keeps its order. SetupList
        /// still resets the selection and scrolls to the top either way.
        /// </summary>
        public bool OrderAlphabetically
        {
            get => _orderAlphabetically;
            set
            {
                if (_orderAlphabetically == value) return;
                _orderAlphabetically = value;
                SetCandidateList(_originalCandidateLists, _filterString, IsMultiSelect);
                SetupList();
                Invalidate();
            }
        }

        /// <summary>
        /// False when no list information has been supplied yet.
        /// </summary>
        public bool IsMultiSelect => _candidateListInfo?.IsMultiSelect == true;

        /// <summary>
        /// X position of candidate text measured from the control's left edge. It is the image area
        /// plus a 2-pixel scaled gap, plus OwnerWidth when prefixes are shown. This matches the
        /// starting offset in DrawItem added to the row's left from GetItemRect.
        /// </summary>
        public int CandidateTextOffset => _imageAreaWidth + DrawingUtils.ScaleForDpi(2)
            + (_uIOptions.ShowSchemaPrefixes ? OwnerWidth : 0);

        public event EventHandler CompleteCandidate;
        public event EventHandler<ChangedCandidateEventArgs> ChangedCandidate;

        /// <summary>
        /// Stores the options and formatter before SetupList, which reads them indirectly through
        /// layout. ResizeRedraw makes any resize repaint the whole control.
        /// </summary>
        public void Initialise(IUIOptions uiOptions, IFormatterFactory formatterFactory)
        {
            _uIOptions = uiOptions;
            _formatterFactory = formatterFactory;
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetupList();
            TransparencyManager.RegisterControls(this);
        }

        /// <summary>
        /// Zero when no list is set, so bounds checks elsewhere need no null test.
        /// </summary>
        private int Count => _candidateList?.Count ?? 0;

        public int CheckedItemsCount => IsMultiSelect ? _checkedItems.Count : 0;

        public int TotalCheckableItemsCount => !IsMultiSelect ? 0 : Count;

        /// <summary>
        /// Highlight colour passed to every GenerateTextItemList call for the characters that match
        /// the filter.
        /// </summary>
        private readonly Color _filterColor = Color.FromArgb(153, 51, 102);
        /// <summary>
        /// Checked candidates, compared by the candidates' own equality. They survive re-filtering
        /// and are cleared only when the list information changes, on OnHide, or on Dispose. This
        /// lets a checked item stay checked while the filter hides it.
        /// </summary>
        private readonly HashSet<ICandidate> _checkedItems = new HashSet<ICandidate>();
        /// <summary>
        /// Stores row indices into _candidateList, not candidates, so they lose meaning whenever
        /// the list is rebuilt; SetupList clears them.
        /// </summary>
        private readonly HashSet<int> _selectedItems = new HashSet<int>();
        private IList<ICandidate> _candidateList = s_EmptyCandidateList;
        private float _columnDivider = 0.5f;
        private string _filterString = string.Empty;
        /// <summary>
        /// Index in _candidateList where the checked items that do not match the filter begin, or
        /// -1 when there is no such group. A value of 0 means nothing matched. Row 0 then shows the
        /// "(No suggestions)" placeholder, and painting and hit testing shift every item down by
        /// one row.
        /// </summary>
        private int _listDividerIndex = -1;

        public CandidateListBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Besides disposing components, replaces the lists with empty ones and detaches event
        /// subscribers, so this control no longer holds references to their handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                _originalCandidateLists = Enumerable.Empty<ICandidate>();
                _candidateList = s_EmptyCandidateList;
                _checkedItems.Clear();
                _selectedItems.Clear();
                CompleteCandidate = null;
                ChangedCandidate = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Measures "M" in the current font to get the text height, then derives the row and icon
        /// sizes. Example at 96 DPI, where ScaleForDpi returns its input: a text height of 15 gives
        /// ItemHeight 22, an image of min(20, 16) = 16, and an image area of 16 + 4 = 20. Reading
        /// Handle creates the window handle if it does not exist yet.
        /// </summary>
        private void SetUpLineHeight()
        {
            using (var tmpGraphics = Graphics.FromHwnd(Handle))
            {
                var flags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
                var stringSize = TextRenderer.MeasureText(tmpGraphics, "M", Font, TextDrawingUtils.MaxSize, flags);
                _fontHeight = stringSize.Height;
                ItemHeight = _fontHeight + DrawingUtils.ScaleForDpi(7);
                var imageSize = Math.Min(ItemHeight - 2, DrawingUtils.ScaleForDpi(16));
                _imageSize = new Size(imageSize, imageSize);
                _imageAreaWidth = _imageSize.Width + (2 * DrawingUtils.ScaleForDpi(2));
            }
        }

        /// <summary>
        /// OfType keeps only candidates that implement IColumnCandidate, so any other candidate
        /// passed through this helper is left out of the result; TableOrdered supplies the
        /// non-alphabetical order.
        /// </summary>
        private static IEnumerable<ICandidate> SortColumnsNonAlpha(IEnumerable<ICandidate> mainList)
        {
            return mainList.OfType<IColumnCandidate>().TableOrdered();
        }

        /// <summary>
        /// Orders null before any candidate and returns 0 for the same reference. Otherwise it
        /// compares CompletionName by current culture, ignoring case, so "Name" and "name" compare
        /// equal.
        /// </summary>
        private static int CompareCandidatesByName(ICandidate x, ICandidate y)
        {
            if (x == y)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            return StringComparer.CurrentCultureIgnoreCase.Compare(x.CompletionName, y.CompletionName);
        }

        /// <summary>
        /// A null input clears the list and leaves _listDividerIndex and the checked set untouched.
        /// Single-select mode copies the input in its given order and removes the divider.
        /// </summary>
        private void SetCandidateList(IEnumerable<ICandidate> candidates, string filter, bool isMultiSelect)
        {
            if (candidates == null)
            {
                _candidateList = s_EmptyCandidateList;
                return;
            }

            if (isMultiSelect)
            {
                // The divider index comes back through the out parameter, so painting and hit
                // testing see the same grouping that was just built.
                var sortedList = SortMultiSelectCandidates(candidates, filter, out _listDividerIndex);
                _candidateList = sortedList.ToList();
                // Raised because TotalCheckableItemsCount depends on the new list length, even
                // though the checked set itself has not changed.
                OnCheckedItemsChanged();
            }
            else
            {
                _listDividerIndex = -1;
                _candidateList = candidates.ToList();
            }
        }

        /// <summary>
        /// Puts each candidate into the first group it fits: prefix match, word match, partial
        /// match. A candidate that matches none is kept only if it is checked, and goes to a
        /// trailing group. Example: three matching candidates plus two checked non-matching ones
        /// give dividerIndex 3; no matches plus two checked gives 0. Unchecked non-matching
        /// candidates are dropped.
        /// </summary>
        private IEnumerable<ICandidate> SortMultiSelectCandidates(IEnumerable<ICandidate> candidates,
            string filter, out int dividerIndex)
        {
            var prefixMatch = new List<ICandidate>();
            var wordMatch = new List<ICandidate>();
            var partialMatch = new List<ICandidate>();
            var checkedItemsFirstSet = new List<ICandidate>();
            var matchingCandidateCount = 0;

            foreach (var candidate in candidates)
            {
                if (candidate.IsPrefixCompletionNameMatch(filter))
                {
                    prefixMatch.Add(candidate);
                    matchingCandidateCount++;
                }
                else if (candidate.IsWordCompletionNameMatch(filter))
                {
                    wordMatch.Add(candidate);
                    matchingCandidateCount++;
                }
                else if (candidate.IsPartialCompletionNameMatch(filter))
                {
                    partialMatch.Add(candidate);
                    matchingCandidateCount++;
                }
                else if (_checkedItems.Contains(candidate))
                {
                    checkedItemsFirstSet.Add(candidate);
                }
            }

            // Only display the divider if there are checked columns from the first result set
            dividerIndex = checkedItemsFirstSet.Count > 0 ? matchingCandidateCount : -1;

            // Each group gets TableOrdered first and then, when OrderAlphabetically is on, a name
            // merge sort. The groups are then joined as prefix, word, partial, checked, so match
            // quality always outranks name order.
            var prefixMatchSorted = SortColumnsNonAlpha(prefixMatch);
            var checkedResultsSorted = SortColumnsNonAlpha(checkedItemsFirstSet);
            if (OrderAlphabetically)
            {
                prefixMatchSorted = prefixMatchSorted.MergeSort(CompareCandidatesByName);
                checkedResultsSorted = checkedResultsSorted.MergeSort(CompareCandidatesByName);
            }

            var wordMatchSorted = SortColumnsNonAlpha(wordMatch);
            var partialMatchSorted = SortColumnsNonAlpha(partialMatch);
            if (OrderAlphabetically)
            {
                wordMatchSorted = wordMatchSorted.MergeSort(CompareCandidatesByName);
                partialMatchSorted = partialMatchSorted.MergeSort(CompareCandidatesByName);
            }

            // Returns a lazy sequence; SetCandidateList materialises it with ToList before
            // anything indexes it.
            var allResults = prefixMatchSorted.Concat(wordMatchSorted).Concat(partialMatchSorted);
            allResults = allResults.Concat(checkedResultsSorted);
            return allResults;
        }

        /// <summary>
        /// Clears the display list and all checks, but leaves _originalCandidateLists and the
        /// selected indices. An OrderAlphabetically toggle therefore rebuilds from the stored
        /// input.
        /// </summary>
        public void OnHide()
        {
            _candidateList = s_EmptyCandidateList;
            _checkedItems.Clear();
            OnCheckedItemsChanged();
        }

        /// <summary>
        /// candidateListInfo must not be null, because its IsMultiSelect is read directly. A new
        /// position or different list information clears all checks. The name comparison with the
        /// previous input runs before the stored input is replaced, and it decides whether the
        /// selection and scroll position are reset.
        /// </summary>
        public void ChangeCandidateLists(string filterString, IEnumerable<ICandidate> candidates,
            CandidateListInfo candidateListInfo, bool newlyPositioned)
        {
            _filterString = filterString ?? string.Empty;
            var candidateListChanged = newlyPositioned || _candidateListInfo != candidateListInfo;
            var candidateListsEqual = candidates != null && _originalCandidateLists != null &&
                _originalCandidateLists.SequenceEqual(candidates, new CandidateNameComparer());
            _candidateListInfo = candidateListInfo;
            _originalCandidateLists = candidates;
            SetCandidateList(candidates, _filterString, _candidateListInfo.IsMultiSelect);
            if (candidateListChanged)
            {
                _checkedItems.Clear();
                OnCheckedItemsChanged();
            }

            // only update the list if the candidate list has changed, otherwise the current item will change
            if (!candidateListsEqual || CurrentItemIndex == -1)
            {
                SetupList();
            }
        }

        /// <summary>
        /// Bounds-checked lookup that returns null for -1, negative or past-the-end indices.
        /// HasDuplicate, DrawOwner and hit testing rely on this when they probe neighbouring or
        /// pointer rows.
        /// </summary>
        private ICandidate GetItem(int index)
        {
            if (_candidateList == null || index < 0 || index >= _candidateList.Count)
                return null;
            return _candidateList[index];
        }

        /// <summary>
        /// Acts on all selected rows together. If every selected row is already checked, all are
        /// unchecked; otherwise all are checked. Example: rows 2 and 3 selected, only row 2
        /// checked, so allChecked is false and both become checked. An index past the end counts as
        /// checked in the test.
        /// </summary>
        public void ToggleCheckBoxes()
        {
            var allChecked = _selectedItems.All(key => key >= _candidateList.Count ||
                _checkedItems.Contains(_candidateList[key]));

            foreach (var key in _selectedItems)
            {
                var candidate = key < _candidateList.Count ? _candidateList[key] : null;
                if (allChecked)
                {
                    _checkedItems.Remove(candidate);
                }
                else
                {
                    _checkedItems.Add(candidate);
                }
            }

            Invalidate();
            OnCheckedItemsChanged();
        }

        public ICandidate GetCurrentItem()
        {
            return GetItem(CurrentItemIndex);
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the internal set; its order is the set's
        /// enumeration order.
        /// </summary>
        public IList<ICandidate> GetCheckedItems()
        {
            return new List<ICandidate>(_checkedItems);
        }

        /// <summary>
        /// Prefers the first prefix match in display order and falls back to the first partial
        /// match; word-only matches are not considered. Returns null when neither exists or the
        /// list is empty.
        /// </summary>
        public ICandidate GetHighestMatchForFilter(string filter)
        {
            return _candidateList.FirstOrDefault(candidate => candidate.IsPrefixCompletionNameMatch(filter))
                ?? _candidateList.FirstOrDefault(candidate => candidate.IsPartialCompletionNameMatch(filter));
        }

        /// <summary>
        /// Does nothing while disabled, so the previous selection stays. With a filter, or in
        /// multi-select mode, the first row becomes current and selected. Otherwise no row is
        /// current, so nothing is chosen until the user navigates. Always scrolls back to the top.
        /// </summary>
        private void SetupList()
        {
            if (!Enabled)
                return;
            _selectedItems.Clear();
            if (!string.IsNullOrEmpty(_filterString) || _candidateListInfo?.IsMultiSelect == true)
            {
                CurrentItemIndex = 0;
                _selectionStart = 0;
                if (_candidateList != null && _candidateList.Count > 0)
                    _selectedItems.Add(CurrentItemIndex);
            }
            else
            {
                CurrentItemIndex = -1;
                _selectionStart = -1;
            }

            UpdateScrollBar();

            _vScrollBar.Value = 0;
        }

        /// <summary>
        /// Rows per page is floor(Height / ItemHeight), plus one when the leftover partial row is
        /// within 3 scaled pixels of a full row. Example with ItemHeight 22: Height 108 gives 4
        /// rows with remainder 20, and 20 &gt; 19, so 5 rows; Height 100 gives remainder 12, so 4
        /// rows. Maximum Count - 1 with LargeChange equal to rows per page lets Value reach Count -
        /// rows per page.
        /// </summary>
        private void UpdateScrollBar()
        {
            _itemsPerPage = Height / ItemHeight;
            if (Height % ItemHeight > ItemHeight - DrawingUtils.ScaleForDpi(3))
                _itemsPerPage++;

            // if the total items per page is less than the total amount allowed, disable the scroll bar
            if (Count <= _itemsPerPage)
            {
                _vScrollBar.Visible = false;
                _vScrollBar.Value = _vScrollBar.Minimum;

                return;
            }

            _vScrollBar.Visible = true;
            _vScrollBar.Maximum = Count - 1;
            _vScrollBar.LargeChange = _itemsPerPage;
        }

        /// <summary>
        /// Rectangle of a visible line in control coordinates; OnPaint passes a line number, not an
        /// item index. It excludes the owner strip and the scroll bar when they are shown. Divider
        /// callers only use its Left and Width, so the row they pass does not matter to them.
        /// </summary>
        private Rectangle GetItemRect(int itemIndex)
        {
            var x = 0;
            var width = 0;

            if (_vScrollBar.Visible)
            {
                width = _vScrollBar.Width;
            }

            if (_uIOptions.ShowSchemaPrefixes)
            {
                x = OwnerWidth;
            }

            return new Rectangle(
                x,
                itemIndex * ItemHeight,
                Width - x - width,
                ItemHeight);
        }

        /// <summary>
        /// Width of the first text column, measured from the row's left edge. Example: row width
        /// 300, image area 20, divider 0.5 gives 20 + 140 = 160.
        /// </summary>
        private int GetColumnWidth(Rectangle itemRectangle)
        {
            return _imageAreaWidth + (int)((itemRectangle.Width - _imageAreaWidth) * _columnDivider);
        }

        /// <summary>
        /// Refreshes the shared layout options before drawing, because auto-casing reads them. An
        /// empty list paints only the no-suggestions text. Height / ItemHeight + 1 lines are drawn
        /// so a partly visible bottom row is included.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var disabledCandidateListColour = s_DisabledCandidateListColour;
            if (!DesignMode)
            {
                _sharedLayoutOptions = _formatterFactory.CreateFormatter().GetSharedOptions(_uIOptions.FormatterActiveStyleName);
            }

            if (_candidateList == null)
                return;
            if (_candidateList.Count == 0)
            {
                DrawNoSuggestions(e, disabledCandidateListColour);
                return;
            }
            using (var backBrush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(backBrush, ClientRectangle);

            var visibleListItems = Height / ItemHeight + 1;

            var totalItems = Count;
            for (var lineIndex = 0; lineIndex < visibleListItems; lineIndex++)
            {
                var actualItemRect = GetItemRect(lineIndex);
                if (lineIndex == 0 && _listDividerIndex == 0)
                {
                    DrawMultiSelectNoSuggestionsAboveDivider(e, actualItemRect);
                    continue;
                }

                var itemIndex = lineIndex + _vScrollBar.Value - (_listDividerIndex == 0 ? 1 : 0);
                if (itemIndex >= totalItems)
                    break;

                DrawCandidate(e, itemIndex, actualItemRect);
            }

            // The border line uses the first row's geometry and runs the full client height, so it
            // matches IsOverColumnDivider's hit test on any row.
            if (_drawResizeColumn)
            {
                var rect = GetItemRect(0);
                var columnWidth = GetColumnWidth(rect);
                var columnBorder = rect.Left + columnWidth;
                e.Graphics.DrawLine(SystemPens.ControlDark,
                    columnBorder,
                    ClientRectangle.Top,
                    columnBorder,
                    ClientRectangle.Bottom);
            }

            if (Enabled == false)
            {
                e.Graphics.FillRectangle(disabledCandidateListColour, ClientRectangle);
            }
        }

        /// <summary>
        /// Placeholder row for multi-select when checked items exist but none match the filter. The
        /// text starts where candidate names start, and a dark line underneath separates it from
        /// the checked group.
        /// </summary>
        private void DrawMultiSelectNoSuggestionsAboveDivider(PaintEventArgs e, Rectangle itemRect)
        {
            var noSuggestionsRect = Rectangle.FromLTRB(itemRect.Left + _imageAreaWidth + DrawingUtils.ScaleForDpi(2),
                itemRect.Top, itemRect.Right, itemRect.Bottom);
            noSuggestionsRect = DrawingUtils.CentredRectangle(noSuggestionsRect,
                new Size(noSuggestionsRect.Width, _fontHeight));
            var textFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
                TextFormatFlags.TextBoxControl | TextFormatFlags.VerticalCenter;
            TextRenderer.DrawText(e.Graphics, "(No suggestions)", Font, noSuggestionsRect, SystemColors.GrayText,
                textFormatFlags);
            e.Graphics.DrawLine(SystemPens.ControlDarkDark, itemRect.Left, itemRect.Bottom - 1, itemRect.Right,
                itemRect.Bottom - 1);
        }

        /// <summary>
        /// DrawItemState.Checked is used here to mean the row is selected, not that its check box
        /// is ticked. DrawOwner and DrawItem read it to pick the selection brush. The owner strip
        /// is drawn as a separate item starting at x = 0.
        /// </summary>
        private void DrawCandidate(PaintEventArgs e, int itemIndex, Rectangle itemRect)
        {
            DrawItemState drawItemState;
            Color foreColor;
            if (_selectedItems.Contains(itemIndex))
            {
                drawItemState = DrawItemState.Checked;
                foreColor = Color.Black;
            }
            else
            {
                drawItemState = DrawItemState.None;
                foreColor = SystemColors.WindowText;
            }

            if (_uIOptions.ShowSchemaPrefixes)
            {
                var ownerRectangle = new Rectangle(
                    0,
                    itemRect.Y,
                    OwnerWidth,
                    ItemHeight);

                var ownerDrawEvent = new DrawItemEventArgs(e.Graphics,
                    Font,
                    ownerRectangle,
                    itemIndex,
                    drawItemState,
                    foreColor,
                    BackColor);

                DrawOwner(ownerDrawEvent);
            }

            DrawItem(new DrawItemEventArgs(e.Graphics,
                Font,
                itemRect,
                itemIndex,
                drawItemState,
                foreColor,
                BackColor));
        }

        /// <summary>
        /// The text is pushed down by half the gap between the row and text heights, so it sits
        /// where the first row's text would be. Example: ItemHeight 22 and font height 15 move it
        /// down 3 pixels.
        /// </summary>
        private void DrawNoSuggestions(PaintEventArgs e, SolidBrush disabledCandidateListColour)
        {
            var noSuggestionsRect = Rectangle.FromLTRB(ClientRectangle.Left,
                ClientRectangle.Top + ((ItemHeight - _fontHeight) / 2),
                ClientRectangle.Right,
                ClientRectangle.Bottom);

            var textFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter
                | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl;

            TextRenderer.DrawText(e.Graphics, "No suggestions", Font, noSuggestionsRect, SystemColors.WindowText, textFormatFlags);

            if (Enabled == false)
            {
                e.Graphics.FillRectangle(disabledCandidateListColour, ClientRectangle);
            }
        }

        /// <summary>
        /// Always fills the strip background so selection colour runs across it. Owner text is
        /// drawn only for schema owners or DML triggers, right-aligned with a trailing dot so it
        /// reads as a prefix next to the name.
        /// </summary>
        private void DrawOwner(DrawItemEventArgs e)
        {
            var candidate = GetItem(e.Index);
            e.Graphics.FillRectangle(e.State == DrawItemState.Checked ? _candidateListInfo.Brush : SystemBrushes.Window,
                e.Bounds);

            if (candidate == null) return;
            try
            {
                if (!candidate.HasOwner || !ShouldDisplayOwner(candidate, candidate.OwnerCandidate))
                {
                    return;
                }

                var ownerRectangle = DrawingUtils.CentredRectangle(
                                        e.Bounds,
                                        new Size(e.Bounds.Width, _fontHeight),
                                        System.Drawing.ContentAlignment.MiddleLeft);

                var textFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.NoPadding;
                TextRenderer.DrawText(e.Graphics, candidate.OwnerCandidateName + ".", e.Font, ownerRectangle, Color.Gray, textFormat);
            }
            catch (NotImplementedException)
            {
                // Snippet doesn't have an owner, from within CandidateInterfaces.ExtendedObjectCandidate
            }
        }

        private static bool ShouldDisplayOwner(ICandidate candidate, ICandidate ownerCandidate)
        {
            return ownerCandidate is ISchemaCandidate || candidate is IDmlTriggerCandidate;
        }

        /// <summary>
        /// Maps ButtonState flags to a themed CheckBoxState, with Inactive taking precedence over
        /// Pushed, and Pushed over hot. Without visual styles it falls back to ControlPaint, which
        /// fills the rectangle instead of centring a glyph in it.
        /// </summary>
        private static void DrawCheckBox(Graphics g, Rectangle rectangle, ButtonState state, bool hot)
        {
            if (VisualStyleRenderer.IsSupported)
            {
                CheckBoxState cs;
                if ((state & ButtonState.Checked) != 0)
                {
                    cs = (state & ButtonState.Inactive) != 0 ? CheckBoxState.CheckedDisabled :
                        (state & ButtonState.Pushed) != 0 ? CheckBoxState.CheckedPressed :
                        hot ? CheckBoxState.CheckedHot :
                              CheckBoxState.CheckedNormal;
                }
                else
                {
                    cs = (state & ButtonState.Inactive) != 0 ? CheckBoxState.UncheckedDisabled :
                        (state & ButtonState.Pushed) != 0 ? CheckBoxState.UncheckedPressed :
                        hot ? CheckBoxState.UncheckedHot :
                              CheckBoxState.UncheckedNormal;
                }

                var glyphSize = CheckBoxRenderer.GetGlyphSize(g, cs);
                var centered = DrawingUtils.CentredRectangle(rectangle, glyphSize);
                CheckBoxRenderer.DrawCheckBox(g, centered.Location, cs);
                return;
            }
            ControlPaint.DrawCheckBox(g, rectangle, state);
        }

        /// <summary>
        /// In multi-select mode the check box replaces the object-type icon in the image area. The
        /// text offset starts after the image area and a 2-pixel scaled gap, measured from the
        /// row's left edge, and each type routine moves it forward by what it draws.
        /// </summary>
        private void DrawItem(DrawItemEventArgs e)
        {
            var candidate = GetItem(e.Index);
            if (candidate == null)
                return;
            var backcolor = (e.State & DrawItemState.Checked) != 0 ? _candidateListInfo.Brush : SystemBrushes.Window;

            e.Graphics.FillRectangle(backcolor, e.Bounds);

            var maxWidth = e.Bounds.Width;

            var image = ImageUtils.GetObjectTypeImage(candidate);

            var imageRect = DrawingUtils.CentredRectangle(
                new Rectangle(
                    e.Bounds.Left,
                    e.Bounds.Top,
                    _imageAreaWidth,
                    e.Bounds.Height),
                 _imageSize);

            if (_candidateListInfo.IsMultiSelect)
            {
                var checkState = _checkedItems.Contains(candidate) ? ButtonState.Checked : ButtonState.Normal;
                DrawCheckBox(e.Graphics, imageRect, checkState, false);
            }
            else if (image != null)
            {
                e.Graphics.DrawImage(image, imageRect);
            }

            var offset = _imageAreaWidth + DrawingUtils.ScaleForDpi(2);

            // Routines that call GetColumnWidth clip the name to the first column and left-align
            // secondary text at the column border. The others run the name across the full row
            // width.
            switch (candidate.ObjectType)
            {
                case SqlPromptObjectType.Snippet:
                    DrawSnippet(candidate, ref offset, maxWidth, e);
                    break;

                case SqlPromptObjectType.SystemFunction:
                case SqlPromptObjectType.BuiltInFunction:
                    DrawBuiltInFunction(candidate, ref offset, maxWidth, e);
                    break;

                case SqlPromptObjectType.CommandWord:
                case SqlPromptObjectType.ControlWord:
                case SqlPromptObjectType.DataType:
                case SqlPromptObjectType.VIMKeyword:
                    DrawReservedWord(candidate, ref offset, maxWidth, e);
                    break;

                case SqlPromptObjectType.Variable:
                case SqlPromptObjectType.ScalarValuedVariable:
                case SqlPromptObjectType.ScalarValuedParameter:
                case SqlPromptObjectType.ScalarValuedFunction:
                    DrawVariableOrParameter(candidate, ref offset, maxWidth, e);
                    break;

                case SqlPromptObjectType.SqlCmdVariable:
                    DrawSqlCmdVariable(candidate, ref offset, maxWidth, e);
                    break;

                case SqlPromptObjectType.SqlCmdFile:
                    DrawSqlCmdLine(candidate, ref offset, maxWidth, e);
                    break;

                case SqlPromptObjectType.Column:
                    DrawColumn(candidate, ref offset, maxWidth, e);
                    break;

                case SqlPromptObjectType.Synonym:
                case SqlPromptObjectType.SynonymAggregateFunction:
                case SqlPromptObjectType.SynonymSimpleFunction:
                case SqlPromptObjectType.SynonymStoredProcedure:
                case SqlPromptObjectType.SynonymTableFunction:
                case SqlPromptObjectType.SynonymTableValuedFunction:
                    DrawSynonym(candidate, ref offset, maxWidth, e);
                    break;

                case SqlPromptObjectType.StringLiteral:
                    DrawStringLiteral(candidate, ref offset, maxWidth, e);
                    break;

                case SqlPromptObjectType.Trigger:
                    if (candidate is IDmlTriggerCandidate && candidate.HasOwner && !_uIOptions.ShowSchemaPrefixes)
                    {
                        // Triggers can exist in different tables, but when multi-owner is off
                        // we lose track of the owner when dealing with trigger candidates
                        // this causes any trigger within the list to be displayed alongside it's owner
                        DrawAllWithOwner(candidate, ref offset, maxWidth, e);
                    }
                    else
                    {
                        DrawAll(candidate, ref offset, maxWidth, e);
                    }
                    break;

                case SqlPromptObjectType.Table:
                case SqlPromptObjectType.View:
                    DrawTableOrView(candidate, ref offset, maxWidth, e);
                    break;

                default:
                    DrawDefault(candidate, ref offset, maxWidth, e);
                    break;
            }

            // Draws the separator under the last matching row, just above the checked group.
            // Example: divider 3 puts the line under item 2. A divider of -1 never matches a real
            // index.
            if (e.Index == _listDividerIndex - 1)
                e.Graphics.DrawLine(SystemPens.ControlLight, e.Bounds.Left - offset, e.Bounds.Bottom - 1, e.Bounds.Right, e.Bounds.Bottom - 1);
        }

        /// <summary>
        /// Detects duplicates only against the immediately neighbouring rows, so same-named
        /// candidates that are not adjacent are drawn without their owner.
        /// </summary>
        private void DrawDefault(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            // in-case the owner isn't duplicated, but from a whole schema, we need to display it
            // this is as it would make the duplicate names unknown, we should display the candidates owner if there is more than a single
            // candidate of the same name
            if (candidate.HasOwner && HasDuplicate(candidate, e.Index) && !_uIOptions.ShowSchemaPrefixes)
            {
                DrawAllWithOwner(candidate, ref offset, maxWidth, e);
                return;
            }

            DrawAll(candidate, ref offset, maxWidth, e);
        }

        private bool HasDuplicate(ICandidate candidate, int index)
        {
            var previousCandidate = GetItem(index - 1);
            var nextCandidate = GetItem(index + 1);

            return CandidateTypeAndTextSame(candidate, previousCandidate) ||
                CandidateTypeAndTextSame(candidate, nextCandidate);
        }

        /// <summary>
        /// Compares object type plus Name, ordinal and ignoring case, so "Orders" and "orders" of
        /// the same type count as duplicates. CompletionName is not used here.
        /// </summary>
        private static bool CandidateTypeAndTextSame(ICandidate candidateA, ICandidate candidateB)
        {
            if (candidateA is null || candidateB is null)
            {
                return false;
            }

            return candidateA.ObjectType == candidateB.ObjectType &&
                string.Equals(candidateA.Name, candidateB.Name, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The name is auto-cased against the filter and layout options. Checked rows in
        /// multi-select mode are drawn in one colour without match highlighting, because they may
        /// not match the current filter at all.
        /// </summary>
        private IEnumerable<TextFragment> GenerateTextItemList(ICandidate candidate, Color foreColor, Color highlightColor)
        {
            string candidateName = AutoCasedNameProvider.GetAutoCasedCandidateName(candidate, _filterString, _sharedLayoutOptions);
            if (IsMultiSelect && _checkedItems.Contains(candidate))
            {
                return TextHighlighter.GenerateNoFragmentHighlights(candidateName, foreColor);
            }

            var filter = candidate.GetRawFilter(_filterString);
            return TextHighlighter.GenerateHighlightFragments(candidateName, filter, foreColor, highlightColor);
        }

        /// <summary>
        /// Lays fragments left to right from the running offset. Each is shortened with an ellipsis
        /// to fit the space left before maxWidth, which is relative to the row's left edge. The
        /// offset then advances by the measured width of the possibly shortened text, so later
        /// fragments start right after it.
        /// </summary>
        private void DrawTextItemList(IEnumerable<TextFragment> textItemList, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var g = e.Graphics;
            var textFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

            foreach (var textItem in textItemList)
            {
                var bounds = DrawingUtils.CentredRectangle(
                    new Rectangle(e.Bounds.Left + offset, e.Bounds.Top, maxWidth - offset, e.Bounds.Height),
                    new Size(maxWidth - offset, _fontHeight),
                    System.Drawing.ContentAlignment.MiddleLeft);

                var text = TextDrawingUtils.AddEllipsis(g, textItem.Text, e.Font, bounds.Size, textFormatFlags);
                var size = TextRenderer.MeasureText(g, text, e.Font, s_MaxSize, textFormatFlags);
                TextRenderer.DrawText(g, text, e.Font, bounds, textItem.Color, textFormatFlags);

                offset += size.Width;
            }
        }

        /// <summary>
        /// Built-in and system functions are drawn in magenta, with the usual filter highlight.
        /// </summary>
        private void DrawBuiltInFunction(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var fragments = GenerateTextItemList(candidate, Color.Magenta, _filterColor);
            DrawTextItemList(fragments, ref offset, maxWidth, e);
        }

        /// <summary>
        /// Command words, control words, data types and keywords are drawn in blue, except those
        /// the lexer classes as an opening operator bracket.
        /// </summary>
        private void DrawReservedWord(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var formattingType = FormattingUtils.GetFormattingType(candidate.CompletionName);

            var reservedWordColor = Color.Blue;
            if (formattingType == SQLLexer.WordType.OperatorLeftBracket)
            {
                // Display functions in gray (we judge it better than function color which is grayish-blue)
                reservedWordColor = Color.Gray;
            }
            var fragments = GenerateTextItemList(candidate, reservedWordColor, _filterColor);
            DrawTextItemList(fragments, ref offset, maxWidth, e);
        }

        /// <summary>
        /// Draws the name, then the type string in blue after one space, only when GetTypeString
        /// finds a type.
        /// </summary>
        private void DrawVariableOrParameter(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var fragments = GenerateTextItemList(candidate, e.ForeColor, _filterColor);
            DrawTextItemList(fragments, ref offset, maxWidth, e);

            var typeString = GetTypeString(candidate);
            if (typeString != null)
            {
                DrawText(" " + typeString.Trim(), Color.Blue, ref offset, maxWidth, e);
            }
        }

        /// <summary>
        /// The name, type, nullability text and key icons are all limited to the first column.
        /// Source text follows: an aliased column appends its inner object name right after the
        /// icons, while another column with a table owner puts the owner's type name at the second
        /// column border.
        /// </summary>
        private void DrawColumn(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var column = (IColumnCandidate)candidate;
            var columnWidth = GetColumnWidth(e.Bounds);
            var fragments = GenerateTextItemList(candidate, e.ForeColor, _filterColor);
            DrawTextItemList(fragments, ref offset, columnWidth, e);

            var typeString = GetTypeString(column);
            var nullableString = column.IsNullable ? "" : " not null";

            DrawText(" " + typeString, Color.Blue, ref offset, columnWidth, e);
            DrawText(nullableString, Color.DarkGray, ref offset, columnWidth, e);
            if (column.IsPrimaryKeyColumn)
            {
                DrawImage(ResourceCache<Icons>.GetBitmap("PrimaryKey11"), 11, ref offset, columnWidth, e);
            }
            if (column.IsForeignKeyColumn)
            {
                // Overlap the two key icons because they're almost 1px too wide to sit side by side
                if (column.IsPrimaryKeyColumn)
                {
                    offset -= DrawingUtils.ScaleForDpi(2);
                }
                DrawImage(ResourceCache<Icons>.GetBitmap("ForeignKey11"), 11, ref offset, columnWidth, e);
            }

            // if the column is an alias, the source will be listed
            if (column is IAliasedColumnCandidate aliasColumn ) 
            {
                DrawText("  " + aliasColumn.InnerObject.CompletionName, Color.Gray,
                    ref offset, maxWidth, e);
            }
            else if (column.TableOwner != null)
            {
                offset = columnWidth; // Left-align owner type names
                DrawText(column.TableOwner.TypeName, Color.Gray, ref offset, maxWidth, e);
            }
        }

        /// <summary>
        /// Draws the variable name in the first column and its value left-aligned at the second
        /// column border, in grey.
        /// </summary>
        private void DrawSqlCmdVariable(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var sqlCmdVariable = (ISqlCmdVariableCandidate)candidate;
            var columnWidth = GetColumnWidth(e.Bounds);
            var fragments = GenerateTextItemList(candidate, e.ForeColor, _filterColor);
            DrawTextItemList(fragments, ref offset, columnWidth, e);
            offset = columnWidth; // Left-align value
            DrawText(sqlCmdVariable.Value, Color.Gray, ref offset, maxWidth, e);
        }

        /// <summary>
        /// SQLCMD file entries get a blue name and, when the candidate implements
        /// ISqlCmdFileCandidate, a trailing browse marker.
        /// </summary>
        private void DrawSqlCmdLine(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var fragments = GenerateTextItemList(candidate, Color.Blue, _filterColor);
            DrawTextItemList(fragments, ref offset, maxWidth, e);
            if (candidate is ISqlCmdFileCandidate)
            {
                DrawText(" (Browse...)", Color.Black, ref offset, maxWidth, e);
            }
        }

        /// <summary>
        /// Any candidate whose ObjectType is Snippet must be a Snippet instance, or the cast
        /// throws. Its description is shown in the second column.
        /// </summary>
        private void DrawSnippet(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var snippet = (Snippet)candidate;
            var columnWidth = GetColumnWidth(e.Bounds);
            var fragments = GenerateTextItemList(candidate, e.ForeColor, _filterColor);
            DrawTextItemList(fragments, ref offset, columnWidth, e);
            offset = columnWidth;
            DrawText(snippet.Description, Color.Gray, ref offset, maxWidth, e);
        }

        /// <summary>
        /// A synonym-type candidate that does not implement ISynonymCandidate is drawn as a plain
        /// name, with no base name.
        /// </summary>
        private void DrawSynonym(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var synonym = candidate as ISynonymCandidate;
            if (synonym == null)
            {
                DrawAll(candidate, ref offset, maxWidth, e);
                return;
            }
            var fragments = GenerateTextItemList(candidate, e.ForeColor, _filterColor);
            var columnWidth = GetColumnWidth(e.Bounds);
            DrawTextItemList(fragments, ref offset, columnWidth, e);
            offset = columnWidth; // Left-align base name
            DrawText(synonym.BaseName, Color.Gray, ref offset, maxWidth, e);
        }

        /// <summary>
        /// Uses the duplicate-aware default drawing, then adds the trigger icon after the name when
        /// the candidate is a table that has triggers.
        /// </summary>
        private void DrawTableOrView(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            DrawDefault(candidate, ref offset, maxWidth, e);

            var table = candidate as ITableCandidate;
            if (table != null && table.HasTriggers)
            {
                DrawImage(ResourceCache<Icons>.GetBitmap("Trigger11"), 11, ref offset, maxWidth, e);
            }
        }

        /// <summary>
        /// Puts the name in the first column and the owner name left-aligned at the column border,
        /// so same-named rows can be told apart.
        /// </summary>
        private void DrawAllWithOwner(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var columnWidth = GetColumnWidth(e.Bounds);
            var fragments = GenerateTextItemList(candidate, e.ForeColor, _filterColor);
            DrawTextItemList(fragments, ref offset, columnWidth, e);
            offset = columnWidth; // Left-align owner name
            DrawText(candidate.OwnerCandidateName, Color.Gray, ref offset, maxWidth, e);
        }

        private void DrawAll(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var fragments = GenerateTextItemList(candidate, e.ForeColor, _filterColor);
            DrawTextItemList(fragments, ref offset, maxWidth, e);
        }

        /// <summary>
        /// Unlike the other two-column routines, the literal text may run past the first column,
        /// because it is drawn to maxWidth. A description, when present, is drawn from the column
        /// border regardless of where the text ended.
        /// </summary>
        private void DrawStringLiteral(ICandidate candidate, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var literal = (IStringLiteralCandidate)candidate;
            var columnWidth = GetColumnWidth(e.Bounds);
            var fragments = GenerateTextItemList(candidate,
                Color.FromArgb(255, 52, 0), _filterColor);
            DrawTextItemList(fragments, ref offset, maxWidth, e);

            if (string.IsNullOrEmpty(literal.Description)) return;
            offset = columnWidth;
            DrawText(literal.Description, Color.Gray, ref offset, maxWidth, e);
        }

        /// <summary>
        /// The offset advances by the untruncated width of the text, measured before the ellipsis
        /// is added, and not by the width actually drawn.
        /// </summary>
        private void DrawText(string text, Color color, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var g = e.Graphics;
            var bounds = DrawingUtils.CentredRectangle(
                new Rectangle(e.Bounds.Left + offset, e.Bounds.Top, maxWidth - offset, e.Bounds.Height),
                new Size(maxWidth - offset, _fontHeight),
                System.Drawing.ContentAlignment.MiddleLeft);

            var flags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
            var size = TextRenderer.MeasureText(g, text, e.Font, s_MaxSize, flags);
            text = TextDrawingUtils.AddEllipsis(g, text, e.Font, bounds.Size, flags);

            TextRenderer.DrawText(g, text, e.Font, bounds, color, flags);

            offset += size.Width;
        }

        /// <summary>
        /// Places the image 2 pixels after the offset, centred vertically, and clips it to the
        /// space left before maxWidth. Example: left 0, maxWidth 160, offset 150, size 11 gives
        /// left 152 and a clipped width of 8. With no space left it returns without moving the
        /// offset; otherwise the offset grows by the image size.
        /// </summary>
        private static void DrawImage(Image image, int imageSize, ref int offset, int maxWidth, DrawItemEventArgs e)
        {
            var g = e.Graphics;
            imageSize = DrawingUtils.ScaleForDpi(imageSize);
            var top = e.Bounds.Top + ((e.Bounds.Height - imageSize) / 2);
            var left = e.Bounds.Left + offset + 2;
            var width = imageSize;
            var widthMax = e.Bounds.Left + maxWidth;

            if ((widthMax - left) <= width)
            {
                width = widthMax - left;
            }

            if (width <= 0)
            {
                return;
            }

            var bounds = new Rectangle(left, top, width, imageSize);

            using (g.ClipGraphics(bounds))
            {
                g.DrawImage(image, bounds.X, bounds.Y, imageSize, imageSize);
            }

            offset += imageSize;
        }

        /// <summary>
        /// Checks the scalar case first, then a table-valued variable with a known type, then a
        /// parameter. Returns null when none apply; callers use that to skip the type text and to
        /// decide whether a row has a second column.
        /// </summary>
        public string GetTypeString(ICandidate candidate)
        {
            if (candidate is IScalar scalar)
            {
                return TypeFormatter.FormatDataType(scalar);
            }
            if (candidate is ITableValuedVariableCandidate candidateWithDataType && candidateWithDataType.VariableType != null)
            {
                return candidateWithDataType.VariableType.TypeName;
            }
            if (candidate is IParameterCandidate parameter)
            {
                return TypeFormatter.FormatDataType(parameter);
            }
            return null;
        }

        /// <summary>
        /// Selects every row index without checking anything. CheckedItemsChanged is still raised
        /// so listeners refresh.
        /// </summary>
        public void SelectAll()
        {
            if (!IsMultiSelect) return;
            for (var i = 0; i < _candidateList.Count; i++)
            {
                _selectedItems.Add(i);
            }
            Invalidate();
            OnCheckedItemsChanged();
        }

        /// <summary>
        /// Checks only candidates in the currently displayed list; checks on candidates outside it
        /// are kept as they are.
        /// </summary>
        public void CheckAll()
        {
            if (!IsMultiSelect) return;
            foreach (var candidate in _candidateList)
            {
                _checkedItems.Add(candidate);
            }
            Invalidate();
            OnCheckedItemsChanged();
        }

        /// <summary>
        /// Unchecks only the displayed candidates, so checked items hidden by the current grouping
        /// stay checked.
        /// </summary>
        public void CheckNone()
        {
            if (!IsMultiSelect) return;
            foreach (var candidate in _candidateList)
            {
                _checkedItems.Remove(candidate);
            }
            Invalidate();
            OnCheckedItemsChanged();
        }

        public void MoveUp()
        {
            MoveToLine(CurrentItemIndex - 1);
        }

        public void MoveDown()
        {
            MoveToLine(CurrentItemIndex + 1);
        }

        /// <summary>
        /// Moves one row less than a page, so the old top row stays in view. Example: current 10
        /// with LargeChange 5 goes to 6; results below 0 become 0.
        /// </summary>
        public void MovePageUp()
        {
            var newPosition = CurrentItemIndex - _vScrollBar.LargeChange + 1;
            if (newPosition < 0)
                newPosition = 0;
            MoveToLine(newPosition);
        }

        /// <summary>
        /// Mirror of MovePageUp, clamped to the last item. Example: current 10 with LargeChange 5
        /// goes to 14.
        /// </summary>
        public void MovePageDown()
        {
            var newPosition = CurrentItemIndex + _vScrollBar.LargeChange - 1;
            if (newPosition >= Count)
                newPosition = Count - 1;

            MoveToLine(newPosition);
        }

        public void MoveHome()
        {
            MoveToLine(0);
        }

        public void MoveEnd()
        {
            MoveToLine(Count - 1);
        }

        /// <summary>
        /// Row height and image sizes are recomputed from the new font; until this is called
        /// ItemHeight stays at its initial 1.
        /// </summary>
        public void UpdateFont(Font f)
        {
            Font = f;
            SetUpLineHeight();
        }

        /// <summary>
        /// Recomputes rows per page and re-clamps the scroll value against the new LargeChange.
        /// ResizeRedraw, set in Initialise, handles the repaint.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            UpdateScrollBar();
            ScrollToLine(_vScrollBar.Value, false);
            base.OnResize(e);
        }

        /// <summary>
        /// Does nothing while the scroll bar is hidden. The target is clamped to 0 through Maximum
        /// - LargeChange + 1, the last value that still fills the page. Changing Value also fires
        /// the ValueChanged handler, which refreshes the control and raises Scrolled itself before
        /// this method raises it.
        /// </summary>
        private void ScrollToLine(int lineNumber, bool refresh)
        {
            if (!_vScrollBar.Visible)
            {
                return;
            }

            var oldValue = _vScrollBar.Value;
            if (lineNumber < 0)
            {
                _vScrollBar.Value = 0;
            }
            else if (lineNumber < _vScrollBar.Maximum - _vScrollBar.LargeChange + 1)
            {
                _vScrollBar.Value = lineNumber;
            }
            else
            {
                _vScrollBar.Value = _vScrollBar.Maximum - _vScrollBar.LargeChange + 1;
            }

            if (oldValue == _vScrollBar.Value)
                return;

            if (refresh)
            {
                Invalidate();
            }

            OnScrolled();
        }

        public event EventHandler Scrolled;

        private void OnScrolled()
        {
            Scrolled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the live Shift and Ctrl states from the high bit of GetKeyState, so keyboard moves
        /// extend or toggle the selection according to the modifiers held down.
        /// </summary>
        private void MoveToLine(int lineNumber)
        {
            var shift = (Native.GetKeyState((int)Keys.ShiftKey) & 0x8000) != 0;
            var ctrl = (Native.GetKeyState((int)Keys.ControlKey) & 0x8000) != 0;
            UpdateScrollBar();
            MoveToLine(lineNumber, shift, ctrl);
        }

        /// <summary>
        /// Wraps at both ends: below 0 moves to the last item and past the end moves to the first.
        /// Example with 5 items: MoveUp from 0 goes to 4, and MoveDown from 4 goes to 0. The
        /// selection is cleared unless Ctrl is held in multi-select mode.
        /// </summary>
        private void MoveToLine(int lineNumber, bool shift, bool ctrl)
        {
            if (!Enabled)
                return;

            var oldCurrentItemIndex = CurrentItemIndex;

            if (!ctrl || !IsMultiSelect)
            {
                _selectedItems.Clear();
            }

            if (lineNumber < 0)
            {
                UpdateScrollBar();
                CurrentItemIndex = _candidateList.Count - 1;
            }
            else if (lineNumber < _candidateList.Count)
            {
                CurrentItemIndex = lineNumber;
            }
            else
            {
                CurrentItemIndex = 0;
            }
            MakeLineVisible();

            if (oldCurrentItemIndex != CurrentItemIndex)
            {
                if (ChangedCandidate != null)
                {
                    // The pixel offset of the row from the top of the view; MakeLineVisible has
                    // already run, so the row is on screen. Example: current 7, scroll value 3,
                    // ItemHeight 22 gives 88.
                    var tipLineNumber = (CurrentItemIndex - _vScrollBar.Value) * ItemHeight;
                    ChangedCandidate(this, new ChangedCandidateEventArgs(GetCurrentItem(), tipLineNumber));
                }

                Invalidate();
            }

            if (IsMultiSelect)
            {
                // Shift adds the inclusive range between the anchor and the current row and keeps
                // the anchor. Ctrl toggles the current row and moves the anchor to it. No modifier
                // selects just this row, since the set was cleared above.
                if (shift)
                {
                    int startSelection;
                    int endSelection;
                    if (_selectionStart < CurrentItemIndex)
                    {
                        startSelection = _selectionStart;
                        endSelection = CurrentItemIndex;
                    }
                    else
                    {
                        startSelection = CurrentItemIndex;
                        endSelection = _selectionStart;
                    }
                    for (var i = startSelection;
                        i <= endSelection;
                        i++)
                    {
                        _selectedItems.Add(i);
                    }
                }
                else if (ctrl)
                {
                    if (!_selectedItems.Remove(CurrentItemIndex))
                    {
                        _selectedItems.Add(CurrentItemIndex);
                    }
                    _selectionStart = CurrentItemIndex;
                }
                else
                {
                    _selectedItems.Add(CurrentItemIndex);
                    _selectionStart = CurrentItemIndex;
                }
            }
            else
            {
                _selectedItems.Add(CurrentItemIndex);
                _selectionStart = CurrentItemIndex;
            }

            Invalidate();
        }

        /// <summary>
        /// Scrolls so the current row becomes the top row if it is above the view, or the bottom
        /// row if it is below. Example: 5 rows per page, value 0, current 7 gives value 3.
        /// </summary>
        private void MakeLineVisible()
        {
            if (CurrentItemIndex < 0)
                return;
            if (CurrentItemIndex < _vScrollBar.Value)
            {
                _vScrollBar.Value = CurrentItemIndex;
                Invalidate();
            }
            else if (CurrentItemIndex > _vScrollBar.Value + (_itemsPerPage - 1) && _itemsPerPage >= 1)
            {
                _vScrollBar.Value = CurrentItemIndex - (_itemsPerPage - 1);
                Invalidate();
            }
        }

        /// <summary>
        /// Decides which rows offer the draggable column divider: always columns, snippets and
        /// string literals; variables only when a type string exists; DML triggers only with an
        /// owner. Disabled controls never offer it.
        /// </summary>
        private bool CandidateHasColumns(ICandidate candidate)
        {
            var hasColumns = false;
            if (!Enabled)
                return false;

            switch (candidate.ObjectType)
            {
                case SqlPromptObjectType.Variable:
                case SqlPromptObjectType.ScalarValuedVariable:
                case SqlPromptObjectType.ScalarValuedParameter:
                case SqlPromptObjectType.ScalarValuedFunction:
                    hasColumns = GetTypeString(candidate) != null;
                    break;
                case SqlPromptObjectType.Column:
                case SqlPromptObjectType.Snippet:
                case SqlPromptObjectType.StringLiteral:
                    hasColumns = true;
                    break;
                case SqlPromptObjectType.Trigger:
                    hasColumns = candidate is IDmlTriggerCandidate && candidate.HasOwner;
                    break;
            }

            return hasColumns;
        }

        /// <summary>
        /// Returning without calling base means the click does not activate this window, while the
        /// mouse message is still delivered to the handlers below.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x21) // WM_MOUSEACTIVATE
            {
                m.Result = (IntPtr)3;  // MA_NOACTIVATE
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Screen Y of the top of the current row. A current index of -1 gives a point one row
        /// above the view's top.
        /// </summary>
        public int GetCurrentItemY()
        {
            var point = new Point(0, (CurrentItemIndex - _vScrollBar.Value) * ItemHeight);
            return PointToScreen(point).Y;
        }

        /// <summary>
        /// Refresh repaints right away instead of waiting, so the list follows the scroll bar thumb
        /// while it is dragged.
        /// </summary>
        private void OnVScrollBarValueChanged(object sender, EventArgs e)
        {
            Refresh();
            OnScrolled();
        }

        public event EventHandler CheckedItemsChanged;

        private void OnCheckedItemsChanged()
        {
            CheckedItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A press within 3 pixels of the column border, on a row that has columns, starts a
        /// divider drag. Otherwise the row is hit-tested. A press on the check box of an already
        /// selected row leaves the selection alone, so a multi-row selection survives until
        /// OnMouseUp toggles it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _mouseDown = true;

            if (_candidateListInfo == null)
                return;

            if (IsOverColumnDivider(e.X, e.Y))
            {
                _mouseDownResizeColumn = true;
                _drawResizeColumn = true;
                ResizeColumnDivider(e.X);
                Invalidate();
            }
            else
            {
                _mouseDownInCheckBox = IsInCheckBox(e.X);

                _mouseDownIndex = GetItemIndexFromMouse(e.Y);
                if (_mouseDownInCheckBox && _selectedItems.Contains(_mouseDownIndex))
                {
                    // Don't need to do anything; MouseUp handles checking or unchecking as appropriate
                }
                else
                {
                    MouseMoveSelection(e, false, _mouseDownInCheckBox);
                }
            }
        }

        /// <summary>
        /// While the button is held, moving either drags the divider or extends the selection with
        /// Shift semantics. A pointer above or below the control scrolls toward the row it points
        /// at. Without a button held, only the split cursor and border line respond to hovering.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_candidateList == null)
                return;

            if (_mouseDown)
            {
                if (_mouseDownResizeColumn)
                {
                    ResizeColumnDivider(e.X);
                }
                else
                {
                    MouseMoveSelection(e, true, false);

                    // also scroll to line if mouse is dragging
                    if (e.Y < 0 || e.Y >= Height)
                    {
                        var itemIndex = GetItemIndexFromMouse(e.Y);
                        ScrollToLine(itemIndex, true);
                    }
                }
            }
            else if (IsOverColumnDivider(e.X, e.Y))
            {
                if (Cursor != Cursors.VSplit)
                    Cursor = Cursors.VSplit;
                if (!_drawResizeColumn)
                {
                    _drawResizeColumn = true;
                    Invalidate();
                }
            }
            else
            {
                if (Cursor != Cursors.Arrow)
                    Cursor = Cursors.Arrow;

                if (_drawResizeColumn)
                {
                    _drawResizeColumn = false;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Toggles checks only for a single click whose press and release both land in the check
        /// box of the same row. The final OnMouseMove call resets the cursor and border-line hover
        /// state now that _mouseDown is false.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_candidateListInfo == null)
                return;

            _mouseDown = false;
            if (_mouseDownResizeColumn)
            {
                _mouseDownResizeColumn = false;
                if (Cursor != Cursors.Arrow)
                    Cursor = Cursors.Arrow;
                Invalidate();
            }
            else
            {
                var inCheckBox = IsInCheckBox(e.X);
                var index = GetItemIndexFromMouse(e.Y);
                if (e.Clicks == 1 && _candidateListInfo.IsMultiSelect
                    && _mouseDownIndex == index && _mouseDownInCheckBox && inCheckBox)
                {
                    ToggleCheckBoxes();
                }
            }
            OnMouseMove(e);
        }

        /// <summary>
        /// Multi-select lists toggle the checks of the selected rows; single-select lists ask the
        /// owner to complete with the current candidate.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            if (IsMultiSelect)
            {
                ToggleCheckBoxes();
            }
            else
            {
                CompleteCandidate?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Turns the pointer X into a fraction of the text width after the image area. Example:
        /// left 0, width 300, image area 20, x 160 gives 140 / 280 = 0.5. The setter clamps the
        /// value, and changes of 0.01 or less skip the repaint.
        /// </summary>
        private void ResizeColumnDivider(int x)
        {
            var rect = GetItemRect(0);
            var oldDivider = ColumnDivider;

            ColumnDivider = (x - rect.Left - _imageAreaWidth) / (float)(rect.Width - _imageAreaWidth);
            if (Math.Abs(oldDivider - ColumnDivider) > 0.01)
                Invalidate();
        }

        /// <summary>
        /// The hit band is strictly within 3 pixels either side of the border, so X from border - 2
        /// to border + 2 counts. The row under the pointer must exist and have a second column.
        /// </summary>
        private bool IsOverColumnDivider(int x, int y)
        {
            var index = GetItemIndexFromMouse(y);
            var candidate = GetItem(index);
            var rect = GetItemRect(index);
            var columnWidth = GetColumnWidth(rect);
            var columnBorder = rect.Left + columnWidth;
            return x > columnBorder - 3 && x < columnBorder + 3 && candidate != null && CandidateHasColumns(candidate);
        }

        /// <summary>
        /// For Y below the control, rows are counted from the bottom edge and added to the scroll
        /// value. Example: Y = Height + 30 with ItemHeight 22 gives value + 1. Negative Y is
        /// truncated toward zero, so -10 gives the top row and -30 one row above it. The result may
        /// be out of range; callers either clamp it or go through GetItem.
        /// </summary>
        private int GetItemIndexFromMouse(int y)
        {
            int index;
            if (y >= Height)
            {
                index = (y - Height) / ItemHeight + _vScrollBar.Value;
            }
            else
            {
                index = y / ItemHeight + _vScrollBar.Value;
            }

            if (_listDividerIndex == 0)
                index--;

            return index;
        }

        /// <summary>
        /// Tests X only, against the image area, which starts after the owner strip when prefixes
        /// are shown. The result is used in any mode, but only multi-select mode paints check boxes
        /// there.
        /// </summary>
        private bool IsInCheckBox(int x)
        {
            var inCheckBox = false;
            // if owner is shown, the checkbox is in the mid-section
            if (_uIOptions.ShowSchemaPrefixes)
            {
                if (x - OwnerWidth < _imageAreaWidth && x > OwnerWidth)
                {
                    inCheckBox = true;
                }
            }
            else
            {
                if (x < _imageAreaWidth)
                {
                    inCheckBox = true;
                }
            }

            return inCheckBox;
        }

        /// <summary>
        /// Maps an in-view Y to an item, allowing for the placeholder row, and clamps it to the
        /// list range. A check-box press selects just that row, ignoring modifiers. A drag extends
        /// the range from the anchor. A plain press uses the live Shift and Ctrl keys.
        /// </summary>
        private void MouseMoveSelection(MouseEventArgs e, bool extendSelection, bool inCheckBoxes)
        {
            if (Count == 0)
                return;

            var lineNumber = (e.Y / ItemHeight) + _vScrollBar.Value;
            var itemIndex = lineNumber - (_listDividerIndex == 0 ? 1 : 0);
            if (itemIndex < 0)
                itemIndex = 0;
            else if (itemIndex >= _candidateList.Count)
                itemIndex = _candidateList.Count - 1;

            if (inCheckBoxes)
            {
                MoveToLine(itemIndex, false, false);
            }
            else if (extendSelection)
            {
                MoveToLine(itemIndex, true, false);
            }
            else
            {
                MoveToLine(itemIndex);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // One wheel notch is 120 units, scaled by the system's lines-per-notch setting.
            // Example: delta 120 with 3 lines scrolls up 3 rows; a negative delta scrolls down.
            var linesToScroll = DrawingUtils.Round(e.Delta * SystemInformation.MouseWheelScrollLines / 120F);
            var lineNumber = _vScrollBar.Value - linesToScroll;
            ScrollToLine(lineNumber, true);
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Takes the first _itemsPerPage entries counted from index 0 and yields the owner name of
        /// each one DrawOwner would label; repeated names are yielded each time.
        /// </summary>
        public IEnumerable<string> GetVisibleSchemas()
        {
            var max = Math.Min(_candidateList.Count, _itemsPerPage);
            for (var i = 0; i < max; i++)
            {
                var candidate = _candidateList[i];
                if (candidate != null
                    && candidate.HasOwner
                    && ShouldDisplayOwner(candidate, candidate.OwnerCandidate))
                {
                    yield return candidate.OwnerCandidateName;
                }
            }
        }

        /// <summary>
        /// Docks the scroll bar to the right edge, so GetItemRect subtracts its width, and wires
        /// its ValueChanged handler. DoubleBuffered avoids flicker, because every paint refills the
        /// whole background.
        /// </summary>
        private void InitializeComponent()
        {
            this._vScrollBar = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // _vScrollBar
            // 
            this._vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this._vScrollBar.Location = new System.Drawing.Point(429, 0);
            this._vScrollBar.Name = "_vScrollBar";
            this._vScrollBar.Size = new System.Drawing.Size(18, 372);
            this._vScrollBar.TabIndex = 0;
            this._vScrollBar.ValueChanged += new System.EventHandler(this.OnVScrollBarValueChanged);
            // 
            // CandidateListBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this._vScrollBar);
            this.DoubleBuffered = true;
            this.Name = "CandidateListBox";
            this.Size = new System.Drawing.Size(447, 372);
            this.ResumeLayout(false);

        }

        bool ITransparentEnabledControl.Visible => Visible;

        /// <summary>
        /// Equality by exact, case-sensitive Name. ChangeCandidateLists uses it to decide whether a
        /// new input is the same list and the current row can be kept. GetHashCode needs a non-null
        /// Name.
        /// </summary>
        private sealed class CandidateNameComparer : IEqualityComparer<ICandidate>
        {
            public bool Equals(ICandidate x, ICandidate y)
            {
                if (x == y)
                    return true;
                if (x == null || y == null)
                    return false;
                return string.Equals(x.Name, y.Name);
            }

            public int GetHashCode(ICandidate obj)
            {
                return obj.Name.GetHashCode();
            }
        }
    }
}
