/*
 * Fetches dependencies for a candidate, passing a string to onSuccess or calling onError.
 */
using System;

using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker {
    public interface IDependenciesProvider {
        void GetDependencies(ICandidate candidate, Action<string> onSuccess, Action onError);
    }
}
