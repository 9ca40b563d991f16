namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// Text helpers for the SQL the add-in writes (written from the callers).
    /// </summary>
    internal static class SqlQueries
    {
        /// <summary>A name to write inside a /* */ comment: it can't end the comment.</summary>
        public static string MakeSafeForComment(string text) => text.Replace("*/", "* /");

        /// <summary>A name to write inside [ ]: a closing bracket is doubled.</summary>
        public static string EscapeForSquareBrackets(string name) => name.Replace("]", "]]");
    }
}
