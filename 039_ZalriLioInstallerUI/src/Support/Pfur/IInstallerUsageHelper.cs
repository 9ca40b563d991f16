/*
 * Reports product and feature usage events, features optionally with a payload; owners dispose it.
 */
using System;

namespace ZalriLio.Installer.UI.Support.Pfur
{
    public interface IInstallerUsageHelper : IDisposable
    {
        void ReportProductUsage(InstallerUsageEventType installerUsageEventType);
        void ReportFeatureUsage(InstallerUsageEventType installerUsageEventType, object payload = null);
    }
}
