/*
 * Style for one named range: font, font style, foreground colour and alignment. A new format
 * starts with an 8.25-point Microsoft Sans Serif font, left alignment, an empty name, a Regular
 * style and the ControlText colour. The label treats that colour as "keep the current colour".
 */
using System.Drawing;

namespace Reflector.Application.Licensing {
	internal class LabelFormat {
		private Font m_font;

		private FontStyle m_fontstyle;

		private Alignment m_alignment;

		private string m_name;

		private Color m_foreColor;

		public string Name {
			get => m_name;
			set => m_name = value;
		}

		public Color ForeColor {
			get => m_foreColor;
			set => m_foreColor = value;
		}

		public Font Font {
			get => m_font;
			set => m_font = value;
		}

		public FontStyle FontStyle {
			get => m_fontstyle;
			set => m_fontstyle = value;
		}

		public Alignment Alignment {
			get => m_alignment;
			set => m_alignment = value;
		}

		public LabelFormat() {
			m_font = new Font("Microsoft Sans Serif", 8.25f);
			m_alignment = Alignment.Left;
			m_name = "";
			m_foreColor = SystemColors.ControlText;
		}
	}
}
