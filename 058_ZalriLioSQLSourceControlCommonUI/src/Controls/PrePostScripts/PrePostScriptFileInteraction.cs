/*
 * Reads and writes script files by path, falling back to default text for a missing file.
 */
using System.IO;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.PrePostScripts
{
    public class PrePostScriptFileInteraction : IPrePostScriptFileInteraction
    {
        public void WriteContents(string filePath, string contents)
        {
            // Builds the parent folder tree first so a missing folder doesn't stop the write; an
            // existing file is overwritten.
            SettingsFiles.EnsureTreeExists(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, contents);
        }

        public string GetContentsOrDefault(string filePath, string defaultContents)
        {
            if (!File.Exists(filePath)) return defaultContents;
            return File.ReadAllText(filePath);
        }
    }
}
