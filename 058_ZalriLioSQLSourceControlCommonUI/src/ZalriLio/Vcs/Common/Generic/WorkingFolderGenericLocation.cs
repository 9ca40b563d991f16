using ZalriLio.Vcs.Common.Generic.Hooks;

namespace ZalriLio.Vcs.Common.Generic
{
    /// <summary>
    /// A plain working folder: the scripts are written to the folder and the user commits them with
    /// a tool of their own.
    /// </summary>
    public class WorkingFolderGenericLocation : GenericLocation
    {
        public WorkingFolderGenericLocation(string localRepositoryFolder, IGenericHooksConfigFile hooksConfigFile)
            : base(localRepositoryFolder, hooksConfigFile)
        {
        }

        public override bool IsWorkingFolderSystem => true;
    }
}
