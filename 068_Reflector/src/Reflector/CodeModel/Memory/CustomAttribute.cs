/*
 * Holds an attribute's constructor reference and its argument expressions. The argument list is
 * created empty on first read, and the class defines no equality override.
 */
using System;

namespace Reflector.CodeModel.Memory
{
    public class CustomAttribute : ICustomAttribute
    {
        private IMethodReference constructor;
        private IExpressionCollection arguments;
        public IMethodReference Constructor
        {
            get { return this.constructor; }
            set { if (this.constructor != value) this.constructor = value; }
        }
        public IExpressionCollection Arguments
        {
            get
            {
                if (this.arguments == null)
                    this.arguments = new ExpressionCollection();
                return this.arguments;
            }
        }
    }
}
