/*
 * Declares an element type for these statement nodes that adds nothing to Element.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public class UpdateText : Element
    {

    }
}
