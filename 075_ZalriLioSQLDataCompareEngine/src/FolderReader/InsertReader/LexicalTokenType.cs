namespace ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader
{
    /// <summary>
    /// Token type numbers the InsertParser tests for: the values InsertLexer gives its operator,
    /// literal and identifier tokens and, for keywords, the numbers of its keyword table.
    /// </summary>
    internal static class LexicalTokenType
    {
        public const int EOF = 1;
        public const int INT = 725;
        public const int AS = 729;
        public const int COMMA = 732;
        public const int EXEC = 733;
        public const int EXECUTE = 734;
        public const int LP = 738;
        public const int RP = 739;
        public const int TABLE = 740;
        public const int NULL = 748;
        public const int EQ = 756;
        public const int COLLATE = 767;
        public const int WHERE = 787;
        public const int INSERT = 825;
        public const int UPDATE = 826;
        public const int AND = 860;
        public const int VALUES = 898;
        public const int SET = 905;
        public const int NUM = 976;
        public const int DOT = 978;
        public const int INTO = 1010;
        public const int SUB = 1014;
        public const int UPDATETEXT = 1094;
        public const int ADD = 1179;
        public const int CAST = 1205;
        public const int CONVERT = 1208;
        public const int MONEY = 1218;
        public const int IDENTIFIER = 1220;
        public const int MAX = 1250;
        /// <summary>'...' literal.</summary>
        public const int STRING = 1290;
        /// <summary>N'...' literal.</summary>
        public const int NSTRING = 1291;
    }
}

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader
{
    /// <summary>
    /// The literal kinds the data readers test a ColumnValue's Type for; each is the number
    /// InsertLexer gives that literal (Unknown is no token).
    /// </summary>
    internal static class TokenType
    {
        public const int Unknown = 0;
        /// <summary>An integer literal.</summary>
        public const int NumericOrDecimalLiteral = 725;
        /// <summary>A literal with a point or an exponent.</summary>
        public const int IntegerOrFloatOrDecimalLiteral = 976;
        public const int HexLiteral = 804;
        public const int ASCIIStringLiteral = 1290;
        public const int UnicodeStringLiteral = 1291;
        public const int MoneyLiteral = 1218;
        public const int Null = 748;
    }
}
