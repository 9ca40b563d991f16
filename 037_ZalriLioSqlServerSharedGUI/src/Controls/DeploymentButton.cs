/*
 * Draws a button shaped like an arrow, with rounded corners on one side and a point on the other,
 * chosen by ButtonDirection. UpdateSize clears the cached shoulder depth and rebuilds the window
 * Region from an outline 2 pixels larger than the padded bounds. UpdateIcon picks the arrow glyph
 * and builds tinted enabled and disabled copies. The mouse overrides set hover and press flags and
 * repaint. OnPaint combines those flags with Enabled and high-contrast mode to pick colours, then
 * draws the background, shape, a lower highlight band (outside high contrast), the icon and the
 * centred text in that order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    public class DeploymentButton : Button
    {
        public enum ArrowButtonDirection
        {
            Right,
            Left
        }

        private readonly Color m_BackColor;
        private readonly Color m_DisabledBackColor;
        private readonly Color m_MouseDownBackColor;
        private readonly Color m_MouseOverBackColor;

        /// <summary>
        /// The path methods use this value as both sides of the arc rectangle, so it is the corner
        /// diameter, not the radius.
        /// </summary>
        private int m_CornerRadius = 1;
        private ArrowButtonDirection m_ButtonDirection;
        private Image m_DisabledIcon;
        private Image m_Icon;
        private bool m_MouseDown;
        private bool m_MouseOver;
        /// <summary>
        /// A negative value means the shoulder depth has not been computed; the ShoulderDelta
        /// getter fills it on its next read.
        /// </summary>
        private double m_ShoulderDelta = -1.0;

        private IContainer components;

        public DeploymentButton()
        {
            InitializeComponent();
            
            m_BackColor = HoneycombColors.Blue4;
            m_MouseOverBackColor = HoneycombColors.Blue5;
            m_MouseDownBackColor = HoneycombColors.Blue6;
            m_DisabledBackColor = HoneycombColors.Gray2;

            // Both calls use ButtonDirection, which starts as Right because that is the enum's
            // zero value.
            UpdateSize();
            UpdateIcon();
        }

        /// <summary>
        /// The highlight band starts this many pixels above the padded bottom; with the default 0
        /// it starts at the padded bottom edge.
        /// </summary>
        public int HighlightHeight { get; set; }

        public int IconPadding { get; set; }

        public int CornerRadius
        {
            get { return m_CornerRadius; }
            set
            {
                // Zero and negative values are rejected, so the arc rectangles always have a
                // positive size.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("CornerRadius must be greater than 0");

                m_CornerRadius = value;
                UpdateSize();
                Invalidate();
            }
        }

        public ArrowButtonDirection ButtonDirection
        {
            get { return m_ButtonDirection; }
            set
            {
                // Returning early skips rebuilding the icons and the Region when the direction
                // does not change.
                if (m_ButtonDirection == value)
                    return;

                m_ButtonDirection = value;
                UpdateIcon();
                UpdateSize();
                Invalidate();
            }
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            // The Region must follow the control size, so both size overrides rebuild it.
            UpdateSize();
            base.OnClientSizeChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            UpdateSize();
            base.OnResize(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_MouseDown = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_MouseDown = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            m_MouseOver = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_MouseOver = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        private void UpdateIcon()
        {
            var icon = GetImage();
            {
                // In high-contrast mode the icon uses system colours instead of the fixed palette,
                // for both the enabled and the disabled copies.
                var color = SystemInformation.HighContrast ? SystemColors.WindowText : Color.White;
                m_Icon = HoneycombImageCache.GetImage(icon, color).Scale();
            }
            {
                var color = SystemInformation.HighContrast ? SystemColors.GrayText : HoneycombColors.Gray4;
                m_DisabledIcon = HoneycombImageCache.GetImage(icon, color).Scale();
            }
        }

        private void UpdateSize()
        {
            // The cache is reset because EffectiveHeight may have changed; GetRegionPath then
            // computes the new depth through ShoulderDelta.
            m_ShoulderDelta = -1.0; //Flag to recalculate shoulder delta.
            // The Region clips the control's window to the arrow shape, and it is 2 pixels larger
            // on each side so the outline drawn from GetPath lies inside it.
            using (var path = GetRegionPath())
                Region = new Region(path);
        }

        private HoneycombImage GetImage()
        {
            switch (ButtonDirection)
            {
                case ArrowButtonDirection.Right:
                    return HoneycombImage.right_16x16;
                case ArrowButtonDirection.Left:
                    return HoneycombImage.left_16x16;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var gfx = e.Graphics;

            // The background fills the pixels inside the Region but outside the arrow shape, such
            // as the margin around the tip and the corners.
            PaintBackground(gfx);

            gfx.SmoothingMode = SmoothingMode.HighQuality;
            
            if (SystemInformation.HighContrast)
            {
                // In high contrast, hovering without pressing inverts the colours to the system
                // highlight pair, and a pressed button returns to the window colours.
                var textBrush = m_MouseOver && !m_MouseDown
                    ? SystemBrushes.HighlightText
                    : SystemBrushes.WindowText;
                
                PaintHighContrastButton(gfx);
                PaintIcon(gfx);
                PaintText(gfx, textBrush);
            }
            else
            {
                var textBrush = Enabled ? Brushes.White : HoneycombBrushes.Gray4;
                
                PaintButton(gfx);
                PaintHighlight(gfx);
                PaintIcon(gfx);
                PaintText(gfx, textBrush);
            }
        }

        private void PaintHighContrastButton(Graphics gfx)
        {
            using (var path = GetPath())
            {
                using (var region = new Region(path))
                {
                    var fillBrush = m_MouseOver && !m_MouseDown
                        ? SystemBrushes.Highlight
                        : SystemBrushes.Window;

                    gfx.FillRegion(fillBrush, region);
                }

                gfx.DrawPath(SystemPens.WindowFrame, path);
            }
        }

        private void PaintBackground(Graphics gfx)
        {
            using (var brush = new SolidBrush(BackColor))
                gfx.FillRectangle(brush, ClientRectangle);
        }

        private void PaintButton(Graphics gfx)
        {
            // Priority is disabled, then pressed, then hovered, then the normal colour.
            var backColor = (!Enabled) ? m_DisabledBackColor
                : (m_MouseDown) ? m_MouseDownBackColor
                    : (m_MouseOver) ? m_MouseOverBackColor : m_BackColor;

            FillButton(gfx, backColor);
        }

        private void FillButton(Graphics gfx, Color color)
        {
            using (var pen = new Pen(color))
            using (var brush = new SolidBrush(color))
            using (var path = GetPath())
            using (var region = new Region(path))
            {
                // The outline is drawn in the fill colour so the edge pixels that the region fill
                // leaves out match the body.
                gfx.DrawPath(pen, path);
                gfx.FillRegion(brush, region);
            }
        }

        private void PaintHighlight(Graphics gfx)
        {
            // When enabled and not pressed, the band uses the hover colour even without a hover,
            // so at rest it differs from the body, and while hovered the two match.
            var backColor = (!Enabled) ? m_DisabledBackColor
                : (m_MouseDown) ? m_MouseDownBackColor : m_MouseOverBackColor;

            // For example, Height 30, Padding.Bottom 2 and HighlightHeight 4 give a top of 24, so
            // only the shape below y = 24 is refilled.
            var top = PaddedBottom - HighlightHeight;

            gfx.SetClip(new Rectangle(0, top, Width, Height));
            
            FillButton(gfx, backColor);

            // The clip is reset so the icon and text drawn afterwards are not limited to the band.
            gfx.ResetClip();
        }

        private void PaintIcon(Graphics gfx)
        {
            var icon = Enabled ? m_Icon : m_DisabledIcon;
            if (icon == null)
                return;

            // The icon always sits at the left padded edge plus IconPadding, whichever way the
            // arrow points.
            var x = PaddedLeft + IconPadding;
            var y = YCentre - icon.Height/2;

            gfx.DrawImage(icon, new Rectangle(x, y, icon.Width, icon.Height));
        }

        private void PaintText(Graphics gfx, Brush textBrush)
        {
            var stringSize = gfx.MeasureString(Text, Font);
            // The text is centred horizontally by its measured width and vertically by the font
            // height, not by the measured height.
            var x = XCentre - stringSize.Width/2;
            var y = YCentre - Font.Height / 2;
            var textPosition = new PointF(x, y);
            gfx.DrawString(Text, Font, textBrush, textPosition);
        }

        private int EffectiveWidth
        {
            get { return Width - Padding.Left - Padding.Right; }
        }

        private int EffectiveHeight
        {
            get { return Height - Padding.Top - Padding.Bottom; }
        }

        private int PaddedTop
        {
            get { return Padding.Top; }
        }

        private int PaddedBottom
        {
            get { return Height - Padding.Bottom; }
        }

        private int PaddedLeft
        {
            get { return Padding.Left; }
        }

        private int PaddedRight
        {
            get { return Width - Padding.Right; }
        }

        private int XCentre
        {
            get { return (PaddedLeft + PaddedRight) / 2; }
        }

        private int YCentre
        {
            get { return (PaddedTop + PaddedBottom) / 2; }
        }

        private static double DegreeToRadian(double angle)
        {
            return (Math.PI * angle / 180.0);
        }

        /// <summary>
        /// The depth is computed lazily from EffectiveHeight and cached until UpdateSize clears it.
        /// For example, an EffectiveHeight of 30 gives tan(30°) × 15 ≈ 8.66, which the path methods
        /// round to 9. The expanded region path also uses this padded-height value, so the region
        /// and the painted shape share one tip angle.
        /// </summary>
        private double ShoulderDelta
        {
            get
            {
                if (m_ShoulderDelta < 0)
                    m_ShoulderDelta = Math.Tan(DegreeToRadian(30)) * EffectiveHeight / 2;

                return m_ShoulderDelta;
            }
        }

        private GraphicsPath GetPath()
        {
            return GetPath(PaddedLeft, PaddedRight, PaddedTop, PaddedBottom, CornerRadius);
        }

        private GraphicsPath GetRegionPath()
        {
            // The region outline is 2 pixels larger on every side than the painted outline, but it
            // keeps the same corner size and shoulder depth.
            return GetPath(PaddedLeft - 2, PaddedRight + 2, PaddedTop - 2, PaddedBottom + 2, CornerRadius);
        }

        private GraphicsPath GetPath(int paddedLeft, int paddedRight, int paddedTop, int paddedBottom, int cornerRadius)
        {
            switch (ButtonDirection)
            {
                case ArrowButtonDirection.Right:
                    return GetRightPath(paddedLeft, paddedRight, paddedTop, paddedBottom, cornerRadius);
                case ArrowButtonDirection.Left:
                    return GetLeftPath(paddedLeft, paddedRight, paddedTop, paddedBottom, cornerRadius);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The path starts with the bottom-left quarter arc (90° to 180°) and the top-left quarter
        /// arc (180° to 270°). It then runs along the top to the shoulder, diagonally to the tip at
        /// the right centre, back to the bottom shoulder, and along the bottom. Fills close the
        /// path implicitly. For bounds 0..100 by 0..30 with radius 4 and depth 9, the top edge runs
        /// from (2,0) to (91,0) and the tip is at (100,15).
        /// </summary>
        private GraphicsPath GetRightPath(int paddedLeft, int paddedRight, int paddedTop, int paddedBottom, int cornerRadius)
        {
            var leftTop = new Point(paddedLeft + cornerRadius / 2, paddedTop);
            var leftBottom = new Point(paddedLeft + cornerRadius / 2, paddedBottom);
            var rightCenter = new Point(paddedRight, (paddedTop + paddedBottom) / 2);
            var shoulderTop = new Point(Convert.ToInt32(paddedRight - ShoulderDelta), paddedTop);
            var shoulderBottom = new Point(Convert.ToInt32(paddedRight - ShoulderDelta), paddedBottom);
            var graphicsPath = new GraphicsPath(FillMode.Winding);

            graphicsPath.AddArc(paddedLeft, paddedBottom - cornerRadius, cornerRadius, cornerRadius, 90f, 90f);
            graphicsPath.AddArc(paddedLeft, paddedTop, cornerRadius, cornerRadius, 180f, 90f);
            graphicsPath.AddLine(leftTop, shoulderTop);
            graphicsPath.AddLine(shoulderTop, rightCenter);
            graphicsPath.AddLine(rightCenter, shoulderBottom);
            graphicsPath.AddLine(shoulderBottom, leftBottom);
            return graphicsPath;
        }

        /// <summary>
        /// This mirrors the right-pointing path: the arcs sit at the right corners with negative
        /// sweeps, and the tip is at the left centre.
        /// </summary>
        private GraphicsPath GetLeftPath(int paddedLeft, int paddedRight, int paddedTop, int paddedBottom, int cornerRadius)
        {
            var rightTop = new Point(paddedRight - cornerRadius / 2, paddedTop);
            var rightBottom = new Point(paddedRight - cornerRadius / 2, paddedBottom);
            var leftCenter = new Point(paddedLeft, (paddedTop + paddedBottom) / 2);
            var shoulderTop = new Point(paddedLeft + Convert.ToInt32(ShoulderDelta), paddedTop);
            var shoulderBottom = new Point(paddedLeft + Convert.ToInt32(ShoulderDelta), paddedBottom);
            var graphicsPath = new GraphicsPath(FillMode.Winding);

            // A negative sweep runs counter-clockwise, so the arcs go from 90° to 0° and then from
            // 0° to -90°, tracing the right side from bottom to top.
            graphicsPath.AddArc(paddedRight - cornerRadius, paddedBottom - cornerRadius, cornerRadius, cornerRadius, 90f, -90f);
            graphicsPath.AddArc(paddedRight - cornerRadius, paddedTop, cornerRadius, cornerRadius, 0f, -90f);
            graphicsPath.AddLine(rightTop, shoulderTop);
            graphicsPath.AddLine(shoulderTop, leftCenter);
            graphicsPath.AddLine(leftCenter, shoulderBottom);
            graphicsPath.AddLine(shoulderBottom, rightBottom);
            return graphicsPath;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }
}
