/*
 * Models indexed access through a property, stored as a property-reference target plus a list of
 * index expressions. Equality requires equal targets and equal indices in the same order, and
 * hashing uses the target alone. ToString prints the target's own target followed by the indices
 * in braces. StartIlOffset takes the earliest non-negative offset across the node, its target and
 * its indices.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class PropertyIndexerExpression : Expression, IPropertyIndexerExpression, IExpression, IHasIlOffset
    {
        private IExpressionCollection indices;
        private IPropertyReferenceExpression target;

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            IPropertyIndexerExpression expression = obj as IPropertyIndexerExpression;
            if (expression != null)
            {
                if (!this.Target.Equals(expression.Target))
                {
                    return false;
                }
                if (this.Indices.Count != expression.Indices.Count)
                {
                    return false;
                }
                for (int i = 0; i < this.Indices.Count; i++)
                {
                    if (!this.Indices[i].Equals(expression.Indices[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.Target.GetHashCode();
        }

        public override string ToString()
        {
            string str;
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                // Prints Target.Target, the object the property is read through, not the property
                // reference itself. The indices go through the writer's object overload, which
                // formats each one as text.
                writer.Write(this.Target.Target.ToString());
                writer.Write("{");
                for (int i = 0; i < this.Indices.Count; i++)
                {
                    if (i != 0)
                    {
                        writer.Write(", ");
                    }
                    writer.Write(this.Indices[i]);
                }
                writer.Write("}");
                str = writer.ToString();
            }
            return str;
        }

        /// <summary>
        /// Target must be set. The indices are read from the field, so no empty list is created. An
        /// index replaces the running value when the running value is negative, or when the index
        /// is non-negative and smaller. Example: base -1, target 30 and indices 24 and 40 give 30,
        /// then 24, and 40 is skipped.
        /// </summary>
        public override int StartIlOffset
        {
            get
            {
                int startIlOffset = base.StartIlOffset;
                int targetOffset = this.target.StartIlOffset;
                if ((startIlOffset < 0) || ((targetOffset >= 0) && (targetOffset < startIlOffset)))
                {
                    startIlOffset = targetOffset;
                }
                if (this.indices != null)
                {
                    foreach (IExpression expression in this.indices)
                    {
                        int indexOffset = expression.StartIlOffset;
                        if ((startIlOffset >= 0) && ((indexOffset < 0) || (indexOffset >= startIlOffset)))
                        {
                            continue;
                        }
                        startIlOffset = indexOffset;
                    }
                }
                return startIlOffset;
            }
        }

        /// <summary>
        /// Created empty on first read, so Equals and ToString can count the indices without a null
        /// check.
        /// </summary>
        public IExpressionCollection Indices
        {
            get
            {
                if (this.indices == null)
                {
                    this.indices = new ExpressionCollection();
                }
                return this.indices;
            }
        }

        public IPropertyReferenceExpression Target
        {
            get
            {
                return this.target;
            }
            set
            {
                if (this.target != value)
                {
                    this.target = value;
                }
            }
        }
    }
}
