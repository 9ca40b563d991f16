/*
 * Makes the old image grow about its centre while the new image fades in over it.
 */
using System.Drawing;

namespace ZalriLio.InstallerWizard.UI {
	internal class CrossFadeExpandTransition : CrossFadeTransition {
		private readonly float m_ExpandBy;

		public CrossFadeExpandTransition(Image destinationImage, Image newImage)
			: base(destinationImage, newImage) {
			m_ExpandBy = 1.5f;
		}

		protected override Rectangle GetOldImageRectangle(float proportion) {
			// Each side gets a margin of size*(0.5*proportion)/2. At proportion 0.5 a 400-pixel
			// width gives a margin of 50 and a rectangle of (-50, 500).
			float marginX = m_OldImage.Width * ((m_ExpandBy - 1f) * proportion) / 2f;
			float marginY = m_OldImage.Height * ((m_ExpandBy - 1f) * proportion) / 2f;
			return new Rectangle((int)(0f - marginX), (int)(0f - marginY), m_OldImage.Width + 2 * (int)marginX, m_OldImage.Height + 2 * (int)marginY);
		}
	}
}
