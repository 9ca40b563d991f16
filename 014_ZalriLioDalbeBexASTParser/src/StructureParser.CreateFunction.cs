/*
 * Parses the pieces of a SQL CREATE FUNCTION statement: the parameter list, the RETURNS clause,
 * function options, the ORDER clause and the BEGIN…END body. It also parses WITH XMLNAMESPACES and
 * CTE statements, SELECT statements and data types. Each rule clears the shared returnAST, reads
 * tokens through LA, LT and match, and calls sub-rules, copying each sub-rule's returnAST right
 * after the call. It ends by leaving its own tree in returnAST for its caller. Trees are built
 * only while inputState.guessing is zero, so the same code also runs without building trees as a
 * trial inside syntactic predicates. When m_ObjectsOnly is set, several rules stop before building
 * trees, and dataType reports type names to m_ObjectReceiver through m_LastObjectName and
 * m_LastObjectCount, which it reads after dataTypeName and dataTypeParam run.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

using antlr;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Errors;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
	/// <summary>
	/// Parses a parenthesised parameter list. Two tokens of lookahead choose the empty form ( ) or
	/// a form whose first token after ( is a Variable; any other input throws NoViableAltException.
	/// </summary>
	public void functionParameterDefinitionList()//throws RecognitionException, TokenStreamException
{
		// Clearing returnAST first means a rule that exits early or builds nothing leaves null,
		// unless a sub-rule it called afterwards has stored its own tree there.
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST functionParameterDefinitionList_AST = null;
		antlr.collections.AST tableparams_AST = null;
		
		if ((LA(1)==LPAREN) && (LA(2)==RPAREN)) {
			antlr.collections.AST tmp174_AST = null;
			tmp174_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(LPAREN);
			antlr.collections.AST tmp175_AST = null;
			tmp175_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(RPAREN);
			if (0 == inputState.guessing)
			{
				functionParameterDefinitionList_AST = currentAST.root;
				// The empty list becomes one childless ProcedureParameterList node, which
				// NodeByCombiningTokens builds from the two parenthesis nodes.
				functionParameterDefinitionList_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(1)).add(NodeByCombiningTokens(StructureParser.ProcedureParameterList, (antlr.collections.AST)(tmp174_AST), (antlr.collections.AST)(tmp175_AST))));
				currentAST.root = functionParameterDefinitionList_AST;
				// This is the bookkeeping repeated in every rule: the finished tree becomes
				// currentAST's root, and child is moved to the end of its children so that any
				// later addASTChild would append after them.
				if ( functionParameterDefinitionList_AST!=null && functionParameterDefinitionList_AST.getFirstChild() != null )
					currentAST.child = functionParameterDefinitionList_AST.getFirstChild();
				else
					currentAST.child = functionParameterDefinitionList_AST;
				currentAST.advanceChildToEnd();
			}
		}
		else if ((LA(1)==LPAREN) && (LA(2)==Variable)) {
			antlr.collections.AST tmp176_AST = null;
			tmp176_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(LPAREN);
			// parameterCommaList leaves its tree in returnAST, so it has to be copied before the
			// next rule call overwrites it.
			parameterCommaList();
			if (0 == inputState.guessing)
			{
				tableparams_AST = (antlr.collections.AST)returnAST;
			}
			antlr.collections.AST tmp177_AST = null;
			tmp177_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(RPAREN);
			if (0 == inputState.guessing)
			{
				functionParameterDefinitionList_AST = currentAST.root;
				
							// In objects-only mode no tree is built here. The return skips the
							// final assignment, so returnAST still holds the tree
							// parameterCommaList stored.
							if (m_ObjectsOnly)
							{
								return;
							}

							// Here the root is a fresh ProcedureParameterList node labelled
							// FunctionParameterList, with the parameters as its children.
							// TreeStart and TreeEnd are taken from the ( and ) nodes so that the
							// span covers the parentheses, and both casts need the factory to
							// produce Element nodes.
							functionParameterDefinitionList_AST =
								(antlr.collections.AST) astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(StructureParser.ProcedureParameterList,"FunctionParameterList")).add(tableparams_AST));
							((Element) functionParameterDefinitionList_AST).TreeStart = ((Element) tmp176_AST).TreeStart;
							((Element) functionParameterDefinitionList_AST).TreeEnd = ((Element) tmp177_AST).TreeEnd;
							currentAST.root = functionParameterDefinitionList_AST;
							if ( functionParameterDefinitionList_AST!=null && functionParameterDefinitionList_AST.getFirstChild() != null )
								currentAST.child = functionParameterDefinitionList_AST.getFirstChild();
							else
								currentAST.child = functionParameterDefinitionList_AST;
							currentAST.advanceChildToEnd();
						
			}
		}
		else {
			// Reached when the list does not open with ( followed by ) or by a Variable.
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		returnAST = functionParameterDefinitionList_AST;
	}
	
	/// <summary>
	/// Parses what follows RETURNS. There are three forms: TABLE with an optional column list, a
	/// table variable followed by TABLE and a required column list, or a scalar data type whose
	/// first token is in tokenSet_17_. The two table forms give the same three-part tree.
	/// </summary>
	public void createFunctionReturns()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST createFunctionReturns_AST = null;
		antlr.IToken  t = null;
		antlr.collections.AST t_AST = null;
		antlr.IToken  l = null;
		antlr.collections.AST l_AST = null;
		antlr.collections.AST tbl_AST = null;
		antlr.IToken  r = null;
		antlr.collections.AST r_AST = null;
		antlr.IToken  v2 = null;
		antlr.collections.AST v2_AST = null;
		antlr.IToken  t2 = null;
		antlr.collections.AST t2_AST = null;
		antlr.IToken  l2 = null;
		antlr.collections.AST l2_AST = null;
		antlr.collections.AST tbl2_AST = null;
		antlr.IToken  r2 = null;
		antlr.collections.AST r2_AST = null;
		
		switch ( LA(1) )
		{
		case TABLE:
		{
			t = LT(1);
			t_AST = (antlr.collections.AST) astFactory.create(t);
			match(TABLE);
			{
			switch ( LA(1) )
			{
			case LPAREN:
			{
				l = LT(1);
				l_AST = (antlr.collections.AST) astFactory.create(l);
				match(LPAREN);
				tablePropertyList();
				if (0 == inputState.guessing)
				{
					tbl_AST = (antlr.collections.AST)returnAST;
				}
				r = LT(1);
				r_AST = (antlr.collections.AST) astFactory.create(r);
				match(RPAREN);
				break;
			}
			case WITH:
			case AS:
			// TABLE without a column list is accepted only when the next token is one of these
			// cases. That token is not consumed and is left for the caller.
			case 759:
			case 766:
			case BEGIN:
			case ORDER:
			{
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
				// On the early return below, returnAST keeps whatever the last sub-rule stored
				// there. That is the property list tree after TABLE ( … ), or null for a bare
				// TABLE, because the method cleared it on entry.
				createFunctionReturns_AST = currentAST.root;
				
									if (m_ObjectsOnly)
									{
										// If we're returning objects, we don't care about the
										// table-valued return so bail out now
										return;
									}

									// FunctionTableProperties is always present: a bare node for a
									// bare TABLE, or a node whose children are the property list
									// entries.
									antlr.collections.AST t_residue =
										(tbl_AST == null)
										? (antlr.collections.AST) astFactory.create(FunctionTableProperties, "FunctionTableProperties")
										: astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(FunctionTableProperties,"FunctionTableProperties")).add(tbl_AST));

									// Only a parsed column list gives a span, running from ( to ).
									// A bare TABLE leaves the properties node's span unset here.
									if (l_AST != null) {
										((Element) t_residue).TreeStart = ((Element) l_AST).TreeStart;
										((Element) t_residue).TreeEnd = ((Element) r_AST).TreeEnd;
									}
									
									// The result is a FunctionReturnsTable root built from the
									// TABLE token, with two children. The FunctionTableVariable
									// child stays empty in this form, so both table forms share
									// one shape.
									createFunctionReturns_AST = astFactory.make((new antlr.ASTArray(3))
											.add(NodeByCombiningTokens(StructureParser.FunctionReturnsTable, (antlr.collections.AST)(t_AST)))
											.add(astFactory.make( (new antlr.ASTArray(1)).add(astFactory.create(StructureParser.FunctionTableVariable))))
											.add(t_residue));
								
				
				currentAST.root = createFunctionReturns_AST;
				if ( createFunctionReturns_AST!=null && createFunctionReturns_AST.getFirstChild() != null )
					currentAST.child = createFunctionReturns_AST.getFirstChild();
				else
					currentAST.child = createFunctionReturns_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case Variable:
		{
			v2 = LT(1);
			v2_AST = (antlr.collections.AST) astFactory.create(v2);
			match(Variable);
			t2 = LT(1);
			t2_AST = (antlr.collections.AST) astFactory.create(t2);
			// After a table variable, TABLE and a parenthesised column list are both required,
			// unlike the bare TABLE form where the list is optional.
			match(TABLE);
			l2 = LT(1);
			l2_AST = (antlr.collections.AST) astFactory.create(l2);
			match(LPAREN);
			tablePropertyList();
			if (0 == inputState.guessing)
			{
				tbl2_AST = (antlr.collections.AST)returnAST;
			}
			r2 = LT(1);
			r2_AST = (antlr.collections.AST) astFactory.create(r2);
			match(RPAREN);
			if (0 == inputState.guessing)
			{
				createFunctionReturns_AST = currentAST.root;
				
									if (m_ObjectsOnly)
									{
										// If we're returning objects, we don't care about the
										// table-valued return so bail out now
										return;
									}

									antlr.collections.AST t_residue =
										(tbl2_AST == null)
										? (antlr.collections.AST) astFactory.create(FunctionTableProperties, "FunctionTableProperties")
										: astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(FunctionTableProperties,"FunctionTableProperties")).add(tbl2_AST));

									if (l2_AST != null) {
										((Element) t_residue).TreeStart = ((Element) l2_AST).TreeStart;
										((Element) t_residue).TreeEnd = ((Element) r2_AST).TreeEnd;
									}

									// This has the same shape as the TABLE form, except that
									// FunctionTableVariable now holds the variable node as its
									// child.
									createFunctionReturns_AST = astFactory.make((new antlr.ASTArray(3))
										.add(NodeByCombiningTokens(StructureParser.FunctionReturnsTable, (antlr.collections.AST)(t2_AST)))
										.add(astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(FunctionTableVariable,"FunctionTableVariable")).add(v2_AST)))
										.add(t_residue));
								
				
				currentAST.root = createFunctionReturns_AST;
				if ( createFunctionReturns_AST!=null && createFunctionReturns_AST.getFirstChild() != null )
					currentAST.child = createFunctionReturns_AST.getFirstChild();
				else
					currentAST.child = createFunctionReturns_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		default:
		{
			// Scalar return: addASTChild on an empty currentAST makes the dataType tree the root,
			// so it is returned unchanged. There is no objects-only return on this path, so
			// dataType still does its own object reporting.
			if (tokenSet_17_.member(LA(1)))
			{
				dataType();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				if (0 == inputState.guessing)
				{
					createFunctionReturns_AST = currentAST.root;
				}
				currentAST.root = createFunctionReturns_AST;
				if ( createFunctionReturns_AST!=null && createFunctionReturns_AST.getFirstChild() != null )
					currentAST.child = createFunctionReturns_AST.getFirstChild();
				else
					currentAST.child = createFunctionReturns_AST;
				currentAST.advanceChildToEnd();
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			break;
		}
		 }
		returnAST = createFunctionReturns_AST;
	}
	
	/// <summary>
	/// Parses one or more comma-separated function options. With no root node, addASTChild makes
	/// the first option tree the result and chains the later ones as its siblings. Options whose
	/// rule returns null, such as INLINE, are passed over by addASTChild.
	/// </summary>
	public void createFunctionHelperList()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST createFunctionHelperList_AST = null;
		
		createFunctionHelper();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{   // ( ... )*
			for (;;)
			{
				if ((LA(1)==COMMA))
				{
					match(COMMA);
					createFunctionHelper();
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
		}    // ( ... )*
		if (0 == inputState.guessing)
		{
			createFunctionHelperList_AST = currentAST.root;
		}
		currentAST.root = createFunctionHelperList_AST;
		if ( createFunctionHelperList_AST!=null && createFunctionHelperList_AST.getFirstChild() != null )
			currentAST.child = createFunctionHelperList_AST.getFirstChild();
		else
			currentAST.child = createFunctionHelperList_AST;
		currentAST.advanceChildToEnd();
		returnAST = createFunctionHelperList_AST;
	}
	
	/// <summary>
	/// Parses ORDER ( list ) and returns a ClrFunctionOrderClause node built from the ORDER token,
	/// with the list tree as its child. The parenthesis nodes are created and matched but not
	/// attached.
	/// </summary>
	public void clrFunctionOrderClause()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST clrFunctionOrderClause_AST = null;
		antlr.collections.AST def_AST = null;
		
		antlr.collections.AST tmp189_AST = null;
		tmp189_AST = (antlr.collections.AST) astFactory.create(LT(1));
		match(ORDER);
		antlr.collections.AST tmp190_AST = null;
		tmp190_AST = (antlr.collections.AST) astFactory.create(LT(1));
		match(LPAREN);
		clrFunctionOrderClauseList();
		if (0 == inputState.guessing)
		{
			def_AST = (antlr.collections.AST)returnAST;
		}
		antlr.collections.AST tmp191_AST = null;
		tmp191_AST = (antlr.collections.AST) astFactory.create(LT(1));
		match(RPAREN);
		if (0 == inputState.guessing)
		{
			clrFunctionOrderClause_AST = currentAST.root;
			clrFunctionOrderClause_AST = 
				astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(StructureParser.ClrFunctionOrderClause, (antlr.collections.AST)(tmp189_AST))).add(def_AST));
			currentAST.root = clrFunctionOrderClause_AST;
			if ( clrFunctionOrderClause_AST!=null && clrFunctionOrderClause_AST.getFirstChild() != null )
				currentAST.child = clrFunctionOrderClause_AST.getFirstChild();
			else
				currentAST.child = clrFunctionOrderClause_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = clrFunctionOrderClause_AST;
	}
	
	/// <summary>
	/// Parses a function body, either BEGIN ATOMIC WITH ( options ) … END or a plain BEGIN … END.
	/// Both branches return a flat sibling chain of BEGIN, the statements and END with no wrapper
	/// node, because make is given a null root.
	/// </summary>
	public void createFunctionStatements()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST createFunctionStatements_AST = null;
		antlr.IToken  b3 = null;
		antlr.collections.AST b3_AST = null;
		antlr.collections.AST stat_AST = null;
		antlr.IToken  e = null;
		antlr.collections.AST e_AST = null;
		antlr.IToken  b = null;
		antlr.collections.AST b_AST = null;
		antlr.collections.AST stat2_AST = null;
		antlr.IToken  e2 = null;
		antlr.collections.AST e2_AST = null;
		
		if ((LA(1)==BEGIN) && (LA(2)==ATOMIC)) {
			b3 = LT(1);
			b3_AST = (antlr.collections.AST) astFactory.create(b3);
			match(BEGIN);
			antlr.collections.AST tmp193_AST = null;
			tmp193_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(ATOMIC);
			antlr.collections.AST tmp194_AST = null;
			tmp194_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(WITH);
			antlr.collections.AST tmp195_AST = null;
			tmp195_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(LPAREN);
			// The atomic header is only consumed. The returned chain holds BEGIN, the statements
			// and END, so ATOMIC, WITH, the parentheses and the options do not appear in it.
			atomicOptionList();
			antlr.collections.AST tmp196_AST = null;
			tmp196_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(RPAREN);
			{ // ( ... )*
				// Any run of semicolons right after the header is skipped and produces no nodes.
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
			createFunctionStatementList();
			if (0 == inputState.guessing)
			{
				stat_AST = (antlr.collections.AST)returnAST;
			}
			e = LT(1);
			e_AST = (antlr.collections.AST) astFactory.create(e);
			match(END);
			if (0 == inputState.guessing)
			{
				createFunctionStatements_AST = currentAST.root;
				// make skips null entries. For example, an empty body BEGIN ATOMIC WITH (…) END
				// has a null statement list and yields just BEGIN with END as its sibling.
				createFunctionStatements_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(4)).add(null).add(b3_AST).add(stat_AST).add(e_AST));
				currentAST.root = createFunctionStatements_AST;
				if ( createFunctionStatements_AST!=null && createFunctionStatements_AST.getFirstChild() != null )
					currentAST.child = createFunctionStatements_AST.getFirstChild();
				else
					currentAST.child = createFunctionStatements_AST;
				currentAST.advanceChildToEnd();
			}
		}
		else if ((LA(1)==BEGIN) && (tokenSet_18_.member(LA(2))) && (LA(2)!=ATOMIC)) {
			b = LT(1);
			b_AST = (antlr.collections.AST) astFactory.create(b);
			match(BEGIN);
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
			createFunctionStatementList();
			if (0 == inputState.guessing)
			{
				stat2_AST = (antlr.collections.AST)returnAST;
			}
			e2 = LT(1);
			e2_AST = (antlr.collections.AST) astFactory.create(e2);
			match(END);
			if (0 == inputState.guessing)
			{
				createFunctionStatements_AST = currentAST.root;
				createFunctionStatements_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(4)).add(null).add(b_AST).add(stat2_AST).add(e2_AST));
				currentAST.root = createFunctionStatements_AST;
				if ( createFunctionStatements_AST!=null && createFunctionStatements_AST.getFirstChild() != null )
					currentAST.child = createFunctionStatements_AST.getFirstChild();
				else
					currentAST.child = createFunctionStatements_AST;
				currentAST.advanceChildToEnd();
			}
		}
		else {
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		returnAST = createFunctionStatements_AST;
	}
	
	/// <summary>
	/// Parses withXMLNamespacesClause followed either by a comma and a CTE statement, or directly
	/// by one SELECT, INSERT, UPDATE, DELETE or MERGE statement. Both forms give a
	/// WithXmlNamespaces root whose first child is the clause tree and whose second child is the
	/// rest.
	/// </summary>
	public void withXMLNamespacesStatement()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST withXMLNamespacesStatement_AST = null;
		antlr.collections.AST withXmlNamespacesClause_AST = null;
		antlr.IToken  c = null;
		antlr.collections.AST c_AST = null;
		antlr.collections.AST withStatement_AST = null;
		antlr.collections.AST stat_AST = null;
		antlr.collections.AST stat2_AST = null;
		antlr.collections.AST update_AST = null;
		antlr.collections.AST del_AST = null;
		antlr.collections.AST mer_AST = null;
		
		withXMLNamespacesClause();
		if (0 == inputState.guessing)
		{
			withXmlNamespacesClause_AST = (antlr.collections.AST)returnAST;
		}
		{
		switch ( LA(1) )
		{
		case COMMA:
		{
			c = LT(1);
			c_AST = (antlr.collections.AST) astFactory.create(c);
			match(COMMA);
			withStatement();
			if (0 == inputState.guessing)
			{
				withStatement_AST = (antlr.collections.AST)returnAST;
			}
			if (0 == inputState.guessing)
			{
				withXMLNamespacesStatement_AST = currentAST.root;
				// The comma token becomes a WithCteStatement node whose child is the withStatement
				// result. That node sits second under WithXmlNamespaces.
				withXMLNamespacesStatement_AST = astFactory.make( (new antlr.ASTArray(3)).add(
					astFactory.create(StructureParser.WithXmlNamespaces,"WithXmlNamespaces")).add(withXmlNamespacesClause_AST).add(
					astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(StructureParser.WithCteStatement, (antlr.collections.AST)(c_AST))).add(withStatement_AST))));
				currentAST.root = withXMLNamespacesStatement_AST;
				if ( withXMLNamespacesStatement_AST!=null && withXMLNamespacesStatement_AST.getFirstChild() != null )
					currentAST.child = withXMLNamespacesStatement_AST.getFirstChild();
				else
					currentAST.child = withXMLNamespacesStatement_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case LPAREN:
		case SELECT:
		case INSERT:
		case UPDATE:
		case DELETE:
		case MERGE:
		{
			// The inner switch repeats the outer case set to pick the statement rule. Exactly one
			// of the five result variables is set and the others stay null.
			switch ( LA(1) )
			{
			case LPAREN:
			case SELECT:
			{
				selectStatement();
				if (0 == inputState.guessing)
				{
					stat_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case INSERT:
			{
				insertStatement();
				if (0 == inputState.guessing)
				{
					stat2_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case UPDATE:
			{
				updateStatement();
				if (0 == inputState.guessing)
				{
					update_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case DELETE:
			{
				deleteStatement();
				if (0 == inputState.guessing)
				{
					del_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case MERGE:
			{
				mergeStatement();
				if (0 == inputState.guessing)
				{
					mer_AST = (antlr.collections.AST)returnAST;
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
				withXMLNamespacesStatement_AST = currentAST.root;
				// The null-rooted make drops the four empty statement slots and yields the one
				// parsed statement tree, which becomes the second child of WithXmlNamespaces.
				withXMLNamespacesStatement_AST = astFactory.make((new antlr.ASTArray(3)).add(
					astFactory.create(StructureParser.WithXmlNamespaces,"WithXmlNamespaces")).add(withXmlNamespacesClause_AST).add(
					astFactory.make( (new antlr.ASTArray(6)).add(null).add(stat_AST).add(stat2_AST).add(update_AST).add(del_AST).add(mer_AST))));
				currentAST.root = withXMLNamespacesStatement_AST;
				if ( withXMLNamespacesStatement_AST!=null && withXMLNamespacesStatement_AST.getFirstChild() != null )
					currentAST.child = withXMLNamespacesStatement_AST.getFirstChild();
				else
					currentAST.child = withXMLNamespacesStatement_AST;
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
		returnAST = withXMLNamespacesStatement_AST;
	}
	
	/// <summary>
	/// Parses a CTE list followed by one SELECT, INSERT, UPDATE, DELETE or MERGE statement. It
	/// returns a sibling chain: a WithCteList node holding the CTE trees, then the statement tree.
	/// Parse errors are caught so that a partial tree can take the statement's place outside
	/// guessing.
	/// </summary>
	public void withStatement()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST withStatement_AST = null;
		antlr.collections.AST withCteList_AST = null;
		antlr.collections.AST stat_AST = null;
		antlr.collections.AST stat2_AST = null;
		antlr.collections.AST update_AST = null;
		antlr.collections.AST del_AST = null;
		antlr.collections.AST mer_AST = null;
		
		try {      // for error handling
			withCteList();
			if (0 == inputState.guessing)
			{
				withCteList_AST = (antlr.collections.AST)returnAST;
			}
			{
			switch ( LA(1) )
			{
			case LPAREN:
			case SELECT:
			{
				selectStatement();
				if (0 == inputState.guessing)
				{
					stat_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case INSERT:
			{
				insertStatement();
				if (0 == inputState.guessing)
				{
					stat2_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case UPDATE:
			{
				updateStatement();
				if (0 == inputState.guessing)
				{
					update_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case DELETE:
			{
				deleteStatement();
				if (0 == inputState.guessing)
				{
					del_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case MERGE:
			{
				mergeStatement();
				if (0 == inputState.guessing)
				{
					mer_AST = (antlr.collections.AST)returnAST;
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
				withStatement_AST = currentAST.root;
				// The root is null again, so the result is the WithCteList subtree with the single
				// non-null statement tree as its next sibling.
				withStatement_AST = astFactory.make( (new antlr.ASTArray(7)).add(null).add(astFactory.make( (new antlr.ASTArray(2)).add(
					astFactory.create(WithCteList,"WithCteList")).add(withCteList_AST))).add(stat_AST).add(stat2_AST).add(update_AST).add(del_AST).add(mer_AST));
				currentAST.root = withStatement_AST;
				if ( withStatement_AST!=null && withStatement_AST.getFirstChild() != null )
					currentAST.child = withStatement_AST.getFirstChild();
				else
					currentAST.child = withStatement_AST;
				currentAST.advanceChildToEnd();
			}
		}
		catch (PartialASTException ex) {
			// Outside guessing, the pieces parsed before the failure are kept under an
			// ErrorStatement root, with the exception's partial tree first; pieces never reached
			// are null and make skips them. withCteList_AST goes in as it is, not wrapped in a
			// WithCteList node.
			if (0 == inputState.guessing)
			{
				withStatement_AST = (antlr.collections.AST) astFactory.make( (new antlr.ASTArray(8))
					.add(astFactory.create(StructureParser.ErrorStatement,"ErrorStatement"))
					.add(ex.PartialAST)
					.add(withCteList_AST)
					.add(stat_AST).add(stat2_AST).add(update_AST).add(del_AST).add(mer_AST));
			}
			else
			{
				// Inside a syntactic predicate the exception is rethrown, so the enclosing guess
				// fails instead of producing an error tree.
				throw;
			}
		}
		catch (antlr.RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				// Other recognition errors are passed to PartialAST together with everything
				// parsed so far. withStatement_AST itself is not assigned on this path.
				PartialAST(ex, null, withCteList_AST, stat_AST, stat2_AST, update_AST, del_AST, mer_AST);
			}
			else
			{
				throw;
			}
		}
		returnAST = withStatement_AST;
	}
	
	/// <summary>
	/// Parses a selectExpression followed by selectTail. It returns a SelectStatement node with the
	/// two trees as its children in that order; make leaves out either one if it is null.
	/// </summary>
	public void selectStatement()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST selectStatement_AST = null;
		antlr.collections.AST line1_AST = null;
		antlr.collections.AST line2_AST = null;
		
		selectExpression();
		if (0 == inputState.guessing)
		{
			line1_AST = (antlr.collections.AST)returnAST;
		}
		selectTail();
		if (0 == inputState.guessing)
		{
			line2_AST = (antlr.collections.AST)returnAST;
		}
		if (0 == inputState.guessing)
		{
			selectStatement_AST = currentAST.root;
			selectStatement_AST = astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(SelectStatement,"SelectStatement")).add(line1_AST).add(line2_AST));
			currentAST.root = selectStatement_AST;
			if ( selectStatement_AST!=null && selectStatement_AST.getFirstChild() != null )
				currentAST.child = selectStatement_AST.getFirstChild();
			else
				currentAST.child = selectStatement_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = selectStatement_AST;
	}
	
	/// <summary>
	/// Parses a data type: an optional NATIONAL, a name, an optional VARYING and optional
	/// parameters, or the DOUBLE PRECISION form. The tree is a DataType root with three children:
	/// the name, an Options node and a DataTypeParameters node. In objects-only mode the first form
	/// also reports type names and names found in the parameters to m_ObjectReceiver.
	/// </summary>
	public void dataType()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST dataType_AST = null;
		antlr.IToken  n = null;
		antlr.collections.AST n_AST = null;
		antlr.collections.AST datatypename_AST = null;
		antlr.IToken  vary = null;
		antlr.collections.AST vary_AST = null;
		antlr.collections.AST datatypeparameters_AST = null;
		string[] dataTypename = null;
		
		// Bit of a set-up to start capturing the data type name only when running objectsOnly
		int lastObjectCount = 0;
		// containsTypeArg records that dataTypeParam ran outside guessing. lastObjectCount stays 0
		// unless the objects-only capture below runs, and a value of 1 selects the xml case.
		bool containsTypeArg = false;
		
		if (tokenSet_19_.member(LA(1)))
		{
			{
			switch ( LA(1) )
			{
			case NATIONAL:
			{
				n = LT(1);
				n_AST = (antlr.collections.AST) astFactory.create(n);
				match(NATIONAL);
				break;
			}
			default:
			{
				// Without NATIONAL, the current token must be in tokenSet_13_ before dataTypeName
				// is tried.
				if (!tokenSet_13_.member(LA(1)))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				break;
			}
			 }
			}
			dataTypeName();
			if (0 == inputState.guessing)
			{
				datatypename_AST = (antlr.collections.AST)returnAST;
			}
			
						// Remember each data type scanned so we can pop it off the stack
						// if it uses a type parameter
						if (0 == inputState.guessing && m_ObjectsOnly) {
							// The name that dataTypeName left in m_LastObjectName moves into
							// dataTypename and the field is cleared. Any non-null m_LastObjectName
							// seen later can therefore only have come from dataTypeParam. For
							// example, with m_LastObjectCount at 0, lastObjectCount becomes 1.
							dataTypename = m_LastObjectName;
							lastObjectCount = m_LastObjectCount + 1;
							m_LastObjectName = null;
						}
						
			{
			switch ( LA(1) )
			{
			case VARYING:
			{
				vary = LT(1);
				vary_AST = (antlr.collections.AST) astFactory.create(vary);
				match(VARYING);
				break;
			}
			default:
			{
				if (!tokenSet_20_.member(LA(1)))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				break;
			}
			 }
			}
			{
			// Parameters are parsed only when ( is followed by a token in tokenSet_21_. Otherwise
			// the next two tokens must be in tokenSet_20_ and tokenSet_22_, or
			// NoViableAltException is thrown.
			if ((LA(1)==LPAREN) && (tokenSet_21_.member(LA(2))))
			{
				dataTypeParam();
				if (0 == inputState.guessing)
				{
					datatypeparameters_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					containsTypeArg = true;
				}
			}
			else if ((tokenSet_20_.member(LA(1))) && (tokenSet_22_.member(LA(2)))) {
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			if (0 == inputState.guessing)
			{
				dataType_AST = currentAST.root;
				
							// An empty DataTypeParameters node is supplied so that the DataType
							// tree always has its parameters child.
							if (datatypeparameters_AST == null)
								datatypeparameters_AST = astFactory.create(DataTypeParameters, "DataTypeParameters");
							
							// Options holds the NATIONAL and VARYING nodes, each one only if it
							// was matched, because make skips the null entries.
							dataType_AST = (antlr.collections.AST) astFactory.make( (new antlr.ASTArray(4)).add(astFactory.create(StructureParser.DataType,"DataType")).add(datatypename_AST).add(astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(6, "Options")).add(n_AST).add(vary_AST))).add(datatypeparameters_AST));
							
							// Reporting happens only outside guessing, since this block sits
							// inside the guessing check. The xml case applies when lastObjectCount
							// is 1, the type name's first entry equals xml in any letter case, and
							// dataTypeParam left a name in m_LastObjectName.
							if (m_ObjectsOnly && m_ObjectReceiver != null)
							{
								// Datatype names
								if (lastObjectCount == 1 && dataTypename[0] != null 
									&& dataTypename[0].ToLowerInvariant().Equals("xml")
									&& m_LastObjectName != null)
								{

									// tmp has nine slots. Slot 0 takes a fixed leading string and
									// the parameter name's entries fill from slot 1, so CopyTo
									// throws if m_LastObjectName has more than eight entries.
									string[] tmp = new string[9];

									m_LastObjectName.CopyTo(tmp, 1);
									
									tmp[0] = "RG::XMLSC:::";

									// The count passed is m_LastObjectCount + 2, one more than the
									// plain parameter report below uses, which covers the extra
									// leading slot.
									m_ObjectReceiver.MatchedSqlObject(tmp, m_LastObjectCount + 2);
									m_LastObjectName = null;
								}
								else if (!containsTypeArg || m_LastObjectName != null)
								{
									// Reached when there were no parameters or the parameters left
									// a name. The type name is reported unless BuiltInDatatypes
									// contains its first entry, and then any name from the
									// parameters. A parameterised type whose parameters left no
									// name reports nothing, not even its own name.
									if (dataTypename != null && !BuiltInDatatypes.Contains(dataTypename[0]))
									{
										m_ObjectReceiver.MatchedSqlObject(dataTypename, lastObjectCount);
									}

									if (m_LastObjectName != null)
									{
										m_ObjectReceiver.MatchedSqlObject(m_LastObjectName, m_LastObjectCount + 1);
									}
									m_LastObjectName = null;
								}	
							}

							currentAST.root = dataType_AST;
							if ( dataType_AST!=null && dataType_AST.getFirstChild() != null )
								currentAST.child = dataType_AST.getFirstChild();
							else
								currentAST.child = dataType_AST;
							currentAST.advanceChildToEnd();
			}
		}
		else if ((LA(1)==DOUBLE)) {
			antlr.collections.AST tmp205_AST = null;
			tmp205_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(DOUBLE);
			antlr.collections.AST tmp206_AST = null;
			tmp206_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(PRECISION);
			// For DOUBLE PRECISION a syntactic predicate decides whether parameters follow. mark
			// saves the input position and guessing is raised so no trees are built. A trial match
			// of ( either succeeds or is caught as a failed guess, and rewind restores the input
			// before the real parse.
			bool synPredMatched351 = false;
			if (((LA(1)==LPAREN) && (tokenSet_21_.member(LA(2))))) {
				int _m351 = mark();
				synPredMatched351 = true;
				inputState.guessing++;
				try {
					{
					match(LPAREN);
					}
				}
				catch (antlr.RecognitionException)
				{
					synPredMatched351 = false;
				}
				rewind(_m351);
				inputState.guessing--;
			}
			if ( synPredMatched351 )
			{
				dataTypeParam();
				if (0 == inputState.guessing)
				{
					datatypeparameters_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if ((tokenSet_20_.member(LA(1))) && (tokenSet_22_.member(LA(2)))) {
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			if (0 == inputState.guessing)
			{
				dataType_AST = currentAST.root;
				
							if (datatypeparameters_AST == null)
								datatypeparameters_AST = astFactory.create(DataTypeParameters, "DataTypeParameters");
							
							// The name is a DataTypeName node with the DOUBLE and PRECISION nodes
							// as children. Options is always empty here, and this branch does no
							// object reporting.
							dataType_AST = (antlr.collections.AST) astFactory.make( (new antlr.ASTArray(4))
									.add(astFactory.create(StructureParser.DataType,"DataType"))
									.add(astFactory.make( (new antlr.ASTArray(3))
										.add(astFactory.create(DataTypeName,"DataTypeName"))
										.add(tmp205_AST)
										.add(tmp206_AST)))
									.add(astFactory.create(StructureParser.Options))
									.add(datatypeparameters_AST));
							
							currentAST.root = dataType_AST;
							if ( dataType_AST!=null && dataType_AST.getFirstChild() != null )
								currentAST.child = dataType_AST.getFirstChild();
							else
								currentAST.child = dataType_AST;
							currentAST.advanceChildToEnd();
						
			}
		}
		else {
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		returnAST = dataType_AST;
	}
	
	/// <summary>
	/// Parses one or more comma-separated table properties into a flat sibling chain headed by the
	/// first property tree. Commas are matched without creating nodes.
	/// </summary>
	public void tablePropertyList()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST tablePropertyList_AST = null;
		
		tableProperty();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{ // ( ... )*
			for (;;)
			{
				if ((LA(1)==COMMA))
				{
					match(COMMA);
					tableProperty();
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
		if (0 == inputState.guessing)
		{
			tablePropertyList_AST = currentAST.root;
		}
		currentAST.root = tablePropertyList_AST;
		if ( tablePropertyList_AST!=null && tablePropertyList_AST.getFirstChild() != null )
			currentAST.child = tablePropertyList_AST.getFirstChild();
		else
			currentAST.child = tablePropertyList_AST;
		currentAST.advanceChildToEnd();
		returnAST = tablePropertyList_AST;
	}
	
	/// <summary>
	/// Parses comma-separated atomic options and chains them as siblings in the same way as
	/// tablePropertyList. At least one option is required.
	/// </summary>
	public void atomicOptionList() //throws RecognitionException, TokenStreamException
{
	returnAST = null;
	ASTPair currentAST=new ASTPair();
		antlr.collections.AST atomicOptionList_AST = null;
		
		atomicOption();
		if (0 == inputState.guessing) {
			astFactory.addASTChild( ref currentAST, returnAST );
		}
		{    // ( ... )*
			for (;;) {
				if ((LA(1)==COMMA)) {
					match(COMMA);
					atomicOption();
					if (0 == inputState.guessing) {
						astFactory.addASTChild( ref currentAST, returnAST );
					}
				} else {
					break;
				}
				
			}
		}    // ( ... )*
		if (0 == inputState.guessing) {
			atomicOptionList_AST = currentAST.root;
		}
		currentAST.root = atomicOptionList_AST;
		if ( atomicOptionList_AST!=null && atomicOptionList_AST.getFirstChild() != null )
			currentAST.child = atomicOptionList_AST.getFirstChild();
		else
			currentAST.child = atomicOptionList_AST;
		currentAST.advanceChildToEnd();
		returnAST = atomicOptionList_AST;
	}
	
	/// <summary>
	/// Collects zero or more statements as a sibling chain. It stops at the first token that
	/// neither starts a statement in tokenSet_23_ nor begins END CONVERSATION, and with no
	/// statements the result is null.
	/// </summary>
	public void createFunctionStatementList()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST createFunctionStatementList_AST = null;
		
		for (;;) {
			if ((tokenSet_23_.member(LA(1)))) {
				statementWithoutEnds();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else {
				// END also closes the function body, so END followed by CONVERSATION is confirmed
				// by a full trial parse of endConversationStatement under guessing. If the trial
				// succeeds, the input is rewound and the statement is parsed again, this time
				// building its tree.
				bool synPredMatched391 = false;
				if (((LA(1)==END) && (LA(2)==CONVERSATION))) {
					int _m391 = mark();
					synPredMatched391 = true;
					inputState.guessing++;
					try {
						{
						endConversationStatement();
						}
					}
					catch (antlr.RecognitionException)
					{
						synPredMatched391 = false;
					}
					rewind(_m391);
					inputState.guessing--;
				}
				if ( synPredMatched391 )
				{
					endConversationStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{ // ( ... )*
						// Semicolons after END CONVERSATION are consumed here without creating
						// nodes.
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
					// Any other token, including the END that closes the body, ends the list and
					// is left for the caller.
					break;
				}
			}
			
		}
		    // ( ... )*
		if (0 == inputState.guessing)
		{
			createFunctionStatementList_AST = currentAST.root;
		}
		currentAST.root = createFunctionStatementList_AST;
		if ( createFunctionStatementList_AST!=null && createFunctionStatementList_AST.getFirstChild() != null )
			currentAST.child = createFunctionStatementList_AST.getFirstChild();
		else
			currentAST.child = createFunctionStatementList_AST;
		currentAST.advanceChildToEnd();
		returnAST = createFunctionStatementList_AST;
	}
	
	/// <summary>
	/// Parses one function option. ENCRYPTION, SCHEMABINDING and NATIVE_COMPILATION return their
	/// own token node. RETURNS NULL ON NULL and CALLED ON NULL return a combined node with the
	/// keyword tree as its child, and EXEC or EXECUTE AS returns an EXECUTE node with the alias
	/// tree as its child.
	/// </summary>
	public void createFunctionHelper()//throws RecognitionException, TokenStreamException
{
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST createFunctionHelper_AST = null;
		antlr.IToken  a = null;
		antlr.collections.AST a_AST = null;
		antlr.IToken  a2 = null;
		antlr.collections.AST a2_AST = null;
		antlr.collections.AST n_AST = null;
		antlr.collections.AST n2_AST = null;
		antlr.IToken  exec1 = null;
		antlr.collections.AST exec1_AST = null;
		antlr.IToken  exec2 = null;
		antlr.collections.AST exec2_AST = null;
		antlr.IToken  aas = null;
		antlr.collections.AST aas_AST = null;
		
		switch ( LA(1) )
		{
		case ENCRYPTION:
		{
			antlr.collections.AST tmp210_AST = null;
			tmp210_AST = (antlr.collections.AST) astFactory.create(LT(1));
			// These single-keyword cases attach the node without checking guessing, and the
			// returned tree is just that one node.
			astFactory.addASTChild(ref currentAST, tmp210_AST);
			match(ENCRYPTION);
			createFunctionHelper_AST = currentAST.root;
			break;
		}
		case SCHEMABINDING:
		{
			antlr.collections.AST tmp211_AST = null;
			tmp211_AST = (antlr.collections.AST) astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp211_AST);
			match(SCHEMABINDING);
			createFunctionHelper_AST = currentAST.root;
			break;
		}
		case NATIVE_COMPILATION:
		{
			antlr.collections.AST tmp212_AST = null;
			tmp212_AST = (antlr.collections.AST) astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp212_AST);
			match(NATIVE_COMPILATION);
			createFunctionHelper_AST = currentAST.root;
			break;
		}
		// INLINE = ON or OFF is matched, but no node is attached, so currentAST.root stays null
		// and this option returns null.
		case INLINE:
		{
			antlr.collections.AST tmp213_AST = null;
			tmp213_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(INLINE);
			antlr.collections.AST tmp214_AST = null;
			tmp214_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(EQUALS);
			switch ( LA(1) )
			{
			case ON:
			{
				antlr.collections.AST tmp215_AST = null;
				tmp215_AST = (antlr.collections.AST) astFactory.create(LT(1));
				match(ON);
				break;
			}
			case OFF:
			{
				antlr.collections.AST tmp216_AST = null;
				tmp216_AST = (antlr.collections.AST) astFactory.create(LT(1));
				match(OFF);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			createFunctionHelper_AST = currentAST.root;
			break;
		}
		case RETURNS:
		{
			antlr.collections.AST tmp217_AST = null;
			tmp217_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(RETURNS);
			a = LT(1);
			a_AST = (antlr.collections.AST) astFactory.create(a);
			match(NULL);
			antlr.collections.AST tmp218_AST = null;
			tmp218_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(ON);
			a2 = LT(1);
			a2_AST = (antlr.collections.AST) astFactory.create(a2);
			match(NULL);
			// keyword parses the token after the second NULL, and its tree becomes the only child
			// of the combined node.
			keyword();
			if (0 == inputState.guessing)
			{
				n_AST = (antlr.collections.AST)returnAST;
			}
			if (0 == inputState.guessing)
			{
				createFunctionHelper_AST = currentAST.root;
				// All four matched tokens are passed to NodeByCombiningTokens in source order,
				// which gives the ReturnsNullOnNull root.
				createFunctionHelper_AST = astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(StructureParser.ReturnsNullOnNull, (antlr.collections.AST)(tmp217_AST), (antlr.collections.AST)(a_AST), (antlr.collections.AST)(tmp218_AST), (antlr.collections.AST)(a2_AST))).add(n_AST));
				currentAST.root = createFunctionHelper_AST;
				if ( createFunctionHelper_AST!=null && createFunctionHelper_AST.getFirstChild() != null )
					currentAST.child = createFunctionHelper_AST.getFirstChild();
				else
					currentAST.child = createFunctionHelper_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case CALLED:
		{
			antlr.collections.AST tmp219_AST = null;
			tmp219_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(CALLED);
			antlr.collections.AST tmp220_AST = null;
			tmp220_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(ON);
			antlr.collections.AST tmp221_AST = null;
			tmp221_AST = (antlr.collections.AST) astFactory.create(LT(1));
			match(NULL);
			keyword();
			if (0 == inputState.guessing)
			{
				n2_AST = (antlr.collections.AST)returnAST;
			}
			if (0 == inputState.guessing)
			{
				createFunctionHelper_AST = currentAST.root;
				createFunctionHelper_AST = astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(StructureParser.CalledOnNull, (antlr.collections.AST)(tmp219_AST), (antlr.collections.AST)(tmp220_AST), (antlr.collections.AST)(tmp221_AST))).add(n2_AST));
				currentAST.root = createFunctionHelper_AST;
				if ( createFunctionHelper_AST!=null && createFunctionHelper_AST.getFirstChild() != null )
					currentAST.child = createFunctionHelper_AST.getFirstChild();
				else
					currentAST.child = createFunctionHelper_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case EXEC:
		case EXECUTE:
		{
			// Only one of exec1_AST and exec2_AST gets set; the other is still null when both are
			// passed to NodeByCombiningTokens below.
			switch ( LA(1) )
			{
			case EXEC:
			{
				exec1 = LT(1);
				exec1_AST = (antlr.collections.AST) astFactory.create(exec1);
				match(EXEC);
				break;
			}
			case EXECUTE:
			{
				exec2 = LT(1);
				exec2_AST = (antlr.collections.AST) astFactory.create(exec2);
				match(EXECUTE);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			aas = LT(1);
			aas_AST = (antlr.collections.AST) astFactory.create(aas);
			match(AS);
			// a_AST is reused here to hold the alias tree; the only other place that sets it is
			// the RETURNS branch.
			alias();
			if (0 == inputState.guessing)
			{
				a_AST = (antlr.collections.AST)returnAST;
			}
			if (0 == inputState.guessing)
			{
				createFunctionHelper_AST = currentAST.root;
				createFunctionHelper_AST = (antlr.collections.AST) astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(StructureParser.EXECUTE, (antlr.collections.AST)(exec1_AST), (antlr.collections.AST)(exec2_AST), (antlr.collections.AST)(aas_AST))).add(a_AST));
				currentAST.root = createFunctionHelper_AST;
				if ( createFunctionHelper_AST!=null && createFunctionHelper_AST.getFirstChild() != null )
					currentAST.child = createFunctionHelper_AST.getFirstChild();
				else
					currentAST.child = createFunctionHelper_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		returnAST = createFunctionHelper_AST;
	}
	}
}
