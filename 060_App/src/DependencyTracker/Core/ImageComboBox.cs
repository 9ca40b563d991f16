using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DependencyTracker.Core;

/// <summary>
/// Owner-drawn drop-down that shows an image beside each item's text.
/// </summary>
internal class ImageComboBox : ComboBox
{
	private IContainer components;

	private int maxDropDownWidth = 350;

	private int padding = 3;

	private int paddingVertical = 1;

	public int MaxDropDownWidth
	{
		get
		{
			return maxDropDownWidth;
		}
		set
		{
			maxDropDownWidth = value;
		}
	}

	public new int Padding
	{
		get
		{
			return padding;
		}
		set
		{
			padding = value;
		}
	}

	public int PaddingVertical
	{
		get
		{
			return paddingVertical;
		}
		set
		{
			paddingVertical = value;
		}
	}

	public ImageComboBox()
	{
		InitializeComponent();
		base.DrawMode = DrawMode.OwnerDrawFixed;
		DrawItem += ImageComboBox_DrawItem;
	}

	/// <summary>
	/// Keeps the old selection when the same object instance is in the new array; otherwise selects
	/// the first item. An empty array leaves nothing selected.
	/// </summary>
	public void SetItems(object[] items, Image image)
	{
		UpdateDropDownWidth(items, image);
		int num = -1;
		object selectedItem = base.SelectedItem;
		if (selectedItem != null)
		{
			selectedItem = ((ImageItem)selectedItem).Value;
			for (int i = 0; i < items.Length; i++)
			{
				// Compares references, so an equal but distinct object does not keep the
				// selection.
				object candidate = items[i] is ImageItem ? ((ImageItem)items[i]).Value : items[i];
				if (candidate == selectedItem)
				{
					num = i;
					break;
				}
			}
		}
		Items.Clear();
		foreach (object item in items)
		{
			// Items already wrapped are added as they are; any other item gets the shared image.
			if (item is ImageItem)
			{
				Items.Add(item);
			}
			else
			{
				Items.Add(new ImageItem(item, image));
			}
		}
		if (num != -1)
		{
			SelectedIndex = num;
		}
		else if (items.Length != 0)
		{
			base.SelectedIndex = 0;
		}
	}

	public void SetItems(ArrayList items, Image image)
	{
		SetItems(items.ToArray(), image);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new Container();
	}

	/// <summary>
	/// Widens the list to the longest text plus image and padding. It is capped at MaxDropDownWidth
	/// but never narrower than the box.
	/// </summary>
	private void UpdateDropDownWidth(object[] items, Image image)
	{
		int b = 0;
		Graphics graphics = CreateGraphics();
		foreach (object item in items)
		{
			int width = (int)graphics.MeasureString(item.ToString(), Font).Width;
			if (width > b)
			{
				b = width;
			}
		}
		b += image.Width + Padding;
		// A scrollbar appears once there are more items than MaxDropDownItems, so its width is
		// added.
		if (items.Length > MaxDropDownItems)
		{
			b += SystemInformation.VerticalScrollBarWidth;
		}
		b = Math.Min(b, MaxDropDownWidth);
		// The control width wins over MaxDropDownWidth, so a wide box still gets a drop-down at
		// least as wide.
		b = Math.Max(Width, b);
		graphics.Dispose();
		DropDownWidth = b;
	}

	private void ImageComboBox_DrawItem(object sender, DrawItemEventArgs e)
	{
		// Index -1 is drawn for an empty box and has no item to cast.
		if (e.Index != -1 && Items.Count != 0)
		{
			StringFormat stringFormat = (StringFormat)StringFormat.GenericDefault.Clone();
			stringFormat.LineAlignment = StringAlignment.Near;
			Brush backgroundBrush = SystemBrushes.Window;
			Brush brush = SystemBrushes.WindowText;
			ImageAttributes imageAttributes = new ImageAttributes();
			if (!base.Enabled)
			{
				backgroundBrush = SystemBrushes.Control;
				brush = SystemBrushes.GrayText;
				// A threshold of zero turns the image into a flat disabled look.
				imageAttributes.SetThreshold(0f);
			}
			if ((e.State & DrawItemState.Selected) != 0)
			{
				backgroundBrush = SystemBrushes.Highlight;
				brush = SystemBrushes.HighlightText;
			}
			ImageItem item = (ImageItem)Items[e.Index];
			e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
			Size size = ScaleSize(item.Image, new Size(e.Bounds.Height - PaddingVertical, e.Bounds.Height - PaddingVertical));
			e.Graphics.DrawImage(item.Image, new Rectangle(e.Bounds.X, e.Bounds.Y, size.Width, size.Height), 0, 0, item.Image.Width, item.Image.Height, GraphicsUnit.Pixel, imageAttributes);
			// Text is offset by the image's own width, not the scaled width drawn.
			e.Graphics.DrawString(item.ToString(), Font, brush, new Point(e.Bounds.X + item.Image.Width + Padding, e.Bounds.Y), stringFormat);
			stringFormat.Dispose();
			imageAttributes.Dispose();
		}
	}

	/// <summary>
	/// Percentage scale that fits the image inside maxSize, as a whole number. A 32x16 image in a
	/// 15x15 box gives 46 and 93; the larger, 93, gives 29x14. An image that already fits in both
	/// directions gets a 0x0 size.
	/// </summary>
	private Size ScaleSize(Image image, Size maxSize)
	{
		int widthPercent = 0;
		int heightPercent = 0;
		if (image.Width > maxSize.Width)
		{
			widthPercent = maxSize.Width * 100 / image.Width;
		}
		if (image.Height > maxSize.Height)
		{
			heightPercent = maxSize.Height * 100 / image.Height;
		}
		widthPercent = Math.Max(widthPercent, heightPercent);
		heightPercent = Math.Max(widthPercent, heightPercent);
		Size result = default(Size);
		if (widthPercent > 0)
		{
			result.Width = image.Width * widthPercent / 100;
		}
		if (heightPercent > 0)
		{
			result.Height = image.Height * heightPercent / 100;
		}
		return result;
	}
}
