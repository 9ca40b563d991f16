/*
 * Node wrapping a Select as its first child. The Select may be followed by exactly four parts:
 * ORDERPART, COMPUTEPART, FORPART and OPTIONSPART, in that order. The part accessors read the
 * second to fifth children. OrderPart falls back to the order of the last Select in the Rhs chain
 * when the node's own order part is absent or empty. AppliesTo is null, so the query is not an
 * operand.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class Subquery : Node
	{
		private const int ORDERPART = 37;
		private const int COMPUTEPART = 39;
		private const int FORPART = 40;
		private const int OPTIONSPART = 41;

		#region Overrides of Cacheable

        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            if (result == null)
            {
                var query = getFirstChild();
	            if (!(query is Select))
		            return this;
	            var first = query.getNextSibling();
	            // A bare Select passes. Once any part follows it, all four parts must be present
	            // with nothing after them.
	            if (first != null)
	            {
		            var node = first;
		            // Each accessor is read only after the one before it is known to be non-null,
		            // so the next accessor's getNextSibling chain starts from an existing node.
		            var computePart = ComputePart;
		            if (computePart == null)
			            return this;
		            var forPart = ForPart;
		            if (forPart == null)
			            return this;
		            var optionsPart = OptionPart;
		            if (optionsPart == null)
			            return this;
		            if (optionsPart.getNextSibling() != null)
			            return this;
		            if (node.Type != ORDERPART)
			            return this;
		            if (computePart.Type != COMPUTEPART)
			            return this;
		            if (forPart.Type != FORPART)
			            return this;
		            if (optionsPart.Type != OPTIONSPART)
			            return this;
	            }
            }
            return result;
        }

		#endregion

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

		public Select Query
		{
			get { return (Select) getFirstChild(); }
		}

		public OrderPart OrderPart
		{
			get
			{
				var result = (OrderPart) getFirstChild().getNextSibling();
				// Without its own order part, or with an empty one, Rhs links are followed to the
				// last Select and that Select's Order is used. For Select A with Rhs B, B's Order
				// is returned.
				if (result == null || result.getFirstChild() == null)
				{
					Select subQuery = Query;
					while (subQuery.Rhs != null) subQuery = subQuery.Rhs;
					result = subQuery.Order;
				}
				return result;
			}
		}

		public Element ComputePart
		{
			get
			{
				var firstOrder = getFirstChild().getNextSibling();
				// All three part accessors return null when there is no second child.
				return firstOrder != null ? (Element) firstOrder.getNextSibling() : null;
			}
		}

		public Element ForPart
		{
			get
			{
				var firstOrder = getFirstChild().getNextSibling();
				return firstOrder != null ? (Element) firstOrder.getNextSibling().getNextSibling() : null;
			}
		}

		public Element OptionPart
		{
			get
			{
				var firstOrder = getFirstChild().getNextSibling();
				return firstOrder != null ? (Element) firstOrder.getNextSibling().getNextSibling().getNextSibling() : null;
			}
		}

	}
}
