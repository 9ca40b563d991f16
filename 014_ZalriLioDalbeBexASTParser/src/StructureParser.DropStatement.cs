/*
 * Parses one DROP statement into a flat AST. After matching DROP, it branches on the kind of the
 * next token to the grammar for that object kind, such as TABLE, INDEX, TRIGGER or EVENT
 * NOTIFICATION. Each matched keyword becomes a node built from the lookahead token before match
 * consumes it. Each subrule call, such as objectName, identifierList or dropIndexHelper, leaves
 * its tree in the shared returnAST field, and that tree is appended to currentAST right after the
 * call. Many branches accept an optional IF EXISTS and a comma-separated name list, and optional
 * parts are followed by a token-set check, so an unexpected token raises NoViableAltException. On
 * success the finished chain is published through returnAST, so the calling rule can read it the
 * same way.
 */
#pragma warning disable 162, 219

namespace ZalriLio.DalbeBex.ASTParser
{
	using ZalriLio.DalbeBex.Logging;
	
	
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// The caller must be positioned on a DROP token, because the first match requires it. The
		/// method returns nothing: its result is left in returnAST. Any parse failure surfaces as
		/// an exception from match or as a NoViableAltException thrown here, and in that case
		/// returnAST is not set to this rule's tree.
		/// </summary>
		public void dropStatement()                           {
			
			// Cleared first so that a caller never reads a subrule's leftover tree as this rule's
			// result. If an exception escapes before the final assignment, returnAST stays null
			// rather than holding a stale tree.
			returnAST = null;
			// No call in this method makes a node the root. So the DROP node becomes
			// currentAST.root, and every later keyword node or subrule tree is chained after it as
			// a sibling. The result is a flat token sequence rather than a nested tree.
			antlr.ASTPair currentAST = new antlr.ASTPair();
			// Holds the finished tree only at the very end, where it is copied from
			// currentAST.root and then into returnAST.
			antlr.collections.AST dropStatement_AST = null;
			
			antlr.collections.AST tmp68_AST = null;
			// The node is created from LT(1) before match runs. The order matters because match
			// advances the input, and after it LT(1) would already be the next token.
			tmp68_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp68_AST);
			// match checks that the current token has the expected type and consumes it, or throws
			// a mismatch exception. Every keyword step below repeats the same create, add and
			// match sequence.
			match(DROP);
			// Each case label is the first token after DROP and picks the object-kind grammar.
			// EVENT has no case label because two different alternatives begin with it, so it is
			// resolved in the default arm with a second token of lookahead.
			switch ( LA(1) )
			{
			// DATABASE branch: an optional IF EXISTS, then either an identifier list or the two
			// keywords ENCRYPTION KEY. This branch has no comma loop of its own.
			case DATABASE:
			{
				{
					antlr.collections.AST tmp69_AST = null;
					tmp69_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp69_AST);
					match(DATABASE);
					{
						// IF EXISTS is optional. When LA(1) is not IF, the else-if still requires
						// LA(1) to be in tokenSet_2_, the tokens allowed next, so a stray token
						// fails here instead of later. Both IF and EXISTS are added as nodes, so
						// the tree records whether the clause was present.
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp70_AST = null;
								tmp70_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp70_AST);
								match(IF);
								antlr.collections.AST tmp71_AST = null;
								tmp71_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp71_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_2_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					{
						// Two tokens of lookahead decide between the two tails. The
						// identifier-list test runs first, so any input that satisfies both
						// conditions takes the identifier-list path.
						if ((tokenSet_2_.member(LA(1))) && (tokenSet_63_.member(LA(2))))
						{
							{
								// identifierList builds its own subtree and leaves it in
								// returnAST. The next lines splice that subtree onto the chain.
								identifierList();
								// When inputState.guessing is nonzero the parser is in a trial
								// parse for a syntactic predicate, and subrule trees are not
								// attached. The same guard follows every subrule call in this
								// method.
								if ( 0==inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
						}
						else if ((LA(1) == ENCRYPTION) && (LA(2) == KEY))
						{
							{
								// Reached only when LA(1) is ENCRYPTION and LA(2) is KEY. Both
								// tokens are matched in sequence, and no name follows them.
								antlr.collections.AST tmp72_AST = null;
								tmp72_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp72_AST);
								match(ENCRYPTION);
								antlr.collections.AST tmp73_AST = null;
								tmp73_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp73_AST);
								match(KEY);
							}
						}
						else
						{
							// Neither tail applies, so the statement is rejected at the token
							// after DATABASE or after IF EXISTS.
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
				}
				break;
			}
			// DEFAULT branch: an optional IF EXISTS, then one or more object names separated by
			// commas. Many branches below share this shape exactly and differ only in the leading
			// keyword.
			case DEFAULT:
			{
				{
					antlr.collections.AST tmp74_AST = null;
					tmp74_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp74_AST);
					match(DEFAULT);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp75_AST = null;
								tmp75_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp75_AST);
								match(IF);
								antlr.collections.AST tmp76_AST = null;
								tmp76_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp76_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							// tokenSet_38_ is the follow set used after IF EXISTS in the branches
							// that continue with objectName, so the shape can be checked before
							// objectName runs.
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					// The first name is required. With nothing after DEFAULT except a token
					// outside tokenSet_38_, the check above has already thrown.
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						// Zero or more extra names follow. Each COMMA is kept as a node ahead of
						// the next name's subtree, so for "DROP DEFAULT a, b" the chain is DROP,
						// DEFAULT, a's subtree, COMMA, b's subtree. The loop ends on the first
						// token that is not a COMMA and leaves that token for the caller.
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp77_AST = null;
								tmp77_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp77_AST);
								match(COMMA);
								objectName();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// FUNCTION branch, with the same optional IF EXISTS and comma list as DEFAULT.
			// PARTITION FUNCTION is a separate path because PARTITION is matched first there.
			case FUNCTION:
			{
				{
					antlr.collections.AST tmp78_AST = null;
					tmp78_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp78_AST);
					match(FUNCTION);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp79_AST = null;
								tmp79_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp79_AST);
								match(IF);
								antlr.collections.AST tmp80_AST = null;
								tmp80_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp80_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp81_AST = null;
								tmp81_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp81_AST);
								match(COMMA);
								objectName();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// INDEX branch. Each list item is parsed by dropIndexHelper instead of objectName, and
			// the IF EXISTS follow check uses tokenSet_128_ rather than tokenSet_38_, because an
			// index item begins differently from a plain object name.
			case INDEX:
			{
				{
					antlr.collections.AST tmp82_AST = null;
					tmp82_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp82_AST);
					match(INDEX);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp83_AST = null;
								tmp83_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp83_AST);
								match(IF);
								antlr.collections.AST tmp84_AST = null;
								tmp84_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp84_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_128_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					// dropIndexHelper runs once for the required first item and once again per
					// COMMA in the loop below.
					dropIndexHelper();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp85_AST = null;
								tmp85_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp85_AST);
								match(COMMA);
								dropIndexHelper();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// PROCEDURE and PROC share one branch. The inner switch records whichever spelling was
			// written, so the tree keeps the original keyword.
			case PROCEDURE:
			case PROC:
			{
				{
					// LA(1) is read again here to choose which of the two tokens to match.
					switch ( LA(1) )
					{
					case PROCEDURE:
					{
						{
							antlr.collections.AST tmp86_AST = null;
							tmp86_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp86_AST);
							match(PROCEDURE);
						}
						break;
					}
					case PROC:
					{
						{
							antlr.collections.AST tmp87_AST = null;
							tmp87_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp87_AST);
							match(PROC);
						}
						break;
					}
					// Only PROCEDURE or PROC can enter this case, so this arm is reached only if
					// the inner switch runs on some other token.
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					}
				}
				{
					// The optional IF EXISTS and the name list follow the same rules as in the
					// DEFAULT branch.
					if ((LA(1) == IF))
					{
						{
							antlr.collections.AST tmp88_AST = null;
							tmp88_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp88_AST);
							match(IF);
							antlr.collections.AST tmp89_AST = null;
							tmp89_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp89_AST);
							match(EXISTS);
						}
					}
					else if (!tokenSet_38_.member(LA(1)))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
				objectName();
				if ( 0==inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				{
					for (;;)
					{
						if ((LA(1) == COMMA))
						{
							antlr.collections.AST tmp90_AST = null;
							tmp90_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp90_AST);
							match(COMMA);
							objectName();
							if ( 0==inputState.guessing )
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
				break;
			}
			// RULE branch. After the optional IF EXISTS, the whole name list is delegated to
			// objectList instead of an inline comma loop, so commas appear inside objectList's
			// subtree.
			case RULE:
			{
				{
					antlr.collections.AST tmp91_AST = null;
					tmp91_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp91_AST);
					match(RULE);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp92_AST = null;
								tmp92_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp92_AST);
								match(IF);
								antlr.collections.AST tmp93_AST = null;
								tmp93_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp93_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectList();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// STATISTICS branch. It has no IF EXISTS. The first item goes through objectName, but
			// each later item must be exactly identifier, DOT, identifier.
			case STATISTICS:
			{
				{
					antlr.collections.AST tmp94_AST = null;
					tmp94_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp94_AST);
					match(STATISTICS);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp95_AST = null;
								tmp95_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp95_AST);
								match(COMMA);
								// Each extra STATISTICS item is built from two identifier subtrees
								// joined by a DOT node. For ", t.s2" the chain gains COMMA, t's
								// subtree, DOT and s2's subtree, and input without the DOT fails
								// in match.
								identifier();
								if ( 0==inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								antlr.collections.AST tmp96_AST = null;
								tmp96_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp96_AST);
								match(DOT);
								identifier();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// TABLE branch, with the DEFAULT shape. For "DROP TABLE IF EXISTS a, b" the chain is
			// DROP, TABLE, IF, EXISTS, a's subtree, COMMA, b's subtree.
			case TABLE:
			{
				{
					antlr.collections.AST tmp97_AST = null;
					tmp97_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp97_AST);
					match(TABLE);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp98_AST = null;
								tmp98_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp98_AST);
								match(IF);
								antlr.collections.AST tmp99_AST = null;
								tmp99_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp99_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp100_AST = null;
								tmp100_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp100_AST);
								match(COMMA);
								objectName();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// TRIGGER branch: an optional IF EXISTS and a name list, then an optional scope clause
			// that is either ON DATABASE or ON ALL SERVER.
			case TRIGGER:
			{
				{
					antlr.collections.AST tmp101_AST = null;
					tmp101_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp101_AST);
					match(TRIGGER);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp102_AST = null;
								tmp102_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp102_AST);
								match(IF);
								antlr.collections.AST tmp103_AST = null;
								tmp103_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp103_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp104_AST = null;
								tmp104_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp104_AST);
								match(COMMA);
								objectName();
								if ( 0==inputState.guessing )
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
					{
						// The ON clause is optional. Without it, LA(1) must be in tokenSet_10_,
						// which is the same follow check used after the optional tails of the
						// ASSEMBLY and key branches.
						if ((LA(1) == ON))
						{
							{
								antlr.collections.AST tmp105_AST = null;
								tmp105_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp105_AST);
								match(ON);
								{
									switch ( LA(1) )
									{
									// ON DATABASE takes a single keyword.
									case DATABASE:
									{
										antlr.collections.AST tmp106_AST = null;
										tmp106_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp106_AST);
										match(DATABASE);
										break;
									}
									// ALL must be followed by SERVER. ALL followed by anything
									// else fails in match.
									case ALL:
									{
										{
											antlr.collections.AST tmp107_AST = null;
											tmp107_AST = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, tmp107_AST);
											match(ALL);
											antlr.collections.AST tmp108_AST = null;
											tmp108_AST = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, tmp108_AST);
											match(SERVER);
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
						}
						else if (!tokenSet_10_.member(LA(1)))
						{
							// A token after the trigger names that is neither ON nor in
							// tokenSet_10_ rejects the statement.
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
				}
				break;
			}
			// VIEW branch, with the DEFAULT shape: an optional IF EXISTS and one or more
			// comma-separated names.
			case VIEW:
			{
				{
					antlr.collections.AST tmp109_AST = null;
					tmp109_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp109_AST);
					match(VIEW);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp110_AST = null;
								tmp110_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp110_AST);
								match(IF);
								antlr.collections.AST tmp111_AST = null;
								tmp111_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp111_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp112_AST = null;
								tmp112_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp112_AST);
								match(COMMA);
								objectName();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// SYNONYM branch, with the same shape as VIEW.
			case SYNONYM:
			{
				{
					antlr.collections.AST tmp113_AST = null;
					tmp113_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp113_AST);
					match(SYNONYM);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp114_AST = null;
								tmp114_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp114_AST);
								match(IF);
								antlr.collections.AST tmp115_AST = null;
								tmp115_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp115_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp116_AST = null;
								tmp116_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp116_AST);
								match(COMMA);
								objectName();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// MESSAGE must be followed by TYPE, and exactly one name follows. No IF EXISTS or
			// comma list is accepted, so a trailing comma is left for the caller.
			case MESSAGE:
			{
				{
					antlr.collections.AST tmp117_AST = null;
					tmp117_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp117_AST);
					match(MESSAGE);
					antlr.collections.AST tmp118_AST = null;
					tmp118_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp118_AST);
					match(TYPE);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// CONTRACT takes exactly one name, with no IF EXISTS and no list.
			case CONTRACT:
			{
				{
					antlr.collections.AST tmp119_AST = null;
					tmp119_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp119_AST);
					match(CONTRACT);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// QUEUE takes exactly one name. Here QUEUE is the object being dropped, unlike the
			// QUEUE target inside the EVENT NOTIFICATION ON clause.
			case QUEUE:
			{
				{
					antlr.collections.AST tmp120_AST = null;
					tmp120_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp120_AST);
					match(QUEUE);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// SEQUENCE branch, with the DEFAULT shape: an optional IF EXISTS and a comma list of
			// names.
			case SEQUENCE:
			{
				{
					antlr.collections.AST tmp121_AST = null;
					tmp121_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp121_AST);
					match(SEQUENCE);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp122_AST = null;
								tmp122_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp122_AST);
								match(IF);
								antlr.collections.AST tmp123_AST = null;
								tmp123_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp123_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp124_AST = null;
								tmp124_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp124_AST);
								match(COMMA);
								objectName();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// SERVICE takes one name. REMOTE SERVICE BINDING is reached through the REMOTE case,
			// because the dispatch looks only at the first token.
			case SERVICE:
			{
				{
					antlr.collections.AST tmp125_AST = null;
					tmp125_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp125_AST);
					match(SERVICE);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			case ROUTE:
			{
				{
					antlr.collections.AST tmp126_AST = null;
					tmp126_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp126_AST);
					match(ROUTE);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			case CERTIFICATE:
			{
				{
					antlr.collections.AST tmp127_AST = null;
					tmp127_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp127_AST);
					match(CERTIFICATE);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// REMOTE must be followed by SERVICE and then BINDING, each matched in order, and then
			// a single name.
			case REMOTE:
			{
				{
					antlr.collections.AST tmp128_AST = null;
					tmp128_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp128_AST);
					match(REMOTE);
					antlr.collections.AST tmp129_AST = null;
					tmp129_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp129_AST);
					match(SERVICE);
					antlr.collections.AST tmp130_AST = null;
					tmp130_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp130_AST);
					match(BINDING);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// ASSEMBLY branch: an optional IF EXISTS, a comma list of names, then an optional WITH
			// clause made of two keyword subtrees.
			case ASSEMBLY:
			{
				{
					antlr.collections.AST tmp131_AST = null;
					tmp131_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp131_AST);
					match(ASSEMBLY);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp132_AST = null;
								tmp132_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp132_AST);
								match(IF);
								antlr.collections.AST tmp133_AST = null;
								tmp133_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp133_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp134_AST = null;
								tmp134_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp134_AST);
								match(COMMA);
								objectName();
								if ( 0==inputState.guessing )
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
					{
						// WITH is taken as this clause only when the token after it is in
						// tokenSet_2_. Otherwise the else-if requires the pair LA(1), LA(2) to fit
						// tokenSet_10_ and tokenSet_12_, so a WITH that does not start this clause
						// can still be left for the caller.
						if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2))))
						{
							{
								antlr.collections.AST tmp135_AST = null;
								tmp135_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp135_AST);
								match(WITH);
								// keyword is called twice in a row, and each result is appended
								// separately. "WITH a b" adds WITH, then a's subtree, then b's
								// subtree.
								keyword();
								if ( 0==inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								keyword();
								if ( 0==inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
						}
						else if (!tokenSet_10_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
						{
							// The statement fails when the tokens after the names neither start
							// the WITH clause nor fit the two follow sets.
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
				}
				break;
			}
			// PARTITION must be followed by FUNCTION or SCHEME, and exactly one name follows
			// either of them. Any other token is rejected in the inner switch.
			case PARTITION:
			{
				{
					antlr.collections.AST tmp136_AST = null;
					tmp136_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp136_AST);
					match(PARTITION);
					{
						switch ( LA(1) )
						{
						case FUNCTION:
						{
							{
								antlr.collections.AST tmp137_AST = null;
								tmp137_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp137_AST);
								match(FUNCTION);
								objectName();
								if ( 0==inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
							break;
						}
						case SCHEME:
						{
							{
								antlr.collections.AST tmp138_AST = null;
								tmp138_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp138_AST);
								match(SCHEME);
								objectName();
								if ( 0==inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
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
				}
				break;
			}
			// CREDENTIAL takes exactly one name, with no IF EXISTS and no list.
			case CREDENTIAL:
			{
				{
					antlr.collections.AST tmp139_AST = null;
					tmp139_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp139_AST);
					match(CREDENTIAL);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// LOGIN takes exactly one name, with no IF EXISTS and no list.
			case LOGIN:
			{
				{
					antlr.collections.AST tmp140_AST = null;
					tmp140_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp140_AST);
					match(LOGIN);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// USER accepts an optional IF EXISTS, but only a single name, with no comma loop.
			case USER:
			{
				{
					antlr.collections.AST tmp141_AST = null;
					tmp141_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp141_AST);
					match(USER);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp142_AST = null;
								tmp142_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp142_AST);
								match(IF);
								antlr.collections.AST tmp143_AST = null;
								tmp143_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp143_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// XML, SCHEMA and COLLECTION must appear in that order, then one name. This path is
			// separate from the SCHEMA case, because here the first token is XML.
			case XML:
			{
				{
					antlr.collections.AST tmp144_AST = null;
					tmp144_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp144_AST);
					match(XML);
					antlr.collections.AST tmp145_AST = null;
					tmp145_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp145_AST);
					match(SCHEMA);
					antlr.collections.AST tmp146_AST = null;
					tmp146_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp146_AST);
					match(COLLECTION);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// ENDPOINT takes exactly one name.
			case ENDPOINT:
			{
				{
					antlr.collections.AST tmp147_AST = null;
					tmp147_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp147_AST);
					match(ENDPOINT);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// APPLICATION must be followed by ROLE. The standalone ROLE and SERVER ROLE forms have
			// their own cases.
			case APPLICATION:
			{
				{
					antlr.collections.AST tmp148_AST = null;
					tmp148_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp148_AST);
					match(APPLICATION);
					antlr.collections.AST tmp149_AST = null;
					tmp149_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp149_AST);
					match(ROLE);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// ASYMMETRIC KEY takes one name and then an optional REMOVE PROVIDER KEY suffix.
			case ASYMMETRIC:
			{
				{
					antlr.collections.AST tmp150_AST = null;
					tmp150_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp150_AST);
					match(ASYMMETRIC);
					antlr.collections.AST tmp151_AST = null;
					tmp151_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp151_AST);
					match(KEY);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						// Both REMOVE and PROVIDER are checked before the suffix is entered, so a
						// REMOVE followed by some other token is not consumed here. In that case
						// the follow sets below decide whether the statement ends cleanly.
						if ((LA(1) == REMOVE) && (LA(2) == PROVIDER))
						{
							{
								antlr.collections.AST tmp152_AST = null;
								tmp152_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp152_AST);
								match(REMOVE);
								antlr.collections.AST tmp153_AST = null;
								tmp153_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp153_AST);
								match(PROVIDER);
								antlr.collections.AST tmp154_AST = null;
								tmp154_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp154_AST);
								match(KEY);
							}
						}
						else if (!tokenSet_10_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
				}
				break;
			}
			// MASTER KEY takes no name, so the branch ends right after KEY.
			case MASTER:
			{
				{
					antlr.collections.AST tmp155_AST = null;
					tmp155_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp155_AST);
					match(MASTER);
					antlr.collections.AST tmp156_AST = null;
					tmp156_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp156_AST);
					match(KEY);
				}
				break;
			}
			// SYMMETRIC KEY follows the same rules as ASYMMETRIC KEY, including the optional
			// REMOVE PROVIDER KEY suffix and its follow-set check.
			case SYMMETRIC:
			{
				{
					antlr.collections.AST tmp157_AST = null;
					tmp157_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp157_AST);
					match(SYMMETRIC);
					antlr.collections.AST tmp158_AST = null;
					tmp158_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp158_AST);
					match(KEY);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						if ((LA(1) == REMOVE) && (LA(2) == PROVIDER))
						{
							{
								antlr.collections.AST tmp159_AST = null;
								tmp159_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp159_AST);
								match(REMOVE);
								antlr.collections.AST tmp160_AST = null;
								tmp160_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp160_AST);
								match(PROVIDER);
								antlr.collections.AST tmp161_AST = null;
								tmp161_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp161_AST);
								match(KEY);
							}
						}
						else if (!tokenSet_10_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
				}
				break;
			}
			// ROLE accepts an optional IF EXISTS and a single name.
			case ROLE:
			{
				{
					antlr.collections.AST tmp162_AST = null;
					tmp162_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp162_AST);
					match(ROLE);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp163_AST = null;
								tmp163_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp163_AST);
								match(IF);
								antlr.collections.AST tmp164_AST = null;
								tmp164_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp164_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// SERVER must be followed by ROLE, then one name. No IF EXISTS is accepted in this
			// form.
			case SERVER:
			{
				{
					antlr.collections.AST tmp165_AST = null;
					tmp165_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp165_AST);
					match(SERVER);
					antlr.collections.AST tmp166_AST = null;
					tmp166_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp166_AST);
					match(ROLE);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// TYPE accepts an optional IF EXISTS and a single name, with no list.
			case TYPE:
			{
				{
					antlr.collections.AST tmp167_AST = null;
					tmp167_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp167_AST);
					match(TYPE);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp168_AST = null;
								tmp168_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp168_AST);
								match(IF);
								antlr.collections.AST tmp169_AST = null;
								tmp169_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp169_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// AGGREGATE branch, with the DEFAULT shape: an optional IF EXISTS and a comma list of
			// names.
			case AGGREGATE:
			{
				{
					antlr.collections.AST tmp170_AST = null;
					tmp170_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp170_AST);
					match(AGGREGATE);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp171_AST = null;
								tmp171_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp171_AST);
								match(IF);
								antlr.collections.AST tmp172_AST = null;
								tmp172_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp172_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp173_AST = null;
								tmp173_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp173_AST);
								match(COMMA);
								objectName();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// FULLTEXT must be followed by CATALOG, INDEX or STOPLIST, and each of these has its
			// own tail.
			case FULLTEXT:
			{
				{
					antlr.collections.AST tmp174_AST = null;
					tmp174_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp174_AST);
					match(FULLTEXT);
					{
						switch ( LA(1) )
						{
						case CATALOG:
						{
							{
								antlr.collections.AST tmp175_AST = null;
								tmp175_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp175_AST);
								match(CATALOG);
								objectName();
								if ( 0==inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
							break;
						}
						// FULLTEXT INDEX also requires ON before the name, so "DROP FULLTEXT INDEX
						// ON t" yields DROP, FULLTEXT, INDEX, ON and t's subtree.
						case INDEX:
						{
							{
								antlr.collections.AST tmp176_AST = null;
								tmp176_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp176_AST);
								match(INDEX);
								antlr.collections.AST tmp177_AST = null;
								tmp177_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp177_AST);
								match(ON);
								objectName();
								if ( 0==inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
							break;
						}
						// This tail matches a SEMICOLON after the name, so the terminator becomes
						// part of this statement's chain. No other branch in this method consumes
						// a SEMICOLON.
						case STOPLIST:
						{
							{
								antlr.collections.AST tmp178_AST = null;
								tmp178_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp178_AST);
								match(STOPLIST);
								objectName();
								if ( 0==inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								antlr.collections.AST tmp179_AST = null;
								tmp179_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp179_AST);
								match(SEMICOLON);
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
				break;
			}
			// SCHEMA accepts an optional IF EXISTS and a single name.
			case SCHEMA:
			{
				{
					antlr.collections.AST tmp180_AST = null;
					tmp180_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp180_AST);
					match(SCHEMA);
					{
						if ((LA(1) == IF))
						{
							{
								antlr.collections.AST tmp181_AST = null;
								tmp181_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp181_AST);
								match(IF);
								antlr.collections.AST tmp182_AST = null;
								tmp182_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp182_AST);
								match(EXISTS);
							}
						}
						else if (!tokenSet_38_.member(LA(1)))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// SEARCH, PROPERTY and LIST must appear in order, then one name.
			case SEARCH:
			{
				{
					antlr.collections.AST tmp183_AST = null;
					tmp183_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp183_AST);
					match(SEARCH);
					antlr.collections.AST tmp184_AST = null;
					tmp184_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp184_AST);
					match(PROPERTY);
					antlr.collections.AST tmp185_AST = null;
					tmp185_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp185_AST);
					match(LIST);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// SIGNATURE and COUNTER share one branch. COUNTER is an optional prefix, and SIGNATURE
			// is matched in both cases, so "DROP SIGNATURE ..." and "DROP COUNTER SIGNATURE ..."
			// follow the same path after the prefix.
			case SIGNATURE:
			case COUNTER:
			{
				{
					switch ( LA(1) )
					{
					case COUNTER:
					{
						{
							antlr.collections.AST tmp186_AST = null;
							tmp186_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp186_AST);
							match(COUNTER);
						}
						break;
					}
					// The SIGNATURE arm consumes nothing here, because the SIGNATURE token is
					// matched in the block that follows. Matching it here as well would require
					// two SIGNATURE tokens.
					case SIGNATURE:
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
					// The tokens after the prefix must be SIGNATURE, FROM, a name and BY, in that
					// order.
					antlr.collections.AST tmp187_AST = null;
					tmp187_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp187_AST);
					match(SIGNATURE);
					antlr.collections.AST tmp188_AST = null;
					tmp188_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp188_AST);
					match(FROM);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					antlr.collections.AST tmp189_AST = null;
					tmp189_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp189_AST);
					match(BY);
					// At least one addSignatureHelper item is required after BY, and more may
					// follow after commas, each kept with its COMMA node.
					addSignatureHelper();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp190_AST = null;
								tmp190_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp190_AST);
								match(COMMA);
								addSignatureHelper();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// WORKLOAD must be followed by GROUP, then one name.
			case WORKLOAD:
			{
				{
					antlr.collections.AST tmp191_AST = null;
					tmp191_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp191_AST);
					match(WORKLOAD);
					antlr.collections.AST tmp192_AST = null;
					tmp192_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp192_AST);
					match(GROUP);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// RESOURCE must be followed by POOL, then one name. EXTERNAL RESOURCE POOL goes
			// through the EXTERNAL case instead.
			case RESOURCE:
			{
				{
					antlr.collections.AST tmp193_AST = null;
					tmp193_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp193_AST);
					match(RESOURCE);
					antlr.collections.AST tmp194_AST = null;
					tmp194_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp194_AST);
					match(POOL);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// EXTERNAL, RESOURCE and POOL must appear in order, then one name.
			case EXTERNAL:
			{
				{
					antlr.collections.AST tmp195_AST = null;
					tmp195_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp195_AST);
					match(EXTERNAL);
					antlr.collections.AST tmp196_AST = null;
					tmp196_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp196_AST);
					match(RESOURCE);
					antlr.collections.AST tmp197_AST = null;
					tmp197_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp197_AST);
					match(POOL);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// SENSITIVITY, CLASSIFICATION and FROM come first. The list items are column names
			// parsed by columnName, not object names.
			case SENSITIVITY:
			{
				{
					antlr.collections.AST tmp198_AST = null;
					tmp198_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp198_AST);
					match(SENSITIVITY);
					antlr.collections.AST tmp199_AST = null;
					tmp199_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp199_AST);
					match(CLASSIFICATION);
					antlr.collections.AST tmp200_AST = null;
					tmp200_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp200_AST);
					match(FROM);
					// The first column is required. Each further column needs a COMMA before it,
					// and the COMMA is kept as a node.
					columnName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp201_AST = null;
								tmp201_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp201_AST);
								match(COMMA);
								columnName();
								if ( 0==inputState.guessing )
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
				}
				break;
			}
			// SECURITY must be followed by POLICY, then one name.
			case SECURITY:
			{
				{
					antlr.collections.AST tmp202_AST = null;
					tmp202_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp202_AST);
					match(SECURITY);
					antlr.collections.AST tmp203_AST = null;
					tmp203_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp203_AST);
					match(POLICY);
					objectName();
					if ( 0==inputState.guessing )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				break;
			}
			// The only inputs that reach this arm and succeed are EVENT NOTIFICATION and EVENT
			// SESSION. LA(2) separates them, because both begin with EVENT.
			default:
				if ((LA(1) == EVENT) && (LA(2) == NOTIFICATION))
				{
					{
						antlr.collections.AST tmp204_AST = null;
						tmp204_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp204_AST);
						match(EVENT);
						antlr.collections.AST tmp205_AST = null;
						tmp205_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp205_AST);
						match(NOTIFICATION);
						objectName();
						if ( 0==inputState.guessing )
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						{
							for (;;)
							{
								if ((LA(1) == COMMA))
								{
									antlr.collections.AST tmp206_AST = null;
									tmp206_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp206_AST);
									match(COMMA);
									objectName();
									if ( 0==inputState.guessing )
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
						antlr.collections.AST tmp207_AST = null;
						tmp207_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp207_AST);
						// EVENT NOTIFICATION requires ON after its name list. The target is
						// SERVER, DATABASE or QUEUE, and QUEUE must be followed by a queue name.
						match(ON);
						{
							switch ( LA(1) )
							{
							case SERVER:
							{
								antlr.collections.AST tmp208_AST = null;
								tmp208_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp208_AST);
								match(SERVER);
								break;
							}
							case DATABASE:
							{
								antlr.collections.AST tmp209_AST = null;
								tmp209_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp209_AST);
								match(DATABASE);
								break;
							}
							case QUEUE:
							{
								{
									antlr.collections.AST tmp210_AST = null;
									tmp210_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp210_AST);
									match(QUEUE);
									// The queue name after ON QUEUE is parsed by noStoreObjectName
									// rather than objectName. Its tree is attached in the same
									// way.
									noStoreObjectName();
									if ( 0==inputState.guessing )
									{
										astFactory.addASTChild(ref currentAST, returnAST);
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
					}
				}
				else if ((LA(1) == EVENT) && (LA(2) == SESSION))
				{
					{
						// EVENT SESSION takes one plain identifier and always ends with ON SERVER,
						// which is the only scope accepted here.
						antlr.collections.AST tmp211_AST = null;
						tmp211_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp211_AST);
						match(EVENT);
						antlr.collections.AST tmp212_AST = null;
						tmp212_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp212_AST);
						match(SESSION);
						// identifier is used here rather than objectName, so the session name is
						// parsed as a single identifier.
						identifier();
						if ( 0==inputState.guessing )
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						antlr.collections.AST tmp213_AST = null;
						tmp213_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp213_AST);
						match(ON);
						antlr.collections.AST tmp214_AST = null;
						tmp214_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp214_AST);
						match(SERVER);
					}
				}
				else
				{
					// Any first token that has no case label and is not EVENT followed by
					// NOTIFICATION or SESSION ends the parse. This includes EVENT followed by any
					// other token.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				break; }
			// Because DROP was the first node added, it is the root here, and the rest of the
			// statement hangs from it as the sibling chain built above.
			dropStatement_AST = currentAST.root;
			// Publishing the tree through returnAST lets the calling rule attach it in the same
			// way this method attaches its own subrules' trees.
			returnAST = dropStatement_AST;
		}
	}
}
