/*
 * Parses a group of statements, each opening with a fixed keyword token (RAISERROR, TRUNCATE,
 * READTEXT, WRITETEXT, DBCC, COMMIT, ROLLBACK, SAVE, WAITFOR, SETUSER, RECONFIGURE, CHECKPOINT),
 * and builds a flat tree for each. Every method follows one pattern: it clears the shared
 * returnAST field and starts an empty ASTPair. For each accepted token it creates a node from
 * LT(1) before match consumes it, so the keyword becomes the root and later nodes become its
 * children in source order. Sub-rules such as identifier or stringLiteral leave their tree in
 * returnAST, which the caller attaches immediately, before another call overwrites it.
 * Alternatives are picked by peeking at one or two token types, or by a rewound trial parse; when
 * nothing fits, NoViableAltException ends the parse.
 */
using antlr;
using AST = antlr.collections.AST;

namespace ZalriLio.DalbeBex.ASTParser {
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Parses RAISERROR in one of two shapes, chosen by the token right after the keyword: a
		/// parenthesised list of at least three comma-separated arguments, or an unparenthesised
		/// form that starts with a number, a variable or a prefix token.
		/// </summary>
		public void raiserrorStatement() {
			// returnAST is a field shared by all rules. Each rule writes its tree there on exit,
			// and callers read it straight after the call, so it is cleared on entry.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST raiserrorStatement_AST = null;
			
			AST tmp17_AST = null;
			// The node must be created from LT(1) before match runs, because match advances the
			// stream and LT(1) would then be the following token. As the first node added to an
			// empty pair, it becomes the root.
			tmp17_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp17_AST);
			// match throws a recognition error if the current token is not the expected type, so
			// this call both checks and consumes the keyword.
			match(RAISERROR);
			
			// Only the first token after the keyword decides between the parenthesised and the
			// bare shape; any other token throws at the default case.
			switch(LA(1))
			{
			case LPAREN :
			{
				{
					AST tmp18_AST = null;
					tmp18_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp18_AST);
					match(LPAREN);

					// First argument: a possibly negative integer through integerOrNegative, a
					// string literal, or a single variable token.
					switch(LA(1))
					{
					case Integer:
					case MINUS:
						{
							integerOrNegative();
							// A sub-rule's tree is attached only when guessing is zero, meaning
							// this is not a trial parse, and only if the sub-rule actually
							// produced a tree.
							if (0==inputState.guessing && null != returnAST)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							break;
						}
					case ASCIIStringLiteral:
					case UnicodeStringLiteral:
						{
							stringLiteral();
							if (0==inputState.guessing && null != returnAST)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							break;
						}
					case Variable:
						{
							AST tmp20_AST = null;
							tmp20_AST = (AST)astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp20_AST);
							match(Variable);
							break;
						}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					// Commas are kept as child nodes, so the tree still shows where each argument
					// starts.
					AST tmp21_AST = null;
					tmp21_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp21_AST);
					match(COMMA);
					{
					// Second argument: MINUS or either of tokens 1269 and 1274 first goes through
					// unaryOperator, and then an Integer or a Variable must follow.
					switch ( LA(1) )
					{
					case MINUS:
					case 1269:
					case 1274:
					{
						unaryOperator();
						{
						switch ( LA(1) )
						{
						case Integer:
						{
							AST tmp24_AST = null;
							tmp24_AST = (AST)astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp24_AST);
							match(Integer);
							break;
						}
						case Variable:
						{
							AST tmp26_AST = null;
							tmp26_AST = (AST)astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp26_AST);
							match(Variable);
							break;
						}
						default:
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						}
						}
						break;
					}
					case Integer:
					{
						AST tmp28_AST = null;
						tmp28_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp28_AST);
						match(Integer);
						break;
					}
					case Variable:
					{
						AST tmp29_AST = null;
						tmp29_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp29_AST);
						match(Variable);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					}
					AST tmp30_AST = null;
					tmp30_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp30_AST);
					match(COMMA);
					{
					// Third argument uses exactly the same shape as the second.
					switch ( LA(1) )
					{
					case MINUS:
					case 1269:
					case 1274:
					{
						unaryOperator();
						{
						switch ( LA(1) )
						{
						case Integer:
						{
							AST tmp33_AST = null;
							tmp33_AST = (AST)astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp33_AST);
							match(Integer);
							break;
						}
						case Variable:
						{
							AST tmp35_AST = null;
							tmp35_AST = (AST)astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp35_AST);
							match(Variable);
							break;
						}
						default:
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						}
						}
						break;
					}
					case Integer:
					{
						AST tmp37_AST = null;
						tmp37_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp37_AST);
						match(Integer);
						break;
					}
					case Variable:
					{
						AST tmp38_AST = null;
						tmp38_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp38_AST);
						match(Variable);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					}
					{ // ( ... )*
						// Zero or more extra arguments, each introduced by a comma. The loop stops
						// at the first token that is not a comma, and that token must then be
						// RPAREN.
						while (LA(1) == COMMA)
						{
							AST tmp39_AST = null;
							tmp39_AST = (AST)astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp39_AST);
							match(COMMA);
							{
							// This switch only decides whether unaryOperator runs. The empty case
							// lets constant and variable tokens pass through untouched, and any
							// other token throws before the value switch is reached.
							switch ( LA(1) )
							{
							case MINUS:
							case 1269:
							case 1274:
							{
								unaryOperator();
								break;
							}
							case Integer:
							case Variable:
							case 781:
							case 836:
							case 1026:
							case 1320:
							case ASCIIStringLiteral:
							case UnicodeStringLiteral:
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
							case Integer:
							case 781:
							case 836:
							case 1026:
							case 1320:
							case ASCIIStringLiteral:
							case UnicodeStringLiteral:
							{
								// constant handles every literal token listed above. A Variable is
								// not a constant, so it is matched directly as a single node.
								constant();
								if (0==inputState.guessing && null != returnAST)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								break;
							}
							case Variable:
							{
								AST tmp40_AST = null;
								tmp40_AST = (AST)astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp40_AST);
								match(Variable);
								break;
							}
							default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
							}
							}
						}
					} // ( ... )*
					AST tmp41_AST = null;
					tmp41_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp41_AST);
					// Example: RAISERROR(@m, 16, 1, 'x') leaves under the root the children
					// LPAREN, @m, COMMA, 16, COMMA, 1, COMMA, the constant subtree for 'x', and
					// RPAREN.
					match(RPAREN);
					{
					// WITH followed by a token in set 2 starts an option list. Otherwise the next
					// two tokens must fall in sets 10 and 12, which ends the statement here.
					// Checking two tokens keeps a WITH that is not followed by a set-2 token from
					// being read as options.
					if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2))))
					{
						AST tmp42_AST = null;
						tmp42_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp42_AST);
						match(WITH);
						identifierList();
						if (0==inputState.guessing && null != returnAST)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
					{
					}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					}
				}
				break;
			}
			// Bare shape: a number or variable, optionally preceded by a prefix token, then
			// optionally a variable or string literal.
			case Integer:
			case Variable:
			case MINUS:
			case 1269:
			case 1274:
			{
				{
					switch ( LA(1) )
					{
					case MINUS:
					case 1269:
					case 1274:
					{
						unaryOperator();
						switch ( LA(1) )
						{
						case Integer:
						{
							AST tmp43_AST = null;
							tmp43_AST = (AST)astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp43_AST);
							match(Integer);
							break;
						}
						case Variable:
						{
							AST tmp44_AST = null;
							tmp44_AST = (AST)astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp44_AST);
							match(Variable);
							break;
						}
						default:
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						 }
						break;
					}
					case Integer:
					{
						AST tmp45_AST = null;
						tmp45_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp45_AST);
						match(Integer);
						break;
					}
					case Variable:
					{
						AST tmp46_AST = null;
						tmp46_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp46_AST);
						match(Variable);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
				}
				{
					// The trailing value is optional. The default case takes nothing when the next
					// token is in set 10 and throws otherwise. For example, a bare form with only
					// a number stops after that number.
					switch ( LA(1) )
					{
					case Variable:
					{
						AST tmp52_AST = null;
						tmp52_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp52_AST);
						match(Variable);
						break;
					}
					case ASCIIStringLiteral:
					case UnicodeStringLiteral:
					{
						stringLiteral();
						if (0==inputState.guessing && null != returnAST)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						break;
					}
					default:
					{
						if (!tokenSet_10_.member(LA(1)))
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						break;
					}
					}
				}
			}
			break;
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			// The root holds every node added above in order, and publishing it through returnAST
			// lets the caller attach it.
			raiserrorStatement_AST = currentAST.root;
			returnAST = raiserrorStatement_AST;
		}
		
		/// <summary>
		/// Parses TRUNCATE TABLE, an object name, and an optional WITH followed by one
		/// parenthesised option.
		/// </summary>
		public void truncateStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST truncateStatement_AST = null;
			
			AST tmp55_AST = null;
			tmp55_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp55_AST);
			// TABLE is required directly after TRUNCATE; any other token makes match throw.
			match(TRUNCATE);
			AST tmp56_AST = null;
			tmp56_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp56_AST);
			match(TABLE);
			objectName();
			if (0==inputState.guessing && null != returnAST)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
			// The option branch needs both WITH and LPAREN. A WITH followed by anything else is
			// left to the end-of-statement check, which throws unless the two tokens fit sets 10
			// and 12.
			if ((LA(1) == WITH) && (LA(2) == LPAREN))
			{
				AST tmp58_AST = null;
				tmp58_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp58_AST);
				match(WITH);
				AST tmp59_AST = null;
				tmp59_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp59_AST);
				match(LPAREN);
				// truncateStatementOption is called exactly once between the parentheses, and its
				// tree sits between the LPAREN and RPAREN nodes.
				truncateStatementOption();
				if (0==inputState.guessing && null != returnAST)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				AST tmp61_AST = null;
				tmp61_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp61_AST);
				match(RPAREN);
			}
			else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
			{
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			}
			truncateStatement_AST = currentAST.root;
			returnAST = truncateStatement_AST;
		}
		
		public void readtextStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST readtextStatement_AST = null;
			
			AST tmp62_AST = null;
			tmp62_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp62_AST);
			match(READTEXT);
			columnName();
			if (0==inputState.guessing && null != returnAST)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			AST tmp63_AST = null;
			tmp63_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp63_AST);
			// This slot accepts only a Variable, while the two values after it may also be
			// integers.
			match(Variable);
			{
			switch ( LA(1) )
			{
			case Integer:
			{
				AST tmp64_AST = null;
				tmp64_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp64_AST);
				match(Integer);
				break;
			}
			case Variable:
			{
				AST tmp65_AST = null;
				tmp65_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp65_AST);
				match(Variable);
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
			case Integer:
			{
				AST tmp66_AST = null;
				tmp66_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp66_AST);
				match(Integer);
				break;
			}
			case Variable:
			{
				AST tmp67_AST = null;
				tmp67_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp67_AST);
				match(Variable);
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			}
			{
			// Unlike most optional endings here, only one token of lookahead is checked. If the
			// token is not HOLDLOCK, it must be in set 10.
			if ((LA(1) == HOLDLOCK))
			{
				AST tmp68_AST = null;
				tmp68_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp68_AST);
				match(HOLDLOCK);
			}
			else if ((tokenSet_10_.member(LA(1))))
			{
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			}
			readtextStatement_AST = currentAST.root;
			returnAST = readtextStatement_AST;
		}
		
		/// <summary>
		/// Parses WRITETEXT, an optional BULK, a column name, a pointer value, and the remainder
		/// through subWritetextStatement, in that order.
		/// </summary>
		public void writetextStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST writetextStatement_AST = null;
			
			AST tmp69_AST = null;
			tmp69_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp69_AST);
			match(WRITETEXT);
			{
			// Without BULK, the next token must already be in set 56. This check runs before
			// columnName, so an unsuitable token fails here.
			if ((LA(1) == BULK))
			{
				AST tmp70_AST = null;
				tmp70_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp70_AST);
				match(BULK);
			}
			else if ((tokenSet_56_.member(LA(1))))
			{
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			}
			columnName();
			if (0==inputState.guessing && null != returnAST)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
			// Literal-like tokens go to textptr, which returns a subtree; a Variable becomes a
			// single node.
			switch ( LA(1) )
			{
			case Integer:
			case 781:
			case 836:
			case 1026:
			case 1320:
			case ASCIIStringLiteral:
			case UnicodeStringLiteral:
			{
				textptr();
				if (0==inputState.guessing && null != returnAST)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				break;
			}
			case Variable:
			{
				AST tmp72_AST = null;
				tmp72_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp72_AST);
				match(Variable);
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			}
			// subWritetextStatement always runs, and its tree becomes the last child of the
			// WRITETEXT root.
			subWritetextStatement();
			if (0==inputState.guessing && null != returnAST)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			writetextStatement_AST = currentAST.root;
			returnAST = writetextStatement_AST;
		}
		
		/// <summary>
		/// Parses DBCC and an identifier, then either stops or takes a bracketed part and/or a WITH
		/// identifier list.
		/// </summary>
		public void dbccStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST dbccStatement_AST = null;
			
			AST tmp73_AST = null;
			tmp73_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp73_AST);
			match(DBCC);
			identifier();
			if (0==inputState.guessing && null != returnAST)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			// Trial parse. It runs only when the next two tokens fit the end-of-statement sets,
			// and checks whether what follows is a set-129 token, end of input, or a whole
			// statement. mark saves the position and guessing is raised so sub-rules skip
			// attaching trees. A RecognitionException clears the flag, and rewind restores the
			// position, so nothing is consumed either way.
			bool synPredMatched130 = false;
			if (((tokenSet_10_.member(LA(1)) && tokenSet_12_.member(LA(2)))))
			{
				int _m130 = mark();
				synPredMatched130 = true;
				inputState.guessing++;
				try {
					{
					if ((tokenSet_129_.member(LA(1))))
					{
						match(tokenSet_129_);
					}
					else if ((LA(1) == Token.EOF_TYPE)) 
					{
						match(Token.EOF_TYPE);
					}
					else if ((tokenSet_1_.member(LA(1)))) 
					{
						statement();
					}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					}
				}
				catch (RecognitionException)
				{
					synPredMatched130 = false;
				}
				rewind(_m130);
				inputState.guessing--;
			}
			// On a successful trial, the statement ends after the identifier with no further
			// tokens taken.
			if ( synPredMatched130 )
			{
			}
			else if (((LA(1) == WITH || LA(1) == LPAREN) && (LA(2) >= 4 && LA(2) <= ML_COMMENT))) {
				{
				// Reached when the trial failed or did not run, the first token is WITH or LPAREN,
				// and the second token type lies in the inclusive range 4 to ML_COMMENT. LPAREN
				// takes bracketsEncloseAnything with an optional WITH list after it; WITH alone
				// takes the identifier list directly.
				switch ( LA(1) )
				{
				case LPAREN:
				{
					bracketsEncloseAnything();
					if (0==inputState.guessing && null != returnAST)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
					if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2))))
					{
						AST tmp82_AST = null;
						tmp82_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp82_AST);
						match(WITH);
						identifierList();
						if (0==inputState.guessing && null != returnAST)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
					{
					}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					}
					break;
				}
				case WITH:
				{
					AST tmp83_AST = null;
					tmp83_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp83_AST);
					match(WITH);
					identifierList();
					if (0==inputState.guessing && null != returnAST)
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
			}
			else
			{
				// Neither the trial nor the WITH or LPAREN branch applied, so the tokens after the
				// identifier cannot be parsed.
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			dbccStatement_AST = currentAST.root;
			returnAST = dbccStatement_AST;
		}
		
		/// <summary>
		/// Parses COMMIT, then three optional parts in fixed order: one of TRAN, TRANSACTION or
		/// WORK, a name, and WITH (DELAYED_DURABILITY = ON or OFF). Each part is chosen by its own
		/// trial parse.
		/// </summary>
		public void commitStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST commitStatement_AST = null;
			
			AST tmp84_AST = null;
			tmp84_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp84_AST);
			match(COMMIT);
			bool synPredMatched140 = false;
			// The guard already requires LA(1) to be one of the three words, and the trial matches
			// only that token. So the trial succeeds whenever the guard holds, meaning the guard
			// decides this part.
			if (((LA(1) == TRAN || LA(1) == TRANSACTION || LA(1) == WORK) && (tokenSet_130_.member(LA(2)))))
			{
				int _m140 = mark();
				synPredMatched140 = true;
				inputState.guessing++;
				try {
					{
					switch ( LA(1) )
					{
					case TRAN:
					{
						match(TRAN);
						break;
					}
					case TRANSACTION:
					{
						match(TRANSACTION);
						break;
					}
					case WORK:
					{
						match(WORK);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					}
				}
				catch (RecognitionException)
				{
					synPredMatched140 = false;
				}
				rewind(_m140);
				inputState.guessing--;
			}
			if ( synPredMatched140 )
			{
				{
				switch ( LA(1) )
				{
				case TRAN:
				{
					AST tmp87_AST = null;
					tmp87_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp87_AST);
					match(TRAN);
					break;
				}
				case TRANSACTION:
				{
					AST tmp88_AST = null;
					tmp88_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp88_AST);
					match(TRANSACTION);
					break;
				}
				case WORK:
				{
					AST tmp89_AST = null;
					tmp89_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp89_AST);
					match(WORK);
					break;
				}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				}
				}
			}
			else if ((tokenSet_130_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			bool synPredMatched143 = false;
			// Name part, guarded by LA(1) in set 126 and LA(2) in set 10. The trial runs
			// identifier or matches a Variable. If identifier fails, the name is skipped, and
			// parsing continues only if the end-of-statement check passes.
			if (((tokenSet_126_.member(LA(1)) && tokenSet_10_.member(LA(2)))))
			{
				int _m143 = mark();
				synPredMatched143 = true;
				inputState.guessing++;
				try {
					{
					if ((tokenSet_2_.member(LA(1))))
					{
						identifier();
					}
					else if ((LA(1) == Variable)) 
					{
						match(Variable);
					}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					}
				}
				catch (RecognitionException)
				{
					synPredMatched143 = false;
				}
				rewind(_m143);
				inputState.guessing--;
			}
			if ( synPredMatched143 )
			{
				{
				if ((tokenSet_2_.member(LA(1))))
				{
					identifier();
					if (0==inputState.guessing && null != returnAST)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if ((LA(1) == Variable)) 
				{
					AST tmp91_AST = null;
					tmp91_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp91_AST);
					match(Variable);
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				
				}
			}
			else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			bool synPredMatched146 = false;
			// The trial matches only WITH, which the guard already requires, so WITH followed by
			// LPAREN always enters the durability branch.
			if (((LA(1) == WITH && LA(2) == LPAREN)))
			{
				int _m146 = mark();
				synPredMatched146 = true;
				inputState.guessing++;
				try {
					{
					match(WITH);
					}
				}
				catch (RecognitionException)
				{
					synPredMatched146 = false;
				}
				rewind(_m146);
				inputState.guessing--;
			}
			if ( synPredMatched146 )
			{
				AST tmp93_AST = null;
				tmp93_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp93_AST);
				match(WITH);
				// LPAREN, EQUALS and RPAREN are consumed without nodes. The durability part
				// therefore adds three children, for example WITH, DELAYED_DURABILITY and OFF for
				// WITH (DELAYED_DURABILITY = OFF).
				match(LPAREN);
				AST tmp95_AST = null;
				tmp95_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp95_AST);
				match(DELAYED_DURABILITY);
				match(EQUALS);
				{
				// Only ON or OFF may follow the equals sign; any other value throws.
				switch ( LA(1) )
				{
				case ON:
				{
					AST tmp97_AST = null;
					tmp97_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp97_AST);
					match(ON);
					break;
				}
				case OFF:
				{
					AST tmp98_AST = null;
					tmp98_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp98_AST);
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
			else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			commitStatement_AST = currentAST.root;
			returnAST = commitStatement_AST;
		}
		
		/// <summary>
		/// Parses ROLLBACK, then either TRAN or TRANSACTION with an optional name, or an optional
		/// WORK. WORK is reachable only when neither TRAN nor TRANSACTION follows ROLLBACK.
		/// </summary>
		public void rollbackStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST rollbackStatement_AST = null;
			
			AST tmp100_AST = null;
			tmp100_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp100_AST);
			match(ROLLBACK);
			{
			if ((LA(1) == TRAN || LA(1) == TRANSACTION))
			{
				{
				switch ( LA(1) )
				{
				case TRAN:
				{
					AST tmp101_AST = null;
					tmp101_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp101_AST);
					match(TRAN);
					break;
				}
				case TRANSACTION:
				{
					AST tmp102_AST = null;
					tmp102_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp102_AST);
					match(TRANSACTION);
					break;
				}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				}
				}
				{
				// The name is taken when LA(1) is in set 126 and LA(2) is in set 10. There is no
				// trial parse here, unlike in commitStatement, so a failing identifier throws
				// instead of being skipped.
				if ((tokenSet_126_.member(LA(1)) && tokenSet_10_.member(LA(2))))
				{
					{
					if ((tokenSet_2_.member(LA(1))))
					{
						identifier();
						if (0==inputState.guessing && null != returnAST)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1) == Variable)) 
					{
						AST tmp104_AST = null;
						tmp104_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp104_AST);
						match(Variable);
					}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					}
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				
				}
			}
			else if ((tokenSet_10_.member(LA(1)))) {
				{
				// WORK is taken only if the token after it is in set 10. Otherwise the next two
				// tokens must fit sets 10 and 12.
				if ((LA(1) == WORK) && (tokenSet_10_.member(LA(2))))
				{
					AST tmp105_AST = null;
					tmp105_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp105_AST);
					match(WORK);
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				
				}
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			}
			rollbackStatement_AST = currentAST.root;
			returnAST = rollbackStatement_AST;
		}
		
		/// <summary>
		/// Parses SAVE, a required TRAN or TRANSACTION, and a required name. The name is an
		/// identifier when the token is in set 2, otherwise a Variable. No end-of-statement
		/// alternative exists, so omitting the name throws.
		/// </summary>
		public void saveStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST saveStatement_AST = null;
			
			AST tmp106_AST = null;
			tmp106_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp106_AST);
			match(SAVE);
			{
			switch ( LA(1) )
			{
			case TRAN:
			{
				AST tmp107_AST = null;
				tmp107_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp107_AST);
				match(TRAN);
				break;
			}
			case TRANSACTION:
			{
				AST tmp108_AST = null;
				tmp108_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp108_AST);
				match(TRANSACTION);
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			}
			{
			if ((tokenSet_2_.member(LA(1))))
			{
				identifier();
				if (0==inputState.guessing && null != returnAST)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else if ((LA(1) == Variable)) 
			{
				AST tmp110_AST = null;
				tmp110_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp110_AST);
				match(Variable);
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			}
			saveStatement_AST = currentAST.root;
			returnAST = saveStatement_AST;
		}
		
		/// <summary>
		/// Parses WAITFOR in one of two forms: a keyword followed by a value, or a parenthesised
		/// helper with an optional timeout clause.
		/// </summary>
		public void waitforStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST waitforStatement_AST = null;
			
			AST tmp111_AST = null;
			tmp111_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp111_AST);
			match(WAITFOR);
			
			// For a token in set 2, keyword runs, and then a Variable or string literal must
			// follow. For example, a keyword followed by @t yields the keyword subtree and @t as
			// children.
			if (tokenSet_2_.member(LA(1)))
			{
				{
					keyword();
					if (0==inputState.guessing && null != returnAST)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
					switch ( LA(1) )
					{
					case Variable:
					{
						AST tmp113_AST = null;
						tmp113_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp113_AST);
						match(Variable);
						break;
					}
					case ASCIIStringLiteral:
					case UnicodeStringLiteral:
					{
						stringLiteral();
						if (0==inputState.guessing && null != returnAST)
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
				}
			}
			else if (LA(1) == LPAREN)
			{
				{
					// Parenthesised form: LPAREN, then whatever waitforStatementHelper parses,
					// then RPAREN, all kept as children.
					AST tmp114_AST = null;
					tmp114_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp114_AST);
					match(LPAREN);
					waitforStatementHelper();
					if (0==inputState.guessing && null != returnAST)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					AST tmp116_AST = null;
					tmp116_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp116_AST);
					match(RPAREN);
					{
					// A comma here must be followed by TIMEOUT and then a possibly negative
					// integer or a Variable. Without a comma, the next token must be in set 10.
					if ((LA(1) == COMMA))
					{
						AST tmp117_AST = null;
						tmp117_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp117_AST);
						match(COMMA);
						AST tmp118_AST = null;
						tmp118_AST = (AST)astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp118_AST);
						match(TIMEOUT);
						{
						switch ( LA(1) )
						{
						case Integer:
						case MINUS:
						{
							integerOrNegative();
							if (0==inputState.guessing && null != returnAST)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							break;
						}
						case Variable:
						{
							AST tmp120_AST = null;
							tmp120_AST = (AST)astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp120_AST);
							match(Variable);
							break;
						}
						default:
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						}
						}
					}
					else if ((tokenSet_10_.member(LA(1))))
					{
					}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					}
				}
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			waitforStatement_AST = currentAST.root;
			returnAST = waitforStatement_AST;
		}
		
		/// <summary>
		/// Parses SETUSER alone, or with a variable or string literal, optionally followed by WITH
		/// and a keyword. WITH is considered only after such a value.
		/// </summary>
		public void setUserStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST setUserStatement_AST = null;
			
			AST tmp121_AST = null;
			tmp121_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp121_AST);
			match(SETUSER);
			
			{
			if ((LA(1) == Variable || LA(1) == ASCIIStringLiteral || LA(1) == UnicodeStringLiteral))
			{
				{
				switch ( LA(1) )
				{
				case Variable:
				{
					AST tmp124_AST = null;
					tmp124_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp124_AST);
					match(Variable);
					break;
				}
				case ASCIIStringLiteral:
				case UnicodeStringLiteral:
				{
					stringLiteral();
					if (0==inputState.guessing && null != returnAST)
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
				{
				// WITH must be followed by a token in set 2 to count as the option. Otherwise the
				// next two tokens must fit sets 10 and 12.
				if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2))))
				{
					AST tmp125_AST = null;
					tmp125_AST = (AST)astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp125_AST);
					match(WITH);
					keyword();
					if (0==inputState.guessing && null != returnAST)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
				{
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				
				}
			}
			else if ((tokenSet_10_.member(LA(1)))) {
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			
			setUserStatement_AST = currentAST.root;
			returnAST = setUserStatement_AST;
		}
		
		/// <summary>
		/// Parses RECONFIGURE, optionally followed by WITH and one keyword. The same two-token test
		/// as elsewhere separates the option from the end of the statement.
		/// </summary>
		public void reconfigureStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST reconfigureStatement_AST = null;
			
			AST tmp127_AST = null;
			tmp127_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp127_AST);
			match(RECONFIGURE);
			{
			if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2))))
			{
				AST tmp128_AST = null;
				tmp128_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp128_AST);
				match(WITH);
				keyword();
				if (0==inputState.guessing && null != returnAST)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
			{
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			}
			reconfigureStatement_AST = currentAST.root;
			returnAST = reconfigureStatement_AST;
		}
		
		/// <summary>
		/// Parses CHECKPOINT with an optional Integer. For example, CHECKPOINT 10 yields a root
		/// with the single child 10, and a bare CHECKPOINT requires the next token to be in set 10.
		/// </summary>
		public void checkpointStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			
			AST checkpointStatement_AST = null;
			
			AST tmp130_AST = null;
			tmp130_AST = (AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp130_AST);
			match(CHECKPOINT);
			{
			if ((LA(1) == Integer))
			{
				AST tmp131_AST = null;
				tmp131_AST = (AST)astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp131_AST);
				match(Integer);
			}
			else if ((tokenSet_10_.member(LA(1)))) {
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			}
			checkpointStatement_AST = currentAST.root;
			returnAST = checkpointStatement_AST;
		}
	}
}
