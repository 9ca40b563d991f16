using ComparisonString = ZalriLio.SQL.Shared.DiffHelper.ComparisonString;

/// <summary>
/// Extends the <see cref="ZalriLio.SQL.Shared.DiffHelper.ComparisonString"/> class to add a different property
/// </summary>
class MarkedComparisonString : ComparisonString
{
    /// <summary>
    /// Stored flag replaces the base class's own notion of difference, so the caller decides
    /// whether the line is marked.
    /// </summary>
    bool isDifferent;

    /// <summary>
    /// Defaults to not different.
    /// </summary>
    public MarkedComparisonString(string leftString, string rightString) : this(leftString, rightString, false)
    {
    }

    public MarkedComparisonString(string leftString, string rightString, bool different)
        : base(leftString, rightString)
    {
        isDifferent = different;
    }

    /// <summary>
    /// Does this string different to the corresponding string?
    /// </summary>
    public override bool Different
    {
        get
        {
            return isDifferent;
        }
    }
}
