using System.Drawing;
using Aspose.Words;

namespace DependencyReport
{
    /// <summary>
    /// Sets the document builder's font (written from PdfReportBuilder, its one caller): the
    /// family, size and style of a Windows Forms font, and a colour.
    /// </summary>
    internal static class PdfFontFormat
    {
        public static void Format(DocumentBuilder builder, System.Drawing.Font font, Color color)
        {
            builder.Font.Name = font.Name;
            builder.Font.Size = font.SizeInPoints;
            builder.Font.Bold = font.Bold;
            builder.Font.Italic = font.Italic;
            builder.Font.Color = color;
        }
    }
}
