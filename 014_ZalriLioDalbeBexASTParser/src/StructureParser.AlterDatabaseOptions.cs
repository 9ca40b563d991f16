/*
 * Parses the option clauses of ALTER QUEUE, ALTER DATABASE SET and DATABASE SCOPED CONFIGURATION
 * statements into AST nodes on top of the antlr LLk parser runtime. Each rule method clears the
 * shared returnAST field, builds its own ASTPair by appending a node for each kept token and the
 * tree each called rule leaves in returnAST, then publishes currentAST.root through returnAST so
 * its caller can attach it. Alternatives are picked from the LA(k) token types and tokenSet
 * membership, and input that fits none raises NoViableAltException. Called-rule trees are attached
 * only while inputState.guessing is zero, so trial parses consume tokens without building them in.
 * alterDatabaseSetClauseHelper hands parenthesised parts to filestream_option and
 * alterDatabaseSetOptions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using antlr;
using antlr.collections;
using antlr.collections.impl;
using Exception = System.Exception;
using Enum = System.Enum;
#pragma warning disable 168
#pragma warning disable 219
namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
				
		/// <summary>
		/// Parses one queue option, picked by its first token: STATUS = ON|OFF, PROCEDURE_NAME =
		/// objectName, MAX_QUEUE_READERS = Integer, or EXEC|EXECUTE AS alias. The option keyword
		/// and its value become sibling nodes under currentAST, while EQUALS is matched but
		/// dropped, so "MAX_QUEUE_READERS = 5" yields the two nodes MAX_QUEUE_READERS and 5.
		/// </summary>
		public void alterQueueHelperHelper() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST alterQueueHelperHelper_AST = null;
			
			switch ( LA(1) )
			{
			case STATUS:
			{
				AST tmp259_AST = null;
				// The node is built from LT(1) before match() advances the stream; the other way
				// round, the node would take the text of the following token.
				tmp259_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp259_AST);
				match(STATUS);
				// The equals sign is required but gets no node, so the value sits directly after
				// the option keyword in the tree.
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					case ON:
					{
						AST tmp262_AST = null;
						tmp262_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp262_AST);
						match(ON);
						break;
					}
					case OFF:
					{
						AST tmp263_AST = null;
						tmp263_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp263_AST);
						match(OFF);
						break;
					}
					default:
					{
						// Any value other than ON or OFF after STATUS = stops the parse here.
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				alterQueueHelperHelper_AST = (AST)currentAST.root;
				break;
			}
			case PROCEDURE_NAME:
			{
				AST tmp264_AST = null;
				tmp264_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp264_AST);
				match(PROCEDURE_NAME);
				match(EQUALS);
				// objectName leaves its tree in returnAST, and it is appended only when not
				// guessing, as for every called rule in this file.
				objectName();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				alterQueueHelperHelper_AST = (AST)currentAST.root;
				break;
			}
			case MAX_QUEUE_READERS:
			{
				AST tmp265_AST = null;
				tmp265_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp265_AST);
				match(MAX_QUEUE_READERS);
				match(EQUALS);
				AST tmp266_AST = null;
				tmp266_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp266_AST);
				// Only an Integer token is accepted here, so a value in any other form, such as a
				// string, fails in match().
				match(Integer);
				alterQueueHelperHelper_AST = (AST)currentAST.root;
				break;
			}
			case EXEC:
			case EXECUTE:
			{
				{
					// The outer case accepted either spelling; this switch makes a node for the
					// exact token seen, so EXEC and EXECUTE stay distinguishable in the tree.
					switch ( LA(1) )
					{
					case EXEC:
					{
						AST tmp267_AST = null;
						tmp267_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp267_AST);
						match(EXEC);
						break;
					}
					case EXECUTE:
					{
						AST tmp268_AST = null;
						tmp268_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp268_AST);
						match(EXECUTE);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				AST tmp269_AST = null;
				// Unlike EQUALS, the AS keyword gets its own node, so the tree reads EXECUTE, AS,
				// then the alias subtree.
				tmp269_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp269_AST);
				match(AS);
				alias();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				alterQueueHelperHelper_AST = (AST)currentAST.root;
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = alterQueueHelperHelper_AST;
		}
		
		/// <summary>
		/// Parses one SET option: a keyword giving the option name, then a value form chosen by up
		/// to three tokens of lookahead. The forms are OFF, FULL, ON (INCREMENTAL = ON|OFF), a
		/// parenthesised filestream option, a bare ON, = Integer with an optional MINUTES|SECONDS
		/// unit, = string or DISABLED|ALLOWED|FORCED, = ON|OFF with an optional parenthesised
		/// option list, a parenthesised option list, identifier-based values, = NONE|PARTIAL, or
		/// nothing after the keyword. The order of the else-if tests matters where forms share a
		/// first token.
		/// </summary>
		public void alterDatabaseSetClauseHelper() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST alterDatabaseSetClauseHelper_AST = null;
			
			// The option name is parsed by keyword() and appended first, so it is always the first
			// child of the result.
			keyword();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				switch ( LA(1) )
				{
				case OFF:
				{
					AST tmp270_AST = null;
					tmp270_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp270_AST);
					match(OFF);
					break;
				}
				case FULL:
				{
					AST tmp271_AST = null;
					tmp271_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp271_AST);
					match(FULL);
					break;
				}
				default:
					if ((LA(1) == ON) && (LA(2) == LPAREN) && (LA(3) == INCREMENTAL))
					{
						AST tmp272_AST = null;
						tmp272_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp272_AST);
						match(ON);
						// Parentheses and the equals sign are dropped, so "ON (INCREMENTAL = OFF)"
						// adds the nodes ON, INCREMENTAL, OFF after the keyword.
						match(LPAREN);
						AST tmp274_AST = null;
						tmp274_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp274_AST);
						match(INCREMENTAL);
						match(EQUALS);
						{
							switch ( LA(1) )
							{
							case ON:
							{
								AST tmp276_AST = null;
								tmp276_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp276_AST);
								match(ON);
								break;
							}
							case OFF:
							{
								AST tmp277_AST = null;
								tmp277_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp277_AST);
								match(OFF);
								break;
							}
							default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
							 }
						}
						match(RPAREN);
					}
					else if ((LA(1) == LPAREN) && (LA(2) == NON_TRANSACTED_ACCESS || LA(2) == DIRECTORY_NAME))
					{
						// Re-tests the condition of this branch and raises SemanticException
						// carrying the predicate text when LA(2) is neither allowed token.
						if (!((LA(2) == NON_TRANSACTED_ACCESS))&&!((LA(2) == DIRECTORY_NAME)))
							throw new SemanticException("LA(2) == NON_TRANSACTED_ACCESS || LA(2) == DIRECTORY_NAME");
						match(LPAREN);
						// filestream_option parses the single option inside the parentheses, and
						// only its tree is kept, not the parentheses.
						filestream_option();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						match(RPAREN);
					}
					else if ((LA(1) == ON) && (tokenSet_63_.member(LA(2))))
					{
						AST tmp280_AST = null;
						tmp280_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp280_AST);
						match(ON);
					}
					else if ((LA(1) == EQUALS) && (LA(2) == Integer))
					{
						match(EQUALS);
						AST tmp282_AST = null;
						tmp282_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp282_AST);
						match(Integer);
						// The unit is taken only when MINUTES or SECONDS is followed by a
						// tokenSet_63_ token, so "= 30 MINUTES" gives the nodes 30 and MINUTES
						// after the keyword.
						if ((LA(1)==MINUTES||LA(1)==SECONDS) && (tokenSet_63_.member(LA(2))))
						{
							{
								switch ( LA(1) )
								{
								case MINUTES:
								{
									AST tmp283_AST = null;
									tmp283_AST = (AST)astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp283_AST);
									match(MINUTES);
									break;
								}
								case SECONDS:
								{
									AST tmp284_AST = null;
									tmp284_AST = (AST)astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp284_AST);
									match(SECONDS);
									break;
								}
								default:
								{
									throw new NoViableAltException(LT(1), getFilename());
								}
								 }
							}
						}
						else if ((tokenSet_63_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
						{
						}
						else
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						
					}
					else if ((LA(1) == EQUALS) && (tokenSet_156_.member(LA(2))))
					{
						match(EQUALS);
						{
							switch ( LA(1) )
							{
							case ASCIIStringLiteral:
							case NTEXT:
							{
								stringLiteral();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								break;
							}
							case DISABLED:
							{
								AST tmp285_AST = null;
								tmp285_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp285_AST);
								match(DISABLED);
								break;
							}
							case ALLOWED:
							{
								AST tmp286_AST = null;
								tmp286_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp286_AST);
								match(ALLOWED);
								break;
							}
							case FORCED:
							{
								AST tmp287_AST = null;
								tmp287_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp287_AST);
								match(FORCED);
								break;
							}
							default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
							 }
						}
					}
					else if ((LA(1) == EQUALS) && (LA(2) == ON || LA(2) == OFF))
					{
						match(EQUALS);
						{
							switch ( LA(1) )
							{
							case ON:
							{
								AST tmp288_AST = null;
								tmp288_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp288_AST);
								match(ON);
								break;
							}
							case OFF:
							{
								AST tmp289_AST = null;
								tmp289_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp289_AST);
								match(OFF);
								break;
							}
							default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
							 }
						}
						// After ON or OFF, a parenthesised option list is read only when LPAREN is
						// followed by a tokenSet_2_ token; its whole list becomes one subtree from
						// alterDatabaseSetOptions.
						if ((LA(1) == LPAREN) && (tokenSet_2_.member(LA(2))))
						{
							match(LPAREN);
							alterDatabaseSetOptions();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							match(RPAREN);
						}
						else if ((tokenSet_63_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
						{
						}
						else
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						
					}
					else if ((LA(1) == LPAREN) && (tokenSet_2_.member(LA(2))) && (LA(3) == EQUALS))
					{
						match(LPAREN);
						alterDatabaseSetOptions();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						match(RPAREN);
					}
					else if ((tokenSet_63_.member(LA(1))) && (tokenSet_157_.member(LA(2))))
					{
						if ((tokenSet_2_.member(LA(1))) && (tokenSet_158_.member(LA(2))))
						{
							identifier();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							{
								// After the identifier come OFF, an Integer with an optional
								// trailing identifier, FULL, or nothing when LA(1) is in
								// tokenSet_63_.
								switch ( LA(1) )
								{
								case OFF:
								{
									AST tmp292_AST = null;
									tmp292_AST = (AST)astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp292_AST);
									match(OFF);
									break;
								}
								case Integer:
								{
									AST tmp293_AST = null;
									tmp293_AST = (AST)astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp293_AST);
									match(Integer);
									// The identifier after the number is taken only when the token
									// after it is in tokenSet_63_, so a clause-ending token right
									// after the number is not consumed as an identifier.
									if ((tokenSet_2_.member(LA(1))) && (tokenSet_63_.member(LA(2))))
									{
										identifier();
										if (0 == inputState.guessing)
										{
											astFactory.addASTChild(ref currentAST, returnAST);
										}
									}
									else if ((tokenSet_63_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
									{
									}
									else
									{
										throw new NoViableAltException(LT(1), getFilename());
									}
									
									break;
								}
								default:
									// FULL is tested before the general tokenSet_63_ test, so a
									// FULL here always becomes its own node.
									if ((LA(1) == FULL))
									{
										AST tmp296_AST = null;
										tmp296_AST = (AST)astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp296_AST);
										match(FULL);
									}
									else if ((tokenSet_63_.member(LA(1))))
									{
										if ((tokenSet_2_.member(LA(1))) && (tokenSet_63_.member(LA(2))))
										{
											identifier();
											if (0 == inputState.guessing)
											{
												astFactory.addASTChild(ref currentAST, returnAST);
											}
										}
										else if ((tokenSet_63_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
										{
										}
										else
										{
											throw new NoViableAltException(LT(1), getFilename());
										}
										
									}
						else
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						
						break; }
							}
						}
						else if ((tokenSet_63_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
						{
						}
						else
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						
					}
					else if ((LA(1) == EQUALS) && (LA(2) == NONE || LA(2) == PARTIAL))
					{
						// NONE or PARTIAL after the equals sign, each kept as a node.
						match(EQUALS);
						{
							switch ( LA(1) )
							{
							case NONE:
							{
								AST tmp297_AST = null;
								tmp297_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp297_AST);
								match(NONE);
								break;
							}
							case PARTIAL:
							{
								AST tmp298_AST = null;
								tmp298_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp298_AST);
								match(PARTIAL);
								break;
							}
							default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
							 }
						}
					}
				else
				{
					// Reached when the token after the keyword starts none of the forms above,
					// including an equals sign followed by a value this method does not list.
					throw new NoViableAltException(LT(1), getFilename());
				}
				 break; }
			}
			// The result is the flat list of nodes appended above: the keyword subtree first, then
			// the value nodes in source order.
			alterDatabaseSetClauseHelper_AST = (AST)currentAST.root;
			returnAST = alterDatabaseSetClauseHelper_AST;
		}
		
		/// <summary>
		/// Parses DATABASE SCOPED CONFIGURATION, an optional FOR SECONDARY, then either SET and one
		/// configuration clause or CLEAR PROCEDURE_CACHE. Every keyword read here is kept as a
		/// node, so the tree records the full statement text apart from what the set clause itself
		/// drops.
		/// </summary>
		public void databaseScopedConfigurationStatement() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST databaseScopedConfigurationStatement_AST = null;
			
			AST tmp308_AST = null;
			tmp308_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp308_AST);
			match(DATABASE);
			AST tmp309_AST = null;
			tmp309_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp309_AST);
			match(SCOPED);
			AST tmp310_AST = null;
			tmp310_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp310_AST);
			match(CONFIGURATION);
			{
				// SET and CLEAR have empty cases so the optional FOR SECONDARY part is skipped
				// without consuming anything, while any other token fails here at once.
				switch ( LA(1) )
				{
				case FOR:
				{
					AST tmp311_AST = null;
					tmp311_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp311_AST);
					match(FOR);
					AST tmp312_AST = null;
					tmp312_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp312_AST);
					match(SECONDARY);
					break;
				}
				case SET:
				case CLEAR:
				{
					break;
				}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			{
				switch ( LA(1) )
				{
				case SET:
				{
					AST tmp313_AST = null;
					tmp313_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp313_AST);
					match(SET);
					// The set clause tree is appended after the SET node, giving DATABASE, SCOPED,
					// CONFIGURATION, optionally FOR, SECONDARY, then SET and the clause.
					databaseScopedConfigurationSetClause();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case CLEAR:
				{
					AST tmp314_AST = null;
					tmp314_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp314_AST);
					match(CLEAR);
					AST tmp315_AST = null;
					tmp315_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp315_AST);
					// CLEAR must be followed by PROCEDURE_CACHE; nothing else is accepted after
					// it.
					match(PROCEDURE_CACHE);
					break;
				}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			databaseScopedConfigurationStatement_AST = (AST)currentAST.root;
			returnAST = databaseScopedConfigurationStatement_AST;
		}
		
		/// <summary>
		/// Parses one configuration clause of the form name = value, picked by the first token from
		/// five option names. IDENTITY_CACHE takes ON|OFF, MAXDOP takes a constant or PRIMARY, and
		/// PARAMETER_SNIFFING, LEGACY_CARDINALITY_ESTIMATION and QUERY_OPTIMIZER_HOTFIXES take OFF,
		/// ON or PRIMARY. In every case the equals sign is dropped, so "MAXDOP = 4" yields the
		/// nodes MAXDOP and the constant subtree.
		/// </summary>
		public void databaseScopedConfigurationSetClause() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST databaseScopedConfigurationSetClause_AST = null;
			
			switch ( LA(1) )
			{
			case IDENTITY_CACHE:
			{
				AST tmp316_AST = null;
				tmp316_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp316_AST);
				match(IDENTITY_CACHE);
				match(EQUALS);
				{
					// IDENTITY_CACHE, unlike the other on/off options here, does not accept
					// PRIMARY.
					switch ( LA(1) )
					{
					case ON:
					{
						AST tmp318_AST = null;
						tmp318_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp318_AST);
						match(ON);
						break;
					}
					case OFF:
					{
						AST tmp319_AST = null;
						tmp319_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp319_AST);
						match(OFF);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				databaseScopedConfigurationSetClause_AST = (AST)currentAST.root;
				break;
			}
			case MAXDOP:
			{
				AST tmp320_AST = null;
				tmp320_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp320_AST);
				match(MAXDOP);
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					// The bare numbers are token types listed as written; together with Integer
					// and the two string-literal types they are the tokens on which constant() is
					// entered.
					case Integer:
					case 781:
					case 836:
					case 1026:
					case 1320:
					case ASCIIStringLiteral:
					case NTEXT:
					{
						// constant() builds the value subtree, which is kept only when not
						// guessing.
						constant();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						break;
					}
					case PRIMARY:
					{
						AST tmp322_AST = null;
						tmp322_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp322_AST);
						match(PRIMARY);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				databaseScopedConfigurationSetClause_AST = (AST)currentAST.root;
				break;
			}
			case PARAMETER_SNIFFING:
			{
				AST tmp323_AST = null;
				tmp323_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp323_AST);
				match(PARAMETER_SNIFFING);
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					case OFF:
					{
						AST tmp325_AST = null;
						tmp325_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp325_AST);
						match(OFF);
						break;
					}
					case ON:
					{
						AST tmp326_AST = null;
						tmp326_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp326_AST);
						match(ON);
						break;
					}
					case PRIMARY:
					{
						AST tmp327_AST = null;
						tmp327_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp327_AST);
						match(PRIMARY);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				databaseScopedConfigurationSetClause_AST = (AST)currentAST.root;
				break;
			}
			case LEGACY_CARDINALITY_ESTIMATION:
			{
				AST tmp328_AST = null;
				tmp328_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp328_AST);
				match(LEGACY_CARDINALITY_ESTIMATION);
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					case OFF:
					{
						AST tmp330_AST = null;
						tmp330_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp330_AST);
						match(OFF);
						break;
					}
					case ON:
					{
						AST tmp331_AST = null;
						tmp331_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp331_AST);
						match(ON);
						break;
					}
					case PRIMARY:
					{
						AST tmp332_AST = null;
						tmp332_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp332_AST);
						match(PRIMARY);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				databaseScopedConfigurationSetClause_AST = (AST)currentAST.root;
				break;
			}
			case QUERY_OPTIMIZER_HOTFIXES:
			{
				AST tmp333_AST = null;
				tmp333_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp333_AST);
				match(QUERY_OPTIMIZER_HOTFIXES);
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					case OFF:
					{
						AST tmp335_AST = null;
						tmp335_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp335_AST);
						match(OFF);
						break;
					}
					case ON:
					{
						AST tmp336_AST = null;
						tmp336_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp336_AST);
						match(ON);
						break;
					}
					case PRIMARY:
					{
						AST tmp337_AST = null;
						tmp337_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp337_AST);
						match(PRIMARY);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				databaseScopedConfigurationSetClause_AST = (AST)currentAST.root;
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = databaseScopedConfigurationSetClause_AST;
		}
		
		/// <summary>
		/// Parses one filestream option, either NON_TRANSACTED_ACCESS = OFF|FULL|READ_ONLY or
		/// DIRECTORY_NAME = string, keeping the option keyword and its value but not the equals
		/// sign. alterDatabaseSetClauseHelper calls it between parentheses it matches itself, so
		/// none are read here.
		/// </summary>
		public void filestream_option() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST filestream_option_AST = null;
			
			switch ( LA(1) )
			{
			case NON_TRANSACTED_ACCESS:
			{
				AST tmp338_AST = null;
				tmp338_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp338_AST);
				match(NON_TRANSACTED_ACCESS);
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					case OFF:
					{
						AST tmp340_AST = null;
						tmp340_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp340_AST);
						match(OFF);
						break;
					}
					case FULL:
					{
						AST tmp341_AST = null;
						tmp341_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp341_AST);
						match(FULL);
						break;
					}
					case READ_ONLY:
					{
						AST tmp342_AST = null;
						tmp342_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp342_AST);
						match(READ_ONLY);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				filestream_option_AST = (AST)currentAST.root;
				break;
			}
			case DIRECTORY_NAME:
			{
				AST tmp343_AST = null;
				tmp343_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp343_AST);
				match(DIRECTORY_NAME);
				match(EQUALS);
				// The directory name must be a string literal parsed by stringLiteral(); its
				// subtree follows the DIRECTORY_NAME node.
				stringLiteral();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				filestream_option_AST = (AST)currentAST.root;
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = filestream_option_AST;
		}
		
		/// <summary>
		/// Parses a comma-separated list of keyword = value pairs into one flat run of sibling
		/// nodes, so "A = 10 MINUTES, B = ON" gives A, 10, MINUTES, B, ON. The first pair accepts
		/// Integer followed by a keyword, ON, OFF or a string literal; later pairs accept Integer
		/// with keyword, ON, OFF or, when the token is in tokenSet_38_, an objectName. Commas and
		/// equals signs are dropped, so pair boundaries are not marked in the tree.
		/// </summary>
		public void alterDatabaseSetOptions() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST alterDatabaseSetOptions_AST = null;
			
			keyword();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(EQUALS);
			{
				switch ( LA(1) )
				{
				case Integer:
				{
					AST tmp344_AST = null;
					tmp344_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp344_AST);
					// An integer value must be followed by a keyword, as in a number with its
					// unit; a lone number fails in keyword().
					match(Integer);
					keyword();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case ON:
				{
					AST tmp345_AST = null;
					tmp345_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp345_AST);
					match(ON);
					break;
				}
				case OFF:
				{
					AST tmp346_AST = null;
					tmp346_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp346_AST);
					match(OFF);
					break;
				}
				case ASCIIStringLiteral:
				case NTEXT:
				{
					stringLiteral();
					if (0 == inputState.guessing)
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
			{    // ( ... )*
				// Each pass handles one ", keyword = value" pair; the loop ends at the first token
				// that is not a COMMA, leaving it for the caller.
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						keyword();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						match(EQUALS);
						{
							switch ( LA(1) )
							{
							case Integer:
							{
								AST tmp349_AST = null;
								tmp349_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp349_AST);
								match(Integer);
								keyword();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								break;
							}
							case ON:
							{
								AST tmp350_AST = null;
								tmp350_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp350_AST);
								match(ON);
								break;
							}
							case OFF:
							{
								AST tmp351_AST = null;
								tmp351_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp351_AST);
								match(OFF);
								break;
							}
							default:
								if ((tokenSet_38_.member(LA(1))))
								{
									objectName();
									if (0 == inputState.guessing)
									{
										astFactory.addASTChild(ref currentAST, returnAST);
									}
								}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					break; }
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			// All pairs share one ASTPair, so the root returned holds every keyword and value node
			// in source order.
			alterDatabaseSetOptions_AST = (AST)currentAST.root;
			returnAST = alterDatabaseSetOptions_AST;
		}
		
		/// <summary>
		/// Parses a comma-separated list of keyword = value pairs in the same flat form as
		/// alterDatabaseSetOptions, but every pair, the first included, takes only Integer followed
		/// by a keyword, ON or OFF. A string or an object name as a value fails with
		/// NoViableAltException, and the loop stops at the first token that is not a COMMA.
		/// </summary>
		public void alterDatabaseChangeTrackingOpts() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST alterDatabaseChangeTrackingOpts_AST = null;
			
			keyword();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(EQUALS);
			{
				switch ( LA(1) )
				{
				case Integer:
				{
					AST tmp352_AST = null;
					tmp352_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp352_AST);
					match(Integer);
					// As in alterDatabaseSetOptions, a number needs a following keyword, so "X = 2
					// DAYS" yields X, 2 and the keyword subtree for DAYS.
					keyword();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case ON:
				{
					AST tmp353_AST = null;
					tmp353_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp353_AST);
					match(ON);
					break;
				}
				case OFF:
				{
					AST tmp354_AST = null;
					tmp354_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp354_AST);
					match(OFF);
					break;
				}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						keyword();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						match(EQUALS);
						{
							switch ( LA(1) )
							{
							case Integer:
							{
								AST tmp357_AST = null;
								tmp357_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp357_AST);
								match(Integer);
								keyword();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								break;
							}
							case ON:
							{
								AST tmp358_AST = null;
								tmp358_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp358_AST);
								match(ON);
								break;
							}
							case OFF:
							{
								AST tmp359_AST = null;
								tmp359_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp359_AST);
								match(OFF);
								break;
							}
							default:
							{
								throw new NoViableAltException(LT(1), getFilename());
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
			// The nodes of all pairs hang off one root, returned through returnAST for the caller
			// to attach.
			alterDatabaseChangeTrackingOpts_AST = (AST)currentAST.root;
			returnAST = alterDatabaseChangeTrackingOpts_AST;
		}
	}
}
