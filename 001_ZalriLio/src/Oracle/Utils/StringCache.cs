/*
 * Shared StringCache, constructed here with the fixed argument 30.
 */
namespace ZalriLio.Oracle.Utils
{
    public class StringCache : global::ZalriLio.Shared.Utils.StringCache
    {
        public StringCache() : base(30)
        {
        }
    }
}
