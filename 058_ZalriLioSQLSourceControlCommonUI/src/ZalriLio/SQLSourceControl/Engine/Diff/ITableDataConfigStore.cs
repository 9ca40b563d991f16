using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Data;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The static-data config of a bound database's link: its tables with their choices, and the
    /// store the choices are saved to (written from the callers, which call both on IBoundDatabase).
    /// </summary>
    public interface ITableDataConfigStore
    {
        ICancellableOperation<IList<TableDataConfigModel>> GetCancellableTableDataConfig();

        void UpdateStore(IEnumerable<TableDataConfigRecordModel> records);
    }

    /// <summary>
    /// Reaches the data config of a bound database that keeps one; IBoundDatabase itself does not
    /// declare it.
    /// </summary>
    public static class TableDataConfigStoreExtensions
    {
        public static ICancellableOperation<IList<TableDataConfigModel>> GetCancellableTableDataConfig(this IBoundDatabase database)
            => ((ITableDataConfigStore)database).GetCancellableTableDataConfig();

        public static void UpdateStore(this IBoundDatabase database, IEnumerable<TableDataConfigRecordModel> records)
            => ((ITableDataConfigStore)database).UpdateStore(records);
    }
}
