/*
 * An owner-drawn combo box that shows each item as an image followed by its text. Populate wraps
 * plain objects in ImageComboBoxEntry with a shared image, sizes the drop-down to the widest text,
 * rebuilds the items and tries to keep the previous selection. The DrawItem handler then paints
 * each entry, using system colors for the disabled and selected states.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Controls
{
	public class ImageComboBox : ComboBox
	{
		private IContainer components;
		/// <summary>
		/// Upper limit in pixels for the computed drop-down width; Padding is the gap between image
		/// and text.
		/// </summary>
		private int m_MaxDropDownWidth = 350;
		private int m_Padding = 3;

		public ImageComboBox()
		{
			InitializeComponent();

			DrawMode = DrawMode.OwnerDrawFixed;
			DrawItem += new DrawItemEventHandler(DrawComboBoxItem);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		public int MaxDropDownWidth
		{
			get { return m_MaxDropDownWidth; }
			set { m_MaxDropDownWidth = value; }
		}

		public int Padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public void Populate(object[] entries, Image image)
		{
			CalculateDropDownWidth(entries, image);

			int oldSelectedIndex = -1;

			object oldSelectedItem = this.SelectedItem;
			if (oldSelectedItem != null)
			{
				// Items are ImageComboBoxEntry objects after Populate, so the old selection is
				// compared by its Value; == on object is reference equality, so only the same
				// instance is found again.
				oldSelectedItem = ((ImageComboBoxEntry)oldSelectedItem).Value;

				for (int index = 0; index < entries.Length; ++index)
				{
					object candidate = entries[index] is ImageComboBoxEntry ? ((ImageComboBoxEntry)entries[index]).Value : entries[index];
					if (candidate == oldSelectedItem)
					{
						oldSelectedIndex = index;
						break;
					}
				}
			}

			this.Items.Clear();

			foreach (object entry in entries)
			{
				if (entry is ImageComboBoxEntry)
				{
					this.Items.Add(entry);
				}
				else
				{
					this.Items.Add(new ImageComboBoxEntry(entry, image));
				}
			}

			// If the old value is gone, the first entry is selected; with no entries the list
			// stays empty.
			if (oldSelectedIndex != -1)
			{
				this.SelectedIndex = oldSelectedIndex;
			}
			else if (entries.Length > 0)
			{
				this.SelectedIndex = 0;
			}
		}

		[Obsolete("Please use the generic version")]
		public void Populate(ArrayList entries, Image image)
		{
			Populate(entries.ToArray(), image);
		}

		public void Populate<T>(IList<T> entries, Image image)
		{
			object[] entriesArray = new object[entries.Count];
			for (int i = 0; i < entries.Count; ++i)
				entriesArray[i] = entries[i];

			Populate(entriesArray, image);
		}

		/// <summary>
		/// Width is the widest measured text plus the image width and Padding, plus a scrollbar
		/// when entries exceed MaxDropDownItems, capped at MaxDropDownWidth but never narrower than
		/// the control. Example: text 200, image 16, padding 3, ten entries over eight, scrollbar
		/// 17 gives 236, raised to 250 on a 250-wide control.
		/// </summary>
		private void CalculateDropDownWidth(object[] entries, Image image)
		{
			int width = 0;

			using (Graphics graphics = CreateGraphics())
			{
				foreach (object entry in entries)
				{
					int w = (int)graphics.MeasureString(entry.ToString(), Font).Width;

					if (w > width)
					{
						width = w;
					}
				}
			}

			width += image.Width + Padding;

			if (entries.Length > MaxDropDownItems)
			{
				width += SystemInformation.VerticalScrollBarWidth;
			}

			width = Math.Min(width, m_MaxDropDownWidth);
			width = Math.Max(this.Width, width);

			DropDownWidth = width;
		}

		private void DrawComboBoxItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index == -1)
			{
				// this is perfectly acceptable and we have to handle this
				return;
			}

			if (Items.Count == 0)
			{
				// this shouldn't ever happen - but prevent crash anyway
				return;
			}

			StringFormat stringFormat = (StringFormat) StringFormat.GenericDefault.Clone();
			stringFormat.LineAlignment = StringAlignment.Near;

			Brush backgroundBrush = SystemBrushes.Window;
			Brush foregroundBrush = SystemBrushes.WindowText;

			ImageAttributes imageAttributes = new ImageAttributes();

			if (!Enabled)
			{
				backgroundBrush = SystemBrushes.Control;
				foregroundBrush = SystemBrushes.GrayText;

				// When disabled, the image is drawn with a color threshold of 0 and the row uses
				// control and gray-text colors.
				imageAttributes.SetThreshold(0.0f);
			}

			// Selection colors are checked after the disabled ones, so they take precedence when
			// both apply.
			if ((e.State & DrawItemState.Selected) != 0)
			{
				backgroundBrush = SystemBrushes.Highlight;
				foregroundBrush = SystemBrushes.HighlightText;
			}

			ImageComboBoxEntry entry = (ImageComboBoxEntry)Items[e.Index];

			// Fill background
			e.Graphics.FillRectangle(backgroundBrush, e.Bounds);

			// Draw image
			e.Graphics.DrawImage(entry.Image, new Rectangle(e.Bounds.X, e.Bounds.Y, entry.Image.Width, entry.Image.Height), 0, 0, entry.Image.Width, entry.Image.Height, GraphicsUnit.Pixel, imageAttributes);

			// Draw text
			e.Graphics.DrawString(
				entry.ToString(),
				Font,
				foregroundBrush,
				new Point(e.Bounds.X + entry.Image.Width + Padding, e.Bounds.Y),
				stringFormat);
			stringFormat.Dispose();
			imageAttributes.Dispose();
		}
	}
}
