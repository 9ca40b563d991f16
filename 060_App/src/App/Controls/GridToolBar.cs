using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace App.Controls
{
	/// <summary>
	/// One entry of a GridToolBar: its text, image and an optional tag (a recent file's path).
	/// Written for this build from its callers (FileMenuControl); the original class is in no file.
	/// </summary>
	internal class MenuButton
	{
		public MenuButton(string text, Image image)
			: this(text, image, null)
		{
		}

		public MenuButton(string text, Image image, object tag)
		{
			Text = text;
			Image = image;
			Tag = tag;
		}

		public string Text { get; private set; }

		public Image Image { get; private set; }

		public object Tag { get; private set; }

		/// <summary>A disabled button is drawn grey and can't be clicked.</summary>
		public bool Enabled { get; set; } = true;
	}

	/// <summary>The button a GridToolBar's click or hover concerns.</summary>
	internal class ButtonEventArgs : EventArgs
	{
		public ButtonEventArgs(MenuButton button)
		{
			Button = button;
		}

		public MenuButton Button { get; private set; }
	}

	/// <summary>
	/// The file menu's lists (FileMenuControl): buttons drawn one under the other, image then text;
	/// the button under the mouse is highlighted and raises ButtonHover, a click on an enabled
	/// one raises ButtonClick, and an empty list shows EmptyText. Written for this build from its callers;
	/// the original control is in no file.
	/// </summary>
	internal class GridToolBar : Control
	{
		private const int RowHeight = 28;

		private readonly List<MenuButton> buttons = new List<MenuButton>();

		private MenuButton hot;

		public GridToolBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		public event ClassEventHandler ButtonClick;

		public event ClassEventHandler ButtonHover;

		public List<MenuButton> Buttons
		{
			get { return buttons; }
		}

		public string EmptyText { get; set; }

		/// <summary>Shows the buttons as the list now holds them.</summary>
		public void RefreshButtons()
		{
			hot = null;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (buttons.Count == 0)
			{
				TextRenderer.DrawText(e.Graphics, EmptyText, Font, new Rectangle(4, 4, Width - 8, Height - 8), SystemColors.GrayText, TextFormatFlags.WordBreak);
				return;
			}
			for (int i = 0; i < buttons.Count; i++)
			{
				MenuButton button = buttons[i];
				Rectangle row = new Rectangle(0, i * RowHeight, Width, RowHeight);
				if (button == hot)
				{
					e.Graphics.FillRectangle(SystemBrushes.Highlight, row);
				}
				if (button.Image != null)
				{
					e.Graphics.DrawImage(button.Image, new Rectangle(row.X + 4, row.Y + (RowHeight - 16) / 2, 16, 16));
				}
				TextRenderer.DrawText(e.Graphics, button.Text, Font, new Rectangle(row.X + 26, row.Y, row.Width - 30, row.Height), !button.Enabled || !Enabled ? SystemColors.GrayText : (button == hot ? SystemColors.HighlightText : ForeColor), TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			MenuButton button = ButtonAt(e.Location);
			if (button != hot)
			{
				hot = button;
				Invalidate();
				if (button != null && ButtonHover != null)
				{
					ButtonHover(this, new ButtonEventArgs(button));
				}
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			hot = null;
			Invalidate();
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			MenuButton button = ButtonAt(e.Location);
			if (button != null && button.Enabled && ButtonClick != null)
			{
				ButtonClick(this, new ButtonEventArgs(button));
			}
		}

		private MenuButton ButtonAt(Point point)
		{
			int index = point.Y / RowHeight;
			return point.Y >= 0 && index < buttons.Count ? buttons[index] : null;
		}
	}
}
