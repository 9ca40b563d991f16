using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.UI.Services.ComparisonOptions
{
    /// <summary>
    /// Reads and stores the comparison options a linked database is compared with (written from
    /// the callers).
    /// </summary>
    public interface IComparisonOptionsService
    {
        IEnumerable<ComparisonOption> GetOptionsForDatabase(IBoundDatabase database);

        void StoreOptionsForDatabase(IDatabaseModel database, ICompareOptions options);
    }
}
