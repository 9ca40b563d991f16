// Stands in for Aspose.Words.Tables (a paid library no registry here serves): a table as rows of
// cells, each cell with its format and paragraphs, as DocumentBuilder builds it.
using System.Collections.Generic;
using Aspose.Words;

namespace Aspose.Words.Tables
{
	public enum CellVerticalAlignment { Top, Center }

	/// <summary>A width in percent of the available width; Auto leaves it to the layout.</summary>
	public sealed class PreferredWidth
	{
		internal static readonly PreferredWidth Auto = new PreferredWidth(0);
		internal readonly double Percent;

		private PreferredWidth(double percent) { Percent = percent; }

		public static PreferredWidth FromPercent(double percent) { return new PreferredWidth(percent); }
	}

	public class Table
	{
		internal readonly List<List<Cell>> Rows = new List<List<Cell>>();

		internal Table() { }

		public PreferredWidth PreferredWidth { get; set; } = PreferredWidth.Auto;
	}

	public class Cell
	{
		internal readonly List<object> Paragraphs = new List<object>();

		internal Cell(CellFormat format) { CellFormat = format; }

		public CellFormat CellFormat { get; }
	}

	public class CellFormat
	{
		internal CellFormat() { ClearFormatting(); }

		public BorderCollection Borders { get; private set; } = new BorderCollection();
		public Shading Shading { get; private set; }
		public CellVerticalAlignment VerticalAlignment { get; set; }
		public double TopPadding { get; set; }
		public double BottomPadding { get; set; }
		public PreferredWidth PreferredWidth { get; set; }

		/// <summary>Back to the default cell format: no shading, top aligned, no top or bottom padding, automatic width.</summary>
		public void ClearFormatting()
		{
			Shading = new Shading();
			VerticalAlignment = CellVerticalAlignment.Top;
			TopPadding = BottomPadding = 0;
			PreferredWidth = PreferredWidth.Auto;
		}

		internal CellFormat Clone()
		{
			var clone = (CellFormat)MemberwiseClone();
			clone.Borders = new BorderCollection { Visible = Borders.Visible };
			clone.Shading = new Shading { BackgroundPatternColor = Shading.BackgroundPatternColor };
			return clone;
		}
	}
}
