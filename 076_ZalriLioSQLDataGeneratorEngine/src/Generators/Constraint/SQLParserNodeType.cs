using ZalriLio.DalbeBex.ASTParser;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    /// <summary>
    /// The node kinds of a parsed CHECK constraint under the names the constraint reader uses
    /// (another version's parser), each set to this version's parser code for the same kind. The
    /// trees match the reader's walk: a SearchCondition over the condition, comparisons with two
    /// children, Column over ColumnName over the name, Function over ObjectName and Parameters of
    /// Expressions, constants typed by their token.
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
        EXPRWITHPARAM = StructureParserTokenTypes.Expression,
        USERDEFFUNC = StructureParserTokenTypes.Function,
        FID = StructureParserTokenTypes.ObjectName,
        ARGS = StructureParserTokenTypes.Parameters,
        CNAME = StructureParserTokenTypes.Column,
        ColumnNameNode = StructureParserTokenTypes.ColumnName,
        UNARYPLUS = StructureParserTokenTypes.UnaryPlus,
        UNARYMINUS = StructureParserTokenTypes.UnaryMinus,
        INT_LIT = StructureParserTokenTypes.Integer,
        EXACTNUM_LIT = StructureParserTokenTypes.Real,
        ASCII_STR_LIT = StructureParserTokenTypes.ASCIIStringLiteral
    }
}
