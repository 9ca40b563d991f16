/*
 * Loads a snapshot from the given path and returns the load result.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    public interface ISnapshotSourceLoaderService
    {
        SnapshotLoadResult Load(string snapshotPath);
    }
}
