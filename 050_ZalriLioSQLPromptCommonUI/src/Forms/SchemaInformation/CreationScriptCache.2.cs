/*
 * Keeps scripts in memory under numeric ids and evicts the least recently used ones once their
 * total character count exceeds a limit. AddScript inserts at the end of an ordered dictionary,
 * GetCachedScript moves a hit back to the end, and RemoveOldestCacheEntry drops entries from the
 * front. All three share the character total and work under one lock.
 */
using System.Collections.Specialized;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    internal class CreationScriptCache : ICreationScriptCache
    {
        /// <summary>
        /// Returned for a null or empty script; GetCachedScript answers this id with an empty
        /// string without a lookup.
        /// </summary>
        public const uint NoEntry = 0;
        private readonly int _maxCharactersToCache;
        private int _currentCacheSize;
        private uint _currentScriptId;
        private readonly OrderedDictionary _cacheLookup = new OrderedDictionary();
        
        private readonly object _cacheLock = new object();

        /// <summary>
        /// The default limit is 20971520 / 8 = 2,621,440 characters.
        /// </summary>
        public CreationScriptCache()
            : this(20971520 / 8)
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
                // After uint.MaxValue the counter wraps to 0, which is skipped so that 0 stays
                // reserved for NoEntry.
                ++_currentScriptId;
                if (_currentScriptId == NoEntry)
                {
                    _currentScriptId = 1;
                }

                _cacheLookup[_currentScriptId] = script;
                _currentCacheSize += script.Length;
                // A script longer than the whole limit evicts every entry, including itself, so
                // its id then reads back as empty.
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
                    var result = (string)_cacheLookup[scriptId];
                    // Removing and re-adding the entry moves it to the end, which marks it as most
                    // recently used and protects it from the next eviction.
                    _cacheLookup.Remove(scriptId);
                    _cacheLookup[scriptId] = result;
                    return result;
                }

                return string.Empty;
            }
        }

        private void RemoveOldestCacheEntry()
        {
            var oldestScriptId = _cacheLookup.Keys.OfType<uint>().First();
            var script = (string)_cacheLookup[oldestScriptId];
            _currentCacheSize -= script.Length;
            _cacheLookup.Remove(oldestScriptId);
        }
    }
}
