/*
 * An order-by query clause that holds its list of expression-and-direction items. The list is
 * created in the constructor, so ExpressionAndDirections is never null and always returns the same
 * instance.
 */
namespace Reflector.CodeModel.Memory
{
    using System;

    public class OrderClause : IOrderClause, IQueryClause
    {
        private ExpressionAndDirectionCollection orderClauseItems;

        public OrderClause()
        {
            ExpressionAndDirectionCollection collection = new ExpressionAndDirectionCollection();
            this.orderClauseItems = collection;
        }

        public IExpressionAndDirectionCollection ExpressionAndDirections
        {
            get
            {
                return this.orderClauseItems;
            }
        }
    }
}
