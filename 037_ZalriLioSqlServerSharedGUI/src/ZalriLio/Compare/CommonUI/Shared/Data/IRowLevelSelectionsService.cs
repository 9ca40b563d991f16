using ZalriLio.Compare.CommonUI.Shared.Model.Data;

namespace ZalriLio.Compare.CommonUI.Shared.Data
{
    /// <summary>
    /// Keeps each compared table's row-level selections.
    /// </summary>
    public interface IRowLevelSelectionsService
    {
        IRowLevelSelections GetRowLevelSelections(IDataDifferenceRow dataDifferenceRow);
    }
}
