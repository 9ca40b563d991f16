namespace ZalriLio.Compare.CommonUI.Interfaces.LexerService
{
    /// <summary>The kinds of SQL text the lexer tells apart, each shown in its own colour.</summary>
    public enum FormattingType
    {
        Other,
        Whitespace,
        EndOfLine,
        Comment,
        String,
        Keyword,
        DataType,
        DataAccess,
        Flow,
        Global
    }

    /// <summary>One token of a line of script: where it starts, how long it is, and its kind.</summary>
    public struct SqlToken
    {
        public SqlToken(int startColumn, int length, FormattingType formattingType)
        {
            StartColumn = startColumn;
            Length = length;
            FormattingType = formattingType;
        }

        public int StartColumn { get; }

        public int Length { get; }

        public FormattingType FormattingType { get; }

        /// <summary>The token's text within its line.</summary>
        public static string GetText(SqlToken token, string line)
        {
            return line.Substring(token.StartColumn, token.Length);
        }
    }
}
