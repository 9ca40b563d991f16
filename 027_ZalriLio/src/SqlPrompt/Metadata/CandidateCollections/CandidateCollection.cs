/*
 * Stores metadata candidates twice: in a list that keeps insertion order, or a later sorted order,
 * for enumeration and filtering, and in a name-keyed dictionary for lookups. Add and Remove update
 * both. Find and the indexer read only the dictionary. Filter, AllCandidates and enumeration read
 * only the list, so Order changes enumeration order but not lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateCollections
{
    public class CandidateCollection<T> : ICandidateCollection<T> where T : class, ICandidate
    {
        /// <summary>
        /// Keyed by candidate name. A later Add with an equal name overwrites the dictionary entry,
        /// while the list keeps both candidates.
        /// </summary>
        private readonly Dictionary<string, T> m_Dictionary;
        private readonly List<ICandidate> m_List = new List<ICandidate>();

        /// <summary>
        /// Keys default to OrdinalIgnoreCase, so "Orders" and "orders" find the same candidate.
        /// Pass true for exact Ordinal matching.
        /// </summary>
        public CandidateCollection(bool isCaseSensitive = false)
        {
            m_Dictionary = new Dictionary<string, T>(isCaseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerable<ICandidate> Filter(string filter, SqlPromptObjectType type)
        {
            // This is deferred LINQ over the live list, so candidates added or removed before
            // enumeration show up in the result.
            var candidatesOfType = m_List.Where(dbObject => dbObject.ObjectType == type);

            return string.IsNullOrEmpty(filter) ? 
				candidatesOfType : candidatesOfType.Where(x => CamelCaseSupport.PartialMatch(x.Name, filter));    
        }

        public IEnumerable<ICandidate> AllCandidates()
        {
            return m_List;
        }

        public void Add(ICandidate candidate)
        {
            m_List.Add(candidate as T);

            m_Dictionary[candidate.Name] = candidate as T;
        }

        public void Remove(ICandidate candidate)
        {
            T oldValue;
            if (m_Dictionary.TryGetValue(candidate.Name, out oldValue))
            {
                m_List.Remove(oldValue);
                m_Dictionary.Remove(oldValue.Name);
            }
        }

        ICandidate ICandidateCollection.Find(string name)
        {
            return this[name];
        }

        public ICandidate Find(string name, SqlPromptObjectType type)
        {
            var candidate = this[name];
            return (candidate != null && candidate.ObjectType == type) ? candidate : null;
        }

        public T this[string key]
        {
            get
            {
                T value;
                // An unknown name gives null rather than throwing, which lets Find return null
                // too.
                return m_Dictionary.TryGetValue(key, out value) ? value : default(T);
            }
        }
        
        public void Order()
        {
            m_List.Sort((x, y) => StringComparer.CurrentCulture.Compare(x.Name, y.Name));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_List.Cast<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
