/*
 * Describes the spacing in front of a token: how many line breaks, whether a space comes before
 * and after it, and whether it is a tab stop. The values are fixed at construction, and each
 * instance gets a new Id. Combining two rules keeps the larger break count and turns a flag on if
 * either rule has it.
 */
using System;
using Format.Engine.Formatting.Alignment;

namespace Format.Engine.Formatting.RuleCollection.Rules
{
    public class WhitespaceRule :
        ISingletonAlignment<WhitespaceRule>, IAlignmentWithId
    {
        public WhitespaceRule()
        {
            Id = IdProvider.Next();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the Id is assigned here too.
        /// </summary>
        public WhitespaceRule(int lineBreaksBefore = 0, bool spaceBefore = false, bool spaceAfter = false, bool tabStop = false) : this()
        {
            LineBreaksBefore = lineBreaksBefore;
            SpaceBefore = spaceBefore;
            SpaceAfter = spaceAfter;
            TabStop = tabStop;
        }

        public int LineBreaksBefore { get; private set; }
        public bool SpaceBefore { get; private set; }
        public bool SpaceAfter { get; private set; }
        public bool TabStop { get; private set; }

        public WhitespaceRule CombineWith(WhitespaceRule other)
        {
            // A null other returns this instance. Any real merge builds a new rule with a new Id,
            // even when nothing changes.
            if (other == null) 
                return this;

            // Example: 1 break with a space before, combined with 2 breaks with a space after,
            // gives 2 breaks with both spaces.
            int breaksBefore = Math.Max(LineBreaksBefore, other.LineBreaksBefore);
            bool spaceBefore = SpaceBefore || other.SpaceBefore;
            bool spaceAfter = SpaceAfter || other.SpaceAfter;
            bool tabStop = TabStop || other.TabStop;

            var result = new WhitespaceRule(breaksBefore, spaceBefore, spaceAfter, tabStop);
            
            return result;
        }

        public override string ToString()
        {
            return string.Format(@"Spaces: {0} => {1}, Lines before: {2}", SpaceBefore ? 1 : 0, SpaceAfter ? 1 : 0, LineBreaksBefore);
        }


        public int Id { get; private set; }
    }
}
