using System;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Core.Licensing
{
    /// <summary>
    /// The add-in's licence state as the commands and pop-ups see it; LicensingWrapper keeps it.
    /// </summary>
    public interface ILicensingStatus
    {
        event Action LicenseChanged;

        bool IsEnabled { get; }

        bool IsActivated { get; }

        Edition Edition { get; }
    }

    /// <summary>
    /// Features that a licence may or may not include.
    /// </summary>
    public enum LicenseFeature
    {
        CodeAnalysis,
        SqlDependencyTracker,
        Toolbelt
    }

    public interface ILicence
    {
        bool Enabled { get; }

        bool IsFeatureEnabled(LicenseFeature feature);
    }
}
