/*
 * Parses server-level ALTER statements (event sessions, server configuration, resource governor,
 * external resource pools) and index rebuild, resume and option clauses into an abstract syntax
 * tree. It reads the token stream with one or two tokens of lookahead through LA and LT. Each
 * method clears the shared returnAST, collects its nodes in a local ASTPair, and leaves its
 * subtree in returnAST, which the caller then adds as a child. Sub-rule results are attached only
 * when inputState.guessing is zero, so the same methods can run during speculative matching
 * without building trees. Most rules keep matched tokens as a flat run of nodes, while
 * rebuildTableOrIndex and resumeIndexRebuild hold tokens in locals and build a nested tree with
 * named node types at the end.
 */
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser {
internal partial class StructureParser : antlr.LLkParser, IStructureParser
 {
	/// <summary>
	/// Parses EVENT SESSION name ON SERVER, then up to four optional parts in a fixed order: a
	/// comma list of ADD/DROP EVENT items, a comma list of ADD/DROP TARGET items, a WITH ( ... )
	/// option block, and a keyword = START|STOP state clause. Each part is either taken or skipped
	/// by two-token lookahead; if the part is skipped, the next two tokens must fall in the listed
	/// follow sets or the parse fails at that point.
	/// </summary>
	public void alterEventSessionStatement() //throws RecognitionException, TokenStreamException
	{
		
		// returnAST is shared by every rule, so clearing it first keeps a tree left by an earlier
		// rule from leaking into this rule's caller.
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST alterEventSessionStatement_AST = null;
		antlr.collections.AST tmp767_AST = null;
		tmp767_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp767_AST);
		match(EVENT);
		antlr.collections.AST tmp768_AST = null;
		tmp768_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp768_AST);
		match(SESSION);
		// identifier() leaves the session name in returnAST; it is attached only outside
		// speculative matching, like every sub-rule result in this file.
		identifier();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		antlr.collections.AST tmp769_AST = null;
		tmp769_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp769_AST);
		match(ON);
		antlr.collections.AST tmp770_AST = null;
		tmp770_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp770_AST);
		match(SERVER);
		// ( ... )?
		if ((LA(1) == ADD || LA(1) == DROP) && (LA(2) == EVENT))
		{
			// ADD and DROP start both event items and target items, so the second token picks the
			// block: "ADD EVENT x" is handled here, while "ADD TARGET y" skips this block and is
			// handled by the next one.
			addDropEventSession();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				// Each comma continues the list, and the comma token itself is kept as a node
				// between the items.
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						antlr.collections.AST tmp771_AST = null;
						tmp771_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp771_AST);
						match(COMMA);
						addDropEventSession();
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
		}
		else if ((tokenSet_10_.member(LA(1))) && (tokenSet_101_.member(LA(2))))
		{
		}
		else
		{
			// Reached when the next tokens neither start an event item nor fall in the follow sets
			// above, so a misspelled clause fails here, carrying the offending token.
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		// ( ... )?
		if ((LA(1) == ADD || LA(1) == DROP) && (LA(2) == TARGET))
		{
			// Same shape as the event list above, but entered only when the second token is
			// TARGET.
			addDropEventTarget();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						antlr.collections.AST tmp772_AST = null;
						tmp772_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp772_AST);
						match(COMMA);
						addDropEventTarget();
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
		}
		else if ((tokenSet_10_.member(LA(1))) && (tokenSet_101_.member(LA(2))))
		{
		}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		// ( ... )?
		if ((LA(1) == WITH) && (LA(2) == LPAREN))
		{
			// The option block is entered only when WITH is directly followed by LPAREN; any other
			// WITH must pass the follow-set test instead.
			eventSessionOptions();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
		}
		else if ((tokenSet_10_.member(LA(1))) && (tokenSet_101_.member(LA(2))))
		{
		}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		// ( ... )?
		if ((tokenSet_2_.member(LA(1))) && (LA(2) == EQUALS))
		{
			// The state clause is detected by a keyword followed by EQUALS. The keyword's text is
			// not checked here; only the value after EQUALS is limited to START or STOP.
			keyword();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			// EQUALS is consumed without creating a node. In every name = value spot in this file,
			// the equals sign is left out of the tree.
			match(EQUALS);
			switch (LA(1))
			{
			case START:
			{
				antlr.collections.AST tmp773_AST = null;
				tmp773_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp773_AST);
				match(START);
				break;
			}
			case STOP:
			{
				antlr.collections.AST tmp774_AST = null;
				tmp774_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp774_AST);
				match(STOP);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
		{
		}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		// root is the EVENT node, which was added first; every node added after it hangs off that
		// node in the order it was matched.
		alterEventSessionStatement_AST = (AST) currentAST.root;
		returnAST = alterEventSessionStatement_AST;
	}
	
	/// <summary>
	/// Parses SERVER CONFIGURATION SET, then picks one of five settings by the next token: PROCESS
	/// AFFINITY, DIAGNOSTICS LOG, FAILOVER CLUSTER PROPERTY, HADR CLUSTER CONTEXT or BUFFER POOL
	/// EXTENSION. Any other token raises NoViableAltException in the outer default.
	/// </summary>
	public void alterServerConfigurationStatement() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST alterServerConfigurationStatement_AST = null;
		antlr.collections.AST tmp775_AST = null;
		tmp775_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp775_AST);
		match(SERVER);
		antlr.collections.AST tmp776_AST = null;
		tmp776_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp776_AST);
		match(CONFIGURATION);
		antlr.collections.AST tmp777_AST = null;
		tmp777_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp777_AST);
		match(SET);
		switch (LA(1))
		{
		case PROCESS:
		{
			antlr.collections.AST tmp778_AST = null;
			tmp778_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp778_AST);
			match(PROCESS);
			antlr.collections.AST tmp779_AST = null;
			tmp779_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp779_AST);
			match(AFFINITY);
			// The word after AFFINITY can be any token that keyword() accepts; it is kept, and the
			// EQUALS after it is dropped.
			keyword();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(EQUALS);
			switch (LA(1))
			{
			// A numeric affinity list must start with an integer. For example, "1, 4 TO 7" yields
			// two range specs with a kept COMMA node between them.
			case Integer:
			{
				cpuOrNumaNodeRangeSpec();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				{    // ( ... )*
					for (;;)
					{
						if ((LA(1) == COMMA))
						{
							antlr.collections.AST tmp780_AST = null;
							tmp780_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp780_AST);
							match(COMMA);
							cpuOrNumaNodeRangeSpec();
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
				break;
			}
			// AUTO is the only non-numeric affinity value accepted.
			case AUTO:
			{
				antlr.collections.AST tmp781_AST = null;
				tmp781_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp781_AST);
				match(AUTO);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			break;
		}
		case DIAGNOSTICS:
		{
			antlr.collections.AST tmp782_AST = null;
			tmp782_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp782_AST);
			match(DIAGNOSTICS);
			antlr.collections.AST tmp783_AST = null;
			tmp783_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp783_AST);
			match(LOG);
			// The log setting itself is delegated to diagnosticsLogOption, which chooses its form
			// from the next token.
			diagnosticsLogOption();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			break;
		}
		case FAILOVER:
		{
			antlr.collections.AST tmp784_AST = null;
			tmp784_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp784_AST);
			match(FAILOVER);
			antlr.collections.AST tmp785_AST = null;
			tmp785_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp785_AST);
			match(CLUSTER);
			antlr.collections.AST tmp786_AST = null;
			tmp786_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp786_AST);
			match(PROPERTY);
			keyword();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(EQUALS);
			switch (LA(1))
			{
			case Integer:
			{
				antlr.collections.AST tmp787_AST = null;
				tmp787_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp787_AST);
				match(Integer);
				break;
			}
			case DEFAULT:
			{
				antlr.collections.AST tmp788_AST = null;
				tmp788_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp788_AST);
				match(DEFAULT);
				break;
			}
			default:
				// String literals are recognised by a range of token types from ASCIIStringLiteral
				// to UnicodeStringLiteral, so they are tested in the default branch instead of by
				// a case label.
				if (((LA(1) >= ASCIIStringLiteral && LA(1) <= UnicodeStringLiteral)))
				{
					stringLiteral();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			// The inner break ends the default branch of the value switch; the break after it ends
			// the FAILOVER case of the outer switch.
			break; }
			break;
		}
		case HADR:
		{
			antlr.collections.AST tmp789_AST = null;
			tmp789_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp789_AST);
			match(HADR);
			antlr.collections.AST tmp790_AST = null;
			tmp790_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp790_AST);
			match(CLUSTER);
			antlr.collections.AST tmp791_AST = null;
			tmp791_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp791_AST);
			match(CONTEXT);
			// CONTEXT takes LOCAL or a string literal after the dropped equals sign.
			match(EQUALS);
			switch (LA(1))
			{
			case LOCAL:
			{
				antlr.collections.AST tmp792_AST = null;
				tmp792_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp792_AST);
				match(LOCAL);
				break;
			}
			default:
				if (((LA(1) >= ASCIIStringLiteral && LA(1) <= UnicodeStringLiteral)))
				{
					stringLiteral();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			break; }
			break;
		}
		case BUFFER:
		{
			antlr.collections.AST tmp793_AST = null;
			tmp793_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp793_AST);
			match(BUFFER);
			antlr.collections.AST tmp794_AST = null;
			tmp794_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp794_AST);
			match(POOL);
			antlr.collections.AST tmp795_AST = null;
			tmp795_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp795_AST);
			match(EXTENSION);
			switch (LA(1))
			{
			// ON requires a parenthesised spec in a fixed order: FILENAME = string, a comma, then
			// SIZE = sizeSpec, for example "ON (FILENAME = 'x', SIZE = 10 GB)". The parentheses,
			// comma, FILENAME and SIZE are kept as nodes; both equals signs are not.
			case ON:
			{
				antlr.collections.AST tmp796_AST = null;
				tmp796_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp796_AST);
				match(ON);
				antlr.collections.AST tmp797_AST = null;
				tmp797_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp797_AST);
				match(LPAREN);
				antlr.collections.AST tmp798_AST = null;
				tmp798_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp798_AST);
				match(FILENAME);
				match(EQUALS);
				stringLiteral();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				antlr.collections.AST tmp799_AST = null;
				tmp799_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp799_AST);
				match(COMMA);
				antlr.collections.AST tmp800_AST = null;
				tmp800_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp800_AST);
				match(SIZE);
				match(EQUALS);
				sizeSpec();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				antlr.collections.AST tmp801_AST = null;
				tmp801_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp801_AST);
				match(RPAREN);
				break;
			}
			// OFF stands alone and takes no file or size.
			case OFF:
			{
				antlr.collections.AST tmp802_AST = null;
				tmp802_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp802_AST);
				match(OFF);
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
		// As in the other flat rules, the result is the first matched node (SERVER) followed by
		// the rest in order.
		alterServerConfigurationStatement_AST = (AST) currentAST.root;
		returnAST = alterServerConfigurationStatement_AST;
	}
	
	/// <summary>
	/// Parses RESOURCE GOVERNOR followed by DISABLE, RECONFIGURE, RESET STATISTICS, or WITH (
	/// keyword = value ). The value can be NULL, an integer, or anything objectName() accepts.
	/// </summary>
	public void alterResourceGovernor() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST alterResourceGovernor_AST = null;
		antlr.IToken  nullSet261_ = null;
		antlr.collections.AST nullSet261_AST = null;
		antlr.collections.AST tmp803_AST = null;
		tmp803_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp803_AST);
		match(RESOURCE);
		antlr.collections.AST tmp804_AST = null;
		tmp804_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp804_AST);
		match(GOVERNOR);
		switch (LA(1))
		{
		case DISABLE:
		{
			antlr.collections.AST tmp805_AST = null;
			tmp805_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp805_AST);
			match(DISABLE);
			break;
		}
		case RECONFIGURE:
		{
			antlr.collections.AST tmp806_AST = null;
			tmp806_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp806_AST);
			match(RECONFIGURE);
			break;
		}
		case RESET:
		{
			antlr.collections.AST tmp807_AST = null;
			tmp807_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp807_AST);
			match(RESET);
			antlr.collections.AST tmp808_AST = null;
			tmp808_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp808_AST);
			match(STATISTICS);
			break;
		}
		case WITH:
		{
			antlr.collections.AST tmp809_AST = null;
			tmp809_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp809_AST);
			match(WITH);
			// The parentheses around the single option are matched but left out of the tree,
			// unlike the kept WITH token.
			match(LPAREN);
			keyword();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(EQUALS);
			switch (LA(1))
			{
			case NULL:
			{
				// The NULL token is captured in a named local, but it is attached the same way as
				// the other value tokens.
				nullSet261_ = LT(1);
				nullSet261_AST = astFactory.create(nullSet261_);
				astFactory.addASTChild(ref currentAST, nullSet261_AST);
				match(NULL);
				break;
			}
			case Integer:
			{
				antlr.collections.AST tmp810_AST = null;
				tmp810_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp810_AST);
				match(Integer);
				break;
			}
			default:
			{
				// Tokens that can start a name are handed to objectName(); any other token fails
				// here.
				if ((tokenSet_38_.member(LA(1))))
				{
					objectName();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
				break; }
			}
			// Only one option is allowed; a comma before the closing parenthesis fails at this
			// match.
			match(RPAREN);
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		alterResourceGovernor_AST = (AST) currentAST.root;
		returnAST = alterResourceGovernor_AST;
	}
	
	/// <summary>
	/// Parses EXTERNAL RESOURCE POOL name WITH ( item, item, ... ) and requires at least one item.
	/// The commas and both parentheses are consumed without nodes, so the items follow the WITH
	/// node directly.
	/// </summary>
	public void alterExternalResourcePool() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST alterExternalResourcePool_AST = null;
		antlr.collections.AST tmp811_AST = null;
		tmp811_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp811_AST);
		match(EXTERNAL);
		antlr.collections.AST tmp812_AST = null;
		tmp812_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp812_AST);
		match(RESOURCE);
		antlr.collections.AST tmp813_AST = null;
		tmp813_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp813_AST);
		match(POOL);
		identifier();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		antlr.collections.AST tmp814_AST = null;
		tmp814_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp814_AST);
		match(WITH);
		match(LPAREN);
		externalResourcePoolWithStatement();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{    // ( ... )*
			// Each comma must be followed by another item; a trailing comma fails inside
			// externalResourcePoolWithStatement.
			for (;;)
			{
				if ((LA(1) == COMMA))
				{
					match(COMMA);
					externalResourcePoolWithStatement();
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
		match(RPAREN);
		alterExternalResourcePool_AST = (AST) currentAST.root;
		returnAST = alterExternalResourcePool_AST;
	}
	
	/// <summary>
	/// Parses REBUILD followed by a WITH ( options ) block, by PARTITION = expression|ALL with an
	/// optional WITH ( options ), or by nothing. Unlike the flat rules, matched tokens are held in
	/// locals instead of being added as they are read. At the end, a nested tree is built: an
	/// AlterTableOrIndexRebuild node over a partition node and a with-options node.
	/// </summary>
	public void rebuildTableOrIndex() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST rebuildTableOrIndex_AST = null;
		antlr.IToken  with181_ = null;
		antlr.collections.AST with181_AST = null;
		antlr.IToken  lpar_withOptions_ = null;
		antlr.collections.AST lpar_withOptions_AST = null;
		antlr.collections.AST withOptions_AST_in = null;
		antlr.IToken  rpar_withOptions_ = null;
		antlr.collections.AST rpar_withOptions_AST = null;
		antlr.IToken  partition_ = null;
		antlr.collections.AST partition_AST = null;
		antlr.collections.AST partition_AST_in = null;
		antlr.IToken  all_ = null;
		antlr.collections.AST all_AST = null;
		antlr.IToken  with183_ = null;
		antlr.collections.AST with183_AST = null;
		antlr.IToken  lpar_partition_ = null;
		antlr.collections.AST lpar_partition_AST = null;
		antlr.collections.AST partitionRebuildWithOptions_AST = null;
		antlr.IToken  rpar_partition_ = null;
		antlr.collections.AST rpar_partition_AST = null;
		antlr.IToken  rebuild_ = null;
		antlr.collections.AST rebuild_AST = null;
		
		// The REBUILD token is kept so it can be merged into the root node's type through
		// NodeByCombiningTokens.
		rebuild_ = LT(1);
		rebuild_AST = astFactory.create(rebuild_);
		match(REBUILD);
		{
			if ((LA(1) == WITH) && (LA(2) == LPAREN) && (LA(1) == WITH))
			{
				with181_ = LT(1);
				with181_AST = astFactory.create(with181_);
				match(WITH);
				lpar_withOptions_ = LT(1);
				lpar_withOptions_AST = astFactory.create(lpar_withOptions_);
				match(LPAREN);
				// The option list tree is saved in withOptions_AST_in for the final tree build
				// instead of being added to currentAST.
				generalOptionList();
				if (0 == inputState.guessing)
				{
					withOptions_AST_in = returnAST;
				}
				rpar_withOptions_ = LT(1);
				rpar_withOptions_AST = astFactory.create(rpar_withOptions_);
				match(RPAREN);
			}
			else if ((LA(1) == PARTITION) && (LA(2) == EQUALS))
			{
				// The value after PARTITION = is either an expression starting with a token in
				// tokenSet_40_ or the ALL keyword. Outside guessing, exactly one of
				// partition_AST_in and all_AST is set.
				partition_ = LT(1);
				partition_AST = astFactory.create(partition_);
				match(PARTITION);
				astFactory.create(LT(1));
				match(EQUALS);
				{
					if ((tokenSet_40_.member(LA(1))))
					{
						expression();
						if (0 == inputState.guessing)
						{
							partition_AST_in = returnAST;
						}
					}
					else if ((LA(1) == ALL))
					{
						all_ = LT(1);
						all_AST = astFactory.create(all_);
						match(ALL);
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
				{
					// The partition-level option block is optional, and its tree is kept
					// separately from the bare WITH block's tree.
					if ((LA(1) == WITH) && (LA(2) == LPAREN))
					{
						with183_ = LT(1);
						with183_AST = astFactory.create(with183_);
						match(WITH);
						lpar_partition_ = LT(1);
						lpar_partition_AST = astFactory.create(lpar_partition_);
						match(LPAREN);
						generalOptionList();
						if (0 == inputState.guessing)
						{
							partitionRebuildWithOptions_AST = returnAST;
						}
						rpar_partition_ = LT(1);
						rpar_partition_AST = astFactory.create(rpar_partition_);
						match(RPAREN);
					}
					else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
					{
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
			}
			else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
			{
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
		}
		// The nested tree is built only outside speculative matching. While guessing,
		// rebuildTableOrIndex_AST stays null, so null is returned.
		if (0 == inputState.guessing)
		{
			rebuildTableOrIndex_AST = (AST) currentAST.root;
			
					Syntax.Element res = null;
					Syntax.Element withOptionsAST = null;
					if (with181_AST != null)
					{
							// The bare WITH form needs generalOptionList to have produced a tree.
							// The with-options node takes the combined WITH token and the list's
							// first child, and TreeEnd is copied from the ")" node so the node's
							// span reaches the closing parenthesis.
							var firstWithClause = withOptions_AST_in.getFirstChild();
							withOptionsAST = (Syntax.Element) astFactory.make(NodeByCombiningTokens(AlterTableOrIndexRebuildWithOptions, with181_AST), firstWithClause);
							withOptionsAST.TreeEnd = ((Syntax.Element)rpar_withOptions_AST).TreeEnd;
							// The bare WITH form also gets a partition node with an ALL child, so
							// it has the same shape as PARTITION = ALL.
							res = (Syntax.Element) astFactory.make(astFactory.create(AlterTableOrIndexRebuildPartition),
												  astFactory.create(ALL));
					}
					else if (partition_AST != null)
					{
							// With PARTITION but no WITH, an empty
							// AlterTableOrIndexRebuildWithOptions node is still made, so every
							// PARTITION form has a with-options node.
							if (with183_AST != null)
							{
									var firstPartitionWithClause = partitionRebuildWithOptions_AST.getFirstChild();
									withOptionsAST = (Syntax.Element) astFactory.make(NodeByCombiningTokens(AlterTableOrIndexRebuildWithOptions, with183_AST), firstPartitionWithClause);
									withOptionsAST.TreeEnd = ((Syntax.Element)rpar_partition_AST).TreeEnd;
							}
							else
							{
									withOptionsAST = (Syntax.Element) astFactory.create(AlterTableOrIndexRebuildWithOptions);
							}
							
							// Both the expression and the ALL node are passed to make; whichever
							// one is null contributes no child.
							res = (Syntax.Element) astFactory.make(NodeByCombiningTokens(AlterTableOrIndexRebuildPartition, partition_AST),
												  partition_AST_in,
												  all_AST);
					}
			
					// For a bare REBUILD, res and withOptionsAST are both null, so the root node
					// has no children.
					rebuildTableOrIndex_AST = astFactory.make(NodeByCombiningTokens(AlterTableOrIndexRebuild, rebuild_AST),
											res,
											withOptionsAST);
					
					// The pair is pointed at the new tree so that root and child match what is
					// returned. When the root has no children, the child cursor is the root
					// itself.
					currentAST.root = rebuildTableOrIndex_AST;
					if (rebuildTableOrIndex_AST != null && rebuildTableOrIndex_AST.getFirstChild() != null)
					{
						currentAST.child = rebuildTableOrIndex_AST.getFirstChild();
					}
					else
					{
						currentAST.child = rebuildTableOrIndex_AST;
					}
					currentAST.advanceChildToEnd();
			
		}
		returnAST = rebuildTableOrIndex_AST;
	}
	
	
	/// <summary>
	/// Parses RESUME WITH ( options ) into an AlterIndexResume node, named by merging in the RESUME
	/// token. Its children are WITH, "(", the option list and ")" in source order.
	/// </summary>
	public void resumeIndexRebuild() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST resumeIndexRebuild_AST = null;
		antlr.IToken  resume_ = null;
		antlr.collections.AST resume_AST = null;
		antlr.IToken  with_ = null;
		antlr.collections.AST with_AST = null;
		antlr.IToken  lpar_ = null;
		antlr.collections.AST lpar_AST = null;
		antlr.collections.AST generalOptionList_AST_in = null;
		antlr.IToken  rpar_ = null;
		antlr.collections.AST rpar_AST = null;
		
		resume_ = LT(1);
		resume_AST = astFactory.create(resume_);
		match(RESUME);
		if (!(LA(1) == WITH))
		{
			// WITH is mandatory; a missing WITH raises a SemanticException whose message is the
			// failed condition, before any match attempt.
			throw new antlr.SemanticException("LA(1)==WITH");
		}
		with_ = LT(1);
		with_AST = astFactory.create(with_);
		match(WITH);
		lpar_ = LT(1);
		lpar_AST = astFactory.create(lpar_);
		match(LPAREN);
		generalOptionList();
		if (0 == inputState.guessing)
		{
			generalOptionList_AST_in = returnAST;
		}
		rpar_ = LT(1);
		rpar_AST = astFactory.create(rpar_);
		match(RPAREN);
		if (0 == inputState.guessing)
		{
			resumeIndexRebuild_AST = (AST) currentAST.root;
			
			// All four tokens, including both parentheses, are kept as children. This differs from
			// rebuildTableOrIndex, which keeps only the option list's first child under a merged
			// node.
			resumeIndexRebuild_AST = astFactory.make( NodeByCombiningTokens((int)AlterIndexResume, resume_AST), with_AST, lpar_AST, generalOptionList_AST_in, rpar_AST);
						
			currentAST.root = resumeIndexRebuild_AST;
			if (resumeIndexRebuild_AST != null && resumeIndexRebuild_AST.getFirstChild() != null)
				currentAST.child = resumeIndexRebuild_AST.getFirstChild();
			else
				currentAST.child = resumeIndexRebuild_AST;
			currentAST.advanceChildToEnd();
		}
		returnAST = resumeIndexRebuild_AST;
	}
	
	
	/// <summary>
	/// Parses one or more alterIndexOption entries separated by commas. The commas are dropped, so
	/// the options follow one another directly.
	/// </summary>
	public void alterIndexOptionList() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST alterIndexOptionList_AST = null;
		
		alterIndexOption();
		if (0 == inputState.guessing)
		{
			astFactory.addASTChild(ref currentAST, returnAST);
		}
		{    // ( ... )*
			for (;;)
			{
				if ((LA(1) == COMMA))
				{
					match(COMMA);
					alterIndexOption();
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
		alterIndexOptionList_AST = (AST) currentAST.root;
		returnAST = alterIndexOptionList_AST;
	}
	
	/// <summary>
	/// Tries three option forms in order: DATA_COMPRESSION handled by dataCompressionOption, ONLINE
	/// = ON|OFF with an optional low-priority wait clause, and a general name = ON|OFF|integer
	/// form. Each form requires EQUALS as the second token.
	/// </summary>
	public void alterIndexOption() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST alterIndexOption_AST = null;
		bool synPredMatched738 = false;
		if (((LA(1) == DATA_COMPRESSION) && (LA(2) == EQUALS)))
		{
			// Speculative check: save the token position, raise guessing so no trees are built,
			// try the match, then rewind so the real parse starts again at DATA_COMPRESSION. A
			// RecognitionException only clears the flag.
			int _m738 = mark();
			synPredMatched738 = true;
			inputState.guessing++;
			try
			{
				{
					match(DATA_COMPRESSION);
				}
			}
			catch (antlr.RecognitionException)
			{
				synPredMatched738 = false;
			}
			rewind(_m738);
			// guessing is a counter, so nested speculative parses stay in guessing mode until the
			// outermost one decrements it to zero.
			inputState.guessing--;
		}
		if (synPredMatched738)
		{
			dataCompressionOption();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			alterIndexOption_AST = (AST) currentAST.root;
		}
		else
		{
			bool synPredMatched743 = false;
			// The same mark/try/rewind check, this time for ONLINE.
			if (((LA(1) == ONLINE) && (LA(2) == EQUALS)))
			{
				int _m743 = mark();
				synPredMatched743 = true;
				inputState.guessing++;
				try
				{
					{
						match(ONLINE);
					}
				}
				catch (antlr.RecognitionException)
				{
					synPredMatched743 = false;
				}
				rewind(_m743);
				inputState.guessing--;
			}
			if (synPredMatched743)
			{
				antlr.collections.AST tmp815_AST = null;
				tmp815_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp815_AST);
				match(ONLINE);
				match(EQUALS);
				switch (LA(1))
				{
				case ON:
				{
					antlr.collections.AST tmp816_AST = null;
					tmp816_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp816_AST);
					match(ON);
					// After ON, the next token decides the form: the two token types listed by
					// number end the option with nothing more, and LPAREN starts the "(
					// WAIT_AT_LOW_PRIORITY ( list ) )" form. Any other token fails.
					switch (LA(1))
					{
					case 761:
					case 768:
					{
						break;
					}
					case LPAREN:
					{
						antlr.collections.AST tmp817_AST = null;
						tmp817_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp817_AST);
						// Every parenthesis in the wait clause is kept as its own node, both the
						// two opening and the two closing ones.
						match(LPAREN);
						antlr.collections.AST tmp818_AST = null;
						tmp818_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp818_AST);
						match(WAIT_AT_LOW_PRIORITY);
						antlr.collections.AST tmp819_AST = null;
						tmp819_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp819_AST);
						match(LPAREN);
						lowPriorityLockWaitOptionList();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						antlr.collections.AST tmp820_AST = null;
						tmp820_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp820_AST);
						match(RPAREN);
						antlr.collections.AST tmp821_AST = null;
						tmp821_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp821_AST);
						match(RPAREN);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
					break;
				}
				case OFF:
				{
					antlr.collections.AST tmp822_AST = null;
					tmp822_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp822_AST);
					match(OFF);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				alterIndexOption_AST = (AST) currentAST.root;
			}
			else if ((tokenSet_76_.member(LA(1))) && (LA(2) == EQUALS))
			{
				{
					// General form: the option name is accepted if keyword() covers it
					// (tokenSet_2_), or if it is FILLFACTOR. For example, "FILLFACTOR = 80" yields
					// the nodes FILLFACTOR and 80.
					if ((tokenSet_2_.member(LA(1))))
					{
						keyword();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1) == FILLFACTOR))
					{
						antlr.collections.AST tmp823_AST = null;
						tmp823_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp823_AST);
						match(FILLFACTOR);
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
				match(EQUALS);
				// Values are limited to ON, OFF or an integer token; the option name is not
				// matched against its value here.
				switch (LA(1))
				{
				case ON:
				{
					antlr.collections.AST tmp824_AST = null;
					tmp824_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp824_AST);
					match(ON);
					break;
				}
				case OFF:
				{
					antlr.collections.AST tmp825_AST = null;
					tmp825_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp825_AST);
					match(OFF);
					break;
				}
				case Integer:
				{
					antlr.collections.AST tmp826_AST = null;
					tmp826_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp826_AST);
					match(Integer);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				alterIndexOption_AST = (AST) currentAST.root;
			}
			else
			{
				// Reached when the option name is not in tokenSet_76_ or is not followed by
				// EQUALS.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
		}
		returnAST = alterIndexOption_AST;
	}
	
	/// <summary>
	/// Parses one CPU/NUMA entry, either a single integer or "a TO b", chosen by the second token.
	/// For example, "4, ..." yields the single node 4, while "4 TO 7" yields the nodes 4, TO and 7.
	/// </summary>
	public void cpuOrNumaNodeRangeSpec() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST cpuOrNumaNodeRangeSpec_AST = null;
		
		// The single-integer branch is taken when the token after the integer is in tokenSet_63_.
		// The values are kept as tokens; their order and size are not checked in this method.
		if ((LA(1) == Integer) && (tokenSet_63_.member(LA(2))))
		{
			antlr.collections.AST tmp827_AST = null;
			tmp827_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp827_AST);
			match(Integer);
		}
		else if ((LA(1) == Integer) && (LA(2) == TO))
		{
			antlr.collections.AST tmp828_AST = null;
			tmp828_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp828_AST);
			match(Integer);
			antlr.collections.AST tmp829_AST = null;
			tmp829_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp829_AST);
			match(TO);
			antlr.collections.AST tmp830_AST = null;
			tmp830_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp830_AST);
			match(Integer);
		}
		else
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		
		cpuOrNumaNodeRangeSpec_AST = (AST) currentAST.root;
		returnAST = cpuOrNumaNodeRangeSpec_AST;
	}
	
	/// <summary>
	/// Parses a single DIAGNOSTICS LOG setting: ON, OFF, PATH = DEFAULT|string, MAX_SIZE = integer
	/// MB|DEFAULT, or MAX_FILES = integer|DEFAULT. Each case sets the result root inside its own
	/// branch.
	/// </summary>
	public void diagnosticsLogOption() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST diagnosticsLogOption_AST = null;
		
		switch (LA(1))
		{
		case ON:
		{
			antlr.collections.AST tmp831_AST = null;
			tmp831_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp831_AST);
			match(ON);
			diagnosticsLogOption_AST = (AST) currentAST.root;
			break;
		}
		case OFF:
		{
			antlr.collections.AST tmp832_AST = null;
			tmp832_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp832_AST);
			match(OFF);
			diagnosticsLogOption_AST = (AST) currentAST.root;
			break;
		}
		case PATH:
		{
			antlr.collections.AST tmp833_AST = null;
			tmp833_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp833_AST);
			match(PATH);
			match(EQUALS);
			switch (LA(1))
			{
			case DEFAULT:
			{
				antlr.collections.AST tmp834_AST = null;
				tmp834_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp834_AST);
				match(DEFAULT);
				break;
			}
			default:
				if (((LA(1) >= ASCIIStringLiteral && LA(1) <= UnicodeStringLiteral)))
				{
					stringLiteral();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			// The inner break ends the default branch of the PATH value switch; the statements
			// after it still run for the PATH case.
			break; }
			diagnosticsLogOption_AST = (AST) currentAST.root;
			break;
		}
		case MAX_SIZE:
		{
			antlr.collections.AST tmp835_AST = null;
			tmp835_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp835_AST);
			match(MAX_SIZE);
			match(EQUALS);
			switch (LA(1))
			{
			// MAX_SIZE accepts only MB as its unit, unlike sizeSpec, which also allows KB and GB.
			// For example, "MAX_SIZE = 100 MB" yields MAX_SIZE, 100 and MB.
			case Integer:
			{
				antlr.collections.AST tmp836_AST = null;
				tmp836_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp836_AST);
				match(Integer);
				antlr.collections.AST tmp837_AST = null;
				tmp837_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp837_AST);
				match(MB);
				break;
			}
			case DEFAULT:
			{
				antlr.collections.AST tmp838_AST = null;
				tmp838_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp838_AST);
				match(DEFAULT);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			diagnosticsLogOption_AST = (AST) currentAST.root;
			break;
		}
		case MAX_FILES:
		{
			antlr.collections.AST tmp839_AST = null;
			tmp839_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp839_AST);
			match(MAX_FILES);
			match(EQUALS);
			switch (LA(1))
			{
			// MAX_FILES takes a bare integer with no unit.
			case Integer:
			{
				antlr.collections.AST tmp840_AST = null;
				tmp840_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp840_AST);
				match(Integer);
				break;
			}
			case DEFAULT:
			{
				antlr.collections.AST tmp841_AST = null;
				tmp841_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp841_AST);
				match(DEFAULT);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			diagnosticsLogOption_AST = (AST) currentAST.root;
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		returnAST = diagnosticsLogOption_AST;
	}
	
	/// <summary>
	/// Parses an integer followed by a required unit of KB, MB or GB. For example, "10 GB" yields
	/// the nodes 10 and GB, while a bare "10" fails at the unit switch.
	/// </summary>
	public void sizeSpec() //throws RecognitionException, TokenStreamException
	{
		
		returnAST = null;
		antlr.ASTPair currentAST = new antlr.ASTPair();
		antlr.collections.AST sizeSpec_AST = null;
		antlr.collections.AST tmp842_AST = null;
		tmp842_AST = astFactory.create(LT(1));
		astFactory.addASTChild(ref currentAST, tmp842_AST);
		match(Integer);
		switch (LA(1))
		{
		case KB:
		{
			antlr.collections.AST tmp843_AST = null;
			tmp843_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp843_AST);
			match(KB);
			break;
		}
		case MB:
		{
			antlr.collections.AST tmp844_AST = null;
			tmp844_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp844_AST);
			match(MB);
			break;
		}
		case GB:
		{
			antlr.collections.AST tmp845_AST = null;
			tmp845_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp845_AST);
			match(GB);
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		sizeSpec_AST = (AST) currentAST.root;
		returnAST = sizeSpec_AST;
	}
}
}
