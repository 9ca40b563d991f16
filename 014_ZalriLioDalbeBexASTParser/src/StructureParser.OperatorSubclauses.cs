/*
 * Recursive-descent rules of an ANTLR 2 parser that turn operator tokens and operand expressions
 * into AST nodes. Trees are built only when inputState.guessing is zero, so syntactic predicates
 * can probe the input without producing nodes. Single-token rules such as compareOp, unary and
 * divideOrMultiply map one or two tokens to a node, often a merged node from
 * NodeByCombiningTokens. Operand rules form a chain: bitwiseSubclause calls
 * divideOrMultiplySubclause, which calls unarySubclause, then collateSubclause,
 * atTimeZoneSubclause and bracketedSubclause, so lower rules bind tighter. Each rule reports its
 * tree through the shared returnAST field, which callers read right after the call before the next
 * rule overwrites it.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser:antlr.LLkParser, IStructureParser
	{
		
		/// <summary>
		/// Matches a single RIGHTARROW token and, outside guessing, wraps it in a MatchLinkRight
		/// node via NodeByCombiningTokens; match throws on any other token.
		/// </summary>
		public void matchLinkRight()
		{
			
			// Cleared first so that a caller reading returnAST after a thrown mismatch, or during
			// guessing, sees null rather than the previous rule's tree.
			returnAST = null;
			// Each rule keeps its own root/child pair; the root becomes the rule's result and the
			// child marks where further siblings would be appended.
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST matchLinkRight_AST = null;
			antlr.collections.AST tmp26_AST = null;
			// The node is created from the lookahead token before match consumes it, because LT(1)
			// moves on to the next token once this one is matched.
			tmp26_AST = astFactory.create(LT(1));
			match(RIGHTARROW);
			// Tree building is skipped while a syntactic predicate is guessing; tokens are still
			// matched so the guess can succeed or fail, but no nodes are kept.
			if (0 == inputState.guessing)
			{
				matchLinkRight_AST = currentAST.root;
				matchLinkRight_AST = NodeByCombiningTokens(MatchLinkRight, tmp26_AST);
				currentAST.root = matchLinkRight_AST;
				// The usual ASTPair update: the child pointer starts at the new root's first
				// child, or at the root itself when it has none, and advanceChildToEnd walks it to
				// the last sibling so a later addASTChild appends after it.
				if ( (null != matchLinkRight_AST) && (null != matchLinkRight_AST.getFirstChild()) )
					currentAST.child = matchLinkRight_AST.getFirstChild();
				else
					currentAST.child = matchLinkRight_AST;
				currentAST.advanceChildToEnd();
			}
			// Stays null while guessing, because the node is only assigned in the block above.
			returnAST = matchLinkRight_AST;
		}
		
		/// <summary>
		/// Maps a quantifier keyword to a set node: ALL becomes AllSet, ANY becomes AnySet and SOME
		/// becomes SomeSet; any other lookahead raises NoViableAltException.
		/// </summary>
		public void someAllAny()
		{
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST someAllAny_AST = null;
			
			switch (LA(1))
			{
				case ALL:
				{
					antlr.collections.AST tmp27_AST = null;
					tmp27_AST = astFactory.create(LT(1));
					match(ALL);
					if (0 == inputState.guessing)
					{
						someAllAny_AST = currentAST.root;
						someAllAny_AST = NodeByCombiningTokens(AllSet, tmp27_AST);
						currentAST.root = someAllAny_AST;
						if ( (null != someAllAny_AST) && (null != someAllAny_AST.getFirstChild()) )
							currentAST.child = someAllAny_AST.getFirstChild();
						else
							currentAST.child = someAllAny_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				case ANY:
				{
					antlr.collections.AST tmp28_AST = null;
					tmp28_AST = astFactory.create(LT(1));
					match(ANY);
					if (0 == inputState.guessing)
					{
						someAllAny_AST = currentAST.root;
						someAllAny_AST = NodeByCombiningTokens(AnySet, tmp28_AST);
						currentAST.root = someAllAny_AST;
						if ( (null != someAllAny_AST) && (null != someAllAny_AST.getFirstChild()) )
							currentAST.child = someAllAny_AST.getFirstChild();
						else
							currentAST.child = someAllAny_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				default:
				{
					// SOME is tested in the default branch rather than under its own case label.
					if ((LA(1) == SOME))
					{
						antlr.collections.AST tmp29_AST = null;
						tmp29_AST = astFactory.create(LT(1));
						match(SOME);
						if (0 == inputState.guessing)
						{
							someAllAny_AST = currentAST.root;
							someAllAny_AST = NodeByCombiningTokens(SomeSet, tmp29_AST);
							currentAST.root = someAllAny_AST;
							if ( (null != someAllAny_AST) && (null != someAllAny_AST.getFirstChild()) )
								currentAST.child = someAllAny_AST.getFirstChild();
							else
								currentAST.child = someAllAny_AST;
							currentAST.advanceChildToEnd();
						}
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					break;
				}
			}
			returnAST = someAllAny_AST;
		}
		
		/// <summary>
		/// Recognizes comparison operators, including two-token forms, and folds each multi-token
		/// form into one node whose type names the comparison. Bare =, &lt;, &gt;, LOJ and ROJ are
		/// returned as their own token nodes. When a one-token operator has no suffix, the
		/// following token must lie in tokenSet_216_, otherwise NoViableAltException is thrown.
		/// </summary>
		public void compareOp()
		{
			
			returnAST = null;

      antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST compareOp_AST = null;
			
			// Any first token other than =, LOJ, ROJ, !, > or < falls to the default branch and
			// fails.
			switch ( LA(1) )
			{
			case EQUALS:
			{
				antlr.collections.AST tmp30_AST = null;
				tmp30_AST = astFactory.create(LT(1));
				match(EQUALS);

				// These stay null unless the =%% form is present; the null test further down picks
				// the result.
				antlr.IToken firstPercent = null;
				antlr.collections.AST firstPercent_AST = null;
				antlr.IToken secondPercent = null;
				antlr.collections.AST secondPercent_AST = null;
				
				// Only the first PERCENT is looked ahead. The second is demanded by match, so '=%'
				// followed by anything else throws a mismatch rather than falling back to a bare
				// '='.
				if (LA(1) == PERCENT)
				{
					firstPercent = LT(1);
					firstPercent_AST = astFactory.create(firstPercent);
					match(PERCENT);

					secondPercent = LT(1);
					secondPercent_AST = astFactory.create(secondPercent);
					match(PERCENT);
				}
				else if ((tokenSet_216_.member(LA(1))))
				{
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}

				if (0 == inputState.guessing)
				{
					compareOp_AST = currentAST.root;

					if (firstPercent_AST != null)
					{
						// The EqualsPercentPercent node is built from the two percent nodes; the
						// EQUALS node is not passed to it.
						compareOp_AST = NodeByCombiningTokens(EqualsPercentPercent, false, firstPercent_AST, secondPercent_AST);
					}
					else
					{
						// A plain '=' is used as is. Example: '=' followed by a token in
						// tokenSet_216_ yields just the EQUALS token node.
						compareOp_AST = tmp30_AST;
					}

					currentAST.root = compareOp_AST;
					if ( (null != compareOp_AST) && (null != compareOp_AST.getFirstChild()) )
						currentAST.child = compareOp_AST.getFirstChild();
					else
						currentAST.child = compareOp_AST;
					currentAST.advanceChildToEnd();
				}

				break;
			}
			// LOJ and ROJ take no suffix and become their own token nodes.
			case LOJ:
			{
				antlr.collections.AST tmp32_AST = null;
				tmp32_AST = astFactory.create(LT(1));
				match(LOJ);
				if (0 == inputState.guessing)
				{
					compareOp_AST = currentAST.root;
					compareOp_AST = tmp32_AST;
					currentAST.root = compareOp_AST;
					if ( (null != compareOp_AST) && (null != compareOp_AST.getFirstChild()) )
						currentAST.child = compareOp_AST.getFirstChild();
					else
						currentAST.child = compareOp_AST;
					currentAST.advanceChildToEnd();
				}

				break;
			}
			case ROJ:
			{
				antlr.collections.AST tmp33_AST = null;
				tmp33_AST = astFactory.create(LT(1));
				match(ROJ);
				if (0 == inputState.guessing)
				{
					compareOp_AST = currentAST.root;
					compareOp_AST = tmp33_AST;
					currentAST.root = compareOp_AST;
					if ( (null != compareOp_AST) && (null != compareOp_AST.getFirstChild()) )
						currentAST.child = compareOp_AST.getFirstChild();
					else
						currentAST.child = compareOp_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			// A leading BANG must be followed by <, = or >; a lone BANG is rejected by the inner
			// switch.
			case BANG:
			{
				antlr.collections.AST tmp37_AST = null;
				tmp37_AST = astFactory.create(LT(1));
				match(BANG);

				antlr.IToken bangLess = null;
				antlr.collections.AST bangLess_AST = null;
				antlr.IToken bangEquals = null;
				antlr.collections.AST bangEquals_AST = null;
				antlr.IToken bangGreater = null;
				antlr.collections.AST bangGreater_AST = null;
				{
					switch ( LA(1) )
					{
					case LESSTHAN:
					{
						bangLess = LT(1);
						bangLess_AST = astFactory.create(bangLess);
						match(LESSTHAN);
						break;
					}
					case EQUALS:
					{
						bangEquals = LT(1);
						bangEquals_AST = astFactory.create(bangEquals);
						match(EQUALS);
						break;
					}
					case GREATERTHAN:
					{
						bangGreater = LT(1);
						bangGreater_AST = astFactory.create(bangGreater);
						match(GREATERTHAN);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				if (0 == inputState.guessing)
				{
					compareOp_AST = currentAST.root;
					// Negated forms become their positive equivalents: != becomes NotEquals, !>
					// becomes LessThanOrEqual and !< becomes GreaterThanOrEqual. Example: 'a !> b'
					// yields a LessThanOrEqual node built from the BANG and GREATERTHAN nodes.
					if (bangEquals_AST != null)
					{
						compareOp_AST = NodeByCombiningTokens(NotEquals, false, tmp37_AST, bangEquals_AST);
					}
					else if (bangGreater_AST != null)
					{
						compareOp_AST = NodeByCombiningTokens(LessThanOrEqual, false, tmp37_AST, bangGreater_AST);
					}
					else
					{
						// Reached only when bangLess_AST was set, since the inner switch throws on
						// any token other than <, = or >.
						compareOp_AST = NodeByCombiningTokens(GreaterThanOrEqual, false, tmp37_AST, bangLess_AST);
					}
					currentAST.root = compareOp_AST;
					if ( (null != compareOp_AST) && (null != compareOp_AST.getFirstChild()) )
						currentAST.child = compareOp_AST.getFirstChild();
					else
						currentAST.child = compareOp_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case GREATERTHAN:
			{
				antlr.collections.AST tmp42_AST = null;
				tmp42_AST = astFactory.create(LT(1));
				match(GREATERTHAN);

				antlr.IToken greaterEquals = null;
				antlr.collections.AST greaterEquals_AST = null;
				// '>=' merges into GreaterThanOrEqual; a bare '>' needs a following token from
				// tokenSet_216_.
				if (LA(1) == EQUALS)
				{
					greaterEquals = LT(1);
					greaterEquals_AST = astFactory.create(greaterEquals);
					match(EQUALS);
				}
				else if ((tokenSet_216_.member(LA(1))))
				{
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				if (0 == inputState.guessing)
				{
					compareOp_AST = currentAST.root;
					if (greaterEquals_AST != null)
					{
						compareOp_AST = NodeByCombiningTokens(GreaterThanOrEqual, false, tmp42_AST, greaterEquals_AST);
					}
					else
					{
						compareOp_AST = tmp42_AST;
					}
					currentAST.root = compareOp_AST;
					if ( (null != compareOp_AST) && (null != compareOp_AST.getFirstChild()) )
						currentAST.child = compareOp_AST.getFirstChild();
					else
						currentAST.child = compareOp_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case LESSTHAN:
			{
				antlr.collections.AST tmp44_AST = null;
				tmp44_AST = astFactory.create(LT(1));
				match(LESSTHAN);

				antlr.IToken lessEquals = null;
				antlr.collections.AST lessEquals_AST = null;
				antlr.IToken lessGreater = null;
				antlr.collections.AST lessGreater_AST = null;
				{
					switch ( LA(1) )
					{
					case EQUALS:
					{
						lessEquals = LT(1);
						lessEquals_AST = astFactory.create(lessEquals);
						match(EQUALS);
						break;
					}
					case GREATERTHAN:
					{
						lessGreater = LT(1);
						lessGreater_AST = astFactory.create(lessGreater);
						match(GREATERTHAN);
						break;
					}
					default:
					{
						// The suffix may be left out only when the next token is in tokenSet_216_;
						// otherwise the operator is rejected.
						if (!tokenSet_216_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						break;
					}
					}
				}
				if (0 == inputState.guessing)
				{
					compareOp_AST = currentAST.root;
					// '<=' becomes LessThanOrEqual, and '<>' becomes NotEquals, the same node type
					// that '!=' produces, so both spellings of inequality yield one node type.
					if (lessEquals_AST != null)
					{
						compareOp_AST = NodeByCombiningTokens(LessThanOrEqual, false, tmp44_AST, lessEquals_AST);
					}
					else if (lessGreater_AST != null)
					{
						compareOp_AST = NodeByCombiningTokens(NotEquals, false, tmp44_AST, lessGreater_AST);
					}
					else
					{
						compareOp_AST = tmp44_AST;
					}

					currentAST.root = compareOp_AST;
					if ( (null != compareOp_AST) && (null != compareOp_AST.getFirstChild()) )
						currentAST.child = compareOp_AST.getFirstChild();
					else
						currentAST.child = compareOp_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			returnAST = compareOp_AST;
		}
		
		/// <summary>
		/// Returns the MINUS or PLUS token as a plain node: addASTChild makes it the root of the
		/// empty pair, and the root is read back after the switch. The node is added whether or not
		/// the parser is guessing.
		/// </summary>
		public void plusOrMinus()
		{
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST plusOrMinus_AST = null;
			
			// Any token other than MINUS or PLUS throws NoViableAltException, leaving returnAST
			// null.
			switch ( LA(1) )
			{
			case MINUS:
			{
				antlr.collections.AST tmp47_AST = null;
				tmp47_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp47_AST);
				match(MINUS);
				break;
			}
			case PLUS:
			{
				antlr.collections.AST tmp48_AST = null;
				tmp48_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp48_AST);
				match(PLUS);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			plusOrMinus_AST = currentAST.root;
			returnAST = plusOrMinus_AST;
		}
		
		/// <summary>
		/// STAR and DIVIDE come back as their token nodes. PERCENT is first added the same way and
		/// then, outside guessing, replaced by a Modulo node built from it.
		/// </summary>
		public void divideOrMultiply()
		{
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST divideOrMultiply_AST = null;
			
			switch ( LA(1) )
			{
			case STAR:
				{
					antlr.collections.AST tmp49_AST = null;
					tmp49_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp49_AST);
					match(STAR);
					break;
				}
				case DIVIDE:
				{
					antlr.collections.AST tmp50_AST = null;
					tmp50_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp50_AST);
					match(DIVIDE);
					break;
				}
				case PERCENT:
				{
					antlr.collections.AST tmp51_AST = null;
					tmp51_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp51_AST);
					match(PERCENT);
					if (0 == inputState.guessing)
					{
						divideOrMultiply_AST = currentAST.root;
						divideOrMultiply_AST = NodeByCombiningTokens(Modulo, tmp51_AST);
						currentAST.root = divideOrMultiply_AST;
						if ( (null != divideOrMultiply_AST) && (null != divideOrMultiply_AST.getFirstChild()) )
							currentAST.child = divideOrMultiply_AST.getFirstChild();
						else
							currentAST.child = divideOrMultiply_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			// Holds the Modulo node when it was built, or the raw token node otherwise, which
			// includes PERCENT while guessing.
			divideOrMultiply_AST = currentAST.root;
			returnAST = divideOrMultiply_AST;
		}
		
		/// <summary>
		/// Returns the AMPERSAND, VERTICALLINE or CIRCUMFLEX token as a plain node, in the same way
		/// as plusOrMinus; any other token throws NoViableAltException.
		/// </summary>
		public void bitwise()
		{
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST bitwise_AST = null;
			
			switch ( LA(1) )
			{
				case AMPERSAND:
				{
					antlr.collections.AST tmp52_AST = null;
					tmp52_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp52_AST);
					match(AMPERSAND);
					break;
				}
				case VERTICALLINE:
				{
					antlr.collections.AST tmp53_AST = null;
					tmp53_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp53_AST);
					match(VERTICALLINE);
					break;
				}
				case CIRCUMFLEX:
				{
					antlr.collections.AST tmp54_AST = null;
					tmp54_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp54_AST);
					match(CIRCUMFLEX);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			bitwise_AST = currentAST.root;
			returnAST = bitwise_AST;
		}
		
		/// <summary>
		/// Prefix operators: + becomes UnaryPlus and - becomes UnaryMinus, while ~ is returned as
		/// its own token node. PLUS and MINUS therefore get node types here that differ from the
		/// raw token nodes plusOrMinus returns.
		/// </summary>
		public void unary()
		{
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST unary_AST = null;
			
			switch ( LA(1) )
			{
				case PLUS:
				{
					antlr.collections.AST tmp55_AST = null;
					tmp55_AST = astFactory.create(LT(1));
					match(PLUS);
					if (0 == inputState.guessing)
					{
						unary_AST = currentAST.root;
						unary_AST = NodeByCombiningTokens(UnaryPlus, tmp55_AST);
						currentAST.root = unary_AST;
						if ( (null != unary_AST) && (null != unary_AST.getFirstChild()) )
							currentAST.child = unary_AST.getFirstChild();
						else
							currentAST.child = unary_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				case MINUS:
				{
					antlr.collections.AST tmp56_AST = null;
					tmp56_AST = astFactory.create(LT(1));
					match(MINUS);
					if (0 == inputState.guessing)
					{
						unary_AST = currentAST.root;
						unary_AST = NodeByCombiningTokens(UnaryMinus, tmp56_AST);
						currentAST.root = unary_AST;
						if ( (null != unary_AST) && (null != unary_AST.getFirstChild()) )
							currentAST.child = unary_AST.getFirstChild();
						else
							currentAST.child = unary_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				case TILDE:
				{
					antlr.collections.AST tmp57_AST = null;
					tmp57_AST = astFactory.create(LT(1));
					match(TILDE);
					if (0 == inputState.guessing)
					{
						unary_AST = currentAST.root;
						unary_AST = tmp57_AST;
						currentAST.root = unary_AST;
						if ( (null != unary_AST) && (null != unary_AST.getFirstChild()) )
							currentAST.child = unary_AST.getFirstChild();
						else
							currentAST.child = unary_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			// Null while guessing, since every branch builds its node only outside guessing.
			returnAST = unary_AST;
		}
		
		/// <summary>
		/// Parses a left-associative chain of operands joined by &amp;, | or ^. Operands come from
		/// divideOrMultiplySubclause, so multiplicative operators bind tighter. Each pass of the
		/// loop makes the tree built so far the left side of the new operator: for 'a &amp; b | c'
		/// the first pass yields a node for a &amp; b and the second wraps that with | and c.
		/// Operands of node type SearchCondition are rejected with SemanticException.
		/// </summary>
		public void bitwiseSubclause()
		{
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST bitwiseSubclause_AST = null;
			antlr.collections.AST sc1_AST = null;
			antlr.collections.AST o_AST = null;
			antlr.collections.AST sc2_AST = null;
			// Holds a PERCENT token that may stand in place of the right operand; when set, its
			// node is used instead of sc2_AST.
			antlr.IToken tmp59_AST = null;
			antlr.collections.AST tmp59_AST_tr = null;
			
			try
			{      // for error handling
				divideOrMultiplySubclause();
				if (0 == inputState.guessing)
				{
					// Captured at once because the next rule call overwrites the shared returnAST.
					sc1_AST = returnAST;
				}
				if (0 == inputState.guessing)
				{
					bitwiseSubclause_AST = currentAST.root;
					
					// With no operator after it, the result is just the first operand's tree.
					bitwiseSubclause_AST = sc1_AST;
					
					currentAST.root = bitwiseSubclause_AST;
					if ( (null != bitwiseSubclause_AST) && (null != bitwiseSubclause_AST.getFirstChild()) )
						currentAST.child = bitwiseSubclause_AST.getFirstChild();
					else
						currentAST.child = bitwiseSubclause_AST;
					currentAST.advanceChildToEnd();
				}
				for (;;)
				{
					// Relies on token numbering: any token whose number lies between AMPERSAND and
					// CIRCUMFLEX enters the loop, and bitwise then accepts only its three tokens.
					if (((LA(1) >= AMPERSAND && LA(1) <= CIRCUMFLEX)))
					{
						bitwise();
						if (0 == inputState.guessing)
						{
							o_AST = returnAST;
						}
						// Runs after the operator is consumed and tests the first operand, which
						// the loop does not reassign; it throws when sc1_AST is non-null and of
						// type SearchCondition.
						if (!(sc1_AST == null || sc1_AST.Type != SearchCondition))
							throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
						{
							// The right side is either another operand, when the lookahead is in
							// tokenSet_40_, or a lone PERCENT token; tokenSet_40_ is tested first,
							// and anything else throws NoViableAltException.
							if ((tokenSet_40_.member(LA(1))))
							{
								divideOrMultiplySubclause();
								if (0 == inputState.guessing)
								{
									sc2_AST = returnAST;
								}
								if (!(sc2_AST == null || sc2_AST.Type != SearchCondition))
									throw new antlr.SemanticException("sc2_AST==null || sc2_AST.Type!=SearchCondition");
							}
							else if ((LA(1) == PERCENT))
							{
								tmp59_AST = LT(1);
								tmp59_AST_tr = astFactory.create(tmp59_AST);
								match(PERCENT);
							}
							else
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						if (0 == inputState.guessing)
						{
							bitwiseSubclause_AST = currentAST.root;
							// bitwiseSubclause_AST is the tree built so far, so repeated passes
							// nest to the left. The right operand is the PERCENT node when one was
							// matched, otherwise sc2_AST.
							bitwiseSubclause_AST = RewriteSubexpression(o_AST, bitwiseSubclause_AST, tmp59_AST_tr != null ? (antlr.collections.AST) tmp59_AST_tr : sc2_AST, Expression, "Expression");
							currentAST.root = bitwiseSubclause_AST;
							if ( (null != bitwiseSubclause_AST) && (null != bitwiseSubclause_AST.getFirstChild()) )
								currentAST.child = bitwiseSubclause_AST.getFirstChild();
							else
								currentAST.child = bitwiseSubclause_AST;
							currentAST.advanceChildToEnd();
						}
					}
					else
					{
						break;
					}
				}
			}
			catch (PartialASTException)
			{
				// PartialASTException is rethrown as is, without running recovery.
				throw;
			}
			catch (antlr.RecognitionException ex)
			{
				// Outside guessing, RecoverExpression runs first and PartialAST then receives the
				// error with the operand and operator nodes gathered so far, plus the latest
				// nested rule's returnAST. While guessing the exception is rethrown so the
				// enclosing predicate's catch marks the guess as failed.
				if (0 == inputState.guessing)
				{
					RecoverExpression();
					PartialAST(ex, null, sc1_AST, o_AST, sc2_AST, returnAST);
				}
				else
				{
					throw;
				}
			}
			// If PartialAST returns, this reports whatever tree had been assembled before the
			// error, which may be null.
			returnAST = bitwiseSubclause_AST;
		}

    /// <summary>
    /// Same shape as bitwiseSubclause one level down: operands come from unarySubclause and
    /// operators from divideOrMultiply, so 'a * b / c' nests as ((a * b) / c). A lone PERCENT may
    /// again stand in for the right operand, and SearchCondition operands are rejected.
    /// </summary>
    public void divideOrMultiplySubclause()
    {

      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST divideOrMultiplySubclause_AST = null;
      antlr.collections.AST sc1_AST = null;
      antlr.collections.AST o_AST = null;
      antlr.collections.AST sc2_AST = null;
      antlr.IToken tmp66_AST = null;
      antlr.collections.AST tmp66_AST_tr = null;

      try
      {      // for error handling
        unarySubclause();
        if (0 == inputState.guessing)
        {
          sc1_AST = returnAST;
        }
        if (0 == inputState.guessing)
        {
          divideOrMultiplySubclause_AST = currentAST.root;

          divideOrMultiplySubclause_AST = sc1_AST;

          currentAST.root = divideOrMultiplySubclause_AST;
          if ((null != divideOrMultiplySubclause_AST) && (null != divideOrMultiplySubclause_AST.getFirstChild()))
            currentAST.child = divideOrMultiplySubclause_AST.getFirstChild();
          else
            currentAST.child = divideOrMultiplySubclause_AST;
          currentAST.advanceChildToEnd();
        }
        for (; ; )
        {
          // Operators are checked token by token here, not by range; PERCENT, STAR and DIVIDE are
          // exactly the tokens divideOrMultiply accepts.
          if ((LA(1) == PERCENT || LA(1) == STAR || LA(1) == DIVIDE))
          {
            divideOrMultiply();
            if (0 == inputState.guessing)
            {
              o_AST = returnAST;
            }
            if (!(sc1_AST == null || sc1_AST.Type != SearchCondition))
              throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
            {
              // tokenSet_40_ is tested before PERCENT, so an operand takes priority over a bare
              // PERCENT on the right side.
              if ((tokenSet_40_.member(LA(1))))
              {
                unarySubclause();
                if (0 == inputState.guessing)
                {
                  sc2_AST = returnAST;
                }
                if (!(sc2_AST == null || sc2_AST.Type != SearchCondition))
                  throw new antlr.SemanticException("sc2_AST==null || sc2_AST.Type!=SearchCondition");
              }
              else if ((LA(1) == PERCENT))
              {
                tmp66_AST = LT(1);
                tmp66_AST_tr = astFactory.create(tmp66_AST);
                match(PERCENT);
              }
              else
              {
                throw new antlr.NoViableAltException(LT(1), getFilename());
              }

            }
            if (0 == inputState.guessing)
            {
              divideOrMultiplySubclause_AST = currentAST.root;
              // Left-nesting step: the previous result becomes the left operand of the newest
              // operator.
              divideOrMultiplySubclause_AST = RewriteSubexpression(o_AST, divideOrMultiplySubclause_AST, tmp66_AST_tr != null ? (antlr.collections.AST)tmp66_AST_tr : sc2_AST, Expression, "Expression");
              currentAST.root = divideOrMultiplySubclause_AST;
              if ((null != divideOrMultiplySubclause_AST) && (null != divideOrMultiplySubclause_AST.getFirstChild()))
                currentAST.child = divideOrMultiplySubclause_AST.getFirstChild();
              else
                currentAST.child = divideOrMultiplySubclause_AST;
              currentAST.advanceChildToEnd();
            }
          }
          else
          {
            break;
          }
        }
      }
      catch (PartialASTException)
      {
        throw;
      }
      catch (antlr.RecognitionException ex)
      {
        // Same recovery as bitwiseSubclause: report partial pieces outside guessing, rethrow while
        // guessing.
        if (0 == inputState.guessing)
        {
          RecoverExpression();
          PartialAST(ex, null, sc1_AST, o_AST, sc2_AST, returnAST);
        }
        else
        {
          throw;
        }
      }
      returnAST = divideOrMultiplySubclause_AST;
    }

    /// <summary>
    /// Either a plain operand from collateSubclause, chosen when the lookahead is in tokenSet_217_,
    /// or one prefix operator followed by a recursive call. Example: '-~x' reads MINUS, recurses to
    /// read TILDE, and recurses again to read x; the innermost call returns x, the tilde call wraps
    /// it, and the minus call wraps that.
    /// </summary>
    public void unarySubclause()
    {

      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST unarySubclause_AST = null;
      antlr.collections.AST sc1_AST = null;
      antlr.collections.AST when_AST = null;
      antlr.collections.AST sc3_AST = null;

      try
      {      // for error handling
        // tokenSet_217_ is tested before the prefix operators, so a token in both would be taken
        // as an operand.
        if ((tokenSet_217_.member(LA(1))))
        {
          collateSubclause();
          if (0 == inputState.guessing)
          {
            sc1_AST = returnAST;
          }
          if (0 == inputState.guessing)
          {
            unarySubclause_AST = currentAST.root;

            unarySubclause_AST = sc1_AST;

            currentAST.root = unarySubclause_AST;
            if ((null != unarySubclause_AST) && (null != unarySubclause_AST.getFirstChild()))
              currentAST.child = unarySubclause_AST.getFirstChild();
            else
              currentAST.child = unarySubclause_AST;
            currentAST.advanceChildToEnd();
          }
        }
        else if ((LA(1) == MINUS || LA(1) == PLUS || LA(1) == TILDE))
        {
          unary();
          if (0 == inputState.guessing)
          {
            when_AST = returnAST;
          }
          unarySubclause();
          if (0 == inputState.guessing)
          {
            sc3_AST = returnAST;
          }
          // A prefix operator applied to an operand of type SearchCondition raises
          // SemanticException.
          if (!(sc3_AST == null || sc3_AST.Type != SearchCondition))
            throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
          if (0 == inputState.guessing)
          {
            unarySubclause_AST = currentAST.root;

            // No third operand is passed, since a prefix operator has a single operand.
            unarySubclause_AST = RewriteSubexpression(when_AST, sc3_AST, null, Expression, "Expression");

            currentAST.root = unarySubclause_AST;
            if ((null != unarySubclause_AST) && (null != unarySubclause_AST.getFirstChild()))
              currentAST.child = unarySubclause_AST.getFirstChild();
            else
              currentAST.child = unarySubclause_AST;
            currentAST.advanceChildToEnd();
          }
        }
        else
        {
          throw new antlr.NoViableAltException(LT(1), getFilename());
        }
      }
      catch (PartialASTException)
      {
        throw;
      }
      catch (antlr.RecognitionException ex)
      {
        if (0 == inputState.guessing)
        {
          RecoverExpression();
          // Only the prefix-operator pieces are reported; sc1_AST from the plain-operand path is
          // not passed.
          PartialAST(ex, null, when_AST, sc3_AST, returnAST);
        }
        else
        {
          throw;
        }
      }
      returnAST = unarySubclause_AST;
    }

    /// <summary>
    /// Parses an operand with an optional trailing COLLATE name. When present, the result is an
    /// Expression node whose single child is the COLLATE node, with the operand and the collation
    /// identifier as that node's children; otherwise the operand tree is returned unchanged.
    /// </summary>
    public void collateSubclause()
    {

      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST collateSubclause_AST = null;
      antlr.collections.AST bt_AST = null;
      antlr.IToken c = null;
      antlr.collections.AST c_AST = null;
      antlr.collections.AST col_AST = null;

      atTimeZoneSubclause();
      if (0 == inputState.guessing)
      {
        bt_AST = returnAST;
      }
      // COLLATE is taken only when the token after it is in tokenSet_2_; otherwise the next two
      // tokens must fit tokenSet_218_ and tokenSet_195_, or the rule fails.
      if (LA(1) == COLLATE && tokenSet_2_.member(LA(2)))
      {
        c = LT(1);
        c_AST = astFactory.create(c);
        match(COLLATE);
        // An operand of type SearchCondition cannot be collated; the check runs after COLLATE is
        // matched.
        if (!(bt_AST == null || bt_AST.Type != SearchCondition))
          throw new antlr.SemanticException("br_AST==null || br_AST.Type!=SearchCondition");
        identifier();
        if (0 == inputState.guessing)
        {
          col_AST = returnAST;
        }
      }
      else if ((tokenSet_218_.member(LA(1))) && (tokenSet_195_.member(LA(2))))
      {
      }
      else
      {
        throw new antlr.NoViableAltException(LT(1), getFilename());
      }

      if (0 == inputState.guessing)
      {
        collateSubclause_AST = currentAST.root;

        // astFactory.make treats the first array entry as root and the rest as its children, so
        // this builds Expression(COLLATE(operand, name)).
        if (c_AST != null)
          collateSubclause_AST = (antlr.collections.AST)astFactory.make(new antlr.ASTArray(2).add(astFactory.create(Expression, "Expression")).add(astFactory.make(new antlr.ASTArray(3).add(c_AST).add(bt_AST).add(col_AST))));
        else
          collateSubclause_AST = bt_AST;

        currentAST.root = collateSubclause_AST;
        if ((null != collateSubclause_AST) && (null != collateSubclause_AST.getFirstChild()))
          currentAST.child = collateSubclause_AST.getFirstChild();
        else
          currentAST.child = collateSubclause_AST;
        currentAST.advanceChildToEnd();
      }
      returnAST = collateSubclause_AST;
    }
		
		/// <summary>
		/// Parses an operand followed by an optional AT TIME ZONE suffix. The zone value is itself
		/// parsed by this rule, so 'x AT TIME ZONE y AT TIME ZONE z' nests as x AT TIME ZONE (y AT
		/// TIME ZONE z).
		/// </summary>
		public void atTimeZoneSubclause()
		{
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST atTimeZoneSubclause_AST = null;
			antlr.collections.AST bs_AST = null;
			antlr.collections.AST tz_AST = null;
			antlr.IToken at = null;
			antlr.collections.AST at_AST = null;
			antlr.IToken t1 = null;
			antlr.collections.AST t1_AST = null;
			antlr.IToken z = null;
			antlr.collections.AST z_AST = null;
			
			bracketedSubclause();
			if (0 == inputState.guessing)
			{
				bs_AST = returnAST;
			}
			
			bool synPredMatched178 = false;
			// The direct test covers only AT and TIME; the trial parse below also checks ZONE, and
			// mark and rewind restore the input whether or not it matched.
			if (((LA(1) == AT) && (LA(2) == TIME)))
			{
				int _m178 = mark();
				synPredMatched178 = true;
				// guessing is raised so the trial builds no trees; it is lowered again after the
				// rewind.
				inputState.guessing++;
				try 
				{
					{
						match(AT);
						match(TIME);
						match(ZONE);
					}
				}
				catch (antlr.RecognitionException )
				{
					// A mismatch on any of the three keywords only marks the guess as failed; the
					// rewind below undoes any tokens consumed.
					synPredMatched178 = false;
				}
				rewind(_m178);
				inputState.guessing--;
			}
			if ( synPredMatched178 )
			{
				// After a successful guess the same three tokens are matched again, this time
				// keeping their nodes.
				at = LT(1);
				at_AST = astFactory.create(at);
				match(AT);
				t1 = LT(1);
				t1_AST = astFactory.create(t1);
				match(TIME);
				z = LT(1);
				z_AST = astFactory.create(z);
				match(ZONE);
				atTimeZoneSubclause();
				if (0 == inputState.guessing)
				{
					tz_AST = returnAST;
				}
			}
			else if ((tokenSet_218_.member(LA(1))) && (tokenSet_195_.member(LA(2))))
			{
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			if (0 == inputState.guessing)
			{
				atTimeZoneSubclause_AST = currentAST.root;

        antlr.collections.AST atTimeZone_AST = null;
        // atTimeZone_AST stays null when no suffix was present; RewriteSubexpression is still
        // called, with a null operator and a null zone operand.
        if (at_AST != null)
          atTimeZone_AST = NodeByCombiningTokens(AtTimeZone, at_AST, t1_AST, z_AST);

        // The three keyword nodes are merged into one AtTimeZone node, which is passed as the
        // operator over the operand and zone trees.
        atTimeZoneSubclause_AST = RewriteSubexpression(atTimeZone_AST, bs_AST, tz_AST, Expression, "Expression");

        currentAST.root = atTimeZoneSubclause_AST;
				if ( (null != atTimeZoneSubclause_AST) && (null != atTimeZoneSubclause_AST.getFirstChild()) )
					currentAST.child = atTimeZoneSubclause_AST.getFirstChild();
				else
					currentAST.child = atTimeZoneSubclause_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = atTimeZoneSubclause_AST;
		}
		
		/// <summary>
		/// Picks among four operand forms, tried in order: a function with dotted access, found by
		/// guessing with functionWithDotExpressionBrackets; a PARSE or TRYPARSE call; a
		/// parenthesized subquery with an optional .column suffix; and an atomic expression. The
		/// first, second and fourth are wrapped in an Expression node, while the subquery form
		/// reuses the subquery's tree.
		/// </summary>
		public void bracketedSubclause()
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST bracketedSubclause_AST = null;
			antlr.collections.AST dee_AST = null;
			antlr.IToken l_AST = null;
			antlr.collections.AST l_AST_1 = null;
			antlr.collections.AST see_AST = null;
			antlr.IToken r_AST = null;
			antlr.collections.AST r_AST_1 = null;
			antlr.collections.AST fq_AST = null;
			antlr.IToken period_AST = null;
			antlr.collections.AST period_AST_1 = null;
			antlr.collections.AST column_AST = null;
			antlr.collections.AST an_AST = null;
			
			try {      // for error handling
				bool synPredMatched149 = false;
				// The trial parse is attempted only when both lookahead tokens are in
				// tokenSet_219_.
				if (((tokenSet_219_.member(LA(1))) && (tokenSet_219_.member(LA(2)))))
				{
					int _m149 = mark();
					synPredMatched149 = true;
					inputState.guessing++;
					try 
					{
						{
							// The guess runs functionWithDotExpressionBrackets, but a success
							// leads to parsing with functionWithDotExpression below; the guess
							// decides the branch, not the tree.
							functionWithDotExpressionBrackets();
						}
					}
					catch (antlr.RecognitionException )
					{
						synPredMatched149 = false;
					}
					rewind(_m149);
					inputState.guessing--;
				}
				if ( synPredMatched149 )
				{
					functionWithDotExpression();
					if (0 == inputState.guessing)
					{
						dee_AST = returnAST;
					}
					if (0 == inputState.guessing)
					{
						bracketedSubclause_AST = currentAST.root;
						// Wraps the result as Expression(child), the same shape the PARSE and
						// atomic branches produce.
						bracketedSubclause_AST = astFactory.make(new antlr.ASTArray(2).add(astFactory.create(Expression, "Expression")).add(dee_AST));
						currentAST.root = bracketedSubclause_AST;
						if ( (null != bracketedSubclause_AST) && (null != bracketedSubclause_AST.getFirstChild()) )
							currentAST.child = bracketedSubclause_AST.getFirstChild();
						else
							currentAST.child = bracketedSubclause_AST;
						currentAST.advanceChildToEnd();
					}
				}
				else {
					bool synPredMatched169 = false;
					// Only PARSE or TRYPARSE directly before LPAREN starts the trial, and the
					// trial itself matches just the keyword.
					if (((LA(1) == PARSE || LA(1) == TRYPARSE) && (LA(2) == LPAREN)))
					{
						int _m169 = mark();
						synPredMatched169 = true;
						inputState.guessing++;
						try 
						{
							{
								{
									switch ( LA(1) )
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
						}
						catch (antlr.RecognitionException )
						{
							synPredMatched169 = false;
						}
						rewind(_m169);
						inputState.guessing--;
					}
					if ( synPredMatched169 )
					{
						// parseFunction reads the whole call, keyword included, since the trial's
						// rewind put the keyword back.
						parseFunction();
						if (0 == inputState.guessing)
						{
							see_AST = returnAST;
						}
						if (0 == inputState.guessing)
						{
							bracketedSubclause_AST = currentAST.root;
							bracketedSubclause_AST = astFactory.make(new antlr.ASTArray(2).add(astFactory.create(Expression, "Expression")).add(see_AST));
							currentAST.root = bracketedSubclause_AST;
							if ( (null != bracketedSubclause_AST) && (null != bracketedSubclause_AST.getFirstChild()) )
								currentAST.child = bracketedSubclause_AST.getFirstChild();
							else
								currentAST.child = bracketedSubclause_AST;
							currentAST.advanceChildToEnd();
						}
					}
					else if ((LA(1) == LPAREN) && (tokenSet_220_.member(LA(2))))
					{
						l_AST = LT(1);
						l_AST_1 = astFactory.create(l_AST);
						match(LPAREN);
						subquerySubclause();
						if (0 == inputState.guessing)
						{
							fq_AST = returnAST;
						}
						r_AST = LT(1);
						r_AST_1 = astFactory.create(r_AST);
						match(RPAREN);
						{
							// An optional DOT with a column or function name may follow the
							// closing parenthesis; otherwise the next token must be in
							// tokenSet_218_.
							if ((LA(1) == DOT))
							{
								{
									period_AST = LT(1);
									period_AST_1 = astFactory.create(period_AST);
									match(DOT);
									columnNameOrNormalFunction();
									if (0 == inputState.guessing)
									{
										column_AST = returnAST;
									}
								}
							}
							else if ((tokenSet_218_.member(LA(1))))
							{
							}
							else
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						if (0 == inputState.guessing)
						{
							bracketedSubclause_AST = currentAST.root;

              // With m_ObjectsOnly set the rule returns here and skips the final assignment, so
              // returnAST keeps whatever the last nested rule left in it and currentAST is left
              // unchanged.
              if(m_ObjectsOnly)
              {
                return;
              }

              // Without a DOT suffix the subquery's tree is the result, with only its span
              // adjusted below.
              bracketedSubclause_AST = fq_AST;

              if(period_AST_1!=null)
              {
                // The subquery's own root is dropped: only its first child is kept and becomes the
                // left side of the DOT node.
                antlr.collections.AST fqchild = bracketedSubclause_AST.getFirstChild();

                // Builds Expression(DOT(inner, column)), so '(...).name' becomes a member access
                // on the inner expression.
                bracketedSubclause_AST = (antlr.collections.AST) astFactory.make(new antlr.ASTArray(2).add(astFactory.create(Expression,"Expression")).add(astFactory.make(new antlr.ASTArray(3).add(period_AST_1).add(fqchild).add(column_AST))));
              }
              else
              {
                // bracketed select EXISTS()
                // move the braces our to our structure here
                Element et = (Element)bracketedSubclause_AST.getFirstChild();
							  if (et != null)
							  {
								  int treeStart;

								  // Both the first child and the subquery root get their source
								  // span widened from the left parenthesis's start to the right
								  // parenthesis's end, so the parentheses fall inside the span.
								  Element rt = (Element) bracketedSubclause_AST;
								  et.TreeStart = treeStart = ((Element)l_AST_1).TreeStart;
								  rt.TreeStart = treeStart;

								  // treeStart is reused here to carry the end position.
								  et.TreeEnd = treeStart = ((Element)r_AST_1).TreeEnd;
								  rt.TreeEnd = treeStart;
							  }
              }

			        currentAST.root = bracketedSubclause_AST;
							if ( (null != bracketedSubclause_AST) && (null != bracketedSubclause_AST.getFirstChild()) )
								currentAST.child = bracketedSubclause_AST.getFirstChild();
							else
								currentAST.child = bracketedSubclause_AST;
							currentAST.advanceChildToEnd();
						}
					}
					else if ((tokenSet_221_.member(LA(1))) && (tokenSet_222_.member(LA(2))))
					{
						atomicExpression();
						if (0 == inputState.guessing)
						{
							an_AST = returnAST;
						}
						if (0 == inputState.guessing)
						{
							bracketedSubclause_AST = currentAST.root;
							
							// The atomic form also gets the Expression wrapper, so every branch
							// except the subquery returns an Expression-rooted tree.
							bracketedSubclause_AST = astFactory.make(new antlr.ASTArray(2).add(astFactory.create(Expression, "Expression")).add(an_AST));
							
							currentAST.root = bracketedSubclause_AST;
							if ( (null != bracketedSubclause_AST) && (null != bracketedSubclause_AST.getFirstChild()) )
								currentAST.child = bracketedSubclause_AST.getFirstChild();
							else
								currentAST.child = bracketedSubclause_AST;
							currentAST.advanceChildToEnd();
						}
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
			}
			catch (PartialASTException)
			{
				throw;
			}
			catch (antlr.RecognitionException ex)
			{
				if (0 == inputState.guessing)
				{
					RecoverExpression();
					// Pieces from every branch are passed; those of branches not taken are still
					// null.
					PartialAST(ex, null, dee_AST, l_AST_1, fq_AST, r_AST_1, an_AST, returnAST);
				}
				else
				{
					throw;
				}
			}
			returnAST = bracketedSubclause_AST;
		}
		
		/// <summary>
		/// Parses CAST or COALESCE, bare or wrapped in any number of parentheses. The parentheses
		/// produce no node of their own: the inner node is returned with its TreeStart and TreeEnd
		/// stretched to cover them, so '((CAST(x AS int)))' yields the CAST tree spanning from the
		/// first to the last parenthesis.
		/// </summary>
		public void functionWithDotExpressionBrackets()
		{
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST functionWithDotExpressionBrackets_AST = null;
			antlr.IToken l_AST = null;
			antlr.collections.AST l_AST_1 = null;
			antlr.collections.AST inner_AST = null;
			antlr.collections.AST cast_AST = null;
			antlr.collections.AST coalesce_AST = null;
			
			switch ( LA(1) )
			{
			case LPAREN:
				{
					l_AST = LT(1);
					l_AST_1 = (antlr.collections.AST) astFactory.create(l_AST);
					match(LPAREN);
					// Recursion handles the nesting depth; each level widens the span it receives
					// from the level below.
					functionWithDotExpressionBrackets();
					if (0 == inputState.guessing)
					{
						inner_AST = returnAST;
					}
					antlr.IToken tmp68_AST = null;
					tmp68_AST = LT(1);
					antlr.collections.AST tmp68_AST_tr = null;
					tmp68_AST_tr = astFactory.create(tmp68_AST);
					match(RPAREN);
					if (0 == inputState.guessing)
					{
						functionWithDotExpressionBrackets_AST = currentAST.root;
						// Returning here skips the final assignment, so returnAST keeps what the
						// recursive call left there.
						if(m_ObjectsOnly)
						{
							return;
						}
						// The cast requires the inner node to be an Element; any other node type
						// would raise InvalidCastException.
						Element et = (Element) inner_AST;
						et.TreeStart = ((Element)l_AST_1).TreeStart;
						et.TreeEnd = ((Element)tmp68_AST_tr).TreeEnd;
						functionWithDotExpressionBrackets_AST = et;
						currentAST.root = functionWithDotExpressionBrackets_AST;
						if ( (null != functionWithDotExpressionBrackets_AST) && (null != functionWithDotExpressionBrackets_AST.getFirstChild()) )
							currentAST.child = functionWithDotExpressionBrackets_AST.getFirstChild();
						else
							currentAST.child = functionWithDotExpressionBrackets_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
			// Both CAST token kinds go to castFunction, whose tree is returned as is.
			case CAST:
			case CAST_FUNC:
			{
				castFunction();
				if (0 == inputState.guessing)
				{
					cast_AST = returnAST;
				}
				if (0 == inputState.guessing)
				{
					functionWithDotExpressionBrackets_AST = currentAST.root;
					functionWithDotExpressionBrackets_AST = cast_AST;
					currentAST.root = functionWithDotExpressionBrackets_AST;
					if ( (null != functionWithDotExpressionBrackets_AST) && (null != functionWithDotExpressionBrackets_AST.getFirstChild()) )
						currentAST.child = functionWithDotExpressionBrackets_AST.getFirstChild();
					else
						currentAST.child = functionWithDotExpressionBrackets_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			// COALESCE goes to coalesceFunction, and its tree is returned unchanged.
			case COALESCE:
			{
				coalesceFunction();
				if (0 == inputState.guessing)
				{
					coalesce_AST = returnAST;
				}
				if (0 == inputState.guessing)
				{
					functionWithDotExpressionBrackets_AST = currentAST.root;
					functionWithDotExpressionBrackets_AST = coalesce_AST;
					currentAST.root = functionWithDotExpressionBrackets_AST;
					if ( (null != functionWithDotExpressionBrackets_AST) && (null != functionWithDotExpressionBrackets_AST.getFirstChild()) )
						currentAST.child = functionWithDotExpressionBrackets_AST.getFirstChild();
					else
						currentAST.child = functionWithDotExpressionBrackets_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				// Any other first token fails, which also makes the guess in bracketedSubclause
				// fail.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			returnAST = functionWithDotExpressionBrackets_AST;
		}

  }
}
