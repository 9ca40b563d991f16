namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// The options a comparison of two databases runs with.
    /// </summary>
    public interface ICompareOptions
    {
        /// <summary>These options with the named option turned on or off.</summary>
        ICompareOptions Combine(string optionName, bool enabled);

        bool DoCaseSensitiveComparison { get; }
    }
}
