/*
 * Picks the FileInfo for scripting one object into a folder, using a name prefix and a
 * string-keyed set of synchronization actions; the extension defaults to ".sql".
 */
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
    public interface IFileNameGenerator
    {
        FileInfo GetFileNameForObjectToScript(string folderPath, IDatabaseObject obj, string objectPrefix, IDictionary<string, ScriptSynchronizationAction> actionsCollection, string dotExtension = ".sql");
    }
}
