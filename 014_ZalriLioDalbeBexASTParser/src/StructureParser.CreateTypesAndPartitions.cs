/*
 * Parses the clauses of several CREATE statements: TYPE, XML SCHEMA COLLECTION, XML INDEX,
 * SELECTIVE XML INDEX, STATISTICS, PARTITION FUNCTION, PARTITION SCHEME and SYNONYM. Each method
 * matches its own leading keyword with ANTLR's LA/LT/match and hands nested clauses to other
 * rules. It reads each sub-rule's tree from the shared returnAST field right after the call, and
 * picks optional clauses by one- or two-token lookahead, throwing NoViableAltException when
 * nothing fits. Trees are built only when inputState.guessing is zero, as a null-rooted
 * astFactory.make list headed by a type-7 node, and are published through returnAST.
 */
namespace ZalriLio.DalbeBex.ASTParser {
	using System;
	using Console		= System.Console;
	using antlr;

	using BitSet			= antlr.collections.impl.BitSet;
	using AST				= antlr.collections.AST;
	using ASTPair			= antlr.ASTPair;
	using ASTArray			= antlr.collections.impl.ASTArray;

	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Parses TYPE name followed by exactly one of three forms: EXTERNAL NAME name, AS TABLE
		/// (properties) with an optional WITH (options), or FROM dataType with an optional NULL or
		/// NOT NULL. Any other token after the name throws NoViableAltException. Because only one
		/// branch runs, the tokens and subtrees of the other two branches stay null and add nothing
		/// to the finished tree.
		/// </summary>
		public void createTypeStatement() //throws RecognitionException, TokenStreamException
		{
			// Reset before any sub-rule runs; every sub-rule call below overwrites returnAST, so
			// each result has to be copied into its own local immediately after the call, before
			// the next rule is invoked.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST create_type_AST = null;
			
			IToken  t3 = null;
			AST t3_AST;
			AST id3_AST = null;
			
			IToken  t4 = null;
			AST t4_AST = null;
			IToken  t5 = null;
			AST t5_AST = null;
			AST data_AST = null;
			AST idnulls2_AST = null;
			AST id4_AST = null;
			IToken  t6 = null;
			AST t6_AST = null;
			IToken  t7 = null;
			AST t7_AST = null;
			AST bpl_AST = null;
			IToken  w1 = null;
			AST w1_AST = null;
			IToken  l1 = null;
			AST l1_AST;
			AST tol_AST = null;
			IToken  r1 = null;
			AST r1_AST = null;
			IToken  w2 = null;
			AST w2_AST = null;
			
			{
				t3 = LT(1);
				t3_AST = (AST)astFactory.create(t3);
				match(TYPE);
				noStoreObjectName();
				// During a syntactic predicate (guessing above zero) sub-rules build no trees, so
				// the name is captured only on a real parse.
				if (0 == inputState.guessing)
				{
					id3_AST = (AST)returnAST;
				}
				{
					// One token of lookahead decides the form: EXTERNAL, AS or FROM. A missing
					// form is an error, not an empty alternative.
					switch ( LA(1) )
					{
					case EXTERNAL:
					{
						t4 = LT(1);
						t4_AST = (AST)astFactory.create(t4);
						match(EXTERNAL);
						t5 = LT(1);
						t5_AST = (AST)astFactory.create(t5);
						match(NAME);
						noStoreObjectName();
						if (0 == inputState.guessing)
						{
							id4_AST = (AST)returnAST;
						}
						break;
					}
					case AS:
					{
						t6 = LT(1);
						t6_AST = (AST)astFactory.create(t6);
						match(AS);
						t7 = LT(1);
						t7_AST = (AST)astFactory.create(t7);
						match(TABLE);
						bracketedTablePropertyList();
						if (0 == inputState.guessing)
						{
							bpl_AST = (AST)returnAST;
						}
						{
							// Syntactic predicate: the stream position is marked, guessing is
							// raised so nested matching builds nothing, WITH is tried, and the
							// stream is rewound whatever happens, so the real match below starts
							// from the same token.
							bool synPredMatched = false;
							if ((LA(1) == WITH) && (LA(2) == LPAREN))
							{
								int _m = mark();
								synPredMatched = true;
								inputState.guessing++;
								try
								{
									match(WITH);
								}
								catch (antlr.RecognitionException)
								{
									synPredMatched = false;
								}
								rewind(_m);
								inputState.guessing--;
							}
							if ( synPredMatched )
							{
								w1 = LT(1);
								w1_AST = (AST)astFactory.create(w1);
								match(WITH);
								
								l1 = LT(1);
								l1_AST = (AST)astFactory.create(l1);
								match(LPAREN);
								tableOptionList();
								if (0 == inputState.guessing)
								{
									tol_AST = (AST)returnAST;
								}
								
								r1 = LT(1);
								r1_AST = (AST)astFactory.create(r1);
								match(RPAREN);
							}
							else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
							}
							else
							{
								// Reached when the token after the table properties is neither
								// WITH followed by '(' nor a pair of tokens in tokenSet_10_ and
								// tokenSet_12_; only that pair lets the optional option list be
								// skipped.
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						break;
					}
					case FROM:
					{
						w2 = LT(1);
						w2_AST = (AST)astFactory.create(w2);
						match(FROM);
						dataType();
						if (0 == inputState.guessing)
						{
							data_AST = (AST)returnAST;
						}
						{
							// NULL or NOT starts the nullability clause; otherwise the next token
							// must be in tokenSet_10_ for the clause to be left out.
							if ((LA(1) == NULL || LA(1) == NOT))
							{
								nullOrNotNull();
								if (0 == inputState.guessing)
								{
									idnulls2_AST = (AST)returnAST;
								}
							}
							else if ((tokenSet_10_.member(LA(1)))) {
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
				}
				// Tree building runs only on a real parse, never while a predicate is guessing, so
				// the tree is not built twice or from rewound tokens.
				if ( inputState.guessing == 0 )
				{
					create_type_AST = currentAST.root;
					
					Syntax.Element optionnode;
					// w1_AST is set only when the WITH ( branch ran. Then the option node has the
					// combined WITH node as root and the option list as child, and takes its
					// TreeEnd from the closing-parenthesis node. Otherwise a childless node of the
					// same numeric type 6 is created, so this slot always holds a node.
					if (w1_AST != null)
					{
						optionnode = (Syntax.Element)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(6, w1_AST)).add(tol_AST));
						optionnode.TreeEnd = ((Syntax.Element)r1_AST).TreeEnd;
					}
					else
					{
						optionnode = (Syntax.Element)astFactory.create(6); 
					}
					
					// make with a null first slot chains the other subtrees as siblings and skips
					// null children. For TYPE t FROM int, t4, t5, id4, t6, t7, bpl and idnulls2
					// are null, so the TypeFrom subtree keeps only the dataType child, and the
					// external-name and table subtrees get no child.
					create_type_AST = (AST)astFactory.make( (new ASTArray(7)).add(null).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(7)).add(NodeByCombiningTokens(CreateTypeStatement, t3_AST)))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(TypeName, "TypeName")).add(id3_AST))).add((AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(TypeFrom, w2_AST)).add(data_AST).add(idnulls2_AST))).add((AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(TypeExternalName, t4_AST, t5_AST)).add(id4_AST))).add((AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(TypeTable, t6_AST, t7_AST)).add(bpl_AST))).add(optionnode));
					currentAST.root = create_type_AST;
					// The ASTPair's child points at the first child, or at the root for a leaf.
					// advanceChildToEnd then walks to the last sibling so that anything appended
					// later follows the existing children.
					if ( create_type_AST!=null && create_type_AST.getFirstChild() != null )
						currentAST.child = create_type_AST.getFirstChild();
					else
						currentAST.child = create_type_AST;
					currentAST.advanceChildToEnd();
				}
				// On a real parse this is the finished sibling list; while guessing it is still
				// null.
				returnAST = create_type_AST;
			}
		}
		
		/// <summary>
		/// Parses SCHEMA COLLECTION name AS expression with no optional parts. The whole expression
		/// from expression() is placed under the XmlSchema node.
		/// </summary>
		public void createXMLSchemaCollectionStatement() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST create_schema_AST = null;
			
			AST AST_schema_AST = null;
			AST AST_collection_AST = null;
			AST id5_AST = null;
			AST AST_as_AST = null;
			AST x_AST = null;
			
			
			AST_schema_AST = (AST)astFactory.create(LT(1));
			match(SCHEMA);
			AST_collection_AST = (AST)astFactory.create(LT(1));
			match(COLLECTION);
			noStoreObjectName();
			if (0 == inputState.guessing)
			{
				id5_AST = (AST)returnAST;
			}
			AST_as_AST = (AST)astFactory.create(LT(1));
			match(AS);
			expression();
			if (0 == inputState.guessing)
			{
				x_AST = (AST)returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				create_schema_AST = currentAST.root;
				
				// Four slots with a null first slot give three siblings: the type-7 wrapper around
				// a statement node made from both the SCHEMA and COLLECTION tokens, XmlSchemaName
				// holding the name, and XmlSchema holding the expression.
				create_schema_AST = (AST)astFactory.make( (new ASTArray(4)).add(null).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(7)).add(NodeByCombiningTokens(CreateXmlSchemaCollectionStatement, AST_schema_AST, AST_collection_AST)))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(XmlSchemaName, "XmlSchemaName")).add(id5_AST))).add((AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(XmlSchema, AST_as_AST)).add(x_AST))));
				currentAST.root = create_schema_AST;
				if ( create_schema_AST!=null && create_schema_AST.getFirstChild() != null )
					currentAST.child = create_schema_AST.getFirstChild();
				else
					currentAST.child = create_schema_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = create_schema_AST;
		}
		
		/// <summary>
		/// Parses INDEX name ON object (column), then an optional USING XML INDEX name with an
		/// optional FOR part, then an optional WITH (options). With m_ObjectsOnly set, parsing
		/// still consumes every token but no tree is assembled.
		/// </summary>
		public void createXMLIndexStatement() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST create_index_AST = null;
			
			AST AST_index_AST = null;
			AST id1_AST = null;
			AST AST_on_AST = null;
			AST id2_AST = null;
			IToken  t11 = null;
			AST t11_AST;
			AST id3_AST = null;
			IToken  t12 = null;
			AST t12_AST;
			AST t13_AST = null;
			AST t14_AST = null;
			AST t15_AST = null;
			AST id4_AST = null;
			AST k1_AST = null;
			IToken  t16 = null;
			AST t16_AST;
			AST k2_AST = null;
			IToken  t17 = null;
			AST t17_AST;
			AST id5_AST = null;
			IToken  w1 = null;
			AST w1_AST = null;
			IToken  l2 = null;
			AST l2_AST;
			AST oln_AST = null;
			IToken  r2 = null;
			AST r2_AST = null;
			
			AST_index_AST = (AST)astFactory.create(LT(1));
			match(INDEX);
			identifier();
			if (0 == inputState.guessing)
			{
				id1_AST = (AST)returnAST;
			}
			AST_on_AST = (AST)astFactory.create(LT(1));
			match(ON);
			noStoreObjectName();
			if (0 == inputState.guessing)
			{
				id2_AST = (AST)returnAST;
			}
			
			t11 = LT(1);
			t11_AST = (AST)astFactory.create(t11);
			match(LPAREN);
			identifier();
			if (0 == inputState.guessing)
			{
				id3_AST = (AST)returnAST;
			}
			
			t12 = LT(1);
			t12_AST = (AST)astFactory.create(t12);
			match(RPAREN);
			{
				// USING alone is not enough to choose the clause; the second token must be XML.
				// Otherwise the clause is skipped only if both lookahead tokens fall in the follow
				// sets.
				if ((LA(1) == USING) && (LA(2) == XML))
				{
					
					t13_AST = (AST)astFactory.create(LT(1));
					match(USING);
					
					t14_AST = (AST)astFactory.create(LT(1));
					match(XML);
					
					t15_AST = (AST)astFactory.create(LT(1));
					match(INDEX);
					identifier();
					if (0 == inputState.guessing)
					{
						id4_AST = (AST)returnAST;
					}
					{
						// FOR is followed either by a keyword (any token in tokenSet_2_) or by a
						// parenthesised identifier, so at most one of k2_AST and id5_AST ends up
						// set.
						if ((LA(1) == FOR))
						{
							k1_AST = (AST)astFactory.create(LT(1));
							match(FOR);
							{
								if ((tokenSet_2_.member(LA(1))))
								{
									keyword();
									if (0 == inputState.guessing)
									{
										k2_AST = (AST)returnAST;
									}
								}
								else if ((LA(1) == LPAREN)) {
									
									t16 = LT(1);
									t16_AST = (AST)astFactory.create(t16);
									match(LPAREN);
									identifier();
									if (0 == inputState.guessing)
									{
										id5_AST = (AST)returnAST;
									}
									
									t17 = LT(1);
									t17_AST = (AST)astFactory.create(t17);
									match(RPAREN);
								}
								else
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
								
							}
						}
						else if ((tokenSet_10_.member(LA(1)))) {
						}
						else
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						
					}
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			}
			{
				// Options need both WITH and '(' so that a WITH starting something else falls to
				// the follow-set check instead.
				if ((LA(1) == WITH) && (LA(2) == LPAREN))
				{
					w1 = LT(1);
					w1_AST = (AST)astFactory.create(w1);
					match(WITH);
					
					l2 = LT(1);
					l2_AST = (AST)astFactory.create(l2);
					match(LPAREN);
					xmlIndexOptions();
					if (0 == inputState.guessing)
					{
						oln_AST = (AST)returnAST;
					}
					
					r2 = LT(1);
					r2_AST = (AST)astFactory.create(r2);
					match(RPAREN);
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			}
			if ( inputState.guessing == 0 )
			{
				create_index_AST = currentAST.root;
				// Returning here skips tree assembly and the final returnAST assignment, so this
				// rule reports no tree of its own.
				if (m_ObjectsOnly)
					return;
					
				// XmlIndexObject groups the ON object and the column name. Its TreeEnd is copied
				// from the ')' node at t12 so its extent runs through the closing parenthesis.
				Syntax.Element n1 = (Syntax.Element)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(XmlIndexObject, AST_on_AST)).add(id2_AST).add(id3_AST));
				n1.TreeEnd = ((Syntax.Element)t12_AST).TreeEnd;
				
				Syntax.Element esoptions;
				if (w1_AST != null)
				{
					esoptions = (Syntax.Element)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(6, w1_AST)).add(oln_AST));
					esoptions.TreeEnd = ((Syntax.Element)r2_AST).TreeEnd;
				}
				else
				{
					esoptions = (Syntax.Element)astFactory.create(6);
				}
				
				// The index name from identifier() is wrapped in a NoStoreObjectName node before
				// going under XmlIndexName. In the USING subtree the inner make(k1, k2, id5) has
				// FOR as root and the keyword or identifier as its one child. Without FOR all
				// three are null and that inner make adds nothing, so XmlIndexUsing holds only the
				// secondary index name.
				create_index_AST = (AST)astFactory.make( (new ASTArray(6)).add(null).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(7)).add(NodeByCombiningTokens(CreateXmlIndexStatement, AST_index_AST)))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(XmlIndexName, "XmlIndexName")).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(NoStoreObjectName)).add(id1_AST))))).add(n1).add((AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(XmlIndexUsing, t13_AST, t14_AST, t15_AST)).add(id4_AST).add((AST)astFactory.make( (new ASTArray(3)).add(k1_AST).add(k2_AST).add(id5_AST))))).add(esoptions));
				currentAST.root = create_index_AST;
				if ( create_index_AST!=null && create_index_AST.getFirstChild() != null )
					currentAST.child = create_index_AST.getFirstChild();
				else
					currentAST.child = create_index_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = create_index_AST;
		}
		
		/// <summary>
		/// Parses SELECTIVE XML INDEX name ON object (column), an optional WITH XMLNAMESPACES
		/// (list), a required FOR (path list) and an optional WITH (options). It shares the object,
		/// options and early-return handling of createXMLIndexStatement.
		/// </summary>
		public void createSelectiveXMLIndexStatement() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST create_index_AST = null;
			
			AST t1_AST = null;
			AST t2_AST = null;
			AST AST_index_AST = null;
			AST id1_AST = null;
			AST AST_on_AST = null;
			AST id2_AST = null;
			IToken  t3 = null;
			AST t3_AST;
			AST id3_AST = null;
			IToken  t4 = null;
			AST t4_AST;
			IToken  t5 = null;
			AST t5_AST;
			AST t6_AST = null;
			AST t7_AST = null;
			AST t8_AST = null;
			AST snl_DECL_AST = null;
			IToken  t9 = null;
			AST t9_AST;
			IToken  t10 = null;
			AST t10_AST;
			AST spl_DECL_AST = null;
			IToken  t11 = null;
			AST t11_AST;
			IToken  w1 = null;
			AST w1_AST = null;
			IToken  l2 = null;
			AST l2_AST;
			AST esj_DECL_AST = null;
			IToken  r2 = null;
			AST r2_AST = null;
			
			t1_AST = (AST)astFactory.create(LT(1));
			match(SELECTIVE);
			t2_AST = (AST)astFactory.create(LT(1));
			match(XML);
			AST_index_AST = (AST)astFactory.create(LT(1));
			match(INDEX);
			identifier();
			if (0 == inputState.guessing)
			{
				id1_AST = (AST)returnAST;
			}
			AST_on_AST = (AST)astFactory.create(LT(1));
			match(ON);
			noStoreObjectName();
			if (0 == inputState.guessing)
			{
				id2_AST = (AST)returnAST;
			}
			
			t3 = LT(1);
			t3_AST = (AST)astFactory.create(t3);
			match(LPAREN);
			identifier();
			if (0 == inputState.guessing)
			{
				id3_AST = (AST)returnAST;
			}
			
			t4 = LT(1);
			t4_AST = (AST)astFactory.create(t4);
			match(RPAREN);
			{
				// At this point WITH can only open XMLNAMESPACES; a WITH ( option list is only
				// possible after the FOR clause. That is why FOR is the empty alternative and any
				// other token throws.
				switch ( LA(1) )
				{
				case WITH:
				{
					t5 = LT(1);
					t5_AST = (AST)astFactory.create(t5);
					match(WITH);
					
					t6_AST = (AST)astFactory.create(LT(1));
					match(XMLNAMESPACES);
					t7_AST = (AST)astFactory.create(LT(1));
					match(LPAREN);
					selectiveXmlIndexNamespaceList();
					if (0 == inputState.guessing)
					{
						snl_DECL_AST = (AST)returnAST;
					}
					t8_AST = (AST)astFactory.create(LT(1));
					match(RPAREN);
					break;
				}
				case FOR:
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
				
				// The FOR path list is required, so there is no lookahead test before it.
				t9 = LT(1);
				t9_AST = (AST)astFactory.create(t9);
				match(FOR);
				
				t10 = LT(1);
				t10_AST = (AST)astFactory.create(t10);
				match(LPAREN);
				selectiveXmlIndexPathList();
				if (0 == inputState.guessing)
				{
					spl_DECL_AST = (AST)returnAST;
				}
				
				t11 = LT(1);
				t11_AST = (AST)astFactory.create(t11);
				match(RPAREN);
			}
			{
				// Same WITH ( option test as in the plain XML index rule, using the same follow
				// sets for the empty alternative.
				if ((LA(1) == WITH) && (LA(2) == LPAREN))
				{
					w1 = LT(1);
					w1_AST = (AST)astFactory.create(w1);
					match(WITH);
					
					l2 = LT(1);
					l2_AST = (AST)astFactory.create(l2);
					match(LPAREN);
					xmlIndexOptions();
					if (0 == inputState.guessing)
					{
						esj_DECL_AST = (AST)returnAST;
					}
					
					r2 = LT(1);
					r2_AST = (AST)astFactory.create(r2);
					match(RPAREN);
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			}
			if ( inputState.guessing == 0 )
			{
				create_index_AST = currentAST.root;
				// Returning here skips tree assembly and the final returnAST assignment.
				if (m_ObjectsOnly)
					return;
					
				Syntax.Element n1 = (Syntax.Element)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(XmlIndexObject, AST_on_AST)).add(id2_AST).add(id3_AST));
				// The object node's extent is stretched to the ')' node at t4 after the column
				// name.
				n1.TreeEnd = ((Syntax.Element)t4_AST).TreeEnd;
				
				Syntax.Element esoptions;
				if (w1_AST != null)
				{
					esoptions = (Syntax.Element)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(6, w1_AST)).add(esj_DECL_AST));
					esoptions.TreeEnd = ((Syntax.Element)r2_AST).TreeEnd;
				}
				else
				{
					esoptions = (Syntax.Element)astFactory.create(6);
				}
				
				// Eight slots give seven siblings. The path list and the namespace list each sit
				// under their own marker node, which has no child when its list is absent. The ')'
				// node of the path list, t11_AST, is appended last, after the options.
				create_index_AST = (AST)astFactory.make( (new ASTArray(8)).add(null).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(7)).add(NodeByCombiningTokens(CreateSelectiveXmlIndexStatement, AST_index_AST)))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(XmlIndexName, "XmlIndexName")).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(NoStoreObjectName)).add(id1_AST))))).add(n1).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(SelectiveXmlIndexPathList)).add(spl_DECL_AST))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(SelectiveXmlIndexNamespaceList)).add(snl_DECL_AST))).add(esoptions).add(t11_AST));
				currentAST.root = create_index_AST;
				if ( create_index_AST!=null && create_index_AST.getFirstChild() != null )
					currentAST.child = create_index_AST.getFirstChild();
				else
					currentAST.child = create_index_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = create_index_AST;
		}
		
		/// <summary>
		/// Parses STATISTICS name ON objectName columnList, then an optional WHERE filter and an
		/// optional WITH option list, each skipped only when the lookahead falls in the follow
		/// sets.
		/// </summary>
		public void createStatisticsStatement() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST create_statistics_AST = null;
			
			AST AST_statistics_AST = null;
			AST id1_AST = null;
			AST AST_on_AST = null;
			AST id2_AST = null;
			AST id3_AST = null;
			IToken  w1 = null;
			AST w1_AST = null;
			AST c3_DECL_AST = null;
			IToken  t3 = null;
			AST t3_AST = null;
			AST cos_DECL_AST = null;
			
			AST_statistics_AST = (AST)astFactory.create(LT(1));
			match(STATISTICS);
			identifier();
			if (0 == inputState.guessing)
			{
				id1_AST = (AST)returnAST;
			}
			AST_on_AST = (AST)astFactory.create(LT(1));
			match(ON);
			objectName();
			if (0 == inputState.guessing)
			{
				id2_AST = (AST)returnAST;
			}
			columnList();
			if (0 == inputState.guessing)
			{
				id3_AST = (AST)returnAST;
			}
			{
				// WHERE is decided on one token; without it the next token must be in
				// tokenSet_10_.
				if ((LA(1) == WHERE))
				{
					w1 = LT(1);
					w1_AST = (AST)astFactory.create(w1);
					match(WHERE);
					searchSubclause();
					if (0 == inputState.guessing)
					{
						c3_DECL_AST = (AST)returnAST;
					}
				}
				else if ((tokenSet_10_.member(LA(1)))) {
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			}
			{
				// Unlike the index rules, WITH here is followed directly by the option list
				// without '(', so the second token is tested against tokenSet_61_ instead of
				// LPAREN.
				if ((LA(1) == WITH) && (tokenSet_61_.member(LA(2))))
				{
					t3 = LT(1);
					t3_AST = (AST)astFactory.create(t3);
					match(WITH);
					createStatisticsOptionsList();
					if (0 == inputState.guessing)
					{
						cos_DECL_AST = (AST)returnAST;
					}
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			}
			if ( inputState.guessing == 0 )
			{
				create_statistics_AST = currentAST.root;
				
				// The WHERE and WITH subtrees are added whether or not those clauses appeared.
				// When a clause is absent its child (c3_DECL_AST or cos_DECL_AST) is null and make
				// attaches nothing under that node. The statistics name is wrapped in a
				// NoStoreObjectName node under StatisticsName.
				create_statistics_AST = (AST)astFactory.make( (new ASTArray(7)).add(null).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(7)).add(NodeByCombiningTokens(CreateStatisticsStatement, AST_statistics_AST)))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(StatisticsName, "StatisticsName")).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(NoStoreObjectName)).add(id1_AST))))).add((AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(StatisticsTable, AST_on_AST)).add(id2_AST))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(StatisticsColumns, "StatisticsColumns")).add(id3_AST))).add((AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(StatisticsWhere, w1_AST)).add(c3_DECL_AST))).add((AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(6, t3_AST)).add(cos_DECL_AST))));
				currentAST.root = create_statistics_AST;
				if ( create_statistics_AST!=null && create_statistics_AST.getFirstChild() != null )
					currentAST.child = create_statistics_AST.getFirstChild();
				else
					currentAST.child = create_statistics_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = create_statistics_AST;
		}
		
		/// <summary>
		/// Parses FUNCTION name (dataType [COLLATE ...]) AS RANGE LEFT|RIGHT FOR VALUES
		/// expressionList. The parentheses, RANGE, the LEFT or RIGHT choice, FOR and VALUES are all
		/// required.
		/// </summary>
		public void createPartitionFunctionStatement() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST create_partition_AST = null;
			
			AST AST_function_AST = null;
			AST id1_AST = null;
			IToken  t1 = null;
			AST t1_AST;
			AST pdt_AST = null;
			AST sdto_AST = null;
			IToken  t2 = null;
			AST t2_AST;
			AST AST_as_AST = null;
			AST AST_range_AST = null;
			IToken  l1 = null;
			AST l1_AST = null;
			IToken  r1 = null;
			AST r1_AST = null;
			AST AST_for_AST = null;
			AST AST_values_AST = null;
			AST ao_DECL_AST = null;
			
			AST_function_AST = (AST)astFactory.create(LT(1));
			match(FUNCTION);
			identifier();
			if (0 == inputState.guessing)
			{
				id1_AST = (AST)returnAST;
			}
			
			t1 = LT(1);
			t1_AST = (AST)astFactory.create(t1);
			match(LPAREN);
			dataType();
			if (0 == inputState.guessing)
			{
				pdt_AST = (AST)returnAST;
			}
			{
				// COLLATE introduces the data type option; RPAREN means there is none, and
				// anything else throws.
				switch ( LA(1) )
				{
				case COLLATE:
				{
					simpleDataTypeOption();
					if (0 == inputState.guessing)
					{
						sdto_AST = (AST)returnAST;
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
			
			t2 = LT(1);
			t2_AST = (AST)astFactory.create(t2);
			match(RPAREN);
			AST_as_AST = (AST)astFactory.create(LT(1));
			match(AS);
			
			AST_range_AST = (AST)astFactory.create(LT(1));
			match(RANGE);
			{
				// One of LEFT or RIGHT must follow RANGE; omitting both throws
				// NoViableAltException.
				switch ( LA(1) )
				{
				case LEFT:
				{
					
					l1 = LT(1);
					l1_AST = (AST)astFactory.create(l1);
					match(LEFT);
					break;
				}
				case RIGHT:
				{
					
					r1 = LT(1);
					r1_AST = (AST)astFactory.create(r1);
					match(RIGHT);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			AST_for_AST = (AST)astFactory.create(LT(1));
			match(FOR);
			AST_values_AST = (AST)astFactory.create(LT(1));
			match(VALUES);
			expressionList();
			if (0 == inputState.guessing)
			{
				ao_DECL_AST = (AST)returnAST;
			}
			if ( inputState.guessing == 0 )
			{
				create_partition_AST = currentAST.root;
				
				// PartitionDataType is combined from both parentheses and holds the type and the
				// optional collation. PartitionRange gets exactly one child because only one of
				// l1_AST and r1_AST is set: for AS RANGE RIGHT, l1_AST is null and skipped,
				// leaving the RIGHT node as its only child.
				create_partition_AST = (AST)astFactory.make( (new ASTArray(6)).add(null).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(7)).add(NodeByCombiningTokens(CreatePartitionFunctionStatement, AST_function_AST)))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(PartitionName, "PartitionName")).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(NoStoreObjectName)).add(id1_AST))))).add((AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(PartitionDataType, t1_AST, t2_AST)).add(pdt_AST).add(sdto_AST))).add((AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(PartitionRange, AST_as_AST, AST_range_AST)).add(l1_AST).add(r1_AST))).add((AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(PartitionValues, AST_for_AST, AST_values_AST)).add(ao_DECL_AST))));
				currentAST.root = create_partition_AST;
				if ( create_partition_AST!=null && create_partition_AST.getFirstChild() != null )
					currentAST.child = create_partition_AST.getFirstChild();
				else
					currentAST.child = create_partition_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = create_partition_AST;
		}
		
		/// <summary>
		/// Parses SCHEME name AS PARTITION functionName [ALL] TO (filegroup list). Like the XML
		/// index rules it stops before building a tree when m_ObjectsOnly is set.
		/// </summary>
		public void createPartitionSchemeStatement() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST create_partition_AST = null;
			
			AST AST_scheme_AST = null;
			AST id1_AST = null;
			AST AST_as_AST = null;
			AST AST_partition_AST = null;
			AST id2_AST = null;
			AST AST_to_AST = null;
			IToken  t2 = null;
			AST t2_AST = null;
			AST fgl_DECL_AST = null;
			IToken  t3 = null;
			AST t3_AST;
			IToken  t4 = null;
			AST t4_AST;
			
			AST_scheme_AST = (AST)astFactory.create(LT(1));
			match(SCHEME);
			identifier();
			if (0 == inputState.guessing)
			{
				id1_AST = (AST)returnAST;
			}
			AST_as_AST = (AST)astFactory.create(LT(1));
			match(AS);
			AST_partition_AST = (AST)astFactory.create(LT(1));
			match(PARTITION);
			identifier();
			if (0 == inputState.guessing)
			{
				id2_AST = (AST)returnAST;
			}
			{
				// ALL is optional before TO; TO is accepted as the empty alternative and is
				// matched just below.
				switch ( LA(1) )
				{
				case TO:
				{
					break;
				}
				case ALL:
				{
					
					t2 = LT(1);
					t2_AST = (AST)astFactory.create(t2);
					match(ALL);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			AST_to_AST = (AST)astFactory.create(LT(1));
			match(TO);
			
			t3 = LT(1);
			t3_AST = (AST)astFactory.create(t3);
			match(LPAREN);
			partitionSchemeFilegroupList();
			if (0 == inputState.guessing)
			{
				fgl_DECL_AST = (AST)returnAST;
			}
			
			t4 = LT(1);
			t4_AST = (AST)astFactory.create(t4);
			match(RPAREN);
			if ( inputState.guessing == 0 )
			{
				create_partition_AST = currentAST.root;
				// Returning here skips tree assembly and the final returnAST assignment.
				if (m_ObjectsOnly)
					return;
					
				// The filegroup node is rooted at the TO token, with its TreeEnd moved to the ')'
				// node at t4 so it covers the whole parenthesised list.
				Syntax.Element fgnode = (Syntax.Element)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(PartitionSchemeFilegroups, AST_to_AST)).add(fgl_DECL_AST));
				fgnode.TreeEnd = ((Syntax.Element)t4_AST).TreeEnd;
					
				// The optional ALL sits under a type-6 node that has no child when ALL was not
				// written. The scheme name is wrapped in NoStoreObjectName, and the partition
				// function name goes under PartitionName combined from AS and PARTITION.
				create_partition_AST = (AST)astFactory.make( (new ASTArray(6)).add(null).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(7)).add(NodeByCombiningTokens(CreatePartitionSchemeStatement, AST_scheme_AST)))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(PartitionSchemeName, "PartitionSchemeName")).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(NoStoreObjectName)).add(id1_AST))))).add((AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(PartitionName, AST_as_AST, AST_partition_AST)).add(id2_AST))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(6)).add(t2_AST))).add(fgnode));
				currentAST.root = create_partition_AST;
				if ( create_partition_AST!=null && create_partition_AST.getFirstChild() != null )
					currentAST.child = create_partition_AST.getFirstChild();
				else
					currentAST.child = create_partition_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = create_partition_AST;
		}
		
		/// <summary>
		/// Parses SYNONYM objectName FOR objectName with no optional parts.
		/// </summary>
		public void createSynonymStatement() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST create_synonym_AST = null;
			
			AST AST_synonym_AST = null;
			AST id1_AST = null;
			AST AST_for_AST = null;
			AST id2_AST = null;
			
			AST_synonym_AST = (AST)astFactory.create(LT(1));
			match(SYNONYM);
			objectName();
			if (0 == inputState.guessing)
			{
				id1_AST = (AST)returnAST;
			}
			AST_for_AST = (AST)astFactory.create(LT(1));
			match(FOR);
			objectName();
			if (0 == inputState.guessing)
			{
				id2_AST = (AST)returnAST;
			}
			if ( inputState.guessing == 0 )
			{
				create_synonym_AST = currentAST.root;
				
				// Both names come from objectName and go directly under SynonymName and
				// SynonymObject, with no extra NoStoreObjectName node.
				create_synonym_AST = (AST)astFactory.make( (new ASTArray(4)).add(null).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(7)).add(NodeByCombiningTokens(CreateSynonymStatement, AST_synonym_AST)))).add((AST)astFactory.make( (new ASTArray(2)).add((AST)astFactory.create(SynonymName, "SynonymName")).add(id1_AST))).add((AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(SynonymObject, AST_for_AST)).add(id2_AST))));
				currentAST.root = create_synonym_AST;
				if ( create_synonym_AST!=null && create_synonym_AST.getFirstChild() != null )
					currentAST.child = create_synonym_AST.getFirstChild();
				else
					currentAST.child = create_synonym_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = create_synonym_AST;
		}
	}
}
