/*
 * Shows the current synchronization issues in a grid, grouped under collapsible header rows, where
 * the user picks a resolution for each issue and types a value where one is needed. Each
 * SyncIssuesChanged event from the controller makes LoadIssues rebuild the grid. It groups issues
 * by HeaderText in sorted order, sorts each group by Name, and hands each group to
 * SyncIssuesGrid.AddIssues as one header row plus the issue rows. Every issue row then gets its
 * resolution list, value cell and warning text. Edits made in the grid's editing controls are
 * written back into the NotifyIssue, and TestValid keeps the page's IsValid in step with
 * m_InvalidRows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpTextService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
    internal sealed partial class SyncIssuesPage : SyncPageBase
    {
        /// <summary>
        /// Grid row that keeps its NotifyIssue, so the edit handlers can get from a row index back
        /// to the issue being changed.
        /// </summary>
        private sealed class DataGridViewIssueRow : DataGridViewRow
        {
            public DataGridViewIssueRow(NotifyIssue issue)
            {
                Issue = issue;
            }

            public NotifyIssue Issue { get; private set; }

            /// <summary>
            /// Base Clone knows nothing about Issue, so the reference is copied onto the clone
            /// here; the clone shares the same NotifyIssue.
            /// </summary>
            public override object Clone()
            {
                var row = (DataGridViewIssueRow)base.Clone();
                row.Issue = Issue;
                return row;
            }
        }

        /// <summary>
        /// DataGridView that adds group header rows. Each header row draws its own expand or
        /// collapse glyph and caption in post-paint, and a click on the glyph hides or shows the
        /// issue rows beneath it.
        /// </summary>
        private sealed class SyncIssuesGrid : DataGridView
        {
            /// <summary>
            /// Used only in header rows. Removing the cell borders makes the header read as one
            /// band across all columns.
            /// </summary>
            private sealed class DataGridViewUnborderedTextBoxCell : DataGridViewTextBoxCell
            {
                public override DataGridViewAdvancedBorderStyle AdjustCellBorderStyle(DataGridViewAdvancedBorderStyle input, DataGridViewAdvancedBorderStyle placeholder, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
                {
                    DataGridViewAdvancedBorderStyle result = base.AdjustCellBorderStyle(input, placeholder, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
                    TweakAdvancedBorderStyle(result);
                    return result;
                }
            }

            private sealed class DataGridViewUnborderedComboBoxCell : DataGridViewComboBoxCell
            {
                public override DataGridViewAdvancedBorderStyle AdjustCellBorderStyle(DataGridViewAdvancedBorderStyle input, DataGridViewAdvancedBorderStyle placeholder, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
                {
                    DataGridViewAdvancedBorderStyle result = base.AdjustCellBorderStyle(input, placeholder, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
                    TweakAdvancedBorderStyle(result);
                    return result;
                }
            }

            /// <summary>
            /// Per-header state. RowCount is the number of issue rows that directly follow the
            /// header; it drives both the hide/show loop and the "(n issues)" caption.
            /// </summary>
            private sealed class IssueHeaderInfo
            {
                public IssueHeaderInfo(string headerText, int rowCount)
                {
                    Expanded = true;
                    HeaderText = headerText;
                    RowCount = rowCount;
                }

                public bool Expanded { get; set; }

                public string HeaderText { get; }

                public int RowCount { get; }
            }

            /// <summary>
            /// Glyph rectangle relative to a row's top-left corner. It is measured once on the
            /// first header paint and reused for every header. While it is null, clicks are
            /// ignored.
            /// </summary>
            private Rectangle? m_ButtonLocation;

            /// <summary>
            /// Keyed by the grid row index of each header row. The keys stay correct only because
            /// rows are only ever appended, and the map is cleared whenever the grid's rows are
            /// cleared.
            /// </summary>
            private readonly Dictionary<int, IssueHeaderInfo> m_HeaderInfo = new Dictionary<int, IssueHeaderInfo>();

            public SyncIssuesGrid()
            {
                // Rows.Clear raises a Refresh change on an empty collection, which is what
                // ClearHeaderInfo waits for.
                Rows.CollectionChanged += ClearHeaderInfo;
            }

            /// <summary>
            /// Appends a header row whose four cells match the four columns, with the combo cell in
            /// the Action position. The issue rows go directly after it. For example, a first group
            /// of 3 puts the header at row 0 and issues at rows 1–3, and the next header lands at
            /// row 4; OnMouseClick relies on this layout.
            /// </summary>
            public void AddIssues(string headerText, DataGridViewRow[] issueRows)
            {
                var headerRow = new DataGridViewRow();
                DataGridViewCell headerCell = new DataGridViewUnborderedComboBoxCell();
                headerRow.Cells.Add(new DataGridViewUnborderedTextBoxCell());
                headerRow.Cells.Add(headerCell);
                headerRow.Cells.Add(new DataGridViewUnborderedTextBoxCell());
                headerRow.Cells.Add(new DataGridViewUnborderedTextBoxCell());
                int currentHeader = Rows.Add(headerRow);
                // The header's Action cell is a combo cell only to match the column, so it is
                // locked against editing.
                headerCell.ReadOnly = true;
                m_HeaderInfo.Add(currentHeader, new IssueHeaderInfo(headerText, issueRows.Length));
                Rows.AddRange(issueRows);
            }

            /// <summary>
            /// Toggles a group only when the click lands on a header row's cell inside the glyph.
            /// For example, a 9×9 glyph stored at (5,3) in a row displayed at (0,40) becomes
            /// (5,43); inflating it by 2 pixels on each side gives a 13×13 target starting at
            /// (3,41).
            /// </summary>
            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                HitTestInfo hit = HitTest(e.X, e.Y);
                IssueHeaderInfo info;
                if (hit.Type == DataGridViewHitTestType.Cell && m_ButtonLocation.HasValue && m_HeaderInfo.TryGetValue(hit.RowIndex, out info))
                {
                    var rowRect = m_ButtonLocation.Value;
                    rowRect.Offset(GetRowDisplayRectangle(hit.RowIndex, false).Location);
                    rowRect.Inflate(2, 2);
                    if (rowRect.Contains(e.Location))
                    {
                        info.Expanded = !info.Expanded;
                        // Invalidating the row is needed for the glyph to be repainted in its new
                        // open or closed state.
                        InvalidateRow(hit.RowIndex);
                        for (int i = 0; i < info.RowCount; i++)
                        {
                            // Hides or shows exactly the RowCount rows after the header, matching
                            // the layout built by AddIssues.
                            Rows.SharedRow(hit.RowIndex + i + 1).Visible = info.Expanded;
                        }
                    }
                }
            }

            /// <summary>
            /// Header rows skip cell content painting and have their whole bounds filled with the
            /// background colour, so OnRowPostPaint draws the glyph and caption on a blank row.
            /// </summary>
            protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
            {
                if (m_HeaderInfo.ContainsKey(e.RowIndex))
                {
                    // hack: disable all of the potentially troublesome parts during the pre-paint so that everything gets invalidated;
                    //       we'll draw them all back when we paint the row
                    e.PaintParts &= ~(DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground);
                    base.OnRowPrePaint(e);
                    using (Brush brush = new SolidBrush(DefaultCellStyle.BackColor))
                    {
                        e.Graphics.FillRectangle(brush, e.RowBounds);
                    }
                }
                else
                {
                    base.OnRowPrePaint(e);
                }
            }

            /// <summary>
            /// Draws the header glyph and bold caption over the blanked row. Both shift left as the
            /// first column scrolls out of view.
            /// </summary>
            protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
            {
                base.OnRowPostPaint(e);
                IssueHeaderInfo info;
                if (m_HeaderInfo.TryGetValue(e.RowIndex, out info))
                {
                    // Zero when column 0 is fully shown; negative by the hidden amount otherwise.
                    // For example, with a width of 150 and 110 pixels displayed, left is -40.
                    int left = GetColumnDisplayRectangle(0, false).Width - Columns[0].Width;
                    var rowRect = e.RowBounds;
                    rowRect.X = left;
                    rowRect.Width = -left + e.RowBounds.X;
                    Rectangle buttonRect;
                    // Uses the themed tree-view glyph when visual styles are available, otherwise
                    // cached expand/contract images.
                    if (VisualStyleRenderer.IsSupported)
                    {
                        var renderer = new VisualStyleRenderer(info.Expanded
                            ? VisualStyleElement.TreeView.Glyph.Opened
                            : VisualStyleElement.TreeView.Glyph.Closed);
                        if (!m_ButtonLocation.HasValue)
                        {
                            Size size = renderer.GetPartSize(e.Graphics, rowRect, ThemeSizeType.True);
                            // Vertically centred, 5 pixels from the left. For example, a row
                            // height of 22 and a glyph height of 16 give y = 11 - 8 = 3.
                            m_ButtonLocation = new Rectangle(new Point(5, rowRect.Height / 2 - size.Height / 2), size);
                        }

                        buttonRect = m_ButtonLocation.Value;
                        buttonRect.Offset(rowRect.Location);
                        renderer.DrawBackground(e.Graphics, buttonRect);
                    }
                    else
                    {
                        Image image = info.Expanded
                            ? HoneycombImageCache.GetImage(HoneycombImage.Contract12, Hue.Black)
                            : HoneycombImageCache.GetImage(HoneycombImage.Expand12, Hue.Black);
                        if (!m_ButtonLocation.HasValue)
                        {
                            m_ButtonLocation = new Rectangle(new Point(5,
                                (rowRect.Height)/2 - image.Size.Height/2), image.Size);
                        }

                        buttonRect = m_ButtonLocation.Value;
                        buttonRect.Offset(rowRect.Location);
                        e.Graphics.DrawImageUnscaled(image, buttonRect);
                    }

                    using (var font = new Font(Font, FontStyle.Bold))
                    {
                        using (Brush brush = new SolidBrush(DefaultCellStyle.ForeColor))
                        {
                            // For a header "Tables" with 3 rows this gives "Tables(3 issues)";
                            // with 1 row the suffix is " issue)".
                            string text = info.HeaderText + "(" + info.RowCount + (info.RowCount == 1 ? " issue)" : " issues)");
                            SizeF size = e.Graphics.MeasureString(text, font);
                            // Placed 5 pixels right of the glyph and vertically centred on the
                            // row.
                            var textRect = new RectangleF(
                                new PointF(buttonRect.Right + 5,
                                    rowRect.Y + (rowRect.Height/2f) - size.Height/2),
                                size);
                            e.Graphics.DrawString(text, font, brush, textRect);
                        }
                    }
                }
            }

            /// <summary>
            /// Only a full clear drops the header map; adding rows raises other change actions,
            /// which leave the map untouched.
            /// </summary>
            private void ClearHeaderInfo(object sender, CollectionChangeEventArgs e)
            {
                if (e.Action == CollectionChangeAction.Refresh && Rows.Count == 0)
                {
                    m_HeaderInfo.Clear();
                }
            }

            /// <summary>
            /// The bottom border is kept, so consecutive header cells show only a line beneath
            /// them.
            /// </summary>
            private static void TweakAdvancedBorderStyle(DataGridViewAdvancedBorderStyle style)
            {
                style.Left = DataGridViewAdvancedCellBorderStyle.None;
                style.Right = DataGridViewAdvancedCellBorderStyle.None;
                style.Top = DataGridViewAdvancedCellBorderStyle.None;
            }
        }

        private readonly ISynchronizationWizardController m_Controller;

        /// <summary>
        /// Issues that accept data but have empty Data. IsValid is true exactly when this set is
        /// empty.
        /// </summary>
        private readonly ISet<NotifyIssue> m_InvalidRows = new HashSet<NotifyIssue>();
        /// <summary>
        /// Two-way map between resolutions and their display text. Add throws if two resolutions
        /// share the same Text.
        /// </summary>
        private readonly Dictionary<IResolutionType, string> m_ResolutionTypeToStr = new Dictionary<IResolutionType, string>();
        private readonly Dictionary<string, IResolutionType> m_StrToResolutionType = new Dictionary<string, IResolutionType>();

        /// <summary>
        /// This sets the <see cref="IHelpTextService"/> for this class.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IHelpTextService HelpTextService { get; set; }

        /// <summary>
        /// The order matters: injection must fill HelpTextService before it is read,
        /// InitializeComponent must create the help anchor, and the resolution maps must exist
        /// before SetUpCols reads them.
        /// </summary>
        public SyncIssuesPage(ISynchronizationWizardController controller)
        {
            m_Controller = controller;
            ObjectFactory.Inject(this);
            InitializeComponent();
            m_IssuesHelpAnchor.HelpText = HelpTextService.ConfigureScript;

            foreach (IResolutionType type in controller.GetResolutions())
            {
                m_ResolutionTypeToStr.Add(type, type.Text);
                m_StrToResolutionType.Add(type.Text, type);
            }

            SetUpController();
            SetUpCols();
        }

        public override HelpContextId HelpContextId { get { return HelpContextId.DalbeBexConfigureScriptPage; } }

        /// <summary>
        /// Treats the same reference as equal and sorts nulls first. Otherwise it orders by Name
        /// using string.CompareTo.
        /// </summary>
        private static int CompareDifferenceNames(NotifyIssue i1, NotifyIssue i2)
        {
            if (i1 == i2) return 0;
            if (i1 == null) return -1;
            if (i2 == null) return 1;
            return i1.Name.CompareTo(i2.Name);
        }

        private static void AddItems(DataGridViewComboBoxCell.ObjectCollection coll, IEnumerable<string> resolutionTypes)
        {
            foreach (string str in resolutionTypes)
            {
                coll.Add(str);
            }
        }
        
        private void SetUpController()
        {
            // Every change notification rebuilds the whole grid from the controller's current
            // issue list.
            m_Controller.SyncIssuesChanged += (a, b) => LoadIssues();
        }

        private void SetUpCols()
        {
            // The column-level list holds every resolution text; SetUpComboBoxCell narrows each
            // cell's own list afterwards.
            AddItems(colResolution.Items, m_ResolutionTypeToStr.Values);
        }

        /// <summary>
        /// Rebuilds the grid and resets validity. Clearing the rows also empties the grid's header
        /// map, and each issue then re-adds itself to m_InvalidRows through TestValid.
        /// </summary>
        private void LoadIssues()
        {
            m_SyncIssuesGrid.SuspendLayout();
            m_SyncIssuesGrid.Rows.Clear();
            m_InvalidRows.Clear();
            IsValid = true;
            var sorted = new SortedDictionary<string, List<NotifyIssue>>();
            foreach (NotifyIssue issue in m_Controller.SyncIssues)
            {
                // Its result receives the issue; the SortedDictionary keeps groups ordered by
                // HeaderText.
                CollectionUtils.AddValueIfNotExists(sorted, issue.HeaderText).Add(issue);
            }
            foreach (KeyValuePair<string, List<NotifyIssue>> kvpair in sorted)
            {
                kvpair.Value.Sort(CompareDifferenceNames); // order them for the list by name
                var rows = new DataGridViewRow[kvpair.Value.Count];
                for (int count = 0; count < rows.Length; count++)
                {
                    NotifyIssue item = kvpair.Value[count];
                    var row = new DataGridViewIssueRow(item);
                    // The values fill the four columns. The null resolution and the "Warning"
                    // placeholder are replaced by SetUpComboBoxCell and SetMessage below.
                    row.CreateCells(m_SyncIssuesGrid, item.Name, null, item.Data, "Warning");
                    rows[count] = row;
                }
                m_SyncIssuesGrid.AddIssues(kvpair.Key, rows);
                foreach (DataGridViewIssueRow row in rows)
                {
                    // This must run before SetMessage, which reads issue.ResolutionType that
                    // SetUpComboBoxCell may assign here.
                    SetUpComboBoxCell(row);
                    SetDataCellStatus(row);
                    SetMessage(row);
                }
            }
            // resize to fit long column names
            colObject.Width = colObject.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
            // figure out alignment of number.
            int numberLeft = m_IssueNumberLabel.Right;
            // The label's right edge was saved before this call and is compared after it. For
            // example, if Right moves from 119 to 126, the help anchor shifts 7 pixels right.
            SetObjectCount(m_IssueNumber , m_IssueNumberLabel, m_Controller.SyncIssues.Count);
            // position it correctly.
            int deltaColumnLeft = (m_IssueNumberLabel.Right - numberLeft);
            m_IssuesHelpAnchor.Left += deltaColumnLeft;

            m_SyncIssuesGrid.ResumeLayout();
        }

        /// <summary>
        /// The grid reuses its editing controls across cells, so each handler is removed before
        /// being added to avoid running it more than once per change.
        /// </summary>
        private void m_SyncIssuesGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var comboBoxControl = e.Control as ComboBox;
            var textBoxControl = e.Control as TextBox;
            if (comboBoxControl != null)
            {
                comboBoxControl.SelectedIndexChanged -= ComboBoxEditingControlIndexChanged;
                comboBoxControl.SelectedIndexChanged += ComboBoxEditingControlIndexChanged;
            }
            else if (textBoxControl != null)
            {
                textBoxControl.TextChanged -= TextBoxEditingControlTextChanged;
                textBoxControl.TextChanged += TextBoxEditingControlTextChanged;
            }
        }

        /// <summary>
        /// Maps the edited row back to its issue and stores the chosen resolution, looked up from
        /// the selected display text. It then refreshes the value and warning cells for the new
        /// choice and rechecks validity.
        /// </summary>
        private void ComboBoxEditingControlIndexChanged(object sender, EventArgs e)
        {
            var comboBoxControl = (DataGridViewComboBoxEditingControl)sender;
            var row = (DataGridViewIssueRow)m_SyncIssuesGrid.Rows[comboBoxControl.EditingControlRowIndex];
            NotifyIssue data = row.Issue;
            data.ResolutionType = m_StrToResolutionType[(string)comboBoxControl.SelectedItem];
            SetDataCellStatus(row);
            SetMessage(row);
            TestValid(data);
        }

        /// <summary>
        /// Writes every keystroke straight into the issue's Data, so validity updates before the
        /// edit is committed.
        /// </summary>
        private void TextBoxEditingControlTextChanged(object sender, EventArgs e)
        {
            var textBoxControl = (DataGridViewTextBoxEditingControl)sender;
            var row = (DataGridViewIssueRow)m_SyncIssuesGrid.Rows[textBoxControl.EditingControlRowIndex];
            NotifyIssue data = row.Issue;
            data.Data = textBoxControl.Text;
            TestValid(data);
        }

        private void TestValid(NotifyIssue issue)
        {
            // Only issues that accept data can be invalid, and only while their Data is null or
            // empty.
            if (issue.AcceptsData && string.IsNullOrEmpty(issue.Data))
            {
                m_InvalidRows.Add(issue);
            }
            else
            {
                m_InvalidRows.Remove(issue);
            }
            IsValid = m_InvalidRows.Count == 0;
        }

        /// <summary>
        /// Limits the cell's choices to the issue's valid resolutions. An issue with no resolution
        /// gets the first valid one; for example, null with valid [A, B] picks A. An existing
        /// resolution is kept as it is, and if there are no valid resolutions the cell value stays
        /// unset.
        /// </summary>
        private void SetUpComboBoxCell(DataGridViewIssueRow row)
        {
            var cell = (DataGridViewComboBoxCell)row.Cells[colResolution.Index];
            NotifyIssue issue = row.Issue;
            cell.Items.Clear();
            IResolutionType firstResolution = issue.ResolutionType;
            foreach (IResolutionType res in issue.GetValidResolutionTypes())
            {
                if (firstResolution == null)
                {
                    firstResolution = res;
                }
                // Each valid resolution must be one of the controller's resolutions, or this
                // lookup throws KeyNotFoundException.
                cell.Items.Add(m_ResolutionTypeToStr[res]);
            }
            if (firstResolution != null)
            {
                issue.ResolutionType = firstResolution;
                cell.Value = m_ResolutionTypeToStr[firstResolution];
            }
            TestValid(issue);
        }

        /// <summary>
        /// The value cell is editable only when the issue accepts data; otherwise it shows "N/A" on
        /// the control colour. The selection colour is set to match the back colour, so selecting a
        /// cell does not change its look.
        /// </summary>
        private void SetDataCellStatus(DataGridViewIssueRow row)
        {
            DataGridViewCell cell = row.Cells[colData.Index];
            NotifyIssue issue = row.Issue;
            if (issue.AcceptsData)
            {
                cell.ReadOnly = false;
                cell.Value = issue.Data;
                cell.Style.BackColor = cell.Style.SelectionBackColor = SystemColors.Window;
            }
            else
            {
                cell.ReadOnly = true;
                cell.Value = "N/A";
                cell.Style.BackColor = cell.Style.SelectionBackColor = SystemColors.Control;
            }
        }

        /// <summary>
        /// The colour comes from the resolution kind. For example, NoAction gives red, Default and
        /// WarningNoAction give orange, and Change and Warning give green, each showing
        /// WarningText. Any other kind shows the resolution's own Text in its own Color, and keeps
        /// the previous fore colour if that Color is null.
        /// </summary>
        private void SetMessage(DataGridViewIssueRow row)
        {
            DataGridViewCell cell = row.Cells[colWarning.Index];
            NotifyIssue issue = row.Issue;
            Color? col = issue.ResolutionType.Color;
            string message = issue.WarningText;
            switch (issue.ResolutionType.ResolutionType)
            {
                case ResolutionType.NoAction:
                    col = Color.Red;
                    break;
                case ResolutionType.Default:
                case ResolutionType.WarningNoAction:
                    col = Color.Orange;
                    break;
                case ResolutionType.Change:
                    col = Color.Green;
                    break;
                case ResolutionType.Warning:
                    col = Color.Green;
                    break;
                default:
                    message = issue.ResolutionType.Text;
                    break;
            }
            if (col.HasValue)
            {
                cell.Style.ForeColor = cell.Style.SelectionForeColor = col.Value;
            }
            cell.Value = message;
        }
    }
}
