/*
 * Serves as the base for tree node placers. Compute stores the caller's primary and secondary
 * shape maps and the graph in fields for the length of one PlaceSubtree call. Prepare records each
 * child's placement side in the given map. Subclasses supply the side and the subtree shape, and
 * read shapes through GetPrimaryResult and GetSecondaryResult. Those two only work while Compute
 * is running, because finally blocks clear the fields.
 */
using System;
using GraphAlgorithms;
using App.Maps;

namespace TreeLayout
{
	internal abstract class NodePlacerBase : ICloneable, ILayoutStage
	{
		private ITypedAccessor primaryResults;

		private ITypedAccessor secondaryResults;

		protected LayoutGraph graph;

		public NodePlacerBase()
		{
		}

		public virtual ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph layoutGraph, Vertex root)
		{
			return null;
		}

		protected virtual GenericTreeLayouter.SubtreeShape GetPrimaryResult(Vertex node)
		{
			return (GenericTreeLayouter.SubtreeShape)this.primaryResults.GetValue(node);
		}

		protected virtual GenericTreeLayouter.SubtreeShape GetSecondaryResult(Vertex node)
		{
			return (GenericTreeLayouter.SubtreeShape)this.secondaryResults.GetValue(node);
		}

		public virtual void Prepare(Vertex root, IBackingMap sides)
		{
			// The graph field is set only while the loop runs, so GetPlacementSide implementations
			// can read it there.
			this.graph = (LayoutGraph)root.Graph;
			try
			{
				Edge edge = root.FirstOutEdge;
				while (edge != null)
				{
					Vertex target = edge.Target;
					sbyte side = this.GetPlacementSide(target);
					sides.SetInt(target, side);
					edge = edge.NextOutEdge;
				}
			}
			finally
			{
				this.graph = null;
			}
		}

		public virtual GenericTreeLayouter.SubtreeShape Compute(ITypedAccessor secondary, ITypedAccessor primary, LayoutGraph layoutGraph, Vertex root, LayerPlacement placement)
		{
			this.primaryResults = primary;
			this.secondaryResults = secondary;
			this.graph = layoutGraph;
			GenericTreeLayouter.SubtreeShape result;
			try
			{
				result = this.PlaceSubtree(root, placement);
			}
			finally
			{
				// These statements clear the fields so no references are kept after the call.
				this.primaryResults = null;
				this.secondaryResults = null;
				this.graph = null;
			}
			return result;
		}

		protected abstract sbyte GetPlacementSide(Vertex node);

		protected abstract GenericTreeLayouter.SubtreeShape PlaceSubtree(Vertex node, LayerPlacement placement);

		public virtual object Clone()
		{
			// Shallow copy: the accessors and the graph field are shared, and they are null
			// outside Compute and Prepare.
			return base.MemberwiseClone();
		}
	}
}
