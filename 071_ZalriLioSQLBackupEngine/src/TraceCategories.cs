/*
 * Exposes trace category names, read from the resource strings on each access.
 */
using ZalriLio.SQLBackup.Engine.Properties;

namespace ZalriLio.SQLBackup.Engine
{
    class TraceCategories
    {
        public static string SQLiteFailure { get { return Resources.TraceCategories_SQLiteFailure; } }
    }
}
