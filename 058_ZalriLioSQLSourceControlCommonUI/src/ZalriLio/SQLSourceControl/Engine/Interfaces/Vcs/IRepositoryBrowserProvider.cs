namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs
{
    /// <summary>
    /// Gives the repository browser of a source-control server, used to create folders in it.
    /// </summary>
    public interface IRepositoryBrowserProvider
    {
        void CreateFolder(ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task.ICancellableOperationStatus status, string folderPath, string logMessage);
    }
}
