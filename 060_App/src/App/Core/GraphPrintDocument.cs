/*
 * Prints the dependency graph as a grid of tiles, one tile per page, using a copy of a PageLayout.
 * OnBeginPrint resets the tile cursor and sizes PrintedPages to the layout's Across by Down grid.
 * Each OnPrintPage call draws the tile at the cursor, records whether anything was drawn, and
 * advances in row-major order. A preview pass walks every cell and remembers the last tile that
 * drew something, and a later real print stops at that tile, so it depends on a preview having run
 * first. Empty tiles are skipped by recursing to the next cell instead of ending the page.
 */
using System.Drawing;
using System.Drawing.Printing;
using ZalriLio.DependencyViewer.Graph;

namespace App.Core;

internal class GraphPrintDocument : PrintDocument
{
    /// <summary>
    /// Static, so tile rendering from different documents never runs at the same time.
    /// </summary>
    private static readonly object PrintLock;

    private bool cancelRequested;

    private Rectangle pageBounds;

    private int lastPrintedColumn;

    private int lastPrintedRow;

    private int currentColumn;

    private int currentRow;

    private bool isPreview;

    private bool[,] printedPages;

    private readonly PageLayout printData;

    public bool[,] PrintedPages
    {
        get
        {
            return printedPages;
        }
        private set
        {
            printedPages = value;
        }
    }

    /// <summary>
    /// Row-major index of the next tile: with 3 pages across, row 1 and column 2 give 3*1+2 = 5.
    /// </summary>
    public int PagesComplete => PrintData.PagesNeeded.Across * currentRow + currentColumn;

    public PageLayout PrintData => printData;

    public GraphPrintDocument(PageLayout data)
    {
        // Cloning gives this job its own page and printer settings.
        printData = (data.Clone() as PageLayout);
        base.PrinterSettings = PrintData.PrinterSettings;
        base.DefaultPageSettings = PrintData.DefaultPageSettings;
    }

    public void RequestCancel()
    {
        cancelRequested = true;
    }

    protected override void OnBeginPrint(PrintEventArgs e)
    {
        base.OnBeginPrint(e);
        cancelRequested = false;
        isPreview = e.PrintAction == PrintAction.PrintToPreview;
        currentColumn = 0;
        currentRow = 0;
        if (isPreview)
        {
            lastPrintedColumn = 0;
            lastPrintedRow = 0;
        }
        pageBounds = PrintData.GetPageBounds();
        PrintedPages = new bool[PrintData.PagesNeeded.Across, PrintData.PagesNeeded.Down];
    }

    protected override void OnPrintPage(PrintPageEventArgs e)
    {
        lock (PrintLock)
        {
            base.OnPrintPage(e);
            if (cancelRequested)
            {
                e.Cancel = true;
                return;
            }
            Graphics graphics = e.Graphics;
            Rectangle rectangle = pageBounds;
            if (!isPreview)
            {
                // A real print draws from the page origin, while preview keeps the printable-area
                // offset.
                rectangle.Offset(-rectangle.X, -rectangle.Y);
            }
            GraphPanel graphPanel = AppHost.Project.Diagram.Controller.GraphPanel;
            if (PrintData.UsePageNumbers)
            {
                rectangle.Height -= PrintData.PageNumberMargin;
            }
            bool drawn = graphPanel.TryDrawTile(graphics, rectangle, currentColumn, currentRow, PrintData.ZoomFactor, PrintData.ZoomFactor, PrintData.Overlap);
            PrintedPages[currentColumn, currentRow] = drawn;
            if (drawn && PrintData.UsePageNumbers)
            {
                string text = $"{currentRow + 1},{currentColumn + 1}";
                using Font font = new Font("Tahoma", 6f);
                graphics.DrawString(text, font, Brushes.Black, (float)rectangle.X, (float)(rectangle.Size.Height + rectangle.Y + 1));
            }
            if (isPreview)
            {
                // Preview reports more pages until it reaches the last cell, row Down-1 and column
                // Across-1.
                e.HasMorePages = currentRow < PrintData.PagesNeeded.Down - 1 || currentColumn < PrintData.PagesNeeded.Across - 1;
                if (drawn)
                {
                    lastPrintedRow = currentRow;
                    lastPrintedColumn = currentColumn;
                }
            }
            else
            {
                e.HasMorePages = currentColumn != lastPrintedColumn || currentRow != lastPrintedRow;
            }
            if (++currentColumn == PrintData.PagesNeeded.Across)
            {
                currentColumn = 0;
                currentRow++;
            }
            if (e.HasMorePages && !drawn)
            {
                // Reuses the same page for the next cell, so an empty tile produces no page.
                OnPrintPage(e);
            }
        }
    }

    static GraphPrintDocument()
    {
        PrintLock = new object();
    }
}
