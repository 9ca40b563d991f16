/*
 * Parsing rules of the partial StructureParser turn SQL token streams into trees for semantic
 * search table functions, rowset options, UPDATETEXT arguments, UPDATE statements and UPDATE
 * STATISTICS. Each rule decides its path with one or two tokens of lookahead (LA/LT), consumes
 * tokens with match, and calls sub-rules. Every rule hands its tree back through the shared
 * returnAST field, so a caller must read returnAST right after each call, before calling anything
 * else. Trees are built only while inputState.guessing is zero, so the same rules can also run as
 * trial parses for syntactic predicates. The UPDATETEXT rules, updateTable and updateSetPart catch
 * recognition errors and, outside guessing, recover so that a partial tree survives; during
 * guessing they rethrow.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		
	/// <summary>
	/// Parses one of three semantic table-function calls, chosen by the first token, and returns a
	/// SemanticSearchFunction node. Its children are the function-name token and the argument tree.
	/// </summary>
	public void semanticSearchFunction() //throws RecognitionException, TokenStreamException
{
		
		// Each rule clears the shared returnAST on entry. A rule that builds nothing, for example
		// while guessing, therefore hands back null instead of the previous rule's tree.
		returnAST = null;
		// currentAST is local to each rule. Child trees are either appended to it with addASTChild
		// or replaced all at once by a node built with make.
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST semanticSearchFunction_AST = null;
		antlr.IToken  keyphraseTable = null;
		antlr.collections.AST keyphraseTable_AST = null;
		antlr.collections.AST identifier1_AST = null;
		antlr.IToken  similarityTable = null;
		antlr.collections.AST similarityTable_AST = null;
		antlr.collections.AST identifier2_AST = null;
		antlr.IToken  similarityDetailsTable = null;
		antlr.collections.AST similarityDetailsTable_AST = null;
		antlr.collections.AST identifier3_AST = null;
		
		{
		// The branch is picked by the first lookahead token alone. Any other token raises
		// NoViableAltException, which this rule does not catch, so it goes to the caller.
		switch ( LA(1) )
		{
		case SEMANTICKEYPHRASETABLE:
		{
			keyphraseTable = LT(1);
			keyphraseTable_AST = astFactory.create(keyphraseTable);
			match(SEMANTICKEYPHRASETABLE);
			astFactory.create(LT(1));
			match(LPAREN);
			// semanticSearchBody stops at the closing parenthesis without consuming it, so RPAREN
			// is matched here after the body returns.
			semanticSearchBody();
			if (0 == inputState.guessing)
			{
				identifier1_AST = returnAST;
			}
			astFactory.create(LT(1));
			match(RPAREN);
			if (0 == inputState.guessing)
			{
				semanticSearchFunction_AST = currentAST.root;
				// The body tree is a sibling chain (object name, columns, optional value), and
				// make appends all of it after the function-name token under the new root.
				semanticSearchFunction_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(SemanticSearchFunction,"SemanticSearchFunction")).add(keyphraseTable_AST).add(identifier1_AST));
				currentAST.root = semanticSearchFunction_AST;
				// Moving child to the last child means any later addASTChild on this pair appends
				// after the existing children.
				currentAST.child = semanticSearchFunction_AST!=null &&semanticSearchFunction_AST.getFirstChild()!=null ?
					semanticSearchFunction_AST.getFirstChild() : semanticSearchFunction_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case SEMANTICSIMILARITYTABLE:
		{
			similarityTable = LT(1);
			similarityTable_AST = astFactory.create(similarityTable);
			match(SEMANTICSIMILARITYTABLE);
			astFactory.create(LT(1));
			match(LPAREN);
			semanticSearchBody();
			if (0 == inputState.guessing)
			{
				identifier2_AST = returnAST;
			}
			astFactory.create(LT(1));
			match(RPAREN);
			if (0 == inputState.guessing)
			{
				semanticSearchFunction_AST = currentAST.root;
				semanticSearchFunction_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(SemanticSearchFunction,"SemanticSearchFunction")).add(similarityTable_AST).add(identifier2_AST));
				currentAST.root = semanticSearchFunction_AST;
				currentAST.child = semanticSearchFunction_AST!=null &&semanticSearchFunction_AST.getFirstChild()!=null ?
					semanticSearchFunction_AST.getFirstChild() : semanticSearchFunction_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		case SEMANTICSIMILARITYDETAILSTABLE:
		{
			similarityDetailsTable = LT(1);
			similarityDetailsTable_AST = astFactory.create(similarityDetailsTable);
			match(SEMANTICSIMILARITYDETAILSTABLE);
			// Unlike the other two forms, this one matches no parentheses here and takes its whole
			// argument tree from functionParameters.
			functionParameters();
			if (0 == inputState.guessing)
			{
				identifier3_AST = returnAST;
			}
			if (0 == inputState.guessing)
			{
				semanticSearchFunction_AST = currentAST.root;
				semanticSearchFunction_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(SemanticSearchFunction,"SemanticSearchFunction")).add(similarityDetailsTable_AST).add(identifier3_AST));
				currentAST.root = semanticSearchFunction_AST;
				currentAST.child = semanticSearchFunction_AST!=null &&semanticSearchFunction_AST.getFirstChild()!=null ?
					semanticSearchFunction_AST.getFirstChild() : semanticSearchFunction_AST;
				currentAST.advanceChildToEnd();
			}
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		}
		}
		returnAST = semanticSearchFunction_AST;
	}
	
	/// <summary>
	/// Parses the argument list of the keyphrase and similarity functions: an object name, a comma,
	/// a column collection, and optionally a comma with a constant or variable. Each piece is
	/// appended with addASTChild, so the result is the first piece with the others chained as its
	/// siblings, not a single rooted node.
	/// </summary>
	public void semanticSearchBody() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST semanticSearchBody_AST = null;
		
		objectName();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		match(COMMA);
		columnCollection();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{
		// The optional third argument depends on the next token. COMMA starts it, RPAREN ends the
		// list and is left for the caller, and any other token fails.
		switch ( LA(1) )
		{
		case COMMA:
		{
			match(COMMA);
			{
			switch ( LA(1) )
			{
			// These are the same constant start tokens, several of them given only by number, that
			// updateTextInsertData accepts.
			case ASCIIStringLiteral:
			case NULL:
			case 836:
			case Real:
			case Integer:
			case 1320:
			case 1398:
			{
				constant();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				break;
			}
			case Variable:
			{
				// A variable is taken as a single token node, not through a sub-rule.
				antlr.collections.AST variable_AST = null;
				variable_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, variable_AST);
				match(Variable);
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
		semanticSearchBody_AST = currentAST.root;
		returnAST = semanticSearchBody_AST;
	}
	
	/// <summary>
	/// Parses one rowset option that begins with a comma: an identifier, optionally followed by =
	/// and a string, integer or real. The result is a RowsetOption node over the identifier and the
	/// value slots, where at most one value slot is set. For , X = 5 integral_AST holds the 5, and
	/// fragment3_AST and real_AST stay null. The rule has no error handler, so a failed match
	/// propagates without any node being built.
	/// </summary>
	public void rowsetHelper() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST rowsetHelper_AST = null;
		antlr.collections.AST identifier4_AST = null;
		antlr.collections.AST fragment3_AST = null;
		antlr.IToken  integral = null;
		antlr.collections.AST integral_AST = null;
		antlr.IToken  real = null;
		antlr.collections.AST real_AST = null;
		
		match(COMMA);
		identifier();
		if (0 == inputState.guessing)
		{
			identifier4_AST = returnAST;
		}
		// COMMA or RPAREN here means the option has no value. That token is not consumed, so the
		// caller can read it.
		switch ( LA(1) )
		{
		case COMMA:
		case RPAREN:
		{
			break;
		}
		case EQUALS:
		{
			match(EQUALS);
			{
			switch ( LA(1) )
			{
			case ASCIIStringLiteral:
			case 1398:
			{
				// stringLiteral is called for both string token kinds accepted in this case.
				stringLiteral();
				if (0 == inputState.guessing)
				{
					fragment3_AST = returnAST;
				}
				break;
			}
			case Integer:
			{
				integral = LT(1);
				integral_AST = astFactory.create(integral);
				match(Integer);
				break;
			}
			case Real:
			{
				real = LT(1);
				real_AST = astFactory.create(real);
				match(Real);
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
		if (0 == inputState.guessing)
		{
			rowsetHelper_AST = currentAST.root;
			rowsetHelper_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(5)).add(astFactory.create(RowsetOption,"RowsetOption")).add(identifier4_AST).add(fragment3_AST).add(integral_AST).add(real_AST));
			currentAST.root = rowsetHelper_AST;
			currentAST.child = rowsetHelper_AST!=null &&rowsetHelper_AST.getFirstChild()!=null ?
				rowsetHelper_AST.getFirstChild() : rowsetHelper_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = rowsetHelper_AST;
	}
	
	/// <summary>
	/// Parses the body of UPDATETEXT as a destination followed by arguments, and wraps both under
	/// one UpdateTextColumnInfo node.
	/// </summary>
	public void updateTextColumn() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateTextColumn_AST = null;
		antlr.collections.AST updateTextTableSource5_AST = null;
		antlr.collections.AST updateTextArgs_AST = null;
		
		// Both handlers below rethrow while guessing, so a syntactic predicate sees the failure.
		// Outside guessing they recover and return instead of propagating.
		try {      // for error handling
			updateTextTableSource();
			if (0 == inputState.guessing)
			{
				updateTextTableSource5_AST = returnAST;
			}
			updateTextArguments();
			if (0 == inputState.guessing)
			{
				updateTextArgs_AST = returnAST;
			}
			if (0 == inputState.guessing)
			{
				updateTextColumn_AST = currentAST.root;
				updateTextColumn_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(UpdateTextColumnInfo,"UPDATETEXT (dest) (args)")).add(updateTextTableSource5_AST).add(updateTextArgs_AST));
				currentAST.root = updateTextColumn_AST;
				currentAST.child = updateTextColumn_AST!=null &&updateTextColumn_AST.getFirstChild()!=null ?
					updateTextColumn_AST.getFirstChild() : updateTextColumn_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = updateTextColumn_AST;
		}
		catch (ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException ex) {
			// A PartialASTException carries the tree built before the error. It is put under an
			// Error node together with whatever returnAST held when the exception was raised, and
			// that wrapper becomes this rule's result.
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				returnAST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(Error)).add(ex.PartialAST).add(returnAST));
				return;
			} else {
			  throw;
			}
		}
		catch (antlr.RecognitionException ex) {
			if (0 == inputState.guessing)
			{
				// For a plain recognition error no Error node is built. After recovery the rule
				// returns with returnAST still holding whatever value it had when the error was
				// raised.
				SelectPartRecovery(ex, currentAST);
				return;
			} else {
			  throw;
			}
		}
		returnAST = updateTextColumn_AST;
	}
	
	/// <summary>
	/// Parses a column reference followed immediately by a variable token and returns an
	/// UpdateTextTableSource node with those two children. updateTextInsertData also calls it for
	/// its table-source form of insert data.
	/// </summary>
	public void updateTextTableSource() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateTextTableSource_AST = null;
		antlr.collections.AST columnName_AST = null;
		antlr.IToken  variable_tmp1 = null;
		antlr.collections.AST variable_tmp1_AST = null;
		
		try {      // for error handling
			columnName();
			if (0 == inputState.guessing)
			{
				columnName_AST = returnAST;
			}
			// The variable must come directly after the column. Any other token makes match throw,
			// and the handlers below deal with it.
			variable_tmp1 = LT(1);
			variable_tmp1_AST = astFactory.create(variable_tmp1);
			match(Variable);
			if (0 == inputState.guessing)
			{
				updateTextTableSource_AST = currentAST.root;
				updateTextTableSource_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(UpdateTextTableSource,"UPDATETEXTTABLESOURCE (col) (destVar)")).add(columnName_AST).add(variable_tmp1_AST));
				currentAST.root = updateTextTableSource_AST;
				currentAST.child = updateTextTableSource_AST!=null &&updateTextTableSource_AST.getFirstChild()!=null ?
					updateTextTableSource_AST.getFirstChild() : updateTextTableSource_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = updateTextTableSource_AST;
		}
		catch (ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				returnAST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(Error)).add(ex.PartialAST).add(returnAST));
				return;
			} else {
			  throw;
			}
		}
		catch (antlr.RecognitionException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				return;
			} else {
			  throw;
			}
		}
		returnAST = updateTextTableSource_AST;
	}
	
	/// <summary>
	/// Parses the UPDATETEXT arguments: two positional values, an optional WITH keyword and
	/// optional insert data. It then builds one of four node shapes, depending on which optional
	/// parts were read.
	/// </summary>
	public void updateTextArguments() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateTextArguments_AST = null;
		antlr.collections.AST updateTextOffsetArg_AST = null;
		antlr.collections.AST updateOffsetLength_AST = null;
		antlr.collections.AST updateTextLengthArg_AST = null;
		antlr.collections.AST insertDeleteOffset_AST = null;
		
		try {      // for error handling
			// Both positional values use the same rule, so each may be an integer, variable or
			// NULL. Only their order tells the first value from the second.
			updateTextInsertDeleteOffset();
			if (0 == inputState.guessing)
			{
				updateTextOffsetArg_AST = returnAST;
			}
			updateTextInsertDeleteOffset();
			if (0 == inputState.guessing)
			{
				updateOffsetLength_AST = returnAST;
			}
			{
			// WITH is taken only if the token after it is in tokenSet_2_. Otherwise the empty
			// alternative needs both lookahead tokens to fit tokenSet_283_ and tokenSet_284_, or
			// the rule fails.
			if ((LA(1)==WITH) && (tokenSet_2_.member(LA(2)))) {
				astFactory.create(LT(1));
				match(WITH);
				keyword();
				if (0 == inputState.guessing)
				{
					insertDeleteOffset_AST = returnAST;
				}
			}
			else if ((tokenSet_283_.member(LA(1))) && (tokenSet_284_.member(LA(2)))) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			{
			// Insert data is parsed only when the two lookahead tokens fit tokenSet_285_ and
			// tokenSet_286_. The empty alternative needs tokenSet_10_ and tokenSet_12_ instead,
			// and if neither fits, NoViableAltException is caught below.
			if ((tokenSet_285_.member(LA(1))) && (tokenSet_286_.member(LA(2)))) {
				updateTextInsertData();
				if (0 == inputState.guessing)
				{
					updateTextLengthArg_AST = returnAST;
				}
			}
			else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			if (0 == inputState.guessing)
			{
				updateTextArguments_AST = currentAST.root;
				// With both a keyword and data, the root combines the two positional values with
				// the keyword token and gets four children. With only one of them, it gets three,
				// and with neither, two. For example, arguments with both WITH and insert data
				// build a five-entry array, while arguments with neither build a three-entry one.
				// In every shape the root is combined from the positional values plus at most one
				// optional part, never from the data when the keyword is also present.
				if (updateTextLengthArg_AST != null && insertDeleteOffset_AST != null)
				updateTextArguments_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(5)).add(NodeByCombiningTokens(UpdateTextArguments,updateTextOffsetArg_AST,updateOffsetLength_AST,insertDeleteOffset_AST)).add(updateTextOffsetArg_AST).add(updateOffsetLength_AST).add(insertDeleteOffset_AST).add(updateTextLengthArg_AST));
				else if (insertDeleteOffset_AST != null)
				updateTextArguments_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(4)).add(NodeByCombiningTokens(UpdateTextArguments,updateTextOffsetArg_AST,updateOffsetLength_AST,insertDeleteOffset_AST)).add(updateTextOffsetArg_AST).add(updateOffsetLength_AST).add(insertDeleteOffset_AST));
				else if (updateTextLengthArg_AST != null)
				updateTextArguments_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(4)).add(NodeByCombiningTokens(UpdateTextArguments,updateTextOffsetArg_AST,updateOffsetLength_AST,updateTextLengthArg_AST)).add(updateTextOffsetArg_AST).add(updateOffsetLength_AST).add(updateTextLengthArg_AST));
				else
				updateTextArguments_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(NodeByCombiningTokens(UpdateTextArguments,updateTextOffsetArg_AST,updateOffsetLength_AST)).add(updateTextOffsetArg_AST).add(updateOffsetLength_AST));
				currentAST.root = updateTextArguments_AST;
				currentAST.child = updateTextArguments_AST!=null &&updateTextArguments_AST.getFirstChild()!=null ?
					updateTextArguments_AST.getFirstChild() : updateTextArguments_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = updateTextArguments_AST;
		}
		catch (ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				returnAST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(Error)).add(ex.PartialAST).add(returnAST));
				return;
			} else {
			  throw;
			}
		}
		catch (antlr.RecognitionException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				return;
			} else {
			  throw;
			}
		}
		returnAST = updateTextArguments_AST;
	}
	
	/// <summary>
	/// Parses one offset or length value: an integer, a variable or NULL. An integer or variable
	/// becomes the single child of an UpdateTextInsertDeleteOffset node. NULL is passed only to
	/// NodeByCombiningTokens and adds no child.
	/// </summary>
	public void updateTextInsertDeleteOffset() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateTextInsertDeleteOffset_AST = null;
		antlr.IToken  integral = null;
		antlr.collections.AST integral_AST = null;
		antlr.IToken  variable_tmp2 = null;
		antlr.collections.AST variable_tmp2_AST = null;
		
		try {      // for error handling
			{
			// Any other token raises NoViableAltException, which the RecognitionException handler
			// below catches outside guessing.
			switch ( LA(1) )
			{
			case Integer:
			{
				integral = LT(1);
				integral_AST = astFactory.create(integral);
				match(Integer);
				if (0 == inputState.guessing)
				{
					updateTextInsertDeleteOffset_AST = currentAST.root;
					updateTextInsertDeleteOffset_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(UpdateTextInsertDeleteOffset,integral_AST)).add(integral_AST));
					currentAST.root = updateTextInsertDeleteOffset_AST;
					currentAST.child = updateTextInsertDeleteOffset_AST!=null &&updateTextInsertDeleteOffset_AST.getFirstChild()!=null ?
						updateTextInsertDeleteOffset_AST.getFirstChild() : updateTextInsertDeleteOffset_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case Variable:
			{
				variable_tmp2 = LT(1);
				variable_tmp2_AST = astFactory.create(variable_tmp2);
				match(Variable);
				if (0 == inputState.guessing)
				{
					updateTextInsertDeleteOffset_AST = currentAST.root;
					updateTextInsertDeleteOffset_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(UpdateTextInsertDeleteOffset,variable_tmp2_AST)).add(variable_tmp2_AST));
					currentAST.root = updateTextInsertDeleteOffset_AST;
					currentAST.child = updateTextInsertDeleteOffset_AST!=null &&updateTextInsertDeleteOffset_AST.getFirstChild()!=null ?
						updateTextInsertDeleteOffset_AST.getFirstChild() : updateTextInsertDeleteOffset_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case NULL:
			{
				antlr.collections.AST null_AST = null;
				null_AST = astFactory.create(LT(1));
				match(NULL);
				if (0 == inputState.guessing)
				{
					updateTextInsertDeleteOffset_AST = currentAST.root;
					updateTextInsertDeleteOffset_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(1)).add(NodeByCombiningTokens(UpdateTextInsertDeleteOffset,null_AST)));
					currentAST.root = updateTextInsertDeleteOffset_AST;
					currentAST.child = updateTextInsertDeleteOffset_AST!=null &&updateTextInsertDeleteOffset_AST.getFirstChild()!=null ?
						updateTextInsertDeleteOffset_AST.getFirstChild() : updateTextInsertDeleteOffset_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			}
			returnAST = updateTextInsertDeleteOffset_AST;
		}
		catch (ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				returnAST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(Error)).add(ex.PartialAST).add(returnAST));
				return;
			} else {
			  throw;
			}
		}
		catch (antlr.RecognitionException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				return;
			} else {
			  throw;
			}
		}
		returnAST = updateTextInsertDeleteOffset_AST;
	}
	
	/// <summary>
	/// Parses the data to insert: a constant, a variable, or a column followed by a variable in the
	/// updateTextTableSource form. Each is wrapped in an UpdateTextInsertData node with that piece
	/// as its only child.
	/// </summary>
	public void updateTextInsertData() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateTextInsertData_AST = null;
		antlr.collections.AST updateInsert_tmp2_AST = null;
		antlr.IToken  variable_tmp3 = null;
		antlr.collections.AST variable_tmp3_AST = null;
		antlr.collections.AST updateTextTableSource2_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
			case ASCIIStringLiteral:
			case NULL:
			case 836:
			case Real:
			case Integer:
			case 1320:
			case 1398:
			{
				constant();
				if (0 == inputState.guessing)
				{
					updateInsert_tmp2_AST = returnAST;
				}
				if (0 == inputState.guessing)
				{
					updateTextInsertData_AST = currentAST.root;
					updateTextInsertData_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(UpdateTextInsertData,updateInsert_tmp2_AST)).add(updateInsert_tmp2_AST));
					currentAST.root = updateTextInsertData_AST;
					currentAST.child = updateTextInsertData_AST!=null &&updateTextInsertData_AST.getFirstChild()!=null ?
						updateTextInsertData_AST.getFirstChild() : updateTextInsertData_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case Variable:
			{
				variable_tmp3 = LT(1);
				variable_tmp3_AST = astFactory.create(variable_tmp3);
				match(Variable);
				if (0 == inputState.guessing)
				{
					updateTextInsertData_AST = currentAST.root;
					updateTextInsertData_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(UpdateTextInsertData,variable_tmp3_AST)).add(variable_tmp3_AST));
					currentAST.root = updateTextInsertData_AST;
					currentAST.child = updateTextInsertData_AST!=null &&updateTextInsertData_AST.getFirstChild()!=null ?
						updateTextInsertData_AST.getFirstChild() : updateTextInsertData_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
				// The table-source form is tried only after the explicit cases miss. A token that
				// is both a listed constant or Variable and in tokenSet_56_ therefore always takes
				// the explicit case.
				if ((tokenSet_56_.member(LA(1)))) {
					updateTextTableSource();
					if (0 == inputState.guessing)
					{
						updateTextTableSource2_AST = returnAST;
					}
					if (0 == inputState.guessing)
					{
						updateTextInsertData_AST = currentAST.root;
						updateTextInsertData_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(UpdateTextInsertData,updateTextTableSource2_AST)).add(updateTextTableSource2_AST));
						currentAST.root = updateTextInsertData_AST;
						currentAST.child = updateTextInsertData_AST!=null &&updateTextInsertData_AST.getFirstChild()!=null ?
							updateTextInsertData_AST.getFirstChild() : updateTextInsertData_AST;
						currentAST.advanceChildToEnd();
					}
				}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			break; }
			returnAST = updateTextInsertData_AST;
		}
		catch (ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				returnAST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(Error)).add(ex.PartialAST).add(returnAST));
				return;
			} else {
			  throw;
			}
		}
		catch (antlr.RecognitionException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				return;
			} else {
			  throw;
			}
		}
		returnAST = updateTextInsertData_AST;
	}
	
	/// <summary>
	/// Parses the body of an UPDATE statement, starting at an optional TOP clause: the target, the
	/// SET part, and optional OUTPUT, FROM, WHERE and OPTION clauses. It returns the seven parts in
	/// fixed positions. On a syntax error outside guessing, it hands whatever was parsed so far to
	/// PartialAST instead of propagating.
	/// </summary>
	public void updateTable() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateTable_AST = null;
		antlr.IToken  top = null;
		antlr.collections.AST top_AST = null;
		antlr.IToken  lparen = null;
		antlr.collections.AST lparen_AST = null;
		antlr.collections.AST subqueryExpression_AST = null;
		antlr.IToken  rparen = null;
		antlr.collections.AST rparen_AST = null;
		antlr.IToken  percent = null;
		antlr.collections.AST percent_AST = null;
		antlr.collections.AST updatewhatPart_AST = null;
		antlr.collections.AST updateSetPart_AST = null;
		antlr.collections.AST outputClause_AST = null;
		antlr.collections.AST fromPart_AST = null;
		antlr.IToken  where = null;
		antlr.collections.AST where_AST = null;
		antlr.collections.AST searchCondition2_AST = null;
		antlr.IToken  current = null;
		antlr.collections.AST current_AST = null;
		antlr.IToken  of = null;
		antlr.collections.AST of_AST = null;
		antlr.collections.AST cursorName1_AST = null;
		antlr.collections.AST cursorName2_AST = null;
		antlr.IToken  cursorVariable = null;
		antlr.collections.AST cursorVariable_AST = null;
		antlr.collections.AST optionpart_AST = null;
		
		try {      // for error handling
			{
			// TOP must be followed by a parenthesised expression, with PERCENT optional after the
			// closing parenthesis. Without TOP, the first token must be in tokenSet_109_ or the
			// rule fails.
			if ((LA(1)==TOP)) {
				top = LT(1);
				top_AST = astFactory.create(top);
				match(TOP);
				lparen = LT(1);
				lparen_AST = astFactory.create(lparen);
				match(LPAREN);
				subqueryExpression();
				if (0 == inputState.guessing)
				{
					subqueryExpression_AST = returnAST;
				}
				rparen = LT(1);
				rparen_AST = astFactory.create(rparen);
				match(RPAREN);
				if ((LA(1)==PERCENT)) {
					percent = LT(1);
					percent_AST = astFactory.create(percent);
					match(PERCENT);
				}
				else if ((tokenSet_109_.member(LA(1)))) {
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			else if ((tokenSet_109_.member(LA(1)))) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			updateWhatPart();
			if (0 == inputState.guessing)
			{
				updatewhatPart_AST = returnAST;
			}
			updateSetPart();
			if (0 == inputState.guessing)
			{
				updateSetPart_AST = returnAST;
			}
			{
			// OUTPUT is taken only when the next token fits tokenSet_40_. Otherwise the empty
			// alternative must match tokenSet_113_ and tokenSet_114_.
			if ((LA(1)==OUTPUT) && (tokenSet_40_.member(LA(2)))) {
				outputClause();
				if (0 == inputState.guessing)
				{
					outputClause_AST = returnAST;
				}
			}
			else if ((tokenSet_113_.member(LA(1))) && (tokenSet_114_.member(LA(2)))) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			{
			// FROM is detected by the first token alone. The empty alternative requires a token
			// from tokenSet_115_.
			if ((LA(1)==FROM)) {
				fromPart();
				if (0 == inputState.guessing)
				{
					fromPart_AST = returnAST;
				}
			}
			else if ((tokenSet_115_.member(LA(1)))) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			{
			// After WHERE comes either a search condition or CURRENT OF followed by a cursor,
			// named either by one or two identifiers or by a variable.
			if ((LA(1)==WHERE)) {
				where = LT(1);
				where_AST = astFactory.create(where);
				match(WHERE);
				{
				if ((tokenSet_11_.member(LA(1)))) {
					searchCondition();
					if (0 == inputState.guessing)
					{
						searchCondition2_AST = returnAST;
					}
				}
				else if ((LA(1)==CURRENT)) {
					current = LT(1);
					current_AST = astFactory.create(current);
					match(CURRENT);
					of = LT(1);
					of_AST = astFactory.create(of);
					match(OF);
					{
					if ((tokenSet_2_.member(LA(1)))) {
						identifier();
						if (0 == inputState.guessing)
						{
							cursorName1_AST = returnAST;
						}
						{
						// A second identifier is read only if the next token is in tokenSet_2_ and
						// the one after it is in tokenSet_116_. tokenSet_116_ is the same set
						// required after the WHERE part when no WHERE is present.
						if ((tokenSet_2_.member(LA(1))) && (tokenSet_116_.member(LA(2)))) {
							identifier();
							if (0 == inputState.guessing)
							{
								cursorName2_AST = returnAST;
							}
						}
						else if ((tokenSet_116_.member(LA(1))) && (tokenSet_47_.member(LA(2)))) {
						}
						else {
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						
						}
					}
					else if ((LA(1)==Variable)) {
						cursorVariable = LT(1);
						cursorVariable_AST = astFactory.create(cursorVariable);
						match(Variable);
					}
					else {
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					}
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
				}
			}
			else if ((tokenSet_116_.member(LA(1)))) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			{
			// OPTION is detected by the first token alone. Otherwise the next token must be in
			// tokenSet_43_.
			if ((LA(1)==OPTION)) {
				optionPart();
				if (0 == inputState.guessing)
				{
					optionpart_AST = returnAST;
				}
			}
			else if ((tokenSet_43_.member(LA(1)))) {
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			if (0 == inputState.guessing)
			{
				// The tree is built only after every clause has been parsed, so each part variable
				// is either set or null by now.
				updateTable_AST = currentAST.root;
				antlr.collections.AST topOptions_AST = null;
				// The Options node under TOP exists only when a TOP expression was parsed. It has
				// the PERCENT token as its child when one was given.
				if (subqueryExpression_AST != null)
				topOptions_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(Options,"Options")).add(percent_AST));
				antlr.collections.AST wherePart_AST = null;
				// Whenever no search condition was parsed, including when there was no WHERE at
				// all, the where slot becomes an UpdateCurrentOf node. It is built from whichever
				// of the WHERE, CURRENT and OF tokens and the cursor names were read.
				if (searchCondition2_AST != null)
				wherePart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(WherePart,where_AST)).add(searchCondition2_AST));
				else {
					wherePart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(4)).add(NodeByCombiningTokens(UpdateCurrentOf,where_AST,current_AST,of_AST)).add(cursorName1_AST).add(cursorName2_AST).add(cursorVariable_AST));
				}
				
				// A TopPart node is built whether or not TOP appeared, so the first slot is always
				// filled.
				antlr.collections.AST topPart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(NodeByCombiningTokens(TopPart,top_AST)).add(subqueryExpression_AST).add(topOptions_AST));
				// When TOP was present, the expression's source span is widened to include its
				// parentheses, so TreeStart and TreeEnd cover the full parenthesised text.
				if (lparen_AST != null)
				{
				((ZalriLio.DalbeBex.ASTParser.Syntax.Element)subqueryExpression_AST).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)lparen_AST).TreeStart;
				((ZalriLio.DalbeBex.ASTParser.Syntax.Element)subqueryExpression_AST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)rparen_AST).TreeEnd;
				}
				
				// Absent FROM, OUTPUT and OPTION clauses become childless FromPart, OutputClause
				// and OptionPart nodes, so those slots are never null.
				if (fromPart_AST == null)
				fromPart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(1)).add(astFactory.create(FromPart)));
				
				if (outputClause_AST == null)
				outputClause_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(1)).add(astFactory.create(OutputClause)));
				
				if (optionpart_AST == null)
				optionpart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(1)).add(astFactory.create(OptionPart)));
				
				// The slots are in the order top, target, SET, OUTPUT, FROM, WHERE, OPTION. The
				// null first entry means this rule creates no statement root above them.
				updateTable_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(8)).add(null).add(topPart_AST).add(updatewhatPart_AST).add(updateSetPart_AST).add(outputClause_AST).add(fromPart_AST).add(wherePart_AST).add(optionpart_AST));
				currentAST.root = updateTable_AST;
				currentAST.child = updateTable_AST!=null &&updateTable_AST.getFirstChild()!=null ?
					updateTable_AST.getFirstChild() : updateTable_AST;
				currentAST.advanceChildToEnd();
			}
		}
		catch (antlr.RecognitionException ex) {
			// This builds the same seven-part shape from whatever was parsed before the failure.
			// Unreached optional clauses get the empty clause nodes, and unreached required parts
			// stay null.
			if (0 == inputState.guessing)
			{
				antlr.collections.AST topOptions_AST = null;
				if (subqueryExpression_AST != null)
				topOptions_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(Options,"Options")).add(percent_AST));
				antlr.collections.AST wherePart_AST = null;
				if (searchCondition2_AST != null)
				wherePart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(WherePart,where_AST)).add(searchCondition2_AST));
				else {
					wherePart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(4)).add(NodeByCombiningTokens(UpdateCurrentOf,where_AST,current_AST,of_AST)).add(cursorName1_AST).add(cursorName2_AST).add(cursorVariable_AST));
				}
				
				antlr.collections.AST topPart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(NodeByCombiningTokens(TopPart,top_AST)).add(subqueryExpression_AST).add(topOptions_AST));
				if (fromPart_AST == null)
				fromPart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(1)).add(astFactory.create(FromPart)));
				
				if (outputClause_AST == null)
				outputClause_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(1)).add(astFactory.create(OutputClause)));
				
				if (optionpart_AST == null)
				optionpart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(1)).add(astFactory.create(OptionPart)));
				
				antlr.collections.AST statement_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(8)).add(null).add(topPart_AST).add(updatewhatPart_AST).add(updateSetPart_AST).add(outputClause_AST).add(fromPart_AST).add(wherePart_AST).add(optionpart_AST));
				// PartialAST receives the exception and an array of a null root followed by the
				// part chain, matching the success shape.
				PartialAST(ex, (new antlr.ASTArray(2)).add(null).add(statement_AST).array);
				return;
			} else {
			  throw;
			}
		}
		returnAST = updateTable_AST;
	}
	
	/// <summary>
	/// Parses UPDATE STATISTICS: the STATISTICS token, an object name, an optional single
	/// statistics name or parenthesised name list, and an optional WITH option list. It has no
	/// error handler, so any failure reaches the caller.
	/// </summary>
	public void updateStatistics() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateStatistics_AST = null;
		antlr.IToken  statistics = null;
		antlr.collections.AST statistics_AST = null;
		antlr.collections.AST objectName_AST = null;
		antlr.collections.AST identifier5_AST = null;
		antlr.IToken  lparen = null;
		antlr.collections.AST lparen_AST = null;
		antlr.collections.AST identifierList_AST = null;
		antlr.IToken  rparen = null;
		antlr.collections.AST rparen_AST = null;
		antlr.IToken  with = null;
		antlr.collections.AST with_AST = null;
		antlr.collections.AST updateOptionList2_AST = null;
		
		statistics = LT(1);
		statistics_AST = astFactory.create(statistics);
		match(STATISTICS);
		objectName();
		if (0 == inputState.guessing)
		{
			objectName_AST = returnAST;
		}
		{
		// Both alternatives are chosen with two tokens of lookahead. When neither fits,
		// NoViableAltException propagates to the caller.
		if ((tokenSet_256_.member(LA(1))) && (tokenSet_43_.member(LA(2)))) {
			{
			if ((tokenSet_2_.member(LA(1)))) {
				identifier();
				if (0 == inputState.guessing)
				{
					identifier5_AST = returnAST;
				}
			}
			else if ((LA(1)==LPAREN)) {
				lparen = LT(1);
				lparen_AST = astFactory.create(lparen);
				match(LPAREN);
				identifierList();
				if (0 == inputState.guessing)
				{
					identifierList_AST = returnAST;
				}
				rparen = LT(1);
				rparen_AST = astFactory.create(rparen);
				match(RPAREN);
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
		}
		else if ((tokenSet_43_.member(LA(1))) && (tokenSet_47_.member(LA(2)))) {
		}
		else {
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		}
		{
		if ((LA(1)==WITH) && (tokenSet_287_.member(LA(2)))) {
			with = LT(1);
			with_AST = astFactory.create(with);
			match(WITH);
			updateOptionList();
			if (0 == inputState.guessing)
			{
				updateOptionList2_AST = returnAST;
			}
		}
		else if ((tokenSet_43_.member(LA(1))) && (tokenSet_47_.member(LA(2)))) {
		}
		else {
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		}
		if (0 == inputState.guessing)
		{
			updateStatistics_AST = currentAST.root;
			// With m_ObjectsOnly set, the rule returns before building a node and before the final
			// returnAST assignment. The caller then gets whatever the last sub-rule left in
			// returnAST.
			if (m_ObjectsOnly)
			{
				return;
			}
			
			antlr.collections.AST statListSubNode_AST = null;
			// Only the names inside the parsed list are kept. getFirstChild drops the list's own
			// root, and make carries that child's following siblings along with it.
			if (identifierList_AST != null)
			{
				statListSubNode_AST = identifierList_AST.getFirstChild();
			}
			
			
			// UpdateStatList holds either the single name or the list's names, and both entries
			// are null when neither was given. For STATISTICS t (a, b), the list entry carries a
			// and b.
			antlr.collections.AST statList_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(UpdateStatList,"UpdateStatList")).add(identifier5_AST).add(statListSubNode_AST));
			// As in updateTable for its TOP expression, the list node's span is widened to cover
			// the parentheses.
			if (lparen_AST != null)
			{
			((ZalriLio.DalbeBex.ASTParser.Syntax.Element)statList_AST).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)lparen_AST).TreeStart;
			((ZalriLio.DalbeBex.ASTParser.Syntax.Element)statList_AST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)rparen_AST).TreeEnd;
			}
			
			// The result has a null root and four parts: a node of type 7 over the STATISTICS
			// token, the object name, the stat list, and a type-6 node combined from the WITH
			// token over the option list. The WITH part is built even when no WITH was read.
			updateStatistics_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(5)).add(null).add((antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(7)).add(statistics_AST))).add(objectName_AST).add(statList_AST).add((antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(6,with_AST)).add(updateOptionList2_AST))));
			currentAST.root = updateStatistics_AST;
			currentAST.child = updateStatistics_AST!=null &&updateStatistics_AST.getFirstChild()!=null ?
				updateStatistics_AST.getFirstChild() : updateStatistics_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = updateStatistics_AST;
	}
	
	/// <summary>
	/// Parses SET followed by the assignment list and returns an UpdateSetList node combined from
	/// the SET token, with every assignment as a child.
	/// </summary>
	public void updateSetPart() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateSetPart_AST = null;
		antlr.IToken  setToken = null;
		antlr.collections.AST setToken_AST = null;
		antlr.collections.AST updateStatList_AST = null;
		
		try {      // for error handling
			setToken = LT(1);
			setToken_AST = astFactory.create(setToken);
			match(SET);
			updateSetList();
			if (0 == inputState.guessing)
			{
				updateStatList_AST = returnAST;
			}
			if (0 == inputState.guessing)
			{
				updateSetPart_AST = currentAST.root;
				// updateSetList returns a sibling chain, not a rooted node, so make places every
				// clause under this one UpdateSetList root.
				updateSetPart_AST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(NodeByCombiningTokens(UpdateSetList,setToken_AST)).add(updateStatList_AST));
				currentAST.root = updateSetPart_AST;
				currentAST.child = updateSetPart_AST!=null &&updateSetPart_AST.getFirstChild()!=null ?
					updateSetPart_AST.getFirstChild() : updateSetPart_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = updateSetPart_AST;
		}
		catch (ZalriLio.DalbeBex.ASTParser.Errors.PartialASTException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				returnAST = (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(astFactory.create(Error)).add(ex.PartialAST).add(returnAST));
				return;
			} else {
			  throw;
			}
		}
		catch (antlr.RecognitionException ex) {
			if (0 == inputState.guessing)
			{
				SelectPartRecovery(ex, currentAST);
				return;
			} else {
			  throw;
			}
		}
		returnAST = updateSetPart_AST;
	}
	
	/// <summary>
	/// Parses one or more comma-separated set clauses. addASTChild chains them as siblings starting
	/// with the first, so the caller gets the first clause with the others linked after it. There
	/// is no handler here, so errors reach updateSetPart.
	/// </summary>
	public void updateSetList() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST updateSetList_AST = null;
		
		setClause();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{    // ( ... )*
			// The loop stops at the first token that is not a comma and leaves that token for the
			// caller.
			for (;;)
			{
				if ((LA(1)==COMMA))
				{
					match(COMMA);
					setClause();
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
		}    // ( ... )*
		updateSetList_AST = currentAST.root;
		returnAST = updateSetList_AST;
	}
}
}
