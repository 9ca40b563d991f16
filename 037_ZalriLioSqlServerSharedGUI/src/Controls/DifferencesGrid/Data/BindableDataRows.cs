/*
 * Turns grid difference rows into BindableDataRow wrappers. Row-level selections are requested
 * from the injected service only for rows whose difference type has data. Other rows are wrapped
 * with null selections, so they show unchecked and are not included.
 */
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Data;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Data
{
    class BindableDataRows : BindableRows<BindableDataRow>
    {
        public BindableDataRows(IRowLevelSelectionsService rowLevelSelectionsService)
        {
            RowLevelSelectionsService = rowLevelSelectionsService;
        }

        public IRowLevelSelectionsService RowLevelSelectionsService { get; }
        protected override BindableDataRow WrapRow(IDifferenceRow differenceRow)
        {
            // The direct cast throws InvalidCastException if the row does not implement
            // IDataDifferenceRow.
            var dataDifferenceRow = (IDataDifferenceRow)differenceRow;
            IRowLevelSelections rowLevelSelections = null;
            // Skipping the service here leaves the selections null, which CheckBoxState maps to
            // unchecked.
            if (dataDifferenceRow.DifferenceType.DataDifferenceTypeHasData())
            {
                rowLevelSelections = RowLevelSelectionsService.GetRowLevelSelections(dataDifferenceRow);
            }
            return new BindableDataRow(dataDifferenceRow, rowLevelSelections);
        }
    }
}
