/*
 * File access for pre/post scripts. WriteContents stores text at a path, and GetContentsOrDefault
 * returns file text or the default the caller supplies.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls.PrePostScripts;

public interface IPrePostScriptFileInteraction
{
    void WriteContents(string filePath, string contents);

    string GetContentsOrDefault(string filePath, string defaultContents);
}
