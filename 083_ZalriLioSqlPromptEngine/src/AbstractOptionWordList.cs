/*
 * Keeps a sorted list of distinct words, compared case-insensitively under the current UI culture.
 * A List holds the order, and a dictionary built with the same rule answers membership. Subclasses
 * name the XML elements and supply the default words. A list can start empty, filled with
 * defaults, copied from another list or read from XML, and ToXml writes the same shape the XML
 * constructor reads back. Changes and lookups share one lock, and enumeration hands out a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;
using System.Xml;
using System.Xml.Serialization;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine
{
    public abstract class AbstractOptionWordList : IXmlSpitter, Metadata.Utils.IXmlSpitter, IEnumerable<string>
    {
        private readonly object _lock = new object();

        private List<string> _words;
        /// <summary>
        /// Maps each word to itself; its case-insensitive comparer rejects duplicates, so adding
        /// "go" after "GO" leaves the list unchanged.
        /// </summary>
        private IDictionary<string, string> _wordDictionary;

        /// <summary>
        /// The XML constructor reads these while the base constructor is still running, before any
        /// subclass constructor body, so overrides must not depend on state set there.
        /// </summary>
        protected abstract string ListElementName { get; }
        protected abstract string WordElementName { get; }
        protected abstract string[] Defaults { get; }

        internal AbstractOptionWordList()
        {
            Clear();
        }

        internal AbstractOptionWordList(bool populateDefaults)
            : this()
        {
            if (populateDefaults)
            {
                PopulateWithDefaults();
            }
        }

        internal AbstractOptionWordList(AbstractOptionWordList source)
            : this()
        {
            foreach (string word in source)
            {
                AddWord(word);
            }
        }

        /// <summary>
        /// An opening list element is stepped into, each word element adds its text and other
        /// elements are skipped whole. The first end element is the list's own, since children are
        /// consumed entirely; it is read and ends the loop.
        /// </summary>
        internal AbstractOptionWordList(XmlReader reader)
            : this()
        {
            string lName = ListElementName;
            string wName = WordElementName;

            bool done = !reader.Read();
            while (!done)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == lName)
                        {
                            // An empty list element has no end tag to stop on, so reading finishes
                            // here.
                            done = reader.IsEmptyElement;
                            reader.ReadStartElement();
                        }
                        else if (reader.Name == wName)
                        {
                            // ReadElementString moves past the end tag, so the next pass starts on
                            // the following sibling; AddWord drops blank text.
                            AddWord(reader.ReadElementString());
                        }
                        else
                        {
                            reader.Skip();
                        }
                        break;
                    case XmlNodeType.EndElement:
                        done = true;
                        reader.ReadEndElement();
                        break;
                    case XmlNodeType.None:
                        done = true;
                        break;
                    default:
                        // Whitespace, declarations and other node kinds are passed over, and the
                        // end of input stops the loop.
                        done = !reader.Read();
                        break;
                }
            }
        }

        public int Count
        {
            get { return _words.Count; }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _words = new List<string>();
                _wordDictionary = new Dictionary<string, string>(StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, true));
            }
        }

        /// <summary>
        /// Clear and AddWord re-enter the lock on the same thread, which Monitor allows; duplicate
        /// defaults collapse to one entry.
        /// </summary>
        internal void PopulateWithDefaults()
        {
            lock (_lock)
            {
                Clear();
                foreach (string word in Defaults)
                {
                    AddWord(word);
                }
            }
        }

        public void ResetToDefaults()
        {
            PopulateWithDefaults();
        }

        public void AddWord(string word)
        {
            // Null, empty and all-whitespace words are ignored; others are stored untrimmed, so "
            // GO" and "GO" are separate entries.
            if (word == null || word.Trim().Length == 0)
            {
                return;
            }
            lock (_lock)
            {
                if (_wordDictionary.ContainsKey(word))
                {
                    return;
                }
                _words.Add(word);
                _words.Sort();
                _wordDictionary.Add(word, word);
            }
        }

        public void RemoveWord(string word)
        {
            if (word == null || word.Trim().Length == 0)
            {
                return;
            }
            lock (_lock)
            {
                if (!_wordDictionary.ContainsKey(word))
                {
                    return;
                }
                _wordDictionary.Remove(word);
                // Built the same way as the dictionary's comparer, so removing "go" finds a stored
                // "GO"; the dictionary allows only one such entry, hence the break.
                StringComparer comparer = StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, true);
                for (int n = 0, Count = _words.Count; n < Count; ++n)
                {
                    if (comparer.Compare(word, _words[n]) == 0)
                    {
                        _words.RemoveAt(n);
                        break;
                    }
                }
            }
        }

        public bool ContainsWord(string word)
        {
            if (word == null)
            {
                return false;
            }
            bool result;
            lock (_lock)
            {
                result = _wordDictionary.ContainsKey(word);
            }
            return result;
        }

        #region IXmlSpitter Members

        public void ToXml(XmlWriter writer)
        {
            writer.WriteStartElement(ListElementName);

            lock (_lock)
            {
                foreach (string word in _words)
                {
                    writer.WriteElementString(WordElementName, word);
                }
            }
            
            writer.WriteEndElement();
        }

        public string ToXml()
        {
            return XmlSpitterHelper.ToXml(this);
        }

		#endregion

        #region IEnumerable<string> Members

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            lock (_lock)
            {
                // Copies the list under the lock, so iteration runs unlocked and later adds or
                // removals cannot invalidate it.
                return new List<string>(_words).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (_lock)
            {
                return new List<string>(_words).GetEnumerator();
            }
        }

        #endregion
    }
}
