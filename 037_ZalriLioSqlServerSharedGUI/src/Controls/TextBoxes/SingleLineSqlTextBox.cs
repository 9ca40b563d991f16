/*
 * A one-line coloured text box that always shows the text and formatting of the caret line of an
 * attached collapsible text box, optionally with a line-number margin. Horizontal scrolling is
 * mirrored in both directions with the attached box, and m_Scrolling stops the echo when a scroll
 * came from the other side. Lines that don't exist on this side are painted with a hatch brush,
 * which is rebuilt whenever the back colour changes and disposed with the control. The margin
 * width comes from the width of the total comparison-string count as text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Colors;

namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
    internal sealed class SingleLineSqlTextBox : ZalriLio.Shared.Controls.TextBoxControls.ColoredTextBox
    {
        /// <summary>
        /// The hatch brush starts from the inherited back colour. CalculateMarginWidth sets
        /// LeftMargin to 5 here, because no diff state is attached yet.
        /// </summary>
        public SingleLineSqlTextBox()
        {
            m_MissingBrush = UIColors.CreateHatchBrush(UIColors.SourceDifferenceLineBackgroundColor, BackColor);
            InitializeComponent();
            CalculateMarginWidth();
        }

        public bool LeftSide { get; set; }

        /// <summary>
        /// Write-only, and every assignment subscribes to ShowLineNumbersChanged again.
        /// </summary>
        public IObjectDiffState ObjectDiffState
        {
            set
            {
                m_ObjectDiffState = value;
                m_ObjectDiffState.ShowLineNumbersChanged += ShowLineNumbersChanged;
            }
        }

        /// <summary>
        /// Hooks the box's horizontal scroll so this view follows it. With no box, text and
        /// formatting fall back to empty and default, and painting draws no numbers or hatch.
        /// </summary>
        public CollapsibleTextBox CollapsibleTextBox
        {
            get => m_CollapsibleTextBox;
            set
            {
                m_CollapsibleTextBox = value;
                if (value != null)
                {
                    m_CollapsibleTextBox.HScrolled += m_CollapsibleTextBox_HScrolled;
                }
            }
        }

        /// <summary>
        /// Always one line, whatever line index the base class asks about.
        /// </summary>
        public override int LineCount => 1;

        public Color LineNumberColor { get; set; }

        /// <summary>
        /// Left empty so that right-clicking shows no menu.
        /// </summary>
        public override void ShowRightClickMenu(int x, int y)
        {
        }

        /// <summary>
        /// m_Scrolling is raised around HideCaret, so any horizontal scroll raised meanwhile is not
        /// pushed to the attached box.
        /// </summary>
        public void RemoveCaret()
        {
            m_Scrolling = true;
            HideCaret();
            m_Scrolling = false;
        }

        #region Event handlers
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            CalculateMarginWidth();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            RemoveCaret();
        }

        /// <summary>
        /// The hatch's second colour is the back colour, so the brush is disposed and rebuilt to
        /// match each new one.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);

            if (m_MissingBrush != null)
                m_MissingBrush.Dispose();

            m_MissingBrush = UIColors.CreateHatchBrush(UIColors.SourceDifferenceLineBackgroundColor, BackColor);
        }

        /// <summary>
        /// Ignores lineIndex and returns the attached box's caret-line text, or an empty string
        /// when no box is attached.
        /// </summary>
        protected override string GetLineText(int lineIndex)
        {
            return m_CollapsibleTextBox == null ? string.Empty : m_CollapsibleTextBox.GetTextForLine(m_CollapsibleTextBox.CaretLineIndex);
        }

        /// <summary>
        /// Also ignores lineIndex; with no box, only the selection range is formatted.
        /// </summary>
        protected override ZalriLio.Shared.Controls.ICharacterFormatProvider GetFormatProvider(int lineIndex, int selectionStart, int selectionEnd)
        {
            return m_CollapsibleTextBox == null
                       ? (ZalriLio.Shared.Controls.ICharacterFormatProvider)new ZalriLio.Shared.Controls.TextBoxControls.DefaultCharacterFormatProvider(selectionStart, selectionEnd)
                       : m_CollapsibleTextBox.GetFormatProviderForLine(m_CollapsibleTextBox.CaretLineIndex, selectionStart, selectionEnd);
        }

        /// <summary>
        /// Draws only when line numbers are on and a box with comparison strings is attached. The
        /// margin is resized whenever the comparison-string count differs from the count it was
        /// sized for. On a text line, the number is drawn only if this side has the line, while the
        /// separator at LeftMargin - 4 is drawn either way.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (m_ObjectDiffState == null ||
                !m_ObjectDiffState.ShowLineNumbers ||
                m_CollapsibleTextBox == null ||
                m_CollapsibleTextBox.ComparisonStrings == null)
            {
                return;
            }

            if (m_ObjectDiffState.ShowLineNumbers &&
                m_MarginLineCount != m_CollapsibleTextBox.ComparisonStrings.Count)
            {
                CalculateMarginWidth();
            }

            // Show left margin numbers
            m_CollapsibleTextBox.GetComparisonStringFromLine(m_CollapsibleTextBox.CaretLineIndex,
                out ComparisonString comparisonString,
                out CollapsibleTextBox.RegionMarker regionMarker,
                out CollapsibleTextBox.LineType lineType,
                out int combinedLineIndex);

            if (lineType == CollapsibleTextBox.LineType.Text && m_ObjectDiffState.ShowLineNumbers)
            {
                if ((LeftSide && comparisonString.LeftStringPresent) ||
                    (!LeftSide && comparisonString.RightStringPresent))
                {
                    using (SolidBrush brush = new SolidBrush(LineNumberColor))
                        e.Graphics.DrawString(m_CollapsibleTextBox.GetLineNumber(combinedLineIndex).ToString(), Font, brush, 0, 0);
                }

                using (Pen pen = new Pen(LineNumberColor))
                {
                    e.Graphics.DrawLine(pen, LeftMargin - 4, 0, LeftMargin - 4,
                                        LineHeight);
                }

            }
        }

        /// <summary>
        /// Only a line missing on this side gets the hatch; an existing line keeps the background
        /// already painted.
        /// </summary>
        protected override void OnPaintLineBackground(int lineIndex, Graphics g, Rectangle bounds)
        {
            if (m_CollapsibleTextBox == null)
            {
                return;
            }

            if (!m_CollapsibleTextBox.IfLineExists(m_CollapsibleTextBox.CaretLineIndex))
            {
                g.FillRectangle(m_MissingBrush, bounds);
            }
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // The hatch brush is owned by this control, so it is released here.
                m_MissingBrush.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void ShowLineNumbersChanged(object sender, EventArgs e)
        {
            CalculateMarginWidth();
            Invalidate();
        }

        /// <summary>
        /// Example: with 120 comparison strings it measures "120"; if that is 21.4 pixels wide,
        /// LeftMargin = 21 + 7 = 28. With no box it measures "0", and with line numbers off the
        /// margin is 5. Reading Handle creates the window handle if it doesn't exist yet.
        /// </summary>
        private void CalculateMarginWidth()
        {
            if (m_ObjectDiffState != null &&
                m_ObjectDiffState.ShowLineNumbers)
            {
                // We have to calculate the width of the largest line number so that we can place the left margin.
                using (var graphics = Graphics.FromHwnd(Handle))
                {
                    if (m_CollapsibleTextBox == null || m_CollapsibleTextBox.ComparisonStrings == null)
                        m_MarginLineCount = 0;
                    else
                        m_MarginLineCount = m_CollapsibleTextBox.ComparisonStrings.Count;

                    string largestNumber = m_MarginLineCount.ToString();
                    SizeF size = graphics.MeasureString(largestNumber, Font);

                    LeftMargin = (int)size.Width + 7;
                }
            }
            else
            {
                LeftMargin = 5;
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // SingleLineSqlTextBox
            // 
            this.Name = "SingleLineSqlTextBox";
            this.HScrolled += this.SingleLineSqlTextBox_HScrolled;

            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Pushes this box's scroll offset to the attached box, unless the offsets already match or
        /// this scroll came from the attached box.
        /// </summary>
        private void SingleLineSqlTextBox_HScrolled(object sender, EventArgs e)
        {
            if (m_CollapsibleTextBox.LeftOffset != LeftOffset && !m_Scrolling)
            {
                m_CollapsibleTextBox.ScrollToLeftOffset(LeftOffset);
            }
        }

        /// <summary>
        /// Follows the attached box's offset, with the flag raised so the HScrolled this causes is
        /// not sent back.
        /// </summary>
        private void m_CollapsibleTextBox_HScrolled(object sender, EventArgs e)
        {
            m_Scrolling = true;
            ScrollToLeftOffset(m_CollapsibleTextBox.LeftOffset);
            m_Scrolling = false;
        }



        #region Private Variables

        /// <summary>
        /// -1 means never sized, so the first paint with line numbers on always recalculates the
        /// margin.
        /// </summary>
        private int m_MarginLineCount = -1;

        private System.Drawing.Brush m_MissingBrush;
        private IObjectDiffState m_ObjectDiffState;
        private bool m_Scrolling;

        #endregion

        private System.ComponentModel.IContainer components;

        private CollapsibleTextBox m_CollapsibleTextBox;

    }
}
