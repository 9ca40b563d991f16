using System.ComponentModel;
using System.Drawing;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Shared.Controls;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
    /// <summary>
    /// A read-only view of a whole SQL script, such as the deployment script. Populate hands it the
    /// lines; with syntax highlighting on, each line is drawn in the lexer's token colours.
    /// </summary>
    internal sealed class SqlTextBox : ZalriLio.Shared.Controls.TextBoxControls.ColoredTextBox
    {
        private IIndexable<string> m_Lines = new IndexableList<string>(new string[0]);
        private IIndexable<IIndexable<SqlToken>> m_Tokens;

        public SqlTextBox()
        {
            ObjectFactory.Inject(this);
        }

        [Inject]
        [System.Reflection.Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexerService LexerService { get; set; }

        public bool EnableSyntaxHighlighting { get; set; }

        public override int LineCount => (int) m_Lines.Count;

        /// <summary>
        /// Shows the given lines from the top. The lines are kept, not copied.
        /// </summary>
        public void Populate(IIndexable<string> lines)
        {
            m_Lines = lines;
            m_Tokens = EnableSyntaxHighlighting ? LexerService.GetScriptTokens(lines) : null;
            CalculateLayout();
            ScrollToLine(0);
            Invalidate();
        }

        protected override string GetLineText(int lineIndex)
        {
            return lineIndex < m_Lines.Count ? m_Lines[lineIndex].TrimEnd('\r', '\n') : null;
        }

        protected override ICharacterFormatProvider GetFormatProvider(int lineIndex, int selectionStart, int selectionEnd)
        {
            if (m_Tokens == null || lineIndex >= m_Tokens.Count)
            {
                return new ZalriLio.Shared.Controls.TextBoxControls.DefaultCharacterFormatProvider(selectionStart, selectionEnd);
            }
            return new TokenFormatProvider(m_Tokens[lineIndex], LexerService, selectionStart, selectionEnd);
        }

        /// <summary>
        /// Runs of one colour and selection state: a run ends where a token or the selection
        /// starts or ends. Characters no token covers are drawn in the window text colour.
        /// </summary>
        private sealed class TokenFormatProvider : ICharacterFormatProvider
        {
            private readonly IIndexable<SqlToken> m_LineTokens;
            private readonly ILexerService m_Lexer;
            private readonly int m_SelectionStart;
            private readonly int m_SelectionEnd;
            private int m_CharIndex;

            public TokenFormatProvider(IIndexable<SqlToken> lineTokens, ILexerService lexer, int selectionStart, int selectionEnd)
            {
                m_LineTokens = lineTokens;
                m_Lexer = lexer;
                m_SelectionStart = selectionStart;
                m_SelectionEnd = selectionEnd;
            }

            public CharacterFormat CurrentFormat { get; private set; }

            public void MoveTo(int charIndex)
            {
                m_CharIndex = charIndex;
            }

            public bool GetNextFormat(int maxChar)
            {
                if (m_CharIndex > maxChar)
                    return false;
                Color foreColor = SystemColors.WindowText;
                int next = maxChar + 1;
                foreach (SqlToken token in m_LineTokens)
                {
                    int end = token.StartColumn + token.Length;
                    if (token.StartColumn <= m_CharIndex && m_CharIndex < end)
                    {
                        foreColor = m_Lexer.GetColor(token.FormattingType);
                        next = System.Math.Min(next, end);
                    }
                    else if (token.StartColumn > m_CharIndex)
                    {
                        next = System.Math.Min(next, token.StartColumn);
                    }
                }
                if (m_SelectionStart > m_CharIndex) next = System.Math.Min(next, m_SelectionStart);
                if (m_SelectionEnd > m_CharIndex) next = System.Math.Min(next, m_SelectionEnd);
                bool selected = m_CharIndex >= m_SelectionStart && m_CharIndex < m_SelectionEnd;
                CurrentFormat = new CharacterFormat(m_CharIndex, foreColor, Color.Transparent, selected);
                m_CharIndex = next;
                return true;
            }
        }
    }
}
