using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// A picture box that shows its PlaceholderText in the middle while it holds no image (in no
	/// file: written for this build from ImageComparisonView, its one user).
	/// </summary>
	internal class PlaceholderPictureBox : PictureBox
	{
		private string m_placeholderText;

		public string PlaceholderText
		{
			get { return m_placeholderText; }
			set { m_placeholderText = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			if (Image == null && !string.IsNullOrEmpty(m_placeholderText))
			{
				TextRenderer.DrawText(pe.Graphics, m_placeholderText, Font, ClientRectangle, SystemColors.GrayText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
			}
		}
	}
}
