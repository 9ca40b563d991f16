using System.Diagnostics;

namespace ZalriLio.SQLSourceControl.CommonUI.Merge;

/// <summary>
/// Runs KDiff3 on the two files with "-o" naming the output; it exits with 0 once the user has
/// saved the merge.
/// </summary>
internal class KDiff3MergeTool : IMergeTool
{
    readonly string m_ExecutablePath;

    internal KDiff3MergeTool(string executablePath)
    {
        m_ExecutablePath = executablePath;
    }

    public int RunAndWaitForExit(string databaseFile, string transient, string outFile)
    {
        var arguments = string.Format("\"{0}\" \"{1}\" -o \"{2}\"", databaseFile, transient, outFile);
        using (var process = Process.Start(new ProcessStartInfo(m_ExecutablePath, arguments) { UseShellExecute = false }))
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
