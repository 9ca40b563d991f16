/*
 * Shows one side of a line-by-line comparison, chosen by LeftSide, in a text box whose rows are
 * grouped into named regions that can collapse to a two-row header. DisplayDifferences loads the
 * ComparisonString list and the regions, sizes per-character format and difference arrays, numbers
 * the lines and passes the control to LexerService.Lex; SetCharFormat and SetCharDifferent write
 * into those arrays. Painting, copying, finding and caret moves go through one mapping from
 * display rows to comparison strings. That mapping walks the region markers: a hidden region takes
 * two rows while collapsible regions are shown, otherwise one row per string. Display settings and
 * their change events come from the IObjectDiffState assigned to ObjectDiffState, and collapsed
 * state per region name is remembered for each object type description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using JetBrains.Annotations;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.TextBoxControls;
using ZalriLio.Shared.Utils.TextDifferencing;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.ExpandContractImages;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;
using Ninject;
using SettingsService = ZalriLio.Compare.CommonUI.Interfaces.SettingsService;

namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
    /// <summary>
    /// ISettableCharFormat is reached through GetLineText, SetCharFormat and SetCharDifferent; the
    /// explicit GetLineText implementation below only forwards to the protected override.
    /// </summary>
    internal sealed class CollapsibleTextBox : ColoredTextBox, ISettableCharFormat
    {
        /// <summary>
        /// Carries the name of the region whose Hidden flag ExpandContractRegionMarker has just
        /// changed; several markers can share one name, and each raises its own event.
        /// </summary>
        public class RegionEventArgs : EventArgs
        {
            public RegionEventArgs(string regionName)
            {
                RegionName = regionName;
            }

            public string RegionName { get; }
        }

        /// <summary>
        /// StartLine and EndLine are inclusive comparison-string indexes; Hidden collapses the
        /// region to its two header rows, but only while ShowCollapsibleRegions is true; Different
        /// is taken from the region's first string in DisplayDifferences.
        /// </summary>
        public class RegionMarker
        {
            public bool Different;
            public int EndLine;

            public bool Hidden;

            public string Name;
            public int StartLine;

            public RegionMarker(string name, int startLine, int endLine, bool hidden, bool different)
            {
                Name = name;
                StartLine = startLine;
                EndLine = endLine;
                Hidden = hidden;
                Different = different;
            }
        }

        /// <summary>
        /// Splits one comparison string into runs for the base text box to paint; m_LineIndex is a
        /// comparison-string index, not a display row, and m_CharIndex with m_First carry the
        /// position from one GetNextFormat call to the next.
        /// </summary>
        private class CharacterFormatProvider : ICharacterFormatProvider
        {
            private readonly CollapsibleTextBox m_CollapsibleTextBox;
            private readonly bool m_LeftSide;
            private readonly ILexerService m_LexerService;
            private readonly int m_LineIndex;
            private readonly int m_SelectionEnd;
            private readonly int m_SelectionStart;
            private readonly SynchronizationDirection m_SynchronizationDirection;
            private int m_CharIndex;
            private CharacterFormat m_CurrentFormat;
            private FormattingType m_CurrentFormattingType;
            private bool m_CurrentDifferent;
            /// <summary>
            /// True until the first GetNextFormat call after construction or MoveTo; that call
            /// reports the run at m_CharIndex without advancing.
            /// </summary>
            private bool m_First = true;

            public CharacterFormatProvider(ILexerService lexerService,
                int lineIndex,
                CollapsibleTextBox baseTextBox,
                int selectionStart,
                int selectionEnd,
                bool leftSide,
                SynchronizationDirection synchronizationDirection)
            {
                m_LexerService = lexerService;
                m_CollapsibleTextBox = baseTextBox;
                m_LineIndex = lineIndex;
                m_CharIndex = 0;
                m_CurrentFormat = default(CharacterFormat);
                m_SelectionStart = selectionStart;
                m_SelectionEnd = selectionEnd;
                m_LeftSide = leftSide;
                m_SynchronizationDirection = synchronizationDirection;
            }

            public CharacterFormat CurrentFormat
            {
                get { return m_CurrentFormat; }
            }

            /// <summary>
            /// The next GetNextFormat then reports the run starting at charIndex rather than the
            /// run after it.
            /// </summary>
            public void MoveTo(int charIndex)
            {
                m_First = true;
                m_CharIndex = charIndex;
            }

            /// <summary>
            /// Runs of characters with one lexer formatting type, selection and difference state:
            /// the fore colour is the lexer's colour of the type, the back colour the side's
            /// difference colour on the characters marked different (SetCharDifferent). Each call
            /// after the first moves to the next run.
            /// </summary>
            public bool GetNextFormat(int maxChar)
            {
                // The first call reports a run even when the line has no characters, as for an
                // absent side or empty string, because GetFormattingType's result is ignored here
                // and the type falls back to Other.
                if (m_First)
                {
                    m_First = false;
                    m_CurrentFormat.Start = m_CharIndex;
                    GetFormattingType(m_CharIndex, out m_CurrentFormattingType);
                    SetCurrentFormat(m_CurrentFormattingType, IsSelected(m_CharIndex), IsDifferent(m_CharIndex));
                    return true;
                }

                // Advances one character at a time until the type, selection or difference state
                // changes. Example: types Keyword, Keyword, Other, no selection, maxChar 10: the
                // first call gives a run at 0, the second stops at index 2 and gives a run at 2,
                // the third passes the end and returns false.
                while (true)
                {
                    m_CharIndex++;
                    FormattingType formattingType;
                    if (!GetFormattingType(m_CharIndex, out formattingType)) return false;

                    var selected = IsSelected(m_CharIndex);
                    var different = IsDifferent(m_CharIndex);
                    if (formattingType != m_CurrentFormattingType || selected != m_CurrentFormat.Selected || different != m_CurrentDifferent)
                    {
                        m_CurrentFormattingType = formattingType;
                        SetCurrentFormat(formattingType, selected, different);
                        break;
                    }
                    // The change test comes before this limit, so a run starting exactly at
                    // maxChar is still reported, while an unchanged run reaching maxChar ends the
                    // walk.
                    if (m_CharIndex >= maxChar) return false;
                }
                m_CurrentFormat.Start = m_CharIndex;
                return true;
            }

            /// <summary>
            /// Each array has this side's string length, so positions past it read as Other and
            /// return false, which ends GetNextFormat's walk.
            /// </summary>
            private bool GetFormattingType(int charIndex, out FormattingType formattingType)
            {
                var formats = m_CollapsibleTextBox.m_CharacterFormat[m_LineIndex];
                formattingType = charIndex < formats.Length ? formats[charIndex] : FormattingType.Other;
                return charIndex < formats.Length;
            }

            /// <summary>
            /// Half-open range: the character at selectionEnd is not selected.
            /// </summary>
            private bool IsSelected(int charIndex)
            {
                return charIndex >= m_SelectionStart && charIndex < m_SelectionEnd;
            }

            /// <summary>Only the characters SetCharDifferent marked, on a different line.</summary>
            private bool IsDifferent(int charIndex)
            {
                var marks = m_CollapsibleTextBox.m_CharacterDifferent[m_LineIndex];
                return charIndex < marks.Length && marks[charIndex] && m_CollapsibleTextBox.ComparisonStrings[m_LineIndex].Different;
            }

            /// <summary>
            /// The fore colour always comes from the lexer's type; the back colour stays
            /// transparent unless the character is different, so the line background painted by
            /// OnPaintLineBackground shows through.
            /// </summary>
            private void SetCurrentFormat(FormattingType formattingType, bool selected, bool different)
            {
                m_CurrentDifferent = different;
                m_CurrentFormat.ForeColor = m_LexerService.GetColor(formattingType);
                m_CurrentFormat.BackColor = different ? GetBackColor() : Color.Transparent;
                m_CurrentFormat.Selected = selected;
            }

            /// <summary>
            /// The two sides always get opposite colours: the left side gets the target colour and
            /// the right side the source colour, and ConformingToTarget swaps them.
            /// GetBackgroundLineBrushBrush applies the same rule to whole lines.
            /// </summary>
            private Color GetBackColor()
            {
                if (m_LeftSide)
                {
                    if (m_SynchronizationDirection != SynchronizationDirection.ConformingToTarget)
                        return UIColors.TargetDifferenceBackgroundColor;
                    return UIColors.SourceDifferenceBackgroundColor;
                }
                if (m_SynchronizationDirection != SynchronizationDirection.ConformingToTarget)
                    return UIColors.SourceDifferenceBackgroundColor;
                return UIColors.TargetDifferenceBackgroundColor;
            }
        }

        /// <summary>
        /// Role of a display row as GetComparisonStringFromLine reports it: MenuTop and MenuBottom
        /// are the first and second rows of a region, collapsed or not; Text is any later row;
        /// Missing is a negative row, a row outside every region, or any row before strings are
        /// loaded.
        /// </summary>
        public enum LineType
        {
            Missing,
            MenuTop,
            MenuBottom,
            Text
        };

        /// <summary>
        /// Kept in display order. Each row mapping walks it from the start and counts a region's
        /// strings from the previous region's EndLine + 1 (0 for the first), so the regions are
        /// expected to follow one another without gaps.
        /// </summary>
        private readonly List<RegionMarker> m_RegionMarkers = new List<RegionMarker>();

        /// <summary>
        /// Set through ObjectFactory.Inject in the constructor; it gives the colour for each
        /// formatting type and lexes the strings in DisplayDifferences.
        /// </summary>
        [Inject, Obfuscation(Exclude = true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexerService LexerService { get; set; }


        /// <summary>
        /// Also injected; its SynchronizationDirection decides which side shows the source and
        /// which the target difference colours.
        /// </summary>
        [Inject, Obfuscation(Exclude = true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICurrentProjectService CurrentProjectService { get; set; }

        /// <summary>
        /// Chooses which string of each ComparisonString is shown, numbered and sized, and where
        /// the region header draws its image and name; it must be set before DisplayDifferences.
        /// </summary>
        public bool LeftSide { get; set; }

        /// <summary>
        /// The list given to DisplayDifferences. While it is null, row mapping reports Missing and
        /// both paint overrides draw nothing of their own.
        /// </summary>
        public List<ComparisonString> ComparisonStrings { get; private set; }

        /// <summary>
        /// Returns new copies, so changing Hidden on the result collapses nothing;
        /// CollapseNamedRegionMarkers and ExpandNamedRegionMarkers change the real markers.
        /// </summary>
        public List<RegionMarker> RegionMarkers
        {
            get
            {
                var result = new List<RegionMarker>();
                foreach (var regionMarker in m_RegionMarkers)
                    result.Add(new RegionMarker(regionMarker.Name, regionMarker.StartLine, regionMarker.EndLine, regionMarker.Hidden,
                        regionMarker.Different));
                return result;
            }
        }

        /// <summary>
        /// One array per comparison string, sized to this side's string length (0 when absent),
        /// holding the lexer's type for each character.
        /// </summary>
        private FormattingType[][] m_CharacterFormat;
        /// <summary>
        /// Parallel to m_CharacterFormat; a true entry marks a character that SetCharDifferent
        /// flagged.
        /// </summary>
        private bool[][] m_CharacterDifferent;
        private MenuItem m_CollapseAllMenuItem;
        private MenuItem m_ExpandAllMenuItem;
        private MenuItem m_FindThisSideMenuItem;
        /// <summary>
        /// Margin number for each comparison string, indexed by comparison string and not by
        /// display row.
        /// </summary>
        private int[] m_LineNumbers;
        private Font m_MediumFont;
        private MenuItem m_MediumFontSizeMenuItem;
        /// <summary>
        /// Hatch for rows absent on this side. OnBackColorChanged rebuilds it because its second
        /// colour is BackColor; m_MissingBrushHighlighted uses the fixed highlight colour and is
        /// built once.
        /// </summary>
        private Brush m_MissingBrush;

        private readonly Brush m_MissingBrushHighlighted;
        private MenuItem m_NextDifferenceMenuItem;
        private IObjectDiffState m_ObjectDiffState;

        private IObjectTypeDescription m_ObjectTypeDescription;
        private MenuItem m_PreviousDifferenceMenuItem;
        private MenuItem m_ShowCollapsibleRegionsMenuItem;
        private MenuItem m_ShowLineDifferencesMenuItem;
        private MenuItem m_ShowLineNumbersMenuItem;
        private Font m_SmallFont;
        private MenuItem m_SmallFontSizeMenuItem;
        private Font m_TinyFont;
        private MenuItem m_TinyFontSizeMenuItem;
        /// <summary>
        /// Set between BeginUpdate and EndUpdate. It suppresses the closing refresh of
        /// CollapseNamedRegionMarkers and ExpandNamedRegionMarkers and the overlay drawing in
        /// OnPaint; EndUpdate then refreshes once.
        /// </summary>
        private bool m_Updating;

        public CollapsibleTextBox()
            : base()
        {
            // Fills the [Inject] properties, LexerService and CurrentProjectService, which
            // formatting and line backgrounds read.
            ObjectFactory.Inject(this);

            // The menu items must exist before NextDifference, PreviousDifference or FindThisSide
            // is subscribed and before ObjectDiffState is set, because those dereference the item
            // fields.
            AddContextMenus();

            HighlightCurrentLine = false;

            m_MissingBrush = UIColors.CreateHatchBrush(UIColors.SourceDifferenceLineBackgroundColor, BackColor);
            m_MissingBrushHighlighted = UIColors.CreateHatchBrush(UIColors.SourceDifferenceLineBackgroundColor, UIColors.DiffPaneHighlightColor);
            // Repaints on every caret move because the caret row gets its own line background and
            // margin highlight.
            base.CaretPositionChanged += (sender, args) => { Invalidate(); };
        }

        /// <summary>
        /// The three fonts exist only once ObjectDiffState has been set, hence the null checks;
        /// both hatch brushes are always created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_MissingBrush.Dispose();
                m_MissingBrushHighlighted.Dispose();
                m_TinyFont?.Dispose();
                m_SmallFont?.Dispose();
                m_MediumFont?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handlers are attached to the menu item's Click, so they run when that context menu entry
        /// is chosen.
        /// </summary>
        public event EventHandler NextDifference
        {
            add { m_NextDifferenceMenuItem.Click += value; }
            remove { m_NextDifferenceMenuItem.Click -= value; }
        }

        public event EventHandler PreviousDifference
        {
            add { m_PreviousDifferenceMenuItem.Click += value; }
            remove { m_PreviousDifferenceMenuItem.Click -= value; }
        }

        public event EventHandler FindThisSide
        {
            add { m_FindThisSideMenuItem.Click += value; }
            remove { m_FindThisSideMenuItem.Click -= value; }
        }

        /// <summary>
        /// Subscribes to each change event of the state and builds the three font sizes from the
        /// current font family, so FontSizeChanged can switch Font without creating fonts. Apart
        /// from the enabled flag of the find item, current settings are applied only when their
        /// change events fire.
        /// </summary>
        public IObjectDiffState ObjectDiffState
        {
            set
            {
                m_ObjectDiffState = value;
                m_ObjectDiffState.NextDifferenceEnabledChanged += NextDifferenceEnabledChanged;
                m_ObjectDiffState.PrevDifferenceEnabledChanged += PrevDifferenceEnabledChanged;
                m_ObjectDiffState.ShowLineNumbersChanged += ShowLineNumbersChanged;
                m_ObjectDiffState.ShowLineDifferencesChanged += ShowLineDifferencesChanged;
                m_ObjectDiffState.ShowCollapsibleRegionsChanged += ShowCollapsibleRegionsChanged;
                m_ObjectDiffState.ShowFindChanged += ShowFindChanged;
                m_ObjectDiffState.FontSizeChanged += FontSizeChanged;

                m_FindThisSideMenuItem.Enabled = m_ObjectDiffState.ShowFind;

                m_TinyFont = new Font(Font.FontFamily, m_ObjectDiffState.GetFontSizeInEms(SettingsService.FontSize.Tiny));
                m_SmallFont = new Font(Font.FontFamily, m_ObjectDiffState.GetFontSizeInEms(SettingsService.FontSize.Small));
                m_MediumFont = new Font(Font.FontFamily, m_ObjectDiffState.GetFontSizeInEms(SettingsService.FontSize.Medium));
            }
        }

        private void NextDifferenceEnabledChanged(object sender, EventArgs e)
        {
            m_NextDifferenceMenuItem.Enabled = m_ObjectDiffState.NextDifferenceEnabled;
        }

        private void PrevDifferenceEnabledChanged(object sender, EventArgs e)
        {
            m_PreviousDifferenceMenuItem.Enabled = m_ObjectDiffState.PrevDifferenceEnabled;
        }

        /// <summary>
        /// Showing or hiding line numbers changes the margin width, so the margin is measured again
        /// before the layout and repaint.
        /// </summary>
        private void ShowLineNumbersChanged(object sender, EventArgs e)
        {
            CalculateMarginWidth();
            RefreshDisplay();
            m_ShowLineNumbersMenuItem.Checked = m_ObjectDiffState.ShowLineNumbers;
        }

        private void ShowLineDifferencesChanged(object sender, EventArgs e)
        {
            m_ShowLineDifferencesMenuItem.Checked = m_ObjectDiffState.ShowLineDifferences;
        }

        private void ShowFindChanged(object sender, EventArgs e)
        {
            FindMenuItemChecked = m_ObjectDiffState.ShowFind;
            m_FindThisSideMenuItem.Enabled = m_ObjectDiffState.ShowFind;
        }

        /// <summary>
        /// Assigning Font raises OnFontChanged, which measures the margin again; a FontSize outside
        /// these three cases leaves the font and menu checks unchanged.
        /// </summary>
        private void FontSizeChanged(object sender, EventArgs e)
        {
            switch (m_ObjectDiffState.FontSize)
            {
                case SettingsService.FontSize.Tiny:
                    Font = m_TinyFont;
                    m_TinyFontSizeMenuItem.Checked = true;
                    m_SmallFontSizeMenuItem.Checked = false;
                    m_MediumFontSizeMenuItem.Checked = false;
                    break;
                case SettingsService.FontSize.Small:
                    Font = m_SmallFont;
                    m_TinyFontSizeMenuItem.Checked = false;
                    m_SmallFontSizeMenuItem.Checked = true;
                    m_MediumFontSizeMenuItem.Checked = false;
                    break;
                case SettingsService.FontSize.Medium:
                    Font = m_MediumFont;
                    m_TinyFontSizeMenuItem.Checked = false;
                    m_SmallFontSizeMenuItem.Checked = false;
                    m_MediumFontSizeMenuItem.Checked = true;
                    break;
            }
        }

        public event EventHandler<RegionEventArgs> RegionCollapsed;

        public event EventHandler<RegionEventArgs> RegionExpanded;

        /// <summary>
        /// False while no ObjectDiffState is set, so until then every row mapping treats regions as
        /// fully expanded.
        /// </summary>
        private bool ShowCollapsibleRegions
        {
            get { return m_ObjectDiffState != null && m_ObjectDiffState.ShowCollapsibleRegions; }
        }

        /// <summary>
        /// Caret and selection are saved as comparison-string indexes because the row each string
        /// sits on depends on ShowCollapsibleRegions; they are put back by index after the menu
        /// items follow the new setting.
        /// </summary>
        private void ShowCollapsibleRegionsChanged(object sender, EventArgs e)
        {
            var selection = IsSelection;
            var selectionStart = GetComparisonStringIndexFromLine(SelectionStartLine);
            var selectionStartPos = SelectionStartCharIndex;
            var currentLine = GetComparisonStringIndexFromLine(CaretLineIndex);
            var currentPos = CaretCharIndex;

            m_ExpandAllMenuItem.Enabled = ShowCollapsibleRegions;
            m_CollapseAllMenuItem.Enabled = ShowCollapsibleRegions;
            m_ShowCollapsibleRegionsMenuItem.Checked = ShowCollapsibleRegions;

            // A selection is rebuilt in two moves: the first puts the caret at the old selection
            // start without extending, the second moves to the old caret while extending, so the
            // anchor and caret stay on their strings.
            if (selection)
            {
                MoveCaretToComparisonIndex(selectionStart, selectionStartPos, false, false, true);
                MoveCaretToComparisonIndex(currentLine, currentPos, false, true, false);
            }
            else
                MoveCaretToComparisonIndex(currentLine, currentPos, false, false, true);

            CalculateLayout();
            Invalidate();
        }

        /// <summary>
        /// Turns a comparison-string index into a display row by walking the regions and summing
        /// their row counts. Example with regions shown, A covering 0..4 hidden and B covering 5..9
        /// expanded: index 7 passes A (linesPos 2, start 5) and lands on row 2 + (7 - 5) = 4. The
        /// caret moves only if the row or character differs, and is hidden when no region
        /// qualifies.
        /// </summary>
        public void MoveCaretToComparisonIndex(int comparisionLinesIndex, int charIndex, bool showRegion, bool extendSelection, bool scrollToCaret)
        {
            // A negative index leaves the caret where it is.
            if (comparisionLinesIndex < 0)
                return;

            var start = 0;
            var linesPos = 0;
            var done = false;

            foreach (var rm in m_RegionMarkers)
            {
                int count;
                if (rm.Hidden && ShowCollapsibleRegions)
                    count = 2;
                else
                    count = rm.EndLine - rm.StartLine + 1;

                // A region marked Hidden is passed over unless showRegion is true. A target inside
                // it then gives a negative offset in a later region, and with regions shown that
                // offset takes the header branch below, putting the caret on the later region's
                // first body row.
                if (comparisionLinesIndex <= rm.EndLine && (!rm.Hidden || showRegion))
                {
                    // Expanding goes through ExpandContractRegionMarker, which records the state,
                    // raises RegionExpanded and refreshes; earlier regions keep their rows, so
                    // linesPos is still valid.
                    if (rm.Hidden)
                        ExpandContractRegionMarker(rm, false);

                    var lineIndex = 0;
                    // Header rows don't take the caret while regions are shown: a target on a
                    // region's first two strings goes to its third row at character 0. For
                    // example, linesPos 2 gives row 4.
                    if (ShowCollapsibleRegions && comparisionLinesIndex - start < 2)
                    {
                        lineIndex = linesPos + 2;
                        charIndex = 0;
                    }
                    else
                        lineIndex = linesPos + (comparisionLinesIndex - start);

                    if (lineIndex != CaretLineIndex || charIndex != CaretCharIndex)
                        MoveCaretPosition(lineIndex, charIndex, extendSelection, scrollToCaret);
                    done = true;
                    break;
                }
                start = rm.EndLine + 1;
                linesPos += count;
            }
            if (!done)
                HideCaret();
        }

        /// <summary>
        /// Builds the clipboard text from the rows between the event's start and end, mapped to
        /// comparison strings. Rows outside regions, header rows while regions are shown, and
        /// strings absent on this side are left out. The first and last rows are cut at the event's
        /// character indexes.
        /// </summary>
        protected override void OnCopy(CopyEventArgs e)
        {
            var start = e.StartLine;
            var stop = e.EndLine;
            var result = new StringBuilder();
            for (var i = start; i <= stop; ++i)
            {
                ComparisonString comparisonString;
                RegionMarker regionMarker;
                LineType lineType;
                int comparisionLinesIndex;
                GetComparisonStringFromLine(i, out comparisonString, out regionMarker, out lineType, out comparisionLinesIndex);
                if (comparisonString == null)
                    continue;

                if (lineType != LineType.Text && ShowCollapsibleRegions)
                    continue;

                if (LeftSide)
                {
                    if (!comparisonString.LeftStringPresent)
                        continue;
                }
                else
                {
                    if (!comparisonString.RightStringPresent)
                        continue;
                }

                // An empty string adds Environment.NewLine; other strings are appended as they
                // are.
                var line = GetStringFromComparisonString(comparisonString);
                if (line == string.Empty)
                    line = Environment.NewLine;

                if (i == e.StartLine && i == e.EndLine)
                {
                    result.Append(line.Substring(e.StartCharIndex, e.EndCharIndex - e.StartCharIndex));
                    continue;
                }
                if (i == e.StartLine)
                {
                    result.Append(line.Substring(e.StartCharIndex));
                    continue;
                }
                if (i == e.EndLine)
                {
                    result.Append(line.Substring(0, e.EndCharIndex));
                    continue;
                }
                result.Append(line);
            }
            ClipboardHelper.SetDataObject(result.ToString(), true);
        }

        /// <summary>
        /// Alt+Up and Alt+Down without Ctrl jump to the previous or next different string, and
        /// Shift extends the selection. Ctrl+L flips line numbers on the state, whose change event
        /// then measures the margin again. Ctrl+L matches with Shift or Alt held too, since only
        /// the Control flag and the key code are tested.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            var shift = (keyData & Keys.Shift) == Keys.Shift;
            if ((keyData & Keys.Alt) == Keys.Alt)
                if ((keyData & Keys.Control) != Keys.Control)
                {
                    var key = keyData & Keys.KeyCode;
                    switch (key)
                    {
                        case Keys.Up:
                            FindDifference(false, shift);
                            return true;
                        case Keys.Down:
                            FindDifference(true, shift);
                            return true;
                    }
                }

            if ((keyData & Keys.Control) == Keys.Control)
            {
                var key = keyData & Keys.KeyCode;
                switch (key)
                {
                    case Keys.L:
                        m_ObjectDiffState.ShowLineNumbers = !m_ObjectDiffState.ShowLineNumbers;
                        return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Each region change refreshes on its own and raises RegionExpanded; the closing refresh
        /// also covers an empty marker list.
        /// </summary>
        public void ExpandAll()
        {
            foreach (var rm in m_RegionMarkers)
                ExpandContractRegionMarker(rm, false);

            RefreshDisplay();
        }

        public void CollapseAll()
        {
            foreach (var rm in m_RegionMarkers)
                ExpandContractRegionMarker(rm, true);

            RefreshDisplay();
        }

        /// <summary>
        /// Collapsed flag per region name, kept separately for each object type description.
        /// Regions with the same name open or close alike for every object of that type until
        /// ResetGroupState.
        /// </summary>
        private Dictionary<IObjectTypeDescription, Dictionary<string, bool>> m_GroupState
            = new Dictionary<IObjectTypeDescription, Dictionary<string, bool>>();

        public bool GetCollapsedState(string name)
        {
            return GetObjectTypeCollapsedState(name);
        }

        /// <summary>
        /// Markers already built keep their Hidden flag; the cleared state applies from the next
        /// DisplayDifferences.
        /// </summary>
        public void ResetGroupState()
        {
            m_GroupState = new Dictionary<IObjectTypeDescription, Dictionary<string, bool>>();
        }

        /// <summary>
        /// With no object type description every region starts collapsed. Otherwise a name seen for
        /// the first time starts expanded, and that false is stored so later calls agree until
        /// SetObjectTypeCollapsedState changes it.
        /// </summary>
        private bool GetObjectTypeCollapsedState(string name)
        {
            if (m_ObjectTypeDescription == null)
                return true;
            bool hidden = false;
            var csObjectGroupState = m_GroupState.AddValueIfNotExists(m_ObjectTypeDescription);
            if (!csObjectGroupState.TryGetValue(name, out hidden))
                csObjectGroupState.Add(name, hidden);
            return hidden;
        }

        private void SetObjectTypeCollapsedState(string name, bool hidden)
        {
            var csObjectGroupState = m_GroupState.AddValueIfNotExists(m_ObjectTypeDescription);
            csObjectGroupState[name] = hidden;
        }

        /// <summary>
        /// The state is recorded even when no marker has the name, so regions of that name loaded
        /// later by DisplayDifferences start collapsed. Each match still refreshes inside
        /// ExpandContractRegionMarker while m_Updating is set; only the closing refresh is skipped.
        /// </summary>
        public void CollapseNamedRegionMarkers(string name)
        {
            SetObjectTypeCollapsedState(name, true);
            foreach (var rm in m_RegionMarkers)
            {
                if (rm == null)
                    continue;

                if (rm.Name == name)
                    ExpandContractRegionMarker(rm, true);
            }

            if (!m_Updating)
                RefreshDisplay();
        }

        /// <summary>
        /// Mirror of CollapseNamedRegionMarkers: records the name as expanded for the current
        /// object type, then expands every marker with that name.
        /// </summary>
        public void ExpandNamedRegionMarkers(string name)
        {
            SetObjectTypeCollapsedState(name, false);
            foreach (var rm in m_RegionMarkers)
            {
                if (rm == null)
                    continue;

                if (rm.Name == name)
                    ExpandContractRegionMarker(rm, false);
            }

            if (!m_Updating)
                RefreshDisplay();
        }

        /// <summary>
        /// Saves the caret and selection as comparison-string indexes before Hidden changes, then
        /// restores them by index, since collapsing or expanding moves every later string to
        /// another row. A caret inside a region that has just collapsed is passed over by
        /// MoveCaretToComparisonIndex and lands in a later region, or is hidden if none follows.
        /// The name-level state is updated too, so DisplayDifferences reuses it.
        /// </summary>
        private void ExpandContractRegionMarker(RegionMarker rm, bool hidden)
        {
            var selection = IsSelection;
            var selectionStart = GetComparisonStringIndexFromLine(SelectionStartLine);
            var selectionStartPos = SelectionStartCharIndex;
            var currentLine = GetComparisonStringIndexFromLine(CaretLineIndex);
            var currentPos = CaretCharIndex;

            rm.Hidden = hidden;
            SetObjectTypeCollapsedState(rm.Name, hidden);

            if (rm.Hidden)
                OnRegionCollapsed(new RegionEventArgs(rm.Name));
            else
                OnRegionExpanded(new RegionEventArgs(rm.Name));

            if (selection)
            {
                MoveCaretToComparisonIndex(selectionStart, selectionStartPos, false, false, true);
                MoveCaretToComparisonIndex(currentLine, currentPos, false, true, false);
            }
            else
                MoveCaretToComparisonIndex(currentLine, currentPos, false, false, true);

            RefreshDisplay();
        }

        private void OnRegionCollapsed(RegionEventArgs e)
        {
            RegionCollapsed?.Invoke(this, e);
        }

        private void OnRegionExpanded(RegionEventArgs e)
        {
            RegionExpanded?.Invoke(this, e);
        }

        /// <summary>
        /// Toggle items only flip values on m_ObjectDiffState; their Checked marks are set by the
        /// state's change handlers. The two difference items have Alt+Up and Alt+Down shortcuts and
        /// no click handler of their own; the NextDifference and PreviousDifference events attach
        /// to them.
        /// </summary>
        private void AddContextMenus()
        {
            m_FindThisSideMenuItem = new MenuItem(Strings.ContextMenu_FindThisSide);
            AddRightClickMenuItem(m_FindThisSideMenuItem);
            AddRightClickMenuItem(new MenuItem("-"));

            m_ShowLineNumbersMenuItem = new MenuItem(Strings.ContextMenu_LineNumbers, (a, b) =>
            {
                m_ObjectDiffState.ShowLineNumbers = !m_ObjectDiffState.ShowLineNumbers;
            });
            AddRightClickMenuItem(m_ShowLineNumbersMenuItem);

            m_ShowLineDifferencesMenuItem = new MenuItem(Strings.ContextMenu_LineDifferences, (a, b) =>
            {
                m_ObjectDiffState.ShowLineDifferences = !m_ObjectDiffState.ShowLineDifferences;
            });
            AddRightClickMenuItem(m_ShowLineDifferencesMenuItem);

            m_ShowCollapsibleRegionsMenuItem = new MenuItem(Strings.ContextMenu_CollapsibleRegions, (a, b) =>
            {
                m_ObjectDiffState.ShowCollapsibleRegions = !m_ObjectDiffState.ShowCollapsibleRegions;
            });
            AddRightClickMenuItem(m_ShowCollapsibleRegionsMenuItem);
            AddRightClickMenuItem(new MenuItem("-"));

            m_ExpandAllMenuItem = new MenuItem(Strings.ContextMenu_ExpandAll, (a, b) => { ExpandAll(); });
            AddRightClickMenuItem(m_ExpandAllMenuItem);

            m_CollapseAllMenuItem = new MenuItem(Strings.ContextMenu_CollapseAll, (a, b) => { CollapseAll(); });
            AddRightClickMenuItem(m_CollapseAllMenuItem);
            AddRightClickMenuItem(new MenuItem("-"));

            m_PreviousDifferenceMenuItem = new MenuItem(Strings.ContextMenu_PreviousDifference);
            m_PreviousDifferenceMenuItem.Shortcut = Shortcut.AltUpArrow;
            AddRightClickMenuItem(m_PreviousDifferenceMenuItem);

            m_NextDifferenceMenuItem = new MenuItem(Strings.ContextMenu_NextDifference);
            m_NextDifferenceMenuItem.Shortcut = Shortcut.AltDownArrow;
            AddRightClickMenuItem(m_NextDifferenceMenuItem);
            AddRightClickMenuItem(new MenuItem("-"));

            m_TinyFontSizeMenuItem = new MenuItem(Strings.ContextMenu_TextTiny, (a, b) =>
            {
                m_ObjectDiffState.FontSize = SettingsService.FontSize.Tiny;
            });
            AddRightClickMenuItem(m_TinyFontSizeMenuItem);

            m_SmallFontSizeMenuItem = new MenuItem(Strings.ContextMenu_TextSmall, (a, b) =>
            {
                m_ObjectDiffState.FontSize = SettingsService.FontSize.Small;
            });
            AddRightClickMenuItem(m_SmallFontSizeMenuItem);

            m_MediumFontSizeMenuItem = new MenuItem(Strings.ContextMenu_TextMedium, (a, b) =>
            {
                m_ObjectDiffState.FontSize = SettingsService.FontSize.Medium;
            });
            AddRightClickMenuItem(m_MediumFontSizeMenuItem);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            m_MissingBrush?.Dispose();
            m_MissingBrush = UIColors.CreateHatchBrush(UIColors.SourceDifferenceLineBackgroundColor, BackColor);
        }

        /// <summary>
        /// Replaces the whole content and resets the caret. Each marker takes Hidden from the
        /// name-level state and Different from its first string being different or absent on either
        /// side. Every StartLine must therefore index ComparisonStrings.
        /// </summary>
        internal void DisplayDifferences(IObjectTypeDescription objectTypeDescription, List<ComparisonString> comparisonStrings, List<MyRegion> regions)
        {
            m_ObjectTypeDescription = objectTypeDescription;

            ComparisonStrings = comparisonStrings;

            m_RegionMarkers.Clear();
            foreach (var definition in regions)
                m_RegionMarkers.Add(new RegionMarker(definition.Name, definition.StartLine, definition.EndLine, GetObjectTypeCollapsedState(definition.Name), ComparisonStrings[definition.StartLine].Different || !ComparisonStrings[definition.StartLine].LeftStringPresent || !ComparisonStrings[definition.StartLine].RightStringPresent));

            m_CharacterFormat = new FormattingType[ComparisonStrings.Count][];
            m_CharacterDifferent = new bool[ComparisonStrings.Count][];

            m_LineNumbers = new int[ComparisonStrings.Count];
            var lineNumber = 0;
            var lastHeading = false;
            // Only strings present on this side are numbered. A heading does not count, and
            // neither does the first present line after a heading. Example: heading, plain, plain,
            // absent, plain gives 0, 0, 1, 1, 2.
            for (var i = 0; i < ComparisonStrings.Count; ++i)
            {
                int length;
                if (LeftSide)
                {
                    if (ComparisonStrings[i].LeftStringPresent)
                    {
                        length = ComparisonStrings[i].LeftString.Length;
                        if (ComparisonStrings[i].IsHeading)
                        {
                            lastHeading = true;
                        }
                        else if (lastHeading == true)
                        {
                            lastHeading = false;
                        }
                        else
                        {
                            lineNumber++;
                        }
                    }
                    else
                        length = 0;
                }
                else
                {
                    if (ComparisonStrings[i].RightStringPresent)
                    {
                        length = ComparisonStrings[i].RightString.Length;
                        if (ComparisonStrings[i].IsHeading)
                        {
                            lastHeading = true;
                        }
                        else if (lastHeading == true)
                        {
                            lastHeading = false;
                        }
                        else
                        {
                            lineNumber++;
                        }
                    }
                    else
                        length = 0;
                }
                m_LineNumbers[i] = lineNumber;

                // These arrays must exist before Lex is given this control, because SetCharFormat
                // and SetCharDifferent write into them by position.
                m_CharacterFormat[i] = new FormattingType[length];
                m_CharacterDifferent[i] = new bool[length];
            }

            LexerService.Lex(this, ComparisonStrings, LeftSide);

            ResetCaret();
            CalculateMarginWidth();
            RefreshDisplay();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            CalculateMarginWidth();
            base.OnFontChanged(e);
        }

        /// <summary>
        /// With line numbers on, the margin is the width of the string count as text, an upper
        /// bound for every number shown, plus 7 pixels; 250 strings measures "250". Otherwise the
        /// margin is 5 pixels. Graphics.FromHwnd uses Handle, which creates the window handle if it
        /// does not exist yet.
        /// </summary>
        private void CalculateMarginWidth()
        {
            if (m_ObjectDiffState != null && m_ObjectDiffState.ShowLineNumbers)
                using (var g = Graphics.FromHwnd(Handle))
                {
                    SizeF lineNumberSize;
                    if (ComparisonStrings == null)
                        lineNumberSize = g.MeasureString("0", Font);
                    else
                        lineNumberSize = g.MeasureString(ComparisonStrings.Count.ToString(), Font);
                    LeftMargin = (int)lineNumberSize.Width + 7;
                }
            else
                LeftMargin = 5;
        }

        /// <summary>
        /// Not nested: one EndUpdate ends the update however many BeginUpdate calls came before.
        /// </summary>
        public void BeginUpdate()
        {
            m_Updating = true;
        }

        public void EndUpdate()
        {
            m_Updating = false;
            RefreshDisplay();
        }

        /// <summary>
        /// Display rows summed over regions: two for a hidden region while regions are shown,
        /// otherwise its string count; strings outside every region add nothing. Example: A 0..4
        /// hidden and B 5..9 expanded give 2 + 5 = 7 with regions shown, or 10 without.
        /// </summary>
        public override int LineCount
        {
            get
            {
                var count = 0;
                foreach (var rm in m_RegionMarkers)
                {
                    if (rm.Hidden && ShowCollapsibleRegions)
                        count += 2;
                    else
                        count += rm.EndLine - rm.StartLine + 1;
                }
                return count;
            }
        }

        /// <summary>
        /// One row of slack above the client area and one below; neither result is clamped to 0 or
        /// to LineCount.
        /// </summary>
        public int GetTopLine()
        {
            return (ScreenToVirtualY(0) / LineHeight) - 1;
        }

        public int GetBottomLine()
        {
            return (ScreenToVirtualY(ClientRectangle.Height) / LineHeight) + 1;
        }

        public int GetLineY(int lineIndex)
        {
            return VirtualToScreenY(lineIndex * LineHeight);
        }

        /// <summary>
        /// Converts a client y to a virtual row by integer division by LineHeight, then maps that
        /// row like GetComparisonStringFromLine.
        /// </summary>
        public void GetComparisonStringFromY(int y, out ComparisonString comparisonString, out RegionMarker regionMarker,
            out LineType lineType, out int comparisionStringsIndex)
        {
            var lineIndex = ScreenToVirtualY(y) / LineHeight;
            GetComparisonStringFromLine(lineIndex, out comparisonString, out regionMarker, out lineType,
                out comparisionStringsIndex);
        }

        public int GetComparisonStringIndexFromLine(int lineIndex)
        {
            ComparisonString comparisonString;
            RegionMarker regionMarker;
            LineType lineType;
            int comparisionStringsIndex;
            GetComparisonStringFromLine(lineIndex, out comparisonString, out regionMarker, out lineType,
                out comparisionStringsIndex);
            return comparisionStringsIndex;
        }

        /// <summary>
        /// Walks the regions, summing rows, to find the one holding lineIndex; the row's offset in
        /// that region decides its type and, added to the region's first string, gives the index.
        /// Example with A 0..4 hidden, B 5..9 expanded and regions shown: row 1 is A's MenuBottom
        /// at index 1, row 2 is B's MenuTop at 5, row 4 is Text at 7, and row 7 is past the end,
        /// Missing with index 0.
        /// </summary>
        public void GetComparisonStringFromLine(int lineIndex, out ComparisonString comparisonString, out RegionMarker regionMarker,
            out LineType lineType, out int comparisionStringsIndex)
        {
            if (lineIndex < 0 || m_RegionMarkers == null || ComparisonStrings == null)
            {
                comparisonString = null;
                regionMarker = null;
                lineType = LineType.Missing;
                comparisionStringsIndex = 0;
                return;
            }

            var start = 0;
            var linesPos = 0;
            foreach (var rm in m_RegionMarkers)
            {
                int count;
                if (rm.Hidden && ShowCollapsibleRegions)
                    count = 2;
                else
                    count = rm.EndLine - rm.StartLine + 1;

                if (lineIndex < linesPos + count)
                {
                    lineType = LineType.Text;
                    if (lineIndex - linesPos == 0)
                        lineType = LineType.MenuTop;
                    else if (lineIndex - linesPos == 1)
                        lineType = LineType.MenuBottom;
                    regionMarker = rm;
                    comparisionStringsIndex = start + (lineIndex - linesPos);
                    comparisonString = ComparisonStrings[comparisionStringsIndex];
                    return;
                }
                start = rm.EndLine + 1;
                linesPos += count;
            }

            lineType = LineType.Missing;
            comparisonString = null;
            regionMarker = null;
            comparisionStringsIndex = 0;
        }

        /// <summary>
        /// Inverse of the row mapping: takes a comparison-string index and returns its display row.
        /// It returns -1 for strings outside every region and for strings past the two header rows
        /// of a collapsed region. Example with A 0..4 hidden and B 5..9 expanded: index 3 gives -1
        /// and index 7 gives 2 + 2 = 4. This walk reads each region's StartLine.
        /// </summary>
        public int GetLineFromComparisonStringFromLine(int lineIndex)
        {
            if (lineIndex < 0)
                return -1;

            var linesPos = 0;
            foreach (var rm in m_RegionMarkers)
            {
                int count;
                if (rm.Hidden && ShowCollapsibleRegions)
                    count = 2;
                else
                    count = rm.EndLine - rm.StartLine + 1;

                if (lineIndex >= rm.StartLine && lineIndex <= rm.EndLine)
                {
                    var pos = lineIndex - rm.StartLine;
                    if (pos >= count)
                        return -1;
                    return linesPos + pos;
                }
                linesPos += count;
            }

            return -1;
        }

        /// <summary>
        /// Orders the two selection ends, then reads the earlier end's row only. A one-row
        /// selection gives the characters between the ends; a multi-row selection gives the rest of
        /// that first row. Rows without text give an empty string.
        /// </summary>
        public string SelectedText
        {
            get
            {
                string lineText;
                int charStart, charEnd;
                if (SelectionStartLine < SelectionEndLine || (SelectionStartLine == SelectionEndLine && SelectionStartCharIndex < SelectionEndCharIndex))
                {
                    lineText = GetLineText(SelectionStartLine);
                    charStart = SelectionStartCharIndex;
                    charEnd = SelectionEndCharIndex;
                }
                else
                {
                    lineText = GetLineText(SelectionEndLine);
                    charStart = SelectionEndCharIndex;
                    charEnd = SelectionStartCharIndex;
                }

                if (lineText != null)
                {
                    if (SelectionStartLine == SelectionEndLine)
                        return lineText.Substring(charStart, charEnd - charStart);
                    return lineText.Substring(charStart);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Text rows give this side's string. While regions are shown, header rows have no text
        /// (null); otherwise the first header row shows its string and the second shows nothing.
        /// Rows outside regions give null.
        /// </summary>
        protected override string GetLineText(int lineIndex)
        {
            ComparisonString comparisonString;
            RegionMarker regionMarker;
            LineType lineType;
            int comparisionStringsIndex;
            GetComparisonStringFromLine(lineIndex, out comparisonString, out regionMarker, out lineType, out comparisionStringsIndex);
            if (comparisonString != null && lineType == LineType.Text)
                return GetStringFromComparisonString(comparisonString);

            if (ShowCollapsibleRegions)
                return null;

            switch (lineType)
            {
                case LineType.MenuBottom:
                    return string.Empty;
                case LineType.MenuTop:
                    return GetStringFromComparisonString(comparisonString);
            }
            return null;
        }

        string ISettableCharFormat.GetLineText(int lineIndex)
        {
            return GetLineText(lineIndex);
        }

        /// <summary>The lexer's type of one character of a comparison string on this side.</summary>
        public void SetCharFormat(int lineIndex, int charIndex, FormattingType formattingType)
        {
            // lineIndex is a comparison-string index, and charIndex must be below this side's
            // string length, the size given to the array in DisplayDifferences.
            m_CharacterFormat[lineIndex][charIndex] = formattingType;
        }

        /// <summary>Marks one character of a comparison string on this side as part of a difference.</summary>
        public void SetCharDifferent(int lineIndex, int charIndex)
        {
            m_CharacterDifferent[lineIndex][charIndex] = true;
        }

        /// <summary>
        /// Absent strings read as empty, so callers get an empty string rather than null from here.
        /// </summary>
        private string GetStringFromComparisonString(ComparisonString comparisonString)
        {
            if (LeftSide)
            {
                if (comparisonString.LeftStringPresent)
                    return comparisonString.LeftString;
            }
            else
            {
                if (comparisonString.RightStringPresent)
                    return comparisonString.RightString;
            }
            return string.Empty;
        }

        /// <summary>
        /// The base asks per display row; the row becomes a comparison-string index because the
        /// format and difference arrays are indexed by string. The synchronization direction is
        /// read once for each provider.
        /// </summary>
        protected override ICharacterFormatProvider GetFormatProvider(int lineIndex, int selectionStart, int selectionEnd)
        {
            var comparisionStringsIndex = GetComparisonStringIndexFromLine(lineIndex);
            return new CharacterFormatProvider(LexerService, comparisionStringsIndex, this, selectionStart, selectionEnd, LeftSide, CurrentProjectService.SynchronizationDirection);
        }

        public void RefreshDisplay()
        {
            CalculateLayout();
            Invalidate();
        }

        /// <summary>
        /// Draws over the base painting for rows in the clip rectangle, widened by one row on each
        /// side and clamped to 0..LineCount-1. Each region's first header row gets a two-row band.
        /// The left side adds an expand or contract image and ends the name at the right edge; the
        /// right side draws the name at x 0. Text rows get the caret highlight in the margin and,
        /// when enabled, line numbers.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (m_ObjectDiffState == null)
                return;

            if (ComparisonStrings == null)
                return;

            if (m_Updating)
                return;

            // Example: with LineHeight 16 and a clip mapping to virtual y 40 to 100, rows 1 to 7
            // are visited before clamping.
            var startLine = (ScreenToVirtualY(e.ClipRectangle.Top) / LineHeight) - 1;
            var endLine = (ScreenToVirtualY(e.ClipRectangle.Bottom) / LineHeight) + 1;

            if (startLine < 0)
                startLine = 0;
            if (endLine > (LineCount - 1))
                endLine = LineCount - 1;

            // Example: LineHeight 16 gives a 32-pixel band, and a 16-pixel image gets a gap of 8,
            // drawn at (8, y + 8).
            var groupHeight = LineHeight * 2;

            for (var i = startLine; i <= endLine; ++i)
            {
                ComparisonString comparisonString;
                RegionMarker regionMarker;
                LineType lineType;
                int comparisionStringsIndex;
                GetComparisonStringFromLine(i, out comparisonString, out regionMarker, out lineType, out comparisionStringsIndex);
                if (lineType == LineType.MenuTop && ShowCollapsibleRegions)
                {
                    var lineRecDouble = new Rectangle(0, VirtualToScreenY(i * LineHeight), Bounds.Width, groupHeight);
                    var part = LeftSide ? DifferenceGroupPart.LeftHeaded : DifferenceGroupPart.RightHeaded;
                    DifferenceViewPainting.DrawGroupBackground(e.Graphics, lineRecDouble, part);

                    if (!LeftSide)
                    {
                        //Draw the gray line on the right of the right pane because DrawGroupBackground doesn't do it
                        e.Graphics.DrawLine(SystemPens.ControlDark, Bounds.Width - 1, VirtualToScreenY(i*LineHeight), Bounds.Width - 1, (VirtualToScreenY(i*LineHeight) + groupHeight));
                    }
                    int offset;
                    if (LeftSide)
                    {
                        Image img;
                        if (regionMarker.Hidden)
                            img = Images.DifferencesGridImages.ExpandContractImages.Resources.Expand;
                        else
                            img = Images.DifferencesGridImages.ExpandContractImages.Resources.Contract;

                        var gap = (groupHeight - img.Height) / 2;
                        e.Graphics.DrawImage(img, gap, VirtualToScreenY(i * LineHeight) + gap);
                    }

                    var font = UIColors.NormalFontMedium;
                    string text = regionMarker.Name;
                    var size = e.Graphics.MeasureString(text, font);
                    int y = VirtualToScreenY(i * LineHeight) + (groupHeight - (int)(size.Height)) / 2;
                    if (LeftSide)
                        offset = Width - (int)size.Width;
                    else
                        offset = 0;
                    e.Graphics.DrawString(text, font, HoneycombBrushes.Gray5, offset, y);
                }

                if (lineType == LineType.Text)
                {
                    if (i == CaretLineIndex)
                        e.Graphics.FillRectangle(UIColors.DiffPaneHighlightBrush, 0, VirtualToScreenY(i * LineHeight), LeftMargin, LineHeight);

                    // Numbers are read by comparison-string index, so strings absent on this side
                    // show none, and a heading shows the number it shares with its neighbours.
                    if (m_ObjectDiffState.ShowLineNumbers)
                        if ((LeftSide && comparisonString.LeftStringPresent) || (!LeftSide && comparisonString.RightStringPresent))
                            e.Graphics.DrawString(m_LineNumbers[comparisionStringsIndex].ToString(), Font, UIColors.LineNumberBrush, 0,
                                VirtualToScreenY(i * LineHeight));
                }
            }
        }

        /// <summary>
        /// Only text rows get a background here; header rows are covered by the band OnPaint draws.
        /// </summary>
        protected override void OnPaintLineBackground(int lineIndex, Graphics g, Rectangle bounds)
        {
            if (ComparisonStrings == null)
                return;

            ComparisonString comparisonString;
            RegionMarker regionMarker;
            LineType lineType;
            int comparisionStringsIndex;
            GetComparisonStringFromLine(lineIndex, out comparisonString, out regionMarker, out lineType, out comparisionStringsIndex);
            if (lineType != LineType.Text)
                return;

            var backBrush = GetBackgroundLineBrushBrush(lineIndex, comparisonString);
            if (backBrush != null)
                g.FillRectangle(backBrush, bounds);
        }

        /// <summary>
        /// Absent strings get the hatch, highlighted on the caret row. Present strings get the
        /// highlight on the caret row, no brush when equal, and otherwise the side colour: left
        /// target, right source, swapped under ConformingToTarget. Null tells the caller to paint
        /// nothing.
        /// </summary>
        [CanBeNull]
        private Brush GetBackgroundLineBrushBrush(int lineIndex, ComparisonString comparisonString)
        {
            var direction = CurrentProjectService.SynchronizationDirection;
            if ((LeftSide && !comparisonString.LeftStringPresent) || (!LeftSide && !comparisonString.RightStringPresent))
            {
                if (lineIndex == CaretLineIndex)
                    return m_MissingBrushHighlighted;
                return m_MissingBrush;
            }
            else
            {
                if (lineIndex == CaretLineIndex)
                    return UIColors.DiffPaneHighlightBrush;
                if (!comparisonString.Different)
                    return null;

                if (LeftSide && comparisonString.LeftStringPresent)
                {
                    if (direction != SynchronizationDirection.ConformingToTarget)
                        return UIColors.TargetDifferenceLineBackgroundBrush;
                    return UIColors.SourceDifferenceLineBackgroundBrush;
                }
                if (!LeftSide && comparisonString.RightStringPresent)
                {
                    if (direction != SynchronizationDirection.ConformingToTarget)
                        return UIColors.SourceDifferenceLineBackgroundBrush;
                    return UIColors.TargetDifferenceLineBackgroundBrush;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the row under the mouse; only text rows pass the double-click to the base, and
        /// they pass it with empty event data.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            ComparisonString comparisonString;
            RegionMarker regionMarker;
            LineType lineType;
            int comparisionStringsIndex;
            var pt = PointToClient(MousePosition);
            GetComparisonStringFromY(pt.Y, out comparisonString, out regionMarker, out lineType, out comparisionStringsIndex);
            if (lineType == LineType.Text)
                base.OnDoubleClick(EventArgs.Empty);
        }

        /// <summary>
        /// A right click inside the margin opens the context menu; any other right click goes to
        /// the base. Other buttons first try to toggle a region header, taking focus if one was
        /// hit, and reach the base only when the click was not on a header.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (ClientRectangle.Contains(e.X, e.Y))
                    if (e.X <= LeftMargin)
                    {
                        ShowRightClickMenu(e.X, e.Y);
                        return;
                    }
            }
            else if (ExpandContractGroup(e))
            {
                if (!Focused)
                    Focus();
                return;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// While regions are shown, header rows turn the cursor into a hand and skip the base
        /// handler; every other row uses the base handler.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!ShowCollapsibleRegions)
            {
                base.OnMouseMove(e);
                return;
            }

            ComparisonString comparisonString;
            RegionMarker regionMarker;
            LineType lineType;
            int comparisionStringsIndex;
            GetComparisonStringFromY(e.Y, out comparisonString, out regionMarker, out lineType, out comparisionStringsIndex);

            if (lineType == LineType.MenuTop || lineType == LineType.MenuBottom)
            {
                if (Cursor != Cursors.Hand)
                    Cursor = Cursors.Hand;
            }
            else
            {
                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// A click on either header row flips the region's Hidden flag. With the right button it
        /// returns true without toggling, so the caller can treat the click as handled.
        /// </summary>
        public bool ExpandContractGroup(MouseEventArgs e)
        {
            if (!ShowCollapsibleRegions)
                return false;

            ComparisonString comparisonString;
            RegionMarker regionMarker;
            LineType lineType;
            int comparisionStringsIndex;
            GetComparisonStringFromY(e.Y, out comparisonString, out regionMarker, out lineType, out comparisionStringsIndex);

            if (lineType == LineType.MenuTop || lineType == LineType.MenuBottom)
            {
                if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
                    return true;
                ExpandContractRegionMarker(regionMarker, !regionMarker.Hidden);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Steps through comparison strings from the caret's string, forwards or backwards, reading
        /// this side's text and skipping headings while regions are shown. Only the caret's own
        /// string is searched from the caret character; the others are searched whole. A match
        /// expands its region if needed and is selected.
        /// </summary>
        public override bool FindString(string searchString, bool findNext, bool matchCase)
        {
            var comparisonType = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int inc;
            if (findNext)
                inc = 1;
            else
                inc = -1;
            var currentString = GetComparisonStringIndexFromLine(CaretLineIndex);
            var index = currentString;
            while (index < ComparisonStrings.Count && index >= 0)
            {
                if (!ComparisonStrings[index].IsHeading || !ShowCollapsibleRegions)
                {
                    var text = GetStringFromComparisonString(ComparisonStrings[index]);
                    if (text != null)
                    {
                        int pos;
                        var start = 0;
                        if (currentString == index)
                            start = CaretCharIndex;

                        if (inc > 0)
                            pos = text.IndexOf(searchString, start, comparisonType);
                        else
                        {
                            // Backwards on the caret's string the search starts at caret - length
                            // - 1, which passes over the match just selected. Example: "abc"
                            // selected at 7 leaves the caret at 10, the search starts at 6, so a
                            // match must end by 6 and start at 4 or earlier. A caret nearer the
                            // line start than length + 1 finds nothing here.
                            if (currentString == index)
                                if (start >= searchString.Length + 1)
                                    pos = text.LastIndexOf(searchString, start - searchString.Length - 1, comparisonType);
                                else
                                    pos = -1;
                            else
                                pos = text.LastIndexOf(searchString, comparisonType);
                        }

                        if (pos >= 0)
                        {
                            // Runs through Invoke on the control's thread. The caret first goes to
                            // the match start without extending, then to its end while extending,
                            // which selects the match.
                            Invoke(new MethodInvoker(() =>
                            {
                                MoveCaretToComparisonIndex(index, pos, true, false, false);
                                MoveCaretPosition(CaretLineIndex, pos + searchString.Length, true, true);
                            }));
                            return true;
                        }
                    }
                }
                index += inc;
            }
            return false;
        }

        /// <summary>
        /// Toggles the find panel through the state; when it opens, this side and the event's
        /// search string are passed. Cancel is set on the event before the base handler sees it.
        /// </summary>
        protected override void OnFind(FindEventArgs e)
        {
            if (m_ObjectDiffState.ShowFind)
                m_ObjectDiffState.SetFindHidden();
            else
                m_ObjectDiffState.SetFindVisible(LeftSide, e.FindString);

            e.Cancel = true;
            base.OnFind(e);
        }

        /// <summary>
        /// Checks the strings after or before the caret's string and moves to the first one that is
        /// different and not a heading, expanding its region; if none is found the caret stays. A
        /// caret on a row outside every region counts as string 0.
        /// </summary>
        public void FindDifference(bool searchDown, bool extendSelection)
        {
            var currentLine = GetComparisonStringIndexFromLine(CaretLineIndex);

            if (currentLine >= ComparisonStrings.Count)
                return;

            var inc = 1;
            if (!searchDown)
                inc = -1;
            for (var searchLine = currentLine + inc; searchLine >= 0 && searchLine < ComparisonStrings.Count; searchLine = searchLine + inc)
            {
                if (ComparisonStrings[searchLine].Different && !ComparisonStrings[searchLine].IsHeading)
                {
                    MoveCaretToComparisonIndex(searchLine, 0, true, extendSelection, true);
                    break;
                }
            }
        }

        /// <summary>
        /// True only for a row inside a region whose string is present on this side; header rows
        /// count as rows here.
        /// </summary>
        public bool IfLineExists(int index)
        {
            ComparisonString comparisonString;
            RegionMarker regionMarker;
            LineType lineType;
            int comparisionStringsIndex;
            GetComparisonStringFromLine(index, out comparisonString, out regionMarker, out lineType, out comparisionStringsIndex);
            if (lineType == LineType.Missing)
                return false;

            if (LeftSide)
                return comparisonString.LeftStringPresent;

            return comparisonString.RightStringPresent;
        }

        /// <summary>
        /// Header rows report their string's Different flag as well; rows outside every region give
        /// false.
        /// </summary>
        public bool LineHasDifferences(int index)
        {
            ComparisonString comparisonString;
            RegionMarker regionMarker;
            LineType lineType;
            int comparisionStringsIndex;

            GetComparisonStringFromLine(index, out comparisonString, out regionMarker, out lineType, out comparisionStringsIndex);
            if (comparisonString == null)
                return false;

            return comparisonString.Different;
        }
        public string GetTextForLine(int lineNumber)
        {
            return GetLineText(lineNumber);
        }

        /// <summary>
        /// The argument indexes m_LineNumbers, which holds one number per comparison string; values
        /// out of range give -1.
        /// </summary>
        public int GetLineNumber(int lineNumber)
        {
            if (lineNumber >= 0 && lineNumber < m_LineNumbers.Length)
                return m_LineNumbers[lineNumber];
            return -1;
        }

        public ICharacterFormatProvider GetFormatProviderForLine(int lineIndex, int selectionStart, int selectionEnd)
        {
            return GetFormatProvider(lineIndex, selectionStart, selectionEnd);
        }
    }
}
