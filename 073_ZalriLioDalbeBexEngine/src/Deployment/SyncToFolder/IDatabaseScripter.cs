using System.IO;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
    /// <summary>
    /// Writes a database's objects into a scripts folder (Database.SaveToFolder goes through
    /// DalbeBexDatabaseScripter).
    /// </summary>
    public interface IDatabaseScripter<in T>
    {
        void DeployToFolder(T sourceDatabase, DirectoryInfo targetScriptsFolder);
    }
}
