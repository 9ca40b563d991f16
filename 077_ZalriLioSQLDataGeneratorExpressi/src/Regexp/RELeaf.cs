using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // Base class for RE tree nodes with no children nodes
    internal abstract class RELeaf : RENode
    {
        /// <summary>
        /// Leaves have no children, so setting MaxExtraRepeats on a leaf only calls ResetCounts.
        /// </summary>
        public override IEnumerable<RENode> GetChildren()
        {
            yield break;
        }
        /// <summary>
        /// Leaf counts are fixed, so there is nothing to recalculate.
        /// </summary>
        protected override void ResetCounts() { }
    }
}
