using System;
using antlr;
using TokenBuffer = antlr.TokenBuffer;
using TokenStreamException = antlr.TokenStreamException;
using TokenStreamIOException = antlr.TokenStreamIOException;
using ANTLRException = antlr.ANTLRException;
using LLkParser = antlr.LLkParser;
using Token = antlr.Token;
using TokenStream = antlr.TokenStream;
using RecognitionException = antlr.RecognitionException;
using NoViableAltException = antlr.NoViableAltException;
using MismatchedTokenException = antlr.MismatchedTokenException;
using SemanticException = antlr.SemanticException;
using ParserSharedInputState = antlr.ParserSharedInputState;
using BitSet = antlr.collections.impl.BitSet;
using AST = antlr.collections.AST;
using ASTPair = antlr.ASTPair;
using ASTFactory = antlr.ASTFactory;
using ASTArray = antlr.collections.impl.ASTArray;

namespace ZalriLio.DalbeBex.ASTParser {

	using ZalriLio.DalbeBex.Logging;

	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
        /// <summary>
        /// Parses DUMP followed by DATABASE and a name, a LOG/TRAN/TRANSACTION form, or a
        /// CERTIFICATE, MASTER or SERVICE form handed to the backup helpers. There is no
        /// makeASTRoot call, so addASTChild makes the DUMP node the head of one flat sibling list.
        /// Each later node, and each list a sub-rule returns, is spliced onto the end of that list
        /// in token order.
        /// </summary>
        public void dumpStatement()
		{
			returnAST = null;
			ASTPair backupStatement_AST_in = default(ASTPair);
			AST backupStatement_AST = null;
			AST tmp553_AST = null;
			tmp553_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref backupStatement_AST_in, tmp553_AST);
			match(DUMP);
			// One token of lookahead picks the form. The CERTIFICATE, MASTER and SERVICE branches
			// don't match their keyword here, so the helper they call starts on that keyword.
			switch ( LA(1) )
			{
			case DATABASE:
				{
					AST tmp554_AST = null;
					tmp554_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref backupStatement_AST_in, tmp554_AST);
					match(DATABASE);
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
					}
					break;
				}
			case LOG:
			case TRAN:
			case TRANSACTION:
				{
					// Each of the three spellings gets its own node, so a consumer can tell LOG,
					// TRAN and TRANSACTION apart by that node's token type.
					switch ( LA(1) )
					{
					case LOG:
						{
							AST tmp555_AST = null;
							tmp555_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref backupStatement_AST_in, tmp555_AST);
							match(LOG);
							break;
						}
					case TRAN:
						{
							AST tmp556_AST = null;
							tmp556_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref backupStatement_AST_in, tmp556_AST);
							match(TRAN);
							break;
						}
					case TRANSACTION:
						{
							AST tmp557_AST = null;
							tmp557_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref backupStatement_AST_in, tmp557_AST);
							match(TRANSACTION);
							break;
						}
					default:
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
					 }
					// The log name is either parsed by identifier, when LA(1) is in tokenSet_2_,
					// or taken as a single Variable node. Anything else rejects the statement.
					if ((tokenSet_2_.member(LA(1)))) {
						identifier();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
						}
					}
					else if ((LA(1) == Variable)) {
						AST tmp559_AST = null;
						tmp559_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref backupStatement_AST_in, tmp559_AST);
						match(Variable);
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					// An optional target follows the name: a second Variable, TO plus an
					// identifier, or nothing when LA(1) is in tokenSet_63_. For DUMP TRAN db TO
					// dev, the TO node and the dev nodes come after the db nodes.
					switch ( LA(1) )
					{
					case Variable:
						{
							AST tmp561_AST = null;
							tmp561_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref backupStatement_AST_in, tmp561_AST);
							match(Variable);
							break;
						}
					case TO:
						{
							AST tmp562_AST = null;
							tmp562_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref backupStatement_AST_in, tmp562_AST);
							match(TO);
							identifier();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
							}
							break;
						}
					default:
						if ((tokenSet_63_.member(LA(1)))) {
						}
						else {
							throw new NoViableAltException(LT(1), getFilename());
						}
						break;
					}
					
					// WITH is taken only when the token after it is in tokenSet_2_. EQUALS is
					// matched without a node, so DUMP LOG db WITH opt = 1 yields LOG, db, WITH,
					// the keyword's nodes and the constant's nodes, with no EQUALS node between
					// them.
					if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2)))) {
						AST tmp563_AST = null;
						tmp563_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref backupStatement_AST_in, tmp563_AST);
						match(WITH);
						keyword();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
						}
						{
							if ((LA(1) == EQUALS)) {
								match(EQUALS);
								constant();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
								}
							}
							else if ((tokenSet_63_.member(LA(1)))) {
							}
							else {
								throw new NoViableAltException(LT(1), getFilename());
							}
						}
						
					}
					else if ((tokenSet_63_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					{ // ( ... )*
						// Trailing comma-separated identifiers are read after the WITH part. Each
						// turn adds the COMMA node and then the identifier, so ", a, b" adds four
						// entries. The loop stops at the first token that isn't COMMA.
						for (;;)
						{
							if ((LA(1) == COMMA))
							{
								AST tmp565_AST = null;
								tmp565_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref backupStatement_AST_in, tmp565_AST);
								match(COMMA);
								identifier();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
								}
							}
							else
							{
								goto _loop42_breakloop;
							}
							
						}
_loop42_breakloop:						;
					}    // ( ... )*
					break;
				}
			// CERTIFICATE, MASTER and SERVICE go to the same helpers that backupStatement uses, so
			// DUMP and BACKUP accept the same syntax for these forms.
			case CERTIFICATE:
				{
					backupCertificateStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
					}
					break;
				}
			case MASTER:
				{
					backupMasterKeyStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
					}
					break;
				}
			case SERVICE:
				{
					backupServiceMasterKeyStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
					}
					break;
				}
			default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
			 }
			// The DUMP node was added first and match succeeded, so root is that node and the rest
			// of the statement follows it as siblings.
			backupStatement_AST = backupStatement_AST_in.root;
			returnAST = backupStatement_AST;
		}
		
		/// <summary>
		/// Parses LOAD followed by one of three forms, tested in order: DATABASE plus a name, a
		/// LOG/TRAN/TRANSACTION keyword plus a name, or a lone keyword. Only the last two forms
		/// look two tokens ahead.
		/// </summary>
		public void loadStatement()
		{
			returnAST = null;
			ASTPair loadStatement_AST_in = default(ASTPair);
			AST loadStatement_AST = null;
			AST tmp570_AST = null;
			tmp570_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref loadStatement_AST_in, tmp570_AST);
			match(LOAD);
			if ((LA(1) == DATABASE)) {
				AST tmp571_AST = null;
				tmp571_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref loadStatement_AST_in, tmp571_AST);
				match(DATABASE);
				identifier();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref loadStatement_AST_in, returnAST);
				}
			}
			else if ((LA(1) >= LOG && LA(1) <= TRANSACTION) && (tokenSet_2_.member(LA(2)))) {
				switch ( LA(1) )
				{
				case LOG:
					{
						AST tmp572_AST = null;
						tmp572_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref loadStatement_AST_in, tmp572_AST);
						match(LOG);
						break;
					}
				case TRAN:
					{
						AST tmp573_AST = null;
						tmp573_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref loadStatement_AST_in, tmp573_AST);
						match(TRAN);
						break;
					}
				case TRANSACTION:
					{
						AST tmp574_AST = null;
						tmp574_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref loadStatement_AST_in, tmp574_AST);
						match(TRANSACTION);
						break;
					}
				default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
				 }
				identifier();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref loadStatement_AST_in, returnAST);
				}
			}
			else if ((tokenSet_2_.member(LA(1))) && (tokenSet_10_.member(LA(2)))) {
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref loadStatement_AST_in, returnAST);
				}
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			loadStatement_AST = loadStatement_AST_in.root;
			returnAST = loadStatement_AST;
		}
		
		/// <summary>
		/// Parses BACKUP and hands the rest to a helper chosen by LA(1). No branch matches its own
		/// keyword, so backupDatabase, backupLog and the certificate and key helpers each start on
		/// the DATABASE, LOG/TRAN/TRANSACTION, CERTIFICATE, MASTER or SERVICE token. The helper's
		/// list follows the BACKUP node as siblings.
		/// </summary>
		public void backupStatement()
		{
			returnAST = null;
			ASTPair backupStatement_AST_in = default(ASTPair);
			AST backupStatement_AST = null;
			AST tmp576_AST = null;
			tmp576_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref backupStatement_AST_in, tmp576_AST);
			match(BACKUP);
			switch ( LA(1) )
			{
			case DATABASE:
				{
					backupDatabase();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
					}
					break;
				}
			case LOG:
			case TRAN:
			case TRANSACTION:
				{
					backupLog();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
					}
					break;
				}
			case CERTIFICATE:
				{
					backupCertificateStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
					}
					break;
				}
			case MASTER:
				{
					backupMasterKeyStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
					}
					break;
				}
			case SERVICE:
				{
					backupServiceMasterKeyStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref backupStatement_AST_in, returnAST);
					}
					break;
				}
			default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
			 }
			backupStatement_AST = backupStatement_AST_in.root;
			returnAST = backupStatement_AST;
		}
		
		/// <summary>
		/// Parses RESTORE in three shapes: a database or log restore opened by DATABASE, LOG, TRAN,
		/// TRANSACTION or an Identifier; RESTORE MASTER KEY; and RESTORE SERVICE MASTER KEY. The
		/// first shape runs a fixed sequence of optional parts: name, file list, FROM device list
		/// and WITH option list. Each part ends with a lookahead check that throws when the next
		/// tokens fit neither the part nor what may follow it.
		/// </summary>
		public void restoreStatement()
		{
			returnAST = null;
			ASTPair restoreStatement_AST_in = default(ASTPair);
			AST restoreStatement_AST = null;
			AST tmp577_AST = null;
			tmp577_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref restoreStatement_AST_in, tmp577_AST);
			match(RESTORE);
			switch ( LA(1) )
			{
			case DATABASE:
			case LOG:
			case TRAN:
			case TRANSACTION:
			case Identifier:
				{
					switch ( LA(1) )
					{
					case DATABASE:
						{
							AST tmp578_AST = null;
							tmp578_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref restoreStatement_AST_in, tmp578_AST);
							match(DATABASE);
							break;
						}
					case LOG:
						{
							AST tmp579_AST = null;
							tmp579_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref restoreStatement_AST_in, tmp579_AST);
							match(LOG);
							break;
						}
					case TRAN:
						{
							AST tmp580_AST = null;
							tmp580_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref restoreStatement_AST_in, tmp580_AST);
							match(TRAN);
							break;
						}
					case TRANSACTION:
						{
							AST tmp581_AST = null;
							tmp581_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref restoreStatement_AST_in, tmp581_AST);
							match(TRANSACTION);
							break;
						}
					// An Identifier in place of DATABASE or LOG goes to keywordLimited, and that
					// rule's nodes fill this slot in the list instead of a fixed keyword node.
					default:
						if ((LA(1) == Identifier)) {
							keywordLimited();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
							}
						}
						else {
							throw new NoViableAltException(LT(1), getFilename());
						}
						break;
					}
					// The name is optional. It is an identifier when LA(1) is in tokenSet_2_ and
					// LA(2) is in tokenSet_131_, or a Variable node. It is skipped when the two
					// tokens fit tokenSet_131_ and tokenSet_132_, which lets the later clauses
					// follow the opening keyword directly.
					if ((tokenSet_2_.member(LA(1))) && (tokenSet_131_.member(LA(2)))) {
						identifier();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
						}
					}
					else if ((LA(1) == Variable)) {
						AST tmp582_AST = null;
						tmp582_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref restoreStatement_AST_in, tmp582_AST);
						match(Variable);
					}
					else if ((tokenSet_131_.member(LA(1))) && (tokenSet_132_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					// File or filegroup items are read only when the token-set lookahead passes
					// and LA(1) is FILE, PAGE or FILEGROUP, or an Identifier whose text lowercases
					// to read_write_filegroups. READ_WRITE_FILEGROUPS and Read_Write_FileGroups
					// both qualify. Without a file list, LA(1) and LA(2) must fit tokenSet_64_ and
					// tokenSet_135_.
					if (((tokenSet_133_.member(LA(1))) && (tokenSet_134_.member(LA(2))))&&((LA(1)==FILE||LA(1)==PAGE||LA(1) == FILEGROUP || (LA(1)==Identifier && LT(1).getText().ToLowerInvariant().Equals("read_write_filegroups"))))) {
						fileOrFileGroup();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
						}
						{ // ( ... )*
							// Each COMMA node is followed by another fileOrFileGroup result, so
							// two items separated by one comma add three entries.
							for (;;)
							{
								if ((LA(1) == COMMA))
								{
									AST tmp583_AST = null;
									tmp583_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref restoreStatement_AST_in, tmp583_AST);
									match(COMMA);
									fileOrFileGroup();
									if (0 == inputState.guessing)
									{
										astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
									}
								}
								else
								{
									goto _loop53_breakloop;
								}
								
							}
_loop53_breakloop:							;
						}    // ( ... )*
					}
					else if ((tokenSet_64_.member(LA(1))) && (tokenSet_135_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					// FROM starts the device list, and each device goes through backupDevice with
					// COMMA nodes kept between devices. Without FROM, LA(1) must be in
					// tokenSet_10_ or the statement is rejected.
					if ((LA(1) == FROM)) {
						AST tmp584_AST = null;
						tmp584_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref restoreStatement_AST_in, tmp584_AST);
						match(FROM);
						backupDevice();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
						}
						{ // ( ... )*
							for (;;)
							{
								if ((LA(1) == COMMA))
								{
									AST tmp585_AST = null;
									tmp585_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref restoreStatement_AST_in, tmp585_AST);
									match(COMMA);
									backupDevice();
									if (0 == inputState.guessing)
									{
										astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
									}
								}
								else
								{
									goto _loop56_breakloop;
								}
								
							}
_loop56_breakloop:							;
						}    // ( ... )*
					}
					else if ((tokenSet_10_.member(LA(1)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					// WITH options are taken only when LA(2) is in tokenSet_136_. Each option goes
					// through restoreOption, with COMMA nodes kept between options.
					if ((LA(1) == WITH) && (tokenSet_136_.member(LA(2)))) {
						AST tmp586_AST = null;
						tmp586_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref restoreStatement_AST_in, tmp586_AST);
						match(WITH);
						restoreOption();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
						}
						{ // ( ... )*
							for (;;)
							{
								if ((LA(1) == COMMA))
								{
									AST tmp587_AST = null;
									tmp587_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref restoreStatement_AST_in, tmp587_AST);
									match(COMMA);
									restoreOption();
									if (0 == inputState.guessing)
									{
										astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
									}
								}
								else
								{
									goto _loop59_breakloop;
								}
								
							}
_loop59_breakloop:							;
						}    // ( ... )*
					}
					else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					break;
				}
			// Unlike the first shape, MASTER and KEY are matched here and kept as nodes before
			// restoreMasterKey runs, so that helper starts after KEY.
			case MASTER:
				{
					AST tmp588_AST = null;
					tmp588_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref restoreStatement_AST_in, tmp588_AST);
					match(MASTER);
					AST tmp589_AST = null;
					tmp589_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref restoreStatement_AST_in, tmp589_AST);
					match(KEY);
					restoreMasterKey();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
					}
					break;
				}
			// SERVICE, MASTER and KEY are all kept as nodes before restoreServiceMasterKey parses
			// the rest.
			case SERVICE:
				{
					AST tmp590_AST = null;
					tmp590_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref restoreStatement_AST_in, tmp590_AST);
					match(SERVICE);
					AST tmp591_AST = null;
					tmp591_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref restoreStatement_AST_in, tmp591_AST);
					match(MASTER);
					AST tmp592_AST = null;
					tmp592_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref restoreStatement_AST_in, tmp592_AST);
					match(KEY);
					restoreServiceMasterKey();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref restoreStatement_AST_in, returnAST);
					}
					break;
				}
			default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
			 }
			restoreStatement_AST = restoreStatement_AST_in.root;
			returnAST = restoreStatement_AST;
		}
		
		/// <summary>
		/// Parses KILL in two shapes picked by two-token lookahead. The first is KILL with a target
		/// and an optional WITH keyword, taken when LA(2) is in tokenSet_137_. The second is KILL
		/// QUERY NOTIFICATION, used only when that first test fails and LA(2) is QUERY.
		/// </summary>
		public void killStatement()
		{
			returnAST = null;
			ASTPair killStatement_AST_in = default(ASTPair);
			AST killStatement_AST = null;
			AST tmp593_AST = null;
			AST tmp596_AST = null;
			AST tmp598_AST = null;
			AST tmp601_AST = null;
			AST tmp602_AST = null;
			if ((LA(1) == KILL) && (tokenSet_137_.member(LA(2)))) {
				tmp593_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref killStatement_AST_in, tmp593_AST);
				match(KILL);
				// The target is an integer, a string literal of either kind, or a Variable. KILL
				// 53 sends the Integer through integerOrNegative, and KILL -1 starts with MINUS,
				// which goes to the same rule.
				switch ( LA(1) )
				{
				case Integer:
				case MINUS:
					{
						integerOrNegative();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref killStatement_AST_in, returnAST);
						}
						break;
					}
				case ASCIIStringLiteral:
				case UnicodeStringLiteral:
					{
						stringLiteral();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref killStatement_AST_in, returnAST);
						}
						break;
					}
				case Variable:
					{
						AST tmp594_AST = null;
						tmp594_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref killStatement_AST_in, tmp594_AST);
						match(Variable);
						break;
					}
				default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
				 }
				// WITH and its keyword are optional. When they are absent, LA(1) and LA(2) must
				// fit tokenSet_10_ and tokenSet_12_, or NoViableAltException is thrown.
				if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2)))) {
					tmp596_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref killStatement_AST_in, tmp596_AST);
					match(WITH);
					keyword();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref killStatement_AST_in, returnAST);
					}
				}
				else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
				
				killStatement_AST = killStatement_AST_in.root;
			}
			else if ((LA(1) == KILL) && (LA(2) == QUERY)) {
				tmp598_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref killStatement_AST_in, tmp598_AST);
				match(KILL);
				AST tmp599_AST = null;
				tmp599_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref killStatement_AST_in, tmp599_AST);
				match(QUERY);
				AST tmp600_AST = null;
				tmp600_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref killStatement_AST_in, tmp600_AST);
				match(NOTIFICATION);
				keywordLimited();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref killStatement_AST_in, returnAST);
				}
				switch ( LA(1) )
				{
				case ALL:
					{
						tmp601_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref killStatement_AST_in, tmp601_AST);
						match(ALL);
						break;
					}
				case Integer:
				case MINUS:
					{
						integerOrNegative();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref killStatement_AST_in, returnAST);
						}
						break;
					}
				case ASCIIStringLiteral:
				case UnicodeStringLiteral:
					{
						stringLiteral();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref killStatement_AST_in, returnAST);
						}
						break;
					}
				case Variable:
					{
						tmp602_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref killStatement_AST_in, tmp602_AST);
						match(Variable);
						break;
					}
				default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
				 }
				killStatement_AST = killStatement_AST_in.root;
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			// killStatement_AST is set inside each branch, and the only other path throws, so the
			// result here is the list headed by the KILL node.
			returnAST = killStatement_AST;
		}
		
		/// <summary>
		/// Parses ADD, an optional COUNTER, SIGNATURE TO an object name, then BY and one or more
		/// comma-separated addSignatureHelper items. Every keyword and comma is kept as a node.
		/// </summary>
		public void addSignatureStatement()
		{
			returnAST = null;
			ASTPair addSignatureStatement_AST_in = default(ASTPair);
			AST addSignatureStatement_AST = null;
			AST tmp603_AST = null;
			tmp603_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref addSignatureStatement_AST_in, tmp603_AST);
			match(ADD);
			{
				// When LA(1) is SIGNATURE this block consumes nothing. COUNTER, when present, adds
				// its node, and the match below then checks that SIGNATURE follows.
				switch (LA(1))
				{
					case COUNTER:
						{
							AST tmp604_AST = null;
							tmp604_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref addSignatureStatement_AST_in, tmp604_AST);
							match(COUNTER);
							break;
						}
					case SIGNATURE:
						{
							break;
						}
					default:
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
				}
			}
			AST tmp605_AST = null;
			tmp605_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref addSignatureStatement_AST_in, tmp605_AST);
			match(SIGNATURE);
			AST tmp606_AST = null;
			tmp606_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref addSignatureStatement_AST_in, tmp606_AST);
			match(TO);
			objectName();
			if (0 == this.inputState.guessing)
			{
				astFactory.addASTChild(ref addSignatureStatement_AST_in, returnAST);
			}
			AST tmp607_AST = null;
			tmp607_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref addSignatureStatement_AST_in, tmp607_AST);
			match(BY);
			// At least one item is required after BY. The loop adds a COMMA node and another item
			// for each further comma, so two items give BY, item, COMMA, item.
			addSignatureHelper();
			if (0 == this.inputState.guessing)
			{
				astFactory.addASTChild(ref addSignatureStatement_AST_in, returnAST);
			}
			{
				for (; ; )
				{
					if ((LA(1) == COMMA))
					{
						AST tmp608_AST = null;
						tmp608_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref addSignatureStatement_AST_in, tmp608_AST);
						match(COMMA);
						addSignatureHelper();
						if (0 == this.inputState.guessing)
						{
							astFactory.addASTChild(ref addSignatureStatement_AST_in, returnAST);
						}
					}
					else
					{
						goto _loop78_breakloop;
					}
				}
			_loop78_breakloop:;
			}    // ( ... )*
			addSignatureStatement_AST = addSignatureStatement_AST_in.root;
			returnAST = addSignatureStatement_AST;
		}

		/// <summary>
		/// Parses ADD SENSITIVITY CLASSIFICATION TO columns WITH ( options ). Unlike the
		/// ASTPair-chaining rules, it matches tokens into local nodes, stores the sub-rule results
		/// in locals, and assembles the tree in one step at the end.
		/// </summary>
		public void addSensitivityClassification()
		{
			returnAST = null;
			var astPair = new ASTPair();
			AST sensitivityClassificationAST = null;
			AST lParen = null;
			IToken lParenToken = null;
			AST commaSeparatedColumnsAST = null;
			AST optionsAST = null;
			IToken rParenToken = null;
			AST rParen = null;

			var addToken = astFactory.create(LT(1));
			match(ADD);
			var sensitivityToken = astFactory.create(LT(1));
			match(SENSITIVITY);
			var classificationToken = astFactory.create(LT(1));
			match(CLASSIFICATION);
			var toToken = astFactory.create(LT(1));
			match(TO);
			// commaSeparatedColumns leaves its tree in returnAST. That value is saved at once
			// because addSensitivityClassificationOptions overwrites it.
			commaSeparatedColumns();
			if (0 == this.inputState.guessing)
			{
				commaSeparatedColumnsAST = returnAST;
			}
			var withToken = astFactory.create(LT(1));
			match(WITH);
			lParenToken = LT(1);
			lParen = astFactory.create(lParenToken);
			match(LPAREN);
			addSensitivityClassificationOptions();
			if (0 == inputState.guessing)
			{
				optionsAST = returnAST;
			}
			rParenToken = LT(1);
			rParen = astFactory.create(rParenToken);
			match(RPAREN);
			// The tree is built only outside guessing. During prediction
			// sensitivityClassificationAST stays null, and the rule returns null after matching
			// all the tokens.
			if (0 == this.inputState.guessing)
			{
				sensitivityClassificationAST = astPair.root;
				// astFactory.make uses the first entry as root and skips null entries. ADD,
				// SENSITIVITY and CLASSIFICATION are merged by NodeByCombiningTokens into one
				// AddSensitivityClassification node, and LPAREN, the columns, the options and
				// RPAREN become its children in that order.
				sensitivityClassificationAST = astFactory.make(new AST[] { NodeByCombiningTokens(AddSensitivityClassification, new AST[] { addToken, sensitivityToken, classificationToken }), lParen, commaSeparatedColumnsAST, optionsAST, rParen });
				astPair.root = sensitivityClassificationAST;
				// The pair's child pointer moves to the last child of the new root, or to the root
				// itself when it has no children, so root and child agree with the tree that make
				// built.
				if (sensitivityClassificationAST != null && sensitivityClassificationAST.getFirstChild() != null)
					astPair.child = sensitivityClassificationAST.getFirstChild();
				else
					astPair.child = sensitivityClassificationAST;
				astPair.advanceChildToEnd();
			}
			returnAST = sensitivityClassificationAST;
		}

		/// <summary>
		/// Parses CHANGE_TRACKING_CONTEXT ( variable or hex literal ) followed by one SELECT,
		/// INSERT, UPDATE, DELETE or MERGE statement. The tree is assembled once at the end from
		/// locals.
		/// </summary>
		public void withChangeTrackingContextStatement()
		{
			returnAST = null;
			var astPair = new ASTPair();
			AST withChangeTrackingContextAST = null;

			var changeTrackingContext = LT(1);
			AST changeTrackingContextAST = astFactory.create(changeTrackingContext);
			match(CHANGE_TRACKING_CONTEXT);
			// The parentheses around the context value are matched but get no nodes.
			match(LPAREN);
			AST variableOrHexLiteralAST = null;
			switch (LA(1))
			{
				case Variable:
					{
						var variable = LT(1);
						variableOrHexLiteralAST = astFactory.create(variable);
						match(Variable);
						break;
					}
				case HexLiteral:
					{
						// A hex literal is matched and its node is stored in
						// variableOrHexLiteralAST, so the context subtree holds the keyword
						// and the literal.
						variableOrHexLiteralAST = astFactory.create(LT(1));
						match(HexLiteral);
						break;
					}
				default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
			}
			match(RPAREN);
			AST selectOrInsertOrUpdateOrDeleteOrMergeAST = null;
			// SELECT and LPAREN both route to selectStatement, so a parenthesised query is
			// accepted after the context clause. Each statement rule's tree is saved from
			// returnAST immediately.
			switch (LA(1))
			{
				case SELECT:
				case LPAREN:
					{
						selectStatement();
						if (0 == this.inputState.guessing)
						{
							selectOrInsertOrUpdateOrDeleteOrMergeAST = returnAST;
						}
						break;
					}
				case INSERT:
					{
						insertStatement();
						if (0 == this.inputState.guessing)
						{
							selectOrInsertOrUpdateOrDeleteOrMergeAST = returnAST;
						}
						break;
					}
				case UPDATE:
					{
						updateStatement();
						if (0 == this.inputState.guessing)
						{
							selectOrInsertOrUpdateOrDeleteOrMergeAST = returnAST;
						}
						break;
					}
				case DELETE:
					{
						deleteStatement();
						if (0 == this.inputState.guessing)
						{
							selectOrInsertOrUpdateOrDeleteOrMergeAST = returnAST;
						}
						break;
					}
				case MERGE:
					{
						mergeStatement();
						if (0 == this.inputState.guessing)
						{
							selectOrInsertOrUpdateOrDeleteOrMergeAST = returnAST;
						}
						break;
					}
				default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
			}
			// During guessing nothing is built, and the rule returns null.
			if (0 == this.inputState.guessing)
			{
				withChangeTrackingContextAST = astPair.root;
				// The inner make gives a CHANGE_TRACKING_CONTEXT node with the variable or literal
				// as its child. The outer make has a null root, so its first non-null entry, that
				// subtree, becomes the result, and the statement tree becomes its next sibling
				// rather than its child.
				withChangeTrackingContextAST = astFactory.make(new AST[] { null, astFactory.make(new AST[] { changeTrackingContextAST, variableOrHexLiteralAST }), selectOrInsertOrUpdateOrDeleteOrMergeAST });
				astPair.root = withChangeTrackingContextAST;
				if (withChangeTrackingContextAST != null && withChangeTrackingContextAST.getFirstChild() != null)
					astPair.child = withChangeTrackingContextAST.getFirstChild();
				else
					astPair.child = withChangeTrackingContextAST;
				astPair.advanceChildToEnd();
			}
			returnAST = withChangeTrackingContextAST;
		}

		public void revertStatement()
		{
			returnAST = null;
			ASTPair revertStatement_AST_in = default(ASTPair);
			AST revertStatement_AST = null;
			AST tmp623_AST = null;
			tmp623_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref revertStatement_AST_in, tmp623_AST);
			match(REVERT);
			if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2)))) {
				AST tmp624_AST = null;
				tmp624_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref revertStatement_AST_in, tmp624_AST);
				match(WITH);
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref revertStatement_AST_in, returnAST);
				}
				match(EQUALS);
				AST tmp625_AST = null;
				tmp625_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref revertStatement_AST_in, tmp625_AST);
				match(Variable);
			}
			else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2)))) {
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			revertStatement_AST = revertStatement_AST_in.root;
			returnAST = revertStatement_AST;
		}
		
		/// <summary>
		/// Parses RETURN and always calls returnStatementHelper, so whether anything may follow
		/// RETURN is decided by that helper alone. The helper's nodes follow the RETURN node.
		/// </summary>
		public void returnStatement()
		{
			returnAST = null;
			ASTPair returnStatement_AST_in = default(ASTPair);
			AST returnStatement_AST = null;
			AST tmp627_AST = null;
			tmp627_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref returnStatement_AST_in, tmp627_AST);
			match(RETURN);
			returnStatementHelper();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref returnStatement_AST_in, returnAST);
			}
			returnStatement_AST = returnStatement_AST_in.root;
			returnAST = returnStatement_AST;
		}
		
		/// <summary>
		/// Accepts exactly LINENO and one Integer, both kept as nodes. LINENO 10 returns the LINENO
		/// node with the 10 node as its next sibling.
		/// </summary>
		public void linenoStatement()
		{
			returnAST = null;
			ASTPair linenoStatement_AST_in = default(ASTPair);
			AST linenoStatement_AST = null;
			AST tmp628_AST = null;
			tmp628_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref linenoStatement_AST_in, tmp628_AST);
			match(LINENO);
			AST tmp629_AST = null;
			tmp629_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref linenoStatement_AST_in, tmp629_AST);
			match(Integer);
			linenoStatement_AST = linenoStatement_AST_in.root;
			returnAST = linenoStatement_AST;
		}
		
		/// <summary>
		/// makeASTRoot makes XMLNAMESPACES the root, so the LPAREN node, the flattened namespace
		/// list and the RPAREN node become its children rather than siblings. The rule starts at
		/// XMLNAMESPACES itself, so any WITH before it is left to the caller.
		/// </summary>
		public void withXMLNamespacesClause()
		{
			returnAST = null;
			ASTPair withXMLNamespacesClause_AST_in = default(ASTPair);
			AST withXMLNamespacesClause_AST = null;
			IToken  x = null;
			AST x_AST = null;
			x = LT(1);
			x_AST = astFactory.create(x);
			astFactory.makeASTRoot(ref withXMLNamespacesClause_AST_in, x_AST);
			match(XMLNAMESPACES);
			AST tmp630_AST = null;
			tmp630_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref withXMLNamespacesClause_AST_in, tmp630_AST);
			match(LPAREN);
			withXMLNamespacesList();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref withXMLNamespacesClause_AST_in, returnAST);
			}
			AST tmp631_AST = null;
			tmp631_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref withXMLNamespacesClause_AST_in, tmp631_AST);
			match(RPAREN);
			withXMLNamespacesClause_AST = withXMLNamespacesClause_AST_in.root;
			returnAST = withXMLNamespacesClause_AST;
		}
		
		/// <summary>
		/// Reads one or more namespace entries separated by commas and keeps the COMMA nodes. 'u1'
		/// AS a, DEFAULT 'u2' chains the string, AS, identifier, COMMA, DEFAULT and string entries
		/// into one flat list.
		/// </summary>
		public void withXMLNamespacesList()
		{
			returnAST = null;
			ASTPair withXMLNamespacesList_AST_in = default(ASTPair);
			AST withXMLNamespacesList_AST = null;
			withXMLNamespacesHelper();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref withXMLNamespacesList_AST_in, returnAST);
			}
			{ // ( ... )*
				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						AST tmp632_AST = null;
						tmp632_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref withXMLNamespacesList_AST_in, tmp632_AST);
						match(COMMA);
						withXMLNamespacesHelper();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref withXMLNamespacesList_AST_in, returnAST);
						}
					}
					else
					{
						goto _loop210_breakloop;
					}
					
				}
_loop210_breakloop:				;
			}    // ( ... )*
			withXMLNamespacesList_AST = withXMLNamespacesList_AST_in.root;
			returnAST = withXMLNamespacesList_AST;
		}
		
		/// <summary>
		/// An entry is either a string literal AS an identifier, keeping the AS node, or DEFAULT
		/// followed by a string literal. Any other first token is rejected.
		/// </summary>
		public void withXMLNamespacesHelper()
		{
			returnAST = null;
			ASTPair withXMLNamespacesHelper_AST_in = default(ASTPair);
			AST withXMLNamespacesHelper_AST = null;
			
			switch ( LA(1) )
			{
			case UnicodeStringLiteral:
			case ASCIIStringLiteral:
				{
					stringLiteral();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref withXMLNamespacesHelper_AST_in, returnAST);
					}
					AST tmp633_AST = null;
					tmp633_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref withXMLNamespacesHelper_AST_in, tmp633_AST);
					match(AS);
					identifier();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref withXMLNamespacesHelper_AST_in, returnAST);
					}
					withXMLNamespacesHelper_AST = withXMLNamespacesHelper_AST_in.root;
					break;
				}
			case DEFAULT:
				{
					AST tmp634_AST = null;
					tmp634_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref withXMLNamespacesHelper_AST_in, tmp634_AST);
					match(DEFAULT);
					stringLiteral();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref withXMLNamespacesHelper_AST_in, returnAST);
					}
					withXMLNamespacesHelper_AST = withXMLNamespacesHelper_AST_in.root;
					break;
				}
			default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
			 }
			returnAST = withXMLNamespacesHelper_AST;
		}
		
		/// <summary>
		/// Parses one resource pool option, with the forms tested in this order: keyword = constant
		/// when LA(2) is EQUALS, AFFINITY CPU = (n TO m) or AUTO, and AFFINITY NUMANODE = (n).
		/// </summary>
		public void externalResourcePoolWithStatement()
		{
			returnAST = null;
			ASTPair externalResourcePoolWithStatement_AST_in = default(ASTPair);
			AST externalResourcePoolWithStatement_AST = null;
			AST tmp635_AST = null;
			AST tmp637_AST = null;
			AST tmp641_AST = null;
			AST tmp642_AST = null;
			AST tmp645_AST = null;
			AST tmp646_AST = null;
			// In the first form, keyword reads the name, EQUALS is kept as a node, and the value
			// goes through constant.
			if ((tokenSet_2_.member(LA(1))) && (LA(2) == EQUALS)) {
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, returnAST);
				}
				tmp635_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp635_AST);
				match(EQUALS);
				constant();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, returnAST);
				}
				externalResourcePoolWithStatement_AST = externalResourcePoolWithStatement_AST_in.root;
			}
			else if ((LA(1) == AFFINITY) && (LA(2) == CPU)) {
				tmp637_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp637_AST);
				match(AFFINITY);
				AST tmp638_AST = null;
				tmp638_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp638_AST);
				match(CPU);
				AST tmp639_AST = null;
				tmp639_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp639_AST);
				match(EQUALS);
				// In the CPU range form the parentheses are matched without nodes, so AFFINITY CPU
				// = (0 TO 3) yields AFFINITY, CPU, EQUALS, 0, TO, 3.
				switch ( LA(1) )
				{
				case LPAREN:
					{
						match(LPAREN);
						tmp641_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp641_AST);
						match(Integer);
						tmp642_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp642_AST);
						match(TO);
						AST tmp643_AST = null;
						tmp643_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp643_AST);
						match(Integer);
						match(RPAREN);
						break;
					}
				case AUTO:
					{
						tmp645_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp645_AST);
						match(AUTO);
						break;
					}
				default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
				 }
				externalResourcePoolWithStatement_AST = externalResourcePoolWithStatement_AST_in.root;
			}
			else if ((LA(1) == AFFINITY) && (LA(2) == NUMANODE)) {
				tmp646_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp646_AST);
				match(AFFINITY);
				AST tmp647_AST = null;
				tmp647_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp647_AST);
				match(NUMANODE);
				match(EQUALS);
				match(LPAREN);
				AST tmp649_AST = null;
				tmp649_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref externalResourcePoolWithStatement_AST_in, tmp649_AST);
				match(Integer);
				match(RPAREN);
				externalResourcePoolWithStatement_AST = externalResourcePoolWithStatement_AST_in.root;
			}
			else {
				throw new NoViableAltException(LT(1), getFilename());
			}
			
			returnAST = externalResourcePoolWithStatement_AST;
		}

		/// <summary>
		/// Reads one or more externalFileFormatWithItem entries separated by commas. The commas are
		/// consumed without nodes, so three items give a list of just the three item trees chained
		/// together.
		/// </summary>
		public void externalFileFormatWithList()
		{
			returnAST = null;
			ASTPair externalFileFormatWithList_AST_in = default(ASTPair);
			AST externalFileFormatWithList_AST = null;
			{
				externalFileFormatWithItem();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref externalFileFormatWithList_AST_in, returnAST);
				}
				{
					for (; ; )
					{
						if ((LA(1) == COMMA))
						{
							match(COMMA);
							externalFileFormatWithItem();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref externalFileFormatWithList_AST_in, returnAST);
							}
						}
						else
						{
							goto _loop202_breakloop;
						}
					}
				_loop202_breakloop:;
				}    // ( ... )*
				externalFileFormatWithList_AST = externalFileFormatWithList_AST_in.root;
			}
			returnAST = externalFileFormatWithList_AST;
		}
	}
}
