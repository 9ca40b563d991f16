/*
 * Probes for an installation through a registry key and value under local machine or current user,
 * a program name on the path, and a file existence check. The string results are paths.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI.Merge;

internal interface IMergeToolFinder
{
    string FindInstallationPathForLocalMachine(String registryKey, String registryValue);
    string FindInstallationPathForCurrentUser(String registryKey, String registryValue);
    string CheckIfOnPath(string programName);
    bool CheckFileExists(String path);
}
