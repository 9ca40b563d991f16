/*
 * Reports whether dependencies can be fetched for a candidate.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker {
    public interface IDependenciesAvailabilityChecker {
        bool CanGetDependencies(ICandidate candidate);
    }
}
