using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl
{
    /// <summary>
    /// The folder names of a scripts folder, as the comparison engine writes and reads it.
    /// </summary>
    public static class CompareScriptFolderStructure
    {
        public static string DataFilesFolder => FolderChooser.GetDefaultFolder(ObjectType.Data);
    }
}
