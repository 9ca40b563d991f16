/*
 * Decides whether to warn that the dependency tracker is not installed.
 */
namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker {
    public interface ILicensedFeatureWarningChecker {
        bool ShouldShowDependencyTrackerNotInstalledWarning();
    }
}
