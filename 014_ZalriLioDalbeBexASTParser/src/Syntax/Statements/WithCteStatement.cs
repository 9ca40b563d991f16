/*
 * Exposes the second child as CteExpression, the node on which WithCte sets its alias property.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    [Serializable]
    public class WithCteStatement : Element
    {
        public Element CteExpression
        {
            get { return getFirstChild().getNextSibling(); }
        }
    }
}
