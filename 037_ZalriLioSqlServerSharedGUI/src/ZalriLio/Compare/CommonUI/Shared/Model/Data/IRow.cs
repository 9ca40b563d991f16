using ZalriLio.Compare.CommonUI.Shared.Data;

namespace ZalriLio.Compare.CommonUI.Shared.Model.Data
{
    /// <summary>
    /// One result row of a table's data comparison, read by column ordinal on either side.
    /// </summary>
    public interface IRow
    {
        DataRowType Type { get; }

        DataRowUiDirectionType DisplayType { get; }

        bool FieldDifferent(IFieldPair field);

        CellDatatype GetCellLDatatype(int ordinal);

        CellDatatype GetCellRDatatype(int ordinal);

        string GetCellLValue(int ordinal);

        string GetCellRValue(int ordinal);

        byte[] GetCellLBinaryData(int ordinal);

        byte[] GetCellRBinaryData(int ordinal);
    }
}
