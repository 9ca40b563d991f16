/*
 * Hosts one IWindow's content control under a docked caption bar and reports close requests
 * through its Closing event. Setting Window rebuilds the child controls through Populate. It also
 * subscribes to the window's Closed event when the window implements IWindow2. PaneCaption shows
 * the title and a CloseButton, and its colors switch between active and inactive as focus enters
 * or leaves the pane. Both clicking the close button and IWindow2.Closed end in Close, which only
 * raises Closing for handlers to act on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Reflector;

namespace Reflector.Application.UserInterface
{
	internal class PaneWindow : Control
	{
		#region Component Designer generated code

		private void Initialize()
		{
			this.TabStop = false;
			this.content = null;

			// A one-pixel label docked at the top separates the caption from the content below it.
			this.padding = new Label();
			this.padding.Height = 1;
			this.padding.Dock = DockStyle.Top;

			this.caption = new PaneCaption();
			this.caption.Dock = DockStyle.Top;
			this.caption.ForeColor = SystemColors.InactiveCaptionText;
			this.caption.BackColor = SystemColors.InactiveCaption;
		}

		#endregion

		private PaneCaption caption;
		private Label padding;
		private Control content;
		private IWindow window;

		public event CancelEventHandler Closing;

		public PaneWindow()
		{
			this.Initialize();
		}

		public IWindow Window
		{
			get
			{
				return this.window;
			}
			set
			{
				// Remove any events associated with the window beforehand
				if (this.Window != null)
				{
					// Unhook the previous window first so that its later Closed event no longer
					// closes this pane.
					IWindow2 window = this.Window as IWindow2;
					if (window != null)
						window.Closed -= new EventHandler(this.window2_Closed);
				}

				this.window = value;
				this.caption.Text = string.Empty;
				this.content = null;

				if (this.window != null)
				{
					this.caption.Text = this.window.Caption;

					IWindow2 iwindow2 = this.window as IWindow2;
					// A plain IWindow always gets a visible caption; only IWindow2 can hide it
					// through ShowCaption.
					this.caption.Visible = iwindow2 == null ? true : iwindow2.ShowCaption;

					// window2 closed event
					if (iwindow2 != null)
						iwindow2.Closed += new EventHandler(this.window2_Closed);

					if (this.window.Content != null)
						this.content = this.window.Content;
				}

				this.Populate();
			}
		}
		private void window2_Closed(object sender, EventArgs e)
		{
			this.Close();
		}

		public void Close()
		{
			// A fresh CancelEventArgs is passed and its Cancel flag is not read afterward, so
			// handlers decide what closing does.
			this.OnClosing(new CancelEventArgs());
		}

		protected virtual void OnClosing(CancelEventArgs e)
		{
			if (this.Closing != null)
				this.Closing(this, e);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			// Setting the caption colors also recolors its label and button through PaneCaption's
			// color-change overrides.
			this.caption.ForeColor = SystemColors.ActiveCaptionText;
			this.caption.BackColor = SystemColors.ActiveCaption;
			this.caption.Invalidate();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);

			this.caption.ForeColor = SystemColors.InactiveCaptionText;
			this.caption.BackColor = SystemColors.InactiveCaption;
			this.caption.Invalidate();
		}

		private void Populate()
		{
			this.Controls.Clear();

			if (this.content != null)
			{
				// Content that isn't docked is made to fill the space under the caption; an
				// existing dock style is kept.
				if (this.content.Dock == DockStyle.None)
					this.content.Dock = DockStyle.Fill;

				// The order matters because WinForms docks from the end of the collection
				// backward: the caption takes the top edge first, the padding goes below it, and
				// the content fills what remains.
				this.Controls.AddRange(new Control[]
					{
						this.content,
						this.padding,
						this.caption,
					});
			}
			else
			{
				this.Controls.AddRange(new Control[]
					{
						this.padding,
						this.caption,
					});
			}
		}

		internal class PaneCaption : Control
		{
			private CloseButton closeButton;
			private Label titleLabel;

			public PaneCaption()
			{
				this.TabStop = false;

				this.titleLabel = new Label();
				this.titleLabel.FlatStyle = FlatStyle.System;
				this.Controls.Add(this.titleLabel);

				this.closeButton = new CloseButton();
				this.closeButton.Click += new EventHandler(this.CloseButton_Click);
				this.Controls.Add(this.closeButton);

				// OnFontChanged replaces this height with one derived from the font.
				this.Height = SystemInformation.ToolWindowCaptionHeight;
			}

			protected override void OnSizeChanged(EventArgs e)
			{
				this.UpdateSize();
				base.OnSizeChanged(e);
			}

			protected override void OnTextChanged(EventArgs e)
			{
				this.titleLabel.Text = this.Text;
				this.UpdateSize();
				base.OnTextChanged(e);
			}

			protected override void OnFontChanged(EventArgs e)
			{
				// For example, a font height of 14 gives (int)(14 * 1.28572) = 18.
				this.Height = (int)(this.Font.Height * 1.28572f);
				this.UpdateSize();
				base.OnFontChanged(e);
			}

			protected override void OnBackColorChanged(EventArgs e)
			{
				this.titleLabel.BackColor = this.BackColor;
				this.closeButton.BackColor = this.BackColor;
				base.OnBackColorChanged(e);
			}

			protected override void OnForeColorChanged(EventArgs e)
			{
				this.titleLabel.ForeColor = this.ForeColor;
				this.closeButton.ForeColor = this.ForeColor;
				base.OnForeColorChanged(e);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);

				// grab focus from the content if we're clicked
				if (this.Parent != null)
					this.Parent.Focus();
			}

			private void CloseButton_Click(object sender, EventArgs e)
			{
				if (this.Parent != null)
				{
					// The caption assumes its parent is a PaneWindow; any other parent makes this
					// cast throw InvalidCastException.
					PaneWindow parent = (PaneWindow) this.Parent;
					parent.Close();
				}
			}

			private void UpdateSize()
			{
				// The button is a square of 70% of the caption height, centered vertically and
				// inset from the right edge. For Height 18: buttonSize 12, buttonPadding 3, Top 3,
				// Left Width-15. A label font height of 13 gives Top 2 and Left (int)(5*0.8) = 4.
				int buttonSize = (int)(this.Height * 0.7f);
				int buttonPadding = (this.Height - buttonSize) / 2;
				this.closeButton.Left = this.Width - buttonSize - buttonPadding;
				this.closeButton.Top = this.Height - buttonSize - buttonPadding;
				this.closeButton.Width = buttonSize;
				this.closeButton.Height = buttonSize;

				int labelSize = this.titleLabel.Font.Height;
				this.titleLabel.Top = (this.Height - labelSize) / 2;
				this.titleLabel.Left = (int)((this.Height - labelSize) * 0.8);
				this.titleLabel.Size = new Size(this.titleLabel.PreferredWidth, this.titleLabel.PreferredHeight);

				// if we can't fit the title on the screen, fix it to the left
				if (this.titleLabel.Left < 0)
					this.titleLabel.Left = 2;
			}
		}

		private class CloseButton : Control
		{
			private bool hover;
			private bool pressed;

			public CloseButton()
			{
				this.TabStop = false;
				this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
				this.SetStyle(ControlStyles.StandardDoubleClick, false);
				// Not selectable, so clicking the button doesn't take focus from the content.
				this.SetStyle(ControlStyles.Selectable, false);
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				this.hover = true;
				this.Invalidate();
				base.OnMouseEnter(e);
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				this.hover = false;
				this.Invalidate();
				base.OnMouseLeave(e);
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				// Hover is recomputed on every move because a pressed button keeps receiving moves
				// after the pointer leaves it.
				bool hover = this.ClientRectangle.Contains(new Point(e.X, e.Y));
				if (hover != this.hover)
				{
					this.hover = hover;
					this.Invalidate();
				}
				base.OnMouseMove(e);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left)
				{
					this.pressed = true;
					this.Invalidate();
				}

				base.OnMouseDown(e);
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left)
				{
					this.pressed = false;
					this.Invalidate();
				}

				base.OnMouseUp(e);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

				Color color = this.ForeColor;
				// An unpressed button draws at half opacity (alpha 128); only a left-button press
				// draws at full ForeColor.
				if (!this.pressed)
					color = Color.FromArgb(128, color);

				Pen pen = new Pen(color, 1.0f);

				// The cross spans half the height, offset by the remaining margin. For a 12x12
				// button: inset 6, inset2 3, l = t = 3, r = b = 8.
				int inset = (int)(this.Height * 0.5f);
				int inset2 = (this.Height - inset) / 2;

				int l = this.Width - inset - inset2;
				int t = this.Height - inset - inset2;
				int r = (l + inset - 1);
				int b = (t + inset - 1);

				e.Graphics.DrawLine(pen, new Point(l, t), new Point(b, r));
				e.Graphics.DrawLine(pen, new Point(b, l), new Point(t, r));

				if (this.Enabled && this.hover)
				{
					// Right - 1 and Bottom - 1 keep the one-pixel border inside the client area.
					Rectangle rect = new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top, this.ClientRectangle.Right - 1, this.ClientRectangle.Bottom - 1);
					e.Graphics.DrawRectangle(pen, rect);
				}

				pen.Dispose();
			}
		}
	}
}
