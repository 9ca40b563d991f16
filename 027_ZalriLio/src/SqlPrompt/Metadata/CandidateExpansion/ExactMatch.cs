/*
 * A search strategy that yields at most one candidate: the one whose name equals the filter under
 * the collection's key comparison and whose type matches. The lookup runs only when the result is
 * enumerated.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;

namespace ZalriLio.SqlPrompt.Metadata.CandidateExpansion
{
    internal class ExactMatch : ISearchStrategy
    {
        public IEnumerable<ICandidate> GetCandidates(ICandidateCollection collection, string filter, SqlPromptObjectType type)
        {
            var candidate = collection.Find(filter, type);
            if (candidate != null)
            {
                yield return candidate;
            }
        }
    }
}
