/*
 * Damps one node's energy state: Run negates the GetOrigin vector, translates it by a scalar made
 * from speed, GetMaxX and the damping coefficient, and translates the node by the result.
 */
namespace GraphLayout {
	using System;
	internal class DampingForce : IOperationRunner {
		private double damping;

		internal DampingForce()
			: this(100) {
		}

		internal DampingForce(double damping) {
			this.damping = damping;
		}

		public virtual double Damping {
			get {
				return this.damping;
			}
			set {
				this.damping = value;
			}
		}

		public virtual void Run(EnergyModel.NodeEnergy node, SimulationContext context, IMutableVector result) {
			if (((node.GetMinY() == 0) || (node.GetMaxX() == 1))) {
				return;
			}

			double speed;
			speed = Math.Sqrt(node.GetMinY());
			if ((speed == 0)) {
				return;
			}

			IVector checkForceSum;
			checkForceSum = node.GetOrigin();
			if ((checkForceSum.IsZero())) {
				return;
			}

			result.Set(checkForceSum.GetX(), checkForceSum.GetY(), checkForceSum.GetZ());
			result.Negate();
			// Example: a GetMinY of 0.25 gives a speed of 0.5; with GetMaxX at 0.2 and the default
			// damping of 100 the scalar is 0.8 × 0.5 × 100 = 40.
			result.Translate(((1 - node.GetMaxX())
			                           * speed) * this.damping);
			node.Translate(result);
		}
	}
}
