using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.CommonUI.FolderSelection
{
    /// <summary>
    /// The folder selection services (written from the composition that loads it; nothing in the build takes IFolderSelector and no class implements it).
    /// </summary>
    internal class FolderSelectionModule : NinjectModule
    {
        public override void Load()
        {
            // Nothing in the build takes a folder selection service through the container.
        }
    }
}
