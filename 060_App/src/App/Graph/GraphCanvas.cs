/*
 * User control that paints a graph owned by a GraphPanel, which supplies the data model, zoom,
 * colours and renderers. OnPaint widens the dirty rectangle, shifts it by the scroll offset
 * TopLeftScaled and calls RenderGraph. RenderGraph layers the document background, grid, shadows,
 * edges, nodes, document border and any drag overlay under a zoom transform, then restores the
 * Graphics state. Interactive paints draw in low quality and restart a 600 ms single-shot timer;
 * when it fires, the canvas repaints once in the owner's smoothing modes, and RenderGraph clears
 * that flag again afterwards. RenderWithFlags reuses the same path for non-interactive output.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Timers;
using System.Windows.Forms;
using ZalriLio.DependencyViewer.Graph;

#endregion

namespace App.Graph {
	internal class GraphCanvas : UserControl {
		/// <summary>
		/// Position of a point relative to a rectangle, on a three-by-three grid; used by
		/// DrawBorderLine.
		/// </summary>
		private enum HitZone : int {
			Inside,
			NorthWest,
			North,
			NorthEast,
			West,
			East,
			SouthWest,
			South,
			SouthEast
		}

		/// <summary>
		/// Thickness, in graph units, of the two strips that give the document rectangle its offset
		/// drop shadow at the right and bottom.
		/// </summary>
		private const int ShadowWidth = 32;
		private Container components = null;
		/// <summary>
		/// Set by the quality timer and cleared at the end of each non-radar RenderGraph, so only
		/// the one repaint the timer triggers runs in high quality.
		/// </summary>
		private bool highQuality = false;
		/// <summary>
		/// Single-shot 600 ms timer. Each interactive low-quality paint restarts it, so the
		/// high-quality repaint comes only after a pause in painting.
		/// </summary>
		private readonly System.Timers.Timer qualityTimer;
		/// <summary>
		/// Scroll offset in zoomed pixels. OnPaint translates by its negative, so after zooming,
		/// the graph point at this offset appears at the control's top-left.
		/// </summary>
		private Point topLeftScaled = new Point(0, 0);
		private GraphPanel owner;

		#region Constructors and Destructors

		/// <summary>
		/// Double buffering, with all painting done in WM_PAINT, avoids a separate erase pass;
		/// ResizeRedraw repaints the whole control on every resize.
		/// </summary>
		public GraphCanvas() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			BackColor = SystemColors.Window;
			ForeColor = SystemColors.WindowText;
			qualityTimer = new System.Timers.Timer();
			qualityTimer.Interval = 600;
			qualityTimer.AutoReset = false;
			qualityTimer.Elapsed += qualityTimer_Elapsed;
			qualityTimer.Enabled = false;
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Bounds of every visible item, or the client area when there is no data model, grown by
		/// 64 on each side. For example, bounds (10,10,100,50) become (-54,-54,228,178).
		/// </summary>
		[Browsable(false)]
		public Rectangle GraphRectangle {
			get {
				if (Owner != null) {
					IGraph dataModel = Owner.DataModel;
					Rectangle rect = dataModel == null ? ClientRectangle : GetAllVisibleBounds();

					// inflate the rectangle so that there's a little room around the actual nodes
					rect.Inflate(64, 64);

					return rect;
				} else {
					return ClientRectangle;
				}
			}
		}

		#endregion

		#region Internal Properties

		internal GraphPanel Owner {
			get => owner;
			set => owner = value;
		}

		#endregion

		#region Public Properties

		public Point TopLeftScaled {
			get => topLeftScaled;
			// An unchanged offset returns early, so no repaint is queued; any other value
			// invalidates the whole control.
			set {
				if (value == topLeftScaled) {
					return;
				}

				Rectangle r1 = ScaledRectangle;
				Rectangle r2 = ClientRectangle;
				topLeftScaled = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Each component of GraphRectangle is multiplied by the zoom factor and truncated toward
		/// zero. At 1.5, (-54,-54,228,178) becomes (-81,-81,342,267).
		/// </summary>
		public Rectangle ScaledRectangle {
			get {
				float scale = Owner == null ? 1.0f : Owner.ZoomScaleFactor;
				Rectangle rect = GraphRectangle;
				Rectangle rectClient = ClientRectangle;
				rect.X = (int)(rect.X * scale);
				rect.Y = (int)(rect.Y * scale);
				rect.Width = (int)(rect.Width * scale);
				rect.Height = (int)(rect.Height * scale);
				return rect;
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Nested finally blocks make sure the timer and the base control are disposed even if
		/// disposing the components container throws.
		/// </summary>
		protected override void Dispose(bool disposing) {
			try {
				if (disposing) {
					try {
						components?.Dispose();
					} finally {
						if (qualityTimer != null)
							qualityTimer.Dispose();
					}
				}
			} finally {
				base.Dispose(disposing);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			//	this doesn't actually do anything much, apart from clear the background to our preferred colour
			base.OnPaintBackground(e);
		}

		/// <summary>
		/// Without an owner, only the background is painted. The dirty rectangle is grown by 4
		/// pixels on each side and moved into scrolled coordinates: clip (0,0,100,100) with offset
		/// (200,50) becomes (196,46,108,108). The translation matrix then maps it back onto the
		/// control.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			if (Owner != null) {
				// The owner refreshes its nodes before any of them are measured or drawn.
				Owner.RefreshNodes();
				
				Rectangle rect = e.ClipRectangle;
				rect.X -= 4;
				rect.Y -= 4;
				rect.Width += 8;
				rect.Height += 8;
				rect.X += topLeftScaled.X;
				rect.Y += topLeftScaled.Y;

				Graphics graphics = e.Graphics;
				Region region = new Region(rect);
				// Disposing the region right after assignment works because the Graphics keeps its
				// own copy of the clip.
				graphics.Clip = region;
				region.Dispose();
				using (Matrix matrix = new Matrix()) {
					matrix.Translate(-topLeftScaled.X, -topLeftScaled.Y);
					graphics.Transform = matrix;
					RenderGraph(graphics, rect, ItemFlags.None, true);
				}
				base.OnPaint(e);
			}
		}

		protected override void WndProc(ref Message m) {
			base.WndProc (ref m);
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Unions the bounds of visible items while holding the collection's SyncRoot, so code that
		/// takes the same lock cannot change the set mid-walk. With selectedOnly, nodes count only
		/// when selected, edges count when selected or when both end nodes are selected, and any
		/// other item kind always counts. A union with zero width or height falls back to the
		/// owner's client rectangle, or to this control's when there is no owner.
		/// </summary>
		internal Rectangle GetVisibleBounds(bool selectedOnly) {
			Rectangle result = new Rectangle();
			if (Owner != null) {
				IGraph dataModel = Owner.DataModel;
				if (dataModel != null) {
					IEntityCollection entities = dataModel.AllEntities;
					lock (entities.SyncRoot) {
						foreach (IGraphItem current in entities) {
							if (current.IsVisible) {
								if (selectedOnly) {
									bool isNode = current is INode;
									if (isNode && !current.IsSelected)
										continue;

									IEdge edge = current as IEdge;
									if (edge != null) {
										bool edgeSelected = edge.IsSelected;
										bool sourceSelected = edge.SourceNode.IsSelected;
										bool targetSelected = edge.TargetNode.IsSelected;
										if (!edgeSelected && (!sourceSelected || !targetSelected))
											continue;
									}
								}
								Rectangle bounds = current.Bounds;
								// The first item seeds the result, because a union with the empty
								// starting rectangle would pull in the origin.
								if (result.Width == 0 && result.Height == 0) {
									result = new Rectangle(bounds.Location, bounds.Size);
								} else {
									result = Rectangle.Union(result, bounds);
								}
							}
						}
					}

				}

			}

			if (result.Width == 0 || result.Height == 0) {
				result = Owner == null ? ClientRectangle : Owner.ClientRectangle;
			}
			return result;
			
		}

		internal Rectangle GetAllVisibleBounds() {
			return GetVisibleBounds(false);
		}

		/// <summary>
		/// Returns the number of edges the renderers report drawing plus the number of nodes handed
		/// to node renderers. Layers go on in this order: document fill, grid, shadows, edges,
		/// nodes, document drop shadow and border, then the drag overlay once the zoom is removed,
		/// so each later layer paints over earlier ones. The caller's smoothing, text hint, clip
		/// and transform are read at entry and put back before returning.
		/// </summary>
		internal int RenderGraph(Graphics graphics, Rectangle rectangle, ItemFlags flags, bool interactive) {
			SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
			TextRenderingHint textRenderingHint = graphics.TextRenderingHint;
			Region previousClip = graphics.Clip;
			Matrix matrix = graphics.Transform;

			bool isRadarPaint = Owner != null && Owner.IsRadarPaint;

			// Bit 1 limits drawing to the selection, 2 skips the grid, 16 skips the document
			// background, drop shadow and border, 32 skips zooming, and 64 asks for plain
			// rendering that also leaves the quality settings alone; bits 4 and 8 are not read
			// here.
			bool skipGrid = FlagTests.HasFlag2(flags);
			bool selectedOnly = FlagTests.HasFlag1(flags);
			bool skipDocument = FlagTests.HasFlag16(flags);
			bool skipScaling = FlagTests.HasFlag32(flags);
			bool plainRendering = FlagTests.HasFlag64(flags);
			int result = 0;

			// Radar and plain paints leave quality untouched. A low-quality interactive paint only
			// restarts the timer, while a high-quality or non-interactive paint applies the
			// owner's smoothing and text hint.
			if (!isRadarPaint && !plainRendering) {
				if (!highQuality && interactive) {
					if (this.qualityTimer.Enabled) {
						this.qualityTimer.Stop();
					}
					this.qualityTimer.Start();
				} else {
					graphics.SmoothingMode = Owner.SmoothingMode;
					graphics.TextRenderingHint = Owner.TextRenderingHint;
				}
			}

			using (Region clipRegion = new Region(rectangle)) graphics.Clip = clipRegion;

			// The zoom is prepended to a copy of the caller's transform, so points are scaled
			// before the scroll translation. At zoom 2 with offset (150,0), a node at (100,50)
			// lands at (50,100).
			using (Matrix scaledMatrix = matrix.Clone()) {
				if (!isRadarPaint && !skipScaling) {
					float scale = Owner == null ? 1.0f : Owner.ZoomScaleFactor;
					scaledMatrix.Scale(scale, scale);
					graphics.Transform = scaledMatrix;
				}

				Rectangle graphRectScaled = Owner.GetPaddedVisibleBounds();
				// The paint rectangle is mapped back into graph coordinates so it can be compared
				// with the padded document bounds.
				Rectangle clipRectangle = Owner.ScaledToGraphRectangle(rectangle);
				if (!skipDocument) {
					if (graphRectScaled.IntersectsWith(clipRectangle)) {
						Rectangle rect = Rectangle.Intersect(graphRectScaled, clipRectangle);
						// Only a non-empty overlap below Int32.MaxValue in both dimensions is
						// filled.
						if (rect.Width > 0 && rect.Height > 0 && rect.Width < Int32.MaxValue && rect.Height < Int32.MaxValue) {
							using (System.Drawing.Brush brush = new SolidBrush(Owner.DocumentBackColor)) {
								graphics.FillRectangle(brush, rect);
							}
						}
					}
				}

				IGraph dataModel = Owner.DataModel;
				IList nodes;
				nodes = dataModel != null ? dataModel.NonGroupNodes.GetItems() : new ArrayList();

				if (!isRadarPaint) {
					if (!skipGrid) {
						DrawGrid(graphics);
					}

					// && binds tighter than ||, so with an owner present, shadows need shadows
					// enabled, zoom above 25 percent, and either no animation or a non-interactive
					// paint.
					if (Owner == null || Owner.ShadowsEnabled && Owner.ZoomPercent > 25.0f && (!Owner.IsAnimating || !interactive)) {
						DrawShadows(graphics, selectedOnly);
						DrawNodeShadows(graphics, selectedOnly, nodes);
					}
				}

				result += DrawAdditionalItems(graphics, selectedOnly);
				// Radar paints draw nodes but no edges.
				if (!isRadarPaint)
					result += DrawEdges(graphics, selectedOnly, plainRendering);
				result += DrawNodes(graphics, selectedOnly, nodes, plainRendering);

				if (!isRadarPaint && !skipDocument && Owner != null) {
					//shadow offset where applicable.
					using (Brush brush2 = new SolidBrush(Owner.ShadowBaseColor)) {
						// The bottom strip starts ShadowWidth to the right of the document and the
						// right strip starts ShadowWidth down, which offsets the shadow. Document
						// (0,0,500,300) yields strips (32,300,500,32) and (500,32,32,268).
						Rectangle rect3 = new Rectangle(graphRectScaled.X + ShadowWidth, graphRectScaled.Y + graphRectScaled.Height, graphRectScaled.Width, ShadowWidth);
						if (clipRectangle.IntersectsWith(rect3)) {
							graphics.FillRectangle(brush2, rect3);
						}
						rect3 = new Rectangle(graphRectScaled.X + graphRectScaled.Width, graphRectScaled.Y + ShadowWidth, ShadowWidth, graphRectScaled.Height - ShadowWidth);
						if (clipRectangle.IntersectsWith(rect3)) {
							graphics.FillRectangle(brush2, rect3);
						}
					}
					//border
					using (Pen pen = new Pen(SystemColors.WindowText, 1)) {
						// Each border side is drawn only when its fixed coordinate falls within
						// the clip's span on that axis; DrawBorderLine then drops sides that lie
						// wholly to one side of the clip.
						if (clipRectangle.X <= graphRectScaled.X && graphRectScaled.X < clipRectangle.X + clipRectangle.Width) {
							DrawBorderLine(graphics, pen, clipRectangle, graphRectScaled.Location, new Point(graphRectScaled.X, graphRectScaled.Y + graphRectScaled.Height));
						}
						if (clipRectangle.X + clipRectangle.Width > graphRectScaled.X + graphRectScaled.Width && graphRectScaled.X + graphRectScaled.Width >= clipRectangle.X) {
							int rightEdge = graphRectScaled.X + graphRectScaled.Width;
							DrawBorderLine(graphics, pen, clipRectangle, new Point(rightEdge, graphRectScaled.Y), new Point(rightEdge, graphRectScaled.Y + graphRectScaled.Height));
						}
						if (clipRectangle.Y <= graphRectScaled.Y && graphRectScaled.Y < clipRectangle.Y + clipRectangle.Height) {
							DrawBorderLine(graphics, pen, clipRectangle, graphRectScaled.Location, new Point(graphRectScaled.X + graphRectScaled.Width, graphRectScaled.Y));
						}
						if (clipRectangle.Y + clipRectangle.Height > graphRectScaled.Y + graphRectScaled.Height && graphRectScaled.Y + graphRectScaled.Height >= clipRectangle.Y) {
							int bottomEdge = graphRectScaled.Y + graphRectScaled.Height;
							DrawBorderLine(graphics, pen, clipRectangle, new Point(graphRectScaled.X, bottomEdge), new Point(graphRectScaled.X + graphRectScaled.Width, bottomEdge));
						}
					}
				}
				// Drops the zoom before the drag overlay, which converts its own coordinates
				// through the owner.
				graphics.Transform = matrix;
			}

			if (interactive && Owner != null) {
				//if we are a drag, render the dragged object(s)
				if (Owner.IsSelectionDrag) {
					Image image = Owner.SelectionDragImage;
					if (image != null) {
						Point selectionDragLocation = Owner.GraphToControlPoint(Owner.LastDragLocationGraphCoords);
						// The drag image is centred on the last drag point.
						graphics.DrawImage(image, selectionDragLocation.X - image.Width / 2, selectionDragLocation.Y - image.Height / 2);
					}
				} else {
					DragBehaviour dragBehaviour = Owner.ActualDragBehaviour;
					bool drawMarquee = true;
					Color color = SystemColors.Window; // dummy value
					switch (dragBehaviour) {
						case DragBehaviour.Zoom: {
								color = Owner.ZoomMarqueeBaseColor;
								break;
							}
						case DragBehaviour.Select:
						case DragBehaviour.AddSelect: {
								color = Owner.SelectionMarqueeBaseColor;
								break;
							}
						default: {
								drawMarquee = false;
								break;
							}
					}
					if (drawMarquee) {
						Point startDragLocation = Owner.StartDragLocationGraphCoords;
						Point lastDragLocation = Owner.LastDragLocationGraphCoords;
						// The rectangle is normalised so that dragging up or left still gives a
						// positive size: start (50,80) and last (20,30) give (20,30,30,50).
						Rectangle selectionMarquee = new Rectangle(
							Math.Min(startDragLocation.X, lastDragLocation.X),
							Math.Min(startDragLocation.Y, lastDragLocation.Y),
							Math.Abs(lastDragLocation.X - startDragLocation.X),
							Math.Abs(lastDragLocation.Y - startDragLocation.Y));
						selectionMarquee = Owner.GraphToScaledRectangle(selectionMarquee);
						if (selectionMarquee.Width > 0 && selectionMarquee.Height > 0) {
							// Fill alpha is 30 percent of the base colour's alpha, truncated, so
							// 255 gives 76.
							using (Brush brush2 = new SolidBrush(Color.FromArgb(color.A * 30 / 100, color))) {
								graphics.FillRectangle(brush2, selectionMarquee);
							}
							using (Pen pen = new Pen(Owner.MarqueeOutlineColor, 1)) {
								graphics.DrawRectangle(pen, selectionMarquee);
							}
						}
					}
				}
			}

			// previousClip and matrix were read from the Graphics at entry. After the clip is
			// handed back, both are disposed, and the smoothing and text hint are restored.
			graphics.Clip = previousClip;
			previousClip.Dispose();
			matrix.Dispose();
			graphics.SmoothingMode = previousSmoothingMode;
			graphics.TextRenderingHint = textRenderingHint;

			// Clearing the flag means the next interactive paint starts another low-quality pass
			// and timer cycle; radar paints leave the flag for the main view.
			if (!isRadarPaint) {
				highQuality = false;
			}

			return result;
		}

		/// <summary>
		/// Non-interactive render of the paint's clip rectangle that adds the Highlighted and Faded
		/// flags to the caller's flags. Because it is non-interactive, it skips the quality timer
		/// and the drag overlay and, unless plain or radar, uses the owner's smoothing.
		/// </summary>
		internal void RenderWithFlags(PaintEventArgs paintEventArgs, ItemFlags flags) {
			if (Owner == null)
				return;
			RenderGraph(paintEventArgs.Graphics, paintEventArgs.ClipRectangle, ItemFlags.Highlighted | ItemFlags.Faded | flags, false);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Rectangle.Contains excludes the right and bottom edges. Points in the middle column that
		/// lie outside the rectangle report North when above the top and South otherwise: for
		/// (0,0,10,10), the point (10,5) gives South.
		/// </summary>
		private static HitZone GetHitZone(Rectangle rectangle, Point point) {
			if (rectangle.Contains(point)) {
				return HitZone.Inside;
			}
			if (point.X < rectangle.X) {
				if (point.Y < rectangle.Y) {
					return HitZone.NorthWest;
				}
				if (point.Y > rectangle.Y + rectangle.Height) {
					return HitZone.SouthWest;
				}
				return HitZone.West;
			} else if (point.X > rectangle.X + rectangle.Width) {
				if (point.Y < rectangle.Y) {
					return HitZone.NorthEast;
				}
				if (point.Y > rectangle.Y + rectangle.Height) {
					return HitZone.SouthEast;
				}
				return HitZone.East;
			} else {
				if (point.Y < rectangle.Y) {
					return HitZone.North;
				}
				return HitZone.South;
			}
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Painted only when the grid is visible, a grid painter exists and zoom exceeds 20
		/// percent. The clip bounds are snapped outward to grid multiples; because the int cast
		/// truncates toward zero, negative origins first drop one cell, so with size 20, left 30
		/// snaps to 20 and left -30 snaps to -40. Two extra cells in width and height cover the far
		/// edge, so width 100 from left 30 gives 140.
		/// </summary>
		private void DrawGrid(Graphics graphics) {
			if (Owner != null && Owner.IsGridVisible) {
				IBackgroundPainter gridRenderer = Owner.GridRenderer;
				if (gridRenderer != null && Owner.ZoomPercent > 20.0f) {
					RectangleF clipBounds = graphics.ClipBounds;
					Rectangle r = new Rectangle();
					int gridSize = Owner.GridSize;
					float left = clipBounds.X;
					float top = clipBounds.Y;
					if (left < 0f) {
						left -= gridSize;
					}
					if (top < 0f) {
						top -= gridSize;
					}
					r.X = (int)(left / gridSize);
					r.X *= gridSize;
					r.Y = (int)(top / gridSize);
					r.Y *= gridSize;
					r.Width = (((int)(clipBounds.Width + left - r.X)) / gridSize + 2) * gridSize;
					r.Height = (((int)(clipBounds.Height + top - r.Y)) / gridSize + 2) * gridSize;
					gridRenderer.Paint(Owner, graphics, r, false);
				}
			}
		}

		private void DrawShadows(Graphics graphics, bool selectedOnly) {
		}

		/// <summary>
		/// Tests the node's bounds shifted by ShadowSize against the clip, so a shadow is drawn
		/// when it shows even if the node itself lies outside; the clip read at entry is disposed
		/// afterwards.
		/// </summary>
		private void DrawNodeShadows(Graphics graphics, bool selectedOnly, IList nodes) {
			IGraph dataModel = Owner.DataModel;
			if (dataModel == null) {
				return;
			}
			INodeRendererSelector nodeRenderer = Owner.NodeRendererFactory;

			Region clip = graphics.Clip;
			int shadowSize = Owner.ShadowSize;
			
			foreach (INode current in nodes) {
				if (current.IsVisible && (!selectedOnly || current.IsSelected)) {
					Rectangle bounds = current.Bounds;
					Rectangle rect = new Rectangle(bounds.Location, bounds.Size);
					rect.X += shadowSize;
					rect.Y += shadowSize;					
					if (clip.IsVisible(rect))
						nodeRenderer.GetNodeRenderer(current).DrawShadow(Owner, graphics, current, this.highQuality);
				}
			}
			clip.Dispose();
		}

		private int DrawAdditionalItems(Graphics graphics, bool selectedOnly) {
			return 0;
		}

		/// <summary>
		/// An edge is drawn only when it and both end nodes are visible and its bounds meet the
		/// clip; under selectedOnly it must also be selected or join two selected nodes. Only edges
		/// whose renderer returns true are counted.
		/// </summary>
		private int DrawEdges(Graphics graphics, bool selectedOnly, bool plainRendering) {
			IGraph dataModel = Owner.DataModel;
			if (dataModel == null) {
				return 0;
			}
			int count = 0;
			IEdgeRendererSelector edgeRenderer = Owner.EdgeRendererFactory;
			RectangleF clipBounds = graphics.ClipBounds;
			foreach (IEdge current in dataModel.AllEdges.GetItems()) {
				if (current.IsVisible && clipBounds.IntersectsWith(current.Bounds) && current.SourceNode.IsVisible && current.TargetNode.IsVisible) {
					if (!selectedOnly || current.IsSelected || (current.SourceNode.IsSelected && current.TargetNode.IsSelected))
						if (edgeRenderer.GetEdgeRenderer(current).DrawEdge(Owner, graphics, current, false, plainRendering))
							count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Draws visible nodes whose bounds meet the clip, limited to selected nodes under
		/// selectedOnly, through each node's own renderer.
		/// </summary>
		private int DrawNodes(Graphics graphics, bool selectedOnly, IList nodes, bool plainRendering) {
			IGraph dataModel = Owner.DataModel;
			if (dataModel == null) {
				return 0;
			}
			int count = 0;
			INodeRendererSelector nodeRenderer = Owner.NodeRendererFactory;
			Region region = graphics.Clip;
			foreach (INode current in nodes) {
				if (current.IsVisible && region.IsVisible(current.Bounds)) {
					if (!selectedOnly || current.IsSelected) {
						// Counts every node handed to the renderer, whatever DrawConnectednessHeat does with
						// it.
						count++;
						nodeRenderer.GetNodeRenderer(current).DrawConnectednessHeat(Owner, graphics, current, false, plainRendering);
					}
				}
			}
			region.Dispose();
			return count;
		}

		/// <summary>
		/// Skips a line only when both ends fall in the same zone outside the rectangle. With clip
		/// (0,0,100,100), the line (150,10)-(150,90) is skipped because both ends are East.
		/// </summary>
		private void DrawBorderLine(Graphics graphics, Pen pen, Rectangle rectangle, Point start, Point end) {
			HitZone startZone = GraphCanvas.GetHitZone(rectangle, start);
			HitZone endZone = GraphCanvas.GetHitZone(rectangle, end);
			if ((startZone == HitZone.Inside && endZone == HitZone.Inside) || startZone != endZone)
				graphics.DrawLine(pen, start, end);
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a pool thread, so the handler sets the flag and
		/// re-posts itself to the UI thread with BeginInvoke. That second pass invalidates the
		/// control and its children.
		/// </summary>
		private void qualityTimer_Elapsed(object sender, ElapsedEventArgs e) {
			qualityTimer.Stop();
			highQuality = true;
			if (InvokeRequired) {
				this.BeginInvoke(new ElapsedEventHandler(this.qualityTimer_Elapsed), new object[] { sender, e });
				return;
			}
			Invalidate(true);
		}

		#endregion
	}
}
