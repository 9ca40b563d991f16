/*
 * Draws graph edges as polylines with a filled arrowhead on the middle segment, coloured by which
 * endpoints are selected and faded by zoom and the edge's relative alpha. DrawEdge and DrawShadow
 * choose a colour and pen width, then share DrawPath. DrawPath offsets the points, draws each
 * non-zero segment that passes a Liang–Barsky clip test against the graphics clip bounds, and adds
 * the arrowhead. In hit-test mode everything is drawn solid black, and the return value tells
 * whether anything fell inside the clip area.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class EdgeStyle : IEdgeRenderer
	{
		private readonly Color backgroundColor = SystemColors.Window;

		private readonly Color foregroundColor = SystemColors.WindowText;

		private Color incomingToSelectionColor = Color.OrangeRed;

		private Color outgoingFromSelectionColor = Color.MediumBlue;

		private Color interSelectionColor = Color.MediumSeaGreen;

		private const int ArrowSize = 10;

		public Color IncomingToSelectionColor
		{
			get
			{
				return this.incomingToSelectionColor;
			}
			set
			{
				this.incomingToSelectionColor = value;
			}
		}

		public Color OutgoingFromSelectionColor
		{
			get
			{
				return this.outgoingFromSelectionColor;
			}
			set
			{
				this.outgoingFromSelectionColor = value;
			}
		}

		public Color InterSelectionColor
		{
			get
			{
				return this.interSelectionColor;
			}
			set
			{
				this.interSelectionColor = value;
			}
		}

		public void DrawShadow(GraphPanel graphPanel, Graphics graphics, IEdge edge, Color color, bool highlighted)
		{
			// Shadows are skipped for invisible edges and, unless highlighted, below 60% zoom.
			if (!edge.IsVisible || !highlighted && graphPanel.ZoomPercent < 60f)
			{
				return;
			}
			int shadowSize = graphPanel.ShadowSize;
			Color lightColor = ColorUtility.Lighten(color);
			Color shadowColor = Color.FromArgb(lightColor.A * edge.RelativeAlpha / 255, lightColor);
			// The shadow is shifted by ShadowSize on both axes. It is 8 wide when either endpoint
			// is selected and 2 otherwise.
			this.DrawPath(graphPanel, graphics, edge, highlighted, shadowColor, shadowSize, shadowSize, (edge.SourceNode.IsSelected || edge.TargetNode.IsSelected ? 8f : 2f), false);
		}

		public bool DrawEdge(GraphPanel graphPanel, Graphics graphics, IEdge edge, bool highlighted, bool hitTestMode)
		{
			if (!edge.IsVisible)
			{
				return false;
			}
			int num = 2;
			float zoomPercent = graphPanel.ZoomPercent;
			if (zoomPercent < 80f)
			{
				// The blend weight grows as zoom drops. For example, zoom 40 gives 2 + (80-40)/8 =
				// 7, and it is capped at 10 from zoom 16 down.
				num = num + (int)Math.Min(8f, (80f - zoomPercent) / 8f);
			}
			Color color = ColorUtility.Blend(this.foregroundColor, this.backgroundColor, 2, num);
			// Pen width falls as zoom rises. Zoom 40 gives 0.6, and a selected endpoint doubles it
			// to 1.2.
			float single = (100f - zoomPercent) / 100f;
			if (edge.SourceNode.IsSelected)
			{
				if (edge.TargetNode.IsSelected)
				{
					color = this.InterSelectionColor;
				}
				else
				{
					color = this.OutgoingFromSelectionColor;
				}
				single = single * 2f;
				highlighted = true;
			}
			else if (edge.TargetNode.IsSelected)
			{
				color = this.IncomingToSelectionColor;
				single = single * 2f;
				highlighted = true;
			}
			// Scales alpha by RelativeAlpha/255. Alpha 255 with RelativeAlpha 128 gives 128.
			color = Color.FromArgb(color.A * edge.RelativeAlpha / 255, color);
			if (hitTestMode)
			{
				// Hit-test drawing uses one flat colour so that the pixels drawn can be checked
				// regardless of selection or fading.
				color = Color.Black;
			}
			return this.DrawPath(graphPanel, graphics, edge, highlighted, color, 0, 0, single, hitTestMode);
		}

		/// <summary>
		/// Liang–Barsky parametric clip: it keeps t in [0,1] along start→end and narrows it with
		/// one test per rectangle side. For example, (-10,5)→(10,5) in a 0..20 box gives tMin 0.5,
		/// so start becomes (0,5). It returns false when no part lies inside.
		/// </summary>
		private static bool ClipLine(ref PointF start, ref PointF end, RectangleF bounds)
		{
			EdgeStyle.RangeClipper clipper = new EdgeStyle.RangeClipper();
			PointF delta = new PointF(end.X - start.X, end.Y - start.Y);
			clipper.tMin = 0f;
			clipper.tMax = 1f;
			PointF topLeft = new PointF(bounds.Left, bounds.Top);
			PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
			EdgeStyle.ClipEdgeTest clipTest = new EdgeStyle.ClipEdgeTest(clipper.UpdateBounds);
			if (clipTest(-delta.X, start.X - topLeft.X) && clipTest(delta.X, bottomRight.X - start.X) && clipTest(-delta.Y, start.Y - topLeft.Y) && clipTest(delta.Y, bottomRight.Y - start.Y))
			{
				if (clipper.tMax < 1f)
				{
					end.X = start.X + clipper.tMax * delta.X;
					end.Y = start.Y + clipper.tMax * delta.Y;
				}
				if (clipper.tMin > 0f)
				{
					start.X += clipper.tMin * delta.X;
					start.Y += clipper.tMin * delta.Y;
				}
				return true;
			}
			return false;
		}

		private Point[] GetMiddleSegment(Point[] points)
		{
			// Picks the segment that straddles the middle point. With 4 points it is
			// points[1]→points[2], and with 5 it is points[1]→points[2] as well.
			int length = (int)points.Length / 2;
			return new Point[] { points[length - 1], points[length] };
		}

		/// <summary>
		/// Returns radians in [0, 2π), measured in screen coordinates where y grows downward. For
		/// example, (0,0)→(-1,-1) gives π + atan(1) = 5π/4.
		/// </summary>
		private double GetAngle(Point start, Point end)
		{
			double x = (double)(end.X - start.X);
			double y = (double)(end.Y - start.Y);
			if (0 == x)
			{
				if (y > 0)
				{
					return 1.5707963267948966;
				}
				return 4.71238898038469;
			}
			if (x < 0)
			{
				return 3.1415926535897931 + Math.Atan(y / x);
			}
			if (y < 0)
			{
				return 6.2831853071795862 + Math.Atan(y / x);
			}
			return Math.Atan(y / x);
		}

		private GraphicsPath CreateArrowHead(Point position, double angle, float size, bool tipAtPosition)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			// Default triangle has its tip size units ahead of position and its base size units
			// behind. The tipAtPosition shape instead puts the tip on position and is longer and
			// narrower.
			PointF[] pointFArray = new PointF[] { new PointF(size, 0f), new PointF(-size, -size), new PointF(-size, size) };
			if (tipAtPosition)
			{
				pointFArray = new PointF[] { new PointF(0f, 0f), new PointF(-size * 2.5f, -size / 1.5f), new PointF(-size * 2.5f, size / 1.5f) };
			}
			using (Matrix rotation = new Matrix())
			{
				// The radians are converted to degrees for Matrix.Rotate. Rotation is applied
				// before translation so the shape turns around position.
				rotation.Rotate((float)(angle / 0.017453292519943295));
				rotation.TransformPoints(pointFArray);
				using (Matrix translation = new Matrix())
				{
					translation.Translate((float)position.X, (float)position.Y);
					translation.TransformPoints(pointFArray);
					graphicsPath.AddLines(pointFArray);
				}
			}
			return graphicsPath;
		}

		private Point[] OffsetPoints(Point[] points, int offsetX, int offsetY)
		{
			// With no offset the caller's own array is returned, not a copy.
			if (offsetX == 0 && offsetY == 0)
			{
				return points;
			}
			int length = (int)points.Length;
			Point[] pointArray = new Point[length];
			for (int i = 0; i < length; i++)
			{
				pointArray[i] = new Point(points[i].X + offsetX, points[i].Y + offsetY);
			}
			return pointArray;
		}

		private bool DrawPath(GraphPanel graphPanel, Graphics graphics, IEdge edge, bool highlighted, Color color, int offsetX, int offsetY, float width, bool hitTestMode)
		{
			RectangleF clipBounds = graphics.ClipBounds;
			Point[] pointArray = this.OffsetPoints(edge.Path, offsetX, offsetY);
			// In normal mode the result starts true. In hit-test mode it becomes true only if a
			// segment or the arrowhead intersects the clip bounds.
			bool drawn = !hitTestMode;
			using (Pen pen = new Pen(color, width))
			{
				if (!hitTestMode)
				{
					pen.EndCap = LineCap.Round;
				}
				RectangleF rectangleF = graphics.ClipBounds;
				int num = 0;
				int length = (int)pointArray.Length - 1;
				while (num < length)
				{
					Point start = pointArray[num];
					Point end = pointArray[num + 1];
					// Zero-length segments are skipped because they have no direction to draw or
					// clip.
					if (start != end)
					{
						PointF clippedStart = start;
						PointF clippedEnd = end;
						// The clipped copies decide visibility only. The line itself is drawn from
						// the unclipped points.
						if (EdgeStyle.ClipLine(ref clippedStart, ref clippedEnd, rectangleF))
						{
							graphics.DrawLine(pen, start, end);
							drawn = true;
						}
					}
					num++;
				}
			}
			// Arrowheads are drawn when highlighted, in hit-test mode, or at any zoom above 10%.
			if (highlighted || graphPanel.ZoomPercent > 10f || hitTestMode)
			{
				Point[] segment = this.GetMiddleSegment(pointArray);
				double angle = this.GetAngle(segment[0], segment[1]);
				// Places the arrow 9/20 of the way along the middle segment using integer
				// division. For example, (0,0)→(100,40) gives (45,18).
				Point arrowPosition = new Point(segment[0].X + (segment[1].X - segment[0].X) * 9 / 20, segment[0].Y + (segment[1].Y - segment[0].Y) * 9 / 20);
				float single = 10f;
				if (graphPanel.ZoomScaleFactor > 1f)
				{
					// Shrinks the arrow when zoomed in. A factor of 2 gives size 5.
					single = single / graphPanel.ZoomScaleFactor;
				}
				using (GraphicsPath graphicsPath = this.CreateArrowHead(arrowPosition, angle, single, false))
				{
					if (clipBounds.IntersectsWith(graphicsPath.GetBounds()))
					{
						drawn = true;
						using (Brush solidBrush = new SolidBrush(color))
						{
							graphics.FillPath(solidBrush, graphicsPath);
						}
					}
				}
			}
			return drawn;
		}

		private delegate bool ClipEdgeTest(float p, float q);

		private sealed class RangeClipper
		{
			public float tMax;

			public float tMin;

			public RangeClipper()
			{
			}

			internal bool UpdateBounds(float p, float q)
			{
				// p < 0 means the line enters across this side and can raise tMin. p > 0 means it
				// leaves and can lower tMax. p == 0 means it runs parallel, and q < 0 then puts it
				// wholly outside.
				if (p != 0f)
				{
					float single = q / p;
					if (p < 0f)
					{
						if (single > this.tMax)
						{
							return false;
						}
						if (single > this.tMin)
						{
							this.tMin = single;
						}
					}
					else
					{
						if (single < this.tMin)
						{
							return false;
						}
						if (single < this.tMax)
						{
							this.tMax = single;
						}
					}
				}
				else if (q < 0f)
				{
					return false;
				}
				return true;
			}
		}
	}
}
