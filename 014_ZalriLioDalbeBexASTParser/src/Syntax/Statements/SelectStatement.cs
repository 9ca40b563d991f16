/*
 * Validates and reads a select statement node with exactly five children: a Select, an order part,
 * a compute part, a for part and options. Order falls back to the order held by the last Select in
 * the Rhs chain when the statement-level order part is empty.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public sealed class SelectStatement : Element
    {
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST failingElement = base.CheckStructure();
            if (failingElement != null)
                return failingElement;

            if (!(getFirstChild() is Select))
                return this;
            if (getFirstChild().getNextSibling().Type != ASTParserConstants.OrderPart)
                return this;
            if (getFirstChild().getNextSibling().getNextSibling().Type != ASTParserConstants.ComputePart)
                return this;
            if (getFirstChild().getNextSibling().getNextSibling().getNextSibling().Type != ASTParserConstants.ForPart)
                return this;
            if (getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().Type != ASTParserConstants.Options)
                return this;
            // A sixth child fails the check.
            if (getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().getNextSibling() != null)
                return this;

            return null;
        }

        public Select SelectExpression
        {
            get
            {
                return (Select)(getFirstChild());
            }
        }

        public OrderPart Order
        {
            get
            {
                OrderPart order = (OrderPart)getFirstChild().getNextSibling();
                // An empty statement-level order part sends the lookup down the Rhs chain; for
                // example, with a chain A, B, C, the Order of C is returned.
                if (order.getFirstChild() == null)
                {
                    Select select = SelectExpression;
                    while (select.Rhs != null)
                        select = select.Rhs;
                    order = select.Order;
                }
                return order;
            }
        }

        public Element Compute
        {
            get
            {
                return (getFirstChild().getNextSibling().getNextSibling());
            }
        }

        public Element For
        {
            get
            {
                // For and Option chain from Compute, so they follow the same fixed positions that
                // CheckStructure verifies.
                return (Compute.getNextSibling());
            }
        }

        public Element Option
        {
            get
            {
                return (For.getNextSibling());
            }
        }
    }
}
