/*
 * Sums child force evaluators into one vector: a subclass picks the children for each vertex, and
 * Evaluate adds every child's output onto the caller's result without clearing it first.
 */
namespace GraphLayout {
	using Collections;
	internal abstract class CompositeForce : IFunctionEvaluator {
		private IMutableVector scratch;

		protected abstract IObjectList GetChildren(IVertex vertex, SimulationContext context);

		public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result) {
			IObjectList target;
			IFunctionEvaluator force;
			target = this.GetChildren(vertex, context);
			if ((((target != null) && (!target.Empty)))) {
				int i;
				for (i = 0; (i < target.Count); i++) {
					force = (IFunctionEvaluator)target.GetElementAt(i);
					// The one scratch vector is shared by all children, and Normalize is called on
					// it before each reuse.
					this.scratch.Normalize();
					result.AddVector(force.Evaluate(vertex, context, this.scratch));
				}

				return result;
			}

			return result;
		}

		public CompositeForce() {
			this.scratch = new Point3F();
		}
	}
}
