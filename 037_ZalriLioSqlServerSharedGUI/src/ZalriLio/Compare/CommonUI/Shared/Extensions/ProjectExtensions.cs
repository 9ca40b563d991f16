using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.Compare.CommonUI.Shared.Extensions
{
    public static class ProjectExtensions
    {
        /// <summary>The engine project behind a screen project (the screens only hold SqlServerProjects).</summary>
        public static Project GetSCEProject(this IProject project)
        {
            return ((SqlServerProject)project).Project;
        }
    }
}
