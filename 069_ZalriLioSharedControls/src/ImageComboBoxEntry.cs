/*
 * Pairs a value with an image for combo box items; ToString shows the value's text, and an entry
 * without an image uses one shared blank 16x16 ARGB bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace ZalriLio.Shared.Controls
{
	public class ImageComboBoxEntry
	{
		private static readonly Image s_Blank = new Bitmap(16, 16, PixelFormat.Format32bppArgb);

		private object m_Value;
		private Image m_Image;

		public ImageComboBoxEntry(object value, Image image)
		{
			m_Value = value;
			m_Image = image;
		}

		public object Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public Image Image
		{
			get
			{
				if (m_Image != null)
				{
					return m_Image;
				}

				return s_Blank;
			}
			set
			{
				m_Image = value;
			}
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
