/*
 * Parses procedure and function definitions, computed-column expressions, search conditions and
 * constraints into ANTLR 2 trees, plus the dotted object names, parameter lists and option lists
 * they contain. Each parse* entry point calls init(), runs one rule and then requires end of
 * input. Rules share returnAST, which holds the tree of the rule that ran last, so a caller must
 * read it right after each sub-rule call. While inputState.guessing is above zero, a syntactic
 * predicate is being tried and trees are not built. In m_ObjectsOnly mode several rules skip their
 * wrapper nodes, and noStoreObjectName reports names to m_ObjectReceiver instead.
 */
namespace ZalriLio.DalbeBex.ASTParser;

using antlr;
using antlr.collections;

using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Syntax;

using IToken = antlr.IToken;

internal partial class StructureParser : LLkParser, IStructureParser
{
	/// <summary>
	/// Entry point for a computed column. Whatever init() leaves in returnAST is attached first;
	/// ANTLR's addASTChild ignores a null child, so a null there adds nothing. The rule then parses
	/// one expression, and the EOF match makes any trailing token raise a mismatch.
	/// </summary>
	public void parseComputedColumnExpression() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST computedColumnExpression_AST = null;
		init();
		// A guessing count of zero means no predicate is being tried, so nodes may be linked into
		// the tree.
		if (inputState.guessing == 0)
			astFactory.addASTChild(ref currentAST, returnAST);
		computedColumnExpression();
		if (inputState.guessing == 0) {
				astFactory.addASTChild(ref currentAST, returnAST);
		}
		match(antlr.Token.EOF_TYPE);
		computedColumnExpression_AST = currentAST.root;
		returnAST = computedColumnExpression_AST;
	}


	/// <summary>
	/// Returns the search subclause as the only child chain, with no wrapper node, so the caller
	/// receives exactly what searchSubclause built.
	/// </summary>
	public void computedColumnExpression() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST computedColumnExpression_AST = null;

		searchSubclause();
		if (inputState.guessing == 0) {
				astFactory.addASTChild(ref currentAST, returnAST);
		}
		computedColumnExpression_AST = currentAST.root;
		returnAST = computedColumnExpression_AST;
	}


	/// <summary>
	/// Same pattern as parseComputedColumnExpression, but the body must form a valid search
	/// condition rather than any subclause.
	/// </summary>
	public void parseSearchCondition() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST searchCondition_AST = null;

		init();
		if ( inputState.guessing == 0 )
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		searchCondition();
		if (inputState.guessing == 0) {
				astFactory.addASTChild(ref currentAST, returnAST);
		}
		match(antlr.Token.EOF_TYPE);
		searchCondition_AST = currentAST.root;
		returnAST = searchCondition_AST;
	}


	/// <summary>
	/// Parses a subclause and checks it with CanBeSearchCondition. It then re-roots the subclause's
	/// children under a new SearchCondition node, dropping the subclause's own root. A
	/// SemanticException or PartialASTException becomes an ErrorSearchCondition node when not
	/// guessing.
	/// </summary>
	public void searchCondition() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST searchCondition_AST = null;
		AST sc_AST = null;

		try {      // for error handling
			searchSubclause();
			if (inputState.guessing == 0) {
				sc_AST = returnAST;
			}
			// sc_AST is only assigned outside a predicate, so while guessing it stays null and
			// this semantic check is skipped. The throw is caught by the SemanticException handler
			// below.
			if (sc_AST != null && !CanBeSearchCondition(sc_AST)) {
				throw new SemanticException("sc_AST==null || CanBeSearchCondition(sc_AST)");
			}
			if (inputState.guessing == 0 ) {
				searchCondition_AST = currentAST.root;

				// Returning here skips the final assignment, so returnAST still holds the raw
				// searchSubclause tree.
				if (m_ObjectsOnly) {
					return;
				}

				// Only the first child is taken, but its siblings come with it. For example, a
				// subclause X(A,B) becomes SearchCondition(A,B).
				AST child = sc_AST.getFirstChild();

				searchCondition_AST = astFactory.make( 
					astFactory.create(SearchCondition,"SearchCondition"),
					child);
				currentAST.root = searchCondition_AST;

				// Standard rule tail: point currentAST.child at the last child so that any later
				// addASTChild appends after the existing siblings instead of overwriting them.
				if ( searchCondition_AST!=null && searchCondition_AST.getFirstChild() != null )
					currentAST.child = searchCondition_AST.getFirstChild();
				else
					currentAST.child = searchCondition_AST;
				currentAST.advanceChildToEnd();
			}

		} catch (SemanticException pe) {
			// Inside a predicate the exception must propagate, so that the predicate fails and its
			// caller rewinds.
			if (inputState.guessing == 0) {

				if (!m_UseErrorRecovery) {
					throw;
				}

				// In recovery mode the error is recorded and parsing continues with a marked node
				// instead of aborting.
				AddError(pe, null);
	                        
				// Mark the search condition as an error!
					
				returnAST = astFactory.make(
					astFactory.create(ErrorSearchCondition, "ErrorSearchCondition"),
					sc_AST);
				// This return bypasses the final assignment, so the error node is what the caller
				// receives.
				return;

			} else {
				throw;
			}

		} catch (PartialASTException e) {
			// Unlike SemanticException, this case does not consult m_UseErrorRecovery. Outside a
			// predicate, the partial tree is always wrapped as an error node.
			if (inputState.guessing == 0) {
				returnAST = astFactory.make(
					astFactory.create(ErrorSearchCondition, "ErrorSearchCondition"),
					e.PartialAST);
				return;
			} else {
				throw;
			}
		}
		returnAST = searchCondition_AST;
	}

	/// <summary>
	/// Entry point for a constraint. It follows the same init / rule / EOF pattern as the other
	/// parse* methods.
	/// </summary>
	public void parseConstraint() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST constraint_AST = null;

		init();
		if ( inputState.guessing == 0 )
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		constraint();
		if (inputState.guessing == 0) {
				astFactory.addASTChild(ref currentAST, returnAST);
		}
		match(antlr.Token.EOF_TYPE);
		constraint_AST = currentAST.root;
		returnAST = constraint_AST;
	}


	/// <summary>
	/// Accepts an optional CREATE DEFAULT name AS prefix, then a search subclause. No wrapper node
	/// is made, so the result is the first added node with the rest as its siblings. With the
	/// prefix, that head is the CREATE token.
	/// </summary>
	public void constraint() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST constraint_AST = null;
			
		if (LA(1) == CREATE) {
			var tmp180_AST = default(AST);
			tmp180_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp180_AST);
			match(CREATE);
			var tmp181_AST = default(AST);
			tmp181_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp181_AST);
			match(DEFAULT);
			objectName();
			if ( inputState.guessing==0 ) {
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			var tmp185_AST = default(AST);
			tmp185_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp185_AST);
			match(AS);
		}
		else if (!tokenSet_11_.member(LA(1))) {
			throw new NoViableAltException(LT(1), getFilename());
		}
		searchSubclause();
		if ( inputState.guessing==0 ) {
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		constraint_AST = currentAST.root;
		returnAST = constraint_AST;
	}


	/// <summary>
	/// Parses (PROCEDURE|PROC) name [; Integer] [parameters] [WITH options] [FOR REPLICATION] AS,
	/// followed by either EXTERNAL NAME name or a statement list. Parts are kept in locals and
	/// assembled only at the end, in a fixed order.
	/// </summary>
	public void createProcedureStatement() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST createProcedureStatement_AST = null;
		IToken  pToken = null;
		AST pToken_AST = null;
		IToken  ProcToken = null;
		AST ProcToken_AST = null;
		AST procedureName_AST = null;
		IToken  Colon = null;
		AST Colon_AST = null;
		IToken  OneToToken = null;
		AST OneToToken_AST = null;
		AST parameterList_AST = null;
		IToken  withToken = null;
		AST withToken_AST = null;
		AST createProcedureOptionList_AST = null;
		AST stmt_AST = null;
		IToken  as2Token = null;
		AST as2Token_AST = null;
		IToken  ExternalNameToken = null;
		AST ExternalNameToken_AST = null;
		IToken  nameToken = null;
		AST nameToken_AST = null;
		AST externalName_AST = null;
		AST statements_AST = null;
			
		// Exactly one of pToken_AST and ProcToken_AST is set, and both are handed to
		// NodeByCombiningTokens later, so either spelling yields the same node type.
		switch (LA(1))
		{
			case PROCEDURE:
				{
					pToken = LT(1);
					pToken_AST = astFactory.create(pToken);
					match(PROCEDURE);
					break;
				}
			case PROC:
				{
					ProcToken = LT(1);
					ProcToken_AST = astFactory.create(ProcToken);
					match(PROC);
					break;
				}
			default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
		}
		noStoreObjectName();
		if ( inputState.guessing == 0 )
		{
			procedureName_AST = returnAST;
		}

		// Optional group number written as ;n. The follow tokens listed let the rule skip it, and
		// any other token is an error here rather than later.
		switch (LA(1))
		{
			case SEMICOLON:
				{
					Colon = LT(1);
					Colon_AST = astFactory.create(Colon);
					match(SEMICOLON);
					OneToToken = LT(1);
					OneToToken_AST = astFactory.create(OneToToken);
					match(Integer);
					break;
				}
			case WITH:
			case FOR:
			case AS:
			case LPAREN:
			case Variable:
				{
					break;
				}
			default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
		}

		// Parameters are optional. The WITH/FOR/AS cases are the tokens that may follow when
		// parameters are absent.
		switch (LA(1))
		{
			case LPAREN:
			case Variable:
				{
					parameterList();
					if (inputState.guessing == 0)
					{
						parameterList_AST = returnAST;
					}
					break;
				}
			case WITH:
			case FOR:
			case AS:
				{
					break;
				}
			default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
		}

		// WITH introduces a comma-separated option list. The WITH token itself becomes the Options
		// node's source later.
		switch (LA(1))
		{
			case WITH:
				{
					withToken = LT(1);
					withToken_AST = astFactory.create(withToken);
					match(WITH);
					createProcedureOptionList();
					if (inputState.guessing == 0)
					{
						createProcedureOptionList_AST = returnAST;
					}
					break;
				}
			case FOR:
			case AS:
				{
					break;
				}
			default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
		}

		// FOR REPLICATION is folded into one ForReplication node. It is stored in stmt_AST and
		// later placed under Options ahead of the option list, and neither token is added to
		// currentAST.
		switch (LA(1))
		{
			case FOR:
				{
					AST tmp194_AST = default(AST);
					tmp194_AST = astFactory.create(LT(1));
					match(FOR);
					AST tmp195_AST = default(AST);
					tmp195_AST = astFactory.create(LT(1));
					match(REPLICATION);
					if (inputState.guessing == 0)
					{
						stmt_AST = NodeByCombiningTokens(ForReplication, tmp194_AST, tmp195_AST);
					}
					break;
				}
			case AS:
				{
					break;
				}
			default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
		}

		// AS is mandatory. Its token is the source for both the ProcedureExternalName and
		// ProcedureStatements nodes.
		as2Token = LT(1);
		as2Token_AST = astFactory.create(as2Token);
		match(AS);
		// Syntactic predicate: mark the input, raise the guessing count so no trees are built, and
		// try to match EXTERNAL NAME. Rewinding afterwards means the real match below starts from
		// the same token.
		bool synPredMatched230 = false;
		if (((LA(1) == EXTERNAL) && (LA(2) == NAME)))
		{
			int _m230 = mark();
			synPredMatched230 = true;
			inputState.guessing++;
			try {
				{
					match(EXTERNAL);
					match(NAME);
				}
			} catch (RecognitionException) {
				synPredMatched230 = false;
			}
			rewind(_m230);
			inputState.guessing--;
		}
		if ( synPredMatched230 )
		{
			ExternalNameToken = LT(1);
			ExternalNameToken_AST = astFactory.create(ExternalNameToken);
			match(EXTERNAL);
			nameToken = LT(1);
			nameToken_AST = astFactory.create(nameToken);
			match(NAME);
			noStoreObjectName();
			if ( inputState.guessing==0 ) {
				externalName_AST = returnAST;
			}
		}
		else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
		{
			createProcedureStatements();
			if ( inputState.guessing==0 ) {
				statements_AST = returnAST;
			}
			// A second predicate checks for a following GO without consuming it, so a trailing GO
			// is left to the caller. Without GO, end of input is required, or the rule fails.
			bool synPredMatched238 = false;
			if (((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))))
			{
				int _m238 = mark();
				synPredMatched238 = true;
				inputState.guessing++;
				try {
					{
						match(GO);
					}
				} catch (RecognitionException) {
					synPredMatched238 = false;
				}
				rewind(_m238);
				inputState.guessing--;
			}
			if ( !synPredMatched238 )
			{
				if ((LA(1) == antlr.Token.EOF_TYPE) && (tokenSet_10_.member(LA(2))))
				{
					match(antlr.Token.EOF_TYPE);
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
		}
		else {
			throw new NoViableAltException(LT(1), getFilename());
		}
		// Tree assembly runs only outside predicates, since the locals stay null while guessing.
		if ( inputState.guessing==0 ) {
			createProcedureStatement_AST = currentAST.root;
			AST externalAST = null;
			if (ExternalNameToken_AST != null)
				externalAST = NodeByCombiningTokens(ExternalName, ExternalNameToken_AST, nameToken_AST);
                    
			// A synthetic Options token stands in when WITH was absent, so the Options node still
			// has a source token.
			if (withToken_AST == null)
				withToken_AST = astFactory.create(Options, "Options");
                    
			// An empty ProcedureParameterList keeps the parameter slot present even for a
			// procedure with no parameters.
			if (parameterList_AST == null)
				parameterList_AST = astFactory.create(ProcedureParameterList);
                    
			AST procGroup;

			// Without ;n, the group is a bare ProcedureGroup node. For PROC p;2, the node comes
			// from the semicolon and has the Integer token 2 as its child.
			if (Colon_AST == null) {
				procGroup = astFactory.create(ProcedureGroup, "ProcedureGroup");

			} else {
				procGroup = astFactory.make(
					NodeByCombiningTokens(ProcedureGroup, Colon_AST),
					OneToToken_AST);
			}
			// ANTLR's make with a null root makes the first non-null child the root and chains the
			// rest as its siblings. It skips null children, so wrappers for absent parts stay
			// childless. Only one of ProcedureExternalName and ProcedureStatements gets children.
			createProcedureStatement_AST = astFactory.make( 
				null,
				astFactory.make(
					astFactory.create(7),
					NodeByCombiningTokens(CreateProcedureStatement, pToken_AST, ProcToken_AST)),
				astFactory.make(
					astFactory.create(ProcedureName,"ProcedureName"),
					procedureName_AST),
				procGroup,
				parameterList_AST,
				astFactory.make(
					NodeByCombiningTokens(Options, withToken_AST),
					stmt_AST,
					createProcedureOptionList_AST),
				astFactory.make(
					NodeByCombiningTokens(ProcedureExternalName, as2Token_AST),
					externalAST,
					externalName_AST),
				astFactory.make(
					NodeByCombiningTokens(ProcedureStatements, as2Token_AST),
					statements_AST));
			currentAST.root = createProcedureStatement_AST;
					
			if ( createProcedureStatement_AST!=null && createProcedureStatement_AST.getFirstChild() != null )
				currentAST.child = createProcedureStatement_AST.getFirstChild();
			else
				currentAST.child = createProcedureStatement_AST;
			currentAST.advanceChildToEnd();
                  
		}
					
		returnAST = createProcedureStatement_AST;
	}

	/// <summary>
	/// Parses a dotted multipart name, or an OPENDATASOURCE form. Dots and name parts are added as
	/// flat siblings. ObjName() is called for each dot and ObjName(text) for each part, with the
	/// dot calls standing in for empty parts.
	/// </summary>
	public void noStoreObjectName() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST noStoreObjectName_AST = null;

		// In objects-only mode the eight-slot name buffer and the counter are reset before each
		// name, so earlier names do not carry over.
		if (m_ObjectsOnly) {
			m_LastObjectCount = 0;
			m_LastObjectName = new string[8];
		}
			
		if (tokenSet_13_.member(LA(1))) {
			// Up to two leading dots are allowed. For ..t, ObjName() runs twice before
			// ObjName("t").
			if (LA(1) == DOT) {
				AST leadingDot_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, leadingDot_AST);
				match(DOT);
				if (inputState.guessing == 0)
					ObjName();
				if (LA(1) == DOT) {
					AST secondDot_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, secondDot_AST);
					match(DOT);
					if (inputState.guessing == 0)
						ObjName();
				}
				else if (!tokenSet_14_.member(LA(1))) {
					throw new NoViableAltException(LT(1), getFilename());
				}
                    
			}
			else if (!tokenSet_14_.member(LA(1))) {
				throw new NoViableAltException(LT(1), getFilename());
			}

			// A name part is either an identifier from tokenSet_2_ or the MERGE keyword.
			// Identifier text comes from m_LastIdentifier after identifier() returns.
			if ((tokenSet_2_.member(LA(1)))) {
				identifier();
				if (inputState.guessing == 0) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				if (inputState.guessing == 0) {
					ObjName(m_LastIdentifier);
				}
			}
			else if (LA(1) == MERGE) {
				IToken merge = LT(1);
				AST merge_AST = astFactory.create(merge);
				astFactory.addASTChild(ref currentAST, merge_AST);
				match(MERGE);
				// MERGE is a keyword but is accepted as a name part; the matched token supplies
				// its text as the part.
				if (inputState.guessing == 0)
					ObjName(merge.getText());
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}

			// Each pass takes one to three dots, then one name part. For a.b..c, the calls are
			// ObjName("a"), ObjName(), ObjName("b"), ObjName(), ObjName(), ObjName("c").
			while (LA(1) == DOT) {
				AST dot_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, dot_AST);
				match(DOT);
				if (inputState.guessing == 0)
					ObjName();
				if (LA(1) == DOT) {
					AST secondDot_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, secondDot_AST);
					match(DOT);
					if (inputState.guessing == 0)
						ObjName();
					if (LA(1) == DOT) {
						AST thirdDot_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, thirdDot_AST);
						match(DOT);
						if (inputState.guessing == 0)
							ObjName();
					}
					else if (!tokenSet_14_.member(LA(1))) {
						throw new NoViableAltException(LT(1), getFilename());
					}

				}
				else if (!tokenSet_14_.member(LA(1))) {
					throw new NoViableAltException(LT(1), getFilename());
				}

				if ((tokenSet_2_.member(LA(1)))) {
					identifier();
					if (inputState.guessing == 0) {
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					if (inputState.guessing == 0) {
						ObjName(m_LastIdentifier);
					}
				}
				else if (LA(1) == MERGE) {
					IToken merge = LT(1);
					AST merge_AST = astFactory.create(merge);
					astFactory.addASTChild(ref currentAST, merge_AST);
					match(MERGE);
					if (inputState.guessing == 0)
						ObjName(merge.getText());
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
			if (inputState.guessing == 0) {
				noStoreObjectName_AST = currentAST.root;
				// With a receiver in objects-only mode, the name is reported with a count of
				// m_LastObjectCount plus one. The buffer is then dropped and no NoStoreObjectName
				// wrapper is made. Without a receiver, the name is wrapped as in normal mode.
				if (m_ObjectsOnly && m_ObjectReceiver != null) {
					m_ObjectReceiver.MatchedNoStoreSqlObject(m_LastObjectName, m_LastObjectCount+1);
					m_LastObjectName = null;
				}
				else {
					noStoreObjectName_AST = astFactory.make( 
						astFactory.create(NoStoreObjectName,"NoStoreObjectName"),
						noStoreObjectName_AST);
				}

				currentAST.root = noStoreObjectName_AST;

				if ( noStoreObjectName_AST!=null && noStoreObjectName_AST.getFirstChild() != null )
					currentAST.child = noStoreObjectName_AST.getFirstChild();
				else
					currentAST.child = noStoreObjectName_AST;
				currentAST.advanceChildToEnd();
			}
			// Outside a predicate this re-reads the same root set above. While guessing, it is the
			// raw sibling chain.
			noStoreObjectName_AST = currentAST.root;
		}
		else if (LA(1) == OPENDATASOURCE) {
			openDataSourceObject();
			if (inputState.guessing == 0) {
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			noStoreObjectName_AST = currentAST.root;
		}
		else {
			throw new NoViableAltException(LT(1), getFilename());
		}
		returnAST = noStoreObjectName_AST;
	}

	/// <summary>
	/// Accepts a parenthesised list or a bare list that starts with a variable, and wraps either in
	/// ProcedureParameterList. The parentheses are not kept as nodes.
	/// </summary>
	public void parameterList() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST parameterList_AST = null;
		AST p_AST = null;
		AST lparen_AST = null;
		AST rparen_AST = null;

		switch (LA(1)) {
		case LPAREN: {
			lparen_AST = astFactory.create(LT(1));
			match(LPAREN);
			parameterCommaList();
			if (inputState.guessing == 0) {
				p_AST = returnAST;
			}
			rparen_AST = astFactory.create(LT(1));
			match(RPAREN);
			if (inputState.guessing == 0) {
				parameterList_AST = currentAST.root;

				// Only the parenthesised form returns early in objects-only mode, leaving
				// returnAST as the comma list that parameterCommaList produced.
				if (m_ObjectsOnly) {
					return;
				}
				// The node's source span is copied from the two parentheses. The factory must
				// create Element nodes, or these casts throw InvalidCastException.
				parameterList_AST = astFactory.make(
					astFactory.create(ProcedureParameterList,"ProcedureParameterList"),
					p_AST);
				((Element)parameterList_AST).TreeStart = ((Element)lparen_AST).TreeStart;
				((Element)parameterList_AST).TreeEnd = ((Element)rparen_AST).TreeEnd;
				currentAST.root = parameterList_AST;
				if (parameterList_AST!=null && parameterList_AST.getFirstChild() != null)
					currentAST.child = parameterList_AST.getFirstChild();
				else
					currentAST.child = parameterList_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		// The bare form has no source span adjustment and no objects-only early return.
		case Variable: {
			parameterCommaList();
			if ( inputState.guessing==0 ) {
				p_AST = returnAST;
			}
			if ( inputState.guessing==0 ) {
				parameterList_AST = currentAST.root;
				parameterList_AST = astFactory.make(
					astFactory.create(ProcedureParameterList,"ProcedureParameterList"),
					p_AST);
				currentAST.root = parameterList_AST;

				if ( parameterList_AST!=null && parameterList_AST.getFirstChild() != null )
					currentAST.child = parameterList_AST.getFirstChild();
				else
					currentAST.child = parameterList_AST;
				currentAST.advanceChildToEnd();

			}
			break;
		}
		default:
		{
			throw new NoViableAltException(LT(1), getFilename());
		}
		}
		returnAST = parameterList_AST;
	}


	/// <summary>
	/// Parses option, option, and so on. Commas are discarded, and the result is the first option
	/// with the rest chained as its siblings.
	/// </summary>
	public void createProcedureOptionList() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST createProcedureOptionList_AST = null;

		createProcedureHelper();
		if ( inputState.guessing==0 ) {
			createProcedureOptionList_AST = returnAST;
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		while (LA(1) == COMMA) {
			match(COMMA);
			createProcedureHelper();
			if ( inputState.guessing==0 ) {
				createProcedureOptionList_AST = returnAST;
				astFactory.addASTChild(ref currentAST, returnAST);
			}
		}
		createProcedureOptionList_AST = currentAST.root;
		returnAST = createProcedureOptionList_AST;
	}


	/// <summary>
	/// Leading semicolons are skipped while the token after them fits tokenSet_10_. Statements are
	/// then parsed while the two-token lookahead fits; if no statement is parsed, the result is
	/// null.
	/// </summary>
	public void createProcedureStatements() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST createProcedureStatements_AST = null;

		while ((LA(1) == SEMICOLON) && (tokenSet_10_.member(LA(2)))) {
			match(SEMICOLON);
		}
		while ((tokenSet_1_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
			statement();
			if (inputState.guessing == 0) {
				astFactory.addASTChild(ref currentAST, returnAST);
			}
		}
		createProcedureStatements_AST = currentAST.root;
		returnAST = createProcedureStatements_AST;
	}


	/// <summary>
	/// An option is either an identifier-like keyword or EXEC/EXECUTE AS alias. The keyword test
	/// comes first, so a token in tokenSet_2_ always takes that branch.
	/// </summary>
	public void createProcedureHelper() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST createProcedureHelper_AST = null;
		IToken  execToken = null;
		AST execToken_AST = null;
		IToken  executeToken = null;
		AST executeToken_AST = null;
		IToken  asToken = null;
		AST asToken_AST = null;
		AST alias_AST = null;

		if (tokenSet_2_.member(LA(1))) {
			keyword();
			if ( inputState.guessing==0 ) {
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			createProcedureHelper_AST = currentAST.root;
		}
		else if (LA(1) == EXEC || LA(1) == EXECUTE) {
			switch ( LA(1) ) {
			case EXEC:
			{
				execToken = LT(1);
				execToken_AST = astFactory.create(execToken);
				match(EXEC);
				break;
			}
			case EXECUTE:
			{
				executeToken = LT(1);
				executeToken_AST = astFactory.create(executeToken);
				match(EXECUTE);
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			asToken = LT(1);
			asToken_AST = astFactory.create(asToken);
			match(AS);
			alias();
			if ( inputState.guessing==0 ) {
				alias_AST = returnAST;
			}
			// For EXEC AS 'u', this builds an EXECUTE node from the EXEC and AS tokens, with the
			// string-literal alias as its only child.
			if ( inputState.guessing==0 ) {
				createProcedureHelper_AST = currentAST.root;
				createProcedureHelper_AST = astFactory.make( 
					NodeByCombiningTokens(EXECUTE, execToken_AST, executeToken_AST, asToken_AST),
					alias_AST);
				currentAST.root = createProcedureHelper_AST;

				if ( createProcedureHelper_AST!=null && createProcedureHelper_AST.getFirstChild() != null )
					currentAST.child = createProcedureHelper_AST.getFirstChild();
				else
					currentAST.child = createProcedureHelper_AST;
				currentAST.advanceChildToEnd();
			}
		}
		else {
			throw new NoViableAltException(LT(1), getFilename());
		}
		returnAST = createProcedureHelper_AST;
	}


	/// <summary>
	/// The raw identifier is not kept as a child. It is passed only as a source token, so the
	/// Keyword node stands alone.
	/// </summary>
	public void keyword() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST keyword_AST = null;
		AST identifier_AST = null;

		rawIdentifier();
		if ( inputState.guessing==0 ) {
			identifier_AST = returnAST;
		}
		if ( inputState.guessing==0 ) {
			keyword_AST = currentAST.root;
			keyword_AST = astFactory.make(
				NodeByCombiningTokens(Keyword, identifier_AST));
			currentAST.root = keyword_AST;

			if ( keyword_AST!=null && keyword_AST.getFirstChild() != null )
				currentAST.child = keyword_AST.getFirstChild();
			else
				currentAST.child = keyword_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = keyword_AST;
	}


	/// <summary>
	/// The COLUMN keyword may serve as an alias. Besides it, only string literals and tokenSet_2_
	/// identifiers are accepted.
	/// </summary>
	public void alias() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST alias_AST = null;
		AST fakeToken_AST = null;

		switch (LA(1))
		{
			case COLUMN:
				{
					fakeToken_AST = astFactory.create(LT(1));
					match(COLUMN);
					if (inputState.guessing == 0)
					{
						// Nothing was added to currentAST, so this starts as null. In objects-only
						// mode the alias therefore comes back null.
						alias_AST = currentAST.root;
						if (!m_ObjectsOnly)
						{
							// The Identifier node takes the keyword's text and keeps the original
							// token as its child.
							string identifierValue = fakeToken_AST.getText();
							alias_AST = astFactory.make(astFactory.create(Identifier, identifierValue),
								fakeToken_AST);
						}
                    
						currentAST.root = alias_AST;
                    
						if (alias_AST != null && alias_AST.getFirstChild() != null)
							currentAST.child = alias_AST.getFirstChild();
						else
							currentAST.child = alias_AST;
						currentAST.advanceChildToEnd();
					}
					break;
				}
			case ASCIIStringLiteral:
			case 1398:
				{
					stringLiteral();
					if (inputState.guessing == 0) {
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					alias_AST = currentAST.root;
					break;
				}
			default:
				{
					if (tokenSet_2_.member(LA(1)))
					{
						identifier();
						if (inputState.guessing == 0) {
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						alias_AST = currentAST.root;
					}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					break;
				}
		}
		returnAST = alias_AST;
	}

	/// <summary>
	/// Parses FUNCTION name params RETURNS type, then optional WITH options, an optional order
	/// clause and an optional AS. The body is a RETURN query, EXTERNAL NAME name, or a BEGIN
	/// statement block. Parts are assembled at the end as a sibling chain under a null root, as for
	/// procedures.
	/// </summary>
	public void createFunctionStatement() {
		returnAST = null;
		var currentAST = new ASTPair();
		AST createFunctionStatement_AST = null;
		AST f_AST = null;
		AST functionName_AST = null;
		AST functionParameterDefinitionList_AST = null;
		AST rtn_AST = null;
		AST functionReturnsTypeList_AST = null;
		IToken  xi = null;
		AST xi_AST = null;
		AST createFunctionHelperList_AST = null;
		AST clrorder_AST = null;
		IToken  fnAs = null;
		AST fnAs_AST = null;
		IToken  ext = null;
		AST ext_AST = null;
		IToken  nm = null;
		AST nm_AST = null;
		AST externalName_AST = null;
		AST stmt_AST = null;
		IToken  returnExterr = null;
		AST returnExterr_AST = null;
		IToken  x2 = null;
		AST x2_AST = null;
		IToken  to_as2 = null;
		AST to_as2_AST = null;
		AST xmlNamespaces_AST = null;
		AST withStatement_AST = null;
		IToken  to_exe = null;
		AST to_exe_AST = null;
		AST fnBody_AST = null;

		f_AST = astFactory.create(LT(1));
		match(FUNCTION);
		noStoreObjectName();
		if (inputState.guessing == 0)
		{
			functionName_AST = returnAST;
		}
		functionParameterDefinitionList();
		if (inputState.guessing == 0)
		{
			functionParameterDefinitionList_AST = returnAST;
		}
		rtn_AST = astFactory.create(LT(1));
		match(RETURNS);
		createFunctionReturns();
		if (inputState.guessing == 0)
		{
			functionReturnsTypeList_AST = returnAST;
		}

		// Each switch lists the tokens that may follow when its optional part is absent, so an
		// unexpected token fails at the earliest point.
		switch (LA(1))
		{
			case WITH:
				{
					xi = LT(1);
					xi_AST = astFactory.create(xi);
					match(WITH);
					createFunctionHelperList();
					if (inputState.guessing == 0)
					{
						createFunctionHelperList_AST = returnAST;
					}
					break;
				}
			case AS:
			case EXTERNAL:
			case RETURN:
			case BEGIN:
			case 1126:
				{
					break;
				}
			default:
				throw new NoViableAltException(LT(1), getFilename());
		}

		switch (LA(1))
		{
			case 1126:
				{
					clrFunctionOrderClause();
					if (inputState.guessing == 0)
					{
						clrorder_AST = returnAST;
					}
					break;
				}
			case AS:
			case EXTERNAL:
			case RETURN:
			case BEGIN:
				{
					break;
				}
			default:
				throw new NoViableAltException(LT(1), getFilename());
		}

		switch (LA(1))
		{
			case AS:
				{
					fnAs = LT(1);
					fnAs_AST = astFactory.create(fnAs);
					match(AS);
					break;
				}
			case EXTERNAL:
			case RETURN:
			case BEGIN:
				{
					break;
				}
			default:
				throw new NoViableAltException(LT(1), getFilename());
		}

		switch (LA(1))
		{
			case RETURN:
				{
					returnExterr = LT(1);
					returnExterr_AST = astFactory.create(returnExterr);
					match(RETURN);
					// A CTE return may start with WITH, or with a parenthesis followed by WITH.
					// For RETURN (WITH x AS (...)), x2 takes the parenthesis before WITH is
					// matched.
					if ((LA(1) == WITH || LA(1) == LPAREN) &&
					    (tokenSet_15_.member(LA(2))) &&
					    (LA(1) == WITH || LA(2) == WITH))
					{
						if (LA(1) == LPAREN)
						{
							x2 = LT(1);
							x2_AST = astFactory.create(x2);
							match(LPAREN);
						}
						to_as2 = LT(1);
						to_as2_AST = astFactory.create(to_as2);
						match(WITH);

						// XMLNAMESPACES counts only when followed by a parenthesis. Otherwise the
						// next token must be an identifier followed by AS or a parenthesis, as in
						// a CTE.
						if ((LA(1) == XMLNAMESPACES) && (LA(2) == LPAREN))
						{
							withXMLNamespacesStatement();
							if (inputState.guessing == 0)
								xmlNamespaces_AST = returnAST;
						}
						else if ((tokenSet_2_.member(LA(1))) && (LA(2) == AS || LA(2) == LPAREN))
						{
							withStatement();
							if (inputState.guessing == 0)
								withStatement_AST = returnAST;
						}
						else
						{
							throw new NoViableAltException(LT(1), getFilename());
						}

						// The closing parenthesis is optional here. If it is absent, the next
						// token must be in tokenSet_10_.
						if (LA(1) == RPAREN)
						{
							to_exe = LT(1);
							to_exe_AST = astFactory.create(to_exe);
							match(RPAREN);
						}
						else if (!tokenSet_10_.member(LA(1)))
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
					}
					else if ((LA(1) == LPAREN || LA(1) == SELECT) && (tokenSet_16_.member(LA(2))))
					{
						selectStatement();
						if (inputState.guessing == 0)
						{
							fnBody_AST = returnAST;
						}
					}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					break;
				}
			case EXTERNAL:
				{
					ext = LT(1);
					ext_AST = astFactory.create(ext);
					match(EXTERNAL);
					nm = LT(1);
					nm_AST = astFactory.create(nm);
					match(NAME);
					noStoreObjectName();
					if (inputState.guessing == 0)
					{
						externalName_AST = returnAST;
					}
					break;
				}
			case BEGIN:
				{
					createFunctionStatements();
					if (inputState.guessing == 0)
					{
						stmt_AST = returnAST;
					}
					break;
				}
			default:
				throw new NoViableAltException(LT(1), getFilename());
		}

		if (inputState.guessing == 0)
		{
			createFunctionStatement_AST = currentAST.root;
			AST withStatementList = null;
			// The branches above set at most one of these. The XMLNAMESPACES tree is used as is,
			// while a CTE is wrapped in WithCteStatement sourced from the WITH token.
			if (to_as2_AST != null) //WITH statement was included.
			{
				if (xmlNamespaces_AST != null)
				{
					withStatementList = xmlNamespaces_AST;
				}
				if (withStatement_AST != null)
				{
					withStatementList = astFactory.make(
						NodeByCombiningTokens(WithCteStatement, to_as2_AST),
						withStatement_AST);
				}
			}
			AST externalAST = null;

			if (ext_AST != null)
				externalAST = NodeByCombiningTokens(
					ExternalName, ext_AST, nm_AST);
			// When both parentheses were matched, the with-list's span is widened so that it
			// starts at the opening parenthesis and ends at the closing one.
			if (x2_AST != null && withStatementList != null && to_exe_AST != null)
			{
				((Element)withStatementList).TreeStart = ((Element)x2_AST).TreeStart;
				((Element)withStatementList).TreeEnd = ((Element)to_exe_AST).TreeEnd;
			}
			// Unlike procedures, the parameter list is added without a wrapper. fnAs_AST sources
			// four wrappers, and FunctionReturnSelect receives either fnBody_AST or
			// withStatementList, never both.
			createFunctionStatement_AST = astFactory.make(
				null,
				astFactory.make(
					astFactory.create(7),
					NodeByCombiningTokens(CreateFunctionStatement, f_AST)),
				astFactory.make(
					astFactory.create(FunctionName, "FunctionName"),
					functionName_AST),
				functionParameterDefinitionList_AST, astFactory.make(
					NodeByCombiningTokens(FunctionReturns, rtn_AST),
					functionReturnsTypeList_AST),
				astFactory.make(
					NodeByCombiningTokens(Options, xi_AST),
					createFunctionHelperList_AST),
				astFactory.make(
					NodeByCombiningTokens(FunctionOrderClause, fnAs_AST),
					clrorder_AST),
				astFactory.make(
					NodeByCombiningTokens(ProcedureExternalName, fnAs_AST),
					externalAST,
					externalName_AST),
				astFactory.make(
					NodeByCombiningTokens(ProcedureStatements, fnAs_AST),
					stmt_AST),
				astFactory.make(
					NodeByCombiningTokens(FunctionReturnSelect, fnAs_AST, returnExterr_AST),
					fnBody_AST,
					withStatementList));
			currentAST.root = createFunctionStatement_AST;

			if (createFunctionStatement_AST != null && createFunctionStatement_AST.getFirstChild() != null)
				currentAST.child = createFunctionStatement_AST.getFirstChild();
			else
				currentAST.child = createFunctionStatement_AST;
			currentAST.advanceChildToEnd();
		}

		returnAST = createFunctionStatement_AST;
	}
}
