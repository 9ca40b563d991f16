/*
 * Returns the path of the dependency tracker executable.
 */
namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker {
    internal interface IDependencyTrackerLocator {
        string LocateExecutablePath();
    }
}
