using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    /// <summary>
    /// A region whose fragments share one column; AlignmentPoint gives that column and
    /// UnalignedLineEndPoint where the region ends.
    /// </summary>
    internal interface IFluentVerticalAligner
    {
        /// <summary>
        /// Specifies that this token is the point which all fragments assigned to this vertical aligner should be aligned to
        /// </summary>
        /// <param name="token">The token to vertically align to</param>
        /// <returns>The remaining methods to customise vertical alignment</returns>
        IFluentVerticalAligner AlignmentPoint(TSqlParserToken token);
        /// <summary>
        /// Specifies that this token is the point which all the vertical alignment region is notionally up to
        /// </summary>
        /// <param name="token">The last token vertically aligned to</param>
        /// <returns>The remaining methods to customise vertical alignment</returns>
        IFluentVerticalAligner UnalignedLineEndPoint(TSqlParserToken token);

        /// <summary>
        /// Specifies that the vertical aligner should be given an explicit name to be looked up later
        /// </summary>
        /// <param name="name">The name of the aligner</param>
        /// <returns>The remaining methods to customise vertical alignment</returns>
        IFluentVerticalAligner Named(string name);

        /// <summary>
        /// Specifies that the vertical aligner should also align with the existing tab stops on the line to shift the token up to a tab stop
        /// </summary>
        /// <returns>The remaining methods to customise vertical alignment</returns>
        IFluentVerticalAligner AsTabStop();

        /// <summary>
        /// Specifies that the vertical aligner should realign the overall/entire message to a particular position after alignment (used in collapsing)
        /// </summary>
        /// <returns>The remaining methods to customise vertical alignment</returns>
        IFluentVerticalAligner AsFragmentWrap();
    }
}
