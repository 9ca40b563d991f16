/*
 * Clears all edge routes and then places each node's center at a random point inside LayoutBounds.
 * A new LcgRandom is built from Seed on every call.
 */
using System;
using Collections;
using Algorithms;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Geometry;
using GraphLayout;
namespace RandomLayout
{
	internal class RandomLayouter : CanonicalMultiStageLayouter
	{
		private GraphBounds layoutBounds;

		private long seed;

		public RandomLayouter()
		{
			// By default the bounds are 500 x 500 at the origin, the component layouter is off,
			// and the seed comes from the current Unix time in milliseconds.
			this.layoutBounds = new GraphBounds(0, 0, 500, 500);
			this.ComponentLayouterEnabled = false;
			this.seed = UtilityHelpers.GetUnixTimeMilliseconds();
		}

		public virtual GraphBounds LayoutBounds
		{
			get
			{
				return this.layoutBounds;
			}
			set
			{
				this.layoutBounds = value;
			}
		}

		public override bool CanApplyLayout(LayoutGraph graph)
		{
			return true;
		}

		public override void ApplyLayout(LayoutGraph graph)
		{
			LayoutUtilities.ResetAllEdgeRoutes(graph);
			double maxWidth = 0.0;
			double maxHeight = 0.0;
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				maxWidth = Math.Max(maxWidth, graph.GetWidth(nodes.Node));
				maxHeight = Math.Max(maxHeight, graph.GetHeight(nodes.Node));
				nodes.Advance();
			}
			RectangleBase area = new RectangleBase.FrameRectangle();
			// The area shrinks by half the largest width and half the largest height on each side,
			// to leave room around the centers. For example, 500 x 500 bounds with a largest node
			// of 40 x 20 give X 20, Y 10, width 460 and height 480.
			area.SetBounds(this.layoutBounds.X + maxWidth / 2.0, this.layoutBounds.Y + maxHeight / 2.0, this.layoutBounds.Width - maxWidth, this.layoutBounds.Height - maxHeight);
			LcgRandom random = new LcgRandom(this.seed);
			INodeCursor nodes2 = graph.GetNodeCursor();
			while (nodes2.IsValid)
			{
				Point2 location = new Point2(random.NextDouble() * area.Width + area.X, random.NextDouble() * area.Height + area.Y);
				graph.SetCenter(nodes2.Node, location);
				nodes2.Advance();
			}
		}

		public virtual long Seed
		{
			get
			{
				return this.seed;
			}
			set
			{
				this.seed = value;
			}
		}
	}
}
