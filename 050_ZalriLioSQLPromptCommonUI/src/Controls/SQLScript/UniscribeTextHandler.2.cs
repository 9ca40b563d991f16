using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript
{
#pragma warning disable IDE1006

    internal sealed unsafe class UniscribeTextHandler
    {
        /// <summary>
        /// A coloured span of a line. Length stays 0 until BuildRuns derives it from the next run's
        /// start or the range end.
        /// </summary>
        internal class Run
        {
            public int Start;
            public int Length;
            public Color ForeColor;
            public Color BackColor;

            public Run(int start, CharacterFormat characterFormat)
            {
                Start = start;
                Length = 0;
                ForeColor = characterFormat.ForeColor;
                BackColor = characterFormat.BackColor;
            }

            /// <summary>
            /// A selection run always uses the system highlight colours and ignores syntax colours.
            /// </summary>
            public Run(int start)
            {
                Start = start;
                Length = 0;
                ForeColor = SystemColors.HighlightText;
                BackColor = SystemColors.Highlight;
            }
        }

        private const Uniscribe.AnalyseFlags _analyseFlags = (Uniscribe.AnalyseFlags.SSA_FALLBACK | Uniscribe.AnalyseFlags.SSA_GLYPHS |
            Uniscribe.AnalyseFlags.SSA_LINK | Uniscribe.AnalyseFlags.SSA_TAB);

        private Font _font;
        private IntPtr _hFont;
        private Boolean _isFixedWidth;

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        private static extern bool GetTextExtentPoint32W(IntPtr hdc, [MarshalAs(UnmanagedType.LPWStr)]string lpString, int cbString, out Uniscribe.SIZE lpSize);

        [DllImportAttribute("gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern short ExtTextOut(
            IntPtr hdc,
            int X,
            int Y,
            Uniscribe.ScriptOutOptions fuOptions,
            ref Uniscribe.RECT lprc,
            [MarshalAs(UnmanagedType.LPWStr)]string lpString,
            UInt32 cbCount,
            int[] lpDx);

        public Font Font
        {
            get { return _font; }
            set
            {
                _font = value;
                // A new GDI font handle is created on every assignment, and the previous one is
                // released here.
                if (_hFont != IntPtr.Zero) DeleteObject(_hFont);
                _hFont = value.ToHfont();
                Size size1 = TextRenderer.MeasureText("i", _font);
                Size size2 = TextRenderer.MeasureText("w", _font);

                // The font is treated as fixed-width when "i" and "w" measure the same, which lets
                // the fast path assume one width per character.
                _isFixedWidth = (size1.Width == size2.Width);
            }
        }

        private System.Collections.ArrayList _runs = new System.Collections.ArrayList();

        private Uniscribe.SCRIPT_TABDEF _tabDef = new Uniscribe.SCRIPT_TABDEF(0, 4, 0);

        public UniscribeTextHandler(Font font)
        {
            Font = font;
        }

        #region IFormattedTextProvider Members
        private bool IsSimple(string line)
        {
            int length = line.Length;
            // The line is assumed to be non-empty; an empty string would index at -1. Callers
            // check the length first.
            if (line[length - 1] == '\r') --length;
            // Lines longer than 1000 characters skip the complexity check and take the fixed-width
            // path.
            if (length > 1000) return true;  // just hope that it's simple
            // This returns true when ScriptIsComplex does not return S_OK, so the result is true
            // for any non-S_OK return.
            return Uniscribe.ScriptIsComplex(line, length, Uniscribe.IsComplex.SIC_COMPLEX) != 0; // 0 = S_OK
        }

        /// <summary>
        /// Render a line using Unsicribe rules
        /// </summary>
        /// <param name="hdc">The HDC to draw on</param>
        /// <param name="line">The characters in the line</param>
        /// <param name="selectionStart">Character index where selection starts measured on mcharacters in the entire buffer - not line index!</param>
        /// <param name="selectionEnd">Character index where selection ends</param>
        public void RenderLine(IntPtr hdc, string line, int selectionStart, int selectionEnd, ICharacterFormatProvider formatProvider, int x, int y, int lineHeight, Rectangle clipRegion, Boolean drawToEdge)
        {
            long width;
            int right;
            if (line.Length == 0)
            {
                return;
            }
            IntPtr oldFont = Uniscribe.SelectObject(hdc, _hFont);
            try
            {
                // The fixed-width path is taken only when both the font and the text qualify;
                // otherwise each run is shaped by Uniscribe.
                if (_isFixedWidth && IsSimple(line))
                {
                    SimpleRenderLine(hdc, line, formatProvider, selectionStart, selectionEnd, x, y, lineHeight, clipRegion, drawToEdge);
                    return;
                }
                // This value is passed to PaintRun as the tab width, which is eight space widths.
                int letterWidth = CalculateLetterWidth(hdc) * 8;
                BuildRuns(0, line.Length - 1, selectionStart, selectionEnd, formatProvider);

                right = x;
                for (int i = 0; i < _runs.Count; i++)
                {
                    Run run = (Run)_runs[i];
                    if (run.Length > 0)
                    {
                        // Each run is shaped separately and placed after the previous run's
                        // measured width. Runs past the right edge of the clip region are not
                        // drawn.
                        PaintRun(hdc, clipRegion, right, y, line.Substring(run.Start, run.Length), run, x, letterWidth, out width);
                        right += (int)width;
                        if (right > clipRegion.Right) break;
                    }
                }

                if (drawToEdge && right < clipRegion.Right)
                {
                    // The remaining width is filled with the last run's background, so a selection
                    // that reaches the line end extends to the edge.
                    Color backColor = ((Run)_runs[_runs.Count - 1]).BackColor;
                    FillRectangle(hdc, clipRegion, backColor, right, y, clipRegion.Right - right, lineHeight);
                }
            }
            finally
            {
                // The previous font is restored even when shaping throws.
                Uniscribe.SelectObject(hdc, oldFont);
            }
        }

        private int CalculateLetterWidth(IntPtr hdc)
        {
            Uniscribe.SIZE sz;
            GetTextExtentPoint32W(hdc, " ", 1, out sz);
            return sz.cx;
        }

        public void SimpleRenderLine(IntPtr hdc, string line, ICharacterFormatProvider formatProvider, int selectionStart, int selectionEnd, int x, int y, int lineHeight, Rectangle clipRegion, Boolean drawToEdge)
        {


            int letterWidth = CalculateLetterWidth(hdc);

            if (line.Length == 0)
            {
                return;
            }
            Uniscribe.RECT rectangle = new Uniscribe.RECT(clipRegion);

            //Simply use the ExtOut as an example of how the raw text output can be written
            int startX = (clipRegion.Left - x) / letterWidth - 1;
            int endX = (clipRegion.Right - x) / letterWidth + 1;
            if (startX < 0)
            {
                startX = 0;
            }
            if (endX >= line.Length)
            {
                endX = line.Length - 1;
            }
            int count = endX - startX + 1;
            int runX = x + letterWidth * startX;
            if (count > 0)
            {
                BuildRuns(startX, endX, selectionStart, selectionEnd, formatProvider);
                foreach (Run run in _runs)
                {
                    if (run.Length > 0)
                    {
                        //Set the background and foreground color to the one stored in a character format.
                        Uniscribe.COLORREF foreColor = new Uniscribe.COLORREF(run.ForeColor);
                        Uniscribe.COLORREF backColor = new Uniscribe.COLORREF(run.BackColor);
                        Uniscribe.COLORREF oldBackColor = Uniscribe.SetBkColor(hdc, backColor);
                        Uniscribe.COLORREF oldForeColor = Uniscribe.SetTextColor(hdc, foreColor);
                        string str = line.Substring(run.Start, run.Length);
                        // Line-break characters are drawn as spaces so that no control glyph
                        // appears at the line end.
                        str = str.Replace('\r', ' ');
                        str = str.Replace('\n', ' ');
                        if (rectangle.left < runX)
                        {
                            rectangle.left = runX;
                        }
                        int runW = run.Length * letterWidth;
                        if (rectangle.left + runW > clipRegion.Right)
                        {
                            rectangle.right = clipRegion.Right;
                        }
                        else
                        {
                            rectangle.right = rectangle.left + runW;
                        }
                        // Every glyph advance is forced to the space width, which keeps columns
                        // aligned with the caret mapping in GetCaretPositionFromMouse.
                        int[] lpDx = new int[str.Length];
                        for (int j = 0; j < lpDx.Length; j++)
                            lpDx[j] = letterWidth;
                        ExtTextOut(hdc, runX, y, Uniscribe.ScriptOutOptions.ETO_CLIPPED | Uniscribe.ScriptOutOptions.ETO_OPAQUE, ref rectangle, str, (uint)run.Length, lpDx);

                        Uniscribe.SetBkColor(hdc, oldBackColor);
                        Uniscribe.SetTextColor(hdc, oldForeColor);

                        runX += runW;
                    }
                }
            }

            // Fill space in where remaining text that will not fit in this space
            runX = x + line.Length * letterWidth;

            if (drawToEdge)
            {
                formatProvider.MoveTo(line.Length - 1);
                if (formatProvider.GetNextFormat(line.Length))
                {
                    CharacterFormat format = formatProvider.CurrentFormat;
                    System.Drawing.Color backColor = format.BackColor;

                    FillRectangle(hdc, clipRegion, backColor, runX, y, clipRegion.Right - runX, lineHeight);
                }
            }
        }

        /// <summary>
        /// Splits the columns from start to end into runs, inserting one highlight run for the
        /// selection. The selection indexes are compared with line columns, and the final loop sets
        /// each run's length from the next run's start.
        /// </summary>
        private void BuildRuns(int start, int end, int selectionStart, int selectionEnd, ICharacterFormatProvider formatProvider)
        {
            _runs.Clear();
            // A provider starts at index -1, so a range starting at column 0 needs no
            // repositioning.
            if (start != 0)
            {
                formatProvider.MoveTo(start);
            }

            if (selectionStart >= start && selectionEnd <= end)
            {
                // Selected text in middle of line
                AddRuns(start, selectionStart, formatProvider);
                _runs.Add(new Run(selectionStart));
                // Formats covered by the selection are skipped so that colouring resumes at the
                // selection end.
                formatProvider.MoveTo(selectionEnd);
                AddRuns(selectionEnd, end, formatProvider);
            }
            else if (selectionStart >= start && selectionStart <= end)
            {
                // Last part of line is selected
                AddRuns(start, selectionStart, formatProvider);
                _runs.Add(new Run(selectionStart));
            }
            else if (selectionEnd >= start && selectionStart <= end)
            {
                // Fist part of line is selected
                _runs.Add(new Run(start));
                if (selectionEnd <= end)
                {
                    formatProvider.MoveTo(selectionEnd);
                    AddRuns(selectionEnd, end, formatProvider);
                }
            }
            else
            {
                // Selection not on line
                AddRuns(start, end, formatProvider);
            }

            // calculate lengths
            for (int j = 0; j < _runs.Count; j++)
            {
                Run run = (Run)_runs[j];
                if (j == _runs.Count - 1)
                {
                    run.Length = end - run.Start + 1;
                }
                else
                {
                    Run nextRun = (Run)_runs[j + 1];
                    run.Length = nextRun.Start - run.Start;
                }
            }
        }

        private void AddRuns(int start, int limit, ICharacterFormatProvider formatProvider)
        {
            while (formatProvider.GetNextFormat(limit))
            {
                CharacterFormat format = formatProvider.CurrentFormat;
                // A format that begins before the range is clipped to start at the range start.
                int runStart = start > format.Start ? start : format.Start;
                _runs.Add(new Run(runStart, format));
            }
        }
        #endregion

        private void FillRectangle(IntPtr hdc, Rectangle clipRectange, Color c, int x, int y, int width, int height)
        {
            Rectangle rec = Rectangle.Intersect(clipRectange, new Rectangle(x, y, width, height));
            Uniscribe.RECT clipRegion = new Uniscribe.RECT(rec);
            // The native rectangle is built before the empty check, but nothing is drawn when the
            // intersection is empty.
            if (rec.Width <= 0 || rec.Height <= 0) return;

            Uniscribe.COLORREF fillColor = new Uniscribe.COLORREF(c);
            Uniscribe.COLORREF oldBkColor = Uniscribe.SetBkColor(hdc, fillColor);
            // An opaque ExtTextOut call with no text fills the rectangle with the background
            // colour.
            Uniscribe.ExtTextOut(hdc, 0, 0, Uniscribe.ScriptOutOptions.ETO_OPAQUE,
                ref clipRegion, IntPtr.Zero, 0, IntPtr.Zero);
            Uniscribe.SetBkColor(hdc, oldBkColor);
        }

        /// <summary>
        /// The line parameter holds only this run's text. The lineStart parameter is the x of the
        /// line, which lets tab stops stay aligned across runs.
        /// </summary>
        private void PaintRun(IntPtr hdc, Rectangle clipRegion, int x, int y, string line, Run run, int lineStart, int tabWidth, out long width)
        {
            Uniscribe.RECT clippingRect = new Uniscribe.RECT(clipRegion);
            if (x > clippingRect.left) clippingRect.left = x;

            Uniscribe.COLORREF foreColor = new Uniscribe.COLORREF(run.ForeColor);
            Uniscribe.COLORREF backColor = new Uniscribe.COLORREF(run.BackColor);
            Uniscribe.COLORREF oldForeColor = Uniscribe.SetTextColor(hdc, foreColor);
            Uniscribe.COLORREF oldBackColor = Uniscribe.SetBkColor(hdc, backColor);

            // The tab origin is shifted by the run's offset within a tab stop, so tabs in later
            // runs line up with those from the line start.
            int tabOrigin = (x - lineStart) % tabWidth;
            Uniscribe.SCRIPT_TABDEF tabDef = new Uniscribe.SCRIPT_TABDEF(0, 4, tabOrigin);
            Uniscribe.HRESULT hr;
            Uniscribe.SCRIPT_STRING_ANALYSIS ssa;
            hr = Uniscribe.ScriptStringAnalyse(
                hdc,                                // handle to device context
                line,                               // pointer to string to be analyzed
                line.Length,                        // number of characters in string
                line.Length * 3 / 2 + 1,            // glyph buffer: 1.5 times the number of characters plus 1
                -1,                                 // request default writing system
                _analyseFlags,                      // string analysis and glyph generation options
                clippingRect.right - x,             // maximum pixels to occupy
                IntPtr.Zero,                        // pointer to control string properties
                IntPtr.Zero,                        // pointer to some SCRIPT_STATE to apply
                IntPtr.Zero,                        // pointer to tab positions
                ref tabDef,                         // pointer to tab definition
                IntPtr.Zero,                        // pointer to object replacement properties
                out ssa);                           // output SCRIPT_STRING_ANALYSIS pointer
            if (hr != 0)
            {
                throw new System.Exception("ScriptStringAnalyse error:" + hr.ToString());
            }

            // The drawn width is clipped to the space that remains in the clip region.
            Uniscribe.ScriptStringOut(ssa, x, y, Uniscribe.ScriptOutOptions.ETO_CLIPPED, ref clippingRect, 0, 0, false);

            IntPtr psize = Uniscribe.ScriptString_pSize(ssa);
            Uniscribe.SIZE size = (Uniscribe.SIZE)Marshal.PtrToStructure(psize, typeof(Uniscribe.SIZE));
            width = size.cx;

            // On these throw paths the analysis is not freed, and the colours are not restored.
            hr = Uniscribe.ScriptStringFree(ref ssa);
            if (hr != 0)
            {
                throw new System.Exception("ScriptStringFree error:" + hr.ToString());
            }

            Uniscribe.SetBkColor(hdc, oldBackColor);
            Uniscribe.SetTextColor(hdc, oldForeColor);
        }
        public void GetCaretPositionFromMouse(IntPtr hdc, string line, int x, out int caretX, out int charIndex)
        {
            if (line.Length == 0)
            {
                caretX = 0;
                charIndex = 0;
                return;
            }
            IntPtr oldFont = Uniscribe.SelectObject(hdc, _hFont);
            try
            {
                if (IsSimple(line) && _isFixedWidth)
                {
                    int letterWidth = CalculateLetterWidth(hdc);
                    // The click is rounded to the nearest character boundary. For example, with a
                    // width of 8, x 13 gives index 2 and x 12 gives index 1.
                    charIndex = x / letterWidth;
                    if ((x % letterWidth) > (letterWidth / 2)) charIndex += 1;
                    // Limit characterindex to line length
                    int realLength = line.Length;
                    // Trailing CR and LF characters are not caret positions, so the caret stops
                    // before them.
                    while (realLength > 0 && (line[realLength - 1] == '\r' || line[realLength - 1] == '\n'))
                    {
                        realLength -= 1;
                    }
                    if (charIndex > realLength)
                    {
                        charIndex = realLength;
                    }
                    caretX = charIndex * letterWidth;
                    return;
                }

                Uniscribe.HRESULT hr;
                Uniscribe.SCRIPT_STRING_ANALYSIS ssa;
                hr = Uniscribe.ScriptStringAnalyse(
                    hdc,                                // handle to device context
                    line,                               // pointer to string to be analyzed
                    line.Length,                        // number of characters in string
                    line.Length * 3 / 2 + 1,            // glyph buffer: 1.5 times the number of characters plus 1
                    -1,                                 // request default writing system
                    _analyseFlags,                      // string analysis and glyph generation options
                    0,                                  // maximum pixels to occupy
                    IntPtr.Zero,                        // pointer to control string properties
                    IntPtr.Zero,                        // pointer to some SCRIPT_STATE to apply
                    IntPtr.Zero,                        // pointer to tab positions
                    ref _tabDef,                        // pointer to tab definition
                    IntPtr.Zero,                        // pointer to object replacement properties
                    out ssa);                           // output SCRIPT_STRING_ANALYSIS pointer
                if (hr != 0)
                {
                    throw new System.Exception("ScriptStringAnalyse error:" + hr.ToString());
                }

                // Use click pos as caret pos
                // The trailing (second) parameter is set to FALSE if the character to be selected is determined as the character which covers the position.
                // It is set to TRUE if the nearest character boundary to the position is the leading edge of the character.
                // In the case that charIndex >= line.Length trailing is automatically set to TRUE.
                int trailing;
                charIndex = 0;
                hr = Uniscribe.ScriptStringXtoCP(ssa, x, out charIndex, out trailing);
                if (hr != 0)
                {
                    Uniscribe.ScriptStringFree(ref ssa);
                    throw new System.Exception("ScriptStringXtoCP error:" + hr.ToString());
                }

                int charIndexCp = charIndex;
                bool isTrailing = trailing != 0;
                // A trailing hit refers to the edge after the character, so the caret index is
                // moved past it while the CPtoX lookup keeps the hit character.
                if (isTrailing && charIndex < line.Length) charIndex++;

                // A hit beyond the text is clamped to the trailing edge of the last character.
                if (charIndex >= line.Length)
                {
                    isTrailing = true;
                    charIndexCp = line.Length - 1;
                }
                hr = Uniscribe.ScriptStringCPtoX(ssa, charIndexCp, isTrailing, out caretX);
                if (hr != 0)
                {
                    Uniscribe.ScriptStringFree(ref ssa);
                    throw new System.Exception("ScriptStringCPtoX error:" + hr.ToString());
                }

                hr = Uniscribe.ScriptStringFree(ref ssa);
                if (hr != 0)
                {
                    throw new System.Exception("ScriptStringFree error:" + hr.ToString());
                }
            }
            finally
            {
                Uniscribe.SelectObject(hdc, oldFont);
            }
        }

        public int GetLineWidth(IntPtr hdc, string line)
        {
            if (line.Length == 0)
            {
                return 0;
            }
            IntPtr oldFont = Uniscribe.SelectObject(hdc, _hFont);
            try
            {
                if (IsSimple(line) && _isFixedWidth)
                {
                    // This width assumes that every character, including break characters, is one
                    // space wide.
                    return CalculateLetterWidth(hdc) * line.Length;
                }
                Uniscribe.HRESULT hr;
                Uniscribe.SCRIPT_STRING_ANALYSIS ssa;
                hr = Uniscribe.ScriptStringAnalyse(
                    hdc,                                // handle to device context
                    line,                               // pointer to string to be analyzed
                    line.Length,                        // number of characters in string
                    line.Length * 3 / 2 + 1,            // glyph buffer: 1.5 times the number of characters plus 1
                    -1,                                 // request default writing system
                    _analyseFlags,                      // string analysis and glyph generation options
                    0,                                  // maximum pixels to occupy
                    IntPtr.Zero,                        // pointer to control string properties
                    IntPtr.Zero,                        // pointer to some SCRIPT_STATE to apply
                    IntPtr.Zero,                        // pointer to tab positions
                    ref _tabDef,                        // pointer to tab definition
                    IntPtr.Zero,                        // pointer to object replacement properties
                    out ssa);                           // output SCRIPT_STRING_ANALYSIS pointer
                if (hr != 0)
                {
                    throw new System.Exception("ScriptStringAnalyse error:" + hr.ToString());
                }

                IntPtr psize = Uniscribe.ScriptString_pSize(ssa);
                Uniscribe.SIZE size = (Uniscribe.SIZE)Marshal.PtrToStructure(psize, typeof(Uniscribe.SIZE));

                hr = Uniscribe.ScriptStringFree(ref ssa);
                if (hr != 0)
                {
                    throw new System.Exception("ScriptStringFree error:" + hr.ToString());
                }
                return size.cx;
            }
            finally
            {
                Uniscribe.SelectObject(hdc, oldFont);
            }
        }

        /// <summary>
        /// The height is measured from a single "A" using the current font. If a call throws, the
        /// old font is not reselected.
        /// </summary>
        public int GetLineHeight(IntPtr hdc)
        {
            string str = "A";
            IntPtr oldFont = Uniscribe.SelectObject(hdc, _hFont);
            Uniscribe.HRESULT hr;
            Uniscribe.SCRIPT_STRING_ANALYSIS ssa;
            hr = Uniscribe.ScriptStringAnalyse(
                hdc,                                // handle to device context
                str,                                // pointer to string to be analyzed
                str.Length,                         // number of characters in string
                str.Length * 3 / 2 + 1,             // glyph buffer: 1.5 times the number of characters plus 1
                -1,                                 // request default writing system
                _analyseFlags,                      // string analysis and glyph generation options
                0,                                  // maximum pixels to occupy
                IntPtr.Zero,                        // pointer to control string properties
                IntPtr.Zero,                        // pointer to some SCRIPT_STATE to apply
                IntPtr.Zero,                        // pointer to tab positions
                ref _tabDef,                        // pointer to tab definition
                IntPtr.Zero,                        // pointer to object replacement properties
                out ssa);                           // output SCRIPT_STRING_ANALYSIS pointer
            if (hr != 0)
            {
                throw new System.Exception("ScriptStringAnalyse error:" + hr.ToString());
            }

            IntPtr psize = Uniscribe.ScriptString_pSize(ssa);
            Uniscribe.SIZE size = (Uniscribe.SIZE)Marshal.PtrToStructure(psize, typeof(Uniscribe.SIZE));
            int cy = size.cy;

            hr = Uniscribe.ScriptStringFree(ref ssa);
            if (hr != 0)
            {
                throw new System.Exception("ScriptStringFree error:" + hr.ToString());
            }
            Uniscribe.SelectObject(hdc, oldFont);
            return cy;
        }
    }
#pragma warning restore IDE1006
}
