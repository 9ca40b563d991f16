/*
 * A method declaration that also carries an initializer call expression; everything else,
 * including equality, comes from MethodDeclaration.
 */
using System;

namespace Reflector.CodeModel.Memory
{
    public class ConstructorDeclaration : MethodDeclaration, IConstructorDeclaration
    {
        private IMethodInvokeExpression initializer;
        public IMethodInvokeExpression Initializer
        {
            get { return this.initializer; }
            set { if (value != this.initializer) this.initializer = value; }
        }
    }
}
