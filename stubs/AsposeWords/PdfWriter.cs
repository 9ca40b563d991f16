// Stands in for Aspose.Words' PDF rendering: writes the stand-in's document model as a PDF by
// handing it on to MigraDoc (PDFsharp-MigraDoc): paragraphs with their runs and fonts, tables,
// images (a metafile is drawn to a PNG first), page breaks, the primary footer, the PAGE field,
// and bookmarks, which become PDF outline entries when the save options ask for them.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;
using Aspose.Words.Saving;
using Aspose.Words.Tables;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.Rendering;
using PdfSharp.Pdf;
using MD = MigraDoc.DocumentObjectModel;
using Shape = Aspose.Words.Drawing.Shape;
using MDTables = MigraDoc.DocumentObjectModel.Tables;

namespace Aspose.Words
{
	internal sealed class PdfWriter
	{
		private readonly PageSetup _pageSetup;
		// Each table and body paragraph of the model and the MigraDoc object it became, to place bookmarks.
		private readonly Dictionary<object, DocumentObject> _made = new Dictionary<object, DocumentObject>();

		private PdfWriter(PageSetup pageSetup) { _pageSetup = pageSetup; }

		internal static void Write(Document doc, string fileName, PdfSaveOptions options)
		{
			FontFiles.Install();
			var document = new MD.Document { DefaultTabStop = Unit.FromPoint(36) };
			document.Styles[StyleNames.Normal].Font.Name = "Times New Roman";
			document.Styles[StyleNames.Normal].Font.Size = 12;
			var section = document.AddSection();
			var ps = doc.PageSetup;
			section.PageSetup.PageWidth = Unit.FromPoint(ps.PageWidth);
			section.PageSetup.PageHeight = Unit.FromPoint(ps.PageHeight);
			section.PageSetup.LeftMargin = Unit.FromPoint(ps.LeftMargin);
			section.PageSetup.RightMargin = Unit.FromPoint(ps.RightMargin);
			section.PageSetup.TopMargin = Unit.FromPoint(ps.TopMargin);
			// As in Word, a footer taller than the bottom margin leaves it pushes the body up.
			section.PageSetup.BottomMargin = Unit.FromPoint(Math.Max(ps.BottomMargin, doc.Footer.Count == 0 ? 0 : 36 + Height(doc.Footer)));
			section.PageSetup.HeaderDistance = Unit.FromPoint(36);
			section.PageSetup.FooterDistance = Unit.FromPoint(36);
			section.PageSetup.DifferentFirstPageHeaderFooter = ps.DifferentFirstPageHeaderFooter;

			var writer = new PdfWriter(ps);
			double textWidth = ps.PageWidth - ps.LeftMargin - ps.RightMargin;
			writer.AddStory(doc.Body, section.Elements, textWidth, true);
			writer.AddStory(doc.Footer, section.Footers.Primary.Elements, textWidth, false);

			var renderer = new PdfDocumentRenderer { Document = document };
			renderer.RenderDocument();
			if (options.OutlineOptions.DefaultBookmarksOutlineLevel > 0)
				writer.AddOutline(renderer, doc.Bookmarks);
			renderer.PdfDocument.Save(fileName);
		}

		/// <summary>Each bookmark becomes a top-level outline entry pointing at the top of the
		/// paragraph or table that holds it, on the first page where that is laid out.</summary>
		private void AddOutline(PdfDocumentRenderer renderer, List<KeyValuePair<string, object>> bookmarks)
		{
			var firstPlace = new Dictionary<DocumentObject, Tuple<int, double>>();
			for (int page = 1; page <= renderer.PageCount; page++)
				foreach (var info in renderer.DocumentRenderer.GetRenderInfoFromPage(page))
					if (!firstPlace.ContainsKey(info.DocumentObject))
						firstPlace[info.DocumentObject] = Tuple.Create(page, info.LayoutInfo.ContentArea.Y.Point);

			foreach (var bookmark in bookmarks)
			{
				DocumentObject made;
				Tuple<int, double> place;
				if (!_made.TryGetValue(bookmark.Value, out made) || !firstPlace.TryGetValue(made, out place))
					continue;
				var page = renderer.PdfDocument.Pages[place.Item1 - 1];
				var outline = renderer.PdfDocument.Outlines.Add(bookmark.Key, page, true);
				// The layout measures down from the top; a PDF destination up from the bottom.
				outline.PageDestinationType = PdfPageDestinationType.Xyz;
				outline.Top = page.Height.Point - place.Item2;
			}
		}

		private void AddStory(List<object> story, DocumentElements elements, double width, bool isBody)
		{
			foreach (var item in story)
			{
				var table = item as Table;
				if (table != null)
					_made[table] = AddTable(table, elements, width);
				else
					AddParagraph((Paragraph)item, elements, width, isBody);
			}
		}

		private void AddParagraph(Paragraph paragraph, DocumentElements elements, double width, bool isBody)
		{
			// A page break in the body ends the MigraDoc paragraph; the rest goes on in a new one.
			var segments = new List<List<object>> { new List<object>() };
			foreach (var inline in paragraph.Inlines)
				if (inline is BreakType && (BreakType)inline == BreakType.PageBreak)
				{
					if (isBody)
						segments.Add(new List<object>());
				}
				else
					segments[segments.Count - 1].Add(inline);

			for (int k = 0; k < segments.Count; k++)
			{
				if (k > 0)
					elements.AddPageBreak();
				// Floating shapes stand in the story just before the paragraph they are anchored in.
				foreach (var shape in segments[k].OfType<Shape>().Where(s => s.WrapType != WrapType.Inline))
					AddFloatingImage(shape, elements);
				var p = NewParagraph(paragraph.ParagraphFormat, segments[k].OfType<Run>().FirstOrDefault(), elements, width);
				if (isBody && k == 0)
					_made[paragraph] = p;
				AddInlines(p, segments[k]);
			}
		}

		private static void AddInlines(MD.Paragraph p, List<object> inlines)
		{
			foreach (var inline in inlines)
			{
				var run = inline as Run;
				var field = inline as PageField;
				var bookmark = inline as BookmarkStart;
				var shape = inline as Shape;
				if (run != null)
				{
					var text = p.AddFormattedText();
					SetFont(text.Font, run.Font);
					var parts = run.Text.Replace("\r\n", "\n").Split('\t');
					for (int i = 0; i < parts.Length; i++)
					{
						if (i > 0)
							text.AddTab();
						var lines = parts[i].Split('\n', '\r', '\v');
						for (int j = 0; j < lines.Length; j++)
						{
							if (j > 0)
								text.AddLineBreak();
							// MigraDoc breaks the line at a blank that follows a tab with only
							// images between; a run's leading spaces are written as no-break
							// spaces, which keep their width.
							string line = lines[j].TrimStart(' ');
							line = new string('\u00A0', lines[j].Length - line.Length) + line;
							if (line.Length > 0)
								text.AddText(line);
						}
					}
				}
				else if (field != null)
				{
					var text = p.AddFormattedText();
					SetFont(text.Font, field.Font);
					text.AddPageField();
				}
				else if (bookmark != null)
					p.AddBookmark(bookmark.Name);
				else if (shape != null && shape.WrapType == WrapType.Inline)
				{
					var image = p.AddImage(ImageSource(shape.Image));
					SetSize(image, shape);
				}
				else if (inline is BreakType)
					p.AddLineBreak();
			}
		}

		private static MD.Paragraph NewParagraph(ParagraphFormat format, Run first, DocumentElements elements, double width)
		{
			var p = elements.AddParagraph();
			// The default tab stops, every half inch.
			for (double stop = 36; stop < width; stop += 36)
				p.Format.TabStops.AddTabStop(Unit.FromPoint(stop));
			p.Format.KeepWithNext = format.KeepWithNext;
			p.Format.Alignment = format.Alignment == ParagraphAlignment.Right ? MD.ParagraphAlignment.Right : MD.ParagraphAlignment.Left;
			if (format.LineSpacingRule == LineSpacingRule.Exactly)
			{
				p.Format.LineSpacingRule = MD.LineSpacingRule.Exactly;
				p.Format.LineSpacing = Unit.FromPoint(format.LineSpacing);
			}
			else if (format.LineSpacing != 12)
			{
				p.Format.LineSpacingRule = MD.LineSpacingRule.Multiple;
				p.Format.LineSpacing = format.LineSpacing / 12;
			}
			// An empty paragraph takes its height from the font of its first run.
			if (first != null)
				SetFont(p.Format.Font, first.Font);
			return p;
		}

		private void AddFloatingImage(Shape shape, DocumentElements elements)
		{
			var image = elements.AddImage(ImageSource(shape.Image));
			SetSize(image, shape);
			image.WrapFormat.Style = WrapStyle.Through;
			switch (shape.HorizontalPosition)
			{
				case RelativeHorizontalPosition.Page:
					image.RelativeHorizontal = RelativeHorizontal.Page;
					image.Left = Unit.FromPoint(shape.Left);
					break;
				case RelativeHorizontalPosition.RightMargin:
					// The right margin area starts where the text ends.
					image.RelativeHorizontal = RelativeHorizontal.Page;
					image.Left = Unit.FromPoint(_pageSetup.PageWidth - _pageSetup.RightMargin + shape.Left);
					break;
				default:
					image.RelativeHorizontal = RelativeHorizontal.Character;
					image.Left = Unit.FromPoint(shape.Left);
					break;
			}
			image.RelativeVertical = shape.VerticalPosition == RelativeVerticalPosition.Page ? RelativeVertical.Page
				: shape.VerticalPosition == RelativeVerticalPosition.Paragraph ? RelativeVertical.Paragraph : RelativeVertical.Line;
			image.Top = Unit.FromPoint(shape.Top);
		}

		private MDTables.Table AddTable(Table table, DocumentElements elements, double available)
		{
			var t = elements.AddTable();
			t.LeftPadding = t.RightPadding = Unit.FromPoint(5.4);
			t.TopPadding = t.BottomPadding = 0;
			double width = available * (table.PreferredWidth.Percent > 0 ? table.PreferredWidth.Percent / 100 : 1);
			int columns = table.Rows.Max(r => r.Count);

			// Column widths come from the first full row: a cell's preferred percent of the table,
			// the rest shared equally.
			var full = table.Rows.First(r => r.Count == columns);
			double fixedWidth = full.Sum(c => width * c.CellFormat.PreferredWidth.Percent / 100);
			int autos = full.Count(c => c.CellFormat.PreferredWidth.Percent <= 0);
			var widths = full.Select(c => c.CellFormat.PreferredWidth.Percent > 0 ? width * c.CellFormat.PreferredWidth.Percent / 100
				: Math.Max(0, width - fixedWidth) / autos).ToArray();
			foreach (var w in widths)
				t.AddColumn(Unit.FromPoint(w));

			for (int r = 0; r < table.Rows.Count; r++)
			{
				var cells = table.Rows[r];
				var row = t.AddRow();
				row.TopPadding = Unit.FromPoint(cells.Max(c => c.CellFormat.TopPadding));
				row.BottomPadding = Unit.FromPoint(cells.Max(c => c.CellFormat.BottomPadding));
				// A row whose paragraphs all keep with the next stays on the page of the next row.
				if (r + 1 < table.Rows.Count && cells.All(c => c.Paragraphs.OfType<Paragraph>().All(p => p.ParagraphFormat.KeepWithNext)))
					row.KeepWith = 1;
				for (int i = 0; i < cells.Count; i++)
				{
					var cell = cells[i];
					var c = row.Cells[i];
					if (i == cells.Count - 1 && cells.Count < columns)
						c.MergeRight = columns - cells.Count;
					var format = cell.CellFormat;
					if (!format.Shading.BackgroundPatternColor.IsEmpty)
						c.Shading.Color = ToColor(format.Shading.BackgroundPatternColor);
					c.VerticalAlignment = format.VerticalAlignment == CellVerticalAlignment.Center ? MDTables.VerticalAlignment.Center : MDTables.VerticalAlignment.Top;
					if (format.Borders.Visible)
					{
						c.Borders.Width = 0.5;
						c.Borders.Color = Colors.Black;
					}
					else
						c.Borders.Visible = false;
					AddStory(cell.Paragraphs, c.Elements, widths[Math.Min(i, widths.Length - 1)], false);
				}
			}
			return t;
		}

		/// <summary>An estimate of a story's height: each line as tall as its largest font (or
		/// its exact line spacing), each table row as its tallest cell and its padding.</summary>
		private static double Height(List<object> story)
		{
			double height = 0;
			foreach (var item in story)
			{
				var paragraph = item as Paragraph;
				if (paragraph == null)
				{
					height += ((Table)item).Rows.Sum(row => row.Max(c => c.CellFormat.TopPadding + c.CellFormat.BottomPadding + Height(c.Paragraphs)));
					continue;
				}
				var format = paragraph.ParagraphFormat;
				int lines = 1 + paragraph.Inlines.Count(i => i is BreakType);
				var sizes = paragraph.Inlines.OfType<Run>().Select(r => r.Font.Size).Concat(paragraph.Inlines.OfType<PageField>().Select(f => f.Font.Size));
				double size = sizes.DefaultIfEmpty(12).Max();
				height += lines * (format.LineSpacingRule == LineSpacingRule.Exactly ? format.LineSpacing : size * 1.2 * format.LineSpacing / 12);
			}
			return height;
		}

		private static void SetFont(MD.Font target, Font font)
		{
			target.Name = font.Name;
			target.Size = Unit.FromPoint(font.Size);
			target.Bold = font.Bold;
			target.Italic = font.Italic;
			target.Color = font.Color.IsEmpty ? Colors.Black : ToColor(font.Color);
		}

		private static MD.Color ToColor(System.Drawing.Color color)
		{
			return MD.Color.FromArgb(color.A, color.R, color.G, color.B);
		}

		private static void SetSize(Image image, Shape shape)
		{
			image.LockAspectRatio = false;
			image.Width = Unit.FromPoint(shape.Width);
			image.Height = Unit.FromPoint(shape.Height);
		}

		/// <summary>The image as PNG data in MigraDoc's base64 image source; a metafile is first
		/// drawn onto a white bitmap of its own pixel size (at most 4000 pixels on its longest side).</summary>
		private static string ImageSource(System.Drawing.Image image)
		{
			using (var stream = new MemoryStream())
			{
				if (image is Metafile)
				{
					double scale = Math.Min(1.0, 4000.0 / Math.Max(image.Width, image.Height));
					int w = Math.Max(1, (int)(image.Width * scale)), h = Math.Max(1, (int)(image.Height * scale));
					using (var bitmap = new System.Drawing.Bitmap(w, h))
					{
						using (var g = System.Drawing.Graphics.FromImage(bitmap))
						{
							g.Clear(System.Drawing.Color.White);
							g.DrawImage(image, 0, 0, w, h);
						}
						bitmap.Save(stream, ImageFormat.Png);
					}
				}
				else
					image.Save(stream, ImageFormat.Png);
				return "base64:" + Convert.ToBase64String(stream.ToArray());
			}
		}
	}
}
