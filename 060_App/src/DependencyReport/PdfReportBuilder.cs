/*
 * Writes the dependency report into a DocumentBuilder shared with the caller: a cover header with
 * logo and titles, then one table per diagram node in fully qualified name order. Each table names
 * the node and its database and lists the nodes that use it and that it uses. Every section wraps
 * its font changes in PushFont and PopFont so formatting does not carry into the next. The time
 * captured at construction is printed in the optional page footer, and progress is reported as the
 * share of nodes written.
 */
using System;
using System.Drawing;
using System.Linq;
using App.Core;
using App.Diagram;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using Dependencies.Progress;
using IProgressReporter = Dependencies.Progress.IProgressReporter;
using ImageResources;

using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Image = System.Drawing.Image;

namespace DependencyReport
{
    class PdfReportBuilder
    {
        private readonly DocumentBuilder _builder;
        private DateTime _shortNow;
        private readonly ResourceStrings _resources = new ResourceStrings("Controls.GraphNodeDependsControl");

        public PdfReportBuilder(DocumentBuilder builder)
        {
            _builder = builder;
            // Taken once, so the footer shows the same moment on every page.
            _shortNow = DateTime.Now;
        }

        public void WriteReport(IProgressReporter dialog, bool keepTogether)
        {
            // Force it onto it's own page and to keep it together between the graph and document.
            if (keepTogether)
                _builder.InsertBreak(BreakType.PageBreak);

            // Keeps the cover header on the same page as the first node's table.
            _builder.ParagraphFormat.KeepWithNext = true;
            AddCoverPageHeader();

            var dependencies = AppHost.Project.Diagram.Controller.AllNodes.Cast<ObjectNode>().ToList();
            dependencies.Sort(FullNameComparer.Instance);

            dialog.SetStep(0);

            int i = 0;
            _builder.PushFont();
            foreach (var dependency in dependencies)
            {
                // Each table starts with a fresh paragraph kept with it; KeepWithNext is cleared
                // afterwards so it does not spread to later paragraphs.
                _builder.InsertParagraph().ParagraphFormat.KeepWithNext = true;

                WriteDependency(dependency);
                _builder.ParagraphFormat.KeepWithNext = false;

                i++;
                // E.g. after 3 of 4 nodes the step is (3 / 4) * 100 = 75; with no nodes the loop
                // never divides.
                dialog.SetStep((int)(((float)i / dependencies.Count) * 100f));
            }
            _builder.PopFont();

            if (!keepTogether)
                AppendPageFooter();
        }

        private void AddCoverPageHeader()
        {
            Image logoImage = ImageResourceAccessor.PdfLogo;

            // determine the dimensions of the logo and horizontal scaling to fit in the vertical
            // dimensions the logo needs (without reducing the vertical scaling).  This makes sure the
            // right dimensions are used on the PDF so that the image doesn't end up looking stretched
            var aspectRatio = (float)logoImage.Width / (float)logoImage.Height;
            // E.g. a 200 by 100 logo gives ratio 2, so it is drawn 106 by 53 points.
            var logoWidth = (int)(53 * aspectRatio);

            // A left offset of minus the width, measured from the right margin, makes the logo end
            // at that margin.
            _builder.InsertImage(logoImage, RelativeHorizontalPosition.RightMargin, -logoWidth,
                                  RelativeVerticalPosition.Paragraph, 0, logoWidth, 53, WrapType.None);
            _builder.PushFont();

            PdfFontFormat.Format(_builder, PdfStyles.HeadingFont, Color.Black);
            _builder.ParagraphFormat.LineSpacingRule = LineSpacingRule.Exactly;
            _builder.ParagraphFormat.LineSpacing = 14;

            _builder.Writeln(
                string.Format(_resources["DependencyReportHeading2"], AppHost.Project.Name));
            _builder.Writeln(_resources["DependencyReportHeading1"]);

            PdfFontFormat.Format(_builder, PdfStyles.SubheadingFont, Color.Black);
            _builder.Writeln(_resources["DependencyReportSubHeading1"]);
            _builder.Writeln(_resources["DependencyReportSubHeading2"]);
            _builder.PopFont();
        }

        private void AppendPageFooter()
        {
            // Makes the primary footer apply to the first page too.
            _builder.PageSetup.DifferentFirstPageHeaderFooter = false;

            // The cursor is left in the footer, so anything written after this call lands there.
            _builder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
            _builder.PushFont();
            PdfFontFormat.Format(_builder, PdfStyles.ListFont, Color.Black);

            var footer = _builder.StartTable();

            _builder.CellFormat.ClearFormatting();
            _builder.CellFormat.Borders.ClearFormatting();

            // Two half-width borderless cells: the page number on the left and the report time on
            // the right.
            _builder.InsertCell();
            _builder.CellFormat.PreferredWidth = PreferredWidth.FromPercent(50);
            _builder.Write("Page ");
            // A PAGE field, so each page shows its own number when rendered.
            _builder.InsertField("PAGE", "");
            _builder.CurrentParagraph.ParagraphFormat.Alignment = ParagraphAlignment.Left;

            _builder.InsertCell();
            _builder.CellFormat.PreferredWidth = PreferredWidth.FromPercent(50);
            _builder.Write(string.Format("{0} {1}", _shortNow.ToShortDateString(), _shortNow.ToShortTimeString()));
            _builder.CurrentParagraph.ParagraphFormat.Alignment = ParagraphAlignment.Right;

            _builder.EndRow();
            _builder.EndTable();

            footer.PreferredWidth = PreferredWidth.FromPercent(100);
            _builder.PopFont();
        }

        private void WriteDependency(ObjectNode node)
        {
            _builder.PushFont();

            // Insert the table to contain the main node and dependencies
            _builder.StartTable();
            // The blue title row carries a bookmark named database.object (type), which the
            // exporter's save options turn into an outline entry.
            HeaderCell(ImageFilters.WhiteOutTransparent(null, node.Image), GetObjectName(node), Color.FromArgb(64, 64, 200), Color.White,
                        PdfStyles.HeadingFont, true, node.DatabaseName + "." + GetObjectName(node));

            HeaderCell(ImageFilters.WhiteOutTransparent(null, AppHost.Images.Controls["DatabaseWhite"]), node.DatabaseName,
                        Color.FromArgb(220, 220, 220), Color.Black, PdfStyles.SubheadingFont);

            InsertDependencies(node);

            _builder.EndTable();

            _builder.PopFont();
        }

        private static string GetObjectName(ObjectNode node, bool useDatabaseQualifiedName = false)
        {
            return (useDatabaseQualifiedName ? node.QualifiedObjectNameWithDatabase : node.ObjectName) + " (" + node.TypeName + ")";
        }

        private void HeaderCell(Image image, string text, Color background, Color fontColor, Font textFont, bool hasBookmark = false, string bookmarkLabel = "")
        {
            // Each call makes its own single-cell row with no borders, a shaded background and
            // 2-point vertical padding.
            var cell = _builder.InsertCell();
            cell.CellFormat.Borders.ClearFormatting();

            cell.CellFormat.Shading.BackgroundPatternColor = background;
            cell.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

            cell.CellFormat.BottomPadding = 2;
            cell.CellFormat.TopPadding = 2;

            // Add an indent using the icon width and spacing
            var icon = _builder.InsertImage(image, 12, 12);
            icon.VerticalAlignment = VerticalAlignment.Center;
            icon.WrapType = WrapType.Inline;
            // Lowers the inline 12 by 12 icon by 2 points relative to the text baseline.
            icon.Font.Position -= 2;
            _builder.Write("  ");

            // Add a label with the passed font
            if (hasBookmark)
                _builder.StartBookmark(bookmarkLabel);

            PdfFontFormat.Format(_builder, textFont, fontColor);
            _builder.Write(text);

            if (hasBookmark)
                _builder.EndBookmark(bookmarkLabel);

            _builder.EndRow();
        }

        private void InsertDependencies(ObjectNode node)
        {
            // All used-by and uses lines share this single cell, separated by the line breaks
            // DependencyHeaderCell inserts.
            Cell cell = _builder.InsertCell();
            cell.CellFormat.ClearFormatting();
            cell.CellFormat.Borders.ClearFormatting();

            if (node.IncomingNodes.Count > 0)
            {
                DependencyHeaderCell(SectionKind.UsedBy, null, _resources["UsedBy"]);
                // Items from another database show their database-qualified name.
                foreach (ObjectNode item in node.IncomingNodes)
                    DependencyHeaderCell(SectionKind.Entry, ImageFilters.WhiteOutTransparent(null, item.Image), GetObjectName(item, item.QualifiedDatabaseName != node.QualifiedDatabaseName));
            }

            if (node.OutgoingNodes.Count > 0)
            {
                DependencyHeaderCell(SectionKind.Uses, null, _resources["Uses"]);
                foreach (ObjectNode item in node.OutgoingNodes)
                    DependencyHeaderCell(SectionKind.Entry, ImageFilters.WhiteOutTransparent(null, item.Image), GetObjectName(item, item.QualifiedDatabaseName != node.QualifiedDatabaseName));
            }

            // Only when both lists are empty does the cell get the no-dependencies message, drawn
            // as an entry without an icon.
            if (node.IncomingNodes.Count + node.OutgoingNodes.Count == 0)
                DependencyHeaderCell(SectionKind.Entry, null, _resources["NoDependencies"]);
        }

        private void DependencyHeaderCell(SectionKind imageType, Image dependency, string text)
        {
            // Every line starts with a break so the lines stack inside the shared cell.
            _builder.InsertBreak(BreakType.LineBreak);

            if (imageType == SectionKind.Entry)
            {
                // Entries with an icon get two tabs, one more than section headings and the
                // icon-less message, which indents them under their heading.
                if (dependency != null)
                {
                    PadHorizontally(2);

                    Shape icon = _builder.InsertImage(dependency, RelativeHorizontalPosition.Character, 80, RelativeVerticalPosition.Line, 0, 12, 12, WrapType.Inline);
                    icon.Font.Position -= 3;
                }
                else
                    PadHorizontally(1);
            }
            else if (imageType == SectionKind.UsedBy || imageType == SectionKind.Uses)
            {
                var color = imageType == SectionKind.UsedBy ? PdfStyles.UsedByBrush : PdfStyles.UsesBrush;

                // Draw an arrow/pipe as an image for layout reasons.
                // Insert the pipe/arrow using the image width
                var bitmap = new Bitmap(4, 8);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.FillRectangle(color, g.ClipBounds);
                }

                PadHorizontally();
                Shape icon = _builder.InsertImage(bitmap, RelativeHorizontalPosition.Character, 40, RelativeVerticalPosition.Line, 0, bitmap.Width, bitmap.Height, WrapType.Inline);
                icon.Font.Position -= 1;
                bitmap.Dispose();
            }

            // Add an indent using the icon width and spacing
            _builder.Write("  ");

            // Add a label with the passed font
            PdfFontFormat.Format(_builder, PdfStyles.ListFont, Color.Black);
            _builder.Write(text);
        }

        private void PadHorizontally(int tabs = 1)
        {
            _builder.Write(new String('\t', tabs));
        }

        private enum SectionKind
        {
            /// <summary>
            /// UsedBy and Uses select section headings drawn with a coloured bar; Entry selects an
            /// item line.
            /// </summary>
            UsedBy, Uses, Entry
        }
    }
}
