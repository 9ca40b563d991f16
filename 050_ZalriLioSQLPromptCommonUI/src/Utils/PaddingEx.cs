using System.Drawing;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    /// <summary>
    /// Padding in pixels on each side, which plain operators take off a rectangle (it shrinks by
    /// each side) or add to a size (it grows by the padding's width and height). Negative values
    /// work the other way.
    /// </summary>
    public struct PaddingEx
    {
        public static readonly PaddingEx Empty = new PaddingEx(0);

        public PaddingEx(int all) : this(all, all, all, all)
        {
        }

        public PaddingEx(int horizontal, int vertical) : this(horizontal, vertical, horizontal, vertical)
        {
        }

        public PaddingEx(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }

        public int Horizontal => Left + Right;
        public int Vertical => Top + Bottom;

        public static Rectangle operator -(Rectangle rect, PaddingEx padding)
        {
            return Rectangle.FromLTRB(rect.Left + padding.Left, rect.Top + padding.Top, rect.Right - padding.Right, rect.Bottom - padding.Bottom);
        }

        public static Rectangle operator +(Rectangle rect, PaddingEx padding)
        {
            return Rectangle.FromLTRB(rect.Left - padding.Left, rect.Top - padding.Top, rect.Right + padding.Right, rect.Bottom + padding.Bottom);
        }

        public static Size operator +(Size size, PaddingEx padding)
        {
            return new Size(size.Width + padding.Horizontal, size.Height + padding.Vertical);
        }

        public static Size operator -(Size size, PaddingEx padding)
        {
            return new Size(size.Width - padding.Horizontal, size.Height - padding.Vertical);
        }
    }
}
