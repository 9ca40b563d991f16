/*
 * Stop condition with a smoothed progress estimate. Matches decides when the run ends. GetWeight
 * turns energy, speed, iteration count and elapsed time into a progress value from 0 to 1,
 * smoothed across calls in smoothedWeight.
 */
namespace GraphLayout {
	using System;
	internal class SmoothedThresholdPolicy : IPredicate {
		protected double minEnergy;

		protected double minSpeed;

		private double smoothedWeight;

		protected int maxIterations = 2147483647;

		protected long maxTicks = 30000L;

		public SmoothedThresholdPolicy()
			: this(0.03, 0.02) {
			this.maxTicks = 30000L;
		}

		public SmoothedThresholdPolicy(double minEnergy, double minSpeed) {
			this.minEnergy = minEnergy;
			this.minSpeed = minSpeed;
		}

		public virtual double MinEnergy {
			get {
				return this.minEnergy;
			}
			set {
				this.minEnergy = value;
			}
		}

		public virtual double MinSpeed {
			get {
				return this.minSpeed;
			}
			set {
				this.minSpeed = value;
			}
		}

		public virtual int MaxIterations {
			get {
				return this.maxIterations;
			}
			set {
				// Zero means no limit; int.MaxValue also turns off the iteration term in
				// GetWeight.
				if ((value != 0)) {
					this.maxIterations = value;
					return;
				}

				this.maxIterations = 2147483647;
			}
		}

		public virtual long MaxTicks {
			get {
				return this.maxTicks;
			}
			set {
				if ((value != 0L)) {
					this.maxTicks = value;
					return;
				}

				this.maxTicks = long.MaxValue;
			}
		}

		public virtual double GetWeight(SimulationContext context) {
			double energyRange;
			IDiagram layout;
			double energyProgress;
			double combinedRange;
			double combinedProgress;
			if ((this.Matches(context))) {
				return 1;
			}

			// The smoothed value is reset on the first iteration, so a reused policy does not
			// carry progress over from a previous run.
			if ((context.Iteration < 1)) {
				this.smoothedWeight = 0;
			}

			energyRange = 1 - this.minEnergy;
			layout = context.Layout;
			energyProgress = (1 - layout.GetMaxX()) / energyRange;
			combinedRange = 1 - (this.minEnergy + this.minSpeed);
			combinedProgress = (1 - (layout.GetMaxX() + layout.GetMaxY()))
			     / combinedRange;
			double speedRange = 1 - this.minSpeed;
			double speedProgress = (1 - layout.GetMaxY()) / speedRange;
			// Example with thresholds 0.03 and 0.02 and both GetMaxX and GetMaxY at 0.5: energy
			// 0.5/0.97 ≈ 0.515, combined 0/0.95 = 0, speed 0.5/0.98 ≈ 0.510. The weight is ≈
			// 0.257, and squared it is ≈ 0.066.
			double weight = energyProgress * 0.4 + combinedProgress * 0.5 + speedProgress * 0.1;
			weight = weight * weight;
			double iterationProgress = 0;
			if ((this.maxIterations > 0) && (this.maxIterations < 2147483647)) {
				iterationProgress = (double)context.Iteration / this.maxIterations;
			}

			double progress = Math.Max(weight, iterationProgress);
			double timeProgress = 0;
			if ((this.maxTicks > 0) && (this.maxTicks < 9223372036854775807L)) {
				timeProgress = (double)context.ElapsedTicks / this.maxTicks;
			}

			progress = Math.Max(progress, timeProgress);
			// Each call moves 40% of the way toward the new progress: starting from 0 with a
			// progress of 0.5, the values are 0.2, 0.32, then 0.392.
			this.smoothedWeight = this.smoothedWeight * 0.6 + progress * 0.4;
			progress = this.smoothedWeight;
			if ((progress < 0)) {
				progress = 0;
			}

			if ((progress > 1)) {
				// Clamped just below 1, so only Matches can report exactly 1.
				progress = 0.9999999;
			}

			return progress;
		}

		public virtual bool Matches(SimulationContext context) {
			// Fewer than two nodes, running past maxTicks or reaching maxIterations ends the run
			// at once. Otherwise GetMaxX and GetMaxY must both fall below their thresholds.
			bool withinLimits = (((context.Layout.GetBox().NodeCount >= 2)
			         && (context.ElapsedTicks <= this.maxTicks)) && (context.Iteration < this.maxIterations));
			if (withinLimits) {
				if ((context.Layout.GetMaxX() < this.minEnergy)) {
					return (context.Layout.GetMaxY() < this.minSpeed);
				}

				return false;
			}

			return true;
		}
	}
}
