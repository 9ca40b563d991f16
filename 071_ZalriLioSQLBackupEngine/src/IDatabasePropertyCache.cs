/*
 * Looks up a DatabasePropertyCacheEntry by string key through an indexer.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    public interface IDatabasePropertyCache
    {
        DatabasePropertyCacheEntry this[String value] { get; }
    }
}
