/*
 * Parses procedure execution and the definitions of tables, security policies, sequences, search
 * property lists, triggers and views into ANTLR ASTs. Each method chooses its path with one or two
 * tokens of lookahead (LA gives a token type, LT the token) and consumes tokens with match.
 * Sub-rules leave their tree in the shared returnAST field, which the caller reads straight away
 * and which the method finally sets to its own tree. Tree-building actions run only when
 * inputState.guessing is 0, so trial parses for syntactic predicates only match tokens. A token
 * that fits no alternative raises NoViableAltException.
 */
using antlr; using System; using System.IO; using System.Text; using System.Collections; using System.ComponentModel; using ZalriLio.DalbeBex.ASTParser.Syntax; namespace ZalriLio.DalbeBex.ASTParser {

	internal partial class StructureParser : LLkParser, IStructureParser {

		/// <summary>
		/// Parses an optional Variable EQUALS assignment target, then the procedure as either an
		/// object name with an optional SEMICOLON Integer group number or a Variable, then a
		/// parameter list and an optional WITH option. The result is a tree rooted at
		/// ExecuteProcedureStatement. Each sub-rule's tree is copied out of returnAST right after
		/// the call, because the next sub-rule call overwrites that field.
		/// </summary>
		public void execProc() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST execProc_AST = null;
			IToken assignToken = null;
			antlr.collections.AST assignTo_AST = null;
			antlr.collections.AST procedureName_AST = null;
			IToken groupNumberToken = null;
			antlr.collections.AST groupNumber_AST = null;
			IToken procedureVariableToken = null;
			antlr.collections.AST procedureVariable_AST = null;
			antlr.collections.AST parameterList_AST = null;
			IToken withToken = null;
			antlr.collections.AST with_AST = null;
			antlr.collections.AST executeOption_AST = null;
			
			// Two tokens of lookahead are needed here. A Variable followed by EQUALS is the
			// assignment target. A Variable followed by anything else is not consumed and falls
			// through, so the next step can read it as the procedure variable, provided the pair
			// is in tokenSet_4_ and tokenSet_44_.
			if ((LA(1) == Variable) && (LA(2) == EQUALS)) {
				assignToken = LT(1);
				assignTo_AST = astFactory.create(assignToken);
				match(Variable);
				match(EQUALS);
			}
			else if (tokenSet_4_.member(LA(1)) && tokenSet_44_.member(LA(2))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			// The procedure is given either by an object name or by a Variable token. A group
			// number can follow only the object name form, so procedureVariable_AST and
			// groupNumber_AST are never both set.
			if (tokenSet_38_.member(LA(1))) {
				objectName();
				if (0 == inputState.guessing) {
					procedureName_AST = returnAST;
				}
				// SEMICOLON is read as the group separator only when an Integer follows it. A
				// SEMICOLON with any other follower is left in the stream if the pair is in
				// tokenSet_45_ and tokenSet_46_.
				if ((LA(1) == SEMICOLON) && (LA(2) == Integer)) {
					match(SEMICOLON);
					groupNumberToken = LT(1);
					groupNumber_AST = astFactory.create(groupNumberToken);
					match(Integer);
				}
				else if (tokenSet_45_.member(LA(1)) && tokenSet_46_.member(LA(2))) {
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
			else if (LA(1) == Variable) {
				procedureVariableToken = LT(1);
				procedureVariable_AST = astFactory.create(procedureVariableToken);
				match(Variable);
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			execParameterList();
			if (0 == inputState.guessing) {
				parameterList_AST = returnAST;
			}
			// WITH is consumed here only when RECOMPILE or RESULT follows it. A WITH that begins
			// anything else stays unconsumed, as long as the next two tokens are in tokenSet_43_
			// and tokenSet_47_.
			if ((LA(1) == WITH) && (LA(2) == RECOMPILE || LA(2) == RESULT)) {
				withToken = LT(1);
				with_AST = astFactory.create(withToken);
				match(WITH);
				executeOption();
				if (0 == inputState.guessing) {
					executeOption_AST = returnAST;
				}
			}
			else if (tokenSet_43_.member(LA(1)) && tokenSet_47_.member(LA(2))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			if (0 == inputState.guessing) {
				execProc_AST = currentAST.root;
				
				// With an execute option, the Options node is built from the WITH token and gets
				// the option subtree as its child. Without one it is a bare Options node, so the
				// root always has an options child.
				antlr.collections.AST options_AST;
				if (executeOption_AST != null)
				{
					options_AST = astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(Options, with_AST)).add(executeOption_AST));
				}
				else
				{
					options_AST = astFactory.make((new ASTArray(1)).add(astFactory.create(Options)));
				}
				// Each middle child is a label node whose only child is the parsed piece.
				// ASTFactory.make skips null entries, so a missing piece leaves its label node
				// childless instead of removing it. The root therefore keeps six children in a
				// fixed order, e.g. for a Variable procedure, ExecuteProcedureName and
				// ExecuteProcedureGroup stay empty.
				execProc_AST = astFactory.make((new ASTArray(7))
					.add(astFactory.create(ExecuteProcedureStatement, "ExecuteProcedureStatement"))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(ExecuteAssignTo, "AssignTo")).add(assignTo_AST)))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(ExecuteProcedureName, "ExecuteProcedureName")).add(procedureName_AST)))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(ExecuteProcedureGroup, "ExecuteProcedureGroup")).add(groupNumber_AST)))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(ExecuteProcedureVariable, "ExecuteProcedureVariable")).add(procedureVariable_AST)))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(ExecuteProcedureParameterList, "ExecuteProcedureParameterList")).add(parameterList_AST)))
					.add(options_AST));
				currentAST.root = execProc_AST;
				// The child pointer is set to the root's first child, or to the root when it has
				// none, and then moved to the last sibling. This keeps currentAST consistent with
				// the replaced tree.
				currentAST.child = ((execProc_AST != null) && (execProc_AST.getFirstChild() != null)) ? execProc_AST.getFirstChild() : execProc_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = execProc_AST;
		}
		
		/// <summary>
		/// Parses TABLE and the table name, then one required form: AS FILETABLE, AS EDGE, or a
		/// parenthesised property list. It then reads an optional AS EDGE or AS NODE, an optional
		/// ON placement, up to two keyword clauses each naming an identifier or DEFAULT, and an
		/// optional WITH followed by parenthesised options. Nodes are created as tokens match, but
		/// none are added to currentAST. All pieces wait in locals and are assembled only once the
		/// whole statement has parsed.
		/// </summary>
		public void createTableStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST createTable_AST = null;
			antlr.collections.AST tableName_AST = null;
			IToken fileTableToken = null;
			antlr.collections.AST fileTable_AST = null;
			IToken edgeToken = null;
			antlr.collections.AST edge_AST = null;
			antlr.collections.AST propertyList_AST = null;
			IToken asEdgeToken = null;
			antlr.collections.AST asEdge_AST = null;
			IToken asNodeToken = null;
			antlr.collections.AST asNode_AST = null;
			IToken onToken = null;
			antlr.collections.AST on_AST = null;
			antlr.collections.AST onTarget_AST = null;
			IToken partitionLParenToken = null;
			antlr.collections.AST partitionLParen_AST = null;
			antlr.collections.AST partitionColumn_AST = null;
			IToken partitionRParenToken = null;
			antlr.collections.AST partitionRParen_AST = null;
			IToken defaultKeywordToken = null;
			antlr.collections.AST defaultKeyword_AST = null;
			antlr.collections.AST firstKeyword_AST = null;
			antlr.collections.AST firstKeywordTarget_AST = null;
			IToken firstKeywordDefaultToken = null;
			antlr.collections.AST firstKeywordDefault_AST = null;
			antlr.collections.AST secondKeyword_AST = null;
			antlr.collections.AST secondKeywordTarget_AST = null;
			IToken secondKeywordDefaultToken = null;
			antlr.collections.AST secondKeywordDefault_AST = null;
			IToken withToken = null;
			antlr.collections.AST with_AST = null;
			IToken withLParenToken = null;
			antlr.collections.AST tableOptions_AST = null;
			IToken withRParenToken = null;
			antlr.collections.AST withRParen_AST = null;
			
			// The TABLE node serves both as the fallback table kind and as the token combined into
			// the CreateTableStatement node.
			antlr.collections.AST table_AST = astFactory.create(LT(1));
			match(TABLE);
			objectName();
			if (0 == inputState.guessing) {
				tableName_AST = returnAST;
			}
			if ((LA(1) == AS) && (LA(2) == FILETABLE)) {
				// The AS node made here is discarded; only the FILETABLE or EDGE token that
				// follows it is kept.
				astFactory.create(LT(1));
				match(AS);
				fileTableToken = LT(1);
				fileTable_AST = astFactory.create(fileTableToken);
				match(FILETABLE);
			}
			else if ((LA(1) == AS) && (LA(2) == EDGE)) {
				astFactory.create(LT(1));
				match(AS);
				edgeToken = LT(1);
				edge_AST = astFactory.create(edgeToken);
				match(EDGE);
			}
			else if (LA(1) == LPAREN) {
				bracketedTablePropertyList();
				if (0 == inputState.guessing) {
					propertyList_AST = returnAST;
				}
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			// A second AS is allowed after any form, for instance after a property list, and must
			// be followed by EDGE or NODE. Any other token after AS raises NoViableAltException
			// rather than being left for the caller.
			if (LA(1) == AS) {
				astFactory.create(LT(1));
				match(AS);
				switch (LA(1)) {
				case EDGE:
				{
					asEdgeToken = LT(1);
					asEdge_AST = astFactory.create(asEdgeToken);
					match(EDGE);
					break;
				}
				case NODE:
				{
					asNodeToken = LT(1);
					asNode_AST = astFactory.create(asNodeToken);
					match(NODE);
					break;
				}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				}
			}
			else if (tokenSet_48_.member(LA(1))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			if (LA(1) == ON) {
				onToken = LT(1);
				on_AST = astFactory.create(onToken);
				match(ON);
				// After ON, an identifier is a placement target that may carry a bracketed column,
				// while DEFAULT is kept as its own node. Any other token fails.
				if (tokenSet_2_.member(LA(1))) {
					identifier();
					if (0 == inputState.guessing) {
						onTarget_AST = returnAST;
					}
					// A parenthesis is taken as opening a partition column only when the token
					// after it is in tokenSet_2_, the same set that admits identifiers here.
					if ((LA(1) == LPAREN) && (tokenSet_2_.member(LA(2)))) {
						partitionLParenToken = LT(1);
						partitionLParen_AST = astFactory.create(partitionLParenToken);
						match(LPAREN);
						identifier();
						if (0 == inputState.guessing) {
							partitionColumn_AST = returnAST;
						}
						partitionRParenToken = LT(1);
						partitionRParen_AST = astFactory.create(partitionRParenToken);
						match(RPAREN);
					}
					else if (tokenSet_10_.member(LA(1)) && tokenSet_12_.member(LA(2))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				else if (LA(1) == DEFAULT) {
					defaultKeywordToken = LT(1);
					defaultKeyword_AST = astFactory.create(defaultKeywordToken);
					match(DEFAULT);
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
			else if (tokenSet_10_.member(LA(1))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			// A keyword clause starts only when the next two tokens are in tokenSet_2_ and
			// tokenSet_49_. The keyword is then followed by an identifier or DEFAULT. The second
			// clause repeats the same test and stores its parts separately.
			if ((tokenSet_2_.member(LA(1))) && (tokenSet_49_.member(LA(2)))) {
				keyword();
				if (0 == inputState.guessing) {
					firstKeyword_AST = returnAST;
				}
				if (tokenSet_2_.member(LA(1))) {
					identifier();
					if (0 == inputState.guessing) {
						firstKeywordTarget_AST = returnAST;
					}
				}
				else if (LA(1) == DEFAULT) {
					firstKeywordDefaultToken = LT(1);
					firstKeywordDefault_AST = astFactory.create(firstKeywordDefaultToken);
					match(DEFAULT);
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
			else if (tokenSet_10_.member(LA(1)) && tokenSet_12_.member(LA(2))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			if ((tokenSet_2_.member(LA(1))) && (tokenSet_49_.member(LA(2)))) {
				keyword();
				if (0 == inputState.guessing) {
					secondKeyword_AST = returnAST;
				}
				if (tokenSet_2_.member(LA(1))) {
					identifier();
					if (0 == inputState.guessing) {
						secondKeywordTarget_AST = returnAST;
					}
				}
				else if (LA(1) == DEFAULT) {
					secondKeywordDefaultToken = LT(1);
					secondKeywordDefault_AST = astFactory.create(secondKeywordDefaultToken);
					match(DEFAULT);
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
			else if (tokenSet_10_.member(LA(1)) && tokenSet_12_.member(LA(2))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			// WITH starts the options clause only when LPAREN follows. The LPAREN node is
			// discarded, but the RPAREN node is kept so the options tree's end can be stretched to
			// it.
			if ((LA(1) == WITH) && (LA(2) == LPAREN)) {
				withToken = LT(1);
				with_AST = astFactory.create(withToken);
				match(WITH);
				withLParenToken = LT(1);
				astFactory.create(withLParenToken);
				match(LPAREN);
				tableOptionList();
				if (0 == inputState.guessing) {
					tableOptions_AST = returnAST;
				}
				withRParenToken = LT(1);
				withRParen_AST = astFactory.create(withRParenToken);
				match(RPAREN);
			}
			else if (tokenSet_10_.member(LA(1)) && tokenSet_12_.member(LA(2))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			if (0 == inputState.guessing) {
				createTable_AST = currentAST.root;
				if (m_ObjectsOnly)
					return; // Return now so we don't spend time building ancillary structures for objects parsing.

				antlr.collections.AST onPartition_AST;
				antlr.collections.AST onFilegroup_AST;
				antlr.collections.AST onDefault_AST;
				// Placement rules: a target with a partition column fills OnPartition, a target
				// alone fills OnFilegroup, and DEFAULT fills OnDefault. The other two become bare
				// nodes, so all three exist in every case. Example: ON followed by one identifier
				// gives OnFilegroup with that identifier as its child, and empty OnPartition and
				// OnDefault nodes.
				if (onTarget_AST != null)
				{
					// After the OnPartition subtree is built, the partition column's TreeStart and
					// TreeEnd are copied from the two parenthesis nodes. This makes the column's
					// range include its brackets.
					if (partitionColumn_AST != null)
					{
						onPartition_AST = astFactory.make((new ASTArray(3)).add(NodeByCombiningTokens(OnPartition, on_AST)).add(onTarget_AST).add(partitionColumn_AST));
						onFilegroup_AST = astFactory.create(OnFilegroup);
						onDefault_AST = astFactory.create(OnDefault);
						((Element)(partitionColumn_AST)).TreeStart = ((Element)(partitionLParen_AST)).TreeStart;
						((Element)(partitionColumn_AST)).TreeEnd = ((Element)(partitionRParen_AST)).TreeEnd;
					}
					else
					{
						onPartition_AST = astFactory.create(OnPartition);
						onFilegroup_AST = astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(OnFilegroup, on_AST)).add(onTarget_AST));
						onDefault_AST = astFactory.create(OnDefault);
					}
				}
				else if (defaultKeyword_AST != null)
				{
					onPartition_AST = astFactory.create(OnPartition);
					onFilegroup_AST = astFactory.create(OnFilegroup);
					onDefault_AST = astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(OnDefault, on_AST)).add(defaultKeyword_AST));
				}
				else
				{
					onPartition_AST = astFactory.create(OnPartition);
					onFilegroup_AST = astFactory.create(OnFilegroup);
					onDefault_AST = astFactory.create(OnDefault);
				}
				
				Element options_AST;
				// The options tree's TreeEnd is set to the closing parenthesis, so its range
				// covers the whole WITH ( ... ) text.
				if (with_AST != null)
				{
					options_AST = (Element)astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(Options, with_AST)).add(tableOptions_AST));
					options_AST.TreeEnd = ((Element)(withRParen_AST)).TreeEnd;
				}
				else
				{
					options_AST = (Element)astFactory.create(Options);
				}
				
				// The FILETABLE and EDGE forms have no property list. They still get an empty
				// TablePropertyList node so that entry is never null.
				if (propertyList_AST == null) 
				{
					propertyList_AST = astFactory.create(TablePropertyList);
				}
				
				antlr.collections.AST tableKind_AST;
				// Table kind precedence: FILETABLE first, then EDGE from either AS position
				// (preferring the first), then NODE, and otherwise the TABLE node itself. Example:
				// a property list followed by AS NODE yields the NODE node.
				if (fileTable_AST != null)
				{
					tableKind_AST = fileTable_AST;
				}
				else if (edge_AST != null || asEdge_AST != null)
				{
					tableKind_AST = edge_AST ?? asEdge_AST;
				}
				else if (asNode_AST != null)
				{
					tableKind_AST = asNode_AST;
				}
				else
				{
					tableKind_AST = table_AST;
				}
				
				// With null as the first entry, ASTFactory.make returns the first non-null entry
				// and chains each later non-null entry after it as a sibling. The statement is
				// therefore a flat sibling list headed by the group holding the
				// CreateTableStatement node. The property list, kind, three ON nodes and options
				// are never null here. A keyword group whose three parts are all null becomes null
				// from make and drops out of the list.
				createTable_AST = astFactory.make((new ASTArray(11))
					.add(null)
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(7)).add(NodeByCombiningTokens(CreateTableStatement, table_AST))))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(TableName, "TableName")).add(tableName_AST)))
					.add(propertyList_AST)
					.add(tableKind_AST)
					.add(onPartition_AST)
					.add(onFilegroup_AST)
					.add(onDefault_AST)
					.add(astFactory.make((new ASTArray(3)).add(firstKeyword_AST).add(firstKeywordTarget_AST).add(firstKeywordDefault_AST)))
					.add(astFactory.make((new ASTArray(3)).add(secondKeyword_AST).add(secondKeywordTarget_AST).add(secondKeywordDefault_AST)))
					.add(options_AST));
				currentAST.root = createTable_AST;
				currentAST.child = ((createTable_AST != null) && (createTable_AST.getFirstChild() != null)) ? createTable_AST.getFirstChild() : createTable_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createTable_AST;
		}
		
		/// <summary>
		/// Builds its tree incrementally: each addASTChild call appends to currentAST. The SECURITY
		/// node becomes the root, and POLICY, the name, each predicate clause and each separating
		/// comma become its children in source order. At least one predicate clause is required.
		/// </summary>
		public void createSecurityPolicyStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST createSecurityPolicyStatement_AST = null;
			
			antlr.collections.AST security_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, security_AST);
			match(SECURITY);
			antlr.collections.AST policy_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, policy_AST);
			match(POLICY);
			objectName();
			if (0 == inputState.guessing) {
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			// The second token decides the sub-rule. ALTER or ADD followed by FILTER goes to
			// addFilterPredicateClause, and followed by BLOCK goes to addBlockPredicateClause. Any
			// other pair raises NoViableAltException.
			if ((LA(1) == ALTER || LA(1) == ADD) && (LA(2) == FILTER)) {
				addFilterPredicateClause();
				if (0 == inputState.guessing) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else if ((LA(1) == ALTER || LA(1) == ADD) && (LA(2) == BLOCK)) {
				addBlockPredicateClause();
				if (0 == inputState.guessing) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			// The loop makes one pass per COMMA, and each comma must be followed by another
			// ALTER/ADD FILTER or BLOCK clause. A trailing comma therefore fails. Example: two
			// clauses separated by one comma give exactly one pass, adding the comma node and the
			// second clause.
			for (;;) {
				if (LA(1) != COMMA) break;
				antlr.collections.AST comma_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, comma_AST);
				match(COMMA);
				if ((LA(1) == ALTER || LA(1) == ADD) && (LA(2) == FILTER)) {
					addFilterPredicateClause();
					if (0 == inputState.guessing) {
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if ((LA(1) == ALTER || LA(1) == ADD) && (LA(2) == BLOCK)) {
					addBlockPredicateClause();
					if (0 == inputState.guessing) {
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
			
			// WITH is passed to securityPolicyWithClause only when LPAREN follows. Otherwise the
			// next two tokens must be in tokenSet_50_ and tokenSet_51_.
			if ((LA(1) == WITH) && (LA(2) == LPAREN)) {
				securityPolicyWithClause();
				if (0 == inputState.guessing) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else if (tokenSet_50_.member(LA(1)) && tokenSet_51_.member(LA(2))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			// NOT starts the not-for-replication clause. Without it, the next token must be in
			// tokenSet_10_.
			if (LA(1) == NOT) {
				notForReplicationClause();
				if (0 == inputState.guessing) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			else if (tokenSet_10_.member(LA(1))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			createSecurityPolicyStatement_AST = currentAST.root;
			returnAST = createSecurityPolicyStatement_AST;
		}
		
		/// <summary>
		/// The SEQUENCE node becomes the root, and the name and each sequence body become its
		/// children through addASTChild.
		/// </summary>
		public void createSequenceStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST createSequenceStatement_AST = null;
			
			antlr.collections.AST sequence_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, sequence_AST);
			match(SEQUENCE);
			objectName();
			if (0 == inputState.guessing) {
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			for (;;) {
				// The loop runs while the next two tokens are in tokenSet_52_ and tokenSet_53_, so
				// zero bodies are allowed. In that case the tree is just SEQUENCE with the name as
				// its only child.
				if (!(tokenSet_52_.member(LA(1)) && tokenSet_53_.member(LA(2)))) break;
				createSequenceBody();
				if (0 == inputState.guessing) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			createSequenceStatement_AST = currentAST.root;
			returnAST = createSequenceStatement_AST;
		}
		
		/// <summary>
		/// Matches SEARCH PROPERTY LIST and a name, an optional FROM source list and an optional
		/// AUTHORIZATION owner. The keyword nodes are created and discarded; only the three object
		/// names are kept.
		/// </summary>
		public void createSearchPropertyListStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST createSearchPropertyListStatement_AST = null;
			antlr.collections.AST listName_AST = null;
			antlr.collections.AST sourceList_AST = null;
			antlr.collections.AST owner_AST = null;
			
			astFactory.create(LT(1));
			match(SEARCH);
			astFactory.create(LT(1));
			match(PROPERTY);
			astFactory.create(LT(1));
			match(LIST);
			objectName();
			if (0 == inputState.guessing) {
				listName_AST = returnAST;
			}
			if (LA(1) == FROM) {
				astFactory.create(LT(1));
				match(FROM);
				objectName();
				if (0 == inputState.guessing) {
					sourceList_AST = returnAST;
				}
			}
			else if (tokenSet_54_.member(LA(1))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			if (LA(1) == AUTHORIZATION) {
				astFactory.create(LT(1));
				match(AUTHORIZATION);
				objectName();
				if (0 == inputState.guessing) {
					owner_AST = returnAST;
				}
			}
			else if (tokenSet_10_.member(LA(1))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			if (0 == inputState.guessing) {
				createSearchPropertyListStatement_AST = currentAST.root;
				// The null first entry makes the list name the head of a flat sibling list,
				// followed by two groups. Each group has a non-null root, so both groups are
				// present even when FROM or AUTHORIZATION was omitted; the group then simply has
				// no child.
				createSearchPropertyListStatement_AST = astFactory.make((new ASTArray(4))
					.add(null)
					.add(listName_AST)
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(7)).add(sourceList_AST)))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(7)).add(owner_AST))));
				currentAST.root = createSearchPropertyListStatement_AST;
				currentAST.child = ((createSearchPropertyListStatement_AST != null) && (createSearchPropertyListStatement_AST.getFirstChild() != null)) ? createSearchPropertyListStatement_AST.getFirstChild() : createSearchPropertyListStatement_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createSearchPropertyListStatement_AST;
		}
		
		/// <summary>
		/// Parses TRIGGER, a name, ON and a target, optional WITH trigger options, then the
		/// createTriggerFor and createTriggerEvents sub-rules. After those come an optional WITH
		/// keyword, optional NOT FOR REPLICATION, and AS. The body is either EXTERNAL NAME with a
		/// method name or a statement list. As in the table rule, pieces are kept in locals and
		/// assembled at the end.
		/// </summary>
		public void createTriggerStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST createTrigger_AST = null;
			antlr.collections.AST triggerName_AST = null;
			IToken onToken = null;
			antlr.collections.AST on_AST = null;
			antlr.collections.AST onWhat_AST = null;
			IToken withToken = null;
			antlr.collections.AST with_AST = null;
			antlr.collections.AST triggerOptions_AST = null;
			antlr.collections.AST triggerWhen_AST = null;
			antlr.collections.AST triggerEvents_AST = null;
			IToken executeWithToken = null;
			antlr.collections.AST executeWith_AST = null;
			antlr.collections.AST executeWithKeyword_AST = null;
			IToken asToken = null;
			antlr.collections.AST as_AST = null;
			antlr.collections.AST externalProcedure_AST = null;
			antlr.collections.AST statementList_AST = null;
			antlr.collections.AST notForReplication_AST = null;
			// This starts as a bare TriggerExternalName node so the final tree has that entry even
			// when the body is a statement list. It is replaced only when EXTERNAL NAME is parsed.
			antlr.collections.AST externalName_AST = astFactory.create(TriggerExternalName, "TriggerExternalName");
			
			antlr.collections.AST trigger_AST = astFactory.create(LT(1));
			match(TRIGGER);
			objectName();
			if (0 == inputState.guessing) {
				triggerName_AST = returnAST;
			}
			onToken = LT(1);
			on_AST = astFactory.create(onToken);
			match(ON);
			
			// DATABASE and ALL SERVER are combined from their tokens into OnDatabase and
			// OnAllServer nodes. Any other token in tokenSet_38_ is parsed as an object name.
			if (LA(1) == DATABASE) {
				antlr.collections.AST database_AST = astFactory.create(LT(1));
				match(DATABASE);
				if (0 == inputState.guessing) {
					onWhat_AST = NodeByCombiningTokens(OnDatabase, database_AST);
				}
			}
			else if (LA(1) == ALL) {
				antlr.collections.AST all_AST = astFactory.create(LT(1));
				match(ALL);
				antlr.collections.AST server_AST = astFactory.create(LT(1));
				match(SERVER);
				if (0 == inputState.guessing) {
					onWhat_AST = NodeByCombiningTokens(OnAllServer, all_AST, server_AST);
				}
			}
			else if (tokenSet_38_.member(LA(1))) {
				objectName();
				if (0 == inputState.guessing) {
					onWhat_AST = returnAST;
				}
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			if (LA(1) == WITH) {
				withToken = LT(1);
				with_AST = astFactory.create(withToken);
				match(WITH);
				createTriggerOptions();
				if (0 == inputState.guessing) {
					triggerOptions_AST = returnAST;
				}
			}
			else if (tokenSet_55_.member(LA(1))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			createTriggerFor();
			if (0 == inputState.guessing) {
				triggerWhen_AST = returnAST;
			}
			createTriggerEvents();
			if (0 == inputState.guessing) {
				triggerEvents_AST = returnAST;
			}
			
			// The second WITH, after the events, takes exactly one keyword. Besides WITH, only AS
			// or NOT may follow the events.
			if (LA(1) == WITH) {
				executeWithToken = LT(1);
				executeWith_AST = astFactory.create(executeWithToken);
				match(WITH);
				keyword();
				if (0 == inputState.guessing) {
					executeWithKeyword_AST = returnAST;
				}
			}
			else if (LA(1) == AS || LA(1) == NOT) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			// NOT must be followed by FOR and REPLICATION. The three tokens are combined into one
			// NotForReplication node.
			if (LA(1) == NOT) {
				antlr.collections.AST not_AST = astFactory.create(LT(1));
				match(NOT);
				antlr.collections.AST for_AST = astFactory.create(LT(1));
				match(FOR);
				antlr.collections.AST replication_AST = astFactory.create(LT(1));
				match(REPLICATION);
				if (0 == inputState.guessing) {
					notForReplication_AST = NodeByCombiningTokens(NotForReplication, not_AST, for_AST, replication_AST);
				}
			}
			else if (LA(1) == AS) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			asToken = LT(1);
			as_AST = astFactory.create(asToken);
			match(AS);
			
			// Syntactic predicate: with guessing raised, EXTERNAL and NAME are matched on trial,
			// and then the input is rewound to the mark, so nothing is consumed. A
			// RecognitionException sets the flag false. The real match below runs only if the
			// trial succeeded.
			bool synPredMatchedExternalName = false;
			if ((LA(1) == EXTERNAL) && (LA(2) == NAME)) {
				int externalNameMark = mark();
				synPredMatchedExternalName = true;
				inputState.guessing++;
				try {
					match(EXTERNAL);
					match(NAME);
				}
				catch (RecognitionException) {
					synPredMatchedExternalName = false;
				}
				rewind(externalNameMark);
				inputState.guessing--;
			}
			if (synPredMatchedExternalName) {
				antlr.collections.AST external_AST = astFactory.create(LT(1));
				match(EXTERNAL);
				antlr.collections.AST name_AST = astFactory.create(LT(1));
				match(NAME);
				noStoreObjectName();
				if (0 == inputState.guessing) {
					externalProcedure_AST = returnAST;
				}
				if (0 == inputState.guessing) {
					externalName_AST = astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(TriggerExternalName, external_AST, name_AST)).add(externalProcedure_AST));
				}
			}
			else if (tokenSet_18_.member(LA(1)) && tokenSet_12_.member(LA(2))) {
				// After the statement list, a second predicate tests for GO and rewinds, leaving
				// GO in the stream for the caller. If GO is absent, the body must end at EOF,
				// which is consumed here, and only when the token after it is in tokenSet_10_.
				createTriggerStatementList();
				if (0 == inputState.guessing) {
					statementList_AST = returnAST;
				}
				bool synPredMatchedGo = false;
				if (tokenSet_10_.member(LA(1)) && tokenSet_12_.member(LA(2))) {
					int goMark = mark();
					synPredMatchedGo = true;
					inputState.guessing++;
					try {
						match(GO);
					}
					catch (RecognitionException) {
						synPredMatchedGo = false;
					}
					rewind(goMark);
					inputState.guessing--;
				}
				if (!synPredMatchedGo) {
					if ((LA(1) == Token.EOF_TYPE) && (tokenSet_10_.member(LA(2)))) {
						astFactory.create(LT(1));
						match(Token.EOF_TYPE);
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			if (0 == inputState.guessing) {
				createTrigger_AST = currentAST.root;
				// The null first entry again yields a flat sibling list, headed by the group
				// holding the CreateTriggerStatement node. The first Options group carries the
				// trigger options. The second Options group, built from the later WITH token,
				// carries the keyword and NOT FOR REPLICATION. The externalName entry is always
				// present.
				createTrigger_AST = astFactory.make((new ASTArray(10))
					.add(null)
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(7)).add(NodeByCombiningTokens(CreateTriggerStatement, trigger_AST))))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(TriggerName, "TriggerName")).add(triggerName_AST)))
					.add(astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(TriggerOnWhat, on_AST)).add(onWhat_AST)))
					.add(astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(Options, with_AST)).add(triggerOptions_AST)))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(TriggerWhen, "TriggerWhen")).add(triggerWhen_AST)))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(TriggerEvents, "TriggerEvents")).add(triggerEvents_AST)))
					.add(astFactory.make((new ASTArray(3)).add(NodeByCombiningTokens(Options, executeWith_AST)).add(executeWithKeyword_AST).add(notForReplication_AST)))
					.add(externalName_AST)
					.add(astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(TriggerStatements, as_AST)).add(statementList_AST))));
				currentAST.root = createTrigger_AST;
				currentAST.child = ((createTrigger_AST != null) && (createTrigger_AST.getFirstChild() != null)) ? createTrigger_AST.getFirstChild() : createTrigger_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createTrigger_AST;
		}
		
		/// <summary>
		/// Parses VIEW, a name read through noStoreObjectName, and a column list, then an optional
		/// WITH attribute list and AS. The body is either a select statement or WITH followed by
		/// XMLNAMESPACES or a CTE, and an optional WITH CHECK OPTION may follow. Pieces are
		/// assembled at the end into a flat sibling list.
		/// </summary>
		public void createViewStatement() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST createView_AST = null;
			antlr.collections.AST viewName_AST = null;
			antlr.collections.AST columnList_AST = null;
			IToken withToken = null;
			antlr.collections.AST with_AST = null;
			antlr.collections.AST viewAttributes_AST = null;
			IToken asToken = null;
			antlr.collections.AST as_AST = null;
			antlr.collections.AST select_AST = null;
			IToken cteWithToken = null;
			antlr.collections.AST cteWith_AST = null;
			antlr.collections.AST xmlNamespaces_AST = null;
			antlr.collections.AST cte_AST = null;
			IToken checkWithToken = null;
			antlr.collections.AST checkWith_AST = null;
			IToken checkToken = null;
			antlr.collections.AST check_AST = null;
			IToken optionToken = null;
			antlr.collections.AST option_AST = null;
			
			antlr.collections.AST view_AST = astFactory.create(LT(1));
			match(VIEW);
			noStoreObjectName();
			if (0 == inputState.guessing) {
				viewName_AST = returnAST;
			}
			createViewColumnList();
			if (0 == inputState.guessing) {
				columnList_AST = returnAST;
			}
			
			if (LA(1) == WITH) {
				withToken = LT(1);
				with_AST = astFactory.create(withToken);
				match(WITH);
				identifierList();
				if (0 == inputState.guessing) {
					viewAttributes_AST = returnAST;
				}
			}
			else if (LA(1) == AS) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			asToken = LT(1);
			as_AST = astFactory.create(asToken);
			match(AS);
			
			// A body starting with SELECT or LPAREN is a plain select. WITH introduces
			// XMLNAMESPACES when LPAREN follows, or a CTE when an identifier is followed by AS or
			// LPAREN.
			if (LA(1) == LPAREN || LA(1) == SELECT) {
				selectStatement();
				if (0 == inputState.guessing) {
					select_AST = returnAST;
				}
			}
			else if (LA(1) == WITH) {
				cteWithToken = LT(1);
				cteWith_AST = astFactory.create(cteWithToken);
				match(WITH);
				if ((LA(1) == XMLNAMESPACES) && (LA(2) == LPAREN)) {
					withXMLNamespacesStatement();
					if (0 == inputState.guessing) {
						xmlNamespaces_AST = returnAST;
					}
				}
				else if (tokenSet_2_.member(LA(1)) && (LA(2) == AS || LA(2) == LPAREN)) {
					withStatement();
					if (0 == inputState.guessing) {
						cte_AST = returnAST;
					}
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			// Two-token lookahead separates WITH CHECK from other uses of WITH. After CHECK,
			// OPTION must follow.
			if ((LA(1) == WITH) && (LA(2) == CHECK)) {
				checkWithToken = LT(1);
				checkWith_AST = astFactory.create(checkWithToken);
				match(WITH);
				checkToken = LT(1);
				check_AST = astFactory.create(checkToken);
				match(CHECK);
				optionToken = LT(1);
				option_AST = astFactory.create(optionToken);
				match(OPTION);
			}
			else if (tokenSet_10_.member(LA(1)) && tokenSet_12_.member(LA(2))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			if (0 == inputState.guessing) {
				createView_AST = currentAST.root;
				antlr.collections.AST checkOption_AST = null;
				antlr.collections.AST withClause_AST = null;
				// The XML namespaces subtree is used as it is, while a CTE is wrapped under a
				// WithCteStatement node built from the WITH token. Only one of the two sub-rules
				// can have run, so at most one of them sets withClause_AST.
				if (cteWith_AST != null)
				{
					if (xmlNamespaces_AST != null)
					{
						withClause_AST = xmlNamespaces_AST;
					}
					if (cte_AST != null)
					{
						withClause_AST = astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(WithCteStatement, cteWith_AST)).add(cte_AST));
					}
				}
				if (checkWith_AST != null)
				{
					checkOption_AST = NodeByCombiningTokens(WithCheckOption, checkWith_AST, check_AST, option_AST);
				}
				// The ViewSelect group holds the select or the with-clause; the other is null and
				// is skipped by make. The Options group always has its root and has a child only
				// when WITH CHECK OPTION was present.
				createView_AST = astFactory.make((new ASTArray(7))
					.add(null)
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(7)).add(NodeByCombiningTokens(CreateViewStatement, view_AST))))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(ViewName, "ViewName")).add(viewName_AST)))
					.add(columnList_AST)
					.add(astFactory.make((new ASTArray(3)).add(NodeByCombiningTokens(ViewSelect, as_AST)).add(select_AST).add(withClause_AST)))
					.add(astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(ViewAttributes, with_AST)).add(viewAttributes_AST)))
					.add(astFactory.make((new ASTArray(2)).add(astFactory.create(Options, "Options")).add(checkOption_AST))));
				currentAST.root = createView_AST;
				currentAST.child = ((createView_AST != null) && (createView_AST.getFirstChild() != null)) ? createView_AST.getFirstChild() : createView_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = createView_AST;
		}
	}
}
