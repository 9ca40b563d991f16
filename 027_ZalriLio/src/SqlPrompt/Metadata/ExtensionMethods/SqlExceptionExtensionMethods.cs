/*
 * ShouldTellUserAboutException returns false for five specific SQL Server error numbers (916,
 * 4060, 942, 976, 978) and true for every other number.
 */
using System.Data.SqlClient;

namespace ZalriLio.SqlPrompt.Metadata.ExtensionMethods
{
    public static class SqlExceptionExtensionMethods
    {
        public static bool ShouldTellUserAboutException(this SqlException sqlException)
        {
            return sqlException.Number != 916
                   && sqlException.Number != 4060
                   && sqlException.Number != 942
                   && sqlException.Number != 976 && sqlException.Number != 978;
        }
    }
}
