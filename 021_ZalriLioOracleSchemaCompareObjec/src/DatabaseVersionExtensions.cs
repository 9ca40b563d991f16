using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Features that depend on the database version.
    /// </summary>
    public static class DatabaseVersionExtensions
    {
        /// <summary>
        /// In-memory settings per table, partition and column came with 12.1.0.2.
        /// </summary>
        public static bool SupportsColumnLevelInMemory(this DatabaseVersion version)
        {
            return version >= DatabaseVersion.TwelveC102;
        }
    }
}
