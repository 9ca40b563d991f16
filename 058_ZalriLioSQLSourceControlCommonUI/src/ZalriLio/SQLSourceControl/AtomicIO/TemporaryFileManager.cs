using ZalriLio.SQLSourceControl.Engine.Utils.IO;

namespace ZalriLio.SQLSourceControl.AtomicIO
{
    /// <summary>
    /// 073's TemporaryFileManager (files under the engine's temporary folder, deleted on dispose),
    /// bound as the add-in's one ITemporaryFileManager.
    /// </summary>
    public class TemporaryFileManager : ZalriLio.DalbeBex.Engine.IO.TemporaryFileManager, ITemporaryFileManager
    {
    }
}
