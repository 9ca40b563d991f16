/*
 * Parses one CREATE statement. It matches CREATE and an optional OR ALTER, then uses the next one
 * or two tokens to pick one of many object-specific sub-rules. Each sub-rule leaves its tree in
 * the shared returnAST field, and this method reads it straight after the call. Unless a predicate
 * is being guessed or m_ObjectsOnly is set, that result is rebuilt into a new tree. Its root comes
 * from NodeByCombiningTokens over the CREATE node and any leading keyword nodes. Its children are
 * the rest of the sub-result, followed by the tree from LexerOpts. A token that no branch accepts
 * raises NoViableAltException.
 */
using ASTPair = antlr.ASTPair;
using ASTArray = antlr.collections.impl.ASTArray;
using IToken = antlr.IToken;

namespace  ZalriLio.DalbeBex.ASTParser {
internal partial class StructureParser : antlr.LLkParser, IStructureParser {
/// <summary>
/// Rule method for a whole CREATE statement, built on the LT, LA and match helpers of
/// antlr.LLkParser. Results pass through the returnAST field. Every sub-rule called here overwrites
/// returnAST, so each branch copies it into its own holder before doing anything else. This method
/// writes its own result there last. A caller must read returnAST right after this call returns,
/// before any other rule runs and replaces it.
/// </summary>
public void createStatement() {
		
		// Reset before anything is matched. If CREATE or a later keyword fails to match and throws
		// before any sub-rule runs, returnAST then holds no tree from an earlier rule.
		returnAST = null;
		// Fresh root and child pair for this rule. No node is added to it by child-adding calls
		// here; each tree-building branch instead replaces its root with the finished tree.
		ASTPair currentAST = new ASTPair();
		// Tree this rule produces. It stays null unless a branch's tree action runs to completion,
		// and the final statement copies it into returnAST.
		antlr.collections.AST createStatement_AST = null;
		// CREATE token and its node. Every combined root built below is made from c_AST plus zero
		// or more keyword or head nodes.
		IToken  c = null;
		antlr.collections.AST c_AST = null;
		// One holder per sub-rule result. Each holder is assigned only on its own path, so after a
		// single call all holders except the one for the branch taken remain null. The shared
		// DATABASE/CREDENTIAL/MASTER/ENDPOINT action lists many of these holders at once and
		// depends on the unused ones being null.
		antlr.collections.AST cds_1_AST = null;
		antlr.collections.AST cr_AST = null;
		antlr.collections.AST cf_AST = null;
		antlr.collections.AST cps_AST = null;
		antlr.collections.AST ct_AST = null;
		antlr.collections.AST csp_AST = null;
		antlr.collections.AST cs_AST = null;
		antlr.collections.AST cspl_AST = null;
		antlr.collections.AST ctr_AST = null;
		antlr.collections.AST cv_AST = null;
		antlr.collections.AST cu_AST = null;
		antlr.collections.AST csr_AST = null;
		antlr.collections.AST csrop_AST = null;
		antlr.collections.AST cs1_AST = null;
		antlr.collections.AST cs2_AST = null;
		antlr.collections.AST cs3_AST = null;
		antlr.collections.AST cas_AST = null;
		antlr.collections.AST ctp_AST = null;
		// Token and node for the XML keyword, consumed here before XML INDEX or XML SCHEMA is
		// handed to its sub-rule.
		IToken  xse = null;
		antlr.collections.AST cxs_AST = null;
		antlr.collections.AST cxsc_AST = null;
		antlr.collections.AST cxi_AST = null;
		// PRIMARY and XML tokens and nodes for the PRIMARY XML INDEX path. Both are consumed here,
		// so the index sub-rule starts after them.
		IToken  xp = null;
		antlr.collections.AST cpd_AST = null;
		IToken  xpe = null;
		antlr.collections.AST cew_AST = null;
		antlr.collections.AST cxpi_AST = null;
		antlr.collections.AST cxsi_AST = null;
		antlr.collections.AST csst_AST = null;
		// PARTITION token and node, consumed here before FUNCTION or SCHEME selects the sub-rule.
		IToken  par = null;
		antlr.collections.AST cpfe_AST = null;
		antlr.collections.AST cpf_AST = null;
		antlr.collections.AST cpsc_AST = null;
		antlr.collections.AST csa_AST = null;
		antlr.collections.AST cmt_AST = null;
		antlr.collections.AST ctrt_AST = null;
		antlr.collections.AST cqe_AST = null;
		antlr.collections.AST crte_AST = null;
		antlr.collections.AST crsb_AST = null;
		antlr.collections.AST clgn_AST = null;
		antlr.collections.AST carle_AST = null;
		antlr.collections.AST cak_AST = null;
		antlr.collections.AST csk_AST = null;
		antlr.collections.AST csual_AST = null;
		// FULLTEXT token and node, consumed here before CATALOG, INDEX or STOPLIST selects the
		// sub-rule.
		IToken  ft = null;
		antlr.collections.AST csync_AST = null;
		antlr.collections.AST cfs_AST = null;
		antlr.collections.AST cfi_AST = null;
		antlr.collections.AST cfss_AST = null;
		antlr.collections.AST cs11op_AST = null;
		antlr.collections.AST ccert_AST = null;
		antlr.collections.AST crae_AST = null;
		antlr.collections.AST cwge_AST = null;
		antlr.collections.AST cdbs_AST = null;
		antlr.collections.AST ccr_AST = null;
		antlr.collections.AST cep_AST = null;
		antlr.collections.AST cmk_AST = null;
		antlr.collections.AST cen_AST = null;
		antlr.collections.AST ces_AST = null;
		antlr.collections.AST eds_AST = null;
		antlr.collections.AST eff_AST = null;
		antlr.collections.AST ext_AST = null;
		antlr.collections.AST cag_AST = null;
		antlr.collections.AST ccmk_AST = null;
		antlr.collections.AST cek_AST = null;
		antlr.collections.AST erp_AST = null;
		// Scratch pair reused by most branches. head is the part merged into the combined root,
		// and tail is the sibling chain that becomes the root's children.
		antlr.collections.AST head_AST = null;
		antlr.collections.AST tail_AST = null;
		// Called before CREATE is matched, so it runs on every path, including guessing and the
		// m_ObjectsOnly early returns. Its tree is passed as the last entry to every tree built in
		// this method.
		antlr.collections.AST dsop_AST = LexerOpts();
		
		// Capture the CREATE token before match consumes it. match throws a mismatch exception if
		// LT(1) is not CREATE, so parsing only continues with c holding CREATE.
		c = LT(1);
		c_AST = astFactory.create(c);
		match(CREATE);
		{
		// Optional OR ALTER prefix. The other listed tokens are all that may directly follow
		// CREATE; they consume nothing here and are left for the dispatch below. Any other token
		// fails at once with NoViableAltException.
		switch ( LA(1) )
		{
		case OR:
		{
			astFactory.create(LT(1));
			// Once OR ALTER has been consumed, the token after ALTER is not checked by this
			// switch. The dispatch below either accepts it or throws.
			match(OR);
			astFactory.create(LT(1));
			match(ALTER);
			break;
		}
		// Keywords allowed straight after CREATE. This is the union of every group handled by the
		// dispatch switch, including EVENT, EXTERNAL and COLUMN, which are resolved there with a
		// second token of lookahead.
		case FUNCTION:
		case PROCEDURE:
		case PROC:
		case TABLE:
		case XML:
		case SCHEMA:
		case PRIMARY:
		case FULLTEXT:
		case USER:
		case DATABASE:
		case SERVER:
		case ROLE:
		case INDEX:
		case UNIQUE:
		case CLUSTERED:
		case NONCLUSTERED:
		case COLUMNSTORE:
		case SECURITY:
		case VIEW:
		case TRIGGER:
		case TYPE:
		case ASSEMBLY:
		case PARTITION:
		case SPATIAL:
		case SEQUENCE:
		case SELECTIVE:
		case RULE:
		case CREDENTIAL:
		case STATISTICS:
		case DEFAULT:
		case APPLICATION:
		case ASYMMETRIC:
		case SEARCH:
		case SYMMETRIC:
		case SYNONYM:
		case MESSAGE:
		case MASTER:
		case SERVICE:
		case CERTIFICATE:
		case CONTRACT:
		case QUEUE:
		case ROUTE:
		case REMOTE:
		case LOGIN:
		case RESOURCE:
		case WORKLOAD:
		case ENDPOINT:
		case AGGREGATE:
		case AVAILABILITY:
		case EVENT:
		case EXTERNAL:
		case COLUMN:
		{
			break;
		}
		default:
		{
			// Rejects, for example, CREATE followed by an identifier, before any sub-rule or tree
			// action runs.
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		}
		{
		// Dispatch on the object keyword. There are four shapes. Most keywords go straight to one
		// sub-rule. XML, PRIMARY, PARTITION and FULLTEXT match their keyword here and choose by
		// the next token. DATABASE, CREDENTIAL, MASTER and ENDPOINT share one generic tree action.
		// Everything else falls to the default branch, where LA(2) decides.
		switch ( LA(1) )
		{
		// Object kinds whose tree is rebuilt inside each inner branch, right after its sub-rule
		// returns.
		case FUNCTION:
		case PROCEDURE:
		case PROC:
		case TABLE:
		case XML:
		case SCHEMA:
		case PRIMARY:
		case FULLTEXT:
		case USER:
		case SERVER:
		case ROLE:
		case INDEX:
		case UNIQUE:
		case CLUSTERED:
		case NONCLUSTERED:
		case COLUMNSTORE:
		case SECURITY:
		case VIEW:
		case TRIGGER:
		case TYPE:
		case ASSEMBLY:
		case PARTITION:
		case SPATIAL:
		case SEQUENCE:
		case SELECTIVE:
		case RULE:
		case STATISTICS:
		case DEFAULT:
		case APPLICATION:
		case ASYMMETRIC:
		case SEARCH:
		case SYMMETRIC:
		case SYNONYM:
		case MESSAGE:
		case SERVICE:
		case CERTIFICATE:
		case CONTRACT:
		case QUEUE:
		case ROUTE:
		case REMOTE:
		case LOGIN:
		case RESOURCE:
		case WORKLOAD:
		case AGGREGATE:
		{
			{
			// Inner dispatch on the same token set as the enclosing case, with one branch per
			// keyword or keyword family.
			switch ( LA(1) )
			{
			case DEFAULT:
			{
				// DEFAULT is still the current token when the sub-rule starts, because this method
				// consumes nothing on this path.
				createDefaultStatement();
				// inputState.guessing is non-zero while a syntactic predicate is being tried.
				// Results are captured and trees built only in a real parse; during a guess only
				// token matching happens.
				if (0 == inputState.guessing)
				{
					cds_1_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					// With m_ObjectsOnly set, the method returns before its final statement.
					// returnAST therefore keeps whatever the sub-rule left there, and no rebuilt
					// tree is produced.
					if(m_ObjectsOnly) return;
					
					// The sub-result is read as a first node R with first child H and following
					// siblings S1, S2. H goes into the combined root beside CREATE, and S1 with
					// its siblings becomes the children. R itself is not attached. cds_1_AST must
					// be non-null here because getFirstChild is called on it directly.
					head_AST = cds_1_AST.getFirstChild();
					tail_AST = cds_1_AST.getNextSibling();
					// astFactory.make takes the first array entry as root and attaches each later
					// non-null entry as its next child, keeping the entry's own sibling chain. The
					// result is Root(CREATE, H) with children S1, S2 and then the LexerOpts tree.
					// A null tail is skipped; a null head still goes into the array given to
					// NodeByCombiningTokens.
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateDefaultStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					// Publish the rebuilt tree as this rule's root. child is set to its first
					// child, or to the root itself when it has none. advanceChildToEnd then moves
					// child past the last sibling, the usual ASTPair state after a rule builds its
					// tree.
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case RULE:
			{
				// RULE is rebuilt the same way as DEFAULT, with the combined root typed
				// CreateRuleStatement.
				createRuleStatement();
				if (0 == inputState.guessing)
				{
					cr_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cr_AST.getFirstChild();
					tail_AST = cr_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateRuleStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case FUNCTION:
			{
				// FUNCTION uses the same head and tail split. Under OR ALTER, the combined root
				// still uses only the CREATE node and the sub-result's first child.
				createFunctionStatement();
				if (0 == inputState.guessing)
				{
					cf_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cf_AST.getFirstChild();
					tail_AST = cf_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateFunctionStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			// PROCEDURE and PROC share one sub-rule and one root type, so both spellings yield the
			// same tree shape.
			case PROCEDURE:
			case PROC:
			{
				createProcedureStatement();
				if (0 == inputState.guessing)
				{
					cps_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cps_AST.getFirstChild();
					tail_AST = cps_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateProcedureStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case TABLE:
			{
				// TABLE as the first object keyword. EXTERNAL TABLE is resolved separately under
				// the default branch by two-token lookahead.
				createTableStatement();
				if (0 == inputState.guessing)
				{
					ct_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = ct_AST.getFirstChild();
					tail_AST = ct_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateTableStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SECURITY:
			{
				// SECURITY goes to the security policy sub-rule, which sees SECURITY as its
				// current token.
				createSecurityPolicyStatement();
				if (0 == inputState.guessing)
				{
					csp_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = csp_AST.getFirstChild();
					tail_AST = csp_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateSecurityPolicyStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SEQUENCE:
			{
				// SEQUENCE uses the same head and tail split, with the root typed
				// CreateSequenceStatement.
				createSequenceStatement();
				if (0 == inputState.guessing)
				{
					cs_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cs_AST.getFirstChild();
					tail_AST = cs_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateSequenceStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SEARCH:
			{
				// SEARCH goes to the search property list sub-rule.
				createSearchPropertyListStatement();
				if (0 == inputState.guessing)
				{
					cspl_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					// Unlike the head and tail branches, the root is combined from the CREATE node
					// alone. The whole search property list result, together with all its
					// siblings, becomes the children, followed by the LexerOpts tree.
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateSearchPropertyListStatement, new antlr.collections.AST[]{c_AST})).add(cspl_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case TRIGGER:
			{
				// TRIGGER uses the same head and tail split as DEFAULT.
				createTriggerStatement();
				if (0 == inputState.guessing)
				{
					ctr_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = ctr_AST.getFirstChild();
					tail_AST = ctr_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateTriggerStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case VIEW:
			{
				// VIEW is rebuilt with the sub-result's first child merged into a
				// CreateViewStatement root.
				createViewStatement();
				if (0 == inputState.guessing)
				{
					cv_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cv_AST.getFirstChild();
					tail_AST = cv_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateViewStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case USER:
			{
				// USER uses the same head and tail split.
				createUserStatement();
				if (0 == inputState.guessing)
				{
					cu_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cu_AST.getFirstChild();
					tail_AST = cu_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateUserStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case ROLE:
			{
				// ROLE here means a plain role. SERVER and APPLICATION reach their own role
				// sub-rules in separate branches.
				createRoleStatement();
				if (0 == inputState.guessing)
				{
					csr_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = csr_AST.getFirstChild();
					tail_AST = csr_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateRoleStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SERVER:
			{
				// SERVER is handed to the server role sub-rule with SERVER unconsumed.
				createServerRoleStatement();
				if (0 == inputState.guessing)
				{
					csrop_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = csrop_AST.getFirstChild();
					tail_AST = csrop_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateServerRoleStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SCHEMA:
			{
				// SCHEMA as the first object keyword. XML SCHEMA is taken by the XML branch, which
				// consumes XML first.
				createSchemaStatement();
				if (0 == inputState.guessing)
				{
					cs1_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cs1_AST.getFirstChild();
					tail_AST = cs1_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateSchemaStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			// All five tokens that can begin an index definition share one sub-rule. For example,
			// CREATE UNIQUE CLUSTERED INDEX reaches it with UNIQUE as the current token.
			case INDEX:
			case UNIQUE:
			case CLUSTERED:
			case NONCLUSTERED:
			case COLUMNSTORE:
			{
				createIndexStatement();
				if (0 == inputState.guessing)
				{
					cs2_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					// As with SEARCH, the whole index result becomes the children, and only the
					// CREATE node goes into the root.
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateIndexStatement, new antlr.collections.AST[]{c_AST})).add(cs2_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SPATIAL:
			{
				// SPATIAL has its own sub-rule but is rebuilt like plain INDEX: the root comes
				// from CREATE alone and the whole sub-result sits under it.
				createSpatialIndexStatement();
				if (0 == inputState.guessing)
				{
					cs3_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateSpatialIndexStatement, new antlr.collections.AST[]{c_AST})).add(cs3_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case ASSEMBLY:
			{
				// ASSEMBLY uses the same head and tail split.
				createAssemblyStatement();
				if (0 == inputState.guessing)
				{
					cas_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cas_AST.getFirstChild();
					tail_AST = cas_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateAssemblyStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case TYPE:
			{
				// TYPE uses the same head and tail split, with the root typed CreateTypeStatement.
				createTypeStatement();
				if (0 == inputState.guessing)
				{
					ctp_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = ctp_AST.getFirstChild();
					tail_AST = ctp_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateTypeStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case XML:
			{
				// XML is matched here, so the sub-rule starts at INDEX or SCHEMA. The XML node
				// then joins CREATE and the head in the combined root.
				xse = LT(1);
				cxs_AST = astFactory.create(xse);
				match(XML);
				{
				switch ( LA(1) )
				{
				case INDEX:
				{
					createXMLIndexStatement();
					if (0 == inputState.guessing)
					{
						cxi_AST = (antlr.collections.AST)returnAST;
					}
					if (0 == inputState.guessing)
					{
						createStatement_AST = currentAST.root;
						
						if(m_ObjectsOnly) return;
						
						head_AST = cxi_AST.getFirstChild();
						tail_AST = cxi_AST.getNextSibling();
						// For CREATE XML INDEX, the three-node root is built from CREATE, XML and
						// the first child of the XML index result, and the remaining siblings
						// follow as children.
						createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateXmlIndexStatement, new antlr.collections.AST[]{c_AST,cxs_AST,head_AST})).add(tail_AST).add(dsop_AST));
						currentAST.root = createStatement_AST;
						currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
							createStatement_AST.getFirstChild() : createStatement_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				case SCHEMA:
				{
					createXMLSchemaCollectionStatement();
					if (0 == inputState.guessing)
					{
						cxsc_AST = (antlr.collections.AST)returnAST;
					}
					if (0 == inputState.guessing)
					{
						createStatement_AST = currentAST.root;
						
						if(m_ObjectsOnly) return;
						
						head_AST = cxsc_AST.getFirstChild();
						tail_AST = cxsc_AST.getNextSibling();
						// XML SCHEMA COLLECTION is rebuilt the same way, with the root typed
						// CreateXmlSchemaCollectionStatement.
						createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateXmlSchemaCollectionStatement, new antlr.collections.AST[]{c_AST,cxs_AST,head_AST})).add(tail_AST).add(dsop_AST));
						currentAST.root = createStatement_AST;
						currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
							createStatement_AST.getFirstChild() : createStatement_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				default:
				{
					// Only INDEX or SCHEMA may follow XML; for anything else no sub-rule runs and
					// no tree is built.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				}
				break;
			}
			case PRIMARY:
			{
				// PRIMARY must be followed by XML, and match throws if it is not. Both keywords
				// are consumed before the sub-rule starts.
				xp = LT(1);
				cpd_AST = astFactory.create(xp);
				match(PRIMARY);
				xpe = LT(1);
				cew_AST = astFactory.create(xpe);
				match(XML);
				// Same sub-rule as XML INDEX. The PRIMARY and XML nodes sit in the root, which is
				// what sets CREATE PRIMARY XML INDEX apart from CREATE XML INDEX in the result.
				createXMLIndexStatement();
				if (0 == inputState.guessing)
				{
					cxpi_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cxpi_AST.getFirstChild();
					tail_AST = cxpi_AST.getNextSibling();
					// Four nodes are combined here, in order CREATE, PRIMARY, XML and the head,
					// under the type CreatePrimaryXmlIndexStatement.
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreatePrimaryXmlIndexStatement, new antlr.collections.AST[]{c_AST,cpd_AST,cew_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SELECTIVE:
			{
				// SELECTIVE is not consumed here, so the selective XML index sub-rule starts with
				// it. Only CREATE and the head form the root.
				createSelectiveXMLIndexStatement();
				if (0 == inputState.guessing)
				{
					cxsi_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cxsi_AST.getFirstChild();
					tail_AST = cxsi_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateSelectiveXmlIndexStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case STATISTICS:
			{
				// STATISTICS uses the same head and tail split.
				createStatisticsStatement();
				if (0 == inputState.guessing)
				{
					csst_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = csst_AST.getFirstChild();
					tail_AST = csst_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateStatisticsStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case PARTITION:
			{
				// PARTITION is matched here, and the following FUNCTION or SCHEME picks the
				// sub-rule. The PARTITION node becomes the second node of the combined root in
				// both cases.
				par = LT(1);
				cpfe_AST = astFactory.create(par);
				match(PARTITION);
				{
				switch ( LA(1) )
				{
				case FUNCTION:
				{
					createPartitionFunctionStatement();
					if (0 == inputState.guessing)
					{
						cpf_AST = (antlr.collections.AST)returnAST;
					}
					if (0 == inputState.guessing)
					{
						createStatement_AST = currentAST.root;
						
						if(m_ObjectsOnly) return;
						
						head_AST = cpf_AST.getFirstChild();
						tail_AST = cpf_AST.getNextSibling();
						// CREATE PARTITION FUNCTION builds its root from CREATE, PARTITION and the
						// partition function result's first child.
						createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreatePartitionFunctionStatement, new antlr.collections.AST[]{c_AST,cpfe_AST,head_AST})).add(tail_AST).add(dsop_AST));
						currentAST.root = createStatement_AST;
						currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
							createStatement_AST.getFirstChild() : createStatement_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				case SCHEME:
				{
					createPartitionSchemeStatement();
					if (0 == inputState.guessing)
					{
						cpsc_AST = (antlr.collections.AST)returnAST;
					}
					if (0 == inputState.guessing)
					{
						createStatement_AST = currentAST.root;
						
						if(m_ObjectsOnly) return;
						
						head_AST = cpsc_AST.getFirstChild();
						tail_AST = cpsc_AST.getNextSibling();
						// CREATE PARTITION SCHEME uses the same three-node root, typed
						// CreatePartitionSchemeStatement.
						createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreatePartitionSchemeStatement, new antlr.collections.AST[]{c_AST,cpfe_AST,head_AST})).add(tail_AST).add(dsop_AST));
						currentAST.root = createStatement_AST;
						currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
							createStatement_AST.getFirstChild() : createStatement_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				default:
				{
					// Only FUNCTION or SCHEME may follow PARTITION.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				}
				break;
			}
			case SYNONYM:
			{
				// SYNONYM uses the same head and tail split.
				createSynonymStatement();
				if (0 == inputState.guessing)
				{
					csa_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = csa_AST.getFirstChild();
					tail_AST = csa_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateSynonymStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case MESSAGE:
			{
				// MESSAGE goes to the message type sub-rule, which starts at MESSAGE.
				createMessageTypeStatement();
				if (0 == inputState.guessing)
				{
					cmt_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cmt_AST.getFirstChild();
					tail_AST = cmt_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateMessageTypeStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case CONTRACT:
			{
				// CONTRACT uses the same head and tail split.
				createContractStatement();
				if (0 == inputState.guessing)
				{
					ctrt_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = ctrt_AST.getFirstChild();
					tail_AST = ctrt_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateContractStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case QUEUE:
			{
				// QUEUE uses the same head and tail split.
				createQueueStatement();
				if (0 == inputState.guessing)
				{
					cqe_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cqe_AST.getFirstChild();
					tail_AST = cqe_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateQueueStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case ROUTE:
			{
				// ROUTE uses the same head and tail split.
				createRouteStatement();
				if (0 == inputState.guessing)
				{
					crte_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = crte_AST.getFirstChild();
					tail_AST = crte_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateRouteStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case REMOTE:
			{
				// REMOTE goes to the remote service binding sub-rule, which starts at REMOTE.
				createRemoteServiceBindingStatement();
				if (0 == inputState.guessing)
				{
					crsb_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = crsb_AST.getFirstChild();
					tail_AST = crsb_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateRemoteServiceBindingStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case LOGIN:
			{
				// LOGIN uses the same head and tail split.
				createLoginStatement();
				if (0 == inputState.guessing)
				{
					clgn_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = clgn_AST.getFirstChild();
					tail_AST = clgn_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateLoginStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case APPLICATION:
			{
				// APPLICATION goes to the application role sub-rule and is rebuilt like ROLE.
				createApplicationRoleStatement();
				if (0 == inputState.guessing)
				{
					carle_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = carle_AST.getFirstChild();
					tail_AST = carle_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateApplicationRoleStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case ASYMMETRIC:
			{
				// ASYMMETRIC and SYMMETRIC each have their own key sub-rule and root type, but
				// both use the head and tail split.
				createAsymmetricKeyStatement();
				if (0 == inputState.guessing)
				{
					cak_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cak_AST.getFirstChild();
					tail_AST = cak_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateAsymmetricKeyStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SYMMETRIC:
			{
				createSymmetricKeyStatement();
				if (0 == inputState.guessing)
				{
					csk_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = csk_AST.getFirstChild();
					tail_AST = csk_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateSymmetricKeyStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case AGGREGATE:
			{
				// AGGREGATE uses the same head and tail split, with the result held in csual_AST.
				createAggregateStatement();
				if (0 == inputState.guessing)
				{
					csual_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = csual_AST.getFirstChild();
					tail_AST = csual_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateAggregateStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case FULLTEXT:
			{
				// FULLTEXT is matched here. CATALOG, INDEX or STOPLIST then picks the sub-rule,
				// and the FULLTEXT node becomes the second node of each combined root.
				ft = LT(1);
				csync_AST = astFactory.create(ft);
				match(FULLTEXT);
				{
				switch ( LA(1) )
				{
				case CATALOG:
				{
					createFulltextCatalogStatement();
					if (0 == inputState.guessing)
					{
						cfs_AST = (antlr.collections.AST)returnAST;
					}
					if (0 == inputState.guessing)
					{
						createStatement_AST = currentAST.root;
						
						if(m_ObjectsOnly) return;
						
						head_AST = cfs_AST.getFirstChild();
						tail_AST = cfs_AST.getNextSibling();
						// CREATE FULLTEXT CATALOG builds its root from CREATE, FULLTEXT and the
						// catalog result's first child.
						createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateFulltextCatalogStatement, new antlr.collections.AST[]{c_AST,csync_AST,head_AST})).add(tail_AST).add(dsop_AST));
						currentAST.root = createStatement_AST;
						currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
							createStatement_AST.getFirstChild() : createStatement_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				case INDEX:
				{
					createFulltextIndexStatement();
					if (0 == inputState.guessing)
					{
						cfi_AST = (antlr.collections.AST)returnAST;
					}
					if (0 == inputState.guessing)
					{
						createStatement_AST = currentAST.root;
						
						if(m_ObjectsOnly) return;
						
						head_AST = cfi_AST.getFirstChild();
						tail_AST = cfi_AST.getNextSibling();
						// CREATE FULLTEXT INDEX is rebuilt the same way, typed
						// CreateFulltextIndexStatement.
						createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateFulltextIndexStatement, new antlr.collections.AST[]{c_AST,csync_AST,head_AST})).add(tail_AST).add(dsop_AST));
						currentAST.root = createStatement_AST;
						currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
							createStatement_AST.getFirstChild() : createStatement_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				case STOPLIST:
				{
					createFulltextStoplistStatement();
					if (0 == inputState.guessing)
					{
						cfss_AST = (antlr.collections.AST)returnAST;
					}
					if (0 == inputState.guessing)
					{
						createStatement_AST = currentAST.root;
						
						if(m_ObjectsOnly) return;
						
						head_AST = cfss_AST.getFirstChild();
						tail_AST = cfss_AST.getNextSibling();
						// CREATE FULLTEXT STOPLIST is rebuilt the same way, typed
						// CreateFulltextStoplistStatement.
						createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateFulltextStoplistStatement, new antlr.collections.AST[]{c_AST,csync_AST,head_AST})).add(tail_AST).add(dsop_AST));
						currentAST.root = createStatement_AST;
						currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
							createStatement_AST.getFirstChild() : createStatement_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
				default:
				{
					// Only CATALOG, INDEX or STOPLIST may follow FULLTEXT.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				}
				break;
			}
			case SERVICE:
			{
				// SERVICE uses the same head and tail split.
				createServiceStatement();
				if (0 == inputState.guessing)
				{
					cs11op_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cs11op_AST.getFirstChild();
					tail_AST = cs11op_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateServiceStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case CERTIFICATE:
			{
				// CERTIFICATE uses the same head and tail split.
				createCertificateStatement();
				if (0 == inputState.guessing)
				{
					ccert_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = ccert_AST.getFirstChild();
					tail_AST = ccert_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateCertificateStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case RESOURCE:
			{
				// Bare RESOURCE reaches the resource pool sub-rule. EXTERNAL RESOURCE is resolved
				// under the default branch instead.
				createResourcePoolStatement();
				if (0 == inputState.guessing)
				{
					crae_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					// This split differs from the others. The sub-result's first node A and its
					// next sibling B both go into the root, and the chain from the third node on
					// becomes the children. For A, B, C, D the result is Root(CREATE, A, B) with
					// children C, D and then the LexerOpts tree. The sub-result needs at least two
					// top-level nodes, because head_AST is dereferenced.
					head_AST = crae_AST.getNextSibling();
					tail_AST = head_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateResourcePoolStatement, new antlr.collections.AST[]{c_AST,crae_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case WORKLOAD:
			{
				// WORKLOAD is rebuilt with the same two-node split as RESOURCE, so its sub-result
				// also needs at least two top-level nodes.
				createWorkloadGroupStatement();
				if (0 == inputState.guessing)
				{
					cwge_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cwge_AST.getNextSibling();
					tail_AST = head_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateWorkloadGroupStatement, new antlr.collections.AST[]{c_AST,cwge_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				// Every token in the enclosing case has an inner branch, so this throws only if
				// one of the two lists is changed without the other.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			}
			break;
		}
		// These four share one tree action after the inner switch, instead of rebuilding the tree
		// inside each branch.
		case DATABASE:
		case CREDENTIAL:
		case MASTER:
		case ENDPOINT:
		{
			{
			switch ( LA(1) )
			{
			case DATABASE:
			{
				// DATABASE goes to one sub-rule that covers every CREATE DATABASE form this parser
				// accepts. It starts with DATABASE as the current token.
				createDBOrEncKeyOrScopedCredentialStatement();
				if (0 == inputState.guessing)
				{
					cdbs_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case CREDENTIAL:
			{
				createCredentialStatement();
				if (0 == inputState.guessing)
				{
					ccr_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case ENDPOINT:
			{
				createEndpointStatement();
				if (0 == inputState.guessing)
				{
					cep_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			case MASTER:
			{
				// Bare MASTER reaches the master key sub-rule. COLUMN MASTER is a different path
				// under the default branch.
				createMasterKeyStatement();
				if (0 == inputState.guessing)
				{
					cmk_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			}
			// Runs once, for whichever of the four sub-rules ran. The m_ObjectsOnly early return
			// applies here just as in the other branches.
			if (0 == inputState.guessing)
			{
				createStatement_AST = currentAST.root;
				
				if(m_ObjectsOnly) return;
				
				// The array holds exactly 40 entries: the combined root, 38 holders and the
				// LexerOpts tree. Adding a holder means enlarging the array to match. On this path
				// only one of cdbs_AST, ccr_AST, cep_AST and cmk_AST is non-null; make skips the
				// rest, so the result is Root(CREATE) with that sub-result chain and then the
				// LexerOpts tree as children.
				createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(40)).add(NodeByCombiningTokens(CreateMiscStatement, new antlr.collections.AST[]{c_AST})).add(cdbs_AST).add(cs2_AST).add(cr_AST).add(cs1_AST).add(csst_AST).add(csa_AST).add(cen_AST).add(cmt_AST).add(ctrt_AST).add(cqe_AST).add(cs11op_AST).add(crte_AST).add(ccert_AST).add(crsb_AST).add(cas_AST).add(cpfe_AST).add(cpf_AST).add(cpsc_AST).add(ccr_AST).add(clgn_AST).add(cu_AST).add(cpd_AST).add(cew_AST).add(cxpi_AST).add(cxsi_AST).add(cep_AST).add(carle_AST).add(cak_AST).add(cmk_AST).add(csk_AST).add(csr_AST).add(csrop_AST).add(ctp_AST).add(csual_AST).add(csync_AST).add(cfs_AST).add(cfi_AST).add(ces_AST).add(dsop_AST));
				currentAST.root = createStatement_AST;
				currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
					createStatement_AST.getFirstChild() : createStatement_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		// AVAILABILITY is handled by a single sub-rule whose result is kept in cag_AST. No
		// rebuilding step follows in this branch.
		case AVAILABILITY:
		{
			createAvailabilityGroupStatement();
			if (0 == inputState.guessing)
			{
				cag_AST = (antlr.collections.AST)returnAST;
			}
			break;
		}
		default:
			// EVENT, EXTERNAL and COLUMN each begin several statements, so the second token
			// decides. For example, CREATE EXTERNAL TABLE gives LA(1)=EXTERNAL and LA(2)=TABLE and
			// reaches the external table sub-rule. Lookahead counts from the token after CREATE,
			// or after ALTER.
			if ((LA(1)==EVENT) && (LA(2)==NOTIFICATION)) {
				// EVENT NOTIFICATION uses the head and tail split, with the root typed
				// CreateEventNotificationStatement.
				createEventNotificationStatement();
				if (0 == inputState.guessing)
				{
					cen_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					head_AST = cen_AST.getFirstChild();
					tail_AST = cen_AST.getNextSibling();
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateEventNotificationStatement, new antlr.collections.AST[]{c_AST,head_AST})).add(tail_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((LA(1)==EVENT) && (LA(2)==SESSION)) {
				// EVENT SESSION keeps its whole result as children under a root typed
				// CreateMiscStatement, the same type used by the DATABASE group.
				createEventSessionStatement();
				if (0 == inputState.guessing)
				{
					ces_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateMiscStatement, new antlr.collections.AST[]{c_AST})).add(ces_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((LA(1)==EXTERNAL) && (LA(2)==DATA)) {
				// EXTERNAL DATA keeps the whole data source result as children, under a root built
				// from CREATE alone.
				createExternalDataSourceStatement();
				if (0 == inputState.guessing)
				{
					eds_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateExternalDataSourceStatement, new antlr.collections.AST[]{c_AST})).add(eds_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((LA(1)==COLUMN) && (LA(2)==MASTER)) {
				// COLUMN MASTER selects the column master key sub-rule, with COLUMN still
				// unconsumed. Its result is kept in ccmk_AST, and no rebuilding step follows in
				// this branch.
				createColumnMasterKeyStatement();
				if (0 == inputState.guessing)
				{
					ccmk_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if ((LA(1)==COLUMN) && (LA(2)==ENCRYPTION)) {
				// COLUMN ENCRYPTION selects the column encryption key sub-rule, and its result is
				// kept in cek_AST.
				createColumnEncryptionKeyStatement();
				if (0 == inputState.guessing)
				{
					cek_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if ((LA(1)==EXTERNAL) && (LA(2)==RESOURCE)) {
				// EXTERNAL RESOURCE selects the external resource pool sub-rule, and its result is
				// kept in erp_AST.
				createExternalResourcePoolStatement();
				if (0 == inputState.guessing)
				{
					erp_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if ((LA(1)==EXTERNAL) && (LA(2)==FILE)) {
				// EXTERNAL FILE keeps the whole file format result as children, like EXTERNAL
				// DATA.
				createExternalFileFormatStatement();
				if (0 == inputState.guessing)
				{
					eff_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateExternalFileFormatStatement, new antlr.collections.AST[]{c_AST})).add(eff_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else if ((LA(1)==EXTERNAL) && (LA(2)==TABLE)) {
				// EXTERNAL TABLE keeps the whole external table result as children, under a root
				// built from CREATE alone.
				createExternalTableStatement();
				if (0 == inputState.guessing)
				{
					ext_AST = (antlr.collections.AST)returnAST;
				}
				if (0 == inputState.guessing)
				{
					createStatement_AST = currentAST.root;
					
					if(m_ObjectsOnly) return;
					
					createStatement_AST = (antlr.collections.AST)astFactory.make( (new ASTArray(3)).add(NodeByCombiningTokens(CreateExternalTableStatement, new antlr.collections.AST[]{c_AST})).add(ext_AST).add(dsop_AST));
					currentAST.root = createStatement_AST;
					currentAST.child = createStatement_AST!=null &&createStatement_AST.getFirstChild()!=null ?
						createStatement_AST.getFirstChild() : createStatement_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else {
				// Reached when EVENT, EXTERNAL or COLUMN is followed by an unlisted token. It is
				// also reached for any token after OR ALTER that no case names, since the first
				// switch never checked that token.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			break;
		}
		}
		// Only paths that did not return early get here. While guessing, or on a branch without a
		// tree action, this hands on null.
		returnAST = createStatement_AST;
	}
}
}
