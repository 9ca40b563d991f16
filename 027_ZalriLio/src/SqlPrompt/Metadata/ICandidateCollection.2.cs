using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Metadata
{
    /// <summary>
    /// The tree data structure is used to rapidly filter lists of items.
    /// Subtrees are filtered by filtering the root nodes.
    /// 
    /// This enables each output control to display a subtree of <see cref="IMetadata"/>,
    /// filterable and expand-able on demand. Because there are lots of items at each level,
    /// these filtered lists can be large.
    /// 
    /// This is analogous to java.util.SortedMap's interface.
    /// </summary>
    /// <seealso cref="ICandidateCollection{T}" />
    public interface ICandidateCollection
    {
        /// <summary>
        /// Adds a candidate to this collection for when it is relevant.
        /// This method from <c><see cref="System.Collections.Generic.SortedDictionary{TKey, TValue}"/></c> could no longer be used b/c we needed to index the same non unique base
        /// name against different key values e.g to include owner and ancestors on lookup as separate unique items, hence providing a non unique key forced use of this method.
        /// </summary>
        void Add<W>(string key, W value) where W : class, ICandidate;

        /// <summary>
        /// Gets the child branches whose keys match <paramref name="prefix" /> but are later in
        /// order than <paramref name="prefix" />. Ordering is based on the natural case-insensitive ordinal ordering
        /// of characters of the keys in the trie.
        /// 
        /// Also the implementation must be such that the enumerator for the collections returned, is safe, since the collection
        /// is expected to be published to the candidate controls and modified by the metadata engine.
        /// </summary>
        /// <param name="prefix">The prefix to filter by exact matching.</param>
        /// <param name="type">The type of object kind to filter by, or All for unrestricted.</param>
        IEnumerable<W> Filter<W>(string prefix, SqlPromptObjectType type) where W : class, ICandidate;

        /// <summary>
        /// Gets the child branches whose keys match <paramref name="prefix" /> but are later in
        /// order than <paramref name="prefix" />. Ordering is based on the natural ordinal ordering
        /// of characters of the keys in the trie.
        /// 
        /// Also the implementation must be such that the enumerator for the collections returned, is safe, since the collection
        /// is expected to be published to the candidate controls and modified by the metadata engine.
        /// </summary>
        /// <param name="prefix">The prefix to filter by exact matching.</param>
        /// <param name="type">The type of object kind to filter by, or All for unrestricted.</param>
        /// <param name="caseSensitive">Whether to match <paramref name="prefix" /> case-sensitively. Note that matching is always exact.</param>
        IEnumerable<W> Filter<W>(string prefix, SqlPromptObjectType type, bool caseSensitive) where W : class, ICandidate;

        /// <summary>
        /// Returns a candidate stored in this tree, given an exact (case-insensitive, includes quoting) name.
        /// </summary>
        /// <param name="name">The name to filter on.</param>
        /// <returns>The value associated with <paramref name="name" /> if stored in this trie, otherwise <b>null</b></returns>
        W Find<W>(string name) where W : class, ICandidate;

        /// <summary>
        /// Once the user has typed in to being underneath a given node, <see cref="ICandidateCollection.DefaultChild"/> is the
        /// node the user intends to type a a dot and then their member name. For example, in the metadata
        /// Trie, <c>mMetaData.DefaultChild</c> is the server Candidate for the connection,
        /// and thus <c>foo.ServerCandidateNameForThisConnection.dbo.authors</c> is denoted by
        /// <c>mMetaData.DefaultChild.DefaultChild.Filter(&quot;authors&quot;)</c>.
        /// </summary>
        /// <value>
        /// The lowest default child.
        /// May be <c>null</c> when <see cref="IHasDefaultChild.IsDefault" /> holds true for this node, or for nodes that are never
        /// modelled as <see cref="IMetadata.ResolveObject" /> result's.
        /// </value>
        /// <remarks>
        /// This is the Candidate Collection / Trie version of <see cref="ZalriLio.SqlPrompt.Metadata.Candidates.IHasDefaultChild.DefaultChild" />
        /// </remarks>
        /// <seealso cref="IHasDefaultChild.IsDefault" />
        ICandidate DefaultChild { get; }
    }
}
