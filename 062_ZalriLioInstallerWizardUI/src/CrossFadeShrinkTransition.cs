/*
 * Makes the new image shrink from 1.5 times its size down to its own size while it fades in.
 */
using System.Drawing;

namespace ZalriLio.InstallerWizard.UI {
	internal class CrossFadeShrinkTransition : CrossFadeTransition {
		private readonly float m_ExpandBy;

		public CrossFadeShrinkTransition(Image destinationImage, Image newImage)
			: base(destinationImage, newImage) {
			m_ExpandBy = 1.5f;
		}

		protected override Rectangle GetNewImageRectangle(float proportion) {
			// The margin is largest at the first frame. With a 400-pixel width, proportion 0 gives
			// a margin of 100 and a rectangle of (-100, 600).
			float marginX = m_NewImage.Width * ((m_ExpandBy - 1f) * (1f - proportion)) / 2f;
			float marginY = m_NewImage.Height * ((m_ExpandBy - 1f) * (1f - proportion)) / 2f;
			return new Rectangle((int)(0f - marginX), (int)(0f - marginY), m_NewImage.Width + 2 * (int)marginX, m_NewImage.Height + 2 * (int)marginY);
		}
	}
}
