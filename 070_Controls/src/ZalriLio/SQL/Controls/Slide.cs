/*
 * Holds one slide's image and its display time in milliseconds, defaulting to 1000; the converter
 * lets the designer expand it in the property grid.
 */
using System.ComponentModel;
using System.Drawing;

namespace ZalriLio.SQL.Controls
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Slide : System.ComponentModel.Component
	{
		private int m_duration = 1000;
		private Image m_image = null;

		public Slide()
		{
		}

		[Category("Appearance")]
		[Description("The image for this slide")]
		public Image Image {
			get { return m_image; }
			set { m_image = value; }
		}

		[Description("The time in milliseconds for displaying this slide")]
		[Category("Appearance")]
        public int Duration {
			get { return m_duration; }
			set { m_duration = value; }
		}
	}
}
