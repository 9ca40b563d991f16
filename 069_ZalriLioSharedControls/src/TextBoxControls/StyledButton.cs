/*
 * A WinForms Button that draws itself from a set of per-state appearances. Mouse overrides keep
 * hover and pressed flags. OnPaint combines those flags with Enabled, IsDefault, the check state
 * and the button style to pick one StyledButtonAppearance. That appearance fills the background
 * and frame, and then the image and text are centred inside the border. Any AppearanceChanged from
 * the set only invalidates the button. With the Check style, a completed press flips Checked and
 * raises CheckedChanged.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	internal class StyledButton : Button
	{
		#region Variables

		/// <summary>
		/// Set on mouse enter only while enabled, and cleared on mouse leave.
		/// </summary>
		private bool m_Hot;
		/// <summary>
		/// Set on mouse down while enabled and cleared on mouse up. In OnPaint it outranks hover
		/// and checked.
		/// </summary>
		private bool m_Pressed;
		private bool m_DrawFocus;
		private bool m_Checked;
		private StyledButtonButtonStyle m_ButtonStyle;
		/// <summary>
		/// Created up front so there is a set to draw from. OnPaint reads it with no null test, so
		/// it must be non-null whenever the button paints.
		/// </summary>
		private StyledButtonAppearanceSet m_Appearance = new StyledButtonAppearanceSet();
		private bool m_EnabledAffectsAppearance = true;

		#endregion // Variables

		#region Properties

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(StyledButtonAppearanceSetConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		public StyledButtonAppearanceSet Appearance
		{
			get { return m_Appearance; }
			set
			{
				// The handler is detached from the old set first, so later edits to that set no
				// longer repaint this button.
				if (m_Appearance != null)
				{
					m_Appearance.AppearanceChanged -= new EventHandler(Appearance_AppearanceChanged);
				}
				m_Appearance = value;
				if (m_Appearance != null)
				{
					m_Appearance.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
				}
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		public bool DrawFocus
		{
			get { return m_DrawFocus; }
			set
			{
				m_DrawFocus = value;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		public bool EnabledAffectsAppearance
		{
			get { return m_EnabledAffectsAppearance; }
			set { m_EnabledAffectsAppearance = value; }
		}

		[Category("Appearance")]
		public bool Checked
		{
			get { return m_Checked; }
			set
			{
				// Assigning here repaints but does not raise CheckedChanged. Only the toggle in
				// OnMouseUp raises it.
				m_Checked = value;
				this.Invalidate();
			}
		}

		[Category("Behaviour")]
		public StyledButtonButtonStyle ButtonStyle
		{
			get { return m_ButtonStyle; }
			// There is no Invalidate here, so a new style shows only on the next repaint.
			set { m_ButtonStyle = value; }
		}

		#endregion // Properties

		#region Custom Events

		public event System.EventHandler CheckedChanged;

		#endregion // Events

		#region Constructor


		public StyledButton()
		{
			this.DoubleBuffered = true;
			// Subscribed to the set created here; assigning a new set through the Appearance
			// property moves this handler to the new set.
			m_Appearance.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
		}


		#endregion // Constructor

		#region Event handlers

		private void Appearance_AppearanceChanged(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		#endregion // Event handlers

		#region Methods

		protected override void OnMouseEnter(EventArgs e)
		{
			if (this.Enabled)
			{
				m_Hot = true;
				this.Invalidate();
			}

			base.OnMouseEnter(e);
		}


		protected override void OnMouseLeave(EventArgs e)
		{
			// Cleared whatever Enabled is, so a button disabled while under the pointer still
			// loses its hover look.
			if (m_Hot)
			{
				m_Hot = false;
				this.Invalidate();
			}

			base.OnMouseLeave(e);
		}


		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			if (this.Enabled)
			{
				m_Pressed = true;
				this.Invalidate();
			}
			base.OnMouseDown(mevent);
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			// Only a press that began on this button while enabled is finished here. The release
			// position is not checked, so letting go outside the button still toggles a
			// Check-style button.
			if (m_Pressed)
			{
				m_Pressed = false;

				if (m_ButtonStyle == StyledButtonButtonStyle.Check)
				{
					m_Checked = !m_Checked;

					if (CheckedChanged != null)
					{
						// EventArgs is passed as null, so handlers must not use e.
						CheckedChanged(this, null);
					}
				}
				this.Invalidate();
			}

			base.OnMouseUp(mevent);
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			// Below 4 pixels in either size nothing at all is painted, not even the background.
			if (this.Width < 4 || this.Height < 4)
			{
				// Too small! Skip the painting.
				return;
			}

			if (this.BackgroundImage != null)
			{
				e.Graphics.DrawImage(BackgroundImage,0,0);
			}

			StyledButtonAppearance appearance;

			// Default style priority: disabled, then pressed, then hot, then IsDefault, then
			// normal. The Check style below ignores IsDefault and puts checked (HotChecked when
			// hovered) between pressed and hot.
			if (m_ButtonStyle == StyledButtonButtonStyle.Default)
			{
				if (!this.Enabled)
				{
					appearance = m_Appearance.Disabled;
				}
				else if (m_Pressed)
				{
					appearance = m_Appearance.Pressed;
				}
				else if (m_Hot)
				{
					appearance = m_Appearance.Hot;
				}
				else if (this.IsDefault)
				{
					appearance = m_Appearance.Default;
				}
				else
				{
					appearance = m_Appearance.Normal;
				}
			}
			else
			{
				if (!this.Enabled)
				{
					appearance = m_Appearance.Disabled;
				}
				else if (m_Pressed)
				{
					appearance = m_Appearance.Pressed;
				}
				else if (m_Checked)
				{
					if (m_Hot)
					{
						appearance = m_Appearance.HotChecked;
					}
					else
					{
						appearance = m_Appearance.Checked;
					}
				}
				else if (m_Hot)
				{
					appearance = m_Appearance.Hot;
				}
				else
				{
					appearance = m_Appearance.Normal;
				}
			}

			// An appearance switched off falls back to Normal. Normal is then used even if its own
			// flag is off.
			if (!appearance.ApplyAppearance)
			{
				appearance = m_Appearance.Normal;
			}

			appearance.DoPaint(new PaintEventArgs(e.Graphics, new Rectangle(0, 0, this.Width, this.Height)),
				new Rectangle(0, 0, this.Width, this.Height));

			// A negative border width counts as zero here. Example: for 80x24 with border 2,
			// innerRect is (2,2,76,20).
			int borderWidth = Math.Max(0, appearance.BorderWidth);
			Rectangle innerRect = new Rectangle(borderWidth, borderWidth, this.Width - 2 * borderWidth, this.Height - 2 * borderWidth);

			DrawTextAndImage(e.Graphics, innerRect);

			// Draw the inner rectangle

			Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
			// Unlike innerRect, this uses the raw BorderWidth, doubled and plus one. Example: for
			// 80x24 with border 1, it shrinks by 3 on each side to (3,3,74,18).
			rect.Inflate(-1 - appearance.BorderWidth * 2, -1 - appearance.BorderWidth * 2);

			if (DrawFocus && this.Focused)
			{
				ControlPaint.DrawFocusRectangle(e.Graphics, rect);
			}
		}

		private void DrawTextAndImage(Graphics g, Rectangle innerRect)
		{
			if (Image != null)
			{
				// Measured and later drawn with the control's own Font, not the appearance's Font.
				Size textSize = TextRenderer.MeasureText(g, Text, Font);

				// Image and text are centred as one block. Example: innerRect at left 2 and width
				// 76, a 16-pixel image and 40-pixel text give contentWidth 56, centre 40, image
				// left 12 and text left 28.
				int contentWidth = Image.Width + textSize.Width;
				int contentCenter = innerRect.Left + innerRect.Width / 2;
				int verticalCenter = innerRect.Top + innerRect.Height / 2;
				int contentLeft = contentCenter - contentWidth / 2;
				int imageTop = verticalCenter - Image.Height / 2;

				int textLeft = contentLeft + Image.Width;
				int textTop = verticalCenter - textSize.Height / 2;

				Rectangle imageRect = new Rectangle(contentLeft, imageTop, Image.Width, Image.Height);
				Rectangle textRect = new Rectangle(textLeft, textTop, textSize.Width, textSize.Height);

				// Clipping to innerRect keeps wide content off the border. Save and Restore undo
				// the clip afterwards.
				GraphicsState state = g.Save();
				g.SetClip(innerRect);
				DrawImage(g, imageRect);
				DrawText(g, textRect);
				g.Restore(state);
			}
			else
			{
				DrawText(g, innerRect);
			}
		}

		private void DrawImage(Graphics g, Rectangle imageRect)
		{
			if (Image != null)
			{
				if (this.Enabled)
				{
					g.DrawImage(this.Image, imageRect);
				}
				else
				{
					// Drawn at the image's own size from the rect's corner, greyed against the
					// control's BackColor.
					ControlPaint.DrawImageDisabled(g, Image, imageRect.X, imageRect.Y, BackColor);
				}
			}
		}

		private void DrawText(Graphics g, Rectangle textRectangle)
		{
			if (this.Text.Length > 0)
			{
				if (this.Enabled)
				{
					TextRenderer.DrawText(g, Text, Font, textRectangle, this.ForeColor);
				}
				else
				{
					// Disabled text uses a darkened BackColor instead of ForeColor.
					TextRenderer.DrawText(g, Text, Font, textRectangle, ControlPaint.Dark(BackColor));
				}
			}
		}

		#endregion Methods
	}
}
