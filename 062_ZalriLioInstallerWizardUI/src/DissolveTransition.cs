/*
 * Replaces the old image with the new one pixel by pixel in random order, one pixel per 8x8 block
 * on each call.
 */
using System;
using System.Drawing;

namespace ZalriLio.InstallerWizard.UI {
	internal class DissolveTransition : Transition {
		private static readonly Random s_Random = new Random();

		private int m_MoreToGo = 64;

		private readonly ulong[,] m_PixelsDone;

		public DissolveTransition(Image destinationImage, Image newImage)
			: base(destinationImage, newImage) {
			// Keeps one 64-bit mask per 8x8 block, rounding up, so a 20-pixel width gives 3
			// columns of masks.
			m_PixelsDone = new ulong[(m_NewImage.Width + 7) / 8, (m_NewImage.Height + 7) / 8];
		}

		public override TimeSpan DoTransition() {
			if (m_MoreToGo == 0) {
				// After 64 steps the base draws the whole new image and ends the transition.
				return base.DoTransition();
			}
			m_MoreToGo--;
			m_Destination.LockBitmap();
			m_NewImage.LockBitmap();
			for (int i = 0; i < m_NewImage.Width; i += 8) {
				for (int j = 0; j < m_NewImage.Height; j += 8) {
					ulong mask = m_PixelsDone[i / 8, j / 8];
					if (mask != uint.MaxValue) {
						int bit;
						do {
							bit = s_Random.Next(64);
						}
						while (((long)mask & (1L << bit)) != 0);
						// The low three bits give the column and the high three the row, so bit 19
						// maps to offset (3, 2).
						int x = i + (bit & 7);
						int y = j + (bit >> 3);
						if (x < m_NewImage.Width && y < m_NewImage.Height) {
							PixelData pixel = m_NewImage.GetPixel(x, y);
							m_Destination.SetPixel(x, y, pixel);
						}
						// Pixels past the image edge are skipped but still marked as done.
						mask |= (ulong)(1L << bit);
						m_PixelsDone[i / 8, j / 8] = mask;
					}
				}
			}
			m_NewImage.UnlockBitmap();
			m_Destination.UnlockBitmap();
			return new TimeSpan(0, 0, 0, 0, 20);
		}
	}
}
