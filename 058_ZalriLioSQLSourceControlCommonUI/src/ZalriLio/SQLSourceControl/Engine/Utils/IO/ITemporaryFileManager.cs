namespace ZalriLio.SQLSourceControl.Engine.Utils.IO
{
    /// <summary>
    /// The engine's temporary files and folders (073's ITemporaryFileManager), under the name the
    /// add-in's bindings and migration-script generator use.
    /// </summary>
    public interface ITemporaryFileManager : ZalriLio.DalbeBex.Engine.IO.ITemporaryFileManager
    {
    }
}
