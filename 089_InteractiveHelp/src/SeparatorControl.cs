/*
 * Draws a 2-pixel horizontal rule: a dark line on the top row and, while the light-line flag is on
 * (the default), a light line on the row below it for an etched look.
 */
using System.Windows.Forms;
using System.Drawing;

internal class SeparatorControl : Control
{
    private bool shiny;
    public SeparatorControl()
    {
        this.Height = 2;
        shiny = true;
        // Optimized double buffering avoids flicker when the rule repaints.
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    }

    public bool GetShowLightLine()
    {
        return shiny;
    }

    public void SetShowLightLine(bool value)
    {
        shiny = value;
        // Refresh repaints at once, so the change shows immediately.
        Refresh();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        using (Pen pen = new Pen(Color.FromKnownColor(KnownColor.ControlDark)))
        {
            // Width - 1 is the last pixel column, so the line spans the full width.
            e.Graphics.DrawLine(pen, 0, 0, this.Width-1, 0);
        }
        if (shiny)
        {
            using (Pen pen2 = new Pen(Color.FromKnownColor(KnownColor.ControlLightLight)))
            {
                e.Graphics.DrawLine(pen2, 0, 1, this.Width - 1, 1);
            }
        }
    }

}
