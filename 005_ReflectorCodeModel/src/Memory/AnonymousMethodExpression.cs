/*
 * Models an anonymous delegate: its delegate type, parameters, return type and body, plus a
 * CapturedMethodDeclaration slot that equality and printing ignore. Parameters is created on first
 * read, so it is never null. StartIlOffset always reports OffsetConstants.c_ArtificallyIntroduced
 * rather than an offset taken from its parts.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	/// <summary>
	/// An anonymous delegate. Equality compares parameter types, return type and body, and the hash
	/// uses only the parameter count.
	/// </summary>
	public class AnonymousMethodExpression : Expression, IAnonymousMethodExpression
	{
		private IType delegateType;
		private IParameterDeclarationCollection parameters;
		private IMethodReturnType returnType;
		private IBlockStatement body;

		private IMethodDeclaration m_CapturedMethodDeclaration = null;

		public IMethodDeclaration CapturedMethodDeclaration
		{
			get
			{
				return this.m_CapturedMethodDeclaration;
			}
			set
			{
				this.m_CapturedMethodDeclaration = value;
			}
		}

		public IType DelegateType
		{
			get
			{
				return this.delegateType;
			}
			set
			{
				this.delegateType = value;
			}
		}

		public IParameterDeclarationCollection Parameters
		{
			get
			{
				if (this.parameters == null)
				{
					this.parameters = new ParameterDeclarationCollection();
				}

				return this.parameters;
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

		public IBlockStatement Body
		{
			get
			{
				return this.body;
			}
			set
			{
				this.body = value;
			}
		}

		/// <summary>
		/// Parameters are matched by position on ParameterType alone, so names may differ.
		/// ReturnType and Body use their own Equals, so a null ReturnType or Body on this side
		/// throws. DelegateType is not compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}

			IAnonymousMethodExpression expression = obj as IAnonymousMethodExpression;
			if (expression != null)
			{
				if (this.Parameters.Count != expression.Parameters.Count)
				{
					return false;
				}

				for (int i = 0; i < this.Parameters.Count; i++)
				{
					if (!this.Parameters[i].ParameterType.Equals(expression.Parameters[i].ParameterType))
					{
						return false;
					}
				}

				if (!this.ReturnType.Equals(expression.ReturnType))
				{
					return false;
				}

				if (!this.Body.Equals(expression.Body))
				{
					return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Uses only the parameter count, so equal expressions always hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Parameters.Count;
		}

		/// <summary>
		/// Writes only the parameter types, e.g. delegate(int, string) followed by the body text;
		/// the return type is not shown.
		/// </summary>
		public override string ToString()
		{
			using (var writer = new StringWriter())
			{
				writer.Write("delegate");
				writer.Write("(");
				IParameterDeclarationCollection parameters = this.Parameters;
				for (int i = 0; i < parameters.Count; i++)
				{
					if (i != 0)
					{
						writer.Write(", ");
					}

					writer.Write(parameters[i].ParameterType.ToString());
				}

				writer.Write(")");
				writer.Write(" ");
				writer.Write(this.Body.ToString());
				return writer.ToString();
			}
		}

		public override int StartIlOffset
		{
			get
			{
				return OffsetConstants.c_ArtificallyIntroduced;
			}
		}
	}
}
