namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
    /// <summary>
    /// A data source that is a scripts folder; Folder is the folder that holds its scripts.
    /// </summary>
    public interface IScriptsFolderDataSource
    {
        string Folder { get; }
    }
}

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>The engine's scripts folder, as the deployment wizard reads it.</summary>
    public partial class FolderDataSource : ZalriLio.SqlServer.SharedGUI.Model.Syncronization.IScriptsFolderDataSource
    {
        string ZalriLio.SqlServer.SharedGUI.Model.Syncronization.IScriptsFolderDataSource.Folder => Path;
    }
}
