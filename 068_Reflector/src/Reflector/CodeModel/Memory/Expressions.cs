using System;
using System.IO;
#if !SILVERLIGHT
using System.Windows.Forms;
#endif
using Reflector;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
	#region Expressions

	public abstract class Expression : IExpression
	{
		private int m_IlOffset = OffsetConstants.c_NotSet;

		#region Constructors

		protected Expression()
		{
		}

		#endregion
		#region IHasIlOffset Members

		public virtual int IlOffset
		{
			get { return m_IlOffset; }
			set { m_IlOffset = value; }
		}

		public virtual int StartIlOffset
		{
			get { return this.IlOffset; }
		}

		#endregion
	}

	public class AddressDereferenceExpression : Expression, IAddressDereferenceExpression
	{
		private IExpression expression;

		public IExpression Expression
		{
			get { return this.expression; }
			set 
			{ 
				if (this.expression == value)
					return;
				this.expression = value; 
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IAddressDereferenceExpression result = obj as IAddressDereferenceExpression;
			if (result != null)
				return this.Expression.Equals(result.Expression);

			return false;
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override string ToString()
		{
			return "*" + this.Expression.ToString();
		}

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get 
			{
				int startIlOffset = expression.StartIlOffset;
				if (startIlOffset >= 0)
					return startIlOffset;
				return base.StartIlOffset;
			}
		}

		#endregion
		
	}

	public class AddressOfExpression : Expression, IAddressOfExpression
	{
		private IExpression expression;

		public IExpression Expression
		{
			get { return this.expression; }
			set 
			{ 
				if (this.expression == value)
					return;
				this.expression = value; 
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IAddressOfExpression result = obj as IAddressOfExpression;
			if (result != null)
				return this.Expression.Equals(result.Expression);

			return false;
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override string ToString()
		{
			return "&" + this.Expression.ToString();
		}

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get 
			{
				int startIlOffset = expression.StartIlOffset;
				if (startIlOffset >= 0)
					return startIlOffset;
				return base.StartIlOffset;
			}
		}

		#endregion
	}

	public class AddressOutExpression : Expression, IAddressOutExpression
	{
		private IExpression expression;

		public IExpression Expression
		{
			get { return this.expression; }
			set 
			{ 
				if (this.expression == value)
					return;
				this.expression = value; 
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IAddressOutExpression result = obj as IAddressOutExpression;
			if (result != null)
				return this.Expression.Equals(result.Expression);

			return false;
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override string ToString()
		{
			return "[out]" +  this.Expression.ToString();
		}

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get 
			{
				int startIlOffset = expression.StartIlOffset;
				if (startIlOffset >= 0)
					return startIlOffset;
				return base.StartIlOffset;
			}
		}

		#endregion
	}

	public class AddressReferenceExpression : Expression, IAddressReferenceExpression
	{
		private IExpression expression;

		public IExpression Expression
		{
			get { return this.expression; }
			set 
			{ 
				if (this.expression == value)
					return;
				this.expression = value; 
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IAddressReferenceExpression result = obj as IAddressReferenceExpression;
			if (result != null)
				return this.Expression.Equals(result.Expression);

			return false;
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override string ToString()
		{
			return "*" + this.Expression.ToString();
		}

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get 
			{
				int startIlOffset = expression.StartIlOffset;
				if (startIlOffset >= 0)
					return startIlOffset;
				return base.StartIlOffset;
			}
		}

		#endregion
	}

	public class AnonymousMethodExpression : Expression, IAnonymousMethodExpression
	{
		private IType delegateType;
		private IParameterDeclarationCollection parameters;
		private IMethodReturnType returnType;
		private IBlockStatement body;
		#region IAnonymousMethodExpression Members

		private IMethodDeclaration m_CapturedMethodDeclaration;
		public IMethodDeclaration CapturedMethodDeclaration
		{
			get { return m_CapturedMethodDeclaration; }
			set { m_CapturedMethodDeclaration = value; }
		}


		#endregion

		public IType DelegateType
		{
			get { return this.delegateType; }
			set { this.delegateType = value; }
		}

		public IParameterDeclarationCollection Parameters
		{
			get
			{
				if (this.parameters == null)
					this.parameters = new ParameterDeclarationCollection();
				return this.parameters;
			}
		}

		public IMethodReturnType ReturnType
		{
			get { return this.returnType; }
			set { this.returnType = value; }
		}

		public IBlockStatement Body
		{
			get { return this.body; }
			set { this.body = value; }
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IAnonymousMethodExpression result = obj as IAnonymousMethodExpression;
			if (result != null)
			{
				if (this.Parameters.Count != result.Parameters.Count)
					return false;
				for (int index = 0 ; index < this.Parameters.Count ; index++)
				{
					if (!this.Parameters[index].ParameterType.Equals(result.Parameters[index].ParameterType))
						return false;
				}

				if (!this.ReturnType.Equals(result.ReturnType))
					return false;

				if (!this.Body.Equals(result.Body))
					return false;

				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Equals does not compare the delegate type, so the hash uses only the parameter
			// count.
			return this.Parameters.Count;
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter())
			{
				writer.Write("delegate");

				writer.Write("(");
				IParameterDeclarationCollection parameters = this.Parameters;
				for (int index = 0 ; index < parameters.Count ; index++)
				{
					if (index != 0)
						writer.Write(", ");
					writer.Write(parameters[index].ParameterType.ToString());
				}
				writer.Write(")");

				writer.Write(" ");
				writer.Write(this.Body.ToString());

				return writer.ToString();
			}
		}
	}

	public class ArgumentListExpression : Expression, IArgumentListExpression
	{
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IArgumentListExpression result = obj as IArgumentListExpression;
			if (result != null)
				return true;

			return false;
		}
		
		public override int GetHashCode()
		{
			return 0;
		}
		
		public override string ToString()
		{
			return "__arglist";
		}
	}

	public class ArgumentReferenceExpression : Expression, IArgumentReferenceExpression
	{
		private IParameterReference parameter;

		public IParameterReference Parameter
		{
			get { return this.parameter; }
			set { this.parameter = value; }
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IArgumentReferenceExpression result = obj as IArgumentReferenceExpression;
			if (result != null)
				return this.Parameter.Equals(result.Parameter);

			return false;
		}

		public override int GetHashCode()
		{
			return this.Parameter.GetHashCode();
		}
		
		public override string ToString()
		{
			return this.Parameter.Name;
		}
	}

	#endregion

}
