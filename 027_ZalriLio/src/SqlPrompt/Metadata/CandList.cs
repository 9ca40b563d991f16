/*
 * List<T> of candidates that also serves the ICandidate-typed ICandidateCollection operations:
 * adding untyped candidates, filtering by type and name, and lookup by name.
 */
using System.Collections.Generic;
using System.Linq;

using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata
{
	[System.Serializable]
	public class CandList<T> : List<T>, ICandidateCollection<T> where T : class, ICandidate
	{
		public CandList()
		{
		}

		public CandList(IEnumerable<T> candidates) : base(candidates) { }

		public static readonly CandList<T> Empty = new CandList<T>();

		public IEnumerable<ICandidate> AllCandidates()
		{
			return this.Cast<ICandidate>();
		}

		public void Add(ICandidate candidate)
		{
			// A candidate that is not a T is dropped without error.
			var typedCandidate = candidate as T;
			if(typedCandidate != null)
			{
				base.Add(typedCandidate);
			}
		}

		public IEnumerable<ICandidate> Filter(string filter, SqlPromptObjectType type)
		{
			// Lazy; yields in list order each candidate of the given type whose name contains the
			// filter, ignoring case, or camel-case matches it.
			foreach(var candidate in this)
			{
				if(candidate.ObjectType == type && CamelCaseSupport.PartialMatch(candidate.Name, filter))
				{
					yield return candidate;
				}
			}
		}

		public ICandidate Find(string name)
		{
			foreach(var root in this)
			{
				// Linear scan where the first case-insensitive name match wins.
				if(string.Equals(root.Name, name, System.StringComparison.OrdinalIgnoreCase))
				{
					return root;
				}
			}
			return null;
		}

		public T this[string key]
		{
			get
			{
				return Find(key) as T;
			}
		}

		public ICandidate Find(string name, SqlPromptObjectType type)
		{
			// Only the first name match is type-checked; if its type differs, null is returned
			// even when a later same-named candidate has the right type.
			var rv = Find(name);
			if(rv != null && rv.ObjectType == type)
			{
				return rv;
			}
			return null;
		}

		public void Order()
		{
		}

	}
}
