/*
 * Parses a few T-SQL constructs into antlr ASTs and repairs failed parses. A return-statement
 * helper picks its branch from two-token lookahead and speculative trial parses. Recovery routines
 * resynchronise select lists, join chains and comma-separated table sources, and one rule reads
 * comma-separated sensitivity classification options. Each rule clears returnAST on entry and
 * leaves its tree there, so a caller must read it right after each sub-rule call. While
 * inputState.guessing is above zero, most tree building is skipped and the recovery routines
 * rethrow, so trial parses fail instead of repairing input. Static builders produce 64-bit-word
 * tables, and initializeFactory configures the AST factory.
 */
namespace ZalriLio.DalbeBex.ASTParser {
using System;
using System.Linq;
using antlr;
using ZalriLio.DalbeBex;
using ZalriLio.DalbeBex.Logging;


	#pragma warning disable 168
	#pragma warning disable 219
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>TSQL statements can either be bare identifiers, or begin with a keyword.  The basic parser
		/// doesn't handle bare identifiers well, so try the merge parser first as it can handle that construct</summary>
		public void returnStatementHelper() {
			returnAST = null;
			// currentAST tracks this rule's root and the last child added; nodes attached through
			// astFactory hang off this pair, and its root is the rule's result.
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST returnStatementHelper_AST = null;
			
			// A leading COLON makes up the whole result: one node built from that token and added
			// to the empty pair, so it becomes the root and the tree is that single node.
			if (((LA(1) == COLON))) {
				antlr.collections.AST tmp90_AST = null;
				tmp90_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp90_AST);
				match(COLON);
				returnStatementHelper_AST = currentAST.root;
			}
			else {
				bool synPredMatched136 = false;
				// The mergeStatement trial runs only when the first two tokens fall in
				// tokenSet_10_ and tokenSet_12_. mark and rewind restore the token position
				// whatever the trial does, and the raised guessing counter keeps the trial from
				// building tree nodes.
				if (((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))) {
					int _m136 = mark();
					synPredMatched136 = true;
					inputState.guessing++;
					try {
						{
						mergeStatement();
						}
					}
					catch (antlr.RecognitionException) {
						// A failed trial is not an error here; it only moves the choice on to the
						// remaining alternatives.
						synPredMatched136 = false;
					}
					rewind(_m136);
					inputState.guessing--;
				}
				// When the merge trial succeeds, nothing is consumed or built here: the rule
				// yields a null tree and leaves the merge statement's tokens in the stream for
				// whatever parses next.
				if ( synPredMatched136 ) {
					returnStatementHelper_AST = currentAST.root;
				}
				else if ((tokenSet_295_.member(LA(1))) && (tokenSet_296_.member(LA(2)))) {
					{
					// Reached when lookahead fits tokenSet_295_ and tokenSet_296_. A second trial
					// chooses between a real expression and an empty alternative that, like the
					// merge branch, consumes nothing.
					bool synPredMatched139 = false;
					if (((tokenSet_40_.member(LA(1))) && (tokenSet_297_.member(LA(2))))) {
						int _m139 = mark();
						synPredMatched139 = true;
						inputState.guessing++;
						try {
							{
							expression();
							}
						}
						catch (antlr.RecognitionException) {
							synPredMatched139 = false;
						}
						rewind(_m139);
						inputState.guessing--;
					}
					if ( synPredMatched139 ) {
						// The expression is parsed twice: once under guessing to test it, then
						// again after rewind with guessing back at its outer level, so this pass
						// can attach the expression's tree.
						expression();
						if (0 == inputState.guessing) {
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
					}
					else {
						// Only lookahead that neither parses as an expression nor fits the
						// tokenSet_10_/tokenSet_12_ pair reaches this throw; the empty branch
						// above accepts that pair without consuming.
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					}
					returnStatementHelper_AST = currentAST.root;
				}
				else {
					// Lookahead fits neither the COLON case, the merge trial nor the
					// tokenSet_295_/tokenSet_296_ entry test.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
				// Null for both the merge outcome and the empty alternative; otherwise the COLON
				// node or the expression tree.
				returnAST = returnStatementHelper_AST;
			}
		/// <summary>A General recovery routine for select lists: just assume we got a nonsense expression
		/// and then look for commas to get back in focus.  Since we know we must have had a select keyword and
		/// a select operator to get here, try to recover for at least one iteration</summary>
		public void errorRecoverRemainderOfSelectList() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST errorRecoverRemainderOfSelectList_AST = null;
			
			try {
				{int _cnt215 = 0;
				while (true)
				{
					if ((LA(1) == COMMA))
					{
						// The comma is matched but gets no node, so the tree holds only the column
						// subtrees as siblings.
						match(COMMA);
						selectCol();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else
					{
						if (_cnt215 >= 1) { break; }
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					_cnt215++;
				}
				}
				errorRecoverRemainderOfSelectList_AST = currentAST.root;
			}
			catch (antlr.RecognitionException ex) {
				// During a speculative parse the error is rethrown so the trial fails; only a real
				// parse may recover.
				if (0 == inputState.guessing)
				{
					// With m_UseErrorRecovery off, the exception reaches the caller unchanged.
					if (m_UseErrorRecovery == false)
					  throw;
					// SelectListRecovery receives the partial tree built so far. The early return
					// skips the final assignment, so this method does not publish its local tree;
					// returnAST keeps whatever SelectListRecovery or the last selectCol call
					// stored there.
					SelectListRecovery(ex, currentAST); return;
				}
				else
				{
					throw;
				}
			}
			returnAST = errorRecoverRemainderOfSelectList_AST;
		}
		/// <summary>Similar, generic error recovery routine for joins: keep eating tokens until we reach
		/// something that seems like a join operator.  Since joins are left-recursive, create a right-recursive
		/// abstract tree: anything before the parse error becomes the rightmost child of the new join node</summary>
		public void errorRecoverTableJoins() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST errorRecoverTableJoins_AST = null;
			// Holds the tree returned by the most recent fromJoin call, copied out of returnAST
			// before the reshaping code runs.
			antlr.collections.AST current_AST = null;
			
			try {
				if (0 == inputState.guessing)
				{
					errorRecoverTableJoins_AST = currentAST.root;
					// Outside speculation the tree is seeded with ErrorNode(), which stands for
					// the material before the parse error. The child pointer is then moved to the
					// last child so later additions append after it.
					errorRecoverTableJoins_AST = ErrorNode();
					currentAST.root = errorRecoverTableJoins_AST;
					if ( errorRecoverTableJoins_AST!=null &&errorRecoverTableJoins_AST.getFirstChild()!=null ) {
					  currentAST.child = errorRecoverTableJoins_AST.getFirstChild();
					} else {
					  currentAST.child = errorRecoverTableJoins_AST;
					}
					currentAST.advanceChildToEnd();
				}
				{
				_loop221:
				do
				{
					// One pass per join that starts with a token in tokenSet_227_. The loop ends
					// without error at the first token outside that set, so with no join the
					// result is the error node alone.
					if ((tokenSet_227_.member(LA(1))))
					{
						fromJoin();
						if (0==inputState.guessing)
						{
							current_AST = returnAST;
						}
						if ( 0==inputState.guessing )
						{
							errorRecoverTableJoins_AST = currentAST.root;
							
							// In objects-only mode the method leaves after the first join without
							// reshaping. The return skips the final assignment, so returnAST still
							// holds that join's tree from fromJoin.
							if( m_ObjectsOnly ) return ;
							
							// The join's first child becomes the new root and the accumulated tree
							// is pushed beneath it. Example: with no AliasTable sibling, joins
							// with first children R1 and then R2 give R1 over the error node, then
							// R2 over R1.
							antlr.collections.AST result_AST = current_AST.getFirstChild();
							antlr.collections.AST alias_AST = current_AST.getNextSibling();
							// With an AliasTable sibling, its first child table_AST is paired with
							// the accumulated tree under a fresh AliasTable node. That node is the
							// new root's second element, and the node after the original
							// AliasTable becomes the third.
							if (alias_AST != null && alias_AST.Type == AliasTable) 
							{
							  antlr.collections.AST table_AST = alias_AST.getFirstChild();
							  alias_AST = alias_AST.getNextSibling();							  	
							  errorRecoverTableJoins_AST = astFactory.make( (new antlr.ASTArray(3)).add(result_AST).add(astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(AliasTable,"AliasTable")).add(errorRecoverTableJoins_AST).add(table_AST))).add(alias_AST));
							} 
							else 
							{
							  // Without an AliasTable sibling, the accumulated tree and that
							  // sibling, which may be null, go beneath the join's first child.
							  errorRecoverTableJoins_AST = astFactory.make( (new antlr.ASTArray(3)).add(result_AST).add(errorRecoverTableJoins_AST).add(alias_AST));
							}
							// The pair is re-pointed at the rebuilt tree on each pass so the next
							// iteration reads it back through currentAST.root.
							currentAST.root = errorRecoverTableJoins_AST;
							if ( errorRecoverTableJoins_AST!=null &&errorRecoverTableJoins_AST.getFirstChild()!=null ) {
							  currentAST.child = errorRecoverTableJoins_AST.getFirstChild();
							} else {
							  currentAST.child = errorRecoverTableJoins_AST;
							}
							currentAST.advanceChildToEnd();
						}
					}
					else
					{
						goto _loop221_breakloop;
					}
					
				} while (true);
				}
				_loop221_breakloop:;
				}
				catch (antlr.RecognitionException ex) {
				if (0==inputState.guessing)
				{
					// A real parse error hands the partial tree to TableRecovery, and the
					// returnAST it leaves becomes this rule's result. Unlike the select-list
					// routine, m_UseErrorRecovery is not checked before recovering.
					TableRecovery(ex, currentAST);
					errorRecoverTableJoins_AST = returnAST;
				}
				else
				{
					throw;
				}
			}
			returnAST = errorRecoverTableJoins_AST;
		}
		/// <summary>Error recovery for things like a series of tables in a from clause, or where clause
		/// all with respect to starting or running into a join expression</summary>
		public void errorRecoverTableSourceList() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST errorRecoverTableSourceList_AST = null;
			
			try {
				{int _cnt224 = 0;
				while (true)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						tableSource();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else
					{
						if (_cnt224 >= 1) { break; }
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					_cnt224++;
				}
				}
				if ( 0==inputState.guessing )
				{
					errorRecoverTableSourceList_AST = currentAST.root;
					// An ON token right after the list is handed to TableRecovery with a
					// NoViableAltException built at that token, but only when m_UseErrorRecovery
					// is on. With recovery off, ON is left unconsumed for the caller.
					if( m_UseErrorRecovery && LA(1) == ON)
					{
						TableRecovery( new antlr.NoViableAltException(LT(1), getFilename()), currentAST);
						// The return skips the final assignment, so returnAST keeps the value
						// TableRecovery or the last tableSource call left there.
						errorRecoverTableSourceList_AST = returnAST; return;
					}
					// Otherwise the pair is re-pointed at the unchanged root, leaving the child
					// pointer at the last sibling.
					currentAST.root = errorRecoverTableSourceList_AST;
					if ( errorRecoverTableSourceList_AST!=null &&errorRecoverTableSourceList_AST.getFirstChild()!=null ) {
					  currentAST.child = errorRecoverTableSourceList_AST.getFirstChild();
					} else {
					  currentAST.child = errorRecoverTableSourceList_AST;
					}
					currentAST.advanceChildToEnd();
				}
				errorRecoverTableSourceList_AST = currentAST.root;
			}
			catch (antlr.RecognitionException ex) {
				// As in the join routine, a speculative parse rethrows and a real one recovers
				// through TableRecovery without consulting m_UseErrorRecovery.
				if (0==inputState.guessing)
				{
					TableRecovery(ex, currentAST);
					errorRecoverTableSourceList_AST = returnAST;
				}
				else
				{
					throw;
				}
			}
			returnAST = errorRecoverTableSourceList_AST;
		}
		/// <summary>
		/// Returns AST containing the Sensitivity Options such as information_type=[String],label=[String]
		/// as a linked list is implemented without any syntax checking
		/// </summary>
		public void addSensitivityClassificationOptions() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST addSensitivityClassificationOptions_AST = null;
			
			// One option is required, and each later one needs a leading comma that is not kept.
			// Through addASTChild the first option's tree becomes the root and the later ones
			// follow it as siblings. No exception is caught here, so errors reach the caller.
			addSensitivityClassificationOption();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
			_loop281:
			do
			{
				if ((LA(1) == COMMA))
				{
					match(COMMA);
					addSensitivityClassificationOption();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else
				{
					// Any token other than COMMA ends the list without being consumed.
					goto _loop281_breakloop;
				}
				
			} while (true);
			}
			_loop281_breakloop:			addSensitivityClassificationOptions_AST = currentAST.root;
			returnAST = addSensitivityClassificationOptions_AST;
		}
		/// <summary>
		/// This function validate the text in syntax of information_type_id|information_type|label_id|label = char_stream
		/// but does not check the literal value, as values can be generated by dynamic sql
		/// </summary>
		public void addSensitivityClassificationOption() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST addSensitivityClassificationOption_AST = null;
			
			// The key token becomes the root through makeASTRoot. Only LABEL, LABEL_ID,
			// INFORMATION_TYPE and INFORMATION_TYPE_ID are accepted; any other token raises
			// NoViableAltException before anything is consumed.
			switch ( LA(1) )
			{
			case LABEL:
			{
				antlr.collections.AST tmp92_AST = null;
				tmp92_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(ref currentAST, tmp92_AST);
				match(LABEL);
				break;
			}
			case LABEL_ID:
			{
				antlr.collections.AST tmp93_AST = null;
				tmp93_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(ref currentAST, tmp93_AST);
				match(LABEL_ID);
				break;
			}
			case INFORMATION_TYPE:
			{
				antlr.collections.AST tmp94_AST = null;
				tmp94_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(ref currentAST, tmp94_AST);
				match(INFORMATION_TYPE);
				break;
			}
			case INFORMATION_TYPE_ID:
			{
				antlr.collections.AST tmp95_AST = null;
				tmp95_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(ref currentAST, tmp95_AST);
				match(INFORMATION_TYPE_ID);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			// EQUALS is required but dropped from the tree, and the literal's subtree becomes the
			// key node's only child. Example: LABEL = 'x' yields a LABEL node with one child for
			// 'x'.
			match(EQUALS);
			stringLiteral();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			addSensitivityClassificationOption_AST = currentAST.root;
			returnAST = addSensitivityClassificationOption_AST;
		}
		
		private void initializeFactory()
		{
			// An existing astFactory is kept, but it is still passed through initializeASTFactory.
			if (astFactory == null)
			{
				astFactory = new antlr.ASTFactory();
			}
			initializeASTFactory( astFactory );
		}
		/// <summary>
		/// Static, so any antlr.ASTFactory can be given the same setting; the only setting applied
		/// is the bound passed to setMaxNodeType.
		/// </summary>
		public static void initializeASTFactory( antlr.ASTFactory factory )
		{	factory.setMaxNodeType(1446);
		}
		/// <summary>
		/// Each mk_tokenSet builder returns a fresh array of 64-bit words indexed by the named
		/// constants, and every word it does not assign holds zero. The array length, ForOptions
		/// here and ComputeExpressions in others, must exceed the highest index written (ForWhat or
		/// ComputeFunctions), or the last loop throws IndexOutOfRangeException.
		/// </summary>
		private static long[] mk_tokenSet_0_() {
			long[] data = new long[ForOptions];
			// Words 0 through VariableList are written as zero; only the named words below carry
			// bits.
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330672952399626240L;
			data[GoBlock]=-8080223372929121284L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387195L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-1165607505921L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			// Words AliasTable through ForWhat are zeroed, up to the last index this builder
			// writes.
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_1_() {
			long[] data = new long[ForOptions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330813689887981568L;
			data[GoBlock]=-8080223372929121288L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_2_() {
			// Variant sized by ComputeExpressions: CompoundAssignment is the last word with bits,
			// and AliasExpression through ComputeFunctions are zeroed. It differs from
			// mk_tokenSet_14_ only in the SelectDistinct word, and from mk_tokenSet_15_ and
			// mk_tokenSet_21_ only in the Keyword word.
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_3_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-6808316736677347328L;
			data[GoBlock]=-8080223372969974828L;
			data[Statement]=-79165776723971L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=-442390020097L;
			data[SelectAll]=-52771038475298L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-279204487212597249L;
			data[Assignment]=-1839105L;
			data[CompoundAssignment]=36028797018963967L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_4_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971064364L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-1165607505921L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_5_() {
			// Unlike the sets above, word 0 is 2L, so bit 1 of the first word is on. The zeroing
			// loop therefore starts at word 1 so that value survives.
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-1329476683748605952L;
			data[GoBlock]=-8080223372928030724L;
			data[Statement]=-134217731L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387199L;
			data[SelectAll]=-54735063232514L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-279204620356845569L;
			data[Assignment]=-2265119133697L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_6_() {
			// A sparse table: GoBlock, SelectUnion and the words from Everything to Assignment
			// hold no bits. CompoundAssignment is Int64.MinValue, which sets only that word's top
			// bit.
			long[] data = new long[ForOptions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=5478628946696208384L;
			data[GoBlock]=0L;
			data[Statement]=805306368L;
			data[SelectStatement]=288230376151711744L;
			data[SelectUnion]=0L;
			data[UnionAll]=429496729600L;
			data[SelectAll]=15490734916640L;
			data[SelectDistinct]=5152L;
			// 19 20 
			for (int i = Everything; i<=Assignment; i++) data[i] = 0L;
			data[CompoundAssignment]=Int64.MinValue;
			data[AliasExpression]=14360L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_7_() {
			// Identical to mk_tokenSet_8_ except for the Assignment word. mk_tokenSet_24_ matches
			// this one apart from word 0, which it leaves zero, and the Keyword word.
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-157696355702145024L;
			data[GoBlock]=-2315475110255795202L;
			data[Statement]=-3L;
			data[SelectStatement]=-20424545177542753L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=9223372036846387199L;
			data[SelectAll]=-37142877175810L;
			data[SelectDistinct]=-2305845211458174977L;
			data[Everything]=-279204491507564545L;
			data[Assignment]=-1839105L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=65432L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_8_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-157696355702145024L;
			data[GoBlock]=-2315475110255795202L;
			data[Statement]=-3L;
			data[SelectStatement]=-20424545177542753L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=9223372036846387199L;
			data[SelectAll]=-37142877175810L;
			data[SelectDistinct]=-2305845211458174977L;
			data[Everything]=-279204491507564545L;
			data[Assignment]=-1576961L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=65432L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_9_() {
			// Differs from mk_tokenSet_10_ only in the Keyword and GoBlock words; both start with
			// 2L in word 0.
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-1329476683748605952L;
			data[GoBlock]=-8080223372929121284L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_10_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330602583655448576L;
			data[GoBlock]=-8080223372929121288L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_11_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-6808316736677347328L;
			data[GoBlock]=-8080223372969450540L;
			data[Statement]=-79165776723971L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=9223371594464755711L;
			data[SelectAll]=-52771038475298L;
			data[SelectDistinct]=-2305845209314966561L;
			data[Everything]=-279169307135475713L;
			data[Assignment]=-1839105L;
			data[CompoundAssignment]=36028797018963967L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_12_() {
			// UnionAll is -1L, which sets all 64 bits of that word, and Statement is -3L, which
			// sets every bit except bit 1.
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-157696355702145024L;
			data[GoBlock]=-9570528239424514L;
			data[Statement]=-3L;
			data[SelectStatement]=-20283807689187425L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=-1L;
			data[SelectAll]=-37142877175809L;
			data[SelectDistinct]=-2305845209310691329L;
			data[Everything]=-279169301766766593L;
			data[Assignment]=-1576961L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=4194200L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_13_() {
			// Differs from mk_tokenSet_14_ only in the UnionAll word, and from mk_tokenSet_17_ and
			// mk_tokenSet_19_ only in the Assignment word.
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_14_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_15_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=2416181200084271104L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_16_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-6808316736677347328L;
			data[GoBlock]=-8080223372969974828L;
			data[Statement]=-79165776723971L;
			data[SelectStatement]=-308654921329276001L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=-442390020097L;
			data[SelectAll]=-52771038475298L;
			data[SelectDistinct]=-2305845211462442017L;
			data[Everything]=-279204486138855425L;
			data[Assignment]=-1839105L;
			data[CompoundAssignment]=36028797018963967L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_17_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3363020148737L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_18_() {
			long[] data = new long[ForOptions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330672952399626240L;
			data[GoBlock]=-8080223372929121288L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_19_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364093890561L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_20_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-1163969397442740224L;
			data[GoBlock]=-8079510888185794563L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-2251816993582113L;
			data[SelectUnion]=-274945015809L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-36867999281170L;
			data[SelectDistinct]=-2305843012434984961L;
			data[Everything]=-576442186233577473L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-4035225266123964417L;
			data[AliasExpression]=63545L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_21_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=2415055300177428480L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_22_() {
			// Statement, UnionAll and CompoundAssignment are all -1L, so every bit of those words
			// is set, and word 0 again carries 2L.
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-70368744177664L;
			data[GoBlock]=-9007233614876673L;
			data[Statement]=-1L;
			data[SelectStatement]=-17179869185L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=-1L;
			data[SelectAll]=-35184372088833L;
			data[SelectDistinct]=-1073741825L;
			data[Everything]=-422212465098753L;
			data[Assignment]=-4097L;
			data[CompoundAssignment]=-1L;
			data[AliasExpression]=4194299L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_23_() {
			long[] data = new long[ForOptions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330813689887981568L;
			data[GoBlock]=-8080223372929121320L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_24_() {
			long[] data = new long[ForOptions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-157766724446322688L;
			data[GoBlock]=-2315475110255795202L;
			data[Statement]=-3L;
			data[SelectStatement]=-20424545177542753L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=9223372036846387199L;
			data[SelectAll]=-37142877175810L;
			data[SelectDistinct]=-2305845211458174977L;
			data[Everything]=-279204491507564545L;
			data[Assignment]=-1839105L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=65432L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_25_() {
			long[] data = new long[ForOptions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-1329547052492783616L;
			data[GoBlock]=-8080223372929121284L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i<=ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_26_() {
			// Keyword is negative here, so that word's top bit is set, unlike mk_tokenSet_2_,
			// mk_tokenSet_13_ and mk_tokenSet_27_, whose Keyword words are positive.
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=-6809442636584189952L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-1165607505921L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_27_() {
			// Differs from mk_tokenSet_17_ only in the Keyword word; as in the other sets of this
			// size, the words from AliasExpression to ComputeFunctions are zeroed.
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i<=VariableList; i++) data[i] = 0L;
			data[Keyword]=2431943798780067840L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3363020148737L;
			data[CompoundAssignment]=9007199254740991L;
			// 22 43 
			for (int i = AliasExpression; i<=ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
	}
}
