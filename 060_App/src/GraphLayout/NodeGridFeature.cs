/*
 * Keeps a NodeGrid over the layout graph available during an iterative layout by hooking into the
 * layouter at three points. Before each step, the setup handler builds a fresh grid, replaces the
 * graph listener that tracks it, and publishes it through a data provider under GridKey. It also
 * subscribes the model once so that edge-parameter changes refresh the grid. The initial hook
 * clears and rebuilds an existing grid, and the final hook removes the listener and the provider.
 * FindGrid and GetGrid read the grid back through that provider and therefore only work between
 * setup and cleanup.
 */
namespace GraphLayout
{
    using GraphAlgorithms;
    using App.Maps;
    using System;

    internal class NodeGridFeature : GroupNodeAnimatorBase
    {
        /// <summary>
        /// Lookup key for the data provider; FindGrid and the setup and cleanup handlers must all
        /// use this same key.
        /// </summary>
        public static readonly object GridKey = "NodeGridFeature.DP_KEY_NODE_GRID";
        private NodeGrid grid;
        private int gridSize;
        private NodeGridListener gridListener;

        /// <summary>
        /// Default grid size of 300, used for both grid dimensions.
        /// </summary>
        public NodeGridFeature() : this(300)
        {
        }

        public NodeGridFeature(int gridSize)
        {
            this.gridSize = gridSize;
        }

        public override void Initialize(IterativeLayouter layouter)
        {
            base.Initialize(layouter);
            layouter.AddPreStepHook(new GridSetupHandler(this));
            layouter.AddInitialHook(new GridResetHandler(this));
            layouter.AddFinalHook(new GridCleanupHandler(this));
        }

        public static NodeGrid GetGrid(IDiagram diagram) => 
            FindGrid(diagram.GetBox());

        public static NodeGrid FindGrid(LayoutGraph graph)
        {
            ITypedAccessor provider = graph.GetDataProvider(GridKey);
            if (provider == null)
            {
                // Thrown when no provider is registered, that is, before the first setup or after
                // cleanup.
                throw new InvalidOperationException("No DataProvider containing the grid found.Has the feature NodeGridFeature been added to the GenericOrganicLayouter?");
            }
            // The provider ignores its holder argument, so null is passed.
            return (NodeGrid) provider.GetValue(null);
        }

        private sealed class GridSetupHandler : IWorkItem
        {
            private readonly NodeGridFeature feature;
            /// <summary>
            /// The model that GridMoveHandler was last attached to, compared by reference.
            /// </summary>
            private EnergyModel listenedModel;

            public GridSetupHandler(NodeGridFeature feature)
            {
                this.feature = feature;
            }

            public void Process(SimulationContext context, EnergyModel model)
            {
                // A new grid is created on each call. The previous graph listener is replaced,
                // and the model listener is added once per model.
                this.feature.grid = new NodeGrid(this.feature.gridSize, this.feature.gridSize, new NodeValueProvider(model));
                this.feature.grid.Build(model.GetBox());
                if (this.feature.gridListener != null)
                {
                    model.GetBox().RemoveGraphListener(this.feature.gridListener);
                }
                this.feature.gridListener = new NodeGridListener(this.feature.grid);
                model.GetBox().AddGraphListener(this.feature.gridListener);
                // The provider reads the feature's grid field on each request, so it always hands
                // out the most recently built grid.
                model.GetBox().AddDataProvider(NodeGridFeature.GridKey, new GridDataProvider(this));
                if (this.listenedModel != model)
                {
                    this.listenedModel = model;
                    model.AddListener(new GridMoveHandler(this));
                }
            }

            private sealed class NodeValueProvider : NodeGrid.INodeValueSource
            {
                private readonly EnergyModel model;

                public NodeValueProvider(EnergyModel model)
                {
                    this.model = model;
                }

                /// <summary>
                /// Supplies each node's width to the grid, or 0 for a node the model has no vertex
                /// for.
                /// </summary>
                public double GetValue(Vertex node)
                {
                    IVertex vertex = this.model.GetVertex(node);
                    return ((vertex == null) ? 0.0 : vertex.GetWidth());
                }
            }

            private sealed class GridMoveHandler : IEdgeListener
            {
                private readonly NodeGridFeature.GridSetupHandler handler;

                public GridMoveHandler(NodeGridFeature.GridSetupHandler handler)
                {
                    this.handler = handler;
                }

                /// <summary>
                /// Refreshes the feature's current grid from the changed parameters, distances
                /// first and sizes second, with the graph taken from the node in the parameters.
                /// </summary>
                public void OnEdgeChanged(ForceModels.ForceModelParameters parameters)
                {
                    LayoutGraph graph = parameters.Node.GetBox();
                    this.handler.feature.grid.UpdateDistances(graph, parameters.StiffnessFactor, parameters.MinDistance, parameters.MaxDistance);
                    this.handler.feature.grid.UpdateSizes(graph, parameters.ReferenceLength, parameters.NodeRadius, parameters.EdgeWeight);
                }
            }

            private sealed class GridDataProvider : Algorithms.DataProviderBase
            {
                private readonly NodeGridFeature.GridSetupHandler handler;

                public GridDataProvider(NodeGridFeature.GridSetupHandler handler)
                {
                    this.handler = handler;
                }

                public override object GetValue(object dataHolder) => 
                    this.handler.feature.grid;
            }
        }

        private sealed class GridResetHandler : IWorkItem
        {
            private readonly NodeGridFeature feature;

            public GridResetHandler(NodeGridFeature feature)
            {
                this.feature = feature;
            }

            public void Process(SimulationContext context, EnergyModel model)
            {
                // Does nothing until a setup step has created a grid.
                if (this.feature.grid != null)
                {
                    this.feature.grid.Clear();
                    this.feature.grid.Build(model.GetBox());
                }
            }
        }

        private sealed class GridCleanupHandler : IWorkItem
        {
            private readonly NodeGridFeature feature;

            public GridCleanupHandler(NodeGridFeature feature)
            {
                this.feature = feature;
            }

            public void Process(SimulationContext context, EnergyModel model)
            {
                // gridListener is set to null so the next setup does not try to remove it again;
                // the grid field itself is left in place.
                model.GetBox().RemoveGraphListener(this.feature.gridListener);
                this.feature.gridListener = null;
                model.GetBox().RemoveDataProvider(NodeGridFeature.GridKey);
            }
        }
    }
}
