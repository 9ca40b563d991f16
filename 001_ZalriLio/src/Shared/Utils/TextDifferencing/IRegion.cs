using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.TextDifferencing
{
    /// <summary>
    /// A named region of a script that TextComparisonHelper lines up with the other side's
    /// region of the same ComparisonKey; SubRegions pairs each sub-region's key with its text.
    /// </summary>
    public interface IRegion
    {
        string Name { get; }
        string ComparisonKey { get; }
        IList<Tuple<string, string>> SubRegions { get; }
    }
}
