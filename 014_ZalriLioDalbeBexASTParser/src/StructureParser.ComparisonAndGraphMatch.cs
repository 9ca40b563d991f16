/*
 * Recursive-descent rules of an ANTLR LL(k) parser that turn SQL-style search predicates (EXISTS,
 * comparisons with IS, LIKE, BETWEEN or IN suffixes, CONTAINS and FREETEXT calls) and graph match
 * patterns into AST nodes. Each rule reads tokens through LA, LT and match, and calls sub-rules
 * that leave their tree in the shared returnAST field. The caller copies that field right after
 * each call, before another rule overwrites it. Trees are built only when inputState.guessing is
 * zero, so the same methods also serve syntactic predicates, which mark the input, try a match and
 * rewind. When m_ObjectsOnly is set, several rules return once the first tree is made and skip
 * position and rewrite steps.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Parses one predicate and leaves its tree in returnAST. Alternatives are chosen by
		/// lookahead in a fixed order: EXISTS, FREETEXT, a comparison with an optional IS or
		/// operator suffix, then CONTAINS. Any other start throws NoViableAltException. Each
		/// successful branch gives a SearchCondition root, either built directly or produced
		/// through RewriteSubexpression.
		/// </summary>
		public void isInSubclause()
		{
			// Reset on entry, because the error path passes returnAST to PartialAST and it must
			// hold only what this rule's sub-rules produced.
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			// Each token and AST pair below holds one optional piece of the predicate. Pieces not
			// seen stay null, and both the tree builders and PartialAST rely on those nulls.
			antlr.collections.AST comparisonAST = null;
			antlr.IToken isToken = null;
			antlr.collections.AST isAST = null;
			antlr.IToken isNotToken = null;
			antlr.collections.AST isNotAST = null;
			antlr.IToken nullToken = null;
			antlr.collections.AST nullAST = null;
			antlr.IToken distinctToken = null;
			antlr.collections.AST distinctAST = null;
			antlr.IToken fromToken = null;
			antlr.collections.AST fromAST = null;
			antlr.collections.AST distinctValueAST = null;
			antlr.IToken notToken = null;
			antlr.collections.AST notAST = null;
			antlr.IToken likeToken = null;
			antlr.collections.AST likeAST = null;
			antlr.collections.AST likePatternAST = null;
			antlr.IToken escapeToken = null;
			antlr.collections.AST escapeAST = null;
			antlr.collections.AST escapeValueAST = null;
			antlr.IToken betweenToken = null;
			antlr.collections.AST betweenAST = null;
			antlr.collections.AST betweenLowAST = null;
			antlr.IToken andToken = null;
			antlr.collections.AST andAST = null;
			antlr.collections.AST betweenHighAST = null;
			antlr.IToken inToken = null;
			antlr.collections.AST inAST = null;
			antlr.collections.AST inListAST = null;
			antlr.IToken inCloseToken = null;
			antlr.collections.AST inCloseAST = null;
			antlr.IToken containsToken = null;
			antlr.collections.AST containsAST = null;
			antlr.collections.AST containsPropertyAST = null;
			antlr.collections.AST containsColumnsAST = null;
			antlr.collections.AST containsSearchAST = null;
			antlr.IToken containsVariableToken = null;
			antlr.collections.AST containsVariableAST = null;
			antlr.collections.AST containsLanguageAST = null;
			antlr.IToken containsLanguageIntegerToken = null;
			antlr.collections.AST containsLanguageIntegerAST = null;
			antlr.IToken containsLanguageHexToken = null;
			antlr.collections.AST containsLanguageHexAST = null;
			antlr.IToken containsLanguageVariableToken = null;
			antlr.collections.AST containsLanguageVariableAST = null;
			antlr.IToken freetextToken = null;
			antlr.collections.AST freetextAST = null;
			antlr.collections.AST freetextColumnsAST = null;
			antlr.collections.AST freetextSearchAST = null;
			antlr.IToken freetextVariableToken = null;
			antlr.collections.AST freetextVariableAST = null;
			antlr.collections.AST freetextLanguageAST = null;
			antlr.IToken freetextLanguageIntegerToken = null;
			antlr.collections.AST freetextLanguageIntegerAST = null;
			antlr.IToken freetextLanguageHexToken = null;
			antlr.collections.AST freetextLanguageHexAST = null;
			antlr.IToken freetextLanguageVariableToken = null;
			antlr.collections.AST freetextLanguageVariableAST = null;
			antlr.IToken existsToken = null;
			antlr.collections.AST existsAST = null;
			antlr.collections.AST existsSelectAST = null;
			try { // Regular try
				int lookahead = LA(1);
				int tokenType;
				// EXISTS ( select ): the select statement is parsed whole and the closing
				// parenthesis is matched here.
				if (lookahead == EXISTS)
				{
					existsToken = LT(1);
					existsAST = astFactory.create(existsToken);
					match(EXISTS);
					match(LPAREN);
					selectStatement();
					if (inputState.guessing == 0)
					{
						existsSelectAST = returnAST;
					}
					antlr.collections.AST existsCloseAST = null;
					// The ')' node is created before match consumes the token, so its TreeEnd can
					// later be copied onto the EXISTS node.
					existsCloseAST = astFactory.create(LT(1));
					match(RPAREN);
					if (inputState.guessing == 0)
					{
						resultAST = currentAST.root;
						// Gives a SearchCondition root with one child, the EXISTS node, whose only
						// child is the select tree. Example: EXISTS (SELECT ...) becomes
						// SearchCondition(EXISTS(select)).
						resultAST = astFactory.make(new antlr.collections.AST[]
						{
							astFactory.create(SearchCondition, "SearchCondition"),
							astFactory.make(new antlr.collections.AST[]
							{
								existsAST,
								existsSelectAST
							})
						});
						// In objects-only mode the method returns here. TreeEnd is not adjusted
						// and returnAST is not reassigned, so it keeps whatever the last called
						// rule left in it.
						if (m_ObjectsOnly)
						{
							return;
						}
						((ZalriLio.DalbeBex.ASTParser.Syntax.Element)existsAST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)existsCloseAST).TreeEnd;
						// Makes the new tree the current root and moves currentAST.child to the
						// last child, so any later addASTChild would append after it.
						currentAST.root = resultAST;
						if (resultAST != null && resultAST.getFirstChild() != null)
						{
							currentAST.child = resultAST.getFirstChild();
						}
						else
						{
							currentAST.child = resultAST;
						}
						currentAST.advanceChildToEnd();
					}
				}
				else if (lookahead == FREETEXT)
				{
					freetextToken = LT(1);
					freetextAST = astFactory.create(freetextToken);
					match(FREETEXT);
					match(LPAREN);
					// FREETEXT ( columns , search [, LANGUAGE lang] ): the column part takes any
					// form columnCollection accepts.
					columnCollection();
					if (inputState.guessing == 0)
					{
						freetextColumnsAST = returnAST;
					}
					match(COMMA);
					// The search argument is either a Variable token or a string literal. Both
					// token types accepted for a literal are handed to stringLiteral.
					tokenType = LA(1);
					if (tokenType == Variable)
					{
						freetextVariableToken = LT(1);
						freetextVariableAST = astFactory.create(freetextVariableToken);
						match(Variable);
					}
					else if (tokenType == ASCIIStringLiteral || tokenType == ASCIIStringLiteral + 1)
					{
						stringLiteral();
						if (inputState.guessing == 0)
						{
							freetextSearchAST = returnAST;
						}
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					// After the search argument, only ',' (which starts the LANGUAGE part) or ')'
					// is allowed.
					tokenType = LA(1);
					if (tokenType == COMMA)
					{
						match(COMMA);
						match(LANGUAGE);
						tokenType = LA(1);
						// Exactly one of the four language slots is filled, depending on whether
						// the language is a string literal, an Integer, a HexLiteral or a
						// Variable.
						switch (tokenType)
						{
						case ASCIIStringLiteral:
						case ASCIIStringLiteral + 1:
							stringLiteral();
							if (inputState.guessing == 0)
							{
								freetextLanguageAST = returnAST;
							}
							break;
						case Integer:
							freetextLanguageIntegerToken = LT(1);
							freetextLanguageIntegerAST = astFactory.create(freetextLanguageIntegerToken);
							match(Integer);
							break;
						case HexLiteral:
							freetextLanguageHexToken = LT(1);
							freetextLanguageHexAST = astFactory.create(freetextLanguageHexToken);
							match(HexLiteral);
							break;
						case Variable:
							freetextLanguageVariableToken = LT(1);
							freetextLanguageVariableAST = astFactory.create(freetextLanguageVariableToken);
							match(Variable);
							break;
						default:
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					else if (tokenType != RPAREN)
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					antlr.collections.AST freetextCloseAST = null;
					freetextCloseAST = astFactory.create(LT(1));
					match(RPAREN);
					if (inputState.guessing == 0)
					{
						resultAST = currentAST.root;
						// astFactory.make skips null entries, so only the arguments actually
						// present become children of the FREETEXT node. The inner make over the
						// four language slots yields the one that was filled, or null when there
						// is no LANGUAGE clause. Example: FREETEXT(col, 'x') becomes
						// SearchCondition(FREETEXT(col, 'x')).
						resultAST = astFactory.make(new antlr.collections.AST[]
						{
							astFactory.create(SearchCondition, "SearchCondition"),
							astFactory.make(new antlr.collections.AST[]
							{
								freetextAST,
								freetextColumnsAST,
								freetextSearchAST,
								freetextVariableAST,
								astFactory.make(new antlr.collections.AST[]
								{
									freetextLanguageAST,
									freetextLanguageIntegerAST,
									freetextLanguageHexAST,
									freetextLanguageVariableAST
								})
							})
						});
						// Same objects-only early return as for EXISTS, taken before TreeEnd and
						// returnAST are set.
						if (m_ObjectsOnly)
						{
							return;
						}
						((ZalriLio.DalbeBex.ASTParser.Syntax.Element)freetextAST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)freetextCloseAST).TreeEnd;
						currentAST.root = resultAST;
						if (resultAST != null && resultAST.getFirstChild() != null)
						{
							currentAST.child = resultAST.getFirstChild();
						}
						else
						{
							currentAST.child = resultAST;
						}
						currentAST.advanceChildToEnd();
					}
				}
				else if (tokenSet_40_.member(LA(1)) && tokenSet_205_.member(LA(2)) && LA(1) != CONTAINS)
				{
					// The left side is parsed first; an IS clause or an operator suffix may follow
					// it.
					comparisonSubclause();
					if (inputState.guessing == 0)
					{
						comparisonAST = returnAST;
					}
					// Syntactic predicate: mark the input, raise guessing so no trees are built,
					// try to match IS, then rewind. Because it matches only the single IS token,
					// it succeeds exactly when LA(1) is IS.
					bool isPredicted = false;
					if (LA(1) == IS)
					{
						int isMarker = mark();
						isPredicted = true;
						inputState.guessing++;
						try
						{
							match(IS);
						}
						catch (antlr.RecognitionException)
						{
							isPredicted = false;
						}
						rewind(isMarker);
						inputState.guessing -= 1;
					}
					// IS [NOT] NULL or IS [NOT] DISTINCT FROM expression. NOT is optional, and the
					// second switch then requires NULL or DISTINCT.
					if (isPredicted)
					{
						isToken = LT(1);
						isAST = astFactory.create(isToken);
						match(IS);
						tokenType = LA(1);
						switch (tokenType)
						{
						case NOT:
							isNotToken = LT(1);
							isNotAST = astFactory.create(isNotToken);
							match(NOT);
							break;
						case NULL:
						case DISTINCT:
							break;
						default:
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						tokenType = LA(1);
						switch (tokenType)
						{
						case NULL:
							nullToken = LT(1);
							nullAST = astFactory.create(nullToken);
							match(NULL);
							// Semantic check: a left side whose root is already SearchCondition is
							// rejected. SemanticException is a RecognitionException, so it goes to
							// the catch below.
							if (comparisonAST != null && comparisonAST.Type == SearchCondition)
							{
								throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
							}
							break;
						case DISTINCT:
							distinctToken = LT(1);
							distinctAST = astFactory.create(distinctToken);
							match(DISTINCT);
							if (comparisonAST != null && comparisonAST.Type == SearchCondition)
							{
								throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
							}
							// DISTINCT must be followed by FROM and a value expression, which
							// becomes the operand.
							fromToken = LT(1);
							fromAST = astFactory.create(fromToken);
							match(FROM);
							expression();
							if (inputState.guessing == 0)
							{
								distinctValueAST = returnAST;
							}
							break;
						default:
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					else
					{
						// Second predicate, tried only when the first two tokens fit the operator
						// token sets. It matches one of NOT, LIKE, BETWEEN or IN and rewinds, so
						// it succeeds whenever LA(1) is one of those four.
						bool operatorPredicted = false;
						if (tokenSet_206_.member(LA(1)) && tokenSet_207_.member(LA(2)))
						{
							int operatorMarker = mark();
							operatorPredicted = true;
							inputState.guessing++;
							try
							{
								tokenType = LA(1);
								switch (tokenType)
								{
								case NOT:
									match(NOT);
									break;
								case LIKE:
									match(LIKE);
									break;
								case BETWEEN:
									match(BETWEEN);
									break;
								case IN:
									match(IN);
									break;
								default:
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
							}
							catch (antlr.RecognitionException)
							{
								operatorPredicted = false;
							}
							rewind(operatorMarker);
							inputState.guessing -= 1;
						}
						if (operatorPredicted)
						{
							// Optional NOT, then the operator itself. NOT followed by anything
							// other than LIKE, BETWEEN or IN fails in the second switch.
							tokenType = LA(1);
							switch (tokenType)
							{
							case NOT:
								notToken = LT(1);
								notAST = astFactory.create(notToken);
								match(NOT);
								break;
							case IN:
							case LIKE:
							case BETWEEN:
								break;
							default:
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							tokenType = LA(1);
							switch (tokenType)
							{
							case LIKE:
								likeToken = LT(1);
								likeAST = astFactory.create(likeToken);
								match(LIKE);
								// Same left-side check as for IS: the comparison must not already
								// be a SearchCondition.
								if (comparisonAST != null && comparisonAST.Type == SearchCondition)
								{
									throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
								}
								expression();
								if (inputState.guessing == 0)
								{
									likePatternAST = returnAST;
								}
								// After the LIKE pattern, one of three things follows. An
								// ODBCFunction token is consumed and its node discarded; or an
								// ESCAPE clause is parsed; or the next token must be in the follow
								// set tokenSet_208_.
								tokenType = LA(1);
								if (tokenType == ODBCFunction)
								{
									astFactory.create(LT(1));
									match(ODBCFunction);
								}
								else if (tokenType == ESCAPE)
								{
									escapeToken = LT(1);
									escapeAST = astFactory.create(escapeToken);
									match(ESCAPE);
									expression();
									if (inputState.guessing == 0)
									{
										escapeValueAST = returnAST;
									}
								}
								else if (!tokenSet_208_.member(LA(1)))
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
								break;
							case BETWEEN:
								// BETWEEN low AND high: the AND token's node is kept because it
								// later becomes the BetweenValues node.
								betweenToken = LT(1);
								betweenAST = astFactory.create(betweenToken);
								match(BETWEEN);
								if (comparisonAST != null && comparisonAST.Type == SearchCondition)
								{
									throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
								}
								expression();
								if (inputState.guessing == 0)
								{
									betweenLowAST = returnAST;
								}
								andToken = LT(1);
								andAST = astFactory.create(andToken);
								match(AND);
								expression();
								if (inputState.guessing == 0)
								{
									betweenHighAST = returnAST;
								}
								break;
							case IN:
								inToken = LT(1);
								inAST = astFactory.create(inToken);
								match(IN);
								if (comparisonAST != null && comparisonAST.Type == SearchCondition)
								{
									throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
								}
								// IN ( list ): the ')' node is kept so the result's end position
								// can be extended to it.
								match(LPAREN);
								inBlock();
								if (inputState.guessing == 0)
								{
									inListAST = returnAST;
								}
								inCloseToken = LT(1);
								inCloseAST = astFactory.create(inCloseToken);
								match(RPAREN);
								break;
							default:
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						}
						else if (!tokenSet_208_.member(LA(1)) || !tokenSet_209_.member(LA(2)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					// Builds the operator node and its operand from whichever pieces were filled;
					// at most one of the NULL, DISTINCT, LIKE, BETWEEN and IN branches applies.
					// With no suffix, operatorAST and operandAST stay null and only the comparison
					// is passed on.
					if (inputState.guessing == 0)
					{
						resultAST = currentAST.root;
						antlr.collections.AST operandAST = null;
						antlr.collections.AST escapeClauseAST = null;
						antlr.collections.AST operatorAST = null;
						antlr.collections.AST closeAST = null;
						// The IS forms become a single node built from all their tokens, typed
						// IsNotNull, IsNull, IsNotDistinctFrom or IsDistinctFrom. The NULL forms
						// have no operand.
						if (nullAST != null)
						{
							if (isNotAST != null)
							{
								operatorAST = NodeByCombiningTokens(IsNotNull, new antlr.collections.AST[]
								{
									isAST,
									isNotAST,
									nullAST
								});
							}
							else
							{
								operatorAST = NodeByCombiningTokens(IsNull, new antlr.collections.AST[]
								{
									isAST,
									nullAST
								});
							}
						}
						else if (distinctAST != null)
						{
							if (isNotAST != null)
							{
								operatorAST = NodeByCombiningTokens(IsNotDistinctFrom, new antlr.collections.AST[]
								{
									isAST,
									isNotAST,
									distinctAST,
									fromAST
								});
							}
							else
							{
								operatorAST = NodeByCombiningTokens(IsDistinctFrom, new antlr.collections.AST[]
								{
									isAST,
									distinctAST,
									fromAST
								});
							}
							operandAST = distinctValueAST;
						}
						else if (likeAST != null)
						{
							// Plain LIKE uses the LIKE node itself, while NOT LIKE combines both
							// tokens into a NotLike node. The pattern expression is the operand.
							operatorAST = likeAST;
							if (notAST != null)
							{
								operatorAST = NodeByCombiningTokens(NotLike, new antlr.collections.AST[]
								{
									notAST,
									likeAST
								});
							}
							operandAST = likePatternAST;
							if (escapeValueAST != null)
							{
								// The ESCAPE clause takes the first child of the escape expression
								// as its child, not the expression node itself.
								antlr.collections.AST escapeExpressionAST = escapeValueAST.getFirstChild();
								escapeClauseAST = astFactory.make(new antlr.collections.AST[]
								{
									escapeAST,
									escapeExpressionAST
								});
							}
						}
						else if (betweenAST != null)
						{
							operatorAST = betweenAST;
							if (notAST != null)
							{
								operatorAST = NodeByCombiningTokens(NotBetween, new antlr.collections.AST[]
								{
									notAST,
									betweenAST
								});
							}
							// Low and high values are the first children of their expression
							// nodes. Example: x BETWEEN 1 AND 5 gives the operand
							// Expression(BetweenValues(1, 5)), with BetweenValues built from the
							// AND token.
							antlr.collections.AST lowValueAST = betweenLowAST.getFirstChild();
							antlr.collections.AST highValueAST = betweenHighAST.getFirstChild();
							operandAST = astFactory.make(new antlr.collections.AST[]
							{
								astFactory.create(Expression),
								astFactory.make(new antlr.collections.AST[]
								{
									NodeByCombiningTokens(BetweenValues, new antlr.collections.AST[]
									{
										andAST
									}),
									lowValueAST,
									highValueAST
								})
							});
						}
						else if (inAST != null)
						{
							operatorAST = inAST;
							if (notAST != null)
							{
								operatorAST = NodeByCombiningTokens(NotIn, new antlr.collections.AST[]
								{
									notAST,
									inAST
								});
							}
							// Only the IN branch sets closeAST, so only IN extends the result's
							// end position.
							closeAST = inCloseAST;
							// The IN list becomes the only child of a new Expression node.
							operandAST = astFactory.make(new antlr.collections.AST[]
							{
								astFactory.create(Expression),
								inListAST
							});
						}
						// With ESCAPE, make with a null root builds a sibling chain. The operand's
						// first child becomes the pattern's first child followed by the escape
						// clause.
						if (operandAST != null && escapeClauseAST != null)
						{
							antlr.collections.AST firstOperandAST = operandAST.getFirstChild();
							operandAST.setFirstChild(astFactory.make(new antlr.collections.AST[]
							{
								null,
								firstOperandAST,
								escapeClauseAST
							}));
						}
						// RewriteSubexpression receives the operator, the left comparison, the
						// operand and the SearchCondition type and name. Its result becomes the
						// predicate tree.
						resultAST = RewriteSubexpression(operatorAST, comparisonAST, operandAST, SearchCondition, "SearchCondition");
						// For IN, the first child of the result takes the ')' position as its
						// TreeEnd.
						if (closeAST != null)
						{
							((ZalriLio.DalbeBex.ASTParser.Syntax.Element)resultAST.getFirstChild()).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)closeAST).TreeEnd;
						}
						currentAST.root = resultAST;
						if (resultAST != null && resultAST.getFirstChild() != null)
						{
							currentAST.child = resultAST.getFirstChild();
						}
						else
						{
							currentAST.child = resultAST;
						}
						currentAST.advanceChildToEnd();
					}
				}
				else if (LA(1) == CONTAINS && LA(2) == LPAREN)
				{
					// CONTAINS ( target , search [, LANGUAGE lang] ), where the target is either a
					// PROPERTY(...) call or a column collection.
					containsToken = LT(1);
					containsAST = astFactory.create(containsToken);
					match(CONTAINS);
					match(LPAREN);
					// Predicate for PROPERTY, tried only when PROPERTY is followed by '('. It
					// matches just the PROPERTY token, so it succeeds whenever that pair is
					// present.
					bool propertyPredicted = false;
					if (LA(1) == PROPERTY && LA(2) == LPAREN)
					{
						int propertyMarker = mark();
						propertyPredicted = true;
						inputState.guessing++;
						try
						{
							match(PROPERTY);
						}
						catch (antlr.RecognitionException)
						{
							propertyPredicted = false;
						}
						rewind(propertyMarker);
						inputState.guessing -= 1;
					}
					if (propertyPredicted)
					{
						searchDocumentProperty();
						if (inputState.guessing == 0)
						{
							containsPropertyAST = returnAST;
						}
					}
					else if (tokenSet_210_.member(LA(1)) && tokenSet_211_.member(LA(2)))
					{
						columnCollection();
						if (inputState.guessing == 0)
						{
							containsColumnsAST = returnAST;
						}
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					// From here the argument parsing mirrors FREETEXT: a Variable or
					// string-literal search, then an optional LANGUAGE part of one of four kinds.
					match(COMMA);
					tokenType = LA(1);
					if (tokenType == Variable)
					{
						containsVariableToken = LT(1);
						containsVariableAST = astFactory.create(containsVariableToken);
						match(Variable);
					}
					else if (tokenType == ASCIIStringLiteral || tokenType == ASCIIStringLiteral + 1)
					{
						stringLiteral();
						if (inputState.guessing == 0)
						{
							containsSearchAST = returnAST;
						}
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					tokenType = LA(1);
					if (tokenType == COMMA)
					{
						match(COMMA);
						match(LANGUAGE);
						tokenType = LA(1);
						switch (tokenType)
						{
						case ASCIIStringLiteral:
						case ASCIIStringLiteral + 1:
							stringLiteral();
							if (inputState.guessing == 0)
							{
								containsLanguageAST = returnAST;
							}
							break;
						case Integer:
							containsLanguageIntegerToken = LT(1);
							containsLanguageIntegerAST = astFactory.create(containsLanguageIntegerToken);
							match(Integer);
							break;
						case HexLiteral:
							containsLanguageHexToken = LT(1);
							containsLanguageHexAST = astFactory.create(containsLanguageHexToken);
							match(HexLiteral);
							break;
						case Variable:
							containsLanguageVariableToken = LT(1);
							containsLanguageVariableAST = astFactory.create(containsLanguageVariableToken);
							match(Variable);
							break;
						default:
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					else if (tokenType != RPAREN)
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					antlr.collections.AST containsCloseAST = null;
					containsCloseAST = astFactory.create(LT(1));
					match(RPAREN);
					if (inputState.guessing == 0)
					{
						resultAST = currentAST.root;
						// The CONTAINS node gets whichever of columns or property was parsed, then
						// the search or variable, then the language node if any. make skips the
						// null slots.
						resultAST = astFactory.make(new antlr.collections.AST[]
						{
							astFactory.create(SearchCondition, "SearchCondition"),
							astFactory.make(new antlr.collections.AST[]
							{
								containsAST,
								containsColumnsAST,
								containsPropertyAST,
								containsSearchAST,
								containsVariableAST,
								astFactory.make(new antlr.collections.AST[]
								{
									containsLanguageAST,
									containsLanguageIntegerAST,
									containsLanguageHexAST,
									containsLanguageVariableAST
								})
							})
						});
						// Objects-only early return, as in the FREETEXT branch.
						if (m_ObjectsOnly)
						{
							return;
						}
						((ZalriLio.DalbeBex.ASTParser.Syntax.Element)containsAST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)containsCloseAST).TreeEnd;
						currentAST.root = resultAST;
						if (resultAST != null && resultAST.getFirstChild() != null)
						{
							currentAST.child = resultAST.getFirstChild();
						}
						else
						{
							currentAST.child = resultAST;
						}
						currentAST.advanceChildToEnd();
					}
				}
				else
				{
					// No alternative matched the lookahead.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			} catch (ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException) { // Catch
				// A PartialASTException is rethrown unchanged, so it is never handed to the
				// recovery below.
				throw;
			}//catch
			catch (antlr.RecognitionException ex) {
				// Outside guessing, RecoverExpression runs and PartialAST receives the exception,
				// every piece parsed so far (null where not reached) and the last returnAST. While
				// guessing, the error is rethrown so the enclosing predicate records a failed
				// guess.
				if (inputState.guessing == 0)
				{
					RecoverExpression();
					PartialAST(ex, new antlr.collections.AST[]
					{
						null,
						comparisonAST,
						isAST,
						isNotAST,
						nullAST,
						distinctAST,
						fromAST,
						distinctValueAST,
						notAST,
						likeAST,
						likePatternAST,
						escapeAST,
						escapeValueAST,
						betweenAST,
						betweenLowAST,
						andAST,
						betweenHighAST,
						inAST,
						inListAST,
						inCloseAST,
						containsAST,
						containsPropertyAST,
						containsColumnsAST,
						containsSearchAST,
						containsVariableAST,
						containsLanguageAST,
						containsLanguageIntegerAST,
						containsLanguageHexAST,
						containsLanguageVariableAST,
						freetextAST,
						freetextColumnsAST,
						freetextSearchAST,
						freetextVariableAST,
						freetextLanguageAST,
						freetextLanguageIntegerAST,
						freetextLanguageHexAST,
						freetextLanguageVariableAST,
						existsAST,
						existsSelectAST,
						returnAST
					});
				}
				else
				{
					throw;
				}
			}
			// Not reached on the objects-only early returns above.
			returnAST = resultAST;
		}

		/// <summary>
		/// Parses match components joined by AND, recursing once per AND, and stops at ')' without
		/// consuming it. Example: A AND B AND C becomes MatchAnd(A, MatchAnd(B, C)), with each part
		/// a MatchComponent. Any token other than AND or ')' after a component throws.
		/// </summary>
		public void graphMatchList()
		{
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			antlr.collections.AST componentAST = null;
			antlr.collections.AST andAST = null;
			antlr.collections.AST restAST = null;
			matchComponent();
			if (inputState.guessing == 0)
			{
				componentAST = returnAST;
			}
			if (inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				// Until an AND is found, the result is just the component tree.
				resultAST = componentAST;
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			int tokenType = LA(1);
			if (tokenType != RPAREN)
			{
				if (tokenType == AND)
				{
					matchAnd();
					if (inputState.guessing == 0)
					{
						andAST = returnAST;
					}
					// Semantic check that the left side is a MatchComponent. It is null only while
					// guessing, when no trees are built, and then the check passes.
					if (componentAST != null && componentAST.Type != MatchComponent)
					{
						throw new antlr.SemanticException(" gm_AST == null || gm_AST.Type == MatchComponent ");
					}
					// The recursive call overwrites returnAST, which is why componentAST was saved
					// first.
					graphMatchList();
					if (inputState.guessing == 0)
					{
						restAST = returnAST;
					}
					// The right side may be a single component or a MatchAnd from a deeper
					// recursion.
					if (restAST != null && (restAST.Type != MatchComponent && restAST.Type != MatchAnd))
					{
						throw new antlr.SemanticException(" gml_AST == null || gml_AST.Type == MatchComponent || gml_AST.Type == MatchAnd ");
					}
					if (inputState.guessing == 0)
					{
						resultAST = currentAST.root;
						// MatchAnd becomes the root, with the left component and the rest as its
						// two children.
						resultAST = astFactory.make(new antlr.collections.AST[]
						{
							andAST,
							resultAST,
							restAST
						});
						currentAST.root = resultAST;
						if (resultAST != null && resultAST.getFirstChild() != null)
						{
							currentAST.child = resultAST.getFirstChild();
						}
						else
						{
							currentAST.child = resultAST;
						}
						currentAST.advanceChildToEnd();
					}
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			returnAST = resultAST;
		}

		/// <summary>
		/// Parses an expression, optionally followed by a comparison operator and then either a
		/// right expression or ALL, ANY or SOME with a parenthesized subquery. It shares the
		/// objects-only and error-handling pattern of isInSubclause.
		/// </summary>
		public void comparisonSubclause()
		{
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			antlr.collections.AST leftAST = null;
			antlr.collections.AST operatorAST = null;
			antlr.collections.AST rightAST = null;
			antlr.collections.AST quantifierAST = null;
			antlr.collections.AST selectAST = null;
			antlr.collections.AST selectTailAST = null;
			antlr.IToken closeToken = null;
			antlr.collections.AST closeAST = null;
			try { // Regular try
				expressionSubclause();
				if (inputState.guessing == 0)
				{
					leftAST = returnAST;
				}
				// An operator is present only when LA(1) is in tokenSet_212_. Otherwise LA(1) must
				// be in the follow set tokenSet_213_ and the expression stands alone.
				if (tokenSet_212_.member(LA(1)))
				{
					compareOp();
					if (inputState.guessing == 0)
					{
						operatorAST = returnAST;
					}
					// Rejects a left side whose root is already SearchCondition, through a
					// SemanticException handled by the catch below.
					if (leftAST != null && leftAST.Type == SearchCondition)
					{
						throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
					}
					if (tokenSet_40_.member(LA(1)))
					{
						expression();
						if (inputState.guessing == 0)
						{
							rightAST = returnAST;
						}
					}
					else if (LA(1) == ALL || LA(1) == ANY || LA(1) == SOME)
					{
						someAllAny();
						if (inputState.guessing == 0)
						{
							quantifierAST = returnAST;
						}
						match(LPAREN);
						selectExpression();
						if (inputState.guessing == 0)
						{
							selectAST = returnAST;
						}
						selectTail();
						if (inputState.guessing == 0)
						{
							selectTailAST = returnAST;
						}
						closeToken = LT(1);
						closeAST = astFactory.create(closeToken);
						match(RPAREN);
						// Outside objects-only mode, the operator node is rewrapped as a
						// set-comparison node. LESSTHAN and five other operator token types each
						// map to one node type; any other type keeps the plain operator node.
						if (inputState.guessing == 0 && !m_ObjectsOnly)
						{
							switch (operatorAST.Type)
							{
							case LESSTHAN:
								operatorAST = NodeByCombiningTokens(LessThanSet, new antlr.collections.AST[]
								{
									operatorAST
								});
								break;
							case 113:
								operatorAST = NodeByCombiningTokens(LessThanOrEqualSet, new antlr.collections.AST[]
								{
									operatorAST
								});
								break;
							case 114:
								operatorAST = NodeByCombiningTokens(GreaterThanOrEqualSet, new antlr.collections.AST[]
								{
									operatorAST
								});
								break;
							case 1266:
								operatorAST = NodeByCombiningTokens(GreaterThanSet, new antlr.collections.AST[]
								{
									operatorAST
								});
								break;
							case 115:
								operatorAST = NodeByCombiningTokens(NotEqualsSet, new antlr.collections.AST[]
								{
									operatorAST
								});
								break;
							case 778:
								operatorAST = NodeByCombiningTokens(EqualsSet, new antlr.collections.AST[]
								{
									operatorAST
								});
								break;
							}
						}
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
				else if (!tokenSet_213_.member(LA(1)))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				if (inputState.guessing == 0)
				{
					resultAST = currentAST.root;
					// Objects-only mode returns before the rewrite, so returnAST still holds the
					// last sub-rule's tree.
					if (m_ObjectsOnly)
					{
						return;
					}
					// Without a quantifier, the operator, left and right go to
					// RewriteSubexpression. For a bare expression the operator and right are null.
					if (quantifierAST == null)
					{
						resultAST = RewriteSubexpression(operatorAST, leftAST, rightAST, SearchCondition, "SearchCondition");
					}
					else
					{
						// With a quantifier, Expression(operator(Subquery(select, selectTail)))
						// becomes the right side and the quantifier node is passed as the
						// operator. Example: a > ALL (SELECT ...) passes ALL as operator, a as
						// left, and the Expression holding the set operator and the subquery as
						// right.
						antlr.collections.AST subqueryAST = astFactory.make(new antlr.collections.AST[]
						{
							astFactory.create(Expression),
							astFactory.make(new antlr.collections.AST[]
							{
								operatorAST,
								astFactory.make(new antlr.collections.AST[]
								{
									astFactory.create(Subquery, "Subquery"),
									selectAST,
									selectTailAST
								})
							})
						});
						resultAST = RewriteSubexpression(quantifierAST, leftAST, subqueryAST, SearchCondition, "SearchCondition");
						// Both the result and its first child end at the closing ')'.
						int treeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)closeAST).TreeEnd;
						((ZalriLio.DalbeBex.ASTParser.Syntax.Element)resultAST).TreeEnd = treeEnd;
						((ZalriLio.DalbeBex.ASTParser.Syntax.Element)resultAST.getFirstChild()).TreeEnd = treeEnd;
					}
					currentAST.root = resultAST;
					if (resultAST != null && resultAST.getFirstChild() != null)
					{
						currentAST.child = resultAST.getFirstChild();
					}
					else
					{
						currentAST.child = resultAST;
					}
					currentAST.advanceChildToEnd();
				}
			} catch (ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException) { // Catch
				throw;
			}//catch
			catch (antlr.RecognitionException ex) {
				// Outside guessing, the error is recovered and the partial pieces are reported;
				// while guessing it is rethrown so the predicate fails.
				if (inputState.guessing == 0)
				{
					RecoverExpression();
					PartialAST(ex, new antlr.collections.AST[]
					{
						null,
						leftAST,
						operatorAST,
						rightAST,
						quantifierAST,
						selectAST,
						selectTailAST,
						closeAST,
						returnAST
					});
				}
				else
				{
					throw;
				}
			}
			returnAST = resultAST;
		}

		/// <summary>
		/// Parses PROPERTY ( column , string ) into a PROPERTY node with the column and name as its
		/// children. This rule has no try block, so errors propagate to the caller.
		/// </summary>
		public void searchDocumentProperty()
		{
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			antlr.IToken propertyToken = null;
			antlr.collections.AST propertyAST = null;
			antlr.collections.AST columnAST = null;
			antlr.collections.AST nameAST = null;
			propertyToken = LT(1);
			propertyAST = astFactory.create(propertyToken);
			match(PROPERTY);
			match(LPAREN);
			columnName();
			if (inputState.guessing == 0)
			{
				columnAST = returnAST;
			}
			match(COMMA);
			stringLiteral();
			if (inputState.guessing == 0)
			{
				nameAST = returnAST;
			}
			match(RPAREN);
			if (inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				resultAST = astFactory.make(new antlr.collections.AST[]
				{
					propertyAST,
					columnAST,
					nameAST
				});
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			returnAST = resultAST;
		}

		/// <summary>
		/// Accepts four forms: a parenthesized list, '*', a dotted form found by a trial parse, or
		/// a single column name. Only the list form gets a ColumnList root.
		/// </summary>
		public void columnCollection()
		{
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			int lookahead = LA(1);
			if (lookahead == LPAREN)
			{
				match(LPAREN);
				columnName();
				if (inputState.guessing == 0)
				{
					// addASTChild makes the first column the root and each later one a sibling,
					// forming a flat chain. Example: (a, b) gives the chain a, b, then
					// ColumnList(a, b).
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				while (true)
				{
					if (LA(1) != COMMA)
					{
						break;
					}
					match(COMMA);
					columnName();
					if (inputState.guessing == 0)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				match(RPAREN);
				if (inputState.guessing == 0)
				{
					resultAST = currentAST.root;
					// make hangs the whole chain under ColumnList, advancing its tail to the last
					// sibling.
					resultAST = astFactory.make(new antlr.collections.AST[]
					{
						astFactory.create(ColumnList, "ColumnList"),
						resultAST
					});
					currentAST.root = resultAST;
					if (resultAST != null && resultAST.getFirstChild() != null)
					{
						currentAST.child = resultAST.getFirstChild();
					}
					else
					{
						currentAST.child = resultAST;
					}
					currentAST.advanceChildToEnd();
				}
				// Read back from currentAST, which outside guessing already holds the ColumnList
				// tree.
				resultAST = currentAST.root;
			}
			else if (lookahead == STAR)
			{
				starThatIsEverything();
				if (inputState.guessing == 0)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				resultAST = currentAST.root;
			}
			else
			{
				// Full syntactic predicate: dotStarable runs entirely in guessing mode and the
				// input is rewound. The real parse repeats it only if the trial succeeded.
				bool dotStarablePredicted = false;
				if (tokenSet_38_.member(LA(1)) && tokenSet_214_.member(LA(2)))
				{
					int dotStarableMarker = mark();
					dotStarablePredicted = true;
					inputState.guessing++;
					try
					{
						dotStarable();
					}
					catch (antlr.RecognitionException)
					{
						dotStarablePredicted = false;
					}
					rewind(dotStarableMarker);
					inputState.guessing--;
				}
				if (dotStarablePredicted)
				{
					dotStarable();
					if (inputState.guessing == 0)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					resultAST = currentAST.root;
				}
				else if (tokenSet_56_.member(LA(1)) && tokenSet_215_.member(LA(2)))
				{
					columnName();
					if (inputState.guessing == 0)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					resultAST = currentAST.root;
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			returnAST = resultAST;
		}

		/// <summary>
		/// Wraps the graph pattern in a MatchComponent root, the node type that graphMatchList
		/// checks for.
		/// </summary>
		public void matchComponent()
		{
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			antlr.collections.AST graphAST = null;
			graphMatch();
			if (inputState.guessing == 0)
			{
				graphAST = returnAST;
			}
			if (inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				resultAST = astFactory.make(new antlr.collections.AST[]
				{
					astFactory.create(MatchComponent, "MatchComponent"),
					graphAST
				});
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			returnAST = resultAST;
		}

		/// <summary>
		/// Consumes AND. The node made from the AND token is discarded, and a fresh MatchAnd node
		/// is returned instead.
		/// </summary>
		public void matchAnd()
		{
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			astFactory.create(LT(1));
			match(AND);
			if (inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				resultAST = astFactory.create(MatchAnd, "MatchAnd");
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			returnAST = resultAST;
		}

		/// <summary>
		/// Loops over pattern elements until a token fits none of them: '-' links, '(' identifier
		/// ')' groups, '&lt;' left links, another link kind through matchLinkRight, and bare
		/// identifiers in tokenSet_2_. Each element is appended with addASTChild, so the result is
		/// a flat sibling chain headed by the first element, or null if there were none.
		/// </summary>
		public void graphMatch()
		{
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			while (true)
			{
				int tokenType = LA(1);
				switch (tokenType)
				{
				case MINUS:
					matchLink();
					// While guessing, the sub-rule's tree is not added, but the loop still
					// continues.
					if (inputState.guessing != 0)
					{
						continue;
					}
					astFactory.addASTChild(ref currentAST, returnAST);
					continue;
				case LPAREN:
					// The parentheses become nodes of their own in the chain, one on each side of
					// the identifier.
					antlr.collections.AST openAST = null;
					openAST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, openAST);
					match(LPAREN);
					identifier();
					if (inputState.guessing == 0)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					antlr.collections.AST closeAST = null;
					closeAST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, closeAST);
					match(RPAREN);
					continue;
				case LESSTHAN:
					matchLinkLeft();
					if (inputState.guessing != 0)
					{
						continue;
					}
					astFactory.addASTChild(ref currentAST, returnAST);
					continue;
				case 1263:
					matchLinkRight();
					if (inputState.guessing != 0)
					{
						continue;
					}
					astFactory.addASTChild(ref currentAST, returnAST);
					continue;
				}
				// A token that cannot start an identifier ends the pattern, and the caller matches
				// whatever follows.
				if (!tokenSet_2_.member(LA(1)))
				{
					break;
				}
				identifier();
				if (inputState.guessing == 0)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			resultAST = currentAST.root;
			returnAST = resultAST;
		}

		/// <summary>
		/// Consumes '-' and returns a MatchLink node built from that token.
		/// </summary>
		public void matchLink()
		{
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			antlr.collections.AST minusAST = null;
			minusAST = astFactory.create(LT(1));
			match(MINUS);
			if (inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				resultAST = NodeByCombiningTokens(MatchLink, new antlr.collections.AST[]
				{
					minusAST
				});
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			returnAST = resultAST;
		}

		/// <summary>
		/// Requires '&lt;' then '-' as two separate tokens and combines both nodes into one
		/// MatchLinkLeft node. Example: &lt;- yields MatchLinkLeft from the LESSTHAN and MINUS
		/// tokens.
		/// </summary>
		public void matchLinkLeft()
		{
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = default(antlr.ASTPair);
			antlr.collections.AST resultAST = null;
			antlr.collections.AST lessThanAST = null;
			lessThanAST = astFactory.create(LT(1));
			match(LESSTHAN);
			antlr.collections.AST minusAST = null;
			minusAST = astFactory.create(LT(1));
			match(MINUS);
			if (inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				resultAST = NodeByCombiningTokens(MatchLinkLeft, new antlr.collections.AST[]
				{
					lessThanAST,
					minusAST
				});
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			returnAST = resultAST;
		}
	}

}
