// Stands in for CustomAttribute.cs (same folder), whose argument blob decoder reads hidden type names
// and stays out of the build. This one keeps the arguments it is given; an attribute known only by
// its blob has its arguments not decoded: an empty collection.
using System;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
namespace Reflector.CodeModel.Assembly
{
	internal class CustomAttribute : ICustomAttribute
	{
		private IMethodReference constructor;
		private IExpression[] arguments;

		public CustomAttribute(Module module, IMethodReference constructor, int data)
			: this(constructor, null)
		{
		}

		public CustomAttribute(IMethodReference constructor, IExpression[] arguments)
		{
			if (constructor == null)
				throw new NullReferenceException();

			this.constructor = constructor;
			this.arguments = arguments;
		}

		public CustomAttribute(Module module, IMethodReference constructor, IExpression[] arguments, byte[] data)
			: this(constructor, arguments)
		{
		}

		public IMethodReference Constructor
		{
			get { return constructor; }
			set { throw new NotSupportedException(); }
		}

		public IExpressionCollection Arguments
		{
			get
			{
				IExpressionCollection values = new ExpressionCollection();
				if (this.arguments != null)
					values.AddRange(this.arguments);
				return values;
			}
		}

		public override string ToString()
		{
			return "[" + Constructor.DeclaringType.ToString() + "]";
		}
	}
}
