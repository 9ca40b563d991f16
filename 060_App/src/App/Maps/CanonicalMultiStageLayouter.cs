/*
 * Runs a chain of layout stages around an abstract core layout that subclasses supply through
 * ApplyLayout and CanApplyLayout. Each call builds the chain again from the enable flags and the
 * leading and trailing stage lists. It does so by setting each stage's CoreLayouter to the chain
 * built so far, so later flag or stage changes take effect on the next layout. Before layout,
 * every node must have non-zero width and height, or an ArgumentException is thrown; TryApply
 * reports false instead. A data provider under a fixed key marks the size check as done so nested
 * steps skip it, and the call that added the marker removes it again.
 */
using System;
using Algorithms;
using Collections;
using GraphAlgorithms;
using GraphLayout;
using LabelPlacement;
using Ranking;

namespace App.Maps
{
	internal abstract class CanonicalMultiStageLayouter : ILayoutStep
	{
		/// <summary>
		/// These flags are read only by BuildStageChain; SubgraphOn and LabelOn start false and the
		/// other built-in stages start enabled.
		/// </summary>
		internal bool ParallelEdgeOn = true;

		internal bool SelfLoopOn = true;

		internal bool ComponentOn = true;

		internal bool SubgraphOn;

		internal bool OrientationOn = true;

		internal bool LabelOn;

		internal bool GroupNodeHidingOn = true;

		/// <summary>
		/// While a provider exists under this key, Apply, TryApply, the other entry points and
		/// CanonicalCoreLayouter all skip the node size check.
		/// </summary>
		private static readonly string NodeSizeCheckedKey = "y.layout.CANONIC_MULTI_STAGE_LAYOUTER_NODE_SIZE_CHECKED_DPKEY";

		private ICoreLayouterHolder selfLoopLayouter;

		private ICoreLayouterHolder parallelEdgeLayouter;

		private ICoreLayouterHolder componentLayouter;

		private ICoreLayouterHolder subgraphLayouter;

		private ICoreLayouterHolder orientationLayouter;

		private ICoreLayouterHolder labelLayouter;

		private ICoreLayouterHolder groupNodeHider;

		/// <summary>
		/// Leading stages end up outside all built-in stages, and trailing stages sit between the
		/// built-in stages and the core; see BuildStageChain.
		/// </summary>
		internal IObjectList leadingStages;

		internal IObjectList trailingStages;

		public CanonicalMultiStageLayouter()
		{
			leadingStages = new ObjectList(5);
			trailingStages = new ObjectList(5);
			// Each built-in stage is created once and reused, and BuildStageChain overwrites its
			// CoreLayouter on every build.
			selfLoopLayouter = new SelfLoopLayouter();
			parallelEdgeLayouter = new ParallelEdgeLayouter();
			componentLayouter = new ComponentLayouter();
			subgraphLayouter = new ExcludedElementsLayouter();
			orientationLayouter = new PartitionOrientationStage();
			labelLayouter = new GreedyPlacer();
			groupNodeHider = new GroupNodeHiderStage();
		}

		public abstract void ApplyLayout(LayoutGraph graph);

		public abstract bool CanApplyLayout(LayoutGraph graph);

		internal void EnsureNodeSizes(LayoutGraph graph)
		{
			CheckNodeSizes(graph, graph);
		}

		/// <summary>
		/// Nodes count as group nodes only when the group provider says so; with no provider every
		/// node gets the plain-node check. The loop stops at the first failing node, because the
		/// check throws.
		/// </summary>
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

		protected virtual void EnsureNodeSize(ILabelLayoutHost layout, object node)
		{
			IRectangle nodeLayout = layout.GetNodeLayout(node);
			// A node fails if either dimension is exactly zero: 30 by 20 passes and 30 by 0
			// throws. Only zero is tested, so a negative size passes.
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

		public virtual void AddLeadingStage(ICoreLayouterHolder stage)
		{
			leadingStages.Add(stage);
		}

		public virtual void AddTrailingStage(ICoreLayouterHolder stage)
		{
			trailingStages.Add(stage);
		}

		/// <summary>
		/// Looks in both lists and removes one matching entry from each if it is found; built-in
		/// stages are not touched and are switched by their flags instead.
		/// </summary>
		public virtual void RemoveStage(ICoreLayouterHolder stage)
		{
			int index = leadingStages.IndexOf(stage);
			if (index >= 0)
			{
				leadingStages.Remove(index);
			}
			index = trailingStages.IndexOf(stage);
			if (index >= 0)
			{
				trailingStages.Remove(index);
			}
		}

		public virtual ICoreLayouterHolder LabelLayouter
		{
			get
			{
				return labelLayouter;
			}
			set
			{
				labelLayouter = value;
			}
		}

		public virtual ICoreLayouterHolder SelfLoopLayouter
		{
			get
			{
				return selfLoopLayouter;
			}
			set
			{
				selfLoopLayouter = value;
			}
		}

		public virtual ICoreLayouterHolder ParallelEdgeLayouter
		{
			get
			{
				return parallelEdgeLayouter;
			}
			set
			{
				parallelEdgeLayouter = value;
			}
		}

		public virtual ICoreLayouterHolder ComponentLayouter
		{
			get
			{
				return componentLayouter;
			}
			set
			{
				componentLayouter = value;
			}
		}

		public virtual ICoreLayouterHolder SubgraphLayouter
		{
			get
			{
				return subgraphLayouter;
			}
			set
			{
				subgraphLayouter = value;
			}
		}

		public virtual ICoreLayouterHolder GroupNodeHider
		{
			get
			{
				return groupNodeHider;
			}
			set
			{
				groupNodeHider = value;
			}
		}

		public virtual ICoreLayouterHolder OrientationLayouter
		{
			get
			{
				return orientationLayouter;
			}
			set
			{
				orientationLayouter = value;
			}
		}

		public virtual bool OrientationLayouterEnabled
		{
			get
			{
				return OrientationOn;
			}
			set
			{
				OrientationOn = value;
			}
		}

		/// <summary>
		/// Orientation can be read and set only while the orientation stage is a
		/// PartitionOrientationStage; for any other stage the getter returns TopToBottom and the
		/// setter does nothing.
		/// </summary>
		public virtual Direction LayoutOrientation
		{
			get
			{
				if (orientationLayouter is PartitionOrientationStage)
				{
					return ((PartitionOrientationStage)orientationLayouter).Orientation;
				}
				return Direction.TopToBottom;
			}
			set
			{
				if (orientationLayouter is PartitionOrientationStage)
				{
					((PartitionOrientationStage)orientationLayouter).Orientation = value;
				}
			}
		}

		public virtual bool SelfLoopLayouterEnabled
		{
			get
			{
				return SelfLoopOn;
			}
			set
			{
				SelfLoopOn = value;
			}
		}

		public virtual bool LabelLayouterEnabled
		{
			get
			{
				return LabelOn;
			}
			set
			{
				LabelOn = value;
			}
		}

		public virtual bool HideGroupNodes
		{
			get
			{
				return GroupNodeHidingOn;
			}
			set
			{
				GroupNodeHidingOn = value;
			}
		}

		public virtual bool ComponentLayouterEnabled
		{
			get
			{
				return ComponentOn;
			}
			set
			{
				ComponentOn = value;
			}
		}

		public virtual bool ParallelEdgeLayouterEnabled
		{
			get
			{
				return ParallelEdgeOn;
			}
			set
			{
				ParallelEdgeOn = value;
			}
		}

		public virtual bool SubgraphLayouterEnabled
		{
			get
			{
				return SubgraphOn;
			}
			set
			{
				SubgraphOn = value;
			}
		}

		/// <summary>
		/// Only the built-in stages are switched off; leading and trailing stages and the core
		/// layout still run.
		/// </summary>
		public virtual void DisableAllStages()
		{
			SubgraphOn = false;
			ParallelEdgeOn = false;
			LabelOn = false;
			SelfLoopOn = false;
			ComponentOn = false;
			OrientationOn = false;
			GroupNodeHidingOn = false;
		}

		/// <summary>
		/// The chain is built from the inside out, so the stage wrapped last is outermost. Leading
		/// [A,B] and trailing [C,D] with all flags on give B, A, group node hider, subgraph,
		/// component, label, orientation, self-loop, parallel-edge, C, D, then the core.
		/// </summary>
		private ILayoutStep BuildStageChain()
		{
			ILayoutStep chain = new CanonicalCoreLayouter(this);
			for (int index = trailingStages.Count - 1; index >= 0; index--)
			{
				ICoreLayouterHolder trailing = (ICoreLayouterHolder)trailingStages.GetElementAt(index);
				trailing.CoreLayouter = chain;
				chain = trailing;
			}
			if (ParallelEdgeOn)
			{
				parallelEdgeLayouter.CoreLayouter = chain;
				chain = parallelEdgeLayouter;
			}
			if (SelfLoopOn)
			{
				selfLoopLayouter.CoreLayouter = chain;
				chain = selfLoopLayouter;
			}
			if (OrientationOn)
			{
				orientationLayouter.CoreLayouter = chain;
				chain = orientationLayouter;
			}
			if (LabelOn)
			{
				labelLayouter.CoreLayouter = chain;
				chain = labelLayouter;
			}
			if (ComponentOn)
			{
				componentLayouter.CoreLayouter = chain;
				chain = componentLayouter;
			}
			if (SubgraphOn)
			{
				subgraphLayouter.CoreLayouter = chain;
				chain = subgraphLayouter;
			}
			if (GroupNodeHidingOn)
			{
				groupNodeHider.CoreLayouter = chain;
				chain = groupNodeHider;
			}
			for (int i = 0; i < leadingStages.Count; i++)
			{
				ICoreLayouterHolder leading = (ICoreLayouterHolder)leadingStages.GetElementAt(i);
				leading.CoreLayouter = chain;
				chain = leading;
			}
			return chain;
		}

		public virtual void Apply(LayoutGraph graph)
		{
			// Only the call that finds no marker sets it, and only that call removes it
			// afterwards, so nested steps share one check.
			bool sizeChecked = false;
			if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
			{
				EnsureNodeSizes(graph);
				graph.SetDataProvider(NodeSizeCheckedKey, ProviderFactory.Constant(true));
				sizeChecked = true;
			}
			// The marker set here is removed even if the chain throws.
			try
			{
				ILayoutStep chain = BuildStageChain();
				chain.Apply(graph);
			}
			finally
			{
				if (sizeChecked)
				{
					graph.RemoveDataProvider(NodeSizeCheckedKey);
				}
			}
		}

		public virtual void LayoutGraphNodes(IDataProvider graph, ILabelLayoutHost data)
		{
			// The sizes are checked against the separate layout data. The marker is added only
			// when the graph is a Graph2; otherwise steps further in that look for the marker may
			// check again.
			bool sizeChecked = false;
			if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
			{
				CheckNodeSizes(graph, data);
				if (graph is Graph2)
				{
					((Graph2)graph).SetDataProvider(NodeSizeCheckedKey, ProviderFactory.Constant(true));
					sizeChecked = true;
				}
			}
			try
			{
				new GraphLayouter(BuildStageChain()).DoLayout(graph, data);
			}
			finally
			{
				if (sizeChecked)
				{
					((Graph2)graph).RemoveDataProvider(NodeSizeCheckedKey);
				}
			}
		}

		public virtual ILabelLayoutHost ComputeLayout(LayoutGraph graph)
		{
			return ComputeLayoutWithNodes(graph, graph);
		}

		/// <summary>
		/// Same flow as LayoutGraphNodes, but GraphLayouter.CalcLayout returns the computed layout
		/// instead of applying it.
		/// </summary>
		public virtual ILabelLayoutHost ComputeLayoutWithNodes(IDataProvider graph, ILabelLayoutHost data)
		{
			bool sizeChecked = false;
			if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
			{
				CheckNodeSizes(graph, data);
				if (graph is Graph2)
				{
					((Graph2)graph).SetDataProvider(NodeSizeCheckedKey, ProviderFactory.Constant(true));
					sizeChecked = true;
				}
			}
			ILabelLayoutHost result;
			try
			{
				result = new GraphLayouter(BuildStageChain()).CalcLayout(graph, data);
			}
			finally
			{
				if (sizeChecked)
				{
					((Graph2)graph).RemoveDataProvider(NodeSizeCheckedKey);
				}
			}
			return result;
		}

		/// <summary>
		/// A zero-size node gives false here instead of an exception. No marker is set, so the core
		/// step's TryApply repeats the check before asking CanApplyLayout.
		/// </summary>
		public virtual bool TryApply(LayoutGraph graph)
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
			ILayoutStep chain = BuildStageChain();
			return chain.TryApply(graph);
		}

		/// <summary>
		/// This is the innermost step of every chain, and it hands the graph to the owner's
		/// abstract layout methods.
		/// </summary>
		internal class CanonicalCoreLayouter : ILayoutStep
		{
			private readonly CanonicalMultiStageLayouter owner;

			public virtual void Apply(LayoutGraph graph)
			{
				bool sizeChecked = false;
				// When reached through the outer Apply the marker is already present, so this
				// check runs only when the step is called without it.
				if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
				{
					owner.EnsureNodeSizes(graph);
					graph.SetDataProvider(NodeSizeCheckedKey, ProviderFactory.Constant(true));
					sizeChecked = true;
				}
				owner.ApplyLayout(graph);
				if (sizeChecked)
				{
					graph.RemoveDataProvider(NodeSizeCheckedKey);
				}
			}

			public virtual bool TryApply(LayoutGraph graph)
			{
				if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
				{
					try
					{
						owner.EnsureNodeSizes(graph);
					}
					catch (ArgumentException)
					{
						return false;
					}
				}
				return owner.CanApplyLayout(graph);
			}

			internal CanonicalCoreLayouter(CanonicalMultiStageLayouter layouter)
			{
				owner = layouter;
			}
		}
	}
}
