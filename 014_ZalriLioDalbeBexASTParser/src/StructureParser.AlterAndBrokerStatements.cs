namespace ZalriLio.DalbeBex.ASTParser;

using antlr;
using NoViableAltException=antlr.NoViableAltException;
using NoViableAltForCharException=antlr.NoViableAltForCharException;
using SemanticException=antlr.SemanticException;
using ParserSharedInputState=antlr.ParserSharedInputState;
using BitSet=antlr.collections.impl.BitSet;
using AST=antlr.collections.AST;

internal partial class StructureParser
	: global::antlr.LLkParser, IStructureParser
{
	public void alterStatement() //throws RecognitionException, TokenStreamException
{
		this.returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST alterStatement_AST = null;
		antlr.IToken  tok0 = null;
		antlr.collections.AST tok0_AST = null;
		antlr.collections.AST sproc_AST = null;
		antlr.collections.AST function_AST = null;
		antlr.collections.AST trigger_AST = null;
		antlr.collections.AST view_AST = null;
		antlr.collections.AST wlm_AST = null;
		antlr.collections.AST table_AST = null;
		antlr.collections.AST seqn_AST = null;
		antlr.collections.AST search_AST = null;
		antlr.collections.AST assembly_AST = null;
		antlr.collections.AST xml_schema_AST = null;
		antlr.IToken  partition_AST_tmp = null;
		antlr.collections.AST partition_AST = null;
		antlr.collections.AST pfunc_AST = null;
		antlr.collections.AST pschm_AST = null;
		antlr.IToken  fulltext_AST_tmp = null;
		antlr.collections.AST fulltext_AST = null;
		antlr.collections.AST fcat_AST = null;
		antlr.collections.AST ftidx_AST = null;
		antlr.collections.AST ftstoplist_AST = null;
		antlr.collections.AST authz_AST = null;
		antlr.collections.AST idx_AST = null;
		antlr.IToken  role_AST_tmp = null;
		antlr.collections.AST role_AST = null;
		antlr.collections.AST role_add = null;
		antlr.collections.AST role_del = null;
		antlr.collections.AST role_member_AST = null;
		antlr.collections.AST rolemember = null;
		antlr.collections.AST others_AST = null;
		antlr.collections.AST dbkey_AST = null;
		antlr.collections.AST schema_AST = null;
		antlr.collections.AST message_AST = null;
		antlr.collections.AST queue_AST = null;
		antlr.collections.AST service_AST = null;
		antlr.collections.AST route_AST = null;
		antlr.collections.AST cert_AST = null;
		antlr.collections.AST remote_AST = null;
		antlr.collections.AST credential_AST = null;
		antlr.collections.AST login_AST = null;
		antlr.collections.AST user_AST = null;
		antlr.collections.AST endpoint_AST = null;
		antlr.collections.AST approle_AST = null;
		antlr.collections.AST asymkey_AST = null;
		antlr.collections.AST masterkey_AST = null;
		antlr.collections.AST symkey_AST = null;
		antlr.collections.AST serverrole_AST = null;
		antlr.collections.AST event_AST = null;
		antlr.collections.AST serverconfig_AST = null;
		antlr.collections.AST secpolicy_AST = null;
		antlr.collections.AST rp_AST = null;
		antlr.collections.AST rp_sd_AST = null;
		
		AST lexerOpts_AST = null;
		lexerOpts_AST = LexerOpts();
		
		tok0 = LT(1);
		tok0_AST = astFactory.create(tok0);
		
		match(ALTER);
		switch (  LA(1) )
		{
		case PROCEDURE:
		case PROC:
		{
			createProcedureStatement();
			if (0 == inputState.guessing)
			{
				sproc_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST proc = sproc_AST.getFirstChild();
				AST rest = sproc_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterProcedureStatement, tok0_AST, proc), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case FUNCTION:
		{
			createFunctionStatement();
			if (0 == inputState.guessing)
			{
				function_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST func = function_AST.getFirstChild();
				AST rest = function_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterFunctionStatement, tok0_AST, func), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case TRIGGER:
		{
			createTriggerStatement();
			if (0 == inputState.guessing)
			{
				trigger_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST trig = trigger_AST.getFirstChild();
				AST rest = trigger_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterTriggerStatement, tok0_AST, trig), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case VIEW:
		{
			createViewStatement();
			if (0 == inputState.guessing)
			{
				view_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST view = view_AST.getFirstChild();
				AST rest = view_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterViewStatement, tok0_AST, view), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case WORKLOAD:
		{
			createWorkloadGroupStatement();
			if (0 == inputState.guessing)
			{
				wlm_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST name = wlm_AST;
				AST rest1 = wlm_AST.getNextSibling();
				AST rest2 = rest1.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterWorkloadGroupStatement, tok0_AST, name, rest1), rest2, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case TABLE:
		{
			alterTableStatement();
			if (0 == inputState.guessing)
			{
				table_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST table = table_AST.getFirstChild();
				AST rest = table_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterTableStatement, tok0_AST, table), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case SEQUENCE:
		{
			alterSequenceStatement();
			if (0 == inputState.guessing)
			{
				seqn_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST sequence = seqn_AST.getFirstChild();
				AST rest = seqn_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterSequenceStatement, tok0_AST, sequence), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case SEARCH:
		{
			alterSearchPropertyListStatement();
			if (0 == inputState.guessing)
			{
				search_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST search = search_AST.getFirstChild();
				AST rest = search_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterSearchPropertyListStatement, tok0_AST, search), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case ASSEMBLY:
		{
			alterAssemblyStatement();
			if (0 == inputState.guessing)
			{
				assembly_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST asembl = assembly_AST.getFirstChild();
				AST rest = assembly_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterAssemblyStatement, tok0_AST, asembl), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case XML:
		{
			alterXMLSchemaCollectionStatement();
			if (0 == inputState.guessing)
			{
				xml_schema_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST xml_schema = xml_schema_AST.getFirstChild();
				AST rest = xml_schema_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterXmlSchemaCollectionStatement, tok0_AST, xml_schema), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case PARTITION:
		{
			partition_AST_tmp = LT(1);
			partition_AST = astFactory.create(partition_AST_tmp);
			match(PARTITION);
			switch ( LA(1) )
			{
			case FUNCTION:
			{
				alterPartitionFunctionStatement();
				if (0 == inputState.guessing)
				{
					pfunc_AST = returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					alterStatement_AST = currentAST.root;
					if (m_ObjectsOnly) return;
					
					AST pfunc = pfunc_AST.getFirstChild();
					AST rest = pfunc_AST.getNextSibling();
					alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterPartitionFunctionStatement, tok0_AST, partition_AST, pfunc), rest, lexerOpts_AST);
					currentAST.root = alterStatement_AST;
					if (alterStatement_AST != null &&
						alterStatement_AST.getFirstChild() != null) {
						currentAST.child = alterStatement_AST.getFirstChild();
					} else {
						currentAST.child = alterStatement_AST;
					}
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SCHEME:
			{
				alterPartitionSchemeStatement();
				if (0 == inputState.guessing)
				{
					pschm_AST = returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					alterStatement_AST = currentAST.root;
					if (m_ObjectsOnly) return;
					
					AST pschm = pschm_AST.getFirstChild();
					AST rest = pschm_AST.getNextSibling();
					alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterPartitionSchemeStatement, tok0_AST, partition_AST, pschm), rest, lexerOpts_AST);
					currentAST.root = alterStatement_AST;
					if (alterStatement_AST != null &&
						alterStatement_AST.getFirstChild() != null) {
						currentAST.child = alterStatement_AST.getFirstChild();
					} else {
						currentAST.child = alterStatement_AST;
					}
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			break;
		}
		case FULLTEXT:
		{
			fulltext_AST_tmp = LT(1);
			fulltext_AST = astFactory.create(fulltext_AST_tmp);
			match(FULLTEXT);
			switch ( LA(1) )
			{
			case CATALOG:
			{
				alterFulltextCatalogStatement();
				if (0 == inputState.guessing)
				{
					fcat_AST = returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					alterStatement_AST = currentAST.root;
					if (m_ObjectsOnly) return;
					
					alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterMiscStatement, tok0_AST), fulltext_AST, fcat_AST);
					currentAST.root = alterStatement_AST;
					if (alterStatement_AST != null &&
						alterStatement_AST.getFirstChild() != null) {
						currentAST.child = alterStatement_AST.getFirstChild();
					} else {
						currentAST.child = alterStatement_AST;
					}
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case INDEX:
			{
				alterFulltextIndexStatement();
				if (0 == inputState.guessing)
				{
					ftidx_AST = returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					alterStatement_AST = currentAST.root;
					if (m_ObjectsOnly) return;
					
					AST ftidx = ftidx_AST.getFirstChild();
					AST rest = ftidx_AST.getNextSibling();
					alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterFulltextIndexStatement, tok0_AST, fulltext_AST, ftidx), rest, lexerOpts_AST);
					currentAST.root = alterStatement_AST;
					if (alterStatement_AST != null &&
						alterStatement_AST.getFirstChild() != null) {
						currentAST.child = alterStatement_AST.getFirstChild();
					} else {
						currentAST.child = alterStatement_AST;
					}
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case STOPLIST:
			{
				alterFulltextStoplistStatement();
				if (0 == inputState.guessing)
				{
					ftstoplist_AST = returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					alterStatement_AST = currentAST.root;
					if (m_ObjectsOnly) return;
					
					AST lst = ftstoplist_AST.getFirstChild();
					AST rest = lst.getNextSibling();
					alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterFulltextStoplistStatement, tok0_AST, fulltext_AST, lst), rest, lexerOpts_AST);
					currentAST.root = alterStatement_AST;
					if (alterStatement_AST != null &&
						alterStatement_AST.getFirstChild() != null) {
						currentAST.child = alterStatement_AST.getFirstChild();
					} else {
						currentAST.child = alterStatement_AST;
					}
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			break;
		}
		case AUTHORIZATION:
		{
			alterAuthorizationStatement();
			if (0 == inputState.guessing)
			{
				authz_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST authz = authz_AST.getFirstChild();
				AST rest = authz_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterAuthorizationStatement, tok0_AST, authz), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case INDEX:
		{
			alterIndexStatement();
			if (0 == inputState.guessing)
			{
				idx_AST = returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				if (m_ObjectsOnly) return;
				
				AST idx = idx_AST.getFirstChild();
				AST rest = idx_AST.getNextSibling();
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterIndexStatement, tok0_AST, idx), rest, lexerOpts_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case ROLE:
		{
			role_AST_tmp = LT(1);
			role_AST = astFactory.create(role_AST_tmp);
			match(ROLE);
			identifier();
			if (0 == inputState.guessing)
			{
				role_add = returnAST;
			}
			switch ( LA(1) )
			{
			case ADD:
			case DROP:
			{
				{
					switch ( LA(1) )
					{
					case ADD:
					{
						{
							astFactory.create(LT(1));
							match(ADD);
							
							IToken mtok = LT(1);
							AST member = astFactory.create(mtok);
							
							match(MEMBER);
							identifier();
							if (0 == inputState.guessing)
							{
								role_del = returnAST;
							}
							if ( 0 == inputState.guessing )
							{
								alterStatement_AST = currentAST.root;
								if (m_ObjectsOnly) return;
								
								alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterRoleAddMemberStatement, tok0_AST, role_AST), astFactory.make(astFactory.create(RoleName, "RoleName"), astFactory.make(astFactory.create(NoStoreObjectName), role_add)), astFactory.make(astFactory.create(NoStoreObjectName), role_del), lexerOpts_AST);
								currentAST.root = alterStatement_AST;
								if (alterStatement_AST != null &&
									alterStatement_AST.getFirstChild() != null) {
									currentAST.child = alterStatement_AST.getFirstChild();
								} else {
									currentAST.child = alterStatement_AST;
								}
								currentAST.advanceChildToEnd();
							}
						}
						break;
					}
					case DROP:
					{
						{
							alterRoleStatement();
							if (0 == inputState.guessing)
							{
								role_member_AST = returnAST;
							}
							if ( 0 == inputState.guessing )
							{
								alterStatement_AST = currentAST.root;
								alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterMiscStatement, tok0_AST), role_member_AST);
								currentAST.root = alterStatement_AST;
								if (alterStatement_AST != null &&
									alterStatement_AST.getFirstChild() != null) {
									currentAST.child = alterStatement_AST.getFirstChild();
								} else {
									currentAST.child = alterStatement_AST;
								}
								currentAST.advanceChildToEnd();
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
				break;
			}
			case WITH:
			{
				{
					alterRoleStatement();
					if (0 == inputState.guessing)
					{
						rolemember = returnAST;
					}
					if ( 0 == inputState.guessing )
					{
						alterStatement_AST = currentAST.root;
						alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterMiscStatement, tok0_AST), rolemember);
						currentAST.root = alterStatement_AST;
						if (alterStatement_AST != null &&
							alterStatement_AST.getFirstChild() != null) {
							currentAST.child = alterStatement_AST.getFirstChild();
						} else {
							currentAST.child = alterStatement_AST;
						}
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			break;
		}
		case DATABASE:
		case SERVER:
		case CERTIFICATE:
		case SCHEMA:
		case SECURITY:
		case EVENT:
		case QUEUE:
		case SERVICE:
		case MESSAGE:
		case AVAILABILITY:
		case MASTER:
		case ROUTE:
		case REMOTE:
		case USER:
		case CREDENTIAL:
		case LOGIN:
		case ASYMMETRIC:
		case ENDPOINT:
		case APPLICATION:
		case SYMMETRIC:
		{
			{
				switch ( LA(1) )
				{
				case DATABASE:
				{
					alterDBOrEncKeyStatement();
					if (0 == inputState.guessing)
					{
						dbkey_AST = returnAST;
					}
					break;
				}
				case SCHEMA:
				{
					alterSchemaStatement();
					if (0 == inputState.guessing)
					{
						schema_AST = returnAST;
					}
					break;
				}
				case MESSAGE:
				{
					alterMessageTypeStatement();
					if (0 == inputState.guessing)
					{
						message_AST = returnAST;
					}
					break;
				}
				case QUEUE:
				{
					alterQueueStatement();
					if (0 == inputState.guessing)
					{
						queue_AST = returnAST;
					}
					break;
				}
				case SERVICE:
				{
					alterServiceStatement();
					if (0 == inputState.guessing)
					{
						service_AST = returnAST;
					}
					break;
				}
				case ROUTE:
				{
					alterRouteStatement();
					if (0 == inputState.guessing)
					{
						route_AST = returnAST;
					}
					break;
				}
				case CERTIFICATE:
				{
					alterCertificateStatement();
					if (0 == inputState.guessing)
					{
						cert_AST = returnAST;
					}
					break;
				}
				case REMOTE:
				{
					alterRemoteServiceBindingStatement();
					if (0 == inputState.guessing)
					{
						remote_AST = returnAST;
					}
					break;
				}
				case CREDENTIAL:
				{
					alterCredentialStatement();
					if (0 == inputState.guessing)
					{
						credential_AST = returnAST;
					}
					break;
				}
				case LOGIN:
				{
					alterLoginStatement();
					if (0 == inputState.guessing)
					{
						login_AST = returnAST;
					}
					break;
				}
				case USER:
				{
					alterUserStatement();
					if (0 == inputState.guessing)
					{
						user_AST = returnAST;
					}
					break;
				}
				case ENDPOINT:
				{
					alterEndpointStatement();
					if (0 == inputState.guessing)
					{
						endpoint_AST = returnAST;
					}
					break;
				}
				case APPLICATION:
				{
					alterApplicationRoleStatement();
					if (0 == inputState.guessing)
					{
						approle_AST = returnAST;
					}
					break;
				}
				case ASYMMETRIC:
				{
					alterAsymmetricKeyStatement();
					if (0 == inputState.guessing)
					{
						asymkey_AST = returnAST;
					}
					break;
				}
				case MASTER:
				{
					alterMasterKeyStatement();
					if (0 == inputState.guessing)
					{
						masterkey_AST = returnAST;
					}
					break;
				}
				case SYMMETRIC:
				{
					alterSymmetricKeyStatement();
					if (0 == inputState.guessing)
					{
						symkey_AST = returnAST;
					}
					break;
				}
				case EVENT:
				{
					alterEventSessionStatement();
					if (0 == inputState.guessing)
					{
						event_AST = returnAST;
					}
					break;
				}
				case AVAILABILITY:
				{
					alterAvailabilityGroupStatement();
					if (0 == inputState.guessing)
					{
						others_AST = returnAST;
					}
					break;
				}
				case SECURITY:
				{
					alterSecurityPolicyStatement();
					if (0 == inputState.guessing)
					{
						secpolicy_AST = returnAST;
					}
					break;
				}
				default:
					if ((LA(1)==SERVER) && (LA(2)==ROLE))
					{
						alterServerRoleStatement();
						if (0 == inputState.guessing)
						{
							serverrole_AST = returnAST;
						}
					}
					else if ((LA(1)==SERVER) && (LA(2)==CONFIGURATION))
					{
						alterServerConfigurationStatement();
						if (0 == inputState.guessing)
						{
							serverconfig_AST = returnAST;
						}
					}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				break;
				}
			}
			if ( 0 == inputState.guessing )
			{
				alterStatement_AST = currentAST.root;
				alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterMiscStatement, tok0_AST), dbkey_AST, idx_AST, schema_AST, message_AST, queue_AST, service_AST, route_AST, cert_AST, remote_AST, assembly_AST, partition_AST, pfunc_AST, pschm_AST, credential_AST, login_AST, user_AST, xml_schema_AST, endpoint_AST, approle_AST, asymkey_AST, masterkey_AST, symkey_AST, role_member_AST, serverrole_AST, rp_sd_AST, fulltext_AST, fcat_AST, ftidx_AST, authz_AST, event_AST, serverconfig_AST, secpolicy_AST);
				currentAST.root = alterStatement_AST;
				if (alterStatement_AST != null &&
					alterStatement_AST.getFirstChild() != null) {
					currentAST.child = alterStatement_AST.getFirstChild();
				} else {
					currentAST.child = alterStatement_AST;
				}
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case EXTERNAL:
		{
			{
				alterExternalResourcePool();
				if (0 == inputState.guessing)
				{
					others_AST = returnAST;
				}
			}
			break;
		}
		default:
			if ((LA(1)==RESOURCE) && (LA(2)==POOL))
			{
				createResourcePoolStatement();
				if (0 == inputState.guessing)
				{
					rp_AST = returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					alterStatement_AST = currentAST.root;
					if (m_ObjectsOnly) return;
					
					AST rp_name = rp_AST;
					AST rp_unknowns = rp_AST.getNextSibling();
					AST rp_knowns = rp_unknowns.getNextSibling();
					alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterResourcePoolStatement, tok0_AST, rp_name, rp_unknowns), rp_knowns, lexerOpts_AST);
					currentAST.root = alterStatement_AST;
					if (alterStatement_AST != null &&
						alterStatement_AST.getFirstChild() != null) {
						currentAST.child = alterStatement_AST.getFirstChild();
					} else {
						currentAST.child = alterStatement_AST;
					}
					currentAST.advanceChildToEnd();
				}
			}
			else if ((LA(1)==RESOURCE) && (LA(2)==GOVERNOR))
			{
				alterResourceGovernor();
				if (0 == inputState.guessing)
				{
					rp_sd_AST = returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					alterStatement_AST = currentAST.root;
					
					alterStatement_AST = astFactory.make(NodeByCombiningTokens(AlterMiscStatement, tok0_AST), rp_sd_AST);
					currentAST.root = alterStatement_AST;
					if (alterStatement_AST != null &&
						alterStatement_AST.getFirstChild() != null) {
						currentAST.child = alterStatement_AST.getFirstChild();
					} else {
						currentAST.child = alterStatement_AST;
					}
					currentAST.advanceChildToEnd();
				}
			}
			else 
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			break;
		}
		returnAST = alterStatement_AST;
	}
	
	public void getConversationGroupStatement() //throws RecognitionException, TokenStreamException
{
		this.returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST getconversationgroup_AST = null;
		antlr.collections.AST GET_AST = null;
		GET_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, GET_AST);
		match(GET);
		antlr.collections.AST CONVERSATION_AST = null;
		CONVERSATION_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, CONVERSATION_AST);
		match(CONVERSATION);
		antlr.collections.AST GROUP_AST = null;
		GROUP_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, GROUP_AST);
		match(GROUP);
		antlr.collections.AST Variable1_AST = null;
		Variable1_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, Variable1_AST);
		match(Variable);
		antlr.collections.AST FROM2_AST = null;
		FROM2_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, FROM2_AST);
		match(FROM);
		objectName();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		getconversationgroup_AST = currentAST.root;
		returnAST = getconversationgroup_AST;
	}
	
	public void sendStatement() //throws RecognitionException, TokenStreamException
{
		this.returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST sendstatement_AST = null;
		antlr.collections.AST SEND_AST = null;
		SEND_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, SEND_AST);
		match(SEND);
		antlr.collections.AST ON_AST = null;
		ON_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, ON_AST);
		match(ON);
		antlr.collections.AST CONVERSATION_AST = null;
		CONVERSATION_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, CONVERSATION_AST);
		match(CONVERSATION);
		if ((tokenSet_39_.member(LA(1))))
		{
			conversationHandle();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
		}
		else if ((LA(1)==LPAREN))
		{
			antlr.collections.AST LPAREN3_AST = null;
			LPAREN3_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, LPAREN3_AST);
			match(LPAREN);
			conversationHandle();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				while (((LA(1)==COMMA)))
				{
					antlr.collections.AST COMMA4_AST = null;
					COMMA4_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, COMMA4_AST);
					match(COMMA);
					conversationHandle();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
			}
			antlr.collections.AST RPAREN5_AST = null;
			RPAREN5_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, RPAREN5_AST);
			match(RPAREN);
		}
		else 
		{
			throw new NoViableAltException(LT(1), getFilename());
		}
		
		if (((LA(1)==MESSAGE))&&((LA(2)==TYPE)))
		{
			antlr.collections.AST MESSAGE6_AST = null;
			MESSAGE6_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, MESSAGE6_AST);
			match(MESSAGE);
			antlr.collections.AST TYPE7_AST = null;
			TYPE7_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, TYPE7_AST);
			match(TYPE);
			if ((tokenSet_2_.member(LA(1))))
			{
				identifier();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else if ((LA(1)==Variable))
			{
				antlr.collections.AST Variable8_AST = null;
				Variable8_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, Variable8_AST);
				match(Variable);
			}
			else 
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
		}
		else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
		}
		else 
		{
			throw new NoViableAltException(LT(1), getFilename());
		}
		
		if (((LA(1)==LPAREN))&&((tokenSet_40_.member(LA(2)))))
		{
			antlr.collections.AST LPAREN9_AST = null;
			LPAREN9_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, LPAREN9_AST);
			match(LPAREN);
			expression();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			antlr.collections.AST RPAREN10_AST = null;
			RPAREN10_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, RPAREN10_AST);
			match(RPAREN);
		}
		else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
		}
		else 
		{
			throw new NoViableAltException(LT(1), getFilename());
		}
		
		sendstatement_AST = currentAST.root;
		returnAST = sendstatement_AST;
	}
	
	public void receiveStatement() //throws RecognitionException, TokenStreamException
{
		this.returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST receivestatement_AST = null;
		antlr.collections.AST RECEIVE_AST = null;
		RECEIVE_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, RECEIVE_AST);
		match(RECEIVE);
		{
			if ((LA(1)==TOP))
			{
				antlr.collections.AST x1_AST = null;
				x1_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, x1_AST);
				match(TOP);
				antlr.collections.AST x2_AST = null;
				x2_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, x2_AST);
				match(LPAREN);
				expression();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				antlr.collections.AST x3_AST = null;
				x3_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, x3_AST);
				match(RPAREN);
			}
			else if ((tokenSet_41_.member(LA(1)))) {
			}
			else 
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
		}
		selectList();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		antlr.collections.AST x4_AST = null;
		x4_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, x4_AST);
		match(FROM);
		noStoreObjectName();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{
			if ((LA(1)==INTO))
			{
				antlr.collections.AST x5_AST = null;
				x5_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, x5_AST);
				match(INTO);
				antlr.collections.AST x6_AST = null;
				x6_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, x6_AST);
				match(Variable);
			}
			else if ((tokenSet_42_.member(LA(1)))) {
			}
			else 
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
		}
		{
			if ((LA(1)==WHERE))
			{
				antlr.collections.AST x7_AST = null;
				x7_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, x7_AST);
				match(WHERE);
				identifier();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				match(EQUALS);
				conversationHandle();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else if ((tokenSet_43_.member(LA(1)))) {
			}
			else 
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			
		}
		receivestatement_AST = currentAST.root;
		returnAST = receivestatement_AST;
	}
}
