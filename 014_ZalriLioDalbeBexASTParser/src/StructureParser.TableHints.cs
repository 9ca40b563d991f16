/*
 * Parses table-hint lists and TABLESAMPLE clauses as ANTLR-style LL(k) rules that read tokens
 * through LA, LT and match and hand each rule's tree back in the shared returnAST field.
 * withTableHintsOrTableSample dispatches on the first token and passes WITH, SYSTEM and
 * TABLESAMPLE forms to withTableHintsOrTableSampleNoBrackets. tableHint parses one hint keyword,
 * and hintOrParameterList gathers several hints or falls back to a function parameter list. When
 * they build a tree, the two outer rules return two sibling type-7 nodes: a hint slot and a sample
 * slot. The wrapping steps run only when inputState.guessing is zero, so predicates can test the
 * input without building nodes, and m_ObjectsOnly makes several branches stop before they wrap
 * anything.
 */
namespace  ZalriLio.DalbeBex.ASTParser {
    using System;
    using antlr;
    using antlr.collections;
    using IToken=antlr.IToken;
    using ZalriLio.DalbeBex.ASTParser.Syntax;
	internal partial class StructureParser : antlr.LLkParser 		, IStructureParser
	{
		/// <summary>
		/// Parses a hint or sample clause that starts with SYSTEM, TABLESAMPLE or WITH; the WITH
		/// form must carry its own parentheses. On success returnAST holds two sibling type-7
		/// nodes: a "Hint/Param list" slot and a sample slot. Any other first token raises
		/// NoViableAltException from the default case. Nested rules such as keyword and
		/// withTableHints overwrite the same field, so each result is read straight after its call.
		/// </summary>
		public void withTableHintsOrTableSampleNoBrackets() {
			// Cleared first so a tree left by an earlier rule is not taken as this rule's result;
			// on the m_ObjectsOnly early returns this method does not write it again, so only
			// nested rules change it on those paths.
			returnAST = null;
			// Tracks the root and last child of the tree being built; each branch below replaces
			// the root wholesale instead of appending to it.
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST withTableHintsOrTableSampleNoBrackets_AST = null;
			IToken  systemTok = null;
			IToken  integerTok = null;
			IToken  percentTok = null;
			IToken  r_paren = null;
			antlr.collections.AST hintListOrParams_AST = null;
			IToken  tableSampleSystem = null;
			antlr.collections.AST tableSample_AST = null;
			IToken  sysTok = null;
			antlr.collections.AST sysint_AST = null;
			antlr.collections.AST samplenum_AST = null;
			IToken  paop = null;
			antlr.collections.AST pao_AST = null;
			antlr.collections.AST keyword_AST = null;
			IToken  rp = null;
			antlr.collections.AST rp_AST = null;
			antlr.collections.AST sampleHints_AST = null;
			IToken  ct_tok = null;
			antlr.collections.AST ct_AST = null;
			antlr.collections.AST hintList_AST = null;
			IToken  k_tok = null;
			antlr.collections.AST k_AST = null;
		
			// One token of lookahead picks the branch; the choices inside each branch look one or
			// two tokens further.
			switch ( LA(1) )
			{
			case SYSTEM:
			{
				// SYSTEM ( Integer [PERCENT | keyword] ), then an optional keyword ( Integer )
				// suffix, then an optional hint list.
				systemTok = LT(1);
				astFactory.create(systemTok);
				match(SYSTEM);
				match(LPAREN);
				integerTok = LT(1);
				astFactory.create(integerTok);
				match(Integer);
				{
					// The unit after the integer is optional: a ')' at once takes the empty
					// alternative, PERCENT or a keyword from tokenSet_2_ fills it, and any other
					// token is an error.
					if ((LA(1)==RPAREN)) {
					}
					else if ((LA(1)==PERCENT)) {
						percentTok = LT(1);
						astFactory.create(percentTok);
						match(PERCENT);
					}
					else if ((tokenSet_2_.member(LA(1)))) {
						keyword();
						if ( 0 == inputState.guessing )
						{
							_ = returnAST;
						}
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				r_paren = LT(1);
				astFactory.create(r_paren);
				match(RPAREN);
				{
					// Optional keyword followed by a parenthesised integer. LA(2)==LPAREN is
					// needed as well, so a keyword not followed by '(' is left to the empty
					// alternative, which is accepted only when the next two tokens are in
					// tokenSet_229_ and tokenSet_186_.
					if ((tokenSet_2_.member(LA(1))) && (LA(2)==LPAREN)) {
						keyword();
						match(LPAREN);
						astFactory.create(LT(1));
						match(Integer);
						match(RPAREN);
					}
					else if ((tokenSet_229_.member(LA(1))) && (tokenSet_186_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				{
					// Optional hint list: WITH or '(' followed by a token in tokenSet_112_ hands
					// over to withTableHints, whose tree becomes the contents of the hint slot.
					// When it is skipped, hintListOrParams_AST stays null and the hint slot gets
					// no children.
					if ((LA(1) == WITH || LA(1) == LPAREN) && (tokenSet_112_.member(LA(2)))) {
						withTableHints();
						if ( 0 == inputState.guessing )
						{
							hintListOrParams_AST = (antlr.collections.AST)returnAST;
						}
					}
					else if ((tokenSet_229_.member(LA(1))) && (tokenSet_186_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				// Skipped while inputState.guessing is above zero, that is while a predicate is
				// only testing whether the input fits.
				if ( inputState.guessing == 0 ) {
					withTableHintsOrTableSampleNoBrackets_AST = currentAST.root;
					// With m_ObjectsOnly set the rule stops here without building the slot pair
					// and without assigning returnAST itself.
					if (m_ObjectsOnly) { return; }
					
					// astFactory.make with a null root links the other nodes as siblings and
					// returns the first, so the result is a rootless list: the "Hint/Param list"
					// slot holding the parsed hints, then a "TableSample" slot. In this branch
					// only the hint list reaches the tree; the sample slot has no children.
					withTableHintsOrTableSampleNoBrackets_AST = astFactory.make( (new antlr.collections.AST[]{
						null,
						astFactory.make( (new antlr.collections.AST[]{
							astFactory.create(7, "Hint/Param list"),
							hintListOrParams_AST}))
						, astFactory.make( (new antlr.collections.AST[]{
							astFactory.create(7, "TableSample")}))}));
					// Nothing is lost by replacing the root here, because no child was added to
					// currentAST earlier in this branch.
					currentAST.root = withTableHintsOrTableSampleNoBrackets_AST;
					
					// Points the child cursor at the first node under the new root, or at the root
					// itself when it has none; advanceChildToEnd then walks it to the last
					// sibling, so a later addASTChild would append rather than overwrite.
					if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
						currentAST.child = currentAST.root.getFirstChild();
					}
					else {
						currentAST.child = currentAST.root;
					}
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case TABLESAMPLE:
			{
				// TABLESAMPLE [SYSTEM] ( size [PERCENT | keyword] ); unlike the SYSTEM branch,
				// these pieces are built into a sample node.
				tableSampleSystem = LT(1);
				tableSample_AST = astFactory.create(tableSampleSystem);
				match(TABLESAMPLE);
				{
					// SYSTEM is optional and only changes the node type chosen later; sysint_AST
					// stays null when '(' follows TABLESAMPLE directly.
					switch ( LA(1) )
					{
					case SYSTEM:
					{
						sysTok = LT(1);
						sysint_AST = astFactory.create(sysTok);
						match(SYSTEM);
						break;
					}
					case LPAREN:
					{
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				match(LPAREN);
				// integerOrReal parses the sample size; its tree becomes the first child of the
				// sample node.
				integerOrReal();
				if ( 0==inputState.guessing )
				{
					samplenum_AST = (antlr.collections.AST)returnAST;
				}
				{
					// Same optional unit as in the SYSTEM branch, but here PERCENT or the keyword
					// is kept in pao_AST or keyword_AST. The alternatives exclude each other, so
					// at most one of the two is set, and both stay null when ')' follows the size.
					if ((LA(1)==RPAREN)) {
					}
					else if ((LA(1)==PERCENT)) {
						paop = LT(1);
						pao_AST = astFactory.create(paop);
						match(PERCENT);
					}
					else if ((tokenSet_2_.member(LA(1)))) {
						keyword();
						if ( 0 == inputState.guessing )
						{
							keyword_AST = returnAST;
						}
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				// rp_AST is used only to give the sample node its end position below.
				rp = LT(1);
				rp_AST = astFactory.create(rp);
				match(RPAREN);
				{
					// Optional keyword ( Integer ) suffix, chosen by the same two-token test as in
					// the SYSTEM branch.
					if ((tokenSet_2_.member(LA(1))) && (LA(2)==LPAREN)) {
						keyword();
						match(LPAREN);
						astFactory.create(LT(1));
						match(Integer);
						match(RPAREN);
					}
					else if ((tokenSet_229_.member(LA(1))) && (tokenSet_186_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				{
					// Optional trailing hint list; its tree, or null, goes into the hint slot of
					// the result.
					if ((LA(1) == WITH || LA(1) == LPAREN) && (tokenSet_112_.member(LA(2)))) {
						withTableHints();
						if ( 0 == inputState.guessing )
						{
							sampleHints_AST = (antlr.collections.AST)returnAST;
						}
					}
					else if ((tokenSet_229_.member(LA(1))) && (tokenSet_186_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				if ( inputState.guessing == 0 ) {
					withTableHintsOrTableSampleNoBrackets_AST = currentAST.root;
					if (m_ObjectsOnly) { return; }
					
					// TableSample is the default type, and seeing SYSTEM switches it to
					// TableSampleSystem. For example TABLESAMPLE SYSTEM (10 PERCENT) gives a
					// TableSampleSystem node and TABLESAMPLE (50) a TableSample node.
					int tableSampleNodeType = TableSample;
					if (sysint_AST != null) {
						tableSampleNodeType = TableSampleSystem;
					}
					// NodeByCombiningTokens gets the chosen type plus the TABLESAMPLE node and the
					// SYSTEM node (null when absent), and its result becomes the root. The
					// children are the sample size and a type-6 node holding the PERCENT or
					// keyword unit; for TABLESAMPLE (50) that type-6 node has no children. The
					// cast needs astFactory to produce Element instances.
					ZalriLio.DalbeBex.ASTParser.Syntax.Element tableSampleNodeElementType =
					  (ZalriLio.DalbeBex.ASTParser.Syntax.Element) astFactory.make( (new antlr.collections.AST[]{
						NodeByCombiningTokens(tableSampleNodeType, new antlr.collections.AST[]{tableSample_AST, sysint_AST}),
						samplenum_AST,
						astFactory.make( (new antlr.collections.AST[]{
							astFactory.create(6)
							, pao_AST
							, keyword_AST}))}));
					// Sets the sample node's TreeEnd to that of the closing ')', so its span
					// covers the whole bracketed part; the cast throws InvalidCastException if
					// that node is not an Element.
					tableSampleNodeElementType.TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) rp_AST).TreeEnd;
					
					// Here the "TableSample" slot holds the sample node. For example, TABLESAMPLE
					// (50) with no hints gives [Hint/Param list, TableSample → TableSample node →
					// 50, type 6].
					withTableHintsOrTableSampleNoBrackets_AST = astFactory.make( (new antlr.collections.AST[]{
						null,
						astFactory.make( (new antlr.collections.AST[]{
							astFactory.create(7, "Hint/Param list"),
							sampleHints_AST}))
						, astFactory.make( (new antlr.collections.AST[]{
							astFactory.create(7, "TableSample"),
							tableSampleNodeElementType}))}));
					currentAST.root = withTableHintsOrTableSampleNoBrackets_AST;
					
					if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
						currentAST.child = currentAST.root.getFirstChild();
					}
					else {
						currentAST.child = currentAST.root;
					}
					currentAST.advanceChildToEnd();
				}
				break;
			}
			// WITH must be followed by '(', and the second token decides between a hint list and a
			// bare integer.
			case WITH:
			{
				ct_tok = LT(1);
				ct_AST = astFactory.create(ct_tok);
				match(WITH);
				{
					// A token from tokenSet_248_ after '(' selects tableHintList.
					if ((LA(1)==LPAREN) && (tokenSet_248_.member(LA(2)))) {
						tableHintList();
						if ( 0 == inputState.guessing )
						{
							hintList_AST = (antlr.collections.AST)returnAST;
						}
						// The WITH token's node is placed after the hint list inside the hint
						// slot, and the sample slot is a childless "TableSample" node. This path
						// builds its tree whether or not m_ObjectsOnly is set.
						if ( inputState.guessing == 0 ) {
							withTableHintsOrTableSampleNoBrackets_AST = currentAST.root;
							withTableHintsOrTableSampleNoBrackets_AST = astFactory.make( (new antlr.collections.AST[]{
								null,
								astFactory.make( (new antlr.collections.AST[]{
									astFactory.create(7, "Hint/Param list"),
									hintList_AST,
									ct_AST}))
								, astFactory.create(7, "TableSample")}));
							currentAST.root = withTableHintsOrTableSampleNoBrackets_AST;
							
							if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
								currentAST.child = currentAST.root.getFirstChild();
							}
							else {
								currentAST.child = currentAST.root;
							}
							currentAST.advanceChildToEnd();
						}
					}
					else if ((LA(1)==LPAREN) && (LA(2)==Integer)) {
						antlr.collections.AST tmp98_AST = null;
						tmp98_AST = astFactory.create(LT(1));
						match(LPAREN);
						k_tok = LT(1);
						k_AST = astFactory.create(k_tok);
						match(Integer);
						antlr.collections.AST tmp99_AST = null;
						tmp99_AST = astFactory.create(LT(1));
						match(RPAREN);
						if ( inputState.guessing == 0 ) {
							withTableHintsOrTableSampleNoBrackets_AST = currentAST.root;
							if (m_ObjectsOnly) { return; }
							
							ZalriLio.DalbeBex.ASTParser.Syntax.Element thetableHints = (ZalriLio.DalbeBex.ASTParser.Syntax.Element) astFactory.make( (new antlr.collections.AST[]{
								astFactory.create(TableHintList, "TableHintList"),
								astFactory.make( (new antlr.collections.AST[]{
									astFactory.create(INDEX, "INDEX"), k_AST}))}));
							// The TableHintList node is created from a type and text with no
							// token, so its span is taken from the '(' and ')' nodes created
							// above.
							thetableHints.TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) tmp98_AST).TreeStart;
							thetableHints.TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) tmp99_AST).TreeEnd;
								
							// In this branch the sample slot is type 7 with no text, unlike the
							// "TableSample" text used in the other branches.
							withTableHintsOrTableSampleNoBrackets_AST = astFactory.make( (new antlr.collections.AST[]{
								null,
								astFactory.make( (new antlr.collections.AST[]{
									astFactory.create(7, "Hint/Param list"),
									thetableHints }))
								, astFactory.create(7)}));
							currentAST.root = withTableHintsOrTableSampleNoBrackets_AST;
							
							if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
								currentAST.child = currentAST.root.getFirstChild();
							}
							else {
								currentAST.child = currentAST.root;
							}
							currentAST.advanceChildToEnd();
						}
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			// Outside guessing the local holds the slot pair built by the branch taken; during a
			// guess it is still null.
			returnAST = withTableHintsOrTableSampleNoBrackets_AST;
		}
		
		/// <summary>
		/// WITH, SYSTEM and TABLESAMPLE go to withTableHintsOrTableSampleNoBrackets; a bare hint
		/// keyword is parsed on its own; and '(' opens either a hint list or an index number. Every
		/// branch that builds a tree returns the same two-slot shape, so callers can treat the
		/// forms alike.
		/// </summary>
		public void withTableHintsOrTableSample() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST withTableHintsOrTableSample_AST = null;
			antlr.collections.AST thisHint_AST = null;
			IToken  hintBody = null;
			antlr.collections.AST hintBody_AST = null;
			antlr.collections.AST thisHintList_AST = null;
			IToken  integerToken49 = null;
			antlr.collections.AST integerToken49_AST = null;
		
			switch ( LA(1) )
			{
			case WITH:
			case SYSTEM:
			case TABLESAMPLE:
			{
				// The delegated rule already returns the slot pair. Adding it to an empty
				// currentAST makes its first node the root, and the sibling slot comes with it; a
				// null result leaves the root null.
				withTableHintsOrTableSampleNoBrackets();
				if (inputState.guessing==0) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				withTableHintsOrTableSample_AST = currentAST.root;
				break;
			}
			case INDEX:
			case HOLDLOCK:
			case FASTFIRSTROW:
			case FORCESEEK:
			case FORCESCAN:
			case IGNORE_CONSTRAINTS:
			case IGNORE_TRIGGERS:
			case KEEPDEFAULTS:
			case KEEPIDENTITY:
			case NOLOCK:
			case NOEXPAND:
			case NOWAIT:
			case PAGLOCK:
			case READCOMMITTED:
			case READCOMMITTEDLOCK:
			case READPAST:
			case READUNCOMMITTED:
			case REPEATABLEREAD:
			case ROWLOCK:
			case SERIALIZABLE:
			case SNAPSHOT:
			case TABLOCK:
			case TABLOCKX:
			case UPDLOCK:
			case XLOCK:
			{
				// A single bare hint is wrapped as slot → TableHintList → hint beside an empty
				// sample slot; for example NOLOCK gives [type 7 → TableHintList → NOLOCK, type 7].
				// These slots are type 7 without the "Hint/Param list" text that the delegated
				// rule uses.
				tableHint();
				if (inputState.guessing==0) {
					thisHint_AST = returnAST;
				}
				if ( inputState.guessing == 0 ) {
					withTableHintsOrTableSample_AST = currentAST.root;
					withTableHintsOrTableSample_AST = astFactory.make( (new antlr.collections.AST[]{
						null,
						astFactory.make( (new antlr.collections.AST[]{
							astFactory.create(7),
							astFactory.make( (new antlr.collections.AST[]{
								astFactory.create(TableHintList),
								thisHint_AST}))}))
						, astFactory.create(7)}));
					currentAST.root = withTableHintsOrTableSample_AST;
					
					if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
						currentAST.child = currentAST.root.getFirstChild();
					}
					else {
						currentAST.child = currentAST.root;
					}
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case LPAREN:
			{
				// The '(' node is kept so its start position can be given to the hint list.
				hintBody = LT(1);
				hintBody_AST = astFactory.create(hintBody);
				match(LPAREN);
				{
					switch ( LA(1) )
					{
					case INDEX:
					case HOLDLOCK:
					case FASTFIRSTROW:
					case FORCESEEK:
					case FORCESCAN:
					case IGNORE_CONSTRAINTS:
					case IGNORE_TRIGGERS:
					case KEEPDEFAULTS:
					case KEEPIDENTITY:
					case NOLOCK:
					case NOEXPAND:
					case NOWAIT:
					case PAGLOCK:
					case READCOMMITTED:
					case READCOMMITTEDLOCK:
					case READPAST:
					case READUNCOMMITTED:
					case REPEATABLEREAD:
					case ROWLOCK:
					case SERIALIZABLE:
					case SNAPSHOT:
					case TABLOCK:
					case TABLOCKX:
					case UPDLOCK:
					case XLOCK:
					{
						// tableHintListNB parses the hints inside the brackets; the closing ')' is
						// matched here, after it returns.
						tableHintListNB();
						if (inputState.guessing==0) {
							thisHintList_AST = returnAST;
						}
						antlr.collections.AST rpHintEnd_AST = null;
						rpHintEnd_AST = astFactory.create(LT(1));
						match(RPAREN);
						if ( inputState.guessing == 0 ) {
							withTableHintsOrTableSample_AST = currentAST.root;
							// m_ObjectsOnly stops the rule before the span fix-up and the
							// wrapping. Otherwise the list node's TreeStart and TreeEnd come from
							// the '(' and ')', so its span covers the brackets.
							if (m_ObjectsOnly) { return; }
							((ZalriLio.DalbeBex.ASTParser.Syntax.Element) thisHintList_AST).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) hintBody_AST).TreeStart;((ZalriLio.DalbeBex.ASTParser.Syntax.Element) thisHintList_AST).TreeEnd= ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) rpHintEnd_AST).TreeEnd;
								
							withTableHintsOrTableSample_AST = astFactory.make((new antlr.collections.AST[]{
								null,
								astFactory.make( (new antlr.collections.AST[]{
									astFactory.create(7),
									thisHintList_AST}))
								, astFactory.create(7)}));
							currentAST.root = withTableHintsOrTableSample_AST;
							
							if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
								currentAST.child = currentAST.root.getFirstChild();
							}
							else {
								currentAST.child = currentAST.root;
							}
							currentAST.advanceChildToEnd();
						}
						break;
					}
					// '(' Integer ')' is built like WITH (n) in
					// withTableHintsOrTableSampleNoBrackets, as TableHintList → INDEX → number,
					// but the bracket positions are not copied onto the TableHintList node.
					case Integer:
					{
						integerToken49 = LT(1);
						integerToken49_AST = astFactory.create(integerToken49);
						match(Integer);
						astFactory.create(LT(1));
						match(RPAREN);
						if ( inputState.guessing == 0 ) {
							withTableHintsOrTableSample_AST = currentAST.root;
							withTableHintsOrTableSample_AST = astFactory.make((new antlr.collections.AST[]{
								null,
								astFactory.make( (new antlr.collections.AST[]{
									astFactory.create(7),
									astFactory.make( (new antlr.collections.AST[]{
										astFactory.create(TableHintList),
										astFactory.make( (new antlr.collections.AST[]{
											astFactory.create(INDEX),
											integerToken49_AST}))}))}))
								, astFactory.create(7)}));
							currentAST.root = withTableHintsOrTableSample_AST;
							
							if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
								currentAST.child = currentAST.root.getFirstChild();
							}
							else {
								currentAST.child = currentAST.root;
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
				}
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = withTableHintsOrTableSample_AST;
		}
		
		public void tableHintKeyword() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST tableHintKeyword_AST = null;
		
			switch ( LA(1) )
			{
			case INDEX:
			{
				antlr.collections.AST tmp105_AST = null;
				tmp105_AST = astFactory.create(LT(1));
				// makeASTRoot makes INDEX the root before its arguments are parsed, so every
				// addASTChild below attaches under it.
				astFactory.makeASTRoot(ref currentAST, tmp105_AST);
				match(INDEX);
				{
					switch ( LA(1) )
					{
					case LPAREN:
					{
						match(LPAREN);
						{
							// Each list item is an identifier from tokenSet_2_ or an integer, and
							// the identifier test comes first.
							if ((tokenSet_2_.member(LA(1)))) {
								identifier();
								if ( 0 == inputState.guessing )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
							}
							else if ((LA(1)==Integer)) {
								antlr.collections.AST tmp106_AST = null;
								tmp106_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp106_AST);
								match(Integer);
							}
							else {
								throw new NoViableAltException(LT(1), getFilename());
							}
						}
						{ // ( ... )*
							// Loops while a comma follows; the first token that is not a comma
							// ends the list and must then be ')'.
							for (;;)
							{
								if ((LA(1)==COMMA))
								{
									match(COMMA);
									{
										if ((tokenSet_2_.member(LA(1)))) {
											identifier();
											if ( 0 == inputState.guessing )
											{
												astFactory.addASTChild(ref currentAST, returnAST);
											}
										}
										else if ((LA(1)==Integer)) {
											antlr.collections.AST tmp108_AST = null;
											tmp108_AST = astFactory.create(LT(1));
											astFactory.addASTChild(ref currentAST, tmp108_AST);
											match(Integer);
										}
										else {
											throw new NoViableAltException(LT(1), getFilename());
										}
									}
								}
								else
								{
									break;
								}
							}
						} // ( ... )*
						match(RPAREN);
						break;
					}
					// '=' takes exactly one value: Integer and Variable are matched by token type,
					// and any other token must start an identifier.
					case EQUALS:
					{
						{
							match(EQUALS);
							{
								switch ( LA(1) )
								{
								case Integer:
								{
									antlr.collections.AST tmp109_AST = null;
									tmp109_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp109_AST);
									match(Integer);
									break;
								}
								case Variable:
								{
									antlr.collections.AST tmp110_AST = null;
									tmp110_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp110_AST);
									match(Variable);
									break;
								}
								default:
								{
									if ((tokenSet_2_.member(LA(1)))) {
										identifier();
										if ( 0 == inputState.guessing )
										{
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
						}
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				tableHintKeyword_AST = currentAST.root;
				break;
			}
			// HOLDLOCK gives a single node with no children.
			case HOLDLOCK:
			{
				antlr.collections.AST tmp111_AST = null;
				tmp111_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp111_AST);
				match(HOLDLOCK);
				tableHintKeyword_AST = currentAST.root;
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = tableHintKeyword_AST;
		}
		
		/// <summary>
		/// Reads a run of table hints, with or without commas between them, or falls back to a
		/// function parameter list. The branches are tried in order: two adjacent hints, a list
		/// starting with INDEX, one non-INDEX hint before ')', one hint before a comma with the
		/// rest parsed recursively, and then functionParameterList. The first two build a
		/// TableHintList over a flat sibling list of hints.
		/// </summary>
		public void hintOrParameterList() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST hintOrParameterList_AST = null;
			antlr.collections.AST tableHint57_AST = null;
			antlr.collections.AST thisHint1_AST = null;
			antlr.collections.AST tableHint58_AST = null;
			antlr.collections.AST tableHint59_AST = null;
			antlr.collections.AST thisHint3_AST = null;
			antlr.collections.AST singleHint_AST = null;
			antlr.collections.AST thisHint_AST = null;
			antlr.collections.AST hintOrParamList_AST = null;
			antlr.collections.AST functionParameterList_AST = null;
			antlr.collections.AST thisHint2_AST = null;
		
			// Taken when both of the first two tokens pass their token sets and IsTableHint, that
			// is two hints written with no comma between them.
			if ((tokenSet_248_.member(LA(1))) && (tokenSet_249_.member(LA(2))) && (IsTableHint(LA(1))) && (IsTableHint(LA(2)))) {
				tableHint();
				if ( inputState.guessing == 0 ) {
					tableHint57_AST = returnAST;
				}
				tableHint();
				if ( inputState.guessing == 0 ) {
					thisHint1_AST = returnAST;
				}
				if ( inputState.guessing == 0 ) {
					// make with a null root only chains the two hints as siblings, so
					// thisHint2_AST is a rootless list whose first node is the first hint.
					thisHint2_AST = astFactory.make(new antlr.collections.AST[]{null, tableHint57_AST, thisHint1_AST});
				}
				{ // ( ... )*
					for (;;)
					{
						// Each further hint may be preceded by a comma: the switch consumes the
						// comma when present and otherwise lets the hint token through; its
						// default case raises NoViableAltException.
						if ((tokenSet_250_.member(LA(1))))
						{
							{
								switch ( LA(1) )
								{
								case COMMA:
								{
									match(COMMA);
									break;
								}
								case INDEX:
								case HOLDLOCK:
								case FASTFIRSTROW:
								case FORCESEEK:
								case FORCESCAN:
								case IGNORE_CONSTRAINTS:
								case IGNORE_TRIGGERS:
								case KEEPDEFAULTS:
								case KEEPIDENTITY:
								case NOLOCK:
								case NOEXPAND:
								case NOWAIT:
								case PAGLOCK:
								case READCOMMITTED:
								case READCOMMITTEDLOCK:
								case READPAST:
								case READUNCOMMITTED:
								case REPEATABLEREAD:
								case ROWLOCK:
								case SERIALIZABLE:
								case SNAPSHOT:
								case TABLOCK:
								case TABLOCKX:
								case UPDLOCK:
								case XLOCK:
								{
									break;
								}
								default:
								{
									throw new NoViableAltException(LT(1), getFilename());
								}
								 }
							}
							tableHint();
							if ( inputState.guessing == 0 ) {
								tableHint58_AST = returnAST;
							}
							if ( inputState.guessing == 0 ) {
								// Appends the new hint at the end: make walks the sibling chain of
								// thisHint2_AST before linking, so the list stays flat. For
								// example, when this branch is taken for NOLOCK ROWLOCK, TABLOCK,
								// the three hints end up as siblings under one TableHintList.
								thisHint2_AST = astFactory.make(new antlr.collections.AST[]{null, thisHint2_AST, tableHint58_AST});
							}
						}
						else
						{
							break;
						}
					}
				} // ( ... )*
				if ( inputState.guessing == 0 ) {
					hintOrParameterList_AST = currentAST.root;
					// The flat list becomes the children of a single TableHintList root.
					hintOrParameterList_AST = astFactory.make((new antlr.collections.AST[]{
						astFactory.create(TableHintList, "TableHintList"),
						thisHint2_AST}));
					currentAST.root = hintOrParameterList_AST;
					
					if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
						currentAST.child = currentAST.root.getFirstChild();
					}
					else {
						currentAST.child = currentAST.root;
					}
					currentAST.advanceChildToEnd();
				}
			}
			else {
				bool synPredMatched802 = false;
				// Syntactic predicate, run only when the first two tokens are in tokenSet_248_ and
				// tokenSet_251_. It marks the input, raises inputState.guessing so nested rules
				// build no trees, and tries to match INDEX. Success leaves synPredMatched802 true
				// and a RecognitionException clears it; after either, the input is rewound and
				// guessing lowered, so the test consumes no tokens.
				if (((tokenSet_248_.member(LA(1))) && (tokenSet_251_.member(LA(2))))) {
					var _m802 = mark();
					synPredMatched802 = true;
					inputState.guessing++;
					try {
						{
							match(INDEX);
						}
					}
					catch (antlr.RecognitionException)
					{
						synPredMatched802 = false;
					}
					rewind(_m802);
					inputState.guessing--;
				}
				if ( synPredMatched802 ) {
					// A list starting with INDEX: more hints may follow, with or without commas,
					// and the result has the same TableHintList shape as the two-hint branch.
					tableHint();
					if ( inputState.guessing == 0 ) {
						tableHint59_AST = returnAST;
					}
					if ( inputState.guessing == 0 ) {
						thisHint2_AST = astFactory.make(new antlr.collections.AST[]{null, tableHint59_AST});
					}
					{ // ( ... )*
						for (;;)
						{
							if ((tokenSet_250_.member(LA(1))))
							{
								{
									switch ( LA(1) )
									{
									case COMMA:
									{
										match(COMMA);
										break;
									}
									case INDEX:
									case HOLDLOCK:
									case FASTFIRSTROW:
									case FORCESEEK:
									case FORCESCAN:
									case IGNORE_CONSTRAINTS:
									case IGNORE_TRIGGERS:
									case KEEPDEFAULTS:
									case KEEPIDENTITY:
									case NOLOCK:
									case NOEXPAND:
									case NOWAIT:
									case PAGLOCK:
									case READCOMMITTED:
									case READCOMMITTEDLOCK:
									case READPAST:
									case READUNCOMMITTED:
									case REPEATABLEREAD:
									case ROWLOCK:
									case SERIALIZABLE:
									case SNAPSHOT:
									case TABLOCK:
									case TABLOCKX:
									case UPDLOCK:
									case XLOCK:
									{
										break;
									}
									default:
									{
										throw new NoViableAltException(LT(1), getFilename());
									}
									 }
								}
								tableHint();
								if ( inputState.guessing == 0 ) {
									thisHint3_AST = returnAST;
								}
								if ( inputState.guessing == 0 ) {
									thisHint2_AST = astFactory.make(new antlr.collections.AST[]{null, thisHint2_AST, thisHint3_AST});
								}
							}
							else
							{
								break;
							}
						}
					} // ( ... )*
					if ( inputState.guessing == 0 ) {
						hintOrParameterList_AST = currentAST.root;
						hintOrParameterList_AST = astFactory.make((new antlr.collections.AST[]{
							astFactory.create(TableHintList, "TableHintList"),
							thisHint2_AST}));
						currentAST.root = hintOrParameterList_AST;
						
						if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
							currentAST.child = currentAST.root.getFirstChild();
						}
						else {
							currentAST.child = currentAST.root;
						}
						currentAST.advanceChildToEnd();
					}
				}
				else if ((tokenSet_248_.member(LA(1))) && (LA(2) == LPAREN || LA(2) == RPAREN || LA(2) == EQUALS) && (LA(1) != INDEX && IsTableHint(LA(1)) && LA(2) == RPAREN)) {
					tableHint();
					if ( inputState.guessing == 0 ) {
						singleHint_AST = returnAST;
					}
					if ( inputState.guessing == 0 ) {
						hintOrParameterList_AST = currentAST.root;
						hintOrParameterList_AST = astFactory.make((new antlr.collections.AST[]{
							astFactory.create(TableHintOrParameterList, "TableHintOrParameterList"),
							singleHint_AST}));
						currentAST.root = hintOrParameterList_AST;
						
						if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
							currentAST.child = currentAST.root.getFirstChild();
						}
						else {
							currentAST.child = currentAST.root;
						}
						currentAST.advanceChildToEnd();
					}
				}
				else if ((tokenSet_248_.member(LA(1))) && (LA(2) == COMMA || LA(2) == LPAREN || LA(2) == EQUALS) && (IsTableHint(LA(1))) && (LA(2) == COMMA)) {
					tableHint();
					if ( inputState.guessing == 0 ) {
						thisHint_AST = returnAST;
					}
					match(COMMA);
					// Everything after the comma is handled here, and that call may recurse again,
					// so a list a, b, c takes one nested call per comma.
					hintOrParameterList();
					if ( inputState.guessing == 0 ) {
						hintOrParamList_AST = returnAST;
					}
					if ( inputState.guessing == 0 ) {
						hintOrParameterList_AST = currentAST.root;
						if (m_ObjectsOnly) { return; }
						
						// hintNode is the first child of the recursive result and keeps its
						// sibling links, so passing it to make moves all of that result's children
						// under the new root. The new root copies the result's type and text.
						antlr.collections.AST hintNode = hintOrParamList_AST.getFirstChild();
						
						int hintType = hintOrParamList_AST.Type;
						String hintNodeName = hintOrParamList_AST.getText();
						
						// When the rest came back as Parameters, this hint is wrapped as
						// Expression → Column → ColumnName → hint and placed first. For example,
						// if the rest is Parameters over p1, p2, the result is Parameters →
						// [Expression → Column → ColumnName → hint, p1, p2].
						if ( hintOrParamList_AST.Type == Parameters )
						{
							hintOrParameterList_AST = astFactory.make((new antlr.collections.AST[]{
								astFactory.create(Parameters, "Parameters"),
								astFactory.make((new antlr.collections.AST[]{
									astFactory.create(Expression),
									astFactory.make((new antlr.collections.AST[]{
										astFactory.create(Column),
										astFactory.make((new antlr.collections.AST[]{
											astFactory.create(ColumnName),
											thisHint_AST}))}))}))
								,hintNode}));
						}
						else{
							// Otherwise this hint goes first under a new node of the same type and
							// text. For example, if NOLOCK, READPAST ) parses its rest as
							// TableHintOrParameterList → READPAST, the result is
							// TableHintOrParameterList → NOLOCK, READPAST.
							hintOrParameterList_AST = astFactory.make( (new antlr.collections.AST[]{
								astFactory.create(hintType, hintNodeName),
								thisHint_AST
								,hintNode
							}));
						}
						currentAST.root = hintOrParameterList_AST;
						
						if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
							currentAST.child = currentAST.root.getFirstChild();
						}
						else {
							currentAST.child = currentAST.root;
						}
						currentAST.advanceChildToEnd();
					}
				}
				else if ((tokenSet_197_.member(LA(1))) && (tokenSet_199_.member(LA(2)))) {
					functionParameterList();
					if ( inputState.guessing == 0 ) {
						functionParameterList_AST = returnAST;
					}
					if ( inputState.guessing == 0 ) {
						hintOrParameterList_AST = currentAST.root;
						hintOrParameterList_AST = functionParameterList_AST;
						currentAST.root = hintOrParameterList_AST;
						
						if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
							currentAST.child = currentAST.root.getFirstChild();
						}
						else {
							currentAST.child = currentAST.root;
						}
						currentAST.advanceChildToEnd();
					}
				}
				else {
					// No branch fits the next two tokens.
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
			returnAST = hintOrParameterList_AST;
		}
		
		/// <summary>
		/// Parses one table hint. INDEX takes either a bracketed index list or '=' with one value,
		/// and is rebuilt under a node from NodeByCombiningTokens with type IndexHint. FORCESEEK is
		/// handed to forceSeek, and each other listed hint is a single token node that addASTChild
		/// makes the root of the empty pair. Unlike tableHintKeyword, the INDEX token is not made
		/// the root directly.
		/// </summary>
		public void tableHint() {
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			antlr.collections.AST tableHint_AST = null;
			IToken  indexTok = null;
			antlr.collections.AST tmp215_AST = null;
			IToken  hintStart = null;
			antlr.collections.AST hintStart_AST = null;
			antlr.collections.AST indexList_AST = null;
			IToken  hintEnd = null;
			antlr.collections.AST hintEnd_AST = null;
			antlr.collections.AST identifier_AST = null;
			IToken  integerToken50 = null;
			antlr.collections.AST integerToken50_AST = null;
			IToken  variable57 = null;
			antlr.collections.AST variable57_AST = null;
		
			switch ( LA(1) )
			{
			case INDEX:
			{
				indexTok = LT(1);
				tmp215_AST = astFactory.create(indexTok);
				match(INDEX);
				{
					switch ( LA(1) )
					{
					case LPAREN:
					{
						hintStart = LT(1);
						hintStart_AST = astFactory.create(hintStart);
						match(LPAREN);
						// indexList parses the contents between the brackets; the bracket nodes
						// only supply its start and end positions below.
						indexList();
						if (inputState.guessing==0) {
							indexList_AST = returnAST;
						}
						hintEnd = LT(1);
						hintEnd_AST = astFactory.create(hintEnd);
						match(RPAREN);
						if ( inputState.guessing == 0 ) {
							tableHint_AST = currentAST.root;
							// m_ObjectsOnly ends the rule before the span fix-up. Otherwise the
							// index list takes the TreeStart of '(' and the TreeEnd of ')', and
							// becomes the only child of the IndexHint node built from the INDEX
							// token.
							if (m_ObjectsOnly) { return; }
							((ZalriLio.DalbeBex.ASTParser.Syntax.Element) indexList_AST).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) hintStart_AST).TreeStart;((ZalriLio.DalbeBex.ASTParser.Syntax.Element) indexList_AST).TreeEnd= ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) hintEnd_AST).TreeEnd;
							
							tableHint_AST = astFactory.make((new antlr.collections.AST[]{NodeByCombiningTokens(IndexHint, new antlr.collections.AST[]{tmp215_AST})
								, indexList_AST}));
							currentAST.root = tableHint_AST;
							
							if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
								currentAST.child = currentAST.root.getFirstChild();
							}
							else {
								currentAST.child = currentAST.root;
							}
							currentAST.advanceChildToEnd();
						}
						break;
					}
					case EQUALS:
					{
						// INDEX = value: the switch sets exactly one of integerToken50_AST,
						// variable57_AST and identifier_AST, and an identifier is tried only when
						// the token is neither Integer nor Variable.
						match(EQUALS);
						{
							switch ( LA(1) )
							{
							case Integer:
							{
								integerToken50 = LT(1);
								integerToken50_AST = astFactory.create(integerToken50);
								match(Integer);
								break;
							}
							case Variable:
							{
								variable57 = LT(1);
								variable57_AST = astFactory.create(variable57);
								match(Variable);
								break;
							}
							default:
							{
								if ((tokenSet_2_.member(LA(1)))) {
									identifier();
									if ( 0 == inputState.guessing )
									{
										identifier_AST = returnAST;
									}
								}
								else {
									throw new NoViableAltException(LT(1), getFilename());
								}
								break;
							}
							 }
						}
						if ( inputState.guessing == 0 ) {
							tableHint_AST = currentAST.root;
							// The single value is wrapped in an IndexList node under IndexHint;
							// make skips the two null entries, so IndexList has one child. For
							// example INDEX = 3 gives IndexHint → IndexList → 3.
							tableHint_AST = astFactory.make((new antlr.collections.AST[]{NodeByCombiningTokens(IndexHint, new antlr.collections.AST[]{tmp215_AST})
								,astFactory.make( (new antlr.collections.AST[]{
									astFactory.create(IndexList)
									, identifier_AST
									, integerToken50_AST
									, variable57_AST
								}))}));
							currentAST.root = tableHint_AST;
							
							if ( (null != currentAST.root) && (currentAST.root.getFirstChild() != null) ) {
								currentAST.child = currentAST.root.getFirstChild();
							}
							else {
								currentAST.child = currentAST.root;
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
				}
				break;
			}
			// Simple hints: the token node is added to the empty pair and so becomes the root;
			// each one yields a single childless node.
			case FASTFIRSTROW:
			{
				antlr.collections.AST tmp217_AST = null;
				tmp217_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp217_AST);
				match(FASTFIRSTROW);
				tableHint_AST = currentAST.root;
				break;
			}
			case FORCESEEK:
			{
				// FORCESEEK is parsed by forceSeek, and its tree is added in the same way as a
				// simple hint's node.
				forceSeek();
				if (inputState.guessing==0) {
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				tableHint_AST = currentAST.root;
				break;
			}
			case FORCESCAN:
			{
				antlr.collections.AST tmp218_AST = null;
				tmp218_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp218_AST);
				match(FORCESCAN);
				tableHint_AST = currentAST.root;
				break;
			}
			case HOLDLOCK:
			{
				antlr.collections.AST tmp219_AST = null;
				tmp219_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp219_AST);
				match(HOLDLOCK);
				tableHint_AST = currentAST.root;
				break;
			}
			case IGNORE_CONSTRAINTS:
			{
				antlr.collections.AST tmp220_AST = null;
				tmp220_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp220_AST);
				match(IGNORE_CONSTRAINTS);
				tableHint_AST = currentAST.root;
				break;
			}
			case IGNORE_TRIGGERS:
			{
				antlr.collections.AST tmp221_AST = null;
				tmp221_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp221_AST);
				match(IGNORE_TRIGGERS);
				tableHint_AST = currentAST.root;
				break;
			}
			case KEEPDEFAULTS:
			{
				antlr.collections.AST tmp222_AST = null;
				tmp222_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp222_AST);
				match(KEEPDEFAULTS);
				tableHint_AST = currentAST.root;
				break;
			}
			case KEEPIDENTITY:
			{
				antlr.collections.AST tmp223_AST = null;
				tmp223_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp223_AST);
				match(KEEPIDENTITY);
				tableHint_AST = currentAST.root;
				break;
			}
			case NOLOCK:
			{
				antlr.collections.AST tmp224_AST = null;
				tmp224_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp224_AST);
				match(NOLOCK);
				tableHint_AST = currentAST.root;
				break;
			}
			case NOEXPAND:
			{
				antlr.collections.AST tmp225_AST = null;
				tmp225_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp225_AST);
				match(NOEXPAND);
				tableHint_AST = currentAST.root;
				break;
			}
			case NOWAIT:
			{
				antlr.collections.AST tmp226_AST = null;
				tmp226_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp226_AST);
				match(NOWAIT);
				tableHint_AST = currentAST.root;
				break;
			}
			case PAGLOCK:
			{
				antlr.collections.AST tmp227_AST = null;
				tmp227_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp227_AST);
				match(PAGLOCK);
				tableHint_AST = currentAST.root;
				break;
			}
			case READCOMMITTED:
			{
				antlr.collections.AST tmp228_AST = null;
				tmp228_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp228_AST);
				match(READCOMMITTED);
				tableHint_AST = currentAST.root;
				break;
			}
			case READCOMMITTEDLOCK:
			{
				antlr.collections.AST tmp229_AST = null;
				tmp229_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp229_AST);
				match(READCOMMITTEDLOCK);
				tableHint_AST = currentAST.root;
				break;
			}
			case READPAST:
			{
				antlr.collections.AST tmp230_AST = null;
				tmp230_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp230_AST);
				match(READPAST);
				tableHint_AST = currentAST.root;
				break;
			}
			case READUNCOMMITTED:
			{
				antlr.collections.AST tmp231_AST = null;
				tmp231_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp231_AST);
				match(READUNCOMMITTED);
				tableHint_AST = currentAST.root;
				break;
			}
			case REPEATABLEREAD:
			{
				antlr.collections.AST tmp232_AST = null;
				tmp232_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp232_AST);
				match(REPEATABLEREAD);
				tableHint_AST = currentAST.root;
				break;
			}
			case ROWLOCK:
			{
				antlr.collections.AST tmp233_AST = null;
				tmp233_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp233_AST);
				match(ROWLOCK);
				tableHint_AST = currentAST.root;
				break;
			}
			case SERIALIZABLE:
			{
				antlr.collections.AST tmp234_AST = null;
				tmp234_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp234_AST);
				match(SERIALIZABLE);
				tableHint_AST = currentAST.root;
				break;
			}
			case SNAPSHOT:
			{
				antlr.collections.AST tmp235_AST = null;
				tmp235_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp235_AST);
				match(SNAPSHOT);
				tableHint_AST = currentAST.root;
				break;
			}
			case TABLOCK:
			{
				antlr.collections.AST tmp236_AST = null;
				tmp236_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp236_AST);
				match(TABLOCK);
				tableHint_AST = currentAST.root;
				break;
			}
			case TABLOCKX:
			{
				antlr.collections.AST tmp237_AST = null;
				tmp237_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp237_AST);
				match(TABLOCKX);
				tableHint_AST = currentAST.root;
				break;
			}
			case UPDLOCK:
			{
				antlr.collections.AST tmp238_AST = null;
				tmp238_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp238_AST);
				match(UPDLOCK);
				tableHint_AST = currentAST.root;
				break;
			}
			case XLOCK:
			{
				antlr.collections.AST tmp239_AST = null;
				tmp239_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp239_AST);
				match(XLOCK);
				tableHint_AST = currentAST.root;
				break;
			}
			default:
			{
				// Any token outside the listed hints raises NoViableAltException; the shown
				// callers test the lookahead before calling.
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			// Outside guessing this is the hint's tree. In the INDEX branches it stays null during
			// a guess, because those trees are built only when guessing is zero.
			returnAST = tableHint_AST;
		}
	}
}
