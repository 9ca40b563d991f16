/*
 * Enlarges nodes that are narrower or shorter than a minimum while the core layouter runs, then
 * restores their original sizes around the centres the core gave them. Also holds two small label
 * types.
 */
using System;
using App.Geometry;
using GraphAlgorithms;

namespace App.Maps
{
	internal class MinimumSizeLayouter : LayoutStageBase
	{
		private double minWidth;
		
		private double minHeight;
		
		/// <summary>
		/// Width and height below which nodes are enlarged; the one-argument constructor uses 1 for
		/// both.
		/// </summary>
		public MinimumSizeLayouter(ILayoutStep core, double minWidth, double minHeight)
		{
			this.minHeight = minHeight;
			this.minWidth = minWidth;
			base.CoreLayouter = core;
		}
		
		public MinimumSizeLayouter(ILayoutStep core) : this(core, 1.0, 1.0)
		{
		}
		
		public override bool TryApply(LayoutGraph graph)
		{
			ILayoutStep coreLayouter = base.CoreLayouter;
			return coreLayouter == null || coreLayouter.TryApply(graph);
		}
		
		public override void Apply(LayoutGraph graph)
		{
			// Example: with the default minimums, a 0.5 by 20 node becomes 1 by 20 for the layout
			// and is set back to 0.5 by 20 afterwards.
			IMutableStore originalSizes = graph.CreateNodeMap();
			NodeList resizedNodes = new NodeList();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				Extent size = graph.GetSize(node);
				bool tooSmall = size.Width < this.minWidth || size.Height < this.minHeight;
				if (tooSmall)
				{
					originalSizes.SetObject(node, size);
					graph.SetSize(node, Math.Max(this.minWidth, size.Width), Math.Max(this.minHeight, size.Height));
					resizedNodes.Add(node);
				}
				nodeCursor.Advance();
			}
			base.CoreLayouter.Apply(graph);
			INodeCursor resizedCursor = resizedNodes.GetNodeCursor();
			while (resizedCursor.IsValid)
			{
				Vertex node2 = resizedCursor.Node;
				Extent originalSize = (Extent)originalSizes.GetValue(node2);
				Point2 position = graph.GetCenter(node2);
				graph.SetSize(node2, originalSize);
				// Setting the centre read before restoring keeps the node centred where the core
				// placed it.
				graph.SetCenter(node2, position);
				resizedCursor.Advance();
			}
			graph.RegisterNodeMap(originalSizes);
		}
	}
	
	internal class OwnedLabel : PlacedLabel
	{
		/// <summary>
		/// owner must also implement ILabelBoxHolder, or the cast throws InvalidCastException.
		/// </summary>
		public OwnedLabel(Point2 pos, Extent size, object param, ILabelHolder owner) : base(pos, size, param, (ILabelBoxHolder)owner)
		{
		}
		
		public OwnedLabel(Point2 pos, Extent size, object param, ILabelHolder owner, bool @internal) : base(pos, size, param, (ILabelBoxHolder)owner, @internal)
		{
		}
	}
	
	/// <summary>
	/// Label slot that also carries an edge label model, set and read through LabelModel.
	/// </summary>
	internal class LabelOwner : LabelSlot, ILabelHolder
	{
		private IEdgeLabelModel labelModel;
		
		public virtual IEdgeLabelModel LabelModel
		{
			get { return labelModel; }
			set { this.labelModel = value; }
		}
	}
}
