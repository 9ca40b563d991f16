using System;
using System.IO;
using Microsoft.Win32;

namespace ZalriLio.SQLSourceControl.CommonUI.Merge;

/// <summary>
/// Looks for an installed program in the registry, on the PATH and on disk.
/// </summary>
internal class MergeToolFinder : IMergeToolFinder
{
    public string FindInstallationPathForLocalMachine(String registryKey, String registryValue)
    {
        return ReadValue(Registry.LocalMachine, registryKey, registryValue);
    }

    public string FindInstallationPathForCurrentUser(String registryKey, String registryValue)
    {
        return ReadValue(Registry.CurrentUser, registryKey, registryValue);
    }

    /// <summary>The full path of the program in the first PATH folder holding it, else null.</summary>
    public string CheckIfOnPath(string programName)
    {
        var path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
        foreach (var folder in path.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries))
        {
            var candidate = Path.Combine(folder.Trim(), programName);
            if (CheckFileExists(candidate))
                return candidate;
        }
        return null;
    }

    public bool CheckFileExists(String path)
    {
        return File.Exists(path);
    }

    static string ReadValue(RegistryKey root, string registryKey, string registryValue)
    {
        using (var key = root.OpenSubKey(registryKey))
            return key?.GetValue(registryValue) as string;
    }
}
