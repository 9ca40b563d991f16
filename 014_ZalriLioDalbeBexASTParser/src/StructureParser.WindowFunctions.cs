/*
 * Parses the SQL function-call forms that need special syntax: LAG/LEAD, IIF, PERCENTILE_DISC/CONT
 * and their approximate variants, STRING_AGG, CASE, CONVERT/TRY_CONVERT and the parameterless
 * built-ins. It also parses the OVER clause with its PARTITION BY, ORDER BY and ROWS/RANGE frame
 * parts. Each rule reads lookahead with LA/LT, consumes tokens with match, calls the other rules
 * for nested parts and hands its subtree back through the shared returnAST field, so a caller must
 * read returnAST right after each call, before the next rule overwrites it. Trees are built only
 * while inputState.guessing is zero, which lets a syntactic predicate scan ahead and rewind
 * without creating nodes. Rules that wrap their parts under a new root use astFactory.make, while
 * list and frame rules chain tokens into a local ASTPair and return its root.
 */
using antlr;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Logging;
namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Parses LAG or LEAD, its parameters, an optional IGNORE/RESPECT NULLS part and a required
		/// OVER clause. It returns a LagOrLeadFunction node, built from that type and the keyword
		/// token, whose children are the parameters, the nulls option when present, and the OVER
		/// subtree.
		/// </summary>
		public void lagOrLeadFunction() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST lagOrLeadFunction_AST = null;
			antlr.IToken  lag = null;
			antlr.collections.AST lag_AST = null;
			antlr.IToken  lead = null;
			antlr.collections.AST lead_AST = null;
			antlr.collections.AST functionParameters_AST = null;
			antlr.collections.AST ignoreOrRespectNulls_AST = null;
			antlr.collections.AST overClause_AST = null;
			
			// Only one of lag_AST and lead_AST is set by this switch, so the ?? further down
			// always picks the keyword that was read; any other token ends parsing with
			// NoViableAltException.
			switch ( LA(1) )
			{
			case LAG:
			{
				lag = LT(1);
				lag_AST = astFactory.create(lag);
				match(LAG);
				break;
			}
			case LEAD:
			{
				lead = LT(1);
				lead_AST = astFactory.create(lead);
				match(LEAD);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			// returnAST is copied only when not guessing; during a predicate the rule just
			// consumes tokens and the local stays null.
			functionParameters();
			if (0 == inputState.guessing)
			{
				functionParameters_AST = (antlr.collections.AST)returnAST;
			}
			{
				// Lookahead OVER means the nulls option is absent and ignoreOrRespectNulls_AST
				// stays null, which make leaves out of the children. Any token other than IGNORE,
				// RESPECT or OVER is an error, because OVER is mandatory for these functions.
				switch ( LA(1) )
				{
				case IGNORE:
				case RESPECT:
				{
					ignoreOrRespectNulls();
					if (0 == inputState.guessing)
					{
						ignoreOrRespectNulls_AST = (antlr.collections.AST)returnAST;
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
			}
			astFactory.create(LT(1));
			// OVER is consumed here, so overClause parses only what follows it: a window name or a
			// parenthesised specification.
			match(OVER);
			overClause();
			if (0 == inputState.guessing)
			{
				overClause_AST = (antlr.collections.AST)returnAST;
			}
			if ( 0==inputState.guessing )
			{
				// currentAST.root is read and at once replaced by the new tree. child is then set
				// to the first child and advanced to the last sibling, so the pair stays
				// consistent with the ANTLR convention that later additions append after the
				// existing children.
				lagOrLeadFunction_AST = currentAST.root;
				Element firstToken = (Element) lag_AST ?? (Element) lead_AST;
				lagOrLeadFunction_AST = astFactory.make( NodeByCombiningTokens(LagOrLeadFunction, firstToken), functionParameters_AST, ignoreOrRespectNulls_AST, overClause_AST);
				currentAST.root = lagOrLeadFunction_AST;
				currentAST.child = lagOrLeadFunction_AST!=null &&lagOrLeadFunction_AST.getFirstChild()!=null ?
					lagOrLeadFunction_AST.getFirstChild() : lagOrLeadFunction_AST;
				currentAST.advanceChildToEnd();
			}
			// While guessing, lagOrLeadFunction_AST is never assigned, so a caller inside a
			// predicate gets null back.
			returnAST = lagOrLeadFunction_AST;
		}
		
		/// <summary>
		/// Parses IIF(condition, whenTrue, whenFalse). The condition goes through searchCondition
		/// and both branches go through expression. The IifFunction node keeps the three operands
		/// first and the IIF keyword and the two parenthesis tokens after them, so consumers can
		/// find the operands by position.
		/// </summary>
		public void iifFunction() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST iifFunction_AST = null;
			antlr.IToken  iif = null;
			antlr.collections.AST iif_AST = null;
			antlr.IToken  lp = null;
			antlr.collections.AST lp_AST = null;
			antlr.collections.AST conditionExp_AST = null;
			antlr.collections.AST trueExp_AST = null;
			antlr.collections.AST falseExp_AST = null;
			antlr.IToken  rp = null;
			antlr.collections.AST rp_AST = null;
			
			iif = LT(1);
			iif_AST = astFactory.create(iif);
			match(IIF);
			lp = LT(1);
			lp_AST = astFactory.create(lp);
			match(LPAREN);
			// The first argument must parse as a search condition, so IIF(1, 2, 3) fails here
			// while IIF(a > 1, 2, 3) passes.
			searchCondition();
			if (0 == inputState.guessing)
			{
				conditionExp_AST = (antlr.collections.AST)returnAST;
			}
			astFactory.create(LT(1));
			match(COMMA);
			expression();
			if (0 == inputState.guessing)
			{
				trueExp_AST = (antlr.collections.AST)returnAST;
			}
			astFactory.create(LT(1));
			match(COMMA);
			expression();
			if (0 == inputState.guessing)
			{
				falseExp_AST = (antlr.collections.AST)returnAST;
			}
			rp = LT(1);
			rp_AST = astFactory.create(rp);
			match(RPAREN);
			if ( 0==inputState.guessing )
			{
				iifFunction_AST = currentAST.root;
				// For IIF(a > 1, 'x', 'y') the children come out in this order: the a > 1 subtree,
				// 'x', 'y', IIF, '(' and ')'.
				iifFunction_AST = astFactory.make( (antlr.collections.AST)astFactory.create(IifFunction,"IifFunction"), conditionExp_AST, trueExp_AST, falseExp_AST, iif_AST, lp_AST, rp_AST);
				currentAST.root = iifFunction_AST;
				currentAST.child = iifFunction_AST!=null &&iifFunction_AST.getFirstChild()!=null ?
					iifFunction_AST.getFirstChild() : iifFunction_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = iifFunction_AST;
		}
		
		/// <summary>
		/// Parses PERCENTILE_DISC or PERCENTILE_CONT with parameters, a WITHIN GROUP clause and a
		/// mandatory OVER clause. Unlike lagOrLeadFunction, the keyword is kept as the first child
		/// of a fresh PercentileFunction node rather than combined into the root, so the children
		/// run keyword, parameters, within-group clause, over clause.
		/// </summary>
		public void percentileFunction() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST percentileFunction_AST = null;
			antlr.IToken  percentileDisc = null;
			antlr.collections.AST percentileDisc_AST = null;
			antlr.IToken  percentileCont = null;
			antlr.collections.AST percentileCont_AST = null;
			antlr.collections.AST functionParameters_AST = null;
			antlr.collections.AST withinGroupClause_AST = null;
			antlr.collections.AST overClause_AST = null;
			
			switch ( LA(1) )
			{
			case PERCENTILE_DISC:
			{
				percentileDisc = LT(1);
				percentileDisc_AST = astFactory.create(percentileDisc);
				match(PERCENTILE_DISC);
				break;
			}
			case PERCENTILE_CONT:
			{
				percentileCont = LT(1);
				percentileCont_AST = astFactory.create(percentileCont);
				match(PERCENTILE_CONT);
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
				functionParameters_AST = (antlr.collections.AST)returnAST;
			}
			// withinGroupClause is called without any lookahead test, so WITHIN GROUP is required
			// in this form, and a missing clause makes that rule fail.
			withinGroupClause();
			if (0 == inputState.guessing)
			{
				withinGroupClause_AST = (antlr.collections.AST)returnAST;
			}
			astFactory.create(LT(1));
			match(OVER);
			overClause();
			if (0 == inputState.guessing)
			{
				overClause_AST = (antlr.collections.AST)returnAST;
			}
			if ( 0==inputState.guessing )
			{
				percentileFunction_AST = currentAST.root;
				// Exactly one of the two keyword nodes was set by the switch above, and the ??
				// picks it.
				Element firstToken = (Element) percentileDisc_AST ?? (Element) percentileCont_AST;
				percentileFunction_AST = astFactory.make( (antlr.collections.AST)astFactory.create(PercentileFunction,"PercentileFunction"), firstToken, functionParameters_AST, withinGroupClause_AST, overClause_AST);
				currentAST.root = percentileFunction_AST;
				currentAST.child = percentileFunction_AST!=null &&percentileFunction_AST.getFirstChild()!=null ?
					percentileFunction_AST.getFirstChild() : percentileFunction_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = percentileFunction_AST;
		}
		
		/// <summary>
		/// Parses APPROX_PERCENTILE_DISC or APPROX_PERCENTILE_CONT the same way as
		/// percentileFunction, except that no OVER clause is read. The ApproxPercentileFunction
		/// node therefore has only the keyword, the parameters and the within-group clause as
		/// children.
		/// </summary>
		public void approxPercentileFunction() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST approxPercentileFunction_AST = null;
			antlr.IToken  approxPercentileDisc = null;
			antlr.collections.AST approxPercentileDisc_AST = null;
			antlr.IToken  approxPercentileCont = null;
			antlr.collections.AST approxPercentileCont_AST = null;
			antlr.collections.AST functionParameters_AST = null;
			antlr.collections.AST withinGroupClause_AST = null;
			
			switch ( LA(1) )
			{
			case APPROX_PERCENTILE_DISC:
			{
				approxPercentileDisc = LT(1);
				approxPercentileDisc_AST = astFactory.create(approxPercentileDisc);
				match(APPROX_PERCENTILE_DISC);
				break;
			}
			case APPROX_PERCENTILE_CONT:
			{
				approxPercentileCont = LT(1);
				approxPercentileCont_AST = astFactory.create(approxPercentileCont);
				match(APPROX_PERCENTILE_CONT);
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
				functionParameters_AST = (antlr.collections.AST)returnAST;
			}
			// As in percentileFunction, WITHIN GROUP is required here because the call is made
			// without a lookahead check.
			withinGroupClause();
			if (0 == inputState.guessing)
			{
				withinGroupClause_AST = (antlr.collections.AST)returnAST;
			}
			if ( 0==inputState.guessing )
			{
				approxPercentileFunction_AST = currentAST.root;
				Element firstToken = (Element) approxPercentileDisc_AST ?? (Element) approxPercentileCont_AST;
				approxPercentileFunction_AST = astFactory.make( (antlr.collections.AST)astFactory.create(ApproxPercentileFunction,"ApproxPercentileFunction"), firstToken, functionParameters_AST, withinGroupClause_AST);
				currentAST.root = approxPercentileFunction_AST;
				currentAST.child = approxPercentileFunction_AST!=null &&approxPercentileFunction_AST.getFirstChild()!=null ?
					approxPercentileFunction_AST.getFirstChild() : approxPercentileFunction_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = approxPercentileFunction_AST;
		}
		
		/// <summary>
		/// Parses STRING_AGG with its parameters and an optional WITHIN GROUP clause, and builds a
		/// StringAggFunction node with the keyword, the parameters and, when present, the clause as
		/// children. The clause is chosen by a syntactic predicate. When the clause is absent, the
		/// next two tokens must belong to tokenSet_218_ and tokenSet_195_, or parsing stops with
		/// NoViableAltException.
		/// </summary>
		public void stringAggFunction() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST stringAggFunction_AST = null;
			antlr.IToken  stringAgg = null;
			antlr.collections.AST stringAgg_AST = null;
			antlr.collections.AST functionParameters_AST = null;
			antlr.collections.AST withinGroupClause_AST = null;
			
			stringAgg = LT(1);
			stringAgg_AST = astFactory.create(stringAgg);
			match(STRING_AGG);
			functionParameters();
			if (0 == inputState.guessing)
			{
				functionParameters_AST = (antlr.collections.AST)returnAST;
			}
			bool synPredMatched111 = false;
			// The predicate runs only when the next two tokens are WITHIN and GROUP. It marks the
			// input, raises inputState.guessing so that no AST is built, tries to match both
			// tokens, and rewinds to the mark whether the match succeeds or not.
			if (((LA(1) == WITHIN) && (LA(2) == GROUP)))
			{
				int _m111 = mark();
				synPredMatched111 = true;
				inputState.guessing++;
				try {
					{
						match(WITHIN);
						match(GROUP);
					}
				}
				catch (antlr.RecognitionException)
				{
					// A RecognitionException during the trial only means this alternative does not
					// apply, so it is swallowed and the flag is cleared.
					synPredMatched111 = false;
				}
				rewind(_m111);
				// guessing is lowered after the rewind so that an enclosing predicate, which may
				// already have it above zero, keeps its own level.
				inputState.guessing--;
			}
			if ( synPredMatched111 )
			{
				// The rewind left the input at WITHIN, so withinGroupClause now parses the clause
				// for real and builds its tree.
				withinGroupClause();
				if (0 == inputState.guessing)
				{
					withinGroupClause_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if ((tokenSet_218_.member(LA(1))) && (tokenSet_195_.member(LA(2))))
			{
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			if ( 0==inputState.guessing )
			{
				stringAggFunction_AST = currentAST.root;
				// Without the clause, withinGroupClause_AST stays null, and the node then has just
				// the keyword and the parameters as children.
				stringAggFunction_AST = astFactory.make( (antlr.collections.AST)astFactory.create(StringAggFunction,"StringAggFunction"), stringAgg_AST, functionParameters_AST, withinGroupClause_AST);
				currentAST.root = stringAggFunction_AST;
				currentAST.child = stringAggFunction_AST!=null &&stringAggFunction_AST.getFirstChild()!=null ?
					stringAggFunction_AST.getFirstChild() : stringAggFunction_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = stringAggFunction_AST;
		}
		
		/// <summary>
		/// Parses what follows OVER. This is either an identifier naming a window, or parentheses
		/// around optional PARTITION BY, ORDER BY and ROWS/RANGE parts in that fixed order. The
		/// result is an OverClause node that holds the name as its single child, or the partition
		/// and order subtrees as its children.
		/// </summary>
		public void overClause() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST overClause_AST = null;
			antlr.collections.AST overId_AST = null;
			antlr.IToken  lp = null;
			antlr.collections.AST lp_AST = null;
			antlr.collections.AST clause1_AST = null;
			antlr.collections.AST clause2_AST = null;
			antlr.IToken  rp = null;
			antlr.collections.AST rp_AST = null;
			
			// tokenSet_2_ is tested before LPAREN, so any token in that set sends the input down
			// the named-window branch.
			if ((tokenSet_2_.member(LA(1))))
			{
				identifier();
				if (0 == inputState.guessing)
				{
					overId_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if ((LA(1) == LPAREN)) {
				lp = LT(1);
				lp_AST = astFactory.create(lp);
				match(LPAREN);
				{
					// Each of the three switches treats as absent exactly the tokens that may
					// start a later part or close the list. For OVER (ORDER BY x), the first
					// switch skips on ORDER, the second parses the ORDER BY clause and the third
					// skips on RPAREN. A part out of order, such as PARTITION after ORDER, reaches
					// a default branch and throws.
					switch ( LA(1) )
					{
					case PARTITION:
					{
						partitionClause();
						if (0 == inputState.guessing)
						{
							clause1_AST = (antlr.collections.AST)returnAST;
						}
						break;
					}
					case RPAREN:
					case ORDER:
					case ROWS:
					case RANGE:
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
					case ORDER:
					{
						orderClause();
						if (0 == inputState.guessing)
						{
							clause2_AST = (antlr.collections.AST)returnAST;
						}
						break;
					}
					case RPAREN:
					case ROWS:
					case RANGE:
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
					case ROWS:
					case RANGE:
					{
						rowOrRangeClause();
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
				}
				// OVER () passes all three switches without a part, and yields an OverClause with
				// no children whose span still covers both parentheses.
				rp = LT(1);
				rp_AST = astFactory.create(rp);
				match(RPAREN);
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			if ( 0==inputState.guessing )
			{
				overClause_AST = currentAST.root;
				
				// if there was no clause, there is no need to construct this node
				if (overId_AST != null)
				overClause_AST = (antlr.collections.AST)astFactory.make( (antlr.collections.AST)astFactory.create(OverClause,"OverClause"), overId_AST);
				else
				{
					// in objects-only mode - don't construct this node
					if(m_ObjectsOnly)
					{
						return;
					}
				
					// make leaves out whichever of the partition and order subtrees is null.
					// TreeStart and TreeEnd are then copied from the parentheses, so the node's
					// span covers the whole parenthesised text rather than only its children.
					overClause_AST = astFactory.make( (antlr.collections.AST)astFactory.create(OverClause,"OverClause"), clause1_AST, clause2_AST);
					((Element)overClause_AST).TreeStart = ((Element)lp_AST).TreeStart;
					((Element)overClause_AST).TreeEnd = ((Element)rp_AST).TreeEnd;
				}
				currentAST.root = overClause_AST;
				currentAST.child = overClause_AST!=null &&overClause_AST.getFirstChild()!=null ?
					overClause_AST.getFirstChild() : overClause_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = overClause_AST;
		}
		
		/// <summary>
		/// Parses a simple CASE (an input expression followed by WHEN value THEN ... entries) or a
		/// searched CASE (WHEN condition THEN ... entries), then an optional ELSE and END. Both
		/// forms build a Whens node around the when list, an else part and a CaseEnd node. The
		/// simple form puts an InputExpression node first and is rooted on CaseFunctionSimple, and
		/// the searched form is rooted on CaseFunctionSearched.
		/// </summary>
		public void caseFunction() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST caseFunction_AST = null;
			antlr.collections.AST case_AST = null;
			antlr.collections.AST inputExp_AST = null;
			antlr.collections.AST whenListEx_AST = null;
			antlr.collections.AST whenListSc_AST = null;
			antlr.collections.AST elsePart_AST = null;
			antlr.collections.AST end_AST = null;
			
			case_AST = astFactory.create(LT(1));
			match(CASE);
			{
				// The token after CASE fixes the form: tokenSet_40_ is tested first and selects
				// the simple form, WHEN selects the searched form, and anything else throws.
				if ((tokenSet_40_.member(LA(1))))
				{
					expression();
					if (0 == inputState.guessing)
					{
						inputExp_AST = (antlr.collections.AST)returnAST;
					}
					caseWhenListEx();
					if (0 == inputState.guessing)
					{
						whenListEx_AST = (antlr.collections.AST)returnAST;
					}
				}
				else if ((LA(1) == WHEN))
				{
					caseWhenListSc();
					if (0 == inputState.guessing)
					{
						whenListSc_AST = (antlr.collections.AST)returnAST;
					}
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			{
				// Only ELSE or END may follow the when list; any other token means the CASE is
				// malformed.
				switch ( LA(1) )
				{
				case ELSE:
				{
					caseElsePart();
					if (0 == inputState.guessing)
					{
						elsePart_AST = (antlr.collections.AST)returnAST;
					}
					break;
				}
				case END:
				{
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			end_AST = astFactory.create(LT(1));
			match(END);
			if ( 0==inputState.guessing )
			{
				caseFunction_AST = currentAST.root;
				
				// An absent ELSE still gets an empty CaseElsePart node, so in both forms the else
				// slot always sits directly before the end node.
				if(elsePart_AST == null)
				{
					elsePart_AST = astFactory.create(CaseElsePart,"CaseElsePart");
				}
				if(inputExp_AST != null)
				{
					// For CASE x WHEN 1 THEN 'a' END the result is CaseFunctionSimple with the
					// children InputExpression(x), Whens(the when entries), an empty CaseElsePart
					// and CaseEnd; make attaches the whole sibling chain of when entries under
					// Whens.
					caseFunction_AST = (antlr.collections.AST) astFactory.make(
						NodeByCombiningTokens(CaseFunctionSimple, case_AST),
						(antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(CaseInputExpression,"InputExpression"), inputExp_AST),
						(antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(CaseWhens,"Whens"), whenListEx_AST),
						(antlr.collections.AST) elsePart_AST, NodeByCombiningTokens(CaseEnd, end_AST));
				}
				else
				{
					// For CASE WHEN a > 1 THEN 'a' ELSE 'b' END the result is CaseFunctionSearched
					// with the children Whens(the when entries), the parsed else part and CaseEnd.
					caseFunction_AST = (antlr.collections.AST) astFactory.make(
						NodeByCombiningTokens(CaseFunctionSearched, case_AST),
						(antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(CaseWhens,"Whens"), whenListSc_AST),
						(antlr.collections.AST) elsePart_AST, NodeByCombiningTokens(CaseEnd, end_AST));
				}
				currentAST.root = caseFunction_AST;
				currentAST.child = caseFunction_AST!=null &&caseFunction_AST.getFirstChild()!=null ?
					caseFunction_AST.getFirstChild() : caseFunction_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = caseFunction_AST;
		}
		
		/// <summary>
		/// Parses CONVERT or TRY_CONVERT(dataType, expression[, third expression]). The result is a
		/// node built from ConvertFunction and the keyword, whose children are the data type, the
		/// expression and, if present, the third argument in resultType_AST. The opening
		/// parenthesis and the commas are matched without building nodes, and the closing
		/// parenthesis supplies TreeEnd so the node's span reaches it.
		/// </summary>
		public void convertFunction() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST convertFunction_AST = null;
			antlr.IToken  convert = null;
			antlr.collections.AST convert_AST = null;
			antlr.IToken  tryConvert = null;
			antlr.collections.AST tryConvert_AST = null;
			antlr.collections.AST dataType_AST = null;
			antlr.collections.AST expression1_AST = null;
			antlr.collections.AST resultType_AST = null;
			
			switch ( LA(1) )
			{
			case CONVERT:
			{
				convert = LT(1);
				convert_AST = astFactory.create(convert);
				match(CONVERT);
				break;
			}
			case TRYCONVERT:
			{
				tryConvert = LT(1);
				tryConvert_AST = astFactory.create(tryConvert);
				match(TRYCONVERT);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			// The data type is read before the expression, the reverse of CAST-style syntax, so
			// CONVERT(int, x) puts int first among the children.
			match(LPAREN);
			dataType();
			if (0 == inputState.guessing)
			{
				dataType_AST = (antlr.collections.AST)returnAST;
			}
			match(COMMA);
			expression();
			if (0 == inputState.guessing)
			{
				expression1_AST = (antlr.collections.AST)returnAST;
			}
			{
				// A second comma introduces a third argument; RPAREN means there is none, which
				// leaves resultType_AST null so make drops it.
				switch ( LA(1) )
				{
				case COMMA:
				{
					match(COMMA);
					expression();
					if (0 == inputState.guessing)
					{
						resultType_AST = (antlr.collections.AST)returnAST;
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
			}
			antlr.collections.AST rp_AST = null;
			rp_AST = astFactory.create(LT(1));
			match(RPAREN);
			if ( 0==inputState.guessing )
			{
				convertFunction_AST = currentAST.root;
				// Exactly one of convert_AST and tryConvert_AST was set by the first switch; the
				// other is null.
				antlr.collections.AST nodeForPairing = convert_AST != null ? (antlr.collections.AST)convert_AST : (antlr.collections.AST)tryConvert_AST;
				convertFunction_AST = (antlr.collections.AST)astFactory.make( NodeByCombiningTokens(ConvertFunction, nodeForPairing), dataType_AST, expression1_AST, resultType_AST);
				
				// in objects-only mode, don't construct these nodes
				if(m_ObjectsOnly)
				{
					return;
				}
				((Element)convertFunction_AST).TreeEnd = ((Element)rp_AST).TreeEnd;
				currentAST.root = convertFunction_AST;
				currentAST.child = convertFunction_AST!=null &&convertFunction_AST.getFirstChild()!=null ?
					convertFunction_AST.getFirstChild() : convertFunction_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = convertFunction_AST;
		}
		
		/// <summary>
		/// Parses CURRENT_TIMESTAMP, CURRENT_USER, SESSION_USER, SYSTEM_USER and USER, which are
		/// written without parentheses. Each one becomes a Function node with text NoParamFunction,
		/// an ObjectName child that holds the keyword, and an empty Parameters child. The five
		/// cases differ only in the token they match.
		/// </summary>
		public void noParamFunction() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST noParamFunction_AST = null;
			antlr.collections.AST currentTimestamp_AST = null;
			antlr.collections.AST currentUser_AST = null;
			antlr.collections.AST sessionUser_AST = null;
			antlr.collections.AST systemUser_AST = null;
			antlr.collections.AST user_AST = null;
			
			switch ( LA(1) )
			{
			case CURRENT_TIMESTAMP:
			{
				currentTimestamp_AST = astFactory.create(LT(1));
				match(CURRENT_TIMESTAMP);
				if ( 0==inputState.guessing )
				{
					noParamFunction_AST = currentAST.root;
					noParamFunction_AST = (antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(Function,"NoParamFunction"),
						(antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(ObjectName), currentTimestamp_AST),
						(antlr.collections.AST) astFactory.create(Parameters));
					currentAST.root = noParamFunction_AST;
					currentAST.child = noParamFunction_AST!=null &&noParamFunction_AST.getFirstChild()!=null ?
						noParamFunction_AST.getFirstChild() : noParamFunction_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case CURRENT_USER:
			{
				currentUser_AST = astFactory.create(LT(1));
				match(CURRENT_USER);
				if ( 0==inputState.guessing )
				{
					noParamFunction_AST = currentAST.root;
					noParamFunction_AST = (antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(Function,"NoParamFunction"),
						(antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(ObjectName), currentUser_AST),
						(antlr.collections.AST) astFactory.create(Parameters));
					currentAST.root = noParamFunction_AST;
					currentAST.child = noParamFunction_AST!=null &&noParamFunction_AST.getFirstChild()!=null ?
						noParamFunction_AST.getFirstChild() : noParamFunction_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SESSION_USER:
			{
				sessionUser_AST = astFactory.create(LT(1));
				match(SESSION_USER);
				if ( 0==inputState.guessing )
				{
					noParamFunction_AST = currentAST.root;
					noParamFunction_AST = (antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(Function,"NoParamFunction"),
						(antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(ObjectName), sessionUser_AST),
						(antlr.collections.AST) astFactory.create(Parameters));
					currentAST.root = noParamFunction_AST;
					currentAST.child = noParamFunction_AST!=null &&noParamFunction_AST.getFirstChild()!=null ?
						noParamFunction_AST.getFirstChild() : noParamFunction_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SYSTEM_USER:
			{
				systemUser_AST = astFactory.create(LT(1));
				match(SYSTEM_USER);
				if ( 0==inputState.guessing )
				{
					noParamFunction_AST = currentAST.root;
					// For example, SYSTEM_USER becomes Function(ObjectName(SYSTEM_USER),
					// Parameters), the same shape that the other four keywords produce.
					noParamFunction_AST = (antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(Function,"NoParamFunction"),
						(antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(ObjectName), systemUser_AST),
						(antlr.collections.AST) astFactory.create(Parameters));
					currentAST.root = noParamFunction_AST;
					currentAST.child = noParamFunction_AST!=null &&noParamFunction_AST.getFirstChild()!=null ?
						noParamFunction_AST.getFirstChild() : noParamFunction_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case USER:
			{
				user_AST = astFactory.create(LT(1));
				match(USER);
				if ( 0==inputState.guessing )
				{
					noParamFunction_AST = currentAST.root;
					noParamFunction_AST = (antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(Function,"NoParamFunction"),
						(antlr.collections.AST) astFactory.make(
						(antlr.collections.AST) astFactory.create(ObjectName), user_AST),
						(antlr.collections.AST) astFactory.create(Parameters));
					currentAST.root = noParamFunction_AST;
					currentAST.child = noParamFunction_AST!=null &&noParamFunction_AST.getFirstChild()!=null ?
						noParamFunction_AST.getFirstChild() : noParamFunction_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = noParamFunction_AST;
		}
		
		/// <summary>
		/// Parses PARTITION BY followed by one or more comma-separated expressions. The two
		/// keywords are combined into a PartitionBy node, and the whole expression chain returned
		/// by partitionExpressionList becomes its children.
		/// </summary>
		public void partitionClause() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST partitionClause_AST = null;
			antlr.collections.AST partition_AST = null;
			antlr.collections.AST by_AST = null;
			antlr.collections.AST exprlist_AST = null;
			
			partition_AST = astFactory.create(LT(1));
			match(PARTITION);
			by_AST = astFactory.create(LT(1));
			match(BY);
			partitionExpressionList();
			if (0 == inputState.guessing)
			{
				exprlist_AST = (antlr.collections.AST)returnAST;
			}
			if ( 0==inputState.guessing )
			{
				partitionClause_AST = currentAST.root;
				partitionClause_AST = (antlr.collections.AST) astFactory.make(
					NodeByCombiningTokens(PartitionBy, partition_AST, by_AST), exprlist_AST);
				currentAST.root = partitionClause_AST;
				currentAST.child = partitionClause_AST!=null &&partitionClause_AST.getFirstChild()!=null ?
					partitionClause_AST.getFirstChild() : partitionClause_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = partitionClause_AST;
		}
		
		/// <summary>
		/// Parses ORDER BY followed by one or more order elements. The two keywords are combined
		/// into a node of the token type ORDER itself, and the OrderBy element chain from
		/// orderClauseList becomes its children.
		/// </summary>
		public void orderClause() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST orderClause_AST = null;
			antlr.collections.AST order_AST = null;
			antlr.collections.AST by_AST = null;
			antlr.collections.AST elems_AST = null;
			
			order_AST = astFactory.create(LT(1));
			match(ORDER);
			by_AST = astFactory.create(LT(1));
			match(BY);
			orderClauseList();
			if (0 == inputState.guessing)
			{
				elems_AST = (antlr.collections.AST)returnAST;
			}
			if ( 0==inputState.guessing )
			{
				orderClause_AST = currentAST.root;
				int type = ORDER;
				orderClause_AST = (antlr.collections.AST) astFactory.make(
					NodeByCombiningTokens(type, order_AST, by_AST), elems_AST);
				currentAST.root = orderClause_AST;
				currentAST.child = orderClause_AST!=null &&orderClause_AST.getFirstChild()!=null ?
					orderClause_AST.getFirstChild() : orderClause_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = orderClause_AST;
		}
		
		/// <summary>
		/// Parses the frame part of an OVER specification as a flat token chain rather than a
		/// rooted node. The ROWS or RANGE keyword becomes currentAST.root, and the extent tokens
		/// follow it as siblings, so ROWS UNBOUNDED PRECEDING returns ROWS with UNBOUNDED and
		/// PRECEDING chained after it.
		/// </summary>
		public void rowOrRangeClause() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST rowOrRangeClause_AST = null;
			antlr.collections.AST rows_AST = null;
			antlr.collections.AST range_AST = null;
			antlr.collections.AST windowFrameExtent_AST = null;
			
			switch ( LA(1) )
			{
			case ROWS:
			{
				rows_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, rows_AST);
				match(ROWS);
				break;
			}
			case RANGE:
			{
				range_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, range_AST);
				match(RANGE);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			windowFrameExtent();
			if (0 == inputState.guessing)
			{
				windowFrameExtent_AST = (antlr.collections.AST)returnAST;
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			rowOrRangeClause_AST = (antlr.collections.AST)currentAST.root;
			returnAST = rowOrRangeClause_AST;
		}
		
		/// <summary>
		/// Collects one or more comma-separated expressions as siblings. The first expression
		/// becomes the root of the pair, so the caller gets a sibling chain, and the commas are
		/// consumed without nodes; for a, b, c the chain is a then b then c.
		/// </summary>
		public void partitionExpressionList() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST partitionExpressionList_AST = null;
			antlr.collections.AST partition_AST = null;
			
			expression();
			if (0 == inputState.guessing)
			{
				partition_AST = (antlr.collections.AST)returnAST;
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				// The loop stops at the first token that is not a comma, so a trailing comma makes
				// the following expression call fail.
				do
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						expression();
						if (0 == inputState.guessing)
						{
							partition_AST = (antlr.collections.AST)returnAST;
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
				while (true);
			}    // ( ... )*
			partitionExpressionList_AST = (antlr.collections.AST)currentAST.root;
			returnAST = partitionExpressionList_AST;
		}
		
		/// <summary>
		/// Chooses the short frame form when the first token is UNBOUNDED, Integer or CURRENT, and
		/// the BETWEEN form when it is BETWEEN. It adds the chosen chain unchanged to its own pair,
		/// so the tokens pass through flat.
		/// </summary>
		public void windowFrameExtent() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST windowFrameExtent_AST = null;
			antlr.collections.AST windowFramePreceding_AST = null;
			antlr.collections.AST windowFrameBetween_AST = null;
			
			switch ( LA(1) )
			{
			case UNBOUNDED:
			case Integer:
			case CURRENT:
			{
				windowFramePreceding();
				if (0 == inputState.guessing)
				{
					windowFramePreceding_AST = (antlr.collections.AST)returnAST;
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				windowFrameExtent_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case BETWEEN:
			{
				windowFrameBetween();
				if (0 == inputState.guessing)
				{
					windowFrameBetween_AST = (antlr.collections.AST)returnAST;
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				windowFrameExtent_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = windowFrameExtent_AST;
		}
		
		/// <summary>
		/// The short frame form accepts only n PRECEDING, CURRENT ROW or UNBOUNDED PRECEDING.
		/// FOLLOWING is allowed only inside a BETWEEN bound, so ROWS 2 FOLLOWING fails at the
		/// second match.
		/// </summary>
		public void windowFramePreceding() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST windowFramePreceding_AST = null;
			
			switch ( LA(1) )
			{
			case Integer:
			{
				antlr.collections.AST tmp17_AST = null;
				tmp17_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp17_AST);
				match(Integer);
				antlr.collections.AST tmp18_AST = null;
				tmp18_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp18_AST);
				match(PRECEDING);
				windowFramePreceding_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case CURRENT:
			{
				antlr.collections.AST tmp19_AST = null;
				tmp19_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp19_AST);
				match(CURRENT);
				antlr.collections.AST tmp20_AST = null;
				tmp20_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp20_AST);
				match(ROW);
				windowFramePreceding_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case UNBOUNDED:
			{
				antlr.collections.AST tmp21_AST = null;
				tmp21_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp21_AST);
				match(UNBOUNDED);
				antlr.collections.AST tmp22_AST = null;
				tmp22_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp22_AST);
				match(PRECEDING);
				windowFramePreceding_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = windowFramePreceding_AST;
		}
		
		/// <summary>
		/// Parses BETWEEN bound AND bound into one flat chain, keeping BETWEEN and AND as tokens.
		/// ROWS BETWEEN 2 PRECEDING AND CURRENT ROW yields BETWEEN, 2, PRECEDING, AND, CURRENT, ROW
		/// after the ROWS token.
		/// </summary>
		public void windowFrameBetween() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST windowFrameBetween_AST = null;
			antlr.collections.AST tmp23_AST = null;
			
			tmp23_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp23_AST);
			match(BETWEEN);
			windowFrameBound();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			antlr.collections.AST tmp24_AST = null;
			tmp24_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp24_AST);
			match(AND);
			windowFrameBound();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			windowFrameBetween_AST = (antlr.collections.AST)currentAST.root;
			returnAST = windowFrameBetween_AST;
		}
		
		/// <summary>
		/// Adds nothing of its own: it appends the chain from windowFramePrecedingOrFollowing to a
		/// fresh pair and returns its root.
		/// </summary>
		public void windowFrameBound() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST windowFrameBound_AST = null;
			
			windowFramePrecedingOrFollowing();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			windowFrameBound_AST = (antlr.collections.AST)currentAST.root;
			returnAST = windowFrameBound_AST;
		}
		
		/// <summary>
		/// Unlike windowFramePreceding, this rule accepts FOLLOWING after an integer or UNBOUNDED,
		/// so BETWEEN CURRENT ROW AND UNBOUNDED FOLLOWING parses. CURRENT must be followed by ROW.
		/// </summary>
		public void windowFramePrecedingOrFollowing() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST windowFramePrecedingOrFollowing_AST = null;
			
			switch ( LA(1) )
			{
			case Integer:
			{
				antlr.collections.AST tmp25_AST = null;
				tmp25_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp25_AST);
				match(Integer);
				{
					switch ( LA(1) )
					{
					case PRECEDING:
					{
						antlr.collections.AST tmp26_AST = null;
						tmp26_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp26_AST);
						match(PRECEDING);
						break;
					}
					case FOLLOWING:
					{
						antlr.collections.AST tmp27_AST = null;
						tmp27_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp27_AST);
						match(FOLLOWING);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				windowFramePrecedingOrFollowing_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case CURRENT:
			{
				antlr.collections.AST tmp28_AST = null;
				tmp28_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp28_AST);
				match(CURRENT);
				antlr.collections.AST tmp29_AST = null;
				tmp29_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp29_AST);
				match(ROW);
				windowFramePrecedingOrFollowing_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			case UNBOUNDED:
			{
				antlr.collections.AST tmp30_AST = null;
				tmp30_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp30_AST);
				match(UNBOUNDED);
				{
					switch ( LA(1) )
					{
					case PRECEDING:
					{
						antlr.collections.AST tmp31_AST = null;
						tmp31_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp31_AST);
						match(PRECEDING);
						break;
					}
					case FOLLOWING:
					{
						antlr.collections.AST tmp32_AST = null;
						tmp32_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp32_AST);
						match(FOLLOWING);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				windowFramePrecedingOrFollowing_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = windowFramePrecedingOrFollowing_AST;
		}
		
		/// <summary>
		/// Collects one or more comma-separated ClrFunctionOrder elements as a sibling chain, with
		/// the first element as root and no nodes for the commas.
		/// </summary>
		public void clrFunctionOrderClauseList() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST clrFunctionOrderClauseList_AST = null;
			antlr.collections.AST item_AST = null;
			
			clrFunctionOrderClauseElement();
			if (0 == inputState.guessing)
			{
				item_AST = (antlr.collections.AST)returnAST;
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				do
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						clrFunctionOrderClauseElement();
						if (0 == inputState.guessing)
						{
							item_AST = (antlr.collections.AST)returnAST;
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
				while (true);
			}    // ( ... )*
			clrFunctionOrderClauseList_AST = (antlr.collections.AST)currentAST.root;
			returnAST = clrFunctionOrderClauseList_AST;
		}
		
		/// <summary>
		/// Parses a column name with an optional ASC or DESC. The ClrFunctionOrder node has the
		/// column name and a second node of token type 6 as children; that second node holds the
		/// direction token when one was given and has no children otherwise. Only COMMA or RPAREN
		/// may follow the element.
		/// </summary>
		public void clrFunctionOrderClauseElement() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST id_AST = null;
			antlr.collections.AST columnname_AST = null;
			antlr.IToken  ascending = null;
			antlr.collections.AST ascending_AST = null;
			antlr.IToken  descending = null;
			antlr.collections.AST descending_AST = null;
			
			columnName();
			if (0 == inputState.guessing)
			{
				columnname_AST = (antlr.collections.AST)returnAST;
			}
			switch ( LA(1) )
			{
			case ASC:
			{
				ascending = LT(1);
				ascending_AST = astFactory.create(ascending);
				match(ASC);
				break;
			}
			case DESC:
			{
				descending = LT(1);
				descending_AST = astFactory.create(descending);
				match(DESC);
				break;
			}
			case COMMA:
			case RPAREN:
			{
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			if ( 0==inputState.guessing )
			{
				id_AST = currentAST.root;
				id_AST = (antlr.collections.AST) astFactory.make(
					(antlr.collections.AST) astFactory.create(ClrFunctionOrder,"ClrFunctionOrder"), columnname_AST,
					(antlr.collections.AST) astFactory.make(
					(antlr.collections.AST) astFactory.create(6), ascending_AST, descending_AST));
				currentAST.root = id_AST;
				currentAST.child = id_AST!=null &&id_AST.getFirstChild()!=null ?
					id_AST.getFirstChild() : id_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = id_AST;
		}
		
		/// <summary>
		/// Collects one or more comma-separated OrderBy elements as a sibling chain, the same way
		/// clrFunctionOrderClauseList does.
		/// </summary>
		public void orderClauseList() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST orderClauseList_AST = null;
			antlr.collections.AST item_AST = null;
			
			orderClauseElement();
			if (0 == inputState.guessing)
			{
				item_AST = (antlr.collections.AST)returnAST;
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				do
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						orderClauseElement();
						if (0 == inputState.guessing)
						{
							item_AST = (antlr.collections.AST)returnAST;
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
				while (true);
			}    // ( ... )*
			orderClauseList_AST = (antlr.collections.AST)currentAST.root;
			returnAST = orderClauseList_AST;
		}
		
		/// <summary>
		/// Parses an ORDER BY element: an expression, an optional COLLATE part and an optional ASC
		/// or DESC. ROWS and RANGE are valid followers, so an ORDER BY inside OVER can end directly
		/// before a frame clause.
		/// </summary>
		public void orderClauseElement() {
			
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST elem_AST = null;
			antlr.collections.AST expr_AST = null;
			antlr.IToken  ascending = null;
			antlr.collections.AST ascending_AST = null;
			antlr.IToken  descending = null;
			antlr.collections.AST descending_AST = null;
			
			expression();
			if (0 == inputState.guessing)
			{
				expr_AST = (antlr.collections.AST)returnAST;
			}
			{
				// A collation is accepted only before the direction, so x COLLATE c DESC parses
				// while x DESC COLLATE c fails at the second switch.
				switch ( LA(1) )
				{
				case COLLATE:
				{
					collation();
					break;
				}
				case COMMA:
				case RPAREN:
				case ROWS:
				case RANGE:
				case ASC:
				case DESC:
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
				case ASC:
				{
					ascending = LT(1);
					ascending_AST = astFactory.create(ascending);
					match(ASC);
					break;
				}
				case DESC:
				{
					descending = LT(1);
					descending_AST = astFactory.create(descending);
					match(DESC);
					break;
				}
				case COMMA:
				case RPAREN:
				case ROWS:
				case RANGE:
				{
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			if ( 0==inputState.guessing )
			{
				elem_AST = currentAST.root;
				// The OrderBy node has the expression and a node of token type 6 as children; for
				// x DESC that second node holds the DESC token, and for plain x it is empty.
				elem_AST = (antlr.collections.AST) astFactory.make(
					(antlr.collections.AST) astFactory.create(OrderBy,"OrderBy"), expr_AST,
					(antlr.collections.AST) astFactory.make(
					(antlr.collections.AST) astFactory.create(6), ascending_AST, descending_AST));
				currentAST.root = elem_AST;
				currentAST.child = elem_AST!=null &&elem_AST.getFirstChild()!=null ?
					elem_AST.getFirstChild() : elem_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = elem_AST;
		}
	}
}
