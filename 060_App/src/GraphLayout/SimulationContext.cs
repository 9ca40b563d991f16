/*
 * Holds the per-run state of an iterative layout: the energy model, the layouter, a start time, a
 * random sampler, the current iteration and the energy. Threshold policies read Iteration,
 * ElapsedTicks, Layout and GetModel from it to decide when to stop.
 */
namespace GraphLayout {
	using System;
	using App.Maps;
	using Algorithms;
	using GraphAlgorithms;
	internal class SimulationContext {
		private RandomSampler random;

		private long startTicks;

		private EnergyModel layout;

		private IterativeLayouter layouter;

		private int iteration;

		private double energy;

		internal SimulationContext(EnergyModel model, IterativeLayouter layouter)
			: this(model, layouter, true) {
		}

		internal SimulationContext(EnergyModel model, IterativeLayouter layouter, bool seeded) {
			this.layout = model;
			this.layouter = layouter;
			this.startTicks = UtilityHelpers.GetUnixTimeMilliseconds();
			// Seeded contexts all use the fixed seed 1337, while unseeded ones use the sampler's
			// default constructor.
			if (seeded) {
				this.random = new RandomSampler(1337L);
				return;
			}

			this.random = new RandomSampler();
		}

		internal virtual IterativeLayouter GetModel() {
			return this.layouter;
		}

		public virtual long StartTicks {
			get {
				return this.startTicks;
			}
		}

		public virtual double Energy {
			get {
				return this.energy;
			}
			internal set {
				this.energy = value;
			}
		}

		public virtual IDiagram Layout {
			get {
				return this.layout;
			}
		}

		internal virtual void set_Layout(EnergyModel model) {
			this.layout = model;
		}

		public virtual int Iteration {
			get {
				return this.iteration;
			}
			internal set {
				this.iteration = value;
			}
		}

		public virtual RandomSampler Random {
			get {
				return this.random;
			}
		}

		public virtual long ElapsedTicks {
			get {
				// This is measured from the start time taken in the constructor, not per
				// iteration.
				return UtilityHelpers.GetUnixTimeMilliseconds() - this.startTicks;
			}
		}

		internal virtual EnergyModel GetLayout() {
			return this.layout;
		}

		public virtual double ViewWidth {
			get {
				// ViewWidth and ViewHeight return the layouter's EdgeSpacing and NodeSpacing
				// respectively.
				return this.layouter.EdgeSpacing;
			}
		}

		public virtual double ViewHeight {
			get {
				return this.layouter.NodeSpacing;
			}
		}
	}
}
