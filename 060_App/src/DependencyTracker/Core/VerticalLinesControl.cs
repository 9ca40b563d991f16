/*
 * A control that paints two thin vertical lines in the system's dark control colour down its
 * centre.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DependencyTracker.Core
{
    internal class VerticalLinesControl : UserControl
    {
        private readonly System.ComponentModel.Container components;

        public VerticalLinesControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();

            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var graphics = e.Graphics;
            var pen = new Pen(SystemColors.ControlDark);
            // The lines sit one pixel either side of the midpoint, leaving a one-pixel gap. At the
            // designed width of 24 the midpoint is 12, so the lines fall at x 11 and 13.
            var num = Width / 2;
            graphics.DrawLine(pen, num - 1, 0, num - 1, Height);
            graphics.DrawLine(pen, num + 1, 0, num + 1, Height);
            pen.Dispose();
            base.OnPaint(e);
        }

        private void InitializeComponent()
        {
            Name = "VerticalLinesControl";
            Size = new Size(24, 504);
        }
    }
}
