/*
 * Boolean node with a left operand, a right operand and an optional third child whose first child
 * is the escape expression. CheckStructure requires the first two children and rejects any of the
 * three operands that is itself boolean. IsNot is true for the NOTLIKE token type.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class Like : Node
	{
		private const int NOTLIKE = 107;

		#region Overrides of Cacheable

		public override AST CheckStructure()
		{
			var result = base.CheckStructure();
			if (result == null)
			{
				var lhs = (Node) getFirstChild();
				if (lhs == null)
					return this;
				var rhs = (Node)lhs.getNextSibling();
				if (rhs == null)
					return this;
				// The escape is the first child of the optional third child, not the third child
				// itself.
				var prans = rhs.getNextSibling() != null ? (Node)rhs.getNextSibling().getFirstChild() : null;
				if (lhs.IsBoolean)
					return this;
				if (rhs.IsBoolean)
					return this;
				if (prans != null && prans.IsBoolean)
					return this;
			}
			return result;
		}

		#endregion

		#region Overrides of Node

		protected override Node[] CacheAppliesTo()
		{
			// The escape joins the operand list only when present, so there are two or three
			// operands.
			if (Escape != null)
				return new[] {LHS, RHS, Escape};
			return new[] {LHS, RHS};
		}

		#endregion

		#region Public Fields/Properties

		public Node LHS
		{
			get
			{
				return (Node)getFirstChild();
			}
		}

		public Node RHS
		{
			get
			{
				return (Node)LHS.getNextSibling();
			}
		}

		public Node Escape
		{
			get
			{
				if (RHS.getNextSibling() == null)
					return null;

				return (Node)RHS.getNextSibling().getFirstChild();
			}
		}

		public bool IsNot
		{
			get { return Type == NOTLIKE; }
		}

		public override bool IsBoolean
		{
			get { return true; }
		}
		#endregion
	}
}
