// Stands in for Aspose.Words' Document, DocumentBuilder and License (a paid library no registry
// here serves), with the members DependencyViewer's PDF export calls. The builder keeps a small
// document model: one section with its page setup, a body and a primary footer, each a list of
// paragraphs (runs of text with their font, line breaks, inline images, bookmarks, the PAGE
// field) and tables (rows of cells holding paragraphs). Save writes it as PDF through MigraDoc
// (PdfWriter.cs).
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Words.Drawing;
using Aspose.Words.Saving;
using Aspose.Words.Tables;

namespace Aspose.Words
{
	public class Document
	{
		internal readonly PageSetup PageSetup = new PageSetup();
		internal readonly List<object> Body = new List<object>();
		internal readonly List<object> Footer = new List<object>();
		internal readonly List<KeyValuePair<string, object>> Bookmarks = new List<KeyValuePair<string, object>>();

		public Document()
		{
			Body.Add(new Paragraph(new ParagraphFormat()));
		}

		public void Save(string fileName, PdfSaveOptions saveOptions)
		{
			PdfWriter.Write(this, fileName, saveOptions);
		}
	}

	/// <summary>Accepts no licence: there is none for this stand-in, so SetLicense always refuses.</summary>
	public class License
	{
		public void SetLicense(Stream stream)
		{
			throw new InvalidOperationException("The licence is not valid: this stand-in for Aspose.Words accepts no licence.");
		}
	}

	public enum BreakType { LineBreak, PageBreak }

	public enum HeaderFooterType { FooterPrimary }

	public enum PaperSize { A4 }

	public enum LineSpacingRule { Exactly, Multiple }

	public enum ParagraphAlignment { Left, Right }

	public class PageSetup
	{
		private PaperSize _paperSize;

		internal PageSetup()
		{
			PaperSize = PaperSize.A4;
			LeftMargin = RightMargin = 90;
			TopMargin = BottomMargin = 72;
		}

		/// <summary>Setting the paper size sets the page width and height to its size in points.</summary>
		public PaperSize PaperSize
		{
			get { return _paperSize; }
			set { _paperSize = value; PageWidth = 595.3; PageHeight = 841.9; }
		}

		public double PageWidth { get; set; }
		public double PageHeight { get; set; }
		public double LeftMargin { get; set; }
		public double RightMargin { get; set; }
		public double TopMargin { get; set; }
		public double BottomMargin { get; set; }
		public bool DifferentFirstPageHeaderFooter { get; set; }
	}

	public class ParagraphFormat
	{
		public bool KeepWithNext { get; set; }
		public LineSpacingRule LineSpacingRule { get; set; } = LineSpacingRule.Multiple;
		/// <summary>In points; with Multiple, 12 is single spacing.</summary>
		public double LineSpacing { get; set; } = 12;
		public ParagraphAlignment Alignment { get; set; }

		internal ParagraphFormat Clone() { return (ParagraphFormat)MemberwiseClone(); }
	}

	public class Paragraph
	{
		/// <summary>Runs (Run), line breaks (BreakType), page breaks, Shapes, bookmark starts (BookmarkStart) and PAGE fields (PageField), in order.</summary>
		internal readonly List<object> Inlines = new List<object>();

		internal Paragraph(ParagraphFormat format) { ParagraphFormat = format; }

		public ParagraphFormat ParagraphFormat { get; }
	}

	public class Font
	{
		public string Name { get; set; } = "Times New Roman";
		public double Size { get; set; } = 12;
		public bool Bold { get; set; }
		public bool Italic { get; set; }
		public System.Drawing.Color Color { get; set; }
		/// <summary>Raises (positive) or lowers the text or inline image from the baseline, in points.</summary>
		public double Position { get; set; }

		internal Font Clone() { return (Font)MemberwiseClone(); }
	}

	public class Shading
	{
		public System.Drawing.Color BackgroundPatternColor { get; set; }
	}

	/// <summary>The borders of a cell: by default a 0.5 pt line on each side; ClearFormatting removes them.</summary>
	public class BorderCollection
	{
		internal bool Visible = true;

		public void ClearFormatting() { Visible = false; }
	}

	internal sealed class Run
	{
		internal readonly string Text;
		internal readonly Font Font;
		internal Run(string text, Font font) { Text = text; Font = font; }
	}

	internal sealed class PageField
	{
		internal readonly Font Font;
		internal PageField(Font font) { Font = font; }
	}

	internal sealed class BookmarkStart
	{
		internal readonly string Name;
		internal BookmarkStart(string name) { Name = name; }
	}

	public class DocumentBuilder
	{
		private List<object> _story;
		private Paragraph _paragraph;
		// The story and paragraph the current table stands before, while the builder is in one.
		private List<object> _tableStory;
		private Paragraph _tableParagraph;
		private Table _table;
		private List<Cell> _row;
		private Cell _cell;
		private CellFormat _cellFormat = new CellFormat();
		private Font _font = new Font();
		private readonly Stack<Font> _fonts = new Stack<Font>();

		public DocumentBuilder(Document doc)
		{
			Document = doc;
			_story = doc.Body;
			_paragraph = (Paragraph)doc.Body[doc.Body.Count - 1];
		}

		public Document Document { get; }

		public PageSetup PageSetup { get { return Document.PageSetup; } }

		/// <summary>The current paragraph's format; new paragraphs take a copy of it.</summary>
		public ParagraphFormat ParagraphFormat { get { return _paragraph.ParagraphFormat; } }

		public Paragraph CurrentParagraph { get { return _paragraph; } }

		/// <summary>The format of the current cell, which the next inserted cell copies.</summary>
		public CellFormat CellFormat { get { return _cellFormat; } }

		public Font Font { get { return _font; } }

		public void PushFont() { _fonts.Push(_font.Clone()); }

		public void PopFont() { _font = _fonts.Pop(); }

		public void Write(string text) { _paragraph.Inlines.Add(new Run(text, _font.Clone())); }

		public void Writeln(string text)
		{
			Write(text);
			InsertParagraph();
		}

		/// <summary>Ends the paragraph at the cursor: what was written so far moves into a new
		/// paragraph (with the current format) put before the cursor's, which is returned.</summary>
		public Paragraph InsertParagraph()
		{
			var inserted = new Paragraph(_paragraph.ParagraphFormat.Clone());
			inserted.Inlines.AddRange(_paragraph.Inlines);
			_paragraph.Inlines.Clear();
			_story.Insert(_story.IndexOf(_paragraph), inserted);
			return inserted;
		}

		public void InsertBreak(BreakType breakType) { _paragraph.Inlines.Add(breakType); }

		public void InsertField(string fieldCode, string fieldValue)
		{
			_paragraph.Inlines.Add(new PageField(_font.Clone()));
		}

		public void StartBookmark(string bookmarkName)
		{
			_paragraph.Inlines.Add(new BookmarkStart(bookmarkName));
			Document.Bookmarks.Add(new KeyValuePair<string, object>(bookmarkName, (object)_table ?? _paragraph));
		}

		public void EndBookmark(string bookmarkName)
		{
		}

		public Shape InsertImage(System.Drawing.Image image, double width, double height)
		{
			return InsertImage(image, RelativeHorizontalPosition.Character, 0, RelativeVerticalPosition.Line, 0, width, height, WrapType.Inline);
		}

		public Shape InsertImage(System.Drawing.Image image, RelativeHorizontalPosition horzPos, double left, RelativeVerticalPosition vertPos, double top, double width, double height, WrapType wrapType)
		{
			var shape = new Shape(image, horzPos, left, vertPos, top, width, height, wrapType, _font.Clone());
			_paragraph.Inlines.Add(shape);
			return shape;
		}

		public void MoveToHeaderFooter(HeaderFooterType headerFooterType)
		{
			_story = Document.Footer;
			if (_story.Count == 0)
				_story.Add(new Paragraph(new ParagraphFormat()));
			_paragraph = (Paragraph)_story[_story.Count - 1];
		}

		/// <summary>Starts a table before the current paragraph; the cursor returns there at EndTable.</summary>
		public Table StartTable()
		{
			_table = new Table();
			_tableStory = _story;
			_tableParagraph = _paragraph;
			_story.Insert(_story.IndexOf(_paragraph), _table);
			return _table;
		}

		public Cell InsertCell()
		{
			if (_row == null)
			{
				_row = new List<Cell>();
				_table.Rows.Add(_row);
			}
			_cell = new Cell(_cellFormat.Clone());
			_cellFormat = _cell.CellFormat;
			_paragraph = new Paragraph(_tableParagraph.ParagraphFormat.Clone());
			_cell.Paragraphs.Add(_paragraph);
			_story = _cell.Paragraphs;
			_row.Add(_cell);
			return _cell;
		}

		public void EndRow()
		{
			_row = null;
		}

		public void EndTable()
		{
			_row = null;
			_cell = null;
			_cellFormat = _cellFormat.Clone();
			_table = null;
			_story = _tableStory;
			_paragraph = _tableParagraph;
		}
	}
}
