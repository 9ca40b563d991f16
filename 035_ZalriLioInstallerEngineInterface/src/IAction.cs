/*
 * Describes an install step: the kind of program it runs, its parameters, its text, and which exit
 * codes call for a reboot.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.InstallerEngine.Interfaces
{
    [Serializable]
    public enum ActionType
    {
        RunMsi,

        RunLocalExe,

        RunDownloadedExe,
        /// <summary>
        /// These three names are aliases for the first three values, not new members.
        /// </summary>
        InstallMsi = RunMsi,
        Executable = RunLocalExe,
        Batch = RunDownloadedExe
    }

    public interface IAction
    {
        List<int> ReturnCodesToReboot { get; }
        string Text { get; }
        ActionType Type { get; }
        string Parameters { get; }
    }
}
