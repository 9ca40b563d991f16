/*
 * Builds a transition in 64 frames, drawing the old image and then the new image over it with
 * rising opacity. Subclasses change only the rectangles or the attributes.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;

namespace ZalriLio.InstallerWizard.UI {
	internal class CrossFadeTransition : Transition {
		private readonly int m_Frames;

		private int m_Frame;

		protected virtual Rectangle GetOldImageRectangle(float proportion) {
			return new Rectangle(0, 0, m_OldImage.Width, m_OldImage.Height);
		}

		protected virtual Rectangle GetNewImageRectangle(float proportion) {
			return new Rectangle(0, 0, m_OldImage.Width, m_OldImage.Height);
		}

		protected virtual ImageAttributes GetNewImageAttributes(float proportion) {
			ImageAttributes val = new ImageAttributes();
			// Identity colour matrix except for the alpha scale, so the new image is drawn at the
			// given opacity.
			val.SetColorMatrix(new ColorMatrix(new float[5][] {
				new float[5] { 1f, 0f, 0f, 0f, 0f },
				new float[5] { 0f, 1f, 0f, 0f, 0f },
				new float[5] { 0f, 0f, 1f, 0f, 0f },
				new float[5] { 0f, 0f, 0f, proportion, 0f },
				new float[5] { 0f, 0f, 0f, 0f, 1f }
			}));
			return val;
		}

		public CrossFadeTransition(Image destinationImage, Image newImage)
			: base(destinationImage, newImage) {
			m_Frames = 64;
			m_Frame = 0;
		}

		public override TimeSpan DoTransition() {
			// A zero delay tells the caller the transition has finished.
			if (m_Frame >= m_Frames) {
				return TimeSpan.Zero;
			}
			// The proportion runs from 0 up to 63/64 and never reaches 1. Frame 32 gives alpha
			// 0.5.
			float proportion = (float)m_Frame / m_Frames;
			m_Graphics.DrawImage(m_OldImage.Bitmap, GetOldImageRectangle(proportion));
			using (ImageAttributes attributes = GetNewImageAttributes(proportion)) {
				m_Graphics.DrawImage(m_NewImage.Bitmap, GetNewImageRectangle(proportion), 0f, 0f, (float)m_NewImage.Width, (float)m_NewImage.Height, GraphicsUnit.Pixel, attributes);
			}
			m_Frame++;
			// Each drawn frame asks to be called again after 20 ms.
			return new TimeSpan(0, 0, 0, 0, 20);
		}
	}
}
