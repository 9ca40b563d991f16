// Stands in for SQLLiteAssemblyLoad of the suite's OS-tasks library (ZalriLio.DalbeBex.LibOSTasks),
// which is in no part: it makes sure the SQLite provider that the backup views are built in is loaded.
using System.Data.SQLite;

namespace ZalriLio.DalbeBex.LibOSTasks
{
    internal static class SQLLiteAssemblyLoad
    {
        internal static void Init()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SQLiteConnection).TypeHandle);
        }
    }
}
