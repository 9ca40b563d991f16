/*
 * Reads environment facts for telemetry from process environment variables, the machine, the
 * runtime and the .NET install folder. One shared Instance exposes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public class RGEnvironment : IRGEnvironment
    {
        public static IRGEnvironment Instance { get; } = new RGEnvironment();

        public bool IsTelemetryEnabled
        {
            // Telemetry stays on unless the disable variable is defined; defining it with any
            // value turns telemetry off.
            get { return Environment.GetEnvironmentVariable("ZALRILIO_DISABLE_TELEMETRY") == null; }
        }

        public bool IsInZalriLioDomain
        {
            get { return Environment.GetEnvironmentVariable("RGDOMAIN") != null; }
        }

        public string MachineName
        {
            get { return Environment.MachineName; }
        }

        public bool IsDebugBuild
        {
            // Always false in this class, so only the domain flag suppresses exception reports and
            // turns on developer mode.
            get { return false; }
        }

        public string OSDescription
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public IEnumerable<KeyValuePair<string, string>> InstalledDotNetVersions => GetInstalledDotNetVersions();

        /// <summary>
        /// Lazy: the folders are read only when the sequence is enumerated, and a missing
        /// dotnet\shared folder throws DirectoryNotFoundException at that point. Each framework
        /// folder yields one pair per version subfolder. The key is the framework folder's name and
        /// the value is the version subfolder's full path.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetInstalledDotNetVersions()
        {
            var location = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "dotnet", "shared");
            foreach (var directory in Directory.EnumerateDirectories(location))
            foreach (var versionDirectory in Directory.EnumerateDirectories(directory))
                yield return new KeyValuePair<string, string>(Path.GetFileName(directory) ?? "", versionDirectory);
        }
    }
}
