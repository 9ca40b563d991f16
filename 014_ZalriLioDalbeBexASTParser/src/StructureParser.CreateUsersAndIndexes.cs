/*
 * Parses the bodies of CREATE statements for users, roles, server roles, schemas, indexes, spatial
 * indexes and assemblies, as methods of the shared LL(k) parser. Each method starts at its object
 * keyword (or, for indexes, the leading modifier) and matches tokens in order. It keeps each
 * consumed token and its AST node in paired locals and calls sub-rules such as identifier,
 * objectName and keyword, whose trees it reads back from the shared returnAST field. Choices
 * between optional clauses use one or two tokens of lookahead (LA/LT) plus generated token sets,
 * and any other input throws NoViableAltException. When inputState.guessing is zero, each method
 * then assembles a flat sibling chain of labelled subtrees with astFactory.make and
 * NodeByCombiningTokens and leaves it in returnAST for the caller. Because every sub-rule call
 * overwrites returnAST, its result has to be copied right after the call.
 */
using antlr;
using antlr.collections;
using antlr.collections.impl;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Parses USER name, then an optional source (FOR or FROM followed by LOGIN, CERTIFICATE,
		/// ASYMMETRIC KEY or EXTERNAL PROVIDER, or else WITHOUT LOGIN), an optional WITH
		/// DEFAULT_SCHEMA = name, and an optional WITH ALLOW_ENCRYPTED_VALUE_MODIFICATIONS = ON or
		/// OFF.
		/// </summary>
		public void createUserStatement()
		{
			// returnAST is cleared on entry and gets the built tree only on the last line, so the
			// caller never sees a sub-rule's leftover tree as this statement's result.
			returnAST = null;
			ASTPair currentAST;
			currentAST = new ASTPair();
			AST createUserStatement_AST = null;
			AST userName_AST = null;
			IToken fX1 = null;
			AST fX1_AST = null;
			IToken lX1 = null;
			AST lX1_AST = null;
			IToken lX2 = null;
			AST lX2_AST = null;
			AST identifier_AST = null;
			IToken cERTIFICATE1 = null;
			AST cERTIFICATE1_AST = null;
			AST certificateName_AST = null;
			AST identifier_AST_in = null;
			IToken aSYMMETRIC_4 = null;
			AST aSYMMETRIC_4_AST = null;
			IToken kEY1 = null;
			AST kEY1_AST = null;
			AST identifier_AST_in2 = null;
			IToken eXTERNAL2 = null;
			AST eXTERNAL2_AST = null;
			IToken pROVIDER_5 = null;
			AST pROVIDER_5_AST = null;
			IToken wITHOUT_6 = null;
			AST wITHOUT_6_AST = null;
			IToken lOGIN_7 = null;
			AST lOGIN_7_AST = null;
			IToken wITH_8 = null;
			AST wITH_8_AST = null;
			IToken dEFAULT_SCHEMA1 = null;
			AST dEFAULT_SCHEMA1_AST = null;
			AST defaultSchemaName_AST = null;
			IToken wITH2 = null;
			AST wITH2_AST = null;
			IToken aLLOW_ENCRYPTED_VALUE_MODIFICATIONS1 = null;
			AST aLLOW_ENCRYPTED_VALUE_MODIFICATIONS1_AST = null;
			IToken oN_MO_3 = null;
			AST oN_MO_3_AST = null;

			// Holds the subtree for whichever source clause was matched, and stays null when no
			// source clause is present.
			AST declaredUserName = null;

			// The node is taken from LT(1) before match(USER), because match advances the input;
			// it later becomes the token behind the statement's header node.
			userName_AST = (AST)astFactory.create(LT(1));
			match(USER);
			identifier();
			// Sub-rule trees are kept only outside a syntactic predicate, because while guessing
			// the parser only tests whether input matches and builds nothing to keep.
			if (0 == inputState.guessing)
			{
				identifier_AST_in = returnAST;
			}
			// A source clause opens with FOR or FROM; the inner switches dispatch again on LA(1)
			// to consume that word and then the kind of source.
			if ((LA(1) == FOR || LA(1) == FROM))
			{
				switch (LA(1))
				{
					case 756:
					{
						{
							fX1 = LT(1);
							fX1_AST = (AST)astFactory.create(fX1);
							match(FOR);
						}
						break;
					}
					case 859:
					{
						{
							lX1 = LT(1);
							lX1_AST = (AST)astFactory.create(lX1);
							match(FROM);
						}
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
				// The token after FOR or FROM selects the source kind; any token other than the
				// four listed throws here.
				switch (LA(1))
				{
					case LOGIN:
					{
						{
							lX2 = LT(1);
							lX2_AST = (AST)astFactory.create(lX2);
							match(LOGIN);
							identifier();
							if (0 == inputState.guessing)
							{
								identifier_AST = returnAST;
							}
						}
						break;
					}
					case 808:
					{
						{
							cERTIFICATE1 = LT(1);
							cERTIFICATE1_AST = (AST)astFactory.create(cERTIFICATE1);
							match(CERTIFICATE);
							identifier();
							if (0 == inputState.guessing)
							{
								certificateName_AST = returnAST;
							}
						}
						break;
					}
					case 1008:
					{
						{
							aSYMMETRIC_4 = LT(1);
							aSYMMETRIC_4_AST = (AST)astFactory.create(aSYMMETRIC_4);
							match(ASYMMETRIC);
							// ASYMMETRIC must be followed directly by KEY, and both nodes are kept
							// so the combined node built below spans the two words.
							kEY1 = LT(1);
							kEY1_AST = (AST)astFactory.create(kEY1);
							match(KEY);
							identifier();
							if (0 == inputState.guessing)
							{
								identifier_AST_in2 = returnAST;
							}
						}
						break;
					}
					case 759:
					{
						{
							eXTERNAL2 = LT(1);
							eXTERNAL2_AST = (AST)astFactory.create(eXTERNAL2);
							match(EXTERNAL);
							pROVIDER_5 = LT(1);
							pROVIDER_5_AST = (AST)astFactory.create(pROVIDER_5);
							match(PROVIDER);
						}
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
			}
			else if ((LA(1) == WITHOUT) && (LA(2) == LOGIN))
			{
				{
					// WITHOUT counts as this clause only when LA(2) is LOGIN; the two-token check
					// keeps WITHOUT followed by anything else from being taken as a source.
					wITHOUT_6 = LT(1);
					wITHOUT_6_AST = (AST)astFactory.create(wITHOUT_6);
					match(WITHOUT);
					lOGIN_7 = LT(1);
					lOGIN_7_AST = (AST)astFactory.create(lOGIN_7);
					match(LOGIN);
				}
			}
			else if (!tokenSet_10_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
			{
				// With no source clause, the next two tokens must be in tokenSet_10_ and
				// tokenSet_12_ respectively, or the statement is rejected here.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			// Both WITH clauses start with the same token, so LA(2) decides which one is present.
			// Because this check runs first, DEFAULT_SCHEMA has to come before
			// ALLOW_ENCRYPTED_VALUE_MODIFICATIONS; input holding only the latter skips this block
			// and is matched at the next one.
			if ((LA(1) == WITH) && (LA(2) == DEFAULT_SCHEMA))
			{
				{
					wITH_8 = LT(1);
					wITH_8_AST = (AST)astFactory.create(wITH_8);
					match(WITH);
					dEFAULT_SCHEMA1 = LT(1);
					dEFAULT_SCHEMA1_AST = (AST)astFactory.create(dEFAULT_SCHEMA1);
					match(DEFAULT_SCHEMA);
					// The equals sign is consumed without keeping a node, so only the keyword
					// tokens and the schema name reach the tree.
					match(EQUALS);
					identifier();
					if (0 == inputState.guessing)
					{
						defaultSchemaName_AST = returnAST;
					}
				}
			}
			else if (!tokenSet_10_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			if ((LA(1) == WITH) && (LA(2) == ALLOW_ENCRYPTED_VALUE_MODIFICATIONS))
			{
				wITH2 = LT(1);
				wITH2_AST = (AST)astFactory.create(wITH2);
				match(WITH);
				aLLOW_ENCRYPTED_VALUE_MODIFICATIONS1 = LT(1);
				aLLOW_ENCRYPTED_VALUE_MODIFICATIONS1_AST = (AST)astFactory.create(aLLOW_ENCRYPTED_VALUE_MODIFICATIONS1);
				match(ALLOW_ENCRYPTED_VALUE_MODIFICATIONS);
				match(EQUALS);
				{
					// ON and OFF are both stored in the same pair of locals, so later code only
					// sees that one of them was matched.
					switch (LA(1))
					{
						case ON:
						{
							oN_MO_3 = LT(1);
							oN_MO_3_AST = (AST)astFactory.create(oN_MO_3);
							match(ON);
							break;
						}
						case OFF:
						{
							oN_MO_3 = LT(1);
							oN_MO_3_AST = (AST)astFactory.create(oN_MO_3);
							match(OFF);
							break;
						}
						default:
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
				}
			}
			else if (!tokenSet_10_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			if (0 == inputState.guessing)
			{
				// currentAST.root is read first and then replaced by the tree built below.
				createUserStatement_AST = currentAST.root;

				// Only one branch of the source switch or the WITHOUT block can have run, so at
				// most one of these token nodes is non-null and declaredUserName gets exactly that
				// clause. Each clause is labelled with its own node type; EXTERNAL PROVIDER and
				// WITHOUT LOGIN carry no name, so their combined node stands alone.
				if (lX2_AST != null)
					declaredUserName = astFactory.make((new antlr.collections.AST[] { (AST)NodeByCombiningTokens(FromLogin, lX2_AST), (AST)identifier_AST }));
				if (cERTIFICATE1_AST != null)
					declaredUserName = astFactory.make((new antlr.collections.AST[] { (AST)NodeByCombiningTokens(FromCertificate, cERTIFICATE1_AST), (AST)certificateName_AST }));
				if (aSYMMETRIC_4_AST != null)
					declaredUserName = astFactory.make((new antlr.collections.AST[] { (AST)NodeByCombiningTokens(FromAsymmetricKey, aSYMMETRIC_4_AST, kEY1_AST), (AST)identifier_AST_in2 }));
				if (eXTERNAL2_AST != null)
					declaredUserName = NodeByCombiningTokens(FromExternalProvider, eXTERNAL2_AST, pROVIDER_5_AST);
				if (wITHOUT_6_AST != null)
					declaredUserName = NodeByCombiningTokens(WithoutLogin, wITHOUT_6_AST, lOGIN_7_AST);

				// make with a null root returns its non-null children linked as siblings, so the
				// result is a flat chain: a header of node type 7 over the CreateUserStatement
				// node, then the CreateUserName, CreateUserFrom and CreateUserDefaultSchema
				// groups. FOR and FROM are both passed to the CreateUserFrom node, and only the
				// one that was matched is non-null.
				createUserStatement_AST = (AST)astFactory.make((new antlr.collections.AST[] { 
					null,

					astFactory.make((new antlr.collections.AST[] { 
						astFactory.create(7), 
						(AST)NodeByCombiningTokens(CreateUserStatement, userName_AST) })),

					astFactory.make((new antlr.collections.AST[] { 
						(AST)astFactory.create(CreateUserName, "CreateUserName"), 
						astFactory.make((new antlr.collections.AST[] { 
							(AST)astFactory.create(NoStoreObjectName), 
							(AST)identifier_AST_in})) })),

					astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(CreateUserFrom, fX1_AST, lX1_AST), 
						(AST)declaredUserName })),

					astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(CreateUserDefaultSchema, wITH_8_AST, dEFAULT_SCHEMA1_AST), 
						(AST)defaultSchemaName_AST }))}));
				// currentAST is pointed at the chain and its child cursor moved to the last
				// sibling, so the pair describes the finished list; the other methods in this file
				// repeat the same three steps.
				currentAST.root = createUserStatement_AST;
				if (createUserStatement_AST != null && createUserStatement_AST.getFirstChild() != null)
					currentAST.child = createUserStatement_AST.getFirstChild();
				else
					currentAST.child = createUserStatement_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createUserStatement_AST;
		}

		/// <summary>
		/// Parses ROLE name with an optional AUTHORIZATION owner.
		/// </summary>
		public void createRoleStatement()
		{
			returnAST = null;
			ASTPair currentAST;
			currentAST = new ASTPair();
			AST createRoleStatement_AST = null;
			IToken rOLE2 = null;
			AST rOLE2_AST = null;
			AST identifier_AST = null;
			IToken aUTHORIZATION7 = null;
			AST aUTHORIZATION7_AST = null;
			AST ownerName_AST = null;

			rOLE2 = LT(1);
			rOLE2_AST = (AST)astFactory.create(rOLE2);
			match(ROLE);
			identifier();
			if (0 == inputState.guessing)
			{
				identifier_AST = returnAST;
			}
			// A single token of lookahead is enough: AUTHORIZATION starts the owner clause, and
			// otherwise the next token must be in tokenSet_10_.
			if ((LA(1) == AUTHORIZATION))
			{
				aUTHORIZATION7 = LT(1);
				aUTHORIZATION7_AST = (AST)astFactory.create(aUTHORIZATION7);
				match(AUTHORIZATION);
				identifier();
				if (0 == inputState.guessing)
				{
					ownerName_AST = returnAST;
				}
			}
			else if (!tokenSet_10_.member(LA(1)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			if (0 == inputState.guessing)
			{
				createRoleStatement_AST = currentAST.root;
				// The chain holds a type-7 header over CreateRoleStatement, a RoleName group
				// wrapping the name, and a RoleAuthorization group; without an owner clause the
				// AUTHORIZATION node and owner are both null.
				createRoleStatement_AST =
					(AST)astFactory.make((new antlr.collections.AST[] { 
						null,
 
						astFactory.make((new antlr.collections.AST[] { 
							astFactory.create(7), 
							(AST)NodeByCombiningTokens(CreateRoleStatement, rOLE2_AST) })),

						astFactory.make((new antlr.collections.AST[] { 
							(AST)astFactory.create(RoleName, "RoleName"), 
							astFactory.make((new antlr.collections.AST[] { 
								(AST)astFactory.create(NoStoreObjectName), 
								(AST)identifier_AST})) })),

						astFactory.make((new antlr.collections.AST[] { 
							(AST)NodeByCombiningTokens(RoleAuthorization, aUTHORIZATION7_AST), 
							ownerName_AST }))}));
				currentAST.root = createRoleStatement_AST;
				if (createRoleStatement_AST != null && createRoleStatement_AST.getFirstChild() != null)
					currentAST.child = createRoleStatement_AST.getFirstChild();
				else
					currentAST.child = createRoleStatement_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createRoleStatement_AST;
		}

		/// <summary>
		/// Parses SERVER ROLE name with an optional AUTHORIZATION owner. SERVER must be followed
		/// directly by ROLE, and both tokens feed the header node.
		/// </summary>
		public void createServerRoleStatement()
		{
			returnAST = null;
			ASTPair currentAST;
			currentAST = new ASTPair();
			AST createServerRoleStatement_AST = null;
			IToken sERVER3 = null;
			AST sERVER3_AST = null;
			IToken rOLE3 = null;
			AST rOLE3_AST = null;
			AST identifier_AST = null;
			IToken aUTHORIZATION8 = null;
			AST aUTHORIZATION8_AST = null;
			AST ownerName_AST = null;

			sERVER3 = LT(1);
			sERVER3_AST = (AST)astFactory.create(sERVER3);
			match(SERVER);
			rOLE3 = LT(1);
			rOLE3_AST = (AST)astFactory.create(rOLE3);
			match(ROLE);
			identifier();
			if (0 == inputState.guessing)
			{
				identifier_AST = returnAST;
			}
			// The owner clause follows the same rule as in createRoleStatement, and the same
			// tokenSet_10_ check applies when it is absent.
			if ((LA(1) == AUTHORIZATION))
			{
				aUTHORIZATION8 = LT(1);
				aUTHORIZATION8_AST = (AST)astFactory.create(aUTHORIZATION8);
				match(AUTHORIZATION);
				identifier();
				if (0 == inputState.guessing)
				{
					ownerName_AST = returnAST;
				}
			}
			else if (!tokenSet_10_.member(LA(1)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			if (0 == inputState.guessing)
			{
				createServerRoleStatement_AST = currentAST.root;
				// The layout matches createRoleStatement and reuses its RoleName and
				// RoleAuthorization labels; only the header type CreateServerRoleStatement, built
				// from both keywords, differs.
				createServerRoleStatement_AST =
				(AST)astFactory.make((new antlr.collections.AST[] { 
					null, 

					astFactory.make((new antlr.collections.AST[] { 
						astFactory.create(7), 
						(AST)NodeByCombiningTokens(CreateServerRoleStatement, sERVER3_AST, rOLE3_AST) })), 

					astFactory.make((new antlr.collections.AST[] { 
						(AST)astFactory.create(RoleName, "RoleName"), 
						astFactory.make((new antlr.collections.AST[] { 
							(AST)astFactory.create(NoStoreObjectName), 
							(AST)identifier_AST})) })), 
					
					astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(RoleAuthorization, aUTHORIZATION8_AST), 
						ownerName_AST }))}));
				currentAST.root = createServerRoleStatement_AST;
				if (createServerRoleStatement_AST != null && createServerRoleStatement_AST.getFirstChild() != null)
					currentAST.child = createServerRoleStatement_AST.getFirstChild();
				else
					currentAST.child = createServerRoleStatement_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createServerRoleStatement_AST;
		}
		/// <summary>
		/// Parses SCHEMA followed by either a name with an optional AUTHORIZATION owner, or
		/// AUTHORIZATION owner alone, and then always the nested schema statements.
		/// </summary>
		public void createSchemaStatement()
		{
			returnAST = null;
			ASTPair currentAST;
			currentAST = new ASTPair();
			AST createSchemaStatement_AST = null;
			IToken sCHEMA4 = null;
			AST sCHEMA4_AST = null;
			AST schemaName_AST = null;
			IToken aUTHORIZATION12 = null;
			AST aUTHORIZATION12_AST = null;
			AST ownerName_AST = null;
			IToken aUTHORIZATION13 = null;
			AST aUTHORIZATION13_AST = null;
			AST ownerName_AST_in = null;
			AST schemaStatements_AST = null;

			sCHEMA4 = LT(1);
			sCHEMA4_AST = (AST)astFactory.create(sCHEMA4);
			match(SCHEMA);
			// tokenSet_2_ is tested before AUTHORIZATION, so any token in that set is parsed as
			// the schema name; only a token outside it may take the owner-only branch.
			if (tokenSet_2_.member(LA(1)))
			{
				identifier();
				if (0 == inputState.guessing)
				{
					schemaName_AST = returnAST;
				}
				if ((LA(1) == AUTHORIZATION))
				{
					aUTHORIZATION12 = LT(1);
					aUTHORIZATION12_AST = (AST)astFactory.create(aUTHORIZATION12);
					match(AUTHORIZATION);
					identifier();
					if (0 == inputState.guessing)
					{
						ownerName_AST = returnAST;
					}
				}
				else if (!tokenSet_10_.member(LA(1)))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			else if (LA(1) == AUTHORIZATION)
			{
				// The owner-only branch stores into its own pair of locals (aUTHORIZATION13,
				// ownerName_AST_in), so at most one of the two owner variables is set.
				aUTHORIZATION13 = LT(1);
				aUTHORIZATION13_AST = (AST)astFactory.create(aUTHORIZATION13);
				match(AUTHORIZATION);
				identifier();
				if (0 == inputState.guessing)
				{
					ownerName_AST_in = returnAST;
				}
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			// The nested statements are parsed after either branch, so a statement without them
			// still has to satisfy createSchemaStatements.
			createSchemaStatements();
			if (0 == inputState.guessing)
			{
				schemaStatements_AST = returnAST;
			}
			if (0 == inputState.guessing)
			{
				createSchemaStatement_AST = currentAST.root;
				// Both AUTHORIZATION nodes and both owner trees are passed to the
				// SchemaAuthorization group, and only the pair from the branch taken is non-null.
				// For SCHEMA AUTHORIZATION x, schemaName_AST is null, so the SchemaName group
				// holds just its NoStoreObjectName node.
				createSchemaStatement_AST =
				(AST)astFactory.make((new antlr.collections.AST[] { 
					null, 
										
					astFactory.make((new antlr.collections.AST[] { 
						astFactory.create(7), 
						(AST)NodeByCombiningTokens(CreateSchemaStatement, sCHEMA4_AST) })), 

					astFactory.make((new antlr.collections.AST[] { 
						(AST)astFactory.create(SchemaName, "SchemaName"), 
						astFactory.make((new antlr.collections.AST[] { 
							(AST)astFactory.create(NoStoreObjectName), 
							(AST)schemaName_AST})) })), 
 
					astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(SchemaAuthorization, aUTHORIZATION12_AST, aUTHORIZATION13_AST), 
						ownerName_AST, 
						ownerName_AST_in })), 
					
					astFactory.make((new antlr.collections.AST[] { 
						(AST)astFactory.create(SchemaStatements, "SchemaStatements"), 
						(AST)schemaStatements_AST }))}));
				currentAST.root = createSchemaStatement_AST;
				if (createSchemaStatement_AST != null && createSchemaStatement_AST.getFirstChild() != null)
					currentAST.child = createSchemaStatement_AST.getFirstChild();
				else
					currentAST.child = createSchemaStatement_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createSchemaStatement_AST;
		}

		/// <summary>
		/// Parses [UNIQUE] [CLUSTERED or NONCLUSTERED] [COLUMNSTORE] INDEX name ON object, then
		/// optional (ordered columns), INCLUDE list, WHERE filter and WITH options, the part parsed
		/// by indexOnPart, and an optional trailing keyword with NULL or a name.
		/// </summary>
		public void createIndexStatement()
		{
			returnAST = null;
			ASTPair currentAST;
			currentAST = new ASTPair();
			AST createIndexStatement_AST = null;
			IToken uNIQUE1 = null;
			AST uNIQUE1_AST = null;
			IToken cLUSTERED1 = null;
			AST cLUSTERED1_AST = null;
			IToken nONCLUSTERED1 = null;
			AST nONCLUSTERED1_AST = null;
			IToken cOLUMNSTORE1 = null;
			AST cOLUMNSTORE1_AST = null;
			IToken iNDEX2 = null;
			AST iNDEX2_AST = null;
			AST indexName_AST = null;
			IToken oN3 = null;
			AST oN3_AST = null;
			AST tableName_AST = null;
			IToken lPAREN_88 = null;
			AST lPAREN_88_AST = null;
			AST sortColumns_AST = null;
			IToken rPAREN_89 = null;
			AST rPAREN_89_AST = null;
			IToken iNCLUDE1 = null;
			AST iNCLUDE1_AST = null;
			AST includedColumns_AST = null;
			IToken wHERE1 = null;
			AST wHERE1_AST = null;
			AST filterClause_AST = null;
			IToken wITH3 = null;
			AST wITH3_AST = null;
			AST withOptionList_AST = null;
			AST onColumnGroup_AST = null;
			AST keyword_AST = null;
			IToken nULL1 = null;
			AST nULL1_AST = null;
			AST optionValue_AST = null;

			// The modifiers are read by three switches in a fixed order, each letting later words
			// pass through. For NONCLUSTERED COLUMNSTORE INDEX, the first switch passes, the
			// second takes NONCLUSTERED and the third takes COLUMNSTORE. For CLUSTERED UNIQUE
			// INDEX, the second switch takes CLUSTERED and the third throws on UNIQUE.
			switch (LA(1))
			{
				case UNIQUE:
				{
					{
						uNIQUE1 = LT(1);
						uNIQUE1_AST = (AST)astFactory.create(uNIQUE1);
						match(UNIQUE);
					}
					break;
				}
				case CLUSTERED:
				case NONCLUSTERED:
				case COLUMNSTORE:
				case INDEX:
				{
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			switch (LA(1))
			{
				case CLUSTERED:
				{
					{
						cLUSTERED1 = LT(1);
						cLUSTERED1_AST = (AST)astFactory.create(cLUSTERED1);
						match(CLUSTERED);
					}
					break;
				}
				case NONCLUSTERED:
				{
					{
						nONCLUSTERED1 = LT(1);
						nONCLUSTERED1_AST = (AST)astFactory.create(nONCLUSTERED1);
						match(NONCLUSTERED);
					}
					break;
				}
				case COLUMNSTORE:
				case INDEX:
				{
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			switch (LA(1))
			{
				case COLUMNSTORE:
				{
					{
						cOLUMNSTORE1 = LT(1);
						cOLUMNSTORE1_AST = (AST)astFactory.create(cOLUMNSTORE1);
						match(COLUMNSTORE);
					}
					break;
				}
				case INDEX:
				{
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			iNDEX2 = LT(1);
			iNDEX2_AST = (AST)astFactory.create(iNDEX2);
			match(INDEX);
			// The index name is parsed by identifier, while the ON target is parsed by objectName.
			identifier();
			if (0 == inputState.guessing)
			{
				indexName_AST = returnAST;
			}
			oN3 = LT(1);
			oN3_AST = (AST)astFactory.create(oN3);
			match(ON);
			objectName();
			if (0 == inputState.guessing)
			{
				tableName_AST = returnAST;
			}
			// A syntactic predicate: mark saves the input position, guessing is raised so nothing
			// is built, LPAREN is tried, and rewind returns to the mark. Guessing is lowered again
			// whether or not the trial match threw.
			bool synPredMatched72 = false;
			if (((LA(1) == LPAREN) && (tokenSet_56_.member(LA(2)))))
			{
				int _m72 = mark();
				synPredMatched72 = true;
				inputState.guessing++;
				try
				{
					{
						match(LPAREN);
					}
				}
				catch (RecognitionException)
				{
					synPredMatched72 = false;
				}
				rewind(_m72);
				inputState.guessing--;
			}
			// If the trial succeeded, the parenthesised column list is parsed for real and both
			// paren nodes are kept so the OrderedColumnList node can span them.
			if (synPredMatched72)
			{
				{
					lPAREN_88 = LT(1);
					lPAREN_88_AST = (AST)astFactory.create(lPAREN_88);
					match(LPAREN);
					orderedColumnList();
					if (0 == inputState.guessing)
					{
						sortColumns_AST = returnAST;
					}
					rPAREN_89 = LT(1);
					rPAREN_89_AST = (AST)astFactory.create(rPAREN_89);
					match(RPAREN);
				}
			}
			else if (!tokenSet_57_.member(LA(1)) || !tokenSet_58_.member(LA(2)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			// INCLUDE is taken only when LPAREN follows; no parenthesis is matched here, so
			// columnList receives the input starting at that LPAREN.
			if ((LA(1) == INCLUDE) && (LA(2) == LPAREN))
			{
				{
					iNCLUDE1 = LT(1);
					iNCLUDE1_AST = (AST)astFactory.create(iNCLUDE1);
					match(INCLUDE);
					columnList();
					if (0 == inputState.guessing)
					{
						includedColumns_AST = returnAST;
					}
				}
			}
			else if (!tokenSet_57_.member(LA(1)) || !tokenSet_58_.member(LA(2)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			// The filter after WHERE is parsed by searchSubclause; without WHERE, the next token
			// must be in tokenSet_48_.
			if (LA(1) == WHERE)
			{
				{
					wHERE1 = LT(1);
					wHERE1_AST = (AST)astFactory.create(wHERE1);
					match(WHERE);
					searchSubclause();
					if (0 == inputState.guessing)
					{
						filterClause_AST = returnAST;
					}
				}
			}
			else if (!tokenSet_48_.member(LA(1)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			// Same predicate pattern as the column list, this time for WITH when LA(2) is in
			// tokenSet_59_.
			bool synPredMatched80 = false;
			if (((LA(1) == WITH) && (tokenSet_59_.member(LA(2)))))
			{
				int _m80 = mark();
				synPredMatched80 = true;
				inputState.guessing++;
				try
				{
					{
						match(WITH);
					}
				}
				catch (RecognitionException)
				{
					synPredMatched80 = false;
				}
				rewind(_m80);
				inputState.guessing--;
			}
			if (synPredMatched80)
			{
				{
					wITH3 = LT(1);
					wITH3_AST = (AST)astFactory.create(wITH3);
					match(WITH);
					generalOptionList();
					if (0 == inputState.guessing)
					{
						withOptionList_AST = returnAST;
					}
				}
			}
			else if (!tokenSet_48_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			// indexOnPart is called on every path, and its tree is placed directly into the chain
			// below.
			indexOnPart();
			if (0 == inputState.guessing)
			{
				onColumnGroup_AST = returnAST;
			}
			// The trailing option needs LA(1) in tokenSet_2_ and LA(2) in tokenSet_60_; its value
			// is then either the NULL token or an identifier.
			if ((tokenSet_2_.member(LA(1))) && (tokenSet_60_.member(LA(2))))
			{
				keyword();
				if (0 == inputState.guessing)
				{
					keyword_AST = returnAST;
				}
				if (LA(1) == NULL)
				{
					nULL1 = LT(1);
					nULL1_AST = (AST)astFactory.create(nULL1);
					match(NULL);
				}
				else if (tokenSet_2_.member(LA(1)))
				{
					identifier();
					if (0 == inputState.guessing)
					{
						optionValue_AST = returnAST;
					}
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			else if (!tokenSet_10_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			if (0 == inputState.guessing)
			{
				createIndexStatement_AST = currentAST.root;

				AST withOptions;
				// When options were parsed, the first child of their tree is moved under a node of
				// type 6 built from the WITH token, and TreeEnd is copied so the new node ends
				// where the option list ended. Without options a bare type-6 node still fills the
				// slot.
				if (withOptionList_AST != null)
				{
					AST generalOptionList = withOptionList_AST.getFirstChild();
					withOptions = (AST)astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(6, wITH3_AST),
						generalOptionList }));
					((Element)withOptions).TreeEnd = ((Element)withOptionList_AST).TreeEnd;
				}
				else
				{
					withOptions = (AST)astFactory.create(6);
				}

				// The chain holds an Indextype group with whichever modifiers were matched, an
				// IndexName group, an IndexOn group holding the table and its column, INCLUDE and
				// WHERE subgroups, then the options, the on-part, and the trailing option. When no
				// trailing option was parsed, all three parts of the last group are null, make
				// returns null and that slot is dropped.
				createIndexStatement_AST = (AST)astFactory.make((new antlr.collections.AST[] { 
					null, 
				
					astFactory.make((new antlr.collections.AST[] { 
						(AST)astFactory.create(IndexType, "Indextype"),
						(AST)uNIQUE1_AST,
						(AST)cLUSTERED1_AST,
						(AST)nONCLUSTERED1_AST,
						(AST)cOLUMNSTORE1_AST })),

					astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(IndexName, iNDEX2_AST),
						astFactory.make((new antlr.collections.AST[] { 
							(AST)astFactory.create(NoStoreObjectName), 
							(AST)indexName_AST})) })),

					astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(IndexOn, oN3_AST),
						tableName_AST,
						astFactory.make((new antlr.collections.AST[] { 
							(AST)NodeByCombiningTokens(OrderedColumnList, lPAREN_88_AST, rPAREN_89_AST),
							(AST)sortColumns_AST })),
						astFactory.make((new antlr.collections.AST[] { 
							(AST)NodeByCombiningTokens(IndexIncluding, iNCLUDE1_AST),
							(AST)includedColumns_AST })),
						astFactory.make((new antlr.collections.AST[] { 
							(AST)NodeByCombiningTokens(IndexWhere, wHERE1_AST),
							(AST)filterClause_AST }))})),

					withOptions,

					onColumnGroup_AST,

					astFactory.make((new antlr.collections.AST[] { 
						(AST)keyword_AST,
						(AST)nULL1_AST,
						(AST)optionValue_AST }))}));
				currentAST.root = createIndexStatement_AST;
				if (createIndexStatement_AST != null && createIndexStatement_AST.getFirstChild() != null)
					currentAST.child = createIndexStatement_AST.getFirstChild();
				else
					currentAST.child = createIndexStatement_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createIndexStatement_AST;
		}

		/// <summary>
		/// Parses SPATIAL INDEX name ON table (column), then an optional USING keyword, optional
		/// WITH (options) and optional ON filegroup.
		/// </summary>
		public void createSpatialIndexStatement()
		{
			returnAST = null;
			ASTPair currentAST;
			currentAST = new ASTPair();
			AST createSpatialIndexStatement_AST = null;
			IToken sPATIAL_6 = null;
			AST sPATIAL_6_AST = null;
			IToken iNDEX4 = null;
			AST iNDEX4_AST = null;
			AST indexName_AST = null;
			IToken oN5 = null;
			AST oN5_AST = null;
			AST tableName_AST = null;
			IToken lPAREN_94 = null;
			AST lPAREN_94_AST = null;
			AST columnName_AST = null;
			IToken rPAREN_95 = null;
			AST rPAREN_95_AST = null;
			IToken uSING6 = null;
			AST uSING6_AST = null;
			AST keyword_AST = null;
			IToken wITH4 = null;
			AST wITH4_AST = null;
			IToken lPAREN_96 = null;
			AST lPAREN_96_AST = null;
			AST spatialIndexOptionList_AST = null;
			IToken rPAREN_97 = null;
			AST rPAREN_97_AST = null;
			IToken oN6 = null;
			AST oN6_AST = null;
			AST filegroupName_AST = null;

			sPATIAL_6 = LT(1);
			sPATIAL_6_AST = (AST)astFactory.create(sPATIAL_6);
			match(SPATIAL);
			iNDEX4 = LT(1);
			iNDEX4_AST = (AST)astFactory.create(iNDEX4);
			match(INDEX);
			// Unlike createIndexStatement, the index name here is parsed with objectName.
			objectName();
			if (0 == inputState.guessing)
			{
				indexName_AST = returnAST;
			}
			oN5 = LT(1);
			oN5_AST = (AST)astFactory.create(oN5);
			match(ON);
			objectName();
			if (0 == inputState.guessing)
			{
				tableName_AST = returnAST;
			}
			lPAREN_94 = LT(1);
			lPAREN_94_AST = (AST)astFactory.create(lPAREN_94);
			match(LPAREN);
			columnName();
			if (0 == inputState.guessing)
			{
				columnName_AST = returnAST;
			}
			rPAREN_95 = LT(1);
			rPAREN_95_AST = (AST)astFactory.create(rPAREN_95);
			match(RPAREN);
			// USING is taken only when LA(2) is in tokenSet_2_, the set that is also checked
			// before keyword is called.
			if (LA(1) == USING && tokenSet_2_.member(LA(2)))
			{
				uSING6 = LT(1);
				uSING6_AST = (AST)astFactory.create(uSING6);
				match(USING);
				keyword();
				if (0 == inputState.guessing)
				{
					keyword_AST = returnAST;
				}
			}
			else if (!tokenSet_48_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			// Here WITH must be followed by LPAREN, and both parentheses are matched in this
			// method around spatialIndexOptionList.
			if ((LA(1) == WITH) && (LA(2) == LPAREN))
			{
				wITH4 = LT(1);
				wITH4_AST = (AST)astFactory.create(wITH4);
				match(WITH);
				lPAREN_96 = LT(1);
				lPAREN_96_AST = (AST)astFactory.create(lPAREN_96);
				match(LPAREN);
				spatialIndexOptionList();
				if (0 == inputState.guessing)
				{
					spatialIndexOptionList_AST = returnAST;
				}
				rPAREN_97 = LT(1);
				rPAREN_97_AST = (AST)astFactory.create(rPAREN_97);
				match(RPAREN);
			}
			else if (!tokenSet_48_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			// A trailing ON introduces the filegroup name; without it, the next token must be in
			// tokenSet_10_.
			if ((LA(1) == ON))
			{
				oN6 = LT(1);
				oN6_AST = (AST)astFactory.create(oN6);
				match(ON);
				identifier();
				if (0 == inputState.guessing)
				{
					filegroupName_AST = returnAST;
				}
			}
			else if (!tokenSet_10_.member(LA(1)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			if (0 == inputState.guessing)
			{
				createSpatialIndexStatement_AST = currentAST.root;
				// In objects-only mode the method returns before the tree is built and before
				// returnAST is set. returnAST is cleared just before returning, so the caller gets
				// null for this statement.
				if (m_ObjectsOnly)
				{
					returnAST = null;
					return;
				}

				AST spatialUsingPart;
				// The USING group is always present: with USING it combines that token with the
				// keyword, and without it it is a bare node labelled SpatialIndexUsing.
				if (uSING6_AST != null)
					spatialUsingPart = astFactory.make((new antlr.collections.AST[] { NodeByCombiningTokens(SpatialIndexUsing, uSING6_AST), keyword_AST }));
				else
					spatialUsingPart = astFactory.make((new antlr.collections.AST[] { (AST)astFactory.create(SpatialIndexUsing, "SpatialIndexUsing") }));

				// The IndexOn group holds the table and the column. TreeEnd is taken from the
				// closing parenthesis so the group's extent covers the parenthesised column,
				// although the paren nodes themselves are left out of the tree.
				Element spatialIndexOnPart = (Element)astFactory.make((new antlr.collections.AST[] { NodeByCombiningTokens(IndexOn, oN5_AST), tableName_AST, columnName_AST }));
				spatialIndexOnPart.TreeEnd = ((Element)rPAREN_95_AST).TreeEnd;

				// Unlike the other statements in this file, this chain has no type-7 header. The
				// options group is a type-6 node combined from the two option parentheses, and the
				// filegroup group is labelled OnFilegroup.
				createSpatialIndexStatement_AST =
					(AST)astFactory.make((new antlr.collections.AST[] { 
						null,

						astFactory.make((new antlr.collections.AST[] { 
							(AST)NodeByCombiningTokens(IndexName, iNDEX4_AST), 
							indexName_AST })),

						spatialIndexOnPart,

						spatialUsingPart,

						astFactory.make((new AST[] { 
							(AST)NodeByCombiningTokens(6, lPAREN_96_AST, rPAREN_97_AST),
							spatialIndexOptionList_AST })),

						astFactory.make((new AST[] { 
							(AST)NodeByCombiningTokens(OnFilegroup, oN6_AST),
							filegroupName_AST }))}));
				currentAST.root = createSpatialIndexStatement_AST;
				if (createSpatialIndexStatement_AST != null && createSpatialIndexStatement_AST.getFirstChild() != null)
					currentAST.child = createSpatialIndexStatement_AST.getFirstChild();
				else
					currentAST.child = createSpatialIndexStatement_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createSpatialIndexStatement_AST;
		}

		/// <summary>
		/// Parses ASSEMBLY name, an optional AUTHORIZATION owner, FROM with an expression list, and
		/// an optional WITH keyword = keyword.
		/// </summary>
		public void createAssemblyStatement()
		{
			returnAST = null;
			ASTPair currentAST;
			currentAST = new ASTPair();
			AST createAssemblyStatement_AST = null;
			IToken tOKEN_ASSEMBLY5 = null;
			AST tOKEN_ASSEMBLY5_AST = null;
			AST assemblyName_AST = null;
			IToken aUTHORIZATION14 = null;
			AST aUTHORIZATION14_AST = null;
			AST ownerName_AST = null;
			IToken fROM4 = null;
			AST fROM4_AST = null;
			AST assemblyExpressionList_AST = null;
			IToken wITH5 = null;
			AST wITH5_AST = null;
			AST keyword_AST_in = null;
			AST keyword_AST_in2 = null;

			tOKEN_ASSEMBLY5 = LT(1);
			tOKEN_ASSEMBLY5_AST = (AST)astFactory.create(tOKEN_ASSEMBLY5);
			match(ASSEMBLY);
			identifier();
			if (0 == inputState.guessing)
			{
				assemblyName_AST = returnAST;
			}
			// After the name only AUTHORIZATION or FROM may follow; FROM leaves the token for the
			// mandatory match below.
			switch (LA(1))
			{
				case AUTHORIZATION:
				{
					aUTHORIZATION14 = LT(1);
					aUTHORIZATION14_AST = (AST)astFactory.create(aUTHORIZATION14);
					match(AUTHORIZATION);
					identifier();
					if (0 == inputState.guessing)
					{
						ownerName_AST = returnAST;
					}
					break;
				}
				case FROM:
				{
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			fROM4 = LT(1);
			fROM4_AST = (AST)astFactory.create(fROM4);
			match(FROM);
			assemblyExpressionList();
			if (0 == inputState.guessing)
			{
				assemblyExpressionList_AST = returnAST;
			}
			// Both keywords around the equals sign are kept in separate locals, so the tree below
			// can put the second one under the first.
			if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2))))
			{
				wITH5 = LT(1);
				wITH5_AST = (AST)astFactory.create(wITH5);
				match(WITH);
				keyword();
				if (0 == inputState.guessing)
				{
					keyword_AST_in = returnAST;
				}
				match(EQUALS);
				keyword();
				if (0 == inputState.guessing)
				{
					keyword_AST_in2 = returnAST;
				}
			}
			else if (!tokenSet_10_.member(LA(1)) || !tokenSet_12_.member(LA(2)))
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			if (0 == inputState.guessing)
			{
				createAssemblyStatement_AST = currentAST.root;
				// The header puts the ASSEMBLY token node directly under the type-7 node instead
				// of a combined node. In the last group, the nested make uses the first keyword as
				// the root and the second as its child; without WITH both are null, so the nested
				// tree is null and only the type-6 node remains.
				createAssemblyStatement_AST =
				(AST)astFactory.make((new antlr.collections.AST[] { 
					null, 

					astFactory.make((new antlr.collections.AST[] { 
						astFactory.create(7), 
						(AST)tOKEN_ASSEMBLY5_AST })), 

					astFactory.make((new antlr.collections.AST[] { 
						(AST)astFactory.create(AssemblyName, "AssemblyName"), 
						astFactory.make((new antlr.collections.AST[] { 
							(AST)astFactory.create(NoStoreObjectName), 
							(AST)assemblyName_AST })) })), 

					astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(AssemblyAuthorization, aUTHORIZATION14_AST), 
						ownerName_AST })), 

					astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(AssemblyFrom, fROM4_AST), 
						assemblyExpressionList_AST })), 
 
					astFactory.make((new antlr.collections.AST[] { 
						(AST)NodeByCombiningTokens(6, wITH5_AST), 
						astFactory.make((new AST[] { 
							(AST)keyword_AST_in, 
							(AST)keyword_AST_in2 })) }))}));
				currentAST.root = createAssemblyStatement_AST;
				if (createAssemblyStatement_AST != null && createAssemblyStatement_AST.getFirstChild() != null)
					currentAST.child = createAssemblyStatement_AST.getFirstChild();
				else
					currentAST.child = createAssemblyStatement_AST;
				currentAST.advanceChildToEnd();
			}
			// As in the other methods, the result reaches the caller only through returnAST.
			returnAST = createAssemblyStatement_AST;
		}
	}
}
