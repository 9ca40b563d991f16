/*
 * Binds file-system abstractions to their implementations. Each is created per request except
 * TemporaryFileManager, which is a singleton so every consumer shares one instance.
 */
using ZalriLio.SQLSourceControl.AtomicIO;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    internal class FileSystemModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IFileSystemHelper>().To<FileSystemHelper>();
            Bind<IFileSystem>().To<FileSystem>();
            Bind<IPathRelativizer>().To<PathRelativizer>();
            Bind<IDirectoryHandler>().To<DirectoryHandler>();
            Bind<ITemporaryFileManager>().To<TemporaryFileManager>().InSingletonScope();
        }
    }
}
