/*
 * Parsing rules for queue options, availability group create and alter clauses, replica and
 * listener options, and column master key and encryption key attributes, one method per grammar
 * rule. Each rule clears the shared returnAST field, picks an alternative by peeking with LA/LT,
 * consumes tokens with match, calls sub-rules, and leaves its tree in returnAST, which the caller
 * must read right after the call because the next rule call overwrites it. Tree building is
 * guarded by inputState.guessing being zero, so a speculative pass consumes tokens without
 * building nodes. A token that fits no alternative throws NoViableAltException.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Parses one queue option: STATUS = ON|OFF, RETENTION = ON|OFF, ACTIVATION ( options ), or
		/// POISON_MESSAGE_HANDLING ( STATUS = ON|OFF ). Unlike the flat rules further down, it uses
		/// astFactory.make, so the keyword becomes a parent and its value a child. Of each ON/OFF
		/// pair of locals, only the branch actually taken is assigned; the other stays null.
		/// </summary>
		public void createQueueHelper() //throws RecognitionException, TokenStreamException
		{
			// Clears the shared result so that a path that builds nothing, such as a guessing
			// pass, leaves null rather than the tree of an earlier rule.
			returnAST = null;
			// Tracks the root and last child of the tree under construction; the rules in this
			// file each start a fresh one.
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST createQueueHelper_AST = null;
			antlr.IToken  status = null;
			antlr.collections.AST on1_AST = null;
			antlr.IToken  off1 = null;
			antlr.collections.AST off1_AST = null;
			antlr.IToken  retention = null;
			antlr.collections.AST on2_AST = null;
			antlr.IToken  off2 = null;
			antlr.collections.AST off2_AST = null;
			antlr.collections.AST activationAST = null;
			antlr.IToken  rp1 = null;
			antlr.collections.AST rp1_AST = null;
			antlr.IToken  pm = null;
			antlr.collections.AST pm_AST = null;
			antlr.IToken  s = null;
			antlr.collections.AST s_AST = null;
			antlr.IToken  off3 = null;
			antlr.collections.AST off3_AST = null;
			antlr.IToken  rp2 = null;
			antlr.collections.AST rp2_AST = null;

			// One token of lookahead is enough because each alternative starts with a distinct
			// keyword.
			switch ( LA(1) )
			{
			case STATUS:
			{
				antlr.collections.AST tmp4_AST = null;
				// The node must be created from LT(1) before match, because match consumes that
				// token.
				tmp4_AST = astFactory.create(LT(1));
				match(STATUS);
				// The equals sign is matched but gets no node, so it never appears in the tree.
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					case ON:
					{
						status = LT(1);
						on1_AST = astFactory.create(status);
						match(ON);
						break;
					}
					case OFF:
					{
						off1 = LT(1);
						off1_AST = astFactory.create(off1);
						match(OFF);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				// Nodes are combined only when not guessing; during a speculative pass the tokens
				// are still consumed, but createQueueHelper_AST stays null.
				if ( 0 == inputState.guessing )
				{
					createQueueHelper_AST = currentAST.root;
					// Builds STATUS as root with whichever of ON or OFF was matched as its child;
					// for "STATUS = OFF", on1_AST is null and off1_AST holds OFF.
					createQueueHelper_AST = astFactory.make( (new antlr.ASTArray(3)).add(tmp4_AST).add(on1_AST).add(off1_AST));
					currentAST.root = createQueueHelper_AST;
					// Moves the child cursor to the new root's last child so that any later
					// addASTChild appends after it rather than overwriting it.
					if ( createQueueHelper_AST!=null && createQueueHelper_AST.getFirstChild()!=null )
						currentAST.child = createQueueHelper_AST.getFirstChild();
					else
						currentAST.child = createQueueHelper_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			// Same shape as the STATUS branch, with RETENTION as the root.
			case RETENTION:
			{
				antlr.collections.AST tmp9_AST = null;
				tmp9_AST = astFactory.create(LT(1));
				match(RETENTION);
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					case ON:
					{
						retention = LT(1);
						on2_AST = astFactory.create(retention);
						match(ON);
						break;
					}
					case OFF:
					{
						off2 = LT(1);
						off2_AST = astFactory.create(off2);
						match(OFF);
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
					createQueueHelper_AST = currentAST.root;
					// Produces RETENTION as root with the matched ON or OFF as its child.
					createQueueHelper_AST = astFactory.make( (new antlr.ASTArray(3)).add(tmp9_AST).add(on2_AST).add(off2_AST));
					currentAST.root = createQueueHelper_AST;
					if ( createQueueHelper_AST!=null && createQueueHelper_AST.getFirstChild()!=null )
						currentAST.child = createQueueHelper_AST.getFirstChild();
					else
						currentAST.child = createQueueHelper_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			// ACTIVATION is followed by a parenthesised list of activation options that
			// createQueueActivationOptions parses.
			case ACTIVATION:
			{
				antlr.collections.AST tmp11_AST = null;
				tmp11_AST = astFactory.create(LT(1));
				match(ACTIVATION);
				match(LPAREN);
				createQueueActivationOptions();
				if ( 0 == inputState.guessing )
				{
					// Captured immediately, because the next rule call would replace returnAST.
					activationAST = returnAST;
				}
				// The closing parenthesis is kept as a node only so that its TreeEnd can be copied
				// onto the root below.
				rp1 = LT(1);
				rp1_AST = astFactory.create(rp1);
				match(RPAREN);
				if ( 0 == inputState.guessing )
				{
					createQueueHelper_AST = currentAST.root;
					
					// When m_ObjectsOnly is true, this returns before the QueueActivation node is
					// built and before the final returnAST assignment, so returnAST still holds
					// what createQueueActivationOptions left there.
					if (m_ObjectsOnly == true)
					    return;
					
					// NodeByCombiningTokens is given QueueActivation and the ACTIVATION node; its
					// result becomes the root, and the options chain becomes its children.
					createQueueHelper_AST = astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(QueueActivation, (new antlr.ASTArray(1)).add(tmp11_AST))).add(activationAST));
					((ZalriLio.DalbeBex.ASTParser.Syntax.Element)createQueueHelper_AST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)rp1_AST).TreeEnd;
					currentAST.root = createQueueHelper_AST;
					if ( createQueueHelper_AST!=null && createQueueHelper_AST.getFirstChild()!=null )
						currentAST.child = createQueueHelper_AST.getFirstChild();
					else
						currentAST.child = createQueueHelper_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			// Here the keyword token is kept as pm so that it can be combined with the closing
			// parenthesis into a single root node.
			case POISON_MESSAGE_HANDLING:
			{
				pm = LT(1);
				pm_AST = astFactory.create(pm);
				match(POISON_MESSAGE_HANDLING);
				// The LPAREN, STATUS and EQUALS nodes created here are never added to the tree;
				// only the ON or OFF value survives as a child.
				antlr.collections.AST tmp12_AST = null;
				tmp12_AST = astFactory.create(LT(1));
				match(LPAREN);
				antlr.collections.AST tmp13_AST = null;
				tmp13_AST = astFactory.create(LT(1));
				match(STATUS);
				antlr.collections.AST tmp14_AST = null;
				tmp14_AST = astFactory.create(LT(1));
				match(EQUALS);
				{
					switch ( LA(1) )
					{
					case ON:
					{
						s = LT(1);
						s_AST = astFactory.create(s);
						match(ON);
						break;
					}
					case OFF:
					{
						off3 = LT(1);
						off3_AST = astFactory.create(off3);
						match(OFF);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				rp2 = LT(1);
				rp2_AST = astFactory.create(rp2);
				match(RPAREN);
				if ( 0 == inputState.guessing )
				{
					createQueueHelper_AST = currentAST.root;
					// The root is built by NodeByCombiningTokens from POISON_MESSAGE_HANDLING and
					// the ')' node; exactly one of s_AST and off3_AST is non-null and becomes the
					// child. This branch has no m_ObjectsOnly check.
					createQueueHelper_AST = astFactory.make( (new antlr.ASTArray(3)).add(NodeByCombiningTokens(POISON_MESSAGE_HANDLING, (new antlr.ASTArray(2)).add(pm_AST).add(rp2_AST))).add(s_AST).add(off3_AST));
					currentAST.root = createQueueHelper_AST;
					if ( createQueueHelper_AST!=null && createQueueHelper_AST.getFirstChild()!=null )
						currentAST.child = createQueueHelper_AST.getFirstChild();
					else
						currentAST.child = createQueueHelper_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			// The single exit that publishes the tree on every path except the early m_ObjectsOnly
			// return.
			returnAST = createQueueHelper_AST;
		}
		
		/// <summary>
		/// Parses one or more activation options separated by commas. Each option's tree is
		/// appended with addASTChild, so the result is a flat sibling chain headed by the first
		/// option; "STATUS = ON, MAX_QUEUE_READERS = 5" yields STATUS(ON) followed by the sibling
		/// MAX_QUEUE_READERS(5).
		/// </summary>
		public void createQueueActivationOptions() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST createQueueActivationOptions_AST = null;
			
			// The first option is mandatory, so an empty list fails inside
			// createQueueHelperHelper.
			createQueueHelperHelper();
			if ( 0 == inputState.guessing )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{ // ( ... )*
				// The loop continues only while the next token is a comma; a trailing comma makes
				// the following createQueueHelperHelper call throw. Commas are dropped from the
				// tree.
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						createQueueHelperHelper();
						if ( 0 == inputState.guessing )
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
			createQueueActivationOptions_AST = currentAST.root;
			returnAST = createQueueActivationOptions_AST;
		}
		
		/// <summary>
		/// Parses one activation option: STATUS = ON|OFF, PROCEDURE_NAME = object name,
		/// MAX_QUEUE_READERS = integer, or EXEC|EXECUTE AS SELF|OWNER|string. Each alternative is
		/// built with make, with the keyword as parent and the value as child.
		/// </summary>
		public void createQueueHelperHelper() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST createQueueHelperHelper_AST = null;
			antlr.IToken  on = null;
			antlr.collections.AST on_AST = null;
			antlr.IToken  off = null;
			antlr.collections.AST off_AST = null;
			antlr.IToken  exec = null;
			antlr.collections.AST exec_AST = null;
			antlr.IToken  exe = null;
			antlr.collections.AST exe_AST = null;
			antlr.collections.AST name_AST = null;
			antlr.IToken  Integer1 = null;
			antlr.collections.AST Integer1_AST = null;
			antlr.IToken  self = null;
			antlr.collections.AST self_AST = null;
			antlr.IToken  owner = null;
			antlr.collections.AST owner_AST = null;
			antlr.collections.AST stringLiteral_AST = null;
			
			switch ( LA(1) )
			{
			case STATUS:
			{
				antlr.collections.AST tmp15_AST = null;
				tmp15_AST = astFactory.create(LT(1));
				match(STATUS);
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
						off = LT(1);
						off_AST = astFactory.create(off);
						match(OFF);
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
					createQueueHelperHelper_AST = currentAST.root;
					// STATUS as root with the matched ON or OFF as its child; the unmatched local
					// is null.
					createQueueHelperHelper_AST = astFactory.make( (new antlr.ASTArray(3)).add(tmp15_AST).add(on_AST).add(off_AST));
					currentAST.root = createQueueHelperHelper_AST;
					if ( createQueueHelperHelper_AST!=null && createQueueHelperHelper_AST.getFirstChild()!=null )
						currentAST.child = createQueueHelperHelper_AST.getFirstChild();
					else
						currentAST.child = createQueueHelperHelper_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case PROCEDURE_NAME:
			{
				antlr.collections.AST tmp18_AST = null;
				tmp18_AST = astFactory.create(LT(1));
				match(PROCEDURE_NAME);
				match(EQUALS);
				objectName();
				if ( 0 == inputState.guessing )
				{
					// Read right away, because returnAST belongs to the last rule called.
					name_AST = returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					createQueueHelperHelper_AST = currentAST.root;
					// PROCEDURE_NAME as root with the object name tree as its child.
					createQueueHelperHelper_AST = astFactory.make( (new antlr.ASTArray(2)).add(tmp18_AST).add(name_AST));
					currentAST.root = createQueueHelperHelper_AST;
					if ( createQueueHelperHelper_AST!=null && createQueueHelperHelper_AST.getFirstChild()!=null )
						currentAST.child = createQueueHelperHelper_AST.getFirstChild();
					else
						currentAST.child = createQueueHelperHelper_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case MAX_QUEUE_READERS:
			{
				antlr.collections.AST tmp20_AST = null;
				tmp20_AST = astFactory.create(LT(1));
				match(MAX_QUEUE_READERS);
				match(EQUALS);
				// The integer is kept as a token node; no range or sign check is made here, so any
				// Integer token is accepted.
				Integer1 = LT(1);
				Integer1_AST = astFactory.create(Integer1);
				match(Integer);
				if ( 0 == inputState.guessing )
				{
					createQueueHelperHelper_AST = currentAST.root;
					// MAX_QUEUE_READERS as root with the number as its child.
					createQueueHelperHelper_AST = astFactory.make( (new antlr.ASTArray(2)).add(tmp20_AST).add(Integer1_AST));
					currentAST.root = createQueueHelperHelper_AST;
					if ( createQueueHelperHelper_AST!=null && createQueueHelperHelper_AST.getFirstChild()!=null )
						currentAST.child = createQueueHelperHelper_AST.getFirstChild();
					else
						currentAST.child = createQueueHelperHelper_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case EXEC:
			case EXECUTE:
			{
				// The outer case already admitted both spellings; this inner switch records which
				// one was seen, leaving the other local null.
				switch ( LA(1) )
				{
				case EXEC:
				{
					exec = LT(1);
					exec_AST = astFactory.create(exec);
					match(EXEC);
					break;
				}
				case EXECUTE:
				{
					exe = LT(1);
					exe_AST = astFactory.create(exe);
					match(EXECUTE);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				// AS is kept as a node because it is folded into the combined root below.
				antlr.collections.AST tmp21_AST = null;
				tmp21_AST = astFactory.create(LT(1));
				match(AS);
				{
					switch ( LA(1) )
					{
					case SELF:
					{
						self = LT(1);
						self_AST = astFactory.create(self);
						match(SELF);
						break;
					}
					case OWNER:
					{
						owner = LT(1);
						owner_AST = astFactory.create(owner);
						match(OWNER);
						break;
					}
					// A quoted principal name can be either string-literal kind; stringLiteral
					// builds its node, which is read from returnAST.
					case ASCIIStringLiteral:
					case UnicodeStringLiteral:
					{
						stringLiteral();
						if ( 0 == inputState.guessing )
						{
							stringLiteral_AST = returnAST;
						}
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
					createQueueHelperHelper_AST = currentAST.root;
					// The root comes from NodeByCombiningTokens with EXECUTE as the first argument
					// for both spellings, merging the verb and AS; its child is exactly one of
					// SELF, OWNER or the string-literal tree.
					createQueueHelperHelper_AST = astFactory.make( (new antlr.ASTArray(4)).add(NodeByCombiningTokens(EXECUTE, (new antlr.ASTArray(3)).add(exec_AST).add(exe_AST).add(tmp21_AST))).add(self_AST).add(owner_AST).add(stringLiteral_AST));
					currentAST.root = createQueueHelperHelper_AST;
					if ( createQueueHelperHelper_AST!=null && createQueueHelperHelper_AST.getFirstChild()!=null )
						currentAST.child = createQueueHelperHelper_AST.getFirstChild();
					else
						currentAST.child = createQueueHelperHelper_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = createQueueHelperHelper_AST;
		}
		
		/// <summary>
		/// Parses one or more availability group options separated by commas into a flat sibling
		/// chain headed by the first option, in source order. At least one option is required.
		/// </summary>
		public void commaSeparatedCreateAvailabilityGroupOptionList() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST commaSeparatedCreateAvailabilityGroupOptionList_AST = null;
			
			createAvailabilityGroupOption();
			if ( 0 == inputState.guessing )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{ // ( ... )*
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						createAvailabilityGroupOption();
						if ( 0 == inputState.guessing )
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
			commaSeparatedCreateAvailabilityGroupOptionList_AST = currentAST.root;
			returnAST = commaSeparatedCreateAvailabilityGroupOptionList_AST;
		}
		
		/// <summary>
		/// Parses one or more identifiers separated by commas into a flat sibling chain, one node
		/// per database name; commas are dropped and a trailing comma throws in identifier.
		/// </summary>
		public void commaSeparatedDatabaseList() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST commaSeparatedDatabaseList_AST = null;
			
			identifier();
			if ( 0 == inputState.guessing )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{ // ( ... )*
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						identifier();
						if ( 0 == inputState.guessing )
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
			commaSeparatedDatabaseList_AST = currentAST.root;
			returnAST = commaSeparatedDatabaseList_AST;
		}
		
		/// <summary>
		/// Parses one or more replica host specifications separated by commas; each replicaHost
		/// tree is appended in order as a sibling.
		/// </summary>
		public void commaSeparatedReplicaHosts() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST commaSeparatedReplicaHosts_AST = null;
			
			replicaHost();
			if ( 0 == inputState.guessing )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{ // ( ... )*
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						replicaHost();
						if ( 0 == inputState.guessing )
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
			commaSeparatedReplicaHosts_AST = currentAST.root;
			returnAST = commaSeparatedReplicaHosts_AST;
		}

		/// <summary>
		/// Parses a listener clause: WITH DHCP [ON (subnet, mask)] or WITH IP (address list) [,
		/// PORT = n]. Nodes are appended with addASTChild, so the result is a flat chain starting
		/// at WITH; for WITH IP ((a)), PORT = 5 it is WITH, IP, the address nodes, PORT, 5.
		/// Parentheses, ON, commas and equals signs are dropped.
		/// </summary>
		public void listenerOption() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST listenerOption_AST = null;
			antlr.collections.AST tmp30_AST = null;
			tmp30_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp30_AST);
			match(WITH);
			switch ( LA(1) )
			{
			case DHCP:
			{
				antlr.collections.AST tmp32_AST = null;
				tmp32_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp32_AST);
				match(DHCP);
				{
				// A following ')' selects the bare DHCP form without consuming it; the caller
				// matches that parenthesis.
				switch ( LA(1) )
				{
				case ON:
				{
					match(ON);
					match(LPAREN);
					// The two strings from networkSubnetOption are appended after DHCP.
					networkSubnetOption();
					if ( 0 == inputState.guessing )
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
				}
				break;
			}
			case IP:
			{
				antlr.collections.AST tmp38_AST = null;
				tmp38_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp38_AST);
				match(IP);
				match(LPAREN);
				commaSeparatedIpAddressOptionList();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				match(RPAREN);
				{
				// The optional port is recognised only by a comma right after the address list's
				// closing parenthesis; any token other than a comma or ')' throws.
				switch ( LA(1) )
				{
				case COMMA:
				{
					match(COMMA);
					antlr.collections.AST tmp42_AST = null;
					tmp42_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp42_AST);
					match(PORT);
					match(EQUALS);
					antlr.collections.AST tmp44_AST = null;
					tmp44_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp44_AST);
					match(Integer);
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
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			listenerOption_AST = currentAST.root;
			returnAST = listenerOption_AST;
		}
		
		/// <summary>
		/// Parses one column master key attribute, KEY_STORE_PROVIDER_NAME = string or KEY_PATH =
		/// string, as a flat pair: the keyword node followed by the string node as its sibling.
		/// </summary>
		public void createColumnMasterKeyStatementAttribute() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST createColumnMasterKeyStatementAttribute_AST = null;
			
			switch ( LA(1) )
			{
			case KEY_STORE_PROVIDER_NAME:
			{
				antlr.collections.AST tmp45_AST = null;
				tmp45_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp45_AST);
				match(KEY_STORE_PROVIDER_NAME);
				match(EQUALS);
				stringLiteral();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				createColumnMasterKeyStatementAttribute_AST = currentAST.root;
				break;
			}
			case KEY_PATH:
			{
				antlr.collections.AST tmp48_AST = null;
				tmp48_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp48_AST);
				match(KEY_PATH);
				match(EQUALS);
				stringLiteral();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				createColumnMasterKeyStatementAttribute_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = createColumnMasterKeyStatementAttribute_AST;
		}
		
		/// <summary>
		/// Parses one column encryption key attribute: COLUMN_MASTER_KEY = identifier, ALGORITHM =
		/// string, or ENCRYPTED_VALUE = constant. Each produces the keyword node followed by its
		/// value as a sibling; the value rule differs per keyword.
		/// </summary>
		public void createColumnEncryptionKeyStatementAttribute() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST createColumnEncryptionKeyStatementAttribute_AST = null;
			
			switch ( LA(1) )
			{
			case COLUMN_MASTER_KEY:
			{
				antlr.collections.AST tmp53_AST = null;
				tmp53_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp53_AST);
				match(COLUMN_MASTER_KEY);
				match(EQUALS);
				identifier();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				createColumnEncryptionKeyStatementAttribute_AST = currentAST.root;
				break;
			}
			case ALGORITHM:
			{
				antlr.collections.AST tmp56_AST = null;
				tmp56_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp56_AST);
				match(ALGORITHM);
				match(EQUALS);
				stringLiteral();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				createColumnEncryptionKeyStatementAttribute_AST = currentAST.root;
				break;
			}
			case ENCRYPTED_VALUE:
			{
				antlr.collections.AST tmp59_AST = null;
				tmp59_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp59_AST);
				match(ENCRYPTED_VALUE);
				match(EQUALS);
				constant();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				createColumnEncryptionKeyStatementAttribute_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = createColumnEncryptionKeyStatementAttribute_AST;
		}
		
		/// <summary>
		/// Checks and consumes ALTER AVAILABILITY GROUP clauses after the leading ALTER: the group
		/// name and then one action. The tmp nodes are created but never attached, and
		/// alterAvailabilityGroupStatement_AST is never assigned, so returnAST is null when this
		/// returns.
		/// </summary>
		public void alterAvailabilityGroupStatement() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.collections.AST alterAvailabilityGroupStatement_AST = null;

			match(AVAILABILITY);
			match(GROUP);
			identifier();
			if ( 0 == inputState.guessing )
			{
				_ = returnAST;
			}
			// Actions that begin with a unique keyword are chosen on one token; ADD, REMOVE and
			// MODIFY each start several forms and fall through to the two-token checks in default.
			switch ( LA(1) )
			{
			case JOIN:
			{
				antlr.collections.AST tmp67_AST = null;
				tmp67_AST = astFactory.create(LT(1));
				match(JOIN);
				break;
			}
			case FAILOVER:
			{
				antlr.collections.AST tmp68_AST = null;
				tmp68_AST = astFactory.create(LT(1));
				match(FAILOVER);
				break;
			}
			case OFFLINE:
			{
				antlr.collections.AST tmp69_AST = null;
				tmp69_AST = astFactory.create(LT(1));
				match(OFFLINE);
				break;
			}
			case SET:
			{
				antlr.collections.AST tmp70_AST = null;
				tmp70_AST = astFactory.create(LT(1));
				// SET takes exactly one parenthesised option, not a list.
				match(SET);
				match(LPAREN);
				alterAvailabilityGroupOption();
				match(RPAREN);
				break;
			}
			case FORCE_FAILOVER_ALLOW_DATA_LOSS:
			{
				antlr.collections.AST tmp72_AST = null;
				tmp72_AST = astFactory.create(LT(1));
				match(FORCE_FAILOVER_ALLOW_DATA_LOSS);
				break;
			}
			case RESTART:
			{
				antlr.collections.AST tmp73_AST = null;
				tmp73_AST = astFactory.create(LT(1));
				// RESTART LISTENER expects the listener name as a string literal.
				match(RESTART);
				antlr.collections.AST tmp75_AST = null;
				tmp75_AST = astFactory.create(LT(1));
				match(LISTENER);
				stringLiteral();
				break;
			}
			default:
				// LA(2) decides the form; for "ADD REPLICA ON ...", LA(1) is ADD and LA(2) is
				// REPLICA, so the first two checks fail and the third matches.
				if ((LA(1) == ADD) && (LA(2) == DATABASE))
				{
					antlr.collections.AST tmp77_AST = null;
					tmp77_AST = astFactory.create(LT(1));
					match(ADD);
					antlr.collections.AST tmp80_AST = null;
					tmp80_AST = astFactory.create(LT(1));
					match(DATABASE);
					identifier();
				}
				else if ((LA(1) == REMOVE) && (LA(2) == DATABASE))
				{
					antlr.collections.AST tmp81_AST = null;
					tmp81_AST = astFactory.create(LT(1));
					match(REMOVE);
					antlr.collections.AST tmp84_AST = null;
					tmp84_AST = astFactory.create(LT(1));
					match(DATABASE);
					identifier();
				}
				else if ((LA(1) == ADD) && (LA(2) == REPLICA)) {
					antlr.collections.AST tmp85_AST = null;
					tmp85_AST = astFactory.create(LT(1));
					match(ADD);
					antlr.collections.AST tmp88_AST = null;
					tmp88_AST = astFactory.create(LT(1));
					match(REPLICA);
					antlr.collections.AST tmp89_AST = null;
					tmp89_AST = astFactory.create(LT(1));
					match(ON);
					// ADD REPLICA goes through replicaHost, which requires a name, WITH and a
					// parenthesised, comma-separated option list.
					replicaHost();
				}
				else if ((LA(1) == MODIFY) && (LA(2) == REPLICA)) {
					antlr.collections.AST tmp90_AST = null;
					tmp90_AST = astFactory.create(LT(1));
					match(MODIFY);
					antlr.collections.AST tmp93_AST = null;
					tmp93_AST = astFactory.create(LT(1));
					match(REPLICA);
					antlr.collections.AST tmp94_AST = null;
					tmp94_AST = astFactory.create(LT(1));
					match(ON);
					// MODIFY REPLICA takes a name followed by WITH and exactly one replica option
					// in parentheses, whereas ADD accepts a list.
					stringLiteral();
					match(WITH);
					match(LPAREN);
					addReplicaOption();
					match(RPAREN);
				}
				else if ((LA(1) == REMOVE) && (LA(2) == REPLICA)) {
					antlr.collections.AST tmp95_AST = null;
					tmp95_AST = astFactory.create(LT(1));
					match(REMOVE);
					antlr.collections.AST tmp98_AST = null;
					tmp98_AST = astFactory.create(LT(1));
					match(REPLICA);
					antlr.collections.AST tmp99_AST = null;
					tmp99_AST = astFactory.create(LT(1));
					match(ON);
					stringLiteral();
				}
				else if ((LA(1) == ADD) && (LA(2) == LISTENER)) {
					antlr.collections.AST tmp100_AST = null;
					tmp100_AST = astFactory.create(LT(1));
					match(ADD);
					antlr.collections.AST tmp102_AST = null;
					tmp102_AST = astFactory.create(LT(1));
					match(LISTENER);
					stringLiteral();
					match(LPAREN);
					// ADD LISTENER takes a name followed by a parenthesised listenerOption, which
					// must begin with WITH.
					listenerOption();
					match(RPAREN);
				}
				else if ((LA(1) == MODIFY) && (LA(2) == LISTENER)) {
					antlr.collections.AST tmp104_AST = null;
					tmp104_AST = astFactory.create(LT(1));
					match(MODIFY);
					antlr.collections.AST tmp106_AST = null;
					tmp106_AST = astFactory.create(LT(1));
					match(LISTENER);
					stringLiteral();
					match(LPAREN);
					// MODIFY LISTENER accepts a single ADD IP or PORT change.
					modifyListenerOption();
					match(RPAREN);
				}
				else if ((LA(1) == REMOVE) && (LA(2) == LISTENER)) {
					antlr.collections.AST tmp108_AST = null;
					tmp108_AST = astFactory.create(LT(1));
					match(REMOVE);
					antlr.collections.AST tmp110_AST = null;
					tmp110_AST = astFactory.create(LT(1));
					match(LISTENER);
					stringLiteral();
				}
			else
			{
				// Reached when ADD, REMOVE or MODIFY is followed by an unsupported second token,
				// or when the first token starts no action at all.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
				break;
			}
			returnAST = alterAvailabilityGroupStatement_AST;
		}
		
		/// <summary>
		/// Parses one of the four options shared by ALTER and CREATE availability group statements
		/// by delegating to the matching sub-rule. Because the sub-rule tree is the first thing
		/// added to a fresh currentAST, the result is that tree itself.
		/// </summary>
		public void alterAvailabilityGroupOption() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterAvailabilityGroupOption_AST = null;
			
			switch ( LA(1) )
			{
			case AUTOMATED_BACKUP_PREFERENCE:
			{
				automatedBackupPreference();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				alterAvailabilityGroupOption_AST = currentAST.root;
				break;
			}
			case FAILURE_CONDITION_LEVEL:
			{
				failureConditionLevel();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				alterAvailabilityGroupOption_AST = currentAST.root;
				break;
			}
			case HEALTH_CHECK_TIMEOUT:
			{
				healthCheckTimeout();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				alterAvailabilityGroupOption_AST = currentAST.root;
				break;
			}
			case DB_FAILOVER:
			{
				dbFailover();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				alterAvailabilityGroupOption_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = alterAvailabilityGroupOption_AST;
		}
		
		/// <summary>
		/// Parses a replica host: a string-literal name, WITH, and a parenthesised option list. The
		/// result is a flat chain, the name node followed by the option chain; WITH and the
		/// parentheses are dropped.
		/// </summary>
		public void replicaHost() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST replicaHost_AST = null;
			
			stringLiteral();
			if ( 0 == inputState.guessing )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(WITH);
			match(LPAREN);
			commaSeparatedAddReplicaOptions();
			if ( 0 == inputState.guessing )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(RPAREN);
			replicaHost_AST = currentAST.root;
			returnAST = replicaHost_AST;
		}
		
		/// <summary>
		/// Parses one replica option. ENDPOINT_URL takes a string, AVAILABILITY_MODE and
		/// FAILOVER_MODE take values from their own rules, BACKUP_PRIORITY and SESSION_TIMEOUT take
		/// a raw Integer token, and PRIMARY_ROLE and SECONDARY_ROLE take parenthesised lists. Each
		/// option yields the keyword node followed by its value as siblings.
		/// </summary>
		public void addReplicaOption() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST addReplicaOption_AST = null;
			
			switch ( LA(1) )
			{
			case ENDPOINT_URL:
			{
				antlr.collections.AST tmp116_AST = null;
				tmp116_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp116_AST);
				match(ENDPOINT_URL);
				match(EQUALS);
				stringLiteral();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				addReplicaOption_AST = currentAST.root;
				break;
			}
			case AVAILABILITY_MODE:
			{
				antlr.collections.AST tmp119_AST = null;
				tmp119_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp119_AST);
				match(AVAILABILITY_MODE);
				match(EQUALS);
				availabilityMode();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				addReplicaOption_AST = currentAST.root;
				break;
			}
			case FAILOVER_MODE:
			{
				antlr.collections.AST tmp122_AST = null;
				tmp122_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp122_AST);
				match(FAILOVER_MODE);
				match(EQUALS);
				failoverMode();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				addReplicaOption_AST = currentAST.root;
				break;
			}
			case BACKUP_PRIORITY:
			{
				antlr.collections.AST tmp125_AST = null;
				tmp125_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp125_AST);
				match(BACKUP_PRIORITY);
				match(EQUALS);
				antlr.collections.AST tmp127_AST = null;
				tmp127_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp127_AST);
				// The number is accepted as any Integer token; no range is enforced in this rule.
				match(Integer);
				addReplicaOption_AST = currentAST.root;
				break;
			}
			case PRIMARY_ROLE:
			{
				antlr.collections.AST tmp128_AST = null;
				tmp128_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp128_AST);
				match(PRIMARY_ROLE);
				match(LPAREN);
				// Only the role keyword and the list's nodes are kept; the parentheses are
				// dropped.
				commaSeparatedPrimaryRoleOptions();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				match(RPAREN);
				addReplicaOption_AST = currentAST.root;
				break;
			}
			case SECONDARY_ROLE:
			{
				antlr.collections.AST tmp131_AST = null;
				tmp131_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp131_AST);
				match(SECONDARY_ROLE);
				match(LPAREN);
				commaSeparatedSecondaryRoleOptions();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				match(RPAREN);
				addReplicaOption_AST = currentAST.root;
				break;
			}
			case SESSION_TIMEOUT:
			{
				antlr.collections.AST tmp134_AST = null;
				tmp134_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp134_AST);
				match(SESSION_TIMEOUT);
				match(EQUALS);
				antlr.collections.AST tmp136_AST = null;
				tmp136_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp136_AST);
				match(Integer);
				addReplicaOption_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = addReplicaOption_AST;
		}
		
		/// <summary>
		/// Parses a listener change: ADD IP followed by one address option, or PORT = integer. The
		/// tree is flat; ADD IP ('a') yields ADD, IP, then the address node.
		/// </summary>
		public void modifyListenerOption() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST modifyListenerOption_AST = null;
			
			switch ( LA(1) )
			{
			case ADD:
			{
				antlr.collections.AST tmp137_AST = null;
				tmp137_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp137_AST);
				match(ADD);
				antlr.collections.AST tmp139_AST = null;
				tmp139_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp139_AST);
				match(IP);
				// ipAddressOption matches its own parentheses, so the parenthesis follows IP
				// directly.
				ipAddressOption();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				modifyListenerOption_AST = currentAST.root;
				break;
			}
			case PORT:
			{
				antlr.collections.AST tmp141_AST = null;
				tmp141_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp141_AST);
				match(PORT);
				match(EQUALS);
				antlr.collections.AST tmp143_AST = null;
				tmp143_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp143_AST);
				match(Integer);
				modifyListenerOption_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = modifyListenerOption_AST;
		}
		
		/// <summary>
		/// Parses exactly two string literals separated by a comma and appends both as siblings; a
		/// third value is left for the caller, which then fails on its expected ')'.
		/// </summary>
		public void networkSubnetOption() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST networkSubnetOption_AST = null;
			
			stringLiteral();
			if ( 0 == inputState.guessing )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(COMMA);
			stringLiteral();
			if ( 0 == inputState.guessing )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			networkSubnetOption_AST = currentAST.root;
			returnAST = networkSubnetOption_AST;
		}
		
		/// <summary>
		/// Parses one or more parenthesised address options separated by commas; each option's
		/// nodes are appended in order to a single flat chain.
		/// </summary>
		public void commaSeparatedIpAddressOptionList() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST commaSeparatedIpAddressOptionList_AST = null;
			
			ipAddressOption();
			if ( 0 == inputState.guessing )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{ // ( ... )*
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						ipAddressOption();
						if ( 0 == inputState.guessing )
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
			commaSeparatedIpAddressOptionList_AST = currentAST.root;
			returnAST = commaSeparatedIpAddressOptionList_AST;
		}
		
		/// <summary>
		/// Parses ( string ) or ( string , string ). Both forms begin with a string, so LA(2) after
		/// the opening parenthesis picks the alternative: ('a') sees RPAREN and takes the
		/// single-string branch, while ('a','b') sees COMMA and takes the subnet pair.
		/// </summary>
		public void ipAddressOption() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST ipAddressOption_AST = null;

			match(LPAREN);
			if (((LA(1) == ASCIIStringLiteral || LA(1) == UnicodeStringLiteral)) && (LA(2) == COMMA))
			{
				networkSubnetOption();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else if (((LA(1) == ASCIIStringLiteral || LA(1) == UnicodeStringLiteral)) && (LA(2) == RPAREN))
			{
				stringLiteral();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else
			{
				// By this point the opening parenthesis has already been consumed, so the error is
				// reported at the token after it.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}

			match(RPAREN);
			ipAddressOption_AST = currentAST.root;
			returnAST = ipAddressOption_AST;
		}
		
		/// <summary>
		/// Parses one CREATE availability group option. The four options that ALTER also accepts
		/// are delegated to alterAvailabilityGroupOption; DTC_SUPPORT is accepted only here. A new
		/// shared option has to be added both to these case labels and to that rule's switch.
		/// </summary>
		public void createAvailabilityGroupOption() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST createAvailabilityGroupOption_AST = null;
			
			switch ( LA(1) )
			{
			case AUTOMATED_BACKUP_PREFERENCE:
			case FAILURE_CONDITION_LEVEL:
			case HEALTH_CHECK_TIMEOUT:
			case DB_FAILOVER:
			{
				alterAvailabilityGroupOption();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				createAvailabilityGroupOption_AST = currentAST.root;
				break;
			}
			case DTC_SUPPORT:
			{
				dtcSupport();
				if ( 0 == inputState.guessing )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				createAvailabilityGroupOption_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = createAvailabilityGroupOption_AST;
		}
		
		/// <summary>
		/// Parses AUTOMATED_BACKUP_PREFERENCE = PRIMARY|SECONDARY_ONLY|SECONDARY|NONE as the
		/// keyword node followed by the chosen value node.
		/// </summary>
		public void automatedBackupPreference() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST automatedBackupPreference_AST = null;
			antlr.collections.AST tmp167_AST = null;
			tmp167_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp167_AST);
			match(AUTOMATED_BACKUP_PREFERENCE);
			match(EQUALS);
			{
				switch ( LA(1) )
				{
				case PRIMARY:
				{
					antlr.collections.AST tmp170_AST = null;
					tmp170_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp170_AST);
					match(PRIMARY);
					break;
				}
				case SECONDARY_ONLY:
				{
					antlr.collections.AST tmp172_AST = null;
					tmp172_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp172_AST);
					match(SECONDARY_ONLY);
					break;
				}
				case SECONDARY:
				{
					antlr.collections.AST tmp174_AST = null;
					tmp174_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp174_AST);
					match(SECONDARY);
					break;
				}
				case NONE:
				{
					antlr.collections.AST tmp176_AST = null;
					tmp176_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp176_AST);
					match(NONE);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			automatedBackupPreference_AST = currentAST.root;
			returnAST = automatedBackupPreference_AST;
		}
		
		/// <summary>
		/// Parses FAILURE_CONDITION_LEVEL = integer as a keyword node followed by a number node; no
		/// range is checked here.
		/// </summary>
		public void failureConditionLevel() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST failureConditionLevel_AST = null;
			antlr.collections.AST tmp178_AST = null;
			tmp178_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp178_AST);
			match(FAILURE_CONDITION_LEVEL);
			match(EQUALS);
			antlr.collections.AST tmp180_AST = null;
			tmp180_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp180_AST);
			match(Integer);
			failureConditionLevel_AST = currentAST.root;
			returnAST = failureConditionLevel_AST;
		}
		
		/// <summary>
		/// Parses HEALTH_CHECK_TIMEOUT = integer as a keyword node followed by a number node, with
		/// no range check.
		/// </summary>
		public void healthCheckTimeout() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST healthCheckTimeout_AST = null;
			antlr.collections.AST tmp181_AST = null;
			tmp181_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp181_AST);
			match(HEALTH_CHECK_TIMEOUT);
			match(EQUALS);
			antlr.collections.AST tmp183_AST = null;
			tmp183_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp183_AST);
			match(Integer);
			healthCheckTimeout_AST = currentAST.root;
			returnAST = healthCheckTimeout_AST;
		}
		
		/// <summary>
		/// Parses DB_FAILOVER = ON|OFF as the keyword node followed by the chosen switch value.
		/// </summary>
		public void dbFailover() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST dbFailover_AST = null;
			antlr.collections.AST tmp184_AST = null;
			tmp184_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp184_AST);
			match(DB_FAILOVER);
			match(EQUALS);
			{
				switch ( LA(1) )
				{
				case ON:
				{
					antlr.collections.AST tmp187_AST = null;
					tmp187_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp187_AST);
					match(ON);
					break;
				}
				case OFF:
				{
					antlr.collections.AST tmp189_AST = null;
					tmp189_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp189_AST);
					match(OFF);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			dbFailover_AST = currentAST.root;
			returnAST = dbFailover_AST;
		}
		
		/// <summary>
		/// Parses DTC_SUPPORT = NONE|PER_DB as the keyword node followed by the chosen value; any
		/// other token throws after the equals sign has been consumed.
		/// </summary>
		public void dtcSupport() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST dtcSupport_AST = null;
			antlr.collections.AST tmp190_AST = null;
			tmp190_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp190_AST);
			match(DTC_SUPPORT);
			match(EQUALS);
			{
				switch ( LA(1) )
				{
				case NONE:
				{
					antlr.collections.AST tmp192_AST = null;
					tmp192_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp192_AST);
					match(NONE);
					break;
				}
				case PER_DB:
				{
					antlr.collections.AST tmp193_AST = null;
					tmp193_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp193_AST);
					match(PER_DB);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			dtcSupport_AST = currentAST.root;
			returnAST = dtcSupport_AST;
		}
	}
}
