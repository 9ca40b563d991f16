/*
 * Shows two byte arrays side by side as hex, 40 bytes per line, and colours each byte by how it
 * compares with the byte at the same offset on the other side. BinaryComparison walks both arrays
 * once and feeds colour choices and hex text into two ColouredTextBox instances. Its event
 * handlers then keep the two boxes' scrolling, caret line and find bars in step. ColouredTextBox
 * keeps the text in one buffer plus a colour byte per character for each line, and
 * CharacterFormatProvider turns those bytes into runs of equal colour and selection when a line is
 * drawn. A box is filled by Clear, then SetForeColour and AppendText calls, then Display, which
 * adds the final partial line.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer
{
    internal class BinaryComparison : UserControl
    {
        /// <summary>
        /// Set while one box is being scrolled sideways to match the other, so the HScrolled event
        /// raised by the follower is ignored instead of driving the first box back.
        /// </summary>
        private bool m_HScrolling;
        /// <summary>
        /// The same guard for caret moves, so moving one box's caret to follow the other does not
        /// echo back.
        /// </summary>
        private bool m_MovingCaret;
        /// <summary>
        /// Visible only while one side's find bar is open; clicking it opens find on the other
        /// side.
        /// </summary>
        private Button m_SwapFinds;
        /// <summary>
        /// The same guard as m_HScrolling, for vertical scrolling.
        /// </summary>
        private bool m_VScrolling;
        private ColouredTextBox rtfLeft;
        private ColouredTextBox rtfRight;

        public BinaryComparison()
        {
            InitializeComponent();
            m_SwapFinds.Text = DifferenceViewer.BinaryComparison_FindOnThisSide;
        }

        /// <summary>
        /// Rebuilds both boxes from scratch. Either array may be null; a null side is treated as
        /// zero length, so two nulls give two empty boxes.
        /// </summary>
        public void Display(byte[] leftBytes, byte[] rightBytes)
        {
            // display the text boxes as equivalent as possible
            rtfLeft.Clear();
            rtfRight.Clear();

            // longest drives the loop so that every offset present on either side is visited; for
            // example, 5 and 3 bytes give 5 passes, and the last two add hex only to the left box.
            int longest = 0;
            if ((leftBytes != null) && (rightBytes != null))
            {
                longest = leftBytes.Length > rightBytes.Length ? leftBytes.Length : rightBytes.Length;
            }
            else if (leftBytes != null)
            {
                longest = leftBytes.Length;
            }
            else if (rightBytes != null)
            {
                longest = rightBytes.Length;
            }

            string[] charConvert = {
                "0", "1", "2", "3", "4", "5", "6", "7",
                "8", "9", "a", "b", "c", "d", "e", "f"
            };

            for (int i = 0; i < longest; i++)
            {
                // Bytes past the end of the left array are red on the right side, bytes past the
                // end of the right array are blue on the left side, equal bytes are black on both
                // sides and differing bytes are green on both. Only a side that still has a byte
                // gets a colour, since nothing is appended to the other.
                if ((leftBytes == null) || (i >= leftBytes.Length))
                {
                    rtfRight.SetForeColour(Color.Red);
                }
                else if ((rightBytes == null) || (i >= rightBytes.Length))
                {
                    rtfLeft.SetForeColour(Color.Blue);
                }
                else if (leftBytes[i] == rightBytes[i])
                {
                    rtfLeft.SetForeColour(Color.Black);
                    rtfRight.SetForeColour(Color.Black);
                }
                else
                {
                    rtfLeft.SetForeColour(Color.Green);
                    rtfRight.SetForeColour(Color.Green);
                }

                if ((leftBytes != null) && (i < leftBytes.Length))
                {
                    // Splits the byte into its high and low nibbles and looks each one up in
                    // charConvert, so 0xA7 becomes "a7 ", three characters per byte.
                    string val = charConvert[(leftBytes[i] & 0xF0) >> 4] + charConvert[leftBytes[i] & 0x0F] + " ";
                    rtfLeft.AppendText(val);
                }
                if (((i + 1) % 40) == 0)
                {
                    rtfLeft.AppendText("\n");
                }

                if ((rightBytes != null) && (i < rightBytes.Length))
                {
                    string val = charConvert[(rightBytes[i] & 0xF0) >> 4] + charConvert[rightBytes[i] & 0x0F] + " ";
                    rtfRight.AppendText(val);
                }
                if (((i + 1) % 40) == 0)
                {
                    rtfRight.AppendText("\n");
                }
            }

            // Adds each box's unfinished last line, if any, and recalculates its layout; without
            // this the last line would not be counted.
            rtfLeft.Display();
            rtfRight.Display();
        }

        /// <summary>
        /// Clear up stuff if we are closing
        /// </summary>
        public void CloseFindDialog()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            rtfRight = new ColouredTextBox();
            rtfLeft = new ColouredTextBox();
            m_SwapFinds = new Button();
            SuspendLayout();
            //
            // rtfRight
            //
            rtfRight.BackColor = SystemColors.Window;
            rtfRight.BorderStyle = BorderStyle.FixedSingle;
            rtfRight.CaseSensitiveSearch = false;
            rtfRight.Cursor = Cursors.Arrow;
            rtfRight.FindMenuItemChecked = false;
            rtfRight.Font = new Font("Lucida Console", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((0)));
            rtfRight.ForeColor = SystemColors.WindowText;
            rtfRight.HighlightBorderColor = SystemColors.WindowText;
            rtfRight.HighlightColor = Color.Empty;
            rtfRight.HighlightWithoutFocus = true;
            rtfRight.Location = new Point(216, 0);
            rtfRight.Name = "rtfRight";
            rtfRight.Size = new Size(176, 424);
            rtfRight.TabIndex = 1;
            rtfRight.TabWidth = 8;
            rtfRight.VScrolled += rtfRight_VScrolled;
            rtfRight.HScrolled += rtfRight_HScrolled;
            rtfRight.CaretPositionChanged += rtfRight_CaretPositionChanged;
            rtfRight.SelectionChanged += rtfRight_SelectionChanged;
            rtfRight.SearchClosed += any_SearchChanged;
            rtfRight.SearchOpened += any_SearchChanged;
            //
            // rtfLeft
            //
            rtfLeft.BackColor = SystemColors.Window;
            rtfLeft.BorderStyle = BorderStyle.FixedSingle;
            rtfLeft.CaseSensitiveSearch = false;
            rtfLeft.Cursor = Cursors.Arrow;
            rtfLeft.FindMenuItemChecked = false;
            rtfLeft.Font = new Font("Lucida Console", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((0)));
            rtfLeft.ForeColor = SystemColors.WindowText;
            rtfLeft.HighlightBorderColor = SystemColors.WindowText;
            rtfLeft.HighlightColor = Color.Empty;
            rtfLeft.HighlightWithoutFocus = true;
            rtfLeft.Location = new Point(0, 0);
            rtfLeft.Name = "rtfLeft";
            rtfLeft.Size = new Size(187, 424);
            rtfLeft.TabIndex = 0;
            rtfLeft.TabWidth = 8;
            rtfLeft.VScrolled += rtfLeft_VScrolled;
            rtfLeft.HScrolled += rtfLeft_HScrolled;
            rtfLeft.CaretPositionChanged += rtfLeft_CaretPositionChanged;
            rtfLeft.SelectionChanged += rtfLeft_SelectionChanged;
            rtfLeft.SearchClosed += any_SearchChanged;
            rtfLeft.SearchOpened += any_SearchChanged;
            //
            // m_SwapFinds
            //
            m_SwapFinds.AutoSize = true;
            m_SwapFinds.Location = new Point(424, 278);
            m_SwapFinds.Name = "m_SwapFinds";
            m_SwapFinds.Size = new Size(107, 23);
            m_SwapFinds.TabIndex = 2;
            m_SwapFinds.UseVisualStyleBackColor = true;
            m_SwapFinds.Visible = false;
            m_SwapFinds.Click += m_SwapFinds_Click;
            //
            // BinaryComparison
            //
            Controls.Add(m_SwapFinds);
            Controls.Add(rtfRight);
            Controls.Add(rtfLeft);
            Name = "BinaryComparison";
            Size = new Size(624, 424);
            Layout += BinaryComparison_Layout;
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Splits the width into two equal boxes with a 16-pixel gap. For example, a client width
        /// of 624 gives 304-pixel boxes, with the right box starting at x 320; widths below 16 are
        /// raised to 16.
        /// </summary>
        private void LayoutForm()
        {
            int rtfWidth = ClientSize.Width / 2 - 8;
            if (rtfWidth < 16)
            {
                rtfWidth = 16;
            }

            // Each box is shortened by the other box's FindHeight. While one side's find bar is
            // open, the opposite box therefore leaves a strip of that height at its bottom, and
            // m_SwapFinds is placed there.
            rtfLeft.Size = new Size(rtfWidth, ClientSize.Height - rtfRight.FindHeight);
            rtfRight.Bounds = new Rectangle(rtfWidth + 16, 0, rtfWidth, ClientSize.Height - rtfLeft.FindHeight);

            if (rtfRight.IsFindVisible)
            {
                // The button sits in that strip under the left box, right-aligned clear of the
                // vertical scroll bar, 4 pixels below the box and 8 pixels shorter than the strip.
                m_SwapFinds.Bounds = new Rectangle(rtfLeft.Right - m_SwapFinds.Width - SystemInformation.VerticalScrollBarWidth - 6, rtfLeft.Bottom + 4, m_SwapFinds.Width, rtfRight.FindHeight - 8);
                m_SwapFinds.Visible = true;
                return;
            }
            if (rtfLeft.IsFindVisible)
            {
                // Mirror case: the strip under the right box, aligned 6 pixels in from its left
                // edge.
                m_SwapFinds.Bounds = new Rectangle(rtfRight.Left + 6, rtfRight.Bottom + 4, m_SwapFinds.Width, rtfLeft.FindHeight - 8);
                m_SwapFinds.Visible = true;
                return;
            }
            m_SwapFinds.Visible = false;
        }

        private void BinaryComparison_Layout(object sender, LayoutEventArgs e)
        {
            LayoutForm();
        }

        /// <summary>
        /// Syncs by top line index. This matches offsets on both sides because both boxes break
        /// lines after the same 40 offsets.
        /// </summary>
        private void rtfLeft_VScrolled(object sender, System.EventArgs e)
        {
            if (!m_VScrolling)
            {
                m_VScrolling = true;
                rtfRight.ScrollToLine(rtfLeft.TopLine);
                m_VScrolling = false;
            }
        }

        private void rtfRight_VScrolled(object sender, System.EventArgs e)
        {
            if (!m_VScrolling)
            {
                m_VScrolling = true;
                rtfLeft.ScrollToLine(rtfRight.TopLine);
                m_VScrolling = false;
            }
        }

        /// <summary>
        /// Copies the left offset unchanged to the other box.
        /// </summary>
        private void rtfLeft_HScrolled(object sender, System.EventArgs e)
        {
            if (!m_HScrolling)
            {
                m_HScrolling = true;
                rtfRight.ScrollToLeftOffset(rtfLeft.LeftOffset);
                m_HScrolling = false;
            }
        }

        private void rtfRight_HScrolled(object sender, System.EventArgs e)
        {
            if (!m_HScrolling)
            {
                m_HScrolling = true;
                rtfLeft.ScrollToLeftOffset(rtfRight.LeftOffset);
                m_HScrolling = false;
            }
        }

        /// <summary>
        /// Only the line follows: the other caret goes to column 0 of the same line, so both boxes
        /// mark the same 40-byte row.
        /// </summary>
        private void rtfRight_CaretPositionChanged(object sender, ZalriLio.Shared.Controls.TextBoxControls.CaretPositionChangedEventArgs e)
        {
            if (!m_MovingCaret)
            {
                m_MovingCaret = true;
                rtfLeft.MoveCaretPosition(e.CaretLineIndex, 0, false, false);
                m_MovingCaret = false;
            }
        }

        private void rtfLeft_CaretPositionChanged(object sender, ZalriLio.Shared.Controls.TextBoxControls.CaretPositionChangedEventArgs e)
        {
            if (!m_MovingCaret)
            {
                m_MovingCaret = true;
                rtfRight.MoveCaretPosition(e.CaretLineIndex, 0, false, false);
                m_MovingCaret = false;
            }
        }

        /// <summary>
        /// Turns off the other box's current-line highlight while this box has a selection, and
        /// turns it back on when the selection is cleared.
        /// </summary>
        private void rtfRight_SelectionChanged(object sender, ZalriLio.Shared.Controls.TextBoxControls.SelectionChangedEventArgs e)
        {
            rtfLeft.HighlightCurrentLine = !rtfRight.IsSelection;
        }

        private void rtfLeft_SelectionChanged(object sender, ZalriLio.Shared.Controls.TextBoxControls.SelectionChangedEventArgs e)
        {
            rtfRight.HighlightCurrentLine = !rtfLeft.IsSelection;
        }

        /// <summary>
        /// Opening or closing a find bar on one side hides an open bar on the other side, so the
        /// layout only has to make room for one. The layout is then redone to show, move or hide
        /// m_SwapFinds.
        /// </summary>
        private void any_SearchChanged(object sender, System.EventArgs e)
        {
            if ((sender == rtfRight) && (rtfLeft.IsFindVisible))
            {
                rtfLeft.HideFind();
            }
            if ((sender == rtfLeft) && (rtfRight.IsFindVisible))
            {
                rtfRight.HideFind();
            }

            LayoutForm();
        }

        /// <summary>
        /// Opens find in the box whose bar is closed; the right side is checked first.
        /// </summary>
        private void m_SwapFinds_Click(object sender, System.EventArgs e)
        {
            if (rtfRight.IsFindVisible)
            {
                rtfLeft.Find();
                return;
            }
            if (rtfLeft.IsFindVisible)
            {
                rtfRight.Find();
            }
        }
    }

    /// <summary>
    /// Keeps all appended text in one StringBuilder and, separately, a colour byte for every
    /// character of each completed line. The base control reads lines through GetLineText and
    /// colours through GetFormatProvider.
    /// </summary>
    internal class ColouredTextBox : ZalriLio.Shared.Controls.TextBoxControls.ColoredTextBox
    {
        /// <summary>
        /// Only the initial capacity of the two lists; they grow past it as needed.
        /// </summary>
        private const int ARRAY_SIZE = 32000;
        private readonly bool m_bShowWhiteSpace;
        /// <summary>
        /// Colour bytes of the line now being appended; they move into m_LineColour when a line
        /// break arrives or Display is called.
        /// </summary>
        private readonly MemoryStream m_ColourStream = new System.IO.MemoryStream(10);
        /// <summary>
        /// One colour array per line, including the byte for the line's break character; its count
        /// is LineCount.
        /// </summary>
        private readonly List<byte[]> m_LineColour = new List<byte[]>(ARRAY_SIZE);
        /// <summary>
        /// Start index in m_Text of each line. Clear seeds it with 0 and every line break adds the
        /// index just past the break, so after text that ends in a newline it holds one more entry
        /// than m_LineColour.
        /// </summary>
        private readonly List<int> m_LineToCharIndex = new List<int>(ARRAY_SIZE);
        /// <summary>
        /// Colour code stored for each appended character: 0 black, 1 red, 2 green, 3 blue.
        /// </summary>
        private byte m_CurrentColour;
        /// <summary>
        /// Index in m_Text of the next character to append; it equals m_Text.Length after each
        /// AppendText.
        /// </summary>
        private int m_InsertionPosition;
        private StringBuilder m_Text;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColouredTextBox"/> class.
        /// </summary>
        public ColouredTextBox()
        {
            InitializeComponent();
            Clear();
            CalculateLayout();
        }

        /// <summary>
        /// Counts only lines whose colours are stored, so an unfinished last line is left out until
        /// Display moves it in.
        /// </summary>
        public override int LineCount => m_LineColour.Count;

        /// <summary>
        /// Clear the contents of this text box.
        /// </summary>
        public void Clear()
        {
            m_Text = new StringBuilder();
            m_InsertionPosition = 0;
            m_CurrentColour = 0;
            m_LineColour.Clear();

            m_LineToCharIndex.Clear();
            m_LineToCharIndex.Add(0);

            // Drops any colour bytes pending for an unfinished line.
            m_ColourStream.SetLength(0);
        }

        public void AppendText(string text)
        {
            if (text == null)
            {
                return;
            }

            // Each character is stored with the current colour code, line breaks included, so
            // colour arrays hold one byte per character of m_Text. For example, appending "ab\ncd"
            // to an empty box gives line starts [0, 3], one 3-byte colour array, and 2 bytes still
            // pending for "cd".
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];

                m_Text.Append(c);
                m_ColourStream.WriteByte(m_CurrentColour);

                // crlf, \r\n
                if (c == '\r')
                {
                    // A '\r' ends a line only when the same string does not continue with '\n';
                    // otherwise the '\n' ends it, so "\r\n" counts once. A '\r' at the end of one
                    // call followed by '\n' at the start of the next ends two lines.
                    if ((i >= (text.Length - 1)) || (text[i + 1] != '\n'))
                    {
                        m_LineToCharIndex.Add(m_InsertionPosition + 1);
                        m_LineColour.Add(m_ColourStream.ToArray());
                        m_ColourStream.SetLength(0);
                    }
                }

                // \n
                if (c == '\n')
                {
                    m_LineToCharIndex.Add(m_InsertionPosition + 1);
                    m_LineColour.Add(m_ColourStream.ToArray());
                    m_ColourStream.SetLength(0);
                }

                m_InsertionPosition++;
            }
        }

        /// <summary>
        /// Any colour other than these four leaves the current code unchanged.
        /// </summary>
        public void SetForeColour(Color color)
        {
            if (color == Color.Black)
            {
                m_CurrentColour = 0;
                return;
            }
            if (color == Color.Red)
            {
                m_CurrentColour = 1;
            }
            if (color == Color.Green)
            {
                m_CurrentColour = 2;
            }
            if (color == Color.Blue)
            {
                m_CurrentColour = 3;
            }
        }

        public void Display()
        {
            // Stores the pending partial line, if any, as the last line. When the text ended on a
            // line break the stream is empty, so no empty line is added.
            if (m_ColourStream.Position > 0)
            {
                m_LineColour.Add(m_ColourStream.ToArray());
                m_ColourStream.SetLength(0);
            }

            CalculateLayout();
        }

        protected override string GetLineText(int lineIndex)
        {
            if (m_Text == null)
            {
                return string.Empty;
            }
            int start = (int)GetStartIndexOfLine(lineIndex);
            int end;
            if (lineIndex + 1 < LineCount)
            {
                end = (int)GetStartIndexOfLine(lineIndex + 1) - 1;
                if (m_bShowWhiteSpace)
                {
                    end++;
                }
            }
            else
            {
                end = m_Text.Length;
            }

            if (end <= start)
            {
                // this line is empty, with 0 as it's length
                return null;
            }

            if (m_bShowWhiteSpace)
            {
                StringBuilder sb = WhiteSpace.WhiteSpaceString(m_Text.ToString(start, end - start));
                sb.Append('\n');
                return sb.ToString();
            }
            return m_Text.ToString(start, end - start);
        }

        /// <summary>
        /// Each call builds a new provider for one line, so run state never carries over between
        /// lines.
        /// </summary>
        protected override ZalriLio.Shared.Controls.ICharacterFormatProvider GetFormatProvider(int lineIndex,
                                                                      int selectionStart,
                                                                      int selectionEnd)
        {
            return new CharacterFormatProvider(lineIndex, selectionStart, selectionEnd, this);
        }

        /// <summary>
        /// This eventmethod handles copy in the control
        /// We need to specifically handle this as we are using a HEX formatter
        /// and don't wish to copy this when copying into the clipboard
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCopy(ZalriLio.Shared.Controls.TextBoxControls.CopyEventArgs e)
        {
            int startIndex = (int)GetStartIndexOfLine(e.StartLine) + e.StartCharIndex;
            int endIndex = (int)GetStartIndexOfLine(e.EndLine) + e.EndCharIndex;
            Utils.ClipboardHelper.SetDataObject(m_Text.ToString(startIndex, endIndex - startIndex), true);
        }

        /// <summary>
        /// found is false only when charIndex lies outside the line's colour array, and that is how
        /// CharacterFormatProvider detects the end of a line. Every in-range character reports
        /// found, and an unknown code falls back to black.
        /// </summary>
        internal Color GetColourOfCharacter(int lineIndex, int charIndex, out bool found)
        {
            found = false;
            if ((charIndex < 0) || (charIndex >= m_LineColour[lineIndex].Length))
            {
                return Color.Black;
            }

            if (m_bShowWhiteSpace)
            {
                if ((lineIndex < 0) || (lineIndex >= m_LineToCharIndex.Count))
                {
                    return Color.Black;
                }
                int lineStart = m_LineToCharIndex[lineIndex];
                if (WhiteSpace.IsWhiteSpace(m_Text[lineStart + charIndex]))
                {
                    found = true;
                    return Color.Red;
                }
            }

            // We don't want to problems with contrast and can't pass this to our shared control
            // so return the window text colour and leave it to windows to sort out for High Contrast
            if (SystemInformation.HighContrast)
            {
                found = true;
                return SystemColors.WindowText;
            }

            switch (m_LineColour[lineIndex][charIndex])
            {
                case 0:
                    found = true;
                    return Color.Black;
                case 1:
                    found = true;
                    return Color.Red;
                case 2:
                    found = true;
                    return Color.Green;
                case 3:
                    found = true;
                    return Color.Blue;
                default:
                    found = true;
                    return Color.Black;
            }
        }

        /// <summary>
        /// Clamps indices instead of throwing: a negative index gives 0, and an index past the last
        /// recorded start gives the text length.
        /// </summary>
        private long GetStartIndexOfLine(int lineIndex)
        {
            if (lineIndex < 0)
            {
                return 0;
            }
            if (lineIndex >= m_LineToCharIndex.Count)
            {
                return m_Text.Length;
            }
            return m_LineToCharIndex[lineIndex];
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "ColouredTextBox";
            MouseEnter += ColouredTextBox_MouseEnter;
            ResumeLayout(false);
        }

        /// <summary>
        /// Give focus to our text box, so we can handle keyboard events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void ColouredTextBox_MouseEnter(object sender, System.EventArgs eventArgs)
        {
            Focus();
        }
    }

    /// <summary>
    /// Walks one line's characters and reports them as runs with the same foreground colour and
    /// selection state. Each run is written into m_CurrentFormat in place, with Start marking its
    /// first character.
    /// </summary>
    internal class CharacterFormatProvider : ZalriLio.Shared.Controls.ICharacterFormatProvider
    {
        private readonly ColouredTextBox m_CollapsibleTextBox;
        private readonly int m_LineIndex;
        private readonly int m_SelectionEnd;
        private readonly int m_SelectionStart;
        private int m_CharIndex;
        private ZalriLio.Shared.Controls.CharacterFormat m_CurrentFormat;
        /// <summary>
        /// True until the first run after construction or MoveTo has been reported.
        /// </summary>
        private bool m_First = true;

        public CharacterFormatProvider(int lineIndex, int selectionStart, int selectionEnd, ColouredTextBox baseTextBox)
        {
            m_CollapsibleTextBox = baseTextBox;
            m_LineIndex = lineIndex;
            m_CharIndex = 0;
            m_CurrentFormat = new ZalriLio.Shared.Controls.CharacterFormat();
            m_SelectionStart = selectionStart;
            m_SelectionEnd = selectionEnd;
        }

        public ZalriLio.Shared.Controls.CharacterFormat CurrentFormat => m_CurrentFormat;

        /// <summary>
        /// Repositions the walk; the next GetNextFormat reports the run that begins at charIndex
        /// instead of advancing.
        /// </summary>
        public void MoveTo(int charIndex)
        {
            m_First = true;
            m_CharIndex = charIndex;
        }

        public bool GetNextFormat(int maxChar)
        {
            bool found;
            // The first call always returns true and ignores found, reporting the run at the
            // current position.
            if (m_First)
            {
                m_First = false;
                m_CurrentFormat.Start = m_CharIndex;
                m_CurrentFormat.ForeColor = m_CollapsibleTextBox.GetColourOfCharacter(m_LineIndex, m_CharIndex, out found);
                m_CurrentFormat.BackColor = Color.Transparent;
                // Selection is half-open: it covers characters from m_SelectionStart up to, but
                // not including, m_SelectionEnd.
                m_CurrentFormat.Selected = (m_CharIndex >= m_SelectionStart) && (m_CharIndex < m_SelectionEnd);
                return true;
            }

            // Advances one character at a time until the colour or selection changes, then reports
            // a new run starting there. It returns false when the line's colours run out, or when
            // maxChar is reached with no change. For example, colours [0,0,0,2,2,2] with no
            // selection give runs at 0 (black) and 3 (green), then false at index 6.
            while (true)
            {
                m_CharIndex++;
                Color color = m_CollapsibleTextBox.GetColourOfCharacter(m_LineIndex, m_CharIndex, out found);
                // if we ask for more than we have return false
                if (!found)
                {
                    return false;
                }
                bool isSelected = (m_CharIndex >= m_SelectionStart) && (m_CharIndex < m_SelectionEnd);
                if ((m_CurrentFormat.ForeColor != color) || (m_CurrentFormat.Selected != isSelected))
                {
                    m_CurrentFormat.ForeColor = color;
                    m_CurrentFormat.Selected = isSelected;
                    break;
                }
                if (m_CharIndex >= maxChar)
                {
                    return false;
                }
            }
            m_CurrentFormat.Start = m_CharIndex;
            return true;
        }
    }
}
