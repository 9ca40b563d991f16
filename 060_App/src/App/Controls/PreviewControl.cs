/*
 * Renders a scaled print preview of the project diagram as a grid of page thumbnails. OnPaint
 * reads the page count and page geometry from PrintData, draws the diagram once into an off-screen
 * bitmap at thumbnail scale, then copies a slice of that bitmap into each page cell. Callers set
 * PrintData and optionally SetPageSelection before the control repaints; the control keeps no
 * other state between paints apart from the cached bitmap.
 */
namespace App.Controls {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using App.Core;
    using App.Graph;
    using ZalriLio.DependencyViewer.Graph;

    internal class PreviewControl : Control{
		private Image previewImage;
		private PageCount pagesNeeded;
		/// <summary>
		/// Indexed [column, row]; when set, it must cover every column and row in PagesNeeded, or
		/// OnPaint falls into its error message.
		/// </summary>
		private bool[,] pageSelection;
		private PageLayout printData;
		private IContainer components;
		/// <summary>
		/// Pixels left between neighbouring thumbnails, taken off each thumbnail's width and
		/// height.
		/// </summary>
		private readonly int pageGap = 2;

		public PreviewControl(){
			InitializeComponent();
			// Double buffering and ResizeRedraw make every resize repaint the whole grid without
			// flicker.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		public PageLayout PrintData{
			get { return printData; }
			set { printData = value; }
		}

		public void SetPageSelection(bool[,] selection){
			pageSelection = selection;
		}

		protected override void OnPaint(PaintEventArgs e){
			if (PrintData == null){
				using (var font = new Font("Tahoma", 8.25f)){
					e.Graphics.DrawString("No document to display", font, Brushes.Black, 0f, 0f);
				}
				return;
			}
			try{
				pagesNeeded = PrintData.PagesNeeded;
				SizeF clientSize = ClientRectangle.Size;
				RectangleF pageBounds = PrintData.PageBounds;
				RectangleF defaultPageBounds = PrintData.DefaultPageSettings.Bounds;
				var printableBounds = pageBounds;
				printableBounds.Inflate(-PrintData.Overlap, -PrintData.Overlap);
				if (PrintData.UsePageNumbers){
					printableBounds.Height -= PrintData.PageNumberMargin;
				}
				// Size of the full page grid in page units; the scale below fits it into the
				// client area. For example, a 400x300 client with 100x150 pages, 2 across and 1
				// down, gives a total of 200x150, so scale = min(2, 2) = 2 and thumbnails are
				// 198x298.
				var totalSize =
					new SizeF(defaultPageBounds.Width * pagesNeeded.Across, defaultPageBounds.Height * pagesNeeded.Down);
				var scale = Math.Min(clientSize.Width / totalSize.Width, clientSize.Height / totalSize.Height);
				var thumbnailSize = new SizeF(defaultPageBounds.Width * scale - pageGap, defaultPageBounds.Height * scale - pageGap);
				var scaleX = thumbnailSize.Width / defaultPageBounds.Width;
				var scaleY = thumbnailSize.Height / defaultPageBounds.Height;
				var scaledPageBounds = pageBounds;
				scaledPageBounds.X *= scaleX;
				scaledPageBounds.Y *= scaleY;
				scaledPageBounds.Width *= scaleX;
				scaledPageBounds.Height *= scaleY;
				var scaledPrintableBounds = printableBounds;
				scaledPrintableBounds.X *= scaleX;
				scaledPrintableBounds.Y *= scaleY;
				scaledPrintableBounds.Width *= scaleX;
				scaledPrintableBounds.Height *= scaleY;
				// Offset of the printable area inside a page, in thumbnail pixels; used to step
				// the source slices so each page shows only its printable region.
				var marginOffset = new PointF(scaledPrintableBounds.X - scaledPageBounds.X, scaledPrintableBounds.Y - scaledPageBounds.Y);
				var graphPanel = AppHost.Project.Diagram.Controller.GraphPanel;
				graphPanel.GetScaledGraphRectangle(scaleX, scaleY);
				var clientBounds = (RectangleF) ClientRectangle;
				var zoomFactor = PrintData.ZoomFactor;
				scaleX *= zoomFactor;
				scaleY *= zoomFactor;
				// The bitmap is reused across paints and rebuilt only when the client size
				// changes.
				if (previewImage == null || previewImage.Width != clientSize.Width || previewImage.Height != clientSize.Height){
					if (previewImage != null){
						previewImage.Dispose();
					}
					previewImage = new Bitmap((int) clientSize.Width, (int) clientSize.Height, PixelFormat.Format32bppPArgb);
				}
				using (var graphics = Graphics.FromImage(previewImage)){
					graphics.FillRectangle(Brushes.White, 0f, 0f, clientBounds.Width, clientBounds.Height);
					graphics.SmoothingMode = SmoothingMode.None;
					using (var matrix = new Matrix()){
						var graphBounds = graphPanel.GetScaledGraphRectangle(1.0, 1.0);
						matrix.Scale((float) scaleX, (float) scaleY);
						// Moves the graph's top-left corner to the bitmap origin before scaling,
						// so bitmap pixels line up with the source slices below.
						matrix.Translate(-graphBounds.X, -graphBounds.Y);
						graphics.Transform = matrix;
						graphPanel.PaintRadar(new PaintEventArgs(graphics, graphBounds), ItemFlags.Pinned);
					}
				}
				// Centres the grid horizontally; rows start at the top.
				var totalWidth = (thumbnailSize.Width + pageGap) * pagesNeeded.Across;
				var leftOffset = (clientSize.Width - totalWidth) / 2f;
				for (var row = 0; row < pagesNeeded.Down; row++){
					for (var column = 0; column < pagesNeeded.Across; column++){
						var thumbnailLocation = new PointF((thumbnailSize.Width + pageGap) * column, (thumbnailSize.Height + pageGap) * row);
						// Source slice in the preview bitmap for this page, shifted back by one
						// margin offset per column and row passed.
						var sourceLocation = new PointF(scaledPageBounds.Width * column - marginOffset.X * (column + 1),
							scaledPageBounds.Height * row - marginOffset.Y * (row + 1));
						thumbnailLocation.X += leftOffset;
						var thumbnailBounds = new RectangleF(thumbnailLocation, thumbnailSize);
						thumbnailLocation.X += scaledPageBounds.X;
						thumbnailLocation.Y += scaledPageBounds.Y;
						var sourceBounds = new RectangleF(sourceLocation, scaledPrintableBounds.Size);
						// Pages deselected in the selection array are shown as solid dark grey
						// with no diagram content.
						if (pageSelection != null && !pageSelection[column, row]){
							e.Graphics.FillRectangle(Brushes.DarkGray, thumbnailBounds);
						} else{
							e.Graphics.FillRectangle(Brushes.White, thumbnailBounds);
							e.Graphics.DrawImage(previewImage, thumbnailLocation.X, thumbnailLocation.Y, sourceBounds, GraphicsUnit.Pixel);
							e.Graphics.DrawRectangle(Pens.LightGray, thumbnailBounds.X, thumbnailBounds.Y, thumbnailBounds.Width,
								thumbnailBounds.Height);
						}
					}
				}
			} catch (Exception){
				// Any failure while measuring or drawing replaces the preview with this message,
				// and base.OnPaint is skipped.
				using (var font = new Font("Tahoma", 8.25f)){
					e.Graphics.DrawString("Mini-preview not available for this printer", font,
						Brushes.Black, 0f, 0f);
				}
				return;
			}
			base.OnPaint(e);
		}

		protected override void Dispose(bool disposing){
			if (disposing && components != null){
				components.Dispose();
			}
			// The cached bitmap is owned by this control and released here.
			if (disposing && previewImage != null){
				previewImage.Dispose();
				previewImage = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent(){
			components = new Container();
		}
	}
}
