/*
 * Extension methods that read the unique and primary-key flags of an index; any index that is not
 * a RelationalIndex, including null, reports false for both, so callers need no type check.
 */
using ZalriLio.DalbeBex.Engine;
using System;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    public static class DalbeBexIndexHelper
    {
        public static bool IsUnique(this Index index)
        {
            bool retval = false;
            RelationalIndex rIndex = index as RelationalIndex;
            if (rIndex != null)
            {
                retval = rIndex.Unique;
            }
            return retval;
        }

        public static bool IsPrimaryKey(this Index index)
        {
            bool retval = false;
            RelationalIndex rIndex = index as RelationalIndex;
            if (rIndex != null)
            {
                retval = rIndex.PrimaryKey;
            }
            return retval;
        }
    }
}
