/*
 * Computes how the diagram splits into printed pages, using the shared printer's default page
 * settings with zero margins. Each page loses Overlap on every side and, when page numbers are on,
 * PageNumberMargin at the bottom, and the graph rectangle at the current zoom is divided by the
 * space that remains. The fit methods first choose a zoom for a target page count and then
 * recompute the grid. Page bounds are cached, so a change to the page settings takes effect only
 * after InvalidatePageBounds.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using ZalriLio.DependencyViewer.Graph;

namespace App.Core;

/// <summary>
/// Holds page size, overlap and zoom for printing the diagram, and derives the page grid as
/// PagesNeeded (pages Across and Down).
/// </summary>
internal class PageLayout : ICloneable
{
    /// <summary>
    /// Created lazily on first construction, and every layout takes its page and printer settings
    /// from it.
    /// </summary>
    private static PrintDocument sharedPrintDocument;

    private bool pageBoundsValid;

    private Rectangle pageBounds;

    private PageCount pagesNeeded;

    private bool usePageNumbers = true;

    private readonly int overlap = 10;

    private readonly int pageNumberMargin = 12;

    private float zoomFactor = 1f;

    public PageSettings DefaultPageSettings { get; private set; }

    public PrinterSettings PrinterSettings { get; private set; }

    public PageCount PagesNeeded => pagesNeeded;

    public bool UsePageNumbers
    {
        get
        {
            return usePageNumbers;
        }
        set
        {
            usePageNumbers = value;
        }
    }

    public int Overlap => overlap;

    public int PageNumberMargin => pageNumberMargin;

    public Rectangle PageBounds => GetPageBounds();

    public float ZoomFactor
    {
        get
        {
            return zoomFactor;
        }
        private set
        {
            zoomFactor = value;
        }
    }

    public PageLayout()
    {
        if (sharedPrintDocument == null)
        {
            sharedPrintDocument = new PrintDocument();
        }
        DefaultPageSettings = sharedPrintDocument.DefaultPageSettings;
        PrinterSettings = sharedPrintDocument.PrinterSettings;
        // Zero margins here alter the settings object that the shared document returns.
        DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
    }

    public object Clone()
    {
        PageLayout obj = (MemberwiseClone() as PageLayout)!;
        // MemberwiseClone alone would leave both layouts pointing at the same settings objects.
        obj.DefaultPageSettings = (obj.DefaultPageSettings.Clone() as PageSettings)!;
        obj.PrinterSettings = (obj.PrinterSettings.Clone() as PrinterSettings)!;
        return obj;
    }

    public void InvalidatePageBounds()
    {
        pageBoundsValid = false;
        CalculatePagesNeeded();
    }

    public PageCount FitPagesToWidth(int pageCount)
    {
        Rectangle graphBounds = AppHost.Project.Diagram.Controller.GraphPanel.GetScaledGraphRectangle(1.0, 1.0);
        Rectangle printableArea = GetPageBounds();
        // Example: a printable width of 850 less 20 leaves 830, so two pages give 1660, and a
        // graph 3320 wide at zoom 1 gets zoom 0.5.
        printableArea.Width -= 2 * Overlap;
        float totalWidth = printableArea.Width * pageCount;
        // A zero-width graph keeps the current zoom.
        if (graphBounds.Width > 0)
        {
            ZoomFactor = totalWidth / (float)graphBounds.Width;
        }
        return CalculatePagesNeeded();
    }

    public PageCount FitPagesToHeight(int pageCount)
    {
        Rectangle graphBounds = AppHost.Project.Diagram.Controller.GraphPanel.GetScaledGraphRectangle(1.0, 1.0);
        Rectangle printableArea = GetPageBounds();
        printableArea.Height -= 2 * Overlap;
        // Matches the height rule in CalculatePagesNeeded, so both use the same usable height.
        if (UsePageNumbers)
        {
            printableArea.Height -= PageNumberMargin;
        }
        float totalHeight = printableArea.Height * pageCount;
        if (graphBounds.Height > 0)
        {
            ZoomFactor = totalHeight / (float)graphBounds.Height;
        }
        return CalculatePagesNeeded();
    }

    public PageCount PagesForZoom(float zoom)
    {
        ZoomFactor = zoom;
        return CalculatePagesNeeded();
    }

    internal Rectangle GetPageBounds()
    {
        if (pageBoundsValid)
        {
            return pageBounds;
        }
        // PrintableArea is in hundredths of an inch, and Rectangle.Round rounds each value.
        pageBounds = Rectangle.Round(DefaultPageSettings.PrintableArea);
        // Landscape swaps width and height and keeps the position.
        if (DefaultPageSettings.Landscape)
        {
            int height = pageBounds.Height;
            pageBounds.Height = pageBounds.Width;
            pageBounds.Width = height;
        }
        pageBoundsValid = true;
        return pageBounds;
    }

    private PageCount CalculatePagesNeeded()
    {
        Rectangle graphBounds = AppHost.Project.Diagram.Controller.GraphPanel.GetScaledGraphRectangle(ZoomFactor, ZoomFactor);
        Rectangle printableArea = GetPageBounds();
        printableArea.Width -= 2 * Overlap;
        printableArea.Height -= 2 * Overlap;
        if (UsePageNumbers)
        {
            printableArea.Height -= PageNumberMargin;
        }
        // Partial pages round up: a graph 2000 wide over 830 usable gives 2.41, so 3 pages across,
        // and a zero-size graph gives 0.
        pagesNeeded.Across = (int)Math.Ceiling((double)graphBounds.Width / (double)printableArea.Width);
        pagesNeeded.Down = (int)Math.Ceiling((double)graphBounds.Height / (double)printableArea.Height);
        return pagesNeeded;
    }
}
