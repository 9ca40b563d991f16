/*
 * A borderless-capable owner-drawn button that can act as a push button, check box, radio button,
 * drop-down menu button or split button with a menu part. Mouse, Space-key and mnemonic input
 * update a set of private flags (hover, hover over the menu part, pressing, depressed, keyboard
 * pressing), and each change forces a repaint. OnPaint reads those flags plus Checked to pick a
 * 3D, borderless or flat look. It then lays out image, text and arrow using the same
 * GetContentSize measurement that drives GetPreferredSize and GetMenuArea.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
	public class FlatButton : Control, IButtonControl
	{
		/// <summary>
		/// Drawn in the Marlett symbol font held in _symbolFont as the drop-down arrow glyph.
		/// </summary>
		private static readonly string DownArrowString = "6";
		private Size _imageSize = new Size(16, 16);
		private Font _symbolFont;
		private Image _image;
		private bool _raisedStyle;
		private bool _borderless;
		private ButtonType _buttonType;
		private ContextMenuStrip _dropDownMenu;
		private bool _mouseOver;
		private bool _mouseOverMenu;
		private bool _keyboardPressing;
		private bool _pressing;
		private bool _depressed;
		private CheckState _checkState;
		private IContainer components;

		/// <summary>
		/// Calling OnFontChanged here creates the initial _symbolFont, which measuring and painting
		/// need before any real font change.
		/// </summary>
		public FlatButton()
		{
			InitializeComponent();
			DoubleBuffered = true;

			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			OnFontChanged(EventArgs.Empty);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			var oldSymbolFont = _symbolFont;
			// The symbol font tracks the control font's point size. The old font is disposed only
			// after the new one is assigned, so no paint sees a disposed font.
			_symbolFont = new Font("Marlett", Font.SizeInPoints);
			oldSymbolFont?.Dispose();
		}

		public Image Image
		{
			get => _image;
			set
			{
				if (_image != value)
				{
					_image = value;
					OnChanged();
				}
			}
		}

		public bool RaisedStyle
		{
			get => _raisedStyle;
			set
			{
				if (_raisedStyle != value)
				{
					_raisedStyle = value;
					OnChanged();
				}
			}
		}

		public bool Borderless
		{
			get => _borderless;
			set
			{
				if (_borderless != value)
				{
					_borderless = value;
					OnChanged();
				}
			}
		}

		protected override bool ProcessMnemonic(char charCode)
		{
			// A matching mnemonic replays a full left click: down, click, up. OnMouseDown treats
			// location (0, 0) as the pointer.
			if (IsMnemonic(charCode, Text))
			{
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
				OnClick(EventArgs.Empty);
				OnMouseUp(new MouseEventArgs(MouseButtons.None, 1, 0, 0, 0));
				return true;
			}
			return base.ProcessMnemonic(charCode);
		}

		public ButtonType ButtonType
		{
			get => _buttonType;
			set
			{
				if (_buttonType != value)
				{
					_buttonType = value;
					OnChanged();
				}
			}
		}

		public ContextMenuStrip DropDownMenu
		{
			get => _dropDownMenu;
			set
			{
				if (_dropDownMenu != value)
				{
					_dropDownMenu = value;
					OnChanged();
				}
			}
		}

		public Size ImageSize
		{
			get => _imageSize;
			set
			{
				if (_imageSize != value)
				{
					_imageSize = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Property setters call this only when the value actually changes. Refresh repaints
		/// synchronously rather than just invalidating.
		/// </summary>
		protected virtual void OnChanged()
		{
			Refresh();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			OnChanged();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// KeyData equals Keys.Space only with no modifier keys, so Shift+Space and similar are
			// not treated as a press.
			if (e.KeyData == Keys.Space)
			{
				_keyboardPressing = true;
				Invalidate();
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (e.KeyData == Keys.Space)
			{
				// The click fires on key release, before the pressed look is cleared.
				OnClick(EventArgs.Empty);
				_keyboardPressing = false;
				Invalidate();
				e.Handled = true;
			}
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Returns the part of the control that opens the menu: the whole client area for
		/// DropDownMenu, a right-hand strip for ButtonAndDropDown, and Rectangle.Empty otherwise.
		/// Because the result is empty for other types, _mouseOverMenu stays false for them.
		/// </summary>
		protected Rectangle GetMenuArea()
		{
			if (ButtonType == ButtonType.DropDownMenu)
			{
				return ClientRectangle;
			}
			if (ButtonType == ButtonType.ButtonAndDropDown)
			{
				using (var g = CreateGraphics())
				{
					var contentSize = GetContentSize(g, out _, out _, out var arrowSize);
					var centredRectangle = ClientRectangle.CentredRectangle(contentSize);
					// Despite its name, this is the strip's left edge: the right edge of the
					// centred content, minus the arrow width and a DPI-scaled 3, plus 1. The strip
					// then runs to the control's right edge.
					var top = centredRectangle.Right - arrowSize.Width - 3.ScaleForDpi() + 1;
					var rectangle = ClientRectangle;
					var top1 = rectangle.Top;
					rectangle = ClientRectangle;
					var right = rectangle.Right;
					rectangle = ClientRectangle;
					var bottom = rectangle.Bottom;
					return Rectangle.FromLTRB(top, top1, right, bottom);
				}
			}
			return Rectangle.Empty;
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			_mouseOver = true;
			Refresh();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			_mouseOver = false;
			// Hover over the menu part is cleared together with general hover, so the arrow is not
			// drawn as hovered after the pointer leaves.
			_mouseOverMenu = false;
			Refresh();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Runs the hit test first. With _pressing still false, this records whether the press
			// started over the menu part, and the split-button check below depends on that.
			OnMouseMove(e);
			if (!_pressing)
			{
				_pressing = true;
				_depressed = true;
			}
			Refresh();
			base.OnMouseDown(e);
			// A DropDownMenu button opens its menu on any press. A split button opens it only when
			// the press landed on the menu strip.
			if (_buttonType == ButtonType.DropDownMenu)
			{
				ShowDropDownMenu();
			}
			if (_buttonType == ButtonType.ButtonAndDropDown && _mouseOverMenu)
			{
				ShowDropDownMenu();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_pressing = false;
			_depressed = false;
			Refresh();
			base.OnMouseUp(e);
		}

		protected override void OnClick(EventArgs e)
		{
			// Toggling uses Checked, so an Indeterminate check box becomes Unchecked. A radio
			// button only ever turns itself on here.
			if (_buttonType == ButtonType.CheckBox)
			{
				Checked = !Checked;
			}
			else if (_buttonType == ButtonType.RadioButton)
			{
				Checked = true;
			}
			base.OnClick(e);
		}

		protected void ShowDropDownMenu()
		{
			if (DropDownMenu != null)
			{
				// The menu opens at the control's bottom-left corner. It does nothing when no menu
				// is assigned.
				DropDownMenu.Show(this, new Point(ClientRectangle.Left, ClientRectangle.Bottom));
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// While a press is held, _depressed follows whether the pointer is still inside the
			// control. For a split button pressed on its button part, the menu strip counts as
			// outside. Without a press, only the menu-hover flag is updated.
			if (_pressing)
			{
				if (ButtonType == ButtonType.ButtonAndDropDown && !_mouseOverMenu)
				{
					_depressed = ClientRectangle.Contains(e.Location) && !GetMenuArea().Contains(e.Location);
				}
				else
				{
					_depressed = ClientRectangle.Contains(e.Location);
				}
			}
			else
			{
				_mouseOverMenu = GetMenuArea().Contains(e.Location);
			}
			Refresh();
			base.OnMouseMove(e);
		}

		public bool HaveImage => _image != null;

		public bool HaveText => !string.IsNullOrEmpty(Text);

		public bool HaveArrow => ButtonType == ButtonType.DropDownMenu || ButtonType == ButtonType.ButtonAndDropDown;

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get => base.AutoSize;
			set => base.AutoSize = value;
		}
	
		/// <summary>
		/// Borderless buttons are sized to their content alone. Others add a DPI-scaled
		/// PaddingEx(6, 4) when there is text, or PaddingEx(3) when there is none.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			using (var g = CreateGraphics())
			{
				var contentSize = GetContentSize(g);
				if (Borderless)
				{
					return contentSize;
				}
				return contentSize + (HaveText ? new PaddingEx(6, 4) : new PaddingEx(3)).ScaleForDpi();
			}
		}

		protected Size GetContentSize(Graphics g)
		{
			return GetContentSize(g, out _, out _, out _);
		}

		/// <summary>
		/// Each of the three parts is Size.Empty when absent. The image uses ImageSize scaled for
		/// DPI, not the bitmap's own size. Text and arrow are measured without drawing, and the
		/// arrow is trimmed by a scaled PaddingEx(0, 0, 3, 0). The parts are combined side by side
		/// through AddHorizontally.
		/// </summary>
		protected Size GetContentSize(Graphics g, out Size imageSize, out Size textSize, out Size arrowSize)
		{
			if (g == null)
			{
				throw new ArgumentNullException(nameof(g));
			}
			var flags = TextFormatFlags.NoPadding;
			imageSize = HaveImage ? _imageSize.ScaleForDpi() : Size.Empty;
			textSize = HaveText ? TextDrawingUtils.DrawAndMeasure(g, false, Text, Font, default(Point), default(Color), flags): Size.Empty;
			arrowSize = HaveArrow ? TextDrawingUtils.DrawAndMeasure(g, false, DownArrowString, _symbolFont, default(Point), default(Color), flags) - new PaddingEx(0, 0, 3, 0).ScaleForDpi(): Size.Empty;
			return 6.ScaleForDpi().AddHorizontally(new[]
			{
				imageSize,
				textSize,
				arrowSize
			});
		}

		/// <summary>
		/// Uses themed rendering when available. In classic mode, Hot and every state other than
		/// Pressed or Disabled fall back to the Normal look.
		/// </summary>
		protected static void Draw3dButton(Graphics g, Rectangle bounds, PushButtonState state)
		{
			if (Application.RenderWithVisualStyles && VisualStyleRenderer.IsSupported)
			{
				ButtonRenderer.DrawButton(g, bounds, state);
				return;
			}

			switch (state)
			{
				case PushButtonState.Pressed:
					ControlPaint.DrawButton(g, bounds, ButtonState.Pushed);
					return;
				
				case PushButtonState.Disabled:
					ControlPaint.DrawButton(g, bounds, ButtonState.Inactive);
					return;
				
				default:
					ControlPaint.DrawButton(g, bounds, ButtonState.Normal);
					return;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var backgroundAdjustment = new Size();
			// Shrunk by one pixel because DrawRectangle draws on its right and bottom coordinates.
			// This keeps the outline inside the control.
			var rectangle = new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
			ImageAttributes imageAttributes = null;
			var menuWidth = GetMenuArea().Width;
			var hasDropDown = false;
			if (ButtonType == ButtonType.ButtonAndDropDown)
			{
				hasDropDown = true;
			}

			if (RaisedStyle)
			{
				// In raised style a checked button always uses the pressed 3D look. Pressing it
				// only shifts the content.
				if (Checked)
				{
					if (_depressed || _keyboardPressing)
					{
						backgroundAdjustment = new Size(1, 1).ScaleForDpi();
					}
					Draw3dButton(e.Graphics, ClientRectangle, PushButtonState.Pressed);
				}
				else if (_pressing || _keyboardPressing)
				{
					if (_depressed || _keyboardPressing)
					{
						backgroundAdjustment = new Size(1, 1).ScaleForDpi();
						Draw3dButton(e.Graphics, ClientRectangle, PushButtonState.Pressed);
					}
					else
					{
						Draw3dButton(e.Graphics, ClientRectangle, PushButtonState.Hot);
					}
				}
				else if (_mouseOver)
				{
					Draw3dButton(e.Graphics, ClientRectangle, PushButtonState.Hot);
				}
				else
				{
					Draw3dButton(e.Graphics, ClientRectangle, PushButtonState.Normal);
				}
			}
			else if (Borderless)
			{
				// Borderless buttons draw no background. Pressing, hovering, checking or focus
				// show only as tinted image attributes.
				if (_depressed || _keyboardPressing)
				{
					imageAttributes = ImageUtils.DepressedImageAttributes;
				}
				else if (_mouseOver || Checked || Focused)
				{
					imageAttributes = ImageUtils.HotImageAttributes;
				}
			}
			else if (_pressing || _keyboardPressing)
			{
				if (_depressed || _keyboardPressing)
				{
					backgroundAdjustment = new Size(1, 1).ScaleForDpi();
					// Fill is limited to the clip rectangle. The separator line marks the split
					// button's menu strip, whose width comes from GetMenuArea.
					e.Graphics.FillRectangle(SystemBrushes.ButtonShadow, Rectangle.Intersect(e.ClipRectangle, rectangle));
					e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, rectangle);
					if (hasDropDown)
					{
						e.Graphics.DrawLine(SystemPens.ControlDarkDark, rectangle.Right - menuWidth, rectangle.Top, rectangle.Right - menuWidth, rectangle.Bottom);
					}
				}
				else
				{
					// Pressed but dragged outside: shows the plain face with a shadow outline
					// instead of the sunken look.
					e.Graphics.FillRectangle(SystemBrushes.ButtonFace, Rectangle.Intersect(e.ClipRectangle, rectangle));
					e.Graphics.DrawRectangle(SystemPens.ButtonShadow, rectangle);
					if (hasDropDown)
					{
						e.Graphics.DrawLine(SystemPens.ButtonShadow, rectangle.Right - menuWidth, rectangle.Top, rectangle.Right - menuWidth, rectangle.Bottom);
					}
				}
			}
			else if (_mouseOver || Checked || Focused)
			{
				// Hover, checked and focused states share a fill that blends ButtonHighlight
				// toward ButtonFace by 0.7.
				using (Brush brush = new SolidBrush(SystemColors.ButtonHighlight.InterpolateColours(SystemColors.ButtonFace, 0.7f)))
				{
					e.Graphics.FillRectangle(brush, Rectangle.Intersect(e.ClipRectangle, rectangle));
				}
				e.Graphics.DrawRectangle(SystemPens.ButtonShadow, rectangle);
				if (hasDropDown)
				{
					e.Graphics.DrawLine(SystemPens.ButtonShadow, rectangle.Right - menuWidth, rectangle.Top, rectangle.Right - menuWidth, rectangle.Bottom);
				}
			}
			
			e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
			var flags = TextFormatFlags.NoPadding;

			var contentSize = GetContentSize(e.Graphics, out var imageSize, out var textSize, out var arrowSize);
			var centredRectangle = ClientRectangle.CentredRectangle(contentSize);
			
			// When sunken, all content shifts by a scaled (1, 1) pixel to look pushed in.
			centredRectangle.Offset(backgroundAdjustment.Width, backgroundAdjustment.Height);

			if (HaveImage)
			{
				var rectangle3 = centredRectangle.CentredRectangle(imageSize, System.Drawing.ContentAlignment.MiddleLeft);

				// The disabled tint replaces any hover or pressed attributes chosen above.
				if (!Enabled)
				{
					imageAttributes = ImageUtils.DisabledImageAttributes;
				}

				e.Graphics.DrawImage(_image, rectangle3, 0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel, imageAttributes);
			}
			
			if (HaveArrow)
			{
				var rectangle4 = centredRectangle;
				// The shift is undone for the arrow unless the pointer is over the menu part. This
				// way, pressing a split button's main part leaves the arrow unmoved.
				if (!_mouseOverMenu)
				{
					rectangle4.Offset(-backgroundAdjustment.Width, -backgroundAdjustment.Height);
				}
				TextDrawingUtils.DrawAndMeasure(e.Graphics, true, DownArrowString, _symbolFont, rectangle4.CentredRectangle(arrowSize, System.Drawing.ContentAlignment.MiddleRight), Enabled ? ForeColor : SystemColors.GrayText, flags);
				// Removes the arrow and a scaled 6-pixel gap from the content box, so the text is
				// right-aligned just left of the arrow.
				centredRectangle = new Rectangle(centredRectangle.X, centredRectangle.Y, centredRectangle.Width - arrowSize.Width - 6.ScaleForDpi(), centredRectangle.Height);
			}
	
			if (HaveText)
			{
				TextDrawingUtils.DrawAndMeasure(e.Graphics, true, Text, Font, centredRectangle.CentredRectangle(textSize, System.Drawing.ContentAlignment.MiddleRight), Enabled ? ForeColor : SystemColors.GrayText, flags);
			}
			base.OnPaint(e);
		}

		public CheckState CheckState
		{
			get => _checkState;
			set
			{
				if (_checkState != value)
				{
					// Setting a radio button to any non-Unchecked state first unchecks every
					// sibling FlatButton of RadioButton type in the same parent. Those calls pass
					// Unchecked, so they do not cascade further. Buttons of other types and other
					// controls are left alone.
					if (_buttonType == ButtonType.RadioButton && value != 0 && Parent != null)
					{
						foreach (Control other in Parent.Controls)
						{
							if (other != this && other is FlatButton {ButtonType: ButtonType.RadioButton} radioButton)
							{
								radioButton.CheckState = CheckState.Unchecked;
							}
						}
					}
					_checkState = value;
					// The event fires after the new state is stored, so handlers read the updated
					// value.
					OnCheckStateChanged();
					OnChanged();
				}
			}
		}

		public bool Checked
		{
			// Indeterminate counts as checked.
			get => CheckState != 0;
			set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
		}

		public event EventHandler CheckStateChanged;

		protected virtual void OnCheckStateChanged()
		{
			var checkStateChanged = CheckStateChanged;
			checkStateChanged?.Invoke(this, EventArgs.Empty);
		}

		// ReSharper disable once InconsistentNaming
		DialogResult IButtonControl.DialogResult
		{
			// This button never closes a dialog. Any assigned DialogResult is discarded.
			get => DialogResult.None;
			set { }
		}

		// ReSharper disable once InconsistentNaming
		void IButtonControl.NotifyDefault(bool value)
		{
		}

		// ReSharper disable once InconsistentNaming
		void IButtonControl.PerformClick()
		{
			// Same simulated down, click and up sequence as a mnemonic.
			OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
			OnClick(EventArgs.Empty);
			OnMouseUp(new MouseEventArgs(MouseButtons.None, 1, 0, 0, 0));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The symbol font is created by this control, so it is disposed and cleared here.
			if (disposing && _symbolFont != null)
			{
				_symbolFont.Dispose();
				_symbolFont = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
