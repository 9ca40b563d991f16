using ZalriLio.Compare.CommonUI.Shared.Data;

namespace ZalriLio.Compare.CommonUI.Shared.Model.Data
{
    /// <summary>
    /// One table of a data comparison: how it compared and how many rows of each kind it holds.
    /// </summary>
    public interface IDataDifferenceRow : IDifferenceRow
    {
        DataDifferenceType DifferenceType { get; }

        int DifferenceCount(DataRowType rowType);
    }
}
