using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;

namespace ZalriLio.Compare.CommonUI.Shared.Data
{
    /// <summary>
    /// Keeps each compared table's row-level selections.
    /// </summary>
    public interface IRowLevelSelectionsService
    {
        IRowLevelSelections GetRowLevelSelections(IDataDifferenceRow dataDifferenceRow);

        /// <summary>Forgets the selections of tables no longer among the differences.</summary>
        void ClearUnusedSelections(IEnumerable<IDifferenceRow> differences);
    }
}
