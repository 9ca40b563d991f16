/*
 * Models a return statement with an optional value, giving it structural equality, a printed form
 * and the earliest IL offset it covers.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.IO;

    public class MethodReturnStatement : Statement, IMethodReturnStatement
	{
		private IExpression expression;		
	
        public IExpression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj)) return true;

			IMethodReturnStatement methodReturnStatement = obj as IMethodReturnStatement;
			if (methodReturnStatement != null)
			{
				// A null expression matches only another null expression.
				if (this.Expression != null)
                {
                    if (!this.Expression.Equals(methodReturnStatement.Expression)) return false;
                }
                else
                {
                    if (methodReturnStatement.Expression != null) return false;
                }

				return true;
			}

			return false;
		}

        public override int GetHashCode()
        {
            // Return statements without a value all hash to 0.
            return (this.Expression != null) ? this.Expression.GetHashCode() : 0;
        }

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter())
			{
				writer.Write("return");
                if (this.Expression != null)
                {
                    writer.Write(" ");
                    writer.Write(this.Expression.ToString());
                }
				writer.Write(";");
				// The output ends with a line break, as in "return x;" or, when there is no value,
				// "return;".
				writer.WriteLine();
				return writer.ToString();
			}
		}

        public override int StartIlOffset
        {
            get
            {
                // Starts from this statement's own IlOffset and takes the expression's offset when
                // that is non-negative and either smaller or the own offset is negative. For
                // example, own 12 and expression 3 give 3.
                int start = IlOffset;
                if (expression != null)
                {
                    int e = expression.StartIlOffset;
                    if (e >= 0)
                    {
                        if (start < 0 || e < start)
                            start = e;
                    }
                }

                return start;
            }
        }
	}
}
