/*
 * Writes a cache to a stream and reads it back; Serialize takes the same time and collection as
 * IDmvCache.UpdateResults, and Deserialize returns the type that GetLastResults gives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    internal interface IDmvCacheSerializer<T> where T : ICacheableQueryResult
    {
        void Serialize(Stream stream, DateTime updateTime, ICollection<T> allResults);
        DmvCacheResult<T> Deserialize(Stream stream);
    }
}
