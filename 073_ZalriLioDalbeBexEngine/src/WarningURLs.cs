/*
 * Holds one web address, for a migrations warning, as a compile-time string constant.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using ZalriLio.DalbeBex.Engine.Attributes;

    [DoNotDocument("This is a collection of resource strings")]
    internal static class WarningURLs
    {
        public const string MigrationsURL = "http://www.vendor.example/soc5/compare-migrations-warning";
    }
}
