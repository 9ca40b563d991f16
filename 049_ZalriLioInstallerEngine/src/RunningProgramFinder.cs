using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Product;
using ZalriLio.InstallerEngine.PathUtils;

namespace ZalriLio.InstallerEngine
{
    /// <summary>
    /// Finds the running processes that stand in the way of the requested installs. Only the
    /// conflicts of requested products count, and a feature's conflicts only when that feature is
    /// requested. A process is in the way when its program file lies in one of the product's
    /// folders, or its file name is one of the affected programs; the programs not to check are
    /// left alone. Each process is listed once, with every conflicting file it has.
    /// </summary>
    public static class RunningProgramFinder
    {
        private static readonly ILog s_Log = LogManager.GetLogger("RunningProgramFinder");

        public static IEnumerable<RunningProgram> FindProgramsRunning(IEnumerable<PotentialConflicts> potentialConflicts, IEnumerable<IRequestedInstall> requestedInstalls)
        {
            var requested = requestedInstalls.ToList();
            var conflicts = potentialConflicts.Where(c => requested.Any(r =>
                r.Product.ProductIdentifier is IEquatable<IProductIdentifier> id && id.Equals(c.ProductIdentifier)
                && (c.Feature == null || (r.InstallOptions?.Features ?? Enumerable.Empty<string>()).Contains(c.Feature)))).ToList();

            var folders = conflicts.SelectMany(c => c.FolderPaths).Where(f => !string.IsNullOrEmpty(f)).Distinct(PathComparison.Comparer).ToList();
            var programs = new HashSet<string>(conflicts.SelectMany(c => c.AffectedPrograms), StringComparer.OrdinalIgnoreCase);
            var notToCheck = new HashSet<string>(conflicts.SelectMany(c => c.ProgramsNotToCheck), StringComparer.OrdinalIgnoreCase);

            var running = new List<RunningProgram>();
            foreach (var process in Process.GetProcesses())
            {
                string fileName;
                try
                {
                    fileName = process.MainModule?.FileName;
                }
                catch (Exception e)
                {
                    s_Log.Debug("Cannot read the program of process " + process.Id + ": " + e.Message);
                    continue;
                }

                if (string.IsNullOrEmpty(fileName) || notToCheck.Contains(Path.GetFileName(fileName)))
                {
                    continue;
                }

                if (programs.Contains(Path.GetFileName(fileName)) || folders.Any(f => IsInFolder(fileName, f)))
                {
                    RunningProgram.AddProgramRunning(running, null, process, fileName);
                }
            }

            return running;
        }

        private static bool IsInFolder(string fileName, string folder)
        {
            var directory = Path.GetDirectoryName(fileName);
            while (!string.IsNullOrEmpty(directory))
            {
                if (PathComparison.Comparer.Equals(directory, folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)))
                {
                    return true;
                }
                directory = Path.GetDirectoryName(directory);
            }
            return false;
        }
    }
}
