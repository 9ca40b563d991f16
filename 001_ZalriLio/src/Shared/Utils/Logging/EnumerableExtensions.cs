using System.Collections.Generic;

namespace ZalriLio.Logging.Extensions
{
    /// <summary>
    /// Joins items into one line of text, as written to logs and settings.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static string GetList(this IEnumerable<string> items, char separator)
        {
            return string.Join(separator.ToString(), items);
        }
    }
}
