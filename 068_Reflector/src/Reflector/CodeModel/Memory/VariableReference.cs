/*
 * Wraps the variable declaration given to the constructor. Resolve returns that declaration
 * unchanged, and equality, hash and text all go through it.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class VariableReference : IVariableReference
	{
		public VariableReference(IVariableDeclaration variable)
		{
			this.variable = variable;
		}

		public IVariableDeclaration Resolve()
		{
			return this.variable;
		}

		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			IVariableReference variableReference = obj as IVariableReference;
			if (variableReference != null)
			{
				if (!this.Resolve().Equals(variableReference.Resolve())) return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// A declaration with no name hashes to 0 instead of throwing.
			if (this.Resolve().Name == null)
				return 0;

			return this.Resolve().Name.GetHashCode();
		}

		public override string ToString()
		{
			string result;
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				// Example: identifier 2 and name i give "[2]i".
				stringWriter.Write("[" + this.Resolve().Identifier.ToString() + "]");
				stringWriter.Write(this.Resolve().Name);
				result = stringWriter.ToString();
			}
			return result;
		}

		private IVariableDeclaration variable;
	}
}	
