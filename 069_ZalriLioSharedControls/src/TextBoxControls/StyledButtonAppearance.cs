/*
 * Holds one visual state of a styled button: colours, font, border and a visual-style choice. Each
 * property setter raises AppearanceChanged so owners can repaint. DoPaint first fills the bounds
 * with BackColor. When the system supports visual styles, it maps VisualStyle to a themed
 * push-button or toolbar element; otherwise it maps it to a classic ButtonState. If neither
 * mapping gives a result, CustomPaint draws just a border chosen by BorderStyle and BorderWidth.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	/// <summary>
	/// Describes how a styled button should appear (color, font, and how it should appear)
	/// </summary>
	public class StyledButtonAppearance
	{
		public event EventHandler AppearanceChanged;

		/// <summary>
		/// Raised on every set, even when the new value equals the old one. The sender is this
		/// appearance.
		/// </summary>
		private void FireAppearanceChanged()
		{
			if (AppearanceChanged != null)
			{
				AppearanceChanged(this, EventArgs.Empty);
			}
		}

		#region Properties

		/// <summary>
		/// When false, StyledButton paints with its Normal appearance instead of this one.
		/// </summary>
		private bool m_ApplyAppearance = true;
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool ApplyAppearance
		{
			get { return m_ApplyAppearance; }
			set
			{
				m_ApplyAppearance = value;
				FireAppearanceChanged();
			}
		}

		private Color m_BackColor = SystemColors.Control;
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Control")]
		public Color BackColor
		{
			get { return m_BackColor; }
			set
			{
				m_BackColor = value;
				FireAppearanceChanged();
			}
		}

		private Color m_ForeColor = SystemColors.ControlText;
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "ControlText")]
		public Color ForeColor
		{
			get { return m_ForeColor; }
			set
			{
				m_ForeColor = value;
				FireAppearanceChanged();
			}
		}

		private Font m_Font = new Font("Tahoma", 8.25f);
		[Category("Appearance")]
		[DefaultValue(typeof(Font), "Tahoma, 8.25pt")]
		public Font Font
		{
			get { return m_Font; }
			set
			{
				m_Font = value;
				FireAppearanceChanged();
			}
		}

		private Color m_BorderColor = SystemColors.ControlText;
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "ControlText")]
		public Color BorderColor
		{
			get { return m_BorderColor; }
			set
			{
				m_BorderColor = value;
				FireAppearanceChanged();
			}
		}

		/// <summary>
		/// Zero or less skips the custom border. StyledButton treats a negative width as zero when
		/// placing content.
		/// </summary>
		private int m_BorderWidth = 1;
		[Category("Appearance")]
		[DefaultValue(1)]
		public int BorderWidth
		{
			get { return m_BorderWidth; }
			set
			{
				m_BorderWidth = value;
				FireAppearanceChanged();
			}
		}

		private StyledButtonBorderStyle m_BorderStyle = StyledButtonBorderStyle.Solid;
		[Category("Appearance")]
		[DefaultValue(StyledButtonBorderStyle.Solid)]
		public StyledButtonBorderStyle BorderStyle
		{
			get { return m_BorderStyle; }
			set
			{
				m_BorderStyle = value;
				FireAppearanceChanged();
			}
		}
		private StyledButtonVisualStyle m_VisualStyle = StyledButtonVisualStyle.Normal;
		[Category("Appearance")]
		[DefaultValue(StyledButtonVisualStyle.Normal)]
		public StyledButtonVisualStyle VisualStyle
		{
			get { return m_VisualStyle; }
			set
			{
				m_VisualStyle = value;
				FireAppearanceChanged();
			}
		}

		#endregion Properties

		public void DoPaint(PaintEventArgs e, Rectangle bounds)
		{
			// Do the background fill

			using (Brush fillBackground = new SolidBrush(m_BackColor))
			{
				e.Graphics.FillRectangle(fillBackground, bounds);
			}

			if (VisualStyleRenderer.IsSupported)
			{
				VisualStyleElement element = null;

				// A VisualStyle value with no case leaves element null and goes to CustomPaint.
				switch (m_VisualStyle)
				{
					case StyledButtonVisualStyle.Normal:
						element = VisualStyleElement.Button.PushButton.Normal;
						break;
					case StyledButtonVisualStyle.Default:
						element = VisualStyleElement.Button.PushButton.Default;
						break;
					case StyledButtonVisualStyle.Disabled:
						element = VisualStyleElement.Button.PushButton.Disabled;
						break;
					case StyledButtonVisualStyle.Hot:
						element = VisualStyleElement.Button.PushButton.Hot;
						break;
					case StyledButtonVisualStyle.Pressed:
						element = VisualStyleElement.Button.PushButton.Pressed;
						break;
					case StyledButtonVisualStyle.ToolbarChecked:
						element = VisualStyleElement.ToolBar.Button.Checked;
						break;
					case StyledButtonVisualStyle.ToolbarDisabled:
						element = VisualStyleElement.ToolBar.Button.Disabled;
						break;
					case StyledButtonVisualStyle.ToolbarHot:
						element = VisualStyleElement.ToolBar.Button.Hot;
						break;
					case StyledButtonVisualStyle.ToolbarHotChecked:
						element = VisualStyleElement.ToolBar.Button.HotChecked;
						break;
					case StyledButtonVisualStyle.ToolbarNormal:
						element = VisualStyleElement.ToolBar.Button.Normal;
						break;
					case StyledButtonVisualStyle.ToolbarPressed:
						element = VisualStyleElement.ToolBar.Button.Pressed;
						break;
				}

				if (element != null)
				{
					// A new renderer is built on each paint for the chosen element.
					VisualStyleRenderer renderer = new VisualStyleRenderer(element);
					renderer.DrawBackground(e.Graphics, bounds);
				}
				else
				{
					// custom painting defined.
					CustomPaint(e, bounds);
				}
			}
			else
			{
				// If visual styles are not supported, try to draw the button using the old
				// GDI api. If this fails, do custom painting.

				ButtonState state = ButtonState.Flat;

				switch (m_VisualStyle)
				{
					case StyledButtonVisualStyle.Normal:
						// In classic mode Default and Hot draw the same as Normal.
						state = ButtonState.Normal;
						break;
					case StyledButtonVisualStyle.Default:
						state = ButtonState.Normal;
						break;
					case StyledButtonVisualStyle.Disabled:
						state = ButtonState.Inactive;
						break;
					case StyledButtonVisualStyle.Hot:
						state = ButtonState.Normal;
						break;
					case StyledButtonVisualStyle.Pressed:
						state = ButtonState.Pushed;
						break;
					case StyledButtonVisualStyle.ToolbarChecked:
						state = ButtonState.Pushed;
						break;
					case StyledButtonVisualStyle.ToolbarHot:
						state = ButtonState.Normal;
						break;
					case StyledButtonVisualStyle.ToolbarHotChecked:
						state = ButtonState.Pushed;
						break;
					case StyledButtonVisualStyle.ToolbarPressed:
						state = ButtonState.Pushed;
						break;
				}

				if (state != ButtonState.Flat)
				{
					ControlPaint.DrawButton(e.Graphics, bounds, state);
				}
				else
				{
					// custom painting defined.
					CustomPaint(e, bounds);
				}
			}

		}

		private void CustomPaint(PaintEventArgs e, Rectangle bounds)
		{
			// First, do the border
			DrawBorder(e, bounds);
		}

		private void DrawBorder(PaintEventArgs e, Rectangle bounds)
		{
			if (m_BorderWidth <= 0) return;

			switch (m_BorderStyle)
			{
				case StyledButtonBorderStyle.Solid:

					// A one-pixel pen in DrawRectangle covers Width+1 by Height+1 pixels.
					// Shrinking by one keeps the right and bottom edges inside bounds: 80x24
					// becomes 79x23.
					if (m_BorderWidth == 1)
					{
						bounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);
					}

					using (Pen borderPen = new Pen(m_BorderColor, m_BorderWidth))
					{
						// Inset keeps wider pens inside bounds rather than centred on the edge.
						borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
						e.Graphics.DrawRectangle(borderPen, bounds);
					}

					break;

				case StyledButtonBorderStyle.Raised:

					// Any width above 1 gives the full two-line raised border, and width 1 gives
					// only the outer line. The exact width is not used beyond that.
					if (m_BorderWidth > 1)
					{
						ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.Raised);
					}
					else
					{
						ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.RaisedOuter);
					}

					break;

				case StyledButtonBorderStyle.Sunken:

					if (m_BorderWidth > 1)
					{
						ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.Sunken);
					}
					else
					{
						ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.SunkenOuter);
					}

					break;
			}
		}
	}
}
