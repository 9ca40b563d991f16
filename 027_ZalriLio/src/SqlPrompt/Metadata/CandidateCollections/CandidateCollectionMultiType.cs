using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateCollections
{
	/// <summary>
	/// CandidateCollection that can store possible candidates of any type
	/// </summary>
	public class CandidateCollectionMultiType : ICandidateCollection
	{
		private readonly IDictionary<SqlPromptObjectType, CandidateCollection<ICandidate>> m_Objects;

		public bool IsCaseSensitive { get; }

		/// <summary>
		/// Initialises a new instance of the <see cref="CandidateCollectionMultiType"/> class.
		/// </summary>
		/// <param name="isCaseSensitive">True if the collection is case sensitive.</param>
		public CandidateCollectionMultiType(bool isCaseSensitive)
		{
			IsCaseSensitive = isCaseSensitive;
			m_Objects = new Dictionary<SqlPromptObjectType, CandidateCollection<ICandidate>>();
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="CandidateCollectionMultiType"/> class.
		/// </summary>
		/// <param name="candidates">The candidates to add to the collection</param>
		/// <param name="isCaseSensitive">Whether the collection should be case sensitive</param>
		public CandidateCollectionMultiType(IEnumerable<ICandidate> candidates, bool isCaseSensitive) : this(isCaseSensitive)
		{
			AddRange(candidates);
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="CandidateCollectionMultiType"/> class.
		/// </summary>
		/// <param name="candidates">The candidates to add to the collection</param>
		public CandidateCollectionMultiType(CandidateCollectionMultiType candidates) : this(candidates.AllCandidates(), candidates.IsCaseSensitive)
		{ }
		
		/// <summary>
		/// Adds the given range of <see cref="ICandidate"/>s to the collection
		/// </summary>
		public void AddRange<TCandidate>(IEnumerable<TCandidate> candidates)
			where TCandidate : ICandidate
		{
			foreach (var candidate in candidates)
				Add(candidate);
		}

		/// <summary>
		/// Gets all of the candidates in the collection that start with the given filter
		/// </summary>
		/// <param name="filter">The first set of characters to match in the collection</param>
		/// <param name="type">The type of candidates to return.</param>
		public IEnumerable<ICandidate> Filter(string filter, SqlPromptObjectType type)
		{
			CandidateCollection<ICandidate> column;
			// An unknown type yields an empty sequence rather than null.
			return m_Objects.TryGetValue(type, out column) ? column.Filter(filter, type) : Enumerable.Empty<ICandidate>();
		}

		/// <summary>
		/// Adds the given candidate to the correct sub-collection.
		/// </summary>
		/// <param name="candidate">The candidate to add</param>
		public void Add(ICandidate candidate)
		{
			if (!m_Objects.ContainsKey(candidate.ObjectType))
			{
				// Data type names always match without regard to case, even when the collection is
				// case sensitive.
				if (candidate.ObjectType == SqlPromptObjectType.DataType || 
					candidate.ObjectType == SqlPromptObjectType.ClrDataType)
				{
					m_Objects.Add(candidate.ObjectType, new CandidateCollection<ICandidate>(false));
				}
				else if (candidate.ObjectType == SqlPromptObjectType.Transaction)
				{
					// Transaction names always match with regard to case, whatever the
					// collection's own setting.
					m_Objects.Add(candidate.ObjectType, new CandidateCollection<ICandidate>(true));
				}
				else
				{
					// Every other type follows the setting passed to the constructor.
					m_Objects.Add(candidate.ObjectType, new CandidateCollection<ICandidate>(IsCaseSensitive));
				}
			}
			// Adding a candidate always goes to the sub-collection for its own ObjectType, so a
			// lookup by a different type never finds it.
			m_Objects[candidate.ObjectType].Add(candidate);
		}

		/// <summary>
		/// Searches the collection for a specific candidate based on its name.
		/// </summary>
		/// <param name="name">The name of the candidate to search for</param>
		/// <returns>The candidate if found, otherwise null.</returns>
		public ICandidate Find(string name)
		{
			// Sub-collections are searched in dictionary order, so when two types share a name,
			// which one is returned is not fixed.
			return m_Objects.Values.Select(collection => collection[name]).FirstOrDefault(x => x != null);
		}

		/// <summary>
		/// Searches the collection for a specific candidate based on a name and type
		/// </summary>
		public ICandidate Find(string name, SqlPromptObjectType type)
		{
			CandidateCollection<ICandidate> column;
			// Returns null when no candidate of this type was ever added.
			return m_Objects.TryGetValue(type, out column) ? column.Find(name, type) : null;
		}

		/// <summary>
		/// Orders each of the sub-collections.
		/// </summary>
		public void Order()
		{
			foreach (var column in m_Objects)
				column.Value.Order();
		}

		/// <summary>
		/// Gets all of the candidates in the collection, including candidates in subcollections.
		/// </summary>
		public IEnumerable<ICandidate> AllCandidates()
		{
			// Sequences are built lazily from the live sub-collections, so changing the collection
			// while enumerating can fail.
			return m_Objects.Values.SelectMany(x => x.AllCandidates());
		}

		/// <summary>
		/// Removes the given candidate from the collection.
		/// </summary>
		/// <param name="candidate">The candidate to remove</param>
		public void Remove(ICandidate candidate)
		{
			CandidateCollection<ICandidate> collection;
			// Removing a candidate whose type was never added does nothing.
			if (m_Objects.TryGetValue(candidate.ObjectType, out collection))
				collection.Remove(candidate);
		}
	}

	/// <summary>
	/// An empty filter returns every candidate of a type, which is how these helpers list a type in
	/// full.
	/// </summary>
	public static class CandidateCollectionExtensionMethods
	{
		/// <summary>
		/// Returns a strongly typed enumerable from an <see cref="ICandidateCollection"/>
		/// </summary>
		/// <typeparam name="T">The type of candidate to return</typeparam>
		/// <param name="collection">The collection to create the enumerable from</param>
		/// <param name="type">The type of candidate to find.</param>
		/// <returns>An enumerable of candidates that match the given <see cref="SqlPromptObjectType"/>.</returns>
		public static IEnumerable<T> Get<T>(this ICandidateCollection collection, SqlPromptObjectType type) where T : ICandidate
		{
			// Cast throws when a candidate of this type does not implement T.
			return collection.Filter(string.Empty, type).Cast<T>();
		}

		/// <summary>
		/// Returns a strongly typed enumerable from a <see cref="ICandidateCollection"/> of all of the given <see cref="SqlPromptObjectType"/>s
		/// </summary>
		/// <typeparam name="TCandidate">The type of candidate to return</typeparam>
		/// <param name="collection">The collection to create the enumerable from</param>
		/// <param name="types">A list of types to search against</param>
		/// <returns>An enumerable of candidates that match the given <see cref="SqlPromptObjectType"/>.</returns>
		public static IEnumerable<TCandidate> Get<TCandidate>(this ICandidateCollection collection, params SqlPromptObjectType[] types) where TCandidate : ICandidate
		{
			// With no types given, the result is empty. Union drops duplicates by ICandidate
			// equality.
			IEnumerable<TCandidate> result = Enumerable.Empty<TCandidate>();
			foreach (var type in types)
				result = result.Union(collection.Filter(string.Empty, type).Cast<TCandidate>());
			return result;
		}
	}
}
