/*
 * Keeps SQL completion candidates in a prefix radix tree; each filter runs the tree's prefix
 * search, then keeps only candidates of the requested object type, with generic overloads casting
 * results to a narrower candidate type.
 */
using System.Linq;
using System.Collections.Generic;

using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Cache.CandidateCollections
{
	public class CandidateTrie<T> : PrefixRadixTreeDictionary<T>, ICandidateCollection<T>, ITrie<T>, ICandidateCollection where T : class, ICandidate 
	{
		public IEnumerable<T> Filter(string prefix, SqlPromptObjectType type, bool caseSensitive)
		{
			// Type filtering follows the prefix search, so every prefix match is visited even when
			// few share the type.
			return PrefixFind(prefix, caseSensitive).Where(x => x.ObjectType == type);
		}

		public CandidateTrie(bool isCaseSensitive) : base(isCaseSensitive)
		{
		}

		public CandidateTrie() { }

		public void Add<W>(string key, W value) where W : class, ICandidate
		{
			// The as-cast yields null when value is not a T.
			base.Add(key, value as T);
		}

		IEnumerable<T> ICandidateCollection<T>.Filter(string prefix, SqlPromptObjectType type)
		{
			return PrefixFind(prefix).Where(x => x.ObjectType == type);
		}

		public IEnumerable<W> Filter<W>(string prefix, SqlPromptObjectType type) where W : class, ICandidate
		{
			// Matches that are not a W come back as null entries rather than being dropped.
			return PrefixFind(prefix).Where(x => x.ObjectType == type).Select(x => x as W);
		}

		public IEnumerable<W> Filter<W>(string prefix, SqlPromptObjectType type, bool caseSensitive) where W : class, ICandidate
		{
			return PrefixFind(prefix, caseSensitive).Where(x => x.ObjectType == type).Select(x => x as W);
		}

		public W Find<W>(string name) where W : class, ICandidate
		{
			// Returns null both when nothing matches and when the match is not a W.
			return this.Find(name) as W;
		}

		~CandidateTrie()
		{
		}
	}
}
