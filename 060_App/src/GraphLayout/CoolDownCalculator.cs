/*
 * Gives each connected component its own cool-down factor and applies it to node damping during an
 * iterative layout. Initialize registers three hooks. Before the run, CoolDownFactorHandler stores
 * a per-node factor in a node map under FactorKey. At each step, DecayHandler sets every node's
 * Damping to its GetMinY value times one minus that factor. At the end, ClearFactorHandler passes
 * the map to RegisterNodeMap. A Factor of zero creates no map, and when no provider is found under
 * FactorKey the later hooks return at once.
 */
namespace GraphLayout {
	using System;
	using Collections;
	using App.Maps;
	using GraphAlgorithms;
	internal class CoolDownCalculator : GroupNodeAnimatorBase {
		/// <summary>
		/// Key under which the per-node factor map is stored on the layout graph; it is assigned in
		/// the static constructor.
		/// </summary>
		public static readonly object FactorKey;

		private double factor;

		public CoolDownCalculator(double factor) {
			this.factor = factor;
		}

		public override void Initialize(IterativeLayouter layouter) {
			base.Initialize(layouter);
			layouter.AddInitialHook(new CoolDownCalculator.CoolDownFactorHandler(this));
			layouter.AddStepHook(new CoolDownCalculator.DecayHandler());
			layouter.AddFinalHook(new CoolDownCalculator.ClearFactorHandler());
		}

		public virtual double Factor {
			get {
				return this.factor;
			}
			set {
				this.factor = value;
			}
		}

		static CoolDownCalculator() {
			FactorKey = "CoolDownCalculator.DP_KEY_COOL_DOWN_FACTOR";
		}

		private sealed class ClearFactorHandler : IWorkItem {
			public ClearFactorHandler() {
			}

			public void Process(SimulationContext context, EnergyModel model) {
				LayoutGraph graph;
				ITypedAccessor dataProvider;
				graph = model.GetBox();
				dataProvider = graph.GetDataProvider(FactorKey);
				if ((dataProvider == null)) {
					return;
				}

				graph.RegisterNodeMap((IMutableStore)dataProvider);
			}
		}

		internal class CoolDownFactorHandler : IWorkItem {
			private readonly CoolDownCalculator owner;

			public virtual void Process(SimulationContext context, EnergyModel model) {
				// Zero means no cool-down, so no map is created.
				if ((this.owner.factor == 0D)) {
					return;
				}

				LayoutGraph graph;
				IMutableStore dataProvider;
				graph = model.GetBox();
				dataProvider = graph.CreateNodeMap();
				graph.SetDataProvider(FactorKey, dataProvider);
				foreach (NodeList component in ComponentAlgorithms.ConnectedComponents(graph)) {
					INodeCursor edgeNodeCursor;
					Vertex node;
					edgeNodeCursor = component.GetNodeCursor();
					while (edgeNodeCursor.IsValid) {
						node = edgeNodeCursor.Node;
						// Every node of a component gets the same value, since it depends only on
						// component.Count.
						dataProvider.SetDouble(node, this.ComputeFactor(component.Count));
						edgeNodeCursor.Advance();
					}
				}
			}

			internal virtual double ComputeFactor(int componentSize) {
				double result;
				// Gives 0.1/size, raised to the owner's factor when smaller, and the owner's
				// factor for components over 32 nodes. With factor 0.01: size 4 gives 0.025, size
				// 20 gives 0.005 and so 0.01, and size 40 gives 0.01.
				result = this.baseFactor / componentSize;
				if (result < this.owner.factor || componentSize > 32) {
					result = this.owner.factor;
				}

				Console.Out.WriteLine("returning factor " + result);
				return result;
			}

			private double baseFactor = 0.1;

			internal CoolDownFactorHandler(CoolDownCalculator owner) {
				this.owner = owner;
			}
		}

		internal class DecayHandler : IWorkItem {
			public virtual void Process(SimulationContext context, EnergyModel model) {
				LayoutGraph coolDownGraph;
				ITypedAccessor coolDownDataProvider;
				INodeCursor graphNodeCursor;
				Vertex node;
				EnergyModel.NodeEnergy lyNodeLayout;
				double current;
				double coolDown;
				coolDownGraph = model.GetBox();
				coolDownDataProvider = coolDownGraph.GetDataProvider(FactorKey);
				if (coolDownDataProvider == null) {
					return;
				}

				graphNodeCursor = coolDownGraph.GetNodeCursor();
				while (graphNodeCursor.IsValid) {
					node = graphNodeCursor.Node;
					lyNodeLayout = model.GetNodeState(node);
					current = lyNodeLayout.GetMinY();
					coolDown = coolDownDataProvider.GetDoubleValue(node);
					// Example: a value of 0.8 with a factor of 0.1 becomes 0.72.
					lyNodeLayout.Damping = current * (1D - coolDown);
					graphNodeCursor.Advance();
				}
			}
		}
	}
}
