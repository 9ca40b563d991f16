/*
 * Node with no operands. AppliesTo returns null without touching the cache, so Node's structure
 * probe always passes.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
    [System.Serializable]
    public class ODBCFunction : Node
    {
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
    }
}
