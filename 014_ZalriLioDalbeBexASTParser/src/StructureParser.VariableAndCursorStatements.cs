/*
 * Parses the DECLARE, SET, OPEN, FETCH, CLOSE, DEALLOCATE, PRINT and USE statements by recursive
 * descent. Each method reads lookahead with LA and LT, consumes tokens with match, and leaves its
 * tree in the shared returnAST field. Each rule starts by clearing returnAST and ends by
 * overwriting it, so a caller must read returnAST right after each sub-rule call and before the
 * next one. Trees are built only while inputState.guessing is zero, so during a syntactic
 * predicate the same methods only check the token stream. DECLARE, SET, PRINT and USE build a
 * root-with-children tree through astFactory.make, while OPEN, FETCH, CLOSE and DEALLOCATE chain
 * their nodes with addASTChild and retype some nodes to Keyword or Identifier once later tokens
 * settle their role.
 */
using System;
using antlr;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : LLkParser, IStructureParser
	{
		/// <summary>
		/// Reads DECLARE, then picks a branch on one token of lookahead: a Variable token leads to
		/// declareVariableList, a token in tokenSet_2_ leads to declareCursor, and anything else
		/// throws NoViableAltException.
		/// </summary>
		public void declareStatement()
			{
				returnAST = null;
				ASTPair currentAST = new ASTPair();
				AST declareStatement_AST = null;
				IToken  d1 = null;
				AST d1_AST = null;
				AST varList1_AST = null;
				AST decl_AST = null;

				d1 = LT(1);
				// The DECLARE node is created before match, because match moves past the token. It
				// is never added to currentAST directly; it only feeds NodeByCombiningTokens
				// below.
				d1_AST = (AST)astFactory.create(d1);
				match(DECLARE);
				if ((LA(1)==Variable)) {
					declareVariableList();
					if (0==inputState.guessing)
					{
						// varList1_AST must be taken here, before any other rule call, because
						// every rule clears and rewrites returnAST.
						varList1_AST = (AST)returnAST;
					}
					if ( 0==inputState.guessing )
					{
					declareStatement_AST = (AST)currentAST.root;
					// make uses the first array element as the root and the rest as its children,
					// so the tree is a DeclareStatement root with the variable list as its single
					// child.
					declareStatement_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(DeclareStatement,d1_AST)).add(varList1_AST));
					currentAST.root = declareStatement_AST;
					// Pointing currentAST.child at the last child keeps the pair consistent for
					// any later appends. When the root has no children, the root itself stands as
					// the child.
					if ( (null != declareStatement_AST) && (null != declareStatement_AST.getFirstChild()) )
						currentAST.child = declareStatement_AST.getFirstChild();
					else
						currentAST.child = declareStatement_AST;
					currentAST.advanceChildToEnd();
					}
				}
				else if ((tokenSet_2_.member(LA(1)))) {
					declareCursor();
					if (0==inputState.guessing)
					{
						decl_AST = (AST)returnAST;
					}
					if ( 0==inputState.guessing )
					{
					declareStatement_AST = (AST)currentAST.root;
					// Same shape as the variable case, but the root node is built with
					// DeclareCursorStatement and holds the declareCursor tree.
					declareStatement_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(DeclareCursorStatement,d1_AST)).add(decl_AST));
					currentAST.root = declareStatement_AST;
					if ( (null != declareStatement_AST) && (null != declareStatement_AST.getFirstChild()) )
						currentAST.child = declareStatement_AST.getFirstChild();
					else
						currentAST.child = declareStatement_AST;
					currentAST.advanceChildToEnd();
					}
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
				
				// While guessing, declareStatement_AST is never assigned, so returnAST stays null.
				returnAST = declareStatement_AST;
			}

		/// <summary>
		/// Reads SET and chooses among four forms. A Variable token goes to setLocalVariable; a
		/// name followed by DOT or COLCOL is a call form; a tokenSet_122_/tokenSet_123_ pair goes
		/// to setSessionInformation; and a tokenSet_10_/tokenSet_12_ pair accepts SET with nothing
		/// more.
		/// </summary>
		public void setStatement()
			{
				returnAST = null;
				ASTPair currentAST = new ASTPair();
				AST setStatement_AST = null;
				IToken  s2 = null;
				AST s2_AST = null;
				AST setVariable_AST = null;
				AST objectName = null;
				AST functionParameters4_AST = null;
				AST setClrFunction_AST = null;
				AST setSessionInformation_AST = null;

				s2 = LT(1);
				s2_AST = (AST)astFactory.create(s2);
				match(SET);
				if ((LA(1)==Variable)) {
					setLocalVariable();
					if (0==inputState.guessing)
					{
						setVariable_AST = (AST)returnAST;
					}
					if ( 0==inputState.guessing )
					{
					setStatement_AST = (AST)currentAST.root;
					setStatement_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(SetVariableStatement,s2_AST)).add(setVariable_AST));
					currentAST.root = setStatement_AST;
					if ( (null != setStatement_AST) && (null != setStatement_AST.getFirstChild()) )
						currentAST.child = setStatement_AST.getFirstChild();
					else
						currentAST.child = setStatement_AST;
					currentAST.advanceChildToEnd();
					}
				}
				else {
					// Two tokens of lookahead are needed here, because the first token alone does
					// not separate a call form from a session option. LA(2) must be DOT or COLCOL,
					// as in a.b(...) or a::b(...).
					if ((tokenSet_31_.member(LA(1))) && (tokenSet_121_.member(LA(2))) && ((LA(2)==DOT) || (LA(2)==COLCOL))) {
						objectNameWithDotOrColCol();
						if (0==inputState.guessing)
						{
							objectName = (AST)returnAST;
						}
						functionParameters();
						if (0==inputState.guessing)
						{
							functionParameters4_AST = (AST)returnAST;
						}
						if ( 0==inputState.guessing )
						{
						setStatement_AST = (AST)currentAST.root;
						// Example: for SET x.y(1) the tree is a SetVariableStatement root with one
						// child, a SetClrFunction node whose children are the object name followed
						// by the parameter list.
						setStatement_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(SetVariableStatement,s2_AST)).add(astFactory.make( (new ASTArray(3)).add(astFactory.create(SetClrFunction,"SetClrFunction")).add(objectName).add(functionParameters4_AST))));
						currentAST.root = setStatement_AST;
						if ( (null != setStatement_AST) && (null != setStatement_AST.getFirstChild()) )
							currentAST.child = setStatement_AST.getFirstChild();
						else
							currentAST.child = setStatement_AST;
						currentAST.advanceChildToEnd();
						}
					}
					else if ((tokenSet_122_.member(LA(1))) && (tokenSet_123_.member(LA(2)))) {
						setSessionInformation();
						if (0==inputState.guessing)
						{
							setSessionInformation_AST = (AST)returnAST;
						}
						if ( 0==inputState.guessing )
						{
						setStatement_AST = (AST)currentAST.root;
						setStatement_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(SetSessionStatement,s2_AST)).add(setSessionInformation_AST));
						currentAST.root = setStatement_AST;
						if ( (null != setStatement_AST) && (null != setStatement_AST.getFirstChild()) )
							currentAST.child = setStatement_AST.getFirstChild();
						else
							currentAST.child = setStatement_AST;
						currentAST.advanceChildToEnd();
						}
					}
					else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
					}
					else {
						// Reached only when no form matched, including when the tokens after SET
						// fall outside every alternative tested above.
						throw new NoViableAltException(LT(1), getFilename());
					}
					
				}
				// In the bare SET case none of the branches assigns setStatement_AST, so the
				// statement yields a null tree.
				returnAST = setStatement_AST;
			}

		/// <summary>
		/// Builds a flat chain headed by the OPEN node: addASTChild makes the first node the root
		/// and links each later node as a sibling after it. After OPEN comes either a Variable
		/// token or an identifier; the identifier may start a key form (name KEY word [word] BY
		/// ...) or be followed by one more identifier.
		/// </summary>
		public void openStatement()
			{
				returnAST = null;
				ASTPair currentAST = new ASTPair();
				AST openStatement_AST = null;
				AST c_AST = null;
				AST id_AST = null;
				AST aa_AST = null;
				AST bb_AST = null;
			
				c_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, c_AST);
				match(OPEN);
				if ((tokenSet_2_.member(LA(1)))) {
					identifier();
					if (0==inputState.guessing)
					{
						aa_AST = (AST)returnAST;
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					// KEY after the first identifier shows that the identifier was a keyword, so
					// aa_AST is retyped to Keyword. This happens only outside guessing, where
					// aa_AST is actually set.
					if ((LA(1)==KEY)) {
						AST tmp201_AST = null;
						tmp201_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp201_AST);
						match(KEY);
						if ( 0==inputState.guessing )
						{
							if( aa_AST != null )
							{
								aa_AST.Type = Keyword;
							}
						}
						keyword();
						if (0==inputState.guessing)
						{
							id_AST = (AST)returnAST;
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						// When a second word follows the keyword() result, the first of the pair
						// (id_AST) is retyped to Identifier. When BY follows instead, id_AST keeps
						// the type keyword() gave it.
						if ((tokenSet_2_.member(LA(1)))) {
							keyword();
							if (0==inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							if ( 0==inputState.guessing )
							{
								if( id_AST != null )
								{
									id_AST.Type = Identifier;
								}
							}
						}
						else if ((LA(1)==BY)) {
						}
						else {
							throw new NoViableAltException(LT(1), getFilename());
						}
						
						AST tmp202_AST = null;
						tmp202_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp202_AST);
						match(BY);
						{
							// The token after BY decides the rest: CERTIFICATE name, ASYMMETRIC
							// KEY name, SYMMETRIC KEY name, or PASSWORD = string. Only the
							// certificate and asymmetric forms may add WITH PASSWORD = string.
							switch ( LA(1) )
							{
							case CERTIFICATE:
							{
								AST tmp203_AST = null;
								tmp203_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp203_AST);
								match(CERTIFICATE);
								identifier();
								if (0==inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								// The password clause needs both WITH and PASSWORD as the next two
								// tokens. Otherwise those two tokens must fall in tokenSet_10_ and
								// tokenSet_12_, or NoViableAltException is thrown.
								if ((LA(1)==WITH) && (LA(2)==PASSWORD)) {
									AST tmp205_AST = null;
									tmp205_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp205_AST);
									match(WITH);
									AST tmp206_AST = null;
									tmp206_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp206_AST);
									match(PASSWORD);
									// EQUALS is matched without creating a node, so the chain
									// holds WITH, PASSWORD and the string but not the equals sign.
									match(EQUALS);
									stringLiteral();
									if (0==inputState.guessing)
									{
										astFactory.addASTChild(ref currentAST, returnAST);
									}
								}
								else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
								}
								else {
									throw new NoViableAltException(LT(1), getFilename());
								}
								
								break;
							}
							case ASYMMETRIC:
							{
								AST tmp209_AST = null;
								tmp209_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp209_AST);
								match(ASYMMETRIC);
								AST tmp210_AST = null;
								tmp210_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp210_AST);
								match(KEY);
								identifier();
								if (0==inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								if ((LA(1)==WITH) && (LA(2)==PASSWORD)) {
									AST tmp212_AST = null;
									tmp212_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp212_AST);
									match(WITH);
									AST tmp213_AST = null;
									tmp213_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp213_AST);
									match(PASSWORD);
									match(EQUALS);
									stringLiteral();
									if (0==inputState.guessing)
									{
										astFactory.addASTChild(ref currentAST, returnAST);
									}
								}
								else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
								}
								else {
									throw new NoViableAltException(LT(1), getFilename());
								}
								
								break;
							}
							case SYMMETRIC:
							{
								AST tmp216_AST = null;
								tmp216_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp216_AST);
								match(SYMMETRIC);
								AST tmp217_AST = null;
								tmp217_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp217_AST);
								match(KEY);
								identifier();
								if (0==inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								break;
							}
							case PASSWORD:
							{
								AST tmp218_AST = null;
								tmp218_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp218_AST);
								match(PASSWORD);
								match(EQUALS);
								stringLiteral();
								if (0==inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								break;
							}
							default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
							}
						}
					}
					else if ((tokenSet_10_.member(LA(1)))) {
						{
							// Without KEY, one more identifier is taken only if the token after it
							// is in tokenSet_10_. The first identifier keeps its type in this
							// form.
							if ((tokenSet_2_.member(LA(1))) && (tokenSet_10_.member(LA(2)))) {
								identifier();
								if (0==inputState.guessing)
								{
									bb_AST = (AST)returnAST;
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
							else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
							}
							else {
								throw new NoViableAltException(LT(1), getFilename());
							}
							
						}
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					
				}
				else if ((LA(1)==Variable)) {
					AST tmp219_AST = null;
					tmp219_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp219_AST);
					// OPEN with a variable keeps the single Variable token as the whole operand.
					match(Variable);
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
				
				openStatement_AST = (AST)currentAST.root;
				returnAST = openStatement_AST;
			}

		/// <summary>
		/// Parses FETCH [direction FROM] target [INTO ...], where the target is one or two
		/// identifiers or a Variable token. All nodes are chained as siblings after the FETCH node.
		/// </summary>
		public void fetchStatement()
			{
				returnAST = null;
				ASTPair currentAST = new ASTPair();
				AST fetchStatement_AST = null;
				AST fetchType_AST = null;
				AST cursorName_AST = null;
				AST cursorVariableName_AST = null;
			
				AST tmp220_AST = null;
				tmp220_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp220_AST);
				match(FETCH);
				// The optional direction part is entered only when the first token is not the word
				// global in any letter case. For FETCH GLOBAL c, GLOBAL skips this part and is
				// read by identifier() below, then retyped to Keyword once c follows it.
				if ((((tokenSet_124_.member(LA(1))) && (tokenSet_125_.member(LA(2))))) && (!LT(1).getText().ToLowerInvariant().Equals("global"))) {
					{
						if ((tokenSet_2_.member(LA(1)))) {
							// The direction is a keyword() result followed by one of three things:
							// FROM directly, an optionally signed Integer, or a Variable. After an
							// Integer or Variable, FROM must still come.
							keyword();
							if (0==inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							switch ( LA(1) )
							{
							case FROM:
							{
								break;
							}
							case Integer:
							// These three token types lead to unaryOperator(), which takes the
							// sign before the required Integer. A bare Integer skips that call.
							case 1092:
							case 1269:
							case 1274:
							{
								{
									switch ( LA(1) )
									{
									case 1092:
									case 1269:
									case 1274:
									{
										unaryOperator();
										if (0==inputState.guessing)
										{
											astFactory.addASTChild(ref currentAST, returnAST);
										}
										break;
									}
									case Integer:
									{
										break;
									}
									default:
									{
										throw new NoViableAltException(LT(1), getFilename());
									}
									}
								}
								AST tmp223_AST = null;
								tmp223_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp223_AST);
								match(Integer);
								break;
							}
							case Variable:
							{
								AST tmp224_AST = null;
								tmp224_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp224_AST);
								match(Variable);
								break;
							}
							default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
							}
						}
						else if ((LA(1)==FROM)) {
						}
						else {
							throw new NoViableAltException(LT(1), getFilename());
						}
						AST tmp225_AST = null;
						tmp225_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp225_AST);
						// FROM is required in this part, whether or not a direction word came
						// before it.
						match(FROM);
					}
				}
				else if ((tokenSet_126_.member(LA(1))) && (tokenSet_127_.member(LA(2)))) {
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
				
				if ((tokenSet_2_.member(LA(1)))) {
					identifier();
					if (0==inputState.guessing)
					{
						cursorName_AST = (AST)returnAST;
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					// Two identifiers in a row mean the first was a keyword, so cursorName_AST is
					// retyped to Keyword and the second identifier names the cursor.
					if ((tokenSet_2_.member(LA(1))) && (tokenSet_127_.member(LA(2)))) {
						identifier();
						if (0==inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						if ( 0==inputState.guessing )
						{
							if( cursorName_AST != null )
							{
								cursorName_AST.Type = Keyword;
							}
						}
					}
					else if ((tokenSet_127_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					
				}
				else if ((LA(1)==Variable)) {
					AST tmp226_AST = null;
					tmp226_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp226_AST);
					match(Variable);
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			{
				// INTO is optional. When present, the fetchInto tree is appended as one more
				// sibling after the target.
				if ((LA(1)==INTO)) {
					fetchInto();
					if (0==inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if ((tokenSet_10_.member(LA(1)))) {
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
				fetchStatement_AST = (AST)currentAST.root;
				returnAST = fetchStatement_AST;
			}

		/// <summary>
		/// Parses CLOSE in three forms: ALL SYMMETRIC followed by a keyword(), a Variable token, or
		/// an identifier with an optional KEY and an optional second identifier.
		/// </summary>
		public void closeStatement()
			{
				returnAST = null;
				ASTPair currentAST = new ASTPair();
				AST closeStatement_AST = null;
				AST cursorName_AST = null;
				AST allSymmetricKeys_AST = null;
			
				AST tmp232_AST = null;
				tmp232_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp232_AST);
				match(CLOSE);
				switch ( LA(1) )
				{
				case ALL:
				{
					AST tmp233_AST = null;
					tmp233_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp233_AST);
					match(ALL);
					AST tmp234_AST = null;
					tmp234_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp234_AST);
					match(SYMMETRIC);
					keyword();
					if (0==inputState.guessing)
					{
						allSymmetricKeys_AST = (AST)returnAST;
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case Variable:
				{
					AST tmp235_AST = null;
					tmp235_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp235_AST);
					match(Variable);
					break;
				}
				default:
					// The switch covers only ALL and Variable, so every other start is checked
					// here against tokenSet_2_ before identifier() is called.
					if ((tokenSet_2_.member(LA(1)))) {
						identifier();
						if (0==inputState.guessing)
						{
							cursorName_AST = (AST)returnAST;
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						// A following KEY shows the identifier was a keyword, so it is retyped to
						// Keyword.
						if ((LA(1)==KEY)) {
							AST tmp236_AST = null;
							tmp236_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp236_AST);
							match(KEY);
							if ( 0==inputState.guessing )
							{
								if( cursorName_AST != null )
								{
									cursorName_AST.Type = Keyword;
								}
							}
						}
						else if ((tokenSet_10_.member(LA(1)))) {
						}
						else {
							throw new NoViableAltException(LT(1), getFilename());
						}
						
						// A second identifier also marks the first as a keyword; for CLOSE a b,
						// the node for a becomes Keyword and b stays as parsed. When KEY and a
						// second identifier both appear, the same retyping simply runs twice.
						if ((tokenSet_2_.member(LA(1))) && (tokenSet_10_.member(LA(2)))) {
							identifier();
							if (0==inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							if ( 0==inputState.guessing )
							{
								if( cursorName_AST != null )
								{
									cursorName_AST.Type = Keyword;
								}
							}
						}
						else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
						}
						else {
							throw new NoViableAltException(LT(1), getFilename());
						}
						
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					break;
				}
				// The result is the CLOSE node heading the sibling chain of every node added
				// above.
				closeStatement_AST = (AST)currentAST.root;
			
				returnAST = closeStatement_AST;
			}

		/// <summary>
		/// Parses DEALLOCATE followed by a Variable token or by one or two identifiers. Unlike
		/// CLOSE and FETCH, no node is retyped when two identifiers appear.
		/// </summary>
		public void deallocateStatement()
			{
				returnAST = null;
				ASTPair currentAST = new ASTPair();
				AST deallocateStatement_AST = null;
				AST c_AST = null;
				AST cname_AST = null;
				AST cursorVariableName_AST = null;
			
				c_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, c_AST);
				match(DEALLOCATE);
				if ((tokenSet_2_.member(LA(1)))) {
					identifier();
					if (0==inputState.guessing)
					{
						cname_AST = (AST)returnAST;
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					// A second identifier is taken only when the token after it is in
					// tokenSet_10_. Otherwise the next two tokens must match the
					// tokenSet_10_/tokenSet_12_ pair, or NoViableAltException is thrown.
					if ((tokenSet_2_.member(LA(1))) && (tokenSet_10_.member(LA(2)))) {
						identifier();
						if (0==inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					
				}
				else if ((LA(1)==Variable)) {
					AST tmp237_AST = null;
					tmp237_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp237_AST);
					match(Variable);
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}				
				deallocateStatement_AST = (AST)currentAST.root;
				returnAST = deallocateStatement_AST;
			}

		/// <summary>
		/// Builds a PRINT tree: the PRINT token node becomes the root and the expression tree its
		/// single child.
		/// </summary>
		public void printStatement()
			{
				returnAST = null;
				ASTPair currentAST = new ASTPair();
				AST printStatement_AST = null;
				AST expression_AST = null;
				AST p_AST = null;

				// LT(1) is read before match, because match advances past the PRINT token.
				p_AST = astFactory.create(LT(1));
				match(PRINT);
				expression();
				if (0==inputState.guessing)
				{
					expression_AST = (AST)returnAST;
				}
				if ( 0==inputState.guessing )
				{
					printStatement_AST = (AST)currentAST.root;
					printStatement_AST = (AST)astFactory.make( (new ASTArray(2)).add(p_AST).add(expression_AST));
					currentAST.root = printStatement_AST;
					if ( (null != printStatement_AST) && (null != printStatement_AST.getFirstChild()) )
						currentAST.child = printStatement_AST.getFirstChild();
					else
						currentAST.child = printStatement_AST;
					currentAST.advanceChildToEnd();
				}
				returnAST = printStatement_AST;
			}

		/// <summary>
		/// Builds a USE tree the same way, with the identifier after USE as the root's single
		/// child.
		/// </summary>
		public void useStatement()
			{
				returnAST = null;
				ASTPair currentAST = new ASTPair();
				AST useStatement_AST = null;
				AST databaseName_AST = null;
				AST u_AST = null;

				u_AST = astFactory.create(LT(1));
				match(USE);
				identifier();
				if (0==inputState.guessing)
				{
					databaseName_AST = (AST)returnAST;
				}
				if ( 0==inputState.guessing )
				{
					useStatement_AST = (AST)currentAST.root;
					// While guessing, this block is skipped, so useStatement_AST stays null and
					// only the token check takes effect.
					useStatement_AST = (AST)astFactory.make( (new ASTArray(2)).add(u_AST).add(databaseName_AST));
					currentAST.root = useStatement_AST;
					if ( (null != useStatement_AST) && (null != useStatement_AST.getFirstChild()) )
						currentAST.child = useStatement_AST.getFirstChild();
					else
						currentAST.child = useStatement_AST;
					currentAST.advanceChildToEnd();
				}
				returnAST = useStatement_AST;
			}
	}
}
