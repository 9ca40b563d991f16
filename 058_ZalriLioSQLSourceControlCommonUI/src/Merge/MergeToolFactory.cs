using System.IO;

namespace ZalriLio.SQLSourceControl.CommonUI.Merge;

/// <summary>
/// Finds KDiff3, a two-way merge tool that saves the merge to a named file: first through the
/// install folder its installer records (machine-wide, then per user), then on the PATH.
/// </summary>
internal class MergeToolFactory : IMergeToolFactory
{
    const string c_RegistryKey = @"SOFTWARE\KDiff3";

    readonly IMergeToolFinder m_MergeToolFinder;

    internal MergeToolFactory(IMergeToolFinder mergeToolFinder)
    {
        m_MergeToolFinder = mergeToolFinder;
    }

    /// <summary>Null when the tool is nowhere to be found.</summary>
    public IMergeTool GetMergeTool()
    {
        foreach (var folder in new[]
                 {
                     m_MergeToolFinder.FindInstallationPathForLocalMachine(c_RegistryKey, string.Empty),
                     m_MergeToolFinder.FindInstallationPathForCurrentUser(c_RegistryKey, string.Empty)
                 })
        {
            if (folder != null && m_MergeToolFinder.CheckFileExists(Path.Combine(folder, "kdiff3.exe")))
                return new KDiff3MergeTool(Path.Combine(folder, "kdiff3.exe"));
        }
        var onPath = m_MergeToolFinder.CheckIfOnPath("kdiff3.exe") ?? m_MergeToolFinder.CheckIfOnPath("kdiff3");
        return onPath == null ? null : new KDiff3MergeTool(onPath);
    }
}
