/*
 * Keeps script strings in memory under numeric ids and evicts the least recently used ones once
 * their total length passes a character limit. An OrderedDictionary keeps entries in use order, so
 * its first key is always the next one to evict. One lock guards the dictionary, the size total
 * and the id counter.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    internal class CreationScriptCache : ICreationScriptCache
    {
        /// <summary>
        /// Id meaning "no script". It is returned for empty input and is never issued for a stored
        /// script.
        /// </summary>
        public const uint NoEntry = 0;
        private readonly int _maxCharactersToCache;
        private readonly OrderedDictionary _cacheLookup = new OrderedDictionary();
        private readonly object _cacheLock = new object();
        private int _currentCacheSize;
        private uint _currentScriptId;

        public CreationScriptCache() : this(2621440)
        {
        }

        public CreationScriptCache(int maxCharactersToCache)
        {
            _maxCharactersToCache = maxCharactersToCache;
        }

        public uint AddScript(string script)
        {
            if (string.IsNullOrEmpty(script))
            {
                return NoEntry;
            }

            lock (_cacheLock)
            {
                // Ids count up and wrap past uint.MaxValue to 0, which is skipped so NoEntry stays
                // unused.
                _currentScriptId++;

                if (_currentScriptId == NoEntry)
                {
                    _currentScriptId = 1;
                }

                _cacheLookup[_currentScriptId] = script;
                _currentCacheSize += script.Length;

                // A single script longer than the limit evicts everything, itself included, so
                // reading its id back returns an empty string.
                while (_currentCacheSize > _maxCharactersToCache)
                {
                    RemoveOldestCacheEntry();
                }

                return _currentScriptId;
            }
        }

        public string GetCachedScript(uint scriptId)
        {
            if (scriptId == NoEntry)
            {
                return string.Empty;
            }

            lock (_cacheLock)
            {
                if (_cacheLookup.Contains(scriptId))
                {
                    var script = (string) _cacheLookup[scriptId];
                    // Removing the key and adding it again moves it to the end of the insertion
                    // order, so it becomes the newest entry and the last one evicted.
                    _cacheLookup.Remove(scriptId);
                    _cacheLookup[scriptId] = script;
                    return script;
                }
                return string.Empty;
            }
        }

        private void RemoveOldestCacheEntry()
        {
            var firstKey = _cacheLookup.Keys.OfType<uint>().First();
            var removedScript = (string) _cacheLookup[firstKey];
            _currentCacheSize -= removedScript.Length;
            _cacheLookup.Remove(firstKey);
        }
    }
}
