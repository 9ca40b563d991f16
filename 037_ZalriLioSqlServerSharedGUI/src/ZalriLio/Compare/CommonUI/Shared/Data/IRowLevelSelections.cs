using ZalriLio.Compare.CommonUI.Shared.Model.Data;

namespace ZalriLio.Compare.CommonUI.Shared.Data
{
    /// <summary>
    /// How many rows of one kind are selected for deployment.
    /// </summary>
    public enum TypeSelectionState
    {
        None,
        Some,
        All
    }

    /// <summary>
    /// The rows of one table chosen for deployment.
    /// </summary>
    public interface IRowLevelSelections
    {
        TypeSelectionState GetTypeSelected(DataRowType rowType);

        void SetTypeSelected(DataRowType rowType, bool selected);

        int GetSelectedRowCount();

        bool IsRowSelected(IRow row);

        void SetRowSelected(IRow row, bool selected);
    }
}
