/*
 * Models a call whose callee is itself an expression and whose arguments form an ordered list.
 * Equality is structural over both, and StartIlOffset reports the earliest known IL offset found
 * in the call or in any of its parts.
 */
namespace Reflector.CodeModel.Memory
{
    using System;

    public class MethodInvokeExpression : Expression, IMethodInvokeExpression
	{
		IExpression method;
		IExpressionCollection arguments;

		public IExpression Method
		{
			get { return this.method; }
			set
			{
				if (this.method != value)
				{					
					this.method = value;
				}
			}
		}

		public IExpressionCollection Arguments
		{
			get 
			{
                // Created on first read, so Arguments is never null; StartIlOffset reads the field
                // directly and skips its loop when no list was ever made.
                if (this.arguments == null) this.arguments = new ExpressionCollection();
				return this.arguments;
			}
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj)) return true;

			IMethodInvokeExpression methodInvokeExpression = obj as IMethodInvokeExpression;
			if (methodInvokeExpression != null)
			{
				// Method must be non-null. The arguments must match in count and then one by one,
				// in order.
				if (!this.Method.Equals(methodInvokeExpression.Method)) return false;
				if (this.Arguments.Count != methodInvokeExpression.Arguments.Count) return false;
				for (int i = 0; i < this.Arguments.Count; i++)
				{
					if (!this.Arguments[i].Equals(methodInvokeExpression.Arguments[i])) return false;
				}

				return true;
			}

			return false;
		}

        public override int GetHashCode()
        {
            return this.Method.GetHashCode();
        }

        public override string ToString()
        {
            using (System.IO.StringWriter writer = new System.IO.StringWriter())
            {
                writer.Write(this.Method.ToString());
                writer.Write("(");
                for (int i = 0; i < this.Arguments.Count; i++)
                {
                    if (i != 0) writer.Write(", ");
                    writer.Write(this.Arguments[i].ToString());
                }
                writer.Write(")");
                return writer.ToString();
            }
        }

        /// <summary>
        /// Negative offsets are treated as absent, and the smallest non-negative value among the
        /// node, its method and its arguments is kept. For example, own -1, method 10 and arguments
        /// 4 and -1 give 10, then 4, and the -1 is skipped, so the result is 4. If every offset is
        /// negative, the result stays negative. Method must be non-null.
        /// </summary>
        public override int StartIlOffset
        {
            get
            {
                int start = base.StartIlOffset;
                int m = method.StartIlOffset;
                if (start < 0 || (m >= 0 && m < start)) start = m;

                if (arguments != null)
                {
                    foreach (IExpression argument in arguments)
                    {
                        int a = argument.StartIlOffset;
                        if (start >= 0 && (a < 0 || a >= start))
                            continue;
                        start = a;
                    }
                }

                return start;
            }
        }
	}
}
