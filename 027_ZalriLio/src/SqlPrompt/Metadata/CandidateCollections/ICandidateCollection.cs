/*
 * Declares the lookup, filtering, enumeration, adding and ordering operations of a candidate
 * collection, plus a typed variant that is also enumerable and indexed by string key.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateCollections
{
	public interface ICandidateCollection
	{
		ICandidate Find(string name);
		ICandidate Find(string name, SqlPromptObjectType type);

		IEnumerable<ICandidate> Filter(string filter, SqlPromptObjectType type);

		IEnumerable<ICandidate> AllCandidates();

		void Add(ICandidate candidate);
		
		void Order();
	}

	public interface ICandidateCollection<T> : IEnumerable<T>, ICandidateCollection
		where T : class, ICandidate
	{
		T this[string key] { get; }
	}
}
