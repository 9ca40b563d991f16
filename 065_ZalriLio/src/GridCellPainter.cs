/*
 * Paints a grid column header with GDI+. It draws a raised background, optional dotted grip marks,
 * a filter drop-down button, a sort triangle, a red asterisk when a filter is set, and finally the
 * caption. _DrawColumnHeader is the entry point and calls _DrawDottedMarker and _DrawSorting. It
 * shrinks a text rectangle as each element on the right claims space, so the caption gets whatever
 * width is left. Every brush and pen it creates is disposed in a finally block, while the shared
 * SystemPens are used without disposal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.LogRescue.Grid;
using ZalriLio.Windows.Forms;

internal class GridCellPainter
{
	public GridCellPainter() {}


	#region Helper Functions

    /// <summary>
    /// Draws a column of 4-pixel-wide grips, each a light line with a dark line one pixel below,
    /// every 3 pixels down the left edge. For example, a height of 18 gives (18-3)/3 = 5 grips at y
    /// offsets 2, 5, 8, 11 and 14.
    /// </summary>
    static void _DrawDottedMarker(Graphics g, Rectangle bounds)
    {
        Brush whitebr = null, blackbr = null;
        Pen p = null, b = null;

        try
        {
            whitebr = new SolidBrush(SystemColors.ControlLightLight);
            blackbr = new SolidBrush(SystemColors.ControlDark);
            
            p = new Pen(whitebr, 1);
            b = new Pen(blackbr, 1);

            // background evenly spaced dots for sorting markers
            int count = (bounds.Height - 3) / 3;
            int x = bounds.X + 3;
            for (int i = 0; i < count; i++)
            {
                int y = bounds.Y + 2 + 3 * i;
                g.DrawLine(p, x, y, x + 3, y);
                y++;
                g.DrawLine(b, x, y, x + 3, y);
            }
        }
        finally
        {
            if (whitebr != null) whitebr.Dispose();
            if (blackbr != null) blackbr.Dispose();
            if (p != null) p.Dispose();
            if (b != null) b.Dispose();
        }
    }


    /// <summary>
    /// Inverts both colours when selected. Only in the unselected state does it draw the drop-down
    /// (needing dropDown and column.CanFilter) and the sort glyph. A null headerfont falls back to
    /// UIDefaults.DefaultFont.
    /// </summary>
    public static void _DrawColumnHeader(Graphics g, Rectangle bounds, Font headerfont, Column2 column, bool selected, bool dropDown, bool enabled, bool dotted)
    {
        Brush b1 = null, b2 = null;
        
        // forecolor
        Color forecolor = enabled ? SystemColors.ControlText : UIDefaults.ColorWindowTextDisabled;
        
        // background
        Color backcolor = SystemColors.Control;
        
        if (headerfont == null)
        {
            headerfont = UIDefaults.DefaultFont;
        }

        try
        {
            if (selected)
            {
                // Selection inverts each RGB channel by XOR with 255, so a channel of 240 becomes
                // 15.
                b1 = new SolidBrush(Color.FromArgb(255 ^ backcolor.R, 255 ^ backcolor.G, 255 ^ backcolor.B));
                b2 = new SolidBrush(Color.FromArgb(255 ^ forecolor.R, 255 ^ forecolor.G, 255 ^ forecolor.B));
            }
            else
            {
                b2 = new SolidBrush(forecolor);
                b1 = new SolidBrush(backcolor);
            }

            // solid background
            g.FillRectangle(b1, bounds);

            // borders
            g.DrawLine(System.Drawing.SystemPens.ControlLightLight, bounds.X, bounds.Y, bounds.X + bounds.Width - 1, bounds.Y);
            // Light top and left edges with dark bottom and right edges give a raised look; the
            // far edges use Width-1 and Height-1 so they stay inside bounds.
            g.DrawLine(System.Drawing.SystemPens.ControlLightLight, bounds.X, bounds.Y, bounds.X, bounds.Y + bounds.Height - 1);
            g.DrawLine(System.Drawing.SystemPens.ControlDarkDark, bounds.X, bounds.Y +  bounds.Height - 1, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1);
            g.DrawLine(System.Drawing.SystemPens.ControlDarkDark, bounds.X + bounds.Width - 1, bounds.Y, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1);

            if (dotted)
            {
                _DrawDottedMarker(g, bounds);
            }

            // get text indent
            int textheight = (int)(bounds.Y + ((float)(bounds.Height - headerfont.GetHeight(g)) / 2));
            int argswidth = (int)g.MeasureString(column.Text, headerfont).Width + 1;

            // text
            Rectangle drawbounds = new Rectangle(bounds.X + (dotted ? 13 : 4), textheight, bounds.Width - 4, bounds.Height);
            // Removing the indent keeps the right edge at bounds.Right - 4; with X=100, Width=80
            // and dotted, the rectangle is X=113, Width=63, ending at 176.
            drawbounds.Width -= (drawbounds.X - bounds.X);

            // filter
            int filtered = argswidth + (dotted ? 9 : 0), starwidth = (int)g.MeasureString("*", headerfont).Width + 1;

            if (!selected)
            {
                if (column.CanFilter)
                {
                    // filter drop-down box
                    if (dropDown)
                    {
                        ButtonState state = ButtonState.Flat;
                        // A flat 13x13 combo button sits 16 pixels in from the right edge and 2
                        // down from the top.
                        ControlPaint.DrawComboButton(g, bounds.Right - 16, bounds.Top + 2, 13, 13, state);
                        
                        // show when filtered
                        if (column._IsFilterActive())
                        {
                            Brush bz = null;

                            try
                            {
                                // A black fill at alpha 100 darkens the button to show an active
                                // filter.
                                bz = new SolidBrush(Color.FromArgb(100, Color.Black));
                                g.FillRectangle(bz, bounds.Right - 16, bounds.Top + 2, 13, 13);
                            }
                            finally
                            {
                                if (bz != null) bz.Dispose();
                            }
                        }
                                    
                        // Reserves the button's 16 pixels so the caption does not run under it.
                        drawbounds.Width -= 16;
                    }
                }

                // sort element
                if (column._IsSortable() && column.CanSort)
                {
                    // option1 places the arrow just after the caption, also past the asterisk when
                    // a filter exists. option2 pins it 12 pixels from the text area's right edge.
                    // Math.Min takes the leftmost, so a long caption cannot push the arrow past
                    // that edge.
                    int option1 = drawbounds.X + argswidth + 4;
                    int option2 = drawbounds.X + drawbounds.Width - 12;
                    if (column._GetFilter() != null)
                    {
                        option1 += starwidth;
                    }
                    switch (column._GetSorting())
                    {
                        case Sorting.None:
                            // nothing
                            break;

                        case Sorting.Ascending:
                            // ascending
                            _DrawSorting(g, new Point(Math.Min(option1, option2), bounds.Top + 4), column._GetSorting());
                            // Reserves 16 pixels for the arrow.
                            drawbounds.Width -= 16;
                            break;

                        case Sorting.Descending:
                            // descending
                            _DrawSorting(g, new Point(Math.Min(option1, option2), bounds.Top + 4), column._GetSorting());
                            drawbounds.Width -= 16;
                            break;
                    }
                }
            }

            // filter element
            if (column._GetFilter() != null)
            {
                // Clamps the asterisk so it stays within the remaining text width.
                if (filtered + starwidth > drawbounds.Width)
                {
                    filtered = drawbounds.Width;
                }
                drawbounds.Width -= starwidth;
                
                Brush b3 = null;
                
                try
                {
                    if (enabled)
                    {
                        b3 = new System.Drawing.SolidBrush(Color.Red);
                    }
                    else
                    {
                        // When disabled, the asterisk shares the caption brush b2, which is
                        // disposed at the end.
                        b3 = b2;
                    }

                    g.DrawString("*", headerfont, b3, bounds.X + filtered, textheight);
                    filtered += (int)(g.MeasureString("*", headerfont).Width + 0.5);
                }
                finally
                {
                    // Disposes only a brush created here; when disabled, b3 is b2, and b2 is
                    // disposed in the outer finally.
                    if (enabled && b3 != null) b3.Dispose();
                }
            }

            // text
            g.DrawString(column.Text, headerfont, b2, drawbounds, AbstractGridCellRenderer.STRINGFORMAT_LEFT);
        }
        finally
        {
            if (b2 != null) b2.Dispose();
            if (b1 != null) b1.Dispose();
        }
    }

    
    /// <summary>
    /// Draws an 8-pixel-wide, 6-pixel-tall triangle centred at p + (4, 3), pointing up for
    /// Ascending and down for Descending, with light and dark sides for a bevel. Sorting.None draws
    /// nothing.
    /// </summary>
    static void _DrawSorting(Graphics g, Point p, Sorting sorting)
	{
        // determine point
        Point upoint = new Point(p.X + 4, p.Y + 3);
        switch (sorting)
        {
            case Sorting.Ascending:
                g.DrawLine(SystemPens.ControlLightLight, upoint.X, upoint.Y - 3, upoint.X + 4, upoint.Y + 3);
                g.DrawLine(SystemPens.ControlLightLight, upoint.X + 4, upoint.Y + 3, upoint.X - 4, upoint.Y + 3);
                g.DrawLine(SystemPens.ControlDark, upoint.X - 4, upoint.Y + 3, upoint.X, upoint.Y - 3);
                break;

            case Sorting.Descending:
                g.DrawLine(SystemPens.ControlDark, upoint.X - 4, upoint.Y - 3, upoint.X + 4, upoint.Y - 3);
                g.DrawLine(SystemPens.ControlLightLight, upoint.X + 4, upoint.Y - 3, upoint.X, upoint.Y + 3);
                g.DrawLine(SystemPens.ControlDark, upoint.X, upoint.Y + 3, upoint.X - 4, upoint.Y - 3);
                break;
        }
	}
	
	
	#endregion
}
