using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface ISqlServerProjectLoaderService
    {
        SqlServerProject LoadFromDisk(string fileName);
    }

    /// <summary>Reads a saved project file; a file that is no project throws (an XmlException when it isn't XML).</summary>
    public class SqlServerProjectLoaderService : ISqlServerProjectLoaderService
    {
        public SqlServerProject LoadFromDisk(string fileName)
        {
            return new SqlServerProject(Project.LoadFromDisk(fileName));
        }
    }
}
