/*
 * A group box repainted as a section header: optional wrapped text at the top-left, then an
 * optional image, then an optional interactive help anchor, with a horizontal line filling the
 * rest of the width at half the font height. The help anchor is a child control created on first
 * use and moved into place during every paint. The line pen is either a shared system pen or one
 * the control creates itself, and only the latter is ever disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ColorPropertyTextColor = System.Windows.Forms.VisualStyles.ColorProperty;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
	public class LineDivider : GroupBox
	{
		private readonly Color _textColour;
		private Pen _linePen;
		private bool _ownsLinePen;
		private InteractiveHelpAnchor _helpAnchor;
		private Image _postImage;

		public LineDivider()
		{
			Padding = new Padding(12, 9, 12, 12);
			Dock = DockStyle.Top;
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			// Not selectable, so it never takes focus the way a normal group box might.
			SetStyle(ControlStyles.Selectable, false);
			_textColour = SystemColors.ControlText;
			_linePen = SystemPens.ControlDark;

			if (Application.RenderWithVisualStyles && System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported)
			{
				var element = System.Windows.Forms.VisualStyles.VisualStyleElement.Button.GroupBox.Normal;
				if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(element))
				{
					var renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(element);
					// Text colour comes from the themed group box when that element exists, and
					// otherwise stays ControlText.
					_textColour = renderer.GetColor(ColorPropertyTextColor.TextColor);
				}
			}
		}

		public string HelpFileName
		{
			// Null until a help anchor has been created.
			get => _helpAnchor?.FileName;
			set
			{
				// ReSharper disable once AssignNullToNotNullAttribute
				if (HelpFileName != value)
				{
					// The anchor is created once and added as a child control. Clearing the name
					// hides it and resets its FileName, but keeps the control for reuse.
					if (!string.IsNullOrEmpty(value))
					{
						if (_helpAnchor == null)
						{
							_helpAnchor = new InteractiveHelpAnchor();
							Controls.Add(_helpAnchor);
						}
						_helpAnchor.FileName = value;
						_helpAnchor.Visible = true;
						Refresh();
					}
					else if (_helpAnchor != null)
					{
						_helpAnchor.Visible = false;
						_helpAnchor.FileName = null;
					}
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var g = e.Graphics;
			var flags = TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
			var size = new Size(Width, Height);
			Size contentSize;
			var textColor = Enabled ? _textColour : SystemColors.GrayText;
			var linePen = Enabled ? _linePen : SystemPens.GrayText;
			if (Text.Length > 0)
			{
				// The text is measured against the control's full size with WordBreak, so long
				// text wraps and the line starts after the widest measured line.
				contentSize = TextRenderer.MeasureText(e.Graphics, Text, Font, size, flags);
				var rectangle = new Rectangle(0, 0, contentSize.Width, contentSize.Height);
				TextRenderer.DrawText(e.Graphics, Text, Font, rectangle, textColor, flags);
			}
			else
			{
				contentSize = Size.Empty;
			}
			// The line and image are centred on half the font height. For example, with
			// Font.Height 16 the line is at y = 8, and a 16-pixel-high image gets top max(0, 8 -
			// 17 / 2) = 0.
			var height = Font.Height / 2;
			var imageRight = contentSize.Width;
			if (_postImage != null)
			{
				var iconSize = _postImage.ImageSizeForDpi();
				var iconBounds = new Rectangle(imageRight, Math.Max(0, height - (iconSize.Height + 1) / 2), iconSize.Width, iconSize.Height);

				if (Enabled)
				{
					g.DrawImage(_postImage, iconBounds);
				}
				else
				{
					g.DrawImage(_postImage, iconBounds, 0, 0, _postImage.Width, _postImage.Height, GraphicsUnit.Pixel, ImageAttributeUtils.DisabledImageAttributes);
				}
				// Each element advances imageRight by its width plus a DPI-scaled 3-pixel gap, so
				// the line begins after the last one drawn.
				imageRight += iconBounds.Width + 3.ScaleForDpi();
			}

			if (!string.IsNullOrEmpty(HelpFileName))
			{
				imageRight += 2.ScaleForDpi();
				// The help anchor is placed during painting, immediately after the text and image,
				// 2 scaled pixels further right.
				_helpAnchor.Location = new Point(imageRight, 0);
				imageRight += _helpAnchor.Width + 3.ScaleForDpi();
			}

			g.DrawLine(linePen, imageRight, height, Width, height);
		}

		public string LineText
		{
			get => Text;
			set => Text = value;
		}

		public Color LineColor
		{
			get => _linePen.Color;
			set
			{
				// Each colour change creates a new pen with a square end cap. The previous pen is
				// disposed only if this control created it, never the shared
				// SystemPens.ControlDark.
				var linePen = new Pen(value)
				{
					EndCap =  System.Drawing.Drawing2D.LineCap.Square
				};
				if (_ownsLinePen)
				{
					_linePen.Dispose();
				}
				_linePen = linePen;
				_ownsLinePen = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Only a pen created by LineColor is disposed.
			if (disposing && _ownsLinePen)
			{
				_linePen.Dispose();
				_ownsLinePen = false;
			}
			base.Dispose(disposing);
		}

		// For the means of backwards compatibility
		public Color TextColor
		{
			// The getter always returns Black and the setter ignores its value; painting uses the
			// themed text colour instead.
			get => Color.Black;
			set { }
		}

		// For the means of backwards compatibility
		public bool Vertical
		{
			get => false;
			set { }
		}

		/// <summary>
		/// Painting draws this image right after the text, scaled for DPI and tinted with the
		/// disabled attributes when the control is disabled.
		/// </summary>
		public Image PostImage
		{
			get => _postImage;
			set => _postImage = value;
		}
	}
}
