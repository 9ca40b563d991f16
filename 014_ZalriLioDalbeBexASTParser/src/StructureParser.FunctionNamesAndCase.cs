/*
 * Parsing rules for SQL operators, rowset functions (OPENQUERY, OPENROWSET and the search
 * functions), function and data type names, function argument lists, CASE branches and TRIM
 * directions, written against the ANTLR 2 runtime. Each rule picks a branch by peeking at the next
 * token type with LA(1), consumes tokens with match, which throws on a mismatch, and hands its
 * tree to the caller through the shared returnAST field. A caller must copy returnAST right after
 * each sub-rule call, because the next call overwrites it. Tree building and name reporting run
 * only when inputState.guessing is 0, so trial parses leave no nodes or reports behind.
 * functionObjectName and dataTypeName also reset the m_LastObjectName and m_LastObjectCount fields
 * at the start of each name; functionObjectName reads them afterwards to report the name to
 * m_ObjectReceiver.
 */
using System;
using wc = antlr.collections;
namespace ZalriLio.DalbeBex.ASTParser{
		internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{

		/// <summary>
		/// Chooses between the arithmetic and bitwise operator rules from the next token alone. The
		/// result is the single operator node the sub-rule built. Any other token throws
		/// NoViableAltException before any input is consumed.
		/// </summary>
		public void expressionOperator() //throws RecognitionException, TokenStreamException
{
		// Cleared first so that a caller never reads a stale subtree from an earlier rule when
		// this one builds nothing, as happens while guessing.
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST expressionOperator_AST = null;
		
		switch ( LA(1) )
		{
		case PLUS:
		case MINUS:
		case STAR:
		case DIVIDE:
		case PERCENT:
		{
			arithmeticOperator();
			if (0 == inputState.guessing)
			{
				// currentAST starts empty, so the sub-rule's node becomes this rule's root. For
				// example, input "%" yields one PERCENT node as the whole result.
				astFactory.addASTChild( ref currentAST, returnAST);
			}
			expressionOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case AMPERSAND:
		case VERTICALLINE:
		case CIRCUMFLEX:
		{
			bitwiseOperator();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild( ref currentAST, returnAST);
			}
			expressionOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		returnAST = expressionOperator_AST;
}
		
	/// <summary>
	/// Each branch creates its node from LT(1) before calling match, because match advances the
	/// stream and LT(1) would then be the following token. Unlike most rules here, the node
	/// creation is not guarded by inputState.guessing.
	/// </summary>
	public void arithmeticOperator() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST arithmeticOperator_AST = null;
		
		switch ( LA(1) )
		{
		case PLUS:
		{
			antlr.collections.AST tmp452_AST = null;
			tmp452_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp452_AST);
			match(PLUS);
			arithmeticOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case MINUS:
		{
			antlr.collections.AST tmp453_AST = null;
			tmp453_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp453_AST);
			match(MINUS);
			arithmeticOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case STAR:
		{
			antlr.collections.AST tmp454_AST = null;
			tmp454_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp454_AST);
			match(STAR);
			arithmeticOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case DIVIDE:
		{
			antlr.collections.AST tmp455_AST = null;
			tmp455_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp455_AST);
			match(DIVIDE);
			arithmeticOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case PERCENT:
		{
			antlr.collections.AST tmp456_AST = null;
			tmp456_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp456_AST);
			match(PERCENT);
			arithmeticOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		returnAST = arithmeticOperator_AST;
}
		
	/// <summary>
	/// Has the same shape as arithmeticOperator, for the &amp;, | and ^ tokens: one token in, one
	/// node out, and anything else throws.
	/// </summary>
	public void bitwiseOperator() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST bitwiseOperator_AST = null;
		
		switch ( LA(1) )
		{
		case AMPERSAND:
		{
			antlr.collections.AST tmp457_AST = null;
			tmp457_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp457_AST);
			match(AMPERSAND);
			bitwiseOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case VERTICALLINE:
		{
			antlr.collections.AST tmp458_AST = null;
			tmp458_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp458_AST);
			match(VERTICALLINE);
			bitwiseOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case CIRCUMFLEX:
		{
			antlr.collections.AST tmp459_AST = null;
			tmp459_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp459_AST);
			match(CIRCUMFLEX);
			bitwiseOperator_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		returnAST = bitwiseOperator_AST;
}
		
	/// <summary>
	/// Builds the tree for a rowset source. OPENQUERY and OPENROWSET are parsed here, while
	/// CONTAINSTABLE, FREETEXTTABLE and OPENXML are handed to semanticSearchFunction. Locals
	/// declared but never filled on the chosen path stay null, and astFactory.make skips null
	/// entries, so each shape only gets the children that were actually parsed.
	/// </summary>
	public void rowsetFunction() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST rowsetFunction_AST = null;
		antlr.collections.AST c_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST e_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST f_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST i_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST l_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST n_AST_in = (antlr.collections.AST)null;
		antlr.IToken  bulk_option = null;
		antlr.collections.AST bulk_option_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST s_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST bulkopts_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST search_AST_in = (antlr.collections.AST)null;
		
		switch ( LA(1) )
		{
		case OPENQUERY:
		{
			// The keyword and parenthesis nodes are never attached with addASTChild. They only
			// feed NodeByCombiningTokens when the final tree is assembled below.
			antlr.collections.AST tmp460_AST = null;
			tmp460_AST = astFactory.create(LT(1));
			match(OPENQUERY);
			antlr.collections.AST tmp461_AST = null;
			tmp461_AST = astFactory.create(LT(1));
			match(LPAREN);
			identifier();
			if (0 == inputState.guessing)
			{
				// The identifier subtree is stored in a local rather than added to currentAST, so
				// its position is decided by the make call after RPAREN.
				c_AST_in = (antlr.collections.AST)returnAST;
			}
			match(COMMA);
			stringLiteral();
			if (0 == inputState.guessing)
			{
				e_AST_in = (antlr.collections.AST)returnAST;
			}
			antlr.collections.AST tmp462_AST = null;
			tmp462_AST = astFactory.create(LT(1));
			match(RPAREN);
			if ( 0 == inputState.guessing )
			{
				rowsetFunction_AST = (antlr.collections.AST)currentAST.root;
				// For OPENQUERY(srv, 'text') the result is a RowsetOpenQuery node with one child,
				// a RowsetParameters node made from the two parentheses, whose children are the
				// identifier and string trees in source order.
				rowsetFunction_AST =
				astFactory.make( (new antlr.ASTArray(4)).add(NodeByCombiningTokens(RowsetOpenQuery,tmp460_AST)).add(astFactory.make( (new antlr.ASTArray(3)).add(NodeByCombiningTokens(RowsetParameters,tmp461_AST,tmp462_AST)).add(c_AST_in).add(e_AST_in))));
				// Replacing the root leaves currentAST.child pointing into the old tree. It is
				// repointed at the new root's first child, or at the root itself when there are no
				// children, and then advanced to the last sibling. Without this, any later
				// addASTChild on this pair would splice into the wrong place.
				currentAST.root = rowsetFunction_AST;
				if ( rowsetFunction_AST != null && rowsetFunction_AST.getFirstChild() != null )
					currentAST.child = rowsetFunction_AST.getFirstChild();
				else
					currentAST.child = rowsetFunction_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case OPENROWSET:
		{
			antlr.collections.AST tmp463_AST = null;
			tmp463_AST = astFactory.create(LT(1));
			match(OPENROWSET);
			antlr.collections.AST tmp464_AST = null;
			tmp464_AST = astFactory.create(LT(1));
			match(LPAREN);
			// OPENROWSET takes one of two argument forms. One is BULK followed by a string and
			// rowsetBulkOptions. The other is a string, a comma, rowsetProvider, a comma, and then
			// either remoteObjectName or a string.
			switch ( LA(1) )
			{
			case BULK:
			{
				// The BULK token is kept so that it can become the parent of its string in the
				// final tree.
				bulk_option = LT(1);
				bulk_option_AST_in = astFactory.create(bulk_option);
				match(BULK);
				stringLiteral();
				if (0 == inputState.guessing)
				{
					s_AST_in = (antlr.collections.AST)returnAST;
				}
				rowsetBulkOptions();
				if (0 == inputState.guessing)
				{
					bulkopts_AST_in = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case ASCIIStringLiteral:
			case UnicodeStringLiteral:
			{
				stringLiteral();
				if (0 == inputState.guessing)
				{
					f_AST_in = (antlr.collections.AST)returnAST;
				}
				match(COMMA);
				rowsetProvider();
				if (0 == inputState.guessing)
				{
					i_AST_in = (antlr.collections.AST)returnAST;
				}
				match(COMMA);
				{
				// The tokenSet_38_ test runs before the string-literal test. Any token that set
				// admits is therefore parsed as remoteObjectName.
				if ((tokenSet_38_.member(LA(1))))
				{
					remoteObjectName();
					if (0 == inputState.guessing)
					{
						l_AST_in = (antlr.collections.AST)returnAST;
					}
				}
				else if ((LA(1)==ASCIIStringLiteral || LA(1)==UnicodeStringLiteral))
				{
					stringLiteral();
					if (0 == inputState.guessing)
					{
						n_AST_in = (antlr.collections.AST)returnAST;
					}
				}
				else
				{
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
			antlr.collections.AST tmp470_AST = null;
			tmp470_AST = astFactory.create(LT(1));
			match(RPAREN);
			if ( 0 == inputState.guessing )
			{
				rowsetFunction_AST = (antlr.collections.AST)currentAST.root;
				// The result is a RowsetOpenRowset root holding a RowsetParameters node, whose
				// children are f, i, l, n, a BULK node with the string as its child, and the bulk
				// options, with null entries dropped. In the non-BULK form both bulk_option_AST_in
				// and s_AST_in are null, the inner make returns null, and that slot vanishes.
				rowsetFunction_AST =
				astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(RowsetOpenRowset,tmp463_AST)).add(astFactory.make( (new antlr.ASTArray(7)).add(NodeByCombiningTokens(RowsetParameters,tmp464_AST,tmp470_AST)).add(f_AST_in).add(i_AST_in).add(l_AST_in).add(n_AST_in).add(astFactory.make( (new antlr.ASTArray(2)).add(bulk_option_AST_in).add(s_AST_in))).add(bulkopts_AST_in))));
				currentAST.root = rowsetFunction_AST;
				if ( rowsetFunction_AST != null && rowsetFunction_AST.getFirstChild() != null )
					currentAST.child = rowsetFunction_AST.getFirstChild();
				else
					currentAST.child = rowsetFunction_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case CONTAINSTABLE:
		case FREETEXTTABLE:
		case OPENXML:
		{
			// The search function's tree is taken unchanged as this rule's result, with no rowset
			// wrapper added.
			semanticSearchFunction();
			if (0 == inputState.guessing)
			{
				search_AST_in = (antlr.collections.AST)returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				rowsetFunction_AST = (antlr.collections.AST)currentAST.root;
				rowsetFunction_AST = search_AST_in;
				currentAST.root = rowsetFunction_AST;
				if ( rowsetFunction_AST != null && rowsetFunction_AST.getFirstChild() != null )
					currentAST.child = rowsetFunction_AST.getFirstChild();
				else
					currentAST.child = rowsetFunction_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		returnAST = rowsetFunction_AST;
}
		
	/// <summary>
	/// Accepts LEFT, RIGHT, NULLIF, UPDATE and PIVOT as one-token function names. Otherwise it
	/// parses an optional leading "::" followed by a schema-qualified name from functionObjectName.
	/// </summary>
	public void normalFunctionName() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST normalFunctionName_AST = null;
		
		switch ( LA(1) )
		{
		case LEFT:
		{
			antlr.collections.AST tmp472_AST = null;
			tmp472_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp472_AST);
			match(LEFT);
			break;
		}
		case RIGHT:
		{
			antlr.collections.AST tmp473_AST = null;
			tmp473_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp473_AST);
			match(RIGHT);
			break;
		}
		case NULLIF:
		{
			antlr.collections.AST tmp474_AST = null;
			tmp474_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp474_AST);
			match(NULLIF);
			break;
		}
		case UPDATE:
		{
			antlr.collections.AST tmp475_AST = null;
			tmp475_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp475_AST);
			match(UPDATE);
			break;
		}
		case PIVOT:
		{
			antlr.collections.AST tmp476_AST = null;
			tmp476_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp476_AST);
			match(PIVOT);
			break;
		}
		default:
			// tokenSet_225_ gates the qualified-name branch. Inside it, the next token must be
			// COLCOL or belong to tokenSet_128_, which is the set that lets functionObjectName
			// begin; anything else throws.
			if ((tokenSet_225_.member(LA(1))))
			{
				{
				if ((LA(1)==COLCOL))
				{
					antlr.collections.AST tmp477_AST = null;
					tmp477_AST = astFactory.create(LT(1));
					// makeASTRoot puts the COLCOL node above everything added afterwards. For
					// "::name" the result is COLCOL with the ObjectName tree as its child.
					astFactory.makeASTRoot(ref currentAST, tmp477_AST);
					match(COLCOL);
				}
				else if ((tokenSet_128_.member(LA(1)))) {
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
				}
				functionObjectName();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		break;
		}
		// In the keyword branches the root is just the single keyword node, with no ObjectName
		// wrapper.
		normalFunctionName_AST = (antlr.collections.AST)currentAST.root;
		returnAST = normalFunctionName_AST;
}
		
	/// <summary>
	/// Parses a name made of parts separated by dots, where a part is an identifier or the MERGE
	/// keyword, or else an OPENDATASOURCE object. In the dotted form every dot and every part is
	/// added as a sibling, the whole chain is wrapped under an ObjectName node, and the name may be
	/// reported to m_ObjectReceiver.
	/// </summary>
	public void functionObjectName() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST functionObjectName_AST = null;
		// The part buffer is reset before any token is checked, and this happens even while
		// guessing. It holds 8 entries, and the count starts at 0 for every name parsed.
		if (m_ObjectsOnly) {m_LastObjectCount = 0; m_LastObjectName=new string[8];}
		
		if ((tokenSet_13_.member(LA(1))))
		{
			{
			// Allows at most one dot in front of the first part. tokenSet_14_ is the set of tokens
			// allowed when no dot is present; any other token throws.
			if ((LA(1)==DOT))
			{
				antlr.collections.AST tmp478_AST = null;
				tmp478_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp478_AST);
				match(DOT);
				if (0 == inputState.guessing)
				{
					// Each dot calls ObjName with no argument, in the same order as the dots
					// appear in the input.
					ObjName();
				}
			}
			else if ((tokenSet_14_.member(LA(1)))) {
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			{
			if ((tokenSet_2_.member(LA(1))))
			{
				{
				identifier();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				}
				if ( 0 == inputState.guessing )
				{
					// The part text is taken from m_LastIdentifier, not from returnAST.
					ObjName(m_LastIdentifier);
				}
			}
			else if ((LA(1)==MERGE))
			{
				antlr.IToken merge = LT(1);
				antlr.collections.AST tmp479_AST = null;
				tmp479_AST = astFactory.create(merge);
				astFactory.addASTChild(ref currentAST, tmp479_AST);
				match(MERGE);
				if ( 0 == inputState.guessing )
				{
					// The MERGE token that match has just consumed gives the name part.
					ObjName(merge.getText());
				}
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			{ // ( ... )*
			// Each pass of the loop reads one, two or three dots and then a part. That lets "a.b",
			// "a..b" and "a...b" through. The loop stops at the first token that is not a dot and
			// leaves it unconsumed for the caller.
			for (;;)
			{
				if ((LA(1)==DOT))
				{
					antlr.collections.AST tmp480_AST = null;
					tmp480_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp480_AST);
					match(DOT);
					if (0 == inputState.guessing)
					{
						ObjName();
					}
					{
					// The second and third dots are optional. A token in tokenSet_14_ ends the dot
					// run; any other token throws.
					if ((LA(1)==DOT))
					{
						antlr.collections.AST tmp481_AST = null;
						tmp481_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp481_AST);
						match(DOT);
						if (0 == inputState.guessing)
						{
							ObjName();
						}
						{
						if ((LA(1)==DOT))
						{
							antlr.collections.AST tmp482_AST = null;
							tmp482_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp482_AST);
							match(DOT);
							if (0 == inputState.guessing)
							{
								ObjName();
							}
						}
						else if ((tokenSet_14_.member(LA(1)))) {
						}
						else
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						
						}
					}
					else if ((tokenSet_14_.member(LA(1)))) {
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					}
					{
					if ((tokenSet_2_.member(LA(1))))
					{
						{
						identifier();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						}
						if ( 0 == inputState.guessing )
						{
							ObjName(m_LastIdentifier);
						}
					}
					else if ((LA(1)==MERGE))
					{
						antlr.IToken merge = LT(1);
						antlr.collections.AST tmp483_AST = null;
						tmp483_AST = astFactory.create(merge);
						astFactory.addASTChild(ref currentAST, tmp483_AST);
						match(MERGE);
						if ( 0 == inputState.guessing )
						{
							ObjName(merge.getText());
						}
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
			} // ( ... )*
			if ( 0 == inputState.guessing )
			{
				functionObjectName_AST = (antlr.collections.AST)currentAST.root;
				
				if (m_ObjectsOnly && m_ObjectReceiver != null)
				{
					// A name is reported unless m_LastObjectCount is 0 and the first part is one
					// of FunctionNames. This skips single-part built-in names. A null first part
					// is always reported. The count passed is m_LastObjectCount + 1, so a count of
					// 0 reports one part.
					if (m_LastObjectCount != 0 || m_LastObjectName[0] == null || !FunctionNames.Contains(m_LastObjectName[0]))
					{
						m_ObjectReceiver.MatchedSqlObject(m_LastObjectName, m_LastObjectCount + 1);
					}
					// Cleared after reporting. The next name reallocates the buffer at the start
					// of this rule.
					m_LastObjectName = null;
				}
				
				// ObjectName becomes the root, and the first part carries its sibling chain along
				// with it. For "dbo.f" the ObjectName node has the children dbo, the dot and f.
				functionObjectName_AST =
				astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(ObjectName,"ObjectName")).add(functionObjectName_AST));
				currentAST.root = functionObjectName_AST;
				if ( functionObjectName_AST != null && functionObjectName_AST.getFirstChild() != null )
					currentAST.child = functionObjectName_AST.getFirstChild();
				else
					currentAST.child = functionObjectName_AST;
				currentAST.advanceChildToEnd();
			}
			functionObjectName_AST = (antlr.collections.AST)currentAST.root;
		}
		else if ((LA(1)==OPENDATASOURCE)) {
			{
			// The OPENDATASOURCE form is added as it is, with no ObjectName wrapper and no report
			// to m_ObjectReceiver.
			openDataSourceObject();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			}
			functionObjectName_AST = (antlr.collections.AST)currentAST.root;
		}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		returnAST = functionObjectName_AST;
	}			
		
	/// <summary>
	/// Builds a "Function (Other)" node for "::"-prefixed calls and for the keyword-named
	/// functions. ODBC function tokens and rowset functions pass through without that node.
	/// </summary>
	public void otherFunction() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST otherFunction_AST = null;
		antlr.collections.AST c_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST e_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST f_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST i_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST l_AST_in = (antlr.collections.AST)null;
		
		switch ( LA(1) )
		{
		case COLCOL:
		{
			// The "::" token is consumed without creating a node, so it does not appear in this
			// tree. In normalFunctionName, by contrast, COLCOL becomes a root.
			match(COLCOL);
			{
			// tokenSet_226_ picks the keyword-name rule and tokenSet_128_ picks a qualified name.
			// Only one of c_AST_in and e_AST_in is set, and make skips the other.
			if ((tokenSet_226_.member(LA(1))))
			{
				{
				otherFunctionName();
				if (0 == inputState.guessing)
				{
					c_AST_in = (antlr.collections.AST)returnAST;
				}
				}
			}
			else if ((tokenSet_128_.member(LA(1))))
			{
				{
				functionObjectName();
				if (0 == inputState.guessing)
				{
					e_AST_in = (antlr.collections.AST)returnAST;
				}
				}
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			functionParameters();
			if (0 == inputState.guessing)
			{
				f_AST_in = (antlr.collections.AST)returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				otherFunction_AST = (antlr.collections.AST)currentAST.root;
				// The children are the name tree that was parsed, followed by the parameters tree.
				// For example, "::f(x)" gives Function (Other) with the children ObjectName and
				// then the tree from functionParameters.
				otherFunction_AST =
				astFactory.make( (new antlr.ASTArray(4)).add(astFactory.create(Function,"Function (Other)")).add(c_AST_in).add(e_AST_in).add(f_AST_in));
				currentAST.root = otherFunction_AST;
				if ( otherFunction_AST != null && otherFunction_AST.getFirstChild() != null )
					currentAST.child = otherFunction_AST.getFirstChild();
				else
					currentAST.child = otherFunction_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case UPDATE:
		case LEFT:
		case RIGHT:
		case NULLIF:
		{
			{
			{
			// Only UPDATE, LEFT, RIGHT and NULLIF lead into this branch, so the variant without
			// PIVOT is enough here.
			otherFunctionNameNotPivot();
			if (0 == inputState.guessing)
			{
				i_AST_in = (antlr.collections.AST)returnAST;
			}
			}
			functionParameters();
			if (0 == inputState.guessing)
			{
				l_AST_in = (antlr.collections.AST)returnAST;
			}
			}
			if ( 0 == inputState.guessing )
			{
				otherFunction_AST = (antlr.collections.AST)currentAST.root;
				otherFunction_AST =
				astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(Function,"Function (Other)")).add(i_AST_in).add(l_AST_in));
				currentAST.root = otherFunction_AST;
				if ( otherFunction_AST != null && otherFunction_AST.getFirstChild() != null )
					currentAST.child = otherFunction_AST.getFirstChild();
				else
					currentAST.child = otherFunction_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		// The ODBC function token becomes a single node with no Function wrapper.
		case ODBCFunction:
		{
			antlr.collections.AST tmp545_AST = null;
			tmp545_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp545_AST);
			match(ODBCFunction);
			otherFunction_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case CONTAINSTABLE:
		case FREETEXTTABLE:
		case OPENQUERY:
		case OPENROWSET:
		case OPENXML:
		{
			// Rowset functions keep their own root, such as RowsetOpenQuery, and are not wrapped.
			rowsetFunction();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			otherFunction_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		returnAST = otherFunction_AST;
}
		
	/// <summary>
	/// Wraps one of the five keyword names in an ObjectName node. This gives it the same root as
	/// names parsed by functionObjectName, although the name is not reported to m_ObjectReceiver.
	/// </summary>
	public void otherFunctionName() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST otherFunctionName_AST = null;
		
		switch ( LA(1) )
		{
		case LEFT:
		{
			antlr.collections.AST tmp546_AST = null;
			tmp546_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp546_AST);
			match(LEFT);
			break;
		}
		case RIGHT:
		{
			antlr.collections.AST tmp547_AST = null;
			tmp547_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp547_AST);
			match(RIGHT);
			break;
		}
		case NULLIF:
		{
			antlr.collections.AST tmp548_AST = null;
			tmp548_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp548_AST);
			match(NULLIF);
			break;
		}
		case UPDATE:
		{
			antlr.collections.AST tmp549_AST = null;
			tmp549_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp549_AST);
			match(UPDATE);
			break;
		}
		case PIVOT:
		{
			antlr.collections.AST tmp550_AST = null;
			tmp550_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp550_AST);
			match(PIVOT);
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		if ( 0 == inputState.guessing )
		{
			otherFunctionName_AST = (antlr.collections.AST)currentAST.root;
			otherFunctionName_AST =
			astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(ObjectName,"ObjectName")).add(otherFunctionName_AST));
			currentAST.root = otherFunctionName_AST;
			if ( otherFunctionName_AST != null && otherFunctionName_AST.getFirstChild() != null )
				currentAST.child = otherFunctionName_AST.getFirstChild();
			else
				currentAST.child = otherFunctionName_AST;
			currentAST.advanceChildToEnd();
		}
		otherFunctionName_AST = (antlr.collections.AST)currentAST.root;
		returnAST = otherFunctionName_AST;
}
		
	/// <summary>
	/// Identical to otherFunctionName except that PIVOT is not accepted and falls through to
	/// NoViableAltException.
	/// </summary>
	public void otherFunctionNameNotPivot() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST otherFunctionName_AST = null;
		
		switch ( LA(1) )
		{
		case LEFT:
		{
			antlr.collections.AST tmp551_AST = null;
			tmp551_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp551_AST);
			match(LEFT);
			break;
		}
		case RIGHT:
		{
			antlr.collections.AST tmp552_AST = null;
			tmp552_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp552_AST);
			match(RIGHT);
			break;
		}
		case NULLIF:
		{
			antlr.collections.AST tmp553_AST = null;
			tmp553_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp553_AST);
			match(NULLIF);
			break;
		}
		case UPDATE:
		{
			antlr.collections.AST tmp554_AST = null;
			tmp554_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp554_AST);
			match(UPDATE);
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		if ( 0 == inputState.guessing )
		{
			otherFunctionName_AST = (antlr.collections.AST)currentAST.root;
			otherFunctionName_AST =
			astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(ObjectName,"ObjectName")).add(otherFunctionName_AST));
			currentAST.root = otherFunctionName_AST;
			if ( otherFunctionName_AST != null && otherFunctionName_AST.getFirstChild() != null )
				currentAST.child = otherFunctionName_AST.getFirstChild();
			else
				currentAST.child = otherFunctionName_AST;
			currentAST.advanceChildToEnd();
		}
		otherFunctionName_AST = (antlr.collections.AST)currentAST.root;
		returnAST = otherFunctionName_AST;
}
		
	/// <summary>
	/// Parses the inside of a function's parentheses: an optional DISTINCT or ALL, then either "*"
	/// or a comma-separated list of expressions. The result is always rooted at a Parameters node.
	/// </summary>
	public void functionParameterList() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST functionParameterList_AST = null;
		antlr.collections.AST pels_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST star_AST_in = (antlr.collections.AST)null;
		antlr.IToken  dis = null;
		antlr.collections.AST dis_AST_in = (antlr.collections.AST)null;
		antlr.IToken  all = null;
		antlr.collections.AST all_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST star_AST_in2 = (antlr.collections.AST)null;
		antlr.collections.AST pels_AST_in2 = (antlr.collections.AST)null;
		
		switch ( LA(1) )
		{
		case ALL:
		case DISTINCT:
		{
			{
			switch ( LA(1) )
			{
			case DISTINCT:
			{
				dis = LT(1);
				// Exactly one of dis and all is set, depending on which keyword matched. The other
				// stays null.
				dis_AST_in = (antlr.collections.AST)astFactory.create(dis);
				match(DISTINCT);
				break;
			}
			case ALL:
			{
				all = LT(1);
				all_AST_in = (antlr.collections.AST)astFactory.create(all);
				match(ALL);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			}
			{
			if ((LA(1)==STAR))
			{
				starThatIsEverything();
				if (0 == inputState.guessing)
				{
					star_AST_in2 = (antlr.collections.AST)returnAST;
				}
			}
			else if ((tokenSet_40_.member(LA(1))))
			{
				// tokenSet_40_ is the set of tokens that can start an expression. A token in
				// neither that set nor STAR throws.
				parameterExpressionList();
				if (0 == inputState.guessing)
				{
					pels_AST_in2 = (antlr.collections.AST)returnAST;
				}
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			if ( 0 == inputState.guessing )
			{
				functionParameterList_AST = (antlr.collections.AST)currentAST.root;
				// The quantifier is whichever keyword was seen, and it becomes the parent of the
				// arguments.
				antlr.collections.AST quantifier_AST = (all_AST_in != null) ? all_AST_in : dis_AST_in;
				// COUNT(DISTINCT a, b) gives Parameters, then DISTINCT, then a and b as siblings.
				// With "*" the star tree takes the place of the list. Whichever of star_AST_in2
				// and pels_AST_in2 is null is skipped.
				functionParameterList_AST =
				astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(Parameters,"Parameters")).add(astFactory.make( (new antlr.ASTArray(3)).add(quantifier_AST).add(star_AST_in2).add(pels_AST_in2))));
				currentAST.root = functionParameterList_AST;
				if ( functionParameterList_AST != null && functionParameterList_AST.getFirstChild() != null )
					currentAST.child = functionParameterList_AST.getFirstChild();
				else
					currentAST.child = functionParameterList_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case STAR:
		{
			starThatIsEverything();
			if (0 == inputState.guessing)
			{
				star_AST_in = (antlr.collections.AST)returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				functionParameterList_AST = (antlr.collections.AST)currentAST.root;
				// A lone "*" gives Parameters with the star tree as its only child.
				functionParameterList_AST =
				astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(Parameters,"Parameters")).add(star_AST_in));
				currentAST.root = functionParameterList_AST;
				if ( functionParameterList_AST != null && functionParameterList_AST.getFirstChild() != null )
					currentAST.child = functionParameterList_AST.getFirstChild();
				else
					currentAST.child = functionParameterList_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		default:
			if ((tokenSet_40_.member(LA(1))))
			{
				parameterExpressionList();
				if (0 == inputState.guessing)
				{
					pels_AST_in = (antlr.collections.AST)returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					functionParameterList_AST = (antlr.collections.AST)currentAST.root;
					// The first expression carries its siblings, so Parameters gets every argument
					// as a direct child.
					functionParameterList_AST =
					astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(Parameters,"Parameters")).add(pels_AST_in));
					currentAST.root = functionParameterList_AST;
					if ( functionParameterList_AST != null && functionParameterList_AST.getFirstChild() != null )
						currentAST.child = functionParameterList_AST.getFirstChild();
					else
						currentAST.child = functionParameterList_AST;
					currentAST.advanceChildToEnd();
				}
			}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		break;
		}
		returnAST = functionParameterList_AST;
}
		
	/// <summary>
	/// Parses one or more expressions separated by commas. The commas are matched but get no nodes.
	/// The expressions are added as siblings, and the returned root is the first expression with
	/// the rest chained after it.
	/// </summary>
	public void parameterExpressionList() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST parameterExpressionList_AST = null;
		
		expression();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{ // ( ... )*
		for (;;)
		{
			// Each comma must be followed by another expression, so a trailing comma fails inside
			// expression.
			if ((LA(1)==COMMA))
			{
				match(COMMA);
				expression();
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
		parameterExpressionList_AST = (antlr.collections.AST)currentAST.root;
		returnAST = parameterExpressionList_AST;
}
		
	/// <summary>
	/// Collects one or more WHEN blocks of a simple CASE as a sibling chain.
	/// </summary>
	public void caseWhenListEx() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST caseWhenListEx_AST = null;
		
		{
		int _cnt429=0;
		for (;;)
		{
			if ((LA(1)==WHEN))
			{
				caseWhenBlockEx();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else
			{
				// _cnt429 counts the blocks parsed so far. A missing WHEN ends the loop only after
				// at least one block; with none, NoViableAltException is thrown.
				if ( _cnt429 >= 1 ) { break; } else {throw new antlr.NoViableAltException(LT(1), getFilename());}
			}
			
			_cnt429++;
		}
		}  // ( ... )+
		caseWhenListEx_AST = (antlr.collections.AST)currentAST.root;
		returnAST = caseWhenListEx_AST;
}
		
	/// <summary>
	/// The searched-CASE counterpart of caseWhenListEx, built from caseWhenBlockSc with the same
	/// rule that at least one WHEN is required.
	/// </summary>
	public void caseWhenListSc() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST caseWhenListSc_AST = null;
		
		{
		int _cnt437=0;
		for (;;)
		{
			if ((LA(1)==WHEN))
			{
				caseWhenBlockSc();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else
			{
				if ( _cnt437 >= 1 ) { break; } else {throw new antlr.NoViableAltException(LT(1), getFilename());}
			}
			
			_cnt437++;
		}
		}  // ( ... )+
		caseWhenListSc_AST = (antlr.collections.AST)currentAST.root;
		returnAST = caseWhenListSc_AST;
}
		
	/// <summary>
	/// Requires ELSE and one expression. The result is a CaseElsePart node, built from the ELSE
	/// token, with the expression as its child.
	/// </summary>
	public void caseElsePart() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST caseElsePart_AST = null;
		antlr.collections.AST e2_AST_in = (antlr.collections.AST)null;
		
		antlr.collections.AST tmp557_AST = null;
		tmp557_AST = astFactory.create(LT(1));
		match(ELSE);
		expression();
		if (0 == inputState.guessing)
		{
			e2_AST_in = (antlr.collections.AST)returnAST;
		}
		if ( 0 == inputState.guessing )
		{
			caseElsePart_AST = (antlr.collections.AST)currentAST.root;
			caseElsePart_AST =
			astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(CaseElsePart,tmp557_AST)).add(e2_AST_in));
			currentAST.root = caseElsePart_AST;
			if ( caseElsePart_AST != null && caseElsePart_AST.getFirstChild() != null )
				currentAST.child = caseElsePart_AST.getFirstChild();
			else
				currentAST.child = caseElsePart_AST;
			currentAST.advanceChildToEnd();
		}
		caseElsePart_AST = (antlr.collections.AST)currentAST.root;
		returnAST = caseElsePart_AST;
}
		
	/// <summary>
	/// Parses WHEN, a search condition, THEN and an expression. The WHEN and THEN tokens are kept
	/// only through the nodes that NodeByCombiningTokens returns.
	/// </summary>
	public void caseWhenBlockSc() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST caseWhenBlockSc_AST = null;
		antlr.collections.AST s_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST e_AST_in = (antlr.collections.AST)null;
		
		antlr.collections.AST tmp558_AST = null;
		tmp558_AST = astFactory.create(LT(1));
		match(WHEN);
		searchCondition();
		if (0 == inputState.guessing)
		{
			s_AST_in = (antlr.collections.AST)returnAST;
		}
		antlr.collections.AST tmp559_AST = null;
		tmp559_AST = astFactory.create(LT(1));
		match(THEN);
		expression();
		if (0 == inputState.guessing)
		{
			e_AST_in = (antlr.collections.AST)returnAST;
		}
		if ( 0 == inputState.guessing )
		{
			caseWhenBlockSc_AST = (antlr.collections.AST)currentAST.root;
			// CaseThen is a sibling of the condition, not the parent of the result. WHEN a > 1
			// THEN 'x' gives CaseWhenPartSearch with the children: the condition tree, CaseThen,
			// and 'x'.
			caseWhenBlockSc_AST =
			astFactory.make( (new antlr.ASTArray(4)).add(NodeByCombiningTokens(CaseWhenPartSearch,tmp558_AST)).add(s_AST_in).add(NodeByCombiningTokens(CaseThen,tmp559_AST)).add(e_AST_in));
			currentAST.root = caseWhenBlockSc_AST;
			if ( caseWhenBlockSc_AST != null && caseWhenBlockSc_AST.getFirstChild() != null )
				currentAST.child = caseWhenBlockSc_AST.getFirstChild();
			else
				currentAST.child = caseWhenBlockSc_AST;
			currentAST.advanceChildToEnd();
		}
		caseWhenBlockSc_AST = (antlr.collections.AST)currentAST.root;
		returnAST = caseWhenBlockSc_AST;
}
		
	/// <summary>
	/// Same shape as caseWhenBlockSc, but the WHEN value is parsed with expression instead of
	/// searchCondition, and the root is CaseWhenPartSimple.
	/// </summary>
	public void caseWhenBlockEx() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST caseWhenBlockEx_AST = null;
		antlr.collections.AST s_AST_in = (antlr.collections.AST)null;
		antlr.collections.AST e_AST_in = (antlr.collections.AST)null;
		
		antlr.collections.AST tmp560_AST = null;
		tmp560_AST = astFactory.create(LT(1));
		match(WHEN);
		expression();
		if (0 == inputState.guessing)
		{
			s_AST_in = (antlr.collections.AST)returnAST;
		}
		antlr.collections.AST tmp561_AST = null;
		tmp561_AST = astFactory.create(LT(1));
		match(THEN);
		expression();
		if (0 == inputState.guessing)
		{
			e_AST_in = (antlr.collections.AST)returnAST;
		}
		if ( 0 == inputState.guessing )
		{
			caseWhenBlockEx_AST = (antlr.collections.AST)currentAST.root;
			caseWhenBlockEx_AST =
			astFactory.make( (new antlr.ASTArray(4)).add(NodeByCombiningTokens(CaseWhenPartSimple,tmp560_AST)).add(s_AST_in).add(NodeByCombiningTokens(CaseThen,tmp561_AST)).add(e_AST_in));
			currentAST.root = caseWhenBlockEx_AST;
			if ( caseWhenBlockEx_AST != null && caseWhenBlockEx_AST.getFirstChild() != null )
				currentAST.child = caseWhenBlockEx_AST.getFirstChild();
			else
				currentAST.child = caseWhenBlockEx_AST;
			currentAST.advanceChildToEnd();
		}
		caseWhenBlockEx_AST = (antlr.collections.AST)currentAST.root;
		returnAST = caseWhenBlockEx_AST;
}
		
	/// <summary>
	/// Accepts exactly one of LEADING, TRAILING or BOTH and returns it as a single node; any other
	/// token throws.
	/// </summary>
	public void trimFunctionDirectionArgument() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST trimFunctionDirectionArgument_AST = null;
		
		switch ( LA(1) )
		{
		case LEADING:
		{
			antlr.collections.AST tmp562_AST = null;
			tmp562_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp562_AST);
			match(LEADING);
			trimFunctionDirectionArgument_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case TRAILING:
		{
			antlr.collections.AST tmp563_AST = null;
			tmp563_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp563_AST);
			match(TRAILING);
			trimFunctionDirectionArgument_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case BOTH:
		{
			antlr.collections.AST tmp564_AST = null;
			tmp564_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp564_AST);
			match(BOTH);
			trimFunctionDirectionArgument_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		returnAST = trimFunctionDirectionArgument_AST;
}
		
	/// <summary>
	/// Parses a dotted type name the same way functionObjectName parses a function name, with three
	/// differences: up to two leading dots are allowed, there is no OPENDATASOURCE form, and the
	/// name is never reported to m_ObjectReceiver. The result is rooted at DataTypeName.
	/// </summary>
	public void dataTypeName() //throws RecognitionException, TokenStreamException
{
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST dataTypeName_AST = null;
		// Like functionObjectName, this resets the part buffer before any token is checked, and it
		// does so even while guessing.
		if (m_ObjectsOnly) {m_LastObjectCount = 0; m_LastObjectName=new string[8];}
		
		{
		if ((LA(1)==DOT))
		{
			antlr.collections.AST tmp565_AST = null;
			tmp565_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp565_AST);
			match(DOT);
			if (0 == inputState.guessing)
			{
				ObjName();
			}
			{
			// A second leading dot is optional. After it, the next token must be in tokenSet_14_
			// or the rule throws.
			if ((LA(1)==DOT))
			{
				antlr.collections.AST tmp571_AST = null;
				tmp571_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp571_AST);
				match(DOT);
				if (0 == inputState.guessing)
				{
					ObjName();
				}
			}
			else if ((tokenSet_14_.member(LA(1)))) {
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
		}
		else if ((tokenSet_14_.member(LA(1)))) {
		}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		}
		{
		if ((tokenSet_2_.member(LA(1))))
		{
			{
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			}
			if ( 0 == inputState.guessing )
			{
				ObjName(m_LastIdentifier);
			}
		}
		else if ((LA(1)==MERGE))
		{
			antlr.IToken merge = LT(1);
			antlr.collections.AST tmp566_AST = null;
			tmp566_AST = astFactory.create(merge);
			astFactory.addASTChild(ref currentAST, tmp566_AST);
			match(MERGE);
			if ( 0 == inputState.guessing )
			{
				ObjName(merge.getText());
			}
		}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		}
		{ // ( ... )*
		// Same one-to-three-dot loop as in functionObjectName. Each dot calls ObjName with no
		// argument, and each part passes its text.
		for (;;)
		{
			if ((LA(1)==DOT))
			{
				antlr.collections.AST tmp567_AST = null;
				tmp567_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp567_AST);
				match(DOT);
				if (0 == inputState.guessing)
				{
					ObjName();
				}
				{
				if ((LA(1)==DOT))
				{
					antlr.collections.AST tmp568_AST = null;
					tmp568_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp568_AST);
					match(DOT);
					if (0 == inputState.guessing)
					{
						ObjName();
					}
					{
					if ((LA(1)==DOT))
					{
						antlr.collections.AST tmp569_AST = null;
						tmp569_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp569_AST);
						match(DOT);
						if (0 == inputState.guessing)
						{
							ObjName();
						}
					}
					else if ((tokenSet_14_.member(LA(1)))) {
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					}
				}
				else if ((tokenSet_14_.member(LA(1)))) {
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
				}
				{
				if ((tokenSet_2_.member(LA(1))))
				{
					{
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					}
					if ( 0 == inputState.guessing )
					{
						ObjName(m_LastIdentifier);
					}
				}
				else if ((LA(1)==MERGE))
				{
					antlr.IToken merge = LT(1);
					antlr.collections.AST tmp570_AST = null;
					tmp570_AST = astFactory.create(merge);
					astFactory.addASTChild(ref currentAST, tmp570_AST);
					match(MERGE);
					if ( 0 == inputState.guessing )
					{
						ObjName(merge.getText());
					}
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
		} // ( ... )*
		if ( 0 == inputState.guessing )
		{
			dataTypeName_AST = (antlr.collections.AST)currentAST.root;
			// DataTypeName becomes the parent of the whole sibling chain of dots and parts.
			// m_LastObjectName is left filled rather than cleared.
			dataTypeName_AST =
			astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(DataTypeName,"DataTypeName")).add(dataTypeName_AST));
			currentAST.root = dataTypeName_AST;
			if ( dataTypeName_AST != null && dataTypeName_AST.getFirstChild() != null )
				currentAST.child = dataTypeName_AST.getFirstChild();
			else
				currentAST.child = dataTypeName_AST;
			currentAST.advanceChildToEnd();
		}
		dataTypeName_AST = (antlr.collections.AST)currentAST.root;
		returnAST = dataTypeName_AST;
}
		
	}
}
