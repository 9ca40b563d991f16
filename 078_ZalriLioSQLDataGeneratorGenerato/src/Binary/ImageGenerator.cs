/*
 * Produces byte arrays holding small BMP pictures for Image columns. Each integer from a seeded
 * random or unique sequence sets the background color and is printed as "#value" next to an
 * "Image" title. One bitmap, drawing surface and memory stream are reused for every row, and each
 * yielded array is copied out of the stream after it is emptied and refilled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Generators.Resources;

namespace ZalriLio.SQLDataGenerator.Generators.Binary
{
	[Generator(typeof (Byte[]), "SQL Type", "Image", "Generates images", DefaultScore = 3),
	 SupportSqlType(SqlType.Image)]
	public class ImageGenerator : GeneratorBase, IUniqueableGenerator, IGeneratorUIStyle
	{
		private readonly int m_DefinedSize;
		private readonly int MAX_IMAGE_SIZE = 65536;
		private bool m_Unique;

		public ImageGenerator(GeneratorParameters parameters) : base(parameters)
		{
			if (m_DefinedSize > MAX_IMAGE_SIZE)
			{
				m_DefinedSize = MAX_IMAGE_SIZE;
			}

			if (m_Parameters != null)
			{
				m_DefinedSize = m_Parameters.Field.DefinedSize;
				m_Unique = m_Parameters.Unique;
			}
		}

		#region IGeneratorUIStyle Members

		public UIGeneratorStyle UIGeneratorStyle
		{
			get { return UIGeneratorStyle.K3LinkToFile; }
		}

		#endregion

		#region IUniqueableGenerator Members

		public bool Unique
		{
			get { return m_Unique; }
			// Switching uniqueness off is refused when the column parameters require unique
			// values; switching it on is always accepted.
			set
			{
				if (m_Parameters.Unique && !value)
				{
					throw new ArgumentOutOfRangeException(ExceptionStrings.MustBeUnique);
				}

				m_Unique = value;
			}
		}

		#endregion

		public override IEnumerator GetNonNullEnumerator(GenerationSession session)
		{
			// Bounds the seeded sequence; the same seed gives the same images.
			int count = 1000000000; // our distinct count of images
			IEnumerable<int> values;
			if (m_Unique)
			{
				values = RandomSequence.UniqueValues(count, m_Seed);
			}
			else
			{
				values = RandomSequence.RandomValues(count, m_Seed);
			}

			FontFamily fontFamily = FontFamily.GenericMonospace;
			Brush fontBrush = Brushes.White;

			using (var fontContent = new Font(fontFamily, 6))
			{
				using (var fontTitle = new Font(fontFamily, 8))
				{
					// The canvas is 100 pixels wide and one and a half content-font lines tall.
					using (var image = new Bitmap(100, (fontContent.Height*3)/2))
					{
						using (Graphics g = Graphics.FromImage(image))
						{
							using (var stream = new MemoryStream())
							{
								// Measured once, so every number starts just after the title and
								// its trailing space.
								int xOffset = (int) g.MeasureString("Image ", fontTitle).Width;
								foreach (int value in values)
								{
									// Only the low three bytes count: 0x123456 gives red 0x56,
									// green 0x34, blue 0x12, fully opaque.
									Color color = Color.FromArgb(
										value & 0xFF,
										(value & 0xFF00) >> 8,
										(value & 0xFF0000) >> 16
										);
									g.Clear(color);
									g.DrawString("Image", fontTitle, fontBrush, 0f, 0f);
									g.DrawString(String.Format("#{0}", value), fontContent,
									             fontBrush, xOffset, fontContent.Height / 2);
									// Empties the previous image so the array holds only this
									// bitmap.
									stream.SetLength(0);
									image.Save(stream, ImageFormat.Bmp);
									byte[] data = stream.ToArray();
									// Yielding inside the using blocks keeps the fonts and bitmap
									// alive until enumeration ends or the enumerator is disposed.
									yield return data;
								}
							}
						}
					}
				}
			}
		}
	}
}
