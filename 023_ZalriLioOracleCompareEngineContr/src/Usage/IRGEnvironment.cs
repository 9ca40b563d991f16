using System.Collections.Generic;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    /// <summary>
    /// Facts about the running machine that decide and enrich telemetry.
    /// </summary>
    public interface IRGEnvironment
    {
        bool IsTelemetryEnabled { get; }
        bool IsDebugBuild { get; }
        bool IsInZalriLioDomain { get; }

        /// <summary>
        /// The not-necessarily globally unique machine identifier associated with this machine. It is not guaranteed unique, though unlikely to repeat
        /// </summary>
        string MachineName { get; }

        /// <summary>
        /// The operating system version, service pack version and bitness.
        /// </summary>
        string OSDescription { get; }

        /// <summary>
        /// The installed .Net framework versions.
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> InstalledDotNetVersions { get; }
    }
}
