/*
 * Holds one named text format that FormattedLabel looks up by name: font, style, colour and
 * alignment, each with a getter and setter.
 */
using System.Drawing;
using App.Resources;

namespace RichTextFormatting
{
	internal class LabelFormat2
	{
		private Font font;
		private FontStyle fontStyle;
		private LabelAlignment alignment;
		private string name;
		private Color foreColor;

		/// <summary>
		/// Defaults are the string-table font at 8.25 points, regular style, alignment const_1, an
		/// empty name and ControlText colour. FormattedLabel treats that colour as no colour
		/// change.
		/// </summary>
		public LabelFormat2()
		{
			font = new Font((string)StringTable2.TextAt86548Len12(), 8.25f);
			alignment = LabelAlignment.const_1;
			name = "";
			foreColor = SystemColors.ControlText;
		}

		public string get_Name()
		{
			return name;
		}

		public void set_Name(string value)
		{
			name = value;
		}

		public Color get_ForeColor()
		{
			return foreColor;
		}

		public void set_ForeColor(Color value)
		{
			foreColor = value;
		}

		public Font get_Font()
		{
			return font;
		}

		public void set_Font(Font value)
		{
			font = value;
		}

		public FontStyle get_FontStyle()
		{
			return fontStyle;
		}

		public void set_FontStyle(FontStyle value)
		{
			fontStyle = value;
		}

		public LabelAlignment get_Alignment()
		{
			return alignment;
		}

		public void set_Alignment(LabelAlignment value)
		{
			alignment = value;
		}
	}
}
