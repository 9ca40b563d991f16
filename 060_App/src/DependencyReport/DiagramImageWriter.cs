/*
 * Inserts the whole dependency diagram into a document as one page-sized image. The panel's zoom
 * is read and set to 100 percent, and the graph is rendered to a metafile, through
 * graphPanel.Invoke on the panel's own thread. The page is then resized to the graph and the image
 * placed at the page origin, filling it. Non-transparent images and printing mode stay switched on
 * for the caller to reset, while the finally block restores the earlier zoom.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using App.Core;
using App.Diagram;
using Aspose.Words;
using Aspose.Words.Drawing;
using ZalriLio.DependencyViewer.Graph;

namespace DependencyReport
{
    internal static class DiagramImageWriter
    {
        public static void InsertDiagram(DocumentBuilder documentBuilder)
        {
            GraphPanel graphPanel = AppHost.Project.Diagram.Controller.GraphPanel;
            float zoom = 0.0f;

            try
            {
                graphPanel.Invoke(new MethodInvoker(() =>
                {
                    zoom = graphPanel.ZoomPercent;
                    graphPanel.SetZoom(100);
                }));

                // Must force non-transparent images when handing out formatted metafile data.
                ObjectNode.NonTransparentImages = true;
                AppHost.Project.Diagram.SetPrinting(true);

                Metafile metafile = null;
                graphPanel.Invoke(new MethodInvoker(() => { metafile = (Metafile)graphPanel.RenderCompleteGraphImage(true); }));

                // Calculate dimensions of the page based on the graph content
                var pageSetup = documentBuilder.PageSetup;
                pageSetup.PaperSize = PaperSize.A4;

                var realDimensions = OptimizePageSetup(metafile.PhysicalDimension);
                pageSetup.PageWidth = realDimensions.Width;
                pageSetup.PageHeight = realDimensions.Height;

                documentBuilder.InsertImage(
                    metafile, RelativeHorizontalPosition.Page,
                    0, RelativeVerticalPosition.Page, 0,
                    pageSetup.PageWidth, pageSetup.PageHeight,
                    WrapType.None);
                metafile.Dispose();
            }
            finally
            {
                // Errors while restoring the zoom are dropped so they cannot replace an exception
                // from the try block.
                try
                {
                    graphPanel.Invoke(new MethodInvoker(() => graphPanel.SetZoom(zoom)));
                }
                catch { }
            }
        }

        private static SizeF OptimizePageSetup(SizeF graphSize)
        {
            // Cap on the larger page side in points; the graph size is multiplied by 72 as points
            // per inch.
            const float largestDimensionMaximum = 1584f;
            var graphWidthPoints = graphSize.Width * 72;
            var graphHeightPoints = graphSize.Height * 72;
            var largestPageDimension = Math.Max(graphWidthPoints, graphHeightPoints);

            if (largestPageDimension < largestDimensionMaximum)
                return new SizeF(graphWidthPoints, graphHeightPoints);

            // E.g. a 30 by 10 graph gives 2160 by 720 points; 2160 exceeds the cap and the ratio
            // is 3, so the result is 1584 by 528.
            var graphImageAspectRatio = graphWidthPoints / graphHeightPoints;
            // A square graph, with ratio 1, also takes this branch and gets a 1584-point height.
            if (!(graphImageAspectRatio > 1)) // graph image is tall/skinny
            {
                var newHeight = largestDimensionMaximum;
                var newWidth = newHeight * graphImageAspectRatio;
                return new SizeF(newWidth, newHeight);
            }

            // graph image is short/fat
            var newWidth2 = largestDimensionMaximum;
            var newHeight2 = newWidth2 / graphImageAspectRatio;
            return new SizeF(newWidth2, newHeight2);
        }
    }
}
