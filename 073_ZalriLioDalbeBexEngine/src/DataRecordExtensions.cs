/*
 * Tests whether a record has a named column by scanning field names in order, case-insensitively
 * under invariant culture, and returns false when none match.
 */
using System.Data;

namespace ZalriLio.DalbeBex.Engine
{
    public static class DataRecordExtensions
    {
        public static bool HasColumn(this IDataRecord dr, string columnName)
        {
            for (int i=0; i < dr.FieldCount; i++)
            {
                if (dr.GetName(i).Equals(columnName, System.StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
