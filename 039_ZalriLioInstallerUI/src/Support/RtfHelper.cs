/*
 * Converts RTF bytes into a WPF FlowDocument and prints such a document. PrintRtf asks the user
 * for a printer, converts the bytes through AsFlowDocument, then fits the pages to the chosen
 * printer's printable area.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ZalriLio.Installer.UI.Support
{
    /// <summary>
    /// Helper for flow document conversion and printing.
    /// </summary>
    public class RtfHelper
    {
        public static FlowDocument AsFlowDocument(byte[] document)
        {
            var targetDocument = new FlowDocument();
            var textRange = new TextRange(targetDocument.ContentStart, targetDocument.ContentEnd);

            // When the range cannot load RTF, the new document is returned empty.
            if (textRange.CanLoad(DataFormats.Rtf))
            {
                using (var ms = new MemoryStream(document))
                {
                    textRange.Load(ms, DataFormats.Rtf);
                }
            }

            return targetDocument;
        }

        public static void PrintRtf(byte[] document, string documentDescription)
        {
            var dialog = new PrintDialog();
            var result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool, and cancelling yields false or null, so nothing
            // is printed in those cases.
            if (result != null && result.Value)
            {
                var flowDocument = AsFlowDocument(document);
                flowDocument.PageHeight = dialog.PrintableAreaHeight;
                flowDocument.PageWidth = dialog.PrintableAreaWidth;
                flowDocument.PagePadding = new Thickness(50);
                // A zero gap and a column as wide as the printable area keep the text in one
                // column instead of splitting it across several.
                flowDocument.ColumnGap = 0;
                flowDocument.ColumnWidth = dialog.PrintableAreaWidth;
                IDocumentPaginatorSource paginatorSource = flowDocument;
                // A failure while printing is caught here and is not passed on to the caller.
                try
                {
                    dialog.PrintDocument(paginatorSource.DocumentPaginator, documentDescription);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
