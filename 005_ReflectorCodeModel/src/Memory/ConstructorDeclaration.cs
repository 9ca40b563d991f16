/*
 * Extends a method declaration with the constructor's initializer invocation, which the setter
 * replaces only when a different reference is given.
 */
namespace Reflector.CodeModel.Memory {
	public class ConstructorDeclaration : MethodDeclaration, IConstructorDeclaration {
		private IMethodInvokeExpression initializer;

		public IMethodInvokeExpression Initializer {
			get {
				return this.initializer;
			}
			set {
				if (value != this.initializer) {
					this.initializer = value;
				}
			}
		}
	}
}
