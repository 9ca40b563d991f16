/*
 * Provides a rule-builder grid for editing an OR of AND groups of property/operator/value filter
 * conditions. It also has a header-only mode that shows an include/exclude choice and the column
 * captions. RepopulateGrid lays rows out from an OrFilterSet, and GetRuleBuilderContents reads
 * them back. Clicks on link and delete cells are routed by cell tag through hyperlinkCell_Click,
 * which inserts or removes condition, link and "or" indicator rows. Each row carries a string tag
 * naming its role, and navigation, reading and deletion all branch on these tags, so the order of
 * condition rows, add-and link row, optional indicator and final add-or row must be kept. The
 * "and" labels between conditions are spanning cells chained across rows through LinkedCell
 * placeholders, and the nested cell classes paint themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.CommonUI.Win32;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.SocEngine.Filtering;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.Shared.Controls.Utils;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering
{
    /// <summary>
    /// Column 0 holds labels and the add-or link, columns 1 to 3 hold the property combo, operator
    /// combo and value text, and column 4 holds the delete cell. Code throughout this class
    /// addresses cells by these indexes, so the column order set up in Init must not change.
    /// </summary>
    internal class CustomDataGridView : DataGridView
    {
        /// <summary>
        /// Carries no data, so ContentsChanged receivers learn only that a combo or text cell was
        /// formatted, not which cell or what value changed.
        /// </summary>
        public class ValidContentsEventArgs : EventArgs {}

        private DataGridViewImageColumn m_AndOrColumn;
        private DataGridViewComboBoxColumn m_PropertyColumn;
        private DataGridViewComboBoxColumn m_OperatorColumn;
        private DataGridViewTextBoxColumn m_ValueColumn;
        private DataGridViewButtonColumn m_ControlColumn;
        private const float AndOrColumnWidth = 0.25f;
        private const float PropertyColumnWidth = 0.25f;
        private const float OperatorColumnWidth = 0.25f;
        private const float ValueColumnWidth = 0.25f;

        /// <summary>
        /// Shading for condition rows and their cells. When the system window colour is white, as
        /// judged by UIColors.EqualColors, a fixed light grey is used so the rows stand apart from
        /// separator rows. Otherwise the window colour itself is used, so the shading follows the
        /// system scheme.
        /// </summary>
        private static readonly Color s_HighlightColor = !UIColors.EqualColors(SystemColors.Window, Color.White)
                                                             ? SystemColors.Window
                                                             : Color.FromArgb(255, 225, 225, 225);
        private static readonly Color s_BackgroundColor = SystemColors.Window;

        private static readonly Color s_HeaderColor = SystemColors.Control;
        private static readonly Color s_HeaderLineColors = SystemColors.ControlDark;
        private static readonly Color s_TextColor = SystemColors.WindowText;

        /// <summary>
        /// Chained "and" labels that sit in no grid cell. Their RowIndex is kept by hand, so
        /// OnRowsAdded and OnRowsRemoved shift it as rows move, and ClearGridEx empties the list
        /// together with the rows.
        /// </summary>
        private readonly List<SpanningCell> m_SpecialSpanningCells;
        /// <summary>
        /// Set while a link or delete command restructures rows, so SetCurrentCellAddressCore
        /// accepts each new current cell as given instead of walking back to a focusable one.
        /// </summary>
        private bool m_IgnoreCellChangeEvents;

        /// <summary>
        /// Raised after RepopulateGrid and after each link or delete command, but never in
        /// header-only mode.
        /// </summary>
        internal event EventHandler<EventArgs> GridValidity;
        /// <summary>
        /// Raised from the combo and text cells' GetFormattedValue, so it fires whenever those
        /// cells are formatted for display, not only on edits, unless a rebuild has set
        /// m_IgnoreDataChangeEvents.
        /// </summary>
        public event EventHandler<ValidContentsEventArgs> ContentsChanged;

        /// <summary>
        /// Only the columns are built here, and rows appear only once OnlyHeaderRow is set or
        /// ClearGrid or RepopulateGrid runs. StandardTab set to true lets Tab move focus between
        /// controls rather than between cells.
        /// </summary>
        internal CustomDataGridView()
        {
            // ReSharper disable DoNotCallOverridableMethodsInConstructor
            m_SpecialSpanningCells = new List<SpanningCell>();
            m_AndClauses = 0;
            StandardTab = true;
            Init();
            // ReSharper restore DoNotCallOverridableMethodsInConstructor
        }

        /// <summary>
        /// Called from the field cells' formatting, so it can run several times per repaint; during
        /// ClearGrid and RepopulateGrid the flag keeps it silent.
        /// </summary>
        private void FireContentsChanged(ValidContentsEventArgs e)
        {
            if ((ContentsChanged != null) && !m_IgnoreDataChangeEvents)
                ContentsChanged(this, e);
        }

        /// <summary>
        /// Resets to the default layout for the current mode with ContentsChanged silenced for the
        /// whole rebuild. Unlike RepopulateGrid, it does not raise GridValidity afterwards.
        /// </summary>
        internal void ClearGrid()
        {
            m_IgnoreDataChangeEvents = true;
            ClearGridEx();

            InitializeDefRows();
            m_IgnoreDataChangeEvents = false;
        }

        /// <summary>
        /// Columns are dropped and recreated as well as rows, so the column fields point at fresh
        /// objects and the spanning list and condition count start again from zero. The grid is
        /// left with no rows, so every caller must add rows afterwards.
        /// </summary>
        private void ClearGridEx()
        {
            Rows.Clear();
            Columns.Clear();
            m_SpecialSpanningCells.Clear();
            m_AndClauses = 0;

            Init();
        }

        /// <summary>
        /// Each OR member becomes one group. Its first condition goes in a row from AddAndRow,
        /// later AND members are inserted below with InsertAndCondition so their "and" labels
        /// chain, then the group's add-and link row follows, and an "or" indicator row separates it
        /// from the next group. Example: Or{And{A,B}, C} gives rows A, B, link, or, C, link,
        /// add-or. An empty set falls back to the default single blank condition. schemaType is
        /// stored first because InnerRowPopulation reads it when filling the property combo.
        /// </summary>
        internal void RepopulateGrid(OrFilterSet or, bool schemaType)
        {
            m_IgnoreDataChangeEvents = true;
            m_SchemaType = schemaType;

            ClearGridEx();
            if (or.SubFilters.Count <= 0)
                InitializeDefRows();
            else
            {
                // Index of the next row to fill; it is advanced by hand because every helper
                // inserts at a given position instead of appending.
                var gridRow = 0;
                for (var i = 0; i < or.SubFilters.Count; i++)
                {
                    var subFilter = or.SubFilters[i];
                    if (subFilter is AndFilterSet)
                    {
                        // Both skips are set because this loop adds the link and indicator rows
                        // itself after the group's last condition.
                        AddAndRow(gridRow, true, true);
                        // Only Filter members of the AND set are used, and at least one is needed
                        // because cur[0] is read straight away.
                        var cur = ((AndFilterSet)subFilter).SubFilters.OfType<Filter>().ToList();
                        PopulateRow(cur[0], Rows[gridRow++]);

                        for (var j = 1; j < cur.Count; j++)
                        {
                            // Inserting at gridRow puts the new row directly under the previous
                            // condition, which InsertCondition needs so it can attach the "and"
                            // label to Rows[gridRow - 1].
                            InsertAndCondition(gridRow);
                            PopulateRow(cur[j], Rows[gridRow++]);
                        }
                    }
                    else if (subFilter is Filter)
                    {
                        // A bare Filter becomes a one-condition group with the same row layout as
                        // an AND set.
                        AddAndRow(gridRow, true, true);
                        PopulateRow((Filter)subFilter, Rows[gridRow++]);
                    }

                    // Every group ends with its add-and link row, which is where later add-and
                    // clicks insert new conditions.
                    AddAndHyperlinkRow(gridRow);
                    gridRow++;
                    // The indicator goes only between groups; after the last group comes the
                    // add-or row.
                    if (i < or.SubFilters.Count - 1)
                    {
                        AddOrIndicatorRow(gridRow);
                        gridRow++;
                    }
                }

                // The add-or row always closes the row list.
                AddHyperlinkRows();
            }

            m_IgnoreDataChangeEvents = false;
            // Validity is reported once, after the whole rebuild and with the data-change flag
            // already cleared.
            if ((GridValidity != null) && !OnlyHeaderRow)
                GridValidity(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds the starting rows for the current mode. Full mode gets three rows: one blank
        /// condition, its add-and link and the add-or row. Header-only mode gets the single header
        /// row. The grid's own border style is FixedSingle only in full mode.
        /// </summary>
        private void InitializeDefRows()
        {
            if (!OnlyHeaderRow)
            {
                // add default row
                BorderStyle = BorderStyle.FixedSingle;
                // On an empty grid no row follows the inserted ones, so the OR-row check in
                // AddAndRow finds nothing. The count goes from 0 to 1, and the delete cell is
                // greyed because it was built while the count was still 0.
                AddAndRow(0, false, false);
                AddHyperlinkRows();
            }
            else
            {
                BorderStyle = BorderStyle.None;
                AddHeaderRow();
            }
        }

        // ReSharper disable InconsistentNaming
        private const string AddOrCommand = "ADD_OR";
        /// <summary>
        /// Delete-cell tags. The AND form will not remove the last remaining condition and clears
        /// its fields instead, while the OR form always removes its row.
        /// </summary>
        private const string DeleteAndCommand = "DELETE_AND_CONDITION";
        private const string DeleteOrCommand = "DELETE_OR_CONDITION";
        /// <summary>
        /// Link-cell tags that hyperlinkCell_Click maps to InsertAndCondition and
        /// InsertOrCondition, each inserting above the clicked row.
        /// </summary>
        private const string AddExtraAndCondition = "ADD_EXTRA_AND_CONDITION";
        private const string AddExtraOrCondition = "ADD_EXTRA_OR_CONDITION";
        /// <summary>
        /// Row tags. AND and OR condition rows are read as filters, NeedOrFollowing marks a group's
        /// add-and link row, and OrIndicatorRow marks the separator that starts a new group.
        /// AddOrCommand also serves as the tag of the final add-or row.
        /// </summary>
        private const string AndRow = "AND_ROW";
        private const string OrRow = "OR_ROW";
        private const string NeedOrFollowing = "NEED_OR_FOLLOWING";
        private const string OrIndicatorRow = "OR_INDICATOR_ROW";
        /// <summary>
        /// Texts of the include/exclude choice in the header row, which IncludeIf compares against
        /// and writes back.
        /// </summary>
        private static readonly string s_ExcludeIf = UiStrings.RuleBuildControlIncludeComboExcludeIf;
        private static readonly string s_IncludeIf = UiStrings.RuleBuilderControlIncludeComboIncludeIf;
        // ReSharper restore InconsistentNaming

        private int m_AndClauses;

        /// <summary>
        /// Backed by the header row's combo cell, so it refers to a cell only after AddHeaderRow
        /// has run in header-only mode. Any value other than the include text, including null,
        /// reads as false. Setting false selects the exclude text.
        /// </summary>
        internal bool IncludeIf
        {
            get { return (m_IncludeExcludeCell.Value as string) == s_IncludeIf; }
            set { m_IncludeExcludeCell.Value = value ? s_IncludeIf : s_ExcludeIf; }
        }

        /// <summary>
        /// Shared fonts. The 9 pt one is used for the add-or link, header captions and the TextCell
        /// default; the 8 pt one for "and"/"or" labels and add-and links.
        /// </summary>
        private static readonly Font s_NormalFont = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        private static readonly Font s_SmallFont = new Font("Segoe UI", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);

        /// <summary>
        /// Writes a filter's property, operator and value as text into cells 1 to 3. ReadClause
        /// turns that text back into enums by comparing it with UiStrings, so the ToString text
        /// must equal those strings for the row to read back as the same filter.
        /// </summary>
        private static void PopulateRow(Filter clause, DataGridViewRow row)
        {
            row.Cells[1].Value = clause.ObjectProperty.ToString();
            row.Cells[2].Value = clause.OperatorType.ToString();
            row.Cells[3].Value = clause.OperatorExpression;
        }

        /// <summary>
        /// While a cell is being edited its Value is not yet committed, so the text comes from the
        /// live editing control instead. A mismatched editing control, or any other kind of cell in
        /// edit mode, gives null.
        /// </summary>
        private string GetCellValue(DataGridViewCell cell)
        {
            if (cell == null)
                return null;

            if (cell.IsInEditMode)
            {
                var tb = cell as DataGridViewTextBoxCell;
                if (tb != null)
                {
                    var tbEc = EditingControl as TextBox;
                    if (tbEc == null)
                        return null;
                    return tbEc.Text;
                }

                var cb = cell as DataGridViewComboBoxCell;
                if (cb != null)
                {
                    var cbEc = EditingControl as ComboBox;
                    if (cbEc == null)
                        return null;
                    return cbEc.Text;
                }

                return null;
            }

            // Outside edit mode only string values count; any other value type reads as null,
            // which ReadClause treats as blank.
            if (cell.Value != null && cell.Value is string)
                return cell.Value as string;
            return null;
        }

        /// <summary>
        /// Returns a filter only when property, operator and value are all non-empty, so a row with
        /// any blank part is skipped rather than rejected. Any property text other than the
        /// object-name string maps to ObjectType.
        /// </summary>
        private Filter ReadClause(DataGridViewRow row)
        {
            var objProp = GetCellValue(row.Cells[1]);
            var opType = GetCellValue(row.Cells[2]);
            var opExp = GetCellValue(row.Cells[3]);

            if (!string.IsNullOrEmpty(objProp) && !string.IsNullOrEmpty(opType) && !string.IsNullOrEmpty(opExp))
            {
                var op = objProp == UiStrings.RuleBuilderControlPropertyObjectName
                             ? ObjectPropertyType.ObjectName
                             : ObjectPropertyType.ObjectType;
                var opt = ParsePropertyOperatorType(opType);
                return new Filter(op, opt, opExp);
            }
            return null;
        }

        /// <summary>
        /// Maps the operator combo text to an operator by exact string comparison. Unrecognised
        /// text falls back to BeginsWith, so a row's operator never fails to parse.
        /// </summary>
        private static PropertyOperatorType ParsePropertyOperatorType(string cellValue)
        {
            if (cellValue == UiStrings.RuleBuilderControlOpBeginsWith)
                return PropertyOperatorType.BeginsWith;
            if (cellValue == UiStrings.RuleBuilderControlOpEndsWith)
                return PropertyOperatorType.EndsWith;
            if (cellValue == UiStrings.RuleBuilderControlOpContains)
                return PropertyOperatorType.Contains;
            if (cellValue == UiStrings.RuleBuilderControlOpEquals)
                return PropertyOperatorType.Equals;
            if (cellValue == UiStrings.RuleBuilderControlOpDoesNotBeginWith)
                return PropertyOperatorType.DoesNotBeginWith;
            if (cellValue == UiStrings.RuleBuilderControlOpDoesNotEndWith)
                return PropertyOperatorType.DoesNotEndWith;
            if (cellValue == UiStrings.RuleBuilderControlOpDoesNotContain)
                return PropertyOperatorType.DoesNotContain;
            if (cellValue == UiStrings.RuleBuilderControlOpDoesNotEqual)
                return PropertyOperatorType.DoesNotEqual;
            return PropertyOperatorType.BeginsWith;
        }

        /// <summary>
        /// Builds one AndFilterSet per group, starting a new group after each "or" indicator row. A
        /// group whose rows are all incomplete leaves an empty set, which the next group reuses, so
        /// at most the last set can be empty and it is dropped at the end. Example: complete A,
        /// indicator, incomplete B gives Or{And{A}}. With no complete row at all the result is
        /// null.
        /// </summary>
        internal OrFilterSet GetRuleBuilderContents(bool isInclusionFilter)
        {
            var or = new OrFilterSet(isInclusionFilter);

            // True when the next condition row begins a new group, which is at the start and after
            // each indicator row.
            var addAnd = true;
            var atLeastOne = false;

            // Only examine AndRows and OrRows - if encounter Or indicator row, set add AndRow flag to true
            foreach (DataGridViewRow row in Rows)
            {
                // GetTag turns a missing tag into the empty string, so header, link and add-or
                // rows fall through both branches.
                var tag = GetTag(row.Tag);
                if (tag == OrRow || tag == AndRow)
                {
                    if (addAnd)
                    {
                        addAnd = false;
                        // An empty last set is reused instead of adding another, so no empty group
                        // is left in the middle.
                        if (or.SubFilters.Count == 0 ||
                            ((AndFilterSet)or.SubFilters[or.SubFilters.Count - 1]).SubFilters.Count > 0)
                            or.SubFilters.Add(new AndFilterSet());
                    }

                    var clause = ReadClause(row);
                    if (clause != null)
                    {
                        ((AndFilterSet)or.SubFilters[or.SubFilters.Count - 1]).SubFilters.Add(clause);
                        atLeastOne = true;
                    }
                }
                else if (tag == OrIndicatorRow)
                    addAnd = true;
            }

            // Null tells the caller that the grid holds no complete condition at all.
            if (!atLeastOne)
                return null;
            // Drops the last set when its group had no complete row.
            if (((AndFilterSet)or.SubFilters[or.SubFilters.Count - 1]).SubFilters.Count == 0)
                or.SubFilters.RemoveAt(or.SubFilters.Count - 1);
            return or;
        }

        private bool m_OnlyHeaderRow;

        /// <summary>
        /// Switching mode clears the rows and rebuilds the default rows for the new mode. The
        /// getter is private; other members read it to skip GridValidity and to choose the outline
        /// drawn in OnPaint.
        /// </summary>
        internal bool OnlyHeaderRow
        {
            private get { return m_OnlyHeaderRow; }

            set
            {
                // Rows.Clear leaves the columns, the condition count and the spanning list as they
                // are.
                m_OnlyHeaderRow = value;
                Rows.Clear();
                InitializeDefRows();
            }
        }

        /// <summary>
        /// Created by AddHeaderRow; IncludeIf reads and writes it.
        /// </summary>
        private ComboBoxCell m_IncludeExcludeCell;

        /// <summary>
        /// Passed to FilterConversions.GetFilterableProperties when property combos are filled;
        /// RepopulateGrid sets it before any rows are created.
        /// </summary>
        private bool m_SchemaType;

        /// <summary>
        /// True during ClearGrid and RepopulateGrid so FireContentsChanged stays silent while rows
        /// are rebuilt.
        /// </summary>
        private bool m_IgnoreDataChangeEvents;

        /// <summary>
        /// Delete icons. The normal one is used by enabled delete cells and the grey one when an
        /// AND delete is disabled; the normal icon's width also sets the delete column width in
        /// ResizeColumns.
        /// </summary>
        private readonly Image m_DeleteImage = UiArtwork.FilterDelete16x16;

        private Image DeleteImage
        {
            get { return m_DeleteImage; }
        }

        private readonly Image m_DeleteImageGrey = UiArtwork.FilterDeleteGrey16x16;

        private Image DeleteImageGrey
        {
            get { return m_DeleteImageGrey; }
        }

        /// <summary>
        /// Recreates all five columns in the fixed order the index-based code expects, then sizes
        /// them. It runs from the constructor and from ClearGridEx after Columns.Clear.
        /// </summary>
        private void Init()
        {
            m_AndOrColumn = new DataGridViewImageColumn();
            m_PropertyColumn = new DataGridViewComboBoxColumn();
            m_OperatorColumn = new DataGridViewComboBoxColumn();
            m_ValueColumn = new DataGridViewTextBoxColumn();
            m_ControlColumn = new DataGridViewButtonColumn();

            Columns.AddRange(
                new DataGridViewColumn[] {m_AndOrColumn, m_PropertyColumn, m_OperatorColumn, m_ValueColumn, m_ControlColumn}
                );

            // Fill mode spreads spare width across columns, while ResizeColumns sets explicit
            // widths and minimums on top of it.
            m_AndOrColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            m_AndOrColumn.HeaderText = "";
            m_AndOrColumn.Name = "m_AndOrColumn";

            m_PropertyColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            m_PropertyColumn.FlatStyle = FlatStyle.Flat;
            m_PropertyColumn.HeaderText = UiStrings.RuleBuilderControlPropertyColumnHeaderText;
            m_PropertyColumn.Name = "m_PropertyColumn";

            m_OperatorColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            m_OperatorColumn.FlatStyle = FlatStyle.Flat;
            m_OperatorColumn.HeaderText = UiStrings.RuleBuildControlOperatorColumnHeaderText;
            m_OperatorColumn.Name = "m_OperatorColumn";

            m_ValueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            m_ValueColumn.HeaderText = UiStrings.RuleBuilderControlValueColumnHeaderText;
            m_ValueColumn.Name = "m_ValueColumn";
            m_ValueColumn.SortMode = DataGridViewColumnSortMode.NotSortable;

            m_ControlColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            m_ControlColumn.FlatStyle = FlatStyle.Flat;
            m_ControlColumn.HeaderText = "";
            m_ControlColumn.Name = "m_ControlColumn";

            ResizeColumns();
        }

        /// <summary>
        /// Keeps the proportional column widths in step with the grid's width.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ResizeColumns();
        }

        /// <summary>
        /// The delete column is as wide as its icon, and the other four columns share the rest
        /// after a vertical scroll bar, a quarter each, truncated to whole pixels. Example: a 500
        /// px grid with a 16 px wide icon and a 17 px scroll bar leaves 467 px, so each column gets
        /// 116 px. Setting MinimumWidth to the same value keeps Fill sizing from shrinking them
        /// below that.
        /// </summary>
        private void ResizeColumns()
        {
            // Setup column widths (proportional to the overall width of the grid)
            m_ControlColumn.MinimumWidth = DeleteImage.Width;
            m_ControlColumn.Width = DeleteImage.Width;
            // The scroll bar width is subtracted whether or not a scroll bar is showing.
            var remainingWidth = Width - m_ControlColumn.Width - SystemInformation.VerticalScrollBarWidth;
            m_AndOrColumn.Width = (int)(0.25f * remainingWidth);
            m_AndOrColumn.MinimumWidth = (int)(0.25f * remainingWidth);
            m_PropertyColumn.Width = (int)(0.25f * remainingWidth);
            m_PropertyColumn.MinimumWidth = (int)(0.25f * remainingWidth);
            m_OperatorColumn.Width = (int)(0.25f * remainingWidth);
            m_OperatorColumn.MinimumWidth = (int)(0.25f * remainingWidth);
            m_ValueColumn.Width = (int)(0.25f * remainingWidth);
            m_ValueColumn.MinimumWidth = (int)(0.25f * remainingWidth);
        }

        /// <summary>
        /// Moves the current cell one step through the focusable cells in row order. It returns
        /// false when the move would pass the first or last row, or when it reaches a row whose tag
        /// it does not know, such as the header row. ri and ci track the position being searched;
        /// ci set to -1 (forward) or Columns.Count (backward) means the row is being entered from
        /// its edge.
        /// </summary>
        internal bool ProcessTabKeyCustom(bool forward)
        {
            if (CurrentCell == null) return false;
            var ri = CurrentCell.RowIndex;
            var ci = CurrentCell.ColumnIndex;
            // move through the components of a row, then to the next row in the direction specified
            var r = Rows[ri];
            var rr = -1;
            int rc = -1;
            // rr is the row to move into and rc the target column. The loop ends once both are
            // set, or it steps into row rr with rc still -1 and tries that row.
            while (rr == -1)
            {
                if (rc != -1)
                    break;

                var tag = r.Tag as string;

                // Condition rows: columns 1 to 4 are visited in order and column 0, which holds
                // only a label, is skipped. Example: forward from column 4 sets rr to the next
                // row, and that row's own branch then picks its first stop.
                if (tag == AndRow || tag == OrRow)
                {
                    if (forward)
                    {
                        if (ci < Columns.Count - 1)
                        {
                            rr = ri;
                            // ci < 0 means the row was just entered, so the property column is
                            // chosen.
                            rc = ci < 0 ? 1 : ci + 1;
                        }
                        else
                        {
                            rr = ri + 1;
                            rc = -1;
                        }
                    }
                    else
                    {
                        // Going backward from column 1 leaves the row, since column 0 is not a
                        // stop.
                        if (ci > 1)
                        {
                            rr = ri;
                            rc = ci - 1;
                        }
                        else
                        {
                            rr = ri - 1;
                            rc = -1;
                        }
                    }
                }
                else if (tag == NeedOrFollowing)
                {
                    if (forward)
                    {
                        if (ci == -1)
                        {
                            rc = 1;
                            rr = ri;
                        }
                        else
                        {
                            rr = ri + 1;
                            rc = -1;
                        }
                    }
                    else
                    {
                        if (ci == Columns.Count)
                        {
                            rc = 1;
                            rr = ri;
                        }
                        else
                        {
                            rr = ri - 1;
                            rc = -1;
                        }
                    }
                }
                else if (tag == OrIndicatorRow)
                {
                    rr = forward ? ri + 1 : ri - 1;
                    rc = -1;
                }
                else if (tag == AddOrCommand)
                {
                    if (forward)
                    {
                        if (ci < 0)
                        {
                            rc = 0;
                            rr = ri;
                        }
                        else
                        {
                            rr = ri + 1;
                            rc = -1;
                        }
                    }
                    else
                    {
                        // Entering backward sets ci to Columns.Count, which is above 0, so the
                        // link is chosen. From the link itself ci is 0, so the move continues to
                        // the row above.
                        if (ci > 0)
                        {
                            rc = 0;
                            rr = ri;
                        }
                        else
                        {
                            rr = ri - 1;
                            rc = -1;
                        }
                    }
                }

                // No column was chosen in this row, so the search steps into row rr if it exists
                // and resets ci to the entry value for the direction. An unknown tag leaves rr at
                // -1 and ends the search here with false.
                if (rc == -1)
                {
                    if ((rr < 0) || (rr >= Rows.Count)) return false;
                    r = Rows[rr];
                    ri = rr;
                    ci = forward 
                        ? -1
                        : Columns.Count;
                    rr = -1;
                }
            }
            // Setting CurrentCell goes through SetCurrentCellAddressCore; every target chosen
            // above is already focusable, so it is kept. The repaint shows the dotted focus frame.
            CurrentCell = this[rc, rr];
            InvalidateCell(CurrentCell);
            return true;
        }

        /// <summary>
        /// Builds the single row of header-only mode. Column 0 becomes the include/exclude combo,
        /// defaulting to the exclude text because that item is added first. Every other column
        /// shows its header caption in a bordered cell. x counts columns so that only the first
        /// gets the combo.
        /// </summary>
        private void AddHeaderRow()
        {
            var rowNumber = Rows.Add(new BackgroundDataGridRow());
            var row = Rows[rowNumber];
            if (row is BackgroundDataGridRow)
                ((BackgroundDataGridRow)row).BackgroundColor = s_HeaderColor;
            // DrawingUtils.ScaleForDpi scales the 30 px design height, which condition rows also
            // use; link and indicator rows use 20.
            row.Height = DrawingUtils.ScaleForDpi(30);

            var x = 0;
            foreach (DataGridViewColumn column in Columns)
            {
                if (x == 0)
                {
                    m_IncludeExcludeCell = new ComboBoxCell {ValueType = typeof(string), BorderColor = s_HeaderLineColors, BackgroundColor = s_HeaderColor, DrawBorder = true};
                    m_IncludeExcludeCell.Items.Add(s_ExcludeIf);
                    m_IncludeExcludeCell.Items.Add(s_IncludeIf);
                    m_IncludeExcludeCell.Value = m_IncludeExcludeCell.Items[0];
                    row.Cells[x] = m_IncludeExcludeCell;
                }
                else
                    row.Cells[x] = new CustomTextGridViewCell
                                        {
                                            Text = column.HeaderText,
                                            BorderColor = s_HeaderLineColors,
                                            BackgroundColor = s_HeaderColor,
                                            DrawBorder = true
                                        };
                x++;
            }
        }

        /// <summary>
        /// Appends the add-or row that ends the full layout. The row tag is what navigation and
        /// deletion check, while the same AddOrCommand on the link cell makes hyperlinkCell_Click
        /// call AddOrRow with this row's index, so a new group lands just above it.
        /// </summary>
        private void AddHyperlinkRows()
        {
            // Rows.Add(1) appends one default row whose cells are then replaced one by one.
            var rowNumber = Rows.Add(1);
            var row = Rows[rowNumber];
            row.Height = DrawingUtils.ScaleForDpi(20);
            row.Tag = AddOrCommand;

            var cell = new TextImageHyperlinkCell
            {
                Underline = true,
                Text = UiStrings.RuleBuilderControlAddNewOrClauseText,
                Image = UiArtwork.New16x16,
                Align = HyperlinkCell.Alignment.Left,
                Font = s_NormalFont,
                Tag = AddOrCommand,
                BackgroundColor = SystemColors.Window
            };

            // All link and delete cells share hyperlinkCell_Click, which tells them apart by their
            // tag.
            cell.Click += hyperlinkCell_Click;

            row.Cells[0] = cell; // Add Or clause
            // The remaining columns get plain background cells, which cannot hold focus or a
            // value.
            row.Cells[1] = GetBackgroundCell(SystemColors.Window); // Filler
            row.Cells[2] = GetBackgroundCell(SystemColors.Window); // Filler
            row.Cells[3] = GetBackgroundCell(SystemColors.Window); // Filler
            row.Cells[4] = GetBackgroundCell(SystemColors.Window); // Filler
        }

        private static DataGridViewCell GetBackgroundCell(Color c)
        {
            return new BlankBackgroundCell {BackgroundColor = c};
        }

        /// <summary>
        /// Field cells for condition rows, shaded like the row and drawn without the header's
        /// border lines.
        /// </summary>
        private static ComboBoxCell MakeComboBoxCellNormal()
        {
            return new ComboBoxCell { BorderColor = s_HeaderLineColors, BackgroundColor = s_HighlightColor, DrawBorder = false};
        }

        private static TextBoxCell MakeTextBoxCellNormal()
        {
            return new TextBoxCell { BorderColor = s_HeaderLineColors, BackgroundColor = s_HighlightColor, DrawBorder = false };
        }

        /// <summary>
        /// OR deletes always look normal, because their disabled image is the normal icon too. An
        /// AND delete is greyed only when built while no condition has been counted, which happens
        /// for the first row because callers count it after creating it; RowChanged keeps the state
        /// current afterwards. The tag selects DeleteOrRow or DeleteAndRow in hyperlinkCell_Click.
        /// </summary>
        private ImageLinkCell GetDeleteCell(bool deleteOr)
        {
            var cell = new ImageLinkCell
                                {
                                    Image = DeleteImage,
                                    DisabledImage = deleteOr ? DeleteImage : DeleteImageGrey,
                                    UseDisabled = !deleteOr && !(m_AndClauses > 0),
                                    Tag = deleteOr ? DeleteOrCommand : DeleteAndCommand
                                };
            cell.Click += hyperlinkCell_Click;
            cell.BackgroundColor = s_HighlightColor;
            return cell;
        }

        /// <summary>
        /// Adds a new OR group just above rowNumber, the add-or row's index. An "or" indicator row
        /// comes first when the row above is a group's add-and link row, then the OR condition row,
        /// then its own add-and link row unless skipped. Example: rows A, link, add-or at 2 become
        /// A, link, or, B, link, add-or.
        /// </summary>
        private void AddOrRow(int rowNumber, bool skipHyperlinkRow = false, bool skipIndicatorRow = false)
        {
            if (!skipIndicatorRow)
            {
                if (rowNumber > 0 && GetTag(Rows[rowNumber - 1].Tag) == NeedOrFollowing)
                {
                    AddOrIndicatorRow(rowNumber);
                    rowNumber++;
                }
            }

            Rows.Insert(rowNumber, new BackgroundDataGridRow());
            // rowNumber moves past the condition row so the link row is inserted after it, which
            // is why the current cell uses rowNumber - 1.
            var row = Rows[rowNumber++];
            if (row is BackgroundDataGridRow)
                ((BackgroundDataGridRow)row).BackgroundColor = s_HighlightColor;

            DoOrRow(row);

            CurrentCell = this[1, rowNumber - 1];
            
            // With more than one condition, row 0's delete cell is refreshed and can become
            // enabled.
            m_AndClauses++;
            if (m_AndClauses > 1) RowChanged(0);
            if (!skipHyperlinkRow) AddAndHyperlinkRow(rowNumber);
        }

        /// <summary>
        /// Fills the property, operator and value cells of a condition row. Both combos start on
        /// their first item, which IsRowBlank and ClearRow treat as the blank state; the property
        /// list depends on m_SchemaType.
        /// </summary>
        private void InnerRowPopulation(DataGridViewRow row)
        {
            var cbc = MakeComboBoxCellNormal();
            cbc.ValueType = typeof(string);
            foreach (var s in FilterConversions.GetFilterableProperties(m_SchemaType).Select(p => p.ToString()))
                cbc.Items.Add(s);
            // Items[0] requires at least one filterable property, and the operator combo below
            // likewise needs at least one operator.
            cbc.Value = cbc.Items[0];
            row.Cells[1] = cbc;

            cbc = MakeComboBoxCellNormal();
            cbc.ValueType = typeof(string);
            foreach (var s in FilterConversions.GetPropertyOperators().Select(o => o.ToString()))
                cbc.Items.Add(s);
            cbc.Value = cbc.Items[0];

            row.Cells[2] = cbc;

            row.Cells[3] = MakeTextBoxCellNormal();
        }

        /// <summary>
        /// Chained labels outside the grid do not move with rows, so any whose tracked row is at or
        /// after the insertion point is shifted down by the number of rows added. Example: a label
        /// tracked at row 5 becomes 6 when one row is inserted at row 3.
        /// </summary>
        protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
        {
            foreach (var sc in m_SpecialSpanningCells)
            if (sc.RowIndex >= e.RowIndex)
                sc.RowIndex += e.RowCount;
            base.OnRowsAdded(e);
        }

        /// <summary>
        /// Shifts the tracked rows up by the number removed, keeping chained labels on the rows
        /// they label.
        /// </summary>
        protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e)
        {
            foreach (var sc in m_SpecialSpanningCells)
                if (sc.RowIndex >= e.RowIndex)
                    sc.RowIndex -= e.RowCount;
            base.OnRowsRemoved(e);
        }

        /// <summary>
        /// Inserts the unshaded separator row whose left-aligned "or" text begins a new group;
        /// GetRuleBuilderContents and DeleteRowEx recognise it by its tag.
        /// </summary>
        private void AddOrIndicatorRow(int rowNumber)
        {
            Rows.Insert(rowNumber, new BackgroundDataGridRow());

            var row = Rows[rowNumber];

            if (row is BackgroundDataGridRow)
                ((BackgroundDataGridRow)row).BackgroundColor = s_BackgroundColor;

            // Separator rows are 20 px high (scaled), like link rows.
            row.Height = DrawingUtils.ScaleForDpi(20);
            row.Tag = OrIndicatorRow;

            row.Cells[0] = new TextCell
                               {
                                   BackgroundColor = s_BackgroundColor,
                                   Text = UiStrings.RuleBuildControlOrClauseRowText,
                                   TextColor = s_TextColor,
                                   LeftAlign = true,
                                   Font = s_SmallFont
                               };
            
            row.Cells[1] = GetBackgroundCell(s_BackgroundColor);
            row.Cells[2] = GetBackgroundCell(s_BackgroundColor);
            row.Cells[3] = GetBackgroundCell(s_BackgroundColor);
            row.Cells[4] = GetBackgroundCell(s_BackgroundColor);
        }

        /// <summary>
        /// Inserts an AND condition above rowIndex and refreshes row 0's delete cell once more than
        /// one condition exists.
        /// </summary>
        private void InsertAndCondition(int rowIndex)
        {
            InsertCondition(rowIndex, true);
            if (m_AndClauses > 1) RowChanged(0);
        }

        /// <summary>
        /// Inserts a condition row at rowIndex, directly below the last condition of its group, and
        /// joins the two with an "and"/"or" label that spans both rows. The label tc paints across
        /// its own row and the row holding its placeholder lc. If the row above already holds a
        /// placeholder, the label is kept outside the grid, chained after the previous label with a
        /// tracked row index; otherwise it replaces the row above's column 0. rowIndex must be at
        /// least 1.
        /// </summary>
        private void InsertCondition(int rowIndex, bool and)
        {
            Rows.Insert(rowIndex, new BackgroundDataGridRow());

            var row = Rows[rowIndex];

            if (row is BackgroundDataGridRow)
                ((BackgroundDataGridRow)row).BackgroundColor = s_HighlightColor;

            if (and)
            {
                DoAndRow(row);
                // The first condition row was counted at zero and given a grey delete icon, so
                // reaching two conditions refreshes row 0.
                m_AndClauses++;
                if (m_AndClauses == 2) RowChanged(0); // update the first row
            }
            else 
                DoOrRow(row);

            // The label text is right-aligned in the small font, so, centred over two rows, it
            // sits on the line between them.
            var tc = new TextCell
            {
                Text = and ? UiStrings.RuleBuilderControlAndClauseRowText : UiStrings.RuleBuildControlOrClauseRowText,
                Font = s_SmallFont,
                LeftAlign = false,
                TextColor = s_TextColor,
                BackgroundColor = s_HighlightColor
            };
            // Label and placeholder point at each other: the label finds its lower row through
            // LinkedCell, and the placeholder paints through Parent.
            var lc = new LinkedCell {Parent = tc, BackgroundColor = s_HighlightColor};
            tc.LinkedCell = lc;

            // Example: with the first AND row at 0, a second inserted at 1 puts tc in row 0 and lc
            // in row 1. A third inserted at 2 finds lc in row 1, so its tc is chained after row
            // 0's label with row index 1, and its lc goes to row 2.
            if (Rows[rowIndex - 1].Cells[0] is LinkedCell)
            {
                // Transparent so that clearing its area leaves the row beneath untouched;
                // DataGridView is assigned because this cell never joins the grid.
                tc.BackgroundColor = Color.Transparent;
                tc.DataGridView = this;
                var backlink = (LinkedCell)Rows[rowIndex - 1].Cells[0];
                tc.BackwardLinkedSpanningCell = backlink.Parent;
                backlink.Parent.LinkedSpanningCell = tc;
                tc.RowIndex = backlink.RowIndex;
                tc.ColumnIndex = backlink.ColumnIndex;
                // Registered so its tracked row index follows later inserts and removals.
                m_SpecialSpanningCells.Add(tc);
                Rows[rowIndex].Cells[0] = lc;
            }
            else
            {
                // The row above was a lone condition, so the label takes its column 0 and the span
                // covers both rows.
                Rows[rowIndex - 1].Cells[0] = tc;
                Rows[rowIndex].Cells[0] = lc;
            }

            // Focus moves to the new row's property cell.
            CurrentCell = this[1, rowIndex];
        }

        private void InsertOrCondition(int rowIndex)
        {
            InsertCondition(rowIndex, false);
        }

        /// <summary>
        /// Sets up a condition row: 30 px scaled height, role tag, a plain shaded column 0, the
        /// three field cells and a delete cell of the matching kind.
        /// </summary>
        private void DoAndRow(DataGridViewRow row)
        {
            row.Height = DrawingUtils.ScaleForDpi(30);
            row.Tag = AndRow;
            row.Cells[0] = new BlankBackgroundCell {BackgroundColor = s_HighlightColor};
            InnerRowPopulation(row);
            row.Cells[4] = GetDeleteCell(false);
        }

        /// <summary>
        /// Differs from DoAndRow only in the tag and in building a delete cell that never looks
        /// greyed.
        /// </summary>
        private void DoOrRow(DataGridViewRow row)
        {
            row.Height = DrawingUtils.ScaleForDpi(30);
            row.Tag = OrRow;
            row.Cells[0] = new BlankBackgroundCell {BackgroundColor = s_HighlightColor};
            InnerRowPopulation(row);
            row.Cells[4] = GetDeleteCell(true);
        }

        /// <summary>
        /// Inserts an AND condition row at rowNumber, optionally followed by its add-and link row
        /// and, when an OR row comes next, an "or" indicator before it. The count is raised last,
        /// so the delete cell built in DoAndRow sees the count without this row.
        /// </summary>
        private void AddAndRow(int rowNumber, bool skipHyperlinkRow = false, bool skipIndicatorRow = false)
        {
            Rows.Insert(rowNumber, new BackgroundDataGridRow());
            // rowNumber moves past the new row so the optional link and indicator rows follow it.
            var row = Rows[rowNumber++];
            if (row is BackgroundDataGridRow)
                ((BackgroundDataGridRow)row).BackgroundColor = s_HighlightColor;

            DoAndRow(row);

            if (!skipHyperlinkRow)
            {
                AddAndHyperlinkRow(rowNumber);
                rowNumber++;
            }

            if (!skipIndicatorRow)
            {
                // Checks the row after what was just inserted; an OR row there needs an indicator
                // to start its group.
                if (rowNumber < Rows.Count && GetTag(Rows[rowNumber].Tag) == OrRow)
                    AddOrIndicatorRow(rowNumber);
            }

            m_AndClauses++;
        }

        /// <summary>
        /// Each committed value change re-evaluates that row's delete icon; negative row indexes,
        /// used for column headers, are ignored.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);

            if (e.RowIndex >= 0)
                RowChanged(e.RowIndex);
        }

        /// <summary>
        /// Greys the delete icon only when this is the sole condition and it is still blank, since
        /// deleting it would only clear it. Rows without a delete cell in column 4 are left alone.
        /// Example: one condition holding "abc" is enabled; after its fields are reset it turns
        /// grey.
        /// </summary>
        private void RowChanged(int rowIndex)
        {
            var row = Rows[rowIndex];
            if (row.Cells[4] is ImageLinkCell)
            {
                var ilc = (ImageLinkCell)row.Cells[4];
                ilc.UseDisabled = (m_AndClauses == 1 && IsRowBlank(row));
                InvalidateCell(ilc);
            }
        }

        /// <summary>
        /// A row is blank when both combos still hold their first item and the value is null or
        /// empty. The combo checks compare object references, which match when the value was
        /// assigned from Items[0], as InnerRowPopulation and ClearRow do.
        /// </summary>
        private static bool IsRowBlank(DataGridViewRow row)
        {
            var cb1 = (ComboBoxCell)row.Cells[1];
            var cb2 = (ComboBoxCell)row.Cells[2];
            var tb = (TextBoxCell)row.Cells[3];
            return cb1.Items[0] == cb1.Value && cb2.Items[0] == cb2.Value && (tb.Value == null || string.IsNullOrEmpty(tb.Value as string));
        }

        /// <summary>
        /// Removes an OR condition and any rows it leaves unused, without the last-condition check
        /// of DeleteAndRow, then focuses the nearest condition row at or above.
        /// </summary>
        private void DeleteOrRow(int rowbase)
        {
            DeleteRowEx(rowbase);
            m_AndClauses--;
            FindNewRow(rowbase);
        }

        /// <summary>
        /// Walks up from rowbase, clamped to the last row, until a condition row is found, and
        /// focuses its property cell. It needs a condition row at or above, which row 0 provides in
        /// the full layout.
        /// </summary>
        private void FindNewRow(int rowbase)
        {
            var row = rowbase;
            var cont = true;
            if (row >= Rows.Count) row = Rows.Count - 1;
            while (cont)
            {
                if (GetTag(Rows[row].Tag) != AndRow && GetTag(Rows[row].Tag) != OrRow) row--;
                else
                {
                    CurrentCell = this[1, row];
                    cont = false;
                }
            }
        }

        /// <summary>
        /// With several conditions the row is removed. If that removed the whole first group, the
        /// next group's OR row has moved to row 0 and is turned into an AND row with an AND delete
        /// cell. With only one condition the row stays and its fields are reset, so the grid always
        /// keeps a condition row.
        /// </summary>
        private void DeleteAndRow(int rowbase)
        {
            if (m_AndClauses > 1)
            {
                DeleteRowEx(rowbase);
                m_AndClauses--;
                // Example: rows A, link, or, B, link, add-or; deleting A removes A, its link and
                // the indicator, leaving B as an OR row at row 0.
                if (GetTag(Rows[0].Tag) == OrRow)
                {
                    Rows[0].Tag = AndRow;
                    Rows[0].Cells[4] = GetDeleteCell(false);
                }
                // Back to a single condition, so whether its delete icon is grey is re-evaluated.
                if (m_AndClauses == 1) RowChanged(0);
                FindNewRow(rowbase);
            }
            else
            {
                ClearRow(Rows[rowbase]);
                CurrentCell = this[1, rowbase];
            }
        }

        /// <summary>
        /// Returns a condition row to the blank state that IsRowBlank tests for.
        /// </summary>
        private static void ClearRow(DataGridViewRow row)
        {
            var cb1 = (ComboBoxCell)row.Cells[1];
            cb1.Value = cb1.Items[0];
            var tc2 = (ComboBoxCell)row.Cells[2];
            tc2.Value = tc2.Items[0];
            var cb3 = (TextBoxCell)row.Cells[3];
            cb3.Value = "";
        }

        /// <summary>
        /// Removes the condition row at rowbase and repairs the label chain according to what
        /// column 0 holds. A placeholder means the row is the lower part of a label's span, a label
        /// cell means it is the top of a span, and anything else means a one-condition group whose
        /// link row goes too. Afterwards an indicator left at rowbase, or one just above the add-or
        /// row, is removed so no separator is stranded.
        /// </summary>
        private void DeleteRowEx(int rowbase)
        {
            var row = Rows[rowbase];
            if (row.Cells[0] is LinkedCell)
            {
                // tc is the label spanning down into this row; it is unlinked from both neighbours
                // before the row goes.
                var tc = ((LinkedCell)row.Cells[0]).Parent;
                var prev = tc.BackwardLinkedSpanningCell;
                var next = tc.LinkedSpanningCell;
                tc.BackwardLinkedSpanningCell = tc.LinkedSpanningCell = null;
                Rows.RemoveAt(rowbase);
                // If tc was chained, prev now skips straight to next. If tc was the head in the
                // row above, next takes its grid cell, found by the unique Tag, and becomes opaque
                // since it now owns that cell.
                if (prev != null)
                    prev.LinkedSpanningCell = next;
                else
                    if (next != null)
                    {
                        for (var i = 0; i < Rows.Count; i++)
                            if (Rows[i].Cells[0] is SpanningCell
                                && (int)Rows[i].Cells[0].Tag == (int)tc.Tag)
                            {
                                next.BackgroundColor = s_HighlightColor;
                                Rows[i].Cells[0] = next;
                            }
                    }
                // With no successor and a label cell still in the row above, the group is down to
                // one condition, so that label becomes a plain background.
                if (next != null)
                    next.BackwardLinkedSpanningCell = prev;
                else
                    if (rowbase > 0 && Rows[rowbase - 1].Cells[0] is SpanningCell)
                        Rows[rowbase - 1].Cells[0] = GetBackgroundCell(s_HighlightColor);
            }
            else if (row.Cells[0] is SpanningCell)
            {
                // The row is the top of a span, and after removal the row moving up into rowbase
                // holds tc's placeholder. A following label takes that cell as the new head;
                // otherwise the placeholder becomes a plain background and the remaining condition
                // has no label.
                var tc = (SpanningCell)row.Cells[0];
                var next = tc.LinkedSpanningCell;
                Rows.RemoveAt(rowbase);
                if (next != null)
                {
                    next.BackwardLinkedSpanningCell = tc.BackwardLinkedSpanningCell;
                    next.BackgroundColor = s_HighlightColor;
                    Rows[rowbase].Cells[0] = next;
                }
                else
                    Rows[rowbase].Cells[0] = GetBackgroundCell(s_HighlightColor);
            }
            else
            {
                // One-condition group: the second removal takes the add-and link row that followed
                // it.
                Rows.RemoveAt(rowbase);
                Rows.RemoveAt(rowbase);
            }

            // Example: rows A, link, or, B, link, add-or; deleting B at row 3 removes B and its
            // link, leaving add-or at 3 with the indicator at 2, which is then removed.
            var gb = GetTag(Rows[rowbase].Tag);
            if (gb == OrIndicatorRow)
            {
                Rows.RemoveAt(rowbase);
            }
            else if (gb == AddOrCommand && rowbase > 0 && GetTag(Rows[rowbase-1].Tag) == OrIndicatorRow)
                Rows.RemoveAt(rowbase-1);
        }

        /// <summary>
        /// Missing or non-string tags read as the empty string, so tag comparisons never see null.
        /// </summary>
        private static string GetTag(object tag)
        {
            if (tag != null && tag is string) return tag as string;
            return "";
        }

        /// <summary>
        /// Cells that may take focus: link cells, delete cells and the editable field cells.
        /// Labels, placeholders and fillers are excluded.
        /// </summary>
        private static bool IsSelectableCell(DataGridViewCell cell)
        {
            return cell is HyperlinkCell || cell is ImageLinkCell || cell is TextBoxCell || cell is ComboBoxCell;
        }

        /// <summary>
        /// Redirects a focus request that lands on a non-focusable cell by walking backward, cell
        /// by cell and row by row, to the nearest focusable one, wrapping once from the top-left
        /// cell to the last cell. Example: a click on the "or" text of an indicator row walks back
        /// through the link row's fillers to its add-and link in column 1. The walk is skipped
        /// while link commands run.
        /// </summary>
        protected override bool SetCurrentCellAddressCore(int ci, int ri, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            // Only valid addresses are redirected; negative indexes go straight to the base.
            if (!m_IgnoreCellChangeEvents && ri >= 0 && ci >= 0 && ri < Rows.Count && ci < Rows[ri].Cells.Count)
            {
                var cell = Rows[ri].Cells[ci];
                // wrapped records the single jump from the top-left cell to the last cell;
                // reaching the top-left again means no cell can take focus, and the requested cell
                // is used.
                var wrapped = false;
                var noneSelectable = false;

                // walk backwards to the nearest cell that can take the focus
                while (!IsSelectableCell(cell))
                {
                    if (cell.ColumnIndex > 0)
                        cell = Rows[cell.RowIndex].Cells[cell.ColumnIndex - 1];
                    else if (cell.RowIndex > 0)
                    {
                        var prevRow = cell.RowIndex - 1;
                        cell = Rows[prevRow].Cells[Rows[prevRow].Cells.Count - 1];
                    }
                    else
                    {
                        if (wrapped)
                        {
                            noneSelectable = true;
                            break;
                        }
                        wrapped = true;
                        cell = Rows[Rows.Count - 1].Cells[Rows[Rows.Count - 1].Cells.Count - 1];
                    }
                }

                if (noneSelectable)
                    cell = Rows[ri].Cells[ci];

                // Both the requested and the chosen cell are repainted so no stale focus frame is
                // left.
                var result = base.SetCurrentCellAddressCore(cell.ColumnIndex, cell.RowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
                InvalidateCell(Rows[ri].Cells[ci]);
                InvalidateCell(cell);
                return result;
            }
            return base.SetCurrentCellAddressCore(ci, ri, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
        }

        /// <summary>
        /// Return, Left and Right are swallowed. Up and Down are swallowed except on combo cells,
        /// where Down always passes and Up only while editing. End jumps to the next row whose
        /// value column holds a text cell, wrapping to the top and including the current row. Only
        /// keys left unhandled reach the base handling.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                if (!(CurrentCell is ComboBoxCell))
                    e.Handled = true;
                else if (e.KeyCode == Keys.Up && !CurrentCell.IsInEditMode)
                    e.Handled = true;
            }

            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                e.Handled = true;

            if (e.KeyCode == Keys.End)
            {
                e.Handled = true;
                // Example: on row 0 with conditions at rows 0 and 3, End goes to row 3's value
                // cell; from row 3 it wraps back to row 0.
                var ri = CurrentCell.RowIndex;
                DataGridViewCell target = null;

                // the next value cell below, wrapping round to the top
                for (var i = ri + 1; i < RowCount; i++)
                    if (Rows[i].Cells[3] is DataGridViewTextBoxCell)
                    {
                        target = Rows[i].Cells[3];
                        break;
                    }

                // Nothing below, so the search runs from the top down to and including the current
                // row.
                if (target == null)
                {
                    for (var i = 0; i <= ri; i++)
                        if (Rows[i].Cells[3] is DataGridViewTextBoxCell)
                        {
                            target = Rows[i].Cells[3];
                            break;
                        }
                }

                if (target != null)
                {
                    CurrentCell = target;
                    InvalidateCell(target);
                }
            }

            if (!e.Handled)
                base.OnKeyDown(e);
        }

        /// <summary>
        /// Read by the cell paint methods before they draw the dotted focus frame. It is always
        /// true, so the frame depends only on which cell is current and, for most cells, on whether
        /// the grid has focus.
        /// </summary>
        private static bool ShowFocusedBorder
        {
            get { return true; }
        }

        /// <summary>
        /// Repaints the current cell before the click moves focus, so its focus frame is redrawn.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CurrentCell != null)
                InvalidateCell(CurrentCell);
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Inserts a group's add-and link row at rowBase. Clicking the link calls
        /// InsertAndCondition with this row's index, so each new condition goes directly under the
        /// group's last condition and pushes this row down.
        /// </summary>
        private void AddAndHyperlinkRow(int rowBase)
        {
            Rows.Insert(rowBase, new BackgroundDataGridRow());
            var row = Rows[rowBase];
            if (row is BackgroundDataGridRow)
                ((BackgroundDataGridRow)row).BackgroundColor = s_HighlightColor;

            row.Height = DrawingUtils.ScaleForDpi(20);
            row.Tag = NeedOrFollowing;

            var cell = new TextImageHyperlinkCell
            {
                Underline = true,
                Text = UiStrings.RuleBuilderControlAddAndClauseText,
                Image = null,
                Align = HyperlinkCell.Alignment.Left,
                Tag = AddExtraAndCondition,
                Font = s_SmallFont,
                BackgroundColor = s_HighlightColor
            };

            cell.Click += hyperlinkCell_Click;

            row.Cells[0] = GetBackgroundCell(s_HighlightColor);
            row.Cells[1] = cell; // Add And clause
            row.Cells[2] = GetBackgroundCell(s_HighlightColor);
            row.Cells[3] = GetBackgroundCell(s_HighlightColor);
            row.Cells[4] = GetBackgroundCell(s_HighlightColor);
        }

        /// <summary>
        /// Dispatches a link or delete cell click by the cell's tag, using the row index carried by
        /// the event. Focus redirection is off while rows are restructured, so new rows can be made
        /// current directly. GridValidity follows in full mode.
        /// </summary>
        private void hyperlinkCell_Click(object sender, LocationEventArgs e)
        {
            var cell = (DataGridViewCell)sender;
            m_IgnoreCellChangeEvents = true;

            var tag = GetTag(cell.Tag);
            if (tag == AddExtraOrCondition)
                InsertOrCondition(e.RowIndex);
            else if (tag == AddExtraAndCondition)
                InsertAndCondition(e.RowIndex);
            else if (tag == DeleteOrCommand)
                DeleteOrRow(e.RowIndex);
            else if (tag == DeleteAndCommand)
                DeleteAndRow(e.RowIndex);
            else if (tag == AddOrCommand)
                AddOrRow(e.RowIndex, false, false);

            if ((GridValidity != null) && !OnlyHeaderRow)
                GridValidity(this, EventArgs.Empty);
            m_IgnoreCellChangeEvents = false;
        }

        /// <summary>
        /// Draws an outline after the base paint: a full rectangle in full mode, or only the top,
        /// left and right edges in header-only mode. One pixel is taken off the width and height so
        /// the right and bottom lines fall inside the client area.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Clipped to the area being repainted so the outline is drawn only there.
            e.Graphics.SetClip(e.ClipRectangle);

            using (var p = new Pen(s_HeaderLineColors))
            {
                if (!OnlyHeaderRow)
                {
                    var border = new Rectangle(ClientRectangle.Location, new Size(ClientRectangle.Width - 1, ClientRectangle.Height - 1));
                    e.Graphics.DrawRectangle(p, border);
                }
                else
                {
                    e.Graphics.DrawLine(p, new Point(ClientRectangle.Left, ClientRectangle.Top), new Point(ClientRectangle.Right - 1, ClientRectangle.Top));
                    e.Graphics.DrawLine(p, new Point(ClientRectangle.Left, ClientRectangle.Top), new Point(ClientRectangle.Left, ClientRectangle.Bottom - 1));
                    e.Graphics.DrawLine(p, new Point(ClientRectangle.Right - 1, ClientRectangle.Top), new Point(ClientRectangle.Right - 1, ClientRectangle.Bottom - 1));
                }
            }

            e.Graphics.ResetClip();
        }

        /// <summary>
        /// A row which paints its own background colour
        /// </summary>
        private class BackgroundDataGridRow : DataGridViewRow
        {
            private Color m_BackgroundColor = Color.Empty;

            internal Color BackgroundColor
            {
                set { m_BackgroundColor = value; }
            }

            /// <summary>
            /// Fills the whole row with its colour before the cells paint, so any gaps between
            /// cells show the row's shading; Color.Empty means no fill.
            /// </summary>
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle rowBounds, int rowIndex, DataGridViewElementStates rowState, bool isFirstDisplayedRow, bool isLastVisibleRow)
            {
                if (m_BackgroundColor != Color.Empty)
                {
                    graphics.SetClip(clipBounds);
                    using (Brush b = new SolidBrush(m_BackgroundColor))
                    {
                        graphics.FillRectangle(b, rowBounds);
                    }
                    graphics.ResetClip();
                }

                base.Paint(graphics, clipBounds, rowBounds, rowIndex, rowState, isFirstDisplayedRow, isLastVisibleRow);
            }
        }

        /// <summary>
        /// A Cell with no value of its own
        /// </summary>
        internal class NullCell : DataGridViewCell
        {
            /// <summary>
            /// Returned as every formatted value, so the grid never derives display text from the
            /// cell's Value; subclasses paint their own content.
            /// </summary>
            private static readonly object s_NullObj = new object();

            protected NullCell()
            {
                InitType();
            }

            private void InitType()
            {
                ValueType = typeof(object);
            }

            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                return s_NullObj;
            }
        }

        /// <summary>
        /// Base for label and delete cells that paint themselves through DoFullPaint. A label's
        /// LinkedCell is the placeholder in the row below. LinkedSpanningCell and
        /// BackwardLinkedSpanningCell chain a group's labels so that painting any part starts from
        /// the head and repaints the whole run.
        /// </summary>
        internal abstract class SpanningCell : NullCell
        {
            private int m_ColumnIndex = -1;
            private int m_RowIndex = -1;
            private DataGridView m_DataGridView;
            private Color m_BackgroundColor = s_HighlightColor;
            private LinkedCell m_LinkedCell;
            private SpanningCell m_LinkedSpanningCell;
            private SpanningCell m_BackwardLinkedSpanningCell;
            /// <summary>
            /// Counter that gives each spanning cell a distinct integer Tag, by which DeleteRowEx
            /// finds a head label in the grid; it is static, so it is shared by all grids and never
            /// reset.
            /// </summary>
            private static int s_Value;

            internal SpanningCell()
                : base()
            {
                Tag = s_Value++;
            }

            internal LinkedCell LinkedCell
            {
                get { return m_LinkedCell; }
                set { m_LinkedCell = value; }
            }

            internal SpanningCell LinkedSpanningCell
            {
                get { return m_LinkedSpanningCell; }
                set { m_LinkedSpanningCell = value; }
            }

            internal SpanningCell BackwardLinkedSpanningCell
            {
                get { return m_BackwardLinkedSpanningCell; }
                set { m_BackwardLinkedSpanningCell = value; }
            }

            /// <summary>
            /// Hides the base property: a cell kept outside the grid reports its assigned address,
            /// an in-grid one its real address. Only code that holds the cell as a SpanningCell
            /// sees these values, as OnRowsAdded and the painting here do.
            /// </summary>
            internal new int ColumnIndex
            {
                get { return m_ColumnIndex != -1 ? m_ColumnIndex : base.ColumnIndex; }
                set { m_ColumnIndex = value; }
            }

            internal new int RowIndex
            {
                get { return m_RowIndex != -1 ? m_RowIndex : base.RowIndex; }
                set { m_RowIndex = value; }
            }

            internal Color BackgroundColor
            {
                get { return m_BackgroundColor; }
                set { m_BackgroundColor = value; }
            }

            /// <summary>
            /// Lets a chained label that is not in the grid still reach the grid for measuring and
            /// painting.
            /// </summary>
            internal new DataGridView DataGridView
            {
                get { return m_DataGridView ?? base.DataGridView; }
                set { m_DataGridView = value; }
            }

            /// <summary>
            /// Fills the cell's own bounds with its background colour; a transparent colour leaves
            /// them unchanged.
            /// </summary>
            private void ClearBounds(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                using (var b = new SolidBrush(BackgroundColor))
                {
					graphics.FillRectangle(b, 0, 0, cellBounds.Width, cellBounds.Height);
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }

            /// <summary>
            /// Climbs back to the head of the chain and paints from there, so a placeholder
            /// anywhere in the run repaints every label in order.
            /// </summary>
            internal void DoSpanningPainting(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                if (BackwardLinkedSpanningCell != null)
                {
                    BackwardLinkedSpanningCell.DoSpanningPainting(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                    return;
                }
                DoSpanningPainting0(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }

            /// <summary>
            /// Don't use this directly - use DoSpanningPainting() instead
            /// </summary>
            private void DoSpanningPainting0(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }

            /// <summary>
            /// Paints this label over its span, then asks the next label in the chain to paint its
            /// own. A cell with no placeholder, such as a delete cell, paints only within its own
            /// bounds.
            /// </summary>
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                // Clears this cell's area first: opaque for a head label in the grid, no visible
                // change for chained labels whose colour is transparent.
                if (BackwardLinkedSpanningCell != null || (RowIndex != -1 && ColumnIndex != -1))
                    ClearBounds(graphics, clipBounds, cellBounds);

                if (LinkedCell == null)
                {
                    // this cell has nothing linked to it, and is the only cell to paint
                    DoFullPaint(graphics, clipBounds, cellBounds, cellBounds.Height, false);
                    // Delete cells stop here, having no label to follow.
                    if (LinkedSpanningCell == null)
                        return;
                    LinkedSpanningCell.DoSpanningPainting0(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                }

                var ci = ColumnIndex;
                var ri = RowIndex;

                // we're painting a column at a time
                // 0 = doesnt matter, 1 = columns match so width of spanning cells is forced to 1, 2 = rows match
                var lvMode = 0;

                // Both addresses must be known. lvMode 1 (same column) stretches the height over
                // both rows, and lvMode 2 (same row) stretches the width over both columns; labels
                // and placeholders here always share column 0, so mode 1 applies.
                if (LinkedCell.ColumnIndex != -1)
                {
                    if (LinkedCell.RowIndex != -1)
                    {
                        if (lvMode == 0)
                        {
                            if (LinkedCell.ColumnIndex == ci)
                                lvMode = 1;
                            else
                                if (LinkedCell.RowIndex == ri)
                                    lvMode = 2;
                        }

                        // The span's origin comes from this cell's own displayed column and row,
                        // not from the cellBounds passed in, which may belong to the placeholder
                        // that triggered the paint.
                        var fcellBounds =
                            new Rectangle(
                                // This cell will paint itself from the LHS
                                DataGridView.GetColumnDisplayRectangle(ColumnIndex, false).X,
                                // Paint from top row
                                DataGridView.GetRowDisplayRectangle(RowIndex, false).Y,
                                0, // Width, defined below
                                0 // Height, defined below
                                );

                        // h is the height on screen, compared with the full span to decide how
                        // much of the label to show. Example: with 30 px rows, if the lower row
                        // reports 12 px displayed then h is 42 and the span is 60, so DoFullPaint
                        // shows 42 px of it.
                        var h = DataGridView.GetRowDisplayRectangle(RowIndex, false).Height; // the height we need
                        var zero = h == 0; // zero height registered?
                        var scrollDown = false;
                        fcellBounds.Height = DataGridView.Rows[RowIndex].Height; // Try a faster estimate of the height
                        fcellBounds.Width = DataGridView.Columns[ColumnIndex].Width; // Width required to paint

                        switch (lvMode)
                        {
                            case 2: // same row - add column sizes
                                fcellBounds.Width += DataGridView.Columns[LinkedCell.ColumnIndex].Width;
                                break;
                            case 1: // same column - add row heights
                                fcellBounds.Height += DataGridView.Rows[LinkedCell.RowIndex].Height;
                                // If this row reports no displayed height, the span starts at the
                                // lower row's top instead.
                                if (zero)
                                    fcellBounds.Y = DataGridView.GetRowDisplayRectangle(LinkedCell.RowIndex, false).Y;
                                h += DataGridView.GetRowDisplayRectangle(LinkedCell.RowIndex, false).Height; // height we need
                                // scrollDown is true when the lower row reports less displayed
                                // height than its full height, and then the upper part of the span
                                // is the part shown.
                                scrollDown = DataGridView.GetRowDisplayRectangle(LinkedCell.RowIndex, false).Height
                                             < DataGridView.Rows[LinkedCell.RowIndex].Height;
                                break;
                        }
                        
                        DoFullPaint(graphics, clipBounds, fcellBounds, h, scrollDown);
                        if (LinkedSpanningCell != null)
                            LinkedSpanningCell.DoSpanningPainting0(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                    }
                }
            }

            /// <summary>
            /// Draws the content over cellBounds but shows only visibleHeight pixels of it;
            /// scrollDown chooses whether the visible part is the top or the bottom.
            /// </summary>
            protected abstract void DoFullPaint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int visibleHeight, bool scrollDown);
        }

        /// <summary>
        /// Spanning label for the "and"/"or" texts. Right-aligned text sits 5 px from the right
        /// edge, and vertical centring over a two-row span puts it on the line between the rows.
        /// </summary>
        private class TextCell : SpanningCell
        {
            private Color m_TextColor = SystemColors.WindowText;
            private bool m_LeftAlign;
            private Font m_Font;
            private string m_Text;

            public TextCell()
            {
                TextColor = SystemColors.WindowText;
                Font = s_NormalFont;
            }

            internal Color TextColor
            {
                private get { return m_TextColor; }
                set { m_TextColor = value; }
            }

            internal bool LeftAlign
            {
                private get { return m_LeftAlign; }
                set { m_LeftAlign = value; }
            }

            internal Font Font
            {
                private get { return m_Font; }
                set { m_Font = value; }
            }

            internal string Text
            {
                private get { return m_Text; }
                set { m_Text = value; }
            }

            /// <summary>
            /// Draws at the origin, relying on callers to have translated the graphics to the cell.
            /// Text uses AntiAliasGridFit, and the previous hint is restored afterwards so other
            /// painting on the same graphics is unaffected.
            /// </summary>
            private void Render(Graphics graphics, Rectangle cellBounds)
            {
                if (BackgroundColor != Color.Transparent)
                    using (SolidBrush b = new SolidBrush(BackgroundColor))
                    {
                        graphics.FillRectangle(b, 0, 0, cellBounds.Width, cellBounds.Height);                    
                    }

                if (!string.IsNullOrEmpty(Text))
                {
                    SizeF textSize = graphics.MeasureString(Text, Font);
                    TextRenderingHint hint = graphics.TextRenderingHint;
                    graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    using (SolidBrush tb = new SolidBrush(TextColor))
                        graphics.DrawString(Text, Font, tb,
                                            LeftAlign ? 5 : (cellBounds.Width - textSize.Width - 5),
                                            (cellBounds.Height - textSize.Height)/2f);
                    graphics.TextRenderingHint = hint;
                }
            }

            /// <summary>
            /// When part of the span is hidden, the whole span is rendered into an off-screen
            /// bitmap and only the visible slice is copied. Example: a 60 px span with 42 px
            /// visible gives sy 18; without scrollDown, bitmap rows 18 to 59 are drawn at the top.
            /// </summary>
            protected override void DoFullPaint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int visibleHeight, bool scrollDown)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                if (visibleHeight < cellBounds.Height)
                {
                    var sy = cellBounds.Height - visibleHeight;
                    using (var b = new Bitmap(cellBounds.Width, cellBounds.Height))
                    using (var g = Graphics.FromImage(b))
                    {
                        Render(g, cellBounds);
                        graphics.DrawImage(b, new Rectangle(0, 0, cellBounds.Width, cellBounds.Height - sy), 0, scrollDown ? 0 : sy,  cellBounds.Width, cellBounds.Height - sy, GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    Render(graphics, cellBounds);
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }

            /// <summary>
            /// Reports the label text as the formatted value instead of the NullCell sentinel.
            /// </summary>
            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                return Text;
            }
        }

        /// <summary>
        /// Header caption cell: fills its background, draws a bottom line and, except in the last
        /// column, a short vertical separator on its right, then the caption 5 px in and vertically
        /// centred.
        /// </summary>
        private class CustomTextGridViewCell : NullCell
        {
            private string m_Text = "";
            private bool m_DrawBorder = false;
            private readonly Font m_Font = s_NormalFont;
            private Color m_BackgroundColor = SystemColors.Window;
            private Color m_BorderColor = SystemColors.Window;

            private readonly Color m_TextColor = SystemColors.WindowText;

            public CustomTextGridViewCell()
            {
                BorderColor = SystemColors.Window;
                BackgroundColor = SystemColors.Window;
            }

            internal string Text
            {
                private get { return m_Text; }
                set { m_Text = value; }
            }

            internal bool DrawBorder
            {
                get { return m_DrawBorder; }
                set { m_DrawBorder = value; }
            }

            private Font Font
            {
                get { return m_Font; }
            }

            internal new Color BackgroundColor
            {
                private get { return m_BackgroundColor; }
                set { m_BackgroundColor = value; }
            }

            internal Color BorderColor
            {
                private get { return m_BorderColor; }
                set { m_BorderColor = value; }
            }

            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                using (var b = new SolidBrush(BackgroundColor))
                {
                    graphics.FillRectangle(b, 0, 0, cellBounds.Width, cellBounds.Height);
                }

                using (var borderPen = new Pen(BorderColor))
                {
                    graphics.DrawLine(borderPen, 0, cellBounds.Height - 1, cellBounds.Width, cellBounds.Height - 1);
                    // No separator is drawn in the last column.
                    if (ColumnIndex < (DataGridView.Columns.Count - 1))
                        graphics.DrawLine(borderPen, cellBounds.Width - 1, 2, cellBounds.Width - 1, cellBounds.Height - 4);
                }

                if (!string.IsNullOrEmpty(m_Text))
                {
                    using (var textBrush = new SolidBrush(m_TextColor))
                    {
                        SizeF textSize = graphics.MeasureString(Text, Font);
                        graphics.DrawString(m_Text, Font, textBrush, 5, (cellBounds.Height - textSize.Height) / 2);                        
                    }
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }
        }
        
        /// <summary>
        /// A Cell that contains an image
        /// </summary>
        private class ImageCell : SpanningCell
        {
            private Image m_Image;
            private Image m_DisabledImage;
            private bool m_UseDisabled;
            private bool m_Centered;

            internal Image Image
            {
                private get { return m_Image; }
                set { m_Image = value; }
            }

            internal Image DisabledImage
            {
                private get { return m_DisabledImage; }
                set { m_DisabledImage = value; }
            }

            internal bool UseDisabled
            {
                private get { return m_UseDisabled; }
                set { m_UseDisabled = value; }
            }

            private bool Centered
            {
                get { return m_Centered; }
                set { m_Centered = value; }
            }

            /// <summary>
            /// Draws the disabled image in place of the normal one when UseDisabled is set,
            /// positioned by the normal image's size; with Centered false it sits 2 px from the
            /// left, centred vertically. The image returned by UiUtils.MakeImageTransparent for the
            /// background colour is disposed after drawing.
            /// </summary>
            private void Render(Graphics graphics, Rectangle cellBounds)
            {
                if (BackgroundColor != Color.Transparent)
                    using (SolidBrush b = new SolidBrush(BackgroundColor))
                    {
                        graphics.FillRectangle(b, 0, 0, cellBounds.Width, cellBounds.Height);
                    }

                if (Image != null)
                {
                    var imageToTransform = UseDisabled ? DisabledImage : Image;

                    var x = Centered ? (cellBounds.Width - Image.Width)/2 : 2;
                    var y = (cellBounds.Height - Image.Height)/2;

                    imageToTransform = UiUtils.MakeImageTransparent(imageToTransform, BackgroundColor);
                    graphics.DrawImage(imageToTransform, x, y, Image.Width, Image.Height);
                    imageToTransform.Dispose();
                }

                // Dotted focus frame, drawn only while this cell is current and the grid has
                // focus.
                if (DataGridView.CurrentCell == this && DataGridView.Focused && ShowFocusedBorder)
                {
                    using (Pen p = new Pen(SystemColors.WindowText))
                    {
                        p.DashStyle = DashStyle.Dot;
                        graphics.DrawRectangle(p, 0, 0, cellBounds.Width - 1, cellBounds.Height - 2);                        
                    }
                }
            }

            /// <summary>
            /// Same slicing as TextCell.DoFullPaint. Delete cells reach it from SpanningCell.Paint
            /// with their own bounds and full visible height, so they take the plain Render path.
            /// </summary>
            protected override void DoFullPaint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int visibleHeight, bool scrollDown)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                if (visibleHeight < cellBounds.Height)
                {
                    var sy = cellBounds.Height - visibleHeight;
                    using (var b = new Bitmap(cellBounds.Width, cellBounds.Height))
                    using (var g = Graphics.FromImage(b))
                    {
                        Render(g, cellBounds);
                        graphics.DrawImage(b, new Rectangle(0, 0, cellBounds.Width, cellBounds.Height - sy), 0, scrollDown ? 0 : sy, cellBounds.Width, cellBounds.Height - sy, GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    Render(graphics, cellBounds);
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }
        }

        /// <summary>
        /// A Cell which contains an image and provides a hyperlink behaviour
        /// </summary>
        private class ImageLinkCell : ImageCell
        {
            /// <summary>
            /// Raised by a mouse click or by Return or Space. The event carries RowIndex, which for
            /// a delete cell in the grid is its real row, and hyperlinkCell_Click deletes that row.
            /// </summary>
            public event EventHandler<LocationEventArgs> Click;
            private Cursor m_OldCursor;

            /// <summary>
            /// Saves the cursor and shows a hand while the pointer is over the cell; OnMouseLeave
            /// restores it and OnMouseMove keeps applying the hand.
            /// </summary>
            protected override void OnMouseEnter(int rowIndex)
            {
                m_OldCursor = Cursor.Current;
                Cursor.Current = Cursors.Hand;
                base.OnMouseEnter(rowIndex);
            }

            protected override void OnMouseLeave(int rowIndex)
            {
                Cursor.Current = m_OldCursor;
                base.OnMouseLeave(rowIndex);
            }

            protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
            {
                Cursor.Current = Cursors.Hand;
                base.OnMouseMove(e);
            }

            /// <summary>
            /// Return and Space activate the delete from the keyboard, the same as a click.
            /// </summary>
            protected override void OnKeyDown(KeyEventArgs e, int rowIndex)
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
                {
                    CallClick();
                    e.Handled = true;
                }

                if (!e.Handled)
                    base.OnKeyDown(e, rowIndex);
            }

            private void CallClick()
            {
                if (Click != null)
                    Click(this, new LocationEventArgs(RowIndex));
            }

            /// <summary>
            /// RowIndex resolves to the cell's real row unless an address was assigned by hand.
            /// </summary>
            protected override void OnClick(DataGridViewCellEventArgs e)
            {
                if (Click != null)
                    Click(this, new LocationEventArgs(RowIndex));
            }
        }

        /// <summary>
        /// Placeholder in the lower row of a label's span. It holds no content; painting clears its
        /// area and hands over to the label chain.
        /// </summary>
        internal class LinkedCell : NullCell
        {
            private Color m_BackgroundColor;
            private SpanningCell m_Parent;

            public LinkedCell()
                : base()
            {
                // Shaded by default, matching the condition row it sits in.
                BackgroundColor = s_HighlightColor;
            }

            internal Color BackgroundColor
            {
                get { return m_BackgroundColor; }
                set { m_BackgroundColor = value; }
            }

            internal SpanningCell Parent
            {
                get { return m_Parent; }
                set { m_Parent = value; }
            }

            private void ClearBounds(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                using (var b = new SolidBrush(BackgroundColor))
                {
					graphics.FillRectangle(b, 0, 0, cellBounds.Width, cellBounds.Height);
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }

            /// <summary>
            /// Each repaint of the placeholder repaints the whole chain from its head through
            /// DoSpanningPainting, so a repaint of only the lower row still shows the label.
            /// </summary>
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                ClearBounds(graphics, clipBounds, cellBounds);
                Parent.DoSpanningPainting(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }
        }

       /// <summary>
        /// A Cell which provides a blank, normal background
        /// </summary>
        private class BlankBackgroundCell : NullCell
        {
            private Color m_BackgroundColor = SystemColors.Window;

            public BlankBackgroundCell()
            {
                BackgroundColor = SystemColors.Window;
            }

            internal Color BackgroundColor
            {
                private get { return m_BackgroundColor; }
                set { m_BackgroundColor = value; }
            }

            /// <summary>
            /// Filler paint: a solid background, plus the dotted focus frame if this cell is
            /// current while the grid has focus.
            /// </summary>
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                using (var b = new SolidBrush(BackgroundColor))
                {
                    graphics.FillRectangle(b, 0, 0, cellBounds.Width, cellBounds.Height);
                }

                if (DataGridView.CurrentCell == this && DataGridView.Focused && ShowFocusedBorder)
                {
                    using (var p = new Pen(SystemColors.WindowText))
                    {
                        p.DashStyle = DashStyle.Dot;
                        graphics.DrawRectangle(p, 0, 0, cellBounds.Width - 1, cellBounds.Height - 2);                        
                    }
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }
        }

        /// <summary>
        /// Event arguments for a mouse click within a cell
        /// </summary>
        internal class LocationEventArgs : EventArgs
        {
            private readonly int m_RowIndex;

            internal LocationEventArgs(int rowIndex)
            {
                m_RowIndex = rowIndex;
            }

            internal int RowIndex
            {
                get { return m_RowIndex; }
            }
        }

        /// <summary>
        /// Base for clickable text links. It paints only its background, shows a hand cursor, and
        /// raises Click on a mouse click or on Return or Space; subclasses draw the text.
        /// </summary>
        internal abstract class HyperlinkCell : NullCell
        {
            public event EventHandler<LocationEventArgs> Click;
            private Cursor m_OldCursor;

            protected HyperlinkCell()
                : base()
            {
                Underline = true;
                Font = s_SmallFont;
                BackgroundColor = SystemColors.Window;
            }

            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                using (Brush b = new SolidBrush(BackgroundColor))
                {
                    graphics.FillRectangle(b, 0, 0, cellBounds.Width, cellBounds.Height);
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }

            protected override void OnMouseEnter(int rowIndex)
            {
                m_OldCursor = Cursor.Current;
                Cursor.Current = Cursors.Hand;
                base.OnMouseEnter(rowIndex);
            }

            protected override void OnMouseLeave(int rowIndex)
            {
                Cursor.Current = m_OldCursor;
                base.OnMouseLeave(rowIndex);
            }

            protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
            {
                Cursor.Current = Cursors.Hand;
                base.OnMouseMove(e);
            }

            protected override void OnKeyDown(KeyEventArgs e, int rowIndex)
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
                {
                    if (Click != null)
                        Click(this, new LocationEventArgs(RowIndex));
                    e.Handled = true;
                }

                if (!e.Handled)
                    base.OnKeyDown(e, rowIndex);
            }

            protected override void OnClick(DataGridViewCellEventArgs e)
            {
                if (Click != null)
                    Click(this, new LocationEventArgs(RowIndex));
            }

            internal enum Alignment
            {
                Left
            }

            // ReSharper disable InconsistentNaming
            private readonly Color m_TextColor = SystemColors.ActiveCaption;
            private string m_Text;
            private Alignment m_Align;
            private Color m_BackgroundColor;
            private Font m_Font;
            private bool m_Underline;

            internal string Text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            internal Alignment Align
            {
                get { return m_Align; }
                set { m_Align = value; }
            }

            internal Color BackgroundColor
            {
                get { return m_BackgroundColor; }
                set { m_BackgroundColor = value; }
            }

            internal Font Font
            {
                get { return m_Font; }
                set { m_Font = value; }
            }

            internal bool Underline
            {
                get { return m_Underline; }
                set { m_Underline = value; }
            }

            /// <summary>
            /// Link text uses the system active-caption colour, which TextImageHyperlinkCell also
            /// uses for its focus frame.
            /// </summary>
            internal Color TextColor
            {
                get { return m_TextColor; }
            }
            // ReSharper restore InconsistentNaming

            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                return Text;
            }
        }

        /// <summary>
        /// Link with an optional icon before its text.
        /// </summary>
        private class TextImageHyperlinkCell : HyperlinkCell
        {
            private Image m_Image;

            internal Image Image
            {
                private get { return m_Image; }
                set { m_Image = value; }
            }

            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

                // With neither image nor text, only the background painted by the base remains.
                if (Image == null && string.IsNullOrEmpty(Text))
                    return;

                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                SizeF textSize;
                if (!string.IsNullOrEmpty(Text))
                    textSize = graphics.MeasureString(Text, Font);
                else
                    textSize = new SizeF(0, 0);
                // Total width of icon, 5 px gap and text, used only for centred alignment.
                // Example: a 16 px icon with 80 px text gives 101; left-aligned, the icon is drawn
                // at x 2 and the text at x 23.
                var textWidth3 = (int)((Image != null ? (Image.Width + 5) : 0) + textSize.Width);
                int x;
                if (Align == Alignment.Left)
                    x = 2;
                else
                    x = (cellBounds.Width - textWidth3) / 2;

                if (Image != null)
                {
                    int y = (cellBounds.Height - Image.Height) / 2;
                    var imageToTransform = Image;
                    imageToTransform = UiUtils.MakeImageTransparent(imageToTransform, BackgroundColor);
                    graphics.DrawImage(imageToTransform, x, y, Image.Width, Image.Height);
                    imageToTransform.Dispose();
                    x += Image.Width + 5;
                }

                if (!string.IsNullOrEmpty(Text))
                {
                    // A temporary font adds underlining for this draw and is disposed straight
                    // after.
                    using (Font fnt = new Font(Font, Underline ? FontStyle.Underline : FontStyle.Regular))
                    using (Brush textBrush = new SolidBrush(TextColor))
                        graphics.DrawString(Text, fnt, textBrush, x, (cellBounds.Height - textSize.Height)/2);
                }

                if (DataGridView.CurrentCell == this && DataGridView.Focused && ShowFocusedBorder)
                {
                    using (Pen p = new Pen(TextColor))
                    {
                        p.DashStyle = DashStyle.Dot;
                        graphics.DrawRectangle(p, 0, 0, cellBounds.Width - 1, cellBounds.Height - 2);                        
                    }
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }
        }

        /// <summary>
        /// Value cell. m_Editing records whether an editor is attached; while one is, the cell
        /// hooks the editing panel and control, and when none is, it paints a light frame around
        /// the text area. Click, Space and Return start editing, and Space and Return end it again.
        /// </summary>
        private class TextBoxCell : DataGridViewTextBoxCell
        {
            public override Type EditType
            {
                get { return typeof (CustomDataGridViewTextBoxEditingControl); }
            }

            private void StopEditing()
            {
                // Commits the edit; Space or Return on the cell and Return in the editing control
                // both end editing through this method.
                DataGridView.EndEdit();
            }

            /// <summary>
            /// Right with a selection moves the caret to the selection's end and clears the
            /// selection; End moves the caret to the end of the text. Both mark the key handled.
            /// </summary>
            private static void Control_KeyDown(object sender, KeyEventArgs e)
            {
                if (!(sender is TextBox)) return;

                var tb = (TextBox)sender;

                if ((e.KeyData == Keys.Right) &&
                    (tb.SelectionStart >= 0) && (tb.SelectionLength > 0))
                {
                    tb.SelectionStart = tb.SelectionStart + tb.SelectionLength;
                    tb.SelectionLength = 0;
                    e.Handled = true;
                }
                else if ((e.KeyData & Keys.KeyCode) == Keys.End)
                {
                    tb.SelectionStart = tb.Text.Length;
                    tb.SelectionLength = 0;
                    e.Handled = true;
                }
            }

            /// <summary>
            /// Selection colours equal the normal window colours, so a selected cell is not shown
            /// in the grid's selection colours.
            /// </summary>
            internal TextBoxCell()
            {
                BorderColor = SystemColors.Window;
                BackgroundColor = SystemColors.Window;
                Init();

                Style.Alignment = DataGridViewContentAlignment.TopLeft;
                Style.SelectionForeColor = SystemColors.WindowText;
                Style.SelectionBackColor = SystemColors.Window;
            }

            private void Init()
            {
                ValueType = typeof (object);
            }

            // ReSharper disable InconsistentNaming
            private bool m_Editing;
            // ReSharper restore InconsistentNaming

            internal bool DrawBorder
            {
                private get;
                set;
            }

            internal new Color BackgroundColor
            {
                private get;
                set;
            }

            private readonly Color LineColor = SystemColors.GradientInactiveCaption;

            internal Color BorderColor
            {
                private get;
                set;
            }

            private void DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
            {
                m_Editing = true;
            }

            /// <summary>
            /// BeginEdit(true) selects all the text as editing starts.
            /// </summary>
            protected override void OnClick(DataGridViewCellEventArgs e)
            {
                DataGridView.BeginEdit(true);
                base.OnClick(e);
            }

            /// <summary>
            /// Space toggles editing: it starts an editor when none is attached and otherwise ends
            /// the edit.
            /// </summary>
            protected override void OnKeyDown(KeyEventArgs e, int rowIndex)
            {
                if ((e.KeyCode & Keys.KeyCode) == Keys.Space)
                {
                    if (!m_Editing) StartEdit();
                    else
                        StopEditing();
                    e.Handled = true;
                }
                if (!e.Handled)
                    base.OnKeyDown(e, rowIndex);
            }

            /// <summary>
            /// Return is acted on at key up; the grid's OnKeyDown marks Return as handled.
            /// </summary>
            protected override void OnKeyUp(KeyEventArgs e, int rowIndex)
            {
                if ((e.KeyCode & Keys.KeyCode) == Keys.Return)
                {
                    if (!m_Editing) StartEdit();
                    else
                        StopEditing();
                    e.Handled = true;
                    return;
                }
                base.OnKeyUp(e, rowIndex);
            }

            private void StartEdit()
            {
                DataGridView.BeginEdit(true);
            }

            /// <summary>
            /// Undoes the subscriptions made in PositionEditingPanel and clears m_Editing before
            /// the base detaches the control.
            /// </summary>
            public override void DetachEditingControl()
            {
                DataGridView.EditingPanel.Paint -= EditingPanel_Paint;
                DataGridView.EditingControlShowing -= DataGridView_EditingControlShowing;

                DataGridView.EditingControl.KeyDown -= Control_KeyDown;
                m_Editing = false;
                base.DetachEditingControl();
            }

            /// <summary>
            /// Runs as the grid formats the cell for display, so ContentsChanged fires from here on
            /// each format; the value passes through unchanged.
            /// </summary>
            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                ((CustomDataGridView)DataGridView).FireContentsChanged(new ValidContentsEventArgs());
                return value;
            }

            /// <summary>
            /// Shrinks the editor 4 px on every side, then moves it up 2 px and makes it 1 px
            /// narrower and 1 px taller. Example: base bounds (10,10,100,26) become (14,14,92,18)
            /// and then (14,12,91,19). It also gives the text box a single border, wires key
            /// handling and the back link used on Return, hooks panel painting and marks editing as
            /// started.
            /// </summary>
            public override Rectangle PositionEditingPanel(Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
            {
                var newCellBounds = base.PositionEditingPanel(cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
                newCellBounds.Inflate(-4, -4);
                newCellBounds = new Rectangle(newCellBounds.X, newCellBounds.Y - 2, newCellBounds.Width - 1,
                                              newCellBounds.Height + 1);

                TextBox tb = DataGridView.EditingControl as TextBox;
                if (tb != null)
                {
                    tb.BorderStyle = BorderStyle.FixedSingle;
                    tb.KeyDown += Control_KeyDown;

                    if (tb is CustomDataGridViewTextBoxEditingControl)
                        ((CustomDataGridViewTextBoxEditingControl)tb).TextBoxCell = this;
                }

                DataGridView.EditingPanel.Paint += EditingPanel_Paint;
                DataGridView.EditingControlShowing += DataGridView_EditingControlShowing;
                m_Editing = true;
                return newCellBounds;
            }

            /// <summary>
            /// Paints the panel around the editor in the cell's background colour and adds the
            /// dotted focus frame while this cell is current.
            /// </summary>
            private void EditingPanel_Paint(object sender, PaintEventArgs e)
            {
                if (DataGridView == null)
                    return;

                e.Graphics.SetClip(e.ClipRectangle);

                using (SolidBrush b = new SolidBrush(BackgroundColor))
                {
                    e.Graphics.FillRectangle(b, 0, 0, DataGridView.EditingPanel.Bounds.Width, DataGridView.EditingPanel.Bounds.Height);                    
                }

                if (DataGridView.CurrentCell == this && ShowFocusedBorder)
                {
                    using (Pen p = new Pen(SystemColors.WindowText))
                    {
                        p.DashStyle = DashStyle.Dot;
                        e.Graphics.DrawRectangle(p, 0, 0, DataGridView.EditingPanel.Bounds.Width - 1,
                                                 DataGridView.EditingPanel.Bounds.Height - 1);                        
                    }
                }

                e.Graphics.ResetClip();
            }

            /// <summary>
            /// Replaces the standard border with a plain fill of the background colour.
            /// </summary>
            protected override void PaintBorder(Graphics graphics, Rectangle clipBounds, Rectangle bounds, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(bounds.X, bounds.Y);

                using (SolidBrush b = new SolidBrush(BackgroundColor))
                {
                    graphics.FillRectangle(b, 0, 0, bounds.Width, bounds.Height);                    
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }

            /// <summary>
            /// Draws background, optional border lines and focus frame, then shrinks the bounds for
            /// the base text paint and, when not editing, frames that area. Example: a 120x30 cell
            /// at the origin becomes (7,5,107,20), and the frame is drawn at (6,4) with that size.
            /// </summary>
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                using (SolidBrush b = new SolidBrush(BackgroundColor))
                {
                    graphics.FillRectangle(b, 0, 0, cellBounds.Width, cellBounds.Height);                    
                }

                if (DrawBorder)
                {
                    using (Pen borderPen = new Pen(BorderColor))
                    {
                        graphics.DrawLine(borderPen, 0, cellBounds.Height - 1, cellBounds.Width, cellBounds.Height - 1);
                        graphics.DrawLine(borderPen, cellBounds.Width - 1, 2, cellBounds.Width - 1, cellBounds.Height - 4);                        
                    }
                }

                if (DataGridView.CurrentCell == this && DataGridView.Focused && ShowFocusedBorder)
                {
                    using (Pen p = new Pen(SystemColors.WindowText))
                    {
                        p.DashStyle = DashStyle.Dot;
                        graphics.DrawRectangle(p, 0, 0, cellBounds.Width - 1, cellBounds.Height - 3);
                    }
                }

                graphics.ResetTransform();
                graphics.ResetClip();
                cellBounds.Inflate(-7, -5); // cheat - adjust effective width
                cellBounds = new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width + 1, cellBounds.Height);
                if (!m_Editing)
                {
                    using (Pen p = new Pen(LineColor))
                    {
                        graphics.DrawRectangle(p, cellBounds.X - 1, cellBounds.Y - 1, cellBounds.Width, cellBounds.Height);
                    }
                }

                graphics.ResetTransform();
                graphics.ResetClip();
                // The base draws the text within the reduced bounds.
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }

            /// <summary>
            /// Text box editor that keeps Home and End for itself instead of letting the grid take
            /// them, and ends editing through its cell on Return key up.
            /// </summary>
            private class CustomDataGridViewTextBoxEditingControl : DataGridViewTextBoxEditingControl
            {
                private CustomDataGridView.TextBoxCell m_TextBoxCell;

                public override bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
                {
                    if ((keyData & Keys.KeyCode) == Keys.End ||
                        (keyData & Keys.KeyCode) == Keys.Home)
                    {
                        return true;
                    }
                    else
                    {
                        return base.EditingControlWantsInputKey(keyData, dataGridViewWantsInputKey);
                    }
                }

                protected override void OnKeyUp(KeyEventArgs e)
                {
                    if ((e.KeyCode & Keys.KeyCode) == Keys.Return && m_TextBoxCell != null)
                    {
                        m_TextBoxCell.StopEditing();
                        e.Handled = true;
                        return;
                    }
                    base.OnKeyUp(e);
                }


                /// <summary>
                /// Set in PositionEditingPanel; while it is null, Return falls through to the
                /// normal key-up handling.
                /// </summary>
                internal CustomDataGridView.TextBoxCell TextBoxCell
                {
                    set { m_TextBoxCell = value; }
                }
            }
        }

        /// <summary>
        /// Combo cell used for property and operator and for the header's include/exclude choice.
        /// Down opens its list, Up and Down cycle through items while editing, and closing the list
        /// commits the choice.
        /// </summary>
        private class ComboBoxCell : DataGridViewComboBoxCell
        {
            private bool m_Editing;
            /// <summary>
            /// Standard Win32 combo-box messages, sent directly to the editing control's handle to
            /// set the list width and to open the list.
            /// </summary>
            private const uint CB_SHOWDROPDOWN = 0x014F;
            private const uint CB_SETDROPPEDWIDTH = 0x0160;
            /// <summary>
            /// Insets for the editor and the painted content: 2 px horizontally and 3 px
            /// vertically, or 4 px when painting.
            /// </summary>
            private readonly Size Offsets = new Size(2, 3);

            internal ComboBoxCell()
            {
                BorderColor = SystemColors.Window;
                BackgroundColor = SystemColors.Window;

                // Selection and normal colours are the same, so the grid's selection highlight
                // never shows on these cells.
                Style.SelectionBackColor = SystemColors.Window;
                Style.SelectionForeColor = SystemColors.WindowText;
                Style.BackColor = SystemColors.Window;
                Style.ForeColor = SystemColors.WindowText;
                Style.Alignment = DataGridViewContentAlignment.TopLeft;
            }

            internal bool DrawBorder
            {
                private get;
                set;
            }

            private readonly Color LineColor = SystemColors.GradientInactiveCaption;

            internal new Color BackgroundColor
            {
                private get;
                set;
            }

            internal Color BorderColor
            {
                private get;
                set;
            }

            /// <summary>
            /// Down on an idle cell opens the editor with its list. While a combo editor is shown,
            /// Up and Down wrap round: with four items, Down from index 3 goes to 0 and Up from 0
            /// goes to 3.
            /// </summary>
            protected override void OnKeyDown(KeyEventArgs e, int rowIndex)
            {
                if (e.KeyCode == Keys.Down && !m_Editing)
                {
                    StartEdit();
                    e.Handled = true;
                }
                else if (DataGridView.EditingControl is ComboBox)
                {
                    ComboBox cb = (ComboBox)DataGridView.EditingControl;
                    switch (e.KeyCode)
                    {
                        case Keys.Down:
                            if (cb.SelectedIndex == cb.Items.Count - 1)
                                cb.SelectedIndex = 0;
                            else
                                cb.SelectedIndex++;
                            e.Handled = true;
                            break;
                        case Keys.Up:
                            if (cb.SelectedIndex == 0)
                                cb.SelectedIndex = cb.Items.Count - 1;
                            else
                                cb.SelectedIndex--;
                            e.Handled = true;
                            break;
                    }
                }

                if (!e.Handled)
                    base.OnKeyDown(e, rowIndex);
            }

            private void DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
            {
                m_Editing = true;
            }

            /// <summary>
            /// m_Editing is set before BeginEdit, so the key handler treats the cell as editing at
            /// once. The list is made tall enough for every item, as wide as the cell's content
            /// area, and opened; DropDownClosed then commits the selection.
            /// </summary>
            private void StartEdit()
            {
                m_Editing = true;
                DataGridView.BeginEdit(true);
                if (DataGridView.EditingControl is ComboBox)
                {
                    ((ComboBox) DataGridView.EditingControl).MaxDropDownItems = ((ComboBox) DataGridView.EditingControl).Items.Count;
                    // The list width is set to the cell's content width before the list is opened.
                    UnManagedApi.SendMessage(DataGridView.EditingControl.Handle, CB_SETDROPPEDWIDTH, new IntPtr(ContentBounds.Width), IntPtr.Zero);
                    UnManagedApi.SendMessage(DataGridView.EditingControl.Handle, CB_SHOWDROPDOWN, new IntPtr(1), IntPtr.Zero);
                    ((ComboBox)DataGridView.EditingControl).DropDownClosed += ComboBoxCell_DropDownClosed;
                }
            }

            protected override void OnClick(DataGridViewCellEventArgs e)
            {
                StartEdit();
                base.OnClick(e);
            }

            /// <summary>
            /// Removes the handlers added in PositionEditingPanel and StartEdit before the editor
            /// is detached.
            /// </summary>
            public override void DetachEditingControl()
            {
                DataGridView.EditingPanel.Paint -= EditingPanel_Paint;
                DataGridView.EditingControlShowing -= DataGridView_EditingControlShowing;

                if (DataGridView.EditingControl is ComboBox)
                    ((ComboBox) DataGridView.EditingControl).DropDownClosed -= ComboBoxCell_DropDownClosed;
                
                m_Editing = false;
                base.DetachEditingControl();
            }

            /// <summary>
            /// Copies the selected item into Value and ends editing, so a choice takes effect as
            /// soon as the list closes.
            /// </summary>
            private void ComboBoxCell_DropDownClosed(object sender, EventArgs e)
            {
                Value = ((ComboBox) sender).SelectedItem;
                DataGridView.EndEdit();
                m_Editing = false;
            }

            /// <summary>
            /// As in TextBoxCell, ContentsChanged fires each time the cell is formatted for
            /// display.
            /// </summary>
            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                ((CustomDataGridView)DataGridView).FireContentsChanged(new ValidContentsEventArgs());
                return value;
            }

            /// <summary>
            /// Insets the editor by Offsets; for example, (10,10,100,26) becomes (12,13,96,20).
            /// </summary>
            public override Rectangle PositionEditingPanel(Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
            {
                Rectangle newCellBounds = base.PositionEditingPanel(cellBounds, cellClip, cellStyle,
                                                                    singleVerticalBorderAdded,
                                                                    singleHorizontalBorderAdded, isFirstDisplayedColumn,
                                                                    isFirstDisplayedRow);
                newCellBounds.Inflate(-Offsets.Width, -Offsets.Height);

                // These handlers are removed again in DetachEditingControl.
                DataGridView.EditingPanel.Paint += EditingPanel_Paint;
                DataGridView.EditingControlShowing += DataGridView_EditingControlShowing;
                return newCellBounds;
            }

            /// <summary>
            /// Paints the panel around the editor in the cell's background colour and adds the
            /// dotted focus frame while this cell is current.
            /// </summary>
            private void EditingPanel_Paint(object sender, PaintEventArgs e)
            {
                e.Graphics.SetClip(e.ClipRectangle);

                using (SolidBrush b = new SolidBrush(BackgroundColor))
                {
                    e.Graphics.FillRectangle(b, 0, 0, DataGridView.EditingPanel.Bounds.Width, DataGridView.EditingPanel.Bounds.Height);                    
                }

                if (DataGridView.CurrentCell == this && ShowFocusedBorder)
                {
                    using (Pen p = new Pen(SystemColors.WindowText))
                    {
                        p.DashStyle = DashStyle.Dot;
                        e.Graphics.DrawRectangle(p, 0, 0, DataGridView.EditingPanel.Bounds.Width - 1,
                                                 DataGridView.EditingPanel.Bounds.Height - 1);                        
                    }
                }

                e.Graphics.ResetClip();
            }

            /// <summary>
            /// Replaces the standard border with a plain fill of the background colour.
            /// </summary>
            protected override void PaintBorder(Graphics graphics, Rectangle clipBounds, Rectangle bounds, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(bounds.X, bounds.Y);

                using (SolidBrush b = new SolidBrush(BackgroundColor))
                {
                    graphics.FillRectangle(b, 0, 0, bounds.Width, bounds.Height);                        
                }

                graphics.ResetTransform();
                graphics.ResetClip();
            }

            /// <summary>
            /// Paints background, border and focus frame, lets the base draw the combo inside
            /// bounds inset 2 px horizontally and 4 px vertically, and, when not editing, adds a
            /// light frame. Example: a 120x30 cell at the origin is inset to (2,4,116,22) and
            /// framed from (2,4) at 114 by 20.
            /// </summary>
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

                using (SolidBrush b = new SolidBrush(BackgroundColor))
                {
                    graphics.FillRectangle(b, 0, 0, cellBounds.Width, cellBounds.Height);                        
                }

                if (DrawBorder)
                {
                    using (Pen borderPen = new Pen(BorderColor))
                    {
                        graphics.DrawLine(borderPen, 0, cellBounds.Height - 1, cellBounds.Width, cellBounds.Height - 1);
                        graphics.DrawLine(borderPen, cellBounds.Width - 1, 2, cellBounds.Width - 1, cellBounds.Height - 4);                        
                    }
                }

                if (DataGridView.CurrentCell == this && DataGridView.Focused && ShowFocusedBorder)
                {
                    using (Pen p = new Pen(SystemColors.WindowText))
                    {
                        p.DashStyle = DashStyle.Dot;
                        graphics.DrawRectangle(p, 0, 0, cellBounds.Width - 1, cellBounds.Height - 3);
                    }
                }

                graphics.ResetTransform();
                graphics.ResetClip();
                cellBounds.Inflate(-Offsets.Width, -(Offsets.Height + 1));
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                           cellStyle, advancedBorderStyle, paintParts);
                // No frame is drawn while an editor is attached.
                if (m_Editing) return;
                graphics.SetClip(clipBounds);
                graphics.TranslateTransform(cellBounds.X, cellBounds.Y);
                cellBounds.Y += Offsets.Height;
                cellBounds.Height -= Offsets.Width;
                cellBounds.Width -= Offsets.Width;
                using (Pen p = new Pen(LineColor))
                {
                    graphics.DrawRectangle(p, 0, 0, cellBounds.Width, cellBounds.Height);
                }
                graphics.ResetTransform();
                graphics.ResetClip();
            }
        }
    }
}
