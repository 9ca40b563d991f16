/*
 * Base for animated image changes. Callers repeatedly call DoTransition, show Image, and wait the
 * returned delay until it returns zero.
 */
using System;
using System.Drawing;

namespace ZalriLio.InstallerWizard.UI {
	internal class Transition : IDisposable {
		protected readonly UnsafeBitmap m_OldImage;

		protected readonly UnsafeBitmap m_Destination;

		protected readonly Graphics m_Graphics;

		protected readonly UnsafeBitmap m_NewImage;

		public Image Image => m_Destination.Bitmap;

		protected Transition(Image oldImage, Image newImage) {
			// The destination starts from the old image, and m_Graphics draws onto it.
			m_Destination = UnsafeBitmap.FromImage(oldImage);
			m_OldImage = UnsafeBitmap.FromImage(oldImage);
			m_Graphics = Graphics.FromImage(m_Destination.Bitmap);
			m_NewImage = UnsafeBitmap.FromImage(newImage);
		}

		public virtual TimeSpan DoTransition() {
			// Draws the new image at the old image's size in a single step, so the base transition
			// ends at once.
			m_Graphics.DrawImage(m_NewImage.Bitmap, 0, 0, m_OldImage.Width, m_OldImage.Height);
			return TimeSpan.Zero;
		}

		private void Dispose(bool disposing) {
			if (disposing) {
				m_NewImage.Dispose();
				m_Graphics.Dispose();
				m_Destination.Dispose();
				m_OldImage.Dispose();
			}
		}

		public void Dispose() {
			Dispose(disposing: true);
		}
	}
}
