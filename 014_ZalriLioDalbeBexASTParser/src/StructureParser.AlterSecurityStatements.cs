/*
 * Parses the security-object statement bodies that start at CERTIFICATE, REMOTE SERVICE BINDING,
 * CREDENTIAL, LOGIN, USER, ENDPOINT, APPLICATION ROLE, ASYMMETRIC KEY, MASTER KEY, SYMMETRIC KEY
 * or SERVER ROLE, with one public rule method for each kind. Each method picks a branch from LA
 * lookahead and consumes tokens with match. For each kept token it appends a node to a local
 * ASTPair, and it also appends the subtree that a called sub-rule leaves in the shared returnAST
 * field. Sub-rule subtrees are attached only when inputState.guessing is 0. Every rule resets
 * returnAST on entry and publishes its own tree there on exit, so a caller must read that field
 * before invoking another rule. Input that fits no alternative raises NoViableAltException, and an
 * unexpected token makes match throw.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Expects CERTIFICATE and a name, then one of three forms: WITH PRIVATE KEY ( option, ...
		/// ), WITH ACTIVE FOR BEGIN_DIALOG = ON or OFF, or REMOVE PRIVATE KEY. Any other token
		/// after the name throws NoViableAltException.
		/// </summary>
		public void alterCertificateStatement() {
			// Reset on entry. The sub-rule calls below overwrite this field temporarily, and the
			// last line replaces it with this rule's own tree.
			returnAST = null;
			// Collects this rule's nodes. The first node added becomes the root, and each later
			// node is chained after the previous one, so the result is a flat sequence in token
			// order rather than a nested tree.
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterCertificateStatement_AST = null;
			antlr.collections.AST tmp194_AST = null;
			// The node is built from LT(1) before match consumes that token. Swapping the two
			// lines would capture the following token instead.
			tmp194_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp194_AST);
			// match checks the token type and advances the stream; if the type differs it throws,
			// even though the node was already created from that token.
			match(CERTIFICATE);
			// identifier() leaves its subtree in returnAST. That subtree must be attached
			// immediately, because the next rule call overwrites the field.
			identifier();
			// A nonzero guessing level means the parser is only trying this path, so sub-rule
			// trees are not attached. Token nodes above are still created either way.
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			// A single token of lookahead after the name chooses the branch: WITH or REMOVE.
			switch (LA(1))
			{
				case WITH:
				{
					antlr.collections.AST tmp196_AST = null;
					tmp196_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp196_AST);
					match(WITH);
					// After WITH, PRIVATE starts the parenthesized key-option list and ACTIVE
					// starts the dialog on/off setting. Any other token is rejected.
					switch (LA(1))
					{
						case PRIVATE:
						{
							antlr.collections.AST tmp197_AST = null;
							tmp197_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp197_AST);
							match(PRIVATE);
							antlr.collections.AST tmp198_AST = null;
							tmp198_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp198_AST);
							match(KEY);
							antlr.collections.AST tmp199_AST = null;
							tmp199_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp199_AST);
							match(LPAREN);
							// The first option inside the parentheses is required. The loop below
							// takes any further ones, each preceded by a comma.
							alterCertificateHelper();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							{
								// Repeats while the next token is a comma, and the comma nodes are
								// kept in the tree. For example, '(a, b, c)' yields three option
								// subtrees and two COMMA nodes. The loop stops at the first
								// non-comma token, which must then be RPAREN.
								while (true)
								{
									if ((LA(1) == COMMA))
									{
										antlr.collections.AST tmp200_AST = null;
										tmp200_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp200_AST);
										match(COMMA);
										alterCertificateHelper();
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
							}
							antlr.collections.AST tmp200_AST_1 = null;
							tmp200_AST_1 = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp200_AST_1);
							// A missing closing parenthesis, or a stray token after the last
							// option, fails here in match.
							match(RPAREN);
							break;
						}
						case ACTIVE:
						{
							antlr.collections.AST tmp201_AST = null;
							tmp201_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp201_AST);
							match(ACTIVE);
							antlr.collections.AST tmp202_AST = null;
							tmp202_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp202_AST);
							match(FOR);
							antlr.collections.AST tmp203_AST = null;
							tmp203_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp203_AST);
							match(BEGIN_DIALOG);
							// The equals sign is consumed but gets no node. So 'ACTIVE FOR
							// BEGIN_DIALOG = ON' produces ACTIVE, FOR, BEGIN_DIALOG and ON nodes,
							// in that order.
							match(EQUALS);
							{
								// Only ON or OFF is accepted as the value; anything else, such as
								// an identifier, throws.
								switch (LA(1))
								{
									case ON:
									{
										antlr.collections.AST tmp205_AST = null;
										tmp205_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp205_AST);
										match(ON);
										break;
									}
									case OFF:
									{
										antlr.collections.AST tmp206_AST = null;
										tmp206_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp206_AST);
										match(OFF);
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
					break;
				}
				// REMOVE PRIVATE KEY takes no arguments, and all three tokens are kept as nodes.
				case REMOVE:
				{
					antlr.collections.AST tmp207_AST = null;
					tmp207_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp207_AST);
					match(REMOVE);
					antlr.collections.AST tmp208_AST = null;
					tmp208_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp208_AST);
					match(PRIVATE);
					antlr.collections.AST tmp209_AST = null;
					tmp209_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp209_AST);
					match(KEY);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			// The root of the flat chain is the CERTIFICATE node. Storing it in returnAST is the
			// only way the caller receives the result.
			alterCertificateStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterCertificateStatement_AST;
		}
		
		/// <summary>
		/// Parses REMOTE SERVICE BINDING, a name, WITH and one option, optionally followed by a
		/// comma and a second option.
		/// </summary>
		public void alterRemoteServiceBindingStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterRemoteServiceBindingStatement_AST = null;
			antlr.collections.AST tmp210_AST = null;
			tmp210_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp210_AST);
			match(REMOTE);
			antlr.collections.AST tmp211_AST = null;
			tmp211_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp211_AST);
			match(SERVICE);
			antlr.collections.AST tmp212_AST = null;
			tmp212_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp212_AST);
			match(BINDING);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			antlr.collections.AST tmp213_AST = null;
			tmp213_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp213_AST);
			match(WITH);
			// The first option after WITH is mandatory.
			alterRemoteServiceBindingHelper();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				// This is a single optional extra option, not a repeating loop. After 'WITH a, b'
				// the rule returns, and a further comma is left for the caller to deal with.
				if (LA(1) == COMMA)
				{
					antlr.collections.AST tmp214_AST = null;
					tmp214_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp214_AST);
					match(COMMA);
					alterRemoteServiceBindingHelper();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if (!tokenSet_10_.member(LA(1)))
				{
					// When there is no comma, the next token must belong to tokenSet_10_ for the
					// statement to end here. Otherwise the input is rejected at this point rather
					// than later.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			// The root is the REMOTE node, and the SERVICE, BINDING, name and option nodes follow
			// it in order.
			alterRemoteServiceBindingStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterRemoteServiceBindingStatement_AST;
		}
		
		/// <summary>
		/// Parses CREDENTIAL, a name, then WITH IDENTITY = string, optionally followed by a comma
		/// and SECRET = string. The order is fixed, so SECRET can never come first.
		/// </summary>
		public void alterCredentialStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterCredentialStatement_AST = null;
			antlr.collections.AST tmp215_AST = null;
			tmp215_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp215_AST);
			match(CREDENTIAL);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			antlr.collections.AST tmp216_AST = null;
			tmp216_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp216_AST);
			match(WITH);
			antlr.collections.AST tmp217_AST = null;
			tmp217_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp217_AST);
			match(IDENTITY);
			// The equals sign gets no node, so IDENTITY is followed directly by the string
			// literal's subtree.
			match(EQUALS);
			stringLiteral();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				// The SECRET clause may appear at most once, and only after a comma.
				if (LA(1) == COMMA)
				{
					antlr.collections.AST tmp218_AST = null;
					tmp218_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp218_AST);
					match(COMMA);
					antlr.collections.AST tmp219_AST = null;
					tmp219_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp219_AST);
					match(SECRET);
					match(EQUALS);
					stringLiteral();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if (!tokenSet_10_.member(LA(1)))
				{
					// With no comma, the next token must belong to tokenSet_10_; otherwise the
					// statement is rejected.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			alterCredentialStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterCredentialStatement_AST;
		}
		
		/// <summary>
		/// Parses LOGIN and a name, followed by exactly one of ENABLE, DISABLE, or WITH and a
		/// comma-separated list of one or more options.
		/// </summary>
		public void alterLoginStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterLoginStatement_AST = null;
			antlr.collections.AST tmp220_AST = null;
			tmp220_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp220_AST);
			match(LOGIN);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			// ENABLE and DISABLE are single-token actions and take no options. Any token other
			// than these three or WITH throws.
			switch (LA(1))
			{
				case ENABLE:
				{
					antlr.collections.AST tmp221_AST = null;
					tmp221_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp221_AST);
					match(ENABLE);
					break;
				}
				case DISABLE:
				{
					antlr.collections.AST tmp222_AST = null;
					tmp222_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp222_AST);
					match(DISABLE);
					break;
				}
				case WITH:
				{
					antlr.collections.AST tmp223_AST = null;
					tmp223_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp223_AST);
					match(WITH);
					// The first option after WITH is required, and its subtree follows the WITH
					// node.
					alterLoginHelper();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						// Repeats while the next token is a comma. For example, 'WITH a, b' yields
						// the nodes WITH, a, COMMA, b.
						while (true)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp224_AST = null;
								tmp224_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp224_AST);
								match(COMMA);
								alterLoginHelper();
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
					}
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			alterLoginStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterLoginStatement_AST;
		}
		
		/// <summary>
		/// Parses USER, a name, WITH and a comma-separated list of one or more options. Unlike the
		/// login rule, this rule has no alternative branch: WITH is always required.
		/// </summary>
		public void alterUserStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterUserStatement_AST = null;
			antlr.collections.AST tmp225_AST = null;
			tmp225_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp225_AST);
			match(USER);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			antlr.collections.AST tmp226_AST = null;
			tmp226_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp226_AST);
			match(WITH);
			alterUserHelper();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				// The loop takes a comma and an option on each pass, and ends at the first token
				// that is not a comma without checking what that token is.
				while (true)
				{
					if ((LA(1) == COMMA))
					{
						antlr.collections.AST tmp227_AST = null;
						tmp227_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp227_AST);
						match(COMMA);
						alterUserHelper();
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
			}
			alterUserStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterUserStatement_AST;
		}
		
		/// <summary>
		/// Parses ENDPOINT and a name, then up to three optional parts in a fixed order. The first
		/// is one or two options; the second is an AS HTTP or TCP block with a parenthesized
		/// settings list; the third is a FOR SOAP, TSQL, SERVICE_BROKER or DATABASE_MIRRORING block
		/// with its own list.
		/// </summary>
		public void alterEndpointStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterEndpointStatement_AST = null;
			antlr.collections.AST tmp228_AST = null;
			tmp228_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp228_AST);
			match(ENDPOINT);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			// The option branch is taken only when two conditions both hold: the next token is in
			// tokenSet_2_, and the token after it is EQUALS. So this choice depends on two tokens
			// of lookahead, not one.
			if ((tokenSet_2_.member(LA(1))) && (LA(2) == EQUALS))
			{
				alterEndpointHelper();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				{
					// At most two options are taken, separated by one comma; this is not a loop.
					if (LA(1) == COMMA)
					{
						antlr.collections.AST tmp229_AST = null;
						tmp229_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp229_AST);
						match(COMMA);
						alterEndpointHelper();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if (!tokenSet_72_.member(LA(1)))
					{
						// After the options and without a comma, the next token must be in
						// tokenSet_72_ or the parse fails.
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
			}
			else if (!tokenSet_72_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
			{
				// When no option is present, LA(1) must be in tokenSet_72_ and LA(2) in
				// tokenSet_12_. If either check fails, the statement is rejected here.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			{
				// The AS transport block is optional.
				if (LA(1) == AS)
				{
					antlr.collections.AST tmp230_AST = null;
					tmp230_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp230_AST);
					match(AS);
					{
						// HTTP and TCP each take one or more comma-separated settings in
						// parentheses. These settings are parsed by the create-endpoint helpers,
						// not by alter-specific ones.
						switch (LA(1))
						{
							case HTTP:
							{
								antlr.collections.AST tmp231_AST = null;
								tmp231_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp231_AST);
								match(HTTP);
								antlr.collections.AST tmp232_AST = null;
								tmp232_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp232_AST);
								match(LPAREN);
								createEndpointHTTPHelper();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								{
									// Keeps taking settings while a comma follows; RPAREN must
									// then close the list.
									while (true)
									{
										if ((LA(1) == COMMA))
										{
											antlr.collections.AST tmp233_AST = null;
											tmp233_AST = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, tmp233_AST);
											match(COMMA);
											createEndpointHTTPHelper();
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
								}
								antlr.collections.AST tmp233_AST_1 = null;
								tmp233_AST_1 = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp233_AST_1);
								match(RPAREN);
								break;
							}
							case TCP:
							{
								antlr.collections.AST tmp234_AST = null;
								tmp234_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp234_AST);
								match(TCP);
								antlr.collections.AST tmp235_AST = null;
								tmp235_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp235_AST);
								match(LPAREN);
								createEndpointTCPHelper();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								{
									while (true)
									{
										if ((LA(1) == COMMA))
										{
											antlr.collections.AST tmp236_AST = null;
											tmp236_AST = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, tmp236_AST);
											match(COMMA);
											createEndpointTCPHelper();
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
								}
								antlr.collections.AST tmp236_AST_1 = null;
								tmp236_AST_1 = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp236_AST_1);
								match(RPAREN);
								break;
							}
							default:
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						}
					}
				}
				else if (!tokenSet_154_.member(LA(1)))
				{
					// When the AS block is absent, the next token must belong to tokenSet_154_;
					// otherwise the statement is rejected.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			{
				// The FOR payload block is optional, and it can appear only after the AS block, if
				// that block is present.
				if (LA(1) == FOR)
				{
					antlr.collections.AST tmp237_AST = null;
					tmp237_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp237_AST);
					match(FOR);
					{
						// Four payload kinds are allowed. SOAP uses alterEndpointSOAPHelper, while
						// TSQL, SERVICE_BROKER and DATABASE_MIRRORING reuse the createEndpoint
						// helpers. Each kind takes one or more comma-separated settings in
						// parentheses.
						switch (LA(1))
						{
							case SOAP:
							{
								antlr.collections.AST tmp238_AST = null;
								tmp238_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp238_AST);
								match(SOAP);
								antlr.collections.AST tmp239_AST = null;
								tmp239_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp239_AST);
								match(LPAREN);
								alterEndpointSOAPHelper();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								{
									while (true)
									{
										if ((LA(1) == COMMA))
										{
											antlr.collections.AST tmp240_AST = null;
											tmp240_AST = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, tmp240_AST);
											match(COMMA);
											alterEndpointSOAPHelper();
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
								}
								antlr.collections.AST tmp240_AST_1 = null;
								tmp240_AST_1 = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp240_AST_1);
								match(RPAREN);
								break;
							}
							case TSQL:
							{
								antlr.collections.AST tmp241_AST = null;
								tmp241_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp241_AST);
								match(TSQL);
								antlr.collections.AST tmp242_AST = null;
								tmp242_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp242_AST);
								match(LPAREN);
								createEndpointTSQLHelper();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								{
									while (true)
									{
										if ((LA(1) == COMMA))
										{
											antlr.collections.AST tmp243_AST = null;
											tmp243_AST = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, tmp243_AST);
											match(COMMA);
											createEndpointTSQLHelper();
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
								}
								antlr.collections.AST tmp243_AST_1 = null;
								tmp243_AST_1 = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp243_AST_1);
								match(RPAREN);
								break;
							}
							case SERVICE_BROKER:
							{
								antlr.collections.AST tmp244_AST = null;
								tmp244_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp244_AST);
								match(SERVICE_BROKER);
								antlr.collections.AST tmp245_AST = null;
								tmp245_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp245_AST);
								match(LPAREN);
								createEndpointSERVICEBROKERHelper();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								{
									while (true)
									{
										if ((LA(1) == COMMA))
										{
											antlr.collections.AST tmp246_AST = null;
											tmp246_AST = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, tmp246_AST);
											match(COMMA);
											createEndpointSERVICEBROKERHelper();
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
								}
								antlr.collections.AST tmp246_AST_1 = null;
								tmp246_AST_1 = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp246_AST_1);
								match(RPAREN);
								break;
							}
							case DATABASE_MIRRORING:
							{
								antlr.collections.AST tmp247_AST = null;
								tmp247_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp247_AST);
								match(DATABASE_MIRRORING);
								antlr.collections.AST tmp248_AST = null;
								tmp248_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp248_AST);
								match(LPAREN);
								createEndpointDATABASEMIRRORINGHelper();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								{
									while (true)
									{
										if ((LA(1) == COMMA))
										{
											antlr.collections.AST tmp249_AST = null;
											tmp249_AST = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, tmp249_AST);
											match(COMMA);
											createEndpointDATABASEMIRRORINGHelper();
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
								}
								antlr.collections.AST tmp249_AST_1 = null;
								tmp249_AST_1 = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp249_AST_1);
								match(RPAREN);
								break;
							}
							default:
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						}
					}
				}
				else if (!tokenSet_10_.member(LA(1)))
				{
					// When the FOR block is absent, the next token must belong to tokenSet_10_;
					// otherwise the statement is rejected.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			// The root is the ENDPOINT node. Whichever of the optional blocks were present follow
			// it in source order.
			alterEndpointStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterEndpointStatement_AST;
		}
		
		/// <summary>
		/// Parses APPLICATION ROLE, a name, WITH and a comma-separated list of one or more options.
		/// The structure matches the user rule, with a different helper for the options.
		/// </summary>
		public void alterApplicationRoleStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterApplicationRoleStatement_AST = null;
			antlr.collections.AST tmp250_AST = null;
			tmp250_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp250_AST);
			match(APPLICATION);
			antlr.collections.AST tmp251_AST = null;
			tmp251_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp251_AST);
			match(ROLE);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			antlr.collections.AST tmp252_AST = null;
			tmp252_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp252_AST);
			match(WITH);
			alterApplicationRoleHelper();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				// The loop takes a comma and an option on each pass, and stops at the first token
				// that is not a comma.
				while (true)
				{
					if ((LA(1) == COMMA))
					{
						antlr.collections.AST tmp253_AST = null;
						tmp253_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp253_AST);
						match(COMMA);
						alterApplicationRoleHelper();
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
			}
			alterApplicationRoleStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterApplicationRoleStatement_AST;
		}
		
		/// <summary>
		/// Parses ASYMMETRIC KEY and a name, then either WITH PRIVATE KEY ( option [, option] ) or
		/// REMOVE PRIVATE KEY.
		/// </summary>
		public void alterAsymmetricKeyStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterAsymmetricKeyStatement_AST = null;
			antlr.collections.AST tmp254_AST = null;
			tmp254_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp254_AST);
			match(ASYMMETRIC);
			antlr.collections.AST tmp255_AST = null;
			tmp255_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp255_AST);
			match(KEY);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			switch (LA(1))
			{
				case WITH:
				{
					antlr.collections.AST tmp256_AST = null;
					tmp256_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp256_AST);
					match(WITH);
					antlr.collections.AST tmp257_AST = null;
					tmp257_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp257_AST);
					match(PRIVATE);
					antlr.collections.AST tmp258_AST = null;
					tmp258_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp258_AST);
					match(KEY);
					antlr.collections.AST tmp259_AST = null;
					tmp259_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp259_AST);
					match(LPAREN);
					alterAsymmetricKeyHelper();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						// Inside the parentheses, at most two options are accepted. After the
						// first option, only a comma followed by one more option, or an immediate
						// RPAREN, is allowed. So '(a, b, c)' fails at the second comma, when
						// RPAREN is matched.
						switch (LA(1))
						{
							case COMMA:
							{
								antlr.collections.AST tmp260_AST = null;
								tmp260_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp260_AST);
								match(COMMA);
								alterAsymmetricKeyHelper();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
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
					antlr.collections.AST tmp261_AST = null;
					tmp261_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp261_AST);
					match(RPAREN);
					break;
				}
				// REMOVE PRIVATE KEY mirrors the certificate rule's removal branch and takes no
				// arguments.
				case REMOVE:
				{
					antlr.collections.AST tmp262_AST = null;
					tmp262_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp262_AST);
					match(REMOVE);
					antlr.collections.AST tmp263_AST = null;
					tmp263_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp263_AST);
					match(PRIVATE);
					antlr.collections.AST tmp264_AST = null;
					tmp264_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp264_AST);
					match(KEY);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			alterAsymmetricKeyStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterAsymmetricKeyStatement_AST;
		}
		
		/// <summary>
		/// Parses MASTER KEY followed by one of three forms: [FORCE] REGENERATE WITH ENCRYPTION BY
		/// PASSWORD = string, ADD ENCRYPTION BY a source, or DROP ENCRYPTION BY a source. Unlike
		/// the other rules here, no identifier follows the opening keywords.
		/// </summary>
		public void alterMasterKeyStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterMasterKeyStatement_AST = null;
			antlr.collections.AST tmp265_AST = null;
			tmp265_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp265_AST);
			match(MASTER);
			antlr.collections.AST tmp266_AST = null;
			tmp266_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp266_AST);
			match(KEY);
			{
				switch (LA(1))
				{
					// FORCE and REGENERATE share a branch because both begin the regenerate form.
					case FORCE:
					case REGENERATE:
					{
						{
							// The inner switch only decides whether a FORCE node is added. For a
							// bare REGENERATE it consumes nothing, and REGENERATE is then matched
							// below in both cases. For example, 'FORCE REGENERATE ...' adds FORCE
							// and REGENERATE nodes, while 'REGENERATE ...' adds only REGENERATE.
							switch (LA(1))
							{
								case FORCE:
								{
									antlr.collections.AST tmp267_AST = null;
									tmp267_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp267_AST);
									match(FORCE);
									break;
								}
								case REGENERATE:
								{
									break;
								}
								default:
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
							}
						}
						antlr.collections.AST tmp268_AST = null;
						tmp268_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp268_AST);
						match(REGENERATE);
						antlr.collections.AST tmp269_AST = null;
						tmp269_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp269_AST);
						match(WITH);
						antlr.collections.AST tmp270_AST = null;
						tmp270_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp270_AST);
						match(ENCRYPTION);
						antlr.collections.AST tmp271_AST = null;
						tmp271_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp271_AST);
						match(BY);
						antlr.collections.AST tmp272_AST = null;
						tmp272_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp272_AST);
						match(PASSWORD);
						// The equals sign gets no node, so PASSWORD is followed directly by the
						// string literal's subtree.
						match(EQUALS);
						stringLiteral();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						break;
					}
					case ADD:
					{
						antlr.collections.AST tmp273_AST = null;
						tmp273_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp273_AST);
						match(ADD);
						antlr.collections.AST tmp274_AST = null;
						tmp274_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp274_AST);
						match(ENCRYPTION);
						antlr.collections.AST tmp275_AST = null;
						tmp275_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp275_AST);
						match(BY);
						{
							// The encryption source is either the three keywords SERVICE MASTER
							// KEY, or PASSWORD = string.
							switch (LA(1))
							{
								case SERVICE:
								{
									antlr.collections.AST tmp276_AST = null;
									tmp276_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp276_AST);
									match(SERVICE);
									antlr.collections.AST tmp277_AST = null;
									tmp277_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp277_AST);
									match(MASTER);
									antlr.collections.AST tmp278_AST = null;
									tmp278_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp278_AST);
									match(KEY);
									break;
								}
								case PASSWORD:
								{
									antlr.collections.AST tmp279_AST = null;
									tmp279_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp279_AST);
									match(PASSWORD);
									match(EQUALS);
									stringLiteral();
									if (0 == inputState.guessing)
									{
										astFactory.addASTChild(ref currentAST, returnAST);
									}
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
					case DROP:
					{
						antlr.collections.AST tmp280_AST = null;
						tmp280_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp280_AST);
						match(DROP);
						antlr.collections.AST tmp281_AST = null;
						tmp281_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp281_AST);
						match(ENCRYPTION);
						antlr.collections.AST tmp282_AST = null;
						tmp282_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp282_AST);
						match(BY);
						{
							// The same two sources as ADD are accepted here, so the tree has the
							// same shape with DROP in place of ADD.
							switch (LA(1))
							{
								case SERVICE:
								{
									antlr.collections.AST tmp283_AST = null;
									tmp283_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp283_AST);
									match(SERVICE);
									antlr.collections.AST tmp284_AST = null;
									tmp284_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp284_AST);
									match(MASTER);
									antlr.collections.AST tmp285_AST = null;
									tmp285_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp285_AST);
									match(KEY);
									break;
								}
								case PASSWORD:
								{
									antlr.collections.AST tmp286_AST = null;
									tmp286_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp286_AST);
									match(PASSWORD);
									match(EQUALS);
									stringLiteral();
									if (0 == inputState.guessing)
									{
										astFactory.addASTChild(ref currentAST, returnAST);
									}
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
			}
			alterMasterKeyStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterMasterKeyStatement_AST;
		}
		
		/// <summary>
		/// Parses SYMMETRIC KEY and a name, then ADD or DROP, ENCRYPTION BY, and one or more
		/// comma-separated encryption items.
		/// </summary>
		public void alterSymmetricKeyStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterSymmetricKeyStatement_AST = null;
			antlr.collections.AST tmp287_AST = null;
			tmp287_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp287_AST);
			match(SYMMETRIC);
			antlr.collections.AST tmp288_AST = null;
			tmp288_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp288_AST);
			match(KEY);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			// The two branches differ only in their leading ADD or DROP node. Each branch requires
			// at least one item after BY, and any further items come after commas.
			switch (LA(1))
			{
				case ADD:
				{
					antlr.collections.AST tmp289_AST = null;
					tmp289_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp289_AST);
					match(ADD);
					antlr.collections.AST tmp290_AST = null;
					tmp290_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp290_AST);
					match(ENCRYPTION);
					antlr.collections.AST tmp291_AST = null;
					tmp291_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp291_AST);
					match(BY);
					alterSymmetricKeyHelper();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						// Continues while the next token is a comma. For example, 'BY a, b' yields
						// a, COMMA, b after the BY node.
						while (true)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp292_AST = null;
								tmp292_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp292_AST);
								match(COMMA);
								alterSymmetricKeyHelper();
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
					}
					break;
				}
				case DROP:
				{
					antlr.collections.AST tmp293_AST = null;
					tmp293_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp293_AST);
					match(DROP);
					antlr.collections.AST tmp294_AST = null;
					tmp294_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp294_AST);
					match(ENCRYPTION);
					antlr.collections.AST tmp295_AST = null;
					tmp295_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp295_AST);
					match(BY);
					alterSymmetricKeyHelper();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					{
						while (true)
						{
							if ((LA(1) == COMMA))
							{
								antlr.collections.AST tmp296_AST = null;
								tmp296_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp296_AST);
								match(COMMA);
								alterSymmetricKeyHelper();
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
					}
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			alterSymmetricKeyStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterSymmetricKeyStatement_AST;
		}
		
		/// <summary>
		/// Parses SERVER ROLE and a name, followed by exactly one action: WITH NAME = identifier,
		/// ADD MEMBER identifier, or DROP MEMBER identifier.
		/// </summary>
		public void alterServerRoleStatement() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterServerRoleStatement_AST = null;
			antlr.collections.AST tmp297_AST = null;
			tmp297_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp297_AST);
			match(SERVER);
			antlr.collections.AST tmp298_AST = null;
			tmp298_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp298_AST);
			match(ROLE);
			identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			// Each branch ends with exactly one identifier and has no list form, so only one
			// member is parsed for each ADD or DROP.
			switch (LA(1))
			{
				case WITH:
				{
					antlr.collections.AST tmp299_AST = null;
					tmp299_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp299_AST);
					match(WITH);
					antlr.collections.AST tmp300_AST = null;
					tmp300_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp300_AST);
					match(NAME);
					// The equals sign is left out of the tree, so the new identifier's subtree
					// directly follows the NAME node.
					match(EQUALS);
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case ADD:
				{
					antlr.collections.AST tmp301_AST = null;
					tmp301_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp301_AST);
					match(ADD);
					antlr.collections.AST tmp302_AST = null;
					tmp302_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp302_AST);
					match(MEMBER);
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case DROP:
				{
					antlr.collections.AST tmp303_AST = null;
					tmp303_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp303_AST);
					match(DROP);
					antlr.collections.AST tmp304_AST = null;
					tmp304_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp304_AST);
					match(MEMBER);
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			// The root is the SERVER node, followed by ROLE, the role name, the action keywords
			// and the final identifier.
			alterServerRoleStatement_AST = (antlr.collections.AST) currentAST.root;
			returnAST = alterServerRoleStatement_AST;
		}
	}
}
