/*
 * Panel that paints its background as a vertical linear gradient from TopColor to BottomColor and
 * draws a focus rectangle while focused. The gradient brush is built on the first paint for the
 * current client rectangle and then cached. Resizing, setting either colour or disposing the panel
 * releases it, so the next paint builds a new one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public class GradientPanel : Panel
    {
        private Color _topColor;
        private Color _bottomColor;

        private Brush _gradientBrush;
        private IContainer components;

        public GradientPanel()
        {
            InitializeComponent();

            // UserPaint with ResizeRedraw makes the whole control repaint after a resize, so the
            // new brush covers the new size.
            SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            var rect = ClientRectangle;

            // The brush is fixed to the rectangle and colours it was built with, which is why
            // ClearCachedBrush must run whenever any of them changes.
            if (_gradientBrush == null)
            {
                // An angle of 90 degrees runs the gradient downward, with TopColor at the top edge
                // and BottomColor at the bottom.
                _gradientBrush = new LinearGradientBrush(rect, TopColor, BottomColor, 90.0f);
            }

            e.Graphics.FillRectangle(_gradientBrush, rect);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (Focused)
            {
                var rect = ClientRectangle;
                // Insets 2 pixels on each side: a 100x50 client area gives a 96x46 rectangle
                // starting at (2,2).
                rect.Inflate(-2, -2);

                ControlPaint.DrawFocusRectangle(e.Graphics, rect);
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            ClearCachedBrush();
            base.OnResize(eventargs);
        }

        private void ClearCachedBrush()
        {
            if (_gradientBrush != null)
            {
                _gradientBrush.Dispose();
                _gradientBrush = null;
            }
        }

        public Color BottomColor
        {
            get
            {
                return _bottomColor;
            }

            set
            {
                _bottomColor = value;
                ClearCachedBrush();
            }
        }

        public Color TopColor
        {
            get
            {
                return _topColor;
            }

            set
            {
                _topColor = value;
                ClearCachedBrush();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                ClearCachedBrush();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.Transparent;
            Dock = DockStyle.Fill;
            ResumeLayout(false);

        }
    }
}
