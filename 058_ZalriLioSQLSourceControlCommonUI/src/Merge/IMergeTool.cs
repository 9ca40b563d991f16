/*
 * Runs a merge tool on three file paths, waits until it exits, and returns an int.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Merge;

internal interface IMergeTool
{
    int RunAndWaitForExit(string databaseFile, string transient, string outFile);
}
