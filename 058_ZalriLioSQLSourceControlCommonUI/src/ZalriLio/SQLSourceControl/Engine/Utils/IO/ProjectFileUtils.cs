namespace ZalriLio.SQLSourceControl.Engine.Utils.IO
{
    /// <summary>
    /// Reads and writes the scripts folder's project file, bound by PersistenceModule and handed to
    /// the generic source-control module; nothing in the tree calls a member of it.
    /// </summary>
    public interface IProjectFileUtils
    {
    }

    public class ProjectFileUtils : IProjectFileUtils
    {
    }
}
