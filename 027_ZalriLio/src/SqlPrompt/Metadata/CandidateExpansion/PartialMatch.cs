/*
 * A search strategy that hands the filter straight to the collection's Filter, so both the
 * matching rule and the empty-filter behavior come from the collection.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateExpansion
{
    internal class PartialMatch : ISearchStrategy
    {   
        public IEnumerable<ICandidate> GetCandidates(ICandidateCollection collection, string filter, SqlPromptObjectType type)
        {
            return collection.Filter(filter, type);
        }
    }
}
