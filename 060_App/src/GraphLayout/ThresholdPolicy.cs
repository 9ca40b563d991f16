/*
 * Stop condition for the iterative layout, with thresholds on GetMaxX and GetMaxY plus optional
 * iteration and time limits. GetWeight reports progress toward stopping without any smoothing.
 * Matches casts the context's layouter to PausableLayouter on every call, and GetWeight calls
 * Matches first, so the layouter must be one.
 */
namespace GraphLayout {
    internal class ThresholdPolicy : IPredicate {
        protected double minEnergy;
        protected double minSpeed;

        protected int maxIterations = 2147483647;
        /// <summary>
        /// long.MaxValue means no time limit, and MaxTicks maps 0 to it.
        /// </summary>
        protected long maxTicks = 9223372036854775807L;

        public ThresholdPolicy()
            : this(0.05, 0.03) {
        }

        public ThresholdPolicy(double minEnergy, double minSpeed) {
            this.minEnergy = minEnergy;
            this.minSpeed = minSpeed;
        }

        public virtual double MinEnergy {
            get {
                return minEnergy;
            }
            set {
                minEnergy = value;
            }
        }

        public virtual double MinSpeed {
            get {
                return minSpeed;
            }
            set {
                minSpeed = value;
            }
        }

        public virtual int MaxIterations {
            get {
                return maxIterations;
            }
            set {
                if ((value != 0)) {
                    maxIterations = value;
                    return;
                }

                maxIterations = 2147483647;
            }
        }

        public virtual long MaxTicks {
            get {
                return maxTicks;
            }
            set {
                if ((value != 0L)) {
                    maxTicks = value;
                    return;
                }

                maxTicks = 9223372036854775807L;
            }
        }

        public virtual double GetWeight(SimulationContext context) {
            double energyRange;
            double energyProgress;
            double iterationProgress;
            double progress;
            double timeProgress;
            if ((this.Matches(context))) {
                return 1;
            }

            energyRange = 1 - minEnergy;
            // Progress is 0 when GetMaxX is 1 and reaches 1 when GetMaxX falls to minEnergy.
            // Example with minEnergy 0.05 and GetMaxX 0.525: 1 - 0.475/0.95 = 0.5.
            energyProgress = 1 - ((context.Layout.GetMaxX() - minEnergy) / energyRange);
            iterationProgress = 0;
            // Limits left at their maximum values add no iteration or time term.
            if (((maxIterations > 0) && (maxIterations < 2147483647))) {
                iterationProgress = (double)context.Iteration / (double)maxIterations;
            }

            progress = System.Math.Max(energyProgress, iterationProgress);
            timeProgress = 0;
            if (((maxTicks > 0L) && (maxTicks < 9223372036854775807L))) {
                // Time comes from the layouter's elapsed time since its last check, not from the
                // context's start time.
                timeProgress = (double)((PausableLayouter)context.GetModel()).GetElapsedSinceCheck()
                     / (double)maxTicks;
            }

            progress = System.Math.Max(progress, timeProgress);
            if ((progress < 0)) {
                progress = 0;
            }

            // Kept below 1 so only a matching state returns exactly 1.
            if ((progress > 1)) {
                progress = 0.9999999;
            }

            return progress;
        }

        public virtual bool Matches(SimulationContext context) {
            // Fewer than two nodes, or going past the time or iteration limit, counts as finished.
            if (!(((context.Layout.GetBox().NodeCount >= 2)
                   && (((PausableLayouter)context.GetModel()).GetElapsedSinceCheck() <= maxTicks))
                  && (context.Iteration < maxIterations))) {
                return true;
            }

            // Otherwise the energy and speed measures must both be below their thresholds.
            if ((context.Layout.GetMaxX() < minEnergy)) {
                return (context.Layout.GetMaxY() < minSpeed);
            }

            return false;
        }
    }
}
