using System;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.Services.Snapshots;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services.Snapshots
{
    /// <summary>
    /// Reads the data source through the engine, as a comparison does, and saves it as a
    /// snapshot file; a failure (a source that can't be read, a folder that doesn't exist) comes
    /// back as the task's exception.
    /// </summary>
    public class SnapshotCreationService : ISnapshotCreationService
    {
        public Task CreateSnapshotFrom(IDataSource dataSource, string destinationPath, ZalriLio.DalbeBex.Engine.Options options, IProgress<PercentDone> progress)
        {
            return Task.Run(() =>
            {
                using (var database = ComparisonService.Register(dataSource, options))
                {
                    progress.Report(50, "Writing snapshot");
                    database.SaveToDisk(destinationPath);
                }
                progress.ReportComplete();
            });
        }
    }
}
