using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata
{
    /// <summary>
    /// Manages name/value pairs in a tree.  ITrie is based upon the standard C# generic
    /// IDictionary interface except that ITrie returns an IEnumerable rather than an 
    /// IList as its Values property.
    /// </summary>
    /// <remarks>
    /// For typical (assumed small - less than 100,000) tries this difference should be negligible
    /// </remarks>
    /// <typeparam name="T"></typeparam>
    public interface ITrie<T> where T : class
    {
        /// <summary>
        /// Checks to see if the key is a prefix of any value in the trie
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool ContainsKey( string key );

        /// <summary>
        /// Adds a value to the tree
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void Add( string key, T value );

        /// <summary>
        /// Gets a value from the tree for the full key.  Returns false if not present
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool TryGetValue( string key, out T value );

        /// <summary>
        /// Gets and Sets the value associated with the entire key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        T this[ string key ]
        {
            // Setting a value for an existing full key replaces it, in the manner of the
            // IDictionary indexer this interface is modelled on.
            get;
            set;
        }

        /// <summary>
        /// All the items in the trie - iterated in key order.
        /// </summary>
        IEnumerable<T> Values
        {
            // Values come out in key order rather than insertion order, so callers can show them
            // sorted without sorting them again.
            get;
        }

        /// <summary>
        /// How many a items are in the trie - may be stale while editing
        /// </summary>
        int Count
        {
            // Count may lag behind Add or Clear while the trie is being edited, so do not use it
            // to size a buffer or end a loop.
            get;
        }

        /// <summary>
        /// Returns the Value associated with the exact given key, 
        /// or null if the key is not in the trie.
        /// </summary>
        T Find( string key );

        /// <summary>
        /// Returns all values associated with the given key as a prefix
        /// </summary>
        /// <param name="keyPrefix">The key to find</param>
        /// <returns>Enumeration of all Values associated with that key as a prefix.</returns>
        IEnumerable<T> PrefixFind( string keyPrefix );

        /// <summary>
        /// Returns all values associated with the given key as a prefix
        /// </summary>
        /// <param name="keyPrefix">The key to find</param>
        /// <param name="caseSensitive">If true the prefix is applied to the exactly matching entries, else use the compare function.</param>
        /// <returns>Enumeration of all Values associated with that key as a prefix.</returns>
        IEnumerable<T> PrefixFind( string keyPrefix, bool caseSensitive );

        /// <summary>
        /// Clears the trie contents
        /// </summary>
        void Clear();

        /// <summary>
        /// String representing the Trie data structure
        /// </summary>
        /// <returns></returns>
        string ToString();
    }
}
