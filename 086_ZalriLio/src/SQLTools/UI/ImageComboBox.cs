using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace ZalriLio.SQLTools.UI
{
	// Summary description for ImageComboBox.
	internal class ImageComboBox : ComboBox
	{
		private System.ComponentModel.IContainer components;
		private int m_MaxDropDownWidth = 350;
		private int m_Padding = 3;

		/// <summary>
		/// Owner draw with a fixed item height is required for DrawComboBoxItem to be called;
		/// without it the images are never painted.
		/// </summary>
		public ImageComboBox()
		{
			InitializeComponent();
			// These must be set for this to work
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.DrawItem += new DrawItemEventHandler(DrawComboBoxItem);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		public int MaxDropDownWidth
		{
			get { return m_MaxDropDownWidth; }
			set { m_MaxDropDownWidth = value; }
		}

		public int ItemPadding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		/// <summary>
		/// Replaces all items, wrapping plain objects with the shared image, and restores the
		/// previous selection if the same object is still present.
		/// </summary>
		public void Populate(Object[] entries, Image image)
		{
			CalculateDropDownWidth(entries, image);

			// Get the selected index for the ComboBox, and also the 
			// value of the object that is displayed there
			int selectedIndex = -1;
			Object selectedValue = this.SelectedItem;
			if (selectedValue != null)
			{
				// Assumes the current item is an ImageComboBoxEntry; any other item type throws
				// here.
				selectedValue = ((ImageComboBoxEntry)selectedValue).Value;
				for (int i = 0; i < entries.Length; ++i)
				{
					// Compares by reference, so an equal but distinct object does not restore the
					// selection.
					Object candidate = entries[i] is ImageComboBoxEntry ? ((ImageComboBoxEntry)entries[i]).Value : entries[i];
					if (candidate == selectedValue)
					{
						selectedIndex = i;
						break;
					}
				}
			}


			Items.Clear();

			foreach (Object entry in entries)
			{
				if (entry is ImageComboBoxEntry)
				{
					Items.Add(entry);
				}
				else
				{
					Items.Add(new ImageComboBoxEntry(entry, image));
				}
			}

			if (selectedIndex != -1) // If there is selected item before the new entries were added then restore that as selected
			{
				this.SelectedIndex = selectedIndex;
			}
			else if (entries.Length > 0) // If there is no selected item but there are entries then we select the first one
			{
				this.SelectedIndex = 0;
			}

		}

		public void Populate(ArrayList entries, Image image)
		{
			Populate(entries.ToArray(), image);
		}

		/// <summary>
		/// Sizes the drop-down to the widest text plus image and padding, capped at
		/// MaxDropDownWidth but never narrower than the box. Example: text 200, image 16, padding 3
		/// gives 219; with a scroll bar of 17 it is 236.
		/// </summary>
		private void CalculateDropDownWidth(Object[] entries, Image image)
		{
			int maxItemWidth = 0;

			// Get the longest item string
			Graphics g = this.CreateGraphics();
			foreach (Object entry in entries)
			{
				// Every entry must be non-null; ToString is called on each.
				int itemWidth = (int)g.MeasureString(entry.ToString(), this.Font).Width;
				if (itemWidth > maxItemWidth) { maxItemWidth = itemWidth; }
			}
			g.Dispose();

			// Add in the width for the image and the padding
			maxItemWidth = maxItemWidth + image.Width + this.ItemPadding;

			// Add in the vertical scroll bar width if it should be visible
			if (entries.Length > this.MaxDropDownItems)
			{
				maxItemWidth = maxItemWidth + SystemInformation.VerticalScrollBarWidth;
			}

			// Make sure the drop down is not longer than the maximum specified
			maxItemWidth = Math.Min(maxItemWidth, m_MaxDropDownWidth);

			// Make sure the drop down is not shorter than the ComboBox
			maxItemWidth = Math.Max(this.Width, maxItemWidth);

			this.DropDownWidth = maxItemWidth;

		}

		// Method to draw the items when they are displayed, responds to 
		// the DrawItem event
		private void DrawComboBoxItem(object sender, DrawItemEventArgs e)
		{
			// Index -1 is drawn for an empty edit area; there is no item to paint then.
			if (e.Index == -1) { return; }
			if (Items.Count == 0) { return; }

			StringFormat format = (StringFormat)StringFormat.GenericDefault.Clone();
			format.LineAlignment = StringAlignment.Near;

			Brush backBrush = SystemBrushes.Window;
			Brush textBrush = SystemBrushes.WindowText;
			ImageAttributes attr = new ImageAttributes();

			if (!this.Enabled)
			{
				backBrush = SystemBrushes.Control;
				textBrush = SystemBrushes.GrayText;
				// A zero threshold turns the image fully white, so it shows as disabled.
				attr.SetThreshold(0.0F);
			}

			if ((e.State & DrawItemState.Selected) != 0)
			{
				backBrush = SystemBrushes.Highlight;
				textBrush = SystemBrushes.HighlightText;
			}

			ImageComboBoxEntry entry = (ImageComboBoxEntry)Items[e.Index];

			e.Graphics.FillRectangle(backBrush, e.Bounds);
			e.Graphics.DrawImage(entry.Image, new Rectangle(e.Bounds.X, e.Bounds.Y, entry.Image.Width, entry.Image.Height), 0, 0, entry.Image.Width, entry.Image.Height, GraphicsUnit.Pixel, attr);
			e.Graphics.DrawString(entry.ToString(), this.Font, textBrush, new Point(e.Bounds.X + entry.Image.Width + this.ItemPadding, e.Bounds.Y), format);
			format.Dispose();
			attr.Dispose();

		}

	}

	//
	// ImageComboBoxEntry
	//
	// Encapsule an object to be inserted into a ImageComboBox
	// along with its associated image
	//
	internal class ImageComboBoxEntry
	{
		private Object m_Value;
		private Image m_Image;

		#region Constructors/Destructors
		public ImageComboBoxEntry(Object value, Image image)
		{
			m_Value = value;
			m_Image = image;
		}

		#endregion Constructors/Destructors

		public Object Value
		{
			get { return m_Value; }
		}

		public Image Image
		{
			// A missing image falls back to a shared blank 16x16 bitmap, so drawing and width sums
			// never meet null.
			get { return m_Image != null ? m_Image : s_Blank; }
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		// A Blank image, used when no Image is set
		private static readonly Image s_Blank = new Bitmap(16, 16, PixelFormat.Format32bppArgb);

	}

}
