/*
 * Recognizes one permission name at the head of the token stream and builds an AST from its
 * keywords. The method grantPermission branches on the first token type with LA(1). In a few
 * places it also looks at the second token, through LA(2) or the bitset tokenSet_146_, and it goes
 * down through nested switches until a whole keyword sequence such as ALTER ANY EVENT SESSION has
 * been matched. Each accepted keyword becomes a node made from LT(1), is appended to a local
 * ASTPair and is then consumed by match, so the tree holds the keywords in input order. The
 * finished tree is handed to the calling rule through the inherited returnAST field, and a token
 * that fits no alternative raises NoViableAltException.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
    internal partial class StructureParser : antlr.LLkParser, IStructureParser
    {
	/// <summary>
	/// Parses one permission name and leaves its tree in returnAST. It takes no arguments and
	/// returns nothing, so a caller must read returnAST right after the call. Only the permission's
	/// own keywords are consumed. Tokens that may follow the name, such as COMMA, LPAREN, ON, TO or
	/// FROM, are peeked at in some branches but are left in the stream for the caller. Nothing is
	/// caught here, so NoViableAltException or a failed match propagates out with returnAST still
	/// null.
	/// </summary>
	public  void grantPermission() //throws RecognitionException,TokenStreamException
	{
		// Cleared first, so a caller never sees a tree left by an earlier rule when this one
		// throws before the final assignment at the end of the method.
		returnAST = null;
		// A fresh pair for this call. Every keyword node below is appended to it through
		// addASTChild. In ANTLR the first node added becomes currentAST.root and later nodes are
		// attached beneath it. For example, ALTER ANY SCHEMA gives root ALTER with ANY and SCHEMA
		// under it.
		antlr.ASTPair currentAST = new antlr.ASTPair();
		// The result of the rule. Each successful path sets it to currentAST.root, and it is
		// copied to returnAST at the end. On every path that throws it stays null.
		antlr.collections.AST grantPermission_AST = null;
		// c and the c_AST below hold the PRIVILEGES token and its node. Only the ALL PRIVILEGES
		// path assigns them; on every other path both remain null.
		antlr.IToken  c = null;
		antlr.collections.AST c_AST = null;
		
		// Top-level dispatch on the first token type, where each case is a leading permission
		// keyword. ADMINISTER begins two forms that differ only at the second token, so it has no
		// case label here and is resolved in the default branch with LA(2).
		switch ( LA(1) )
		{
		// ALL may stand alone before a terminator or be followed by PRIVILEGES. The two trees
		// differ only by the extra PRIVILEGES node.
		case ALL:
		{
			antlr.collections.AST tmp147_AST = null;
			// The node is created from LT(1) before match runs, because match consumes the token.
			// In the other order the node would be built from the token after it. Every keyword in
			// this method follows the same create, add, match order.
			tmp147_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp147_AST);
			// match checks that LA(1) is ALL and then advances. It cannot fail here because the
			// case label already tested the same token. For the later words of a fixed sequence,
			// match is where the check really happens.
			match(ALL);
			switch ( LA(1) )
			{
			case PRIVILEGES:
			{
				// PRIVILEGES is kept in c as well, and its node in c_AST, besides being appended
				// to the tree like the other keywords.
				c = LT(1);
				c_AST = astFactory.create(c);
				astFactory.addASTChild(ref currentAST, c_AST);
				match(PRIVILEGES);
				// ALL PRIVILEGES is complete once PRIVILEGES is matched. The token after it is not
				// examined here and is left for the caller to judge.
				grantPermission_AST = currentAST.root;
				break;
			}
			// These five tokens may follow a permission name: COMMA, LPAREN, ON, TO and FROM. They
			// are only looked at, not matched, so the tree is just ALL and the caller consumes the
			// terminator. The same group of five appears wherever a keyword may end the name.
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				// A token after ALL that is neither PRIVILEGES nor a terminator ends up here. The
				// exception carries LT(1), the offending token, and the file name for reporting.
				// The ALL node already sits in currentAST, but it is never published, because
				// returnAST stays null.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		// ALTER has the most continuations. It can stand alone, take ANY followed by an object
		// class, take a single object word such as TABLE, take SERVER STATE, or take LEDGER with
		// or without CONFIGURATION.
		case ALTER:
		{
			antlr.collections.AST tmp148_AST = null;
			tmp148_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp148_AST);
			match(ALTER);
			switch ( LA(1) )
			{
			// After ALTER ANY an object class is required. The switch below has no terminator
			// case, so ALTER ANY followed directly by ON or a comma raises NoViableAltException.
			case ANY:
			{
				antlr.collections.AST tmp149_AST = null;
				tmp149_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp149_AST);
				match(ANY);
				switch ( LA(1) )
				{
				// ALTER ANY DATABASE may end here or be refined by DDL, EVENT, AUDIT or SCOPED.
				// The case group at the next level decides whether a refinement is present, and an
				// inner switch then picks which one.
				case DATABASE:
				{
					antlr.collections.AST tmp150_AST = null;
					tmp150_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp150_AST);
					match(DATABASE);
					switch ( LA(1) )
					{
					// A terminator right after DATABASE gives the three-node name ALTER ANY
					// DATABASE.
					case COMMA:
					case LPAREN:
					case ON:
					case TO:
					case FROM:
					{
						grantPermission_AST = currentAST.root;
						break;
					}
					case DDL:
					case EVENT:
					case AUDIT:
					case SCOPED:
					{
						// Dispatches again on the same LA(1) to pick one of the four refinement
						// words let in by the enclosing case group. Nothing has been consumed
						// between the two tests.
						switch ( LA(1) )
						{
						case DDL:
						{
							antlr.collections.AST tmp151_AST = null;
							tmp151_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp151_AST);
							match(DDL);
							// Only DDL was tested before entering this case, so this match on
							// TRIGGER is the first check of the second word. If the word differs,
							// match throws a mismatch error rather than NoViableAltException.
							antlr.collections.AST tmp152_AST = null;
							tmp152_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp152_AST);
							match(TRIGGER);
							grantPermission_AST = currentAST.root;
							break;
						}
						case EVENT:
						{
							antlr.collections.AST tmp153_AST = null;
							tmp153_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp153_AST);
							match(EVENT);
							// After ALTER ANY DATABASE EVENT either NOTIFICATION or SESSION must
							// follow. There is no terminator case, so the name cannot end at
							// EVENT.
							switch ( LA(1) )
							{
							case NOTIFICATION:
							{
								antlr.collections.AST tmp154_AST = null;
								tmp154_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp154_AST);
								match(NOTIFICATION);
								grantPermission_AST = currentAST.root;
								break;
							}
							case SESSION:
							{
								antlr.collections.AST tmp155_AST = null;
								tmp155_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp155_AST);
								match(SESSION);
								// ALTER ANY DATABASE EVENT SESSION may end here or take one more
								// qualifier. DISABLE, ENABLE and OPTION are single words with
								// their own case labels. The ADD and DROP pairs are handled in the
								// default branch because one token cannot tell them apart.
								switch ( LA(1) )
								{
								case COMMA:
								case LPAREN:
								case ON:
								case TO:
								case FROM:
								{
									grantPermission_AST = currentAST.root;
									break;
								}
								case DISABLE:
								{
									antlr.collections.AST tmp156_AST = null;
									tmp156_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp156_AST);
									match(DISABLE);
									grantPermission_AST = currentAST.root;
									break;
								}
								case ENABLE:
								{
									antlr.collections.AST tmp157_AST = null;
									tmp157_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp157_AST);
									match(ENABLE);
									grantPermission_AST = currentAST.root;
									break;
								}
								case OPTION:
								{
									antlr.collections.AST tmp158_AST = null;
									tmp158_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp158_AST);
									match(OPTION);
									grantPermission_AST = currentAST.root;
									break;
								}
								default:
									// ADD and DROP each begin two different pairs, so LA(2) is
									// tested as well. For ADD TARGET, the first test fails on
									// LA(2)==EVENT and the second passes. ADD and TARGET are
									// appended, which gives seven nodes counting ALTER ANY
									// DATABASE EVENT SESSION.
									if ((LA(1)==ADD) && (LA(2)==EVENT))
									{
										antlr.collections.AST tmp159_AST = null;
										tmp159_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp159_AST);
										match(ADD);
										antlr.collections.AST tmp160_AST = null;
										tmp160_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp160_AST);
										match(EVENT);
										grantPermission_AST = currentAST.root;
									}
									else if ((LA(1)==ADD) && (LA(2)==TARGET))
									{
										antlr.collections.AST tmp161_AST = null;
										tmp161_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp161_AST);
										match(ADD);
										antlr.collections.AST tmp162_AST = null;
										tmp162_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp162_AST);
										match(TARGET);
										grantPermission_AST = currentAST.root;
									}
									else if ((LA(1)==DROP) && (LA(2)==EVENT))
									{
										antlr.collections.AST tmp163_AST = null;
										tmp163_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp163_AST);
										match(DROP);
										antlr.collections.AST tmp164_AST = null;
										tmp164_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp164_AST);
										match(EVENT);
										grantPermission_AST = currentAST.root;
									}
									else if ((LA(1)==DROP) && (LA(2)==TARGET))
									{
										antlr.collections.AST tmp165_AST = null;
										tmp165_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp165_AST);
										match(DROP);
										antlr.collections.AST tmp166_AST = null;
										tmp166_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp166_AST);
										match(TARGET);
										grantPermission_AST = currentAST.root;
									}
									else
									{
										// Reached when the token after SESSION is not a
										// terminator, not one of the three single qualifiers, and
										// not an ADD or DROP followed by EVENT or TARGET, for
										// example ADD followed by OPTION.
										throw new antlr.NoViableAltException(LT(1), getFilename());
									}
									break;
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
						case AUDIT:
						{
							// AUDIT completes ALTER ANY DATABASE AUDIT in four nodes. The next
							// token is not examined.
							antlr.collections.AST tmp167_AST = null;
							tmp167_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp167_AST);
							match(AUDIT);
							grantPermission_AST = currentAST.root;
							break;
						}
						case SCOPED:
						{
							// SCOPED must be followed by CONFIGURATION. The match below is the
							// only check on that second word.
							antlr.collections.AST tmp168_AST = null;
							tmp168_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp168_AST);
							match(SCOPED);
							antlr.collections.AST tmp169_AST = null;
							tmp169_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp169_AST);
							match(CONFIGURATION);
							grantPermission_AST = currentAST.root;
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
						// After ALTER ANY DATABASE, a token that is neither a terminator nor one
						// of DDL, EVENT, AUDIT or SCOPED fails here. The error points at that
						// token.
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
					break;
				}
				// ALTER ANY SCHEMA is complete at SCHEMA. Unlike the DATABASE path, the following
				// token is not checked, so any terminator test is left to the caller.
				case SCHEMA:
				{
					antlr.collections.AST tmp170_AST = null;
					tmp170_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp170_AST);
					match(SCHEMA);
					grantPermission_AST = currentAST.root;
					break;
				}
				// ALTER ANY EVENT repeats the NOTIFICATION and SESSION structure of the
				// database-scoped EVENT branch one level higher. The SESSION qualifiers are
				// written out twice, so a change to one copy has to be repeated in the other to
				// keep both forms accepting the same words.
				case EVENT:
				{
					antlr.collections.AST tmp171_AST = null;
					tmp171_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp171_AST);
					match(EVENT);
					switch ( LA(1) )
					{
					case NOTIFICATION:
					{
						antlr.collections.AST tmp172_AST = null;
						tmp172_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp172_AST);
						match(NOTIFICATION);
						grantPermission_AST = currentAST.root;
						break;
					}
					case SESSION:
					{
						antlr.collections.AST tmp173_AST = null;
						tmp173_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp173_AST);
						match(SESSION);
						// Same qualifier choice as in the database-scoped branch: a terminator,
						// DISABLE, ENABLE, OPTION, or an ADD or DROP pair resolved by the second
						// token.
						switch ( LA(1) )
						{
						case COMMA:
						case LPAREN:
						case ON:
						case TO:
						case FROM:
						{
							grantPermission_AST = currentAST.root;
							break;
						}
						case DISABLE:
						{
							antlr.collections.AST tmp174_AST = null;
							tmp174_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp174_AST);
							match(DISABLE);
							grantPermission_AST = currentAST.root;
							break;
						}
						case ENABLE:
						{
							antlr.collections.AST tmp175_AST = null;
							tmp175_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp175_AST);
							match(ENABLE);
							grantPermission_AST = currentAST.root;
							break;
						}
						case OPTION:
						{
							antlr.collections.AST tmp176_AST = null;
							tmp176_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp176_AST);
							match(OPTION);
							grantPermission_AST = currentAST.root;
							break;
						}
						default:
							// For ALTER ANY EVENT SESSION DROP EVENT, the first two tests fail on
							// LA(1) being DROP, and the third passes on LA(2)==EVENT. The tree
							// then has six nodes.
							if ((LA(1)==ADD) && (LA(2)==EVENT))
							{
								antlr.collections.AST tmp177_AST = null;
								tmp177_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp177_AST);
								match(ADD);
								antlr.collections.AST tmp178_AST = null;
								tmp178_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp178_AST);
								match(EVENT);
								grantPermission_AST = currentAST.root;
							}
							else if ((LA(1)==ADD) && (LA(2)==TARGET))
							{
								antlr.collections.AST tmp179_AST = null;
								tmp179_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp179_AST);
								match(ADD);
								antlr.collections.AST tmp180_AST = null;
								tmp180_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp180_AST);
								match(TARGET);
								grantPermission_AST = currentAST.root;
							}
							else if ((LA(1)==DROP) && (LA(2)==EVENT))
							{
								antlr.collections.AST tmp181_AST = null;
								tmp181_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp181_AST);
								match(DROP);
								antlr.collections.AST tmp182_AST = null;
								tmp182_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp182_AST);
								match(EVENT);
								grantPermission_AST = currentAST.root;
							}
							else if ((LA(1)==DROP) && (LA(2)==TARGET))
							{
								antlr.collections.AST tmp183_AST = null;
								tmp183_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp183_AST);
								match(DROP);
								antlr.collections.AST tmp184_AST = null;
								tmp184_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp184_AST);
								match(TARGET);
								grantPermission_AST = currentAST.root;
							}
							else
							{
								// Reached when the token after SESSION fits none of the qualifiers
								// or terminators, so the whole permission name is rejected.
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							break;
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
				// Multi-word object classes are matched one keyword at a time. After MESSAGE, TYPE
				// is required, and any other token makes match throw.
				case MESSAGE:
				{
					antlr.collections.AST tmp185_AST = null;
					tmp185_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp185_AST);
					match(MESSAGE);
					antlr.collections.AST tmp186_AST = null;
					tmp186_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp186_AST);
					match(TYPE);
					grantPermission_AST = currentAST.root;
					break;
				}
				case CONTRACT:
				{
					antlr.collections.AST tmp187_AST = null;
					tmp187_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp187_AST);
					match(CONTRACT);
					grantPermission_AST = currentAST.root;
					break;
				}
				case SERVICE:
				{
					antlr.collections.AST tmp188_AST = null;
					tmp188_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp188_AST);
					match(SERVICE);
					grantPermission_AST = currentAST.root;
					break;
				}
				case ROUTE:
				{
					antlr.collections.AST tmp189_AST = null;
					tmp189_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp189_AST);
					match(ROUTE);
					grantPermission_AST = currentAST.root;
					break;
				}
				case CERTIFICATE:
				{
					antlr.collections.AST tmp190_AST = null;
					tmp190_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp190_AST);
					match(CERTIFICATE);
					grantPermission_AST = currentAST.root;
					break;
				}
				// REMOTE SERVICE BINDING is three fixed words, so ALTER ANY REMOTE SERVICE BINDING
				// gives five nodes. SERVICE and BINDING are checked only by their match calls.
				case REMOTE:
				{
					antlr.collections.AST tmp191_AST = null;
					tmp191_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp191_AST);
					match(REMOTE);
					antlr.collections.AST tmp192_AST = null;
					tmp192_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp192_AST);
					match(SERVICE);
					antlr.collections.AST tmp193_AST = null;
					tmp193_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp193_AST);
					match(BINDING);
					grantPermission_AST = currentAST.root;
					break;
				}
				case ASSEMBLY:
				{
					antlr.collections.AST tmp194_AST = null;
					tmp194_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp194_AST);
					match(ASSEMBLY);
					grantPermission_AST = currentAST.root;
					break;
				}
				case CREDENTIAL:
				{
					antlr.collections.AST tmp195_AST = null;
					tmp195_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp195_AST);
					match(CREDENTIAL);
					grantPermission_AST = currentAST.root;
					break;
				}
				case LOGIN:
				{
					antlr.collections.AST tmp196_AST = null;
					tmp196_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp196_AST);
					match(LOGIN);
					grantPermission_AST = currentAST.root;
					break;
				}
				case USER:
				{
					antlr.collections.AST tmp197_AST = null;
					tmp197_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp197_AST);
					match(USER);
					grantPermission_AST = currentAST.root;
					break;
				}
				case ENDPOINT:
				{
					antlr.collections.AST tmp198_AST = null;
					tmp198_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp198_AST);
					match(ENDPOINT);
					grantPermission_AST = currentAST.root;
					break;
				}
				// APPLICATION must be followed by ROLE. A bare ROLE is a separate case further
				// down and yields ALTER ANY ROLE.
				case APPLICATION:
				{
					antlr.collections.AST tmp199_AST = null;
					tmp199_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp199_AST);
					match(APPLICATION);
					antlr.collections.AST tmp200_AST = null;
					tmp200_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp200_AST);
					match(ROLE);
					grantPermission_AST = currentAST.root;
					break;
				}
				case ASYMMETRIC:
				{
					antlr.collections.AST tmp201_AST = null;
					tmp201_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp201_AST);
					match(ASYMMETRIC);
					antlr.collections.AST tmp202_AST = null;
					tmp202_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp202_AST);
					match(KEY);
					grantPermission_AST = currentAST.root;
					break;
				}
				case SYMMETRIC:
				{
					antlr.collections.AST tmp203_AST = null;
					tmp203_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp203_AST);
					match(SYMMETRIC);
					antlr.collections.AST tmp204_AST = null;
					tmp204_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp204_AST);
					match(KEY);
					grantPermission_AST = currentAST.root;
					break;
				}
				case ROLE:
				{
					antlr.collections.AST tmp205_AST = null;
					tmp205_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp205_AST);
					match(ROLE);
					grantPermission_AST = currentAST.root;
					break;
				}
				case FULLTEXT:
				{
					antlr.collections.AST tmp206_AST = null;
					tmp206_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp206_AST);
					match(FULLTEXT);
					antlr.collections.AST tmp207_AST = null;
					tmp207_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp207_AST);
					match(CATALOG);
					grantPermission_AST = currentAST.root;
					break;
				}
				case CONNECTION:
				{
					antlr.collections.AST tmp208_AST = null;
					tmp208_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp208_AST);
					match(CONNECTION);
					grantPermission_AST = currentAST.root;
					break;
				}
				case LINKED:
				{
					antlr.collections.AST tmp209_AST = null;
					tmp209_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp209_AST);
					match(LINKED);
					antlr.collections.AST tmp210_AST = null;
					tmp210_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp210_AST);
					match(SERVER);
					grantPermission_AST = currentAST.root;
					break;
				}
				case DATASPACE:
				{
					antlr.collections.AST tmp211_AST = null;
					tmp211_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp211_AST);
					match(DATASPACE);
					grantPermission_AST = currentAST.root;
					break;
				}
				case AVAILABILITY:
				{
					antlr.collections.AST tmp212_AST = null;
					tmp212_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp212_AST);
					match(AVAILABILITY);
					antlr.collections.AST tmp213_AST = null;
					tmp213_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp213_AST);
					match(GROUP);
					grantPermission_AST = currentAST.root;
					break;
				}
				case MASK:
				{
					antlr.collections.AST tmp214_AST = null;
					tmp214_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp214_AST);
					match(MASK);
					grantPermission_AST = currentAST.root;
					break;
				}
				case SECURITY:
				{
					antlr.collections.AST tmp215_AST = null;
					tmp215_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp215_AST);
					match(SECURITY);
					antlr.collections.AST tmp216_AST = null;
					tmp216_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp216_AST);
					match(POLICY);
					grantPermission_AST = currentAST.root;
					break;
				}
				case SENSITIVITY:
				{
					antlr.collections.AST tmp217_AST = null;
					tmp217_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp217_AST);
					match(SENSITIVITY);
					antlr.collections.AST tmp218_AST = null;
					tmp218_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp218_AST);
					match(CLASSIFICATION);
					grantPermission_AST = currentAST.root;
					break;
				}
				// SERVER, COLUMN and EXTERNAL each start several object classes, so they have no
				// case labels and are resolved here from two tokens. For ALTER ANY COLUMN MASTER
				// KEY, the tests for SERVER ROLE and COLUMN ENCRYPTION fail and the COLUMN MASTER
				// test passes. COLUMN, MASTER and KEY are appended, and KEY is checked only by
				// match.
				default:
					if ((LA(1)==SERVER) && (LA(2)==ROLE))
					{
						antlr.collections.AST tmp219_AST = null;
						tmp219_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp219_AST);
						match(SERVER);
						antlr.collections.AST tmp220_AST = null;
						tmp220_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp220_AST);
						match(ROLE);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==COLUMN) && (LA(2)==ENCRYPTION))
					{
						antlr.collections.AST tmp221_AST = null;
						tmp221_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp221_AST);
						match(COLUMN);
						antlr.collections.AST tmp222_AST = null;
						tmp222_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp222_AST);
						match(ENCRYPTION);
						antlr.collections.AST tmp223_AST = null;
						tmp223_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp223_AST);
						match(KEY);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==COLUMN) && (LA(2)==MASTER))
					{
						antlr.collections.AST tmp224_AST = null;
						tmp224_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp224_AST);
						match(COLUMN);
						antlr.collections.AST tmp225_AST = null;
						tmp225_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp225_AST);
						match(MASTER);
						antlr.collections.AST tmp226_AST = null;
						tmp226_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp226_AST);
						match(KEY);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==EXTERNAL) && (LA(2)==DATA))
					{
						antlr.collections.AST tmp227_AST = null;
						tmp227_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp227_AST);
						match(EXTERNAL);
						antlr.collections.AST tmp228_AST = null;
						tmp228_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp228_AST);
						match(DATA);
						antlr.collections.AST tmp229_AST = null;
						tmp229_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp229_AST);
						match(SOURCE);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==EXTERNAL) && (LA(2)==FILE))
					{
						antlr.collections.AST tmp230_AST = null;
						tmp230_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp230_AST);
						match(EXTERNAL);
						antlr.collections.AST tmp231_AST = null;
						tmp231_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp231_AST);
						match(FILE);
						antlr.collections.AST tmp232_AST = null;
						tmp232_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp232_AST);
						match(FORMAT);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==EXTERNAL) && (LA(2)==JOB))
					{
						antlr.collections.AST tmp233_AST = null;
						tmp233_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp233_AST);
						match(EXTERNAL);
						antlr.collections.AST tmp234_AST = null;
						tmp234_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp234_AST);
						match(JOB);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==EXTERNAL) && (LA(2)==LANGUAGE))
					{
						antlr.collections.AST tmp235_AST = null;
						tmp235_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp235_AST);
						match(EXTERNAL);
						antlr.collections.AST tmp236_AST = null;
						tmp236_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp236_AST);
						match(LANGUAGE);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==EXTERNAL) && (LA(2)==LIBRARY))
					{
						antlr.collections.AST tmp237_AST = null;
						tmp237_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp237_AST);
						match(EXTERNAL);
						antlr.collections.AST tmp238_AST = null;
						tmp238_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp238_AST);
						match(LIBRARY);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==EXTERNAL) && (LA(2)==STREAM))
					{
						antlr.collections.AST tmp239_AST = null;
						tmp239_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp239_AST);
						match(EXTERNAL);
						antlr.collections.AST tmp240_AST = null;
						tmp240_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp240_AST);
						match(STREAM);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==SERVER) && (LA(2)==AUDIT))
					{
						antlr.collections.AST tmp241_AST = null;
						tmp241_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp241_AST);
						match(SERVER);
						antlr.collections.AST tmp242_AST = null;
						tmp242_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp242_AST);
						match(AUDIT);
						grantPermission_AST = currentAST.root;
					}
					else if ((LA(1)==EXTERNAL) && (LA(2)==SCRIPT))
					{
						antlr.collections.AST tmp243_AST = null;
						tmp243_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp243_AST);
						match(EXTERNAL);
						antlr.collections.AST tmp244_AST = null;
						tmp244_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp244_AST);
						match(SCRIPT);
						grantPermission_AST = currentAST.root;
					}
					else
					{
						// No object class after ALTER ANY matched. The error reports the token
						// that follows ANY.
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					break;
				}
				break;
			}
			// A single object word after ALTER, such as DATABASE, FUNCTION or TABLE, ends the name
			// at once. The token after it is not examined.
			case DATABASE:
			{
				antlr.collections.AST tmp245_AST = null;
				tmp245_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp245_AST);
				match(DATABASE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case FUNCTION:
			{
				antlr.collections.AST tmp246_AST = null;
				tmp246_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp246_AST);
				match(FUNCTION);
				grantPermission_AST = currentAST.root;
				break;
			}
			case PROCEDURE:
			{
				antlr.collections.AST tmp247_AST = null;
				tmp247_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp247_AST);
				match(PROCEDURE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case TABLE:
			{
				antlr.collections.AST tmp248_AST = null;
				tmp248_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp248_AST);
				match(TABLE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case TRIGGER:
			{
				antlr.collections.AST tmp249_AST = null;
				tmp249_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp249_AST);
				match(TRIGGER);
				grantPermission_AST = currentAST.root;
				break;
			}
			case VIEW:
			{
				antlr.collections.AST tmp250_AST = null;
				tmp250_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp250_AST);
				match(VIEW);
				grantPermission_AST = currentAST.root;
				break;
			}
			case RESOURCES:
			{
				antlr.collections.AST tmp251_AST = null;
				tmp251_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp251_AST);
				match(RESOURCES);
				grantPermission_AST = currentAST.root;
				break;
			}
			// ALTER SERVER requires STATE. The two-word SERVER ROLE and SERVER AUDIT classes are
			// reachable only after ANY.
			case SERVER:
			{
				antlr.collections.AST tmp252_AST = null;
				tmp252_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp252_AST);
				match(SERVER);
				antlr.collections.AST tmp253_AST = null;
				tmp253_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp253_AST);
				match(STATE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case SETTINGS:
			{
				antlr.collections.AST tmp254_AST = null;
				tmp254_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp254_AST);
				match(SETTINGS);
				grantPermission_AST = currentAST.root;
				break;
			}
			case TRACE:
			{
				antlr.collections.AST tmp255_AST = null;
				tmp255_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp255_AST);
				match(TRACE);
				grantPermission_AST = currentAST.root;
				break;
			}
			// A terminator right after ALTER gives the one-node name ALTER.
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
				// LEDGER may be alone or followed by CONFIGURATION. The first test asks whether
				// the second token belongs to the bitset tokenSet_146_. CONFIGURATION is tried
				// only when that fails, so which form is chosen depends on membership in that set.
				if ((LA(1)==LEDGER) && (tokenSet_146_.member(LA(2))))
				{
					antlr.collections.AST tmp256_AST = null;
					tmp256_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp256_AST);
					match(LEDGER);
					grantPermission_AST = currentAST.root;
				}
				else if ((LA(1)==LEDGER) && (LA(2)==CONFIGURATION))
				{
					antlr.collections.AST tmp257_AST = null;
					tmp257_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp257_AST);
					match(LEDGER);
					antlr.collections.AST tmp258_AST = null;
					tmp258_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp258_AST);
					match(CONFIGURATION);
					grantPermission_AST = currentAST.root;
				}
				else
				{
					// Reached for any token after ALTER that is not a listed object word, a
					// terminator, or LEDGER in one of its two forms.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				break;
			}
			break;
		}
		// AUTHENTICATE is either alone before a terminator or followed by SERVER. Any other next
		// token raises NoViableAltException.
		case AUTHENTICATE:
		{
			antlr.collections.AST tmp259_AST = null;
			tmp259_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp259_AST);
			match(AUTHENTICATE);
			switch ( LA(1) )
			{
			case SERVER:
			{
				antlr.collections.AST tmp260_AST = null;
				tmp260_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp260_AST);
				match(SERVER);
				grantPermission_AST = currentAST.root;
				break;
			}
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		// BACKUP may be alone, followed by DATABASE, or followed by one of LOG, TRAN or
		// TRANSACTION. Each suffix is a single word that ends the name.
		case BACKUP:
		{
			antlr.collections.AST tmp261_AST = null;
			tmp261_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp261_AST);
			match(BACKUP);
			switch ( LA(1) )
			{
			case DATABASE:
			{
				antlr.collections.AST tmp262_AST = null;
				tmp262_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp262_AST);
				match(DATABASE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case LOG:
			case TRAN:
			case TRANSACTION:
			{
				// Picks among the three words admitted by the case group above. Each one is
				// appended and ends the name.
				switch ( LA(1) )
				{
				case LOG:
				{
					antlr.collections.AST tmp263_AST = null;
					tmp263_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp263_AST);
					match(LOG);
					grantPermission_AST = currentAST.root;
					break;
				}
				case TRAN:
				{
					antlr.collections.AST tmp264_AST = null;
					tmp264_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp264_AST);
					match(TRAN);
					grantPermission_AST = currentAST.root;
					break;
				}
				case TRANSACTION:
				{
					antlr.collections.AST tmp265_AST = null;
					tmp265_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp265_AST);
					match(TRANSACTION);
					grantPermission_AST = currentAST.root;
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				break;
			}
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		// BEGIN must be followed by TRAN or TRANSACTION. There is no terminator case, so BEGIN on
		// its own raises NoViableAltException.
		case BEGIN:
		{
			antlr.collections.AST tmp266_AST = null;
			tmp266_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp266_AST);
			match(BEGIN);
			switch ( LA(1) )
			{
			case TRAN:
			{
				antlr.collections.AST tmp267_AST = null;
				tmp267_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp267_AST);
				match(TRAN);
				break;
			}
			case TRANSACTION:
			{
				antlr.collections.AST tmp268_AST = null;
				tmp268_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp268_AST);
				match(TRANSACTION);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			// Set once after the inner switch because both inner cases end the name the same way.
			// The inner cases only break.
			grantPermission_AST = currentAST.root;
			break;
		}
		// CHECKPOINT is a one-word name. Like the other single-keyword cases, it consumes one
		// token and leaves the next for the caller.
		case CHECKPOINT:
		{
			antlr.collections.AST tmp269_AST = null;
			tmp269_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp269_AST);
			match(CHECKPOINT);
			grantPermission_AST = currentAST.root;
			break;
		}
		// COMMIT follows the same pattern as BEGIN: TRAN or TRANSACTION is required, and the root
		// is captured once after the choice.
		case COMMIT:
		{
			antlr.collections.AST tmp270_AST = null;
			tmp270_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp270_AST);
			match(COMMIT);
			switch ( LA(1) )
			{
			case TRAN:
			{
				antlr.collections.AST tmp271_AST = null;
				tmp271_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp271_AST);
				match(TRAN);
				break;
			}
			case TRANSACTION:
			{
				antlr.collections.AST tmp272_AST = null;
				tmp272_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp272_AST);
				match(TRANSACTION);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			grantPermission_AST = currentAST.root;
			break;
		}
		// CONNECT may be alone or followed by REPLICATION, SQL, or ANY DATABASE. With ANY,
		// DATABASE is required and checked only by match.
		case CONNECT:
		{
			antlr.collections.AST tmp273_AST = null;
			tmp273_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp273_AST);
			match(CONNECT);
			switch ( LA(1) )
			{
			case REPLICATION:
			{
				antlr.collections.AST tmp274_AST = null;
				tmp274_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp274_AST);
				match(REPLICATION);
				grantPermission_AST = currentAST.root;
				break;
			}
			case ANY:
			{
				antlr.collections.AST tmp275_AST = null;
				tmp275_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp275_AST);
				match(ANY);
				antlr.collections.AST tmp276_AST = null;
				tmp276_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp276_AST);
				match(DATABASE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case SQL:
			{
				antlr.collections.AST tmp277_AST = null;
				tmp277_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp277_AST);
				match(SQL);
				grantPermission_AST = currentAST.root;
				break;
			}
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		// CONTROL may be alone or followed by SERVER. The next token must be one of those or a
		// terminator.
		case CONTROL:
		{
			antlr.collections.AST tmp278_AST = null;
			tmp278_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp278_AST);
			match(CONTROL);
			switch ( LA(1) )
			{
			case SERVER:
			{
				antlr.collections.AST tmp279_AST = null;
				tmp279_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp279_AST);
				match(SERVER);
				grantPermission_AST = currentAST.root;
				break;
			}
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		// CREATE always needs an object word. There is no terminator case in this switch, so
		// CREATE followed directly by ON fails.
		case CREATE:
		{
			antlr.collections.AST tmp280_AST = null;
			tmp280_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp280_AST);
			match(CREATE);
			switch ( LA(1) )
			{
			case ANY:
			{
				antlr.collections.AST tmp281_AST = null;
				tmp281_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp281_AST);
				match(ANY);
				// After CREATE ANY, DATABASE alone is taken when its successor is in
				// tokenSet_146_. Otherwise EVENT SESSION is tried, then DATABASE EVENT SESSION.
				// For CREATE ANY EVENT SESSION the first test fails because LA(1) is EVENT, the
				// second passes, and four nodes result.
				if ((LA(1)==DATABASE) && (tokenSet_146_.member(LA(2))))
				{
					antlr.collections.AST tmp282_AST = null;
					tmp282_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp282_AST);
					match(DATABASE);
					grantPermission_AST = currentAST.root;
				}
				else if (LA(1)==EVENT)
				{
					antlr.collections.AST tmp283_AST = null;
					tmp283_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp283_AST);
					match(EVENT);
					antlr.collections.AST tmp284_AST = null;
					tmp284_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp284_AST);
					match(SESSION);
					grantPermission_AST = currentAST.root;
				}
				else if ((LA(1)==DATABASE) && (LA(2)==EVENT))
				{
					antlr.collections.AST tmp285_AST = null;
					tmp285_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp285_AST);
					match(DATABASE);
					antlr.collections.AST tmp286_AST = null;
					tmp286_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp286_AST);
					match(EVENT);
					antlr.collections.AST tmp287_AST = null;
					tmp287_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp287_AST);
					match(SESSION);
					grantPermission_AST = currentAST.root;
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				break;
			}
			// CREATE DATABASE may end before a terminator or continue with DDL EVENT NOTIFICATION.
			// No other continuation is accepted.
			case DATABASE:
			{
				antlr.collections.AST tmp288_AST = null;
				tmp288_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp288_AST);
				match(DATABASE);
				switch ( LA(1) )
				{
				case COMMA:
				case LPAREN:
				case ON:
				case TO:
				case FROM:
				{
					grantPermission_AST = currentAST.root;
					break;
				}
				case DDL:
				{
					antlr.collections.AST tmp289_AST = null;
					tmp289_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp289_AST);
					match(DDL);
					// EVENT and NOTIFICATION were not looked at beforehand, so a wrong word at
					// either position fails inside match.
					antlr.collections.AST tmp290_AST = null;
					tmp290_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp290_AST);
					match(EVENT);
					antlr.collections.AST tmp291_AST = null;
					tmp291_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp291_AST);
					match(NOTIFICATION);
					grantPermission_AST = currentAST.root;
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				break;
			}
			case DEFAULT:
			{
				antlr.collections.AST tmp292_AST = null;
				tmp292_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp292_AST);
				match(DEFAULT);
				grantPermission_AST = currentAST.root;
				break;
			}
			case FUNCTION:
			{
				antlr.collections.AST tmp293_AST = null;
				tmp293_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp293_AST);
				match(FUNCTION);
				grantPermission_AST = currentAST.root;
				break;
			}
			case INDEX:
			{
				antlr.collections.AST tmp294_AST = null;
				tmp294_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp294_AST);
				match(INDEX);
				grantPermission_AST = currentAST.root;
				break;
			}
			case PROCEDURE:
			{
				antlr.collections.AST tmp295_AST = null;
				tmp295_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp295_AST);
				match(PROCEDURE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case RULE:
			{
				antlr.collections.AST tmp296_AST = null;
				tmp296_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp296_AST);
				match(RULE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case SCHEMA:
			{
				antlr.collections.AST tmp297_AST = null;
				tmp297_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp297_AST);
				match(SCHEMA);
				grantPermission_AST = currentAST.root;
				break;
			}
			case TABLE:
			{
				antlr.collections.AST tmp298_AST = null;
				tmp298_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp298_AST);
				match(TABLE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case TRIGGER:
			{
				antlr.collections.AST tmp299_AST = null;
				tmp299_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp299_AST);
				match(TRIGGER);
				grantPermission_AST = currentAST.root;
				break;
			}
			case VIEW:
			{
				antlr.collections.AST tmp300_AST = null;
				tmp300_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp300_AST);
				match(VIEW);
				grantPermission_AST = currentAST.root;
				break;
			}
			case SYNONYM:
			{
				antlr.collections.AST tmp301_AST = null;
				tmp301_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp301_AST);
				match(SYNONYM);
				grantPermission_AST = currentAST.root;
				break;
			}
			// CREATE DDL EVENT NOTIFICATION is also accepted without DATABASE. The three words are
			// matched in a fixed order.
			case DDL:
			{
				antlr.collections.AST tmp302_AST = null;
				tmp302_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp302_AST);
				match(DDL);
				antlr.collections.AST tmp303_AST = null;
				tmp303_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp303_AST);
				match(EVENT);
				antlr.collections.AST tmp304_AST = null;
				tmp304_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp304_AST);
				match(NOTIFICATION);
				grantPermission_AST = currentAST.root;
				break;
			}
			case TRACE:
			{
				antlr.collections.AST tmp305_AST = null;
				tmp305_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp305_AST);
				match(TRACE);
				antlr.collections.AST tmp306_AST = null;
				tmp306_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp306_AST);
				match(EVENT);
				antlr.collections.AST tmp307_AST = null;
				tmp307_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp307_AST);
				match(NOTIFICATION);
				grantPermission_AST = currentAST.root;
				break;
			}
			case MESSAGE:
			{
				antlr.collections.AST tmp308_AST = null;
				tmp308_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp308_AST);
				match(MESSAGE);
				antlr.collections.AST tmp309_AST = null;
				tmp309_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp309_AST);
				match(TYPE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case CONTRACT:
			{
				antlr.collections.AST tmp310_AST = null;
				tmp310_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp310_AST);
				match(CONTRACT);
				grantPermission_AST = currentAST.root;
				break;
			}
			case QUEUE:
			{
				antlr.collections.AST tmp311_AST = null;
				tmp311_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp311_AST);
				match(QUEUE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case SERVICE:
			{
				antlr.collections.AST tmp312_AST = null;
				tmp312_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp312_AST);
				match(SERVICE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case ROUTE:
			{
				antlr.collections.AST tmp313_AST = null;
				tmp313_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp313_AST);
				match(ROUTE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case CERTIFICATE:
			{
				antlr.collections.AST tmp314_AST = null;
				tmp314_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp314_AST);
				match(CERTIFICATE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case REMOTE:
			{
				antlr.collections.AST tmp315_AST = null;
				tmp315_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp315_AST);
				match(REMOTE);
				antlr.collections.AST tmp316_AST = null;
				tmp316_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp316_AST);
				match(SERVICE);
				antlr.collections.AST tmp317_AST = null;
				tmp317_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp317_AST);
				match(BINDING);
				grantPermission_AST = currentAST.root;
				break;
			}
			case ASSEMBLY:
			{
				antlr.collections.AST tmp318_AST = null;
				tmp318_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp318_AST);
				match(ASSEMBLY);
				grantPermission_AST = currentAST.root;
				break;
			}
			// XML SCHEMA COLLECTION is three fixed words. SCHEMA on its own after CREATE is a
			// separate case earlier in this switch.
			case XML:
			{
				antlr.collections.AST tmp319_AST = null;
				tmp319_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp319_AST);
				match(XML);
				antlr.collections.AST tmp320_AST = null;
				tmp320_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp320_AST);
				match(SCHEMA);
				antlr.collections.AST tmp321_AST = null;
				tmp321_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp321_AST);
				match(COLLECTION);
				grantPermission_AST = currentAST.root;
				break;
			}
			case ENDPOINT:
			{
				antlr.collections.AST tmp322_AST = null;
				tmp322_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp322_AST);
				match(ENDPOINT);
				grantPermission_AST = currentAST.root;
				break;
			}
			case ASYMMETRIC:
			{
				antlr.collections.AST tmp323_AST = null;
				tmp323_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp323_AST);
				match(ASYMMETRIC);
				antlr.collections.AST tmp324_AST = null;
				tmp324_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp324_AST);
				match(KEY);
				grantPermission_AST = currentAST.root;
				break;
			}
			case SYMMETRIC:
			{
				antlr.collections.AST tmp325_AST = null;
				tmp325_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp325_AST);
				match(SYMMETRIC);
				antlr.collections.AST tmp326_AST = null;
				tmp326_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp326_AST);
				match(KEY);
				grantPermission_AST = currentAST.root;
				break;
			}
			case ROLE:
			{
				antlr.collections.AST tmp327_AST = null;
				tmp327_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp327_AST);
				match(ROLE);
				grantPermission_AST = currentAST.root;
				break;
			}
			// CREATE SERVER requires ROLE, unlike ALTER SERVER, which requires STATE.
			case SERVER:
			{
				antlr.collections.AST tmp328_AST = null;
				tmp328_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp328_AST);
				match(SERVER);
				antlr.collections.AST tmp329_AST = null;
				tmp329_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp329_AST);
				match(ROLE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case TYPE:
			{
				antlr.collections.AST tmp330_AST = null;
				tmp330_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp330_AST);
				match(TYPE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case AGGREGATE:
			{
				antlr.collections.AST tmp331_AST = null;
				tmp331_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp331_AST);
				match(AGGREGATE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case FULLTEXT:
			{
				antlr.collections.AST tmp332_AST = null;
				tmp332_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp332_AST);
				match(FULLTEXT);
				antlr.collections.AST tmp333_AST = null;
				tmp333_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp333_AST);
				match(CATALOG);
				grantPermission_AST = currentAST.root;
				break;
			}
			case SEQUENCE:
			{
				antlr.collections.AST tmp334_AST = null;
				tmp334_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp334_AST);
				match(SEQUENCE);
				grantPermission_AST = currentAST.root;
				break;
			}
			case AVAILABILITY:
			{
				antlr.collections.AST tmp335_AST = null;
				tmp335_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp335_AST);
				match(AVAILABILITY);
				antlr.collections.AST tmp336_AST = null;
				tmp336_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp336_AST);
				match(GROUP);
				grantPermission_AST = currentAST.root;
				break;
			}
			case LOGIN:
			{
				antlr.collections.AST tmp337_AST = null;
				tmp337_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp337_AST);
				match(LOGIN);
				grantPermission_AST = currentAST.root;
				break;
			}
			case USER:
			{
				antlr.collections.AST tmp338_AST = null;
				tmp338_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp338_AST);
				match(USER);
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
				// Only three EXTERNAL forms are accepted after CREATE: LANGUAGE, JOB and LIBRARY.
				// CREATE EXTERNAL DATA or CREATE EXTERNAL STREAM falls to the error below.
				if ((LA(1)==EXTERNAL) && (LA(2)==LANGUAGE))
				{
					antlr.collections.AST tmp339_AST = null;
					tmp339_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp339_AST);
					match(EXTERNAL);
					antlr.collections.AST tmp340_AST = null;
					tmp340_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp340_AST);
					match(LANGUAGE);
					grantPermission_AST = currentAST.root;
				}
				else if ((LA(1)==EXTERNAL) && (LA(2)==JOB))
				{
					antlr.collections.AST tmp341_AST = null;
					tmp341_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp341_AST);
					match(EXTERNAL);
					antlr.collections.AST tmp342_AST = null;
					tmp342_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp342_AST);
					match(JOB);
					grantPermission_AST = currentAST.root;
				}
				else if ((LA(1)==EXTERNAL) && (LA(2)==LIBRARY))
				{
					antlr.collections.AST tmp343_AST = null;
					tmp343_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp343_AST);
					match(EXTERNAL);
					antlr.collections.AST tmp344_AST = null;
					tmp344_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp344_AST);
					match(LIBRARY);
					grantPermission_AST = currentAST.root;
				}
				else
				{
					// Reached for any token after CREATE that is not a listed object word or one
					// of the three EXTERNAL pairs.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				break;
			}
			break;
		}
		// DBCC is a single-keyword name, as are DELETE, DENY and the other one-word cases below.
		// None of them inspects the following token.
		case DBCC:
		{
			antlr.collections.AST tmp345_AST = null;
			tmp345_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp345_AST);
			match(DBCC);
			grantPermission_AST = currentAST.root;
			break;
		}
		case DELETE:
		{
			antlr.collections.AST tmp346_AST = null;
			tmp346_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp346_AST);
			match(DELETE);
			grantPermission_AST = currentAST.root;
			break;
		}
		case DENY:
		{
			antlr.collections.AST tmp347_AST = null;
			tmp347_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp347_AST);
			match(DENY);
			grantPermission_AST = currentAST.root;
			break;
		}
		// DROP may be alone or followed by ANY DATABASE EVENT SESSION or ANY EVENT SESSION. No
		// other continuation is accepted.
		case DROP:
		{
			antlr.collections.AST tmp348_AST = null;
			tmp348_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp348_AST);
			match(DROP);
			switch ( LA(1) )
			{
			case ANY:
			{
				antlr.collections.AST tmp349_AST = null;
				tmp349_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp349_AST);
				match(ANY);
				// After DROP ANY only DATABASE or EVENT is valid. The remaining words of each form
				// are checked by match.
				switch ( LA(1) )
				{
				case DATABASE:
				{
					antlr.collections.AST tmp350_AST = null;
					tmp350_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp350_AST);
					match(DATABASE);
					antlr.collections.AST tmp351_AST = null;
					tmp351_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp351_AST);
					match(EVENT);
					antlr.collections.AST tmp352_AST = null;
					tmp352_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp352_AST);
					match(SESSION);
					grantPermission_AST = currentAST.root;
					break;
				}
				case EVENT:
				{
					antlr.collections.AST tmp353_AST = null;
					tmp353_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp353_AST);
					match(EVENT);
					antlr.collections.AST tmp354_AST = null;
					tmp354_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp354_AST);
					match(SESSION);
					grantPermission_AST = currentAST.root;
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				break;
			}
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		// DUMP requires DATABASE or one of LOG, TRAN or TRANSACTION, and has no terminator case.
		// For example, DUMP TRAN gives two nodes, while DUMP alone raises NoViableAltException.
		case DUMP:
		{
			antlr.collections.AST tmp355_AST = null;
			tmp355_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp355_AST);
			match(DUMP);
			switch ( LA(1) )
			{
			case DATABASE:
			{
				antlr.collections.AST tmp356_AST = null;
				tmp356_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp356_AST);
				match(DATABASE);
				break;
			}
			case LOG:
			case TRAN:
			case TRANSACTION:
			{
				switch ( LA(1) )
				{
				case LOG:
				{
					antlr.collections.AST tmp357_AST = null;
					tmp357_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp357_AST);
					match(LOG);
					break;
				}
				case TRAN:
				{
					antlr.collections.AST tmp358_AST = null;
					tmp358_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp358_AST);
					match(TRAN);
					break;
				}
				case TRANSACTION:
				{
					antlr.collections.AST tmp359_AST = null;
					tmp359_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp359_AST);
					match(TRANSACTION);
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
			// Set once after the nested switches because every inner case only breaks.
			grantPermission_AST = currentAST.root;
			break;
		}
		// ENABLE must be followed by LEDGER. The second word is checked only by match.
		case ENABLE:
		{
			antlr.collections.AST tmp360_AST = null;
			tmp360_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp360_AST);
			match(ENABLE);
			antlr.collections.AST tmp361_AST = null;
			tmp361_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp361_AST);
			match(LEDGER);
			grantPermission_AST = currentAST.root;
			break;
		}
		// EXEC and EXECUTE are separate tokens. EXEC always ends after one word, while EXECUTE can
		// take further keywords.
		case EXEC:
		{
			antlr.collections.AST tmp362_AST = null;
			tmp362_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp362_AST);
			match(EXEC);
			grantPermission_AST = currentAST.root;
			break;
		}
		case EXECUTE:
		{
			antlr.collections.AST tmp363_AST = null;
			tmp363_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp363_AST);
			match(EXECUTE);
			switch ( LA(1) )
			{
			// ANY is optional before EXTERNAL. Both tokens enter this group; the inner switch
			// consumes ANY when present, and EXTERNAL is then matched for both paths.
			case EXTERNAL:
			case ANY:
			{
				switch ( LA(1) )
				{
				case ANY:
				{
					antlr.collections.AST tmp364_AST = null;
					tmp364_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp364_AST);
					match(ANY);
					break;
				}
				case EXTERNAL:
				{
					// EXTERNAL is left unconsumed here so that the match after the switch takes it
					// for both paths.
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				// For EXECUTE ANY EXTERNAL ENDPOINT the tree is EXECUTE, ANY, EXTERNAL, ENDPOINT.
				// For EXECUTE EXTERNAL SCRIPT, ANY is skipped and three nodes result.
				antlr.collections.AST tmp365_AST = null;
				tmp365_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp365_AST);
				match(EXTERNAL);
				// After EXTERNAL, either ENDPOINT or SCRIPT is required. There is no terminator
				// case.
				switch ( LA(1) )
				{
				case ENDPOINT:
				{
					antlr.collections.AST tmp366_AST = null;
					tmp366_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp366_AST);
					match(ENDPOINT);
					grantPermission_AST = currentAST.root;
					break;
				}
				case SCRIPT:
				{
					antlr.collections.AST tmp367_AST = null;
					tmp367_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp367_AST);
					match(SCRIPT);
					grantPermission_AST = currentAST.root;
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				break;
			}
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		// A leading EXTERNAL requires ACCESS ASSEMBLY. This path is separate from the EXTERNAL
		// forms reached after ALTER ANY, CREATE and EXECUTE.
		case EXTERNAL:
		{
			antlr.collections.AST tmp368_AST = null;
			tmp368_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp368_AST);
			match(EXTERNAL);
			antlr.collections.AST tmp369_AST = null;
			tmp369_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp369_AST);
			match(ACCESS);
			antlr.collections.AST tmp370_AST = null;
			tmp370_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp370_AST);
			match(ASSEMBLY);
			grantPermission_AST = currentAST.root;
			break;
		}
		case GRANT:
		{
			antlr.collections.AST tmp371_AST = null;
			tmp371_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp371_AST);
			match(GRANT);
			grantPermission_AST = currentAST.root;
			break;
		}
		case IMPERSONATE:
		{
			antlr.collections.AST tmp372_AST = null;
			tmp372_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp372_AST);
			match(IMPERSONATE);
			// IMPERSONATE may be alone or followed by ANY LOGIN. LOGIN is checked only by match.
			switch ( LA(1) )
			{
			case ANY:
			{
				antlr.collections.AST tmp373_AST = null;
				tmp373_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp373_AST);
				match(ANY);
				antlr.collections.AST tmp374_AST = null;
				tmp374_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp374_AST);
				match(LOGIN);
				grantPermission_AST = currentAST.root;
				break;
			}
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		case INSERT:
		{
			antlr.collections.AST tmp375_AST = null;
			tmp375_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp375_AST);
			match(INSERT);
			grantPermission_AST = currentAST.root;
			break;
		}
		// KILL requires DATABASE CONNECTION. Both later words are checked only by their match
		// calls.
		case KILL:
		{
			antlr.collections.AST tmp376_AST = null;
			tmp376_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp376_AST);
			match(KILL);
			antlr.collections.AST tmp377_AST = null;
			tmp377_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp377_AST);
			match(DATABASE);
			antlr.collections.AST tmp378_AST = null;
			tmp378_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp378_AST);
			match(CONNECTION);
			grantPermission_AST = currentAST.root;
			break;
		}
		// A leading OWNERSHIP must be followed by CHAINING. OWNERSHIP also appears as the second
		// word of TAKE OWNERSHIP below.
		case OWNERSHIP:
		{
			antlr.collections.AST tmp379_AST = null;
			tmp379_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp379_AST);
			match(OWNERSHIP);
			antlr.collections.AST tmp380_AST = null;
			tmp380_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp380_AST);
			match(CHAINING);
			grantPermission_AST = currentAST.root;
			break;
		}
		case PRINT:
		{
			antlr.collections.AST tmp381_AST = null;
			tmp381_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp381_AST);
			match(PRINT);
			grantPermission_AST = currentAST.root;
			break;
		}
		case RAISERROR:
		{
			antlr.collections.AST tmp382_AST = null;
			tmp382_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp382_AST);
			match(RAISERROR);
			grantPermission_AST = currentAST.root;
			break;
		}
		case READTEXT:
		{
			antlr.collections.AST tmp383_AST = null;
			tmp383_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp383_AST);
			match(READTEXT);
			grantPermission_AST = currentAST.root;
			break;
		}
		case RECEIVE:
		{
			antlr.collections.AST tmp384_AST = null;
			tmp384_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp384_AST);
			match(RECEIVE);
			grantPermission_AST = currentAST.root;
			break;
		}
		case REFERENCES:
		{
			antlr.collections.AST tmp385_AST = null;
			tmp385_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp385_AST);
			match(REFERENCES);
			grantPermission_AST = currentAST.root;
			break;
		}
		case RESTORE:
		{
			antlr.collections.AST tmp386_AST = null;
			tmp386_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp386_AST);
			match(RESTORE);
			grantPermission_AST = currentAST.root;
			break;
		}
		case REVOKE:
		{
			antlr.collections.AST tmp387_AST = null;
			tmp387_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp387_AST);
			match(REVOKE);
			grantPermission_AST = currentAST.root;
			break;
		}
		// ROLLBACK requires TRAN or TRANSACTION, like BEGIN and COMMIT, with the root captured
		// once after the choice.
		case ROLLBACK:
		{
			antlr.collections.AST tmp388_AST = null;
			tmp388_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp388_AST);
			match(ROLLBACK);
			switch ( LA(1) )
			{
			case TRAN:
			{
				antlr.collections.AST tmp389_AST = null;
				tmp389_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp389_AST);
				match(TRAN);
				break;
			}
			case TRANSACTION:
			{
				antlr.collections.AST tmp390_AST = null;
				tmp390_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp390_AST);
				match(TRANSACTION);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			grantPermission_AST = currentAST.root;
			break;
		}
		// SAVE follows the same required TRAN or TRANSACTION pattern.
		case SAVE:
		{
			antlr.collections.AST tmp391_AST = null;
			tmp391_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp391_AST);
			match(SAVE);
			switch ( LA(1) )
			{
			case TRAN:
			{
				antlr.collections.AST tmp392_AST = null;
				tmp392_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp392_AST);
				match(TRAN);
				break;
			}
			case TRANSACTION:
			{
				antlr.collections.AST tmp393_AST = null;
				tmp393_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp393_AST);
				match(TRANSACTION);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			grantPermission_AST = currentAST.root;
			break;
		}
		case SELECT:
		{
			antlr.collections.AST tmp394_AST = null;
			tmp394_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp394_AST);
			match(SELECT);
			// SELECT may be alone or followed by ALL USER SECURABLES. Once ALL is seen, the other
			// two words are required.
			switch ( LA(1) )
			{
			case ALL:
			{
				antlr.collections.AST tmp395_AST = null;
				tmp395_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp395_AST);
				match(ALL);
				antlr.collections.AST tmp396_AST = null;
				tmp396_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp396_AST);
				match(USER);
				antlr.collections.AST tmp397_AST = null;
				tmp397_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp397_AST);
				match(SECURABLES);
				grantPermission_AST = currentAST.root;
				break;
			}
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		case SEND:
		{
			antlr.collections.AST tmp398_AST = null;
			tmp398_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp398_AST);
			match(SEND);
			grantPermission_AST = currentAST.root;
			break;
		}
		case SET:
		{
			antlr.collections.AST tmp399_AST = null;
			tmp399_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp399_AST);
			match(SET);
			grantPermission_AST = currentAST.root;
			break;
		}
		case SHOWPLAN:
		{
			antlr.collections.AST tmp400_AST = null;
			tmp400_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp400_AST);
			match(SHOWPLAN);
			grantPermission_AST = currentAST.root;
			break;
		}
		case SHUTDOWN:
		{
			antlr.collections.AST tmp401_AST = null;
			tmp401_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp401_AST);
			match(SHUTDOWN);
			grantPermission_AST = currentAST.root;
			break;
		}
		// SUBSCRIBE requires QUERY NOTIFICATIONS, which gives three nodes.
		case SUBSCRIBE:
		{
			antlr.collections.AST tmp402_AST = null;
			tmp402_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp402_AST);
			match(SUBSCRIBE);
			antlr.collections.AST tmp403_AST = null;
			tmp403_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp403_AST);
			match(QUERY);
			antlr.collections.AST tmp404_AST = null;
			tmp404_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp404_AST);
			match(NOTIFICATIONS);
			grantPermission_AST = currentAST.root;
			break;
		}
		case TAKE:
		{
			antlr.collections.AST tmp405_AST = null;
			tmp405_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp405_AST);
			match(TAKE);
			antlr.collections.AST tmp406_AST = null;
			tmp406_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp406_AST);
			match(OWNERSHIP);
			grantPermission_AST = currentAST.root;
			break;
		}
		case TRUNCATE:
		{
			antlr.collections.AST tmp407_AST = null;
			tmp407_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp407_AST);
			match(TRUNCATE);
			antlr.collections.AST tmp408_AST = null;
			tmp408_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp408_AST);
			match(TABLE);
			grantPermission_AST = currentAST.root;
			break;
		}
		// UNSAFE must be followed by ASSEMBLY.
		case UNSAFE:
		{
			antlr.collections.AST tmp409_AST = null;
			tmp409_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp409_AST);
			match(UNSAFE);
			antlr.collections.AST tmp410_AST = null;
			tmp410_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp410_AST);
			match(ASSEMBLY);
			grantPermission_AST = currentAST.root;
			break;
		}
		case UNMASK:
		{
			antlr.collections.AST tmp411_AST = null;
			tmp411_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp411_AST);
			match(UNMASK);
			grantPermission_AST = currentAST.root;
			break;
		}
		case UPDATE:
		{
			antlr.collections.AST tmp412_AST = null;
			tmp412_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp412_AST);
			match(UPDATE);
			// UPDATE may be alone or followed by STATISTICS. UPDATETEXT is a different token with
			// its own case below.
			switch ( LA(1) )
			{
			case STATISTICS:
			{
				antlr.collections.AST tmp413_AST = null;
				tmp413_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp413_AST);
				match(STATISTICS);
				grantPermission_AST = currentAST.root;
				break;
			}
			case COMMA:
			case LPAREN:
			case ON:
			case TO:
			case FROM:
			{
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		case UPDATETEXT:
		{
			antlr.collections.AST tmp414_AST = null;
			tmp414_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp414_AST);
			match(UPDATETEXT);
			grantPermission_AST = currentAST.root;
			break;
		}
		// VIEW always needs a qualifier. There is no terminator case in this switch, so VIEW on
		// its own fails.
		case VIEW:
		{
			antlr.collections.AST tmp415_AST = null;
			tmp415_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp415_AST);
			match(VIEW);
			switch ( LA(1) )
			{
			case ANY:
			{
				antlr.collections.AST tmp416_AST = null;
				tmp416_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp416_AST);
				match(ANY);
				// After VIEW ANY, the accepted forms are DATABASE, DEFINITION, SENSITIVITY
				// CLASSIFICATION, ERROR LOG, SECURITY DEFINITION, CRYPTOGRAPHICALLY SECURED
				// DEFINITION, PERFORMANCE DEFINITION, or one of the two COLUMN forms below.
				switch ( LA(1) )
				{
				case DATABASE:
				{
					antlr.collections.AST tmp417_AST = null;
					tmp417_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp417_AST);
					match(DATABASE);
					break;
				}
				case DEFINITION:
				{
					antlr.collections.AST tmp418_AST = null;
					tmp418_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp418_AST);
					match(DEFINITION);
					break;
				}
				case SENSITIVITY:
				{
					antlr.collections.AST tmp419_AST = null;
					tmp419_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp419_AST);
					match(SENSITIVITY);
					antlr.collections.AST tmp420_AST = null;
					tmp420_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp420_AST);
					match(CLASSIFICATION);
					break;
				}
				case ERROR:
				{
					antlr.collections.AST tmp421_AST = null;
					tmp421_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp421_AST);
					match(ERROR);
					antlr.collections.AST tmp422_AST = null;
					tmp422_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp422_AST);
					match(LOG);
					break;
				}
				case SECURITY:
				{
					antlr.collections.AST tmp423_AST = null;
					tmp423_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp423_AST);
					match(SECURITY);
					antlr.collections.AST tmp424_AST = null;
					tmp424_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp424_AST);
					match(DEFINITION);
					break;
				}
				case CRYPTOGRAPHICALLY:
				{
					antlr.collections.AST tmp425_AST = null;
					tmp425_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp425_AST);
					match(CRYPTOGRAPHICALLY);
					antlr.collections.AST tmp426_AST = null;
					tmp426_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp426_AST);
					match(SECURED);
					antlr.collections.AST tmp427_AST = null;
					tmp427_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp427_AST);
					match(DEFINITION);
					break;
				}
				case PERFORMANCE:
				{
					antlr.collections.AST tmp428_AST = null;
					tmp428_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp428_AST);
					match(PERFORMANCE);
					antlr.collections.AST tmp429_AST = null;
					tmp429_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp429_AST);
					match(DEFINITION);
					break;
				}
				default:
					// COLUMN begins two names that differ at the second token, and both end with
					// KEY DEFINITION. VIEW ANY COLUMN ENCRYPTION KEY DEFINITION gives six nodes.
					if ((LA(1)==COLUMN) && (LA(2)==ENCRYPTION))
					{
						antlr.collections.AST tmp430_AST = null;
						tmp430_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp430_AST);
						match(COLUMN);
						antlr.collections.AST tmp431_AST = null;
						tmp431_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp431_AST);
						match(ENCRYPTION);
						antlr.collections.AST tmp432_AST = null;
						tmp432_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp432_AST);
						match(KEY);
						antlr.collections.AST tmp433_AST = null;
						tmp433_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp433_AST);
						match(DEFINITION);
					}
					else if ((LA(1)==COLUMN) && (LA(2)==MASTER))
					{
						antlr.collections.AST tmp434_AST = null;
						tmp434_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp434_AST);
						match(COLUMN);
						antlr.collections.AST tmp435_AST = null;
						tmp435_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp435_AST);
						match(MASTER);
						antlr.collections.AST tmp436_AST = null;
						tmp436_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp436_AST);
						match(KEY);
						antlr.collections.AST tmp437_AST = null;
						tmp437_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp437_AST);
						match(DEFINITION);
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					break;
				}
				// Every VIEW ANY inner case only breaks, so the root is captured once here for all
				// of them.
				grantPermission_AST = currentAST.root;
				break;
			}
			case DATABASE:
			{
				antlr.collections.AST tmp438_AST = null;
				tmp438_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp438_AST);
				match(DATABASE);
				// VIEW DATABASE requires STATE, PERFORMANCE STATE, SECURITY AUDIT or SECURITY
				// STATE. The two SECURITY forms are told apart by LA(2) in the default branch.
				switch ( LA(1) )
				{
				case STATE:
				{
					antlr.collections.AST tmp439_AST = null;
					tmp439_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp439_AST);
					match(STATE);
					break;
				}
				case PERFORMANCE:
				{
					antlr.collections.AST tmp440_AST = null;
					tmp440_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp440_AST);
					match(PERFORMANCE);
					antlr.collections.AST tmp441_AST = null;
					tmp441_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp441_AST);
					match(STATE);
					break;
				}
				default:
					// SECURITY starts two pairs, so LA(2) picks AUDIT or STATE. Anything else
					// after SECURITY fails below.
					if ((LA(1)==SECURITY) && (LA(2)==AUDIT))
					{
						antlr.collections.AST tmp442_AST = null;
						tmp442_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp442_AST);
						match(SECURITY);
						antlr.collections.AST tmp443_AST = null;
						tmp443_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp443_AST);
						match(AUDIT);
					}
					else if ((LA(1)==SECURITY) && (LA(2)==STATE))
					{
						antlr.collections.AST tmp444_AST = null;
						tmp444_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp444_AST);
						match(SECURITY);
						antlr.collections.AST tmp445_AST = null;
						tmp445_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp445_AST);
						match(STATE);
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					break;
				}
				grantPermission_AST = currentAST.root;
				break;
			}
			case DEFINITION:
			{
				antlr.collections.AST tmp446_AST = null;
				tmp446_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp446_AST);
				match(DEFINITION);
				grantPermission_AST = currentAST.root;
				break;
			}
			case SERVER:
			{
				antlr.collections.AST tmp447_AST = null;
				tmp447_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp447_AST);
				match(SERVER);
				// VIEW SERVER accepts the same four continuations as VIEW DATABASE. The blocks are
				// written out separately, so a change to one must be repeated in the other to keep
				// both in step.
				switch ( LA(1) )
				{
				case STATE:
				{
					antlr.collections.AST tmp448_AST = null;
					tmp448_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp448_AST);
					match(STATE);
					break;
				}
				case PERFORMANCE:
				{
					antlr.collections.AST tmp449_AST = null;
					tmp449_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp449_AST);
					match(PERFORMANCE);
					antlr.collections.AST tmp450_AST = null;
					tmp450_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp450_AST);
					match(STATE);
					break;
				}
				default:
					if ((LA(1)==SECURITY) && (LA(2)==AUDIT))
					{
						antlr.collections.AST tmp451_AST = null;
						tmp451_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp451_AST);
						match(SECURITY);
						antlr.collections.AST tmp452_AST = null;
						tmp452_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp452_AST);
						match(AUDIT);
					}
					else if ((LA(1)==SECURITY) && (LA(2)==STATE))
					{
						antlr.collections.AST tmp453_AST = null;
						tmp453_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp453_AST);
						match(SECURITY);
						antlr.collections.AST tmp454_AST = null;
						tmp454_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp454_AST);
						match(STATE);
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					break;
				}
				grantPermission_AST = currentAST.root;
				break;
			}
			// CHANGE must be followed by TRACKING.
			case CHANGE:
			{
				antlr.collections.AST tmp455_AST = null;
				tmp455_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp455_AST);
				match(CHANGE);
				antlr.collections.AST tmp456_AST = null;
				tmp456_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp456_AST);
				match(TRACKING);
				grantPermission_AST = currentAST.root;
				break;
			}
			case CRYPTOGRAPHICALLY:
			{
				antlr.collections.AST tmp457_AST = null;
				tmp457_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp457_AST);
				match(CRYPTOGRAPHICALLY);
				antlr.collections.AST tmp458_AST = null;
				tmp458_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp458_AST);
				match(SECURED);
				antlr.collections.AST tmp459_AST = null;
				tmp459_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp459_AST);
				match(DEFINITION);
				grantPermission_AST = currentAST.root;
				break;
			}
			case LEDGER:
			{
				antlr.collections.AST tmp460_AST = null;
				tmp460_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp460_AST);
				match(LEDGER);
				// VIEW LEDGER requires SESSION or CONTENT, with no terminator case.
				switch ( LA(1) )
				{
				case SESSION:
				{
					antlr.collections.AST tmp461_AST = null;
					tmp461_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp461_AST);
					match(SESSION);
					break;
				}
				case CONTENT:
				{
					antlr.collections.AST tmp462_AST = null;
					tmp462_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp462_AST);
					match(CONTENT);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				grantPermission_AST = currentAST.root;
				break;
			}
			case SECURITY:
			{
				antlr.collections.AST tmp463_AST = null;
				tmp463_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp463_AST);
				match(SECURITY);
				antlr.collections.AST tmp464_AST = null;
				tmp464_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp464_AST);
				match(DEFINITION);
				grantPermission_AST = currentAST.root;
				break;
			}
			case PERFORMANCE:
			{
				antlr.collections.AST tmp465_AST = null;
				tmp465_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp465_AST);
				match(PERFORMANCE);
				antlr.collections.AST tmp466_AST = null;
				tmp466_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp466_AST);
				match(DEFINITION);
				grantPermission_AST = currentAST.root;
				break;
			}
			default:
			{
				// Reached when VIEW is followed by any word not listed above, including a
				// terminator.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		case WRITETEXT:
		{
			antlr.collections.AST tmp467_AST = null;
			tmp467_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp467_AST);
			match(WRITETEXT);
			grantPermission_AST = currentAST.root;
			break;
		}
		default:
			// ADMINISTER has two forms that differ at the second token. For ADMINISTER DATABASE
			// BULK OPERATIONS, the BULK test fails, the DATABASE test passes, and four nodes are
			// appended.
			if ((LA(1)==ADMINISTER) && (LA(2)==BULK))
			{
				antlr.collections.AST tmp468_AST = null;
				tmp468_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp468_AST);
				match(ADMINISTER);
				antlr.collections.AST tmp469_AST = null;
				tmp469_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp469_AST);
				match(BULK);
				antlr.collections.AST tmp470_AST = null;
				tmp470_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp470_AST);
				match(OPERATIONS);
				grantPermission_AST = currentAST.root;
			}
			else if ((LA(1)==ADMINISTER) && (LA(2)==DATABASE))
			{
				antlr.collections.AST tmp471_AST = null;
				tmp471_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp471_AST);
				match(ADMINISTER);
				antlr.collections.AST tmp472_AST = null;
				tmp472_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp472_AST);
				match(DATABASE);
				antlr.collections.AST tmp473_AST = null;
				tmp473_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp473_AST);
				match(BULK);
				antlr.collections.AST tmp474_AST = null;
				tmp474_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp474_AST);
				match(OPERATIONS);
				grantPermission_AST = currentAST.root;
			}
			else
			{
				// Reached for any first token that starts no permission name, and for ADMINISTER
				// followed by something other than BULK or DATABASE.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			break;
		}
		// Hands the tree to the caller. This line is reached only when nothing was thrown, so
		// returnAST holds either the full keyword tree or the null set at the start.
		returnAST = grantPermission_AST;
	}
    }
}
