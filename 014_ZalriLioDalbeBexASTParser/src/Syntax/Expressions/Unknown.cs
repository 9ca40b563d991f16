/*
 * Node with no operands: AppliesTo returns null, and the cache stores null.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	public class Unknown : Node
    {
        #region Overrides of Node
        protected override Node[] CacheAppliesTo()
        {
            return null;
        }

        public override Node[] AppliesTo
        {
            get
            {
	            return null;
            }
        }
        #endregion
	}
}
