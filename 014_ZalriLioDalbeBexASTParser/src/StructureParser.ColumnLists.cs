/*
 * Recognizes the parts that can follow a table or function reference, the bodies of parenthesised
 * table sources, and several forms of column lists, as rule methods of an ANTLR 2 LL(k) parser.
 * Every method first clears the shared returnAST field and builds a local ASTPair, then calls
 * sub-rules or matches tokens chosen by one or two tokens of lookahead, and normally leaves its
 * own result in returnAST at the end. Sub-rule results are captured and trees rebuilt only while
 * inputState.guessing is zero, so inside a syntactic predicate the same code only checks that the
 * input fits. When m_ObjectsOnly is set, several rules return before rebuilding, which leaves
 * returnAST as their last sub-rule set it. tableAliasHintsOrFunctionParameters and
 * fromTableSubquery reshape their sub-rules' trees into fixed layouts of sibling nodes.
 */
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser
{
  using ZalriLio.DalbeBex.ASTParser.Syntax;
  using ASTArray = antlr.collections.impl.ASTArray;

	internal partial class StructureParser : antlr.LLkParser
           , IStructureParser
		
	{
		/// <summary>
		/// Parses what may follow a table or function name: a parenthesised argument or hint list
		/// with an optional alias, a bare hint keyword, a WITH, SYSTEM or TABLESAMPLE clause, or an
		/// alias with optional AS and hints. Each branch builds its result with make and a null
		/// root, so the first non-null entry becomes the returned node and the rest follow it as
		/// siblings, null entries being skipped.
		/// </summary>
		public void tableAliasHintsOrFunctionParameters() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST tableAliasHintsOrFunctionParameters_AST = null;
		antlr.collections.AST hintList_AST = null;
		antlr.collections.AST functionAlias_AST = null;
		antlr.collections.AST functionAlias_in = null;
		antlr.collections.AST hintList_in = null;
		
		// The first token picks the branch; the default case uses two tokens of lookahead to tell
		// a hint or sample clause from an alias.
		switch ( LA(1) )
		{
		case LPAREN:
			{
				antlr.collections.AST tmp137_AST = null;
				// The opening parenthesis node is never added to the tree; it only lends its start
				// position to the hint list further down.
				tmp137_AST = astFactory.create(LT(1));
				match(LPAREN);
				{
					// Empty parentheses are allowed: RPAREN next skips the list and leaves
					// hintList_AST null.
					if ((tokenSet_238_.member(LA(1))))
					{
						hintOrParameterListFirst();
						if (0 == inputState.guessing)
						{
							hintList_AST = (antlr.collections.AST)returnAST;
						}
					}
					else if ((LA(1) == RPAREN))
					{
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
				antlr.collections.AST tmp138_AST = null;
				// The closing parenthesis node likewise only supplies the end position for the
				// hint list.
				tmp138_AST = astFactory.create(LT(1));
				match(RPAREN);
				// An alias after the closing parenthesis is tried only when both lookahead tokens
				// fit; tokens in tokenSet_229 end the clause with no alias, and anything else is a
				// syntax error.
				if ((tokenSet_228_.member(LA(1))) && (tokenSet_186_.member(LA(2))))
				{
					try
					{		// for error handling
						functionAlias();
						if (0 == inputState.guessing)
						{
							functionAlias_AST = (antlr.collections.AST)returnAST;
						}
					}
					catch (antlr.SemanticException)
					{
						// A SemanticException from functionAlias is absorbed in a real parse,
						// leaving functionAlias_AST null and letting parsing go on to the tree
						// building below; while guessing it is rethrown so the enclosing predicate
						// fails.
						if (0 == inputState.guessing)
						{
							tableAliasHintsOrFunctionParameters_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(5)).add(null).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(7,"Alias")).add(null))).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(7,"As")).add(null))).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(7,"Hint/Param list")).add((antlr.collections.AST)hintList_AST))).add((antlr.collections.AST)astFactory.create(7,"TableSample")));
						}
						else
						{
							throw;
						}
					}
				}
				else if ((tokenSet_229_.member(LA(1))) && (tokenSet_186_.member(LA(2))))
				{
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
				if (0 == inputState.guessing)
				{
					tableAliasHintsOrFunctionParameters_AST = currentAST.root;
					
					// Empty parentheses still get a Parameters node, so the hint/param slot always
					// has a child, as for `()`.
					if(hintList_AST == null)
					hintList_AST = (antlr.collections.AST) astFactory.create(Parameters);
					
					// Objects-only mode stops here, skipping the position copy, the rebuild and
					// the final returnAST assignment, so returnAST keeps whatever the last
					// sub-rule left in it.
					if(m_ObjectsOnly)
					return;
					
					((Element) hintList_AST).TreeStart = ((Element) tmp137_AST).TreeStart;
					((Element) hintList_AST).TreeEnd = ((Element) tmp138_AST).TreeEnd;
				
					// After the list node takes the parentheses' start and end positions, four
					// siblings are built: Alias holding functionAlias_AST, an empty As, Hint/Param
					// list holding the list, and an empty TableSample. For `(3)` with no alias
					// this gives Alias, As, Hint/Param list(TableHintOrParameterList(INDEX(3))),
					// TableSample, with Alias childless because make skips the null.
					tableAliasHintsOrFunctionParameters_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(5)).add(null).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(7,"Alias")).add(functionAlias_AST))).add((antlr.collections.AST)astFactory.make( (new ASTArray(1)).add((antlr.collections.AST)astFactory.create(7,"As")))).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(7,"Hint/Param list")).add((antlr.collections.AST)hintList_AST))).add((antlr.collections.AST)astFactory.create(7,"TableSample")));
					// Setting the new root and moving child to the root's last child keeps the
					// ASTPair consistent, so any later addASTChild would append after the existing
					// children; the same pattern recurs after each rebuild below.
					currentAST.root = tableAliasHintsOrFunctionParameters_AST;
					if ( (null != tableAliasHintsOrFunctionParameters_AST) && (null != tableAliasHintsOrFunctionParameters_AST.getFirstChild()) )
					  currentAST.child = tableAliasHintsOrFunctionParameters_AST.getFirstChild();
					else
						currentAST.child = tableAliasHintsOrFunctionParameters_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
		// INDEX or token type 1123 sends parsing to tableHintKeyword, with no parentheses or WITH
		// around the hint.
		case INDEX:
		case 1123:
			{
				tableHintKeyword();
				if (0 == inputState.guessing)
				{
					hintList_AST = (antlr.collections.AST)returnAST;
					// This addition is superseded below, where the same node is placed under a
					// TableHintList node inside the rebuilt sequence.
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				if (0 == inputState.guessing)
				{
					tableAliasHintsOrFunctionParameters_AST = currentAST.root;
					// Keeps the four-slot sibling shape of the parenthesised branch, but with
					// unnamed type-7 placeholders; only the third slot has content, a
					// TableHintList node wrapping the hint.
					tableAliasHintsOrFunctionParameters_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(5)).add(null).add((antlr.collections.AST)astFactory.create(7)).add((antlr.collections.AST)astFactory.create(7)).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(7)).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(TableHintList)).add((antlr.collections.AST)hintList_AST))))).add((antlr.collections.AST)astFactory.create(7)));
					currentAST.root = tableAliasHintsOrFunctionParameters_AST;
					if ( (null != tableAliasHintsOrFunctionParameters_AST) && (null != tableAliasHintsOrFunctionParameters_AST.getFirstChild()) )
					  currentAST.child = tableAliasHintsOrFunctionParameters_AST.getFirstChild();
					else
						currentAST.child = tableAliasHintsOrFunctionParameters_AST;
					currentAST.advanceChildToEnd();
				}
				// In a real parse this picks up the rebuilt sequence; while guessing nothing was
				// added, so it stays null.
				tableAliasHintsOrFunctionParameters_AST = currentAST.root;
				break;
			}
		default:
			// Accepts WITH followed by LPAREN or SYSTEM, SYSTEM followed by LPAREN, and
			// TABLESAMPLE followed by SYSTEM or LPAREN. For example SYSTEM SYSTEM passes the first
			// test but fails the combined one, and goes on to the alias check below.
			if ((LA(1) == WITH || LA(1) == SYSTEM || LA(1) == TABLESAMPLE) && (LA(2) == LPAREN || LA(2) == SYSTEM) && ((LA(1) == SYSTEM && LA(2) == LPAREN) || (LA(1) == TABLESAMPLE && (LA(2) == SYSTEM || LA(2) == LPAREN)) || LA(1) == WITH))
			{
				withTableHintsOrTableSampleNoBrackets();
				if (0 == inputState.guessing)
				{
					hintList_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					tableAliasHintsOrFunctionParameters_AST = currentAST.root;
					
					// With no result from the sub-rule, two empty type-7 nodes take its place.
					if(hintList_AST == null)
						hintList_AST= (antlr.collections.AST) astFactory.make( (new ASTArray(3)).add(null).add((antlr.collections.AST)astFactory.create(7)).add((antlr.collections.AST)astFactory.create(7)));
				
					// Three listed entries plus the hint chain: an Alias node with nothing under
					// it, an empty node in the As slot, then the hint list's nodes appended as
					// further siblings.
					tableAliasHintsOrFunctionParameters_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(4)).add(null).add((antlr.collections.AST)astFactory.create(7,"Alias")).add((antlr.collections.AST)astFactory.create(7)).add((antlr.collections.AST)hintList_AST));
					currentAST.root = tableAliasHintsOrFunctionParameters_AST;
					if ( (null != tableAliasHintsOrFunctionParameters_AST) && (null != tableAliasHintsOrFunctionParameters_AST.getFirstChild()) )
					  currentAST.child = tableAliasHintsOrFunctionParameters_AST.getFirstChild();
					else
						currentAST.child = tableAliasHintsOrFunctionParameters_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((tokenSet_182_.member(LA(1))) && (tokenSet_239_.member(LA(2))))
			{
				antlr.IToken ALIAS_in = null;
				antlr.collections.AST ALIAS_in_AST = null;
				{
					// ALIAS_in holds the AS token when present; its node is stored under the As
					// node and tells the error handling below whether AS was written.
					if ((LA(1) == AS))
					{
						ALIAS_in = LT(1);
						ALIAS_in_AST = astFactory.create(ALIAS_in);
						match(AS);
					}
					else if ((tokenSet_184_.member(LA(1))))
					{
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
				{
					try
					{		// for error handling
						alias();
						if (0 == inputState.guessing)
						{
							functionAlias_in = (antlr.collections.AST)returnAST;
						}
					}
					catch (antlr.SemanticException)
					{
						// A SemanticException from alias is tolerated only when no AS was written,
						// leaving functionAlias_in null; after an explicit AS it propagates, as it
						// always does while guessing.
						if (0 == inputState.guessing)
						{
							if (ALIAS_in_AST == null)
							{
								tableAliasHintsOrFunctionParameters_AST = null;
							}
							else
							{
								throw ;
							}
						}
						else
						{
							throw ;
						}
					}
					// Hints after the alias are optional: tokenSet_240 with tokenSet_241 runs
					// withTableHintsOrTableSample, tokenSet_229 with tokenSet_186 ends the clause,
					// and anything else is an error.
					if ((tokenSet_240_.member(LA(1))) && (tokenSet_241_.member(LA(2))))
					{
						withTableHintsOrTableSample();
						if (0 == inputState.guessing)
						{
							hintList_in = (antlr.collections.AST)returnAST;
						}
					}
					else if ((tokenSet_229_.member(LA(1))) && (tokenSet_186_.member(LA(2))))
					{
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
				if (0 == inputState.guessing)
				{
					tableAliasHintsOrFunctionParameters_AST = currentAST.root;
					
					// Missing hints are replaced by two empty type-7 nodes, as in the WITH branch.
					if(hintList_in == null)
					hintList_in= (antlr.collections.AST) astFactory.make( (new ASTArray(3)).add(null).add((antlr.collections.AST)astFactory.create(7)).add((antlr.collections.AST)astFactory.create(7)));
					
					// Builds Alias holding the alias, As holding the AS token node, then the hint
					// nodes; when AS was not written the As node is childless because make skips
					// the null.
					tableAliasHintsOrFunctionParameters_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(4)).add(null).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(7,"Alias")).add(functionAlias_in))).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(7,"As")).add((antlr.collections.AST)ALIAS_in_AST))).add((antlr.collections.AST)hintList_in));
					currentAST.root = tableAliasHintsOrFunctionParameters_AST;
					if ( (null != tableAliasHintsOrFunctionParameters_AST) && (null != tableAliasHintsOrFunctionParameters_AST.getFirstChild()) )
					  currentAST.child = tableAliasHintsOrFunctionParameters_AST.getFirstChild();
					else
						currentAST.child = tableAliasHintsOrFunctionParameters_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			break;
		}
		// All branches end here, except the parenthesised one, which returns earlier in
		// objects-only mode.
		returnAST = tableAliasHintsOrFunctionParameters_AST;
	}

		/// <summary>
		/// Consumes a single CONTAINSTABLE or FREETEXTTABLE token and returns it as one node; any
		/// other token raises NoViableAltException.
		/// </summary>
		public void containsOrFreeText() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST containsOrFreetextKeyword_AST = null;
		
		switch ( LA(1) )
		{
		case CONTAINSTABLE:
			{
				antlr.collections.AST tmp139_AST = null;
				tmp139_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp139_AST);
				match(CONTAINSTABLE);
				break;
			}
		case FREETEXTTABLE:
			{
				antlr.collections.AST tmp140_AST = null;
				tmp140_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp140_AST);
				match(FREETEXTTABLE);
				break;
			}
		default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		containsOrFreetextKeyword_AST = currentAST.root;
		returnAST = containsOrFreetextKeyword_AST;
	}
	
	/// <summary>
	/// Parses the body of a parenthesised table source: a SELECT with an optional union, an INSERT,
	/// DELETE, UPDATE or MERGE statement, or a nested table source that may be followed by a union.
	/// Recognition errors in a real parse become an error tree that keeps the parts already built;
	/// while guessing they propagate.
	/// </summary>
	public void fromTableSubquery() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST fromTableSubquery_AST = null;
		antlr.collections.AST queryExpression_AST = null;
		antlr.collections.AST orderByTop_AST = null;
		antlr.collections.AST unionClause_AST = null;
		antlr.collections.AST orderByTopSelectExpression_AST = null;
		antlr.collections.AST sourceTable_AST = null;
		antlr.collections.AST unionClause2_AST = null;
		antlr.collections.AST orderByTopSelectExpression2_AST = null;
		antlr.collections.AST orderByTop2_AST = null;
		
		try
		{		// for error handling
			// For SELECT, the simple select is parsed first; a union operator, if present, later
			// becomes the parent of both operands.
			if ((LA(1) == SELECT))
			{
				simpleSelectExpression();
				if (0 == inputState.guessing)
				{
					queryExpression_AST = (antlr.collections.AST)returnAST;
				}
				// After the first select, a union token brings a second operand; RPAREN and the
				// other listed token types go straight to the tail, and anything else is an error.
				switch ( LA(1) )
				{
				case UNION:
				case 1244:
				case 1245:
					{
						selectUnion();
						if (0 == inputState.guessing)
						{
							unionClause_AST = (antlr.collections.AST)returnAST;
						}
						selectExpression();
						if (0 == inputState.guessing)
						{
							orderByTopSelectExpression_AST = (antlr.collections.AST)returnAST;
						}
						break;
					}
				case 756:
				case RPAREN:
				case 912:
				case 1126:
				case 1408:
					{
						break;
					}
				default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
				// The tail's tree sits beside the whole union under SubqueryTable, not under the
				// right operand.
				selectTail();
				if (0 == inputState.guessing)
				{
					orderByTop_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					fromTableSubquery_AST = currentAST.root;
					// Builds SubqueryTable with the union node holding left and right selects,
					// followed by the tail. Without a union, the inner make has a null root and
					// promotes the query expression itself. Example: SELECT a UNION SELECT b gives
					// SubqueryTable(UNION(select a, select b), tail).
					fromTableSubquery_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(3)).add((antlr.collections.AST)astFactory.create(SubqueryTable,"SubqueryTable")).add((antlr.collections.AST)astFactory.make( (new ASTArray(3)).add((antlr.collections.AST)unionClause_AST).add((antlr.collections.AST)queryExpression_AST).add((antlr.collections.AST)orderByTopSelectExpression_AST))).add((antlr.collections.AST)orderByTop_AST));
					currentAST.root = fromTableSubquery_AST;
					if ( (null != fromTableSubquery_AST) && (null != fromTableSubquery_AST.getFirstChild()) )
					  currentAST.child = fromTableSubquery_AST.getFirstChild();
					else
						currentAST.child = fromTableSubquery_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((tokenSet_242_.member(LA(1))) && (tokenSet_243_.member(LA(2))) && (LA(2) != LPAREN))
			{
				// Data-changing statements are taken only when the second token is not LPAREN;
				// their tree is added unchanged.
				switch ( LA(1) )
				{
				case INSERT:
					{
						insertStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						break;
					}
				case DELETE:
					{
						deleteStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						break;
					}
				case UPDATE:
					{
						updateStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						break;
					}
				case MERGE:
					{
						mergeStatement();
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
				fromTableSubquery_AST = currentAST.root;
			}
			else if ((tokenSet_244_.member(LA(1))) && (tokenSet_245_.member(LA(2))))
			{
				// A nested table source is parsed whole; it may end at RPAREN or be followed by a
				// union and a second select.
				tableSource();
				if (0 == inputState.guessing)
				{
					sourceTable_AST = (antlr.collections.AST)returnAST;
				}
				switch ( LA(1) )
				{
				case RPAREN:
					{
						break;
					}
				case UNION:
				case 1244:
				case 1245:
					{
						selectUnion();
						if (0 == inputState.guessing)
						{
							unionClause2_AST = (antlr.collections.AST)returnAST;
						}
						// A union is allowed only when the node two levels below the source is a
						// SubqueryTable. While guessing, sourceTable_AST is never assigned, so
						// this check always passes and never decides a predicate.
						if( !((sourceTable_AST == null || sourceTable_AST.getFirstChild().getFirstChild().Type == SubqueryTable)))
						  throw new antlr.SemanticException("ts2_AST==null||ts2_AST.getFirstChild().getFirstChild().Type == SubqueryTable");
						selectExpression();
						if (0 == inputState.guessing)
						{
							orderByTopSelectExpression2_AST = (antlr.collections.AST)returnAST;
						}
						selectTail();
						if (0 == inputState.guessing)
						{
							orderByTop2_AST = (antlr.collections.AST)returnAST;
						}
						break;
					}
				default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
				if (0 == inputState.guessing)
				{
					fromTableSubquery_AST = currentAST.root;
					
					// Objects-only mode returns before the rebuild, leaving returnAST as the last
					// sub-rule set it.
					if(m_ObjectsOnly)
					return;
					// Without a union the table source's tree is returned unchanged; with one, the
					// nested query is pulled out and rebuilt under a new union.
					if(unionClause2_AST != null)
					{
						// Takes the body under the nested SubqueryTable, the node the check above
						// tested, and cuts its sibling link, because make appends each child's
						// whole sibling chain and would otherwise carry the nested tail into the
						// new union. For (SELECT a) UNION SELECT b, select a becomes the left
						// operand.
						antlr.collections.AST subquerySource = sourceTable_AST.getFirstChild().getFirstChild().getFirstChild();
						subquerySource.setNextSibling(null);
						fromTableSubquery_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(3)).add((antlr.collections.AST)astFactory.create(SubqueryTable,"SubqueryTable")).add((antlr.collections.AST)astFactory.make( (new ASTArray(3)).add((antlr.collections.AST)unionClause2_AST).add((antlr.collections.AST)subquerySource).add((antlr.collections.AST)orderByTopSelectExpression2_AST))).add((antlr.collections.AST)orderByTop2_AST));
					}
					else
						fromTableSubquery_AST=sourceTable_AST;
					currentAST.root = fromTableSubquery_AST;
					if ( (null != fromTableSubquery_AST) && (null != fromTableSubquery_AST.getFirstChild()) )
					  currentAST.child = fromTableSubquery_AST.getFirstChild();
					else
						currentAST.child = fromTableSubquery_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		catch (antlr.RecognitionException ex)
		{
			// In a real parse, any partial tree carried by a PartialASTException is kept and
			// TableRecovery receives the exception and the current ASTPair. Then an ErrorNode root
			// gathers every piece built so far, plus the partial tree and the current returnAST,
			// with make skipping the nulls. While guessing the exception is rethrown so the
			// predicate fails.
			if (0 == inputState.guessing)
			{
				ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException partialEx = (object)ex as ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException;
				antlr.collections.AST partial = null;
				if(partialEx != null) partial = partialEx.PartialAST;
				TableRecovery(ex,currentAST);
				fromTableSubquery_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(11)).add((antlr.collections.AST)ErrorNode()).add(queryExpression_AST).add(unionClause_AST).add(orderByTopSelectExpression_AST).add(orderByTop_AST).add(sourceTable_AST).add(unionClause2_AST).add(orderByTopSelectExpression2_AST).add(orderByTop2_AST).add(partial).add(returnAST));
			}
			else
			{
				throw ;
			}
		}
		returnAST = fromTableSubquery_AST;
	}
	
	/// <summary>
	/// Reads one or more insertValuesGroup entries separated by commas into a flat sibling list;
	/// the commas produce no nodes.
	/// </summary>
	public void insertMultipleValuesList() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST insertMultipleValuesList_AST = null;
		
		insertValuesGroup();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{
			for (;;)
			{
				if ((LA(1) == COMMA))
				{
					match(COMMA);
					insertValuesGroup();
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
		}
		insertMultipleValuesList_AST = currentAST.root;
		returnAST = insertMultipleValuesList_AST;
	}
		
	/// <summary>
	/// Reads a possibly empty column list: WITH or RPAREN next means no columns and a null result;
	/// otherwise one or more comma-separated column names become sibling nodes.
	/// </summary>
	public void commaSeparatedColumns() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST commaSeparatedColumns_AST = null;
		
		// The empty case consumes nothing, leaving WITH or RPAREN for the caller to match.
		if ((LA(1) == WITH || LA(1) == RPAREN))
		{
			commaSeparatedColumns_AST = currentAST.root;
		}
		else if ((tokenSet_56_.member(LA(1))))
		{
			columnName();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						columnName();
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
			}
			commaSeparatedColumns_AST = currentAST.root;
		}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		returnAST = commaSeparatedColumns_AST;
	}
	
	/// <summary>
	/// Parses a parenthesised list of at least one column into a ColumnList node with the columns
	/// as its children, spanning from the opening to the closing parenthesis, so `(a, b)` yields
	/// ColumnList(a, b).
	/// </summary>
	public void columnListNotEmpty() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST columnListNotEmpty_AST = null;
		antlr.collections.AST commaSeparatedColumnsNotEmpty_AST = null;
		antlr.IToken  lp1 = null;
		antlr.collections.AST lp1_AST = null;
		antlr.IToken  rp1 = null;
		antlr.collections.AST rp1_AST = null;
		
		lp1 = LT(1);
		// The parenthesis nodes are never added to the tree; they only supply the start and end
		// positions.
		lp1_AST = astFactory.create(lp1);
		match(LPAREN);
		commaSeparatedColumnsNotEmpty();
		if (0 == inputState.guessing)
		{
			commaSeparatedColumnsNotEmpty_AST = (antlr.collections.AST)returnAST;
		}
		rp1 = LT(1);
		rp1_AST = astFactory.create(rp1);
		match(RPAREN);
		if (0 == inputState.guessing)
		{
			columnListNotEmpty_AST = currentAST.root;
			
			// Objects-only mode skips the ColumnList wrapper, so returnAST stays the bare column
			// list returned by commaSeparatedColumnsNotEmpty.
			if(m_ObjectsOnly)
			return;
			
			columnListNotEmpty_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(ColumnList,"ColumnList")).add((antlr.collections.AST)commaSeparatedColumnsNotEmpty_AST));
			
			((Element) columnListNotEmpty_AST).TreeStart = ((Element) lp1_AST).TreeStart;
			((Element) columnListNotEmpty_AST).TreeEnd = ((Element) rp1_AST).TreeEnd;
			
			currentAST.root = columnListNotEmpty_AST;
			if ( (null != columnListNotEmpty_AST) && (null != columnListNotEmpty_AST.getFirstChild()) )
			  currentAST.child = columnListNotEmpty_AST.getFirstChild();
			else
				currentAST.child = columnListNotEmpty_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = columnListNotEmpty_AST;
	}
	
	/// <summary>
	/// Requires at least one columnName; further names after commas are added as siblings, and
	/// commas produce no nodes.
	/// </summary>
	public void commaSeparatedColumnsNotEmpty() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST commaSeparatedColumnsNotEmpty_AST = null;
		
		columnName();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{
			for (;;)
			{
				if ((LA(1) == COMMA))
				{
					match(COMMA);
					columnName();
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
		}
		commaSeparatedColumnsNotEmpty_AST = currentAST.root;
		returnAST = commaSeparatedColumnsNotEmpty_AST;
	}
	
	/// <summary>
	/// Works like columnListNotEmpty, but its items come from
	/// commaSeparatedColumnsNotEmptyStupidDot, so a leading DOT and Variable tokens are allowed;
	/// objects-only mode likewise leaves the bare item list in returnAST.
	/// </summary>
	public void columnListNotEmptyStupidDot() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST columnListNotEmptyStupidDot_AST = null;
		antlr.collections.AST commaSeparatedColumnsNotEmptyStupidDot2_AST = null;
		antlr.IToken  lp2 = null;
		antlr.collections.AST lp2_AST = null;
		antlr.IToken  rp2 = null;
		antlr.collections.AST rp2_AST = null;
		
		lp2 = LT(1);
		lp2_AST = astFactory.create(lp2);
		match(LPAREN);
		commaSeparatedColumnsNotEmptyStupidDot();
		if (0 == inputState.guessing)
		{
			commaSeparatedColumnsNotEmptyStupidDot2_AST = (antlr.collections.AST)returnAST;
		}
		rp2 = LT(1);
		rp2_AST = astFactory.create(rp2);
		match(RPAREN);
		if (0 == inputState.guessing)
		{
			columnListNotEmptyStupidDot_AST = currentAST.root;
			
			if(m_ObjectsOnly)
			return;
			
			columnListNotEmptyStupidDot_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(ColumnList,"ColumnList")).add((antlr.collections.AST)commaSeparatedColumnsNotEmptyStupidDot2_AST));
			((Element) columnListNotEmptyStupidDot_AST).TreeStart = ((Element) lp2_AST).TreeStart;
			((Element) columnListNotEmptyStupidDot_AST).TreeEnd = ((Element) rp2_AST).TreeEnd;
			
			currentAST.root = columnListNotEmptyStupidDot_AST;
			if ( (null != columnListNotEmptyStupidDot_AST) && (null != columnListNotEmptyStupidDot_AST.getFirstChild()) )
			  currentAST.child = columnListNotEmptyStupidDot_AST.getFirstChild();
			else
				currentAST.child = columnListNotEmptyStupidDot_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = columnListNotEmptyStupidDot_AST;
	}
	
	/// <summary>
	/// Reads one or more comma-separated items, each a columnName or a Variable token, optionally
	/// preceded by a DOT. The DOT is matched without making a node, so `(.a, .b)` yields the same
	/// sibling list as `(a, b)`.
	/// </summary>
	public void commaSeparatedColumnsNotEmptyStupidDot() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST commaSeparatedColumnsNotEmptyStupidDot_AST = null;
		
		// (DOT)?
		if ((LA(1) == DOT))
		{
			match(DOT);
		}
		else if ((tokenSet_246_.member(LA(1))))
		{
		}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		{
			// A columnName is chosen by its start set; otherwise a Variable token becomes its own
			// node.
			if ((tokenSet_56_.member(LA(1))))
			{
				columnName();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else if ((LA(1) == Variable))
			{
				antlr.collections.AST tmp141_AST = null;
				tmp141_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp141_AST);
				match(Variable);
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		{
			for (;;)
			{
				if ((LA(1) == COMMA))
				{
					// Each item after a comma follows the same optional-DOT, column-or-Variable
					// rule as the first.
					match(COMMA);
					// (DOT)?
					if ((LA(1) == DOT))
					{
						match(DOT);
					}
					else if ((tokenSet_246_.member(LA(1))))
					{
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					{
						if ((tokenSet_56_.member(LA(1))))
						{
							columnName();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else if ((LA(1) == Variable))
						{
							antlr.collections.AST tmp143_AST = null;
							tmp143_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp143_AST);
							match(Variable);
						}
						else
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
				}
				else
				{
					break;
				}
				
			}
		}
		commaSeparatedColumnsNotEmptyStupidDot_AST = currentAST.root;
		returnAST = commaSeparatedColumnsNotEmptyStupidDot_AST;
	}
	
	/// <summary>
	/// Parses a parenthesised list of noStore column names, each optionally followed by ASC or
	/// DESC, into a ColumnList node spanning the parentheses; objects-only mode leaves the bare
	/// list in returnAST.
	/// </summary>
	public void noStoreColumnListNotEmpty() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST noStoreColumnListNotEmpty_AST = null;
		antlr.collections.AST noStoreCommaSeparatedColumnsNotEmpty_AST = null;
		antlr.IToken  lp3 = null;
		antlr.collections.AST lp3_AST = null;
		antlr.IToken  rp3 = null;
		antlr.collections.AST rp3_AST = null;
		
		lp3 = LT(1);
		lp3_AST = astFactory.create(lp3);
		match(LPAREN);
		noStoreCommaSeparatedColumnsNotEmpty();
		if (0 == inputState.guessing)
		{
			noStoreCommaSeparatedColumnsNotEmpty_AST = (antlr.collections.AST)returnAST;
		}
		rp3 = LT(1);
		rp3_AST = astFactory.create(rp3);
		match(RPAREN);
		if (0 == inputState.guessing)
		{
			noStoreColumnListNotEmpty_AST = currentAST.root;
			
			if(m_ObjectsOnly)
			return;
			
			noStoreColumnListNotEmpty_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(ColumnList,"ColumnList")).add((antlr.collections.AST)noStoreCommaSeparatedColumnsNotEmpty_AST));
			
			((Element) noStoreColumnListNotEmpty_AST).TreeStart = ((Element) lp3_AST).TreeStart;
			((Element) noStoreColumnListNotEmpty_AST).TreeEnd = ((Element) rp3_AST).TreeEnd;
			
			currentAST.root = noStoreColumnListNotEmpty_AST;
			if ( (null != noStoreColumnListNotEmpty_AST) && (null != noStoreColumnListNotEmpty_AST.getFirstChild()) )
			  currentAST.child = noStoreColumnListNotEmpty_AST.getFirstChild();
			else
				currentAST.child = noStoreColumnListNotEmpty_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = noStoreColumnListNotEmpty_AST;
	}
	
	/// <summary>
	/// An ASC or DESC node becomes the next sibling of its column rather than its child, so `(a
	/// DESC, b)` yields the flat list a, DESC, b, and which column a sort order belongs to is known
	/// only by position.
	/// </summary>
	public void noStoreCommaSeparatedColumnsNotEmpty() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST noStoreCommaSeparatedColumnsNotEmpty_AST = null;
		
		noStoreColumnName();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		// After a column only ASC, DESC, COMMA or RPAREN may follow; any other token is a syntax
		// error.
		switch ( LA(1) )
		{
		case ASC:
			{
				antlr.collections.AST tmp144_AST = null;
				tmp144_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp144_AST);
				match(ASC);
				break;
			}
		case DESC:
			{
				antlr.collections.AST tmp147_AST = null;
				tmp147_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp147_AST);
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
		{
			for (;;)
			{
				if ((LA(1) == COMMA))
				{
					match(COMMA);
					noStoreColumnName();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					// ASC or DESC is accepted after every column, the first one included.
					switch ( LA(1) )
					{
					case ASC:
						{
							antlr.collections.AST tmp145_AST = null;
							tmp145_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp145_AST);
							match(ASC);
							break;
						}
					case DESC:
						{
							antlr.collections.AST tmp146_AST = null;
							tmp146_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp146_AST);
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
				}
				else
				{
					break;
				}
				
			}
		}
		noStoreCommaSeparatedColumnsNotEmpty_AST = currentAST.root;
		returnAST = noStoreCommaSeparatedColumnsNotEmpty_AST;
	}
	
	/// <summary>
	/// Parses the start of a parenthesised hint or argument list: a lone integer directly before
	/// RPAREN is taken as an index number, and anything else goes to hintOrParameterList.
	/// </summary>
	public void hintOrParameterListFirst() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST hintOrParameterListFirst_AST = null;
		antlr.IToken  index = null;
		antlr.collections.AST index_AST = null;
		
		
		{
			bool synPredMatched317 = false;
			// The syntactic predicate is tried only when Integer and RPAREN are already the next
			// two tokens. It matches them with guessing raised, so no tree is built, then rewinds
			// to the mark so the real parse starts at the Integer again. A failed match only
			// clears the flag.
			if (((LA(1) == Integer) && (LA(2) == RPAREN)))
			{
				int _m317 = mark();
				synPredMatched317 = true;
				inputState.guessing++;
				try
				{
					{
						match(Integer);
						match(RPAREN);
					}
				}
				catch (antlr.RecognitionException)
				{
					synPredMatched317 = false;
				}
				rewind(_m317);
				inputState.guessing--;
			}
			if (synPredMatched317)
			{
				index = LT(1);
				index_AST = astFactory.create(index);
				// Only the Integer is consumed; the RPAREN is left for the caller to match.
				match(Integer);
				if (0 == inputState.guessing)
				{
					hintOrParameterListFirst_AST = currentAST.root;
					// Wraps the number under a newly created INDEX node inside
					// TableHintOrParameterList, so `(3)` gives TableHintOrParameterList(INDEX(3)).
					hintOrParameterListFirst_AST=(antlr.collections.AST) astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(TableHintOrParameterList,"TableHintOrParameterList")).add((antlr.collections.AST)astFactory.make( (new ASTArray(2)).add((antlr.collections.AST)astFactory.create(INDEX,"INDEX")).add((antlr.collections.AST)index_AST))));
					currentAST.root = hintOrParameterListFirst_AST;
					if ( (null != hintOrParameterListFirst_AST) && (null != hintOrParameterListFirst_AST.getFirstChild()) )
					  currentAST.child = hintOrParameterListFirst_AST.getFirstChild();
					else
						currentAST.child = hintOrParameterListFirst_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((tokenSet_238_.member(LA(1))) && (tokenSet_247_.member(LA(2))))
			{
				// Other lists need a second token in tokenSet_247, and their tree is passed
				// through unchanged.
				hintOrParameterList();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				hintOrParameterListFirst_AST = currentAST.root;
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
		}
		returnAST = hintOrParameterListFirst_AST;
	}
	}
}
