/*
 * Node with default behaviour: its operands are all its Node children.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
    [System.Serializable]
    public class Variable : Node
    {
    }
}
