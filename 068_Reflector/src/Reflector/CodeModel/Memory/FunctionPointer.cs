/*
 * Describes a function pointer type through its calling convention, this-flags, return type and
 * parameter list. Equals hands any IType to Equality.TypeEquals, the hash uses only the calling
 * convention, and ToString prints the return type followed by the parameter types in parentheses.
 * CompareTo orders pointers key by key and stops at the first difference. The parameter collection
 * is created on first read.
 */
namespace Reflector.CodeModel.Memory
{
	using System;
	using System.Globalization;
	using System.IO;

	public class FunctionPointer : IFunctionPointer, IMethodSignature
	{
		private MethodCallingConvention callingConvention;
		private bool hasThis;
		private bool explicitThis;
		private IMethodReturnType returnType;
		private IParameterDeclarationCollection parameters = null;

		public MethodCallingConvention CallingConvention
		{
			get
			{
				return this.callingConvention;
			}
			set
			{
				this.callingConvention = value;
			}
		}

		public bool HasThis
		{
			get
			{
				return this.hasThis;
			}
			set
			{
				this.hasThis = value;
			}
		}

		public bool ExplicitThis
		{
			get
			{
				return this.explicitThis;
			}
			set
			{
				this.explicitThis = value;
			}
		}

		public IMethodReturnType ReturnType
		{
			get
			{
				return this.returnType;
			}
			set
			{
				this.returnType = value;
			}
		}

		public IParameterDeclarationCollection Parameters
		{
			get
			{
				if (this.parameters == null)
				{
					// Created on first read, so Count and indexing never meet a null collection.
					this.parameters = new ParameterDeclarationCollection();
				}
				return this.parameters;
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IType type = obj as IType;
			if (type != null)
				return Equality.TypeEquals(this, type);
			
			return false;
		}

		public override int GetHashCode()
		{
			// Every pointer with the same calling convention gets the same hash.
			return this.CallingConvention.GetHashCode();
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				// A return type printing as R with parameters printing as P1 and P2 gives "R (P1,
				// P2)"; with no parameters it gives "R ()".
				writer.Write(this.ReturnType.Type.ToString());
				writer.Write(" (");
				for (int index = 0; index < this.Parameters.Count; index++)
				{
					if (index != 0)
						writer.Write(", ");
					writer.Write(this.Parameters[index].ParameterType.ToString());
				}
				writer.Write(")");
				return writer.ToString();
			}
		}

		public int CompareTo(object obj)
		{
			IFunctionPointer functionPointer= obj as IFunctionPointer;
			if (functionPointer != null)
			{
				// The keys in order are HasThis, ExplicitThis, calling convention, return type,
				// parameter count and then each parameter type. A pointer with the flag set sorts
				// before one without, since true returns -1.
				if (this.hasThis != functionPointer.HasThis)
				{
					return (!this.hasThis) ? 1 : -1;
				}
				if (this.explicitThis != functionPointer.ExplicitThis)
				{
					return (!this.explicitThis) ? 1 : -1;
				}
				if (this.callingConvention != functionPointer.CallingConvention)
				{
					// Calling conventions are ordered by their underlying integer values.
					return ((int) this.callingConvention).CompareTo((int) functionPointer.CallingConvention);
				}
				int returnTypeComparison = this.returnType.Type.CompareTo(functionPointer.ReturnType.Type);
				if (returnTypeComparison != 0)
				{
					return returnTypeComparison;
				}
				// The property is read, so the collection is created if Parameters was never read
				// before.
				if (this.Parameters.Count != functionPointer.Parameters.Count)
				{
					// Fewer parameters sort first. For example, 2 against 3 gives -1 and 3 against
					// 2 gives 1.
					return (this.Parameters.Count < functionPointer.Parameters.Count) ? -1 : 1;
				}
				for (int index = 0; index < this.Parameters.Count; index++)
				{
					// Parameters are compared by type in position order, and the first difference
					// decides.
					int parameterComparison = this.Parameters[index].ParameterType.CompareTo(functionPointer.Parameters[index].ParameterType);
					if (parameterComparison != 0)
					{
						return parameterComparison;
					}
				}
				return 0;
			}
			// Anything that is not an IFunctionPointer, null included, returns -1, so this pointer
			// sorts before it.
			return -1;
		}
	}
}
