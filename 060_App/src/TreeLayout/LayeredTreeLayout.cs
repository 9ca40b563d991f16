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
		private bool bool_0;
		private double double_2;
		private sbyte sbyte_0;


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
            this.bool_0 = horizontal;
            this.double_0 = horizontalDistance;
            this.double_1 = verticalDistance;
            this.AspectRatio = aspectRatio;
            this.FillStyle = fillStyle;
        }


		private double double_0 = 40;

		private double double_1 = 40;

		protected override sbyte GetPlacementSide(Vertex node)
		{
			// Horizontal places children at side 0, otherwise side 3.
			return (this.bool_0) ? (sbyte)0 : (sbyte)3;
		}

		protected override GenericTreeLayouter.SubtreeShape PlaceSubtree(Vertex node, LayerPlacement placement)
		{
			double halfHoriz = this.double_0 * 0.5;
			double halfVert = this.double_1 * 0.5;
			this.graph.GetNodeLayout(node);
			GenericTreeLayouter.SubtreeShape result;
			if (node.OutDegree == 0)
			{
				result = this.GetSecondaryResult(node);
			}
			else
			{
				result = this.GetSecondaryResult(node);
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
					if (this.bool_0)
					{
						// Each packing cell includes the distances, so neighbouring subtrees end
						// up at least one distance apart.
						children[i++] = new FrameRectangle(0, 0, r.Width + this.double_0, r.Height + this.double_1);
					}
					else
					{
						//swap width and height when not horizontal
						children[i++] = new FrameRectangle(0, 0, r.Height + this.double_1, r.Width + this.double_0);
					}
				}

				if (this.bool_0)
				{
					LayoutUtilities.PackRows(children, max, this.double_2, (Corner) sbyte_0);
				}
				else
				{
					// The aspect ratio is inverted to match the swapped axes.
					LayoutUtilities.PackRows(children, max, 1 / this.double_2, (Corner) sbyte_0);
				}

				if (this.bool_0)
				{
					// Puts the node's bottom-right corner half a distance above and left of the
					// packed area's origin.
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
					if (this.bool_0)
					{
						// The half distances center each subtree inside its padded cell.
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
					if (this.bool_0)
					{
						// Both bend points sit at the cell's top edge: first under the parent's
						// port, then over the child's connector.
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
					// Merges the child's borders into the parent's shape so the ancestors see the
					// full subtree.
					result.CopyBordersFrom(layout);
				}
			}
			if (node.InDegree > 0)
			{
				// Only the first incoming edge is considered; a tree node has at most one parent.
				Point2 p = this.graph.GetTargetPointAbs(node.FirstInEdge);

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
				return this.bool_0;
			}

			set
			{
				this.bool_0 = value;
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
				return this.double_1;
			}

			set
			{
				this.double_1 = value;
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
				return this.double_0;
			}

			set
			{
				this.double_0 = value;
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
				return this.double_2;
			}

			set
			{
				// Zero or negative ratios are rejected because the non-horizontal case divides by
				// this value.
				if (value <= 0)
				{
					throw new ArgumentException();
				}
				this.double_2 = value;
				return;
			}
		}
		public virtual LabelAlignment FillStyle
		{
			get
			{
				return (LabelAlignment) sbyte_0;
			}

			set
			{
				this.sbyte_0 = (sbyte) value;
				return;
			}
		}
	}
}
