/*
 * Declares one way of choosing candidates of a given object type from a collection using a filter
 * string.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateExpansion
{
	internal interface ISearchStrategy
	{
		IEnumerable<ICandidate> GetCandidates(ICandidateCollection collection, string filter, SqlPromptObjectType type);
	}
}
