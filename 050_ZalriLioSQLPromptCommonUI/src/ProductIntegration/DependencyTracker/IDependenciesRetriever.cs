/*
 * Retrieves dependencies by connection string and object name, reporting through callbacks.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker {
    public interface IDependenciesRetriever {
        void GetDependencies(string connectionString, string objectName, Action<string> onSuccess, Action onError);
    }
}
