using System;
using ZalriLio.Profiler.Base;

namespace ZalriLio.Profiler.IISSupport
{
    /// <summary>
    /// Represents information about a version of IIS and whether it should be considered
    /// active or usable in any form.
    /// </summary>
    public interface IIisVersionInfo : ICloneable
    {
        /// <summary>
        /// Gets the IIS version number.
        /// </summary>
        IisVersionNumber VersionNumber { get; }
        /// <summary>
        /// Indicates whether or not the IIS version is running
        /// in a legacy compatibility mode.
        /// </summary>
        bool LegacyCompatibilityMode { get; }

        /// <summary>
        /// Indicates whether or not this IIS version was autodetected via the registry.
        /// </summary>
        bool IsAutoDetected { get; }
        /// <summary>
        /// Indicates whether or not this IIS version was verified by the profiler.
        /// </summary>
        bool IsVerified { get; }
        /// <summary>
        /// Indicates whether or not IIS profiling is enabled for this
        /// IIS version.  If this is false, no web profiling will be done
        /// for this version of IIS.
        /// </summary>
        TriState IsEnabled { get; }
    }
}
