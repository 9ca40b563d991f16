using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using SizeF = System.Drawing.SizeF;
using PointF = System.Drawing.PointF;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    /// <summary>
    /// Helper functions that deal with colours, positions, rectangles, and scaling for DPI.
    /// </summary>
    public static class DrawingUtils
    {
        /// <summary>
        /// The reference DPI that every length, size and padding in this class is assumed to be
        /// designed at. The scale factor is the screen DPI divided by this, so 120 DPI gives 1.25
        /// and 144 DPI gives 1.5.
        /// </summary>
        public static readonly float StandardDpi = 96.0f;
        public static readonly float ScreenDpi;
        public static readonly bool NeedScaling;
        public static readonly float DpiScaleFactor;

        /// <summary>
        /// 
        /// <para>A standard <see cref="System.Drawing.Point"/> that
        /// is used to indicate <em>no point</em> can be used.</para>
        /// </summary>
        public static Point NonPoint
        {
            get
            {
                // Both coordinates are Int32.MaxValue, so this is never a real screen position.
                // Callers compare against it rather than using a nullable point. A new instance is
                // built on every read, but all instances are equal.
                return new Point(Int32.MaxValue, Int32.MaxValue);
            }
        }

        static DrawingUtils()
        {
            // A handle of zero gives a Graphics for the whole screen. It is used only to read the
            // DPI, and the using block releases it straight away.
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Only the vertical DPI is read. It is used to scale widths as well as heights,
                // and ImageSizeForDpi compares it with each image's resolution.
                ScreenDpi = graphics.DpiY;
            }

            // And now we can compute our DPI scale factor.
            DpiScaleFactor = ScreenDpi / StandardDpi;
            // This is an exact float comparison. Only a screen at exactly 96 DPI skips scaling in
            // the Size and PaddingEx overloads. The int and float overloads always multiply, which
            // gives the same result at a factor of 1.
            NeedScaling = (DpiScaleFactor != 1.0f);
        }

        /// <summary>
        /// 
        /// <para>An ANSI C-style rounding function, that is like explicitly casting a <see
        /// cref="float"/> into an <see cref="int"/>, but rounds any fractional portion up or
        /// down depending on which value it is closer to, rather than just dropping it.</para>
        /// </summary>
        /// <param name="number">The <see cref="float"/> value to round.</param>
        /// <returns>An <see cref="int"/> formed by rounding <paramref name="number"/>.</returns>
        public static int Round(float number)
        {
            // Halves are rounded away from zero, so 2.5 gives 3 and -2.5 gives -3. The cast on its
            // own would truncate toward zero and give 2 and -2. Testing the sign first keeps
            // negative values symmetric with positive ones.
            if (number >= 0.0f)
                return (int)(number + 0.5f);
            else
                return (int)(number - 0.5f);
        }
        
        /// <summary>
        /// 
        /// <para>Given a rectangle to centre against, and a size to centre, returns a new rectangle
        /// with the same dimensions, but centred against the basis.</para>
        /// </summary>
        /// 
        /// <param name="basis">The <see cref="Rectangle"/> to centre against.</param>
        /// <param name="size">The size to centre.</param>
        /// 
        /// <returns>A new rectangle, obtained by adjusting <paramref name="size"/> so that it is
        /// centred in <paramref name="basis"/>.</returns>
        public static Rectangle CentredRectangle(this Rectangle basis, Size size)
        {
            // Integer division truncates toward zero, so an odd leftover puts the extra pixel
            // after the content. With a basis width of 11 and a size width of 4, the left offset
            // is 3, not 3.5. If the size is larger than the basis, the offset is negative and the
            // result overhangs both edges evenly.
            return new Rectangle(basis.X + (basis.Width - size.Width) / 2,
                                 basis.Y + (basis.Height - size.Height) / 2,
                                 size.Width, size.Height);
        }

        /// <summary>
        /// 
        /// <para>Given a rectangle to position against, a size to position, direction
        /// and positional alignment, returns a <see cref="Rectangle"/> with the required properties.</para>
        /// </summary>
        /// 
        /// <param name="basis">The <see cref="Rectangle"/> to align against.</param>
        /// <param name="size">The size to position.</param>
        /// <param name="align">The positional alignment.</param>
        /// 
        /// <returns>A new rectangle, obtained by adjusting <paramref name="size"/> so that it is
        /// in <paramref name="align"/> position in <paramref name="basis"/> with the same dimensions.</returns>
        public static Rectangle CentredRectangle(this Rectangle basis, Size size, ContentAlignment align)
        {
            int newLeft;
            // The flag groups are tested in this order, so if align has bits from several columns,
            // Left wins over Center and Center wins over Right. A value with none of the left or
            // centre bits set, including 0, falls through to right alignment.
            if ((align & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0)
                newLeft = basis.Left;
            else if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                newLeft = basis.X + (basis.Width - size.Width) / 2;
            else
                newLeft = basis.Right - size.Width;

            int newTop;
            // Top is tested first, then Middle, so combined flags resolve upward. A value with
            // none of these bits set, including 0, is placed at the bottom.
            if ((align & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0)
                newTop = basis.Top;
            else if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                newTop = basis.Y + (basis.Height - size.Height) / 2;
            else
                newTop = basis.Bottom - size.Height;

            return new Rectangle(newLeft, newTop, size.Width, size.Height);
        }

        /// <summary>
        /// 
        /// <para>Given two <see cref="Size"/>s that are to be laid out side by side, calculates the area that
        /// they will occupy when laid out thus.</para>
        /// </summary>
        /// 
        /// <param name="a">The one <see cref="Size"/> that is to be positioned first.</param>
        /// <param name="b">The other <see cref="Size"/>, it to be positioned <em>after</em> the first one.</param>
        /// 
        /// <returns>The <see cref="Size"/> of the area that <paramref name="a"/> and <paramref name="b"/> will
        /// occupy when positioned side-by-side.</returns>
        public static Size AddHorizontally(Size a, Size b)
        {
            // Widths add up and the height is the taller of the two, so a zero Size leaves the
            // other one unchanged. This lets the params overload start from an empty Size.
            return new Size(a.Width + b.Width, Math.Max(a.Height, b.Height));
        }

        /// <summary>
        /// 
        /// <para>Given a sequence of <see cref="Size"/>s that are to be laid out side by side, calculates the area that
        /// they will occupy when laid out thus.</para>
        /// </summary>
        /// 
        /// <param name="sizes">A sequence of <see cref="Size"/>s that are to be positioned one after
        /// the other, from left to right in the same order as they are iterated in.</param>
        /// 
        /// <returns>The <see cref="Size"/> of the area that <paramref name="sizes"/> will occupy when
        /// positioned one after the other from left to right.</returns>
        public static Size AddHorizontally(params Size[] sizes)
        {
            // The running total starts empty, so an empty or zero-length array gives Size.Empty.
            Size combined = new Size();
            foreach (Size size in sizes)
                combined = AddHorizontally(combined, size);

            return combined;
        }
        public static Size AddHorizontally(this int margin, params Size[] sizes)
        {
            // Because the total starts at zero width, the margin is not added before the first
            // item with a width.
            Size combined = new Size();
            foreach (Size size in sizes)
                combined = AddHorizontally(margin, combined, size);

            return combined;
        }

        /// <summary>
        /// The margin goes only between two parts that both have a width. Zero-width entries take
        /// no space and add no gap, but their height still counts toward the maximum. With a margin
        /// of 4 and widths 10, 0 and 20, the width goes 10, then 10, then 34.
        /// </summary>
        public static Size AddHorizontally(int margin, Size a, Size b)
        {
            int width = a.Width + b.Width;
            if (a.Width > 0 && b.Width > 0)
                width += margin;

            return new Size(width, Math.Max(a.Height, b.Height));
        }

        /// <summary>
        /// 
        /// <para>Given two <see cref="Size"/>s that are to be stacked one above the other, calculates the area that
        /// they will occupy when stacked thus.</para>
        /// </summary>
        /// 
        /// <param name="a">The first <see cref="Size"/>, that will appear at the top.</param>
        /// <param name="b">The second <see cref="Size"/>, that will appear at the bottom.</param>
        /// 
        /// <returns>The <see cref="Size"/> of the area that <paramref name="a"/> and <paramref name="b"/> will
        /// occupy when positioned one above the other.</returns>
        public static Size AddVertically(Size a, Size b)
        {
            // This is the vertical counterpart of AddHorizontally: heights add up, the width is
            // the wider of the two, and there is no margin.
            return new Size(Math.Max(a.Width, b.Width), a.Height + b.Height);
        }

        /// <summary>
        /// 
        /// <para>Converts a <see cref="System.Drawing.Color"/> into pre-multiplied alpha form, as an
        /// array of four floating-point values.</para>
        /// 
        /// <para>In pre-multiplied alpha form, the result will be an array where the first element is the
        /// A (alpha) component, and each of the rest of the array is the amount of R, G or B in the
        /// <see cref="Color"/>, as a floating point value between 0.0f and 1.0f, multiplied by the
        /// alpha value.  With an alpha of 1.0f, the first value
        /// returned will be 1.0f, and the other three values the RGB value expressed as a
        /// floating-point value between 0.0f and 1.0f.</para>
        /// </summary>
        /// 
        /// <param name="colour">The <see cref="Color"/> to convert to pre-multiplied alpha form.</param>
        /// 
        /// <returns>A four-element floating-point array containing an A, R, G and B component,
        /// adjusted with pre-multiplied alpha.</returns>
        public static float[] ColourToPArgb(Color colour)
        {
            // Known colours are rebuilt through FromKnownColor before their components are read,
            // so system colours take their component values from that lookup.
            if (colour.IsKnownColor)
                colour = Color.FromKnownColor(colour.ToKnownColor());

            // The components come out in the 0 to 1 range. The colour channels are multiplied by
            // alpha, so a fully transparent colour becomes all zeros whatever its RGB was.
            float alpha = (float)colour.A / 255.0f;
            return new float[] { alpha,
                                 alpha * (float)colour.R / 255.0f,
                                 alpha * (float)colour.G / 255.0f,
                                 alpha * (float)colour.B / 255.0f };
        }

        /// <summary>
        /// 
        /// <para>Converts a <see cref="System.Drawing.Color"/> into ARGB form, as an array of
        /// four floating-point values.</para>
        /// 
        /// <para>In ARGB form, the result will be an array where the first element is the
        /// A (alpha) component, and each of the rest of the array is the amount of R, G or B in the
        /// <see cref="Color"/>, as a floating-point value between 0.0f and 1.0f.  The RGB components
        /// will be unmodified, unlike the <see cref="ColourToPArgb"/> function.</para>
        /// </summary>
        /// 
        /// <param name="colour">The <see cref="Color"/> to convert to ARGB form.</param>
        /// 
        /// <returns>A four-element floating-point array containing an unmodified A, R, G and B
        /// component.</returns>
        public static float[] ColourToArgb(Color colour)
        {
            // Known colours are resolved the same way as in ColourToPArgb, so the two conversions
            // agree on the same input.
            if (colour.IsKnownColor)
                colour = Color.FromKnownColor(colour.ToKnownColor());

            float alpha = (float)colour.A / 255.0f;
            return new float[] { alpha,
                                 ((float)colour.R / 255.0f),
                                 ((float)colour.G / 255.0f),
                                 ((float)colour.B / 255.0f) };
        }

        /// <summary>
        /// 
        /// <para>Converts a four-element array of floating-point values in pre-multiplied alpha
        /// form to a <see cref="System.Drawing.Color"/> value.</para>
        /// 
        /// <para>In pre-multiplied alpha form, the array is expected to have the A (alpha) component
        /// at position 0 in the array, and each of the remaining three positions should contain an
        /// R, G and B value, respectively.  Each of these values should be multiplied by the alpha
        /// value, and be between 0.0f and 1.0f.</para>
        /// </summary>
        /// 
        /// <param name="pargb">A four-element floating-point array containing an A, R, G and B
        /// component, adjusted with pre-multiplied alpha.</param>
        /// 
        /// <returns>A <see cref="Color"/> that encodes the A, R, G and B components of the
        /// <paramref name="pargb"/> array.</returns>
        public static Color ColourFromPArgb(float[] pargb)
        {
            if (pargb == null)
                throw new ArgumentNullException("pargb");
            if (pargb.Length != 4)
                throw new ArgumentOutOfRangeException("pargb.Length");

            float alpha = pargb[0];
            // A zero alpha returns Color.Transparent before the division below. Any RGB values in
            // the array are dropped, because they cannot be recovered once they have been
            // multiplied by zero.
            if (alpha == 0.0f)
                return Color.Transparent;

            // Divide out the alpha multiplier, and bring down to fit in the 0..255 range.
            byte A = (byte)Math.Max(0, Math.Min(255, DrawingUtils.Round(255.0f * alpha)));
            // Dividing by alpha undoes the premultiplication. Out-of-range results are clamped to
            // 0 to 255 before the cast to byte, so inputs outside 0 to 1 saturate instead of
            // wrapping. For example, {0.5, 0.25, 0, 0} gives A 128 (127.5 rounded up) and R 128
            // (255 × 0.25 / 0.5 = 127.5).
            byte R = (byte)Math.Max(0, Math.Min(255, DrawingUtils.Round(255.0f * pargb[1] / alpha)));
            byte G = (byte)Math.Max(0, Math.Min(255, DrawingUtils.Round(255.0f * pargb[2] / alpha)));
            byte B = (byte)Math.Max(0, Math.Min(255, DrawingUtils.Round(255.0f * pargb[3] / alpha)));
            return Color.FromArgb((int)A, (int)R, (int)G, (int)B);
        }

        /// <summary>
        /// 
        /// <para>Converts a four-element array of floating-point values in simple ARGB
        /// form to a <see cref="System.Drawing.Color"/> value.</para>
        /// 
        /// <para>In ARGB form, the array is expected to have the A (alpha) component
        /// at position 0 in the array, and each of the remaining three positions should contain an
        /// R, G and B value, respectively.  Each of these values should be between
        /// 0.0f and 1.0f.</para>
        /// </summary>
        /// 
        /// <param name="argb">A four-element floating-point array containing an A, R, G and B
        /// component, in unmodified form.</param>
        /// 
        /// <returns>A <see cref="Color"/> that encodes the A, R, G and B components of the
        /// <paramref name="argb"/> array.</returns>
        public static Color ColourFromArgb(float[] argb)
        {
            if (argb == null)
                throw new ArgumentNullException("argb");
            if (argb.Length != 4)
                throw new ArgumentOutOfRangeException("argb.Length");

            float alpha = argb[0];
            // As in ColourFromPArgb, a zero alpha always gives Color.Transparent, whatever the RGB
            // values are.
            if (alpha == 0.0f)
                return Color.Transparent;

            // Bring down to fit in the 0..255 range.
            byte A = (byte)Math.Max(0, Math.Min(255, DrawingUtils.Round(255.0f * alpha)));
            // Each channel is clamped to 0 to 255 before the cast to byte, so values outside 0 to
            // 1, such as a colour matrix result, saturate instead of wrapping.
            byte R = (byte)Math.Max(0, Math.Min(255, DrawingUtils.Round(255.0f * argb[1])));
            byte G = (byte)Math.Max(0, Math.Min(255, DrawingUtils.Round(255.0f * argb[2])));
            byte B = (byte)Math.Max(0, Math.Min(255, DrawingUtils.Round(255.0f * argb[3])));
            return Color.FromArgb((int)A, (int)R, (int)G, (int)B);
        }

        /// <summary>
        /// 
        /// <para>Takes two <see cref="Color"/>s, <paramref name="x"/> and
        /// <paramref name="y"/>, and linearly interpolates between them, where
        /// <paramref name="lambda"/> indicates what to calculate.</para>
        /// 
        /// <para>If <paramref name="lambda"/> is 0.0f, the value <paramref name="x"/>
        /// will be returned; if <paramref name="lambda"/> is 1.0f, the value
        /// <paramref name="y"/> will be returned.</para>
        /// </summary>
        /// 
        /// <param name="x">A <see cref="Color"/> to interpolate between;
        /// the final value will appear to be closer to this colour if
        /// <paramref name="lambda"/> is closer to 0.0f.</param>
        /// 
        /// <param name="y">A <see cref="Color"/> to interpolate between;
        /// the final value will appear to be closer to this colour if
        /// <paramref name="lambda"/> is closer to 1.0f.</param>
        /// 
        /// <param name="lambda">A value between 0.0f and 1.0f dictating what
        /// colour is interpolated in between <paramref name="x"/> and
        /// <paramref name="y"/>.</param>
        /// 
        /// <returns>A <see cref="Color"/> interpolated between
        /// <paramref name="x"/> and <paramref name="y"/>,
        /// depending on <paramref name="lambda"/>.</returns>
        public static Color InterpolateColours(this Color x, Color y, float lambda)
        {
            // The blend is done in premultiplied form, so a transparent end point adds no colour
            // of its own. Halfway between opaque red and fully transparent black gives red at half
            // alpha, not a dark red.
            float[] xPArgb = ColourToPArgb(x);
            float[] yPArgb = ColourToPArgb(y);
            // Lambda is not limited to 0 to 1. Values outside that range extrapolate, and the
            // clamping in ColourFromPArgb keeps the result a valid colour.
            float oneMinusLambda = 1.0f - lambda;
            return ColourFromPArgb(new float[] { (xPArgb[0] * oneMinusLambda) + (yPArgb[0] * lambda),
                                                 (xPArgb[1] * oneMinusLambda) + (yPArgb[1] * lambda),
                                                 (xPArgb[2] * oneMinusLambda) + (yPArgb[2] * lambda),
                                                 (xPArgb[3] * oneMinusLambda) + (yPArgb[3] * lambda) });
        }

        /// <summary>
        /// 
        /// <para>Given a background <see cref="Color"/>, <paramref name="below"/>, and a
        /// foreground <see cref="Color"/>, <paramref name="onTop"/>, returns the result of
        /// literally drawing the <paramref name="onTop"/> colour over the background.</para>
        /// <para>The final result may, or may
        /// not be the same as either of the colours passed in, because this function takes the
        /// alpha value into account.  If you need a colour <em>for</em> a particular alpha value,
        /// use the <see cref="InterpolateColours"/> function instead, where the final result
        /// will instead just be determined by an interpolation lambda.</para>
        /// </summary>
        /// 
        /// <param name="below">The background <see cref="Color"/>.</param>
        /// 
        /// <param name="onTop">The foreground <see cref="Color"/>, whose alpha value is taken into
        /// account when the function determines the final result to return.</param>
        /// 
        /// <returns>The result of literally drawing <paramref name="onTop"/> over <paramref
        /// name="below"/>, taking into consideration the alpha level of
        /// <paramref name="onTop"/>.</returns>
        public static Color OverprintColour(Color below, Color onTop)
        {
            float[] belowPArgb = ColourToPArgb(below);
            float[] onTopPArgb = ColourToPArgb(onTop);
            // This is source-over compositing of premultiplied values. If onTop is fully opaque,
            // the result is onTop. If onTop has zero alpha, the result is below as it stands.
            float oneMinusAlpha = 1.0f - onTopPArgb[0];
            return ColourFromPArgb(new float[] { (belowPArgb[0] * oneMinusAlpha) + onTopPArgb[0],
                                                 (belowPArgb[1] * oneMinusAlpha) + onTopPArgb[1],
                                                 (belowPArgb[2] * oneMinusAlpha) + onTopPArgb[2],
                                                 (belowPArgb[3] * oneMinusAlpha) + onTopPArgb[3] });
        }

        /// <summary>
        /// 
        /// <para>Given a colour matrix, and a <see cref="Color"/>, constructs an
        /// equivalent to the mathematical transform contained in the colour
        /// matrix object, and returns a new <see cref="Color"/> instance.</para>
        /// </summary>
        /// 
        /// <param name="matrix">The <see cref="ColorMatrix"/> to use to transform
        /// <paramref name="colour"/>.</param>
        /// 
        /// <param name="colour">The <see cref="Color"/> to transform using the
        /// transform contained in the <paramref name="matrix"/>.</param>
        /// 
        /// <returns>A new <see cref="Color"/> corresponding to the result of
        /// transforming <paramref name="colour"/> using the transform contained in
        /// <paramref name="matrix"/>.</returns>
        public static Color TransformColour(ColorMatrix matrix, Color colour)
        {
            // The colour channels are read without premultiplying, because the ColorMatrix is
            // applied to straight ARGB values.
            float[] argb = ColourToArgb(colour);
            // A null matrix acts as the identity. The colour still goes through the float round
            // trip, so known colours come back as plain ARGB values, and a colour with zero alpha
            // comes back as Color.Transparent.
            if (matrix == null)
                return ColourFromArgb(argb);

            // The ColorMatrix is transposed relative to the arithmetic used here,
            // and keeps alpha in its last row rather than its first.
            return ColourFromArgb(new float[] { (argb[0] * matrix.Matrix33) + (argb[1] * matrix.Matrix03) + (argb[2] * matrix.Matrix13) + (argb[3] * matrix.Matrix23) + matrix.Matrix43,
                                                (argb[0] * matrix.Matrix30) + (argb[1] * matrix.Matrix00) + (argb[2] * matrix.Matrix10) + (argb[3] * matrix.Matrix20) + matrix.Matrix40,
                                                (argb[0] * matrix.Matrix31) + (argb[1] * matrix.Matrix01) + (argb[2] * matrix.Matrix11) + (argb[3] * matrix.Matrix21) + matrix.Matrix41,
                                                (argb[0] * matrix.Matrix32) + (argb[1] * matrix.Matrix02) + (argb[2] * matrix.Matrix12) + (argb[3] * matrix.Matrix22) + matrix.Matrix42 });
        }

        /// <summary>
        /// The colour sits 48% of the way from the control background to the control text colour.
        /// It is recomputed on every read, so it follows changes to the system colours.
        /// </summary>
        public static Color GreyText { get { return InterpolateColours(SystemColors.Control, SystemColors.ControlText, 0.48f); } }

        /// <summary>
        /// 
        /// <para>Given a length expressed in pixels at the standard 96 DPI scale, returns
        /// the same length, scaled for the current screen DPI setting.</para>
        /// 
        /// <para>On a standard 96 DPI display, this returns the same value that is
        /// passed in; on HiDPI displays and in high-DPI settings, the value returned
        /// will be adjusted to accommodate your hardware.</para>
        /// </summary>
        /// 
        /// <param name="length">The length to be adjusted, in pixels at the
        /// standard 96 DPI scale.</param>
        /// 
        /// <returns>The length that was passed in, scaled for the current mode
        /// that Windows is running under.</returns>
        public static int ScaleForDpi(this int length)
        {
            // The result is rounded to the nearest pixel, not truncated. At 120 DPI, 13 becomes
            // 16.25 and returns 16, and 14 becomes 17.5 and returns 18.
            return Round(length * DpiScaleFactor);
        }

        /// <summary>
        /// 
        /// <para>Given a length expressed in pixels at the standard 96 DPI scale, returns
        /// the same length, scaled for the current screen DPI setting.</para>
        /// 
        /// <para>On a standard 96 DPI display, this returns the same value that is
        /// passed in; on HiDPI displays and in high-DPI settings, the value returned
        /// will be adjusted to accommodate your hardware.</para>
        /// </summary>
        /// 
        /// <param name="length">The length to be adjusted, in pixels at the
        /// standard 96 DPI scale.</param>
        /// 
        /// <returns>The length that was passed in, scaled for the current mode
        /// that Windows is running under.</returns>
        public static float ScaleForDpi(float length)
        {
            // No rounding is done here, so fractional pixel values carry through to GDI+ float
            // drawing.
            return length * DpiScaleFactor;
        }

        /// <summary>
        /// 
        /// <para>Given a <see cref="System.Drawing.Size"/> expressed in pixels at
        /// the standard 96 DPI scale, returns the same <see cref="System.Drawing.Size"/>,
        /// scaled for the current screen DPI setting.</para>
        /// 
        /// <para>On a standard 96 DPI display, this returns the same value that is passed
        /// in; on HiDPI displays and in high-DPI settings, the value returned will be adjusted to
        /// accommodate your hardware.</para>
        /// </summary>
        /// 
        /// <param name="size">The <see cref="System.Drawing.Size"/> to be adjusted,
        /// in pixels at the standard 96 DPI scale.</param>
        /// 
        /// <returns>The <see cref="System.Drawing.Size"/> that was passed in, scaled
        /// for the current mode that Windows is running under.</returns>
        public static Size ScaleForDpi(this Size size)
        {
            // At exactly 96 DPI the size is returned unchanged without any float arithmetic.
            if (!NeedScaling)
                return size;

            // Width and height are rounded separately, so the aspect ratio can shift by up to a
            // pixel. At 1.25, a size of 10 by 15 becomes 13 by 19 (12.5 and 18.75 rounded).
            return new Size(Round(size.Width * DpiScaleFactor), Round(size.Height * DpiScaleFactor));
        }

        /// <summary>
        /// 
        /// <para>Given a <see cref="PaddingEx"/> size expressed in pixels at the standard 96 DPI
        /// scale, returns the same <see cref="PaddingEx"/>, scaled for the current screen DPI
        /// setting.</para>
        /// 
        /// <para>On a standard 96 DPI display, this returns the same value that is passed in; on
        /// HiDPI displays and in high-DPI settings, the value returned will be adjusted to
        /// accommodate your hardware.</para>
        /// </summary>
        /// 
        /// <param name="padding">The <see cref="PaddingEx"/> to be adjusted, in pixels at the
        /// standard 96 DPI scale.</param>
        /// 
        /// <returns>The <see cref="PaddingEx"/> that was passed in, scaled for the current mode
        /// that Windows is running under.</returns>
        public static PaddingEx ScaleForDpi(this PaddingEx padding)
        {
            if (!NeedScaling)
                return padding;

            // Each edge goes through the int overload, so each one is rounded on its own, the same
            // way as a single length.
            return new PaddingEx(ScaleForDpi(padding.Left), ScaleForDpi(padding.Top), ScaleForDpi(padding.Right), ScaleForDpi(padding.Bottom));
        }

        /// <summary>
        /// 
        /// <para>Given an <see cref="Image"/>, this function will return the size that the
        /// <see cref="Image"/> should be scaled to so that it appears the same size on
        /// displays of different DPI.</para>
        /// 
        /// <para>A return value equal to the <see cref="Image"/>'s standard size can be
        /// assumed to indicate that the <see cref="Image"/> is already in the correct size,
        /// so does not need to be scaled.</para>
        /// </summary>
        /// 
        /// <param name="image">The <see cref="Image"/> to compute the scaled size for.</param>
        /// 
        /// <returns>A <see cref="Size"/> containing the required size, scaled for the current
        /// DPI.</returns>
        public static Size ImageSizeForDpi(this Image image)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            // This uses the image's own resolution instead of the 96 DPI standard, so an image
            // saved at screen resolution keeps its pixel size. A 16 by 16 image at 96 DPI shown at
            // 144 DPI becomes 24 by 24. The vertical resolution is used for both axes.
            float scale = DrawingUtils.ScreenDpi / image.VerticalResolution;
            return new Size(Round((float)image.Width * scale), Round((float)image.Height * scale));
        }

        /// <summary>
        /// 
        /// <para>Given two <see cref="Size"/> objects, calculates a <see cref="Size"/> whose
        /// <see cref="Size.Width"/> is the maximum of the <see cref="Size.Width"/>s of each
        /// of the passed-in <see cref="Size"/>s, and whose <see cref="Size.Height"/> is the
        /// maximum of the <see cref="Size.Height"/>s of each of the passet in <see cref="Size"/>s.</para>
        /// </summary>
        /// 
        /// <param name="sz1">The first <see cref="Size"/> to calculate the maximum with.</param>
        /// <param name="sz2">The second <see cref="Size"/> to calculate the maximum with.</param>
        /// 
        /// <returns>A <see cref="Size"/> whose <see cref="Size.Width"/> is the maximum of
        /// <paramref name="sz1"/> and <paramref name="sz2"/>'s <see cref="Size.Width"/>s,
        /// and whose <see cref="Size.Height"/> is the maximum of <paramref name="sz1"/> and
        /// <paramref name="sz2"/>'s <see cref="Size.Height"/>s.</returns>
        public static Size Max(Size sz1, Size sz2)
        {
            // Width and height are taken separately, so the result may match neither input. For
            // example, 10 by 30 and 20 by 5 give 20 by 30.
            return new Size(Math.Max(sz1.Width, sz2.Width), Math.Max(sz1.Height, sz2.Height));
        }

        /// <summary>
        /// 
        /// <para>Given two <see cref="Size"/> objects, calculates a <see cref="Size"/> whose
        /// <see cref="Size.Width"/> is the minimum of the <see cref="Size.Width"/>s of each
        /// of the passed-in <see cref="Size"/>s, and whose <see cref="Size.Height"/> is the
        /// minimum of the <see cref="Size.Height"/>s of each of the passet in <see cref="Size"/>s.</para>
        /// </summary>
        /// 
        /// <param name="sz1">The first <see cref="Size"/> to calculate the minimum with.</param>
        /// <param name="sz2">The second <see cref="Size"/> to calculate the minimum with.</param>
        /// 
        /// <returns>A <see cref="Size"/> whose <see cref="Size.Width"/> is the minimum of
        /// <paramref name="sz1"/> and <paramref name="sz2"/>'s <see cref="Size.Width"/>s,
        /// and whose <see cref="Size.Height"/> is the minimum of <paramref name="sz1"/> and
        /// <paramref name="sz2"/>'s <see cref="Size.Height"/>s.</returns>
        public static Size Min(Size sz1, Size sz2)
        {
            // Width and height are taken separately, so the result may match neither input. For
            // example, 10 by 30 and 20 by 5 give 10 by 5.
            return new Size(Math.Min(sz1.Width, sz2.Width), Math.Min(sz1.Height, sz2.Height));
        }

        /// <summary>
        /// 
        /// <para>Clips the drawing region of a <see cref="Graphics"/> instance until the
        /// <see cref="IDisposable.Dispose"/> method is called on the <see cref="IDisposable"/>
        /// returned from this function.</para>
        /// </summary>
        /// 
        /// <param name="g">The <see cref="Graphics"/> instance to adjust the
        /// <see cref="Graphics.Clip"/> of.</param>
        /// <param name="rectangle">The rectangle to clip drawing to.</param>
        /// 
        /// <returns>An <see cref="IDisposable"/> that can be disposed to restore the
        /// previous <see cref="Graphics.Clip"/> rectangle.</returns>
        public static IDisposable ClipGraphics(Graphics g, RectangleF rectangle)
        {
            if (g == null)
                throw new ArgumentNullException("g");

            // The current clip is cloned before it is replaced, and the clone is what gets
            // restored. It is disposed once it has been put back.
            Region oldClip;
            using (Region currentClip = g.Clip)
                oldClip = currentClip.Clone();
            using (Region newClip = new Region(rectangle))
                g.Clip = newClip;

            // Dispose the returned object before the Graphics itself, and in reverse order when
            // calls are nested. Disposing an outer scope first would bring back its clip while an
            // inner one is still expected to be in force.
            return DisposeUtils.ActionDisposable(delegate {
                g.Clip = oldClip;
                oldClip.Dispose();
            });
        }
    }
}
