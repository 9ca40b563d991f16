/*
 * Holds full-text stopwords as a sorted map from an integer language key to a set of words, and
 * can tell whether the set is derived from a separate system stoplist. When it is derived,
 * serialization stores only the additions and removals relative to that system list.
 * Deserialization rebuilds the set by copying the system list and then applying those changes. Add
 * and Remove clear the cached flag, so BasedOnSystemStoplist guesses it again from the current
 * contents on its next read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Collection of full text stopwords.
    /// </summary>
    public sealed class FullTextStopwords : IEnumerable<KeyValuePair<int, ICollection<string>>>
    {
        /// <summary>
        /// The SQL Server system stoplist.
        /// </summary>
        internal FullTextStopwords(FullTextStopwords systemStoplist)
        {
            if (m_FromSystemStoplist == null)
            {
                m_SystemStoplist = systemStoplist;
                // The flag is guessed here from the contents and the supplied system list, because
                // this constructor is given no explicit flag.
                m_FromSystemStoplist = GuessIfBasedOnSystemStoplist(m_SystemStoplist);
            }
        }

        /// <summary>
        /// The list of stopwords for a particular language.
        /// </summary>
        internal FullTextStopwords(bool fromSystemStoplist, FullTextStopwords systemStoplist)
        {
            m_FromSystemStoplist = fromSystemStoplist;
            if (fromSystemStoplist)
            {
                // When the set is derived, it starts as a full copy of the system list's words for
                // every language.
                CopyFrom(systemStoplist);
            }
            m_SystemStoplist = systemStoplist;
        }

        /// <summary>
        /// Creates a new stopword collection with a copy of the data from
        /// another collection.
        /// </summary>
        internal FullTextStopwords(IEnumerable<KeyValuePair<int, ICollection<string>>> copyFrom, bool fromSystemStoplist, FullTextStopwords systemStoplist)
        {
            m_FromSystemStoplist = fromSystemStoplist;
            CopyFrom(copyFrom);
            m_SystemStoplist = systemStoplist;
        }

        /// <summary>
        /// Used only by Empty: the instance is its own system stoplist and is marked as not derived
        /// from it.
        /// </summary>
        private FullTextStopwords()
        {
            m_FromSystemStoplist = false;
            m_SystemStoplist = this;
        }

        public static FullTextStopwords Empty()
        {
            return new FullTextStopwords();
        }

        /// <summary>
        /// Reads the serialized layout in the same order that Serialize writes it: a float version,
        /// the derived flag, then one or two language maps. The version value is read but not
        /// checked here.
        /// </summary>
        internal sealed class StopwordDataFromDeserialization
        {
            public readonly bool FromSystemStoplist;
            public readonly IDictionary<int, HashSet<string>> Additions;
            public readonly IDictionary<int, HashSet<string>> Removals;

            public StopwordDataFromDeserialization(NullableBinaryReader reader)
            {
                var version = reader.ReadSingle();
                FromSystemStoplist = reader.ReadBoolean();
                if (FromSystemStoplist)
                {
                    var numAdditions = reader.ReadInt32();
                    Additions = new Dictionary<int, HashSet<string>>(numAdditions);
                    for (int i = 0; i < numAdditions; i++)
                    {
                        var language = reader.ReadInt32();
                        var numWords = reader.ReadInt32();
                        var stopwords = new HashSet<string>();
                        Additions.Add(language, stopwords);
                        for (var j = 0; j < numWords; j++)
                        {
                            stopwords.Add(reader.ReadString());
                        }
                    }
                    // Removals exist only in the derived layout. In the other branch Removals
                    // stays null, and the consuming constructor reads it only when
                    // FromSystemStoplist is true.
                    var numRemovals = reader.ReadInt32();
                    Removals = new Dictionary<int, HashSet<string>>(numRemovals);
                    for (int i = 0; i < numRemovals; i++)
                    {
                        var language = reader.ReadInt32();
                        var numWords = reader.ReadInt32();
                        var stopwords = new HashSet<string>();
                        Removals.Add(language, stopwords);
                        for (var j = 0; j < numWords; j++)
                        {
                            stopwords.Add(reader.ReadString());
                        }
                    }
                }
                else
                {
                    var numAdditions = reader.ReadInt32();
                    Additions = new Dictionary<int, HashSet<string>>(numAdditions);
                    for (var i = 0; i < numAdditions; i++)
                    {
                        var language = reader.ReadInt32();
                        var numWords = reader.ReadInt32();
                        var stopwords = new HashSet<string>();
                        Additions.Add(language, stopwords);
                        for (var j = 0; j < numWords; j++)
                        {
                            stopwords.Add(reader.ReadString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The derived case rebuilds the set as the system list plus additions minus removals. Each
        /// Add or Remove call clears the flag set on the first line, so if there are any changes
        /// the flag is guessed again when it is next read.
        /// </summary>
        internal FullTextStopwords(StopwordDataFromDeserialization data, FullTextStopwords systemStoplist)
        {
            m_FromSystemStoplist = data.FromSystemStoplist;
            if (m_FromSystemStoplist.Value)
            {
                CopyFrom(systemStoplist);
                foreach (var addition in data.Additions)
                {
                    foreach (var stopword in addition.Value)
                    {
                        Add(addition.Key, stopword);
                    }
                }
                foreach (var removal in data.Removals)
                {
                    foreach (var stopword in removal.Value)
                    {
                        Remove(removal.Key, stopword);
                    }
                }
            }
            else
            {
                // The set is not derived, so the stored map is the whole set and is copied
                // language by language into new hash sets.
                foreach (var item in data.Additions)
                {
                    var language = item.Key;
                    var words = new HashSet<string>(item.Value);
                    m_Stopwords.Add(language, words);
                }
            }
            m_SystemStoplist = systemStoplist;
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            // The written version is 7; the reader consumes it with ReadSingle before the flag.
            writer.Write(7f);
            writer.Write(BasedOnSystemStoplist);
            if (BasedOnSystemStoplist)
            {
                // Additions are written before removals, matching the read order. GetRemovals is
                // the system list's words that are missing here.
                Serialize(GetAdditions(m_SystemStoplist), writer);
                Serialize(GetRemovals(m_SystemStoplist), writer);
            }
            else
            {
                Serialize(m_Stopwords, writer);
            }
        }

        /// <summary>
        /// Layout is the language count, then for each language its key, its word count and the
        /// words. For example, {1033: {"a","the"}} writes 1, 1033, 2, "a", "the".
        /// </summary>
        private static void Serialize(IDictionary<int, HashSet<string>> words, NullableBinaryWriter writer)
        {
            writer.Write(words.Count);
            foreach (var lang in words)
            {
                writer.Write(lang.Key);
                writer.Write(lang.Value.Count);
                foreach (var word in lang.Value)
                {
                    writer.Write(word);
                }
            }
        }

        /// <summary>
        /// The list of languages that the collection contains stopwords for.
        /// </summary>
        public ICollection<int> Languages => m_Stopwords.Keys;

        /// <summary>
        /// The total number of (pairs of) stopwords.
        /// </summary>
        public int TotalStopwords
        {
            // Sums the word counts over all languages. It is computed on every read, and the guess
            // routine calls it on both lists.
            get
            {
                var total = 0;
                foreach (var language in m_Stopwords)
                {
                    total += language.Value.Count;
                }
                return total;
            }
        }


        private readonly SortedDictionary<int, HashSet<string>> m_Stopwords = new SortedDictionary<int, HashSet<string>>();

        private bool? m_FromSystemStoplist;

        private readonly FullTextStopwords m_SystemStoplist;

        /// <summary>
        /// The cached flag is null after any Add or Remove, so the first read afterwards runs the
        /// guess and stores the result.
        /// </summary>
        internal bool BasedOnSystemStoplist
        {
            get
            {
                if (m_FromSystemStoplist == null)
                {
                    m_FromSystemStoplist = GuessIfBasedOnSystemStoplist(m_SystemStoplist);
                }
                return m_FromSystemStoplist.Value;
            }
        }

        /// <summary>
        /// Counts, per language, the words only here plus the words only in the system list. It
        /// then adds the words of system languages that are absent here. The set counts as derived
        /// when that total is at most 8000. For example, against 10000 system words, a set of 9000
        /// that are all system words differs by 1000 and returns true. A set of 4000 words fails
        /// early because 4000 times 2 is less than 10000.
        /// </summary>
        private bool GuessIfBasedOnSystemStoplist(FullTextStopwords systemStoplist)
        {
            var difference = 0;
            if (systemStoplist.TotalStopwords == 0)
            {
                return false;
            }
            if (TotalStopwords * 2 < systemStoplist.TotalStopwords)
            {
                return false;
            }
            foreach (var language in m_Stopwords)
            {
                var systemStopwords = systemStoplist.GetWordsInternal(language.Key);
                var stopwords = language.Value;
                if (systemStopwords != null)
                {
                    var common = stopwords.Intersect(systemStopwords).Count();
                    var additions = stopwords.Count - common;
                    var removals = systemStopwords.Count - common;
                    difference += additions + removals;
                }
                else
                {
                    difference += stopwords.Count;
                }
            }
            // Languages present only in the system list count in full, because every one of their
            // words would be a removal.
            foreach (var language in systemStoplist.InternalEnumerable)
            {
                if (!m_Stopwords.ContainsKey(language.Key))
                {
                    difference += language.Value.Count;
                }
            }
            return difference <= SYSTEM_STOPLIST_THRESHOLD;
        }

        private const int SYSTEM_STOPLIST_THRESHOLD = 8000;

        /// <summary>
        /// Gets the list of stopwords for a language, sorted ignoring case.
        /// </summary>
        public ICollection<string> this[int language]
        {
            // Returns a new read-only list sorted with a case-insensitive ordinal comparison, so
            // callers cannot change the stored set.
            get
            {
                HashSet<string> words;
                m_Stopwords.TryGetValue(language, out words);
                return new List<string>(words.OrderBy(w => w, StringComparer.OrdinalIgnoreCase)).AsReadOnly();
            }
        }

        internal HashSet<string> GetWordsInternal(int language)
        {
            HashSet<string> words;
            m_Stopwords.TryGetValue(language, out words);
            return words;
        }

        internal IEnumerable<KeyValuePair<int, HashSet<string>>> InternalEnumerable => m_Stopwords;

        /// <summary>
        /// Yields languages in ascending key order, because the map is a SortedDictionary. Each
        /// word list is a read-only copy in the hash set's own order.
        /// </summary>
        public IEnumerator<KeyValuePair<int, ICollection<string>>> GetEnumerator()
        {
            foreach (var language in m_Stopwords)
            {
                yield return new KeyValuePair<int, ICollection<string>>(language.Key, new List<string>(language.Value).AsReadOnly());
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Creates the language's set on first use. Clearing the flag forces a fresh guess, since
        /// the contents no longer match the cached answer.
        /// </summary>
        internal void Add(int lang, string stopword)
        {
            m_FromSystemStoplist = null;
            if (!m_Stopwords.ContainsKey(lang))
            {
                m_Stopwords.Add(lang, new HashSet<string>());
            }
            if (!m_Stopwords[lang].Contains(stopword))
            {
                m_Stopwords[lang].Add(stopword);
            }
        }

        internal void Remove(int lang, string stopword)
        {
            m_FromSystemStoplist = null;
            HashSet<string> words;
            m_Stopwords.TryGetValue(lang, out words);
            if (words == null) { return; }
            var removed = words.Remove(stopword);
            // A language whose last word is removed is dropped, so Languages lists only languages
            // that still have words.
            if (words.Count == 0)
            {
                m_Stopwords.Remove(lang);
            }
        }

        internal void RemoveAll(int lang)
        {
            m_Stopwords.Remove(lang);
        }

        internal void RemoveAll()
        {
            m_Stopwords.Clear();
        }

        /// <summary>
        /// Every caller runs this during construction into the empty map. SortedDictionary.Add
        /// throws if the source repeats a language key.
        /// </summary>
        private void CopyFrom(IEnumerable<KeyValuePair<int, ICollection<string>>> words)
        {
            foreach (var lang in words)
            {
                var language = lang.Key;
                var stopwords = new HashSet<string>();
                m_Stopwords.Add(language, stopwords);
                foreach (var stopword in lang.Value)
                {
                    stopwords.Add(stopword);
                }
            }
        }

        /// <summary>
        /// Languages that the other list also has keep only their unique words and are left out
        /// when none remain. A language that the other list lacks is added as this instance's own
        /// set, not as a copy.
        /// </summary>
        internal IDictionary<int, HashSet<string>> GetAdditions(FullTextStopwords other)
        {
            // Get all words in this collection that is not in the other one
            var words = new SortedDictionary<int, HashSet<string>>();
            foreach (var lang in m_Stopwords)
            {
                var stopwords = lang.Value;
                var otherList = other.GetWordsInternal(lang.Key);
                if (otherList != null)
                {
                    var unique = stopwords.Where(x => !otherList.Contains(x));
                    var unqiueSet = new HashSet<string>(unique);
                    if (unqiueSet.Count > 0)
                    {
                        words.Add(lang.Key, unqiueSet);
                    }
                }
                else
                {
                    words.Add(lang.Key, stopwords);
                }
            }
            return words;
        }

        internal IDictionary<int, HashSet<string>> GetRemovals(FullTextStopwords other)
        {
            // Removals are the other list's words that this one lacks, so the same comparison is
            // used with the two lists swapped.
            return other.GetAdditions(this);
        }
    }
}
