using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    /// <summary>
    /// Writes a cache file as the result serializer's version, the update time and the results,
    /// each through the result serializer. A file of another version reads as an empty cache, so
    /// the results are queried again.
    /// </summary>
    internal class DmvCacheSerializer<T> : IDmvCacheSerializer<T> where T : ICacheableQueryResult
    {
        private readonly IQueryResultSerializer<T> m_ResultSerializer;

        internal DmvCacheSerializer(IQueryResultSerializer<T> resultSerializer)
        {
            m_ResultSerializer = resultSerializer;
        }

        public void Serialize(Stream stream, DateTime updateTime, ICollection<T> allResults)
        {
            var writer = new NullableBinaryWriter(stream);
            writer.Write(m_ResultSerializer.Version);
            writer.Write(updateTime.ToBinary());
            writer.Write(allResults.Count);
            foreach (T result in allResults)
            {
                m_ResultSerializer.Serialize(writer, result);
            }
            writer.Flush();
        }

        public DmvCacheResult<T> Deserialize(Stream stream)
        {
            var reader = new NullableBinaryReader(stream);
            if (reader.ReadInt32() != m_ResultSerializer.Version)
            {
                return DmvCacheResult<T>.Empty;
            }
            DateTime updateTime = DateTime.FromBinary(reader.ReadInt64());
            int count = reader.ReadInt32();
            var results = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                results.Add(m_ResultSerializer.Deserialize(reader));
            }
            return new DmvCacheResult<T>(updateTime, results);
        }
    }
}
