using ZalriLio.DalbeBex.ASTParser;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
	/// <summary>
	/// The parser's node types under the names the encapsulate refactoring reads declarations by.
	/// </summary>
	internal static class RecipeToken
	{
		/// <summary>A whole statement, whose child is the DECLARE with its list of variables.</summary>
		public const int DECLARE_VARIABLE = StructureParserTokenTypes.Statement;
		public const int DeclareList = StructureParserTokenTypes.DeclareStatement;
		public const int Statement = StructureParserTokenTypes.Statement;
		/// <summary>One declared variable: its name, then how it is typed.</summary>
		public const int DECLARE = StructureParserTokenTypes.DeclareVariable;
		/// <summary>A procedure parameter: its name, then its data type.</summary>
		public const int SET = StructureParserTokenTypes.ProcedureParameter;
		public const int DATA_TYPE = StructureParserTokenTypes.DeclareAsType;
		public const int TABLE = StructureParserTokenTypes.DeclareAsTable;
		public const int CURSOR = StructureParserTokenTypes.DeclareAsCursor;
		public const int NATIONAL = StructureParserTokenTypes.NATIONAL;
		public const int VARYING = StructureParserTokenTypes.VARYING;
		/// <summary>Type names are identifiers to this lexer.</summary>
		public const int TIMESTAMP = StructureParserTokenTypes.Identifier;
		public const int WITHOUT = StructureParserTokenTypes.WITHOUT;
		public const int ExpressionChain = StructureParserTokenTypes.Expression;
	}
}
