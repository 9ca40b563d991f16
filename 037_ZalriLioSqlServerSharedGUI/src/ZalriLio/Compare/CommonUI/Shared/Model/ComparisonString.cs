using ZalriLio.DalbeBex.Engine.Utilities;

namespace ZalriLio.Compare.CommonUI.Shared.Model
{
    /// <summary>
    /// One line of a side-by-side text comparison, as the engine's diff makes it, which can also be
    /// the heading line of a group of lines (when the SQL is viewed in groups).
    /// </summary>
    public class ComparisonString : DiffHelper.ComparisonString
    {
        public ComparisonString(string leftString, string rightString)
            : base(leftString, rightString)
        {
        }

        public ComparisonString(string leftString, string rightString, bool ignoreWhiteSpace, bool caseSensitive)
            : base(leftString, rightString, ignoreWhiteSpace, caseSensitive)
        {
        }

        public ComparisonString(string leftString, string rightString, bool isHeading)
            : base(leftString, rightString)
        {
            IsHeading = isHeading;
        }

        public bool IsHeading { get; }
    }
}
