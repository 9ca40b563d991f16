/*
 * Lets the user split one table's columns between a primary table (left list) and a secondary
 * table (right list). Setting PrimaryTable fills the left list and records the primary key
 * columns. Button clicks and arrow keys then move, copy, remove, reorder or reset fields. Each of
 * these edits the _primaryTableFields and _secondaryTableFields lists and the two list boxes
 * together, inside a lock on _syncRoot. After a change, CheckForWarnings rebuilds the preliminary
 * warnings, and the CanBeEnabledChanged, WarningsChanged and ColumnSplitsChanged events tell the
 * host. The host reads the result through CanProceed and the two Get…FieldNames methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    /// <summary>
    /// A field can sit in the primary list, the secondary list, or both; it is in both when it was
    /// copied rather than moved. The two lists mirror the list boxes, so every edit below changes a
    /// backing list and its list box together.
    /// </summary>
    sealed class TableSplitColumnChoser : UserControl
    {
        /// <summary>
        /// Every handler that reads or rewrites the field lists and list box items takes this lock,
        /// and so does each name getter.
        /// </summary>
        object _syncRoot = new object();

        Table _primaryTable;
        /// <summary>
        /// Keyed by field name and filled only from the table's primary key index. The draw handler
        /// uses it to show a key icon, and the move and button-state logic use it to keep these
        /// columns in the primary table.
        /// </summary>
        Dictionary<string, IField> _primaryKeyFields = new Dictionary<string, IField>();
        /// <summary>
        /// Kept in the same order as lbPrimaryTableColumns.Items; UpdateButtonStatesPrimarySelected
        /// indexes both with the same position.
        /// </summary>
        List<IField> _primaryTableFields = new List<IField>();
        /// <summary>
        /// Kept in the same order as lbSecondaryTableColumns.Items, because the block moves swap
        /// entries at the same index in both.
        /// </summary>
        List<IField> _secondaryTableFields = new List<IField>();
        /// <summary>
        /// Snapshot of the primary table's fields taken when PrimaryTable is set; bReset_Click
        /// rebuilds the left list from it.
        /// </summary>
        Fields _originalPrimaryTableFields;
        string _secondaryTableName;
        string _secondaryTableOwner;
        /// <summary>
        /// Stays null until CheckForWarnings first runs, and CanProceed reports false while it is
        /// null.
        /// </summary>
        Messages _warnings;

        public TableSplitColumnChoser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false when no warnings have been computed yet, or when any message has Fatal
        /// severity. Returns true when the list is empty or holds only non-fatal messages.
        /// </summary>
        public bool CanProceed
        {
            get
            {
                if (_warnings == null)
                {
                    return false;
                }

                foreach (ZalriLio.Shared.ComparisonInterfaces.Deployment.IDeploymentMessage warning in _warnings)
                {
                    if (warning.WarningSeverity == ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity.Fatal)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public string SecondaryTableName
        {
            get => _secondaryTableName;
            // The label is updated only once both name and owner are non-null, so the host can set
            // the two properties in either order.
            set
            {
                _secondaryTableName = value;
                if (_secondaryTableName != null && _secondaryTableOwner != null)
                {
                    lblSecondaryTableName.Text = $"{_secondaryTableOwner}.{_secondaryTableName}";
                }
            }
        }

        public string SecondaryTableOwner
        {
            get => _secondaryTableOwner;
            set
            {
                _secondaryTableOwner = value;
                if (_secondaryTableName != null && _secondaryTableOwner != null)
                {
                    lblSecondaryTableName.Text = $"{_secondaryTableOwner}.{_secondaryTableName}";
                }
            }
        }

        public Table PrimaryTable
        {
            get
            {
                return _primaryTable;
            }
            set
            {
                // Setting null stores the value and stops there, leaving the lists and labels as
                // they were.
                _primaryTable = value;

                if (_primaryTable == null)
                {
                    return;
                }

                // Work out the primary key fields
                //
                // This is so we can call out primary key fields,
                // and prevent them from being removed from
                // the primary table.
                foreach (var index in PrimaryTable.Indexes.Relational)
                {
                    // Only the first index flagged PrimaryKey is read; the break stops the scan
                    // after its fields are recorded.
                    if (index.PrimaryKey)
                    {
                        foreach (var indexField in index.Fields.Select(x => x.Field))
                        {
                            PrimaryTablePrimaryKeyFields.Add(indexField.Name, indexField);
                        }
                        break;
                    }
                }

                // Store a copy of the original fields
                _originalPrimaryTableFields = new Fields(_primaryTable.Fields);

                var maxTextWidth = 0;
                foreach(var field in _primaryTable.Fields)
                {
                    PrimaryTableFields.Add(field);

                    // Add the item and check width
                    this.lbPrimaryTableColumns.Items.Add(field);
                    // Width of the name plus 20 pixels of padding, plus 16 more for a key column
                    // to leave room for the icon. For example, a key column whose name measures
                    // 150 gets 186.
                    var textWidth = TextRenderer.MeasureText(field.Name, SystemFonts.DialogFont).Width + 20;
                    if (PrimaryTablePrimaryKeyFields.ContainsKey(field.Name))
                    {
                        textWidth += 16;
                    }
                    if (textWidth > maxTextWidth)
                    {
                        maxTextWidth = textWidth;
                    }
                }
                // Update the horizontal extent of the lists if necessary
                // Will apply to both lists since they share a choice list
                if (maxTextWidth > lbPrimaryTableColumns.Width - 32)
                {
                    lbPrimaryTableColumns.HorizontalExtent = maxTextWidth + 32;
                    lbSecondaryTableColumns.HorizontalExtent = lbPrimaryTableColumns.HorizontalExtent;
                }
                else
                {
                    lbPrimaryTableColumns.HorizontalExtent = 0;
                    lbSecondaryTableColumns.HorizontalExtent = lbPrimaryTableColumns.HorizontalExtent;
                }
                lblPrimaryTableName.Text = $"{PrimaryTable.Owner}.{PrimaryTable.Name}";

                // Computes the first warnings so that CanProceed and PreliminaryWarnings have a
                // value once the table is loaded.
                CheckForWarnings();
            }
        }

        internal List<IField> PrimaryTableFields
        {
            get
            {
                return _primaryTableFields;
            }
        }

        internal List<IField> SecondaryTableFields
        {
            get
            {
                return _secondaryTableFields;
            }
        }

        public Messages PreliminaryWarnings
        {
            get { return _warnings; }
        }

        internal Dictionary<string, IField> PrimaryTablePrimaryKeyFields
        {
            get { return _primaryKeyFields; }
        }
        
        /// <summary>
        /// Sparse columns and column-set columns can be neither moved nor copied. A null field
        /// throws ArgumentNullException.
        /// </summary>
        private static bool FieldIsMoveableCopyable(IField field)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            return (!field.Sparse && !field.ColumnSet);
        }

        /// <summary>
        /// Owner-draws a left-list row. Rows that cannot be moved or copied are grey and never show
        /// the selection highlight. Icons after the name mark key columns and columns also present
        /// in the secondary list.
        /// </summary>
        private void lbPrimaryTableColumns_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The list box raises DrawItem with index -1 when it has no items, so there is nothing
            // to draw.
            if (e.Index < 0)
            {
                return;
            }

            lock (_syncRoot)
            {
                var item = lbPrimaryTableColumns.Items[e.Index] as IField;

                // A null item is treated as not movable, so it gets the plain window background
                // and grey brush.
                var canMoveCopy =
                    (item != null) &&
                    FieldIsMoveableCopyable(item);

                // Reasserts owner drawing; the designer already sets this mode, and the handler
                // depends on it to be called at all.
                lbPrimaryTableColumns.DrawMode = DrawMode.OwnerDrawFixed;

                // Need to draw background here
                if (canMoveCopy)
                {
                    e.DrawBackground();
                }
                else
                {
                    // Fill the item with the colour window (hide the highlight colour)
                    e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                }

                // Draw item
                Brush brush;
                // Grey text overrides the selected state, so a selected sparse or column-set row
                // still looks disabled.
                if (!canMoveCopy)
                {
                    brush = SystemBrushes.GrayText;
                }
                else if ((e.State & DrawItemState.Selected) != 0)
                {
                    brush = SystemBrushes.HighlightText;
                }
                else
                {
                    brush = SystemBrushes.ControlText;
                }

                if (item != null)
                {
                    e.Graphics.DrawString(item.Name, e.Font, brush, e.Bounds, StringFormat.GenericDefault);

                    // Draw icons as required
                    var iconOffset = 0;
                    if (PrimaryTablePrimaryKeyFields.ContainsKey(item.Name))
                    {
                        // The icon sits 3 pixels after the measured name and 2 pixels below the
                        // row top, at 10x10. iconOffset grows by 13 (icon plus gap) so a second
                        // icon lands beside the first.
                        e.Graphics.DrawImage(ResourceCache<Images>.GetBitmap("Yellow_key_10x10"), e.Bounds.X + e.Graphics.MeasureString(item.Name, e.Font).Width + 3, e.Bounds.Y + 2, 10, 10);
                        iconOffset += 13;
                    }
                    if (_secondaryTableFields.Contains(item))
                    {
                        // A field found in both lists was copied; the second icon follows the key
                        // icon when both apply.
                        e.Graphics.DrawImage(ResourceCache<Images>.GetBitmap("Green_key_10x10"), e.Bounds.X + e.Graphics.MeasureString(item.Name, e.Font).Width + 3 + iconOffset, e.Bounds.Y + 2, 10, 10);
                    }
                }

                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// Owner-draws a right-list row. The background is drawn before the index check, so an
        /// empty list is still painted. The only icon marks fields that are also still in the
        /// primary list.
        /// </summary>
        private void lbSecondaryTableColumns_DrawItem(object sender, DrawItemEventArgs e)
        {
            lbSecondaryTableColumns.DrawMode = DrawMode.OwnerDrawFixed;
            e.DrawBackground();

            if (e.Index < 0)
            {
                return;
            }

            // Draw item
            Brush brush = SystemBrushes.ControlText;
            if ((e.State & DrawItemState.Selected) != 0)
            {
                brush = SystemBrushes.HighlightText;
            }

            lock (_syncRoot)
            {
                var item = lbSecondaryTableColumns.Items[e.Index] as IField;
                if (item != null)
                {
                    e.Graphics.DrawString(item.Name, e.Font, brush, e.Bounds, StringFormat.GenericDefault);

                    // Draw icons as required
                    if (PrimaryTableFields.Contains(item))
                    {
                        // The field is in both lists, meaning it was copied rather than moved.
                        e.Graphics.DrawImage(ResourceCache<Images>.GetBitmap("Green_key_10x10"), e.Bounds.X + e.Graphics.MeasureString(item.Name, e.Font).Width + 3, e.Bounds.Y + 2, 10, 10);
                    }
                }
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Copies the selected left fields to the right list but leaves them in the left list.
        /// Fields already on the right are skipped, so copying twice adds no duplicates. The copied
        /// fields end up selected on the right.
        /// </summary>
        private void bCopyToRight_Click(object sender, EventArgs e)
        {
            var items = new List<IField>();

            // Get the list of selected items
            foreach (var index in lbPrimaryTableColumns.SelectedIndices)
            {
                var item = lbPrimaryTableColumns.Items[(int)index] as IField;

                items.Add(item);
            }

            // Now add to the right list
            lock (_syncRoot)
            {
                lbSecondaryTableColumns.BeginUpdate();
                // SelectedIndices is read again here rather than using items; the left selection
                // is still intact at this point because it is cleared only afterwards.
                foreach (var index in lbPrimaryTableColumns.SelectedIndices)
                {
                    var item = lbPrimaryTableColumns.Items[(int)index] as IField;
                    if (!SecondaryTableFields.Contains(item))
                    {
                        SecondaryTableFields.Add(item);
                        lbSecondaryTableColumns.Items.Add(item);
                    }
                }
                lbSecondaryTableColumns.EndUpdate();
            }

            // Clear selections from the left list
            lbPrimaryTableColumns.SelectedIndices.Clear();

            // Update selections on the right list
            lbSecondaryTableColumns.Select();
            lbSecondaryTableColumns.Invalidate();
            // Selects the copied fields by scanning all right-list items, since appended items
            // land after any existing ones.
            for (int i = 0; i < lbSecondaryTableColumns.Items.Count; i++)
            {
                if (items.Contains((IField) lbSecondaryTableColumns.Items[i]))
                {
                    lbSecondaryTableColumns.SelectedIndices.Add(i);
                }
            }

            // Warnings are rebuilt before the events fire, so subscribers see the new
            // PreliminaryWarnings and CanProceed.
            CheckForWarnings();
            OnCanBeEnabledChanged(EventArgs.Empty);
            OnColumnSplitsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Moves the selected left fields to the right list. Primary key columns in the selection
        /// stay where they are. A field already copied to the right is removed from the left
        /// without being added a second time.
        /// </summary>
        private void bMoveToRight_Click(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                // If every left item is selected, nothing happens. For example, with 3 items and 3
                // selected the method returns before touching either list.
                if (lbPrimaryTableColumns.Items.Count == lbPrimaryTableColumns.SelectedIndices.Count)
                {
                    // Cannot move all columns to the right, must always be at least 1 column on the primary table
                    return;
                }

                lbPrimaryTableColumns.BeginUpdate();
                lbSecondaryTableColumns.BeginUpdate();

                // Get a list of fields to be moved, excluding primary key columns.
                // Note this is not the same as the selected indices.
                var moveFields = new List<IField>();
                foreach (var index in lbPrimaryTableColumns.SelectedIndices)
                {
                    var item = (IField)lbPrimaryTableColumns.Items[(int)index];
                    // Key columns are filtered out here, so a mixed selection moves only its
                    // non-key fields.
                    if (!PrimaryTablePrimaryKeyFields.ContainsKey(item.Name))
                    {
                        moveFields.Add(item);
                    }
                }

                // Update the lists
                foreach (var item in moveFields)
                {
                    if (!SecondaryTableFields.Contains(item))
                    {
                        SecondaryTableFields.Add(item);
                        lbSecondaryTableColumns.Items.Add(item);
                    }
                    // Removal happens even when the field was already on the right, which turns a
                    // copy into a move.
                    PrimaryTableFields.Remove(item);
                    lbPrimaryTableColumns.Items.Remove(item);
                }

                // Clear selections from the left list
                lbPrimaryTableColumns.SelectedIndices.Clear();

                // Update selections on the right list
                lbSecondaryTableColumns.Select();
                for (int i = 0; i < lbSecondaryTableColumns.Items.Count; i++)
                {
                    if (moveFields.Contains((IField)lbSecondaryTableColumns.Items[i]))
                    {
                        lbSecondaryTableColumns.SelectedIndices.Add(i);
                    }
                }

                lbSecondaryTableColumns.EndUpdate();
                lbPrimaryTableColumns.EndUpdate();
            }

            CheckForWarnings();
            OnCanBeEnabledChanged(new EventArgs());
            OnColumnSplitsChanged(new EventArgs());
        }

        /// <summary>
        /// Moves the selected right fields back to the left list. A field that was a copy is
        /// already on the left, so it is only dropped from the right. Moved fields are appended to
        /// the end of the left list and reselected there.
        /// </summary>
        private void bMoveToLeft_Click(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                lbPrimaryTableColumns.BeginUpdate();
                lbSecondaryTableColumns.BeginUpdate();

                var items = new List<IField>();

                // Get the list of selected items
                foreach (var index in lbSecondaryTableColumns.SelectedIndices)
                {
                    var item = lbSecondaryTableColumns.Items[(int)index] as IField;

                    items.Add(item);
                }

                // Now add remove from the right and readd updated on the left
                foreach (var item in items)
                {
                    if (!PrimaryTableFields.Contains(item))
                    {
                        PrimaryTableFields.Add(item);
                        lbPrimaryTableColumns.Items.Add(item);
                    }
                    SecondaryTableFields.Remove(item);
                    lbSecondaryTableColumns.Items.Remove(item);
                }

                // Clear selections from the right list
                lbSecondaryTableColumns.SelectedIndices.Clear();

                // Update selections on the left list
                lbPrimaryTableColumns.Select();
                for (int i = 0; i < lbPrimaryTableColumns.Items.Count; i++)
                {
                    if (items.Contains((IField)lbPrimaryTableColumns.Items[i]))
                    {
                        lbPrimaryTableColumns.SelectedIndices.Add(i);
                    }
                }

                lbSecondaryTableColumns.EndUpdate();
                lbPrimaryTableColumns.EndUpdate();
            }

            CheckForWarnings();
            OnCanBeEnabledChanged(new EventArgs());
            OnColumnSplitsChanged(new EventArgs());
        }

        /// <summary>
        /// Moves the selected right fields up one place. The selected indices are scanned and split
        /// into runs wherever firstInSequence + 1 differs from the next index. Each run is passed
        /// to RightColumnsMoveBlockUp with its starting index, held in lastInSequence, and its
        /// length.
        /// </summary>
        private void bMoveSecondaryFieldUp_Click(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                // Nothing moves when nothing is selected or when the topmost selected row is
                // already at index 0.
                if (lbSecondaryTableColumns.SelectedIndices.Count == 0 || (lbSecondaryTableColumns.SelectedIndices[0]) == 0)
                {
                    return;
                }

                var firstInSequence = -1;
                var lastInSequence = -1;
                var currentContigCount = 0;
                lbSecondaryTableColumns.BeginUpdate();
                foreach (var index in lbSecondaryTableColumns.SelectedIndices)
                {
                    if (firstInSequence == -1)
                    {
                        firstInSequence = (int)index;
                        lastInSequence = (int)index;
                        currentContigCount = 1;
                        continue;
                    }
                    else if (firstInSequence + 1 != (int)index)
                    {
                        RightColumnsMoveBlockUp(lastInSequence, currentContigCount);
                        currentContigCount = 0;
                        firstInSequence = (int) index;
                        lastInSequence = (int) index;
                    }
                    currentContigCount++;
                }
                RightColumnsMoveBlockUp(lastInSequence, currentContigCount);
                
                // The selection is shifted up by one to follow the moved fields. The indices are
                // collected first because clearing SelectedIndices would empty the collection
                // being read.
                var updatedIndices = new List<int>(lbSecondaryTableColumns.SelectedIndices.Count);
                foreach(int index in lbSecondaryTableColumns.SelectedIndices)
                {
                    updatedIndices.Add(index - 1);
                }
                lbSecondaryTableColumns.SelectedIndices.Clear();
                
                foreach (int index in updatedIndices)
                {
                    lbSecondaryTableColumns.SelectedIndices.Add(index);
                }

                // Recomputes the up and down buttons, since the selection may now touch the top of
                // the list.
                SetMoveColumnsUpDownEnabledness();

                lbSecondaryTableColumns.EndUpdate();
                OnColumnSplitsChanged(new EventArgs());
            }
        }
        /// <summary>
        /// Shifts a run of right-list entries up one place and puts the displaced entry after the
        /// run. For example, [A,B,C,D,E] with firstIndex 2 and length 2 saves B, copies C to 1 and
        /// D to 2, then puts B at 3, giving [A,C,D,B,E]. Both the backing list and the list box are
        /// changed.
        /// </summary>
        private void RightColumnsMoveBlockUp(int firstIndex, int selectionBlockLength)
        {
            // A run starting at 0 has no entry above it to swap with.
            if (firstIndex < 1) return;
            // Store value preceeding the first in the block, move the block by one, place the preceeding value at the end of the newly moved block
            var tempField = SecondaryTableFields[firstIndex - 1];
            for (var i = firstIndex; i < (selectionBlockLength + firstIndex); i++)
            {
                SecondaryTableFields[i - 1] = SecondaryTableFields[i];
                lbSecondaryTableColumns.Items[i - 1] = lbSecondaryTableColumns.Items[i];
            }

            SecondaryTableFields[selectionBlockLength + firstIndex - 1] = tempField;
            lbSecondaryTableColumns.Items[selectionBlockLength + firstIndex - 1] = tempField;
        }
        

        /// <summary>
        /// Moves the selected right fields down one place. It uses the same run splitting as the up
        /// handler, but passes each run to RightColumnsMoveBlockDown and shifts the selection down
        /// by one.
        /// </summary>
        private void bMoveSecondaryFieldDown_Click(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                // Nothing moves when nothing is selected or when the last selected row is already
                // the last item.
                if (lbSecondaryTableColumns.SelectedIndices.Count == 0 || (lbSecondaryTableColumns.SelectedIndices[lbSecondaryTableColumns.SelectedIndices.Count - 1]) == (lbSecondaryTableColumns.Items.Count - 1))
                {
                    return;
                }

                var firstInSequence = -1;
                var lastInSequence = -1;
                var currentContigCount = 0;
                lbSecondaryTableColumns.BeginUpdate();
                foreach (var index in lbSecondaryTableColumns.SelectedIndices)
                {
                    if (firstInSequence == -1)
                    {
                        firstInSequence = (int)index;
                        lastInSequence = (int)index;
                        currentContigCount = 1;
                        continue;
                    }
                    else if (firstInSequence + 1 != (int)index)
                    {
                        RightColumnsMoveBlockDown(lastInSequence, currentContigCount);
                        currentContigCount = 0;
                        firstInSequence = (int)index;
                        lastInSequence = (int)index;
                    }
                    currentContigCount++;
                    // Updating firstInSequence on every pass makes the contiguity test compare
                    // each index with the previous selected one.
                    firstInSequence = (int)index;
                }
                RightColumnsMoveBlockDown(lastInSequence, currentContigCount);

                // The indices are collected before the clear for the same reason as in the up
                // handler; each is increased by 1.
                var updatedIndices = new List<int>(lbSecondaryTableColumns.SelectedIndices.Count);
                foreach (int index in lbSecondaryTableColumns.SelectedIndices)
                {
                    updatedIndices.Add(index + 1);
                }
                lbSecondaryTableColumns.SelectedIndices.Clear();

                foreach (int index in updatedIndices)
                {
                    lbSecondaryTableColumns.SelectedIndices.Add(index);
                }

                SetMoveColumnsUpDownEnabledness();

                lbSecondaryTableColumns.EndUpdate();
                OnColumnSplitsChanged(new EventArgs());
            }
        }
        /// <summary>
        /// Shifts a run down one place and puts the entry that followed it at the run's start. For
        /// example, [A,B,C,D,E] with firstIndex 1 and length 2 saves D, copies C to 3 and B to 2,
        /// then puts D at 1, giving [A,D,B,C,E].
        /// </summary>
        private void RightColumnsMoveBlockDown(int firstIndex, int selectionBlockLength)
        {
            // Returns when the run already ends at the last item. For example, firstIndex 3 and
            // length 2 in a five-item list gives 5 >= 5.
            if (firstIndex + selectionBlockLength >= lbSecondaryTableColumns.Items.Count) return;
            // Store value following the last in the block, move the block by one, place the following value at the start of the newly moved block
            var tempField = SecondaryTableFields[firstIndex + selectionBlockLength];
            for (var i = firstIndex + selectionBlockLength; i > firstIndex; i--)
            {
                SecondaryTableFields[i] = SecondaryTableFields[i - 1];
                lbSecondaryTableColumns.Items[i] = lbSecondaryTableColumns.Items[i - 1];
            }

            SecondaryTableFields[firstIndex] = tempField;
            lbSecondaryTableColumns.Items[firstIndex] = tempField;
        }
        /// <summary>
        /// Get the names of the fields that should be included
        /// in the primary table
        /// </summary>
        /// <returns>The names of the fields</returns>
        public string[] GetPrimaryTableFieldNames()
        {
            // The array follows the current left-list order, including fields moved back from the
            // right, which are appended at the end.
            lock (_syncRoot)
            {
                var names = new string[PrimaryTableFields.Count];

                var i = 0;
                foreach (var field in PrimaryTableFields)
                {
                    names[i++] = field.Name;
                }

                return names;
            }
        }

        /// <summary>
        /// Get the names of the fields that should be included
        /// in the secondary table
        /// </summary>
        /// <returns>The names of the fields</returns>
        public string[] GetSecondaryTableFieldNames()
        {
            lock (_syncRoot)
            {
                // The order matches the right list, including any rearrangement made with the up
                // and down buttons.
                var names = new string[SecondaryTableFields.Count];

                var i = 0;
                foreach (var field in SecondaryTableFields)
                {
                    names[i++] = field.Name;
                }

                return names;
            }
        }

        /// <summary>
        /// Reacts only when this list has focus, so selection changes made in code do not clear the
        /// other list or recompute buttons. Such changes include SelectedIndices.Add in the move
        /// handlers and ClearSelected called from the opposite handler.
        /// </summary>
        private void lbSecondaryTableColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            var ctrl = sender as Control;
            if (ctrl == null)
            {
                return;
            }

            if (ctrl.Focused)
            {
                lbPrimaryTableColumns.ClearSelected();
                UpdateButtonStatesSecondarySelected();
            }
        }

        /// <summary>
        /// Same focus guard as the right-list handler. Clearing the right list fires its handler,
        /// but that list is not focused, so the two handlers do not trigger each other.
        /// </summary>
        private void lbPrimaryTableColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            var ctrl = sender as Control;
            if (ctrl == null)
            {
                return;
            }

            if (ctrl.Focused)
            {
                lbSecondaryTableColumns.ClearSelected();
                UpdateButtonStatesPrimarySelected();
            }
        }

        /// <summary>
        /// Sets button states for a left-list selection. It first drops sparse and column-set rows
        /// from the selection. It then enables Move and Copy based on what remains, and finally
        /// disables Move if any selected row is a key column.
        /// </summary>
        private void UpdateButtonStatesPrimarySelected()
        {
            var indices = new List<int>();
            foreach (var index in lbPrimaryTableColumns.SelectedIndices)
            {
                // Indices are collected before removal so the SelectedIndices collection is not
                // changed while it is being enumerated.
                if (!FieldIsMoveableCopyable((IField)lbPrimaryTableColumns.Items[(int) index]))
                {
                    indices.Add((int)index);
                }
            }
            foreach (var index in indices)
            {
                lbPrimaryTableColumns.SelectedIndices.Remove(index);
            }
            
            bRemoveFromRight.Enabled = false;
            bMoveSecondaryFieldUp.Enabled = false;
            bMoveSecondaryFieldDown.Enabled = false;
            // Reset is available only when something has been put on the right.
            bReset.Enabled = lbSecondaryTableColumns.Items.Count > 0;
            if (lbPrimaryTableColumns.SelectedIndices.Count == 0)
            {
                bMoveToRight.Enabled = false;
                bCopyToRight.Enabled = false;
            }
            else
            {
                var selectionInvalid = false;
                var fieldsInSecondary = false;

                foreach (var index in lbPrimaryTableColumns.SelectedIndices)
                {
                    var field = lbPrimaryTableColumns.Items[(int)index] as IField;
                    // Copy is disabled when any selected field is already on the right, while Move
                    // stays enabled for it.
                    if (lbSecondaryTableColumns.Items.Contains(field))
                    {
                        fieldsInSecondary = true;
                    }
                    if (!FieldIsMoveableCopyable(field))
                    {
                        selectionInvalid = true;
                    }
                }

                if (selectionInvalid)
                {
                    bMoveToRight.Enabled = false;
                    bCopyToRight.Enabled = false;
                }
                else if (fieldsInSecondary)
                {
                    bMoveToRight.Enabled = true;
                    bCopyToRight.Enabled = false;
                }
                else
                {
                    bMoveToRight.Enabled = true;
                    bCopyToRight.Enabled = true;
                }
                // Now check if any of the selected fields are primary key fields which we disallow moving to the secondary table
                bool isPrimaryKeyFieldSelected = false;
                // Walks PrimaryTableFields position i and the selected indices j in step. j
                // advances past any selected index below i, and the loop stops at the first
                // position that is both selected and a key column.
                for(int i = 0, j = 0; i < PrimaryTableFields.Count && j < lbPrimaryTableColumns.SelectedIndices.Count; i++)
                {
                    while (j < lbPrimaryTableColumns.SelectedIndices.Count && i > lbPrimaryTableColumns.SelectedIndices[j])
                    {
                        j++;
                    }
               
                    if (j < lbPrimaryTableColumns.SelectedIndices.Count && i == lbPrimaryTableColumns.SelectedIndices[j] && PrimaryTablePrimaryKeyFields.ContainsKey(PrimaryTableFields[i].Name))
                    {
                        isPrimaryKeyFieldSelected = true;
                        break;
                    }
                }

                if (isPrimaryKeyFieldSelected)
                {
                    bMoveToRight.Enabled = false;
                }
            }

            // Although no field changes here, warnings are rebuilt and CanBeEnabledChanged is
            // raised so the host refreshes after every focused selection change.
            CheckForWarnings();
            OnCanBeEnabledChanged(new EventArgs());
        }

        /// <summary>
        /// A right-list selection disables Move and Copy. Remove and the up and down buttons depend
        /// on whether anything is selected.
        /// </summary>
        private void UpdateButtonStatesSecondarySelected()
        {
            bMoveToRight.Enabled = false;
            bCopyToRight.Enabled = false;
            bReset.Enabled = lbSecondaryTableColumns.Items.Count > 0;
            if (lbSecondaryTableColumns.SelectedIndices.Count == 0)
            {
                bRemoveFromRight.Enabled = false;
                bMoveSecondaryFieldUp.Enabled = false;
                bMoveSecondaryFieldDown.Enabled = false;
            }
            else
            {
                bRemoveFromRight.Enabled = true;
                SetMoveColumnsUpDownEnabledness();
            }
            OnCanBeEnabledChanged(new EventArgs());
        }

        /// <summary>
        /// Up is enabled when the first selected index is above 0, and Down when the last is below
        /// the final item. For example, in a four-item list with rows 0 and 2 selected, Up is off
        /// and Down is on.
        /// </summary>
        private void SetMoveColumnsUpDownEnabledness()
        {
            if (lbSecondaryTableColumns.SelectedIndices.Count > 0)
            {
                if (lbSecondaryTableColumns.SelectedIndices[0] > 0)
                {
                    bMoveSecondaryFieldUp.Enabled = true;
                }
                else
                {
                    bMoveSecondaryFieldUp.Enabled = false;
                }

                if (lbSecondaryTableColumns.SelectedIndices[lbSecondaryTableColumns.SelectedIndices.Count - 1] < (lbSecondaryTableColumns.Items.Count - 1))
                {
                    bMoveSecondaryFieldDown.Enabled = true;
                }
                else
                {
                    bMoveSecondaryFieldDown.Enabled = false;
                }
            }
            else
            {
                bMoveSecondaryFieldUp.Enabled = false;
                bMoveSecondaryFieldDown.Enabled = false;
            }
        }

        /// <summary>
        /// Same effect as bMoveToLeft_Click. Selected right fields go back to the left list, or are
        /// only removed from the right when they were copies, and they are reselected on the left.
        /// </summary>
        private void bRemoveFromRight_Click(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                lbPrimaryTableColumns.BeginUpdate();
                lbSecondaryTableColumns.BeginUpdate();

                var removeFields = new List<IField>();

                // Get the list of selected fields
                foreach (var index in lbSecondaryTableColumns.SelectedIndices)
                {
                    var item = lbSecondaryTableColumns.Items[(int)index] as IField;
                    removeFields.Add(item);
                }

                // Now add remove from the right and readd updated to the left
                foreach (var item in removeFields)
                {
                    if (!PrimaryTableFields.Contains(item))
                    {
                        PrimaryTableFields.Add(item);
                        lbPrimaryTableColumns.Items.Add(item);
                    }
                    SecondaryTableFields.Remove(item);
                    lbSecondaryTableColumns.Items.Remove(item);
                }

                // Clear selections from the right list
                lbSecondaryTableColumns.SelectedIndices.Clear();

                // Update selections on the left list
                lbPrimaryTableColumns.Select();
                for (int i = 0; i < lbPrimaryTableColumns.Items.Count; i++)
                {
                    if (removeFields.Contains((IField)lbPrimaryTableColumns.Items[i]))
                    {
                        lbPrimaryTableColumns.SelectedIndices.Add(i);
                    }
                }

                lbSecondaryTableColumns.EndUpdate();
                lbPrimaryTableColumns.EndUpdate();
            }

            CheckForWarnings();
            OnCanBeEnabledChanged(new EventArgs());
            OnColumnSplitsChanged(new EventArgs());
        }
        /// <summary>
        /// Empties both lists and refills the left one from the snapshot taken when PrimaryTable
        /// was set, discarding every move, copy and reorder.
        /// </summary>
        private void bReset_Click(object sender, EventArgs e)
        {
            this.lbPrimaryTableColumns.BeginUpdate();
            this.lbSecondaryTableColumns.BeginUpdate();

            // remove all fields from left and right lists
            SecondaryTableFields.Clear();
            PrimaryTableFields.Clear();
            this.lbSecondaryTableColumns.Items.Clear();
            this.lbPrimaryTableColumns.Items.Clear();

            // readd the fields to match exactly the original primary table
            foreach (var field in _originalPrimaryTableFields)
            {
                PrimaryTableFields.Add(field);
                this.lbPrimaryTableColumns.Items.Add(field);
            }

            this.lbPrimaryTableColumns.EndUpdate();
            this.lbSecondaryTableColumns.EndUpdate();
            this.lbPrimaryTableColumns.Select();

            // Recomputes the buttons for the now-focused left list, whose selection is empty, so
            // Move and Copy turn off and Reset turns off.
            UpdateButtonStatesPrimarySelected();
            CheckForWarnings();
            OnCanBeEnabledChanged(new EventArgs());
            OnColumnSplitsChanged(new EventArgs());
        }

        /// <summary>
        /// Raised after any change that can affect whether the host may continue.
        /// </summary>
        internal event EventHandler CanBeEnabledChanged;

        /// <summary>
        /// Each of these On… methods invokes its event only when it has subscribers.
        /// </summary>
        internal void OnCanBeEnabledChanged(EventArgs e)
        {
            if (CanBeEnabledChanged != null)
            {
                CanBeEnabledChanged(this, e);
            }
        }

        internal event EventHandler BeforeColumnsChanged;

        internal void OnBeforeColumnsChanged(EventArgs e)
        {
            if (BeforeColumnsChanged != null)
            {
                BeforeColumnsChanged(this, e);
            }
        }

        /// <summary>
        /// Raised each time CheckForWarnings replaces _warnings.
        /// </summary>
        internal event EventHandler WarningsChanged;

        internal void OnWarningsChanged(EventArgs e)
        {
            if (WarningsChanged != null)
            {
                WarningsChanged(this, e);
            }
        }

        /// <summary>
        /// Raised after any edit to the column split, including reordering on the right.
        /// </summary>
        internal event EventHandler ColumnSplitsChanged;

        internal void OnColumnSplitsChanged(EventArgs e)
        {
            if (ColumnSplitsChanged != null)
            {
                ColumnSplitsChanged(this, e);
            }
        }

        /// <summary>
        /// Returns true for a handled key so the focused list box does not also act on it. Any
        /// other key, or any key while neither list is focused, returns false.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // User has pressed Right in the primary list, fire a move to right action; Ctrl+Right fires a copy
            if (this.lbPrimaryTableColumns.Focused)
            {
                if (keyData == Keys.Right)
                {
                    bMoveToRight_Click(this.lbPrimaryTableColumns, new EventArgs());
                    return true;
                }
                // Ctrl+Right is compared as the exact combined value, so Shift+Ctrl+Right matches
                // neither branch.
                if (keyData == (Keys.Control | Keys.Right))
                {
                    bCopyToRight_Click(this.lbPrimaryTableColumns, new EventArgs());
                    return true;
                }
            }

            // User has pressed Left in the right list, fire a move to left
            if (this.lbSecondaryTableColumns.Focused)
            {
                if (keyData == Keys.Left)
                {
                    bMoveToLeft_Click(this.lbSecondaryTableColumns, new EventArgs());
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces both backing lists with fields looked up by name in PrimaryTable.Fields, so
        /// PrimaryTable must be set first. The list boxes are not changed by this method.
        /// </summary>
        internal void SetupSelection(string[] primary, string[] secondary)
        {
            PrimaryTableFields.Clear();
            SecondaryTableFields.Clear();

            foreach (var fieldName in primary)
            {
                // Each name is resolved through the primary table's field collection, even for the
                // secondary list, so both lists hold that table's field objects.
                IField field = PrimaryTable.Fields[fieldName];
                PrimaryTableFields.Add(field);
            }

            foreach (var fieldName in secondary)
            {
                IField field = PrimaryTable.Fields[fieldName];
                SecondaryTableFields.Add(field);
            }
        }

        /// <summary>
        /// Collects the fields present in both lists, which are the copied columns, and passes them
        /// as the keys argument together with both lists and the table. The result replaces
        /// _warnings, and WarningsChanged is then raised.
        /// </summary>
        private void CheckForWarnings()
        {
            List<IField> keys = new List<IField>();

            foreach (IField field in _secondaryTableFields)
            {
                if (_primaryTableFields.Contains(field))
                {
                    keys.Add(field);
                }
            }

            // The lists are passed as they stand, so this must run after each edit for CanProceed
            // to reflect it.
            _warnings = Refactorer.SplitTableGetPreliminaryWarnings(_primaryTableFields, _secondaryTableFields, keys, _primaryTable);
            OnWarningsChanged(new EventArgs());
        }

        /// <summary>
        /// Sets both list rows to the font height, raised to 13 when below 12. A font height of 11
        /// gives 13, while 12 is kept. The same height is used on both sides so their rows line up.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
        private void TableSplitColumnChoser_Load(object sender, EventArgs e)
        {
            int itemHeight = this.lbPrimaryTableColumns.Font.Height;
            if (itemHeight < 12)
            {
                itemHeight = 13;
            }

            this.lbPrimaryTableColumns.ItemHeight = itemHeight;
            this.lbSecondaryTableColumns.ItemHeight = itemHeight;
        }

        /// <summary>
        /// Disposes the designer component container when disposing is true, then lets the base
        /// class dispose the child controls.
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
        /// Controls and layout panels created by InitializeComponent; the handlers above refer to
        /// them by these names.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox lbPrimaryTableColumns;
        private System.Windows.Forms.Button bMoveToRight;
        private System.Windows.Forms.Button bCopyToRight;
        private System.Windows.Forms.Button bRemoveFromRight;
        private System.Windows.Forms.ListBox lbSecondaryTableColumns;
        private System.Windows.Forms.Button bMoveSecondaryFieldUp;
        private System.Windows.Forms.Button bMoveSecondaryFieldDown;
        private System.Windows.Forms.Label lblPrimaryTableName;
        private System.Windows.Forms.Label lblPrimaryTableTitleLabel;
        private System.Windows.Forms.Label lblSecondaryTableName;
        private System.Windows.Forms.Label lblSecondaryTableTitleLabel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Button bReset;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;

        /// <summary>
        /// Builds the layout. From left to right it places the primary list with its header, the
        /// Copy/Move/Remove/Reset buttons, the secondary list with its header, and the up/down
        /// buttons. Both lists are owner-drawn with MultiExtended selection, which the draw and
        /// move handlers rely on. Every action button starts disabled until a selection enables it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TableSplitColumnChoser));
            this.lbPrimaryTableColumns = new System.Windows.Forms.ListBox();
            this.bMoveToRight = new System.Windows.Forms.Button();
            this.bCopyToRight = new System.Windows.Forms.Button();
            this.bRemoveFromRight = new System.Windows.Forms.Button();
            this.lbSecondaryTableColumns = new System.Windows.Forms.ListBox();
            this.bMoveSecondaryFieldUp = new System.Windows.Forms.Button();
            this.bMoveSecondaryFieldDown = new System.Windows.Forms.Button();
            this.lblPrimaryTableName = new System.Windows.Forms.Label();
            this.lblPrimaryTableTitleLabel = new System.Windows.Forms.Label();
            this.lblSecondaryTableName = new System.Windows.Forms.Label();
            this.lblSecondaryTableTitleLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.bReset = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lbPrimaryTableColumns
            // 
            this.lbPrimaryTableColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbPrimaryTableColumns.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbPrimaryTableColumns.FormattingEnabled = true;
            this.lbPrimaryTableColumns.HorizontalScrollbar = true;
            this.lbPrimaryTableColumns.Location = new System.Drawing.Point(0, 46);
            this.lbPrimaryTableColumns.Name = "lbPrimaryTableColumns";
            this.lbPrimaryTableColumns.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbPrimaryTableColumns.Size = new System.Drawing.Size(230, 147);
            this.lbPrimaryTableColumns.TabIndex = 0;
            this.lbPrimaryTableColumns.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbPrimaryTableColumns_DrawItem);
            this.lbPrimaryTableColumns.SelectedIndexChanged += new System.EventHandler(this.lbPrimaryTableColumns_SelectedIndexChanged);
            // 
            // bMoveToRight
            // 
            this.bMoveToRight.AccessibleName = "Move column to secondary";
            this.bMoveToRight.Enabled = false;
            this.bMoveToRight.Location = new System.Drawing.Point(3, 34);
            this.bMoveToRight.Name = "bMoveToRight";
            this.bMoveToRight.Size = new System.Drawing.Size(64, 23);
            this.bMoveToRight.TabIndex = 1;
            this.bMoveToRight.Text = "&Move >";
            this.bMoveToRight.UseVisualStyleBackColor = true;
            this.bMoveToRight.Click += new System.EventHandler(this.bMoveToRight_Click);
            // 
            // bCopyToRight
            // 
            this.bCopyToRight.AccessibleName = "Copy column to secondary";
            this.bCopyToRight.Enabled = false;
            this.bCopyToRight.Location = new System.Drawing.Point(3, 4);
            this.bCopyToRight.Name = "bCopyToRight";
            this.bCopyToRight.Size = new System.Drawing.Size(64, 23);
            this.bCopyToRight.TabIndex = 0;
            this.bCopyToRight.Text = "&Copy >";
            this.bCopyToRight.UseVisualStyleBackColor = true;
            this.bCopyToRight.Click += new System.EventHandler(this.bCopyToRight_Click);
            // 
            // bRemoveFromRight
            // 
            this.bRemoveFromRight.AccessibleName = "Remove column from secondary";
            this.bRemoveFromRight.Enabled = false;
            this.bRemoveFromRight.Location = new System.Drawing.Point(3, 80);
            this.bRemoveFromRight.Name = "bRemoveFromRight";
            this.bRemoveFromRight.Size = new System.Drawing.Size(64, 23);
            this.bRemoveFromRight.TabIndex = 2;
            this.bRemoveFromRight.Text = "&< Remove";
            this.bRemoveFromRight.UseVisualStyleBackColor = true;
            this.bRemoveFromRight.Click += new System.EventHandler(this.bRemoveFromRight_Click);
            // 
            // lbSecondaryTableColumns
            // 
            this.lbSecondaryTableColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSecondaryTableColumns.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbSecondaryTableColumns.FormattingEnabled = true;
            this.lbSecondaryTableColumns.HorizontalScrollbar = true;
            this.lbSecondaryTableColumns.Location = new System.Drawing.Point(0, 46);
            this.lbSecondaryTableColumns.Name = "lbSecondaryTableColumns";
            this.lbSecondaryTableColumns.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbSecondaryTableColumns.Size = new System.Drawing.Size(233, 147);
            this.lbSecondaryTableColumns.TabIndex = 5;
            this.lbSecondaryTableColumns.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbSecondaryTableColumns_DrawItem);
            this.lbSecondaryTableColumns.SelectedIndexChanged += new System.EventHandler(this.lbSecondaryTableColumns_SelectedIndexChanged);
            // 
            // bMoveSecondaryFieldUp
            // 
            this.bMoveSecondaryFieldUp.AccessibleName = "Move selected columns up";
            this.bMoveSecondaryFieldUp.Enabled = false;
            this.bMoveSecondaryFieldUp.Image = ((System.Drawing.Image)(resources.GetObject("bMoveSecondaryFieldUp.Image")));
            this.bMoveSecondaryFieldUp.Location = new System.Drawing.Point(6, 3);
            this.bMoveSecondaryFieldUp.Margin = new System.Windows.Forms.Padding(2);
            this.bMoveSecondaryFieldUp.Name = "bMoveSecondaryFieldUp";
            this.bMoveSecondaryFieldUp.Padding = new System.Windows.Forms.Padding(1);
            this.bMoveSecondaryFieldUp.Size = new System.Drawing.Size(20, 33);
            this.bMoveSecondaryFieldUp.TabIndex = 6;
            this.bMoveSecondaryFieldUp.UseVisualStyleBackColor = true;
            this.bMoveSecondaryFieldUp.Click += new System.EventHandler(this.bMoveSecondaryFieldUp_Click);
            // 
            // bMoveSecondaryFieldDown
            // 
            this.bMoveSecondaryFieldDown.AccessibleName = "Move selected columns down";
            this.bMoveSecondaryFieldDown.Enabled = false;
            this.bMoveSecondaryFieldDown.Image = ((System.Drawing.Image)(resources.GetObject("bMoveSecondaryFieldDown.Image")));
            this.bMoveSecondaryFieldDown.Location = new System.Drawing.Point(6, 42);
            this.bMoveSecondaryFieldDown.Margin = new System.Windows.Forms.Padding(2);
            this.bMoveSecondaryFieldDown.Name = "bMoveSecondaryFieldDown";
            this.bMoveSecondaryFieldDown.Padding = new System.Windows.Forms.Padding(1);
            this.bMoveSecondaryFieldDown.Size = new System.Drawing.Size(20, 31);
            this.bMoveSecondaryFieldDown.TabIndex = 7;
            this.bMoveSecondaryFieldDown.UseVisualStyleBackColor = true;
            this.bMoveSecondaryFieldDown.Click += new System.EventHandler(this.bMoveSecondaryFieldDown_Click);
            // 
            // lblPrimaryTableName
            // 
            this.lblPrimaryTableName.AccessibleName = "Priamary table name";
            this.lblPrimaryTableName.AutoEllipsis = true;
            this.lblPrimaryTableName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrimaryTableName.Location = new System.Drawing.Point(22, 20);
            this.lblPrimaryTableName.Name = "lblPrimaryTableName";
            this.lblPrimaryTableName.Size = new System.Drawing.Size(199, 18);
            this.lblPrimaryTableName.TabIndex = 8;
            this.lblPrimaryTableName.Text = "dbo.primary table";
            // 
            // lblPrimaryTableTitleLabel
            // 
            this.lblPrimaryTableTitleLabel.AutoSize = true;
            this.lblPrimaryTableTitleLabel.Location = new System.Drawing.Point(-2, 3);
            this.lblPrimaryTableTitleLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblPrimaryTableTitleLabel.Name = "lblPrimaryTableTitleLabel";
            this.lblPrimaryTableTitleLabel.Size = new System.Drawing.Size(124, 13);
            this.lblPrimaryTableTitleLabel.TabIndex = 9;
            this.lblPrimaryTableTitleLabel.Text = "Primary table name";
            // 
            // lblSecondaryTableName
            // 
            this.lblSecondaryTableName.AccessibleName = "Secondary table name";
            this.lblSecondaryTableName.AutoEllipsis = true;
            this.lblSecondaryTableName.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblSecondaryTableName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSecondaryTableName.Location = new System.Drawing.Point(6, 0);
            this.lblSecondaryTableName.Name = "lblSecondaryTableName";
            this.lblSecondaryTableName.Size = new System.Drawing.Size(199, 18);
            this.lblSecondaryTableName.TabIndex = 10;
            this.lblSecondaryTableName.Text = "dbo.secondaryTable";
            this.lblSecondaryTableName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblSecondaryTableTitleLabel
            // 
            this.lblSecondaryTableTitleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSecondaryTableTitleLabel.AutoSize = true;
            this.lblSecondaryTableTitleLabel.Location = new System.Drawing.Point(116, 4);
            this.lblSecondaryTableTitleLabel.Name = "lblSecondaryTableTitleLabel";
            this.lblSecondaryTableTitleLabel.Size = new System.Drawing.Size(141, 13);
            this.lblSecondaryTableTitleLabel.TabIndex = 11;
            this.lblSecondaryTableTitleLabel.Text = "Secondary table name";
            this.lblSecondaryTableTitleLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.lblSecondaryTableName);
            this.panel1.Location = new System.Drawing.Point(0, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(205, 18);
            this.panel1.TabIndex = 13;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.bReset);
            this.panel3.Controls.Add(this.bRemoveFromRight);
            this.panel3.Controls.Add(this.bCopyToRight);
            this.panel3.Controls.Add(this.bMoveToRight);
            this.panel3.Location = new System.Drawing.Point(256, 45);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(73, 154);
            this.panel3.TabIndex = 15;
            // 
            // bReset
            // 
            this.bReset.AccessibleName = "Reset all columns";
            this.bReset.Enabled = false;
            this.bReset.Location = new System.Drawing.Point(3, 128);
            this.bReset.Name = "bReset";
            this.bReset.Size = new System.Drawing.Size(64, 23);
            this.bReset.TabIndex = 3;
            this.bReset.Text = "Reset &All";
            this.bReset.UseVisualStyleBackColor = true;
            this.bReset.Click += new System.EventHandler(this.bReset_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.bMoveSecondaryFieldDown);
            this.panel4.Controls.Add(this.bMoveSecondaryFieldUp);
            this.panel4.Location = new System.Drawing.Point(563, 78);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(34, 100);
            this.panel4.TabIndex = 16;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lbSecondaryTableColumns);
            this.panel5.Controls.Add(this.panel6);
            this.panel5.Location = new System.Drawing.Point(329, 3);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(233, 195);
            this.panel5.TabIndex = 17;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel1);
            this.panel6.Controls.Add(this.pictureBox2);
            this.panel6.Controls.Add(this.lblSecondaryTableTitleLabel);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel6.Location = new System.Drawing.Point(0, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(233, 46);
            this.panel6.TabIndex = 14;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(211, 22);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.TabIndex = 11;
            this.pictureBox2.TabStop = false;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.lbPrimaryTableColumns);
            this.panel7.Controls.Add(this.panel8);
            this.panel7.Location = new System.Drawing.Point(23, 3);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(230, 195);
            this.panel7.TabIndex = 18;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.pictureBox1);
            this.panel8.Controls.Add(this.lblPrimaryTableName);
            this.panel8.Controls.Add(this.lblPrimaryTableTitleLabel);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel8.Location = new System.Drawing.Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(230, 46);
            this.panel8.TabIndex = 19;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 19);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // TableSplitColumnChoser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Name = "TableSplitColumnChoser";
            this.Size = new System.Drawing.Size(600, 202);
            this.Load += new System.EventHandler(this.TableSplitColumnChoser_Load);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panel7.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
