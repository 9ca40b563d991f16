using ZalriLio.Compare.CommonUI.Shared;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The companion program the project can be handed to. None is installed with this build (the
    /// product switcher offers none), so no project can be handed on.
    /// </summary>
    internal class PartnerProgramService : IPartnerProgramService
    {
        public string Name => "";

        public bool CanLaunch(IProject currentProject) => false;
    }
}
