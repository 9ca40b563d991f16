/*
 * Points a token at an anchor token with an alignment type, set through AlignTo, which returns the
 * same instance so calls can be chained. Combining keeps this rule and ignores the other, and each
 * instance gets its own Id from IdProvider.
 */
using Format.Engine.Formatting.Alignment;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Rules
{
    internal class RelativeAlignmentRule :
        ISingletonAlignment<RelativeAlignmentRule>, IAlignmentWithId
    {
        public RelativeAlignmentRule()
        {
            Id = IdProvider.Next();
        }

        public TokenAnchor AlignmentAnchor { get; private set; }
        public AlignmentType Alignment { get; private set; }

        public RelativeAlignmentRule CombineWith(RelativeAlignmentRule other)
        {
            return this;
        }

        public RelativeAlignmentRule AlignTo(TokenAnchor anchor, AlignmentType alignmentType = AlignmentType.LeftAligned)
        {
            AlignmentAnchor = anchor;
            Alignment = alignmentType;
            return this;
        }

        public override string ToString()
        {
            // Before AlignTo has been called, the text reads "<NULL>" with 0. After it, the number
            // shown is the anchor token's source offset.
            var lineNumber = 0;
            var text = "<NULL>";

            if (AlignmentAnchor != null)
            {
                lineNumber = AlignmentAnchor.Token.Offset;
                text = AlignmentAnchor.Token.Text;
            }

            return string.Format("{0} to {1} at offset {2}", Alignment, text, lineNumber);
        }

        public int Id { get; private set; }
    }
}
