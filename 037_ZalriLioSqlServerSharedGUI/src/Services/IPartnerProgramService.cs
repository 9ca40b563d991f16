/*
 * Names a partner program and decides whether it can launch for a project.
 */
using ZalriLio.Compare.CommonUI.Shared;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IPartnerProgramService
    {
        string Name { get; }

        bool CanLaunch(IProject currentProject);
    }
}
