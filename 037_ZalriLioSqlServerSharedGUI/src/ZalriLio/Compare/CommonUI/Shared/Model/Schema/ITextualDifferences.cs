using System.Collections.Generic;
using ZalriLio.Shared.Utils.TextDifferencing;

namespace ZalriLio.Compare.CommonUI.Shared.Model.Schema
{
    /// <summary>
    /// The line-by-line comparison of one object's left and right scripts, with the regions
    /// (sections such as indexes or permissions) that the text box can collapse.
    /// </summary>
    public interface ITextualDifferences
    {
        IDifferenceRow DifferenceRow { get; }

        List<ComparisonString> ComparisonStrings { get; }

        /// <summary>StartLine and EndLine index ComparisonStrings.</summary>
        List<MyRegion> Regions { get; }
    }
}
