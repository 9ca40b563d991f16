/*
 * Expression that uses a variable through a reference. It equals another reference expression when
 * the references are equal. It equals a declaration expression when this reference resolves to a
 * declaration equal to that expression's variable.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class VariableReferenceExpression : Expression, IVariableReferenceExpression
	{
		public IVariableReference Variable
		{
			get { return this.variable; }
			set 
			{
				if (this.variable != value)
					this.variable = value;
			}
		}

		public override bool Equals(object obj)
		{
			IVariableReferenceExpression referenceExpression = obj as IVariableReferenceExpression;
			if (referenceExpression != null)
				return this.Variable.Equals(referenceExpression.Variable);

			IVariableDeclarationExpression declarationExpression = obj as IVariableDeclarationExpression;
			// Only this side is resolved, because a declaration expression already holds the
			// declaration itself.
			if (declarationExpression != null)
				return this.Variable.Resolve().Equals(declarationExpression.Variable);

			return false;
		}

		/// <summary>
		/// A null variable hashes to 0; Equals and ToString still need it set.
		/// </summary>
		public override int GetHashCode()
		{
			if (this.Variable == null)
				return 0;

			return this.Variable.GetHashCode();
		}

		public override string ToString()
		{
			return this.Variable.ToString();
		}

		private IVariableReference variable;
	}
}
