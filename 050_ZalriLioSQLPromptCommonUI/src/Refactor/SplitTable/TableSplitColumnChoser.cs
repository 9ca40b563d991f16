/*
 * A Windows Forms control that lets the user divide a table's columns between the existing table
 * and a new secondary table. Setting PrimaryTable fills the left list box, and a backing
 * List<IField>, from the table's fields, and records its primary key columns. The Copy, Move,
 * Remove and Reset buttons and the arrow keys then shift IField objects between two pairs, each a
 * list plus the list box that mirrors it in the same order. After each change CheckForWarnings
 * asks Refactorer for preliminary warnings, and the control raises CanBeEnabledChanged,
 * WarningsChanged and ColumnSplitsChanged so a host can react and read the final column names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    /// <summary>
    /// PrimaryTable has to be set to a non-null table before Reset or SetupSelection run, because
    /// both read state that only its setter fills.
    /// </summary>
    internal sealed class TableSplitColumnChoser : UserControl
    {
        /// <summary>
        /// Locked around reading and editing the field lists and list box items in the drawing,
        /// moving, reordering and name-reading methods.
        /// </summary>
        private readonly object _syncRoot = new object();
        private Table _primaryTable;
        /// <summary>
        /// Primary key columns of the primary table, keyed by column name. The PrimaryTable setter
        /// fills it, and it is used to block Move and to draw the yellow key icon.
        /// </summary>
        private Dictionary<string, IField> _primaryKeyFields = new Dictionary<string, IField>();
        /// <summary>
        /// Columns currently kept in the primary table, in the same order as the
        /// lbPrimaryTableColumns items. A copied column appears in both this list and the secondary
        /// list.
        /// </summary>
        private List<IField> _primaryTableFields = new List<IField>();
        /// <summary>
        /// Snapshot of the table's fields taken when PrimaryTable is set. Reset rebuilds the
        /// primary list from it in its original order.
        /// </summary>
        private Fields _originalPrimaryTableFields;
        /// <summary>
        /// Columns going to the secondary table, in the same order as the lbSecondaryTableColumns
        /// items. The up and down handlers reorder both together by index.
        /// </summary>
        private List<IField> _secondaryTableFields = new List<IField>();
        private string _secondaryTableName;
        private string _secondaryTableOwner;
        /// <summary>
        /// Result of the latest CheckForWarnings, and null until that first runs.
        /// </summary>
        private Messages _warnings;

        public TableSplitColumnChoser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true only when warnings have been computed and none has severity Warning;
        /// messages of other severities do not block. Before any warnings exist it returns false.
        /// </summary>
        public bool CanProceed
        {
            get
            {
                if (_warnings == null)
                    return false;
                foreach (var deploymentMessage in _warnings)
                {
                    if (deploymentMessage.WarningSeverity == ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity.Warning)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string SecondaryTableName
        {
            get { return _secondaryTableName; }
            set
            {
                _secondaryTableName = value;
                // The label shows owner.name only once both parts are non-null, so the two setters
                // may be called in either order. Setting either part to null leaves the previous
                // label text unchanged.
                if (_secondaryTableName != null && _secondaryTableOwner != null && _secondaryTableName != null && _secondaryTableOwner != null)
                    lblSecondaryTableName.Text = _secondaryTableOwner + "." + _secondaryTableName;
            }
        }

        public string SecondaryTableOwner
        {
            get { return _secondaryTableOwner; }
            set
            {
                _secondaryTableOwner = value;
                // Mirrors the SecondaryTableName setter, so whichever of the two is set last
                // updates the label.
                if (_secondaryTableName != null && _secondaryTableOwner != null && _secondaryTableName != null && _secondaryTableOwner != null)
                    lblSecondaryTableName.Text = _secondaryTableOwner + "." + _secondaryTableName;
            }
        }

        /// <summary>
        /// Setting a non-null table loads its primary key columns and fields into the lists and the
        /// left list box, sizes the horizontal scroll extents, shows owner.name, and computes the
        /// first warnings. Setting null only stores it.
        /// </summary>
        public Table PrimaryTable
        {
            get { return _primaryTable; }
            set
            {
                _primaryTable = value;

                if (_primaryTable != null)
                {
                    // Only the first relational index flagged PrimaryKey is read; the break stops
                    // the search after its fields are added.
                    foreach (var index in PrimaryTable.Indexes.Relational)
                    {
                        if (index.PrimaryKey)
                        {
                            foreach (var field in index.Fields.Select(x => x.Field))
                            {
                                PrimaryTablePrimaryKeyFields.Add(field.Name, field);
                            }
                            break;
                        }
                    }
                    // The snapshot is taken before the working list is filled, so later moves do
                    // not change what Reset restores.
                    _originalPrimaryTableFields = new Fields(_primaryTable.Fields);
                    int extentRequired = 0;
                    foreach (var field in _primaryTable.Fields)
                    {
                        PrimaryTableFields.Add(field);
                        lbPrimaryTableColumns.Items.Add(field);
                        // Each name's width in the dialog font gets 20 pixels of padding, plus 16
                        // more for the key icon on a primary key column. With the 230-pixel
                        // designer width, a key column whose name measures 170 needs 206, which is
                        // over 230 - 32 = 198, so extentRequired becomes 206.
                        int desiredFieldSpace = TextRenderer.MeasureText(field.Name, SystemFonts.DialogFont).Width + 20;
                        if (PrimaryTablePrimaryKeyFields.ContainsKey(field.Name))
                            desiredFieldSpace += 16;
                        if (desiredFieldSpace > lbPrimaryTableColumns.Width - 32)
                            extentRequired = Math.Max(extentRequired, desiredFieldSpace);
                    }
                    // extentRequired is only raised above zero past the width minus 32, so this
                    // test picks the overflow case. In the example above, 206 gives an extent of
                    // 238. The secondary box gets the same extent so that both panes scroll alike;
                    // otherwise both are set to 0.
                    if (extentRequired > lbPrimaryTableColumns.Width - 32)
                    {
                        lbPrimaryTableColumns.HorizontalExtent = extentRequired + 32;
                        lbSecondaryTableColumns.HorizontalExtent = lbPrimaryTableColumns.HorizontalExtent;
                    }
                    else
                    {
                        lbPrimaryTableColumns.HorizontalExtent = 0;
                        lbSecondaryTableColumns.HorizontalExtent = lbPrimaryTableColumns.HorizontalExtent;
                    }
                    lblPrimaryTableName.Text = PrimaryTable.Owner + "." + PrimaryTable.Name;
                    // The first warnings are computed on the unsplit lists, with the secondary
                    // list still empty.
                    CheckForWarnings();
                }
            }
        }

        /// <summary>
        /// Returns the live backing list, not a copy. Code that changes it must make the same
        /// change to the list box, because the reorder and scan code index both in parallel.
        /// </summary>
        internal List<IField> PrimaryTableFields
        {
            get { return _primaryTableFields; }
        }

        internal List<IField> SecondaryTableFields
        {
            get { return _secondaryTableFields; }
        }

        /// <summary>
        /// Messages from the most recent CheckForWarnings, or null before the first check.
        /// </summary>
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
        /// Draws the primary list. Columns that cannot be moved are drawn in grey on a plain window
        /// background, even when selected. A yellow key follows the name of a primary key column,
        /// and a green key follows any column that is also in the secondary list.
        /// </summary>
        private void lbPrimaryTableColumns_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index below zero means there is no item to draw, so nothing is painted, not even
            // the background.
            if (e.Index < 0)
                return;
            lock (_syncRoot)
            {
                var myField = lbPrimaryTableColumns.Items[e.Index] as IField;
                bool fieldMoveable = myField != null && FieldIsMoveableCopyable(myField);

                lbPrimaryTableColumns.DrawMode = DrawMode.OwnerDrawFixed;
                if (fieldMoveable)
                    e.DrawBackground();
                else
                    e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);

                Brush myBrush;
                if (!fieldMoveable)
                    myBrush = SystemBrushes.GrayText;
                else
                {
                    myBrush = (e.State & DrawItemState.Selected) != 0 ? SystemBrushes.HighlightText : SystemBrushes.ControlText;
                }

                if (myField != null)
                {
                    e.Graphics.DrawString(myField.Name, e.Font, myBrush, e.Bounds, StringFormat.GenericDefault);
                    int secondIconOffset = 0;
                    // The icon's x position is the item's left edge plus the measured name width
                    // plus a 3-pixel gap. It is drawn at 10 by 10 pixels, 2 pixels below the
                    // item's top.
                    if (PrimaryTablePrimaryKeyFields.ContainsKey(myField.Name))
                    {
                        // this is a primary key
                        e.Graphics.DrawImage(Images.YellowKey,
                                             e.Bounds.X + e.Graphics.MeasureString(myField.Name, e.Font).Width + 3f,
                                             e.Bounds.Y + 2, 10, 10);
                        // The green key moves past the yellow one by the 10-pixel icon width plus
                        // a 3-pixel gap.
                        secondIconOffset += 13;
                    }
                    if (_secondaryTableFields.Contains(myField))
                    {
                        // this is in the secondary table
                        e.Graphics.DrawImage(Images.GreenKey,
                                             e.Bounds.X + e.Graphics.MeasureString(myField.Name, e.Font).Width + 3f +
                                             secondIconOffset, e.Bounds.Y + 2, 10, 10);
                    }
                }
                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// Draws the secondary list. Unlike the primary handler, it paints the background before
        /// checking for index -1. The green key marks a column that is also still in the primary
        /// list, which means it was copied rather than moved.
        /// </summary>
        private void lbSecondaryTableColumns_DrawItem(object sender, DrawItemEventArgs e)
        {
            lbSecondaryTableColumns.DrawMode = DrawMode.OwnerDrawFixed;
            e.DrawBackground();

            if (e.Index < 0)
                return;

            Brush myBrush = SystemBrushes.ControlText;
            if ((e.State & DrawItemState.Selected) != 0)
            {
                myBrush = SystemBrushes.HighlightText;
            }

            lock (_syncRoot)
            {
                var myField = lbSecondaryTableColumns.Items[e.Index] as IField;
                if (myField != null)
                {
                    e.Graphics.DrawString(myField.Name, e.Font, myBrush, e.Bounds, StringFormat.GenericDefault);
                    if (PrimaryTableFields.Contains(myField))
                    {
                        // this isn't primarily in primary table but is a copy there
                        e.Graphics.DrawImage(Images.GreenKey,
                                             e.Bounds.X + e.Graphics.MeasureString(myField.Name, e.Font).Width + 3f,
                                             e.Bounds.Y + 2, 10, 10);
                    }
                }
            }
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Copy adds each selected primary column to the end of the secondary list, skipping any
        /// already there, and leaves it in the primary list. The copied columns are then selected
        /// on the right.
        /// </summary>
        private void bCopyToRight_Click(object sender, EventArgs e)
        {
            // After moving fields, the listbox panes will lose selection
            // So remember the selection to restore it (which we need to do
            // to display the up and down buttons)
            var selectedFields = new List<IField>();
            // The selected fields are captured before anything changes, so they can be selected
            // again in the right pane afterwards.
            foreach (int selectedIndex in lbPrimaryTableColumns.SelectedIndices)
            {
                var myField = lbPrimaryTableColumns.Items[selectedIndex] as IField;
                selectedFields.Add(myField);
            }

            lock (_syncRoot)
            {
                lbSecondaryTableColumns.BeginUpdate();
                foreach (int selectedIndex in lbPrimaryTableColumns.SelectedIndices)
                {
                    var myField = lbPrimaryTableColumns.Items[selectedIndex] as IField;
                    if (!SecondaryTableFields.Contains(myField))
                    {
                        SecondaryTableFields.Add(myField);
                        lbSecondaryTableColumns.Items.Add(myField);
                    }
                }
                lbSecondaryTableColumns.EndUpdate();
            }
            // Clearing the left selection and focusing the right box means the SelectedIndices.Add
            // calls below raise SelectedIndexChanged on a focused box. That runs
            // UpdateButtonStatesSecondarySelected, which enables Remove and the up and down
            // buttons.
            lbPrimaryTableColumns.SelectedIndices.Clear();

            // We need to select the right panes for the items that
            // were previously selected (to show the up and down buttons)
            lbSecondaryTableColumns.Select();
            lbSecondaryTableColumns.Invalidate();
            for (int i = 0; i < lbSecondaryTableColumns.Items.Count; i++)
            {
                var item = (IField)lbSecondaryTableColumns.Items[i];
                if (selectedFields.Contains(item))
                {
                    lbSecondaryTableColumns.SelectedIndices.Add(i);
                }
            }

            // Warnings are recomputed before the events are raised, so handlers that read
            // CanProceed or PreliminaryWarnings see the new split.
            CheckForWarnings();

            OnCanBeEnabledChanged(EventArgs.Empty);
            OnColumnSplitsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Move adds the selected columns to the secondary list and removes them from the primary
        /// list and list box. Selected primary key columns are left out of the move and stay in the
        /// primary list.
        /// </summary>
        private void bMoveToRight_Click(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                // When every primary item is selected, for example 5 of 5, nothing moves, so the
                // primary table always keeps at least one column.
                if (lbPrimaryTableColumns.Items.Count == lbPrimaryTableColumns.SelectedIndices.Count)
                    return;

                lbPrimaryTableColumns.BeginUpdate();
                lbSecondaryTableColumns.BeginUpdate();
                var fieldsMoved = new List<IField>();

                // Make a list of moved fields so we can reestablish
                // the selection in the secondary table pane
                foreach (int selectedIndex in lbPrimaryTableColumns.SelectedIndices)
                {
                    var myField = lbPrimaryTableColumns.Items[selectedIndex] as IField;

                    if (!PrimaryTablePrimaryKeyFields.ContainsKey(myField.Name))
                    {
                        fieldsMoved.Add(myField);
                    }
                }

                // Do the actual removal and adding from list boxes
                foreach (var fieldRightMoving in fieldsMoved)
                {
                    // A column copied earlier is already on the right, so moving it only removes
                    // it from the left.
                    if (!SecondaryTableFields.Contains(fieldRightMoving))
                    {
                        SecondaryTableFields.Add(fieldRightMoving);
                        lbSecondaryTableColumns.Items.Add(fieldRightMoving);
                    }
                    PrimaryTableFields.Remove(fieldRightMoving);
                    lbPrimaryTableColumns.Items.Remove(fieldRightMoving);
                }

                lbPrimaryTableColumns.SelectedIndices.Clear();

                // We need to select the right panes for the items that
                // were previously selected (to show the up and down buttons)
                lbSecondaryTableColumns.Select();
                // Selects on the right exactly the columns that moved, as Copy does, so the up and
                // down buttons become usable.
                for (int i = 0; i < lbSecondaryTableColumns.Items.Count; i++)
                {
                    var item = (IField)lbSecondaryTableColumns.Items[i];
                    if (fieldsMoved.Contains(item))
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
        /// Called from ProcessCmdKey for the Left arrow key, and does the same as
        /// bRemoveFromRight_Click: the selected secondary columns return to the primary list and
        /// leave the secondary one.
        /// </summary>
        private void bMoveToLeft_Click()
        {
            lock (_syncRoot)
            {
                lbPrimaryTableColumns.BeginUpdate();
                lbSecondaryTableColumns.BeginUpdate();
                var fieldsLeftMoving = new List<IField>();

                // Make a list of moved fields so we can reestablish
                // the selection in the primary table pane
                foreach (int selectedIndex in lbSecondaryTableColumns.SelectedIndices)
                {
                    var myField = lbSecondaryTableColumns.Items[selectedIndex] as IField;
                    fieldsLeftMoving.Add(myField);
                }
                // Do the actual removal and adding from list boxes
                foreach (var fieldLeftMoving in fieldsLeftMoving)
                {
                    // Returned columns are appended at the end of the primary list, not at their
                    // old position. Only Reset restores the original order. A copied column is
                    // already there and is not added twice.
                    if (!PrimaryTableFields.Contains(fieldLeftMoving))
                    {
                        PrimaryTableFields.Add(fieldLeftMoving);
                        lbPrimaryTableColumns.Items.Add(fieldLeftMoving);
                    }

                    SecondaryTableFields.Remove(fieldLeftMoving);
                    lbSecondaryTableColumns.Items.Remove(fieldLeftMoving);
                }

                lbSecondaryTableColumns.SelectedIndices.Clear();

                // We need to select the right panes for the items that
                // were previously selected (to show the up and down buttons)
                lbPrimaryTableColumns.Select();
                for (int i = 0; i < lbPrimaryTableColumns.Items.Count; i++)
                {
                    var item = (IField)lbPrimaryTableColumns.Items[i];
                    if (fieldsLeftMoving.Contains(item))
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
        /// Moves each run of contiguous selected secondary items up one place. For example, with
        /// selection 2, 3 and 6: the run starting at 2 with length 2 moves first, then 6 is a run
        /// of length 1, and the selection becomes 1, 2 and 5.
        /// </summary>
        private void bMoveSecondaryFieldUp_Click(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                if (lbSecondaryTableColumns.SelectedIndices.Count < 1) return;
                // If the first selected item is already at the top, nothing moves, so the runs
                // keep their spacing.
                if (lbSecondaryTableColumns.SelectedIndices[0] < 1) return;

                // what we are going to do here is figure out
                // what blocks of contiguous selected indices
                // we have, moving them up one and repeating
                // this for each block

                // workout what the current block of contiguous selections is
                // when we find the end we move that block up by 1
                int firstIndexOfContiguousBlock = -1;
                // processingIndex is always assigned together with firstIndexOfContiguousBlock and
                // holds the same start index.
                int processingIndex = -1;
                int selectionBlockLength = 0;

                lbSecondaryTableColumns.BeginUpdate();

                foreach (int selectedIndex in lbSecondaryTableColumns.SelectedIndices)
                {
                    if (firstIndexOfContiguousBlock == -1)
                    {
                        // we are getting the start of this block
                        firstIndexOfContiguousBlock = selectedIndex;
                        processingIndex = selectedIndex;
                        selectionBlockLength++;
                    }
                    else
                    {
                        // A selection continues the run only if it equals the run's start plus its
                        // length. With start 2 and length 2, the next contiguous index is 4.
                        if (firstIndexOfContiguousBlock + selectionBlockLength != selectedIndex)
                        {
                            // discontinuity - this is the end of the current
                            // block, move it up and then start a new block
                            RightColumnsMoveBlockUp(processingIndex, selectionBlockLength);
                            selectionBlockLength = 0;
                            firstIndexOfContiguousBlock = selectedIndex;
                            processingIndex = selectedIndex;
                        }
                        selectionBlockLength++;
                    }
                }

                // this catches the last block to be moved and moves it up 1
                RightColumnsMoveBlockUp(processingIndex, selectionBlockLength);

                // now wiggle the selected indices up by 1 also
                var indexes = new List<int>(lbSecondaryTableColumns.SelectedIndices.Count);
                foreach (int selectedIndex in lbSecondaryTableColumns.SelectedIndices)
                {
                    indexes.Add(selectedIndex - 1);
                }
                lbSecondaryTableColumns.SelectedIndices.Clear();

                foreach (int index in indexes)
                {
                    lbSecondaryTableColumns.SelectedIndices.Add(index);
                }

                // Rechecks whether the new selection touches the top or the bottom of the list.
                SetMoveColumnsUpDownEnabledness();

                lbSecondaryTableColumns.EndUpdate();
            }

            OnColumnSplitsChanged(new EventArgs());
        }

        /// <summary>
        /// Rotates one run up by a single place. The item just above the run is saved, every run
        /// item shifts up one, and the saved item goes just below the run. For example, [A,B,C,D,E]
        /// with firstIndex 2 and length 2 saves B, shifts C and D, and gives [A,C,D,B,E]. The
        /// backing list and the list box change together.
        /// </summary>
        private void RightColumnsMoveBlockUp(int firstIndex, int selectionBlockLength)
        {
            // A run that starts at index 0 has nowhere to go.
            if (firstIndex < 1) return;

            var firstInBlock = SecondaryTableFields[firstIndex - 1];
            for (int x = firstIndex; x < selectionBlockLength + firstIndex; x++)
            {
                SecondaryTableFields[x - 1] = SecondaryTableFields[x];
                lbSecondaryTableColumns.Items[x - 1] = lbSecondaryTableColumns.Items[x];
            }
            SecondaryTableFields[selectionBlockLength + firstIndex - 1] = firstInBlock;
            lbSecondaryTableColumns.Items[selectionBlockLength + firstIndex - 1] = firstInBlock;
        }

        /// <summary>
        /// The mirror of the up handler: each contiguous run of selected secondary items moves down
        /// one place, and the selection follows.
        /// </summary>
        private void bMoveSecondaryFieldDown_Click(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                if (lbSecondaryTableColumns.SelectedIndices.Count < 1) return;
                // If the last selected item is already the last item, nothing moves.
                if (lbSecondaryTableColumns.SelectedIndices[lbSecondaryTableColumns.SelectedIndices.Count - 1] == lbSecondaryTableColumns.Items.Count - 1) return;

                // what we are going to do here is figure out
                // what blocks of contiguous selected indices
                // we have, moving them down one and repeating
                // this for each block

                // workout what the current block of contiguous selections is
                // when we find the end we move that block down by 1
                int firstIndexOfContiguousBlock = -1;
                int processingIndex = -1;
                int selectionBlockLength = 0;

                lbSecondaryTableColumns.BeginUpdate();

                foreach (int selectedIndex in lbSecondaryTableColumns.SelectedIndices)
                {
                    if (firstIndexOfContiguousBlock == -1)
                    {
                        // we are getting the start of this block
                        firstIndexOfContiguousBlock = selectedIndex;
                        processingIndex = selectedIndex;
                        selectionBlockLength++;
                    }
                    else
                    {
                        if (firstIndexOfContiguousBlock + selectionBlockLength != selectedIndex)
                        {
                            // discontinuity - this is the end of the current
                            // block, move it down and then start a new block
                            RightColumnsMoveBlockDown(processingIndex, selectionBlockLength);
                            selectionBlockLength = 0;
                            firstIndexOfContiguousBlock = selectedIndex;
                            processingIndex = selectedIndex;
                        }
                        selectionBlockLength++;
                    }
                }

                // this catches the last block to be moved and moves it down 1
                RightColumnsMoveBlockDown(processingIndex, selectionBlockLength);

                // now wiggle the selected indices down by 1 also
                var indexes = new List<int>(lbSecondaryTableColumns.SelectedIndices.Count);
                foreach (int selectedIndex in lbSecondaryTableColumns.SelectedIndices)
                {
                    indexes.Add(selectedIndex + 1);
                }
                lbSecondaryTableColumns.SelectedIndices.Clear();

                foreach (int index in indexes)
                {
                    lbSecondaryTableColumns.SelectedIndices.Add(index);
                }

                SetMoveColumnsUpDownEnabledness();

                lbSecondaryTableColumns.EndUpdate();
            }

            OnColumnSplitsChanged(new EventArgs());
        }

        /// <summary>
        /// lastIndex is the position just past the run, and the item there is rotated to the run's
        /// start. For example, [A,B,C,D,E] with firstIndex 1 and length 2 gives lastIndex 3, saves
        /// D, shifts C and B down, and gives [A,D,B,C,E]. A run that ends at the last item is left
        /// alone.
        /// </summary>
        private void RightColumnsMoveBlockDown(int firstIndex, int selectionBlockLength)
        {
            int lastIndex = firstIndex + selectionBlockLength;
            if (lastIndex >= lbSecondaryTableColumns.Items.Count) return;

            var lastInBlock = SecondaryTableFields[lastIndex];
            for (int x = lastIndex; x > firstIndex; x--)
            {
                SecondaryTableFields[x] = SecondaryTableFields[x - 1];
                lbSecondaryTableColumns.Items[x] = lbSecondaryTableColumns.Items[x - 1];
            }
            SecondaryTableFields[firstIndex] = lastInBlock;
            lbSecondaryTableColumns.Items[firstIndex] = lastInBlock;
        }

        /// <summary>
        /// Returns the primary column names in their current list order. A copied column appears in
        /// both this result and the secondary one.
        /// </summary>
        public string[] GetPrimaryTableFieldNames()
        {
            lock (_syncRoot)
            {
                var names = new string[PrimaryTableFields.Count];
                int i = 0;
                foreach (var field in PrimaryTableFields)
                {
                    names[i++] = field.Name;
                }

                return names;
            }
        }

        /// <summary>
        /// Returns the secondary column names in the order set with the up and down buttons.
        /// </summary>
        public string[] GetSecondaryTableFieldNames()
        {
            lock (_syncRoot)
            {
                var names = new string[SecondaryTableFields.Count];
                int i = 0;
                foreach (var field in SecondaryTableFields)
                {
                    names[i++] = field.Name;
                }

                return names;
            }
        }

        /// <summary>
        /// Acts only when the sender has focus. ClearSelected on the other box raises that box's
        /// SelectedIndexChanged, but that box is not focused, so the change does not bounce back.
        /// </summary>
        private void lbSecondaryTableColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            var lb = sender as Control;
            if (lb == null) return;

            if (lb.Focused)
            {
                lbPrimaryTableColumns.ClearSelected();
                UpdateButtonStatesSecondarySelected();
            }
        }

        private void lbPrimaryTableColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            var lb = sender as Control;
            if (lb == null) return;

            if (lb.Focused)
            {
                lbSecondaryTableColumns.ClearSelected();
                UpdateButtonStatesPrimarySelected();
            }
        }

        /// <summary>
        /// Drops non-movable columns from the selection, then disables the secondary-side buttons
        /// and enables Reset only when the secondary list has items. Copy is enabled only if no
        /// selected column is already on the right. Move is disabled if any selected column is a
        /// primary key.
        /// </summary>
        private void UpdateButtonStatesPrimarySelected()
        {
            var indexesToRemove = new List<int>();
            // Indices are gathered first and deselected afterwards, because changing
            // SelectedIndices while enumerating it would invalidate the loop.
            foreach (int index in lbPrimaryTableColumns.SelectedIndices)
            {
                if (!FieldIsMoveableCopyable((IField)lbPrimaryTableColumns.Items[index]))
                {
                    indexesToRemove.Add(index);
                    continue;
                }
            }

            foreach (int index in indexesToRemove)
            {
                lbPrimaryTableColumns.SelectedIndices.Remove(index);
            }

            bRemoveFromRight.Enabled = false;
            bMoveSecondaryFieldUp.Enabled = false;
            bMoveSecondaryFieldDown.Enabled = false;
            bReset.Enabled = lbSecondaryTableColumns.Items.Count > 0;
            // check to make sure we have the correct buttons enabled on the primary table
            // move button
            if (lbPrimaryTableColumns.SelectedIndices.Count == 0)
            {
                bMoveToRight.Enabled = false;
                bCopyToRight.Enabled = false;
            }
            else
            {
                bool areAnySelectedFieldsNotMoveable = false;
                bool alreadyInSecondaryTable = false;
                // find out if any selected fields can't be moved or copied,
                // or are already in the secondary table
                foreach (int index in lbPrimaryTableColumns.SelectedIndices)
                {
                    IField fieldObject = lbPrimaryTableColumns.Items[index] as IField;
                    if (lbSecondaryTableColumns.Items.Contains(fieldObject))
                        alreadyInSecondaryTable = true;
                    // The deselection above has already removed such columns, so this flag can
                    // only be set if that step left something behind.
                    if (!FieldIsMoveableCopyable(fieldObject))
                    {
                        areAnySelectedFieldsNotMoveable = true;
                    }
                }
                if (areAnySelectedFieldsNotMoveable)
                {
                    bMoveToRight.Enabled = false;
                    bCopyToRight.Enabled = false;
                }
                else
                {
                    if (alreadyInSecondaryTable)
                    {
                        bMoveToRight.Enabled = true;
                        bCopyToRight.Enabled = false;
                    }
                    else
                    {
                        bMoveToRight.Enabled = true;
                        bCopyToRight.Enabled = true;
                    }
                }

                // Primary key fields can't be moved, so go row by row matching
                // up the selected indexes and disable the Move button if any
                // selected field is a primary key field
                bool foundASelectedPrimaryKey = false;
                // For each row i, the inner loop walks the ascending selected indices until it
                // passes i, and sets selectionIndex to i only when i is selected. With selection
                // {1, 4}, row 4 skips 1 and matches 4. The name lookup depends on
                // PrimaryTableFields being in list box order.
                for (int i = 0; i < PrimaryTableFields.Count; i++)
                {
                    int selectionIndex = -1;
                    for (int x = 0; x < lbPrimaryTableColumns.SelectedIndices.Count; x++)
                    {
                        if (i < lbPrimaryTableColumns.SelectedIndices[x])
                            break;
                        if (i > lbPrimaryTableColumns.SelectedIndices[x])
                        {
                            continue;
                        }
                        selectionIndex = i;
                        break;
                    }

                    if (selectionIndex == -1)
                        continue;

                    if (i != selectionIndex)
                        continue;

                    if (PrimaryTablePrimaryKeyFields.ContainsKey(PrimaryTableFields[i].Name))
                    {
                        foundASelectedPrimaryKey = true;
                        break;
                    }
                }
                if (foundASelectedPrimaryKey)
                {
                    bMoveToRight.Enabled = false;
                }
            }

            CheckForWarnings();

            OnCanBeEnabledChanged(new EventArgs());
        }

        /// <summary>
        /// Disables Move and Copy, enables Remove whenever something on the right is selected, and
        /// leaves the up and down state to SetMoveColumnsUpDownEnabledness.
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
                // set up nad down buttons correctly
                // we deal with multiple selections coming from a move by selecting
                // contiguous blocks in the SecondaryTable selection
                // so at this point it doesn't matter what we set if there are
                // multiple contiguous selections
                SetMoveColumnsUpDownEnabledness();
            }
            OnCanBeEnabledChanged(new EventArgs());
        }

        /// <summary>
        /// Up is enabled when the first selected index is above 0, and Down when the last selected
        /// index is below the last item. With 5 items and selection {0, 3}, Up is disabled and Down
        /// is enabled.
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
                if (lbSecondaryTableColumns.SelectedIndices[lbSecondaryTableColumns.SelectedIndices.Count - 1] < lbSecondaryTableColumns.Items.Count - 1)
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
        /// Returns the selected secondary columns to the end of the primary list, unless they were
        /// copies already there, and removes them from the right. The returned columns are then
        /// selected on the left.
        /// </summary>
        private void bRemoveFromRight_Click(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                lbPrimaryTableColumns.BeginUpdate();
                lbSecondaryTableColumns.BeginUpdate();
                var fieldsLeftMoving = new List<IField>();

                // Make a list of moved fields so we can reestablish
                // the selection in the primary table pane
                foreach (int selectedIndex in lbSecondaryTableColumns.SelectedIndices)
                {
                    var myField = lbSecondaryTableColumns.Items[selectedIndex] as IField;
                    fieldsLeftMoving.Add(myField);
                }
                // Do the actual removal and adding from list boxes
                foreach (var fieldLeftMoving in fieldsLeftMoving)
                {
                    if (!PrimaryTableFields.Contains(fieldLeftMoving))
                    {
                        PrimaryTableFields.Add(fieldLeftMoving);
                        lbPrimaryTableColumns.Items.Add(fieldLeftMoving);
                    }
                    SecondaryTableFields.Remove(fieldLeftMoving);
                    lbSecondaryTableColumns.Items.Remove(fieldLeftMoving);
                }

                lbSecondaryTableColumns.SelectedIndices.Clear();

                // We need to select the right panes for the items that
                // were previously selected (to show the up and down buttons)
                lbPrimaryTableColumns.Select();
                for (int i = 0; i < lbPrimaryTableColumns.Items.Count; i++)
                {
                    var item = (IField)lbPrimaryTableColumns.Items[i];
                    if (fieldsLeftMoving.Contains(item))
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
        /// Empties both lists and refills the primary side from the snapshot, so every move, copy
        /// and reorder is undone. UpdateButtonStatesPrimarySelected then runs with no selection and
        /// an empty right list, which disables Move, Copy and Reset.
        /// </summary>
        private void bReset_Click(object sender, EventArgs e)
        {
            lbPrimaryTableColumns.BeginUpdate();
            lbSecondaryTableColumns.BeginUpdate();
            SecondaryTableFields.Clear();
            PrimaryTableFields.Clear();
            lbSecondaryTableColumns.Items.Clear();
            lbPrimaryTableColumns.Items.Clear();
            foreach (var field in _originalPrimaryTableFields)
            {
                PrimaryTableFields.Add(field);
                lbPrimaryTableColumns.Items.Add(field);
            }
            lbPrimaryTableColumns.EndUpdate();
            lbSecondaryTableColumns.EndUpdate();
            lbPrimaryTableColumns.Select();
            UpdateButtonStatesPrimarySelected();
            CheckForWarnings();

            OnCanBeEnabledChanged(new EventArgs());
            OnColumnSplitsChanged(new EventArgs());
        }

        internal event EventHandler CanBeEnabledChanged;

        internal void OnCanBeEnabledChanged(EventArgs e)
        {
            if (this.CanBeEnabledChanged != null)
            {
                this.CanBeEnabledChanged(this, e);
            }
        }

        internal event EventHandler BeforeColumnsChanged;

        internal void OnBeforeColumnsChanged(EventArgs e)
        {
            if (this.BeforeColumnsChanged != null)
            {
                this.BeforeColumnsChanged(this, e);
            }
        }


        /// <summary>
        /// Raised at the end of every CheckForWarnings, after _warnings has been replaced.
        /// </summary>
        internal event EventHandler WarningsChanged;

        internal void OnWarningsChanged(EventArgs e)
        {
            if (this.WarningsChanged != null)
            {
                this.WarningsChanged(this, e);
            }
        }

        /// <summary>
        /// Raised after columns change sides or the secondary order changes. It is not raised by
        /// SetupSelection.
        /// </summary>
        internal event EventHandler ColumnSplitsChanged;

        internal void OnColumnSplitsChanged(EventArgs e)
        {
            if (this.ColumnSplitsChanged != null)
            {
                this.ColumnSplitsChanged(this, e);
            }
        }

        /// <summary>
        /// Keyboard shortcuts: Right moves and Ctrl+Right copies from the focused primary box, and
        /// Left returns columns from the focused secondary box. These call the handlers directly,
        /// without checking the buttons' Enabled state. Returning true marks the key as handled, so
        /// the list box does not also act on it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            if (lbPrimaryTableColumns.Focused)
            {
                if (keyData == Keys.Right)
                {
                    bMoveToRight_Click(lbPrimaryTableColumns, new EventArgs());
                    return true;
                }
                if (keyData == (Keys.Control | Keys.Right))
                {
                    bCopyToRight_Click(lbPrimaryTableColumns, new EventArgs());
                    return true;
                }
            }
            if (lbSecondaryTableColumns.Focused && keyData == Keys.Left)
            {
                bMoveToLeft_Click();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds both backing lists by looking up each name in the primary table's fields. A
        /// name in both arrays gives a copied column. The list boxes and warnings are not touched
        /// here.
        /// </summary>
        internal void SetupSelection(string[] primary, string[] secondary)
        {
            PrimaryTableFields.Clear();
            SecondaryTableFields.Clear();

            foreach (var fieldName in primary)
            {
                var field = _primaryTable.Fields[fieldName];
                PrimaryTableFields.Add(field);
            }

            foreach (var fieldName in secondary)
            {
                var field = _primaryTable.Fields[fieldName];
                SecondaryTableFields.Add(field);
            }
        }

        /// <summary>
        /// Builds the list of columns that are in both lists, meaning copied ones. For example,
        /// primary {Id, A} and secondary {A, B} give {A}. It passes that list, both full lists and
        /// the table to Refactorer, stores the messages, then raises WarningsChanged.
        /// </summary>
        private void CheckForWarnings()
        {
            var mySecondaryTableFields = new List<IField>();
            foreach (var field in _secondaryTableFields)
            {
                if (_primaryTableFields.Contains(field))
                {
                    mySecondaryTableFields.Add(field);
                }
            }
            _warnings = Refactorer.SplitTableGetPreliminaryWarnings(_primaryTableFields, _secondaryTableFields, mySecondaryTableFields, _primaryTable);
            OnWarningsChanged(new EventArgs());
        }

        /// <summary>
        /// Both list boxes use the font height as their item height, raised to 13 when it is below
        /// 12. A height of 11 becomes 13, and a height of 12 stays 12.
        /// </summary>
        private void TableSplitColumnChoser_Load(object sender, EventArgs e)
        {
            int height = lbPrimaryTableColumns.Font.Height;
            if (height < 12) height = 13;
            lbPrimaryTableColumns.ItemHeight = height;
            lbSecondaryTableColumns.ItemHeight = height;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Component Designer generated code

        /// <summary>
        /// Builds the layout. Two owner-drawn multi-select list boxes sit in panel7 and panel5,
        /// each under a header panel holding a title, a name label and an icon. panel3 holds Copy,
        /// Move, Remove and Reset, and panel4 holds the up and down buttons. Every action button
        /// starts disabled until the selection handlers enable it.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(TableSplitColumnChoser));
            this.lbPrimaryTableColumns = new ListBox();
            this.bMoveToRight = new Button();
            this.bCopyToRight = new Button();
            this.bRemoveFromRight = new Button();
            this.lbSecondaryTableColumns = new ListBox();
            this.bMoveSecondaryFieldUp = new Button();
            this.bMoveSecondaryFieldDown = new Button();
            this.lblPrimaryTableName = new Label();
            this.lblPrimaryTableTitleLabel = new Label();
            this.lblSecondaryTableName = new Label();
            this.lblSecondaryTableTitleLabel = new Label();
            this.panel1 = new Panel();
            this.panel3 = new Panel();
            this.bReset = new Button();
            this.panel4 = new Panel();
            this.panel5 = new Panel();
            this.panel6 = new Panel();
            this.pictureBox2 = new PictureBox();
            this.panel7 = new Panel();
            this.panel8 = new Panel();
            this.pictureBox1 = new PictureBox();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lbPrimaryTableColumns
            // 
            this.lbPrimaryTableColumns.Dock = DockStyle.Fill;
            this.lbPrimaryTableColumns.DrawMode = DrawMode.OwnerDrawFixed;
            this.lbPrimaryTableColumns.FormattingEnabled = true;
            this.lbPrimaryTableColumns.HorizontalScrollbar = true;
            this.lbPrimaryTableColumns.Location = new Point(0, 46);
            this.lbPrimaryTableColumns.Name = "lbPrimaryTableColumns";
            this.lbPrimaryTableColumns.SelectionMode = SelectionMode.MultiExtended;
            this.lbPrimaryTableColumns.Size = new Size(230, 147);
            this.lbPrimaryTableColumns.TabIndex = 0;
            this.lbPrimaryTableColumns.DrawItem += new DrawItemEventHandler(lbPrimaryTableColumns_DrawItem);
            this.lbPrimaryTableColumns.SelectedIndexChanged += new EventHandler(lbPrimaryTableColumns_SelectedIndexChanged);
            // 
            // bMoveToRight
            // 
            this.bMoveToRight.AccessibleName = "Move column to secondary";
            this.bMoveToRight.Enabled = false;
            this.bMoveToRight.Location = new Point(3, 34);
            this.bMoveToRight.Name = "bMoveToRight";
            this.bMoveToRight.Size = new Size(64, 23);
            this.bMoveToRight.TabIndex = 1;
            this.bMoveToRight.Text = "&Move >";
            this.bMoveToRight.UseVisualStyleBackColor = true;
            this.bMoveToRight.Click += new EventHandler(bMoveToRight_Click);
            // 
            // bCopyToRight
            // 
            this.bCopyToRight.AccessibleName = "Copy column to secondary";
            this.bCopyToRight.Enabled = false;
            this.bCopyToRight.Location = new Point(3, 4);
            this.bCopyToRight.Name = "bCopyToRight";
            this.bCopyToRight.Size = new Size(64, 23);
            this.bCopyToRight.TabIndex = 0;
            this.bCopyToRight.Text = "&Copy >";
            this.bCopyToRight.UseVisualStyleBackColor = true;
            this.bCopyToRight.Click += new EventHandler(bCopyToRight_Click);
            // 
            // bRemoveFromRight
            // 
            this.bRemoveFromRight.AccessibleName = "Remove column from secondary";
            this.bRemoveFromRight.Enabled = false;
            this.bRemoveFromRight.Location = new Point(3, 80);
            this.bRemoveFromRight.Name = "bRemoveFromRight";
            this.bRemoveFromRight.Size = new Size(64, 23);
            this.bRemoveFromRight.TabIndex = 2;
            this.bRemoveFromRight.Text = "&< Remove";
            this.bRemoveFromRight.UseVisualStyleBackColor = true;
            this.bRemoveFromRight.Click += new EventHandler(bRemoveFromRight_Click);
            // 
            // lbSecondaryTableColumns
            // 
            this.lbSecondaryTableColumns.Dock = DockStyle.Fill;
            this.lbSecondaryTableColumns.DrawMode = DrawMode.OwnerDrawFixed;
            this.lbSecondaryTableColumns.FormattingEnabled = true;
            this.lbSecondaryTableColumns.HorizontalScrollbar = true;
            this.lbSecondaryTableColumns.Location = new Point(0, 46);
            this.lbSecondaryTableColumns.Name = "lbSecondaryTableColumns";
            this.lbSecondaryTableColumns.SelectionMode = SelectionMode.MultiExtended;
            this.lbSecondaryTableColumns.Size = new Size(233, 147);
            this.lbSecondaryTableColumns.TabIndex = 5;
            this.lbSecondaryTableColumns.DrawItem += new DrawItemEventHandler(lbSecondaryTableColumns_DrawItem);
            this.lbSecondaryTableColumns.SelectedIndexChanged += new EventHandler(lbSecondaryTableColumns_SelectedIndexChanged);
            // 
            // bMoveSecondaryFieldUp
            // 
            this.bMoveSecondaryFieldUp.AccessibleName = "Move selected columns up";
            this.bMoveSecondaryFieldUp.Enabled = false;
            this.bMoveSecondaryFieldUp.Image = ((Image)(resources.GetObject("bMoveSecondaryFieldUp.Image")));
            this.bMoveSecondaryFieldUp.Location = new Point(6, 3);
            this.bMoveSecondaryFieldUp.Margin = new Padding(2);
            this.bMoveSecondaryFieldUp.Name = "bMoveSecondaryFieldUp";
            this.bMoveSecondaryFieldUp.Padding = new Padding(1);
            this.bMoveSecondaryFieldUp.Size = new Size(20, 33);
            this.bMoveSecondaryFieldUp.TabIndex = 6;
            this.bMoveSecondaryFieldUp.UseVisualStyleBackColor = true;
            this.bMoveSecondaryFieldUp.Click += new EventHandler(bMoveSecondaryFieldUp_Click);
            // 
            // bMoveSecondaryFieldDown
            // 
            this.bMoveSecondaryFieldDown.AccessibleName = "Move selected columns down";
            this.bMoveSecondaryFieldDown.Enabled = false;
            this.bMoveSecondaryFieldDown.Image = ((Image)(resources.GetObject("bMoveSecondaryFieldDown.Image")));
            this.bMoveSecondaryFieldDown.Location = new Point(6, 42);
            this.bMoveSecondaryFieldDown.Margin = new Padding(2);
            this.bMoveSecondaryFieldDown.Name = "bMoveSecondaryFieldDown";
            this.bMoveSecondaryFieldDown.Padding = new Padding(1);
            this.bMoveSecondaryFieldDown.Size = new Size(20, 31);
            this.bMoveSecondaryFieldDown.TabIndex = 7;
            this.bMoveSecondaryFieldDown.UseVisualStyleBackColor = true;
            this.bMoveSecondaryFieldDown.Click += new EventHandler(bMoveSecondaryFieldDown_Click);
            // 
            // lblPrimaryTableName
            // 
            this.lblPrimaryTableName.AccessibleName = "Priamary table name";
            this.lblPrimaryTableName.AutoEllipsis = true;
            this.lblPrimaryTableName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblPrimaryTableName.Location = new Point(22, 20);
            this.lblPrimaryTableName.Name = "lblPrimaryTableName";
            this.lblPrimaryTableName.Size = new Size(199, 18);
            this.lblPrimaryTableName.TabIndex = 8;
            this.lblPrimaryTableName.Text = "dbo.primary table";
            // 
            // lblPrimaryTableTitleLabel
            // 
            this.lblPrimaryTableTitleLabel.AutoSize = true;
            this.lblPrimaryTableTitleLabel.Location = new Point(-2, 3);
            this.lblPrimaryTableTitleLabel.Margin = new Padding(0, 0, 3, 0);
            this.lblPrimaryTableTitleLabel.Name = "lblPrimaryTableTitleLabel";
            this.lblPrimaryTableTitleLabel.Size = new Size(124, 13);
            this.lblPrimaryTableTitleLabel.TabIndex = 9;
            this.lblPrimaryTableTitleLabel.Text = "Primary table name";
            // 
            // lblSecondaryTableName
            // 
            this.lblSecondaryTableName.AccessibleName = "Secondary table name";
            this.lblSecondaryTableName.AutoEllipsis = true;
            this.lblSecondaryTableName.Dock = DockStyle.Right;
            this.lblSecondaryTableName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblSecondaryTableName.Location = new Point(6, 0);
            this.lblSecondaryTableName.Name = "lblSecondaryTableName";
            this.lblSecondaryTableName.Size = new Size(199, 18);
            this.lblSecondaryTableName.TabIndex = 10;
            this.lblSecondaryTableName.Text = "dbo.secondaryTable";
            this.lblSecondaryTableName.TextAlign = ContentAlignment.TopRight;
            // 
            // lblSecondaryTableTitleLabel
            // 
            this.lblSecondaryTableTitleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lblSecondaryTableTitleLabel.AutoSize = true;
            this.lblSecondaryTableTitleLabel.Location = new Point(116, 4);
            this.lblSecondaryTableTitleLabel.Name = "lblSecondaryTableTitleLabel";
            this.lblSecondaryTableTitleLabel.Size = new Size(141, 13);
            this.lblSecondaryTableTitleLabel.TabIndex = 11;
            this.lblSecondaryTableTitleLabel.Text = "Secondary table name";
            this.lblSecondaryTableTitleLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.panel1.Controls.Add(this.lblSecondaryTableName);
            this.panel1.Location = new Point(0, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(205, 18);
            this.panel1.TabIndex = 13;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.bReset);
            this.panel3.Controls.Add(this.bRemoveFromRight);
            this.panel3.Controls.Add(this.bCopyToRight);
            this.panel3.Controls.Add(this.bMoveToRight);
            this.panel3.Location = new Point(256, 45);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(73, 154);
            this.panel3.TabIndex = 15;
            // 
            // bReset
            // 
            this.bReset.AccessibleName = "Reset all columns";
            this.bReset.Enabled = false;
            this.bReset.Location = new Point(3, 128);
            this.bReset.Name = "bReset";
            this.bReset.Size = new Size(64, 23);
            this.bReset.TabIndex = 3;
            this.bReset.Text = "Reset &All";
            this.bReset.UseVisualStyleBackColor = true;
            this.bReset.Click += new EventHandler(bReset_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.bMoveSecondaryFieldDown);
            this.panel4.Controls.Add(this.bMoveSecondaryFieldUp);
            this.panel4.Location = new Point(563, 78);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(34, 100);
            this.panel4.TabIndex = 16;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lbSecondaryTableColumns);
            this.panel5.Controls.Add(this.panel6);
            this.panel5.Location = new Point(329, 3);
            this.panel5.Name = "panel5";
            this.panel5.Size = new Size(233, 195);
            this.panel5.TabIndex = 17;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel1);
            this.panel6.Controls.Add(this.pictureBox2);
            this.panel6.Controls.Add(this.lblSecondaryTableTitleLabel);
            this.panel6.Dock = DockStyle.Top;
            this.panel6.Location = new Point(0, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new Size(233, 46);
            this.panel6.TabIndex = 14;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new Point(211, 22);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(16, 16);
            this.pictureBox2.TabIndex = 11;
            this.pictureBox2.TabStop = false;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.lbPrimaryTableColumns);
            this.panel7.Controls.Add(this.panel8);
            this.panel7.Location = new Point(23, 3);
            this.panel7.Name = "panel7";
            this.panel7.Size = new Size(230, 195);
            this.panel7.TabIndex = 18;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.pictureBox1);
            this.panel8.Controls.Add(this.lblPrimaryTableName);
            this.panel8.Controls.Add(this.lblPrimaryTableTitleLabel);
            this.panel8.Dock = DockStyle.Top;
            this.panel8.Location = new Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new Size(230, 46);
            this.panel8.TabIndex = 19;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(0, 19);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(16, 16);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // TableSplitColumnChoser
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Name = "TableSplitColumnChoser";
            this.Size = new Size(600, 202);
            this.Load += new EventHandler(this.TableSplitColumnChoser_Load);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            ((ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panel7.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components;
        /// <summary>
        /// Left pane: mirrors PrimaryTableFields item for item.
        /// </summary>
        private ListBox lbPrimaryTableColumns;
        private Button bMoveToRight;
        private Button bCopyToRight;
        private Button bRemoveFromRight;
        /// <summary>
        /// Right pane: mirrors SecondaryTableFields item for item, in the order the up and down
        /// buttons produce.
        /// </summary>
        private ListBox lbSecondaryTableColumns;
        private Button bMoveSecondaryFieldUp;
        private Button bMoveSecondaryFieldDown;
        private Label lblPrimaryTableName;
        private Label lblPrimaryTableTitleLabel;
        private Label lblSecondaryTableName;
        private Label lblSecondaryTableTitleLabel;
        private Panel panel1;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        private Panel panel6;
        private Panel panel7;
        private Panel panel8;
        private Button bReset;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
    }
}
