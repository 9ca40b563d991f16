/*
 * Parses one control-flow statement by choosing an alternative from the first lookahead token.
 * Four token types hand off to sibling rules (ifStatement, beginStatement, whileStatement,
 * gotoStatement), and CONTINUE and BREAK are taken as single-token statements. The resulting
 * subtree is left in the shared returnAST field for the caller.
 */
namespace ZalriLio.DalbeBex.ASTParser {
	using TokenBuffer = antlr.TokenBuffer;
	using TokenStreamException = antlr.TokenStreamException;
	using TokenStreamIOException = antlr.TokenStreamIOException;
	using ANTLRException = antlr.ANTLRException;
	using LLkParser = antlr.LLkParser;
	using Token = antlr.Token;
	using IToken = antlr.IToken;
	using TokenStream = antlr.TokenStream;
	using RecognitionException = antlr.RecognitionException;
	using NoViableAltException = antlr.NoViableAltException;
	using MismatchedTokenException = antlr.MismatchedTokenException;
	using SemanticException = antlr.SemanticException;
	using ParserSharedInputState = antlr.ParserSharedInputState;
	using BitSet = antlr.collections.impl.BitSet;
	using AST = antlr.collections.AST;
	using antlr;
	using antlr.collections;

	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		public void coflStatement() //throws RecognitionException, TokenStreamException
		{
		
			// Cleared first so that when no alternative matches and the exception escapes,
			// returnAST holds no tree left by an earlier rule.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST coflStatement_AST = null;
			
			// One token of lookahead is enough to choose, because each alternative begins with a
			// distinct token type.
			switch ( LA(1) )
			{
			case 908:
			{
				ifStatement();
				// While a syntactic predicate is guessing, the sub-rule's tree is not attached, so
				// root stays null.
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				coflStatement_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case 771:
			{
				beginStatement();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				coflStatement_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case 1422:
			{
				whileStatement();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				coflStatement_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case CONTINUE:
			{
				antlr.collections.AST tmp3_AST = null;
				// A node is built from the current token and attached before match consumes it;
				// the case label already ensures match succeeds.
				tmp3_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp3_AST);
				match(CONTINUE);
				coflStatement_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case BREAK:
			{
				antlr.collections.AST tmp4_AST = null;
				tmp4_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp4_AST);
				match(BREAK);
				coflStatement_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case 1423:
			{
				gotoStatement();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				coflStatement_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			default:
			{
				// Any other token type is reported with the offending token and the file name.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			// The caller reads the finished subtree from returnAST.
			returnAST = coflStatement_AST;
		}
		
	
	}
}
