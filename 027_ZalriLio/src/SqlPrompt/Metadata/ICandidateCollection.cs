using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Metadata
{
    /// <summary>
    /// Provides greatly enhanced mechanisms for working with candidates than what <c><see cref="ITrie{T}"/></c>
    /// already provides; it specialises <c><see cref="ITrie{T}"/></c> via
    /// <c><see cref="ICandidateCollection"/></c>.
    /// <c><see cref="ICandidateCollection{T}"/></c> is used as the abstraction
    /// for representing the <see cref="IMetadata"/> model.
    /// </summary>
    /// <typeparam name="T"><c>ICandidateCollection{T}</c> where T is the type of element contained within the collection</typeparam>
    /// <seealso cref="ICandidateCollection{T}" />
    public interface ICandidateCollection<T> : ITrie<T>, ICandidateCollection where T : class, ICandidate
    {
        /// <summary>
        /// Gets the child branches whose keys match <paramref name="prefix" /> but are later in
        /// order than <paramref name="prefix" />. Ordering is based on the natural case-sensitive ordinal ordering
        /// of characters of the keys in the trie.
        /// 
        /// Also the implementation must be such that the enumerator for the collections returned, is safe, since the collection
        /// is expected to be published to the candidate controls and modified by the metadata engine.
        /// </summary>
        /// <param name="prefix">The prefix to filter by exact matching.</param>
        /// <param name="type">The type of object kind to filter by, or All for unrestricted.</param>
        IEnumerable<T> Filter(string prefix, SqlPromptObjectType type);

        /// <summary>
        /// Adds caseSensitive to choose whether prefix is matched case-sensitively. As the
        /// non-generic overload documents, matching is exact in both modes, and the returned
        /// enumerators must stay usable while the metadata engine modifies the collection.
        /// </summary>
        IEnumerable<T> Filter(string prefix, SqlPromptObjectType type, bool caseSensitive);
    }
}
