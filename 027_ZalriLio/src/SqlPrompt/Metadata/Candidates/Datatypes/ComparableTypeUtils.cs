/*
 * Every type name is comparable except five exact lowercase names; the match is case-sensitive, so
 * "TEXT" counts as comparable.
 */
namespace ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes
{
    internal static class ComparableTypeUtils
    {
        internal static bool IsTypeComparable(string name)
        {
            return !(name.Equals("text") ||
                name.Equals("ntext") ||
                name.Equals("image") ||
                name.Equals("geometry") ||
                name.Equals("geography"));
        }
    }
}
