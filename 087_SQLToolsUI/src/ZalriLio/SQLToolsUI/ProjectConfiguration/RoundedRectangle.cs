/*
 * Builds a closed GraphicsPath that outlines a rectangle whose chosen corners are quarter-circle
 * arcs and whose other corners stay square. Every overload leads to the six-argument Create. The
 * Rectangle versions unpack X, Y, Width and Height, leaving out the corners means All, and leaving
 * out the radius means 5. The outline is traced clockwise on screen from the top-left corner, so
 * each corner piece ends where the next straight edge begins.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    public static class RoundedRectangle
    {
        /// <summary>
        /// Precomputes where each corner ends. For example, x=0, y=0, width=100, height=40 and
        /// radius=5 give xRight=100, yBottom=40, xRightCorner=95, yBottomCorner=35, diameter=10,
        /// xRightArc=90 and yBottomArc=30, so the top-right arc sits in the 10x10 box at (90,0).
        /// </summary>
        public static GraphicsPath Create(int x, int y, int width, int height, int radius, RectangleCorners corners)
        {
            int xRight = x + width;
            int yBottom = y + height;
            int xRightCorner = xRight - radius;
            int yBottomCorner = yBottom - radius;
            int xLeftCorner = x + radius;
            int yTopCorner = y + radius;
            int diameter = radius * 2;
            int xRightArc = xRight - diameter;
            int yBottomArc = yBottom - diameter;
            GraphicsPath gp = new GraphicsPath();
            gp.StartFigure();
            //top-left arc
            if ((RectangleCorners.TopLeft & corners) == RectangleCorners.TopLeft)
            {
                // The 180-to-270 degree arc runs from (x, y+radius) to (x+radius, y), the same
                // endpoints that the square branch below joins through the corner point (x, y).
                gp.AddArc(x, y, diameter, diameter, 180, 90);
            }
            else
            {
                gp.AddLine(x, yTopCorner, x, y);
                gp.AddLine(x, y, xLeftCorner, y);
            }
            //top-right arc
            gp.AddLine(xLeftCorner, y, xRightCorner, y);
            // Masking with & and comparing to the single flag lets a combined value such as
            // TopLeft|BottomRight, or All, round several corners at once.
            if ((RectangleCorners.TopRight & corners) == RectangleCorners.TopRight)
            {
                gp.AddArc(xRightArc, y, diameter, diameter, 270, 90);
            }
            else
            {
                gp.AddLine(xRightCorner, y, xRight, y);
                gp.AddLine(xRight, y, xRight, yTopCorner);
            }
            //bottom-right arc
            gp.AddLine(xRight, yTopCorner, xRight, yBottomCorner);
            if ((RectangleCorners.BottomRight & corners) == RectangleCorners.BottomRight)
            {
                gp.AddArc(xRightArc, yBottomArc, diameter, diameter, 0, 90);
            }
            else
            {
                gp.AddLine(xRight, yBottomCorner, xRight, yBottom);
                gp.AddLine(xRight, yBottom, xRightCorner, yBottom);
            }
            //bottom-left arc
            gp.AddLine(xRightCorner, yBottom, xLeftCorner, yBottom);
            if ((RectangleCorners.BottomLeft & corners) == RectangleCorners.BottomLeft)
            {
                gp.AddArc(x, yBottomArc, diameter, diameter, 90, 90);
            }
            else
            {
                gp.AddLine(xLeftCorner, yBottom, x, yBottom);
                gp.AddLine(x, yBottom, x, yBottomCorner);
            }
            gp.AddLine(x, yBottomCorner, x, yTopCorner);
            gp.CloseFigure();
            return gp;
        }

        static public GraphicsPath Create(Rectangle rect, int radius, RectangleCorners corners)
        {
            return RoundedRectangle.Create(rect.X, rect.Y, rect.Width, rect.Height, radius, corners);
        }

        [System.Flags()]
        public enum RectangleCorners
        {
            None = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 4,
            BottomRight = 8,
            /// <summary>
            /// All is the four corner bits 1+2+4+8 combined.
            /// </summary>
            All = 15
        }

        public static GraphicsPath Create(int x, int y, int width, int height, int radius)
        {
            GraphicsPath functionReturnValue = null;
            functionReturnValue = RoundedRectangle.Create(x, y, width, height, radius, RectangleCorners.All);
            return functionReturnValue;
        }

        static public GraphicsPath Create(Rectangle rect, int radius)
        {
            return RoundedRectangle.Create(rect.X, rect.Y, rect.Width, rect.Height, radius);
        }

        public static GraphicsPath Create(int x, int y, int width, int height)
        {
            GraphicsPath functionReturnValue = null;
            // A radius of 5 is the default when none is given.
            functionReturnValue = RoundedRectangle.Create(x, y, width, height, 5);
            return functionReturnValue;
        }

        static public GraphicsPath Create(Rectangle rect)
        {
            return RoundedRectangle.Create(rect.X, rect.Y, rect.Width, rect.Height);
        }

    }

}
