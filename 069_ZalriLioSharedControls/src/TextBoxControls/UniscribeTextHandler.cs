using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

// Refer to MSDN documentation for ScriptStringAnalyse, ScriptStringCPtoX,
// ScriptStringXtoCP, ScriptStringFree, and ScriptStringOut for an explanation
// of these APIs

namespace ZalriLio.Shared.Controls.TextBoxControls
{
    /// <summary>
    /// Lays out and paints one line of text at a time and maps between pixel x, caret x and
    /// character index. It has a fixed-width path for simple lines and a Uniscribe path for
    /// everything else. Every public method selects m_HFont into the given DC and puts the previous
    /// font back before it returns.
    /// </summary>
    internal sealed class UniscribeTextHandler : IDisposable
    {
        /// <summary>
        /// A stretch of characters that share one CharacterFormat. Start is an index into the line,
        /// and Length is filled in after all runs are collected, from the Start of the next run.
        /// </summary>
        internal class Run
        {
            public int Start;
            public int Length;
            public CharacterFormat CharacterFormat;

            public Run(int start, CharacterFormat characterFormat)
            {
                Start = start;
                Length = 0;
                CharacterFormat = characterFormat;
            }
        }
        /// <summary>
        /// This list is reused by every render call, so its contents only belong to the line being
        /// drawn at the moment.
        /// </summary>
        private IList<Run> m_Runs = new List<Run>();

        private int m_TabWidth;

        /// <summary>
        /// SSA_TAB makes the analysis expand tabs using m_TabDef. SSA_FALLBACK and SSA_LINK let
        /// characters that the font lacks be drawn with another font.
        /// </summary>
        private const Uniscribe.AnalyseFlags m_AnalyseFlags = Uniscribe.AnalyseFlags.SSA_FALLBACK | Uniscribe.AnalyseFlags.SSA_GLYPHS | Uniscribe.AnalyseFlags.SSA_LINK | Uniscribe.AnalyseFlags.SSA_TAB;
        private Uniscribe.SCRIPT_TABDEF m_TabDef;
        private System.Drawing.Font m_Font;
        private IntPtr m_HFont;
        private bool m_IsFixedWidth;

        [DllImport("gdi32.dll", EntryPoint = "GetTextExtentPoint32W")]
        private static extern bool GetTextExtentPoint32W(IntPtr hdc, [MarshalAs(UnmanagedType.LPWStr)] String lpString, int cbString, out Uniscribe.SIZE lpSize);

        [DllImport("gdi32.dll", EntryPoint = "ExtTextOut", CharSet = CharSet.Auto)]
        internal static extern short ExtTextOut(IntPtr hdc, int X, int Y, Uniscribe.ScriptOutOptions fuOptions, ref Uniscribe.RECT lprc, [MarshalAs(UnmanagedType.LPWStr)] String lpString, uint cbCount, Int32[] lpDx);

        public System.Drawing.Font Font
        {
            get
            {
                return m_Font;
            }
            // Setting the font also creates a GDI font handle and decides whether the fast
            // fixed-width path may be used.
            set
            {
                m_Font = value;
                if (m_HFont != IntPtr.Zero)
                    Uniscribe.DeleteObject(m_HFont);
                m_HFont = value.ToHfont();

                // Check for fixed-width font
                using(Image bmp = new Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        SizeF iSize = g.MeasureString("i", m_Font);
                        SizeF wSize = g.MeasureString("w", m_Font);
                        // The font counts as fixed-width when a narrow glyph and a wide glyph
                        // measure the same. This assumes every character in the font has that same
                        // advance.
                        m_IsFixedWidth = (iSize.Width == wSize.Width);
                    }
                }
            }
        }

        public int TabWidth
        {
            get
            {
                return m_TabWidth;
            }
            // The new tab definition is built before the old one is disposed, so m_TabDef always
            // holds a live definition.
            set
            {
                m_TabWidth = value;
                var oldTabDef = m_TabDef;
                m_TabDef = new Uniscribe.SCRIPT_TABDEF(m_TabWidth);
                oldTabDef.Dispose();
            }
        }

        public UniscribeTextHandler(System.Drawing.Font font, int tabWidth = 8)
        {
            m_TabWidth = tabWidth;
            m_TabDef = new Uniscribe.SCRIPT_TABDEF(tabWidth);
            Font = font;
        }

        /// <summary>
        /// Callers must pass a non-empty line, because the last character is read without a length
        /// check. A trailing '\r' is left out of the check. Lines longer than 1000 characters
        /// return true without calling ScriptIsComplex.
        /// </summary>
        private bool IsSimple(string line)
        {
            var length = line.Length;
            if (line[length - 1] == '\r')
                length = line.Length - 1;
            if (length > 1000)
                return true;
            return Uniscribe.ScriptIsComplex(line, length, Uniscribe.IsComplex.SIC_COMPLEX) != 0;
        }

        /// <summary>
        /// Paints a line starting at (x, y). Runs that begin past the right edge of clipRegion are
        /// skipped. When drawToEdge is set, the space after the text is filled with the background
        /// colour of the last run.
        /// </summary>
        public void RenderLine(IntPtr hdc, string line, ICharacterFormatProvider formatProvider, int x, int y, int lineHeight, Rectangle clipRegion, bool drawToEdge)
        {
            if (line.Length == 0)
                return;

            // this will ensure neat tidy cleanup regardless of how we leave this function
            var oldHfont = Uniscribe.SelectObject(hdc, m_HFont);

            try
            {
                // if the font is fixed width and the line is simple,
                // we have a quicker way of rendering it
                if (m_IsFixedWidth && IsSimple(line))
                {
                    SimpleRenderLine(hdc, line, formatProvider, x, y, lineHeight, clipRegion, drawToEdge);
                    return;
                }

                // The width of a single tab, measured with the current font, is the tab stop
                // spacing that PaintRun passes to Uniscribe.
                var tabWidth = GetLineWidth(hdc, "\t");
                BuildRuns(line, formatProvider);

                var paintX = x;
                long itemWidth;
                for (int i = 0; i < m_Runs.Count; ++i)
                {
                    var currentRun = m_Runs[i];
                    PaintRun(hdc, clipRegion, paintX, y, line.Substring(currentRun.Start, currentRun.Length), currentRun, x, tabWidth, out itemWidth);

                    // Runs are laid out left to right, each one starting where the previous run's
                    // measured width ended.
                    paintX += (int)itemWidth;

                    // don't paint beyond the clipping rectangle
                    if (paintX > clipRegion.Right)
                        break;
                }

                if (drawToEdge && paintX < clipRegion.Right)
                {
                    var lastColor = m_Runs[m_Runs.Count - 1].CharacterFormat.BackColor;
                    FillRectangle(hdc, clipRegion, lastColor, paintX, y, clipRegion.Right - paintX, lineHeight);
                }
            }
            finally
            {
                Uniscribe.SelectObject(hdc, oldHfont);
            }
        }

        /// <summary>
        /// Measures the width of a space in the font that is currently selected into hdc, so the
        /// font must already be selected. The fixed-width paths use this as the width of every
        /// character.
        /// </summary>
        private int CalculateLetterWidth(IntPtr hdc)
        {
            Uniscribe.SIZE iTextSize;
            GetTextExtentPoint32W(hdc, " ", 1, out iTextSize);
            return iTextSize.cx;
        }

        /// <summary>
        /// Fast path for fixed-width fonts. Each character sits at x + index * letterWidth, and
        /// only the characters that fall inside clipRegion are drawn.
        /// </summary>
        public void SimpleRenderLine(IntPtr hdc, string line, ICharacterFormatProvider formatProvider, int x, int y, int lineHeight, Rectangle clipRegion, bool drawToEdge)
        {
            // The assumption: fixed-width font has IsFixedWidth member == TRUE in
            // the DECL (but that is not in LOGFONT so we must check separately), and the text
            // does not contain any 'complex' characters - we have to check the whole line though.

            // if the font is fixed width and the line is simple,
            // we have a quicker way of rendering it
            var letterWidth = CalculateLetterWidth(hdc);

            if (line.Length == 0)
                return;

            // calculate the rectangle we must paint in, given the supplied rectangle and the character positions
            var paintRect = new Uniscribe.RECT(clipRegion);
            // the indeces of the first and last char that are visible
            var firstChar = (clipRegion.Left - x) / letterWidth - 1;
            var lastChar = (clipRegion.Right - x)  / letterWidth + 1;
            if (firstChar < 0)
                firstChar = 0;
            if (lastChar >= line.Length)
                lastChar = line.Length - 1;

            // the count of visible characters on a line
            var iCharCount = lastChar - firstChar + 1;

            // the first character's x coordinate
            var iX = x + letterWidth * firstChar;

            // When the clip lies completely to the right of the text, the count is zero or less
            // and nothing is drawn apart from the fill to the edge.
            if (iCharCount > 0)
            {
                // iterate through the runs
                m_Runs.Clear();
                // Formats are read only for the range firstChar..lastChar. The last run is cut off
                // at lastChar + 1 rather than at the end of the line.
                formatProvider.MoveTo(firstChar);
                while (formatProvider.GetNextFormat(lastChar))
                {
                    var fmt = formatProvider.CurrentFormat;
                    m_Runs.Add(new Run(fmt.Start, fmt));
                }

                for (int i = 0; i < m_Runs.Count; ++i)
                {
                    var cur = m_Runs[i];

                    if (i >= m_Runs.Count - 1)
                        cur.Length = (lastChar + 1) - cur.Start;
                    else
                    {
                        var nxt = m_Runs[i + 1];
                        cur.Length = nxt.Start - cur.Start;
                    }
                }

                foreach (var curRun in m_Runs)
                {
                    if (curRun.Length > 0)
                    {
                        var format = curRun.CharacterFormat;

                        Uniscribe.COLORREF backCol;
                        Uniscribe.COLORREF foreCol;

                        if (format.Selected)
                        {
                            backCol = new Uniscribe.COLORREF(SystemColors.Highlight);
                            foreCol = new Uniscribe.COLORREF(SystemColors.HighlightText);
                        }
                        else
                        {
                            backCol = new Uniscribe.COLORREF(format.BackColor);
                            foreCol = new Uniscribe.COLORREF(format.ForeColor);
                        }

                        var oldBackColor = Uniscribe.SetBkColor(hdc, backCol);
                        var oldForeColor = Uniscribe.SetTextColor(hdc, foreCol);

                        // set the background transparent, if need be
                        // save old mode in oldBackMode var
                        var backMode = Uniscribe.BkMode.OPAQUE;
                        // The returned previous mode is stored in backMode, so it can be put back
                        // after the run is drawn.
                        if (format.BackColor == System.Drawing.Color.Transparent)
                            backMode = Uniscribe.SetBkMode(hdc, Uniscribe.BkMode.TRANSPARENT);

                        // the substring to render
                        var subString = line.Substring(curRun.Start, curRun.Length);

                        // change any \r or \n in the substring to a space (this is our multiline marker),
                        //  otherwise we get marks.
                        subString = subString.Replace('\r', ' ');
                        subString = subString.Replace('\n', ' ');

                        // The left edge of the paint rectangle only moves rightwards. It never
                        // goes left of the clip or of the run's first character.
                        if (paintRect.left < iX)
                            paintRect.left = iX;

                        // In a fixed-width font, each run's pixel width is its character count
                        // times letterWidth. For example, 7 characters at 9 pixels take 63 pixels.
                        var iSubStringLen = curRun.Length * letterWidth;

                        // how much space should the string take
                        if (paintRect.left + iSubStringLen > clipRegion.Right)
                            paintRect.right = clipRegion.Right;
                        else if (paintRect.left > iX + iSubStringLen)
                            paintRect.right = paintRect.left;
                        else
                            paintRect.right = iX + iSubStringLen;

                        // The advance of every glyph is forced to letterWidth, so the drawn text
                        // lines up with the grid used for caret maths.
                        var pDx = new int[subString.Length];

                        for (int i = 0; i < pDx.Length; i++)
                            pDx[i] = letterWidth;

                        Uniscribe.ScriptOutOptions options;

                        // if back color is transparent, then we only treat this as clipping
                        if (format.BackColor == Color.Transparent && !format.Selected)
                            options = Uniscribe.ScriptOutOptions.ETO_CLIPPED;
                        else 
                            options = Uniscribe.ScriptOutOptions.ETO_CLIPPED | Uniscribe.ScriptOutOptions.ETO_OPAQUE;

                        // ETO_CLIPPED keeps the drawing inside paintRect. ETO_OPAQUE also fills
                        // paintRect with the background colour, and it is left out only for an
                        // unselected run whose background is transparent.
                        ExtTextOut(hdc, iX, y, options,
                            ref paintRect, subString, (uint)curRun.Length, pDx);

                        // restore old colors
                        Uniscribe.SetBkColor(hdc, oldBackColor);
                        Uniscribe.SetTextColor(hdc, oldForeColor);

                        // restore the back transparency, if need be
                        if (format.BackColor == System.Drawing.Color.Transparent)
                            Uniscribe.SetBkMode(hdc, backMode);

                        // move to the next position
                        iX += iSubStringLen;

                    }
                }
            }

            // now do the rest - the text to the right outside of the rendered characters, to the right edge of the control.
            iX = x + line.Length * letterWidth;

            if (drawToEdge)
            {
                // The format is read at the last character, so the fill uses that character's
                // background colour.
                formatProvider.MoveTo(line.Length - 1);
                
                if (formatProvider.GetNextFormat(line.Length))
                {
                    var lastColor = formatProvider.CurrentFormat.BackColor;
                    FillRectangle(hdc, clipRegion, lastColor, iX, y, clipRegion.Right - iX, lineHeight);
                }
            }
        }

        private void BuildRuns(string line, ICharacterFormatProvider formatProvider)
        {
            // Build up list of character runs
            m_Runs.Clear();

            // Scan over string generating runs of characters
            while (formatProvider.GetNextFormat(line.Length))
            {
                var fmt = formatProvider.CurrentFormat;
                var curRun = new Run(fmt.Start, fmt);
                m_Runs.Add(curRun);
            }

            // Generate the length of each run, given its start
            for (int i = 0; i < m_Runs.Count; ++i)
            {
                var cur = m_Runs[i];

                if (i >= m_Runs.Count - 1)
                    cur.Length = line.Length - cur.Start;
                else
                {
                    var nxt = m_Runs[i + 1];
                    cur.Length = nxt.Start - cur.Start;
                }
            }
        }

        /// <summary>
        /// Fills the part of the given rectangle that lies inside the clip with colour c. Nothing
        /// is drawn when the two do not overlap.
        /// </summary>
        private void FillRectangle(IntPtr hdc, Rectangle clipRectange, System.Drawing.Color c, int x, int y, int width, int height)
        {
            var allowedClipRectangle = Rectangle.Intersect(clipRectange, new Rectangle(x, y, width, height));
            var iRenderBackRect = new Uniscribe.RECT(allowedClipRectangle);

            if (allowedClipRectangle.Width <= 0 || allowedClipRectangle.Height <= 0)
                return;

            var iBackCol = new Uniscribe.COLORREF(c);
            var iOldBackCol = Uniscribe.SetBkColor(hdc, iBackCol);

            // ExtTextOut with ETO_OPAQUE and no string only paints the rectangle in the current
            // background colour.
            Uniscribe.ExtTextOut(hdc, 0, 0, Uniscribe.ScriptOutOptions.ETO_OPAQUE, ref iRenderBackRect, IntPtr.Zero, 0, IntPtr.Zero);

            Uniscribe.SetBkColor(hdc, iOldBackCol);
        }

        // x: the position in hdc to output this run, y: position in hdc
        private void PaintRun(IntPtr hdc, Rectangle clipRegion, int x, int y, string line, Run run, int lineStart, int tabWidth, out long width)
        {
            Uniscribe.HRESULT retVal;

            // calculate the rectangle we must paint in, given the supplied rectangle and character positions
            var paintRect = new Uniscribe.RECT(clipRegion);
            if (x > paintRect.left)
                paintRect.left = x;

            // Convert colours to unmanaged versions
            var foreCol = new Uniscribe.COLORREF(run.CharacterFormat.ForeColor);
            var backCol = new Uniscribe.COLORREF(run.CharacterFormat.BackColor);

            // Set the new colours
            var oldForeColor = Uniscribe.SetTextColor(hdc, foreCol);
            var oldBackColor = Uniscribe.SetBkColor(hdc, backCol);

            // set the background transparent, if need be
            // save old mode in oldBackMode var
            var oldBackMode = Uniscribe.BkMode.OPAQUE;
            if (run.CharacterFormat.BackColor == Color.Transparent)
                oldBackMode = Uniscribe.SetBkMode(hdc, Uniscribe.BkMode.TRANSPARENT);

            var selStart = 0;
            var selEnd = 0;

            // A run is either fully selected or not selected at all, so the selection range is
            // 0..Length or empty.
            if (run.CharacterFormat.Selected)
            {
                selStart = 0;
                selEnd = run.Length;
            }

            // Tab stops are shifted by how far this run starts from the line start, so tabs line
            // up across runs. For example, with a run at 50, a line at 10 and tabWidth 32, the
            // offset is 8.
            var tabPositionOffset = (x - lineStart) % tabWidth;
            var tabDef = new Uniscribe.SCRIPT_TABDEF(tabWidth, tabPositionOffset);

            // Create the string analysis
            Uniscribe.SCRIPT_STRING_ANALYSIS sa;
            // The glyph buffer is 1.5 times the character count plus 1. For example, 10 characters
            // give 16 glyphs.
            retVal = Uniscribe.ScriptStringAnalyse(hdc, line, line.Length,
                line.Length * 3 / 2 +
                1, -1, m_AnalyseFlags, 0,
                new IntPtr(0), IntPtr.Zero,
                IntPtr.Zero, ref tabDef, IntPtr.Zero, out sa);

            // This per-run tab definition is freed straight after analysis. The analysis call has
            // the only use of it in this method.
            tabDef.Dispose();

            if (retVal != Uniscribe.HRESULT.S_OK)
                throw (new Exception("ScriptStringAnalyse error:" + retVal));

            Uniscribe.ScriptStringOut(sa, x, y, Uniscribe.ScriptOutOptions.ETO_CLIPPED,
                ref paintRect, selStart, selEnd,
                false);

            // The width of the analysed string is read before ScriptStringFree, because sa is not
            // valid after it is freed.
            var iSize =((Uniscribe.SIZE) Marshal.PtrToStructure(Uniscribe.ScriptString_pSize(sa), typeof (Uniscribe.SIZE)));
            width = iSize.cx;

            // Release string analysis
            retVal = Uniscribe.ScriptStringFree(ref sa);
            if (retVal != Uniscribe.HRESULT.S_OK)
                throw (new Exception("ScriptStringFree error:" + retVal));

            // Restore old colors
            Uniscribe.SetBkColor(hdc, oldBackColor);
            Uniscribe.SetTextColor(hdc, oldForeColor);

            // restore the back transparency, if need be
            if (run.CharacterFormat.BackColor == Color.Transparent)
                Uniscribe.SetBkMode(hdc, oldBackMode);
        }

        /// <summary>
        /// Turns a mouse x into the nearest caret boundary. The result is charIndex in 0..Length
        /// and the caret's x. An empty line always gives 0 and 0.
        /// </summary>
        public void GetCaretPositionFromMouse(IntPtr hdc, string line, int x, out int caretX, out int charIndex)
        {
            if (line.Length == 0)
            {
                caretX = 0;
                charIndex = 0;
                return;
            }

            var oldHfont = Uniscribe.SelectObject(hdc, m_HFont);

            try
            {
                if (m_IsFixedWidth && IsSimple(line))
                {
                    // The assumption: fixed-width font has IsFixedWidth member == TRUE in
                    // the DECL (but that is not in LOGFONT so we must check separately), and the text
                    // does not contain any 'complex' characters - we have to check the whole line though.
                    var letterWidth = CalculateLetterWidth(hdc);

                    // The index is rounded to the nearest character boundary. For example, with
                    // letterWidth 8 and x = 13, the index is 1; the remainder 5 is more than 4, so
                    // it becomes 2 and caretX is 16.
                    charIndex = x / letterWidth;
                    // on which side was the teeth hit - right char can no longer be true, etc.

                    if (x % letterWidth > letterWidth / 2)
                        charIndex = charIndex + 1;

                    var maxIndex = line.Length;
                    // in case a selection at the end of the line is made, as in "bbb\r\n"
                    // where charIndex is determined to be 5, which is wrong.
                    while (maxIndex > 0 && (line[maxIndex - 1] == '\r' || line[maxIndex - 1] == '\n'))
                        maxIndex--;
                    // we can go 1 char beyond the last char in a line, i.e. 0..Length inclusive
                    if (charIndex > maxIndex)
                        charIndex = maxIndex;

                    caretX = charIndex * letterWidth;
                    return;
                }

                var retVal = Uniscribe.ScriptStringAnalyse(
                    hdc, line, line.Length,
                    line.Length * 3 / 2 + 1,
                    -1, m_AnalyseFlags, 0,
                    new IntPtr(0), IntPtr.Zero,
                    IntPtr.Zero, ref m_TabDef, IntPtr.Zero, out var sa);

                if (retVal != Uniscribe.HRESULT.S_OK)
                    throw (new Exception("ScriptStringAnalyse error:" + retVal));

                retVal = Uniscribe.ScriptStringXtoCP(sa, x,
                    out charIndex, out var iTrailing);

                if (retVal != Uniscribe.HRESULT.S_OK)
                {
                    Uniscribe.ScriptStringFree(ref sa);
                    throw (new Exception("ScriptStringXtoCP error:" + retVal));
                }

                var charIndexForComputingCaret = charIndex;
                // iTrailing != 0 means we are on the right side of the char at charIndex, so the
                // caret goes after it, at that char's trailing edge.
                var trailing = (iTrailing != 0);
                if (trailing && charIndex < line.Length)
                    ++charIndex;
                // no trailing for last char
                if (charIndex >= line.Length)
                {
                    trailing = true;
                    charIndexForComputingCaret = line.Length - 1;
                }

                // get the caret position, given the character position
                retVal = Uniscribe.ScriptStringCPtoX(sa,
                    charIndexForComputingCaret, trailing, out caretX);

                if (retVal != Uniscribe.HRESULT.S_OK)
                {
                    Uniscribe.ScriptStringFree(ref sa);
                    throw (new Exception("ScriptStringCPtoX error:" + retVal));
                }

                // Release string analysis
                retVal = Uniscribe.ScriptStringFree(ref sa);
                if (retVal != Uniscribe.HRESULT.S_OK)
                    throw (new Exception("ScriptStringFree error:" + retVal));
            }
            finally
            {
                Uniscribe.SelectObject(hdc, oldHfont);
            }
        }

        /// <summary>
        /// Returns the x of the caret that comes before charIndex. Any index at or past the end of
        /// the line maps to the trailing edge of the last character.
        /// </summary>
        public int GetCaretPositionFromCharIndex(IntPtr hdc, string line, int charIndex)
        {
            if (line.Length == 0)
                return 0;

            var oldHfont = Uniscribe.SelectObject(hdc, m_HFont);

            try
            {
                if (m_IsFixedWidth && IsSimple(line))
                {
                    // The assumption: fixed-width font has IsFixedWidth member == TRUE in
                    // the DECL (but that is not in LOGFONT so we must check separately), and the text
                    // does not contain any 'complex' characters - we have to check the whole line though.
                    var letterWidth = CalculateLetterWidth(hdc);
                    var maxIndex = line.Length;
                    // in case a selection at the end of the line is made, as in "bbb\r\n"
                    // where charIndex is determined to be 5, which is wrong.
                    while (maxIndex > 0 && (line[maxIndex - 1] == '\r' || line[maxIndex - 1] == '\n'))
                        maxIndex--;
                    if (charIndex > maxIndex)
                        charIndex = maxIndex;

                    return charIndex * letterWidth;
                }

                var iTrailing = false;

                // the following if() is an important helper for putting the caret on the last
                // char of a line when jumping to end of line, and is also needed for this to behave.
                if (charIndex >= line.Length)
                {
                    // ScriptStringCPtoX fails with "Control.NativeError", at least on Win2000 SP2,
                    // when given any index past the end of the line (>= line.Length),
                    // e.g. with an empty line and charIndex = 0. This will
                    // hurt the navigation a bit - but it is probably the majority case that we are not
                    // on the last char of a line. To solve it, the natural way seems to be by setting a
                    // non-zero minimum for ScriptStringAnalyse flags, but it costs too much for the
                    // most cases, or we could create a dummy string with a dummy space if the line is
                    // being empty. In the mean time, this hack makes for better interactivity.
                    charIndex = line.Length - 1;
                    iTrailing = true;
                }

                var retVal = Uniscribe.ScriptStringAnalyse(hdc, line, line.Length, line.Length * 3 / 2 + 1, -1, m_AnalyseFlags, 0,
                  new IntPtr(0), IntPtr.Zero,
                  IntPtr.Zero, ref m_TabDef, IntPtr.Zero, out var sa);

                if (retVal != Uniscribe.HRESULT.S_OK)
                    throw (new Exception("ScriptStringAnalyse error:" + retVal));

                // The HRESULT from ScriptStringCPtoX is not checked.
                Uniscribe.ScriptStringCPtoX(sa, charIndex,
                    iTrailing, out var buggeredX);

                // Release string analysis
                retVal = Uniscribe.ScriptStringFree(ref sa);
                
                if (retVal != Uniscribe.HRESULT.S_OK)
                    throw (new Exception("ScriptStringFree error:" + retVal));

                return buggeredX;
            }
            finally
            {
                Uniscribe.SelectObject(hdc, oldHfont);
            }
        }

        /// <summary>
        /// Returns the pixel width of the whole line in the current font. In the fixed-width path,
        /// tabs count as a single character.
        /// </summary>
        public int GetLineWidth(IntPtr hdc, string line)
        {
            if (line.Length == 0)
                return 0;

            var oldHfont = Uniscribe.SelectObject(hdc, m_HFont);

            try
            {
                if (m_IsFixedWidth && IsSimple(line))
                {
                    return CalculateLetterWidth(hdc) * line.Length;
                }

                var retVal = Uniscribe.ScriptStringAnalyse(
                    hdc, line, line.Length,
                    line.Length * 3 / 2 + 1,
                    -1, m_AnalyseFlags, 0,
                    new IntPtr(0), IntPtr.Zero,
                    IntPtr.Zero, ref m_TabDef, IntPtr.Zero, out var sa);

                if (retVal != Uniscribe.HRESULT.S_OK)
                    throw (new Exception("ScriptStringAnalyse error:" + retVal));

                // what is the requires width
                var w = ((Uniscribe.SIZE) Marshal.PtrToStructure(Uniscribe.ScriptString_pSize(sa),
                    typeof (Uniscribe.SIZE))).cx;

                retVal = Uniscribe.ScriptStringFree(ref sa);
                if (retVal != Uniscribe.HRESULT.S_OK)
                    throw (new Exception("ScriptStringFree error:" + retVal));

                return w;
            }
            finally
            {
                Uniscribe.SelectObject(hdc, oldHfont);
            }
        }


        /// <summary>
        /// Measures line height from a single sample character. The font is restored only when both
        /// Uniscribe calls succeed, because there is no finally here.
        /// </summary>
        public int GetLineHeight(IntPtr hdc)
        {
            // to calculate the line height, we take a sample line and see how high it is
            const string iLine = "A";

            var oldHfont = Uniscribe.SelectObject(hdc, m_HFont);

            var retVal = Uniscribe.ScriptStringAnalyse(
              hdc, iLine, iLine.Length,
              iLine.Length * 3 / 2 + 1,
              -1, m_AnalyseFlags, 0,
              new IntPtr(0), IntPtr.Zero,
              IntPtr.Zero, ref m_TabDef, IntPtr.Zero, out var sa);

            if (retVal != Uniscribe.HRESULT.S_OK)
                throw (new Exception("ScriptStringAnalyse error:" + retVal));

            // what is the requires width
            var h = ((Uniscribe.SIZE)Marshal.PtrToStructure(Uniscribe.ScriptString_pSize(sa),
                typeof(Uniscribe.SIZE))).cy;

            retVal = Uniscribe.ScriptStringFree(ref sa);
            if (retVal != Uniscribe.HRESULT.S_OK)
                throw (new Exception("ScriptStringFree error:" + retVal));

            Uniscribe.SelectObject(hdc, oldHfont);
            return h;
        }

        /// <summary>
        /// Disposes the shared tab definition and the GDI font handle. The per-run definitions in
        /// PaintRun are freed where they are created.
        /// </summary>
        public void Dispose()
        {
            m_TabDef.Dispose();
            if (m_HFont != IntPtr.Zero)
            {
                Uniscribe.DeleteObject(m_HFont);
                m_HFont = IntPtr.Zero;
            }
        }
    }
}
