/*
 * Recursive-descent rules for the target and SET part of UPDATE statements and for the pieces of
 * MERGE statements. Each rule reads tokens through LA, LT and match, and leaves its subtree in the
 * shared returnAST field for the caller. A caller must read returnAST right after each sub-rule
 * call because the next call overwrites it, so every rule copies it into a local at once. Trees
 * are built only when inputState.guessing is zero, so during trial parses for syntactic predicates
 * tokens are consumed but no nodes are kept. mergeTables chains mergeTarget, mergeSource and
 * mergeCondition, and mergeActionList repeats mergeAction, which calls mergeSearchCondition and
 * mergeMatch; most rules finish by hanging the parsed pieces under a typed head node with
 * astFactory.make, which skips null entries.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser
{
internal partial class StructureParser : antlr.LLkParser, IStructureParser
{
	public void updateWhatPart() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateWhatPart_AST = null;
		antlr.collections.AST objectNameOrNormalEtcResult_AST = null;
		antlr.IToken  v = null;
		antlr.collections.AST v_AST = null;
		antlr.collections.AST withTableHintsResult_AST = null;
		antlr.collections.AST rowsetFunctionResult_AST = null;
		
		try {      // for error handling
			// tokenSet_110_ admits names and variables; the inner test splits it, sending
			// tokenSet_111_ to the name rule and a Variable token to the variable branch.
			if ((tokenSet_110_.member(LA(1)))) {
				{
					if ((tokenSet_111_.member(LA(1)))) {
						objectNameOrNormalFunction();
						if (0 == inputState.guessing)
						{
							objectNameOrNormalEtcResult_AST = (antlr.collections.AST)returnAST;
						}
					}
					else if ((LA(1) == Variable))
					{
						v = LT(1);
						v_AST = astFactory.create(v);
						match(Variable);
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
				{
					// Token 954 ends the target with no hints, WITH or LPAREN starts a hint list,
					// and any other token is rejected.
					switch ( LA(1) )
					{
					case 954:
					{
						break;
					}
					case WITH:
					case LPAREN:
					{
						withTableHints();
						if (0 == inputState.guessing)
						{
							withTableHintsResult_AST = (antlr.collections.AST)returnAST;
						}
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					}
				}
			}
			else if (((LA(1) >= OPENQUERY && LA(1) <= SEMANTICSIMILARITYDETAILSTABLE))) {
				rowsetFunction();
				if (0 == inputState.guessing)
				{
					rowsetFunctionResult_AST = (antlr.collections.AST)returnAST;
				}
			}
			else
			{
				// A token outside both lookahead tests raises NoViableAltException, which the
				// RecognitionException handler below catches.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			// Tree assembly happens only outside trial parses; while guessing, updateWhatPart_AST
			// stays null and that null is what the final line stores in returnAST.
			if ( 0==inputState.guessing ) {
				updateWhatPart_AST = currentAST.root;
				
				if (withTableHintsResult_AST != null) {
					// NOLOCK gets recognised by DFA as a table hint. Move NOLOCK into the TableHints 
					// so that validation errors are nice
					antlr.collections.AST tableHintNextSib = withTableHintsResult_AST.getNextSibling();
					// The hints node is cut off from what follows it before make, because make
					// keeps each child's existing sibling chain; without the cut the following
					// node would hang both under the new TableHints head and again after the
					// hints.
					withTableHintsResult_AST.setNextSibling(null);
					// Regroups the hints as a TableHints head, built by NodeByCombiningTokens from
					// the node that followed, with the original hints node as its only child.
					withTableHintsResult_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{NodeByCombiningTokens(StructureParser.TableHints, tableHintNextSib), withTableHintsResult_AST}));
				}
				
				// Because make skips nulls, UpdateTable gets one or two children: the name,
				// variable or rowset function, then the regrouped hints if any. A plain table name
				// with no hints yields UpdateTable with that single name child.
				updateWhatPart_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
					astFactory.create(UpdateTable,"UpdateTable"), objectNameOrNormalEtcResult_AST, v_AST, rowsetFunctionResult_AST, withTableHintsResult_AST}));

				currentAST.root = updateWhatPart_AST;
				// Anchors currentAST.child at the new root's first child and then advances it to
				// the last sibling, so a later addASTChild on this pair would append after the
				// existing children; with no children the root itself is the anchor.
				if ( updateWhatPart_AST!=null &&updateWhatPart_AST.getFirstChild() != null )
					currentAST.child = updateWhatPart_AST.getFirstChild();
				else
					currentAST.child = updateWhatPart_AST;
				currentAST.advanceChildToEnd();
			}
		}
		catch ( ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException ex ) {
			// A partial tree is kept only outside trial parses; while guessing, rethrowing lets
			// the enclosing predicate see the failure and try another alternative.
			if (0==inputState.guessing)
			{
				UpdatePartRecovery( ex, 	currentAST);
				// The result becomes an Error node whose children are the exception's partial tree
				// followed by whatever UpdatePartRecovery left in returnAST; make skips either one
				// if it is null.
				returnAST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
					astFactory.create(Error), ex.PartialAST, (antlr.collections.AST)returnAST
				}));
				// Returns at once so the final assignment below does not overwrite the Error tree
				// with updateWhatPart_AST.
				return;
			}
			else
			{
				throw;
			}
		}
		catch ( antlr.RecognitionException ex ) {
			if (0==inputState.guessing)
			{
				UpdatePartRecovery( ex, 	currentAST);
				// This path does not assign returnAST itself, so the caller sees what
				// UpdatePartRecovery or the last sub-rule left there.
				return;
			}
			else
			{
				throw;
			}
		}
		returnAST = updateWhatPart_AST;
	}

	public void setClause() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST setClause_AST = null;
		antlr.collections.AST columnNameResult_AST = null;
		antlr.collections.AST setCompoundResult_AST = null;
		antlr.collections.AST expressionResult_AST = null;
		antlr.collections.AST expressionListResult_AST = null;
		antlr.IToken  variableToken = null;
		antlr.collections.AST variableToken_AST = null;
		antlr.collections.AST setClauseVariableResult_AST = null;
		
		try {      // for error handling
			if ((tokenSet_56_.member(LA(1)))) {
				columnName();
				if (0 == inputState.guessing)
				{
					columnNameResult_AST = (antlr.collections.AST)returnAST;
				}
				{
					// The outer switch separates the assignment forms from the parenthesised list
					// form; the inner one tells a plain '=', which creates no node, from a
					// compound operator, whose node later becomes the head.
					switch ( LA(1) )
					{
					case EQUALS:
					case PERCENT:
					case 1092:
					case 1267:
					case 1269:
					case 1270:
					case 1271:
					case 1272:
					case 1273:
					{
						{
							switch ( LA(1) )
							{
							case EQUALS:
							{
								match(EQUALS);
								break;
							}
							case PERCENT:
							case 1092:
							case 1267:
							case 1269:
							case 1270:
							case 1271:
							case 1272:
							case 1273:
							{
								setCompound();
								if (0 == inputState.guessing)
								{
									setCompoundResult_AST = (antlr.collections.AST)returnAST;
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
							expressionResult_AST = (antlr.collections.AST)returnAST;
						}
						break;
					}
					case LPAREN:
					{
						expressionList();
						if (0 == inputState.guessing)
						{
							expressionListResult_AST = (antlr.collections.AST)returnAST;
						}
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
					setClause_AST = currentAST.root;
					
					// A parenthesised list is retyped in place to Parameters before it is
					// attached.
					if (expressionListResult_AST != null)
					{
						expressionListResult_AST.Type = StructureParser.Parameters;
					}

					// A compound operator node, when present, heads the item; plain '=' and the
					// list form get a fresh UpdateSet head. For 'c = 5' the tree is UpdateSet over
					// c and 5, and with a compound operator the operator node takes UpdateSet's
					// place.
					antlr.collections.AST setCompoundResultInUpdateSet = (setCompoundResult_AST != null) ? setCompoundResult_AST : (antlr.collections.AST)astFactory.create(StructureParser.UpdateSet,"UpdateSet");
					
					setClause_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
						setCompoundResultInUpdateSet, columnNameResult_AST, expressionResult_AST, expressionListResult_AST}));
					currentAST.root = setClause_AST;
					if ( setClause_AST!=null && setClause_AST.getFirstChild() != null )
						currentAST.child = setClause_AST.getFirstChild();
					else
						currentAST.child = setClause_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((LA(1) == Variable)) {
				variableToken = LT(1);
				variableToken_AST = astFactory.create(variableToken);
				match(Variable);
				setClauseVariable();
				if (0 == inputState.guessing)
				{
					setClauseVariableResult_AST = (antlr.collections.AST)returnAST;
				}
				if ( 0==inputState.guessing ) {
					setClause_AST = currentAST.root;
					// In objects-only mode the rule returns before assembling, leaving returnAST
					// as setClauseVariable set it.
					if (m_ObjectsOnly) return;
					// The first child is captured before make because make clears the root's first
					// child; adding it back after the variable token puts the variable in front of
					// the existing children. If setClauseVariable returned V over a and b, the
					// result is V over @var, a and b.
					antlr.collections.AST otherChildren = setClauseVariableResult_AST.getFirstChild();
					
					setClause_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
						setClauseVariableResult_AST, variableToken_AST, otherChildren}));
					currentAST.root = setClause_AST;
					if ( setClause_AST!=null && setClause_AST.getFirstChild() != null )
						currentAST.child = setClause_AST.getFirstChild();
					else
						currentAST.child = setClause_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		catch ( antlr.RecognitionException ex ) {
			if (0==inputState.guessing)
			{
				// Hands PartialAST an UpdateSet head plus every piece parsed so far; pieces not
				// yet reached are still null.
				PartialAST(ex,  new antlr.collections.AST[]{astFactory.create(UpdateSet), columnNameResult_AST, setCompoundResult_AST, expressionResult_AST, expressionListResult_AST, variableToken_AST, setClauseVariableResult_AST});
			}
			else
			{
				throw;
			}
		}
		// setClause_AST is assigned only after a whole alternative has parsed, so when the catch
		// above has run it is still null here.
		returnAST = setClause_AST;
	}
	
	/// <summary>
	/// Parses a comma-separated list of update options. addASTChild makes the first UpdateOption
	/// node the root and links the rest as its siblings, so the result is a flat chain such as
	/// Opt1, Opt2, Opt3 rather than a parent with children. Commas leave no nodes.
	/// </summary>
	public void updateOptionList() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateOptionList_AST = null;
		
		updateOption();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, (antlr.collections.AST)returnAST);
		}
		{    // ( ... )*
			for (;;)
			{
				if ((LA(1) == COMMA))
				{
					match(COMMA);
					updateOption();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, (antlr.collections.AST)returnAST);
					}
				}
				else
				{
					break;
				}
			}
		}    // ( ... )*
		updateOptionList_AST = currentAST.root;
		returnAST = updateOptionList_AST;
	}
	
	/// <summary>
	/// Parses one option and wraps its tokens under an UpdateOption node. The forms are ALL; INDEX;
	/// a keyword optionally followed by an integer and then PERCENT or another keyword; a keyword
	/// or ROWCOUNT, then '=', then an integer, hex literal, ON or OFF; or a keyword followed by ON
	/// PARTITIONS and a parenthesised list of numbers and ranges.
	/// </summary>
	public void updateOption() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateOption_AST = null;
		
		switch ( LA(1) )
		{
		case ALL:
		{
			antlr.collections.AST ALL_AST = null;
			ALL_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, ALL_AST);
			match(ALL);
			break;
		}
		case INDEX:
		{
			antlr.collections.AST INDEX_AST = null;
			INDEX_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, INDEX_AST);
			match(INDEX);
			break;
		}
		default:
			// This alternative is tested first, so when the following tests would also fit, the
			// bare-keyword form wins; tokenSet_288_ restricts the token after the keyword.
			if ((tokenSet_2_.member(LA(1))) && (tokenSet_288_.member(LA(2)))) {
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				{
					// After the keyword an integer is optional; without one, the next token must
					// be in tokenSet_103_ or the option is rejected.
					if ((LA(1) == Integer))
					{
						antlr.collections.AST Integer_AST = null;
						Integer_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, Integer_AST);
						match(Integer);
						{
							if ((LA(1) == PERCENT))
							{
								antlr.collections.AST PERCENT_AST = null;
								PERCENT_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, PERCENT_AST);
								match(PERCENT);
							}
							else if ((tokenSet_2_.member(LA(1))))
							{
								keyword();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
							else
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						}
					}
					else if (!(tokenSet_103_.member(LA(1))))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
			}
			else if ((tokenSet_289_.member(LA(1)))&&(LA(2) == EQUALS)) {
				{
					if ((tokenSet_2_.member(LA(1))))
					{
						keyword();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1) == ROWCOUNT))
					{
						antlr.collections.AST ROWCOUNT_AST = null;
						ROWCOUNT_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, ROWCOUNT_AST);
						match(ROWCOUNT);
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
				// The '=' is matched but gets no node, so 'ROWCOUNT = 10' yields UpdateOption over
				// ROWCOUNT and 10.
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					case Integer:
					{
						antlr.collections.AST Integer_AST = null;
						Integer_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, Integer_AST);
						match(Integer);
						break;
					}
					case HexLiteral:
					{
						antlr.collections.AST HexLiteral_AST = null;
						HexLiteral_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, HexLiteral_AST);
						match(HexLiteral);
						break;
					}
					case ON:
					{
						antlr.collections.AST ON_AST = null;
						ON_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, ON_AST);
						match(ON);
						break;
					}
					case OFF:
					{
						antlr.collections.AST OFF_AST = null;
						OFF_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, OFF_AST);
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
			else if ((tokenSet_2_.member(LA(1))) && (LA(2) == ON)) {
				// The partition form keeps every token except the commas, including ON, PARTITIONS
				// and both parentheses: 'k ON PARTITIONS (1 TO 3, 5)' yields the children k, ON,
				// PARTITIONS, (, 1, TO, 3, 5 and ).
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				antlr.collections.AST ON_AST = null;
				ON_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, ON_AST);
				match(ON);
				antlr.collections.AST PARTITIONS_AST = null;
				PARTITIONS_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, PARTITIONS_AST);
				match(PARTITIONS);
				antlr.collections.AST LPAREN_AST = null;
				LPAREN_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, LPAREN_AST);
				match(LPAREN);
				{
					antlr.collections.AST Integer_AST = null;
					Integer_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, Integer_AST);
					match(Integer);
					{
						// After the first number, COMMA or RPAREN continue without a range, while
						// TO adds an 'a TO b' range.
						switch ( LA(1) )
						{
						case COMMA:
						{
							break;
						}
						case RPAREN:
						{
							break;
						}
						case TO:
						{
							{
								antlr.collections.AST TO_AST = null;
								TO_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, TO_AST);
								match(TO);
								antlr.collections.AST Integer_AST_2 = null;
								Integer_AST_2 = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, Integer_AST_2);
								match(Integer);
							}
							break;
						}
						default:
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						}
					}
					{    // ( ... )*
						// Each further comma brings another number, optionally a range; the loop
						// stops at the first token that is not a comma, and that token must then
						// be RPAREN.
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								match(COMMA);
								antlr.collections.AST Integer_AST_3 = null;
								Integer_AST_3 = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, Integer_AST_3);
								match(Integer);
								{
									switch ( LA(1) )
									{
									case RPAREN:
									case COMMA:
									{
										break;
									}
									case TO:
									{
										{
											antlr.collections.AST TO_AST_2 = null;
											TO_AST_2 = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, TO_AST_2);
											match(TO);
											antlr.collections.AST Integer_AST_4 = null;
											Integer_AST_4 = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, Integer_AST_4);
											match(Integer);
										}
										break;
									}
									default:
									{
										throw new antlr.NoViableAltException(LT(1), getFilename());
									}
									}
								}
							}
							else
							{
								break;
							}
						}
					}    // ( ... )*
					antlr.collections.AST RPAREN_AST = null;
					RPAREN_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, RPAREN_AST);
					match(RPAREN);
				}
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			break;
		}
		// The flat token list collected in currentAST becomes the children of a new UpdateOption
		// node; for 'INDEX' the result is UpdateOption over INDEX.
		if ( 0==inputState.guessing ) {
			updateOption_AST = currentAST.root;
			
			updateOption_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{astFactory.create(UpdateOption, "UpdateOption"), updateOption_AST}));

			currentAST.root = updateOption_AST;
			if ( updateOption_AST!=null && updateOption_AST.getFirstChild() != null )
				currentAST.child = updateOption_AST.getFirstChild();
			else
				currentAST.child = updateOption_AST;
			currentAST.advanceChildToEnd();
		}
		updateOption_AST = currentAST.root;
		returnAST = updateOption_AST;
	}
	
	/// <summary>
	/// Parses 'TOP (expr) [PERCENT]' for MERGE. The result is a TopPart node built from TOP, with
	/// the expression and an Options node as children; Options is always created, holding PERCENT
	/// when present and childless otherwise.
	/// </summary>
	public void mergeTop() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeTop_AST = null;
		antlr.IToken  top = null;
		antlr.collections.AST top_AST = null;
		antlr.IToken  lparen = null;
		antlr.collections.AST lparen_AST = null;
		antlr.collections.AST subqueryExpressionResult_AST = null;
		antlr.IToken  rparen = null;
		antlr.collections.AST rparen_AST = null;
		antlr.IToken  percent = null;
		antlr.collections.AST percent_AST = null;
		
		top = LT(1);
		top_AST = astFactory.create(top);
		match(TOP);
		lparen = LT(1);
		lparen_AST = astFactory.create(lparen);
		match(LPAREN);
		subqueryExpression();
		if (0 == inputState.guessing)
		{
			subqueryExpressionResult_AST = (antlr.collections.AST)returnAST;
		}
		rparen = LT(1);
		rparen_AST = astFactory.create(rparen);
		match(RPAREN);
		{
			// PERCENT is optional; without it the next token must be in tokenSet_118_ or parsing
			// fails here.
			if ((LA(1) == PERCENT))
			{
				percent = LT(1);
				percent_AST = astFactory.create(percent);
				match(PERCENT);
			}
			else if (!(tokenSet_118_.member(LA(1))))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		if ( 0==inputState.guessing ) {
			mergeTop_AST = currentAST.root;
			// Objects-only mode returns before the span change and assembly, leaving returnAST as
			// subqueryExpression set it. The casts that follow need both nodes to be
			// Syntax.Element instances or they throw InvalidCastException; the copy widens the
			// expression's span to cover its parentheses.
			if (m_ObjectsOnly) return;
			((ZalriLio.DalbeBex.ASTParser.Syntax.Element)subqueryExpressionResult_AST).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)lparen_AST).TreeStart;
			((ZalriLio.DalbeBex.ASTParser.Syntax.Element)subqueryExpressionResult_AST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)rparen_AST).TreeEnd;
			// 'TOP (10) PERCENT' gives TopPart over the expression for 10 and an Options node over
			// PERCENT.
			mergeTop_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
				NodeByCombiningTokens(TopPart, top_AST), subqueryExpressionResult_AST, 	
				(antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{astFactory.create(Options,"Options"), percent_AST}))
			}));
			currentAST.root = mergeTop_AST;
			if ( mergeTop_AST!=null && mergeTop_AST.getFirstChild() != null )
				currentAST.child = mergeTop_AST.getFirstChild();
			else
				currentAST.child = mergeTop_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = mergeTop_AST;
	}
		
	/// <summary>
	/// Parses the MERGE target, the USING source and the ON condition in that fixed order and makes
	/// them the three children of a MergeTables node; make drops any that came back null.
	/// </summary>
	public void mergeTables() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeTables_AST = null;
		antlr.collections.AST mergeTargetResult_AST = null;
		antlr.collections.AST mergeSourceResult_AST = null;
		antlr.collections.AST mergeConditionResult_AST = null;
		
		mergeTarget();
		if (0 == inputState.guessing)
		{
			mergeTargetResult_AST = (antlr.collections.AST)returnAST;
		}
		mergeSource();
		if (0 == inputState.guessing)
		{
			mergeSourceResult_AST = (antlr.collections.AST)returnAST;
		}
		mergeCondition();
		if (0 == inputState.guessing)
		{
			mergeConditionResult_AST = (antlr.collections.AST)returnAST;
		}
		if ( 0==inputState.guessing ) {
			mergeTables_AST = currentAST.root;
			mergeTables_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
				astFactory.create(MergeTables,"MergeTables"), mergeTargetResult_AST, mergeSourceResult_AST, 	
				mergeConditionResult_AST
			})
);
			currentAST.root = mergeTables_AST;
			if ( mergeTables_AST!=null && mergeTables_AST.getFirstChild() != null )
				currentAST.child = mergeTables_AST.getFirstChild();
			else
				currentAST.child = mergeTables_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = mergeTables_AST;
	}

	/// <summary>
	/// Wraps the flat sibling chain from mergeActionList under one MergeActionList node, so 'WHEN
	/// MATCHED ... WHEN NOT MATCHED ...' becomes MergeActionList over WhenMatched and
	/// WhenNotMatchedByTarget.
	/// </summary>
	public void mergeWhen() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeWhen_AST = null;
		antlr.collections.AST mergeActionListResult_AST = null;
		
		mergeActionList();
		if (0 == inputState.guessing)
		{
			mergeActionListResult_AST = (antlr.collections.AST)returnAST;
		}
		if ( 0==inputState.guessing ) {
			mergeWhen_AST = currentAST.root;
			// In objects-only mode the unwrapped action chain stays in returnAST.
			if (m_ObjectsOnly) return;
			mergeWhen_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
				astFactory.create(MergeActionList,"MergeActionList"), mergeActionListResult_AST
			})
);
			currentAST.root = mergeWhen_AST;
			if ( mergeWhen_AST!=null && mergeWhen_AST.getFirstChild() != null )
				currentAST.child = mergeWhen_AST.getFirstChild();
			else
				currentAST.child = mergeWhen_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = mergeWhen_AST;
	}
	
	/// <summary>
	/// Parses the optional OUTPUT clause and optional OPTION part that end a MERGE and returns them
	/// as two sibling nodes, not one tree: make is given a null root, so it links the children into
	/// a chain headed by the first. Absent parts are replaced by empty OutputClause or OptionPart
	/// nodes, so outside trial parses callers get exactly two siblings in that order.
	/// </summary>
	public void mergeOutputOption() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeOutputOption_AST = null;
		antlr.collections.AST outputClauseResult_AST = null;
		antlr.collections.AST optionPartResult_AST = null;
		
		{
			// OUTPUT starts the clause only when the second token fits tokenSet_40_; otherwise the
			// token pair must fit tokenSet_116_ and tokenSet_47_, and the clause is skipped.
			if ((LA(1) == OUTPUT) && (tokenSet_40_.member(LA(2)))) {
				outputClause();
				if (0 == inputState.guessing)
				{
					outputClauseResult_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if ((tokenSet_116_.member(LA(1))) && (tokenSet_47_.member(LA(2)))) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		{
			if ((LA(1) == OPTION))
			{
				optionPart();
				if (0 == inputState.guessing)
				{
					optionPartResult_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if (!(tokenSet_43_.member(LA(1))))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		if ( 0==inputState.guessing ) {
			mergeOutputOption_AST = currentAST.root;
			
			if (outputClauseResult_AST == null)
			{
				outputClauseResult_AST = astFactory.create(OutputClause);
			}
			if (optionPartResult_AST == null)
			{
				optionPartResult_AST = astFactory.create(OptionPart);
			}
			mergeOutputOption_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
				null, outputClauseResult_AST, optionPartResult_AST}));
			currentAST.root = mergeOutputOption_AST;
			if ( mergeOutputOption_AST!=null && mergeOutputOption_AST.getFirstChild() != null )
				currentAST.child = mergeOutputOption_AST.getFirstChild();
			else
				currentAST.child = mergeOutputOption_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = mergeOutputOption_AST;
	}
			
	public void mergeTarget() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeTarget_AST = null;
		antlr.collections.AST objectNameOrNormalEtcResult_AST = null;
		antlr.IToken  into = null;
		antlr.collections.AST into_AST = null;
		antlr.IToken  v = null;
		antlr.collections.AST v_AST = null;
		antlr.collections.AST withTableHintsResult_AST = null;
		antlr.IToken  asToken = null;
		antlr.collections.AST asToken_AST = null;
		
		{
			if ((LA(1) == INTO))
			{
				into = LT(1);
				into_AST = astFactory.create(into);
				match(INTO);
			}
			else if (!(tokenSet_110_.member(LA(1))))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		{
			if ((tokenSet_111_.member(LA(1))))
			{
				objectNameOrNormalFunction();
				if (0 == inputState.guessing)
				{
					objectNameOrNormalEtcResult_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if ((LA(1) == Variable))
			{
				v = LT(1);
				v_AST = astFactory.create(v);
				match(Variable);
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		{
			// Hints are optional; without them the next token must be in tokenSet_290_.
			if ((LA(1) == WITH || LA(1) == LPAREN))
			{
				withTableHints();
				if (0 == inputState.guessing)
				{
					withTableHintsResult_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if (!(tokenSet_290_.member(LA(1))))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		{
			// An alias is taken when the two-token lookahead fits; USING followed by a token in
			// tokenSet_244_ instead ends the target with no alias.
			if ((tokenSet_290_.member(LA(1))) && (tokenSet_2_.member(LA(2))) && (LA(1) != USING || LA(1) == AS))
			{
				if ((LA(1) == AS))
				{
					asToken = LT(1);
					asToken_AST = astFactory.create(asToken);
					match(AS);
				}
				else if (!(tokenSet_2_.member(LA(1))))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				identifier();
			}
			else if ((LA(1) == USING) && (tokenSet_244_.member(LA(2))))
			{
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
		}
		if ( 0==inputState.guessing ) {
			mergeTarget_AST = currentAST.root;
			
			antlr.collections.AST identifierParent = withTableHintsResult_AST;
			antlr.collections.AST withTableHintsParentSibling = null;
			// The node following the hints is detached before make so it does not ride along after
			// the hints under TableHints; with no hints both values stay null.
			if (withTableHintsResult_AST != null) {
				withTableHintsParentSibling = withTableHintsResult_AST.getNextSibling();
				withTableHintsResult_AST.setNextSibling(null);
			}
			
			// The branch above sets exactly one of name or variable, and ?? picks whichever it is.
			antlr.collections.AST variableOrObjectNameOrNormalEtcResult = objectNameOrNormalEtcResult_AST ?? v_AST;
			
			mergeTarget_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
				NodeByCombiningTokens(MergeTarget, into_AST), 
				(antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{NodeByCombiningTokens(AliasTable, asToken_AST), variableOrObjectNameOrNormalEtcResult})),
				(antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{NodeByCombiningTokens(TableHints, withTableHintsParentSibling), identifierParent}))
			}));

			currentAST.root = mergeTarget_AST;
			if ( mergeTarget_AST!=null && mergeTarget_AST.getFirstChild() != null )
				currentAST.child = mergeTarget_AST.getFirstChild();
			else
				currentAST.child = mergeTarget_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = mergeTarget_AST;
	}
						
	/// <summary>
	/// Parses 'USING table-source' into a MergeSource node, built from the USING token, over the
	/// tableSource result.
	/// </summary>
	public void mergeSource() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeSource_AST = null;
		antlr.IToken  usingToken = null;
		antlr.collections.AST usingToken_AST = null;
		antlr.collections.AST tableSourceResult_AST = null;

		usingToken = LT(1);
		usingToken_AST = astFactory.create(usingToken);
		match(USING);
		tableSource();
		if (0 == inputState.guessing)
		{
			tableSourceResult_AST = (antlr.collections.AST)returnAST;
		}
		if ( 0==inputState.guessing ) {
			mergeSource_AST = currentAST.root;
			mergeSource_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
				NodeByCombiningTokens(MergeSource, usingToken_AST), tableSourceResult_AST
			})
);
			currentAST.root = mergeSource_AST;
			if ( mergeSource_AST!=null && mergeSource_AST.getFirstChild() != null )
				currentAST.child = mergeSource_AST.getFirstChild();
			else
				currentAST.child = mergeSource_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = mergeSource_AST;
	}
	
	/// <summary>
	/// Parses 'ON condition'. Only the first child of the searchCondition result is kept and its
	/// root is dropped; that child goes under a SearchCondition node built from the ON token, so
	/// 'ON t.id = s.id' gives SearchCondition over the comparison tree.
	/// </summary>
	public void mergeCondition() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeCondition_AST = null;
		antlr.IToken  on = null;
		antlr.collections.AST on_AST = null;
		antlr.collections.AST searchConditionResult_AST = null;
		
		on = LT(1);
		on_AST = astFactory.create(on);
		match(ON);
		searchCondition();
		if (0 == inputState.guessing)
		{
			searchConditionResult_AST = (antlr.collections.AST)returnAST;
		}
		if ( 0==inputState.guessing ) {
			mergeCondition_AST = currentAST.root;
			// In objects-only mode the rule returns before unwrapping, so returnAST still holds
			// the full searchCondition result.
			if (m_ObjectsOnly) return;
			antlr.collections.AST sqlExpression = searchConditionResult_AST.getFirstChild();
			
			mergeCondition_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
				NodeByCombiningTokens(SearchCondition, on_AST), sqlExpression
			})
);
			currentAST.root = mergeCondition_AST;
			if ( mergeCondition_AST!=null && mergeCondition_AST.getFirstChild() != null )
				currentAST.child = mergeCondition_AST.getFirstChild();
			else
				currentAST.child = mergeCondition_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = mergeCondition_AST;
	}
	
	/// <summary>
	/// Parses one or more WHEN actions and, like updateOptionList, returns them as a flat sibling
	/// chain headed by the first; it stops at the first token that is not WHEN.
	/// </summary>
	public void mergeActionList() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeActionList_AST = null;
		
		mergeAction();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, (antlr.collections.AST)returnAST);
		}
		{    // ( ... )*
			for (;;)
			{
				if ((LA(1) == WHEN))
				{
					mergeAction();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, (antlr.collections.AST)returnAST);
					}
				}
				else
				{
					break;
				}
			}
		}    // ( ... )*
		mergeActionList_AST = currentAST.root;
		returnAST = mergeActionList_AST;
	}
	
	/// <summary>
	/// Parses one WHEN branch of a MERGE: 'WHEN NOT &lt;keyword&gt; [BY TARGET|SOURCE] [AND cond]
	/// THEN action' or 'WHEN &lt;keyword&gt; [AND cond] THEN action'. The NOT form is tested first,
	/// so WHEN NOT always takes it.
	/// </summary>
	public void mergeAction() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeAction_AST = null;
		antlr.IToken  when = null;
		antlr.collections.AST when_AST = null;
		antlr.IToken  notToken = null;
		antlr.collections.AST notToken_AST = null;
		antlr.collections.AST keywordResult_AST = null;
		antlr.IToken  by = null;
		antlr.collections.AST by_AST = null;
		antlr.collections.AST targetOrSource_AST = null;
		antlr.collections.AST mergeSearchConditionResult_AST = null;
		antlr.IToken  then = null;
		antlr.collections.AST then_AST = null;
		antlr.collections.AST mergeMatchResult_AST = null;
		antlr.IToken  when_2 = null;
		antlr.collections.AST when_2_AST = null;
		antlr.collections.AST keywordResult2_AST = null;
		antlr.collections.AST mergeSearchConditionResult2_AST = null;
		antlr.IToken  then_2 = null;
		antlr.collections.AST then_2_AST = null;
		antlr.collections.AST mergeMatchResult2_AST = null;
		
		if ((LA(1) == WHEN) && (LA(2) == NOT)) {
			when = LT(1);
			when_AST = astFactory.create(when);
			match(WHEN);
			notToken = LT(1);
			notToken_AST = astFactory.create(notToken);
			match(NOT);
			keyword();
			if (0 == inputState.guessing)
			{
				keywordResult_AST = (antlr.collections.AST)returnAST;
			}
			{
				// BY is optional; without it the next token must be AND or THEN.
				switch ( LA(1) )
				{
				case BY:
				{
					by = LT(1);
					by_AST = astFactory.create(by);
					match(BY);
					{
						switch ( LA(1) )
						{
						case TARGET:
						{
							targetOrSource_AST = astFactory.create(LT(1));
							match(TARGET);
							break;
						}
						case SOURCE:
						{
							targetOrSource_AST = astFactory.create(LT(1));
							match(SOURCE);
							break;
						}
						default:
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						}
					}
					break;
				}
				case AND:
				case THEN:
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
				// AND brings an extra condition; otherwise THEN must follow at once.
				switch ( LA(1) )
				{
				case AND:
				{
					mergeSearchCondition();
					if (0 == inputState.guessing)
					{
						mergeSearchConditionResult_AST = (antlr.collections.AST)returnAST;
					}
					break;
				}
				case THEN:
				{
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
			}
			then = LT(1);
			then_AST = astFactory.create(then);
			match(THEN);
			mergeMatch();
			if (0 == inputState.guessing)
			{
				mergeMatchResult_AST = (antlr.collections.AST)returnAST;
			}
			if ( 0==inputState.guessing ) {
				mergeAction_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				// The head type comes from the text of the TARGET or SOURCE token, lower-cased
				// before the compare: 'BY SOURCE' or 'by Source' gives WhenNotMatchedBySource,
				// while 'BY TARGET' or no BY clause at all gives WhenNotMatchedByTarget.
				int type = targetOrSource_AST != null && targetOrSource_AST.getText().ToLowerInvariant() == "source" ? WhenNotMatchedBySource : WhenNotMatchedByTarget;
				// All leading tokens up to TARGET or SOURCE fold into the head node, so the
				// keyword is not a separate child; the children are the condition if any, the THEN
				// node and the action.
				mergeAction_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
					NodeByCombiningTokens(type, when_AST, notToken_AST, keywordResult_AST, by_AST, targetOrSource_AST), mergeSearchConditionResult_AST, then_AST, mergeMatchResult_AST
				})
);
				currentAST.root = mergeAction_AST;
				if ( mergeAction_AST!=null && mergeAction_AST.getFirstChild() != null )
					currentAST.child = mergeAction_AST.getFirstChild();
				else
					currentAST.child = mergeAction_AST;
				currentAST.advanceChildToEnd();
			}
		}
		else if ((LA(1) == WHEN) && (tokenSet_2_.member(LA(2)))) {
			when_2 = LT(1);
			when_2_AST = astFactory.create(when_2);
			match(WHEN);
			keyword();
			if (0 == inputState.guessing)
			{
				keywordResult2_AST = (antlr.collections.AST)returnAST;
			}
			{
				switch ( LA(1) )
				{
				case AND:
				{
					mergeSearchCondition();
					if (0 == inputState.guessing)
					{
						mergeSearchConditionResult2_AST = (antlr.collections.AST)returnAST;
					}
					break;
				}
				case THEN:
				{
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
			}
			then_2 = LT(1);
			then_2_AST = astFactory.create(then_2);
			match(THEN);
			mergeMatch();
			if (0 == inputState.guessing)
			{
				mergeMatchResult2_AST = (antlr.collections.AST)returnAST;
			}
			if ( 0==inputState.guessing ) {
				mergeAction_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				// In the matched form only WHEN goes into the head; the keyword stays a child,
				// ahead of the condition, THEN and the action.
				mergeAction_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
					NodeByCombiningTokens(StructureParser.WhenMatched, when_2_AST), keywordResult2_AST, mergeSearchConditionResult2_AST, then_2_AST, mergeMatchResult2_AST
				})
);
				currentAST.root = mergeAction_AST;
				if ( mergeAction_AST!=null && mergeAction_AST.getFirstChild() != null )
					currentAST.child = mergeAction_AST.getFirstChild();
				else
					currentAST.child = mergeAction_AST;
				currentAST.advanceChildToEnd();
			}
		}
		else {
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		returnAST = mergeAction_AST;
	}
						
	/// <summary>
	/// Matches AND, which gets no node, and returns the searchCondition tree unchanged, so for 'AND
	/// s.x &gt; 0' the caller receives just the comparison. While guessing nothing is added and the
	/// result is null.
	/// </summary>
	public void mergeSearchCondition() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeSearchCondition_AST = null;
		antlr.collections.AST mergeSearchCondition2_AST = null;
		
		match(AND);
		searchCondition();
		if (0 == inputState.guessing)
		{
			mergeSearchCondition2_AST = (antlr.collections.AST)returnAST;
			astFactory.addASTChild(ref currentAST, (antlr.collections.AST)returnAST);
		}
		if ( 0==inputState.guessing ) {
			mergeSearchCondition_AST = currentAST.root;
			// This is the same node addASTChild just made the root, so the reassignment leaves the
			// tree as it is, and the anchoring below is the only effect.
			mergeSearchCondition_AST = mergeSearchCondition2_AST;
			currentAST.root = mergeSearchCondition_AST;
			if ( mergeSearchCondition_AST!=null && mergeSearchCondition_AST.getFirstChild() != null )
				currentAST.child = mergeSearchCondition_AST.getFirstChild();
			else
				currentAST.child = mergeSearchCondition_AST;
			currentAST.advanceChildToEnd();
		}
		mergeSearchCondition_AST = currentAST.root;
		returnAST = mergeSearchCondition_AST;
	}
	
	/// <summary>
	/// Parses the action after THEN: UPDATE with a SET part, DELETE alone, or INSERT with its
	/// values. Each becomes a MergeAction node built from the verb token, with the SET part or the
	/// insert values as its only child and no child for DELETE.
	/// </summary>
	public void mergeMatch() {
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST mergeMatch_AST = null;
		antlr.IToken  tupdate = null;
		antlr.collections.AST tupdate_AST = null;
		antlr.collections.AST updateSetPartResult_AST = null;
		antlr.IToken  tdelete = null;
		antlr.collections.AST tdelete_AST = null;
		antlr.IToken  tinsert = null;
		antlr.collections.AST tinsert_AST = null;
		antlr.collections.AST mergeInsertValuesResult_AST = null;
		
		switch ( LA(1) )
		{
		case UPDATE:
		{
			tupdate = LT(1);
			tupdate_AST = astFactory.create(tupdate);
			match(UPDATE);
			updateSetPart();
			if (0 == inputState.guessing)
			{
				updateSetPartResult_AST = (antlr.collections.AST)returnAST;
			}
			break;
		}
		case DELETE:
		{
			tdelete = LT(1);
			tdelete_AST = astFactory.create(tdelete);
			match(DELETE);
			break;
		}
		case INSERT:
		{
			tinsert = LT(1);
			tinsert_AST = astFactory.create(tinsert);
			match(INSERT);
			mergeInsertValues();
			if (0 == inputState.guessing)
			{
				mergeInsertValuesResult_AST = (antlr.collections.AST)returnAST;
			}
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		}
		if ( 0==inputState.guessing ) {
			mergeMatch_AST = currentAST.root;
			
			// Only one verb node is non-null, and the final else can only be DELETE because the
			// switch rejects any other token.
			if (tupdate_AST != null) {
				mergeMatch_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
					NodeByCombiningTokens(MergeAction, tupdate_AST), updateSetPartResult_AST
				})
	);
			} else if (tinsert_AST != null) {
				mergeMatch_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
					NodeByCombiningTokens(MergeAction, tinsert_AST), mergeInsertValuesResult_AST
				})
	);
			} else {
				mergeMatch_AST = (antlr.collections.AST)astFactory.make( (new antlr.collections.AST[]{
					NodeByCombiningTokens(MergeAction, tdelete_AST)
				})
	);
			}
			
			currentAST.root = mergeMatch_AST;
			if ( mergeMatch_AST!=null && mergeMatch_AST.getFirstChild() != null )
				currentAST.child = mergeMatch_AST.getFirstChild();
			else
				currentAST.child = mergeMatch_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = mergeMatch_AST;
	}
}
}
