/*
 * Expression that introduces a variable. It equals a reference expression or another declaration
 * expression when both variables resolve to equal declarations.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class VariableDeclarationExpression : Expression, IVariableDeclarationExpression
	{
		public IVariableDeclaration Variable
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
			// Both sides go through Resolve, so a declaration and a reference to it are compared
			// as declarations.
			IVariableReferenceExpression referenceExpression = obj as IVariableReferenceExpression;
			if (referenceExpression != null)
				return this.Variable.Resolve().Equals(referenceExpression.Variable.Resolve());

			IVariableDeclarationExpression declarationExpression = obj as IVariableDeclarationExpression;
			if (declarationExpression != null)
				return this.Variable.Resolve().Equals(declarationExpression.Variable.Resolve());

			return false;
		}

		/// <summary>
		/// A null variable hashes to 0, while Equals and ToString need it set.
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

		private IVariableDeclaration	variable;   
	}
}
