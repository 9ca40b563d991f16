/*
 * Sorts candidates into one collection per object type, taking the type from each candidate's own
 * ObjectType and creating a trie for it on first add. Lookups pick that type's collection, run a
 * prefix or exact search in it, and then recheck the name with an invariant, case-insensitive
 * compare. The generic W overloads reuse these paths and convert results with `as`. Clear swaps in
 * an empty dictionary, so later adds start with fresh tries.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.CandidateCollections
{
    public class CandidateCollectionMultiType<T> : ICandidateMultiType<T>, ICandidateCollection where T : class, ICandidate
    {
        /// <summary>
        /// Entries are created only in Add, so a type never added has no entry, and lookups for it
        /// yield nothing or null.
        /// </summary>
        private IDictionary<SqlPromptObjectType, ICandidateCollection<T>> dictionary;
        /// <summary>
        /// This value is passed to each trie when Add creates it, and it fixes that trie's case
        /// handling.
        /// </summary>
        private readonly bool caseSensitive;

        public CandidateCollectionMultiType(bool isCaseSensitive)
        {
            dictionary = new Dictionary<SqlPromptObjectType, ICandidateCollection<T>>();
            caseSensitive = isCaseSensitive;
        }


        /// <summary>
        /// Enumeration is lazy, so the search runs only when the caller iterates, and it yields
        /// nothing for a type with no collection.
        /// </summary>
        public IEnumerable<T> Filter(string prefix, SqlPromptObjectType type)
        {
            ICandidateCollection<T> dictForTypeRequested;

            if (dictionary.TryGetValue(type, out dictForTypeRequested))
                foreach (T s in dictForTypeRequested.PrefixFind(prefix))
                    yield return s;
        }

        /// <summary>
        /// The parameter shadows the field, so the caller's flag, not the one given to the
        /// constructor, goes to PrefixFind.
        /// </summary>
        public IEnumerable<T> Filter(string prefix, SqlPromptObjectType type, bool caseSensitive)
        {
			ICandidateCollection<T> dictForTypeRequested;

			if (dictionary.TryGetValue(type, out dictForTypeRequested))
                foreach (T s in dictForTypeRequested.PrefixFind(prefix, caseSensitive))
					yield return s;
        }

        public bool ContainsKey(string key)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The bucket comes from value.ObjectType, not from key, so a table and a view added under
        /// the same key land in two separate tries.
        /// </summary>
        public void Add(string key, T value)
        {
            if (!dictionary.ContainsKey(value.ObjectType))
                dictionary.Add(value.ObjectType, new CandidateTrie<T>(caseSensitive));

            dictionary[value.ObjectType].Add(key, value);
        }

        public bool TryGetValue(string key, out T value)
        {
            throw new NotImplementedException();
        }

        public T this[string key]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public IEnumerable<T> Values
        {
            get { throw new NotImplementedException(); }
        }

        public int Count
        {
            get { throw new NotImplementedException(); }
        }

        public T Find(string key)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<T> PrefixFind(string keyPrefix)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<T> PrefixFind(string keyPrefix, bool caseSensitive)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Tries created before the call are dropped with the old dictionary, and new ones take the
        /// current caseSensitive field.
        /// </summary>
        public void Clear()
        {
            dictionary = null;
            dictionary = new Dictionary<SqlPromptObjectType, ICandidateCollection<T>>();
        }

        /// <summary>
        /// Returns null when the type has no collection, when Find returns null, or when the found
        /// name differs from the requested name, ignoring case.
        /// </summary>
        public T GetObject(string name, SqlPromptObjectType type)
        {
            ICandidateCollection<T> collectionForType = null;
            if (dictionary.TryGetValue(type, out collectionForType))
            {
                T obj = collectionForType.Find(name);
                if (obj != null && string.Compare(obj.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return obj;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Types are tried in the dictionary's key order, and the first match is returned, so a
        /// name present under two types resolves to whichever is enumerated first.
        /// </summary>
        public T GetObject(string name)
        {
            foreach (SqlPromptObjectType type in dictionary.Keys)
            {
                ICandidateCollection<T> collectionForType = null;
                // The type comes from Keys, so this lookup succeeds on every pass.
                if (dictionary.TryGetValue(type, out collectionForType))
                {
                    T obj = collectionForType.Find(name);
                    if (obj != null && string.Compare(obj.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return obj;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// TryGetValue leaves the out value null for an absent type, so the indexer returns null
        /// rather than throwing.
        /// </summary>
        public ICandidateCollection<T> this[SqlPromptObjectType type]
        {
            get
            {
                ICandidateCollection<T> collectionForType;
                dictionary.TryGetValue(type, out collectionForType);
                return collectionForType;
            }
        }

        /// <summary>
        /// The prefix step uses the single-argument PrefixFind, so it runs under the trie's own
        /// case setting.
        /// </summary>
        public bool Exists(string name, SqlPromptObjectType type)
        {
            ICandidateCollection<T> candidateCollectionForType = null;
            if (dictionary.TryGetValue(type, out candidateCollectionForType))
            {
                // The prefix search is followed by a case-insensitive name check, so "Ord" does not
                // count as existing when only "Orders" was added.
                // The method returns on the first matching candidate.
                foreach (T obj in candidateCollectionForType.PrefixFind(name))
                {
                    if (string.Compare(obj.Name, name, StringComparison.InvariantCultureIgnoreCase) != 0)
                        continue;
                    IDbObject dbObject = (IDbObject)obj;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The value is converted with `as` before it reaches Add, which reads its ObjectType to
        /// choose the bucket.
        /// </summary>
        public void Add<W>(string key, W value) where W : class, ICandidate
        {
            Add(key, value as T);
        }

        /// <summary>
        /// A candidate that is not a W is yielded as null, not skipped, so callers should expect
        /// null items.
        /// </summary>
        public IEnumerable<W> Filter<W>(string prefix, SqlPromptObjectType type) where W : class, ICandidate
        {
            foreach (T candidate in Filter(prefix, type))
            {
                yield return candidate as W;
            }
        }

        public IEnumerable<W> Filter<W>(string prefix, SqlPromptObjectType type, bool caseSensitive) where W : class, ICandidate
        {
            foreach (T candidate in Filter(prefix, type, caseSensitive))
            {
                yield return candidate as W;
            }
        }

        /// <summary>
        /// Searches every type through GetObject(name), and returns null both when nothing matches
        /// and when the match is not a W.
        /// </summary>
        public W Find<W>(string name) where W : class, ICandidate
        {
            return GetObject(name) as W;
        }

        public ICandidate DefaultChild
        {
            get { throw new NotImplementedException(); }
        }
    }
}
