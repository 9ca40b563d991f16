/*
 * Decorator that turns off cache reuse on Azure SQL. It answers with an empty cache there and
 * passes every other server to the wrapped invalidator.
 */
using System.Data;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    /// <summary>
    /// Wraps another ICacheResultInvalidator and decides, from the server version fixed at
    /// construction, whether to call it at all.
    /// </summary>
    internal class ExcludeAzureCacheResultInvalidator : ICacheResultInvalidator
    {
        private readonly ICacheResultInvalidator m_WrappedCacheResultInvalidator;
        private readonly SqlVersion m_Version;

        public ExcludeAzureCacheResultInvalidator(ICacheResultInvalidator wrappedCacheResultInvalidator, SqlVersion version)
        {
            m_WrappedCacheResultInvalidator = wrappedCacheResultInvalidator;
            m_Version = version;
        }

        public DmvCacheResult<T> InvalidateCacheResultIfNecessary<T>(DmvCacheResult<T> cacheResult, IDbConnection connection) where T : ICacheableQueryResult
        {
            // On Azure the wrapped invalidator is never called and the cached rows are always
            // discarded, so every query result is rebuilt in full.
            if (m_Version.IsAzure) return DmvCacheResult<T>.Empty;
            return m_WrappedCacheResultInvalidator.InvalidateCacheResultIfNecessary(cacheResult, connection);
        }
    }
}
