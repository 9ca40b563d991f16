/*
 * Exposes the parts of a CAST expression by walking fixed child positions under its first child:
 * the operand first and the target type second.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
    #region Cast function
    [Serializable]
    public sealed class CastFunction : TypeCast
    {
        protected override Node[] CacheAppliesTo()
        {
            // Reports no operands, both from the cache hook and from the AppliesTo override.
            return null;
        }

        public override Node[] AppliesTo
        {
            get { return null; }
        }

        public override DataType.DataType CastTo
        {
            get { return FirstChild.FirstChild.NextSibling as DataType.DataType; }
        }

        public override Expression Expression
        {
            get { return FirstChild.FirstChild as Expression; }
        }

        public Constant Constant
        {
            // Follows the first child five levels deep; the as-cast yields null when that node is
            // not a Constant.
            get { return FirstChild.FirstChild.FirstChild.FirstChild.FirstChild as Constant; }
        }
    }
    #endregion
}
