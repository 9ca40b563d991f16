/*
 * Parses the atomic parts of SQL expressions (constants, variables, built-in function calls and
 * column or function references) into ANTLR 2 trees for a partial LLk parser class. Each rule
 * method clears the shared returnAST field and reads tokens with LA, LT and match. When
 * inputState.guessing is zero, it builds one subtree with astFactory.make, records it in a local
 * ASTPair and leaves it in returnAST. atomicExpression is the dispatcher: it switches on the first
 * token, and for the default case it runs an ordered chain of lookahead tests and syntactic
 * predicates, which reach parseFunction, nextValueForFunction and trimFunction. Because returnAST
 * is one shared field, a caller must read it right after each sub-rule returns and before it calls
 * the next rule.
 */
using System;
using System.Linq;

using antlr;
using antlr.collections;
using antlr.collections.impl;
using ASTArray = antlr.collections.impl.ASTArray;
using antlr.debug;
using IAST = antlr.collections.AST;

namespace ZalriLio.DalbeBex.ASTParser
{
  internal partial class StructureParser : antlr.LLkParser, IStructureParser
  {
    /// <summary>
    /// Parses the function part through functionWithDotExpressionBrackets, then an optional
    /// ".member" parsed by columnNameOrNormalFunction. The result is a DOT node with the function
    /// tree and the member as children, so f().x becomes DOT(f-tree, x). With no dot, make gets a
    /// null root and a null last slot, so the function tree alone is returned.
    /// </summary>
    public void functionWithDotExpression()
		{
			// Clearing returnAST first means that if a match below throws, callers see null rather
			// than the tree of an earlier rule.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			IAST functionWithDotExpression_AST = null;
			IAST fname_AST = null;
			IToken  d = null;
			IAST d_AST = null;
			IAST cname_AST = null;
			
			functionWithDotExpressionBrackets();
			// Sub-rule results are only picked up when not guessing. Inside a syntactic predicate
			// (guessing > 0) no trees are built, and the locals stay null.
			if (0 == inputState.guessing)
			{
				fname_AST = (IAST)returnAST;
			}
			
			// After the function, the next token must be either a DOT, which starts a member
			// access, or a token in tokenSet_218_, which ends the expression here. Any other token
			// makes this position a syntax error.
			if ((LA(1) == DOT))
			{
				d = LT(1);
				d_AST = (IAST)astFactory.create(d);
				match(DOT);
				columnNameOrNormalFunction();
				if (0 == inputState.guessing)
				{
					cname_AST = (IAST)returnAST;
				}
			}
			else if (!(tokenSet_218_.member(LA(1))))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			if (0 == inputState.guessing)
			{
				functionWithDotExpression_AST = (IAST)currentAST.root;
				// make uses slot 0 as the root and adds the non-null later slots as its children.
				// If the root slot is null, the first non-null slot takes its place, which is how
				// the no-dot case reduces to fname_AST.
				functionWithDotExpression_AST = (IAST)astFactory.make( (new ASTArray(3)).add(d_AST).add(fname_AST).add(cname_AST));
				// ASTPair bookkeeping repeated in every rule: root becomes the new tree, and child
				// moves to the root's last child (or to the root itself when it has none), so any
				// later addASTChild would append after it.
				currentAST.root = functionWithDotExpression_AST;
				if ( (null != functionWithDotExpression_AST) && (null != functionWithDotExpression_AST.getFirstChild()) )
					currentAST.child = functionWithDotExpression_AST.getFirstChild();
				else
					currentAST.child = functionWithDotExpression_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = functionWithDotExpression_AST;
		}


        /// <summary>
        /// Parses PARSE or TRY_PARSE '(' expression AS dataType [USING expression] ')'. The root
        /// comes from NodeByCombiningTokens(ParseFunction, keyword node), and its children are the
        /// value expression, the data type, the USING expression when present and the RPAREN node.
        /// The LPAREN and USING tokens are not put in the tree. Example: PARSE(x AS int) gives
        /// root(x, int, ')').
        /// </summary>
        public void parseFunction()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            IAST parseFunction_AST = null;
            IToken p = null;
            IAST p_AST = null;
            IToken pt = null;
            IAST pt_AST = null;
            IAST pe_AST = null;
            IToken a = null;
            IAST a_AST = null;
            IAST dt_AST = null;
            IAST po_AST = null;
            IToken r = null;
            IAST r_AST = null;

            switch (LA(1))
            {
                case PARSE:
                    {
                        p = LT(1);
                        p_AST = (IAST)astFactory.create(p);
                        match(PARSE);
                        break;
                    }
                case TRYPARSE:
                    {
                        pt = LT(1);
                        pt_AST = (IAST)astFactory.create(pt);
                        match(TRYPARSE);
                        break;
                    }
                default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
            }
            // The value expression runs up to AS, and dataType then reads the target type.
            match(LPAREN);
            expression();
            if (0 == inputState.guessing)
            {
                pe_AST = (IAST)returnAST;
            }
            match(AS);
            dataType();
            if (0 == inputState.guessing)
            {
                dt_AST = (IAST)returnAST;
            }
            // After the data type, only USING (followed by an expression) or the closing
            // parenthesis is allowed; anything else throws.
            switch (LA(1))
            {
                case USING:
                    {
                        a = LT(1);
                        a_AST = (IAST)astFactory.create(a);
                        match(USING);
                        expression();
                        if (0 == inputState.guessing)
                        {
                            po_AST = (IAST)returnAST;
                        }
                        break;
                    }
                case RPAREN:
                    {
                        break;
                    }
                default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
            }
            // The RPAREN token gets its own node before matching, so it can become the last child
            // of the result.
            r = LT(1);
            r_AST = (IAST)astFactory.create(r);
            match(RPAREN);
            if (0 == inputState.guessing)
            {
                parseFunction_AST = (IAST)currentAST.root;
                IAST name = p_AST ?? pt_AST;
                // A null po_AST (no USING) is skipped by make, so the result then has three
                // children instead of four.
                parseFunction_AST =
                    (IAST)astFactory.make((new ASTArray(5)).add(NodeByCombiningTokens(ParseFunction, name)).add(pe_AST).add(dt_AST).
                                          add(po_AST).add(r_AST));
                currentAST.root = parseFunction_AST;
                if ((null != parseFunction_AST) && (null != parseFunction_AST.getFirstChild()))
                    currentAST.child = parseFunction_AST.getFirstChild();
                else
                    currentAST.child = parseFunction_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = parseFunction_AST;
        }
    /// <summary>
    /// Parses a single atomic operand and leaves its tree in returnAST. Tokens that start only one
    /// form are dispatched by the switch. All other inputs go through an ordered chain of tests in
    /// the default case; the first test that passes decides, and no match raises
    /// NoViableAltException. Several branches accept a trailing ".member", and the DOT becomes the
    /// root over the operand and the member.
    /// </summary>
    public void atomicExpression()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			IAST atomicExpression_AST = null;
			IAST ot_AST = null;
			IToken  cn = null;
			IAST cn_AST = null;
			IAST a_AST = null;
			IToken  v = null;
			IAST v_AST = null;
			IToken  vn = null;
			IAST vn_AST = null;
			IAST vname_AST = null;
			IAST nextvaluefor_AST = null;
			IAST parseFunc_AST = null;
			IAST defconst_AST = null;
			IToken  paren1 = null;
			IAST paren1_AST = null;
			IAST identity_AST = null;
			IAST seedCoefficient_AST = null;
			IToken  seedconst = null;
			IAST seedconst_AST = null;
			IAST Increment_AST = null;
			IToken  Incrementconst = null;
			IAST Incrementconst_AST = null;
			IAST odbcf_AST = null;
			IToken  o = null;
			IAST o_AST = null;
			IAST ovr_AST = null;
			IToken  doto = null;
			IAST doto_AST = null;
			IAST iname_AST = null;
			IAST funcAst = null;
			IToken  dot = null;
			IAST dotAst = null;
			IAST funcname = null;
			// Normalised first-token text: lower-cased, with any leading or trailing double quotes
			// and square brackets removed, so "[Geometry]" becomes "geometry". It is used only by
			// the Type:: test in the default branch.
			var functionName = LT(1).getText().ToLowerInvariant().Trim('"', '[', ']');

			// Text of the third token, for the sys.Type:: form. The null-conditional operators
			// keep it null when LT(3) or its text is null, and string.Equals with a null argument
			// is false, so the test then fails instead of throwing.
			var potentialSchemaName = LT(3)?.getText()?.ToLowerInvariant()?.Trim('\"', '[', ']');
			// Only these normalised names enable the Type::member path at the start of the default
			// branch. Other names with :: fall through to the general column or function case.
			var typesThatCanHaveAColonColonMemberAccess = new[] {"geometry", "geography", "hierarchyid"};

			switch (LA(1))
			{
				// A leading PLUS is one of the constant starts, so "+5" is parsed by constant()
				// rather than by a unary rule here.
				case NULL_KEYWORD:
				case Integer:
				case Real:
				case Money:
				case PLUS:
				case UNICODE_STRING_LITERAL:
				case STRING_LITERAL:
				case BINARY_LITERAL:
				case PLACEHOLDER:
				{
					constant();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					atomicExpression_AST = (IAST) currentAST.root;
					break;
				}
				// Parses @variable, optionally followed by ".member". With a member, the tree is
				// DOT(variable, member); without one, make drops the null DOT and the null member,
				// and the variable node stands alone. Example: @doc.value(...) gives a DOT root
				// over @doc and the call tree.
				case Variable:
				{
					vn = LT(1);
					vn_AST = (IAST) astFactory.create(vn);
					match(Variable);
					// The same rule as elsewhere: a DOT continues the expression, a token in
					// tokenSet_218_ ends it, and anything else is an error.
					if ((LA(1) == DOT))
					{
						v = LT(1);
						v_AST = (IAST) astFactory.create(v);
						match(DOT);
						columnNameOrNormalFunction();
						if (0 == inputState.guessing)
						{
							vname_AST = (IAST) returnAST;
						}
					}
					else if (!(tokenSet_218_.member(LA(1))))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					if (0 == inputState.guessing)
					{
						atomicExpression_AST = (IAST) currentAST.root;
						
						atomicExpression_AST =
							(IAST) astFactory.make((new ASTArray(3)).add(v_AST).add(vn_AST).add(vname_AST));
						currentAST.root = atomicExpression_AST;
						if ((null != atomicExpression_AST) && (null != atomicExpression_AST.getFirstChild()))
							currentAST.child = atomicExpression_AST.getFirstChild();
						else
							currentAST.child = atomicExpression_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				// DEFAULT is wrapped as Constant(DEFAULT) under an imaginary Constant node, so it
				// sits in the tree the way the constant branch's trees do.
				case DEFAULT:
				{
					defconst_AST = (IAST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, defconst_AST);
					match(DEFAULT);
					if (0 == inputState.guessing)
					{
						atomicExpression_AST = (IAST) currentAST.root;
						
						atomicExpression_AST =
							(IAST) astFactory.make((new ASTArray(2)).add(astFactory.create(Constant)).add(defconst_AST));
						currentAST.root = atomicExpression_AST;
						if ((null != atomicExpression_AST) && (null != atomicExpression_AST.getFirstChild()))
							currentAST.child = atomicExpression_AST.getFirstChild();
						else
							currentAST.child = atomicExpression_AST;
						currentAST.advanceChildToEnd();
					}
					atomicExpression_AST = (IAST) currentAST.root;
					break;
				}
				// Parses a CASE expression, optionally followed by ".identifier". Unlike the
				// Variable and CONVERT branches, no DOT root is built: addASTChild makes the CASE
				// tree the root and chains the DOT node and the identifier after it as siblings.
				case CASE:
				{
					caseFunction();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					if ((LA(1) == DOT))
					{
						doto = LT(1);
						doto_AST = (IAST) astFactory.create(doto);
						astFactory.addASTChild(ref currentAST, doto_AST);
						match(DOT);
						identifier();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if (!(tokenSet_218_.member(LA(1))))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					atomicExpression_AST = (IAST) currentAST.root;
					break;
				}

				// CONVERT and TRY_CONVERT give the same shape as functionWithDotExpression:
				// DOT(convert tree, member) when a member follows, otherwise the convert tree
				// alone.
				case CONVERT:
				case TRY_CONVERT:
				{
					convertFunction();
					if (0 == inputState.guessing)
					{
						funcAst = (IAST)returnAST;
					}
					
					if (LA(1) == DOT)
					{
						dot = LT(1);
						dotAst = (IAST)astFactory.create(dot);

						match(DOT);
						columnNameOrNormalFunction();
						if (0 == inputState.guessing)
						{
							funcname = (IAST)returnAST;
						}
					}
					else if (!tokenSet_218_.member(LA(1)))
					{
						throw new NoViableAltException(LT(1), getFilename());
					}

					if (0 == inputState.guessing)
					{
						atomicExpression_AST = (IAST) currentAST.root;
						atomicExpression_AST =
							(IAST)astFactory.make((new ASTArray(3)).add(dotAst).add(funcAst).add(funcname));
						currentAST.root = atomicExpression_AST;
						if ((null != atomicExpression_AST) && (null != atomicExpression_AST.getFirstChild()))
							currentAST.child = atomicExpression_AST.getFirstChild();
						else
							currentAST.child = atomicExpression_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				// These keyword functions take no argument list here; noParamFunction's tree
				// becomes the whole result.
				case CURRENT_TIMESTAMP:
				case SYSTEM_USER:
				case CURRENT_DATE:
				case CURRENT_USER:
				case SESSION_USER:
				{
					noParamFunction();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					atomicExpression_AST = (IAST) currentAST.root;
					break;
				}
				// An ODBCFunction token becomes a single leaf node, which is the whole result.
				case ODBCFunction:
				{
					odbcf_AST = (IAST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, odbcf_AST);
					match(ODBCFunction);
					atomicExpression_AST = (IAST) currentAST.root;
					break;
				}
				// Parses IDENTITY '(' dataType ')' or IDENTITY '(' dataType ',' seed ',' increment
				// ')'. Once the first comma is seen, both seed and increment are required, and
				// each one must end in an Integer token.
				case IDENTITY:
				{
					paren1 = LT(1);
					paren1_AST = (IAST) astFactory.create(paren1);
					match(IDENTITY);
					match(LPAREN);
					dataType();
					if (0 == inputState.guessing)
					{
						identity_AST = (IAST) returnAST;
					}
					// After the data type, only a comma (starting the seed and increment) or the
					// closing parenthesis may follow.
					switch (LA(1))
					{
						case COMMA:
						{
							match(COMMA);
							// For a PLUS, MINUS or TILDE token, unary() is called and its tree is
							// kept as the seed's prefix, and an Integer must still follow. For a
							// bare Integer the prefix stays null, so in "IDENTITY(int, 1, 1)"
							// seedCoefficient_AST is null.
							switch (LA(1))
							{
								case PLUS:
								case MINUS:
								case TILDE:
								{
									unary();
									if (0 == inputState.guessing)
									{
										seedCoefficient_AST = (IAST) returnAST;
									}
									break;
								}
								case Integer:
								{
									break;
								}
								default:
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
							}
							seedconst = LT(1);
							seedconst_AST = (IAST) astFactory.create(seedconst);
							match(Integer);
							match(COMMA);
							// The increment follows the same rule as the seed: an optional unary()
							// prefix, then a required Integer.
							switch (LA(1))
							{
								case PLUS:
								case MINUS:
								case TILDE:
								{
									unary();
									if (0 == inputState.guessing)
									{
										Increment_AST = (IAST) returnAST;
									}
									break;
								}
								case Integer:
								{
									break;
								}
								default:
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
							}
							Incrementconst = LT(1);
							Incrementconst_AST = (IAST) astFactory.create(Incrementconst);
							match(Integer);
							match(RPAREN);
							if (0 == inputState.guessing)
							{
								atomicExpression_AST = (IAST) currentAST.root;
								
								// The root comes from NodeByCombiningTokens(IdentityFunction,
								// IDENTITY node), with the data type, a seed pair and an increment
								// pair as children. Each pair is make(prefix, integer); with no
								// prefix, the integer node stands alone. Example: IDENTITY(int, 1,
								// 2) gives root(int, 1, 2).
								atomicExpression_AST =
									(IAST)
									astFactory.
										make((new ASTArray(4)).add(NodeByCombiningTokens(IdentityFunction, paren1_AST)).
										                      add(identity_AST).add(
										                                            astFactory.make(
										                                                            (new ASTArray(2)).add(seedCoefficient_AST).
										                                                                              add(seedconst_AST))).add(
											astFactory.make(
											                (new ASTArray(2)).add(Increment_AST).add(Incrementconst_AST))));
								currentAST.root = atomicExpression_AST;
								if ((null != atomicExpression_AST) && (null != atomicExpression_AST.getFirstChild()))
									currentAST.child = atomicExpression_AST.getFirstChild();
								else
									currentAST.child = atomicExpression_AST;
								currentAST.advanceChildToEnd();
							}
							break;
						}
						// With no seed and no increment, all four seed and increment locals are
						// null. Each inner make then returns null and is skipped, so the same
						// construction yields a root with only the data type.
						case RPAREN:
						{
							match(RPAREN);
							if (0 == inputState.guessing)
							{
								atomicExpression_AST = (IAST) currentAST.root;
								
								atomicExpression_AST =
									(IAST)
									astFactory.
										make((new ASTArray(4)).add(NodeByCombiningTokens(IdentityFunction, paren1_AST)).
										                      add(identity_AST).add(
										                                            astFactory.make(
										                                                            (new ASTArray(2)).add(seedCoefficient_AST).
										                                                                              add(seedconst_AST))).add(
											astFactory.make(
											                (new ASTArray(2)).add(Increment_AST).add(Incrementconst_AST))));
								currentAST.root = atomicExpression_AST;
								if ((null != atomicExpression_AST) && (null != atomicExpression_AST.getFirstChild()))
									currentAST.child = atomicExpression_AST.getFirstChild();
								else
									currentAST.child = atomicExpression_AST;
								currentAST.advanceChildToEnd();
							}
							break;
						}
						default:
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					
					// Both inner branches have already set currentAST.root to the made tree, so
					// re-reading it returns that tree.
					atomicExpression_AST = (IAST) currentAST.root;
					break;
				}
				// The ordered chain: Type::member, NEXT VALUE FOR, PARSE/TRY_PARSE, TRIM,
				// FIRST_VALUE/LAST_VALUE, LAG/LEAD, IIF, percentile, approximate percentile,
				// STRING_AGG, then a general column or function, else an error. Order is priority,
				// so moving a test changes which rule parses input that would match two of them.
				default:
				{
					bool synPredMatched156 = false;
					// This check is decided from token types and text only, with no mark or
					// rewind. It accepts Type::member, such as geography::Point, or
					// sys.Type::member, such as sys.geometry::X, where LT(3) is the type name and
					// LA(4) is ::. The first two tokens must also be in tokenSet_17_ and
					// tokenSet_223_.
					if (((tokenSet_17_.member(LA(1))) && (tokenSet_223_.member(LA(2)))))
					{
						if (typesThatCanHaveAColonColonMemberAccess.Any(x => string.Equals(x, functionName)) &&
						    LA(2) == COLCOL)
						{
							synPredMatched156 = true;
						}
						else if (functionName.Equals("sys") &&
						         LA(2).Equals(DOT) &&
						         typesThatCanHaveAColonColonMemberAccess.Any(x => string.Equals(x, potentialSchemaName)) &&
						         LA(4) == COLCOL)
						{
							// checking for something like sys.geometry::CollectionTypeFromString
							synPredMatched156 = true;
						}
					}
					// dataType reads the type name (including a sys. prefix), and the tree is
					// COLCOL(type tree, member tree).
					if (synPredMatched156)
					{
						dataType();
						if (0 == inputState.guessing)
						{
							ot_AST = (IAST) returnAST;
						}
						cn = LT(1);
						cn_AST = (IAST) astFactory.create(cn);
						match(COLCOL);
						columnNameOrNormalFunction();
						if (0 == inputState.guessing)
						{
							a_AST = (IAST) returnAST;
						}
						if (0 == inputState.guessing)
						{
							atomicExpression_AST = (IAST) currentAST.root;
							atomicExpression_AST =
								(IAST) astFactory.make((new ASTArray(3)).add(cn_AST).add(ot_AST).add(a_AST));
							currentAST.root = atomicExpression_AST;
							if ((null != atomicExpression_AST) && (null != atomicExpression_AST.getFirstChild()))
								currentAST.child = atomicExpression_AST.getFirstChild();
							else
								currentAST.child = atomicExpression_AST;
							currentAST.advanceChildToEnd();
						}
					}
					else
					{
						// The guard checks NEXT VALUE, and the trial parse also requires FOR. mark
						// saves the input position, and guessing++ turns off tree building. A
						// RecognitionException marks the predicate as failed, and rewind restores
						// the position in either case, so the real parse below starts again at
						// NEXT.
						bool synPredMatched166 = false;
						if (((LA(1) == NEXT) && (LA(2) == VALUE)))
						{
							int _m166 = mark();
							synPredMatched166 = true;
							inputState.guessing++;
							try
							{
								{
									match(NEXT);
									match(VALUE);
									match(FOR);
								}
							}
							catch (RecognitionException)
							{
								synPredMatched166 = false;
							}
							rewind(_m166);
							inputState.guessing--;
						}
						// nextValueForFunction's tree replaces whatever the pair held and becomes
						// the result.
						if (synPredMatched166)
						{
							nextValueForFunction();
							if (0 == inputState.guessing)
							{
								nextvaluefor_AST = (IAST) returnAST;
							}
							if (0 == inputState.guessing)
							{
								atomicExpression_AST = (IAST) currentAST.root;
								atomicExpression_AST = nextvaluefor_AST;
								currentAST.root = atomicExpression_AST;
								if ((null != atomicExpression_AST) && (null != atomicExpression_AST.getFirstChild()))
									currentAST.child = atomicExpression_AST.getFirstChild();
								else
									currentAST.child = atomicExpression_AST;
								currentAST.advanceChildToEnd();
							}
						}
						else
						{
							bool synPredMatched171 = false;
							// The range test relies on PARSE and TRYPARSE having adjacent token
							// type numbers. The trial switch rejects any other token in that
							// range. FIRST_VALUE..LAST_VALUE, LAG..LEAD and both percentile pairs
							// below rely on the same adjacency.
							if ((((LA(1) >= PARSE && LA(1) <= TRYPARSE)) && (LA(2) == LPAREN)))
							{
								int _m171 = mark();
								synPredMatched171 = true;
								inputState.guessing++;
								try
								{
									{
										switch (LA(1))
										{
											case PARSE:
											{
												match(PARSE);
												break;
											}
											case TRYPARSE:
											{
												match(TRYPARSE);
												break;
											}
											default:
											{
												throw new antlr.NoViableAltException(LT(1), getFilename());
											}
										}
									}
								}
								catch (RecognitionException)
								{
									synPredMatched171 = false;
								}
								rewind(_m171);
								inputState.guessing--;
							}
							if (synPredMatched171)
							{
								// parseFunction's tree is added to the pair and then passed
								// through a one-slot make before it becomes the root.
								parseFunction();
								if (0 == inputState.guessing)
								{
									parseFunc_AST = (IAST) returnAST;
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								if (0 == inputState.guessing)
								{
									atomicExpression_AST = (IAST) currentAST.root;
									atomicExpression_AST = (IAST) astFactory.make((new ASTArray(1)).add(parseFunc_AST));						   	currentAST.root = atomicExpression_AST;
									if ((null != atomicExpression_AST) && (null != atomicExpression_AST.getFirstChild()))
										currentAST.child = atomicExpression_AST.getFirstChild();
									else
										currentAST.child = atomicExpression_AST;
									currentAST.advanceChildToEnd();
								}
								atomicExpression_AST = (IAST) currentAST.root;
							}
							else
							{
								bool synPredMatched176 = false;
								// The guard requires TRIM followed by '('. The trial parse
								// consumes only TRIM, which the guard has already checked.
								if (((LA(1) == TRIM) && (LA(2) == LPAREN)))
								{
									int _m176 = mark();
									synPredMatched176 = true;
									inputState.guessing++;
									try
									{
										{
											match(TRIM);
										}
									}
									catch (RecognitionException)
									{
										synPredMatched176 = false;
									}
									rewind(_m176);
									inputState.guessing--;
								}
								if (synPredMatched176)
								{
									trimFunction();
									if (0 == inputState.guessing)
									{
										astFactory.addASTChild(ref currentAST, returnAST);
									}
									atomicExpression_AST = (IAST) currentAST.root;
								}
								else
								{
									bool synPredMatched181 = false;
									// FIRST_VALUE or LAST_VALUE followed by '('. The trial parse
									// consumes the keyword, and firstOrLastValueFunction then
									// requires an OVER clause.
									if ((((LA(1) >= FIRST_VALUE && LA(1) <= LAST_VALUE)) && (LA(2) == LPAREN)))
									{
										int _m181 = mark();
										synPredMatched181 = true;
										inputState.guessing++;
										try
										{
											{
												switch (LA(1))
												{
													case FIRST_VALUE:
													{
														match(FIRST_VALUE);
														break;
													}
													case LAST_VALUE:
													{
														match(LAST_VALUE);
														break;
													}
													default:
													{
														throw new antlr.NoViableAltException(LT(1), getFilename());
													}
												}
											}
										}
										catch (RecognitionException)
										{
											synPredMatched181 = false;
										}
										rewind(_m181);
										inputState.guessing--;
									}
									if (synPredMatched181)
									{
										firstOrLastValueFunction();
										if (0 == inputState.guessing)
										{
											astFactory.addASTChild(ref currentAST, returnAST);
										}
										atomicExpression_AST = (IAST) currentAST.root;
									}
									else
									{
										bool synPredMatched186 = false;
										// LAG or LEAD followed by '('. The trial parse only
										// re-matches the keyword before lagOrLeadFunction takes
										// over.
										if ((((LA(1) >= LAG && LA(1) <= LEAD)) && (LA(2) == LPAREN)))
										{
											int _m186 = mark();
											synPredMatched186 = true;
											inputState.guessing++;
											try
											{
												{
													switch (LA(1))
													{
														case LAG:
														{
															match(LAG);
															break;
														}
														case LEAD:
														{
															match(LEAD);
															break;
														}
														default:
														{
															throw new antlr.NoViableAltException(LT(1), getFilename());
														}
													}
												}
											}
											catch (RecognitionException)
											{
												synPredMatched186 = false;
											}
											rewind(_m186);
											inputState.guessing--;
										}
										if (synPredMatched186)
										{
											lagOrLeadFunction();
											if (0 == inputState.guessing)
											{
												astFactory.addASTChild(ref currentAST, returnAST);
											}
											atomicExpression_AST = (IAST) currentAST.root;
										}
										else
										{
											bool synPredMatched191 = false;
											// IIF followed by '('. The whole IIF call is parsed by
											// iifFunction and added as the result.
											if (((LA(1) == IIF) && (LA(2) == LPAREN)))
											{
												int _m191 = mark();
												synPredMatched191 = true;
												inputState.guessing++;
												try
												{
													{
														match(IIF);
													}
												}
												catch (RecognitionException)
												{
													synPredMatched191 = false;
												}
												rewind(_m191);
												inputState.guessing--;
											}
											if (synPredMatched191)
											{
												iifFunction();
												if (0 == inputState.guessing)
												{
													astFactory.addASTChild(ref currentAST, returnAST);
												}
												atomicExpression_AST = (IAST) currentAST.root;
											}
											else
											{
												bool synPredMatched196 = false;
												// Unlike the shorter predicates, this trial parse
												// consumes both the keyword and the LPAREN before
												// rewinding.
												if ((((LA(1) >= PERCENTILE_DISC && LA(1) <= PERCENTILE_CONT)) && (LA(2) == LPAREN)))
												{
													int _m196 = mark();
													synPredMatched196 = true;
													inputState.guessing++;
													try
													{
														{
															switch (LA(1))
															{
																case PERCENTILE_DISC:
																{
																	match(PERCENTILE_DISC);
																	break;
																}
																case PERCENTILE_CONT:
																{
																	match(PERCENTILE_CONT);
																	break;
																}
																default:
																{
																	throw new antlr.NoViableAltException(LT(1), getFilename());
																}
															}
															match(LPAREN);
														}
													}
													catch (RecognitionException)
													{
														synPredMatched196 = false;
													}
													rewind(_m196);
													inputState.guessing--;
												}
												if (synPredMatched196)
												{
													percentileFunction();
													if (0 == inputState.guessing)
													{
														astFactory.addASTChild(ref currentAST, returnAST);
													}
													atomicExpression_AST = (IAST) currentAST.root;
												}
												else
												{
													bool synPredMatched201 = false;
													if ((((LA(1) >= APPROX_PERCENTILE_DISC && LA(1) <= APPROX_PERCENTILE_CONT)) && (LA(2) == LPAREN)))
													{
														int _m201 = mark();
														synPredMatched201 = true;
														inputState.guessing++;
														try
														{
															{
																switch (LA(1))
																{
																	case APPROX_PERCENTILE_DISC:
																	{
																		match(APPROX_PERCENTILE_DISC);
																		break;
																	}
																	case APPROX_PERCENTILE_CONT:
																	{
																		match(APPROX_PERCENTILE_CONT);
																		break;
																	}
																	default:
																	{
																		throw new antlr.NoViableAltException(LT(1), getFilename());
																	}
																}
																match(LPAREN);
															}
														}
														catch (RecognitionException)
														{
															synPredMatched201 = false;
														}
														rewind(_m201);
														inputState.guessing--;
													}
													if (synPredMatched201)
													{
														approxPercentileFunction();
														if (0 == inputState.guessing)
														{
															astFactory.addASTChild(ref currentAST, returnAST);
														}
														atomicExpression_AST = (IAST) currentAST.root;
													}
													else
													{
														bool synPredMatched206 = false;
														// STRING_AGG followed by '(' is the last
														// keyword-specific test before the general case.
														if (((LA(1) == STRING_AGG) && (LA(2) == LPAREN)))
														{
															int _m206 = mark();
															synPredMatched206 = true;
															inputState.guessing++;
															try
															{
																{
																	match(STRING_AGG);
																}
															}
															catch (RecognitionException)
															{
																synPredMatched206 = false;
															}
															rewind(_m206);
															inputState.guessing--;
														}
														if (synPredMatched206)
														{
															stringAggFunction();
															if (0 == inputState.guessing)
															{
																astFactory.addASTChild(ref currentAST, returnAST);
															}
															atomicExpression_AST = (IAST) currentAST.root;
														}
														else if ((tokenSet_111_.member(LA(1))) &&
															     (tokenSet_190_.member(LA(2))))
														{
															columnNameOrNormalFunction();
															if (0 == inputState.guessing)
															{
																ot_AST = (IAST) returnAST;
															}
															switch (LA(1))
															{
																case COLCOL:
																{
																	cn = LT(1);
																	cn_AST = (IAST) astFactory.create(cn);
																	match(COLCOL);
																	columnNameOrNormalFunction();
																	if (0 == inputState.guessing)
																	{
																		a_AST = (IAST) returnAST;
																	}
																	break;
																}
																case OVER:
																{
																	o = LT(1);
																	o_AST = (IAST) astFactory.create(o);
																	match(OVER);
																	overClause();
																	if (0 == inputState.guessing)
																	{
																		ovr_AST = (IAST) returnAST;
																	}
																	// After an OVER clause, a DOT allows member access
																	// on the windowed result; otherwise the next token
																	// must be in tokenSet_218_.
																	if ((LA(1) == DOT))
																	{
																		doto = LT(1);
																		doto_AST = (IAST) astFactory.create(doto);
																		match(DOT);
																		columnNameOrNormalFunction();
																		if (0 == inputState.guessing)
																		{
																			iname_AST = (IAST) returnAST;
																		}
																	}
																	else if (!(tokenSet_218_.member(LA(1))))
																	{
																		throw new antlr.NoViableAltException(LT(1), getFilename());
																	}
																	break;
																}
																default:
																{
																	if (!(tokenSet_218_.member(LA(1))))
																	{
																		throw new antlr.NoViableAltException(LT(1), getFilename());
																	}
																	break;
																}
															}
															if (0 == inputState.guessing)
															{
																atomicExpression_AST = (IAST) currentAST.root;
																
																// Nested make trace: for a plain foo(x), the cn,
																// doto and o slots are null, so each level collapses
																// to ot_AST alone. With OVER the result is
																// OVER(foo-tree, over clause), and with a following
																// .m it is DOT(OVER(...), m). With :: it is
																// COLCOL(foo-tree, member); :: and OVER never occur
																// together because the switch picks one.
																atomicExpression_AST =
																	(IAST)
																	astFactory.
																		make(
																		     (new ASTArray(3)).add(cn_AST).add(
																		                                       astFactory.
																		                                       make(
																		                                            (new ASTArray(3))
																		                                           .add(doto_AST).add(
																		                                                       astFactory.
																		                                                       make(
																		                                                            (new ASTArray(3))
																		                                                           .add(o_AST).add(
																		                                                       ot_AST).add(ovr_AST))).add(iname_AST))).
																		                             add(a_AST));
																currentAST.root = atomicExpression_AST;
																if ((null != atomicExpression_AST) && (null != atomicExpression_AST.getFirstChild()))
																	currentAST.child = atomicExpression_AST.getFirstChild();
																else
																	currentAST.child = atomicExpression_AST;
																currentAST.advanceChildToEnd();
															}
														}
														else
														{
															// No test in the chain matched the first two tokens.
															throw new antlr.NoViableAltException(LT(1), getFilename());
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					break;
				}
			}
			returnAST = atomicExpression_AST;
		}
  /// <summary>
  /// Parses CAST or TRY_CAST '(' expression AS dataType ')'. The root comes from
  /// NodeByCombiningTokens(CastFunction, keyword node), with one child: an AS node whose children
  /// are the expression and the data type.
  /// </summary>
  public void castFunction()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			IAST castFunctionCall_AST = null;
			IToken  c = null;
			IAST c_AST = null;
			IToken  tc = null;
			IAST tc_AST = null;
			IAST ce_AST = null;
			IAST dt_AST = null;

			switch (LA(1))
			{
				case CAST:
				{
					c = LT(1);
					c_AST = (IAST) astFactory.create(c);
					match(CAST);
					break;
				}
				case TRYCAST:
				{
					tc = LT(1);
					tc_AST = (IAST) astFactory.create(tc);
					match(TRYCAST);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			match(LPAREN);
			expression();
			if (0 == inputState.guessing)
			{
				ce_AST = (IAST) returnAST;
			}
			// The AS token gets its node before matching, so it can become the root of the inner
			// expression/type pair.
			IAST tmp145_AST = null;
			tmp145_AST = (IAST) astFactory.create(LT(1));
			match(AS);
			dataType();
			if (0 == inputState.guessing)
			{
				dt_AST = (IAST) returnAST;
			}
			// The RPAREN node is not put in the tree; it is only read for its TreeEnd below.
			IAST tmp146_AST = null;
			tmp146_AST = (IAST) astFactory.create(LT(1));
			match(RPAREN);
			if (0 == inputState.guessing)
			{
				castFunctionCall_AST = (IAST) currentAST.root;
				IAST name = c_AST ?? tc_AST;
				castFunctionCall_AST =
					(IAST)astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(CastFunction, name))
					                      .add(astFactory.
					                           make(
					                                (new ASTArray(3)).add(tmp145_AST).add(ce_AST).add(
							                                                                          dt_AST))));

				if (m_ObjectsOnly) return;
				
				((Syntax.Element)castFunctionCall_AST).TreeEnd = ((Syntax.Element)tmp146_AST).TreeEnd;
				
				currentAST.root = castFunctionCall_AST;
				if ((null != castFunctionCall_AST) && (null != castFunctionCall_AST.getFirstChild()))
					currentAST.child = castFunctionCall_AST.getFirstChild();
				else
					currentAST.child = castFunctionCall_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = castFunctionCall_AST;
		}

        /// <summary>
        /// Parses COALESCE followed by functionParameters. The result is shaped as a general
        /// function call: a Function node named "Function", with an ObjectName node wrapping the
        /// COALESCE token and the parameter tree as its children.
        /// </summary>
        public void coalesceFunction()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            IAST coalesceFunction_AST = null;
            IToken c = null;
            IAST c_AST = null;
            IAST fp_AST = null;

            c = LT(1);
            c_AST = (IAST) astFactory.create(c);
            match(COALESCE);
            functionParameters();
            if (0 == inputState.guessing)
            {
                fp_AST = (IAST) returnAST;
            }
            if (0 == inputState.guessing)
            {
                coalesceFunction_AST = (IAST) currentAST.root;
                
                coalesceFunction_AST =
                    (IAST)
                    astFactory.make(
                                    (new ASTArray(3)).add(astFactory.create(Function, "Function"))
                                                     .add(
                                                          astFactory.
                                                          make(
                                                               (new ASTArray(2))
                                                              .add(astFactory.create(ObjectName))
                                                              .add(c_AST)))
                                                     .add(
                                                          fp_AST));
                currentAST.root = coalesceFunction_AST;
                if ((null != coalesceFunction_AST) && (null != coalesceFunction_AST.getFirstChild()))
                    currentAST.child = coalesceFunction_AST.getFirstChild();
                else
                    currentAST.child = coalesceFunction_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = coalesceFunction_AST;
        }

  /// <summary>
  /// Parses NEXT VALUE FOR objectName, optionally followed by OVER overClause. The keyword and OVER
  /// nodes created here are not placed in the result; only the object name and the over clause are.
  /// </summary>
  public void nextValueForFunction()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			IAST nextValueForFunction_AST = null;
			IAST objectName_AST = null;
			IAST over_AST = null;

			antlr.collections.AST tmp149_AST = null;
			tmp149_AST = (IAST) astFactory.create(LT(1));
			match(NEXT);
			antlr.collections.AST tmp150_AST = null;
			tmp150_AST = (IAST) astFactory.create(LT(1));
			match(VALUE);
			antlr.collections.AST tmp151_AST = null;
			tmp151_AST = (IAST) astFactory.create(LT(1));
			match(FOR);
			objectName();
			if (0 == inputState.guessing)
			{
				objectName_AST = (IAST) returnAST;
			}
			// OVER is optional; without it, the next token must be in tokenSet_218_.
			if ((LA(1) == OVER))
			{
				antlr.collections.AST tmp152_AST = null;
				tmp152_AST = (IAST) astFactory.create(LT(1));
				match(OVER);
				overClause();
				if (0 == inputState.guessing)
				{
					over_AST = (IAST) returnAST;
				}
			}
			else if (!(tokenSet_218_.member(LA(1))))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			if (0 == inputState.guessing)
			{
				nextValueForFunction_AST = (IAST) currentAST.root;
				// In objects-only mode the result is just the object name tree. Otherwise it is
				// NextValueForFunction(objectName, over), and the over slot is skipped when no
				// OVER clause was present.
				if (!m_ObjectsOnly)
				{
					nextValueForFunction_AST =
						(IAST)
						astFactory.make((new ASTArray(3)).add(astFactory.create(NextValueForFunction, "NextValueForFunction")).add
						                                                                                           (objectName_AST).add(over_AST));
				} 
				else
				{
					nextValueForFunction_AST = objectName_AST;
				}
				currentAST.root = nextValueForFunction_AST;
				if ((null != nextValueForFunction_AST) && (null != nextValueForFunction_AST.getFirstChild()))
					currentAST.child = nextValueForFunction_AST.getFirstChild();
				else
					currentAST.child = nextValueForFunction_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = nextValueForFunction_AST;
		}

        /// <summary>
        /// Parses TRIM '(' [LEADING|TRAILING|BOTH] expression [FROM expression] ')' into one of
        /// three node kinds, depending on which optional parts appeared. The LPAREN and RPAREN
        /// nodes are kept as the first and last children.
        /// </summary>
        public void trimFunction()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            IAST trimFunction_AST = null;
            IToken f = null;
            IAST f_AST = null;
            IAST te_AST = null;
            IAST te2_AST = null;
            IAST te3_AST = null;
            IToken fr = null;
            IAST fr_AST = null;
            IAST fre_AST = null;
            IToken c = null;
            IAST c_AST = null;

            // f_ holds the TRIM keyword node used to make the root, while f and f_AST hold the
            // LPAREN token.
            IAST f_ = (IAST) astFactory.create(LT(1));
            match(TRIM);
            f = LT(1);
            f_AST = (IAST) astFactory.create(f);
            match(LPAREN);
            // A direction is recognised when the first token is in the LEADING..BOTH range
            // (adjacent token numbers) and the second is in tokenSet_40_. The trial parse consumes
            // only the direction keyword.
            bool synPredMatched243 = false;
            if ((LA(1) >= LEADING && LA(1) <= BOTH)
                &&
                tokenSet_40_.member(LA(2)))
            {
                int _m243 = mark();
                synPredMatched243 = true;
                inputState.guessing++;
                try
                {
                    switch (LA(1))
                    {
                        case LEADING:
                        {
                            match(LEADING);
                            break;
                        }
                        case TRAILING:
                        {
                            match(TRAILING);
                            break;
                        }
                        case BOTH:
                        {
                            match(BOTH);
                            break;
                        }
                        default:
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                    }
                }
                catch (RecognitionException)
                {
                    synPredMatched243 = false;
                }
                rewind(_m243);
                inputState.guessing--;
            }
            if (synPredMatched243)
            {
                trimFunctionDirectionArgument();
                if (0 == inputState.guessing)
                {
                    te2_AST = (IAST) returnAST;
                }
                expression();
                if (0 == inputState.guessing)
                {
                    te3_AST = (IAST) returnAST;
                }
            }
            else if ((tokenSet_40_.member(LA(1))) && (tokenSet_224_.member(LA(2))))
            {
                expression();
                if (0 == inputState.guessing)
                {
                    te_AST = (IAST) returnAST;
                }
            }
            else
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            // An optional FROM expression follows; otherwise the closing parenthesis must come
            // next.
            if (LA(1) == FROM)
            {
                fr = LT(1);
                fr_AST = (IAST) astFactory.create(fr);
                match(FROM);
                expression();
                if (0 == inputState.guessing)
                {
                    fre_AST = (IAST) returnAST;
                }
            }
            else if (!(LA(1) == RPAREN))
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            c = LT(1);
            c_AST = (IAST) astFactory.create(c);
            match(RPAREN);
            if (0 == inputState.guessing)
            {
                trimFunction_AST = (IAST) currentAST.root;
                // Examples: TRIM(x) gives TrimFunctionSimple(LPAREN, x, RPAREN), and TRIM(a FROM
                // b) gives TrimFunctionExtended(LPAREN, a, FROM, b, RPAREN). TRIM(BOTH a FROM b)
                // gives TrimFunctionWithDirection(LPAREN, dir, a, FROM, b, RPAREN), and with a
                // direction but no FROM that node has four children.
                IAST trimedExpression = te3_AST ?? te_AST;
                // A direction makes a 7-child node (make skips the FROM parts when they are
                // null); FROM alone makes 6 children.
                if (te2_AST != null)
                {
                    trimFunction_AST =
                        (IAST)
                        astFactory.make(
                                        (new ASTArray(7)).add(NodeByCombiningTokens(TrimFunctionWithDirection, f_)).add(f_AST).add(
                                                                                                                                   te2_AST).
                                                          add(trimedExpression).add(fr_AST).add(fre_AST).add(c_AST));
                }
                else if (te2_AST == null && fre_AST != null)
                {
                    trimFunction_AST =
                        (IAST)astFactory.make((new ASTArray(6)).add(NodeByCombiningTokens(TrimFunctionExtended, f_)).add(f_AST).add(
                                                                                                                                  trimedExpression).
                                                              add(fr_AST).add(fre_AST).add(c_AST));
                }
                else
                {
                    
                    trimFunction_AST =
                        (IAST)
                        astFactory.make((new ASTArray(4)).add(NodeByCombiningTokens(TrimFunctionSimple, f_)).add(f_AST).add(
                                                                                                                             trimedExpression).
                                                          add(c_AST));
                }
                currentAST.root = trimFunction_AST;
                if ((null != trimFunction_AST) && (null != trimFunction_AST.getFirstChild()))
                    currentAST.child = trimFunction_AST.getFirstChild();
                else
                    currentAST.child = trimFunction_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = trimFunction_AST;
        }

        /// <summary>
        /// Parses FIRST_VALUE or LAST_VALUE, functionParameters, an optional IGNORE/RESPECT nulls
        /// clause, then a required OVER clause. The root comes from
        /// NodeByCombiningTokens(FirstOrLastValueFunction, keyword node), with the parameters, the
        /// nulls clause when present and the over clause as children.
        /// </summary>
        public void firstOrLastValueFunction()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            IAST firstOrLast_AST = null;
            IToken f = null;
            IAST f_AST = null;
            IToken lv = null;
            IAST lv_AST = null;
            IAST func_AST = null;
            IAST respect_or_ignore_AST = null;
            IAST over_AST = null;

            switch (LA(1))
            {
                case FIRST_VALUE:
                {
                    f = LT(1);
                    f_AST = (IAST) astFactory.create(f);
                    match(FIRST_VALUE);
                    break;
                }
                case LAST_VALUE:
                {
                    lv = LT(1);
                    lv_AST = (IAST) astFactory.create(lv);
                    match(LAST_VALUE);
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            functionParameters();
            if (0 == inputState.guessing)
            {
                func_AST = (IAST) returnAST;
            }
            // Only IGNORE, RESPECT or OVER may follow the parameters. After the nulls clause,
            // match(OVER) below throws if OVER is missing.
            switch (LA(1))
            {
                case IGNORE_KEYWORD:
                case RESPECT:
                {
                    ignoreOrRespectNulls();
                    if (0 == inputState.guessing)
                    {
                        respect_or_ignore_AST = (IAST) returnAST;
                    }
                    break;
                }
                case OVER:
                {
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            // The OVER node is created but not used as a child; the over clause tree alone
            // represents it.
            IAST tmp165_AST = null;
            tmp165_AST = (IAST) astFactory.create(LT(1));
            match(OVER);
            overClause();
            if (0 == inputState.guessing)
            {
                over_AST = (IAST) returnAST;
            }
            if (0 == inputState.guessing)
            {
                firstOrLast_AST = (IAST) currentAST.root;
                
                // Both keyword nodes are cast to Syntax.Element so that ?? picks whichever one was
                // matched. Example: FIRST_VALUE(x) OVER (...) gives root(params, over), and the
                // nulls slot is skipped when it is absent.
                firstOrLast_AST =
                    (IAST)
                    astFactory.make(
                                    (new ASTArray(4)).add(NodeByCombiningTokens(FirstOrLastValueFunction, (Syntax.Element)f_AST ?? (Syntax.Element)lv_AST)).add(
                                                                                                                                                func_AST).
                                                      add(respect_or_ignore_AST).add(over_AST));
                currentAST.root = firstOrLast_AST;
                if ((null != firstOrLast_AST) && (null != firstOrLast_AST.getFirstChild()))
                    currentAST.child = firstOrLast_AST.getFirstChild();
                else
                    currentAST.child = firstOrLast_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = firstOrLast_AST;
        }
  }
}
