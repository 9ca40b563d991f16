/*
 * Parses bulk-insert and truncate options, grant permission and grantee lists, and the object a
 * permission applies to, turning each into an AST for the caller. Each rule method first clears
 * the shared returnAST field. It then matches tokens by peeking with LA and LT, calls sub-rules
 * and reads each sub-rule's tree from returnAST right after the call, and normally ends by leaving
 * its own tree in returnAST. Sub-rule results and tree rewrites are applied only while
 * inputState.guessing is zero. grantPermissionList drives grantPermissionGroup, and
 * grantIdentifierList drives grantIdentifier; each consumes comma-separated items until the next
 * token is not a comma.
 */
namespace ZalriLio.DalbeBex.ASTParser {
	using System;
	using System.Runtime.CompilerServices;
	using antlr;
	using antlr.collections.impl;
	using ASTArray = antlr.collections.impl.ASTArray;
	using AST = antlr.collections.AST;

	internal partial class StructureParser : antlr.LLkParser, IStructureParser {

		/// <summary>
		/// Accepts either ORDER followed by a parenthesised column list with optional ASC or DESC
		/// after each column, or a keyword optionally followed by EQUALS and a value; any other
		/// first token throws NoViableAltException. No root node is made, so the result is the
		/// first of a flat run of sibling nodes. For example, ORDER(a DESC, b) gives ORDER ( a DESC
		/// , b ), with the column parts as columnName built them.
		/// </summary>
		public void bulkInsertOption() //throws RecognitionException, TokenStreamException
{
			
			// Cleared first so that a rule which builds nothing hands back null rather than a
			// stale tree left by the previously called rule.
			returnAST = null;
			// Tracks the root and last child of the tree being built; addASTChild appends each new
			// node as a sibling after child.
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST bulkInsertOption_AST = null;
			antlr.collections.AST tmp390_AST = null;
			antlr.collections.AST tmp391_AST = null;
			antlr.collections.AST tmp393_AST = null;
			antlr.collections.AST tmp394_AST = null;
			antlr.collections.AST tmp396_AST = null;
			
			// Checked before the keyword alternative, so ORDER always takes this branch whatever
			// tokenSet_2_ contains.
			if (((LA(1) == ORDER))) {
				// Token nodes are created and appended even while guessing; only sub-rule results
				// and rewrites are guarded by inputState.guessing.
				tmp390_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp390_AST);
				match(ORDER);
				tmp391_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp391_AST);
				match(LPAREN);
				// columnName leaves its tree in returnAST, so it must be appended before any other
				// rule call overwrites that field.
				columnName();
				if (0==inputState.guessing) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				{
					// Direction is optional: COMMA or RPAREN means the column has none, and any
					// other token is reported as an error at this point.
					switch ( LA(1) )
					{
					case ASC:
					{
						antlr.collections.AST tmp392_AST = null;
						tmp392_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp392_AST);
						match(ASC);
						break;
					}
					case DESC:
					{
						tmp393_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp393_AST);
						match(DESC);
						break;
					}
					case COMMA:
					case RPAREN:
					{
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				{    // ( ... )*
					// Repeats for each further comma-prefixed column; the comma node is kept in
					// the tree, unlike the commas dropped in truncateStatementOption.
					for (;;) {
						if ((LA(1) == COMMA)) {
							tmp394_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp394_AST);
							match(COMMA);
							columnName();
							if (0==inputState.guessing) {
								astFactory.addASTChild(ref currentAST, returnAST);
							}
							{
								switch ( LA(1) )
								{
								case ASC:
								{
									antlr.collections.AST tmp395_AST = null;
									tmp395_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp395_AST);
									match(ASC);
									break;
								}
								case DESC:
								{
									tmp396_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp396_AST);
									match(DESC);
									break;
								}
								case COMMA:
								case RPAREN:
								{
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
				antlr.collections.AST tmp397_AST = null;
				tmp397_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp397_AST);
				// The closing parenthesis is kept as a node; without it match fails and the option
				// is rejected.
				match(RPAREN);
				{
					}
				bulkInsertOption_AST = currentAST.root;
			}
			else if ((tokenSet_2_.member(LA(1)))) {
				// Keyword alternative: the keyword's tree is appended, then the next token decides
				// whether a value follows.
				keyword();
				if (0==inputState.guessing) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				{
					// COMMA or RPAREN ends a bare keyword option that carries no value.
					switch ( LA(1) )
					{
					case COMMA:
					case RPAREN:
					{
						break;
					}
					case EQUALS:
					{
						// EQUALS is consumed without creating a node, so name = -5 yields name,
						// the unaryOperator tree and the constant's tree, with no equals sign
						// between them.
						match(EQUALS);
						{
							// An optional leading MINUS, PLUS or TILDE; a token in tokenSet_143_
							// means the value starts directly, and anything else throws.
							if ((LA(1) == MINUS || LA(1) == PLUS || LA(1) == TILDE)) {
								unaryOperator();
								if (0==inputState.guessing) {
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
							else if ((tokenSet_143_.member(LA(1)))) {
							}
							else {
								throw new NoViableAltException(LT(1), getFilename());
							}
							
						}
						{
							// Value kinds: the listed token types go to constant, a Variable token
							// becomes a single node, and any other token in tokenSet_2_ is parsed
							// as an identifier. That last test sits in default because a set
							// cannot be a case label.
							switch ( LA(1) )
							{
							case 754:
							case NULL:
							case 836:
							case 1026:
							case 1320:
							case 1397:
							case 1398:
							{
								constant();
								if (0==inputState.guessing) {
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								break;
							}
							case Variable:
							{
								antlr.collections.AST tmp401_AST = null;
								tmp401_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp401_AST);
								match(Variable);
								break;
							}
							default:
							{
								if ((tokenSet_2_.member(LA(1)))) {
									identifier();
									if (0==inputState.guessing) {
										astFactory.addASTChild(ref currentAST, returnAST);
									}
								}
								else {
									throw new NoViableAltException(LT(1), getFilename());
								}
								break;
							}
							 }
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
					}
				bulkInsertOption_AST = currentAST.root;
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			returnAST = bulkInsertOption_AST;
		}
		
		/// <summary>
		/// Parses PARTITIONS followed by a parenthesised, comma-separated list of expressions,
		/// where each item may be a range written as expression TO expression. The tree is a flat
		/// sibling run: PARTITIONS(1, 4 TO 6) gives PARTITIONS ( 1 4 TO 6 ), with each number as
		/// expression built it. Commas are matched without nodes, so adjacent items sit side by
		/// side with no separator node.
		/// </summary>
		public void truncateStatementOption() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST truncateStatementOption_AST = null;
			antlr.collections.AST tmp405_AST = null;
			antlr.collections.AST tmp406_AST = null;
			antlr.collections.AST tmp410_AST = null;
			
			tmp405_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp405_AST);
			// This rule has a single alternative, so match fails at once if the option does not
			// begin with PARTITIONS.
			match(PARTITIONS);
			tmp406_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp406_AST);
			match(LPAREN);
			expression();
			if (0==inputState.guessing) {
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				// After each expression, TO starts the upper bound of a range; COMMA or RPAREN
				// means a single value, and anything else throws.
				switch ( LA(1) )
				{
				case COMMA:
				case RPAREN:
				{
					break;
				}
				case TO:
				{
					antlr.collections.AST tmp407_AST = null;
					tmp407_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp407_AST);
					match(TO);
					expression();
					if (0==inputState.guessing) {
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
				for (;;) {
					if ((LA(1) == COMMA)) {
						// Consumed without creating a node.
						match(COMMA);
						expression();
						if (0==inputState.guessing) {
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						{
							switch ( LA(1) )
							{
							case COMMA:
							case RPAREN:
							{
								break;
							}
							case TO:
							{
								antlr.collections.AST tmp409_AST = null;
								tmp409_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp409_AST);
								match(TO);
								expression();
								if (0==inputState.guessing) {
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
						break;
					}
					
				}
			}    // ( ... )*
			tmp410_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp410_AST);
			match(RPAREN);
			{
				}
			truncateStatementOption_AST = currentAST.root;
			returnAST = truncateStatementOption_AST;
		}
		
		/// <summary>
		/// Reads one or more permission groups separated by commas. Commas are dropped and no
		/// wrapping node is added, so the result is the first PermissionGroup node with the others
		/// as its siblings.
		/// </summary>
		public void grantPermissionList() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST grantPermissionList_AST = null;
			
			grantPermissionGroup();
			if (0==inputState.guessing) {
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;) {
					if ((LA(1) == COMMA)) {
						match(COMMA);
						grantPermissionGroup();
						if (0==inputState.guessing) {
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			{
				}
			grantPermissionList_AST = currentAST.root;
			returnAST = grantPermissionList_AST;
		}
		
		/// <summary>
		/// Parses the object a permission applies to. SCHEMA or USER alone, and the phrases
		/// DATABASE SCOPED CREDENTIAL, DATABASE, XML SCHEMA COLLECTION, ASYMMETRIC KEY and
		/// SYMMETRIC KEY, each become one node built by NodeByCombiningTokens with a node type
		/// chosen by the branch. Otherwise an object name is parsed, optionally followed by a class
		/// word. The default branch uses two tokens of lookahead and tests its alternatives in
		/// order, so the object-name test runs first.
		/// </summary>
		public void permissionObject() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST permissionObject_AST = null;
			
			switch ( LA(1) )
			{
			case SCHEMA:
			{
				antlr.collections.AST tmp433_AST = null;
				tmp433_AST = astFactory.create(LT(1));
				match(SCHEMA);
				if (0==inputState.guessing) {
					permissionObject_AST = currentAST.root;
					// Replaces the tree with the combined node, then points currentAST.child at
					// its last child, or at the node itself when it has none, so later appends go
					// after it. The same reset recurs in each branch below.
					permissionObject_AST = NodeByCombiningTokens(PermissionSchema, new AST[] { tmp433_AST });
					currentAST.root = permissionObject_AST;
					if ( (null != permissionObject_AST) && (null != permissionObject_AST.getFirstChild()) )
						currentAST.child = permissionObject_AST.getFirstChild();
					else
						currentAST.child = permissionObject_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case USER:
			{
				antlr.collections.AST tmp434_AST = null;
				tmp434_AST = astFactory.create(LT(1));
				match(USER);
				if (0==inputState.guessing) {
					permissionObject_AST = currentAST.root;
					permissionObject_AST = NodeByCombiningTokens(PermissionUser, new AST[] { tmp434_AST });
					currentAST.root = permissionObject_AST;
					if ( (null != permissionObject_AST) && (null != permissionObject_AST.getFirstChild()) )
						currentAST.child = permissionObject_AST.getFirstChild();
					else
						currentAST.child = permissionObject_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				// A name is taken when LA(1) is in tokenSet_38_ and LA(2) in tokenSet_144_; any
				// input passing both tests is read as a name here even if a later branch would
				// also fit.
				if ((tokenSet_38_.member(LA(1))) && (tokenSet_144_.member(LA(2)))) {
					antlr.collections.AST name_AST = null;
					
					{
						objectName();
						if (0==inputState.guessing) {
							name_AST=returnAST;
						}
					}
					{
						// Optional class word after the name: SERVICE BINDING, ROLE, CATALOG,
						// TYPE, PROPERTY LIST or GROUP. LPAREN, TO, COLCOL or one numbered token
						// type mean none follows, and anything else throws.
						switch ( LA(1) )
						{
						case SERVICE:
						{
							antlr.IToken service = null;
							antlr.collections.AST service_AST = null;
							antlr.IToken binding = null;
							antlr.collections.AST binding_AST = null;
							service = LT(1);
							service_AST = astFactory.create(service);
							match(SERVICE);
							binding = LT(1);
							binding_AST = astFactory.create(binding);
							match(BINDING);
							if (0==inputState.guessing) {
								{
									// Skipped when m_ObjectsOnly is set, leaving name_AST as
									// objectName built it. Otherwise only the name's first child
									// is kept and its sibling link is cut, so combining it with
									// the SERVICE and BINDING nodes carries no later parts of the
									// name.
									if (!m_ObjectsOnly) {
										name_AST = name_AST.getFirstChild();
										name_AST.setNextSibling(null);
										name_AST = NodeByCombiningTokens(PermissionRemoteServiceBinding, new AST[] { name_AST, service_AST, binding_AST });
									}
								}
							}
							break;
						}
						case ROLE:
						{
							antlr.IToken role = null;
							antlr.collections.AST role_AST = null;
							role = LT(1);
							role_AST = astFactory.create(role);
							match(ROLE);
							if (0==inputState.guessing) {
								{
									if (!m_ObjectsOnly) {
										name_AST = name_AST.getFirstChild();
										name_AST.setNextSibling(null);
										name_AST = NodeByCombiningTokens(PermissionApplicationRole, new AST[] { name_AST, role_AST });
									}
								}
							}
							break;
						}
						case CATALOG:
						{
							antlr.IToken catalog = null;
							antlr.collections.AST catalog_AST = null;
							catalog = LT(1);
							catalog_AST = astFactory.create(catalog);
							match(CATALOG);
							if (0==inputState.guessing) {
								{
									if (!m_ObjectsOnly) {
										name_AST = name_AST.getFirstChild();
										name_AST.setNextSibling(null);
										name_AST = NodeByCombiningTokens(PermissionFullTextCatalog, new AST[] { name_AST, catalog_AST });
									}
								}
							}
							break;
						}
						case TYPE:
						{
							antlr.IToken type = null;
							antlr.collections.AST type_AST = null;
							type = LT(1);
							type_AST = astFactory.create(type);
							match(TYPE);
							if (0==inputState.guessing) {
								{
									if (!m_ObjectsOnly) {
										name_AST = name_AST.getFirstChild();
										name_AST.setNextSibling(null);
										name_AST = NodeByCombiningTokens(PermissionMessageType, new AST[] { name_AST, type_AST });
									}
								}
							}
							break;
						}
						case PROPERTY:
						{
							antlr.IToken property = null;
							antlr.collections.AST property_AST = null;
							antlr.IToken list = null;
							antlr.collections.AST list_AST = null;
							property = LT(1);
							property_AST = astFactory.create(property);
							match(PROPERTY);
							list = LT(1);
							list_AST = astFactory.create(list);
							match(LIST);
							if (0==inputState.guessing) {
								{
									if (!m_ObjectsOnly) {
										name_AST = name_AST.getFirstChild();
										name_AST.setNextSibling(null);
										name_AST = NodeByCombiningTokens(SearchPropertyList, new AST[] { name_AST, property_AST, list_AST });
									}
								}
							}
							break;
						}
						case GROUP:
						{
							antlr.IToken group = null;
							antlr.collections.AST group_AST = null;
							group = LT(1);
							group_AST = astFactory.create(group);
							match(GROUP);
							if (0==inputState.guessing) {
								{
									if (!m_ObjectsOnly) {
										name_AST = name_AST.getFirstChild();
										name_AST.setNextSibling(null);
										name_AST = NodeByCombiningTokens(AvailabilityGroup, new AST[] { name_AST, group_AST });
									}
								}
							}
							break;
						}
						case LPAREN:
						case 859:
						case TO:
						case COLCOL:
						{
							break;
						}
						default:
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						 }
					}
					if (0==inputState.guessing) {
						{
							// With m_ObjectsOnly set the method returns before its final
							// assignment, so returnAST still holds the tree objectName left in it,
							// and no retyping happens.
							if (m_ObjectsOnly) {
								return;
							}
							permissionObject_AST = currentAST.root;
							
							// When the next token is COLCOL and the name has exactly one child,
							// that child replaces the name and is retyped as Keyword. A one-part
							// name x before :: becomes a bare Keyword node x, while a name with
							// two or more children keeps its shape.
							if (LA(1) == COLCOL && name_AST.getFirstChild() != null && name_AST.getFirstChild().getNextSibling() == null)
							{
								name_AST = name_AST.getFirstChild();
								name_AST.Type = Keyword;
							}
							permissionObject_AST = name_AST;
							
							currentAST.root = permissionObject_AST;
							if ( (null != permissionObject_AST) && (null != permissionObject_AST.getFirstChild()) )
								currentAST.child = permissionObject_AST.getFirstChild();
							else
								currentAST.child = permissionObject_AST;
							currentAST.advanceChildToEnd();
						}
					}
				}
				else if ((LA(1) == DATABASE) && (LA(2) == SCOPED)) {
					antlr.collections.AST database_AST = null;
					database_AST = astFactory.create(LT(1));
					match(DATABASE);
					antlr.collections.AST scoped_AST = null;
					scoped_AST = astFactory.create(LT(1));
					match(SCOPED);
					antlr.collections.AST credential_AST = null;
					credential_AST = astFactory.create(LT(1));
					// CREDENTIAL is not part of the lookahead test, so DATABASE SCOPED followed by
					// another token fails in match.
					match(CREDENTIAL);
					if (0==inputState.guessing) {
						permissionObject_AST = currentAST.root;
						permissionObject_AST = NodeByCombiningTokens(PermissionDatabaseScopedCredential, new AST[] { database_AST, scoped_AST, credential_AST });
						currentAST.root = permissionObject_AST;
						if ( (null != permissionObject_AST) && (null != permissionObject_AST.getFirstChild()) )
							currentAST.child = permissionObject_AST.getFirstChild();
						else
							currentAST.child = permissionObject_AST;
						currentAST.advanceChildToEnd();
					}
				}
				else if ((LA(1) == DATABASE) && (tokenSet_145_.member(LA(2)))) {
					antlr.collections.AST database_AST = null;
					database_AST = astFactory.create(LT(1));
					match(DATABASE);
					if (0==inputState.guessing) {
						permissionObject_AST = currentAST.root;
						permissionObject_AST = NodeByCombiningTokens(PermissionDatabase, new AST[] { database_AST });
						currentAST.root = permissionObject_AST;
						if ( (null != permissionObject_AST) && (null != permissionObject_AST.getFirstChild()) )
							currentAST.child = permissionObject_AST.getFirstChild();
						else
							currentAST.child = permissionObject_AST;
						currentAST.advanceChildToEnd();
					}
				}
				else if ((LA(1) == XML) && (LA(2) == SCHEMA)) {
					antlr.collections.AST xml_AST = null;
					xml_AST = astFactory.create(LT(1));
					match(XML);
					antlr.collections.AST schema_AST = null;
					schema_AST = astFactory.create(LT(1));
					match(SCHEMA);
					antlr.collections.AST collection_AST = null;
					collection_AST = astFactory.create(LT(1));
					match(COLLECTION);
					if (0==inputState.guessing) {
						permissionObject_AST = currentAST.root;
						permissionObject_AST = NodeByCombiningTokens(PermissionXmlSchemaCollection, new AST[] { xml_AST, schema_AST, collection_AST });
						currentAST.root = permissionObject_AST;
						if ( (null != permissionObject_AST) && (null != permissionObject_AST.getFirstChild()) )
							currentAST.child = permissionObject_AST.getFirstChild();
						else
							currentAST.child = permissionObject_AST;
						currentAST.advanceChildToEnd();
					}
				}
				else if ((LA(1) == ASYMMETRIC) && (LA(2) == KEY)) {
					antlr.collections.AST asymmetric_AST = null;
					asymmetric_AST = astFactory.create(LT(1));
					match(ASYMMETRIC);
					antlr.collections.AST key_AST = null;
					key_AST = astFactory.create(LT(1));
					match(KEY);
					if (0==inputState.guessing) {
						permissionObject_AST = currentAST.root;
						permissionObject_AST = NodeByCombiningTokens(PermissionAsymmetricKey, new AST[] { asymmetric_AST, key_AST });
						currentAST.root = permissionObject_AST;
						if ( (null != permissionObject_AST) && (null != permissionObject_AST.getFirstChild()) )
							currentAST.child = permissionObject_AST.getFirstChild();
						else
							currentAST.child = permissionObject_AST;
						currentAST.advanceChildToEnd();
					}
				}
				else if ((LA(1) == SYMMETRIC) && (LA(2) == KEY)) {
					antlr.collections.AST symmetric_AST = null;
					symmetric_AST = astFactory.create(LT(1));
					match(SYMMETRIC);
					antlr.collections.AST key_AST = null;
					key_AST = astFactory.create(LT(1));
					match(KEY);
					if (0==inputState.guessing) {
						permissionObject_AST = currentAST.root;
						permissionObject_AST = NodeByCombiningTokens(PermissionSymmetricKey, new AST[] { symmetric_AST, key_AST });
						currentAST.root = permissionObject_AST;
						if ( (null != permissionObject_AST) && (null != permissionObject_AST.getFirstChild()) )
							currentAST.child = permissionObject_AST.getFirstChild();
						else
							currentAST.child = permissionObject_AST;
						currentAST.advanceChildToEnd();
					}
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
				
				break;
			}
			}
			// Null while guessing, since every branch assigns permissionObject_AST only when
			// inputState.guessing is zero.
			returnAST = permissionObject_AST;
		}
		
		/// <summary>
		/// Reads one or more grantees separated by commas and puts them under a new node whose text
		/// is GrantIdentifierList. For example, a, PUBLIC gives that node with two children: the
		/// identifier tree for a and the Identifier node made from PUBLIC.
		/// </summary>
		public void grantIdentifierList() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST grantIdentifierList_AST = null;
			
			grantIdentifier();
			if (0==inputState.guessing) {
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;) {
					if ((LA(1) == COMMA)) {
						match(COMMA);
						grantIdentifier();
						if (0==inputState.guessing) {
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			if ( 0==inputState.guessing ) {
				grantIdentifierList_AST = currentAST.root;
				// make puts the new node first and the collected sibling run under it as children;
				// the reset that follows lets later appends land after the last child.
				grantIdentifierList_AST = astFactory.make( (new ASTArray(2)).add(astFactory.create(8,"GrantIdentifierList")).add(grantIdentifierList_AST));
				currentAST.root = grantIdentifierList_AST;
				if ( (null != grantIdentifierList_AST) && (null != grantIdentifierList_AST.getFirstChild()) )
					currentAST.child = grantIdentifierList_AST.getFirstChild();
				else
					currentAST.child = grantIdentifierList_AST;
				currentAST.advanceChildToEnd();
			}
			grantIdentifierList_AST = currentAST.root;
			returnAST = grantIdentifierList_AST;
		}
		
		/// <summary>
		/// PUBLIC and NULL are matched as their own tokens, and each is passed to
		/// NodeByCombiningTokens with the Identifier type so it takes the place of a grantee name.
		/// Any other token in tokenSet_2_ goes through identifier, and its tree is used unchanged.
		/// </summary>
		public void grantIdentifier() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST grantIdentifier_AST = null;
			
			switch ( LA(1) )
			{
			case PUBLIC:
			{
				antlr.collections.AST tmp443_AST = null;
				tmp443_AST = astFactory.create(LT(1));
				match(PUBLIC);
				if (0==inputState.guessing) {
					grantIdentifier_AST = currentAST.root;
					{
						grantIdentifier_AST = NodeByCombiningTokens(Identifier, new AST[] { tmp443_AST });
						currentAST.root = grantIdentifier_AST;
						if ( (null != grantIdentifier_AST) && (null != grantIdentifier_AST.getFirstChild()) )
							currentAST.child = grantIdentifier_AST.getFirstChild();
						else
							currentAST.child = grantIdentifier_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			case NULL:
			{
				antlr.collections.AST tmp444_AST = null;
				tmp444_AST = astFactory.create(LT(1));
				match(NULL);
				if (0==inputState.guessing) {
					grantIdentifier_AST = currentAST.root;
					{
						grantIdentifier_AST = NodeByCombiningTokens(Identifier, new AST[] { tmp444_AST });
						currentAST.root = grantIdentifier_AST;
						if ( (null != grantIdentifier_AST) && (null != grantIdentifier_AST.getFirstChild()) )
							currentAST.child = grantIdentifier_AST.getFirstChild();
						else
							currentAST.child = grantIdentifier_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			default:
			{
				// Reached only after the PUBLIC and NULL labels fail, so those two tokens never go
				// through identifier.
				if ((tokenSet_2_.member(LA(1)))) {
					identifier();
					if (0==inputState.guessing) {
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					grantIdentifier_AST = currentAST.root;
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
				break;
			}
			}
			returnAST = grantIdentifier_AST;
		}
		
		/// <summary>
		/// Parses one permission with an optional parenthesised column list. permission_AST and
		/// columns_AST are captured from returnAST right after each call, because the next rule
		/// call would overwrite that field.
		/// </summary>
		public void grantPermissionGroup() //throws RecognitionException, TokenStreamException
{
			
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST grantPermissionGroup_AST = null;
			antlr.collections.AST permission_AST = null;
			antlr.collections.AST columns_AST = null;
			
			grantPermission();
			if (0==inputState.guessing) {
				permission_AST=returnAST;
			}
			{
				// The token after the permission must end the group or start a column list. LPAREN
				// triggers columnList, while COMMA, TO and two numbered token types leave
				// columns_AST null.
				switch ( LA(1) )
				{
				case COMMA:
				case LPAREN:
				case 779:
				case 859:
				case TO:
				{
					{
						{
							switch ( LA(1) )
							{
							case LPAREN:
							{
								columnList();
								if (0==inputState.guessing) {
									columns_AST=returnAST;
								}
								break;
							}
							case COMMA:
							case 779:
							case 859:
							case TO:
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
							}
					}
					break;
				}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			if ( 0==inputState.guessing ) {
				grantPermissionGroup_AST = currentAST.root;
				// The nested make gives PermissionGroup(Permission(permission), columns), with
				// columns_AST still null when no column list was given.
				grantPermissionGroup_AST = astFactory.make( (new ASTArray(3)).add(astFactory.create(PermissionGroup,"PermissionGroup")).add(astFactory.make( (new ASTArray(2)).add(astFactory.create(Permission,"Permission")).add(permission_AST))).add(columns_AST));
				currentAST.root = grantPermissionGroup_AST;
				if ( (null != grantPermissionGroup_AST) && (null != grantPermissionGroup_AST.getFirstChild()) )
					currentAST.child = grantPermissionGroup_AST.getFirstChild();
				else
					currentAST.child = grantPermissionGroup_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = grantPermissionGroup_AST;
		}
		
	}
}
