/*
 * Holds an applied attribute as a reference to its constructor plus an argument list that is
 * created empty on first access, so Arguments never returns null.
 */
namespace Reflector.CodeModel.Memory {
	public class CustomAttribute : ICustomAttribute {
		private IMethodReference constructor;
		private IExpressionCollection arguments;

		public IMethodReference Constructor {
			get { return this.constructor; }
			set {
				if (this.constructor != value) {
					this.constructor = value;
				}
			}
		}

		public IExpressionCollection Arguments {
			get {
				if (this.arguments == null) {
					this.arguments = new ExpressionCollection();
				}
				return this.arguments;
			}
		}
	}
}
