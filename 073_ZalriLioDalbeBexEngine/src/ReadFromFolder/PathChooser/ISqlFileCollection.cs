/*
 * Exposes a project folder path together with a sequence of SQL files as FileInfo entries.
 */
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
    public interface ISqlFileCollection
    {
        string ProjectFolderPath { get; }
        IEnumerable<FileInfo> SqlFiles { get; }
    }
}
