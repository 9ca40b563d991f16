/*
 * Callback that configures a given IFluentAligner; IFluentAligner.To accepts one as its alignment
 * target.
 */
namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    internal delegate void AlignmentAction(IFluentAligner aligner);
}
