/*
 * Gives each cacheable query result an integer CacheKey; the DMV cache, serializer and merger
 * interfaces all require it on T.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public interface ICacheableQueryResult
    {
        int CacheKey { get; }
    }
}
