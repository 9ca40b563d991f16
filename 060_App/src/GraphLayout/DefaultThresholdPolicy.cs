/*
 * Threshold policy without a time limit, whose energy and speed thresholds are set together by one
 * Factor.
 */
namespace GraphLayout {
	internal class DefaultThresholdPolicy : ThresholdPolicy {
		private double factor;

		public DefaultThresholdPolicy() {
			this.MaxTicks = long.MaxValue;
			this.Factor = 1;
		}

		public virtual double Factor {
			get {
				return this.factor;
			}
			set {
				this.factor = value;
				this.ApplyFactor(value);
			}
		}

		private void ApplyFactor(double factor) {
			double energyStart;
			double energySpan;
			double speedStart;
			double speedSpan;
			energyStart = 0.5;
			energySpan = 0.48;
			// A factor of 1 gives MinEnergy 0.02 and MinSpeed 0.02; a factor of 0 gives 0.5 and
			// 0.2.
			this.MinEnergy = energyStart - energySpan * factor;
			speedStart = 0.2;
			speedSpan = 0.18000000000000002;
			this.MinSpeed = speedStart - speedSpan * factor;
		}
	}
}
