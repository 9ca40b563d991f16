using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // Base class for RE nodes which have a single child node
    internal abstract class REUnary : RENode
    {
        protected RENode m_Re;

        public RENode Child { get { return m_Re; } }

        /// <summary>
        /// Subclasses rebuild themselves around a new child while keeping their own parameters,
        /// such as repeat bounds.
        /// </summary>
        public abstract REUnary CloneUnary(RENode child);

        public override IEnumerable<RENode> GetChildren()
        {
            yield return m_Re;
        }
        public override object Clone() { return CloneUnary(m_Re); }
    }
}
