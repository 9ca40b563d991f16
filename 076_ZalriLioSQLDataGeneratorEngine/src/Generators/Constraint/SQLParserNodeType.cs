using ZalriLio.DalbeBex.ASTParser;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    /// <summary>
    /// The node kinds of a parsed CHECK constraint under the names the constraint reader uses
    /// (another version's parser), each set to this version's parser code for the same kind.
    /// </summary>
    internal enum SQLParserNodeType
    {
        OR = StructureParserTokenTypes.OR,
        AND = StructureParserTokenTypes.AND,
        IS_NULL = StructureParserTokenTypes.IsNull,
        IS_NOT_NULL = StructureParserTokenTypes.IsNotNull,
        EQ = StructureParserTokenTypes.EQUALS,
        LT = StructureParserTokenTypes.LESSTHAN,
        LE = StructureParserTokenTypes.LessThanOrEqual,
        GT = StructureParserTokenTypes.GREATERTHAN,
        GTorEQ = StructureParserTokenTypes.GreaterThanOrEqual,
        BETWEEN = StructureParserTokenTypes.BETWEEN,
        LIKE = StructureParserTokenTypes.LIKE,
        TRUTHVALUE = StructureParserTokenTypes.SearchCondition,
        EXPRWITHPARAM = StructureParserTokenTypes.LPAREN,
        USERDEFFUNC = StructureParserTokenTypes.Function,
        FID = StructureParserTokenTypes.FunctionName,
        ARGS = StructureParserTokenTypes.ExpressionList,
        CNAME = StructureParserTokenTypes.Column,
        ColumnNameNode = StructureParserTokenTypes.ColumnName,
        UNARYPLUS = StructureParserTokenTypes.UnaryPlus,
        UNARYMINUS = StructureParserTokenTypes.UnaryMinus,
        INT_LIT = StructureParserTokenTypes.Integer,
        EXACTNUM_LIT = StructureParserTokenTypes.Real,
        ASCII_STR_LIT = StructureParserTokenTypes.ASCIIStringLiteral
    }
}
