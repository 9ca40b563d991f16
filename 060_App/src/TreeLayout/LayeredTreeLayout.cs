/*
 * Places a node's children as a packed grid of rectangles, routes each child edge, and bends the
 * parent edge into the node. PlaceSubtree pads each child subtree's bounds by the two distances
 * and packs the padded rectangles with LayoutUtilities.PackRows. It then moves the node's own
 * shape relative to the packed frame `max`, moves each child shape into its slot, and merges the
 * child's borders into the result. In vertical mode, width and height are swapped before packing
 * and swapped back when translating, so one packing routine serves both orientations. A leaf
 * returns its secondary result with no packing.
 */
namespace TreeLayout
{
	using System;
	using Edge = GraphAlgorithms.Edge;
	using Vertex = GraphAlgorithms.Vertex;
	using IPathLayout = App.Maps.IPathLayout;
	using LayoutUtilities = App.Maps.LayoutUtilities;
	using Corner = App.Maps.Corner;
	using Point2 = App.Geometry.Point2;
	using RectangleBase = Geometry.RectangleBase;
	using FrameRectangle = Geometry.RectangleBase.FrameRectangle;

	internal class LayeredTreeLayout : NodePlacerBase
	{
		private bool horizontal;
		private double aspectRatio;
		/// <summary>
		/// Stored as an sbyte. The FillStyle property converts it to and from LabelAlignment, and
		/// PlaceSubtree casts it to Corner for PackRows.
		/// </summary>
		private sbyte fillStyle;


        /// <summary>
        /// Initializes a new instance of the <see cref="LayeredTreeLayout">LayeredTreeLayout</see> class.
        /// </summary>
        public LayeredTreeLayout() : this(false, 1d, LabelAlignment.End, 40d, 40d)
		{

		}


        /// <summary>
        /// Initializes a new instance of the <see cref="LayeredTreeLayout" /> class.
        /// </summary>
        /// <param name="horizontal">if set to <c>true</c> [horizontal].</param>
        /// <param name="aspectRatio">The aspect ratio.</param>
        /// <param name="fillStyle">The fill style.</param>
        /// <param name="horizontalDistance">The horizontal distance.</param>
        /// <param name="verticalDistance">The vertical distance.</param>
        public LayeredTreeLayout(bool horizontal, double aspectRatio, LabelAlignment fillStyle, double horizontalDistance, double verticalDistance)
        {
            this.horizontal = horizontal;
            this.horizontalDistance = horizontalDistance;
            this.verticalDistance = verticalDistance;
            // Set through the property so the positivity check in AspectRatio applies. A value of
            // zero or less throws ArgumentException here.
            this.AspectRatio = aspectRatio;
            this.FillStyle = fillStyle;
        }


		/// <summary>
		/// The initializers at 48 and 50 run before the constructor body, so the constructor's
		/// arguments replace these values.
		/// </summary>
		private double horizontalDistance = 40;

		private double verticalDistance = 40;

		protected override sbyte GetPlacementSide(Vertex node)
		{
			return (this.horizontal) ? (sbyte)0 : (sbyte)3;
		}

		protected override GenericTreeLayouter.SubtreeShape PlaceSubtree(Vertex node, LayerPlacement placement)
		{
			double halfHoriz = this.horizontalDistance * 0.5;
			double halfVert = this.verticalDistance * 0.5;
			this.graph.GetNodeLayout(node);
			GenericTreeLayouter.SubtreeShape result;
			if (node.OutDegree == 0)
			{
				result = this.GetSecondaryResult(node);
			}
			else
			{
				result = this.GetSecondaryResult(node);
				// Both edge loops walk the out-edges in the same order, so index i in the second
				// loop finds the slot made for the same child.
				FrameRectangle[] children = new FrameRectangle[node.OutDegree];
				FrameRectangle max = new FrameRectangle();
				int i = 0;
				for (Edge inEdge = node.FirstOutEdge; inEdge != null; inEdge = inEdge.NextOutEdge)
				{
					Vertex target = inEdge.Target;
					GenericTreeLayouter.SubtreeShape layout = this.GetPrimaryResult(target);
					IPathLayout edgeLayout = this.graph.GetEdgeLayout(inEdge);
					edgeLayout.ClearPoints();
					RectangleBase r = layout.Bounds;
					if (this.horizontal)
					{
						// Each slot carries a full gap in each direction. The half-gap offsets
						// applied later leave half a gap on every side of the subtree.
						children[i++] = new FrameRectangle(0, 0, r.Width + this.horizontalDistance, r.Height + this.verticalDistance);
					}
					else
					{
						//swap width and height when not horizontal
						children[i++] = new FrameRectangle(0, 0, r.Height + this.verticalDistance, r.Width + this.horizontalDistance);
					}
				}

				if (this.horizontal)
				{
					LayoutUtilities.PackRows(children, max, this.aspectRatio, (Corner) fillStyle);
				}
				else
				{
					// The inverse ratio is used because the slots were built with width and height
					// swapped. For example, an aspect ratio of 2 is packed as 0.5.
					LayoutUtilities.PackRows(children, max, 1 / this.aspectRatio, (Corner) fillStyle);
				}

				if (this.horizontal)
				{
					// Puts the node's own shape so its max corner lies half a gap before max's
					// packed position. For example, with MaxX 10, max.X 0 and halfHoriz 20, the
					// shift is -30 and MaxX becomes -20.
					result.Translate(- result.MaxX + max.X - halfHoriz, - result.MaxY + max.Y - halfVert);
				}
				else
				{
					result.Translate(- result.MaxX + max.Y - halfHoriz, - result.MaxY + max.X - halfVert);
				}

				i = 0;
				for (Edge inEdge = node.FirstOutEdge; inEdge != null; inEdge = inEdge.NextOutEdge)
				{
					Vertex target = inEdge.Target;
					GenericTreeLayouter.SubtreeShape layout = this.GetPrimaryResult(target);
					FrameRectangle child = children[i++];
					if (this.horizontal)
					{
						// Aligns the child's min corner to its slot corner plus half a gap. For
						// example, with slot x 100, halfHoriz 20 and MinX 5, the shift is 115 and
						// MinX ends at 120.
						layout.Translate(- layout.MinX + child.x + halfHoriz, - layout.MinY + child.y + halfVert);
					}
					else
					{
						//reswap x and y
						layout.Translate(- layout.MinX + child.y + halfHoriz, - layout.MinY + child.x + halfVert);
					}
					//init the edge
					IPathLayout edgeLayout = this.graph.GetEdgeLayout(inEdge);
					edgeLayout.ClearPoints();
					if (this.horizontal)
					{
						// Both points share the slot's y, one at the source port's x and one at
						// the child's connector. In vertical mode, child.y becomes the x
						// coordinate because the slot coordinates were swapped.
						edgeLayout.AddPoint(this.graph.GetSourcePointAbs(inEdge).XCoord, child.y);
						edgeLayout.AddPoint(layout.ConnectorX, child.y);
					}
					else
					{
						edgeLayout.AddPoint(child.y, this.graph.GetSourcePointAbs(inEdge).YCoord);
						edgeLayout.AddPoint(child.y, layout.ConnectorY);
					}
					layout.CopyBendPointsTo(edgeLayout);
					layout.AddEdgeSegments(this.graph, inEdge);
					// Merges the child's borders so the result's outline covers the whole packed
					// subtree.
					result.CopyBordersFrom(layout);
				}
			}
			// Only a node with an incoming edge gets a bend, placed from the target point of its
			// first in-edge.
			if (node.InDegree > 0)
			{
				Point2 p = this.graph.GetTargetPointAbs(node.FirstInEdge);

				// Previous bends half a vertical gap above the shape at the port's x. Unplaced
				// bends half a horizontal gap left of it at the port's y. Any other placement adds
				// nothing.
				switch (placement)
				{
					case LayerPlacement.Previous:
						result.AddBendPoint(p.XCoord, result.MinY - halfVert);
						result.AddBendSegments();
						break;
					case LayerPlacement.Unplaced:
						result.AddBendPoint(result.MinX - halfHoriz, p.YCoord);
						result.AddBendSegments();
						break;
					default:
						break;
				}
			}
			return result;
		}



        /// <summary>
        ///   Gets/Sets if the layout is horizontally oriented
        /// </summary>
        public virtual bool Horizontal
		{
			get
			{
				return this.horizontal;
			}

			set
			{
				this.horizontal = value;
				return;
			}
		}

        /// <summary>
        ///   Gets or sets the vertical distance.
        /// </summary>
        /// <value>The vertical distance.</value>
        public virtual double VerticalDistance
		{
			get
			{
				return this.verticalDistance;
			}

			set
			{
				this.verticalDistance = value;
				return;
			}
		}


        /// <summary>
        ///   Gets or sets the horizontal distance.
        /// </summary>
        /// <value>The horizontal distance.</value>
        public virtual double HorizontalDistance
		{
			get
			{
				return this.horizontalDistance;
			}

			set
			{
				this.horizontalDistance = value;
				return;
			}
		}

        /// <summary>
        ///   Gets or sets the aspect ratio.
        /// </summary>
        /// <value>The aspect ratio.</value>
        public virtual double AspectRatio
		{
			get
			{
				return this.aspectRatio;
			}

			set
			{
				// Zero is rejected because vertical packing divides by this value.
				if (value <= 0)
				{
					throw new ArgumentException();
				}
				this.aspectRatio = value;
				return;
			}
		}
		public virtual LabelAlignment FillStyle
		{
			get
			{
				return (LabelAlignment) fillStyle;
			}

			set
			{
				this.fillStyle = (sbyte) value;
				return;
			}
		}
	}
}
