/*
 * Declares a candidate collection that can also be split by SqlPromptObjectType, with name and
 * prefix lookups filtered by type.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public interface ICandidateMultiType<T> : ICandidateCollection where T : class, ICandidate
    {
        IEnumerable<T> Filter(string prefix, SqlPromptObjectType type);

        IEnumerable<T> Filter(string prefix, SqlPromptObjectType type, bool caseSensitive);

        void Add(string key, T value);

        T GetObject(string name, SqlPromptObjectType type);

        T GetObject(string name);

        /// <summary>
        /// Returns the typed sub-collection holding only candidates of the given object type.
        /// </summary>
        ICandidateCollection<T> this[SqlPromptObjectType type] { get; }
    }
}
