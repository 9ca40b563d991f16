/*
 * Parses the tails of ALTER TABLE statements (system versioning, a low-priority wait option,
 * dropping a constraint, column or SYSTEM_TIME period), event session clauses, and select operands
 * joined by set operators, building ANTLR 2 trees as it goes. Each rule reads tokens with LA and
 * LT and consumes them with match. Each rule resets the shared returnAST field on entry and leaves
 * its own tree there on exit, so a caller must copy returnAST right after each call, before the
 * next rule overwrites it. While inputState.guessing is nonzero, no trees are linked and only the
 * token matching matters. Most rules wrap what they keep under a named node, some return flat
 * sibling lists, and any unexpected token throws NoViableAltException.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	// Generate header specific to antlr

	using antlr;
	using ASTFactory = antlr.ASTFactory;
	using ASTPair = antlr.ASTPair;
	using ASTArray = antlr.collections.impl.ASTArray;
	using BitSet = antlr.collections.impl.BitSet;
	using ZalriLio.DalbeBex.ASTParser.Syntax;
	
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Reads SET ( SYSTEM_VERSIONING = ON|OFF [ ( options ) ] ) and returns a flat sibling
		/// list: SET, SYSTEM_VERSIONING, ON or OFF, then the option list tree if there is one. The
		/// brackets and EQUALS are matched but kept out of the tree, and no wrapping node is made,
		/// so the caller gets the SET node with the rest as its siblings.
		/// </summary>
		public void alterTableSetSystemVersioning() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			// currentAST tracks the root of the tree under construction and its last child.
			// addASTChild makes the first node the root and links each later node after the last
			// child, so plain additions form a sibling chain.
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST alterTableSetSystemVersioning_AST = null;
			antlr.collections.AST tmp205_AST = null;
			// LT(1) is read before match consumes the token, so the node is made from the SET
			// token itself.
			tmp205_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp205_AST);
			match(SET);
			match(LPAREN);
			antlr.collections.AST tmp207_AST = null;
			tmp207_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp207_AST);
			match(SYSTEM_VERSIONING);
			match(EQUALS);
			// ON or OFF is required here, and any other token ends the rule with
			// NoViableAltException.
			switch ( LA(1) )
			{
			case ON:
			{
				antlr.collections.AST tmp211_AST = null;
				tmp211_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp211_AST);
				match(ON);
				break;
			}
			case OFF:
			{
				antlr.collections.AST tmp212_AST = null;
				tmp212_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp212_AST);
				match(OFF);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			// An opening bracket starts the optional option list. A closing bracket means the list
			// is absent and is left for the final match below, so SET (SYSTEM_VERSIONING = ON)
			// takes the RPAREN case.
			switch ( LA(1) )
			{
			case LPAREN:
			{
				match(LPAREN);
				systemVersioningOptionList();
				// inputState.guessing is nonzero while a syntactic predicate is only testing
				// whether this input fits. In that case returnAST is not linked in, and success
				// depends on the matches alone.
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				match(RPAREN);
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
			match(RPAREN);
			alterTableSetSystemVersioning_AST = currentAST.root;
			returnAST = alterTableSetSystemVersioning_AST;
		}
		
		/// <summary>
		/// Reads WAIT_AT_LOW_PRIORITY ( list ) and returns the WAIT_AT_LOW_PRIORITY node, with the
		/// list tree as its next sibling. The brackets are consumed but not kept.
		/// </summary>
		public void alterTableSwitchOption() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST alterTableSwitchOption_AST = null;
			antlr.collections.AST tmp213_AST = null;
			tmp213_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp213_AST);
			match(WAIT_AT_LOW_PRIORITY);
			match(LPAREN);
			lowPriorityLockWaitOptionList();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(RPAREN);
			alterTableSwitchOption_AST = currentAST.root;
			returnAST = alterTableSwitchOption_AST;
		}
		
		/// <summary>
		/// Reads one of three option forms and wraps the kept tokens under a SystemVersioningOption
		/// node; EQUALS never enters the tree. For example, HISTORY_RETENTION_PERIOD = 6 followed
		/// by an identifier yields SystemVersioningOption(HISTORY_RETENTION_PERIOD, 6, identifier),
		/// and HISTORY_TABLE = name yields SystemVersioningOption(HISTORY_TABLE, objectName tree).
		/// </summary>
		public void systemVersioningOption() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST systemVersioningOption_AST = null;
			
			switch ( LA(1) )
			{
			case HISTORY_RETENTION_PERIOD:
			{
				antlr.collections.AST tmp216_AST = null;
				tmp216_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp216_AST);
				match(HISTORY_RETENTION_PERIOD);
				match(EQUALS);
				// A number must be followed by an identifier naming its unit, while INFINITE
				// stands alone. Anything else after EQUALS throws.
				switch ( LA(1) )
				{
				case Integer:
				{
					antlr.collections.AST tmp219_AST = null;
					tmp219_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp219_AST);
					match(Integer);
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case INFINITE:
				{
					antlr.collections.AST tmp220_AST = null;
					tmp220_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp220_AST);
					match(INFINITE);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				break;
			}
			case HISTORY_TABLE:
			{
				antlr.collections.AST tmp221_AST = null;
				tmp221_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp221_AST);
				match(HISTORY_TABLE);
				match(EQUALS);
				objectName();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				break;
			}
			case DATA_CONSISTENCY_CHECK:
			{
				antlr.collections.AST tmp223_AST = null;
				tmp223_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp223_AST);
				match(DATA_CONSISTENCY_CHECK);
				match(EQUALS);
				switch ( LA(1) )
				{
				case ON:
				{
					antlr.collections.AST tmp227_AST = null;
					tmp227_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp227_AST);
					match(ON);
					break;
				}
				case OFF:
				{
					antlr.collections.AST tmp228_AST = null;
					tmp228_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp228_AST);
					match(OFF);
					break;
				}
				default:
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
			if ( 0==inputState.guessing )
			{
				systemVersioningOption_AST = currentAST.root;
				
				// make takes its first entry as the root and the following entry as its first
				// child. Because the collected nodes are already a sibling chain, all of them
				// become children of the new SystemVersioningOption node.
				systemVersioningOption_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(SystemVersioningOption,"SystemVersioningOption")).add(systemVersioningOption_AST));
				currentAST.root = systemVersioningOption_AST;
				// The pair is pointed at the new root and then moved to its last child, so that
				// any later addASTChild would append after the existing children. The same three
				// steps follow each rebuild of currentAST.root below.
				if ( (null != systemVersioningOption_AST) && (null != systemVersioningOption_AST.getFirstChild()) )
					currentAST.child = systemVersioningOption_AST.getFirstChild();
				else
					currentAST.child = systemVersioningOption_AST;
				currentAST.advanceChildToEnd();
			}
			// With trees built, this reads back the wrapped node. While guessing, it reads the
			// unwrapped chain, or null.
			systemVersioningOption_AST = currentAST.root;
			returnAST = systemVersioningOption_AST;
		}
		
		/// <summary>
		/// Parses what follows DROP inside ALTER TABLE in three forms: a constraint, a column, or
		/// PERIOD FOR SYSTEM_TIME. The constraint and column forms assemble their trees by hand
		/// from saved token nodes rather than through addASTChild, so the IF EXISTS tokens are
		/// matched but left out. For example, COLUMN IF EXISTS c yields a node of type
		/// AlterTableDropColumn, made by NodeByCombiningTokens from the COLUMN token, with c as its
		/// child.
		/// </summary>
		public void alterDrop() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST alterDrop_AST = null;
			IToken  ct = null;
			antlr.collections.AST ct_AST = null;
			antlr.collections.AST identifier_AST = null;
			IToken  w1 = null;
			antlr.collections.AST w1_AST = null;
			IToken  w2 = null;
			antlr.collections.AST w2_AST = null;
			antlr.collections.AST alterDropConstraintOptions_AST = null;
			IToken  rp1 = null;
			antlr.collections.AST rp1_AST = null;
			IToken  cn = null;
			antlr.collections.AST cn_AST = null;
			antlr.collections.AST i_AST = null;
			
			// The constraint form is chosen first, using two tokens of lookahead against
			// precomputed sets. COLUMN is tested only after that, and PERIOD also needs FOR as the
			// second token.
			if (((tokenSet_161_.member(LA(1))) && (tokenSet_162_.member(LA(2)))))
			{
				{
					// The CONSTRAINT keyword is optional. Without it, the current token must still
					// be in tokenSet_163_, or the rule throws.
					if ((LA(1)==CONSTRAINT))
					{
						ct = LT(1);
						ct_AST = astFactory.create(ct);
						match(CONSTRAINT);
					}
					else
					{
						if (!(tokenSet_163_.member(LA(1))))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						
					}
					
				}
				{
					// The IF and EXISTS nodes are created and matched but never linked into any
					// tree.
					if ((LA(1)==IF))
					{
						antlr.collections.AST tmp230_AST_tmp = null;
						tmp230_AST_tmp = astFactory.create(LT(1));
						match(IF);
						antlr.collections.AST tmp231_AST_tmp = null;
						tmp231_AST_tmp = astFactory.create(LT(1));
						match(EXISTS);
					}
					else
					{
						if (!(tokenSet_2_.member(LA(1))))
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						
					}
					
				}
				identifier();
				if (0 == inputState.guessing)
				{
					identifier_AST = returnAST;
				}
				{
					// WITH starts an option list only when an opening bracket follows it.
					// Otherwise the pair of checks against tokenSet_63_ and tokenSet_164_ lets the
					// rule end with no options.
					if ((LA(1)==WITH) && (LA(2)==LPAREN))
					{
						w1 = LT(1);
						w1_AST = astFactory.create(w1);
						match(WITH);
						w2 = LT(1);
						w2_AST = astFactory.create(w2);
						match(LPAREN);
						alterDropConstraintOptions();
						if (0 == inputState.guessing)
						{
							alterDropConstraintOptions_AST = returnAST;
						}
						rp1 = LT(1);
						rp1_AST = astFactory.create(rp1);
						match(RPAREN);
					}
					else if ((tokenSet_63_.member(LA(1))) && (tokenSet_164_.member(LA(2)))) {
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
				if (0 == inputState.guessing)
				{
					alterDrop_AST = currentAST.root;
					
					// The option list becomes the child of a node built from the WITH token, so
					// WITH (a, b) forms one subtree. The node is cast to Element so that its
					// source span can be reached.
					var node = (Element)(object)astFactory.make( (new ASTArray(2)).add(
					                  NodeByCombiningTokens(6, w1_AST)).add(alterDropConstraintOptions_AST));
					
					// Extend at the right to take the right bracket
					if (node != null && rp1 != null)
					node.TreeEnd = ((Element)(object) rp1_AST).TreeEnd;
					
					// The root is built from the CONSTRAINT token as type
					// AlterTableDropConstraint, with the identifier and then the WITH subtree as
					// its children. make skips any null entries.
					alterDrop_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(
					                  NodeByCombiningTokens(AlterTableDropConstraint, ct_AST)).add(identifier_AST).add(node));
					
					currentAST.root = alterDrop_AST;
					if ( (null != alterDrop_AST) && (null != alterDrop_AST.getFirstChild()) )
					currentAST.child = alterDrop_AST.getFirstChild();
					else
					currentAST.child = alterDrop_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((LA(1)==COLUMN)) {
				{
					cn = LT(1);
					cn_AST = astFactory.create(cn);
					match(COLUMN);
					{
						if ((LA(1)==IF))
						{
							antlr.collections.AST tmp233_AST_tmp = null;
							tmp233_AST_tmp = astFactory.create(LT(1));
							match(IF);
							antlr.collections.AST tmp234_AST_tmp = null;
							tmp234_AST_tmp = astFactory.create(LT(1));
							match(EXISTS);
						}
						else
						{
							if (!(tokenSet_2_.member(LA(1))))
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							
						}
						
					}
					identifier();
					if (0 == inputState.guessing)
					{
						i_AST = returnAST;
					}
				}
				if ( 0==inputState.guessing )
				{
					alterDrop_AST = currentAST.root;
					alterDrop_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(
					                  NodeByCombiningTokens(AlterTableDropColumn, cn_AST)).add(i_AST));
					currentAST.root = alterDrop_AST;
					if ( (null != alterDrop_AST) && (null != alterDrop_AST.getFirstChild()) )
					currentAST.child = alterDrop_AST.getFirstChild();
					else
					currentAST.child = alterDrop_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((LA(1)==PERIOD) && (LA(2)==FOR)) {
				{
					antlr.collections.AST tmp236_AST = null;
					tmp236_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp236_AST);
					match(PERIOD);
					antlr.collections.AST tmp237_AST = null;
					tmp237_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp237_AST);
					match(FOR);
					antlr.collections.AST tmp238_AST = null;
					tmp238_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp238_AST);
					match(SYSTEM_TIME);
				}
				alterDrop_AST = currentAST.root;
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			returnAST = alterDrop_AST;
		}
		
		/// <summary>
		/// Reads one or more alterDropOption entries separated by commas and returns them as a flat
		/// sibling list; the commas are matched but not kept. alterDrop places this list under the
		/// WITH node.
		/// </summary>
		public void alterDropConstraintOptions() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST alterDropConstraintOptions_AST = null;
			
			alterDropOption();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				// Each comma commits to one more option, and the loop stops at the first token
				// that is not a comma.
				for (;;)
				{
					if ((LA(1)==COMMA))
					{
						match(COMMA);
						alterDropOption();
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
			alterDropConstraintOptions_AST = currentAST.root;
			returnAST = alterDropConstraintOptions_AST;
		}
		
		/// <summary>
		/// Reads either keyword = Integer|ON|OFF, or keyword TO identifier [ ( identifier ) ], and
		/// builds the tree by hand from saved nodes. The EQUALS token and the brackets are not
		/// placed in the tree.
		/// </summary>
		public void alterDropOption() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST alterDropOption_AST = null;
			IToken  eq = null;
			antlr.collections.AST eq_AST = null;
			IToken  n = null;
			antlr.collections.AST n_AST = null;
			IToken  o = null;
			antlr.collections.AST o_AST = null;
			IToken  t = null;
			antlr.collections.AST t_AST = null;
			antlr.collections.AST idn_AST = null;
			IToken  l = null;
			antlr.collections.AST l_AST = null;
			antlr.collections.AST idl_AST = null;
			IToken  r = null;
			antlr.collections.AST r_AST = null;
			antlr.collections.AST constantName_AST = null;
			
			keyword();
			if (0 == inputState.guessing)
			{
				constantName_AST = returnAST;
			}
			// Only EQUALS or TO may follow the keyword; anything else throws.
			switch ( LA(1) )
			{
			case EQUALS:
			{
				match(EQUALS);
				switch ( LA(1) )
				{
				case Integer:
				{
					eq = LT(1);
					eq_AST = astFactory.create(eq);
					match(Integer);
					break;
				}
				case ON:
				{
					n = LT(1);
					n_AST = astFactory.create(n);
					match(ON);
					break;
				}
				case OFF:
				{
					o = LT(1);
					o_AST = astFactory.create(o);
					match(OFF);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				break;
			}
			case TO:
			{
				t = LT(1);
				t_AST = astFactory.create(t);
				match(TO);
				identifier();
				if (0 == inputState.guessing)
				{
					idn_AST = returnAST;
				}
				{
					// After TO and a name, a comma or closing bracket ends this option, and an
					// opening bracket starts a bracketed second identifier.
					switch ( LA(1) )
					{
					case COMMA:
					case RPAREN:
					{
						break;
					}
					case LPAREN:
					{
						l = LT(1);
						l_AST = astFactory.create(l);
						match(LPAREN);
						identifier();
						if (0 == inputState.guessing)
						{
							idl_AST = returnAST;
						}
						r = LT(1);
						r_AST = astFactory.create(r);
						match(RPAREN);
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
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			if ( 0==inputState.guessing )
			{
				alterDropOption_AST = currentAST.root;
				
				// When the bracketed identifier is present, its span is widened from the opening
				// bracket to the closing one, so it covers (c) rather than c alone. Both l_AST and
				// r_AST are always set when idl_AST is, because both are matched in that same
				// branch.
				if (idl_AST != null)
				{
					((Element)(object)idl_AST).TreeStart = ((Element)(object)l_AST).TreeStart;
					((Element)(object)idl_AST).TreeEnd = ((Element)(object) r_AST).TreeEnd;
				}
				// The keyword tree becomes the root, and at most one of the Integer, ON and OFF
				// nodes is set. The inner make puts TO over its two identifiers, and make skips
				// nulls. So keyword = 5 yields keyword(5), and keyword TO fg (c) yields
				// keyword(TO(fg, c)). With no TO, the inner make holds only nulls and returns
				// null, which adds nothing.
				alterDropOption_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(5)).add(constantName_AST)
				                       .add(eq_AST)
				                       .add(n_AST)
				                       .add(o_AST)
				                       .add(
				                          (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(t_AST).add(idn_AST).add(idl_AST))));
				currentAST.root = alterDropOption_AST;
				if ( (null != alterDropOption_AST) && (null != alterDropOption_AST.getFirstChild()) )
				currentAST.child = alterDropOption_AST.getFirstChild();
				else
				currentAST.child = alterDropOption_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = alterDropOption_AST;
		}
		
		/// <summary>
		/// Collects one or more comma-separated eventSessionOption trees as siblings, then places
		/// them all under a single EventSessionOptionsList node; the commas are dropped.
		/// </summary>
		public void eventSessionOptionsList() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST eventSessionOptionsList_AST = null;
			
			eventSessionOption();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1)==COMMA))
					{
						match(COMMA);
						eventSessionOption();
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
			if ( 0==inputState.guessing )
			{
				eventSessionOptionsList_AST = currentAST.root;
				
				eventSessionOptionsList_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(EventSessionOptionsList,"EventSessionOptionsList")).add(eventSessionOptionsList_AST));
				currentAST.root = eventSessionOptionsList_AST;
				if ( (null != eventSessionOptionsList_AST) && (null != eventSessionOptionsList_AST.getFirstChild()) )
					currentAST.child = eventSessionOptionsList_AST.getFirstChild();
				else
					currentAST.child = eventSessionOptionsList_AST;
				currentAST.advanceChildToEnd();
			}
			eventSessionOptionsList_AST = currentAST.root;
			returnAST = eventSessionOptionsList_AST;
		}
		
		/// <summary>
		/// Reads keyword = [Integer] [ON | OFF | keyword] and wraps the kept nodes under
		/// EventSessionOption, dropping EQUALS. For example, name = 4 unit yields
		/// EventSessionOption(name, 4, unit), and name = ON yields EventSessionOption(name, ON).
		/// </summary>
		public void eventSessionOption() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST eventSessionOption_AST = null;
			
			keyword();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(EQUALS);
			{
				if ((LA(1)==Integer))
				{
					antlr.collections.AST tmp242_AST = null;
					tmp242_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp242_AST);
					match(Integer);
				}
				else
				{
					// Without a number, the next token must be in tokenSet_165_, or the rule
					// throws.
					if (!(tokenSet_165_.member(LA(1))))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
			}
			{
				switch ( LA(1) )
				{
				case ON:
				{
					antlr.collections.AST tmp243_AST = null;
					tmp243_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp243_AST);
					match(ON);
					break;
				}
				case OFF:
				{
					antlr.collections.AST tmp244_AST = null;
					tmp244_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp244_AST);
					match(OFF);
					break;
				}
				// A comma or closing bracket means nothing follows the value, which allows name =
				// 4 on its own.
				case COMMA:
				case RPAREN:
				{
					break;
				}
				default:
					// Any other token must be in tokenSet_2_ to be read as a trailing keyword.
					if ((tokenSet_2_.member(LA(1))))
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
					
					break;
				}
			}
			if ( 0==inputState.guessing )
			{
				eventSessionOption_AST = currentAST.root;
				
				eventSessionOption_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(EventSessionOption,"EventSessionOption")).add(eventSessionOption_AST));
				currentAST.root = eventSessionOption_AST;
				if ( (null != eventSessionOption_AST) && (null != eventSessionOption_AST.getFirstChild()) )
					currentAST.child = eventSessionOption_AST.getFirstChild();
				else
					currentAST.child = eventSessionOption_AST;
				currentAST.advanceChildToEnd();
			}
			eventSessionOption_AST = currentAST.root;
			returnAST = eventSessionOption_AST;
		}
		
		/// <summary>
		/// Reads two or three identifiers joined by dots under an EventSpecifier node, keeping the
		/// DOT tokens as children. For example, a.b.c yields EventSpecifier(a, DOT, b, DOT, c).
		/// </summary>
		public void eventSpecifier() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST eventSpecifier_AST = null;
			antlr.collections.AST tmp247_AST = null;
			
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			tmp247_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp247_AST);
			match(DOT);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				if ((LA(1)==DOT))
				{
					antlr.collections.AST tmp248_AST = null;
					tmp248_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp248_AST);
					match(DOT);
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else
				{
					// Without a third part, the next token must be in tokenSet_103_.
					if (!(tokenSet_103_.member(LA(1))))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
			}
			if ( 0==inputState.guessing )
			{
				eventSpecifier_AST = currentAST.root;
				
				eventSpecifier_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(EventSpecifier,"EventSpecifier")).add(eventSpecifier_AST));
				currentAST.root = eventSpecifier_AST;
				if ( (null != eventSpecifier_AST) && (null != eventSpecifier_AST.getFirstChild()) )
					currentAST.child = eventSpecifier_AST.getFirstChild();
				else
					currentAST.child = eventSpecifier_AST;
				currentAST.advanceChildToEnd();
			}
			eventSpecifier_AST = currentAST.root;
			returnAST = eventSpecifier_AST;
		}
		
		/// <summary>
		/// Builds the same list shape as eventSessionOptionsList, but from setEventOption entries
		/// placed under a SetEventOptionsList node.
		/// </summary>
		public void setEventOptionsList() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST setEventOptionsList_AST = null;
			
			setEventOption();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1)==COMMA))
					{
						match(COMMA);
						setEventOption();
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
			if ( 0==inputState.guessing )
			{
				setEventOptionsList_AST = currentAST.root;
				
				setEventOptionsList_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(SetEventOptionsList,"SetEventOptionsList")).add(setEventOptionsList_AST));
				currentAST.root = setEventOptionsList_AST;
				if ( (null != setEventOptionsList_AST) && (null != setEventOptionsList_AST.getFirstChild()) )
					currentAST.child = setEventOptionsList_AST.getFirstChild();
				else
					currentAST.child = setEventOptionsList_AST;
				currentAST.advanceChildToEnd();
			}
			setEventOptionsList_AST = currentAST.root;
			returnAST = setEventOptionsList_AST;
		}
		
		/// <summary>
		/// Reads ACTION ( list ). Unlike the other rules here, it keeps both brackets in the tree:
		/// EventSessionAction(ACTION, LPAREN, EventSessionActionList, RPAREN).
		/// </summary>
		public void eventSessionAction() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST eventSessionAction_AST = null;
			antlr.collections.AST tmp253_AST = null;
			tmp253_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp253_AST);
			match(ACTION);
			antlr.collections.AST tmp254_AST = null;
			tmp254_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp254_AST);
			match(LPAREN);
			eventSessionActionList();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			antlr.collections.AST tmp256_AST = null;
			tmp256_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp256_AST);
			match(RPAREN);
			if ( 0==inputState.guessing )
			{
				eventSessionAction_AST = currentAST.root;
				
				eventSessionAction_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(EventSessionAction,"EventSessionAction")).add(eventSessionAction_AST));
				currentAST.root = eventSessionAction_AST;
				if ( (null != eventSessionAction_AST) && (null != eventSessionAction_AST.getFirstChild()) )
					currentAST.child = eventSessionAction_AST.getFirstChild();
				else
					currentAST.child = eventSessionAction_AST;
				currentAST.advanceChildToEnd();
			}
			eventSessionAction_AST = currentAST.root;
			returnAST = eventSessionAction_AST;
		}
		
		/// <summary>
		/// WHERE and the searchSubclause tree become the two children of an EventPredicate node.
		/// </summary>
		public void eventPredicate() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST eventPredicate_AST = null;
			antlr.collections.AST tmp257_AST = null;
			tmp257_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp257_AST);
			match(WHERE);
			searchSubclause();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			if ( 0==inputState.guessing )
			{
				eventPredicate_AST = currentAST.root;
				
				eventPredicate_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(EventPredicate,"EventPredicate")).add(eventPredicate_AST));
				currentAST.root = eventPredicate_AST;
				if ( (null != eventPredicate_AST) && (null != eventPredicate_AST.getFirstChild()) )
					currentAST.child = eventPredicate_AST.getFirstChild();
				else
					currentAST.child = eventPredicate_AST;
				currentAST.advanceChildToEnd();
			}
			eventPredicate_AST = currentAST.root;
			returnAST = eventPredicate_AST;
		}
		
		/// <summary>
		/// Collects one or more eventSpecifier trees, separated by commas, under an
		/// EventSessionActionList node; the commas are dropped.
		/// </summary>
		public void eventSessionActionList() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST eventSessionActionList_AST = null;
			
			eventSpecifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1)==COMMA))
					{
						match(COMMA);
						eventSpecifier();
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
			if ( 0==inputState.guessing )
			{
				eventSessionActionList_AST = currentAST.root;
				
				eventSessionActionList_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(EventSessionActionList,"EventSessionActionList")).add(eventSessionActionList_AST));
				currentAST.root = eventSessionActionList_AST;
				if ( (null != eventSessionActionList_AST) && (null != eventSessionActionList_AST.getFirstChild()) )
					currentAST.child = eventSessionActionList_AST.getFirstChild();
				else
					currentAST.child = eventSessionActionList_AST;
				currentAST.advanceChildToEnd();
			}
			eventSessionActionList_AST = currentAST.root;
			returnAST = eventSessionActionList_AST;
		}
		
		/// <summary>
		/// Reads an optional SET, then identifier = expression. It wraps SET (when present), the
		/// identifier and the expression tree under SetEventOption, and drops EQUALS.
		/// </summary>
		public void setEventOption() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST setEventOption_AST = null;
			
			if ((LA(1)==SET))
			{
				antlr.collections.AST tmp261_AST = null;
				tmp261_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp261_AST);
				match(SET);
			}
			else
			{
				// Without SET, the current token must be in tokenSet_2_ before identifier() is
				// called.
				if (!(tokenSet_2_.member(LA(1))))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			}
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(EQUALS);
			expression();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			if ( 0==inputState.guessing )
			{
				setEventOption_AST = currentAST.root;
				
				setEventOption_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(SetEventOption,"SetEventOption")).add(setEventOption_AST));
				currentAST.root = setEventOption_AST;
				if ( (null != setEventOption_AST) && (null != setEventOption_AST.getFirstChild()) )
					currentAST.child = setEventOption_AST.getFirstChild();
				else
					currentAST.child = setEventOption_AST;
				currentAST.advanceChildToEnd();
			}
			setEventOption_AST = currentAST.root;
			returnAST = setEventOption_AST;
		}
		
		/// <summary>
		/// Parses select operands joined by UNION, EXCEPT or INTERSECT through right recursion: one
		/// operand, then optionally an operator followed by a whole further selectExpression. The
		/// operator node becomes the root over the left and right operands, so A UNION B EXCEPT C
		/// yields SelectUnion(A, EXCEPT(B, C)). A lone operand comes back unchanged.
		/// </summary>
		public void selectExpression() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST selectExpression_AST = null;
			antlr.collections.AST qe_AST = null;
			antlr.collections.AST un_AST = null;
			antlr.collections.AST qu_AST = null;
			
			subSelectExpression();
			if (0 == inputState.guessing)
			{
				qe_AST = returnAST;
			}
			{
				// This tests token type numbers from UNION to INTERSECT inclusive. selectUnion
				// accepts only UNION, EXCEPT or INTERSECT and throws for any other type in that
				// range.
				if (((LA(1) >= UNION && LA(1) <= INTERSECT)))
				{
					selectUnion();
					if (0 == inputState.guessing)
					{
						un_AST = returnAST;
					}
					selectExpression();
					if (0 == inputState.guessing)
					{
						qu_AST = returnAST;
					}
				}
				else
				{
					// With no operator, the next token must be in tokenSet_166_, which ends the
					// expression.
					if (!(tokenSet_166_.member(LA(1))))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
			}
			if ( 0==inputState.guessing )
			{
				selectExpression_AST = currentAST.root;
				// make skips nulls. With no operator, un_AST and qu_AST are null and the result is
				// just qe_AST. Otherwise, qe_AST and qu_AST become the two children of un_AST.
				selectExpression_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(un_AST).add(qe_AST).add(qu_AST));
				currentAST.root = selectExpression_AST;
				if ( (null != selectExpression_AST) && (null != selectExpression_AST.getFirstChild()) )
					currentAST.child = selectExpression_AST.getFirstChild();
				else
					currentAST.child = selectExpression_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = selectExpression_AST;
		}
		
		/// <summary>
		/// Reads an optional ORDER part, any number of COMPUTE parts, then FOR and option parts,
		/// and returns the order, compute, for and option parts as siblings in that fixed order.
		/// Missing order, for and option parts are filled with empty OrderPart, ForPart and
		/// OptionPart nodes, so those slots are always present.
		/// </summary>
		public void selectTail() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST selectTail_AST = null;
			antlr.collections.AST ordp_AST = null;
			antlr.collections.AST comp_AST = null;
			antlr.collections.AST forp_AST = null;
			antlr.collections.AST optp_AST = null;
			antlr.collections.AST ct_AST = null;
			
			if ((LA(1)==ORDER))
			{
				orderByPart();
				if (0 == inputState.guessing)
				{
					ordp_AST = returnAST;
				}
			}
			else
			{
				// Without ORDER, the current token must be in tokenSet_167_.
				if (!(tokenSet_167_.member(LA(1))))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1)==COMPUTE))
					{
						computePart();
						if (0 == inputState.guessing)
						{
							comp_AST = returnAST;
						}
						if ( 0==inputState.guessing )
						{
							// A null first entry makes make chain the other entries as siblings,
							// so each COMPUTE appends to ct_AST. The first pass yields just
							// compute1, and after a second pass ct_AST is compute1 followed by
							// compute2.
							ct_AST = astFactory.make( (new ASTArray(3)).add(null).add(ct_AST).add(comp_AST));
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			{    // ( ... )*
				// FOR and option parts may come in either order and may repeat. Each match
				// overwrites its variable, so the tree holds the last one parsed of each kind.
				for (;;)
				{
					if ((LA(1)==FOR))
					{
						forPart();
						if (0 == inputState.guessing)
						{
							forp_AST = returnAST;
						}
					}
					else if ((LA(1)==912))
					{
						optionPart();
						if (0 == inputState.guessing)
						{
							optp_AST = returnAST;
						}
					}
					else
					{
						break;
					}
				}
			}    // ( ... )*
			if ( 0==inputState.guessing )
			{
				selectTail_AST = currentAST.root;
				if (ordp_AST == null) {
				ordp_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(1)).add(astFactory.create(OrderPart)));
				}
				
				if (forp_AST == null)
				forp_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(1)).add(astFactory.create(ForPart)));
				
				if (optp_AST == null) {
				optp_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(1)).add(astFactory.create(OptionPart)));
				}
				
				// The null first entry turns the parts into a sibling list. The ComputePart node
				// is always present and holds the chained COMPUTE trees as children, or none when
				// no COMPUTE was read.
				selectTail_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(5)).add(null)
				       .add(ordp_AST)
				       .add(
				          (antlr.collections.AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(ComputePart,"ComputePart")).add(ct_AST)))
				          .add(forp_AST)
				          .add(optp_AST));
				
				currentAST.root = selectTail_AST;
				if ( (null != selectTail_AST) && (null != selectTail_AST.getFirstChild()) )
					currentAST.child = selectTail_AST.getFirstChild();
				else
					currentAST.child = selectTail_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = selectTail_AST;
		}
		
		/// <summary>
		/// Reads one set operator and returns it without children; selectExpression attaches the
		/// operands. UNION, with ALL if present, becomes a single node made by
		/// NodeByCombiningTokens, while EXCEPT and INTERSECT become plain token nodes.
		/// </summary>
		public void selectUnion() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST selectUnion_AST = null;
			IToken  un1 = null;
			antlr.collections.AST un1_AST = null;
			IToken  un3 = null;
			antlr.collections.AST un3_AST = null;
			antlr.collections.AST ex_AST = null;
			antlr.collections.AST ic_AST = null;
			
			switch ( LA(1) )
			{
			case UNION:
			{
				un1 = LT(1);
				un1_AST = astFactory.create(un1);
				match(UNION);
				{
					// After UNION, only ALL, an opening bracket or SELECT may follow, matching the
					// two ways subSelectExpression can begin.
					switch ( LA(1) )
					{
					case ALL:
					{
						un3 = LT(1);
						un3_AST = astFactory.create(un3);
						match(ALL);
						break;
					}
					case LPAREN:
					case SELECT:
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
					selectUnion_AST = currentAST.root;
					
					// un3 is set only when ALL was matched. So UNION ALL gets a UnionAll node
					// built from both tokens, and a bare UNION gets a SelectUnion node built from
					// one.
					if (un3 != null)
					selectUnion_AST = (antlr.collections.AST)NodeByCombiningTokens(UnionAll, un1_AST, un3_AST);
					else
					selectUnion_AST = (antlr.collections.AST)NodeByCombiningTokens(SelectUnion, un1_AST);
					
					currentAST.root = selectUnion_AST;
					if ( (null != selectUnion_AST) && (null != selectUnion_AST.getFirstChild()) )
					currentAST.child = selectUnion_AST.getFirstChild();
					else
					currentAST.child = selectUnion_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case EXCEPT:
			{
				// ex_AST is added to an empty pair, so it becomes currentAST.root by itself.
				ex_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, ex_AST);
				match(EXCEPT);
				selectUnion_AST = currentAST.root;
				break;
			}
			case INTERSECT:
			{
				ic_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, ic_AST);
				match(INTERSECT);
				selectUnion_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = selectUnion_AST;
		}
		
		/// <summary>
		/// Reads either a bracketed selectExpression or a simpleSelectExpression starting at
		/// SELECT. No node is made for the brackets; the inner tree is returned with its TreeStart
		/// and TreeEnd widened to the bracket tokens. So ((A)) gives the same A node, whose span
		/// covers the outer brackets.
		/// </summary>
		public void subSelectExpression() //throws RecognitionException, TokenStreamException
		{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST subSelectExpression_AST = null;
			IToken  lp = null;
			antlr.collections.AST lp_AST = null;
			antlr.collections.AST qe_AST = null;
			IToken  rp = null;
			antlr.collections.AST rp_AST = null;
			
			switch ( LA(1) )
			{
			case LPAREN:
			{
				lp = LT(1);
				lp_AST = astFactory.create(lp);
				match(LPAREN);
				selectExpression();
				if (0 == inputState.guessing)
				{
					qe_AST = returnAST;
				}
				rp = LT(1);
				rp_AST = astFactory.create(rp);
				match(RPAREN);
				if ( 0==inputState.guessing )
				{
					subSelectExpression_AST = currentAST.root;
					
					// When m_ObjectsOnly is set, the method returns here. The span widening and
					// the final assignment to returnAST are skipped, so returnAST still holds what
					// the inner selectExpression left there.
					if (m_ObjectsOnly) return;
					// The casts require the inner tree and both bracket nodes to be Element
					// instances.
					subSelectExpression_AST = qe_AST;
					((Element)(object)subSelectExpression_AST).TreeStart = ((Element)(object)lp_AST).TreeStart;
					((Element)(object)subSelectExpression_AST).TreeEnd = ((Element)(object)rp_AST).TreeEnd;
					
					currentAST.root = subSelectExpression_AST;
					if ( (null != subSelectExpression_AST) && (null != subSelectExpression_AST.getFirstChild()) )
					currentAST.child = subSelectExpression_AST.getFirstChild();
					else
					currentAST.child = subSelectExpression_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SELECT:
			{
				simpleSelectExpression();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				// The SELECT form adds the tree from simpleSelectExpression as it is, with no
				// wrapping.
				subSelectExpression_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = subSelectExpression_AST;
		}
	}
}
