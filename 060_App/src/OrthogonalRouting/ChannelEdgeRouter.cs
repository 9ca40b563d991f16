/*
 * Routes edges orthogonally after an inner core layout. Apply checks node sizes under its own
 * marker key and then runs the core. If the graph has any edges, it then runs a path-finding step
 * followed by an edge-distribution step. Both default steps are set to read the edges to route
 * from the provider under AffectedEdgesKey. AffectedEdgesStage is an OrthogonalEdgeRouter that
 * first runs its own core and then routes. While routing, it puts the affected-edges provider in
 * place of the edge selection, and it restores the earlier selection afterwards.
 */
using System;
using Algorithms;
using App.Maps;
using Collections;
using GraphAlgorithms;
using Ranking;

namespace OrthogonalRouting
{
	internal class ChannelEdgeRouter : LayoutStageBase
	{
		/// <summary>
		/// Callers register a provider under this key to mark the edges to route; both default
		/// strategies and AffectedEdgesStage read it.
		/// </summary>
		public static readonly object AffectedEdgesKey = "y.layout.router.ChannelEdgeRouter.AFFECTED_EDGES";

		/// <summary>
		/// This key differs from the multi-stage layouter's marker, so that layouter's marker does
		/// not make this router skip its own size check.
		/// </summary>
		private static readonly string NodeSizeCheckedKey = "y.layout.router.CHANNEL_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";

		private ILayoutStep pathFinderStrategy;

		private ILayoutStep edgeDistributionStrategy;

		public ChannelEdgeRouter()
		{
			pathFinderStrategy = new OrthogonalPatternEdgeRouter
			{
				AffectedEdgesDpKey = AffectedEdgesKey
			};
			edgeDistributionStrategy = new OrthogonalSegmentDistributor
			{
				AffectedEdgesDpKey = AffectedEdgesKey
			};
		}

		/// <summary>
		/// No marker is set here: a zero-size node returns false, and otherwise the result comes
		/// from the core, or is true when there is no core.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
			{
				try
				{
					EnsureNodeSizes(graph);
				}
				catch (ArgumentException)
				{
					return false;
				}
			}
			ILayoutStep coreLayouter = CoreLayouter;
			if (coreLayouter != null)
			{
				return coreLayouter.TryApply(graph);
			}
			return true;
		}

		public override void Apply(LayoutGraph graph)
		{
			bool sizeChecked = false;
			if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
			{
				EnsureNodeSizes(graph);
				graph.SetDataProvider(NodeSizeCheckedKey, ProviderFactory.Constant(true));
				sizeChecked = true;
			}
			LayoutCore(graph);
			// With zero edges neither strategy runs, and only the size check and the core layout
			// take place.
			if (graph.EdgeCount > 0)
			{
				if (pathFinderStrategy != null)
				{
					// A path finder that is an OrthogonalEdgeRouter runs wrapped in a
					// GroupNodeRouterStage, and any other step runs directly; a null strategy is
					// skipped.
					if (pathFinderStrategy is OrthogonalEdgeRouter)
					{
						new GroupNodeRouterStage(pathFinderStrategy).Apply(graph);
					}
					else
					{
						pathFinderStrategy.Apply(graph);
					}
				}
				if (edgeDistributionStrategy != null)
				{
					edgeDistributionStrategy.Apply(graph);
				}
			}
			if (sizeChecked)
			{
				graph.RemoveDataProvider(NodeSizeCheckedKey);
			}
		}

		private void EnsureNodeSizes(LayoutGraph graph)
		{
			CheckNodeSizes(graph, graph);
		}

		private void CheckNodeSizes(IDataProvider graph, ILabelLayoutHost layout)
		{
			ITypedAccessor isGroup = graph.GetDataProvider(DataKeys.GroupDpKey);
			if (isGroup == null)
			{
				isGroup = ProviderFactory.Constant(false);
			}
			IObjectIterator nodes = graph.GetNodes();
			while (nodes.HasNext)
			{
				object node = nodes.Next();
				if (!isGroup.GetBoolValue(node))
				{
					EnsureNodeSize(layout, node);
				}
				else
				{
					EnsureGroupNodeSize(layout, node);
				}
			}
		}

		/// <summary>
		/// Same rule as the layouter's node check: either dimension equal to zero throws, as with 0
		/// by 15.
		/// </summary>
		protected virtual void EnsureNodeSize(ILabelLayoutHost layout, object node)
		{
			IRectangle nodeLayout = layout.GetNodeLayout(node);
			if (nodeLayout.Width != 0.0 && nodeLayout.Height != 0.0)
			{
				return;
			}
			throw new ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
		}

		protected virtual void EnsureGroupNodeSize(ILabelLayoutHost layout, object node)
		{
			IRectangle nodeLayout = layout.GetNodeLayout(node);
			if (nodeLayout.Width != 0.0 && nodeLayout.Height != 0.0)
			{
				return;
			}
			throw new ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
		}

		public virtual ILayoutStep PathFinderStrategy
		{
			get
			{
				return pathFinderStrategy;
			}
			set
			{
				pathFinderStrategy = value;
			}
		}

		public virtual ILayoutStep EdgeDistributionStrategy
		{
			get
			{
				return edgeDistributionStrategy;
			}
			set
			{
				edgeDistributionStrategy = value;
			}
		}

		/// <summary>
		/// Routes only the edges marked under affectedEdgesDpKey when that provider exists, by
		/// lending it to the selection key for the duration of base.Apply.
		/// </summary>
		public class AffectedEdgesStage : OrthogonalEdgeRouter
		{
			private object affectedEdgesDpKey;

			public override bool TryApply(LayoutGraph graph)
			{
				ILayoutStep coreLayouter = CoreLayouter;
				if (coreLayouter == null)
				{
					return true;
				}
				return coreLayouter.TryApply(graph);
			}

			public override void Apply(LayoutGraph graph)
			{
				LayoutCore(graph);
				// The current selection provider is kept so it can be put back after routing.
				ITypedAccessor previousSelection = graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
				ITypedAccessor affectedEdges = graph.GetDataProvider(affectedEdgesDpKey);
				// With an affected-edges provider, SphereOfAction becomes Stroke.Parallel; without
				// one, it becomes Stroke.Cross and the selection key is left as it was.
				if (affectedEdges != null)
				{
					graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, affectedEdges);
					SphereOfAction = Stroke.Parallel;
				}
				else
				{
					SphereOfAction = Stroke.Cross;
				}
				// These options are reset on every Apply, so values set on the instance beforehand
				// do not hold for this routing.
				SetBooleanOption("AllowRigModification", false);
				LocalCrossingMinimization = false;
				base.Apply(graph);
				// The earlier selection is put back if one existed; otherwise the
				// affected-edges data is removed from the selection key.
				if (previousSelection != null)
				{
					graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, previousSelection);
				}
				else if (affectedEdges != null)
				{
					graph.RemoveDataProvider(LayouterKeys.SelectedEdgesKey);
				}
			}

			public virtual object AffectedEdgesDpKey
			{
				get
				{
					return affectedEdgesDpKey;
				}
				set
				{
					affectedEdgesDpKey = value;
				}
			}

			/// <summary>
			/// The default key matches the one ChannelEdgeRouter passes to its own default
			/// strategies.
			/// </summary>
			public AffectedEdgesStage()
			{
				affectedEdgesDpKey = ChannelEdgeRouter.AffectedEdgesKey;
			}
		}
	}
}
