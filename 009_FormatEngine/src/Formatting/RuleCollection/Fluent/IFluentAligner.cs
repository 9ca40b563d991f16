using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Options;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    /// <summary>
    /// Each method returns the same aligner so settings can be chained; later calls adjust the
    /// offset left by earlier ones.
    /// </summary>
    internal interface IFluentAligner
    {
        /// <summary>
        /// Specifies that the fragment should be left aligned to the target token
        /// </summary>
        /// <param name="token">The token to align against</param>
        /// <param name="alignmentType">How the fragment should be aligned to the target token</param>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner To(TSqlParserToken token, AlignmentType alignmentType = AlignmentType.LeftAligned);

        /// <summary>
        /// Specifies that the fragment should be left aligned to the target fragment
        /// </summary>
        /// <param name="fragment">The fragment to align against</param>
        /// <param name="alignmentType">How the fragment should be aligned to alignment fragment</param>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner To(TSqlFragment fragment, AlignmentType alignmentType = AlignmentType.LeftAligned);

        /// <summary>
        /// Specifies that the fragment should be left aligned to the target fragment
        /// </summary>
        /// <param name="alignmentAction">The action that should be performed on the target fragment get the required alignment</param>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner To(AlignmentAction alignmentAction);

        /// <summary>
        /// Default
        /// Aligns the start of the target fragment to a point offset from the target fragment based on the alignment configured
        /// Or
        /// Aligns the target fragment to a point offset from the alignment point based on the configured alignment if 
        /// used with a vertical aligner
        /// Can be used to add more vertical separation between the alignment point and the target fragment
        /// </summary>
        /// <param name="lineBreaksBefore">How many new lines should be added before the start of the target fragment</param>
        /// <param name="spaceBefore">Should a space be added before the start of the target fragment - determined by the formatting options set</param>
        /// <param name="spaceAfter">Should a space be added after the end of the target fragment - determined by the formatting options set</param>
        /// <param name="tabStop">If the target fragment is aligned to a point beyond the end of its parent, should the alignment point be adjusted back onto the last tab stop beyond the parent's alignment point (useful for items in comma separated lists)</param>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner With(int lineBreaksBefore = 0, bool spaceBefore = false, bool spaceAfter = false, bool tabStop = false);

        /// <summary>
        /// Adjusts the offset used and so may adjust where the target fragment is aligned
        /// </summary>
        /// <param name="spacingOptions">The Before and After spacing options that should be used</param>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner Using(BeforeAndAfter spacingOptions);

        /// <summary>
        /// Indents the target fragment by a single tab relative to where it would have otherwise ended up
        /// </summary>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner IndentByTab();

        /// <summary>
        /// Adds extra blank spaces to the target fragment's offset relative to where it would have otherwise ended up
        /// </summary>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner WithExtraOffset(int offset);

        /// <summary>
        /// Indents the target fragment by the fragment's current indent (see the "IndentPerClauseInClause" formatting option)
        /// </summary>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner WithClauseIndentation();

        /// <summary>
        /// Removes any effects of other rules and aligns the target fragment with its "natural" alignment (how it looks after a normal format)
        /// </summary>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner WithNoOffset();

        /// <summary>
        /// If a fragment breaks but takes up less than (or equal to) characterCount across all its lines, then any breaks in the fragment are merged into spaces.
        /// </summary>
        /// <returns>The remaining methods to customise how to align</returns>
        IFluentAligner WithCollapseIfShort(int characterCount);


        /// <summary>
        /// Adds the offset only when the target ends up broken over lines; kept on one line it
        /// stays where it is.
        /// </summary>
        IFluentAligner WithOffsetIfBroken();
    }
}
