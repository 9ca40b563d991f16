/*
 * Parses the action part of a table-altering statement and builds a labelled syntax tree for it
 * with the ANTLR 2 LL(k) parser runtime. The actions are DROP, ADD, CHECK/NOCHECK CONSTRAINT,
 * ALTER COLUMN, REBUILD, SWITCH, trigger and filetable toggles, change tracking and several SET
 * forms. alterWhat picks a branch by looking one to five tokens ahead and consumes the clause with
 * match calls and helper rules. Then, only when no syntactic predicate is being tried, it builds
 * an imaginary-token root with the parsed pieces as children. alterDropList and
 * alterTableSwitchOptionList gather comma-separated items, and dataMaskingFunction reduces a
 * parenthesised masking spec to its string literal. Every rule hands its result back through the
 * shared returnAST field, so a caller must read returnAST right after the call, before the next
 * rule overwrites it.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	using System;

	using BitSet				= antlr.collections.impl.BitSet;
	using RecognitionException	= antlr.RecognitionException;

	/// <summary>
	/// Parse structural elements of a statement
	/// </summary>
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Parses one table-alteration action and leaves its tree in returnAST. The outer switch on
		/// LA(1) handles DROP, the constraint/ADD family and ALTER COLUMN directly. Every other
		/// first token falls to the default branch, which tells REBUILD, SWITCH, trigger and
		/// filetable toggles, change tracking and the SET forms apart by looking further ahead.
		/// Each branch replaces currentAST.root with a node built in one piece rather than adding
		/// children one at a time. The returned value is therefore the last node assigned there, or
		/// null while guessing.
		/// </summary>
		public void alterWhat() {		
			// Cleared first so that a caller never reads a subtree left by an earlier rule when
			// this one builds nothing, as happens while guessing.
			returnAST = null;
			antlr.ASTPair currentAST;
			// Local accumulator for this rule's tree; root and child start null and are set
			// wholesale by each branch's build block.
			currentAST = new antlr.ASTPair();
			// Every token and subtree slot starts null. Optional pieces that are absent stay null
			// and are left out by astFactory.make, so a single make call per branch covers every
			// mix of present and absent parts.
			antlr.collections.AST alterWhat_AST = null;
			antlr.collections.AST root = null;
			antlr.IToken drop = null;
			antlr.collections.AST drop_AST = null;
			antlr.collections.AST alterDropList_AST = null;
			antlr.IToken with = null;
			antlr.collections.AST withAST = null;
			antlr.IToken check = null;
			antlr.collections.AST checkAST = null;
			antlr.IToken nocheck = null;
			antlr.collections.AST nocheckAST = null;
			antlr.collections.AST prefix = null;
			antlr.IToken r_add = null;
			antlr.collections.AST r_addAST = null;
			antlr.collections.AST tablePropertyList_AST = null;
			antlr.IToken check2 = null;
			antlr.collections.AST check2AST = null;
			antlr.IToken nocheck2 = null;
			antlr.collections.AST nocheck2AST = null;
			antlr.IToken constraint = null;
			antlr.collections.AST constraint_AST = null;
			antlr.IToken constraintAll = null;
			antlr.collections.AST constraintAll_AST = null;
			antlr.collections.AST identifierList_AST = null;
			antlr.IToken alter = null;
			antlr.collections.AST alter_AST = null;
			antlr.IToken column = null;
			antlr.collections.AST column_AST = null;
			antlr.collections.AST columnName_AST = null;
			antlr.collections.AST dataType_AST = null;
			antlr.IToken sparse = null;
			antlr.collections.AST collation_AST = null;
			antlr.collections.AST alterNullable_AST = null;
			antlr.IToken masked1 = null;
			antlr.IToken with2 = null;
			antlr.collections.AST dataMaskingFunction_AST = null;
			antlr.IToken addColumn = null;
			antlr.collections.AST addColumn_AST = null;
			antlr.IToken dropColumn = null;
			antlr.collections.AST dropColumn_AST = null;
			antlr.IToken rowGuidCol = null;
			antlr.collections.AST rowGuidCol_AST = null;
			antlr.IToken sparseOption = null;
			antlr.collections.AST sparseOption_AST = null;
			antlr.IToken nott = null;
			antlr.collections.AST nott_AST = null;
			antlr.IToken forr = null;
			antlr.collections.AST forr_AST = null;
			antlr.IToken replication = null;
			antlr.collections.AST replication_AST = null;
			antlr.IToken masked2 = null;
			antlr.collections.AST masked2_AST = null;
			antlr.IToken with3 = null;
			antlr.collections.AST with3_AST = null;
			antlr.IToken hidden = null;
			antlr.collections.AST hidden_AST = null;
			antlr.collections.AST keywordLimited_AST = null;
			antlr.collections.AST rebuildTableOrIndex_AST = null;
			antlr.IToken switchToken = null;
			antlr.IToken p1 = null;
			antlr.collections.AST p1_AST = null;
			antlr.collections.AST p1_expr_AST = null;
			antlr.IToken to = null;
			antlr.collections.AST to_AST = null;
			antlr.collections.AST tname_AST = null;
			antlr.IToken p2 = null;
			antlr.collections.AST p2_AST = null;
			antlr.collections.AST p2_expr_AST = null;
			antlr.collections.AST keyword_AST = null;
			antlr.IToken tr = null;
			antlr.collections.AST tr_AST = null;
			antlr.IToken all = null;
			antlr.collections.AST all_AST = null;
			antlr.collections.AST list_AST = null;
			antlr.IToken filetable = null;
			antlr.collections.AST filetable_AST = null;
			antlr.IToken keyword2 = null;
			antlr.collections.AST keyword2_AST = null;
			antlr.collections.AST with_AST = null;
			antlr.IToken lp = null;
			antlr.collections.AST optionKeyword_AST = null;
			antlr.IToken on = null;
			antlr.collections.AST on_AST = null;
			antlr.IToken offc = null;
			antlr.collections.AST offc_AST = null;
			antlr.IToken rp = null;
			antlr.collections.AST rp_AST = null;
			antlr.collections.AST alterTableSetSystemVersioning_AST = null;
			antlr.IToken set = null;
			antlr.collections.AST set_AST = null;
			antlr.IToken dflt = null;
			antlr.collections.AST dflt_AST = null;
			antlr.IToken nul = null;
			antlr.collections.AST nul_AST = null;
			antlr.IToken self = null;
			antlr.collections.AST self_AST = null;
			antlr.collections.AST string_AST = null;
			antlr.collections.AST ident_AST = null;
			antlr.IToken outboundMigrationState = null;
			antlr.collections.AST outboundMigrationState_AST = null;
			antlr.IToken pausedMigrationState = null;
			antlr.collections.AST pausedMigrationState_AST = null;
			
			// Dispatch on the first token only; the alternatives that need more lookahead all live
			// in the default branch.
			switch ( LA(1) )
			{
				case DROP:
				{
					// The token is captured before match consumes it, because after match LT(1)
					// already refers to the next token.
					drop = LT(1);
					drop_AST = astFactory.create(drop);
					match(DROP);
					alterDropList();
					// returnAST is read only outside guessing, since subrules build no tree during
					// a predicate trial.
					if (0 == inputState.guessing)
					{
						alterDropList_AST = (antlr.collections.AST)returnAST;
					}
					if ( 0 == inputState.guessing )
					{
						root = currentAST.root;
						
						                                           // The DROP keyword becomes an AlterTableDrop root
						                                           // and the drop list supplies its children. For
						                                           // example, two comma-separated drop items yield one
						                                           // AlterTableDrop node with both items beneath it.
						                                           root = astFactory.make( (new antlr.collections.AST[] {NodeByCombiningTokens(AlterTableDrop,drop_AST), alterDropList_AST}));
						
						     // This is the common tail of every build block. It installs the new
						     // root and points child at the root's first child, or at the root
						     // when it has none. It then walks child to the last sibling, so any
						     // later addASTChild on currentAST would append after the existing
						     // children.
						     currentAST.root = root;
						     if ( (null != root) && (null != root.getFirstChild()) )
						       currentAST.child = root.getFirstChild();
						     else
						       currentAST.child = root;
						     currentAST.advanceChildToEnd();
						
					}
					break;
				}
				// WITH CHECK/NOCHECK, bare CHECK/NOCHECK, ADD and CONSTRAINT share one branch: an
				// optional WITH prefix is parsed first, then the action itself.
				case CHECK:
				case NOCHECK:
				case WITH:
				case ADD:
				case CONSTRAINT:
				{
					{
						// Optional WITH CHECK or WITH NOCHECK prefix; the other four first tokens
						// take the empty alternative and leave prefix null.
						switch ( LA(1) )
						{
						case WITH:
							{
								with = LT(1);
								withAST = astFactory.create(with);
								match(WITH);
								{
									// After WITH only CHECK or NOCHECK may follow; anything else,
									// such as WITH ADD, throws NoViableAltException.
									switch ( LA(1) )
									{
									case CHECK:
										{
											check = LT(1);
											checkAST = astFactory.create(check);
											match(CHECK);
											break;
										}
									case NOCHECK:
										{
											nocheck = LT(1);
											nocheckAST = astFactory.create(nocheck);
											match(NOCHECK);
											break;
										}
									default:
										{
											throw new antlr.NoViableAltException(LT(1), getFilename());
										}
									 }
								}
								if ( 0 == inputState.guessing )
								{
									// prefix becomes a WithCheck or WithNoCheck node built from
									// both tokens. Exactly one of checkAST and nocheckAST is set
									// at this point, because the switch above throws otherwise.
									prefix = null;
									
									                   if (null != checkAST)
									                     prefix = NodeByCombiningTokens(WithCheck,withAST,checkAST);
									                   else if (null != nocheckAST)
									                     prefix = NodeByCombiningTokens(WithNoCheck,withAST,nocheckAST);
									
								}
								break;
							}
						// No prefix: nothing is consumed, and the action switch below sees the
						// same token again.
						case ADD:
						case CHECK:
						case NOCHECK:
						case CONSTRAINT:
							{
								{
									break;
								}
							}
						default:
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						 }
					}
					// Second decision, on the action itself, made after the optional prefix has
					// been consumed.
					switch ( LA(1) )
					{
					case ADD:
						{
							r_add = LT(1);
							r_addAST = astFactory.create(r_add);
							// ADD is followed by a table property list whose tree is read from
							// returnAST.
							match(ADD);
							tablePropertyList();
							if (0 == inputState.guessing)
							{
								tablePropertyList_AST = (antlr.collections.AST)returnAST;
							}
							if ( 0 == inputState.guessing )
							{
								root = currentAST.root;
								
								                                    // Builds AlterTableAdd with two children. The first
								                                    // is a PropertyListPair holding the prefix, or
								                                    // nothing when there was none. The second is a
								                                    // TablePropertyList node over the parsed properties.
								                                    // For WITH NOCHECK ADD, the first child holds the
								                                    // WithNoCheck node.
								                                    root = astFactory.make( (new antlr.collections.AST[] {astFactory.create(AlterTableAdd),
								                                                                             astFactory.make((new antlr.collections.AST[]{astFactory.create(PropertyListPair), prefix})),
								                                                                             astFactory.make((new antlr.collections.AST[]{NodeByCombiningTokens(TablePropertyList, r_addAST), tablePropertyList_AST}))}));
								
								    currentAST.root = root;
								    if ( (null != root) && (null != root.getFirstChild()) )
								      currentAST.child = root.getFirstChild();
								    else
								      currentAST.child = root;
								    currentAST.advanceChildToEnd();
								
							}
							break;
						}
					case CHECK:
					case NOCHECK:
					case CONSTRAINT:
						{
							{
								// CHECK or NOCHECK may come directly before CONSTRAINT, and a bare
								// CONSTRAINT leaves both check2AST and nocheck2AST null. Because a
								// WITH prefix has already consumed its own CHECK/NOCHECK, WITH
								// CHECK CHECK CONSTRAINT reaches this point with LA(1) equal to
								// CHECK.
								switch ( LA(1) )
								{
								case CHECK:
									{
										check2 = LT(1);
										check2AST = astFactory.create(check2);
										match(CHECK);
										break;
									}
								case NOCHECK:
									{
										nocheck2 = LT(1);
										nocheck2AST = astFactory.create(nocheck2);
										match(NOCHECK);
										break;
									}
								case CONSTRAINT:
									{
										break;
									}
								default:
									{
										throw new antlr.NoViableAltException(LT(1), getFilename());
									}
								 }
							}
							constraint = LT(1);
							constraint_AST = astFactory.create(constraint);
							match(CONSTRAINT);
							// ALL and an identifier list are alternatives; tokenSet_2_ decides
							// which tokens may start the list, and any other token fails.
							if ((LA(1) == ALL))
							{
								constraintAll = LT(1);
								constraintAll_AST = astFactory.create(constraintAll);
								match(ALL);
							}
							else if ((tokenSet_2_.member(LA(1)))) {
								identifierList();
								if (0 == inputState.guessing)
								{
									identifierList_AST = (antlr.collections.AST)returnAST;
								}
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
							if ( 0 == inputState.guessing )
							{
								root = currentAST.root;
								
								                                                      // Builds an AlterTableConstraint root. Its first
								                                                      // child is a PropertyListPair holding whichever of
								                                                      // prefix, check2AST and nocheck2AST are present,
								                                                      // followed by ALL or the identifier list. WITH CHECK
								                                                      // CHECK CONSTRAINT ALL gives a pair holding the
								                                                      // WithCheck node and the second CHECK token,
								                                                      // followed by the ALL token.
								                                                      root = astFactory.make(
								                                                                        (new antlr.collections.AST[] {NodeByCombiningTokens(AlterTableConstraint, constraint_AST),
								                                                                        astFactory.make((new antlr.collections.AST[]{astFactory.create(PropertyListPair),
								                                                                          prefix,
								                                                                          check2AST,
								                                                                          nocheck2AST})),
								                                                                        constraintAll_AST,
								                                                                        identifierList_AST}));
								
								     currentAST.root = root;
								     if ( (null != root) && (null != root.getFirstChild()) )
								       currentAST.child = root.getFirstChild();
								     else
								       currentAST.child = root;
								     currentAST.advanceChildToEnd();
								
							}
							break;
						}
					default:
						{
							// After the optional prefix only ADD, CHECK, NOCHECK or CONSTRAINT can
							// follow, so WITH CHECK followed by WITH fails here.
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					 }
					break;
				}
				// ALTER COLUMN and a name come first. Then either a data type with optional
				// clauses follows, or a single ADD/DROP of one column option.
				case ALTER:
				{
					alter = LT(1);
					alter_AST = astFactory.create(alter);
					match(ALTER);
					column = LT(1);
					column_AST = astFactory.create(column);
					match(COLUMN);
					identifier();
					if (0 == inputState.guessing)
					{
						columnName_AST = (antlr.collections.AST)returnAST;
					}
					// When LA(1) is in tokenSet_17_ the data type path is taken; otherwise LA(1)
					// must be ADD or DROP, or the branch throws.
					if ((tokenSet_17_.member(LA(1))))
					{
						dataType();
						if (0 == inputState.guessing)
						{
							dataType_AST = (antlr.collections.AST)returnAST;
						}
						{
							// SPARSE is taken only when the token after it is in tokenSet_159_.
							// The empty alternative needs both LA(1) and LA(2) to fit, so this
							// choice uses two-token lookahead.
							if ((LA(1) == SPARSE) && (tokenSet_159_.member(LA(2))))
							{
								sparse = LT(1);
								astFactory.create(sparse);
								match(SPARSE);
							}
							else if ((tokenSet_159_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						{
							// Optional COLLATE clause; tokenSet_160_ lists the tokens allowed when
							// it is absent, and anything else fails here.
							if ((LA(1) == COLLATE))
							{
								collation();
								if (0 == inputState.guessing)
								{
									collation_AST = (antlr.collections.AST)returnAST;
								}
							}
							else if ((tokenSet_160_.member(LA(1)))) {
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						{
							// Optional NULL or NOT NULL, parsed by nullOrNotNull when LA(1) is
							// NULL or NOT.
							if ((LA(1) == NULL || LA(1) == NOT))
							{
								nullOrNotNull();
								if (0 == inputState.guessing)
								{
									alterNullable_AST = (antlr.collections.AST)returnAST;
								}
							}
							else if ((tokenSet_10_.member(LA(1)))) {
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						// Syntactic predicate for MASKED WITH. It marks the input position, raises
						// guessing so no tree is built, tries the match, then rewinds and lowers
						// guessing. maskedWithMatched stays true only if the trial raised no
						// RecognitionException, and either way the stream is back at MASKED for
						// the real parse below.
						bool maskedWithMatched = false;
						if (((LA(1) == MASKED) && (LA(2) == WITH)))
						{
							int maskedWithMark = mark();
							maskedWithMatched = true;
							inputState.guessing++;
							try {
								{
									match(MASKED);
								}
							}
							catch (RecognitionException)
							{
								maskedWithMatched = false;
							}
							rewind(maskedWithMark);
							inputState.guessing--;
						}
						// On success MASKED and WITH are consumed and only the masking function's
						// string literal is kept. Otherwise the next two tokens must let the
						// clause end here.
						if ( maskedWithMatched )
						{
							masked1 = LT(1);
							astFactory.create(masked1);
							match(MASKED);
							with2 = LT(1);
							astFactory.create(with2);
							match(WITH);
							dataMaskingFunction();
							if (0 == inputState.guessing)
							{
								dataMaskingFunction_AST = (antlr.collections.AST)returnAST;
							}
						}
						else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
						}
						else {
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						
						if ( 0 == inputState.guessing )
						{
							root = currentAST.root;
							
							                                               // Builds an AlterTableAlterColumn root over the name
							                                               // and the type, followed by three wrapper nodes for
							                                               // collation, nullability and masking. The wrappers
							                                               // are always created, even when empty. For a column
							                                               // changed to INT NOT NULL, the collation and masking
							                                               // wrappers therefore have no children.
							                                               root = astFactory.make( (new antlr.collections.AST[] {NodeByCombiningTokens(AlterTableAlterColumn, alter_AST, column_AST),
							                                                                                            columnName_AST,
							                                                                                            dataType_AST,
							                                                                                            astFactory.make((new antlr.collections.AST[] {astFactory.create(AlterColumnCollation), collation_AST})),
							                                                                                            astFactory.make((new antlr.collections.AST[] {astFactory.create(AlterColumnNull), alterNullable_AST})),
							                                                                                            astFactory.make((new antlr.collections.AST[] {astFactory.create(DataMaskingAlter), dataMaskingFunction_AST}))}));
							
							     currentAST.root = root;
							     if ( (null != root) && (null != root.getFirstChild()) )
							       currentAST.child = root.getFirstChild();
							     else
							       currentAST.child = root;
							     currentAST.advanceChildToEnd();
							
						}
					}
					else if ((LA(1) == ADD || LA(1) == DROP)) {
						// ADD or DROP selects AlterColumnAdd or AlterColumnDrop below; exactly one
						// of addColumn and dropColumn is captured.
						switch ( LA(1) )
						{
						case ADD:
							{
								addColumn = LT(1);
								addColumn_AST = astFactory.create(addColumn);
								match(ADD);
								break;
							}
						case DROP:
							{
								dropColumn = LT(1);
								dropColumn_AST = astFactory.create(dropColumn);
								match(DROP);
								break;
							}
						default:
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						 }
						// Exactly one column option follows: ROWGUIDCOL, SPARSE, NOT FOR
						// REPLICATION, MASKED with an optional function, HIDDEN, or the word
						// persisted.
						switch ( LA(1) )
						{
						case ROWGUIDCOL:
							{
								rowGuidCol = LT(1);
								rowGuidCol_AST = astFactory.create(rowGuidCol);
								match(ROWGUIDCOL);
								break;
							}
						case SPARSE:
							{
								sparseOption = LT(1);
								sparseOption_AST = astFactory.create(sparseOption);
								match(SPARSE);
								break;
							}
						// NOT must be followed by FOR and REPLICATION; all three tokens are kept
						// for the NotForReplication node.
						case NOT:
							{
								nott = LT(1);
								nott_AST = astFactory.create(nott);
								match(NOT);
								forr = LT(1);
								forr_AST = astFactory.create(forr);
								match(FOR);
								replication = LT(1);
								replication_AST = astFactory.create(replication);
								match(REPLICATION);
								break;
							}
						case MASKED:
							{
								masked2 = LT(1);
								masked2_AST = astFactory.create(masked2);
								match(MASKED);
								bool maskWithMatched = false;
								// Uses the same mark, guess and rewind predicate as MASKED WITH
								// above, here requiring WITH to be followed by a left parenthesis.
								if (((LA(1) == WITH) && (LA(2) == LPAREN)))
								{
									int maskWithMark = mark();
									maskWithMatched = true;
									inputState.guessing++;
									try {
										{
											match(WITH);
										}
									}
									catch (RecognitionException)
									{
										maskWithMatched = false;
									}
									rewind(maskWithMark);
									inputState.guessing--;
								}
								if ( maskWithMatched )
								{
									with3 = LT(1);
									with3_AST = astFactory.create(with3);
									match(WITH);
									dataMaskingFunction();
									if (0 == inputState.guessing)
									{
										dataMaskingFunction_AST = (antlr.collections.AST)returnAST;
									}
								}
								else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
								}
								else {
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
								
								break;
							}
						case HIDDEN:
							{
								hidden = LT(1);
								hidden_AST = astFactory.create(hidden);
								match(HIDDEN);
								break;
							}
						default:
							{
								// persisted has no token type of its own. It arrives as an
								// Identifier and is compared after ToLowerInvariant, so PERSISTED
								// and Persisted both qualify; any other identifier fails the
								// branch.
								if ((LA(1) == Identifier) && (LT(1).getText().ToLowerInvariant().Equals("persisted")))
								{
									keywordLimited();
									if (0 == inputState.guessing)
									{
										keywordLimited_AST = (antlr.collections.AST)returnAST;
									}
								}
								else {
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
								
								break;
							}
						 }
						if ( 0 == inputState.guessing )
						{
							root = currentAST.root;
							
							                                              // addColumn decides the kind of node. ADD yields
							                                              // AlterColumnAdd and, for MASKED, a DataMaskingAdd
							                                              // node with the masking string under it. DROP yields
							                                              // AlterColumnDrop and, for MASKED, a DataMaskingDrop
							                                              // node built from the MASKED token alone.
							                                              antlr.collections.AST columNode = null;
							                                              antlr.collections.AST notForRepAST = null;
							                                              antlr.collections.AST maskAST = null;
							                                              if (addColumn != null)
							                                              {
							                                                  columNode = NodeByCombiningTokens(AlterColumnAdd,addColumn_AST);
							                                                  if (masked2 != null)
							                                                      maskAST = astFactory.make((new antlr.collections.AST[] {NodeByCombiningTokens(DataMaskingAdd,masked2_AST,with3_AST),dataMaskingFunction_AST}));
							                                              }
							                                              else
							                                              {
							                                                  columNode = NodeByCombiningTokens(AlterColumnDrop,dropColumn_AST);
							                                                  if (masked2 != null)
							                                                      maskAST = astFactory.make((new antlr.collections.AST[] {NodeByCombiningTokens(DataMaskingDrop,masked2_AST)}));
							                                              }
							                                                  
							                                              // NOT FOR REPLICATION becomes one NotForReplication
							                                              // node combined from its three tokens.
							                                              if (nott != null)
							                                              {
							                                                  notForRepAST = astFactory.make((new antlr.collections.AST[] {NodeByCombiningTokens(NotForReplication,nott_AST,forr_AST,replication_AST)}));
							                                              }
							                                                  
							
							                                                 // Only one option slot is non-null, so the
							                                                 // AlterColumnAdd or AlterColumnDrop node ends up
							                                                 // with a single child. ALTER COLUMN c ADD ROWGUIDCOL
							                                                 // gives AlterTableAlterColumn over c and
							                                                 // AlterColumnAdd, with the ROWGUIDCOL token under
							                                                 // AlterColumnAdd.
							                                                 root = astFactory.make( (new antlr.collections.AST[] {NodeByCombiningTokens(AlterTableAlterColumn, alter_AST, column_AST),
							                                                                                            columnName_AST,
							                                                                                            astFactory.make((new antlr.collections.AST[] {columNode,
							                                                                                                                                           rowGuidCol_AST,
							                                                                                                                                           sparseOption_AST,
							                                                                                                                                           keywordLimited_AST,
							                                                                                                                                           notForRepAST,  
							                                                                                                                                           maskAST,
							                                                                                                                                           hidden_AST}))}));
							
							     currentAST.root = root;
							     if ( (null != root) && (null != root.getFirstChild()) )
							       currentAST.child = root.getFirstChild();
							     else
							       currentAST.child = root;
							     currentAST.advanceChildToEnd();
							
						}
					}
					else {
						// After the column name, a token that is neither in tokenSet_17_ nor
						// ADD/DROP fails.
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					break;
				}
				default:
				{
					// REBUILD is guarded by a predicate whose trial consumes only REBUILD, once
					// LA(2) has been checked against tokenSet_10_. When rebuildMatched stays
					// false, the following else-if chain is tried with the input unchanged.
					bool rebuildMatched = false;
					if (((LA(1) == REBUILD) && (tokenSet_10_.member(LA(2)))))
					{
						int rebuildMark = mark();
						rebuildMatched = true;
						inputState.guessing++;
						try {
							{
								match(REBUILD);
							}
						}
						catch (RecognitionException)
						{
							rebuildMatched = false;
						}
						rewind(rebuildMark);
						inputState.guessing--;
					}
					if ( rebuildMatched )
					{
						rebuildTableOrIndex();
						if (0 == inputState.guessing)
						{
							rebuildTableOrIndex_AST = (antlr.collections.AST)returnAST;
						}
						if ( 0 == inputState.guessing )
						{
							root = currentAST.root;
							// The tree from rebuildTableOrIndex is used as the root as it is, with
							// no wrapper node added.
							root = rebuildTableOrIndex_AST;
							currentAST.root = root;
							if ( (null != root) && (null != root.getFirstChild()) )
								currentAST.child = root.getFirstChild();
							else
								currentAST.child = root;
							currentAST.advanceChildToEnd();
						}
					}
					else if ((LA(1) == SWITCH) && (LA(2) == PARTITION || LA(2) == TO)) {
						// SWITCH requires PARTITION or TO as its second token. The form is SWITCH
						// [PARTITION expr] TO name [PARTITION expr] [WITH ( options )].
						switchToken = LT(1);
						astFactory.create(switchToken);
						match(SWITCH);
						{
							switch ( LA(1) )
							{
							case PARTITION:
								{
									p1 = LT(1);
									p1_AST = astFactory.create(p1);
									match(PARTITION);
									expression();
									if (0 == inputState.guessing)
									{
										p1_expr_AST = (antlr.collections.AST)returnAST;
									}
									break;
								}
							case TO:
								{
									break;
								}
							default:
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
							 }
						}
						// TO is required on both paths, and the target name is parsed by
						// noStoreObjectName.
						to = LT(1);
						to_AST = astFactory.create(to);
						match(TO);
						noStoreObjectName();
						if (0 == inputState.guessing)
						{
							tname_AST = (antlr.collections.AST)returnAST;
						}
						{
							// The target PARTITION is taken only when LA(2) is in tokenSet_40_;
							// otherwise the next two tokens must let the clause end.
							if ((LA(1) == PARTITION) && (tokenSet_40_.member(LA(2))))
							{
								p2 = LT(1);
								p2_AST = astFactory.create(p2);
								match(PARTITION);
								expression();
								if (0 == inputState.guessing)
								{
									p2_expr_AST = (antlr.collections.AST)returnAST;
								}
							}
							else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						{
							// WITH followed by a left parenthesis opens the comma-separated switch
							// option list, which must be closed by RPAREN.
							if ((LA(1) == WITH) && (LA(2) == LPAREN))
							{
								astFactory.create(LT(1));
								match(WITH);
								astFactory.create(LT(1));
								match(LPAREN);
								alterTableSwitchOptionList();
								astFactory.create(LT(1));
								match(RPAREN);
							}
							else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						if ( 0 == inputState.guessing )
						{
							root = currentAST.root;
							
							                                                             // Builds an AlterTableSwitch root with three
							                                                             // children. PartitionSource sits over the source
							                                                             // expression, the TO node over the target name, and
							                                                             // a PartitionTarget node over the target expression.
							                                                             // PartitionSource is created even when no source
							                                                             // partition was given.
							                                                             root = astFactory.make( (new antlr.collections.AST[] {NodeByCombiningTokens(AlterTableSwitch,keyword_AST,p1_AST),
							                                                                                                       astFactory.make((new antlr.collections.AST[] {astFactory.create(PartitionSource),p1_expr_AST})),
							                                                                                                       astFactory.make((new antlr.collections.AST[] {to_AST,tname_AST})),
							                                                                                                       astFactory.make((new antlr.collections.AST[] {NodeByCombiningTokens(PartitionTarget,p2_AST),p2_expr_AST}))}));
							
							     currentAST.root = root;
							     if ( (null != root) && (null != root.getFirstChild()) )
							       currentAST.child = root.getFirstChild();
							     else
							       currentAST.child = root;
							     currentAST.advanceChildToEnd();
							
						}
					}
					else if ((tokenSet_2_.member(LA(1))) && (LA(2) == TRIGGER || LA(2) == FILETABLE_NAMESPACE)) {
						// A keyword followed by TRIGGER or FILETABLE_NAMESPACE. Checking LA(2)
						// separates this form from the CHANGE_TRACKING form, which starts the same
						// way.
						keyword();
						if (0 == inputState.guessing)
						{
							keyword_AST = (antlr.collections.AST)returnAST;
						}
						switch ( LA(1) )
						{
						case TRIGGER:
							{
								tr = LT(1);
								tr_AST = astFactory.create(tr);
								match(TRIGGER);
								{
									// TRIGGER takes either ALL or a list of trigger names.
									if ((LA(1) == ALL))
									{
										all = LT(1);
										all_AST = astFactory.create(all);
										match(ALL);
									}
									else if ((tokenSet_2_.member(LA(1)))) {
										identifierList();
										if (0 == inputState.guessing)
										{
											list_AST = (antlr.collections.AST)returnAST;
										}
									}
									else {
										throw new antlr.NoViableAltException(LT(1), getFilename());
									}
									
								}
								break;
							}
						case FILETABLE_NAMESPACE:
							{
								filetable = LT(1);
								filetable_AST = astFactory.create(filetable);
								match(FILETABLE_NAMESPACE);
								break;
							}
						default:
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						 }
						if ( 0 == inputState.guessing )
						{
							root = currentAST.root;
							
							            // Whether tr or filetable was captured decides the root.
							            // The leading keyword becomes a child, so the kind of
							            // toggle stays in the tree.
							            if (tr != null)
							            {
							              root = astFactory.make((new antlr.collections.AST[] {NodeByCombiningTokens(AlterTableTrigger,tr_AST),
							                                                           keyword_AST,
							                                                           all_AST,
							                                                           list_AST}));
							            }
							            else if (filetable != null)
							            {
							              root = astFactory.make((new antlr.collections.AST[] {astFactory.create(AlterTableFiletableNamespace, "AlterTableFiletableNamespace"),
							                                                         keyword_AST}));
							            }
							
							            currentAST.root = root;
							            if ( (null != root) && (null != root.getFirstChild()) )
							              currentAST.child = root.getFirstChild();
							            else
							              currentAST.child = root;
							            currentAST.advanceChildToEnd();
							
						}
					}
					else if ((tokenSet_2_.member(LA(1))) && (LA(2) == CHANGE_TRACKING)) {
						// The same leading keyword, then CHANGE_TRACKING with an optional WITH (
						// keyword = ON | OFF ).
						keyword();
						if (0 == inputState.guessing)
						{
							keyword_AST = (antlr.collections.AST)returnAST;
						}
						keyword2 = LT(1);
						keyword2_AST = astFactory.create(keyword2);
						match(CHANGE_TRACKING);
						{
							// The option is parsed only when WITH is directly followed by a left
							// parenthesis.
							if ((LA(1) == WITH) && (LA(2) == LPAREN))
							{
								with = LT(1);
								with_AST = astFactory.create(with);
								match(WITH);
								lp = LT(1);
								astFactory.create(lp);
								match(LPAREN);
								keyword();
								if (0 == inputState.guessing)
								{
									optionKeyword_AST = (antlr.collections.AST)returnAST;
								}
								match(EQUALS);
								{
									switch ( LA(1) )
									{
									case ON:
										{
											on = LT(1);
											on_AST = astFactory.create(on);
											match(ON);
											break;
										}
									case OFF:
										{
											offc = LT(1);
											offc_AST = astFactory.create(offc);
											match(OFF);
											break;
										}
									default:
										{
											throw new antlr.NoViableAltException(LT(1), getFilename());
										}
									 }
								}
								rp = LT(1);
								rp_AST = astFactory.create(rp);
								match(RPAREN);
							}
							else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						if ( 0 == inputState.guessing )
						{
							root = currentAST.root;
							
							                   // With the option present, optionNode is a
							                   // PropertyListPair over the option keyword, with ON
							                   // or OFF beneath that keyword. Its TreeEnd is copied
							                   // from the closing parenthesis so the node's span
							                   // covers the whole clause, and this cast needs both
							                   // nodes to be Syntax.Element instances. Without the
							                   // option, an empty PropertyListPair with text
							                   // Options stands in, so AlterTableChangeTracking
							                   // always has this child.
							                   antlr.collections.AST optionNode;
							                   if (lp != null)
							                   {
							                     optionNode = astFactory.make((new antlr.collections.AST[]{NodeByCombiningTokens(PropertyListPair,with_AST), 
							                                                                               astFactory.make((new antlr.collections.AST[]{optionKeyword_AST,on_AST,offc_AST}))}));
							                     ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)optionNode).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)rp_AST).TreeEnd;
							                  }
							                  else
							                      optionNode = astFactory.create(PropertyListPair, (string)"Options");
							
							                 root = astFactory.make((new antlr.collections.AST[]{NodeByCombiningTokens(AlterTableChangeTracking,keyword2_AST),
							                                                                     keyword_AST,
							                                                                     optionNode}));
							
							     currentAST.root = root;
							     if ( (null != root) && (null != root.getFirstChild()) )
							       currentAST.child = root.getFirstChild();
							     else
							       currentAST.child = root;
							     currentAST.advanceChildToEnd();
							
						}
					}
					else {
						// SET ( SYSTEM_VERSIONING is recognised by a three-token trial match
						// before the general SET form, since both begin with SET and a left
						// parenthesis.
						bool systemVersioningMatched = false;
						if (((LA(1) == SET) && (LA(2) == LPAREN)))
						{
							int systemVersioningMark = mark();
							systemVersioningMatched = true;
							inputState.guessing++;
							try {
								{
									match(SET);
									match(LPAREN);
									match(SYSTEM_VERSIONING);
								}
							}
							catch (RecognitionException)
							{
								systemVersioningMatched = false;
							}
							rewind(systemVersioningMark);
							inputState.guessing--;
						}
						if ( systemVersioningMatched )
						{
							// The system-versioning clause is parsed by its own rule and placed
							// under an AlterTableSet root.
							alterTableSetSystemVersioning();
							if (0 == inputState.guessing)
							{
								alterTableSetSystemVersioning_AST = (antlr.collections.AST)returnAST;
							}
							if ( 0 == inputState.guessing )
							{
								root = currentAST.root;
								root = astFactory.make( (new antlr.collections.AST[] {astFactory.create(AlterTableSet, "AlterTableSet"),
								                                         alterTableSetSystemVersioning_AST}));
								currentAST.root = root;
								if ( (null != root) && (null != root.getFirstChild()) )
									currentAST.child = root.getFirstChild();
								else
									currentAST.child = root;
								currentAST.advanceChildToEnd();
							}
						}
						else if ((LA(1) == SET) && (LA(2) == LPAREN) && (LA(3) != REMOTE_DATA_ARCHIVE)) {
							set = LT(1);
							set_AST = astFactory.create(set);
							match(SET);
							match(LPAREN);
							keyword();
							if (0 == inputState.guessing)
							{
								keyword_AST = (antlr.collections.AST)returnAST;
							}
							match(EQUALS);
							{
								// The value is DEFAULT, NULL, TABLE, a string literal, or an
								// identifier when LA(1) is in tokenSet_2_.
								switch ( LA(1) )
								{
								case DEFAULT:
									{
										dflt = LT(1);
										dflt_AST = astFactory.create(dflt);
										match(DEFAULT);
										break;
									}
								case NULL:
									{
										nul = LT(1);
										nul_AST = astFactory.create(nul);
										match(NULL);
										break;
									}
								case TABLE:
									{
										self = LT(1);
										self_AST = astFactory.create(self);
										match(TABLE);
										break;
									}
								case VARCHAR_LITERAL:
								case VARCHAR_MAX_LITERAL:
									{
										stringLiteral();
										if (0 == inputState.guessing)
										{
											string_AST = (antlr.collections.AST)returnAST;
										}
										break;
									}
								default:
									if ((tokenSet_2_.member(LA(1))))
									{
										identifier();
										if (0 == inputState.guessing)
										{
											ident_AST = (antlr.collections.AST)returnAST;
										}
									}
									else {
										throw new antlr.NoViableAltException(LT(1), getFilename());
									}
									
									break;
								 }
							}
							rp = LT(1);
							rp_AST = astFactory.create(rp);
							match(RPAREN);
							if ( 0 == inputState.guessing )
							{
								root = currentAST.root;
								
								                     // Builds an AlterTableSet root over a node rooted at
								                     // the option keyword, with the one value present as
								                     // its child, followed by the closing parenthesis.
								                     // SET ( x = DEFAULT ) puts DEFAULT under x.
								                     root = astFactory.make((new antlr.collections.AST[]{NodeByCombiningTokens(AlterTableSet,set_AST),
								                                                                         astFactory.make((new antlr.collections.AST[]{keyword_AST,
								                                                                                                                      ident_AST,
								                                                                                                                      dflt_AST,
								                                                                                                                      nul_AST,
								                                                                                                                      self_AST,
								                                                                                                                      string_AST})),
								                                                                         rp_AST}));
								
								     currentAST.root = root;
								     if ( (null != root) && (null != root.getFirstChild()) )
								       currentAST.child = root.getFirstChild();
								     else
								       currentAST.child = root;
								     currentAST.advanceChildToEnd();
								
							}
						}
						else if ((LA(1) == SET) && (LA(2) == LPAREN) && (LA(3) == REMOTE_DATA_ARCHIVE) && (LA(5) == ON)) {
							astFactory.create(LT(1));

							match(SET);

							match(LPAREN);

							astFactory.create(LT(1));

							match(REMOTE_DATA_ARCHIVE);

							match(EQUALS);

							astFactory.create(LT(1));

							match(ON);

							match(LPAREN);

							{
								// A filter predicate may come before MIGRATION_STATE, and then it
								// must be followed by a comma; otherwise MIGRATION_STATE comes
								// first.
								switch ( LA(1) )
								{
								case MIGRATION_STATE:
								{
									break;
								}
								case FILTER_PREDICATE:
								{
									filterPredicateStatement();
									match(COMMA);
									break;
								}
								default:
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
								 }
							}

							match(MIGRATION_STATE);

							match(EQUALS);

							{
								// The migration state must be OUTBOUND or PAUSED, and only that
								// token is kept for the tree.
								switch ( LA(1) )
								{
								case OUTBOUND:
								{
									outboundMigrationState = LT(1);
									outboundMigrationState_AST = astFactory.create(outboundMigrationState);
									match(OUTBOUND);
									break;
								}
								case PAUSED:
								{
									pausedMigrationState = LT(1);
									pausedMigrationState_AST = astFactory.create(pausedMigrationState);
									match(PAUSED);
									break;
								}
								default:
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
								 }
							}

							{
								// After the state, a comma introduces a filter predicate;
								// otherwise the inner RPAREN must follow.
								switch ( LA(1) )
								{
								case COMMA:
								{
									match(COMMA);

									filterPredicateStatement();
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

							// The two RPARENs close the ON ( ... ) list and then the outer SET (
							// ... ).
							match(RPAREN);

							match(RPAREN);

							if ( 0==inputState.guessing )
							{
								root = currentAST.root;
								
								                  // Only the state token that matched is non-null, so
								                  // AlterTableRemoteDataArchive gets exactly one
								                  // child, OUTBOUND or PAUSED.
								                  root = astFactory.make((new antlr.collections.AST[]{astFactory.create(AlterTableRemoteDataArchive, "AlterTableRemoteDataArchive"),
								                                                                      outboundMigrationState_AST,
								                                                                      pausedMigrationState_AST}));
								
								     currentAST.root = root;
								     if ( (null != root) && (null != root.getFirstChild()) )
								       currentAST.child = root.getFirstChild();
								     else
								       currentAST.child = root;
								     currentAST.advanceChildToEnd();
								
							}
						}
						else if ((LA(1) == SET) && (LA(2) == LPAREN) && (LA(3) == REMOTE_DATA_ARCHIVE) && (LA(5) == OFF_WITHOUT_DATA_RECOVERY)) {
							// OFF_WITHOUT_DATA_RECOVERY allows only MIGRATION_STATE = PAUSED
							// inside its parentheses, with no filter predicate.
							astFactory.create(LT(1));

							match(SET);

							match(LPAREN);

							astFactory.create(LT(1));

							match(REMOTE_DATA_ARCHIVE);

							match(EQUALS);

							astFactory.create(LT(1));

							match(OFF_WITHOUT_DATA_RECOVERY);

							match(LPAREN);

							match(MIGRATION_STATE);

							match(EQUALS);

							pausedMigrationState = LT(1);
							pausedMigrationState_AST = astFactory.create(pausedMigrationState);
							match(PAUSED);

							match(RPAREN);

							match(RPAREN);

							if ( 0==inputState.guessing )
							{
								root = currentAST.root;
								
								                   root = astFactory.make((new antlr.collections.AST[]{astFactory.create(AlterTableRemoteDataArchive, "AlterTableRemoteDataArchive"),
								                                                                       pausedMigrationState_AST}));
								
								     currentAST.root = root;
								     if ( (null != root) && (null != root.getFirstChild()) )
								       currentAST.child = root.getFirstChild();
								     else
								       currentAST.child = root;
								     currentAST.advanceChildToEnd();
								
							}
						}
						else {
							// No SET form fits the first five tokens.
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					break;
				}
			}
			// The result is whatever node the chosen branch stored as root, or null if that build
			// step was skipped.
			alterWhat_AST = (antlr.collections.AST)currentAST.root;
			returnAST = alterWhat_AST;
		}
		
		/// <summary>
		/// Parses option (, option)* for the SWITCH ... WITH ( ... ) clause, where the commas are
		/// matched but build no node. addASTChild makes the first option's tree the root and chains
		/// the rest after it as siblings.
		/// </summary>
		public void alterTableSwitchOptionList() {		
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = new antlr.ASTPair();
			antlr.collections.AST alterTableSwitchOptionList_AST = null;
			
			alterTableSwitchOption();
			if (0==inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						alterTableSwitchOption();
						if (0==inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
			}  // ( ... )*
			alterTableSwitchOptionList_AST = (antlr.collections.AST)currentAST.root;
			returnAST = alterTableSwitchOptionList_AST;
		}
		
		/// <summary>
		/// Parses one or more drop items separated by commas. The first item is returned with the
		/// others chained after it as siblings. alterWhat passes this chain to make as one child,
		/// and make follows the sibling links, so every drop item ends up under AlterTableDrop.
		/// </summary>
		public void alterDropList() {		
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = new antlr.ASTPair();
			antlr.collections.AST alterDropList_AST = null;
			
			alterDrop();
			if (0==inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						alterDrop();
						if (0==inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
			}  // ( ... )*
			alterDropList_AST = (antlr.collections.AST)currentAST.root;
			returnAST = alterDropList_AST;
		}
		
		/// <summary>
		/// Parses ( FUNCTION = 'string' ) and returns only the string literal's tree. Each token is
		/// added to currentAST while matching, but the build block then replaces the root with the
		/// literal. Callers get the mask text without the parentheses, the FUNCTION keyword or the
		/// equals sign.
		/// </summary>
		public void dataMaskingFunction() {		
			returnAST = null;
			antlr.ASTPair currentAST;
			currentAST = new antlr.ASTPair();
			antlr.collections.AST dataMaskingFunction_AST = null;
			antlr.collections.AST root = null;
			antlr.collections.AST stringLiteral_AST = null;
			antlr.collections.AST lparen_AST = null;
			// The node is created from LT(1) before match, because match advances LT(1) past the
			// token.
			lparen_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, lparen_AST);
			match(LPAREN);
			antlr.collections.AST function_AST = null;
			function_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, function_AST);
			match(FUNCTION);
			antlr.collections.AST equals_AST = null;
			equals_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, equals_AST);
			match(EQUALS);
			stringLiteral();
			if (0==inputState.guessing)
			{
				stringLiteral_AST = (antlr.collections.AST)returnAST;
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			antlr.collections.AST rparen_AST = null;
			rparen_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, rparen_AST);
			match(RPAREN);
			if ( 0 == inputState.guessing )
			{
				root = currentAST.root;
				
				                             // Only the string literal survives as the root, so
				                             // the tokens added before and after it are not part
				                             // of the returned tree's root.
				                             root = stringLiteral_AST;
				
				     currentAST.root = root;
				     if ( (null != root) && (null != root.getFirstChild()) )
				       currentAST.child = root.getFirstChild();
				     else
				       currentAST.child = root;
				     currentAST.advanceChildToEnd();
				
			}
			dataMaskingFunction_AST = (antlr.collections.AST)currentAST.root;
			returnAST = dataMaskingFunction_AST;
		}
	}
}
