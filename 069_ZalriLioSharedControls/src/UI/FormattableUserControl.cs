/*
 * Draws a user control as a filled rounded rectangle with an outline and an optional offset drop
 * shadow, all painted by hand on each paint request. The constructor switches on double buffering
 * and user painting, then seeds the look through the protected style properties, which subclasses
 * set. OnPaint hands the Graphics to PaintBack, which rebuilds the shapes from those properties on
 * every call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace
namespace ZalriLio.Shared.Controls.UI
{
    // http://stackoverflow.com/questions/13929102/is-there-a-way-to-have-round-controls-with-no-rectangular-angles-in-winforms
    public partial class FormattableUserControl : UserControl
    {
        public FormattableUserControl()
        {
            InitializeComponent();
            // UserPaint makes OnPaint do the drawing. SupportsTransparentBackColor lets BackColor
            // be transparent, so the area outside the rounded corners can show what lies behind
            // the control.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Runs after InitializeComponent. Properties it does not touch, such as the colours
            // and thicknesses, keep their type defaults until a subclass sets them.
            SetDefaults();
        }

        private void SetDefaults()
        {
            BackgroundGradientMode = GradientMode.None;
            ShowShadow = false;
            CornerRadius = 10;
            ShowBorder = false;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // The flag is OR'd in so the window styles from the base class are kept.
                cp.ExStyle |= 0x02000000;   // WS_EX_COMPOSITED to avoid flicker on repaint.
                return cp;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            PaintBack(e.Graphics);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
        }

        const int c_SweepAngle = 90;
        private void PaintBack(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Each corner arc sits in a diameter by size box. Both are twice the radius, so the
            // corners are circular.
            var diameter = CornerRadius * 2;
            var size = CornerRadius * 2;
            var lBorderLeft = BorderThickness;
            // Left x of the right-hand corner boxes, leaving room for the border and, when shown,
            // the shadow. Example: Width 200, CornerRadius 10, BorderThickness 2, ShadowThickness
            // 3 gives 200 - 21 - 3 - 2 = 174.
            var lBorderRight = ShowShadow ? this.Width - (diameter + 1) - ShadowThickness - BorderThickness : this.Width - (diameter + 1) - BorderThickness;
            var lBorderTop = BorderThickness;
            var lBorderBottom = ShowShadow ? this.Height - (size + 1) - ShadowThickness - BorderThickness : this.Height - (size + 1) - BorderThickness;

            var path = new GraphicsPath();
            Brush brushBorder = new SolidBrush(BorderColour);
            Pen penBorder = new Pen(brushBorder, BorderThickness);
            LinearGradientBrush gradientBrushBck = null;
            Brush brushBck = new SolidBrush(BackgroundColour);
            SolidBrush brushShadow = null;
            GraphicsPath shadowPath = null;
            if (ShowShadow)
            {
                brushShadow = new SolidBrush(ShadowColour);
                shadowPath = new GraphicsPath();
                // The four arcs start at 180, 270, 360 and 90 degrees and each sweeps 90 degrees,
                // tracing the outline clockwise. CloseAllFigures joins the arcs with straight
                // edges. The shadow is the same shape moved ShadowThickness right and down, and it
                // is filled first so the body covers all but its right and bottom edge.
                shadowPath.AddArc(lBorderLeft + ShadowThickness, lBorderTop + ShadowThickness, diameter, size, 180, c_SweepAngle);// Top Left Corner        
                shadowPath.AddArc(lBorderRight + ShadowThickness, lBorderTop + ShadowThickness, diameter, size, 270, c_SweepAngle);// Top Right Corner        
                shadowPath.AddArc(lBorderRight + ShadowThickness, lBorderBottom + ShadowThickness, diameter, size, 360, c_SweepAngle);// Bottom Right Corner        
                shadowPath.AddArc(lBorderLeft + ShadowThickness, lBorderBottom + ShadowThickness, diameter, size, 90, c_SweepAngle);// Bottom Left Corner
                shadowPath.CloseAllFigures();
                g.FillPath(brushShadow, shadowPath);
            }

            path.AddArc(lBorderLeft, lBorderTop, diameter, size, 180, c_SweepAngle);// Top Left Corner        
            path.AddArc(lBorderRight, lBorderTop, diameter, size, 270, c_SweepAngle);// Top Right Corner        
            path.AddArc(lBorderRight, lBorderBottom, diameter, size, 360, c_SweepAngle);// Bottom Right Corner        
            path.AddArc(lBorderLeft, lBorderBottom, diameter, size, 90, c_SweepAngle);// Bottom Left Corner
            path.CloseAllFigures();


            if (BackgroundGradientMode == GradientMode.None)
            {
                g.FillPath(brushBck, path);
            }
            else
            {
                // The gradient spans the whole control, including any shadow margin, not just the
                // rounded path.
                var lGradBounds = new Rectangle(0, 0, this.Width, this.Height);
                // The cast only works because the values 0 to 3 of GradientMode match
                // LinearGradientMode. None (4) never reaches this cast.
                gradientBrushBck = new LinearGradientBrush(lGradBounds, BackgroundColour, BackgroundGradientColour, (LinearGradientMode)BackgroundGradientMode);
                g.FillPath(gradientBrushBck, path);
            }

            g.DrawPath(penBorder, path);

            // Every GDI+ object made in this paint is disposed before returning. The null checks
            // cover the shadow and gradient objects, which are created only on their branches.
            if (path != null)
            {
                path.Dispose();
            }

            if (brushBorder != null)
            {
                brushBorder.Dispose();
            }

            if (penBorder != null)
            {
                penBorder.Dispose();
            }

            if (gradientBrushBck != null)
            {
                gradientBrushBck.Dispose();
            }

            if (brushBck != null)
            {
                brushBck.Dispose();
            }

            if (brushShadow != null)
            {
                brushShadow.Dispose();
            }

            if (shadowPath != null)
            {
                shadowPath.Dispose();
            }
        }

        /// <summary>
        /// These are auto-properties, so setting one does not repaint the control. The new value is
        /// used at the next paint.
        /// </summary>
        protected GradientMode BackgroundGradientMode { get; set; }
        protected Color BackgroundColour { get; set; }
        protected Color BackgroundGradientColour { get; set; }
        protected int CornerRadius { get; set; }
        protected bool ShowShadow { get; set; }
        protected Color ShadowColour { get; set; }
        protected int ShadowThickness { get; set; }
        protected bool ShowBorder { get; set; }
        protected int BorderThickness { get; set; }
        protected Color BorderColour { get; set; }
        public enum GradientMode
        {
            None = 4,
            /// <summary>
            /// Starts at the TopRight corner of the control and moves towards the BottomLeft
            /// </summary>
            BackwardDiagonal = 3,
            /// <summary>
            /// Starts at the TopLeft corner of the control and moves towards the BottomRight
            /// </summary>
            ForwardDiagonal = 2,
            Vertical = 1,
            Horizontal = 0,
        }
    }
}
