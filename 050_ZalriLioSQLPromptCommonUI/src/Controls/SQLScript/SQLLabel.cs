/*
 * Shows a block of SQL as syntax-coloured, selectable text, optionally framed by a sunken text-box
 * border. SQLLabel hosts a ColoredLabel, passes its selection and focus settings through to it,
 * and keeps it sized inside the border. SetSQL builds an SQLTextProvider, which lexes the script,
 * splits it into lines and precomputes a per-line list of colour runs. The label then reads lines
 * through GetLineText and walks each line's runs with the CharacterFormatProvider from
 * GetFormatProvider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using System.Drawing;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript
{
    public class SQLLabel : UserControl
    {
        private IContainer components;
        private ColoredLabel _coloredLabel;

        [Category("Behavior"), Description("Lets you select text in this control"), DefaultValue(true)]
        public bool MakeTextSelectable
        {
            get { return _coloredLabel.MakeTextSelectable; }
            set { _coloredLabel.MakeTextSelectable = value; }
        }

        public bool HaveSelection
        {
            get { return _coloredLabel.HaveSelection; }
        }

        [Category("Behavior"), Description("Lets you set if this control can be focused"), DefaultValue(false)]
        public bool Focusable
        {
            get { return _coloredLabel.Focusable; }
            set { _coloredLabel.Focusable = value; }
        }

        /// <summary>
        /// OnResize is called here so the inner label fits the client area at once, before any real
        /// resize event arrives.
        /// </summary>
        public SQLLabel()
        {
            InitializeComponent();
            OnResize(EventArgs.Empty);
        }

        /// <summary>
        /// The provider takes the inner label's current BackColor, so every run is painted on that
        /// background; a later change to BackColor does not reach text that is already set.
        /// </summary>
        public void SetSQL(string sql)
        {
            Script = sql;
            var provider = new SQLTextProvider(sql, _coloredLabel.BackColor);

            _coloredLabel.FormattedTextProvider = provider;
        }

        public void Copy()
        {
            _coloredLabel.Copy();
        }

        public void SelectAll()
        {
            _coloredLabel.SelectAll();
        }

        private bool _showBorder;

        /// <summary>
        /// The setter relays out only on a real change, because the border width changes the inner
        /// label's bounds.
        /// </summary>
        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                if (_showBorder != value)
                {
                    _showBorder = value;
                    OnResize(EventArgs.Empty);
                }
            }
        }

        public string Script { get; private set; }

        /// <summary>
        /// A control can be resized while hidden, so the layout is redone when it becomes visible.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            OnResize(EventArgs.Empty);
        }

        /// <summary>
        /// Without a border the inner label covers the whole client area. With a border it is inset
        /// by the system 3D border size, so the frame painted in OnPaintBackground stays visible.
        /// Invalidate forces that frame to be repainted at the new size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            var border = ShowBorder ? new PaddingEx(SystemInformation.Border3DSize.Width, SystemInformation.Border3DSize.Height) : PaddingEx.Empty;
            var r = ClientRectangle - border;
            _coloredLabel.Location = r.Location;
            _coloredLabel.Size = r.Size;
            base.OnResize(e);

            Invalidate();
        }

        /// <summary>
        /// Nothing is painted when ShowBorder is false, since the inner label covers the whole
        /// client area. With visual styles the themed text-box frame is drawn first and then its
        /// inner part is filled. Otherwise the inner part is filled first and then a sunken 3D
        /// border is drawn. In both cases a disabled control shows the Control colour.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (ShowBorder)
            {
                if (TextBoxRenderer.IsSupported)
                {
                    TextBoxRenderer.DrawTextBox(e.Graphics, ClientRectangle, TextBoxState.Normal);
                    PaddingEx border = new PaddingEx(SystemInformation.Border3DSize.Width, SystemInformation.Border3DSize.Height);
                    Rectangle r = ClientRectangle - border;
                    using (Brush backgroundBrush = new SolidBrush(Enabled ? BackColor : SystemColors.Control))
                    {
                        e.Graphics.FillRectangle(backgroundBrush, r);
                    }
                }
                else
                {
                    PaddingEx border = new PaddingEx(SystemInformation.Border3DSize.Width, SystemInformation.Border3DSize.Height);
                    Rectangle r = ClientRectangle - border;
                    e.Graphics.FillRectangle(Enabled ? SystemBrushes.Window : SystemBrushes.Control, r);
                    ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the inner label with an I-beam cursor, no left margin and a tab width of 4. A
        /// default format provider is used until SetSQL replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            var defaultFormatProvider = new ColoredLabel.DefaultFormatProvider();
            _coloredLabel = new ColoredLabel();
            SuspendLayout();
            _coloredLabel.BackColor = SystemColors.Window;
            _coloredLabel.Cursor = Cursors.IBeam;
            _coloredLabel.FormattedTextProvider = defaultFormatProvider;
            _coloredLabel.SetLeftMargin(0);
            _coloredLabel.Location = new Point(0, 0);
            _coloredLabel.Name = "_coloredLabel";
            _coloredLabel.Size = new Size(465, 286);
            _coloredLabel.TabIndex = 0;
            _coloredLabel.SetTabWidth(4);
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_coloredLabel);
            Name = "SQLLabel";
            Size = new Size(465, 286);
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Line-based formatted text built from one SQL string. Each line's CharacterFormat entries
    /// have Start offsets relative to the start of that line.
    /// </summary>
    internal class SQLTextProvider : IFormattedTextProvider
    {
        /// <summary>
        /// Walks one line's runs in order. The index begins at -1, so CurrentFormat is only valid
        /// after GetNextFormat has returned true.
        /// </summary>
        private class CharacterFormatProvider : ICharacterFormatProvider
        {
            private CharacterFormat[] _characterFormats;
            private int _formatIndex;

            public CharacterFormat CurrentFormat
            {
                get { return _characterFormats[_formatIndex]; }
            }

            public CharacterFormatProvider(CharacterFormat[] characterFormats)
            {
                _characterFormats = characterFormats;
                _formatIndex = -1;
            }

            /// <summary>
            /// Leaves the index one before the run that covers charIndex, so the next GetNextFormat
            /// lands on that run. With starts 0,3,7 and charIndex 4, the loop stops at i=2 and sets
            /// the index to 0. GetNextFormat then moves to the run starting at 3. If charIndex is
            /// before the second start, the index is -1; if it is past the last start, the index is
            /// Length-2.
            /// </summary>
            public void MoveTo(int charIndex)
            {
                _formatIndex = -1;
                for (int i = 1; i < _characterFormats.Length; ++i)
                {
                    if (_characterFormats[i].Start > charIndex)
                    {
                        _formatIndex = i - 2;
                        return;
                    }
                }

                _formatIndex = _characterFormats.Length - 2;
                return;
            }

            /// <summary>
            /// Returns false when the runs are used up or when the next run starts after maxChar,
            /// so the caller stops at the end of its span.
            /// </summary>
            public bool GetNextFormat(int maxChar)
            {
                _formatIndex++;
                if (_formatIndex >= _characterFormats.Length)
                {
                    return false;
                }

                CharacterFormat charFormat = _characterFormats[_formatIndex];
                if (charFormat.Start > maxChar)
                {
                    return false;
                }

                return true;
            }
        }

        private string[] _lines;
        private int[] _lineLengths;
        /// <summary>
        /// One array per line, made of runs relative to that line. Every entry stays unset when the
        /// lexer returns no tokens.
        /// </summary>
        private CharacterFormat[][] _characterFormat;
        private Color _backColor;

        public SQLTextProvider(string sql, Color backColor)
        {
            _backColor = backColor;
            var tokens = ColoringLexer.Lex(sql);
            BreakOnCRLF(sql);
            _characterFormat = new CharacterFormat[_lines.Length][];
            SetupCharFormats(tokens);
        }

        private void SetupCharFormats(ColoringLexer.SyntacticTokens tokens)
        {
            if (tokens.Count == 0)
            {
                return;
            }
            int currentCharPos = 0;
            int currentTokenPos = 0;
            for (; currentTokenPos < tokens.Count - 1; ++currentTokenPos)
            {
                if (tokens[currentTokenPos].StartIndex >= 0)
                {
                    break;
                }
            }

            for (int i = 0; i < _lines.Length; ++i)
            {
                int lineLength = _lineLengths[i];
                List<CharacterFormat> formats = new List<CharacterFormat>();
                formats.Add(GetCharactorFormat(0, tokens[currentTokenPos]));

                while (currentTokenPos < tokens.Count - 1)
                {
                    if (tokens[currentTokenPos + 1].StartIndex >= currentCharPos + lineLength)
                    {
                        break;
                    }
                    currentTokenPos++;
                    formats.Add(GetCharactorFormat(tokens[currentTokenPos].StartIndex - currentCharPos, tokens[currentTokenPos]));
                }
                _characterFormat[i] = formats.ToArray();
                currentCharPos += lineLength;
            }
        }

        private CharacterFormat GetCharactorFormat(int start, ColoringLexer.Token token)
        {
            var color = FormattingUtils.GetFormattingColor(token.FormattingType);
            return new CharacterFormat(start, color, _backColor);
        }

        /// <summary>
        /// Splits on CR, LF or CRLF. Line text excludes the terminator, but _lineLengths includes
        /// it, so summing the lengths gives absolute token positions. For "ab\r\ncd" the lines are
        /// "ab" (length 4) and "cd" (length 2). Empty text gives no lines, and a final terminator
        /// adds no empty last line.
        /// </summary>
        private void BreakOnCRLF(string text)
        {
            List<string> lines = new List<string>();
            List<int> lineLengths = new List<int>();
            int lineStart = 0;

            for (int i = 0; i < text.Length; ++i)
            {
                char ch = text[i];

                if (ch == '\r')
                {
                    int lineLength = i - lineStart;
                    // Handle a \r\n
                    if (i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        // Skipping the LF keeps a CRLF as one break instead of two.
                        i++;
                    }
                    lines.Add(text.Substring(lineStart, lineLength));
                    lineLengths.Add(i - lineStart + 1);
                    lineStart = i + 1;
                }
                else if (ch == '\n')
                {
                    int lineLength = i - lineStart;
                    lines.Add(text.Substring(lineStart, lineLength));
                    lineLengths.Add(i - lineStart + 1);
                    lineStart = i + 1;
                }
                else if (i == text.Length - 1)
                {
                    int lineLength = text.Length - lineStart;
                    lines.Add(text.Substring(lineStart, lineLength));
                    lineLengths.Add(text.Length - lineStart);
                }
            }

            _lines = lines.ToArray();
            _lineLengths = lineLengths.ToArray();
        }

        public int GetLineCount()
        {
            return _lines.Length;
        }

        public string GetLineText(int lineIndex)
        {
            if(_lines != null && lineIndex >= 0 && lineIndex < _lines.Length)
            {
                return _lines[lineIndex];
            }
            return null;
        }

        /// <summary>
        /// Each call returns a fresh provider positioned before the first run, so walks over
        /// different lines do not share an index.
        /// </summary>
        public ICharacterFormatProvider GetFormatProvider(int lineIndex)
        {
            return new CharacterFormatProvider(_characterFormat[lineIndex]);
        }
    }
}
