/*
 * Parses a group of SQL forms with the antlr LLkParser runtime: an optional column list followed
 * by DEFAULT VALUES or VALUES (...), assignments that use = or a compound operator,
 * comma-separated expression lists, and statement forms that start with
 * DISTRIBUTED/TRAN/TRANSACTION, ATOMIC, TRY, DIALOG and CONVERSATION, along with the option and
 * block rules those forms share. Each rule looks ahead with LA/LT, consumes tokens with match and
 * builds its subtree in a local ASTPair. It leaves the result in the shared returnAST field, which
 * the caller must read right after the call, before another rule overwrites it. Subrule trees are
 * attached only while inputState.guessing is zero, so setClauseVariable can run rules inside a
 * syntactic predicate and then rewind the input. beginStatementBlock, tryBlock and catchBlock
 * collect statements and are reused by the ATOMIC, TRY, DIALOG and CONVERSATION rules. An
 * unexpected token at a decision point raises antlr.NoViableAltException.
 */
using System;
using antlr;
using antlr.collections;
using antlr.collections.impl;
using ASTArray = antlr.collections.impl.ASTArray;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser: antlr.LLkParser, ZalriLio.DalbeBex.ASTParser.IStructureParser
	{
		/// <summary>
		/// Parses an optional parenthesized column list followed by either DEFAULT VALUES or VALUES
		/// ( list ). Both tree builds pass a null root to astFactory.make, so the result is a flat
		/// sibling list, not one rooted node.
		/// </summary>
		public void mergeInsertValues() {
			// Clearing returnAST first means that a rule which builds nothing, as happens while
			// guessing, hands back null instead of a stale subtree left by an earlier rule.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST mergeInsertValues_AST = null;
			antlr.collections.AST a_AST = null;
			antlr.IToken  d = null;
			antlr.collections.AST d_AST = null;
			antlr.IToken  j = null;
			antlr.collections.AST j_AST = null;
			antlr.IToken  m = null;
			antlr.collections.AST m_AST = null;
			antlr.collections.AST r_AST = null;
			
			{
			// The first token decides whether a column list is present. LPAREN starts one, while
			// DEFAULT or VALUES means there is none and a_AST stays null, which make later skips.
			switch ( LA(1) )
			{
			case LPAREN:
			{
				insertColumns();
				// A subrule's result is read from returnAST only outside guessing, because no tree
				// is attached while a predicate is being tried.
				if (0 == inputState.guessing)
				{
					a_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case DEFAULT:
			case VALUES:
			{
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			}
			{
			switch ( LA(1) )
			{
			case DEFAULT:
			{
				// DEFAULT VALUES: the DEFAULT node goes into NodeByCombiningTokens, while the
				// VALUES node j_AST is kept as a separate trailing sibling.
				d = LT(1);
				d_AST = (antlr.collections.AST)astFactory.create(d);
				match(DEFAULT);
				j = LT(1);
				j_AST = (antlr.collections.AST)astFactory.create(j);
				match(VALUES);
				if ( 0 == inputState.guessing )
				{
					mergeInsertValues_AST = (antlr.collections.AST)currentAST.root;
					// With a null root, make returns the first non-null entry and chains the rest
					// as siblings. For "(a) DEFAULT VALUES" that gives the column-list node, then
					// the node built for DEFAULT, then VALUES. Without a column list, the list
					// starts at the DEFAULT node.
					mergeInsertValues_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(4)).add(null).add(a_AST).add(NodeByCombiningTokens(InsertDefaultValues,(antlr.collections.AST)d_AST)).add(j_AST));
					currentAST.root = mergeInsertValues_AST;
					// After the root is replaced, child is moved to the end of the new tree, the
					// same repositioning every tree-rewriting branch in this file performs.
					if ( mergeInsertValues_AST!=null &&mergeInsertValues_AST.getFirstChild()!=null )
						currentAST.child = mergeInsertValues_AST.getFirstChild();
					else
						currentAST.child = mergeInsertValues_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case VALUES:
			{
				// The parentheses around the value list are created as nodes but are not attached
				// directly; they are only passed to NodeByCombiningTokens with InsertValueList.
				m = LT(1);
				m_AST = (antlr.collections.AST)astFactory.create(m);
				match(VALUES);
				antlr.collections.AST tmp176_AST = null;
				tmp176_AST = (antlr.collections.AST)astFactory.create(LT(1));
				match(LPAREN);
				insertValues();
				if ( 0 == inputState.guessing )
				{
					r_AST = (antlr.collections.AST)returnAST;
				}
				antlr.collections.AST tmp177_AST = null;
				tmp177_AST = (antlr.collections.AST)astFactory.create(LT(1));
				match(RPAREN);
				if ( 0 == inputState.guessing )
				{
					mergeInsertValues_AST = (antlr.collections.AST)currentAST.root;
					// Produces the optional column list followed by the InsertValues node. That
					// node has one child, the InsertValueList node, whose child is r_AST from
					// insertValues. For "VALUES (1, 2)" with no column list, the returned head is
					// the InsertValues node itself.
					mergeInsertValues_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(null).add(a_AST).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(InsertValues,(antlr.collections.AST)m_AST)).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(InsertValueList,tmp176_AST,tmp177_AST)).add(r_AST))))));
					currentAST.root = mergeInsertValues_AST;
					if ( mergeInsertValues_AST!=null &&mergeInsertValues_AST.getFirstChild()!=null )
						currentAST.child = mergeInsertValues_AST.getFirstChild();
					else
						currentAST.child = mergeInsertValues_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			}
			// While guessing, neither branch builds a tree, so this rule returns null.
			returnAST = mergeInsertValues_AST;
		}
		
		/// <summary>
		/// Wraps compoundOperator and retypes its node to UpdateSetCompound, so assignments made
		/// with an operator such as += can be told apart from plain ones.
		/// </summary>
		public void setCompound() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST setCompound_AST = null;
			antlr.collections.AST compoundOp_AST = null;
			
			// compoundOperator leaves its node in returnAST, and that node is captured here before
			// any other rule can overwrite it.
			compoundOperator();
			if (0 == inputState.guessing)
			{
				compoundOp_AST = (antlr.collections.AST)returnAST;
			}
			if ( inputState.guessing==0 ) {
				setCompound_AST = (antlr.collections.AST)currentAST.root;
				
					// When m_ObjectsOnly is set, the method returns before the final assignment.
					// returnAST then still holds compoundOperator's node with its original type,
					// and currentAST is left empty.
					if (m_ObjectsOnly)
					{
						return;
					}
					// The type of the node compoundOperator produced is changed in place, and that
					// same node object becomes this rule's root.
					compoundOp_AST.Type = UpdateSetCompound;
					setCompound_AST = compoundOp_AST;
					currentAST.root = setCompound_AST;
					if ( setCompound_AST!=null && setCompound_AST.getFirstChild() != null )
						currentAST.child = setCompound_AST.getFirstChild();
					else
						currentAST.child = setCompound_AST;
					currentAST.advanceChildToEnd();
					
			}
			returnAST = setCompound_AST;
		}
		
		/// <summary>
		/// Parses one assignment in one of two shapes and returns a single rooted subtree. The
		/// first shape is "= column compound-op expression". The second is "=" or a compound
		/// operator, then an expression, then an optional "= expression".
		/// </summary>
		public void setClauseVariable() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST setClauseVariable_AST = null;
			antlr.collections.AST c_AST = null;
			antlr.collections.AST s_AST = null;
			antlr.collections.AST e_AST = null;
			antlr.collections.AST c2_AST = null;
			antlr.collections.AST e2_AST = null;
			antlr.collections.AST v2_AST = null;
			
			// Both shapes can begin with EQUALS, so two tokens of lookahead cannot pick between
			// them. The first shape is therefore tried as a syntactic predicate: the position is
			// marked, guessing is raised and the prefix "= columnName setCompound" is attempted.
			bool synPredMatched181 = false;
			if (((LA(1) == EQUALS) && (tokenSet_56_.member(LA(2))))) {
				int _m181 = mark();
				synPredMatched181 = true;
				inputState.guessing++;
				try {
					{
					match(EQUALS);
					columnName();
					setCompound();
					}
				}
				catch (antlr.RecognitionException) {
					// A RecognitionException here only means the first shape does not fit; it is
					// swallowed so that the second shape is tried next.
					synPredMatched181 = false;
				}
				// The rewind and the guessing decrement run whether the predicate matched or
				// failed. The real parse then starts again at the same EQUALS token with tree
				// building back on.
				rewind(_m181);
				inputState.guessing--;
			}
			if ( synPredMatched181 ) {
				{
				// This is the real parse of the first shape. The tokens the predicate already
				// checked are consumed again, this time building trees.
				match(EQUALS);
				columnName();
				if (0 == inputState.guessing)
				{
					c_AST = (antlr.collections.AST)returnAST;
				}
				setCompound();
				if (0 == inputState.guessing)
				{
					s_AST = (antlr.collections.AST)returnAST;
				}
				expression();
				if (0 == inputState.guessing)
				{
					e_AST = (antlr.collections.AST)returnAST;
				}
				}
				if ( inputState.guessing==0 ) {
					setClauseVariable_AST = (antlr.collections.AST)currentAST.root;
					// Builds an UpdateSet node whose single child is the compound-operator node,
					// with the column and the expression as that node's children. For the tokens
					// "= col += 1" the result is UpdateSet over +=, which holds col and 1.
					setClauseVariable_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(UpdateSet,"UpdateSet")).add((antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(s_AST).add(c_AST).add(e_AST))));
					currentAST.root = setClauseVariable_AST;
					if ( setClauseVariable_AST!=null && setClauseVariable_AST.getFirstChild() != null )
							currentAST.child = setClauseVariable_AST.getFirstChild();
					else
							currentAST.child = setClauseVariable_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((tokenSet_291_.member(LA(1))) && (tokenSet_292_.member(LA(2)))) {
				{
				// A plain EQUALS adds no node here. A compound operator is kept in c2_AST and
				// later becomes the root of the assignment.
				switch ( LA(1) )
				{
				case EQUALS:
				{
					match(EQUALS);
					break;
				}
				case PLUS_EQUALS:
				case MINUS_EQUALS:
				case STAR_EQUALS:
				case FORWARD_SLASH_EQUALS:
				case MODULO_EQUALS:
				case BITWISE_AND_EQUALS:
				case BITWISE_XOR_EQUALS:
				case BITWISE_OR_EQUALS:
				{
					setCompound();
					if (0 == inputState.guessing)
					{
						c2_AST = (antlr.collections.AST)returnAST;
					}
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				}
				expression();
				if (0 == inputState.guessing)
				{
					e2_AST = (antlr.collections.AST)returnAST;
				}
				{
				// The trailing "= expression" is optional. A token in tokenSet_293_ ends the
				// assignment without it and leaves v2_AST null.
				if ((LA(1)==EQUALS)) {
					match(EQUALS);
					expression();
					if (0 == inputState.guessing)
					{
						v2_AST = (antlr.collections.AST)returnAST;
					}
				}
				else if ((tokenSet_293_.member(LA(1)))) {
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				if ( inputState.guessing==0 ) {
					setClauseVariable_AST = (antlr.collections.AST)currentAST.root;
					{
					antlr.collections.AST tmp180_AST = null;
					// If a compound operator was read, its node is the root; otherwise a new
					// UpdateSet node is. For "+= e" the result is += over e. For "= e1 = e2" it is
					// UpdateSet over e1 and e2. A null v2_AST is skipped by make.
					tmp180_AST = (antlr.collections.AST)((null == c2_AST) ? astFactory.create(UpdateSet,"UpdateSet") : (antlr.collections.AST) c2_AST);
					setClauseVariable_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(tmp180_AST).add(e2_AST).add(v2_AST));
					}
					currentAST.root = setClauseVariable_AST;
					if ( setClauseVariable_AST!=null && setClauseVariable_AST.getFirstChild() != null )
							currentAST.child = setClauseVariable_AST.getFirstChild();
					else
							currentAST.child = setClauseVariable_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			returnAST = setClauseVariable_AST;
		}
		
		/// <summary>
		/// Parses zero or more comma-separated expressions without consuming any parentheses. Each
		/// expression goes through addASTChild, so the first becomes the returned node and the rest
		/// follow as its siblings: "a, b, c" gives a, b, c in a row. Commas are matched but not
		/// kept.
		/// </summary>
		public void expressionListNoBrackets() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST expressionListNoBrackets_AST = null;
			
			if ((tokenSet_40_.member(LA(1)))) {
				expression();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				{ // ( ... )*
					for (;;)
					{
						if ((LA(1)==COMMA))
						{
							match(COMMA);
							expression();
							if ( 0 == inputState.guessing )
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else
						{
							break;
						}
						
					}
				} // ( ... )*
			}
			else if ((LA(1)==RPAREN)) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			// An empty list is accepted only when the next token is RPAREN, which is left for the
			// caller to match. In that case currentAST.root is null and so is the result.
			expressionListNoBrackets_AST = (antlr.collections.AST)currentAST.root;
			returnAST = expressionListNoBrackets_AST;
		}
		
		public void beginTransactionStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST beginTransactionStatement_AST = null;
			
			{
			switch ( LA(1) )
			{
			case DISTRIBUTED:
			{
				antlr.collections.AST tmp328_AST = null;
				tmp328_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp328_AST);
				match(DISTRIBUTED);
				break;
			}
			case TRAN:
			case TRANSACTION:
			{
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			}
			{
			switch ( LA(1) )
			{
			case TRAN:
			{
				antlr.collections.AST tmp329_AST = null;
				tmp329_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp329_AST);
				match(TRAN);
				break;
			}
			case TRANSACTION:
			{
				antlr.collections.AST tmp330_AST = null;
				tmp330_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp330_AST);
				match(TRANSACTION);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			}
			{
			// Two-token lookahead decides whether a name follows. If the next pair falls in
			// tokenSet_10_/tokenSet_12_ instead, the rule ends without consuming more.
			if ((tokenSet_126_.member(LA(1))) && (tokenSet_10_.member(LA(2)))) {
				{
				if ((tokenSet_2_.member(LA(1)))) {
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if ((LA(1)==Variable)) {
					antlr.collections.AST tmp333_AST = null;
					tmp333_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp333_AST);
					match(Variable);
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				{
				// WITH is taken here only when the token after it is in tokenSet_2_. Otherwise it
				// is not consumed, and the next pair must be in tokenSet_10_/tokenSet_12_.
				if ((LA(1)==WITH) && (tokenSet_2_.member(LA(2))))
				{
					antlr.collections.AST tmp334_AST = null;
					tmp334_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp334_AST);
					match(WITH);
					keyword();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
					switch ( LA(1) )
					{
					case Variable:
					{
						antlr.collections.AST tmp335_AST = null;
						tmp335_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp335_AST);
						match(Variable);
						break;
					}
					case ASCIIStringLiteral:
					case UnicodeStringLiteral:
					{
						stringLiteral();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						break;
					}
					default:
					{
						// The value after WITH keyword is optional. A following token in
						// tokenSet_10_ ends the clause with only WITH and the keyword in the tree.
						if ((tokenSet_10_.member(LA(1)))) {
						}
						else {
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						break;
					}
					}
					}
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
			}
			else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			beginTransactionStatement_AST = (antlr.collections.AST)currentAST.root;
			returnAST = beginTransactionStatement_AST;
		}
		
		/// <summary>
		/// Parses ATOMIC WITH ( options ) followed by a statement block. Every token, including the
		/// parentheses and the END appended by beginStatementBlock, ends up in one flat sibling
		/// list.
		/// </summary>
		public void beginAtomicStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST beginAtomicStatement_AST = null;
			antlr.collections.AST tmp340_AST = null;
			tmp340_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp340_AST);
			match(ATOMIC);
			antlr.collections.AST tmp341_AST = null;
			tmp341_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp341_AST);
			match(WITH);
			antlr.collections.AST tmp342_AST = null;
			tmp342_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp342_AST);
			match(LPAREN);
			atomicOptionList();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			antlr.collections.AST tmp343_AST = null;
			tmp343_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp343_AST);
			match(RPAREN);
			beginStatementBlock();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			beginAtomicStatement_AST = (antlr.collections.AST)currentAST.root;
			returnAST = beginAtomicStatement_AST;
		}
		
		/// <summary>
		/// Starts at the TRY token and handles two inputs. TRY followed by a colon is treated as a
		/// label followed by a statement block. Otherwise it parses the full form: try statements,
		/// END TRY BEGIN CATCH, catch statements and END CATCH.
		/// </summary>
		public void beginTryCatchBlock() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST beginTryCatchBlock_AST = null;
			antlr.IToken  a = null;
			antlr.collections.AST a_AST = null;
			antlr.collections.AST tryStmts_AST = null;
			antlr.IToken  b = null;
			antlr.collections.AST b_AST = null;
			antlr.IToken  c = null;
			antlr.collections.AST c_AST = null;
			antlr.collections.AST catchStmts_AST = null;
			antlr.IToken  e = null;
			antlr.collections.AST e_AST = null;
			antlr.IToken  f = null;
			antlr.collections.AST f_AST = null;
			
			a = LT(1);
			a_AST = (antlr.collections.AST)astFactory.create(a);
			match(TRY);
			{
			// A COLON directly after TRY selects the label form. A token in tokenSet_18_ selects
			// the full form, and anything else throws.
			if ((LA(1)==COLON)) {
				antlr.collections.AST tmp344_AST = null;
				tmp344_AST = (antlr.collections.AST)astFactory.create(LT(1));
				match(COLON);
				beginStatementBlock();
				if ( 0 == inputState.guessing )
				{
					tryStmts_AST = (antlr.collections.AST)returnAST;
				}
				if ( inputState.guessing==0 ) {
					beginTryCatchBlock_AST = (antlr.collections.AST)currentAST.root;
					// Label form: builds LabelStatement over TRY and the colon. It is returned
					// followed by the statement block's siblings, linked by make under a null
					// outer root.
					beginTryCatchBlock_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(null).add((antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(astFactory.create(LabelStatement)).add(a_AST).add(tmp344_AST))).add(tryStmts_AST));
					currentAST.root = beginTryCatchBlock_AST;
					if ( beginTryCatchBlock_AST!=null && beginTryCatchBlock_AST.getFirstChild() != null )
							currentAST.child = beginTryCatchBlock_AST.getFirstChild();
					else
							currentAST.child = beginTryCatchBlock_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((tokenSet_18_.member(LA(1)))) {
				{ // ( ... )*
					// Semicolons before the first try statement are consumed and kept out of the
					// tree, because tryBlock does not skip them itself.
					for (;;)
					{
						if ((LA(1)==SEMICOLON))
						{
							match(SEMICOLON);
						}
						else
						{
							break;
						}
						
					}
				} // ( ... )*
				tryBlock();
				if (0 == inputState.guessing)
				{
					tryStmts_AST = (antlr.collections.AST)returnAST;
				}
				// END, TRY, BEGIN and CATCH must appear in this fixed order. Below, END is paired
				// with TRY for EndTry, and BEGIN with CATCH for the CatchBlock node.
				b = LT(1);
				b_AST = (antlr.collections.AST)astFactory.create(b);
				match(END);
				c = LT(1);
				c_AST = (antlr.collections.AST)astFactory.create(c);
				match(TRY);
				antlr.collections.AST tmp347_AST = null;
				tmp347_AST = (antlr.collections.AST)astFactory.create(LT(1));
				match(BEGIN);
				e = LT(1);
				e_AST = (antlr.collections.AST)astFactory.create(e);
				match(CATCH);
				{ // ( ... )*
					for (;;)
					{
						if ((LA(1)==SEMICOLON))
						{
							match(SEMICOLON);
						}
						else
						{
							break;
						}
						
					}
				} // ( ... )*
				catchBlock();
				if (0 == inputState.guessing)
				{
					catchStmts_AST = (antlr.collections.AST)returnAST;
				}
				f = LT(1);
				f_AST = (antlr.collections.AST)astFactory.create(f);
				match(END);
				antlr.collections.AST tmp352_AST = null;
				tmp352_AST = (antlr.collections.AST)astFactory.create(LT(1));
				match(CATCH);
				if ( inputState.guessing==0 ) {
					beginTryCatchBlock_AST = (antlr.collections.AST)currentAST.root;
					// Builds TryCatchStatement with four children in this order: the TryBlock node
					// over the try statements, EndTry, the CatchBlock node over the catch
					// statements, and EndCatch. An empty catch body leaves catchStmts_AST null, so
					// the CatchBlock node then has no child.
					beginTryCatchBlock_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(5)).add(astFactory.create(TryCatchStatement,"TryCatchStatement")).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(TryBlock,(antlr.collections.AST)a_AST)).add(tryStmts_AST))).add(NodeByCombiningTokens(EndTry,b_AST,c_AST)).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(CatchBlock,tmp347_AST,e_AST)).add(catchStmts_AST))).add(NodeByCombiningTokens(EndCatch,(antlr.collections.AST)f_AST,(antlr.collections.AST)tmp352_AST)));
					currentAST.root = beginTryCatchBlock_AST;
					if ( beginTryCatchBlock_AST!=null && beginTryCatchBlock_AST.getFirstChild() != null )
							currentAST.child = beginTryCatchBlock_AST.getFirstChild();
					else
							currentAST.child = beginTryCatchBlock_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			returnAST = beginTryCatchBlock_AST;
		}
		
		/// <summary>
		/// Starts at DIALOG. The rest is either a colon and a statement block, or [CONVERSATION]
		/// Variable FROM SERVICE name TO SERVICE value [, value] [ON CONTRACT name] [WITH option,
		/// ...]. All kept tokens, commas and keywords included, form one flat sibling list.
		/// </summary>
		public void beginDialogStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST beginDialogStatement_AST = null;
			
			antlr.collections.AST tmp354_AST = null;
			tmp354_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp354_AST);
			match(DIALOG);
			{
			switch ( LA(1) )
			{
			case COLON:
			{
				antlr.collections.AST tmp355_AST = null;
				tmp355_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp355_AST);
				match(COLON);
				{
				beginStatementBlock();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				}
				break;
			}
			case Variable:
			case CONVERSATION:
			{
				{
				switch ( LA(1) )
				{
				// A bare Variable consumes nothing here; both branches go on to the shared
				// match(Variable) just below.
				case Variable:
				{
					break;
				}
				case CONVERSATION:
				{
					antlr.collections.AST tmp357_AST = null;
					tmp357_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp357_AST);
					match(CONVERSATION);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				}
				antlr.collections.AST tmp358_AST = null;
				tmp358_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp358_AST);
				match(Variable);
				antlr.collections.AST tmp359_AST = null;
				tmp359_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp359_AST);
				match(FROM);
				antlr.collections.AST tmp360_AST = null;
				tmp360_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp360_AST);
				match(SERVICE);
				{
				if ((tokenSet_2_.member(LA(1)))) {
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if ((LA(1)==Variable)) {
					antlr.collections.AST tmp363_AST = null;
					tmp363_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp363_AST);
					match(Variable);
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				antlr.collections.AST tmp364_AST = null;
				tmp364_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp364_AST);
				match(TO);
				antlr.collections.AST tmp365_AST = null;
				tmp365_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp365_AST);
				match(SERVICE);
				{
				switch ( LA(1) )
				{
				case ASCIIStringLiteral:
				case UnicodeStringLiteral:
				{
					stringLiteral();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case Variable:
				{
					antlr.collections.AST tmp366_AST = null;
					tmp366_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp366_AST);
					match(Variable);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				}
				{
				// The second value after TO SERVICE is optional. Without a comma, the next token
				// must be in tokenSet_48_.
				if ((LA(1)==COMMA))
				{
					antlr.collections.AST tmp367_AST = null;
					tmp367_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp367_AST);
					match(COMMA);
					{
					switch ( LA(1) )
					{
					case ASCIIStringLiteral:
					case UnicodeStringLiteral:
					{
						stringLiteral();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						break;
					}
					case Variable:
					{
						antlr.collections.AST tmp368_AST = null;
						tmp368_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp368_AST);
						match(Variable);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					}
					}
				}
				else if ((tokenSet_48_.member(LA(1)))) {
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				{
				// ON CONTRACT is optional; when it is absent, the next token must be in
				// tokenSet_10_.
				if ((LA(1)==ON))
				{
					antlr.collections.AST tmp369_AST = null;
					tmp369_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp369_AST);
					match(ON);
					antlr.collections.AST tmp370_AST = null;
					tmp370_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp370_AST);
					match(CONTRACT);
					{
					if ((tokenSet_2_.member(LA(1)))) {
						identifier();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1)==Variable)) {
						antlr.collections.AST tmp371_AST = null;
						tmp371_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp371_AST);
						match(Variable);
					}
					else {
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					}
				}
				else if ((tokenSet_10_.member(LA(1)))) {
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				{
				// WITH starts the option list only when the following token is in tokenSet_294_.
				// Each option is parsed by beginDialogHelper, and the commas between options stay
				// in the tree.
				if ((LA(1)==WITH) && (tokenSet_294_.member(LA(2))))
				{
					antlr.collections.AST tmp372_AST = null;
					tmp372_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp372_AST);
					match(WITH);
					beginDialogHelper();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{ // ( ... )*
						for (;;)
						{
							if ((LA(1)==COMMA))
							{
								antlr.collections.AST tmp373_AST = null;
								tmp373_AST = (antlr.collections.AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp373_AST);
								match(COMMA);
								beginDialogHelper();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
							else
							{
								break;
							}
							
						}
					} // ( ... )*
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			}
			beginDialogStatement_AST = (antlr.collections.AST)currentAST.root;
			returnAST = beginDialogStatement_AST;
		}
		
		public void beginConversationTimerStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST beginConversationTimerStatement_AST = null;
			
			antlr.collections.AST tmp375_AST = null;
			tmp375_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp375_AST);
			match(CONVERSATION);
			{
			switch ( LA(1) )
			{
			case COLON:
			{
				antlr.collections.AST tmp376_AST = null;
				tmp376_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp376_AST);
				match(COLON);
				{
				beginStatementBlock();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				}
				break;
			}
			case TIMER:
			{
				antlr.collections.AST tmp378_AST = null;
				tmp378_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp378_AST);
				match(TIMER);
				antlr.collections.AST tmp379_AST = null;
				tmp379_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp379_AST);
				match(LPAREN);
				expression();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				antlr.collections.AST tmp380_AST = null;
				tmp380_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp380_AST);
				match(RPAREN);
				antlr.collections.AST tmp381_AST = null;
				tmp381_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp381_AST);
				match(TIMEOUT);
				match(EQUALS);
				expression();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			}
			beginConversationTimerStatement_AST = (antlr.collections.AST)currentAST.root;
			returnAST = beginConversationTimerStatement_AST;
		}
		
		/// <summary>
		/// A block body shared by the label forms and ATOMIC. It skips leading semicolons and
		/// collects statements until a token that starts none. It then requires END and appends
		/// that END node last.
		/// </summary>
		public void beginStatementBlock() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST statementBlock_AST = null;
			
			{ // ( ... )*
				for (;;)
				{
					if ((LA(1)==SEMICOLON))
					{
						match(SEMICOLON);
					}
					else
					{
						break;
					}
					
				}
			} // ( ... )*
			{ // ( ... )*
				for (;;)
				{
					if ((tokenSet_23_.member(LA(1))))
					{
						statementWithoutEnds();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1)==END) && (LA(2)==CONVERSATION) && (LA(3)!=COLON)) {
						// With three tokens of lookahead, END CONVERSATION is parsed as a
						// statement unless the third token is COLON; in that case the branch is
						// skipped. Semicolons after the statement are dropped.
						endConversationStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						{ // ( ... )*
							for (;;)
							{
								if ((LA(1)==SEMICOLON))
								{
									match(SEMICOLON);
								}
								else
								{
									break;
								}
								
							}
						} // ( ... )*
					}
					else
					{
						break;
					}
					
				}
			} // ( ... )*
			antlr.collections.AST tmp393_AST = null;
			tmp393_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp393_AST);
			// END is required here; any other token that ended the statement loop makes match
			// throw.
			match(END);
			statementBlock_AST = (antlr.collections.AST)currentAST.root;
			returnAST = statementBlock_AST;
		}
		
		/// <summary>
		/// Runs the same statement loop as beginStatementBlock, but without a trailing END and with
		/// at least one statement required. _cnt46 counts the passes, so a first pass that finds no
		/// statement throws instead of breaking.
		/// </summary>
		public void tryBlock() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST tryBlock_AST = null;
			int _cnt46=0;
			for (;;)
			{
				if ((tokenSet_23_.member(LA(1))))
				{
					statementWithoutEnds();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if ((LA(1)==END) && (LA(2)==CONVERSATION) && (LA(3)!=COLON)) {
					endConversationStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{ // ( ... )*
						for (;;)
						{
							if ((LA(1)==SEMICOLON))
							{
								match(SEMICOLON);
							}
							else
							{
								break;
							}
							
						}
					} // ( ... )*
				}
				else
				{
					if (_cnt46 >= 1) { break; } else {throw new antlr.NoViableAltException(LT(1), getFilename());}
				}
				
				_cnt46++;
			}
			tryBlock_AST = (antlr.collections.AST)currentAST.root;
			returnAST = tryBlock_AST;
		}
		
		/// <summary>
		/// Like tryBlock but allows zero statements, in which case it returns null. The closing END
		/// CATCH is matched by beginTryCatchBlock, not here.
		/// </summary>
		public void catchBlock() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST catchBlock_AST = null;
			
			{ // ( ... )*
				for (;;)
				{
					if ((tokenSet_23_.member(LA(1))))
					{
						statementWithoutEnds();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1)==END) && (LA(2)==CONVERSATION) && (LA(3)!=COLON)) {
						endConversationStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						{ // ( ... )*
							for (;;)
							{
								if ((LA(1)==SEMICOLON))
								{
									match(SEMICOLON);
								}
								else
								{
									break;
								}
								
							}
						} // ( ... )*
					}
					else
					{
						break;
					}
					
				}
			} // ( ... )*
			catchBlock_AST = (antlr.collections.AST)currentAST.root;
			returnAST = catchBlock_AST;
		}
		
		/// <summary>
		/// Parses one option chosen by its first token; an unlisted token throws. In every branch
		/// the '=' is matched without a node, so an option becomes its leading token followed by
		/// its value nodes as siblings; for example, "DATEFIRST = 7" gives DATEFIRST, 7.
		/// </summary>
		public void atomicOption() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST atomicOption_AST = null;
			
			switch ( LA(1) )
			{
			case TRANSACTION:
			{
				antlr.collections.AST tmp398_AST = null;
				tmp398_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp398_AST);
				match(TRANSACTION);
				// TRANSACTION is followed by two keyword() words, then '=', then a third
				// keyword(). Which words are accepted is decided by keyword().
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				match(EQUALS);
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				// An optional second word, COMMITTED or READ, is consumed and added to the tree
				// here. REPEATABLE, a comma or a closing parenthesis is left unconsumed.
				switch ( LA(1) )
				{
				case COMMITTED:
				{
					antlr.collections.AST tmp397_AST = null;
					tmp397_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp397_AST);
					match(COMMITTED);
					break;
				}
				case REPEATABLE:
				case COMMA:
				case RPAREN:
				{
					break;
				}
				case READ:
				{
					antlr.collections.AST tmp399_AST = null;
					tmp399_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp399_AST);
					match(READ);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				break;
			}
			case LANGUAGE:
			{
				{
				antlr.collections.AST tmp400_AST = null;
				tmp400_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp400_AST);
				match(LANGUAGE);
				match(EQUALS);
				{
				// The LANGUAGE value may be a string literal or an identifier. String literal
				// tokens are checked first, and anything else must be in tokenSet_2_.
				if ((LA(1)==ASCIIStringLiteral || LA(1)==UnicodeStringLiteral)) {
					stringLiteral();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if ((tokenSet_2_.member(LA(1)))) {
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				}
				break;
			}
			case DATEFORMAT:
			{
				antlr.collections.AST tmp403_AST = null;
				tmp403_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp403_AST);
				match(DATEFORMAT);
				match(EQUALS);
				stringLiteral();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				break;
			}
			case DATEFIRST:
			{
				antlr.collections.AST tmp404_AST = null;
				tmp404_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp404_AST);
				match(DATEFIRST);
				match(EQUALS);
				antlr.collections.AST tmp405_AST = null;
				tmp405_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp405_AST);
				// DATEFIRST takes only an Integer token, so any other value is rejected by match.
				match(Integer);
				break;
			}
			case DELAYED_DURABILITY:
			{
				{
				antlr.collections.AST tmp406_AST = null;
				tmp406_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp406_AST);
				match(DELAYED_DURABILITY);
				match(EQUALS);
				{
				// DELAYED_DURABILITY accepts only ON or OFF, and either one is kept as a node.
				switch ( LA(1) )
				{
				case ON:
				{
					antlr.collections.AST tmp407_AST = null;
					tmp407_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp407_AST);
					match(ON);
					break;
				}
				case OFF:
				{
					antlr.collections.AST tmp408_AST = null;
					tmp408_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp408_AST);
					match(OFF);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				}
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			atomicOption_AST = (antlr.collections.AST)currentAST.root;
			returnAST = atomicOption_AST;
		}
		
		/// <summary>
		/// Parses one option of the DIALOG WITH list: RELATED_CONVERSATION = Variable;
		/// RELATED_CONVERSATION_GROUP = Variable, constant or function; LIFETIME = expression; or
		/// ENCRYPTION = ON or OFF. The '=' is dropped, so each option is its keyword node followed
		/// by its value. Each branch reads currentAST.root itself before returnAST is set at the
		/// end.
		/// </summary>
		public void beginDialogHelper() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST beginDialogHelper_AST = null;
			
			switch ( LA(1) )
			{
			case RELATED_CONVERSATION:
			{
				antlr.collections.AST tmp409_AST = null;
				tmp409_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp409_AST);
				match(RELATED_CONVERSATION);
				match(EQUALS);
				antlr.collections.AST tmp410_AST = null;
				tmp410_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp410_AST);
				match(Variable);
				beginDialogHelper_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case RELATED_CONVERSATION_GROUP:
			{
				antlr.collections.AST tmp411_AST = null;
				tmp411_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp411_AST);
				match(RELATED_CONVERSATION_GROUP);
				match(EQUALS);
				{
				switch ( LA(1) )
				{
				case Variable:
				{
					antlr.collections.AST tmp412_AST = null;
					tmp412_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp412_AST);
					match(Variable);
					break;
				}
				case ASCIIStringLiteral:
				case UnicodeStringLiteral:
				// Binary, decimal, integer and monetary constants, string literals and a leading
				// minus sign are all routed to constant().
				case ConstantBinary:
				case Decimal:
				case Integer:
				case Monetary:
				case MinusSign:
				{
					constant();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				default:
				{
					// Any other token is parsed as a function call when it is in tokenSet_138_;
					// otherwise the value is rejected.
					if ((tokenSet_138_.member(LA(1)))) {
						function();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else {
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					break;
				}
				}
				}
				beginDialogHelper_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case LIFETIME:
			{
				antlr.collections.AST tmp413_AST = null;
				tmp413_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp413_AST);
				match(LIFETIME);
				match(EQUALS);
				expression();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				beginDialogHelper_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case ENCRYPTION:
			{
				antlr.collections.AST tmp414_AST = null;
				tmp414_AST = (antlr.collections.AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp414_AST);
				match(ENCRYPTION);
				match(EQUALS);
				switch ( LA(1) )
				{
				case ON:
				{
					antlr.collections.AST tmp415_AST = null;
					tmp415_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp415_AST);
					match(ON);
					break;
				}
				case OFF:
				{
					antlr.collections.AST tmp416_AST = null;
					tmp416_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp416_AST);
					match(OFF);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				beginDialogHelper_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			returnAST = beginDialogHelper_AST;
		}
	}
}
