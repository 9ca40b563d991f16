/*
 * A break rule that also stores a second id passed in when it is created, next to its own new Id
 * from the base constructor.
 */
namespace Format.Engine.Formatting.RuleCollection.Rules
{
    internal class ExpandedSimpleWrapBreakRule : BreakRule
    {
        private int OriginalId { get; set; }

        public ExpandedSimpleWrapBreakRule(int originalId)
        {
            OriginalId = originalId;
        }
    }
}
