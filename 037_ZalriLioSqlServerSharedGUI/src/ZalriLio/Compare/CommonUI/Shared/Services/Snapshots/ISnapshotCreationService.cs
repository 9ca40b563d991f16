using System;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.Compare.CommonUI.Shared.Services.Snapshots
{
    /// <summary>Writes a data source's schema to a snapshot file.</summary>
    public interface ISnapshotCreationService
    {
        Task CreateSnapshotFrom(IDataSource dataSource, string destinationPath, ZalriLio.DalbeBex.Engine.Options options, IProgress<PercentDone> progress);
    }
}
