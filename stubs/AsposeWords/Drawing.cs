// Stands in for Aspose.Words.Drawing (a paid library no registry here serves): the image shape
// that DocumentBuilder.InsertImage makes, inline or floating, and its position enums.
using Aspose.Words;

namespace Aspose.Words.Drawing
{
	public enum RelativeHorizontalPosition { Page, RightMargin, Character }

	public enum RelativeVerticalPosition { Page, Paragraph, Line }

	/// <summary>Inline sits in the line of text; None floats in front of the text without moving it.</summary>
	public enum WrapType { None, Inline }

	public enum VerticalAlignment { None, Center }

	public class Shape
	{
		internal readonly System.Drawing.Image Image;
		internal readonly RelativeHorizontalPosition HorizontalPosition;
		internal readonly RelativeVerticalPosition VerticalPosition;
		internal readonly double Left, Top, Width, Height;

		internal Shape(System.Drawing.Image image, RelativeHorizontalPosition horzPos, double left, RelativeVerticalPosition vertPos, double top, double width, double height, WrapType wrapType, Font font)
		{
			// Aspose.Words takes the image's data into the document at insertion, so a caller may
			// dispose its image afterwards; the shape keeps its own copy.
			Image = (System.Drawing.Image)image.Clone();
			HorizontalPosition = horzPos;
			Left = left;
			VerticalPosition = vertPos;
			Top = top;
			Width = width;
			Height = height;
			WrapType = wrapType;
			Font = font;
		}

		/// <summary>The font of the shape's place in the text; its Position raises or lowers an inline shape.</summary>
		public Font Font { get; }

		public WrapType WrapType { get; set; }

		/// <summary>Vertical alignment of a floating shape (an inline shape sits on the line).</summary>
		public VerticalAlignment VerticalAlignment { get; set; }
	}
}
