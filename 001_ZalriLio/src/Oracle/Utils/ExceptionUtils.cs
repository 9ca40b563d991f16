/*
 * Reads the Code property by reflection from a DbException whose runtime type's full name is the
 * Oracle provider's OracleException.
 */
using System.Data.Common;

namespace ZalriLio.Oracle.Utils
{
    public static class ExceptionUtils
    {
        public static bool TryGetCode(this DbException ex, out int result)
        {
            if (ex.GetType().FullName == "Devart.Data.Oracle.OracleException")
            {
                var prop = ex.GetType().GetProperty("Code");

                if (prop != null)
                {
                    result = (int) prop.GetValue(ex, null);
                    return true;
                }
            }

            // Other exceptions, or no Code property, give 0 and false.
            result = 0;
            return false;
        }
    }
}
