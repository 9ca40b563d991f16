/*
 * Asks a database connection for the last cache invalidation time, returned as a DateTime.
 */
using System;
using System.Data;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    internal interface ILastCacheInvalidationDateQuery
    {
        DateTime GetLastCacheInvalidationDateFor(IDbConnection connection);
    }
}
