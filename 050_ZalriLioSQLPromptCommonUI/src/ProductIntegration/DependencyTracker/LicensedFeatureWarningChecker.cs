/*
 * Tells when to warn that the dependency tracker is not installed. It does so only when the
 * licence enables the feature but the executable cannot be located, which is the one case where a
 * licensed user is denied dependency tracking before any candidate is examined.
 */
using ZalriLio.SqlPrompt.Core.Licensing;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    internal sealed class LicensedFeatureWarningChecker : ILicensedFeatureWarningChecker
    {
        private readonly IDependencyTrackerLocator _dependencyTrackerLocator;
        private readonly ILicence _licence;

        public LicensedFeatureWarningChecker(IDependencyTrackerLocator dependencyTrackerLocator, ILicence licence)
        {
            _dependencyTrackerLocator = dependencyTrackerLocator;
            _licence = licence;
        }

        public bool ShouldShowDependencyTrackerNotInstalledWarning()
        {
            return _licence.IsFeatureEnabled(LicenseFeature.SqlDependencyTracker) &&
                string.IsNullOrEmpty(_dependencyTrackerLocator.LocateExecutablePath());
        }
    }
}
