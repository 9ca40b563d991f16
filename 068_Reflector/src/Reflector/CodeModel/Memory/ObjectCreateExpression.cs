/*
 * Models a `new` expression: the type being created, the constructor used, its argument list and
 * an optional initializer block. Equality compares the constructor, the arguments in order and the
 * initializer, but not Type. Hashing uses the constructor alone. ToString renders the type, the
 * arguments in parentheses and the initializer expressions in braces. StartIlOffset lowers the
 * node's own offset to the earliest non-negative offset among its arguments.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class ObjectCreateExpression : Expression, IObjectCreateExpression, IExpression, IHasIlOffset
    {
        private IMethodReference constructor;
        private IExpressionCollection arguments;
        private IBlockExpression initializer;
        private IType type;

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            IObjectCreateExpression expression = obj as IObjectCreateExpression;
            if (expression != null)
            {
                // A null constructor equals only another null constructor. A non-null one is
                // compared with Equals.
                if (this.Constructor != null)
                {
                    if (!this.Constructor.Equals(expression.Constructor))
                    {
                        return false;
                    }
                }
                else if (expression.Constructor != null)
                {
                    return false;
                }
                // The Arguments getter creates empty lists on demand, so two expressions without
                // arguments match here on a count of 0.
                if (this.Arguments.Count != expression.Arguments.Count)
                {
                    return false;
                }
                for (int i = 0; i < this.Arguments.Count; i++)
                {
                    if (!this.Arguments[i].Equals(expression.Arguments[i]))
                    {
                        return false;
                    }
                }
                // An initializer on only one side makes the two expressions unequal, while both
                // null passes.
                if (this.Initializer != null)
                {
                    if (!this.Initializer.Equals(expression.Initializer))
                    {
                        return false;
                    }
                }
                else if (expression.Initializer != null)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.Constructor.GetHashCode();
        }

        /// <summary>
        /// Type must be set. The brace part is written only when an initializer exists, with its
        /// expressions separated by commas. Example: a type printing as Point, arguments printing
        /// as 1 and 2, and one initializer expression printing as X = 3 give `new Point(1, 2) { X =
        /// 3 }`.
        /// </summary>
        public override string ToString()
        {
            string str;
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write("new ");
                writer.Write(this.Type.ToString());
                writer.Write("(");
                for (int i = 0; i < this.Arguments.Count; i++)
                {
                    if (i != 0)
                    {
                        writer.Write(", ");
                    }
                    writer.Write(this.Arguments[i].ToString());
                }
                writer.Write(")");
                if (this.Initializer != null)
                {
                    writer.Write(" { ");
                    for (int j = 0; j < this.Initializer.Expressions.Count; j++)
                    {
                        if (j != 0)
                        {
                            writer.Write(", ");
                        }
                        writer.Write(this.Initializer.Expressions[j].ToString());
                    }
                    writer.Write(" }");
                }
                str = writer.ToString();
            }
            return str;
        }

        public IType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                if (this.type != value)
                {
                    this.type = value;
                }
            }
        }

        public IMethodReference Constructor
        {
            get
            {
                return this.constructor;
            }
            set
            {
                if (this.constructor != value)
                {
                    this.constructor = value;
                }
            }
        }

        public IExpressionCollection Arguments
        {
            get
            {
                if (this.arguments == null)
                {
                    this.arguments = new ExpressionCollection();
                }
                return this.arguments;
            }
        }

        public IBlockExpression Initializer
        {
            get
            {
                return this.initializer;
            }
            set
            {
                this.initializer = value;
            }
        }

        /// <summary>
        /// Reads the arguments field rather than the property, so asking for an offset does not
        /// create an empty list. An argument offset is skipped when it is negative, or when the
        /// running value is already non-negative and not greater than it; otherwise it replaces the
        /// running value. Example: base -1 with arguments 20 and 14 gives 20, then 14. Base 10 with
        /// the same arguments stays 10.
        /// </summary>
        public override int StartIlOffset
        {
            get
            {
                int startIlOffset = base.StartIlOffset;
                if (this.arguments != null)
                {
                    foreach (IExpression expression in this.arguments)
                    {
                        int argumentOffset = expression.StartIlOffset;
                        if ((argumentOffset < 0) || ((startIlOffset >= 0) && ((argumentOffset >= 0) && (argumentOffset >= startIlOffset))))
                        {
                            continue;
                        }
                        startIlOffset = argumentOffset;
                    }
                }
                return startIlOffset;
            }
        }
    }
}
