/*
 * Prints a GraphPrintDocument into preview images on a background thread and paints them as a
 * zoomable, drag-scrollable grid of pages. The first paint starts rendering through a
 * ProgressPreviewController, which captures page images and reports progress. The pages are then
 * marshalled back to the UI thread, where ShowPages lays them out by zoom and page count. The
 * previewReady and rendering flags stop paints from starting another print while one runs or after
 * one has finished or failed.
 */
using System;
using System.Windows.Forms;

namespace App.Controls {
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ZalriLio.DependencyViewer.Graph;
using App.Core;

internal class PrintPreviewPanel : ScrollableControl {
	private Point dragStart;
	private readonly Cursor grabCursor;
	private readonly Cursor openHandCursor;
	private bool previewReady;
	private bool rendering;
	private bool dragging;
	private Size pageSize;
	private PageCount pageCount;
	private PreviewPageInfo[] pages;
	private bool[,] printedPages;
	private int pageGap = 10;
	private float progress;
	private float zoom = 1.0f;
	private ProgressPreviewController.PagesCompleteHandler progressCallback;
	private GraphPrintDocument document;
	private IContainer components;

	public PrintPreviewPanel() {
		InitializeComponent();
		if(!DesignMode) {
			// Cursors come from resources in the assembly that holds GraphPanel. In design mode
			// stock cursors are used instead, and Dispose relies on that to skip them.
			Assembly assembly = Assembly.GetAssembly(typeof(GraphPanel));
			using(Stream stream = assembly.GetManifestResourceStream("ZalriLio.DependencyViewer.Graph.open_hand.cur"))
				openHandCursor = new Cursor(stream);
			using(Stream stream = assembly.GetManifestResourceStream("ZalriLio.DependencyViewer.Graph.hand_grab.cur"))
				grabCursor = new Cursor(stream);
		}
		else {
			openHandCursor = Cursors.Hand;
			grabCursor = Cursors.SizeAll;
		}
		Cursor = openHandCursor;
		DoubleBuffered = true;
	}

	public ProgressPreviewController.PagesCompleteHandler ProgressCallback {
		set { progressCallback = value; }
	}

	public float ZoomLevel {
		get { return zoom; }
		set {
			// Clamped to 0.1..2.0; for example, 2.0 times the wheel factor 1.1 gives 2.2, which is
			// stored as 2.0.
			zoom = value;
			if(zoom < 0.1f)
				zoom = 0.1f;
			if(zoom > 2.0f)
				zoom = 2.0f;
		}
	}

	public GraphPrintDocument Document {
		get { return document; }
		set { document = value; }
	}

	public event ZoomChangedHandler ZoomChanged;

	public void RefreshPreviewIfReady() {
		if(previewReady)
			ShowPages(pages, printedPages);
	}

	protected override void OnMouseWheel(MouseEventArgs e) {
		float f = ZoomLevel;
		// x and y are the cursor position in content coordinates, because AutoScrollPosition is
		// negative when scrolled. Scaling them by new zoom over old zoom and shifting the offset
		// by the difference keeps the same content under the cursor. At zoom 1.0, cursor 100 and
		// offset 200, x is 300; zoom 1.1 gives x2 330 and a new offset of 230.
		float x = e.X - AutoScrollPosition.X;
		float y = e.Y - AutoScrollPosition.Y;
		ZoomLevel = ZoomLevel * (e.Delta < 0 ? 0.9f : 1.1f);
		float x2 = x / f * ZoomLevel;
		float y2 = y / f * ZoomLevel;
		if(previewReady)
			ShowPages(pages, printedPages);
		AutoScrollPosition = new Point((int)x2 - (int)x - AutoScrollPosition.X, (int)y2 - (int)y - AutoScrollPosition.Y);
		if(ZoomChanged != null) 
			ZoomChanged();
	}

	protected override void OnMouseDown(MouseEventArgs e) {
		dragging = true;
		dragStart = e.Location;
		Cursor = grabCursor;
		base.OnMouseDown(e);
	}

	protected override void OnMouseUp(MouseEventArgs e) {
		dragging = false;
		Cursor = openHandCursor;
		base.OnMouseUp(e);
	}

	protected override void OnMouseMove(MouseEventArgs e) {
		if(dragging) {
			// The scroll offset grows by how far the mouse moved since the last event, so the
			// content follows the hand. dragStart is then reset so that each move is incremental.
			Point location = new Point(dragStart.X - e.Location.X - AutoScrollPosition.X, dragStart.Y - e.Location.Y - AutoScrollPosition.Y);
			AutoScrollPosition = location;
			dragStart = e.Location;
		}
		base.OnMouseMove(e);
	}

	protected override void OnPaint(PaintEventArgs e) {
		if(!previewReady)
			StartRendering();
		if(!rendering && pages != null && pages.Length > 0) {
			int index = 0;
			// Down counts rows and Across columns; printedPages is indexed [column, row].
			for(int i = 0; i < pageCount.Down; i++) {
				for(int j = 0; j < pageCount.Across; j++) {
					// pages holds only printed pages in row order, so index advances only on
					// printed slots and unprinted slots are filled dark gray. The 10-pixel offset
					// matches the margin added to AutoScrollMinSize.
					Point location = new Point((pageSize.Width + pageGap) * j + 10 + AutoScrollPosition.X, (pageSize.Height + pageGap) * i + 10 + AutoScrollPosition.Y);
					Rectangle rect = new Rectangle(location, pageSize);
					if(printedPages != null && printedPages[j, i]) {
						e.Graphics.FillRectangle(Brushes.White, rect);
						e.Graphics.DrawImage(pages[index++].Image, rect);
						e.Graphics.DrawRectangle(Pens.Black, rect);
					}
					else
						e.Graphics.FillRectangle(Brushes.DarkGray, rect);
				}
			}
		}
		base.OnPaint(e);
	}

	private void StartRendering() {
		if(!rendering && !previewReady) {
			// With no document the panel is ready with no pages, so paints draw nothing and do not
			// retry.
			if(Document == null) {
				pages = null;
				previewReady = true;
			}
			else {
				pageCount = Document.PrintData.PagesNeeded;
				rendering = true;
				MethodInvoker method = new MethodInvoker(RenderPages);
				// The delegate's BeginInvoke runs RenderPages on a thread-pool thread. The
				// delegate is passed as state so that RenderCompleted can call EndInvoke on it.
				method.BeginInvoke(RenderCompleted, method);
			}
		}
	}

	private void ShowPages(PreviewPageInfo[] newPages, bool[,] newPrintedPages) {
		pages = newPages;
		rendering = false;
		previewReady = true;
		if(pages == null || pages.Length == 0) {
			Invalidate();
			return;
		}
		pageSize = pages[0].PhysicalSize;
		pageSize.Width = (int)(pageSize.Width * zoom);
		pageSize.Height = (int)(pageSize.Height * zoom);
		// The gap follows zoom but stays within 3..10 pixels; zoom 0.5 gives 5, and zoom 0.2 gives
		// 2, which is raised to 3.
		pageGap = (int)(10f * zoom);
		pageGap = Math.Max(3, Math.Min(10, pageGap));
		pageCount = Document.PrintData.PagesNeeded;
		AutoScrollMinSize = new Size((pageSize.Width + pageGap) * pageCount.Across + 10, (pageSize.Height + pageGap) * pageCount.Down + 10);
		printedPages = newPrintedPages;
		Invalidate();
	}

	private void ReportProgress(int pagesComplete) {
		if(InvokeRequired) {
			// Off the UI thread the passed count is not used; UpdateProgress reads
			// Document.PagesComplete on the UI thread instead.
			BeginInvoke(new MethodInvoker(UpdateProgress));
		}
		else {
			progress = pageCount.Down * pageCount.Across;
			// Fraction of all pages done; for example, 3 pages of a 2-down, 3-across layout gives
			// 0.5.
			progress = pagesComplete / progress;
			Invalidate();
		}
	}

	private void RenderPages() {
		PreviewState state = new PreviewState();
		state.owner = this;
		// A callback set through ProgressCallback replaces ReportProgress. The document's own
		// controller is swapped out only for this print and restored in finally, whether Print
		// succeeds or throws.
		ProgressPreviewController printController = new ProgressPreviewController(progressCallback ?? new ProgressPreviewController.PagesCompleteHandler(ReportProgress));
		PrintController oldController = Document.PrintController;
		Document.PrintController = printController;
		try {
			Document.Print();
		}
		catch(InvalidPrinterException ex) {
			AppHost.ShowPrintError(ex);
			// On failure the panel counts as ready with no pages, so rendering is cleared but
			// painting does not start the failing print again.
			previewReady = true;
			rendering = false;
			return;
		}
		catch(Exception ex2) {
			AppHost.ShowUnhandledError(ex2, null);
			previewReady = true;
			rendering = false;
			return;
		}
		finally {
			Document.PrintController = oldController;
		}
		state.pages = printController.GetPreviewPageInfo();
		// Pages go to the UI thread only if the window handle exists, since BeginInvoke needs one.
		if(IsHandleCreated)
			BeginInvoke(new MethodInvoker(state.ApplyPages));
	}

	private void RenderCompleted(IAsyncResult result) {
		MethodInvoker method = (MethodInvoker)result.AsyncState;
		// Completes the asynchronous call begun in StartRendering and rethrows anything
		// RenderPages let escape.
		method.EndInvoke(result);
	}

	protected override void Dispose(bool disposing) {
		if(disposing && components != null)
			components.Dispose();
		// Only resource-loaded cursors are disposed; the stock design-mode cursors are shared
		// objects.
		if(disposing && openHandCursor != null && openHandCursor != Cursors.Hand) {
			openHandCursor.Dispose();
			grabCursor.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		components = new Container();
	}

	private void UpdateProgress() {
		ReportProgress(Document.PagesComplete);
	}

	internal class ProgressPreviewController : PreviewPrintController {
		private readonly PagesCompleteHandler callback;
		private int pagesPrinted;

		public ProgressPreviewController(PagesCompleteHandler cb) {
			callback = cb;
		}

		public override void OnEndPage(PrintDocument document, PrintPageEventArgs e) {
			// Reports a running count, 1 for the first finished page, before the base controller
			// completes that page.
			callback(++pagesPrinted);
			base.OnEndPage(document, e);
		}

		public delegate void PagesCompleteHandler(int pagesComplete);
	}

	private sealed class PreviewState {
		public PreviewPageInfo[] pages;
		public PrintPreviewPanel owner;

		public PreviewState() {}

		internal void ApplyPages() {
			// The clone gives the panel its own copy of which page slots were printed.
			owner.ShowPages(pages, (bool[,])owner.Document.PrintedPages.Clone());
		}
	}

	public delegate void ZoomChangedHandler();
}
}
