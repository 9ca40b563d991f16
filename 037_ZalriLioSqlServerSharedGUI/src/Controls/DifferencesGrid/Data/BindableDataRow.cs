/*
 * Wraps one data difference row for display in the differences grid. Existence, owner, name and
 * type values are read through to the wrapped row on each access. Per-category record counts come
 * from DifferenceCount. Check box states come from the row-level selections through CheckBoxState.
 * When those selections are null, every check box reads unchecked and the row counts as not
 * included.
 */
using System;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Utils.Data;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Data
{
    public class BindableDataRow : BindableRow
    {
        public BindableDataRow(IDataDifferenceRow dataDifferenceRow, IRowLevelSelections rowLevelSelections)
        {
            DataDifferenceRow = dataDifferenceRow;
            RowLevelSelections = rowLevelSelections;
        }

        /// <summary>
        /// Data difference row for this object
        /// </summary>
        public IDataDifferenceRow DataDifferenceRow { get; }

        public IRowLevelSelections RowLevelSelections { get; }
        public override IDifferenceRow DifferenceRow => DataDifferenceRow;
        /// <summary>
        /// Included when the AllDifferent selection is All (1) or Some (-1). It is excluded when
        /// that selection is None or when there are no selections, since both give 0.
        /// </summary>
        public override bool IsIncluded => AllDifferentRecords != 0;
        public override bool IsSyncable => DataDifferenceRow.DifferenceType.DataDifferenceTypeHasData();
        /// <summary>
        /// Uses the right-hand type name when the left description, and so its name, is null.
        /// </summary>
        public override string ObjectTypeName => LObjectTypeName ?? RObjectTypeName;
        public override bool LExists => DataDifferenceRow.LExists;
        /// <summary>
        /// Left and right descriptions are looked up again from the wrapped row on every access,
        /// not cached.
        /// </summary>
        public override IObjectTypeDescription LObjectTypeDescription => ObjectTypeDescription.GetLeftDescription(DataDifferenceRow);
        public override string LObjectTypeName => LObjectTypeDescription?.ToString();
        public override string LOwner => DataDifferenceRow.LOwner;
        public override string LName => DataDifferenceRow.LName;
        public override string DifferenceTypeDescription => DataDifferenceRow.DifferenceType.ToString();
        public override bool RExists => DataDifferenceRow.RExists;
        public override IObjectTypeDescription RObjectTypeDescription => ObjectTypeDescription.GetRightDescription(DataDifferenceRow);
        public override string RObjectTypeName => RObjectTypeDescription?.ToString();
        public override string ROwner => DataDifferenceRow.ROwner;
        public override string RName => DataDifferenceRow.RName;

        /// <summary>
        /// Each category exposes a record count and, except Identical, a tri-state check value;
        /// both share the same DataRowType.
        /// </summary>
        public int LOnlyCount => DataDifferenceRow.DifferenceCount(DataRowType.ExistsLeftOnly);
        public int LOnly => CheckBoxState(DataRowType.ExistsLeftOnly);

        public int ROnlyCount => DataDifferenceRow.DifferenceCount(DataRowType.ExistsRightOnly);
        public int ROnly => CheckBoxState(DataRowType.ExistsRightOnly);

        public int DifferentCount => DataDifferenceRow.DifferenceCount(DataRowType.Different);
        public int Different => CheckBoxState(DataRowType.Different);

        public int IdenticalCount => DataDifferenceRow.DifferenceCount(DataRowType.Identical);

        /// <summary>
        /// Tri-state value for the AllDifferent category; IsIncluded depends only on this.
        /// </summary>
        public int AllDifferentRecords => CheckBoxState(DataRowType.AllDifferent);

        public DataDifferenceType DifferenceType => DataDifferenceRow.DifferenceType;
     
        public bool Equals(IDataDifferenceRow other)
        {
            // Compares the wrapped row against a raw difference row, not against another wrapper.
            return DataDifferenceRow.Equals(other);
        }

        /// <summary>
        /// Return whether to show as checked (1), unchecked (0), or indeterminate (-1)
        /// </summary>
        int CheckBoxState(DataRowType dataRowType)
        {
            // Selections are null when BindableDataRows wraps a row whose difference type has no
            // data. Each check box then reads 0.
            if (RowLevelSelections == null)
            {
                return 0;
            }
            switch (RowLevelSelections.GetTypeSelected(dataRowType))
            {
                case TypeSelectionState.All:
                    return 1;
                case TypeSelectionState.Some:
                    return -1;
                case TypeSelectionState.None:
                    return 0;
                default:
                    // Any TypeSelectionState value other than the three handled throws rather than
                    // guessing a check state.
                    throw new InvalidOperationException();
            }
        }
    }
}
