/*
 * Represents an expression that yields a method, optionally qualified by a type, and gives it
 * structural equality and a printable form.
 */
using System;

namespace Reflector.CodeModel.Memory
{
    public class MethodOfExpression : Expression, IMethodOfExpression
    {
        private IMethodReference method;
        private ITypeReference type;

        public IMethodReference Method
        {
            get { return this.method; }
            set { this.method = value; }
        }

        public ITypeReference Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// Method must be non-null and equal. Type matches only when both are null or both are
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj)) return true;

            IMethodOfExpression methodOfExpression = obj as IMethodOfExpression;
            if (methodOfExpression != null)
            {
                if (!this.Method.Equals(methodOfExpression.Method)) return false;
                if (this.Type != null)
                {
                    if (!this.Type.Equals(methodOfExpression.Type)) return false;
                }
                else
                {
                    if (methodOfExpression.Type != null) return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// The hash uses Method only, so expressions that differ only in Type share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Method.GetHashCode();
        }

        /// <summary>
        /// Writes a prefix taken from resources, the method, an optional ", " followed by the type,
        /// and a closing parenthesis.
        /// </summary>
        public override string ToString()
        {
            using (System.IO.StringWriter writer = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {                
                writer.Write(My.Resources.CodeModelMemory.GetMethodName);
                writer.Write(this.Method.ToString());
                if (this.Type != null)
                {
                    writer.Write(", ");
                    writer.Write(this.Type.ToString());
                }
                writer.Write(")");
                return writer.ToString();
            }
        }
    }
}
