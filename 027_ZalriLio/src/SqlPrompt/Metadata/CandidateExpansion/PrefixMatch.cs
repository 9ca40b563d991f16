/*
 * A search strategy that delegates to the collection's Filter, so the collection decides which
 * names count as matches.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateExpansion
{
    internal class PrefixMatch : ISearchStrategy
    {
        public IEnumerable<ICandidate> GetCandidates(ICandidateCollection collection, string filter, SqlPromptObjectType type)
        {
            return collection.Filter(filter, type);
        }
    }
}
