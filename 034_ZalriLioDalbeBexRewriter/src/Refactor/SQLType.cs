using ZalriLio.DalbeBex.ASTParser;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    /// <summary>
    /// The parser's node types under the names the column rename reads them by.
    /// </summary>
    internal static class SQLType
    {
        /// <summary>A SELECT in parentheses: a derived table, or the query of EXISTS (...).</summary>
        public const int Bracketed = StructureParserTokenTypes.SelectStatement;
        public const int BracketedExpression = StructureParserTokenTypes.SelectStatement;
        /// <summary>The RETURN (SELECT ...) of a table-valued function.</summary>
        public const int SqlFunctionBody = StructureParserTokenTypes.FunctionReturnSelect;
        public const int ColumnList = StructureParserTokenTypes.ColumnList;
        public const int Update = StructureParserTokenTypes.UpdateStatement;
        public const int ColumnName = StructureParserTokenTypes.ColumnName;
        public const int AliasExpression = StructureParserTokenTypes.AliasExpression;
        public const int StarOrBitAnd = StructureParserTokenTypes.Everything;
        public const int ColumnExpression = StructureParserTokenTypes.Column;
    }
}
