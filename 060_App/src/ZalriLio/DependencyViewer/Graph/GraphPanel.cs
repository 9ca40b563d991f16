/*
 * Hosts a zoomable, scrollable graph view made of a GraphCanvas and two scroll bars, and connects
 * it to a graph data model and a selection model. Model and selection events reach handlers here
 * that queue new nodes for sizing, keep each item's IsSelected in step with the selection model,
 * and collect dirty rectangles that FlushInvalidatedRegion passes to the canvas. The whole view
 * state is zoomPercent plus the canvas's TopLeftScaled, and the coordinate helpers convert between
 * graph units, zoom-scaled units and canvas pixels from those two values. Mouse handlers drive
 * panning, marquee zoom and selection, and dragging of selected nodes with auto-scroll at the
 * edges. Three one-shot System.Timers timers drive tooltips, scheduled scrolls and auto-scroll,
 * and each handler hands its work to the UI thread through BeginInvoke. The imaging routines
 * render regions to bitmaps or EMF metafiles for file export, the clipboard and tiled drawing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using DevExpress.Utils;
using ZalriLio.Util;
using App.Graph;
using Animation;
using Compression;
using Radar;
using Timer = System.Timers.Timer;

namespace ZalriLio.DependencyViewer.Graph
{
	public class GraphPanel : UserControl, IRenderable
	{
		#region "Supporting datatypes"

		/// <summary>
		/// Selects the region SaveImage renders: the whole scaled graph, the current view, or the
		/// padded selection bounds.
		/// </summary>
		private enum ExportType
		{
			Complete,
			Visible,
			Selection
		}

		/// <summary>
		/// Bit flags, so one auto-scroll tick can move along both axes; UpdateDragLocation sets at
		/// most one horizontal and one vertical bit.
		/// </summary>
		[Flags()]
		private enum AutoScrollDirections
		{
			None = 0,
			Top = 1,
			Left = 2,
			Bottom = 4,
			Right = 8,
		}

		private delegate void RectangleCallback(Rectangle bounds);

		private delegate void GraphRectangleCallback(Rectangle rectangleGraphCoords);

		internal delegate void VoidCallback();

		internal delegate void ParameterlessCallback();
		#endregion

		#region "Constants"

		/// <summary>
		/// Keys into the GraphPanelMessages resources; the strings looked up are format patterns
		/// that String.Format fills where a value is passed.
		/// </summary>
		private const string ErrTooBigForImage = "ERR_TOOBIGFORIMAGE";

		private const string ErrImageFormatUnsupported = "ERR_IMAGEFORMATUNSUPPORTED";

		private const string ErrImageSaveFailed = "ERR_IMAGESAVEFAILED";

		private const string ErrUnknown = "ERR_UNKNOWN";

		private const string ErrInvalidDragBehaviour = "ERR_INVALIDDRAGBEHAVIOUR";

		/// <summary>
		/// Each zoom step changes the zoom by a quarter of its current value: from 100 percent,
		/// zooming in gives 125 and zooming out gives 75, so zooming in and then out ends at 93.75,
		/// not 100.
		/// </summary>
		private const float ZoomStepDivisor = 4f;

		/// <summary>
		/// Zoom limits are in percent; ApplyZoomCore throws for values at or below MinZoom and for
		/// values above MaxZoom.
		/// </summary>
		private const float MinZoom = 1E-06f;

		private const float MaxZoom = 200f;

		/// <summary>
		/// Fit calculations divide by a target 3 percent larger than the rectangle, which leaves a
		/// small margin around fitted content.
		/// </summary>
		private const float FitMargin = 1.03f;

		/// <summary>
		/// Canvas pixels added on every side of each dirty rectangle, so outlines drawn just past
		/// an item's bounds are repainted too.
		/// </summary>
		private const int RedrawPadding = 4;

		/// <summary>
		/// Spacing in graph units between stacked self-loop paths on one node; see OnEdgeAdded.
		/// </summary>
		private const int SelfLoopSpacing = 12;

		/// <summary>
		/// Extra width and height for an edge's redraw rectangle; InvalidateEdge also moves the
		/// origin back by 16, which gives 16 units on each side.
		/// </summary>
		private const int EdgeRedrawPadding = 32;

		/// <summary>
		/// Size in scaled pixels of the faded preview image rendered around the cursor when a
		/// selection drag starts.
		/// </summary>
		private const int DragImageWidth = 320;

		private const int DragImageHeight = 240;
		#endregion

		#region "Private/protected fields"

		/// <summary>
		/// Loaded once from the assembly that holds GraphPanel; it supplies the error message
		/// patterns named by the constants above.
		/// </summary>
		private static readonly ResourceManager messages;

		/// <summary>
		/// Each key is a new object used only by identity to find an event's handler list in
		/// eventHandlers.
		/// </summary>
		protected static readonly object NodeStateChangedKey;

		protected static readonly object NodeVisibilityChangedKey;

		protected static readonly object EdgeStateChangedKey;

		protected static readonly object EdgeVisibilityChangedKey;

		protected static readonly object UpdateNeededKey;

		protected static readonly object VisibleBoundsChangedKey;

		protected static readonly object ScrollStartedKey;

		protected static readonly object ScrollFinishedKey;

		protected static readonly object NodeContextMenuKey;

		/// <summary>
		/// Fallback used by the tooltip timer when TooltipProvider returns null and default
		/// tooltips are enabled.
		/// </summary>
		protected static readonly GraphTooltipProvider defaultTooltipProvider;

		/// <summary>
		/// Holds PNG and EMF only; CheckFormatSupported rejects every other format.
		/// </summary>
		protected static readonly ImageFormat[] supportedImageFormats;

		/// <summary>
		/// Sentinel meaning "no drag start recorded". Mouse-up stores it in dragStartScreenPosition
		/// and mouse-move checks for it.
		/// </summary>
		private static readonly Point NoPoint;

		private IContainer components;

		private GraphCanvas m_Canvas;

		private IGraph dataModel;

		private DragBehaviour defaultDragBehaviour;

		private readonly Timer scheduledScrollTimer;

		/// <summary>
		/// Dirty area in canvas pixels. InvalidateRegion grows it and FlushInvalidatedRegion
		/// empties it; a zero width or height means nothing is waiting to be repainted.
		/// </summary>
		private Rectangle invalidRegion;

		private readonly Timer autoScrollTimer;

		/// <summary>
		/// All handler delegates are built once in the constructor, so the same instances can be
		/// removed when models, nodes or edges are detached.
		/// </summary>
		private readonly BoundsChangedHandler edgeBoundsChangedHandler;

		private IEdgeRendererSelector edgeRendererFactory;

		private readonly StateChangedHandler edgeStateChangedHandler;

		private readonly VisibilityChangedHandler edgeVisibilityChangedHandler;

		private Color gridColor;

		private readonly Cursor grabCursor;

		private readonly Cursor openHandCursor;

		private readonly EventHandler modelClearedHandler;

		private readonly EdgeEventHandler edgeAddedHandler;

		private EdgeEventHandler edgeAddingHandler;

		private readonly EdgeEventHandler edgeRemovedHandler;

		private EdgeEventHandler edgeRemovingHandler;

		private readonly NodeEventHandler nodeAddedHandler;

		private NodeEventHandler nodeAddingHandler;

		private readonly NodeEventHandler nodeRemovedHandler;

		private NodeEventHandler nodeRemovingHandler;

		private readonly BoundsChangedHandler nodeBoundsChangedHandler;

		private INodeRendererSelector nodeRendererFactory;

		private readonly StateChangedHandler nodeStateChangedHandler;

		private readonly VisibilityChangedHandler nodeVisibilityChangedHandler;

		private readonly GraphPersister serializer;

		private IScrollAnimator scroller;

		private readonly EventHandler scrollFinishedHandler;

		private readonly EventHandler scrollStartedHandler;

		private readonly EventHandler selectionClearedHandler;

		private readonly EntityCollectionChangedHandler selectionEdgesAddedHandler;

		private readonly EntityCollectionChangedHandler selectionEdgesRemovedHandler;

		private ISelectionModel selectionModel;

		private readonly EntityCollectionChangedHandler selectionNodesAddedHandler;

		private readonly EntityCollectionChangedHandler selectionNodesRemovedHandler;

		private Color shadowBaseColor;

		private readonly TempFileManager tempFiles;

		private ToolTipController toolTipController;

		private readonly Timer tooltipTimer;

		private DevExpress.XtraEditors.VScrollBar m_VScrollBar;

		private ExtremeBanditHScrollBar m_WrappedHScrollBar;

		private bool edgeSelectionEnabled;

		private readonly LayoutController layoutManager;

		/// <summary>
		/// True from a left-button press handled by m_Canvas_MouseDown until its release or Escape;
		/// the drag logic in mouse-move runs only while it is set.
		/// </summary>
		private bool leftButtonDown;

		/// <summary>
		/// Set on mouse-down over a node that ends up selected; the first real mouse move turns it
		/// into a selection drag.
		/// </summary>
		private bool pendingSelectionDrag;

		/// <summary>
		/// Visible centre in scaled coordinates at mouse-down. Panning offsets from this fixed
		/// point instead of adding up per-move deltas, so rounding does not build up.
		/// </summary>
		private Point dragStartCentre;

		private Point lastMouseScreenPosition;

		/// <summary>
		/// While true, new selections do not trigger the automatic scroll-to-show in
		/// OnSelectionNodesAdded.
		/// </summary>
		private bool suppressScrollToSelection;

		private Point startDragLocation;

		private Point lastDragLocation;

		private Point lastMouseLocation;

		private AutoScrollDirections autoScrollDirections;

		private Bitmap selectionDragImage;

		private bool isSelectionDrag;

		/// <summary>
		/// Cached alpha factors indexed [x][y], rebuilt only when the bitmap passed in has a
		/// different size.
		/// </summary>
		private byte[][] fadeMask;

		private bool isRadarPaint;

		/// <summary>
		/// Guards pendingNodes, which model events and the DataModel setter fill while
		/// SizePendingNodes drains it.
		/// </summary>
		private readonly object pendingNodesLock = new object();

		/// <summary>
		/// int.MaxValue coordinates and a negative zoom mean "no scheduled scroll"; the
		/// scheduled-scroll timer acts only when both hold real values.
		/// </summary>
		private Point scheduledScrollLocation = new Point(int.MaxValue, int.MaxValue);

		private float scheduledScrollZoom = -1f;

		private Color documentBackColor = SystemColors.Window;

		private bool defaultTooltipsEnabled = true;

		private bool focusStealingEnabled = true;

		/// <summary>
		/// Synchronized, so handlers can be added and events fired from threads other than the UI
		/// thread.
		/// </summary>
		private readonly EventHandlerSet eventHandlers = EventHandlerSet.Synchronized(new EventHandlerSet());

		private float gridLineThickness = 1f;

		private IBackgroundPainter gridRenderer = new GridLinesRenderer();

		private int gridSize = 64;

		private bool gridVisible = true;

		private Color marqueeOutlineColor = SystemColors.ActiveCaption;

		/// <summary>
		/// A negative size means no size has been recorded yet; the first OnSizeChanged only stores
		/// the size.
		/// </summary>
		private Size previousSize = new Size(-1, -1);

		/// <summary>
		/// Nodes waiting for a default size from their renderer, drained by SizePendingNodes.
		/// </summary>
		private readonly IList pendingNodes = new ArrayList();

		private Color selectionMarqueeBaseColor = Color.Aquamarine;

		private bool shadowsEnabled = true;

		private int shadowSize = 8;

		private SmoothingMode smoothingMode = SmoothingMode.HighQuality;

		private TextRenderingHint textRenderingHint = TextRenderingHint.ClearTypeGridFit;

		private ILabelFormatter tooltipProvider = new GraphTooltipProvider();

		private Color zoomMarqueeBaseColor = Color.Bisque;

		private float zoomPercent = 100f;

		private bool nodeSelectionEnabled = true;

		private Point dragStartScreenPosition = NoPoint;

		private DragBehaviour actualDragBehaviour = DragBehaviour.None;

		/// <summary>
		/// Multipliers on the scroll bars' SmallChange for each auto-scroll tick. They grow as the
		/// pointer moves past the canvas edge.
		/// </summary>
		private float autoScrollSpeedX = 1f;

		private float autoScrollSpeedY = 1f;
		#endregion

		#region "Constructor and destructor"
		/// <summary>
		/// Builds the resource manager, event keys, format list and sentinel point once for the
		/// type.
		/// </summary>
		static GraphPanel()
		{
			messages = new ResourceManager("ZalriLio.DependencyViewer.Graph.GraphPanelMessages", Assembly.GetAssembly(typeof(GraphPanel)));
			NodeStateChangedKey = new object();
			NodeVisibilityChangedKey = new object();
			EdgeStateChangedKey = new object();
			EdgeVisibilityChangedKey = new object();
			UpdateNeededKey = new object();
			VisibleBoundsChangedKey = new object();
			ScrollStartedKey = new object();
			ScrollFinishedKey = new object();
			NodeContextMenuKey = new object();
			defaultTooltipProvider = new GraphTooltipProvider();
			supportedImageFormats = new ImageFormat[] { ImageFormat.Png, ImageFormat.Emf };
			NoPoint = new Point(int.MaxValue, int.MaxValue);
		}

		/// <summary>
		/// Order matters here. The handler delegates must exist before the Scroller, DataModel and
		/// SelectionModel setters subscribe them. DataModel is set before SelectionModel, so the
		/// selection setter can push itself into the model and bring every item's IsSelected in
		/// line with it.
		/// </summary>
		public GraphPanel()
		{
			InitializeComponent();
			// All three timers are one-shot (AutoReset false); their handlers restart them when
			// needed and use BeginInvoke because System.Timers raises Elapsed on a pool thread.
			tooltipTimer = new Timer();
			tooltipTimer.Interval = 300.0;
			tooltipTimer.AutoReset = false;
			tooltipTimer.Elapsed += new ElapsedEventHandler(TooltipTimer_Elapsed);
			autoScrollTimer = new Timer();
			autoScrollTimer.Interval = 200.0;
			autoScrollTimer.AutoReset = false;
			autoScrollTimer.Elapsed += new ElapsedEventHandler(AutoScrollTimer_Elapsed);
			scheduledScrollTimer = new Timer();
			scheduledScrollTimer.Interval = 400.0;
			scheduledScrollTimer.AutoReset = false;
			scheduledScrollTimer.Elapsed += new ElapsedEventHandler(ScheduledScrollTimer_Elapsed);
			tempFiles = new TempFileManager("GraphPanel temporary files");
			m_Canvas.Owner = this;
			GridColor = SystemColors.Control;
			// Half-opaque (alpha 128) blend of the foreground and background colours, weighted
			// 1:1.
			shadowBaseColor = Color.FromArgb(128, ColorUtility.Blend(ForeColor, BackColor, 1, 1));
			Assembly canvasAssembly = Assembly.GetAssembly(typeof(GraphCanvas));
			// Both cursors come from embedded resources in the GraphCanvas assembly; each resource
			// stream is disposed as soon as its Cursor is built.
			using (Stream stream = canvasAssembly.GetManifestResourceStream("ZalriLio.DependencyViewer.Graph.open_hand.cur"))
				openHandCursor = new Cursor(stream);
			using (Stream stream = canvasAssembly.GetManifestResourceStream("ZalriLio.DependencyViewer.Graph.hand_grab.cur"))
				grabCursor = new Cursor(stream);
			// One factory serves nodes and, through the as cast, also edges if it implements
			// IEdgeRendererSelector; otherwise edgeRendererFactory stays null.
			nodeRendererFactory = new GraphComponentFactory();
			edgeRendererFactory = nodeRendererFactory as IEdgeRendererSelector;
			layoutManager = new LayoutController(this);
			LayoutManager.LayoutComplete += new EventHandler(OnLayoutComplete);
			LayoutManager.LayoutFailed += new System.IO.ErrorEventHandler(OnLayoutFailed);
			modelClearedHandler = new EventHandler(OnModelCleared);
			nodeAddingHandler = new NodeEventHandler(OnNodeAdding);
			nodeAddedHandler = new NodeEventHandler(OnNodeAdded);
			nodeRemovingHandler = new NodeEventHandler(OnNodeRemoving);
			nodeRemovedHandler = new NodeEventHandler(OnNodeRemoved);
			edgeAddingHandler = new EdgeEventHandler(OnEdgeAdding);
			edgeAddedHandler = new EdgeEventHandler(OnEdgeAdded);
			edgeRemovingHandler = new EdgeEventHandler(OnEdgeRemoving);
			edgeRemovedHandler = new EdgeEventHandler(OnEdgeRemoved);
			selectionNodesAddedHandler = new EntityCollectionChangedHandler(OnSelectionNodesAdded);
			selectionEdgesAddedHandler = new EntityCollectionChangedHandler(OnSelectionEdgesAdded);
			selectionNodesRemovedHandler = new EntityCollectionChangedHandler(OnSelectionNodesRemoved);
			selectionEdgesRemovedHandler = new EntityCollectionChangedHandler(OnSelectionEdgesRemoved);
			selectionClearedHandler = new EventHandler(OnSelectionCleared);
			nodeBoundsChangedHandler = new BoundsChangedHandler(OnNodeBoundsChanged);
			nodeVisibilityChangedHandler = new VisibilityChangedHandler(OnNodeVisibilityChanged);
			nodeStateChangedHandler = new StateChangedHandler(OnNodeStateChanged);
			edgeBoundsChangedHandler = new BoundsChangedHandler(OnEdgeBoundsChanged);
			edgeVisibilityChangedHandler = new VisibilityChangedHandler(OnEdgeVisibilityChanged);
			edgeStateChangedHandler = new StateChangedHandler(OnEdgeStateChanged);
			scrollStartedHandler = new EventHandler(OnScrollerStarted);
			scrollFinishedHandler = new EventHandler(OnScrollerFinished);
			Scroller = new AnimatedViewUpdater();
			DataModel = new GraphDataModel();
			SelectionModel = new SimpleGraphCollection();
			serializer = new GraphPersister(this);
			// The wrapped horizontal bar exposes its inner ScrollBar, so its events are hooked
			// here rather than in InitializeComponent.
			m_WrappedHScrollBar.ScrollBar.Scroll += new ScrollEventHandler(HScrollBar_Scroll);
			m_WrappedHScrollBar.ScrollBar.ValueChanged += new EventHandler(HScrollBar_ValueChanged);
		}
		#endregion

		#region "Radar support"

		/// <summary>
		/// Raised through OnDataChanged when nodes, edges, bounds, visibility or layout state
		/// change, so a radar view can redraw.
		/// </summary>
		public event EventHandler UpdateNeeded
		{
			add
			{
				eventHandlers.AddHandler(UpdateNeededKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(UpdateNeededKey, value);
			}
		}

		internal void OnDataChanged()
		{
			eventHandlers.Fire(UpdateNeededKey, this, EventArgs.Empty);
		}

		public event EventHandler VisibleBoundsChanged
		{
			add
			{
				eventHandlers.AddHandler(VisibleBoundsChangedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(VisibleBoundsChangedKey, value);
			}
		}

		/// <summary>
		/// True only when a model is attached and holds at least one node.
		/// </summary>
		public bool IsAnythingToDisplay
		{
			get
			{
				if (dataModel != null)
				{
					return dataModel.AllNodesCount > 0;
				}
				else
				{
					return false;
				}
			}
		}

		private void OnVisibleBoundsChanged()
		{
			eventHandlers.Fire(VisibleBoundsChangedKey, this, EventArgs.Empty);
		}

		/// <summary>
		/// For IRenderable the bounds are the content bounds padded by 400 units on each side; see
		/// GetPaddedVisibleBounds.
		/// </summary>
		Rectangle IRenderable.Bounds
		{
			get
			{
				return GetPaddedVisibleBounds();
			}
		}

		[Browsable(false)]
		public Rectangle VisibleBounds
		{
			get
			{
				return VisibleBoundsGraphCoords;
			}
		}

		[Browsable(false)]
		public Point CenterLocation
		{
			set
			{
				VisibleCenterLocationGraphCoords = value;
			}
		}

		void IRenderable.Invalidate()
		{
			ZoomIn();
		}

		void IRenderable.Refresh()
		{
			ZoomOut();
		}

		public void MoveCenterTo(Point location)
		{
		}

		public void Paint(PaintEventArgs paintEventArgs)
		{
			PaintRadar(paintEventArgs, ItemFlags.None);
		}

		/// <summary>
		/// IsRadarPaint reads true only while this render runs; the finally block clears it even if
		/// rendering throws.
		/// </summary>
		public void PaintRadar(PaintEventArgs paintEventArgs, ItemFlags flags)
		{
			try
			{
				IsRadarPaint = true;
				m_Canvas.RenderWithFlags(paintEventArgs, flags);
			}
			finally
			{
				IsRadarPaint = false;
			}
		}

		[Browsable(false)]
		public bool IsRadarPaint
		{
			get
			{
				return isRadarPaint;
			}
			private set
			{
				isRadarPaint = value;
			}
		}
		#endregion

		#region "Public properties"

		internal GraphCanvas Canvas
		{
			get
			{
				return m_Canvas;
			}
		}

		[Description("Data model for graph."), Category("Data")]
		public IGraph DataModel
		{
			get
			{
				return dataModel;
			}
			// Handlers come off the old model before going onto the new one, so events from a
			// replaced model stop reaching the panel; assigning the same instance does nothing.
			set
			{
				if (value != dataModel)
				{
					if (dataModel != null)
					{
						dataModel.Cleared -= modelClearedHandler;
						dataModel.NodeAdded -= nodeAddedHandler;
						dataModel.NodeRemoved -= nodeRemovedHandler;
						dataModel.EdgeAdded -= edgeAddedHandler;
						dataModel.EdgeRemoved -= edgeRemovedHandler;
					}
					dataModel = value;
					dataModel.Cleared += modelClearedHandler;
					dataModel.NodeAdded += nodeAddedHandler;
					dataModel.NodeRemoved += nodeRemovedHandler;
					dataModel.EdgeAdded += edgeAddedHandler;
					dataModel.EdgeRemoved += edgeRemovedHandler;
					// A node whose bounds are all zero has never been sized, so it joins the
					// pending queue for SizePendingNodes.
					foreach (INode node in dataModel.AllNodes)
					{
						Rectangle rectangle = node.Bounds;
						if (rectangle.X == 0 && rectangle.Y == 0 && rectangle.Width == 0 && rectangle.Height == 0)
						{
							lock (pendingNodesLock)
							{
								pendingNodes.Add(node);
							}
						}
					}
					// The current layout is read here and reapplied to the new model at the end
					// through SetLayout.
					IAlgorithmInfo layout = CurrentLayout;
					if (selectionModel != null)
						dataModel.SelectionModel = selectionModel;
					// Without a layout the pending nodes are sized now, once the panel has its
					// window (else the canvas's paint sizes them: a window made before the panel
					// has a parent stays off screen under Mono). Otherwise SetLayout sizes them
					// before applying the layout.
					if (layout == null && IsHandleCreated)
						RefreshNodes();
					InvalidateAll();
					m_Canvas.Invalidate();
					RefreshView();
					if (layout != null)
						SetLayout(layout);
					OnDataChanged();
				}
			}
		}

		[Category("Behaviour"), Description("Selection model for graph.")]
		public ISelectionModel SelectionModel
		{
			get
			{
				return selectionModel;
			}
			// Null is rejected. After the handlers are swapped, every entity in the data model
			// gets IsSelected set to what the new model reports, and only items whose flag differs
			// are written.
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				if (value != selectionModel)
				{
					if (selectionModel != null)
					{
						selectionModel.NodesAdded -= selectionNodesAddedHandler;
						selectionModel.EdgesAdded -= selectionEdgesAddedHandler;
						selectionModel.NodesRemoved -= selectionNodesRemovedHandler;
						selectionModel.EdgesRemoved -= selectionEdgesRemovedHandler;
						selectionModel.Cleared -= selectionClearedHandler;
					}
					selectionModel = value;
					selectionModel.NodesAdded += selectionNodesAddedHandler;
					selectionModel.EdgesAdded += selectionEdgesAddedHandler;
					selectionModel.NodesRemoved += selectionNodesRemovedHandler;
					selectionModel.EdgesRemoved += selectionEdgesRemovedHandler;
					selectionModel.Cleared += selectionClearedHandler;
					if (dataModel != null)
					{
						dataModel.SelectionModel = selectionModel;
						foreach (IGraphItem item in dataModel.AllEntities)
						{
							bool selected = selectionModel.IsEntitySelected(item);
							if (item.IsSelected != selected)
								item.IsSelected = selected;
						}
					}
				}
			}
		}

		[Category("Behaviour"), Description("Indicates whether or not node selection is enabled.")]
		public bool IsNodeSelectionEnabled
		{
			get
			{
				return nodeSelectionEnabled;
			}
			set
			{
				nodeSelectionEnabled = value;
			}
		}

		[Category("Behaviour"), Description("Indicates whether or not edge selection is enabled.")]
		public bool IsEdgeSelectionEnabled
		{
			get
			{
				return edgeSelectionEnabled;
			}
			set
			{
				edgeSelectionEnabled = value;
			}
		}

		public bool HasSelection
		{
			get { return selectionModel.HasSelection; }
		}

		public bool HasVisibleSelection
		{
			get { return selectionModel.HasVisibleSelection; }
		}

		[Browsable(false)]
		internal LayoutController LayoutManager
		{
			get
			{
				return layoutManager;
			}
		}

		[Browsable(false)]
		public bool IsAnimating
		{
			get
			{
				return LayoutManager.IsAnimating;
			}
		}

		[Browsable(false)]
		public IAlgorithmInfo CurrentLayout
		{
			get
			{
				return LayoutManager.CurrentAlgorithm;
			}
		}

		#region "Layout"

		[Category("Behaviour"), Description("Used to create renderers for drawing nodes.")]
		public INodeRendererSelector NodeRendererFactory
		{
			get
			{
				return nodeRendererFactory;
			}
			// Replacing either renderer factory forces a full repaint; null throws
			// ArgumentNullException.
			set
			{
				if ((object)value == null)
					throw new ArgumentNullException("value");
				if ((object)value != (object)nodeRendererFactory)
				{
					nodeRendererFactory = value;
					InvalidateAll();
				}
			}
		}

		[Description("Used to create renderers for drawing edges."), Category("Behaviour")]
		public IEdgeRendererSelector EdgeRendererFactory
		{
			get
			{
				return edgeRendererFactory;
			}
			set
			{
				if ((object)value == null)
					throw new ArgumentNullException("value");
				if ((object)value != (object)edgeRendererFactory)
				{
					edgeRendererFactory = value;
					InvalidateAll();
				}
			}
		}
		#endregion

		#region "Grid"

		[Description("Indicates whether or not the grid should be visible."), Category("Appearance")]
		public bool IsGridVisible
		{
			get
			{
				return gridVisible;
			}
			set
			{
				if (value != gridVisible)
				{
					gridVisible = value;
					InvalidateAll();
				}
			}
		}

		[Description("Renders the grid."), Category("Appearance")]
		public IBackgroundPainter GridRenderer
		{
			get
			{
				return gridRenderer;
			}
			set
			{
				if (value != gridRenderer)
				{
					gridRenderer = value;
					InvalidateAll();
				}
			}
		}

		[Description("Color of any grid rendered."), Category("Appearance")]
		public Color GridColor
		{
			get
			{
				return gridColor;
			}
			set
			{
				if (value != gridColor)
				{
					gridColor = value;
					InvalidateAll();
				}
			}
		}

		[DefaultValue(64), Category("Appearance"), Description("Size of grid divisions.")]
		public int GridSize
		{
			get
			{
				return gridSize;
			}
			// Values below 8 throw; an unchanged value skips the repaint.
			set
			{
				if (value < 8)
					throw new ArgumentOutOfRangeException("value", "Minimum permitted grid size is 8.");
				if (value != gridSize)
				{
					gridSize = value;
					InvalidateAll();
				}
			}
		}

		[Description("Thickness of grid lines."), Category("Appearance"), DefaultValue(1f)]
		public float GridLineThickness
		{
			get
			{
				return gridLineThickness;
			}
			set
			{
				// Values below 0.25 throw; any other change repaints everything.
				if (value < 0.25)
					throw new ArgumentOutOfRangeException("value", "Cannot set grid line thickness less than 0.25.");
				if (value != gridLineThickness)
				{
					gridLineThickness = value;
					InvalidateAll();
				}
			}
		}
		#endregion

		#region "Appearance"

		[Description("Defines the background color of the document area of the graph."), Category("Appearance")]
		public Color DocumentBackColor
		{
			get
			{
				return documentBackColor;
			}
			set
			{
				if (documentBackColor != value)
				{
					documentBackColor = value;
					InvalidateAll();
				}
			}
		}

		[DefaultValue(8), Description("Defines size of drop-shadow on graph entities."), Category("Appearance")]
		public int ShadowSize
		{
			get
			{
				return shadowSize;
			}
			set
			{
				// Values below 1 throw; any other change repaints everything.
				if (value < 1)
					throw new ArgumentOutOfRangeException("value", "Shadow size cannot be set to less than 1.");
				if (value != shadowSize)
				{
					shadowSize = value;
					InvalidateAll();
				}
			}
		}

		[Description("Base color used to render drop-shadows."), Category("Appearance")]
		public Color ShadowBaseColor
		{
			get
			{
				return shadowBaseColor;
			}
			set
			{
				if (value != shadowBaseColor)
				{
					shadowBaseColor = value;
					InvalidateAll();
				}
			}
		}

		[Description("Indicates whether or not drop-shadow rendering is enabled."), Category("Appearance")]
		public bool ShadowsEnabled
		{
			get
			{
				return shadowsEnabled;
			}
			set
			{
				if (value != shadowsEnabled)
				{
					shadowsEnabled = value;
					InvalidateAll();
				}
			}
		}

		[DefaultValue(SmoothingMode.HighQuality), Category("Appearance"), Description("Smoothing mode to be used for rendering graph. Does not affect text rendering; use TextRenderingHint for this instead.")]
		public SmoothingMode SmoothingMode
		{
			get
			{
				return smoothingMode;
			}
			// This setter and the TextRenderingHint setter only store the value and do not
			// invalidate anything.
			set
			{
				smoothingMode = value;
			}
		}

		[DefaultValue(TextRenderingHint.ClearTypeGridFit), Description("Rendering hint used for rendering text on the graph."), Category("Appearance")]
		public TextRenderingHint TextRenderingHint
		{
			get
			{
				return textRenderingHint;
			}
			set
			{
				textRenderingHint = value;
			}
		}

		[DefaultValue(true), Category("Behaviour"), Description("Indicates whether or not the GraphPanel should steal focus when the mouse moves over it.")]
		public bool EnableFocusStealing
		{
			get
			{
				return focusStealingEnabled;
			}
			set
			{
				focusStealingEnabled = value;
			}
		}

		[Description("Indicates whether or not default tooltips will be displayed where no tooltip is supplied by the provided IGraphTooltipProvider implementation set on TooltipProvider."), Category("Appearance"), DefaultValue(true)]
		public bool EnableDefaultTooltips
		{
			get
			{
				return defaultTooltipsEnabled;
			}
			set
			{
				defaultTooltipsEnabled = value;
			}
		}

		[Category("Behaviour"), Description("Provides tooltips for the graph.")]
		public ILabelFormatter TooltipProvider
		{
			get
			{
				return tooltipProvider;
			}
			// Assigning the current provider does nothing; otherwise the provider's Owner is
			// pointed at this panel.
			set
			{
				if (value == tooltipProvider)
					return;
				tooltipProvider = value;
				if (tooltipProvider.Owner != this)
					tooltipProvider.Owner = this;
			}
		}

		[Description("Default behaviour when dragging on an empty area of the diagram."), Category("Behaviour")]
		public DragBehaviour DefaultDragBehaviour
		{
			get
			{
				return defaultDragBehaviour;
			}
			set
			{
				// Only Scroll, Zoom and Select are accepted as a default; any other value, such as
				// None or AddSelect, throws with the resource message.
				switch (value)
				{
					case DragBehaviour.Scroll:
					case DragBehaviour.Zoom:
					case DragBehaviour.Select:
						defaultDragBehaviour = value;
						break;
					default:
						throw new ArgumentOutOfRangeException("value", value, String.Format(messages.GetString(ErrInvalidDragBehaviour), value));
				}
			}
		}

		[Category("Appearance"), Description("Fill colour of bounding box dragged out for zooming.")]
		public Color ZoomMarqueeBaseColor
		{
			get
			{
				return zoomMarqueeBaseColor;
			}
			set
			{
				zoomMarqueeBaseColor = value;
			}
		}

		[Description("Fill colour of bounding box dragged out for selection."), Category("Appearance")]
		public Color SelectionMarqueeBaseColor
		{
			get
			{
				return selectionMarqueeBaseColor;
			}
			set
			{
				selectionMarqueeBaseColor = value;
			}
		}

		public Color MarqueeOutlineColor
		{
			get
			{
				return marqueeOutlineColor;
			}
			set
			{
				marqueeOutlineColor = value;
			}
		}

		[DefaultValue(100), Category("Behaviour"), Description("Zoom percentage of displayed graph.")]
		public float ZoomPercent
		{
			get
			{
				return zoomPercent;
			}
			set
			{
				// Zooms around the current view centre, without animation and with a full refresh;
				// out-of-range values throw ArgumentOutOfRangeException from ApplyZoomCore.
				ApplyZoom(value, VisibleCenterLocationGraphCoords, false, true);
			}
		}

		[Browsable(false)]
		public float ZoomScaleFactor
		{
			get
			{
				// At 150 percent this returns 1.5, the multiplier every coordinate conversion
				// uses.
				return zoomPercent / 100.0f;
			}
		}

		[Browsable(false)]
		public Matrix ZoomScaleMatrix
		{
			get
			{
				// A new Matrix is built on each read; Matrix is disposable, so the caller owns it.
				Matrix matrix = new Matrix();
				float scale = ZoomScaleFactor;
				matrix.Scale(scale, scale);
				return matrix;
			}
		}
		#endregion
		#endregion

		#region "Events"

		/// <summary>
		/// These node and edge events are raised again from the per-item handlers below, after the
		/// panel has synced selection and queued a repaint.
		/// </summary>
		public event StateChangedHandler NodeStateChanged
		{
			add
			{
				eventHandlers.AddHandler(NodeStateChangedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(NodeStateChangedKey, value);
			}
		}

		public event VisibilityChangedHandler NodeVisibilityChanged
		{
			add
			{
				eventHandlers.AddHandler(NodeVisibilityChangedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(NodeVisibilityChangedKey, value);
			}
		}

		public event StateChangedHandler EdgeStateChanged
		{
			add
			{
				eventHandlers.AddHandler(EdgeStateChangedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(EdgeStateChangedKey, value);
			}
		}

		public event VisibilityChangedHandler EdgeVisibilityChanged
		{
			add
			{
				eventHandlers.AddHandler(EdgeVisibilityChangedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(EdgeVisibilityChangedKey, value);
			}
		}

		public virtual event EventHandler ScrollStarted
		{
			add
			{
				eventHandlers.AddHandler(ScrollStartedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(ScrollStartedKey, value);
			}
		}

		public virtual event EventHandler ScrollFinished
		{
			add
			{
				eventHandlers.AddHandler(ScrollFinishedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(ScrollFinishedKey, value);
			}
		}

		public virtual event NodeEventHandler NodeContextMenu
		{
			add
			{
				eventHandlers.AddHandler(NodeContextMenuKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(NodeContextMenuKey, value);
			}
		}
		#endregion

		#region "Public methods"

		#region "Layout"

		/// <summary>
		/// Pending nodes are sized first, so the algorithm works with real node sizes.
		/// </summary>
		public void SetLayout(IAlgorithmInfo algorithm)
		{
			RefreshNodes();
			LayoutManager.Apply(algorithm);
		}

		public void CancelLayout()
		{
			LayoutManager.Cancel();
		}
		#endregion

		#region "Zooming"

		public void ZoomToRectangle(Rectangle rectangle)
		{
			// Rectangles with no area are ignored.
			if (rectangle.Width <= 0 || rectangle.Height <= 0)
				return;
			Rectangle visible = VisibleBoundsGraphCoords;
			// The zoom is divided by the larger ratio so the whole rectangle fits. With an 800x600
			// view and a 400x150 rectangle, the ratios are 0.5 and 0.25, so 100 percent becomes
			// 100/0.5 = 200, then is clamped to [MinZoom, MaxZoom].
			float widthRatio = (float)rectangle.Width / visible.Width;
			float heightRatio = (float)rectangle.Height / visible.Height;
			Point centre = new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
			// The view is centred on the rectangle first; ApplyZoom then keeps that point fixed on
			// screen, so it stays centred after zooming.
			VisibleCenterLocationGraphCoords = centre;
			ApplyZoom(Math.Max(Math.Min(ZoomPercent / Math.Max(widthRatio, heightRatio), MaxZoom), MinZoom), centre, true, true);
		}

		public void SetZoom(float zoom)
		{
			// Unlike the ZoomPercent setter, this passes refresh false, so scroll bars and canvas
			// are not refreshed here.
			ApplyZoom(zoom, VisibleCenterLocationGraphCoords, false, false);
		}

		public void ZoomIn()
		{
			// Scrolling and layout animations are stopped before the step, so they do not move the
			// view during the zoom.
			StopAnimations();
			ZoomInAround(VisibleCenterLocationGraphCoords);
		}

		public void ZoomOut()
		{
			StopAnimations();
			ZoomOutAround(VisibleCenterLocationGraphCoords);
		}

		public float CalculateZoomToFit(Rectangle rectangle)
		{
			Rectangle client = m_Canvas.ClientRectangle;
			// A 600x400 client and a 1000x500 rectangle give 600/1030 = 0.583 and 400/515 = 0.777;
			// the smaller wins, which is 58.3 percent. With a positive client width, a zero-width
			// rectangle divides by zero, gives infinity and is capped at MaxZoom.
			float widthZoom = client.Width / (rectangle.Width * FitMargin);
			float heightZoom = client.Height / (rectangle.Height * FitMargin);
			float zoom = Math.Min(widthZoom, heightZoom) * 100.0f;
			if (zoom > MaxZoom)
				zoom = MaxZoom;
			return zoom;
		}

		public float GetFitZoom()
		{
			return CalculateZoomToFit(m_Canvas.GetAllVisibleBounds());
		}

		public void FitRectangle(Rectangle rectangle)
		{
			// Sets the zoom and then centres on the rectangle. If setting the zoom throws, it
			// falls back to MaxZoom when the fit zoom was too large, or to MinZoom otherwise.
			float zoom = CalculateZoomToFit(rectangle);
			try
			{
				ZoomPercent = zoom;
			}
			catch (ArgumentOutOfRangeException)
			{
				if (zoom > MaxZoom)
					ZoomPercent = MaxZoom;
				else
					ZoomPercent = MinZoom;
			}
			VisibleCenterLocationGraphCoords = new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
		}

		public void FitAll()
		{
			FitRectangle(m_Canvas.GetAllVisibleBounds());
		}
		#endregion
		#endregion

		#region "Protected methods"

		protected virtual void OnScrollStarted()
		{
			eventHandlers.Fire(ScrollStartedKey, this, EventArgs.Empty);
		}

		protected virtual void OnScrollFinished()
		{
			eventHandlers.Fire(ScrollFinishedKey, this, EventArgs.Empty);
		}

		protected virtual void OnNodeContextMenu(INode node)
		{
			eventHandlers.Fire(NodeContextMenuKey, this, new NodeEdgesEventArgs(node));
		}
		#endregion

		#region "Component overrides"

		protected override void Dispose(bool disposing)
		{
			// Managed resources are released only when disposing is true; the finally block makes
			// sure base.Dispose still runs if one of them throws.
			try
			{
				if (disposing)
				{
					if (components != null)
						components.Dispose();
					if (null != openHandCursor)
						openHandCursor.Dispose();
					if (null != grabCursor)
						grabCursor.Dispose();
					if (LayoutManager != null)
						LayoutManager.Dispose();
					if (tempFiles != null)
						tempFiles.Dispose();
					if (autoScrollTimer != null)
						autoScrollTimer.Dispose();
					if (tooltipTimer != null)
						tooltipTimer.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			RefreshView();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Keeps the same graph point at the centre when the panel resizes. With TopLeft.X 0
			// and the width going from 400 to 500, the centre reads 250, minus 50 gives 200 (the
			// old centre), and setting it moves TopLeft.X to -50.
			if (previousSize.Width >= 0 && previousSize.Height >= 0)
			{
				Size size = this.Size;
				Point location = VisibleCentreLocationControlCoords;
				location.X -= (size.Width - previousSize.Width) / 2;
				location.Y -= (size.Height - previousSize.Height) / 2;
				VisibleCentreLocationControlCoords = location;
				previousSize = size;
			}
			else
			{
				// The first size seen is only recorded, because there is no earlier centre to
				// keep.
				previousSize = this.Size;
			}
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
		}
		#endregion

		#region "Component initialization"
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_Canvas = new GraphCanvas();
			this.m_VScrollBar = new DevExpress.XtraEditors.VScrollBar();
			this.m_WrappedHScrollBar = new ExtremeBanditHScrollBar();
			this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
			this.SuspendLayout();
			// 
			// m_Canvas
			// 
			this.m_Canvas.BackColor = System.Drawing.SystemColors.ControlDark;
			this.m_Canvas.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_Canvas.ForeColor = System.Drawing.SystemColors.WindowText;
			this.m_Canvas.Location = new System.Drawing.Point(0, 0);
			this.m_Canvas.Name = "m_Canvas";
			this.m_Canvas.Size = new System.Drawing.Size(582, 366);
			this.toolTipController.SetSuperTip(this.m_Canvas, null);
			this.m_Canvas.TabIndex = 0;
			this.m_Canvas.TopLeftScaled = new System.Drawing.Point(0, 0);
			this.m_Canvas.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_Canvas_MouseDown);
			this.m_Canvas.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_Canvas_MouseMove);
			this.m_Canvas.MouseEnter += new System.EventHandler(this.m_Canvas_MouseEnter);
			this.m_Canvas.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_Canvas_KeyUp);
			this.m_Canvas.MouseLeave += new System.EventHandler(this.m_Canvas_MouseLeave);
			this.m_Canvas.MouseHover += new System.EventHandler(this.m_Canvas_MouseHover);
			this.m_Canvas.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_Canvas_MouseUp);
			// 
			// m_VScrollBar
			// 
			this.m_VScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_VScrollBar.Location = new System.Drawing.Point(582, 0);
			this.m_VScrollBar.Name = "m_VScrollBar";
			this.m_VScrollBar.Size = new System.Drawing.Size(18, 366);
			this.toolTipController.SetSuperTip(this.m_VScrollBar, null);
			this.m_VScrollBar.TabIndex = 1;
			this.m_VScrollBar.ValueChanged += new System.EventHandler(this.m_VScrollBar_ValueChanged);
			this.m_VScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.m_VScrollBar_Scroll);
			// 
			// m_WrappedHScrollBar
			// 
			this.m_WrappedHScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_WrappedHScrollBar.Location = new System.Drawing.Point(0, 366);
			this.m_WrappedHScrollBar.Name = "m_WrappedHScrollBar";
			this.m_WrappedHScrollBar.Size = new System.Drawing.Size(600, 18);
			this.toolTipController.SetSuperTip(this.m_WrappedHScrollBar, null);
			this.m_WrappedHScrollBar.TabIndex = 2;
			// 
			// toolTipController
			// 
			this.toolTipController.InitialDelay = 300;
			// 
			// GraphPanel
			// 
			this.Controls.Add(this.m_Canvas);
			this.Controls.Add(this.m_VScrollBar);
			this.Controls.Add(this.m_WrappedHScrollBar);
			this.Name = "GraphPanel";
			this.Size = new System.Drawing.Size(600, 384);
			this.toolTipController.SetSuperTip(this, null);
			this.MouseEnter += new System.EventHandler(this.GraphPanel_MouseEnter);
			this.ResumeLayout(false);
		}
		#endregion

		#region "Layout event handlers"
		private void OnLayoutComplete(object sender, EventArgs e)
		{
			OnDataChanged();
		}

		private void OnLayoutFailed(object sender, System.IO.ErrorEventArgs e)
		{
			OnDataChanged();
		}
		#endregion

		#region "Zoom support routines"
		/// <summary>
		/// Throws for out-of-range values. Otherwise it changes the zoom while keeping the graph
		/// point centre at the same canvas position, then updates scroll bars and repaints when
		/// refresh is true, and raises VisibleBoundsChanged.
		/// </summary>
		private void ApplyZoomCore(float zoom, Point centre, bool animated, bool refresh)
		{
			if (zoom <= MinZoom)
				throw new ArgumentOutOfRangeException("value", String.Format("Zoom cannot be set less than {0}%.", MinZoom));
			if (zoom > MaxZoom)
				throw new ArgumentOutOfRangeException("value", String.Format("Zoom cannot be set greater than {0}%", MaxZoom));
			// Zooming out is refused once the current zoom is below 80 percent of the fit zoom.
			// For example, at 30 percent with a fit zoom of 50, a step to 22.5 is ignored because
			// 30 < 40. The refusal holds when no layout animation runs, or when one runs and the
			// call is animated.
			if (!(zoom >= zoomPercent || zoomPercent >= 0.8 * GetFitZoom()) && (!IsAnimating || (IsAnimating & animated)))
				return;
			if (zoom == zoomPercent)
				return;
			// Anchor trace: centre (100,100), TopLeft (0,0), zoom 100 to 200. Before is (100,100),
			// after is (200,200), so the view centre moves by (100,100) and the point stays put on
			// screen.
			Point before = GraphToCanvasPoint(centre);
			zoomPercent = zoom;
			Point after = GraphToCanvasPoint(centre);
			Point current = VisibleCentreLocationControlCoords;
			VisibleCentreLocationControlCoords = new Point(current.X + after.X - before.X, current.Y + after.Y - before.Y);
			if (refresh)
			{
				EnableScrollBars();
				InvalidateAll();
				m_Canvas.Invalidate();
			}
			OnVisibleBoundsChanged();
		}

		private void ApplyZoom(float zoom, Point centre, bool animated, bool refresh)
		{
			ApplyZoomCore(zoom, centre, animated, refresh);
		}

		private void ZoomInAround(Point centre)
		{
			try
			{
				// Past the upper limit the step throws and the zoom clamps to MaxZoom. From 180,
				// the step to 225 fails and 200 is used; at 200, the fallback equals the current
				// zoom and does nothing.
				ApplyZoom(ZoomPercent + ZoomPercent / ZoomStepDivisor, centre, true, true);
			}
			catch (ArgumentOutOfRangeException)
			{
				ApplyZoom(MaxZoom, centre, true, true);
			}
		}

		private void ZoomInAroundCore(Point centre)
		{
			try
			{
				ApplyZoomCore(ZoomPercent + ZoomPercent / ZoomStepDivisor, centre, true, true);
			}
			catch (ArgumentOutOfRangeException)
			{
				ApplyZoomCore(MaxZoom, centre, true, true);
			}
		}

		private void ZoomOutAround(Point centre)
		{
			try
			{
				ApplyZoom(ZoomPercent - ZoomPercent / ZoomStepDivisor, centre, true, true);
			}
			catch (ArgumentOutOfRangeException)
			{
				ApplyZoom(MinZoom, centre, true, true);
			}
		}

		private void ZoomOutAroundCore(Point centre)
		{
			try
			{
				ApplyZoomCore(ZoomPercent - ZoomPercent / ZoomStepDivisor, centre, true, true);
			}
			catch (ArgumentOutOfRangeException)
			{
				ApplyZoomCore(MinZoom, centre, true, true);
			}
		}
		#endregion

		#region "Model event handlers"

		private void OnModelCleared(object sender, EventArgs e)
		{
			// Events from a model that is no longer attached are ignored; a cleared model leaves
			// no nodes to size, so the pending queue is emptied.
			if (sender != dataModel)
				return;
			lock (pendingNodesLock)
			{
				pendingNodes.Clear();
			}
			InvalidateAll();
			OnDataChanged();
		}

		private void OnNodeAdding(object sender, NodeEdgesEventArgs e)
		{
		}

		private void OnNodeAdded(object sender, NodeEdgesEventArgs e)
		{
			if (sender != dataModel)
				return;
			INode node = e.Node;
			// Every added node is queued for sizing, whatever its current bounds.
			QueueNodeForSizing(node);
			bool selected = node.IsSelected;
			// A node added with IsSelected already set is pushed into the selection model.
			// Scroll-to-show is suppressed around that call, so adding a preselected node does not
			// move the view.
			if (selectionModel.IsNodeSelected(node) != selected)
				if (selected)
				{
					suppressScrollToSelection = true;
					selectionModel.SelectNode(node);
					suppressScrollToSelection = false;
				}
				else
				{
					selectionModel.DeselectNode(node);
				}
			// Per-node handlers are attached here and removed in OnNodeRemoved, so removed nodes
			// stop driving repaints.
			node.BoundsChanged += nodeBoundsChangedHandler;
			node.VisibilityChanged += nodeVisibilityChangedHandler;
			node.StateChanged += nodeStateChangedHandler;
			OnDataChanged();
		}

		private void OnNodeRemoving(object sender, NodeEdgesEventArgs e)
		{
			if (sender != dataModel)
				return;
			INode node = e.Node;
			// The node leaves the selection while it still belongs to the model.
			if (selectionModel.IsNodeSelected(node))
				selectionModel.DeselectNode(node);
		}

		private void OnNodeRemoved(object sender, NodeEdgesEventArgs e)
		{
			if (sender != dataModel)
				return;
			INode node = e.Node;
			// Repaints the area the node occupied before its handlers are detached.
			InvalidateNode(node);
			node.BoundsChanged -= nodeBoundsChangedHandler;
			node.VisibilityChanged -= nodeVisibilityChangedHandler;
			node.StateChanged -= nodeStateChangedHandler;
			OnDataChanged();
		}

		private void OnEdgeAdding(object sender, EdgeEventArgs e)
		{
		}

		private void OnEdgeAdded(object sender, EdgeEventArgs e)
		{
			if (sender != dataModel)
				return;
			IEdge edge = e.Edge;
			PrepareEdge(edge);
			bool selected = edge.IsSelected;
			// Brings the selection model in line with the edge's own IsSelected flag, as
			// OnNodeAdded does for nodes.
			if (selectionModel.IsEdgeSelected(edge) != selected)
				if (selected)
					selectionModel.SelectEdge(edge);
				else
					selectionModel.DeselectEdge(edge);
			edge.BoundsChanged += edgeBoundsChangedHandler;
			edge.VisibilityChanged += edgeVisibilityChangedHandler;
			edge.StateChanged += edgeStateChangedHandler;
			// A new self-loop whose path is still a single repeated point gets a five-point path
			// around the node's top-left corner.
			if (edge.SourceNode == edge.TargetNode)
			{
				Point[] path = edge.Path;
				if (path.Length == 2 && path[0] == path[1])
				{
					INode node = edge.SourceNode;
					int loopCount = 0;
					// Other self-loops already on the node push this loop outward by
					// SelfLoopSpacing each, so stacked loops do not overlap.
					foreach (IEdge other in node.OutgoingEdges)
						if (other.TargetNode == node && other != edge)
							loopCount++;
					Rectangle rectangle = node.Bounds;
					ArrayList points = new ArrayList(3);
					points.Add(node.CentreLocation);
					// With node bounds (100,200,80,40) and no other loops, the path is centre,
					// (120,176), (76,176), (76,212), centre.
					points.Add(new Point(rectangle.X + rectangle.Height / 2 + SelfLoopSpacing * loopCount, rectangle.Y - SelfLoopSpacing * (2 + loopCount)));
					points.Add(new Point(rectangle.X - SelfLoopSpacing * (2 + loopCount), rectangle.Y - SelfLoopSpacing * (2 + loopCount)));
					points.Add(new Point(rectangle.X - SelfLoopSpacing * (2 + loopCount), rectangle.Y + SelfLoopSpacing * (1 + loopCount)));
					points.Add(node.CentreLocation);
					((EdgeBase)edge).SetPath(points.ToArray(typeof(Point)) as Point[]);
				}
			}
		}

		private void OnEdgeRemoving(object sender, EdgeEventArgs e)
		{
			if (sender != dataModel)
				return;
			IEdge edge = e.Edge;
			if (selectionModel.IsEdgeSelected(edge))
				selectionModel.DeselectEdge(edge);
		}

		private void OnEdgeRemoved(object sender, EdgeEventArgs e)
		{
			if (sender != dataModel)
				return;
			IEdge edge = e.Edge;
			InvalidateEdge(edge);
			edge.BoundsChanged -= edgeBoundsChangedHandler;
			edge.VisibilityChanged -= edgeVisibilityChangedHandler;
			edge.StateChanged -= edgeStateChangedHandler;
		}

		private void ScrollToShow(Rectangle bounds)
		{
			// Selection events can arrive off the UI thread; the call is queued onto it and this
			// invocation returns.
			if (InvokeRequired)
			{
				BeginInvoke(new RectangleCallback(ScrollToShow), new object[] { bounds });
				return;
			}
			// Only non-empty rectangles not already fully in view cause a scroll.
			if (bounds.Width > 0 && bounds.Height > 0 && !IsRectangleFullyVisible(bounds))
			{
				Rectangle visible = VisibleBoundsGraphCoords;
				Point centre = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
				// A rectangle that fits is centred at the current zoom; a larger one also gets the
				// zoom needed to fit it, capped at 100 percent, so a scroll never zooms in past
				// normal size.
				if (bounds.Width <= visible.Width && bounds.Height <= visible.Height)
					ScheduleScrollCentre(centre);
				else
					ScheduleScroll(centre, Math.Min(100f, CalculateZoomToFit(bounds)));
			}
		}

		private void OnSelectionNodesAdded(object sender, CollectionEventArgs e)
		{
			// Copied into an ArrayList so the entities can be walked by index after repainting.
			ArrayList entities = new ArrayList(e.Entities);
			InvalidateEntities(entities);
			FlushInvalidatedRegion();
			// Scrolls toward the union of the visible newly selected nodes, unless a caller set
			// suppressScrollToSelection.
			if (!suppressScrollToSelection)
			{
				Rectangle bounds = new Rectangle(0, 0, 0, 0);
				INode node;
				int index = 0;
				for (int count = entities.Count; index < count; index++)
				{
					node = entities[index] as INode;
					if (node != null && node.IsVisible)
						if (index == 0)
							bounds = new Rectangle(node.Location, node.Size);
						else
							bounds = Rectangle.Union(bounds, node.Bounds);
				}
				// The scroll is scheduled, not immediate, so a run of selection changes within the
				// timer interval ends in one scroll.
				ScrollToShow(bounds);
			}
		}

		private void OnSelectionEdgesAdded(object sender, CollectionEventArgs e)
		{
			InvalidateEntities(e.Entities);
			FlushInvalidatedRegion();
		}

		private void OnSelectionNodesRemoved(object sender, CollectionEventArgs e)
		{
			InvalidateEntities(e.Entities);
			FlushInvalidatedRegion();
		}

		private void OnSelectionEdgesRemoved(object sender, CollectionEventArgs e)
		{
			InvalidateEntities(e.Entities);
			FlushInvalidatedRegion();
		}

		private void OnSelectionCleared(object sender, EventArgs e)
		{
		}

		private void QueueNodeForSizing(INode node)
		{
			lock (pendingNodesLock)
			{
				pendingNodes.Add(node);
			}
			// Raises UpdateNeeded, because a node waiting for a size changes what a radar view
			// shows.
			OnDataChanged();
		}

		private void PrepareEdge(IEdge edge)
		{
		}

		private void OnEdgeBoundsChanged(object sender, EntityBoundsChangedEventArgs e)
		{
			// Both the old and the new bounds are repainted: the old one to erase the item, the
			// new one to draw it.
			InvalidateRegion(e.OldBounds);
			InvalidateRegion(e.NewBounds);
		}

		private void OnNodeBoundsChanged(object sender, EntityBoundsChangedEventArgs e)
		{
			InvalidateRegion(e.OldBounds);
			InvalidateRegion(e.NewBounds);
			// Only node moves raise UpdateNeeded; edge bound changes only repaint.
			OnDataChanged();
		}

		private void OnNodeVisibilityChanged(object sender, EntityEventArgs e)
		{
			INode node = sender as INode;
			if (node != null)
				InvalidateNode(node);
			eventHandlers.Fire(NodeVisibilityChangedKey, this, e);
			OnDataChanged();
		}

		private void OnEdgeVisibilityChanged(object sender, EntityEventArgs e)
		{
			if (sender is IEdge)
				InvalidateEdge(sender as IEdge);
			eventHandlers.Fire(EdgeVisibilityChangedKey, this, e);
		}

		private void OnEdgeStateChanged(object sender, NodeStateEventArgs e)
		{
			IEdge edge = sender as IEdge;
			// A selection change syncs the selection model, whose handlers then repaint. Any other
			// state change only repaints the edge.
			if (edge != null)
				if (e.SelectedChanged)
				{
					bool selected = edge.IsSelected;
					if (selectionModel.IsEdgeSelected(edge) != selected)
						if (selected)
							selectionModel.SelectEdge(edge);
						else
							selectionModel.DeselectEdge(edge);
				}
				else
				{
					InvalidateEdge(edge);
				}
			eventHandlers.Fire(EdgeStateChangedKey, this, e);
		}

		private void OnNodeStateChanged(object sender, NodeStateEventArgs e)
		{
			INode node = sender as INode;
			if (node != null)
				if (e.SelectedChanged)
				{
					bool selected = node.IsSelected;
					// Syncs the model only when it disagrees with the node's flag, so a change
					// that the model itself started does not loop back.
					if (selectionModel.IsNodeSelected(node) != selected)
					{
						if (selected)
							selectionModel.SelectNode(node);
						else
							selectionModel.DeselectNode(node);
						// The nodes linked to this one are repainted as well after a selection
						// change.
						InvalidateEntities(node.ConnectingNodes);
					}
				}
				else
				{
					InvalidateNode(node);
				}
			eventHandlers.Fire(NodeStateChangedKey, this, e);
		}

		private void SizePendingNodes()
		{
			// A Graphics from the panel lets renderers measure text and content when they pick
			// default sizes.
			using (Graphics graphics = CreateGraphics())
			{
				IList nodes = null;
				// The queue is copied and cleared under the lock, and sizing runs outside it, so
				// node events are not blocked while renderers work.
				lock (pendingNodesLock)
				{
					nodes = new ArrayList(pendingNodes);
					pendingNodes.Clear();
				}
				foreach (INode node in nodes)
				{
					nodeRendererFactory.GetNodeRenderer(node).SetDefaultSize(this, graphics, node);
				}
			}
		}

		internal void RefreshNodes()
		{
			SizePendingNodes();
		}
		#endregion

		#region "Invalidation"

		public void InvalidateRegion(Rectangle rectangleGraphCoords)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new GraphRectangleCallback(InvalidateRegion), new object[] { rectangleGraphCoords });
				return;
			}
			// Converts the graph rectangle to canvas pixels and pads it. At zoom 200 with TopLeft
			// (0,0), graph (10,10,20,20) becomes (20,20,40,40), then (16,16,48,48).
			Rectangle client = m_Canvas.ClientRectangle;
			Rectangle rectangle = GraphToCanvasRectangle(rectangleGraphCoords);
			rectangle.Inflate(RedrawPadding, RedrawPadding);
			// Rectangles that miss the client area are dropped, so offscreen changes cost no
			// repaint.
			if (client.IntersectsWith(rectangle))
			{
				// A zero width or height means the region is empty, so the first rectangle
				// replaces it instead of being joined with the origin.
				if (invalidRegion.Width != 0 && invalidRegion.Height != 0)
					invalidRegion = Rectangle.Union(invalidRegion, rectangle);
				else
					invalidRegion = rectangle;
				// The union is clipped to the client area, so the pending region never extends
				// past what can be shown.
				invalidRegion.Intersect(client);
			}
		}

		private Rectangle AddShadow(Rectangle rectangle)
		{
			// Shadows are drawn toward the right and bottom, so only the width and height grow by
			// ShadowSize.
			return new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width + ShadowSize, rectangle.Height + ShadowSize);
		}

		public void InvalidateNode(INode node)
		{
			InvalidateRegion(AddShadow(node.Bounds));
		}

		public void InvalidateEdge(IEdge edge)
		{
			Rectangle rectangle = edge.Bounds;
			// Shifting by 16 and growing by 32 pads the edge by 16 units on every side, which also
			// covers arrowheads and labels drawn just outside the path bounds.
			InvalidateRegion(new Rectangle(rectangle.X - 16, rectangle.Y - 16, rectangle.Width + EdgeRedrawPadding, rectangle.Height + EdgeRedrawPadding));
		}

		public void InvalidateEntities(ICollection entities)
		{
			// Any item that is not an INode is treated as an edge.
			foreach (IGraphItem item in entities)
			{
				INode node = item as INode;
				if (node == null)
					InvalidateEdge(item as IEdge);
				else
					InvalidateNode(node);
			}
		}

		public void FlushInvalidatedRegion()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new VoidCallback(FlushInvalidatedRegion), new object[0]);
				return;
			}
			// An empty region sends nothing; after flushing, the region is reset for the next
			// batch.
			if (invalidRegion.Width > 0 && invalidRegion.Height > 0)
			{
				m_Canvas.Invalidate(invalidRegion);
				invalidRegion = new Rectangle(0, 0, 0, 0);
			}
		}

		public void InvalidateAll()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new VoidCallback(InvalidateAll), new object[0]);
				return;
			}
			// Invalidates both the canvas and the panel itself, so scroll bar areas and the canvas
			// are both repainted.
			m_Canvas.Invalidate();
			Invalidate();
		}

		public void ValidateAll()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new VoidCallback(ValidateAll), new object[0]);
				return;
			}
			m_Canvas.Validate();
			Validate();
		}
		#endregion

		#region "Scrolling"

		/// <summary>
		/// Keeps the scroll bars in line with TopLeftScaled and the scaled content size, and shows
		/// them only while they are enabled.
		/// </summary>
		internal void UpdateScrollBars(bool enabled)
		{
			DevExpress.XtraEditors.HScrollBar hScrollBar = m_WrappedHScrollBar.ScrollBar;
			hScrollBar.Enabled = enabled;
			m_VScrollBar.Enabled = enabled;
			Point topLeft = m_Canvas.TopLeftScaled;
			Rectangle scaled = m_Canvas.ScaledRectangle;
			Rectangle client = m_Canvas.ClientRectangle;
			// The minimum drops below zero when the view has scrolled above or left of the content
			// origin, so the thumb can represent that offset.
			hScrollBar.Minimum = Math.Min(0, topLeft.X);
			// Range trace: content right edge 2000, TopLeft.X -100, client width 600. The minimum
			// is -100 and the maximum is max(2000, 500) + 100 = 2100.
			hScrollBar.Maximum = enabled ? Math.Max(scaled.Width + scaled.X, topLeft.X + client.Width) - hScrollBar.Minimum : int.MaxValue;
			m_VScrollBar.Minimum = Math.Min(0, topLeft.Y);
			m_VScrollBar.Maximum = enabled ? Math.Max(scaled.Height + scaled.Y, topLeft.Y + client.Height) - m_VScrollBar.Minimum : int.MaxValue;
			hScrollBar.LargeChange = client.Width;
			// The small step is a twentieth of the view and at least 8 pixels: a 600-pixel view
			// steps 30, a 100-pixel view steps 8.
			hScrollBar.SmallChange = Math.Max(8, client.Width / 20);
			hScrollBar.Value = topLeft.X;
			m_VScrollBar.LargeChange = client.Height;
			m_VScrollBar.SmallChange = Math.Max(8, client.Height / 20);
			m_VScrollBar.Value = topLeft.Y;
			m_VScrollBar.Visible = m_VScrollBar.Enabled;
			m_WrappedHScrollBar.Visible = hScrollBar.Enabled;
		}

		internal void EnableScrollBars()
		{
			UpdateScrollBars(true);
		}

		internal void RefreshView()
		{
			EnableScrollBars();
			InvalidateAll();
		}

		private void SetTopLeft(Point topLeft)
		{
			// VisibleBoundsChanged is raised only when the top-left really moves.
			if (topLeft != m_Canvas.TopLeftScaled)
			{
				m_Canvas.TopLeftScaled = topLeft;
				OnVisibleBoundsChanged();
			}
		}

		private void SyncVerticalScroll()
		{
			// Only the axis of the bar that moved is taken from it; the other coordinate keeps the
			// canvas value.
			SetTopLeft(new Point(m_Canvas.TopLeftScaled.X, m_VScrollBar.Value));
		}

		private void m_VScrollBar_ValueChanged(object sender, EventArgs e)
		{
			SyncVerticalScroll();
		}

		private void m_VScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			SyncVerticalScroll();
		}

		private void SyncHorizontalScroll()
		{
			SetTopLeft(new Point(m_WrappedHScrollBar.ScrollBar.Value, m_Canvas.TopLeftScaled.Y));
		}

		private void HScrollBar_ValueChanged(object sender, EventArgs e)
		{
			SyncHorizontalScroll();
		}

		private void HScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			SyncHorizontalScroll();
		}
		#endregion

		#region "Coordinate conversion"

		/// <summary>
		/// Graph coordinates are model units, scaled coordinates are graph units times
		/// ZoomScaleFactor, and canvas coordinates are scaled ones minus TopLeftScaled. Casting to
		/// int truncates toward zero.
		/// </summary>
		public Point ControlToGraphPoint(Point point)
		{
			float scale = ZoomScaleFactor;
			return new Point((int)(point.X / scale), (int)(point.Y / scale));
		}

		public Point GraphToControlPoint(Point point)
		{
			float scale = ZoomScaleFactor;
			return new Point((int)(point.X * scale), (int)(point.Y * scale));
		}

		public Point GraphToCanvasPoint(Point point)
		{
			Point scaled = GraphToControlPoint(point);
			Point topLeft = m_Canvas.TopLeftScaled;
			// At 150 percent, graph (100,40) scales to (150,60); with TopLeft (50,0) the canvas
			// point is (100,60).
			return new Point(scaled.X - topLeft.X, scaled.Y - topLeft.Y);
		}

		public Point CanvasToGraphPoint(Point point)
		{
			float scale = ZoomScaleFactor;
			Point topLeft = m_Canvas.TopLeftScaled;
			// Inverse of GraphToCanvasPoint: canvas (100,60) at 150 percent with TopLeft (50,0)
			// gives back (100,40). Truncation can lose up to one graph unit.
			return new Point((int)((point.X + topLeft.X) / scale), (int)((point.Y + topLeft.Y) / scale));
		}

		public Point ScaledToCanvasPoint(Point point)
		{
			Point topLeft = m_Canvas.TopLeftScaled;
			return new Point(point.X - topLeft.X, point.Y - topLeft.Y);
		}

		public Point CanvasToScaledPoint(Point point)
		{
			Point topLeft = m_Canvas.TopLeftScaled;
			return new Point(point.X + topLeft.X, point.Y + topLeft.Y);
		}

		public Rectangle GraphToScaledRectangle(Rectangle rectangle)
		{
			float scale = ZoomScaleFactor;
			return new Rectangle((int)(rectangle.X * scale), (int)(rectangle.Y * scale), (int)(rectangle.Width * scale), (int)(rectangle.Height * scale));
		}

		public Rectangle GraphToCanvasRectangle(Rectangle rectangle)
		{
			Rectangle scaled = GraphToScaledRectangle(rectangle);
			Point topLeft = m_Canvas.TopLeftScaled;
			scaled.X -= topLeft.X;
			scaled.Y -= topLeft.Y;
			return scaled;
		}

		public Rectangle ScaledToGraphRectangle(Rectangle rectangle)
		{
			float scale = ZoomScaleFactor;
			rectangle.X = (int)(rectangle.X / scale);
			rectangle.Y = (int)(rectangle.Y / scale);
			// Width and height are truncated as well, so at 200 percent a 101-pixel width becomes
			// 50 graph units.
			rectangle.Width = (int)(rectangle.Width / scale);
			rectangle.Height = (int)(rectangle.Height / scale);
			return rectangle;
		}

		[Browsable(false)]
		public Rectangle VisibleBoundsControlCoords
		{
			get
			{
				// Despite the name, the result is the visible client area in scaled coordinates,
				// which is the client rectangle moved by TopLeftScaled.
				Rectangle client = m_Canvas.ClientRectangle;
				Rectangle bounds = new Rectangle(client.Location, client.Size);
				Point topLeft = m_Canvas.TopLeftScaled;
				bounds.X += topLeft.X;
				bounds.Y += topLeft.Y;
				return bounds;
			}
		}

		[Browsable(false)]
		public Rectangle VisibleBoundsGraphCoords
		{
			get
			{
				return ScaledToGraphRectangle(VisibleBoundsControlCoords);
			}
		}

		[Browsable(false)]
		public Rectangle SelectionBoundsScaledCoords
		{
			get
			{
				return GraphToScaledRectangle(SelectionBoundsGraphCoords);
			}
		}

		[Browsable(false)]
		public Rectangle SelectionBoundsGraphCoords
		{
			get
			{
				Rectangle rectangle = m_Canvas.GetVisibleBounds(true);
				// Pads the selected items' bounds by ShadowSize plus 4, which is 12 units per side
				// at the default shadow size, so shadows and outlines are kept.
				int padding = ShadowSize + 4;
				rectangle.Inflate(padding, padding);
				return rectangle;
			}
		}

		[Browsable(false)]
		public Point VisibleCentreLocationControlCoords
		{
			get
			{
				Point topLeft = m_Canvas.TopLeftScaled;
				Rectangle client = m_Canvas.ClientRectangle;
				return new Point(client.X + topLeft.X + client.Width / 2, client.Y + topLeft.Y + client.Height / 2);
			}
			set
			{
				Rectangle client = m_Canvas.ClientRectangle;
				// Centring a 600x400 client on (500,300) places TopLeftScaled at (200,100); scroll
				// bars and listeners are then updated.
				Point topLeft = new Point(value.X - client.Width / 2, value.Y - client.Height / 2);
				m_Canvas.TopLeftScaled = topLeft;
				EnableScrollBars();
				OnVisibleBoundsChanged();
			}
		}

		[Browsable(false)]
		public Point VisibleCenterLocationGraphCoords
		{
			get
			{
				Point centre = VisibleCentreLocationControlCoords;
				float scale = ZoomScaleFactor;
				// Divides the scaled centre by the zoom factor, truncating toward zero.
				return new Point((int)(centre.X / scale), (int)(centre.Y / scale));
			}
			set
			{
				VisibleCentreLocationControlCoords = GraphToControlPoint(value);
			}
		}
		#endregion

		#region "Animated scrolling"

		public void AnimateScrollTo(Point location, float zoom)
		{
			// If no scroller is set, an ImmediateViewUpdater is created and stored directly in the
			// field, so its ScrollStarted and ScrollFinished are not forwarded the way the
			// Scroller setter arranges.
			if (scroller == null)
			{
				scroller = new ImmediateViewUpdater();
				scroller.GraphPanel = this;
			}
			scroller.ScrollTo(location, zoom);
		}

		public void AnimateScrollToCentre(Point location)
		{
			AnimateScrollTo(location, ZoomPercent);
		}

		public void AnimateScrollToNode(INode node)
		{
			if (node.IsVisible)
				AnimateScrollToCentre(node.CentreLocation);
		}

		public void AnimateScrollToEdge(IEdge edge)
		{
			if (edge.IsVisible)
				AnimateScrollToCentre(edge.CentreLocation);
		}

		private void ScheduledScrollTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The timer is disabled before marshalling, and the handler then runs again on the UI
			// thread.
			scheduledScrollTimer.Enabled = false;
			if (InvokeRequired)
			{
				BeginInvoke(new ElapsedEventHandler(ScheduledScrollTimer_Elapsed), new object[] { sender, e });
				return;
			}
			// Acts only if a scroll is still scheduled; the fields are reset to their sentinels
			// after use, so one schedule gives one scroll.
			if (scheduledScrollZoom >= 0.0f && scheduledScrollLocation.X != int.MaxValue)
				if (scheduledScrollLocation.Y != int.MaxValue)
				{
					StopAnimations();
					AnimateScrollTo(scheduledScrollLocation, scheduledScrollZoom);
					scheduledScrollLocation = new Point(int.MaxValue, int.MaxValue);
					scheduledScrollZoom = -1.0f;
				}
		}

		public void ScheduleScroll(Point location, float zoom)
		{
			// Stopping and restarting the timer means a later call replaces an earlier one waiting
			// in the 400 ms window; only the last location and zoom are used.
			scheduledScrollTimer.Enabled = false;
			scheduledScrollLocation = location;
			scheduledScrollZoom = zoom;
			scheduledScrollTimer.Start();
		}

		public void ScheduleScrollCentre(Point location)
		{
			ScheduleScroll(location, ZoomPercent);
		}

		public void ScheduleScrollToNode(INode node)
		{
			if (node.IsVisible)
				ScheduleScrollCentre(node.CentreLocation);
		}

		public void ScheduleScrollToEdge(IEdge edge)
		{
			if (edge.IsVisible)
				ScheduleScrollCentre(edge.CentreLocation);
		}

		public void StopAnimations()
		{
			// Asks the scroller to repaint and stops any running layout animation, so a user
			// action takes over from them.
			if (scroller != null)
				scroller.RequestRepaint();
			IAnimation animation = LayoutManager.Animator;
			if (animation != null)
				animation.Stop();
		}

		[Category("Behaviour"), Description("Supplies scrolling functionality for grid.")]
		public IScrollAnimator Scroller
		{
			get
			{
				return scroller;
			}
			set
			{
				// Handlers come off the old scroller before going onto the new one; a null value
				// simply detaches.
				if (scroller != null)
				{
					scroller.ScrollStarted -= scrollStartedHandler;
					scroller.ScrollFinished -= scrollFinishedHandler;
				}
				scroller = value;
				if (scroller != null)
				{
					scroller.ScrollStarted += scrollStartedHandler;
					scroller.ScrollFinished += scrollFinishedHandler;
					scroller.GraphPanel = this;
				}
			}
		}

		private void OnScrollerStarted(object sender, EventArgs e)
		{
			OnScrollStarted();
		}

		private void OnScrollerFinished(object sender, EventArgs e)
		{
			OnScrollFinished();
		}
		#endregion

		#region "Hit testing and visibility"

		public INode NodeAt(Point location)
		{
			if (dataModel == null)
				return null;
			INodeCollection nodes = dataModel.NonGroupNodes;
			INode node;
			// The list is searched from the end, so where nodes overlap the later entry wins;
			// hidden nodes are skipped.
			for (int index = nodes.Count - 1; index >= 0; index--)
			{
				node = nodes[index];
				if (node.IsVisible)
					if (node.Bounds.Contains(location))
						return node;
			}
			return null;
		}

		public INode NodeAtControl(Point location)
		{
			// Expects a scaled point, which ControlToGraphPoint divides by the zoom factor;
			// callers pass canvas points converted with CanvasToScaledPoint.
			return NodeAt(ControlToGraphPoint(location));
		}

		public IList VisibleNodesIn(Rectangle rectangle)
		{
			IList nodes = new ArrayList();
			foreach (INode node in DataModel.NonGroupNodes)
				if (node.IsVisible && rectangle.Contains(node.Bounds))
					nodes.Add(node);
			return nodes;
		}

		public Rectangle GetPaddedVisibleBounds()
		{
			Rectangle rectangle = GetCanvasVisibleRect();
			Rectangle padded = new Rectangle(rectangle.Location, rectangle.Size);
			// Adds 400 units on each side, so the result is 800 units wider and taller than the
			// content bounds.
			padded.Inflate(400, 400);
			return padded;
		}

		public Rectangle GetPaddedVisibleBoundsScaled()
		{
			return GraphToScaledRectangle(GetPaddedVisibleBounds());
		}

		public Rectangle GetCanvasVisibleRect()
		{
			return m_Canvas.GetAllVisibleBounds();
		}

		public Rectangle GetCanvasVisibleRectScaled()
		{
			return GraphToScaledRectangle(GetCanvasVisibleRect());
		}

		public Rectangle GetSelectionOrVisibleBounds()
		{
			// Falls back to all visible content when nothing visible is selected.
			if (!HasVisibleSelection)
				return GetCanvasVisibleRect();
			return m_Canvas.GetVisibleBounds(true);
		}

		public Rectangle GetSelectionOrVisibleBoundsScaled()
		{
			return GraphToScaledRectangle(GetSelectionOrVisibleBounds());
		}

		public bool IsRectangleVisible(Rectangle rectangle)
		{
			return VisibleBoundsGraphCoords.IntersectsWith(rectangle);
		}

		public bool IsRectangleFullyVisible(Rectangle rectangle)
		{
			Rectangle visible = VisibleBoundsGraphCoords;
			// Edges may touch the view's borders; each side of the rectangle must lie within the
			// visible bounds.
			return rectangle.X >= visible.X && rectangle.Y >= visible.Y && (rectangle.X + rectangle.Width <= visible.X + visible.Width && rectangle.Y + rectangle.Height <= visible.Y + visible.Height);
		}

		public void EnsureRectangleVisible(Rectangle rectangle)
		{
			if (IsRectangleFullyVisible(rectangle))
				return;
			Rectangle visible = VisibleBoundsGraphCoords;
			// A rectangle that fits is brought into view by the smallest shift. With view
			// (0,0,800,600) and rectangle (900,100,100,50), X becomes 200 and the new centre is
			// (600,300). A rectangle larger than the view is fitted instead.
			if (rectangle.Width <= visible.Width && rectangle.Height <= visible.Height)
			{
				if (rectangle.X < visible.X)
					visible.X = rectangle.X;
				else if (rectangle.X + rectangle.Width > visible.X + visible.Width)
					visible.X = rectangle.X + rectangle.Width - visible.Width;
				if (rectangle.Y < visible.Y)
					visible.Y = rectangle.Y;
				else if (rectangle.Y + rectangle.Height > visible.Y + visible.Height)
					visible.Y = rectangle.Y + rectangle.Height - visible.Height;
				VisibleCenterLocationGraphCoords = new Point(visible.X + visible.Width / 2, visible.Y + visible.Height / 2);
			}
			else
			{
				FitRectangle(rectangle);
			}
		}

		public IList GetVisibleNodes()
		{
			IList nodes = new ArrayList();
			foreach (INode node in dataModel.NonGroupNodes)
				if (node.IsVisible && IsRectangleVisible(node.Bounds))
					nodes.Add(node);
			return nodes;
		}

		public IList GetFullyVisibleNodes()
		{
			IList nodes = new ArrayList();
			foreach (INode node in dataModel.NonGroupNodes)
				if (node.IsVisible && IsRectangleFullyVisible(node.Bounds))
					nodes.Add(node);
			return nodes;
		}
		#endregion

		#region "Mouse and keyboard handling"
		private void GraphPanel_MouseEnter(object sender, EventArgs e)
		{
			if (EnableFocusStealing)
				this.Focus();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			int delta = e.Delta;
			// Zooms around the graph point under the pointer instead of the view centre, so that
			// point stays put on screen.
			Point location = CanvasToGraphPoint(new Point(e.X, e.Y));
			if (delta != 0)
				StopAnimations();
			if (delta < 0)
			{
				ZoomOutAroundCore(location);
			}
			else
			{
				ZoomInAroundCore(location);
			}
		}

		internal DragBehaviour ActualDragBehaviour
		{
			get
			{
				return actualDragBehaviour;
			}
			private set
			{
				actualDragBehaviour = value;
			}
		}

		internal Point StartDragLocationGraphCoords
		{
			get
			{
				return startDragLocation;
			}
			private set
			{
				startDragLocation = value;
			}
		}

		internal Point LastDragLocationGraphCoords
		{
			get
			{
				return lastDragLocation;
			}
			private set
			{
				lastDragLocation = value;
			}
		}

		internal bool IsSelectionDrag
		{
			get
			{
				return isSelectionDrag;
			}
			private set
			{
				isSelectionDrag = value;
			}
		}

		internal Image SelectionDragImage
		{
			get
			{
				return selectionDragImage;
			}
		}

		private void m_Canvas_KeyUp(object sender, KeyEventArgs e)
		{
			// Escape cancels any pending or active drag: it clears the drag state, stops
			// auto-scroll, restores the cursor and repaints at once so marquees or drag previews
			// disappear.
			if (Keys.Escape == (e.KeyData & Keys.Escape))
			{
				if (pendingSelectionDrag || IsSelectionDrag || ActualDragBehaviour != DragBehaviour.None)
				{
					pendingSelectionDrag = false;
					IsSelectionDrag = false;
					leftButtonDown = false;
					ActualDragBehaviour = DragBehaviour.None;
					if (autoScrollTimer != null)
						autoScrollTimer.Stop();
					ResetCursor();
					m_Canvas.Invalidate();
					m_Canvas.Update();
				}
			}
		}

		private void m_Canvas_MouseDown(object sender, MouseEventArgs e)
		{
			// Only the first left press counts; a repeated press while leftButtonDown is still set
			// is ignored.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left && !leftButtonDown)
			{
				StopAnimations();
				leftButtonDown = true;
				lastMouseScreenPosition = dragStartScreenPosition = Control.MousePosition;
				// Start and last drag locations begin equal, so a drag rectangle starts empty.
				startDragLocation = lastDragLocation = CanvasToGraphPoint(new Point(e.X, e.Y));
				dragStartCentre = VisibleCentreLocationControlCoords;
				INode node = NodeAtControl(CanvasToScaledPoint(new Point(e.X, e.Y)));
				Keys modifiers = ModifierKeys;
				if (node == null)
				{
					// On empty space, Shift or Ctrl gives additive marquee selection and Alt gives
					// marquee zoom; with no modifier the default behaviour applies, which the
					// DefaultDragBehaviour setter limits to Scroll, Zoom or Select.
					if ((modifiers & Keys.Shift) == Keys.Shift
						|| (modifiers & Keys.Control) == Keys.Control)
						ActualDragBehaviour = DragBehaviour.AddSelect;
					else if ((modifiers & Keys.Alt) == Keys.Alt)
						ActualDragBehaviour = DragBehaviour.Zoom;
					else
						switch (DefaultDragBehaviour)
						{
							case DragBehaviour.Scroll:
							case DragBehaviour.Zoom:
							case DragBehaviour.Select:
								ActualDragBehaviour = DefaultDragBehaviour;
								break;
							default:
								throw new InvalidOperationException(String.Format("Invalid default drag behaviour: '{0}'.", DefaultDragBehaviour));
						}
					// Marquee modes show a crosshair and None shows the grab cursor; other values
					// leave the cursor as it is.
					switch (ActualDragBehaviour)
					{
						case DragBehaviour.None: m_Canvas.Cursor = grabCursor; break;
						case DragBehaviour.AddSelect:
						case DragBehaviour.Zoom:
						case DragBehaviour.Select: m_Canvas.Cursor = Cursors.Cross; break;
					}
					pendingSelectionDrag = false;
					return;
				}
				// A press on a node never starts a marquee; with ActualDragBehaviour None, a later
				// move pans unless a selection drag starts.
				ActualDragBehaviour = DragBehaviour.None;
				suppressScrollToSelection = true;
				// Shift or Ctrl toggles the node's selection. A plain press on an unselected node
				// replaces the selection with it, while a plain press on a selected node keeps the
				// current selection, so a group can be dragged together.
				if ((modifiers & Keys.Shift) == Keys.Shift
					|| (modifiers & Keys.Control) == Keys.Control)
				{
					if (node.IsSelected)
						selectionModel.DeselectNode(node);
					else
						selectionModel.SelectNode(node);
				}
				else if (!node.IsSelected)
				{
					selectionModel.Clear();
					selectionModel.SelectNode(node);
				}
				suppressScrollToSelection = false;
				// Only a node that is selected after the press can start a selection drag.
				pendingSelectionDrag = node.IsSelected;
				m_Canvas.Cursor = Cursors.SizeAll;
			}
		}

		private void ResetCursor()
		{
			// Zoom and Select defaults show a crosshair; anything else shows the open hand.
			switch (DefaultDragBehaviour)
			{
				case DragBehaviour.Zoom:
				case DragBehaviour.Select: m_Canvas.Cursor = Cursors.Cross; break;
				default: m_Canvas.Cursor = openHandCursor; break;
			}
		}

		private void m_Canvas_MouseEnter(object sender, EventArgs e)
		{
			ResetCursor();
			if (EnableFocusStealing)
				this.Focus();
		}

		private void m_Canvas_MouseHover(object sender, EventArgs e)
		{
		}

		private void m_Canvas_MouseLeave(object sender, EventArgs e)
		{
			// Leaving the canvas cancels any pending tooltip and hides the one shown.
			m_Canvas.Cursor = Cursors.Default;
			tooltipTimer.Enabled = false;
			toolTipController.HideHint();
		}

		private void RestartTooltipTimer()
		{
			// Restarting on every move means the tooltip appears 300 ms after the pointer stops
			// moving.
			if (tooltipTimer.Enabled)
				tooltipTimer.Stop();
			tooltipTimer.Start();
		}

		private void TooltipTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			tooltipTimer.Stop();
			if (InvokeRequired)
			{
				BeginInvoke(new ElapsedEventHandler(TooltipTimer_Elapsed), new object[] { sender, e });
				return;
			}
			// The last canvas mouse position is converted to scaled and then graph coordinates;
			// the cursor is also updated to show whether a node lies under the pointer.
			Point scaledLocation = CanvasToScaledPoint(lastMouseLocation);
			Point graphLocation = ControlToGraphPoint(scaledLocation);
			INode node = NodeAtControl(scaledLocation);
			if (node == null)
				ResetCursor();
			else
				m_Canvas.Cursor = Cursors.SizeAll;
			// TooltipProvider is asked first; if it returns null and default tooltips are enabled,
			// the default provider is asked. Node tooltips also get the pointer offset from the
			// node's top-left corner.
			string tooltip = null;
			if (tooltipProvider != null)
				if (node == null)
					tooltip = tooltipProvider.GetEmptySpaceTooltip(graphLocation);
				else
				{
					Point nodeLocation = node.Location;
					tooltip = tooltipProvider.GetNodeTooltip(node, graphLocation, new Point(graphLocation.X - nodeLocation.X, graphLocation.Y - nodeLocation.Y));
				}
			if (tooltip == null)
				if (defaultTooltipsEnabled)
				{
					if (node == null)
						tooltip = defaultTooltipProvider.GetEmptySpaceTooltip(graphLocation);
					else
					{
						Point nodeLocation = node.Location;
						tooltip = defaultTooltipProvider.GetNodeTooltip(node, graphLocation, new Point(graphLocation.X - nodeLocation.X, graphLocation.Y - nodeLocation.Y));
					}
				}
			// An empty string means no tooltip, just like null.
			if (tooltip != null)
				if ("" != tooltip)
					toolTipController.ShowHint(tooltip, Control.MousePosition);
		}

		private void AutoScrollTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			autoScrollTimer.Enabled = false;
			if (InvokeRequired)
			{
				BeginInvoke(new ElapsedEventHandler(AutoScrollTimer_Elapsed), new object[] { sender, e });
				return;
			}
			// The timer is not restarted once the pointer has left every edge zone.
			if (autoScrollDirections == AutoScrollDirections.None)
				return;
			DevExpress.XtraEditors.HScrollBar hScrollBar = m_WrappedHScrollBar.ScrollBar;
			Point topLeft = m_Canvas.TopLeftScaled;
			// Moves by speed times SmallChange per tick: speed 3 with a SmallChange of 30 moves 90
			// scaled pixels every 200 ms tick.
			if ((autoScrollDirections & AutoScrollDirections.Left) == AutoScrollDirections.Left)
				topLeft.X -= (int)(autoScrollSpeedX * hScrollBar.SmallChange);
			else if ((autoScrollDirections & AutoScrollDirections.Right) == AutoScrollDirections.Right)
				topLeft.X += (int)(autoScrollSpeedX * hScrollBar.SmallChange);
			if ((autoScrollDirections & AutoScrollDirections.Top) == AutoScrollDirections.Top)
				topLeft.Y -= (int)(autoScrollSpeedY * m_VScrollBar.SmallChange);
			else if ((autoScrollDirections & AutoScrollDirections.Bottom) == AutoScrollDirections.Bottom)
				topLeft.Y += (int)(autoScrollSpeedY * m_VScrollBar.SmallChange);
			m_Canvas.TopLeftScaled = topLeft;
			RefreshView();
			// Re-enabled only after the step has finished, so a slow repaint cannot stack up
			// ticks.
			autoScrollTimer.Enabled = true;
		}

		private byte[][] GetFadeMask(Bitmap bitmap)
		{
			// The mask is rebuilt only when its size differs from the bitmap's.
			if (fadeMask == null || fadeMask.Length != bitmap.Width || fadeMask[0].Length != bitmap.Height)
			{
				fadeMask = new byte[bitmap.Width][];
				for (int x = 0, width = fadeMask.Length; x < width; x++)
					fadeMask[x] = new byte[bitmap.Height];
				float[] horizontal = new float[fadeMask.Length];
				float[] vertical = new float[fadeMask[0].Length];
				for (int x = 0, count = horizontal.Length; x < count; x++)
					horizontal[x] = (float)Math.Sin(Math.PI * x / count);
				for (int y = 0, count = vertical.Length; y < count; y++)
					vertical[y] = (float)Math.Sin(Math.PI * y / count);
				for (int x = 0, width = fadeMask.Length; x < width; x++)
					for (int y = 0, height = fadeMask[x].Length; y < height; y++)
						fadeMask[x][y] = (byte)(horizontal[x] * vertical[y] * 180);
			}
			return fadeMask;
		}

		private void ApplyFadeMask(Bitmap bitmap)
		{
			byte[][] mask = GetFadeMask(bitmap);
			for (int x = 0, width = bitmap.Width; x < width; x++)
			{
				for (int y = 0, height = bitmap.Height; y < height; y++)
				{
					Color color = bitmap.GetPixel(x, y);
					// Fully transparent pixels are skipped. An opaque pixel at the centre goes
					// from alpha 255 to 255 * 180 / 255 = 180.
					if (color.A > 0)
						bitmap.SetPixel(x, y, Color.FromArgb((color.A * mask[x][y]) / 255, color));
				}
			}
		}

		private void UpdateDragLocation(Point location)
		{
			// The drag end is kept in graph coordinates, so it stays correct while auto-scroll
			// moves the view.
			LastDragLocationGraphCoords = CanvasToGraphPoint(location);
			autoScrollDirections = AutoScrollDirections.None;
			// The edge zones are as wide as the scroll bars: the vertical bar's width for left and
			// right, the horizontal bar's height for top and bottom.
			if (location.X < m_VScrollBar.Width)
			{
				// Inside the zone the speed is 1; past the edge it grows with the distance. With
				// an 18-pixel bar, X = -36 gives 1 + 36/18 = 3.
				autoScrollDirections |= AutoScrollDirections.Left;
				if (location.X >= 0)
					autoScrollSpeedX = 1.0f;
				else
					autoScrollSpeedX = 1.0f + (float)Math.Abs(location.X) / m_VScrollBar.Width;
			}
			else if (location.X > m_Canvas.Width - m_VScrollBar.Width)
			{
				autoScrollDirections |= AutoScrollDirections.Right;
				if (location.X < m_Canvas.Width)
					autoScrollSpeedX = 1.0f;
				else
					autoScrollSpeedX = 1.0f + (float)(location.X - m_Canvas.Width) / m_VScrollBar.Width;
			}
			if (location.Y < m_WrappedHScrollBar.Height)
			{
				autoScrollDirections |= AutoScrollDirections.Top;
				if (location.Y >= 0)
					autoScrollSpeedY = 1.0f;
				else
					autoScrollSpeedY = 1.0f + (float)Math.Abs(location.Y) / m_WrappedHScrollBar.Height;
			}
			else if (location.Y > m_Canvas.Height - m_WrappedHScrollBar.Height)
			{
				autoScrollDirections |= AutoScrollDirections.Bottom;
				if (location.Y < m_Canvas.Height)
					autoScrollSpeedY = 1.0f;
				else
					autoScrollSpeedY = 1.0f + (float)(location.Y - m_Canvas.Height) / m_WrappedHScrollBar.Height;
			}
			// The timer starts when the pointer enters an edge zone and stops when it leaves all
			// of them.
			if (autoScrollDirections == AutoScrollDirections.None)
				autoScrollTimer.Enabled = false;
			else if (!autoScrollTimer.Enabled)
				autoScrollTimer.Start();
			// Invalidate then Update repaints at once, so the marquee or drag preview follows the
			// pointer without delay.
			m_Canvas.Invalidate();
			m_Canvas.Update();
		}

		private void m_Canvas_MouseMove(object sender, MouseEventArgs e)
		{
			if (leftButtonDown)
			{
				// After a mouse-up the start position is NoPoint; the first move then only
				// re-seeds it and does nothing else.
				if (NoPoint == dragStartScreenPosition)
				{
					lastMouseScreenPosition = dragStartScreenPosition = Control.MousePosition;
					return;
				}
				Point screenPosition = Control.MousePosition;
				// Moves that do not change the screen position are ignored.
				if (lastMouseScreenPosition == screenPosition)
					return;
				lastMouseScreenPosition = screenPosition;
				Point offset = new Point(screenPosition.X - dragStartScreenPosition.X, screenPosition.Y - dragStartScreenPosition.Y);
				Point location = new Point(e.X, e.Y);
				// The first real move of a pending selection drag starts it and renders the
				// preview once.
				if (pendingSelectionDrag)
				{
					IsSelectionDrag = true;
					pendingSelectionDrag = false;
					Point imageLocation = CanvasToScaledPoint(location);
					imageLocation.X -= DragImageWidth / 2;
					imageLocation.Y -= DragImageHeight / 2;
					// The preview is a 320x240 scaled-coordinate region centred on the pointer,
					// drawn with the Selected, Highlighted and Hidden flags and then faded at its
					// edges.
					selectionDragImage = RenderRegion(new Rectangle(imageLocation, new Size(DragImageWidth, DragImageHeight)), ItemFlags.Selected | ItemFlags.Highlighted | ItemFlags.Hidden) as Bitmap;
					ApplyFadeMask(selectionDragImage);
				}
				if (IsSelectionDrag)
				{
					UpdateDragLocation(location);
					return;
				}
				switch (ActualDragBehaviour)
				{
					case DragBehaviour.None:
						// Panning moves against the pointer from the centre recorded at
						// mouse-down: dragging 50 pixels right moves the view centre 50 scaled
						// pixels left.
						VisibleCentreLocationControlCoords = new Point(dragStartCentre.X - offset.X, dragStartCentre.Y - offset.Y);
						break;
					case DragBehaviour.AddSelect:
					case DragBehaviour.Zoom:
					case DragBehaviour.Select:
						UpdateDragLocation(location);
						break;
				}
				tooltipTimer.Enabled = false;
				toolTipController.HideHint();
			}
			else
			{
				Point location = new Point(e.X, e.Y);
				// With no button down, any real move hides the tooltip and restarts the 300 ms
				// timer.
				if (location != lastMouseLocation)
					toolTipController.HideHint();
				lastMouseLocation = location;
				RestartTooltipTimer();
			}
		}

		private void MoveSelectedNodes(int deltaX, int deltaY)
		{
			// Moves every selected node by the same graph-unit delta.
			foreach (INode node in selectionModel.SelectedNodes)
			{
				Point location = node.Location;
				node.Location = new Point(location.X + deltaX, location.Y + deltaY);
			}
		}

		private void MoveEdges(IDictionary movedEdges, IEdgeCollection edges, int deltaX, int deltaY, bool incoming)
		{
			// Each edge is handled at most once, because an edge between two selected nodes shows
			// up in both nodes' edge lists.
			foreach (EdgeBase edge in edges)
				if (!movedEdges.Contains(edge))
				{
					// If the edge's other end is also selected, the whole path moves with the
					// nodes, so its bends are kept.
					if ((incoming && edge.SourceNode.IsSelected) || (!incoming && edge.TargetNode.IsSelected))
					{
						Point[] path = edge.Path;
						for (int index = 0, count = path.Length; index < count; index++)
							path[index] = new Point(path[index].X + deltaX, path[index].Y + deltaY);
						edge.SetPath(path);
					}
					else
					{
						// An edge to an unselected node is reset to a straight line between the
						// two node centres, which MoveSelectedNodes has already updated.
						edge.SetPath(new Point[] { edge.SourceNode.CentreLocation, edge.TargetNode.CentreLocation });
					}
					movedEdges.Add(edge, edge);
				}
		}

		private void MoveSelectedEdges(int deltaX, int deltaY)
		{
			IDictionary movedEdges = new Hashtable();
			foreach (INode node in selectionModel.SelectedNodes)
			{
				MoveEdges(movedEdges, node.IncomingEdges, deltaX, deltaY, true);
				MoveEdges(movedEdges, node.OutgoingEdges, deltaX, deltaY, false);
			}
		}

		private void CompleteSelectionDrag()
		{
			// The delta runs from the mouse-down point to the last drag point in graph units:
			// start (100,100) and last (130,90) move the selection by (30,-10). Nodes are moved
			// before edges, so the straight edges get the new centres.
			int deltaX = LastDragLocationGraphCoords.X - StartDragLocationGraphCoords.X;
			int deltaY = LastDragLocationGraphCoords.Y - StartDragLocationGraphCoords.Y;
			MoveSelectedNodes(deltaX, deltaY);
			MoveSelectedEdges(deltaX, deltaY);
			m_Canvas.Invalidate();
			OnDataChanged();
		}

		private Rectangle GetDragRectangle()
		{
			// Normalises the two drag points into a rectangle: start (50,80) and last (10,100)
			// give (10,80,40,20).
			return new Rectangle(Math.Min(StartDragLocationGraphCoords.X, LastDragLocationGraphCoords.X), Math.Min(StartDragLocationGraphCoords.Y, LastDragLocationGraphCoords.Y), Math.Abs(LastDragLocationGraphCoords.X - StartDragLocationGraphCoords.X), Math.Abs(LastDragLocationGraphCoords.Y - StartDragLocationGraphCoords.Y));
		}

		private void StopAutoScroll()
		{
			if (autoScrollTimer.Enabled)
				autoScrollTimer.Stop();
		}

		private void m_Canvas_MouseUp(object sender, MouseEventArgs e)
		{
			bool repaint = false;
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left && leftButtonDown)
			{
				leftButtonDown = false;
				// A selection drag ends by releasing the preview, moving the nodes and edges, and
				// telling the layout controller that nodes moved.
				if (IsSelectionDrag)
				{
					StopAutoScroll();
					if (selectionDragImage != null)
					{
						selectionDragImage.Dispose();
						selectionDragImage = null;
					}
					CompleteSelectionDrag();
					RefreshView();
					LayoutManager.OnNodesMoved();
					IsSelectionDrag = false;
				}
				else
				{
					// A click on a node without Shift or Ctrl, and without dragging, reduces the
					// selection to that node.
					INode node = NodeAt(StartDragLocationGraphCoords);
					if (node != null)
					{
						Keys modifiers = ModifierKeys;
						if ((modifiers & Keys.Shift) != Keys.Shift
							&& (modifiers & Keys.Control) != Keys.Control)
						{
							selectionModel.Clear();
							selectionModel.SelectNode(node);
						}
					}
					else
					{
						switch (ActualDragBehaviour)
						{
							case DragBehaviour.Zoom:
								StopAutoScroll();
								ZoomToRectangle(GetDragRectangle());
								break;
							case DragBehaviour.Select:
							case DragBehaviour.AddSelect:
								StopAutoScroll();
								// Only visible nodes entirely inside the marquee are picked;
								// AddSelect keeps only those not yet selected.
								IList nodesInRectangle = VisibleNodesIn(GetDragRectangle());
								IList nodesToSelect = nodesInRectangle;
								if (DragBehaviour.AddSelect == ActualDragBehaviour)
								{
									nodesToSelect = new ArrayList();
									foreach (INode candidate in nodesInRectangle)
										if (!candidate.IsSelected)
											nodesToSelect.Add(candidate);
								}
								// An empty pick leaves the selection alone, so a plain Select
								// marquee over empty space does not clear it.
								if (nodesToSelect.Count > 0)
								{
									suppressScrollToSelection = true;
									if (DragBehaviour.Select == ActualDragBehaviour)
										selectionModel.Clear();
									selectionModel.SelectNodes(nodesToSelect);
									suppressScrollToSelection = false;
								}
								repaint = true;
								break;
							default: break;
						}
					}
				}
				// The drag state is reset for every left release, whatever mode was active.
				ActualDragBehaviour = DragBehaviour.None;
				dragStartScreenPosition = NoPoint;
				ResetCursor();
				if (repaint)
				{
					m_Canvas.Invalidate();
					m_Canvas.Update();
				}
			}
			// A right-button release over a node raises NodeContextMenu for that node.
			if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				INode node = NodeAtControl(CanvasToScaledPoint(new Point(e.X, e.Y)));
				if (node != null)
					OnNodeContextMenu(node);
			}
		}
		#endregion

		#region "Imaging"

		private Image RenderImage(Rectangle rectangleGraphCoords, ItemFlags flags, string metafileName)
		{
			// Builds a metafile or a bitmap as FlagTests.HasFlag8 reports for the flags, and draws
			// into it. The rectangle sets both the image size and the translation that moves its
			// origin to the image's top-left.
			Image image = null;
			try
			{
				if (FlagTests.HasFlag8(flags))
				{
					using (Graphics screenGraphics = CreateGraphics())
					{
						// The metafile's reference device is the screen context of the panel; the
						// context is released once the metafile exists.
						IntPtr hdc = screenGraphics.GetHdc();
						if (metafileName != null)
							image = new Metafile(metafileName, hdc, new Rectangle(0, 0, rectangleGraphCoords.Width, rectangleGraphCoords.Height), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
						else
							image = new Metafile(hdc, new Rectangle(0, 0, rectangleGraphCoords.Width, rectangleGraphCoords.Height), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
						screenGraphics.ReleaseHdc(hdc);
					}
				}
				else
					image = new Bitmap(rectangleGraphCoords.Width, rectangleGraphCoords.Height, PixelFormat.Format32bppArgb);
				using (Graphics graphics = Graphics.FromImage(image))
				{
					// Fills with the panel's BackColor only when FlagTests.HasFlag4 reports true;
					// otherwise the 32-bit ARGB bitmap keeps a transparent background.
					if (FlagTests.HasFlag4(flags))
						using (Brush brush = new SolidBrush(BackColor))
							graphics.FillRectangle(brush, 0, 0, rectangleGraphCoords.Width, rectangleGraphCoords.Height);
					using (Matrix matrix = new Matrix())
					{
						matrix.Translate(-rectangleGraphCoords.X, -rectangleGraphCoords.Y);
						graphics.Transform = matrix;
						m_Canvas.RenderGraph(graphics, rectangleGraphCoords, flags, false);
					}
				}
			}
			catch (ArgumentException exception)
			{
				// An ArgumentException during creation or drawing is rethrown as
				// GraphImagingException with the too-big message; the original stays as the inner
				// exception.
				throw new GraphImagingException(messages.GetString(ErrTooBigForImage), exception);
			}
			return image;
		}

		public Image RenderRegion(Rectangle rectangleGraphCoords, ItemFlags flags)
		{
			return RenderImage(rectangleGraphCoords, flags, null);
		}

		private Image RenderCompleteGraphImage(bool asMetafile, string metafileName)
		{
			// The whole graph is rendered at the current zoom, so the image size follows
			// ZoomPercent.
			return RenderImage(m_Canvas.ScaledRectangle, ItemFlags.Highlighted | (asMetafile ? ItemFlags.Dragged : ItemFlags.None), metafileName);
		}

		public Image RenderCompleteGraphImage(bool asMetafile)
		{
			return RenderCompleteGraphImage(asMetafile, null);
		}

		private Image RenderVisibleGraphImage(bool asMetafile, string metafileName)
		{
			return RenderImage(VisibleBoundsControlCoords, ItemFlags.Highlighted | (asMetafile ? ItemFlags.Dragged : ItemFlags.None), metafileName);
		}

		public Image RenderVisibleGraphImage(bool asMetafile)
		{
			return RenderVisibleGraphImage(asMetafile, null);
		}

		private Image RenderSelectionImage(bool asMetafile, string metafileName)
		{
			// Throws when nothing is selected, because there are no bounds to render.
			if (SelectionModel.SelectedEntityCount == 0)
				throw new InvalidOperationException("Nothing selected.");

			return RenderImage(SelectionBoundsScaledCoords, ItemFlags.Selected | ItemFlags.Highlighted | (asMetafile ? ItemFlags.Dragged : ItemFlags.None), metafileName);
		}

		public Image RenderSelectionImage(bool asMetafile)
		{
			return RenderSelectionImage(asMetafile, null);
		}

		public static ImageFormat[] GetSupportedFormats()
		{
			return supportedImageFormats;
		}

		private static void CheckFormatSupported(ImageFormat format)
		{
			// Null throws ArgumentNullException; formats are compared with Equals against the
			// supported list.
			if (format == null)
				throw new ArgumentNullException("format");

			foreach (ImageFormat supported in GetSupportedFormats())
				if (supported.Equals(format))
					return;

			throw new ArgumentOutOfRangeException("format", format, String.Format(messages.GetString(ErrImageFormatUnsupported), format));
		}

		private static ImageFormat GetSaveFormat(ImageFormat format)
		{
			return ImageFormat.Emf;
		}

		private void SaveImage(string fileName, Stream stream, ImageFormat format, ExportType exportType)
		{
			CheckFormatSupported(format);
			// An EMF metafile is created on a file name, so EMF export to a stream is refused.
			if (ImageFormat.Emf == format && stream != null)
				throw new NotSupportedException("Cannot save as EMF format to stream.");
			bool saved = false;
			float fitZoom = GetFitZoom();
			Image image = null;
			Exception lastError = null;
			float originalZoom = ZoomPercent;
			Rectangle visibleBounds = VisibleBoundsGraphCoords;
			if (ImageFormat.Emf == format)
				ZoomPercent = 100f; // Ignore the user zoom
			// Retries after each ExternalException by zooming out one step, which renders a
			// smaller image. Retries stop once the zoom falls below the fit zoom measured on
			// entry. From 100 with a fit of 60, attempts run at 100 and 75, then 56.25 ends the
			// loop.
			do
			{
				try
				{
					string metafileName;
					if (ImageFormat.Emf == format)
						metafileName = fileName;
					else
						metafileName = null;
					switch (exportType)
					{
						case ExportType.Complete: image = RenderCompleteGraphImage(true, metafileName); break;
						// The visible export passes scaled coordinates built from the
						// graph bounds captured before the EMF zoom reset. RenderImage then uses
						// them as the image size and translation offset.
						case ExportType.Visible: image = RenderImage(GraphToScaledRectangle(visibleBounds), ItemFlags.Highlighted | ItemFlags.Dragged, metafileName); break;
						case ExportType.Selection: image = RenderSelectionImage(true, metafileName); break;
						default: throw new InvalidOperationException("Invalid export type: " + exportType.ToString());
					}
					// For EMF the metafile was created on the target file, so drawing writes it
					// and no Save call is made.
					if (ImageFormat.Emf != format)
						if (fileName != null)
							image.Save(fileName, GetSaveFormat(format));
						else
							image.Save(stream, GetSaveFormat(format));
					saved = true;
				}
				catch (ExternalException exception)
				{
					lastError = exception;
					ZoomOut();
				}
				finally
				{
					// The image is disposed after each attempt, saved or not; for EMF this also
					// completes the file.
					if (image != null)
					{
						image.Dispose();
						image = null;
					}
				}
			} while (!saved && ZoomPercent >= fitZoom);
			// The user's zoom is restored after export, whether the save worked or failed.
			if (ZoomPercent != originalZoom)
				ZoomPercent = originalZoom;
			// When every attempt failed, the last error's message is used, or the unknown-error
			// text if there was none.
			if (!saved)
				throw new GraphImagingException(String.Format(messages.GetString(ErrImageSaveFailed), (lastError == null ? messages.GetString(ErrUnknown) : lastError.Message)), lastError);
		}

		private void CheckFileName(string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException("filename");
		}

		private void CheckStream(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
		}

		public void SaveCompleteToFile(string fileName, ImageFormat format)
		{
			CheckFileName(fileName);
			SaveImage(fileName, null, format, ExportType.Complete);
		}

		public void SaveCompleteToStream(Stream stream, ImageFormat format)
		{
			CheckStream(stream);
			SaveImage(null, stream, format, ExportType.Complete);
		}

		public void SaveVisibleToFile(string fileName, ImageFormat format)
		{
			CheckFileName(fileName);
			SaveImage(fileName, null, format, ExportType.Visible);
		}

		public void SaveVisibleToStream(Stream stream, ImageFormat format)
		{
			CheckStream(stream);
			SaveImage(null, stream, format, ExportType.Visible);
		}

		public void SaveSelectionToFile(string fileName, ImageFormat format)
		{
			CheckFileName(fileName);
			SaveImage(fileName, null, format, ExportType.Selection);
		}

		public void SaveSelectionToStream(Stream stream, ImageFormat format)
		{
			CheckStream(stream);
			SaveImage(null, stream, format, ExportType.Selection);
		}

		private void CopyToClipboard(Metafile metafile)
		{
			// The metafile is passed to ClipboardHelper, which puts it on the clipboard for this
			// control.
			ClipboardHelper.CopyMetafile(this, metafile);
		}

		public void CopyCompleteToClipboard()
		{
			CopyToClipboard(RenderCompleteGraphImage(true) as Metafile);
		}

		public void CopyVisibleToClipboard()
		{
			CopyToClipboard(RenderVisibleGraphImage(true) as Metafile);
		}

		public void CopySelectionToClipboard()
		{
			CopyToClipboard(RenderSelectionImage(true) as Metafile);
		}

		public Rectangle GetScaledGraphRectangle(double scaleX, double scaleY)
		{
			Rectangle rectangle = m_Canvas.GraphRectangle;
			// Origins are rounded down and sizes up, so the scaled rectangle covers the whole
			// graph: X 15 and width 25 at scale 0.5 give 7 and 13.
			rectangle.X = (int)Math.Floor(rectangle.X * scaleX);
			rectangle.Y = (int)Math.Floor(rectangle.Y * scaleY);
			rectangle.Width = (int)Math.Ceiling(rectangle.Width * scaleX);
			rectangle.Height = (int)Math.Ceiling(rectangle.Height * scaleY);
			return rectangle;
		}

		public bool TryDrawTile(Graphics graphics, Rectangle tileBounds, int column, int row, float scaleX, float scaleY, int overlap)
		{
			GetScaledGraphRectangle(scaleX, scaleY);
			Rectangle graphRectangle = m_Canvas.GraphRectangle;
			Matrix originalTransform = graphics.Transform.Clone();
			Region originalClip = graphics.Clip;
			using (Matrix transform = new Matrix())
			{
				Point topLeft = tileBounds.Location;
				Point bottomRight = new Point(tileBounds.Right, tileBounds.Bottom);
				Point[] points = new Point[] { topLeft, bottomRight };
				// Offsets by the overlap and the tile's position, shifts back by whole tile steps
				// (tile size minus overlap) for this column and row, then scales and moves the
				// graph origin to zero. With 500-pixel tiles and a 20-pixel overlap, column 2
				// shifts by -960.
				transform.Translate(overlap, overlap);
				transform.Translate(tileBounds.X, tileBounds.Y);
				transform.Translate(-(tileBounds.Width - overlap) * column, -(tileBounds.Height - overlap) * row);
				transform.Scale(scaleX, scaleY);
				transform.Translate(-graphRectangle.X, -graphRectangle.Y);
				graphics.Transform = transform;
				// The inverse transform maps the tile's corners back into graph units, giving the
				// region RenderGraph must draw for this tile.
				Matrix inverse = transform.Clone();
				inverse.Invert();
				inverse.TransformPoints(points);
				tileBounds = Rectangle.FromLTRB(points[0].X, points[0].Y, points[1].X, points[1].Y);
				int drawn = m_Canvas.RenderGraph(graphics, tileBounds, ItemFlags.Highlighted | ItemFlags.Hidden | ItemFlags.Faded | ItemFlags.Pinned, false);
				// The caller's transform and clip are restored; true means the canvas drew at
				// least one item into this tile.
				graphics.Transform = originalTransform;
				graphics.Clip = originalClip;
				return drawn > 0;
			}
		}
		#endregion

		#region "Serialization"

		public virtual void SaveGraphData(IGraphNamer namer, Stream stream)
		{
			// Saving and loading are delegated to the GraphPersister built for this panel in the
			// constructor.
			serializer.Save(namer, stream);
		}

		public virtual void LoadGraphData(IGraphFactory factory, Stream stream)
		{
			serializer.Load(factory, stream);
		}
		#endregion
	}
}
