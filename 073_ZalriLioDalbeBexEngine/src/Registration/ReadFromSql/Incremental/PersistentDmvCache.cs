/*
 * Stores one snapshot of query results in a single file and reloads it. UpdateResults writes an
 * update time and the full result collection through the serializer, and GetLastResults reads that
 * pair back. Both calls share the file path and serializer fixed at construction. A read therefore
 * returns what the latest write left in the file, or an empty result if the file has never been
 * created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    internal class PersistentDmvCache<T> : IDmvCache<T> where T : ICacheableQueryResult
    {
        private readonly string m_CacheFile;
        private readonly IDmvCacheSerializer<T> m_Serializer;

        /// <summary>
        /// Wraps the per-record serializer in a DmvCacheSerializer, which handles the whole file
        /// layout; the internal overload takes such a file-level serializer directly.
        /// </summary>
        public PersistentDmvCache(string cacheFile, IQueryResultSerializer<T> resultSerializer) : this(cacheFile, new DmvCacheSerializer<T>(resultSerializer))
        {
        }

        internal PersistentDmvCache(string cacheFile, IDmvCacheSerializer<T> dmvCacheSerializer)
        {
            m_CacheFile = cacheFile;
            m_Serializer = dmvCacheSerializer;
        }

        public void UpdateResults(DateTime updateTime, ICollection<T> allResults)
        {
            // The stream is disposed before the method returns, so the file is closed by the time
            // a later GetLastResults opens it for reading.
            using (var fileStream = File.OpenWrite(m_CacheFile))
            {
                m_Serializer.Serialize(fileStream, updateTime, allResults);
            }
        }

        public DmvCacheResult<T> GetLastResults()
        {
            // Only a missing file becomes DmvCacheResult.Empty; any other open or deserialization
            // exception reaches the caller.
            try
            {
                using (var fileStream = File.OpenRead(m_CacheFile))
                {
                    return m_Serializer.Deserialize(fileStream);
                }
            }
            catch (FileNotFoundException)
            {
                return DmvCacheResult<T>.Empty;
            }
        }

    }
}
