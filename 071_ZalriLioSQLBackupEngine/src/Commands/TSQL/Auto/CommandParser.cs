/*
 * Turns a token stream holding one backup or restore command into the Raw* objects of the
 * Intermediate namespace, and builds a CommonTree of the same tokens alongside. command() chooses
 * backup_command or restore_command from the first token. Each of those reads a type keyword and
 * target through type_and_database_selection, then optional TO or FROM and WITH lists through
 * untyped_options, whose items come from the right-recursive untyped_option. Leaf rules for
 * literals and identifiers strip quoting and attach a Span from SpanFromToken. Each sub-rule call
 * is bracketed by PushFollow and state._fsp-- on the shared follow stack, and ReportError
 * rethrows, so any recognition error ends the parse.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Auto {
	using System.Globalization;
	using System;
	using System.IO;
	using System.Collections.Generic;
	using Antlr.Runtime;
	using ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate;
	
	/// <summary>
	/// Extends the runtime Parser, which keeps the token stream in input and the recognizer state,
	/// including the follow stack, in state. The rules read tokens only through input.LA, input.LT
	/// and Match, so an instance parses one stream forward from its current position, and the
	/// results of one rule call depend on where the previous call left that position.
	/// </summary>
	class CommandParser : Antlr.Runtime.Parser
	{
	    /// <summary>
	    /// These numbers must equal the types of the tokens arriving in input. Several decisions
	    /// below compare ranges rather than single values, so the relative order matters: DATABASE
	    /// to TRANSACTION (12 to 14) means a single target, DATABASES to TRANSACTIONS (15 to 17) a
	    /// multiple one, DECIMAL_LITERAL to UNICODE_STRING_LITERAL (24 to 28) any literal, and
	    /// BASIC_IDENTIFIER to QUOTED_IDENTIFIER (29 to 31) any identifier. Renumbering one
	    /// constant out of its group makes those comparisons accept or reject the wrong tokens
	    /// without any error.
	    /// </summary>
	    public const int BASIC_IDENTIFIER = 29;
	    public const int RESTORE = 9;
	    public const int ASCII_STRING_LITERAL = 27;
	    public const int DASH = 4;
	    public const int TO = 7;
	    public const int BRACKETED_IDENTIFIER = 30;
	    public const int DOUBLE_QUOTE = 23;
	    public const int LOG = 13;
	    public const int TRANSACTION = 14;
	    public const int LOGS = 16;
	    public const int WHITESPACE = 34;
	    public const int EQUALS = 19;
	    /// <summary>
	    /// -1 is the type an ANTLR token stream reports from LA once lookahead runs past the last
	    /// token. untyped_option lists it among the tokens allowed after an identifier, so a
	    /// keyword option may be the final token of the input.
	    /// </summary>
	    public const int EOF = -1;
	    public const int IDENTIFIER_SYMBOL = 33;
	    public const int BACKUP = 6;
	    public const int DATABASES = 15;
	    public const int LBRACKET = 20;
	    public const int ML_COMMENT = 36;
	    public const int SINGLE_QUOTE = 22;
	    public const int SQL = 5;
	    public const int DATABASE = 12;
	    public const int TRANSACTIONS = 17;
	    public const int FIRST_IDENTIFIER_SYMBOL = 32;
	    public const int COMMA = 18;
	    public const int UNICODE_STRING_LITERAL = 28;
	    public const int SL_COMMENT = 35;
	    public const int QUOTED_IDENTIFIER = 31;
	    public const int HEX_LITERAL = 25;
	    public const int SUFFIXED_DECIMAL_LITERAL = 26;
	    public const int RBRACKET = 21;
	    public const int FROM = 10;
	    public const int DECIMAL_LITERAL = 24;
	    public const int WITH = 8;
	    public const int EXCLUDE = 11;
	    /// <summary>
	    /// Indexed by token type: DASH = 4 sits at index 4, and so on up to ML_COMMENT = 36 at
	    /// index 36. The first four entries fill types 0 to 3, which the runtime reserves. A new
	    /// token type needs its name inserted at the index equal to its number, or error messages
	    /// will name the wrong token.
	    /// </summary>
	    public static readonly string[] tokenNames = new string[] {
	        "<invalid>", 
	        "<EOR>", 
	        "<DOWN>", 
	        "<UP>", 
	        "DASH", 
	        "SQL", 
	        "BACKUP", 
	        "TO", 
	        "WITH", 
	        "RESTORE", 
	        "FROM", 
	        "EXCLUDE", 
	        "DATABASE", 
	        "LOG", 
	        "TRANSACTION", 
	        "DATABASES", 
	        "LOGS", 
	        "TRANSACTIONS", 
	        "COMMA", 
	        "EQUALS", 
	        "LBRACKET", 
	        "RBRACKET", 
	        "SINGLE_QUOTE", 
	        "DOUBLE_QUOTE", 
	        "DECIMAL_LITERAL", 
	        "HEX_LITERAL", 
	        "SUFFIXED_DECIMAL_LITERAL", 
	        "ASCII_STRING_LITERAL", 
	        "UNICODE_STRING_LITERAL", 
	        "BASIC_IDENTIFIER", 
	        "BRACKETED_IDENTIFIER", 
	        "QUOTED_IDENTIFIER", 
	        "FIRST_IDENTIFIER_SYMBOL", 
	        "IDENTIFIER_SYMBOL", 
	        "WHITESPACE", 
	        "SL_COMMENT", 
	        "ML_COMMENT"
	    };
	    
	    /// <summary>
	    /// Every rule creates its nodes through this adaptor and casts what it returns to
	    /// CommonTree. A replacement set through TreeAdaptor must therefore create CommonTree nodes
	    /// or subclasses, or those casts throw InvalidCastException. Because this is an instance
	    /// field, each parser gets its own CommonTreeAdaptor unless one is assigned.
	    /// </summary>
	    protected Antlr.Runtime.Tree.ITreeAdaptor adaptor = new Antlr.Runtime.Tree.CommonTreeAdaptor();
	    
	    /// <summary>
	    /// Supplies a fresh RecognizerSharedState, so the follow stack and error flags belong to
	    /// this parser alone.
	    /// </summary>
	    public CommandParser(Antlr.Runtime.ITokenStream input)
	        : this(input, new Antlr.Runtime.RecognizerSharedState()) {
	    }
	    
	    /// <summary>
	    /// Passing an existing state lets this parser share the follow stack and error flags with
	    /// another recognizer. The base constructor stores input, which all rules then read from.
	    /// </summary>
	    public CommandParser(Antlr.Runtime.ITokenStream input, Antlr.Runtime.RecognizerSharedState state)
	        : base(input, state) {
	        // Has no tables to build, because every decision in this class is made by explicit LA
	        // comparisons inside the rules.
	        InitializeCyclicDFAs();

	    }
	    
	    /// <summary>
	    /// Can be swapped between parses. The setter accepts null without checking, and the next
	    /// rule call would then fail with a NullReferenceException at its first adaptor.Nil().
	    /// </summary>
	    public Antlr.Runtime.Tree.ITreeAdaptor TreeAdaptor {
	        get { return this.adaptor; }
	        set {
	            this.adaptor = value;
	    	}
	    }
	    /// <summary>
	    /// The runtime uses this array to turn token types into names when it formats recognition
	    /// messages, for example type 6 into BACKUP.
	    /// </summary>
	    public override string[] TokenNames {
	    	get { return CommandParser.tokenNames; }
	    }
	    public override string GrammarFileName {
	    	get { return "Command.g";  }
	    }
	    
	    
	    /// <summary>
	    /// Each rule's catch block calls this first. Because it rethrows, the exception leaves the
	    /// rule at once, and the Recover and ErrorNode lines after the call are not reached. A
	    /// caller of command() therefore receives the original RecognitionException, such as a
	    /// NoViableAltException from a decision or a mismatch raised through Match, and no partial
	    /// RawCommand.
	    /// </summary>
	    public override void ReportError(Antlr.Runtime.RecognitionException e) {
	        throw e;
	    }
	    /// <summary>
	    /// Result of stored_procedure_parameter. It holds the Start and Stop tokens inherited from
	    /// ParserRuleReturnScope, the built value and the subtree. As in every *_return class here,
	    /// the Tree setter casts to CommonTree, so assigning any other node type throws.
	    /// </summary>
	    public class stored_procedure_parameter_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawStoredProcedureParameter value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "stored_procedure_parameter"
	    // Command.g:432:1: stored_procedure_parameter returns [RawStoredProcedureParameter value] : string_literal ;
	    public CommandParser.stored_procedure_parameter_return stored_procedure_parameter() {
	        // Reads exactly one string literal and wraps its unquoted text in a
	        // RawStoredProcedureParameter. No other rule in this class calls it, so it is applied
	        // on its own to a stream positioned at that literal. Tokens after the literal are left
	        // unread.
	        CommandParser.stored_procedure_parameter_return retval = new CommandParser.stored_procedure_parameter_return();
	        // Recorded before anything is consumed. SetTokenBoundaries and the error path both
	        // need the first token of the rule.
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        CommandParser.string_literal_return string_literal1 = default(CommandParser.string_literal_return);
	
	        

	        try {
	            // Command.g:433:3: ( string_literal )
	            // Command.g:433:5: string_literal
	            {
	            	// A nil root collects the children flat. RulePostProcessing later reduces it,
	            	// so a rule with one child yields that child instead of an empty wrapper.
	            	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	            	// Each PushFollow is paired with the state._fsp-- right after the call. The
	            	// follow stack tells the runtime's recovery which tokens may come next.
	            	// Dropping the decrement would leave stale entries for every later rule.
	            	PushFollow(FOLLOW_string_literal_in_stored_procedure_parameter98);
	            	string_literal1 = string_literal();
	            	state._fsp--;
	
	            	adaptor.AddChild(root_0, string_literal1.Tree);
	            	// The subrule has already removed the quotes and collapsed doubled single
	            	// quotes, so the parameter receives the literal's content, not its source
	            	// text.
	            	retval.value = new RawStoredProcedureParameter((string_literal1 != null ? string_literal1.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawStringLiteral)));
	
	            }
	
	            // LT(-1) is the last token consumed, so Start and Stop together span every token
	            // the rule matched. This holds even when optional parts were skipped.
	            retval.Stop = input.LT(-1);
	
	            	// For the usual case of several children, the nil root keeps them as a flat
	            	// list. SetTokenBoundaries then stamps the token index range onto that result.
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "stored_procedure_parameter"
	    public class stored_procedure_parameter_contents_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawStoredProcedureParameterContents value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "stored_procedure_parameter_contents"
	    // Command.g:435:1: stored_procedure_parameter_contents returns [RawStoredProcedureParameterContents value] : DASH SQL quoted_identifier ;
	    public CommandParser.stored_procedure_parameter_contents_return stored_procedure_parameter_contents() {
	        // Matches DASH, SQL and one quoted identifier in that fixed order, and keeps only the
	        // identifier's unquoted text as RawStoredProcedureParameterContents. The DASH and SQL
	        // tokens appear in the tree only. Like stored_procedure_parameter, it is not reached
	        // from command().
	        CommandParser.stored_procedure_parameter_contents_return retval = new CommandParser.stored_procedure_parameter_contents_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken DASH2 = null;
	        Antlr.Runtime.IToken SQL3 = null;
	        CommandParser.quoted_identifier_return quoted_identifier4 = default(CommandParser.quoted_identifier_return);
	
	
	        Antlr.Runtime.Tree.CommonTree DASH2_tree=null;
	        Antlr.Runtime.Tree.CommonTree SQL3_tree=null;

	        try {
	            // Command.g:436:3: ( DASH SQL quoted_identifier )
	            // Command.g:436:5: DASH SQL quoted_identifier
	            {
	            	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	            	// Match consumes the token when its type equals DASH and returns it. On a
	            	// different type, the runtime's mismatch handling calls ReportError, which
	            	// throws here, so a wrong first token ends the rule with an exception.
	            	DASH2=(Antlr.Runtime.IToken)Match(input,DASH,FOLLOW_DASH_in_stored_procedure_parameter_contents122); 
	            		// Each matched token becomes its own leaf under the nil root. The tree
	            		// thus mirrors the token sequence even though the value keeps only the
	            		// identifier.
	            		DASH2_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(DASH2));
	            		adaptor.AddChild(root_0, DASH2_tree);
	            	
	            	SQL3=(Antlr.Runtime.IToken)Match(input,SQL,FOLLOW_SQL_in_stored_procedure_parameter_contents124); 
	            		SQL3_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(SQL3));
	            		adaptor.AddChild(root_0, SQL3_tree);
	            	
	            	PushFollow(FOLLOW_quoted_identifier_in_stored_procedure_parameter_contents126);
	            	quoted_identifier4 = quoted_identifier();
	            	state._fsp--;
	
	            	adaptor.AddChild(root_0, quoted_identifier4.Tree);
	            	retval.value = new RawStoredProcedureParameterContents((quoted_identifier4 != null ? quoted_identifier4.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawQuotedIdentifier)));
	
	            }
	
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "stored_procedure_parameter_contents"
	    public class command_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawCommand value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "command"
	    // Command.g:438:1: command returns [RawCommand value] : ( backup_command | restore_command );
	    public CommandParser.command_return command() {
	        // Top rule for a whole command. It reads one token of lookahead, delegates everything
	        // to backup_command or restore_command, and passes that RawCommand through unchanged.
	        // It does not match EOF itself, so tokens that remain after a complete command stay in
	        // the stream for the caller.
	        CommandParser.command_return retval = new CommandParser.command_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        CommandParser.backup_command_return backup_command5 = default(CommandParser.backup_command_return);
	        CommandParser.restore_command_return restore_command6 = default(CommandParser.restore_command_return);
	
	        

	        try {
	            // The initial 2 is overwritten by every branch that does not throw. The choice
	            // rests only on LA(1): BACKUP gives 1 and RESTORE gives 2.
	            int alt1 = 2;
	            int LA1_0 = input.LA(1);
	            
	            if ( (LA1_0 == BACKUP) )
	            {
	                alt1 = 1;
	            }
	            else if ( (LA1_0 == RESTORE) )
	            {
	                alt1 = 2;
	            }
	            else 
	            {
	                // Reached for any other first token, for example input beginning with WITH or
	                // an identifier. The exception is caught below and rethrown by ReportError.
	                NoViableAltException nvae_d1s0 =
	                    new NoViableAltException("", 1, 0, input);
	
	                throw nvae_d1s0;
	            }
	            switch (alt1) 
	            {
	                case 1 :
	                    // Command.g:439:3: backup_command
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_backup_command_in_command149);
	                    	backup_command5 = backup_command();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, backup_command5.Tree);
	                    	// The command object comes entirely from backup_command. The tree here
	                    	// only adds one level of nesting.
	                    	retval.value = (backup_command5 != null ? backup_command5.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawCommand));
	
	                    }
	                    break;
	                case 2 :
	                    // Command.g:440:5: restore_command
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_restore_command_in_command159);
	                    	restore_command6 = restore_command();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, restore_command6.Tree);
	                    	retval.value = (restore_command6 != null ? restore_command6.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawCommand));
	
	                    }
	                    break;
	
	            }
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "command"

	    public class backup_command_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawCommand value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "backup_command"
	    // Command.g:445:1: backup_command returns [RawCommand value] : BACKUP type_and_database_selection ( TO untyped_options )? ( WITH untyped_options )? ;
	    public CommandParser.backup_command_return backup_command() {
	        // Parses BACKUP, the type and target, then an optional TO list of devices and an
	        // optional WITH list of options, in that order only. A WITH clause cannot precede TO,
	        // because the TO check runs before the WITH check and each is tried once.
	        CommandParser.backup_command_return retval = new CommandParser.backup_command_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken BACKUP7 = null;
	        Antlr.Runtime.IToken TO9 = null;
	        Antlr.Runtime.IToken WITH11 = null;
	        CommandParser.untyped_options_return untyped_options8 = default(CommandParser.untyped_options_return);
	        CommandParser.untyped_options_return untyped_options10 = default(CommandParser.untyped_options_return);
	        CommandParser.type_and_database_selection_return type_and_database_selection12 = default(CommandParser.type_and_database_selection_return);
	
	
	        Antlr.Runtime.Tree.CommonTree BACKUP7_tree=null;
	        Antlr.Runtime.Tree.CommonTree TO9_tree=null;
	        Antlr.Runtime.Tree.CommonTree WITH11_tree=null;

	        try {
	            // Command.g:446:3: ( BACKUP type_and_database_selection ( TO untyped_options )? ( WITH untyped_options )? )
	            // Command.g:446:5: BACKUP type_and_database_selection ( TO untyped_options )? ( WITH untyped_options )?
	            {
	            	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	            	BACKUP7=(Antlr.Runtime.IToken)Match(input,BACKUP,FOLLOW_BACKUP_in_backup_command182); 
	            		BACKUP7_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(BACKUP7));
	            		adaptor.AddChild(root_0, BACKUP7_tree);
	            	
	            	PushFollow(FOLLOW_type_and_database_selection_in_backup_command184);
	            	type_and_database_selection12 = type_and_database_selection();
	            	state._fsp--;
	
	            	adaptor.AddChild(root_0, type_and_database_selection12.Tree);
	            	// Command.g:446:40: ( TO untyped_options )?
	            	int alt2 = 2;
	            	// Only a TO that type_and_database_selection left behind gets here. That rule
	            	// takes TO followed by a literal as one of its own options. For BACKUP
	            	// DATABASE db TO 'f', the TO 'f' becomes an option of the selection and no
	            	// device list is built. For TO followed by an identifier token, as in TO DISK
	            	// = 'f', LA(2) is not a literal, so the TO reaches this check and starts the
	            	// device list.
	            	int LA2_0 = input.LA(1);
	            	
	            	if ( (LA2_0 == TO) )
	            	{
	            	    alt2 = 1;
	            	}
	            	switch (alt2) 
	            	{
	            	    case 1 :
	            	        // Command.g:446:41: TO untyped_options
	            	        {
	            	        	TO9=(Antlr.Runtime.IToken)Match(input,TO,FOLLOW_TO_in_backup_command187); 
	            	        		TO9_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(TO9));
	            	        		adaptor.AddChild(root_0, TO9_tree);
	            	        	
	            	        	PushFollow(FOLLOW_untyped_options_in_backup_command191);
	            	        	untyped_options8 = untyped_options();
	            	        	state._fsp--;
	
	            	        	adaptor.AddChild(root_0, untyped_options8.Tree);
	
	            	        }
	            	        break;
	
	            	}
	
	            	// Command.g:446:62: ( WITH untyped_options )?
	            	int alt3 = 2;
	            	// Checked after the optional TO clause. A WITH right after the target is taken
	            	// here even when no TO clause was present.
	            	int LA3_0 = input.LA(1);
	            	
	            	if ( (LA3_0 == WITH) )
	            	{
	            	    alt3 = 1;
	            	}
	            	switch (alt3) 
	            	{
	            	    case 1 :
	            	        // Command.g:446:63: WITH untyped_options
	            	        {
	            	        	WITH11=(Antlr.Runtime.IToken)Match(input,WITH,FOLLOW_WITH_in_backup_command196); 
	            	        		WITH11_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(WITH11));
	            	        		adaptor.AddChild(root_0, WITH11_tree);
	            	        	
	            	        	PushFollow(FOLLOW_untyped_options_in_backup_command200);
	            	        	untyped_options10 = untyped_options();
	            	        	state._fsp--;
	
	            	        	adaptor.AddChild(root_0, untyped_options10.Tree);
	
	            	        }
	            	        break;
	
	            	}
	
	            	// The first argument, true, marks a backup where restore_command passes false.
	            	// isLog and the selection come from the type rule. A RawDeviceSelection is
	            	// built on every path; without a TO clause it receives a null list. The WITH
	            	// list is likewise null when there was no WITH clause.
	            	retval.value = new RawCommand(true,
	            			(type_and_database_selection12 != null ? type_and_database_selection12.isLog : default(System.Boolean)),
	            			(type_and_database_selection12 != null ? type_and_database_selection12.database_selection : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawDatabaseSelection)),
	            			new RawDeviceSelection((untyped_options8 != null ? untyped_options8.value : default(System.Collections.Generic.IList<ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption>))),
	            			(untyped_options10 != null ? untyped_options10.value : default(System.Collections.Generic.IList<ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption>)));
	
	            }
	
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "backup_command"
	    public class restore_command_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawCommand value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "restore_command"
	    // Command.g:448:1: restore_command returns [RawCommand value] : RESTORE type_and_database_selection ( FROM untyped_options )? ( WITH untyped_options )? ;
	    public CommandParser.restore_command_return restore_command() {
	        // Mirrors backup_command with RESTORE and FROM in place of BACKUP and TO, and builds a
	        // RawCommand whose first argument is false. The same rules about the target's own
	        // options apply. A TO followed by a literal is absorbed by
	        // type_and_database_selection, and a FROM clause must come before WITH.
	        CommandParser.restore_command_return retval = new CommandParser.restore_command_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken RESTORE13 = null;
	        Antlr.Runtime.IToken FROM15 = null;
	        Antlr.Runtime.IToken WITH17 = null;
	        CommandParser.untyped_options_return untyped_options14 = default(CommandParser.untyped_options_return);
	        CommandParser.untyped_options_return untyped_options16 = default(CommandParser.untyped_options_return);
	        CommandParser.type_and_database_selection_return type_and_database_selection18 = default(CommandParser.type_and_database_selection_return);
	
	
	        Antlr.Runtime.Tree.CommonTree RESTORE13_tree=null;
	        Antlr.Runtime.Tree.CommonTree FROM15_tree=null;
	        Antlr.Runtime.Tree.CommonTree WITH17_tree=null;

	        try {
	            // Command.g:449:3: ( RESTORE type_and_database_selection ( FROM untyped_options )? ( WITH untyped_options )? )
	            // Command.g:449:5: RESTORE type_and_database_selection ( FROM untyped_options )? ( WITH untyped_options )?
	            {
	            	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	            	RESTORE13=(Antlr.Runtime.IToken)Match(input,RESTORE,FOLLOW_RESTORE_in_restore_command225); 
	            		RESTORE13_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(RESTORE13));
	            		adaptor.AddChild(root_0, RESTORE13_tree);
	            	
	            	PushFollow(FOLLOW_type_and_database_selection_in_restore_command227);
	            	type_and_database_selection18 = type_and_database_selection();
	            	state._fsp--;
	
	            	adaptor.AddChild(root_0, type_and_database_selection18.Tree);
	            	// Command.g:449:40: ( FROM untyped_options )?
	            	int alt4 = 2;
	            	int LA4_0 = input.LA(1);
	            	
	            	// FROM is not among the tokens that type_and_database_selection takes as
	            	// options, so unlike TO, any FROM after the target reaches this check.
	            	if ( (LA4_0 == FROM) )
	            	{
	            	    alt4 = 1;
	            	}
	            	switch (alt4) 
	            	{
	            	    case 1 :
	            	        // Command.g:449:41: FROM untyped_options
	            	        {
	            	        	FROM15=(Antlr.Runtime.IToken)Match(input,FROM,FOLLOW_FROM_in_restore_command230); 
	            	        		FROM15_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(FROM15));
	            	        		adaptor.AddChild(root_0, FROM15_tree);
	            	        	
	            	        	PushFollow(FOLLOW_untyped_options_in_restore_command234);
	            	        	untyped_options14 = untyped_options();
	            	        	state._fsp--;
	
	            	        	adaptor.AddChild(root_0, untyped_options14.Tree);
	
	            	        }
	            	        break;
	
	            	}
	
	            	// Command.g:449:64: ( WITH untyped_options )?
	            	int alt5 = 2;
	            	int LA5_0 = input.LA(1);
	            	
	            	if ( (LA5_0 == WITH) )
	            	{
	            	    alt5 = 1;
	            	}
	            	switch (alt5) 
	            	{
	            	    case 1 :
	            	        // Command.g:449:65: WITH untyped_options
	            	        {
	            	        	WITH17=(Antlr.Runtime.IToken)Match(input,WITH,FOLLOW_WITH_in_restore_command239); 
	            	        		WITH17_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(WITH17));
	            	        		adaptor.AddChild(root_0, WITH17_tree);
	            	        	
	            	        	PushFollow(FOLLOW_untyped_options_in_restore_command243);
	            	        	untyped_options16 = untyped_options();
	            	        	state._fsp--;
	
	            	        	adaptor.AddChild(root_0, untyped_options16.Tree);
	
	            	        }
	            	        break;
	
	            	}
	
	            	// false marks a restore. The FROM list becomes the RawDeviceSelection, or null
	            	// inside it when FROM is absent, and the WITH list is null when absent.
	            	retval.value = new RawCommand(false,
	            			(type_and_database_selection18 != null ? type_and_database_selection18.isLog : default(System.Boolean)),
	            			(type_and_database_selection18 != null ? type_and_database_selection18.database_selection : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawDatabaseSelection)),
	            			new RawDeviceSelection((untyped_options14 != null ? untyped_options14.value : default(System.Collections.Generic.IList<ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption>))),
	            			(untyped_options16 != null ? untyped_options16.value : default(System.Collections.Generic.IList<ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption>)));
	
	            }
	
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "restore_command"
	    public class type_and_database_selection_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        /// <summary>
	        /// Carries two results: the target selection, and whether the type keyword named a log
	        /// (LOG, TRANSACTION, LOGS or TRANSACTIONS) rather than a database. Both stay at their
	        /// defaults, null and false, until the chosen branch assigns them at its end.
	        /// </summary>
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawDatabaseSelection database_selection;
	        public bool isLog;
	        private Antlr.Runtime.Tree.CommonTree tree;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "type_and_database_selection"
	    // Command.g:451:1: type_and_database_selection returns [RawDatabaseSelection database_selection, bool isLog] : ( type_single identifier ( untyped_options )? | type_multiple ( EXCLUDE )? identifier ( untyped_options )? );
	    public CommandParser.type_and_database_selection_return type_and_database_selection() {
	        // Reads a type keyword and one identifier naming the target. A singular keyword gives
	        // a single target. A plural keyword gives a multiple selection that may be preceded by
	        // EXCLUDE. An option list may follow the identifier with no separating keyword. The
	        // result tells the caller both what kind of backup or restore it is and which
	        // databases it covers.
	        CommandParser.type_and_database_selection_return retval = new CommandParser.type_and_database_selection_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken EXCLUDE24 = null;
	        CommandParser.untyped_options_return untyped_options21 = default(CommandParser.untyped_options_return);
	        CommandParser.type_single_return type_single19 = default(CommandParser.type_single_return);
	        CommandParser.identifier_return identifier20 = default(CommandParser.identifier_return);
	        CommandParser.type_multiple_return type_multiple22 = default(CommandParser.type_multiple_return);
	        CommandParser.identifier_return identifier23 = default(CommandParser.identifier_return);
	        CommandParser.untyped_options_return untyped_options25 = default(CommandParser.untyped_options_return);
	
	
	        Antlr.Runtime.Tree.CommonTree EXCLUDE24_tree=null;

	        try {
	            // Command.g:452:3: ( type_single identifier ( untyped_options )? | type_multiple ( EXCLUDE )? identifier ( untyped_options )? )
	            int alt9 = 2;
	            int LA9_0 = input.LA(1);
	            
	            // Relies on the singular keywords holding types 12 to 14 and the plural ones 15 to
	            // 17. LOG (13) thus goes to branch 1 and LOGS (16) to branch 2. Any other token
	            // throws NoViableAltException.
	            if ( ((LA9_0 >= DATABASE && LA9_0 <= TRANSACTION)) )
	            {
	                alt9 = 1;
	            }
	            else if ( ((LA9_0 >= DATABASES && LA9_0 <= TRANSACTIONS)) )
	            {
	                alt9 = 2;
	            }
	            else 
	            {
	                NoViableAltException nvae_d9s0 =
	                    new NoViableAltException("", 9, 0, input);
	
	                throw nvae_d9s0;
	            }
	            switch (alt9) 
	            {
	                case 1 :
	                    // Command.g:453:3: type_single identifier ( untyped_options )?
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_type_single_in_type_and_database_selection269);
	                    	type_single19 = type_single();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, type_single19.Tree);
	                    	PushFollow(FOLLOW_identifier_in_type_and_database_selection271);
	                    	identifier20 = identifier();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, identifier20.Tree);
	                    	// Command.g:453:26: ( untyped_options )?
	                    	int alt6 = 2;
	                    	int LA6_0 = input.LA(1);
	                    	
	                    	// The option list is entered when the next token is any identifier, or
	                    	// is TO followed by a literal. Given DATABASE db INIT, the INIT is
	                    	// taken here. Given DATABASE db TO DISK, LA(2) is an identifier, so
	                    	// the list is skipped and TO is left for backup_command.
	                    	if ( ((LA6_0 >= BASIC_IDENTIFIER && LA6_0 <= QUOTED_IDENTIFIER)) )
	                    	{
	                    	    alt6 = 1;
	                    	}
	                    	else if ( (LA6_0 == TO) )
	                    	{
	                    	    // This second token of lookahead is what tells an inline TO 'file'
	                    	    // option apart from the start of a TO device clause. Without it,
	                    	    // every TO after the target would be taken as an option.
	                    	    int LA6_2 = input.LA(2);
	                    	    
	                    	    if ( ((LA6_2 >= DECIMAL_LITERAL && LA6_2 <= UNICODE_STRING_LITERAL)) )
	                    	    {
	                    	        alt6 = 1;
	                    	    }
	                    	}
	                    	switch (alt6) 
	                    	{
	                    	    case 1 :
	                    	        // Command.g:453:27: untyped_options
	                    	        {
	                    	        	PushFollow(FOLLOW_untyped_options_in_type_and_database_selection275);
	                    	        	untyped_options21 = untyped_options();
	                    	        	state._fsp--;
	
	                    	        	adaptor.AddChild(root_0, untyped_options21.Tree);
	
	                    	        }
	                    	        break;
	
	                    	}
	
	                    	// The single branch passes false for both the multiple flag and the
	                    	// exclude flag. The option list is null when no options followed the
	                    	// identifier.
	                    	retval.isLog = (type_single19 != null ? type_single19.isLog : default(System.Boolean));retval.database_selection = new RawDatabaseSelection(false, (identifier20 != null ? identifier20.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawIdentifier)), false, (untyped_options21 != null ? untyped_options21.value : default(System.Collections.Generic.IList<ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption>)));
	
	                    }
	                    break;
	                case 2 :
	                    // Command.g:454:5: type_multiple ( EXCLUDE )? identifier ( untyped_options )?
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_type_multiple_in_type_and_database_selection286);
	                    	type_multiple22 = type_multiple();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, type_multiple22.Tree);
	                    	// Command.g:454:19: ( EXCLUDE )?
	                    	int alt7 = 2;
	                    	int LA7_0 = input.LA(1);
	                    	
	                    	// EXCLUDE is allowed only in the plural branch and at most once. It is
	                    	// recorded solely as the boolean passed to RawDatabaseSelection, not
	                    	// as a separate value.
	                    	if ( (LA7_0 == EXCLUDE) )
	                    	{
	                    	    alt7 = 1;
	                    	}
	                    	switch (alt7) 
	                    	{
	                    	    case 1 :
	                    	        // Command.g:454:20: EXCLUDE
	                    	        {
	                    	        	EXCLUDE24=(Antlr.Runtime.IToken)Match(input,EXCLUDE,FOLLOW_EXCLUDE_in_type_and_database_selection288); 
	                    	        		EXCLUDE24_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(EXCLUDE24));
	                    	        		adaptor.AddChild(root_0, EXCLUDE24_tree);
	                    	        	
	
	                    	        }
	                    	        break;
	
	                    	}
	
	                    	PushFollow(FOLLOW_identifier_in_type_and_database_selection291);
	                    	identifier23 = identifier();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, identifier23.Tree);
	                    	// Command.g:454:37: ( untyped_options )?
	                    	int alt8 = 2;
	                    	int LA8_0 = input.LA(1);
	                    	
	                    	// Uses the same identifier-or-TO-plus-literal test as the single
	                    	// branch, so plural selections split inline options from a device
	                    	// clause the same way.
	                    	if ( ((LA8_0 >= BASIC_IDENTIFIER && LA8_0 <= QUOTED_IDENTIFIER)) )
	                    	{
	                    	    alt8 = 1;
	                    	}
	                    	else if ( (LA8_0 == TO) )
	                    	{
	                    	    int LA8_2 = input.LA(2);
	                    	    
	                    	    if ( ((LA8_2 >= DECIMAL_LITERAL && LA8_2 <= UNICODE_STRING_LITERAL)) )
	                    	    {
	                    	        alt8 = 1;
	                    	    }
	                    	}
	                    	switch (alt8) 
	                    	{
	                    	    case 1 :
	                    	        // Command.g:454:38: untyped_options
	                    	        {
	                    	        	PushFollow(FOLLOW_untyped_options_in_type_and_database_selection295);
	                    	        	untyped_options25 = untyped_options();
	                    	        	state._fsp--;
	
	                    	        	adaptor.AddChild(root_0, untyped_options25.Tree);
	
	                    	        }
	                    	        break;
	
	                    	}
	
	                    	// For DATABASES EXCLUDE db1 the call receives true, db1's identifier,
	                    	// true and a null list. Without EXCLUDE, the third argument is false.
	                    	// The multiple branch always passes true as the first argument.
	                    	retval.isLog = (type_multiple22 != null ? type_multiple22.isLog : default(System.Boolean));retval.database_selection = new RawDatabaseSelection(true, (identifier23 != null ? identifier23.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawIdentifier)), (EXCLUDE24 != null), (untyped_options25 != null ? untyped_options25.value : default(System.Collections.Generic.IList<ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption>)));
	
	                    }
	                    break;
	
	            }
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "type_and_database_selection"
	    public class type_single_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        public bool isLog;
	        private Antlr.Runtime.Tree.CommonTree tree;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "type_single"
	    // Command.g:456:1: type_single returns [bool isLog] : ( DATABASE | LOG | TRANSACTION );
	    public CommandParser.type_single_return type_single() {
	        // Maps the singular keyword to the isLog flag. DATABASE gives false, while LOG and
	        // TRANSACTION both give true, so those two keywords are interchangeable in the result
	        // and differ only in the tree.
	        CommandParser.type_single_return retval = new CommandParser.type_single_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken DATABASE26 = null;
	        Antlr.Runtime.IToken LOG27 = null;
	        Antlr.Runtime.IToken TRANSACTION28 = null;
	
	        Antlr.Runtime.Tree.CommonTree DATABASE26_tree=null;
	        Antlr.Runtime.Tree.CommonTree LOG27_tree=null;
	        Antlr.Runtime.Tree.CommonTree TRANSACTION28_tree=null;

	        try {
	            // The switch on LA(1) sets the branch. Any token other than the three keywords
	            // reaches the default case and throws before anything is consumed.
	            int alt10 = 3;
	            switch ( input.LA(1) ) 
	            {
	            case DATABASE:
	            	{
	                alt10 = 1;
	                }
	                break;
	            case LOG:
	            	{
	                alt10 = 2;
	                }
	                break;
	            case TRANSACTION:
	            	{
	                alt10 = 3;
	                }
	                break;
	            	default:
	            	    NoViableAltException nvae_d10s0 =
	            	        new NoViableAltException("", 10, 0, input);
	
	            	    throw nvae_d10s0;
	            }
	
	            switch (alt10) 
	            {
	                case 1 :
	                    // Command.g:457:3: DATABASE
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	DATABASE26=(Antlr.Runtime.IToken)Match(input,DATABASE,FOLLOW_DATABASE_in_type_single319); 
	                    		DATABASE26_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(DATABASE26));
	                    		adaptor.AddChild(root_0, DATABASE26_tree);
	                    	
	                    	retval.isLog = false;
	
	                    }
	                    break;
	                case 2 :
	                    // Command.g:458:5: LOG
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	LOG27=(Antlr.Runtime.IToken)Match(input,LOG,FOLLOW_LOG_in_type_single329); 
	                    		LOG27_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(LOG27));
	                    		adaptor.AddChild(root_0, LOG27_tree);
	                    	
	                    	retval.isLog = true;
	
	                    }
	                    break;
	                case 3 :
	                    // Command.g:459:5: TRANSACTION
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	TRANSACTION28=(Antlr.Runtime.IToken)Match(input,TRANSACTION,FOLLOW_TRANSACTION_in_type_single339); 
	                    		TRANSACTION28_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(TRANSACTION28));
	                    		adaptor.AddChild(root_0, TRANSACTION28_tree);
	                    	
	                    	retval.isLog = true;
	
	                    }
	                    break;
	
	            }
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "type_single"
	    public class type_multiple_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        public bool isLog;
	        private Antlr.Runtime.Tree.CommonTree tree;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "type_multiple"
	    // Command.g:461:1: type_multiple returns [bool isLog] : ( DATABASES | LOGS | TRANSACTIONS );
	    public CommandParser.type_multiple_return type_multiple() {
	        // Plural counterpart of type_single. DATABASES gives isLog false, and LOGS and
	        // TRANSACTIONS give true. Whether the selection is multiple comes from which of the
	        // two rules type_and_database_selection called, not from anything returned here.
	        CommandParser.type_multiple_return retval = new CommandParser.type_multiple_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken DATABASES29 = null;
	        Antlr.Runtime.IToken LOGS30 = null;
	        Antlr.Runtime.IToken TRANSACTIONS31 = null;
	
	        Antlr.Runtime.Tree.CommonTree DATABASES29_tree=null;
	        Antlr.Runtime.Tree.CommonTree LOGS30_tree=null;
	        Antlr.Runtime.Tree.CommonTree TRANSACTIONS31_tree=null;

	        try {
	            int alt11 = 3;
	            switch ( input.LA(1) ) 
	            {
	            case DATABASES:
	            	{
	                alt11 = 1;
	                }
	                break;
	            case LOGS:
	            	{
	                alt11 = 2;
	                }
	                break;
	            case TRANSACTIONS:
	            	{
	                alt11 = 3;
	                }
	                break;
	            	default:
	            	    NoViableAltException nvae_d11s0 =
	            	        new NoViableAltException("", 11, 0, input);
	
	            	    throw nvae_d11s0;
	            }
	
	            switch (alt11) 
	            {
	                case 1 :
	                    // Command.g:462:3: DATABASES
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	DATABASES29=(Antlr.Runtime.IToken)Match(input,DATABASES,FOLLOW_DATABASES_in_type_multiple362); 
	                    		DATABASES29_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(DATABASES29));
	                    		adaptor.AddChild(root_0, DATABASES29_tree);
	                    	
	                    	retval.isLog = false;
	
	                    }
	                    break;
	                case 2 :
	                    // Command.g:463:5: LOGS
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	LOGS30=(Antlr.Runtime.IToken)Match(input,LOGS,FOLLOW_LOGS_in_type_multiple372); 
	                    		LOGS30_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(LOGS30));
	                    		adaptor.AddChild(root_0, LOGS30_tree);
	                    	
	                    	retval.isLog = true;
	
	                    }
	                    break;
	                case 3 :
	                    // Command.g:464:5: TRANSACTIONS
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	TRANSACTIONS31=(Antlr.Runtime.IToken)Match(input,TRANSACTIONS,FOLLOW_TRANSACTIONS_in_type_multiple382); 
	                    		TRANSACTIONS31_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(TRANSACTIONS31));
	                    		adaptor.AddChild(root_0, TRANSACTIONS31_tree);
	                    	
	                    	retval.isLog = true;
	
	                    }
	                    break;
	
	            }
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "type_multiple"
	    public class untyped_options_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        /// <summary>
	        /// The list is created at the start of untyped_options. From then on it holds one
	        /// RawOption per comma-separated item, in input order.
	        /// </summary>
	        public System.Collections.Generic.IList<ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption> value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "untyped_options"
	    // Command.g:466:1: untyped_options returns [IList<RawOption> value] : u1= untyped_option ( COMMA u= untyped_option )* ;
	    public CommandParser.untyped_options_return untyped_options() {
	        // Reads one or more options separated by commas into a list. Options written without
	        // commas between them do not become separate entries; they are chained inside a single
	        // entry by untyped_option.
	        CommandParser.untyped_options_return retval = new CommandParser.untyped_options_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken COMMA32 = null;
	        CommandParser.untyped_option_return u1 = default(CommandParser.untyped_option_return);
	        CommandParser.untyped_option_return u = default(CommandParser.untyped_option_return);
	
	        Antlr.Runtime.Tree.CommonTree COMMA32_tree=null;
	
	                // Created before the try block, so the list exists before any option is
	                // parsed. The first untyped_option call is mandatory, which means a list
	                // returned normally holds at least one element.
	                retval.value = new List<RawOption>();
	            
	        try {
	            // Command.g:469:3: (u1= untyped_option ( COMMA u= untyped_option )* )
	            // Command.g:469:5: u1= untyped_option ( COMMA u= untyped_option )*
	            {
	            	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	            	PushFollow(FOLLOW_untyped_option_in_untyped_options412);
	            	// A leading comma, or a token that cannot start an option, fails inside this
	            	// first call. Only identifiers and TO can start an option.
	            	u1 = untyped_option();
	            	state._fsp--;
	
	            	adaptor.AddChild(root_0, u1.Tree);
	            	retval.value.Add((u1 != null ? u1.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption)));
	            	// Command.g:470:5: ( COMMA u= untyped_option )*
	            	while (true) 
	            	{
	            	    int alt12 = 2;
	            	    int LA12_0 = input.LA(1);
	            	    
	            	    // The loop runs again only on a comma. INIT, NOSKIP, STATS = 10 yields
	            	    // three entries. INIT NOSKIP yields one entry whose RawKeywordOption for
	            	    // INIT carries NOSKIP as its chained option.
	            	    if ( (LA12_0 == COMMA) )
	            	    {
	            	        alt12 = 1;
	            	    }
	            	    
	
	            	    if (alt12 != 1)
	            	    {
	            	        break;
	            	    }
	            	    // Command.g:470:6: COMMA u= untyped_option
	            	    COMMA32=(Antlr.Runtime.IToken)Match(input,COMMA,FOLLOW_COMMA_in_untyped_options417); 
	            	    	// Commas stay in the tree as leaves between the options' subtrees,
	            	    	// even though the list holds only the options.
	            	    	COMMA32_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(COMMA32));
	            	    	adaptor.AddChild(root_0, COMMA32_tree);
	            	    
	            	    PushFollow(FOLLOW_untyped_option_in_untyped_options421);
	            	    u = untyped_option();
	            	    state._fsp--;
	
	            	    adaptor.AddChild(root_0, u.Tree);
	            	    // Each option is appended after its whole chain has been parsed, so list
	            	    // order follows the order of the comma-separated items.
	            	    retval.value.Add((u != null ? u.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption)));
	            	}
	
	
	            }
	
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "untyped_options"
	    public class untyped_option_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "untyped_option"
	    // Command.g:472:1: untyped_option returns [RawOption value] : ( identifier ( untyped_option )? | identifier literal ( untyped_option )? | TO literal ( untyped_option )? | identifier EQUALS literal ( untyped_option )? );
	    public CommandParser.untyped_option_return untyped_option() {
	        // Parses one option plus, optionally, a following option with no comma between them,
	        // nesting that follower inside the result. There are four forms: a bare keyword, a
	        // keyword followed directly by a literal, TO followed by a literal, and a keyword,
	        // equals sign and literal. A run of n options without commas nests n levels deep, both
	        // in the result and on the call stack.
	        CommandParser.untyped_option_return retval = new CommandParser.untyped_option_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken TO36 = null;
	        Antlr.Runtime.IToken EQUALS39 = null;
	        CommandParser.identifier_return identifier33 = default(CommandParser.identifier_return);
	        CommandParser.untyped_option_return untyped_option34 = default(CommandParser.untyped_option_return);
	        CommandParser.identifier_return identifier35 = default(CommandParser.identifier_return);
	        CommandParser.literal_return literal37 = default(CommandParser.literal_return);
	        CommandParser.untyped_option_return untyped_option38 = default(CommandParser.untyped_option_return);
	        CommandParser.literal_return literal40 = default(CommandParser.literal_return);
	        CommandParser.untyped_option_return untyped_option41 = default(CommandParser.untyped_option_return);
	        CommandParser.literal_return literal42 = default(CommandParser.literal_return);
	        CommandParser.untyped_option_return untyped_option43 = default(CommandParser.untyped_option_return);
	        CommandParser.identifier_return identifier44 = default(CommandParser.identifier_return);
	        CommandParser.literal_return literal45 = default(CommandParser.literal_return);
	        CommandParser.untyped_option_return untyped_option46 = default(CommandParser.untyped_option_return);
	
	
	        Antlr.Runtime.Tree.CommonTree TO36_tree=null;
	        Antlr.Runtime.Tree.CommonTree EQUALS39_tree=null;

	        try {
	            int alt20 = 4;
	            int LA20_0 = input.LA(1);
	            
	            // Three of the four forms start with an identifier, so the second token decides
	            // between them. A literal next means keyword-plus-argument (2), EQUALS means
	            // keyword = value (4), and the tokens listed for 1 mean a bare keyword.
	            // BRACKETED_IDENTIFIER and QUOTED_IDENTIFIER below use the same table.
	            if ( (LA20_0 == BASIC_IDENTIFIER) )
	            {
	                switch ( input.LA(2) ) 
	                {
	                // These are the tokens that may end a bare keyword: the end of input, the
	                // start of another clause (TO, WITH, FROM), a comma before the next list item,
	                // or another identifier that will be chained as the next option.
	                case EOF:
	                case TO:
	                case WITH:
	                case FROM:
	                case COMMA:
	                case BASIC_IDENTIFIER:
	                case BRACKETED_IDENTIFIER:
	                case QUOTED_IDENTIFIER:
	                	{
	                    alt20 = 1;
	                    }
	                    break;
	                case DECIMAL_LITERAL:
	                case HEX_LITERAL:
	                case SUFFIXED_DECIMAL_LITERAL:
	                case ASCII_STRING_LITERAL:
	                case UNICODE_STRING_LITERAL:
	                	{
	                    alt20 = 2;
	                    }
	                    break;
	                case EQUALS:
	                	{
	                    alt20 = 4;
	                    }
	                    break;
	                	// Any other second token fails here, for example DASH or a bracket token
	                	// right after an identifier. So does a keyword such as BACKUP appearing
	                	// mid-options.
	                	default:
	                	    NoViableAltException nvae_d20s1 =
	                	        new NoViableAltException("", 17, 1, input);
	
	                	    throw nvae_d20s1;
	                }
	
	            }
	            else if ( (LA20_0 == BRACKETED_IDENTIFIER) )
	            {
	                switch ( input.LA(2) ) 
	                {
	                case EOF:
	                case TO:
	                case WITH:
	                case FROM:
	                case COMMA:
	                case BASIC_IDENTIFIER:
	                case BRACKETED_IDENTIFIER:
	                case QUOTED_IDENTIFIER:
	                	{
	                    alt20 = 1;
	                    }
	                    break;
	                case DECIMAL_LITERAL:
	                case HEX_LITERAL:
	                case SUFFIXED_DECIMAL_LITERAL:
	                case ASCII_STRING_LITERAL:
	                case UNICODE_STRING_LITERAL:
	                	{
	                    alt20 = 2;
	                    }
	                    break;
	                case EQUALS:
	                	{
	                    alt20 = 4;
	                    }
	                    break;
	                	default:
	                	    NoViableAltException nvae_d20s2 =
	                	        new NoViableAltException("", 17, 2, input);
	
	                	    throw nvae_d20s2;
	                }
	
	            }
	            else if ( (LA20_0 == QUOTED_IDENTIFIER) )
	            {
	                switch ( input.LA(2) ) 
	                {
	                case EOF:
	                case TO:
	                case WITH:
	                case FROM:
	                case COMMA:
	                case BASIC_IDENTIFIER:
	                case BRACKETED_IDENTIFIER:
	                case QUOTED_IDENTIFIER:
	                	{
	                    alt20 = 1;
	                    }
	                    break;
	                case DECIMAL_LITERAL:
	                case HEX_LITERAL:
	                case SUFFIXED_DECIMAL_LITERAL:
	                case ASCII_STRING_LITERAL:
	                case UNICODE_STRING_LITERAL:
	                	{
	                    alt20 = 2;
	                    }
	                    break;
	                case EQUALS:
	                	{
	                    alt20 = 4;
	                    }
	                    break;
	                	default:
	                	    NoViableAltException nvae_d20s3 =
	                	        new NoViableAltException("", 17, 3, input);
	
	                	    throw nvae_d20s3;
	                }
	
	            }
	            else if ( (LA20_0 == TO) )
	            {
	                // TO is the one keyword token that can start an option. One token suffices
	                // because no other form begins with TO.
	                alt20 = 3;
	            }
	            else 
	            {
	                // Anything that is neither an identifier nor TO cannot start an option, for
	                // example a literal with no keyword before it.
	                NoViableAltException nvae_d20s0 =
	                    new NoViableAltException("", 17, 0, input);
	
	                throw nvae_d20s0;
	            }
	            switch (alt20) 
	            {
	                case 1 :
	                    // Command.g:473:3: identifier ( untyped_option )?
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_identifier_in_untyped_option448);
	                    	identifier33 = identifier();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, identifier33.Tree);
	                    	// Command.g:473:15: ( untyped_option )?
	                    	int alt13 = 2;
	                    	int LA13_0 = input.LA(1);
	                    	
	                    	// A chained option follows when the next token is an identifier, or is
	                    	// TO with a literal after it. A TO followed by an identifier is left
	                    	// for the enclosing command. For FORMAT TO 'f', FORMAT chains the
	                    	// option TO 'f'.
	                    	if ( ((LA13_0 >= BASIC_IDENTIFIER && LA13_0 <= QUOTED_IDENTIFIER)) )
	                    	{
	                    	    alt13 = 1;
	                    	}
	                    	else if ( (LA13_0 == TO) )
	                    	{
	                    	    int LA13_2 = input.LA(2);
	                    	    
	                    	    if ( ((LA13_2 >= DECIMAL_LITERAL && LA13_2 <= UNICODE_STRING_LITERAL)) )
	                    	    {
	                    	        alt13 = 1;
	                    	    }
	                    	}
	                    	switch (alt13) 
	                    	{
	                    	    case 1 :
	                    	        // Command.g:473:16: untyped_option
	                    	        {
	                    	        	PushFollow(FOLLOW_untyped_option_in_untyped_option452);
	                    	        	untyped_option34 = untyped_option();
	                    	        	state._fsp--;
	
	                    	        	adaptor.AddChild(root_0, untyped_option34.Tree);
	
	                    	        }
	                    	        break;
	
	                    	}
	
	                    	// A bare keyword becomes RawKeywordOption. Its second argument is the
	                    	// chained option, or null when the chain ends. So A B gives
	                    	// RawKeywordOption(A, RawKeywordOption(B, null)).
	                    	retval.value = new RawKeywordOption((identifier33 != null ? identifier33.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawIdentifier)),
	                    					(untyped_option34 != null ? untyped_option34.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption)));
	
	                    }
	                    break;
	                case 2 :
	                    // Command.g:475:5: identifier literal ( untyped_option )?
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_identifier_in_untyped_option465);
	                    	identifier35 = identifier();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, identifier35.Tree);
	                    	PushFollow(FOLLOW_literal_in_untyped_option469);
	                    	literal37 = literal();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, literal37.Tree);
	                    	// Command.g:475:25: ( untyped_option )?
	                    	int alt14 = 2;
	                    	int LA14_0 = input.LA(1);
	                    	
	                    	if ( ((LA14_0 >= BASIC_IDENTIFIER && LA14_0 <= QUOTED_IDENTIFIER)) )
	                    	{
	                    	    alt14 = 1;
	                    	}
	                    	else if ( (LA14_0 == TO) )
	                    	{
	                    	    int LA14_2 = input.LA(2);
	                    	    
	                    	    if ( ((LA14_2 >= DECIMAL_LITERAL && LA14_2 <= UNICODE_STRING_LITERAL)) )
	                    	    {
	                    	        alt14 = 1;
	                    	    }
	                    	}
	                    	switch (alt14) 
	                    	{
	                    	    case 1 :
	                    	        // Command.g:475:26: untyped_option
	                    	        {
	                    	        	PushFollow(FOLLOW_untyped_option_in_untyped_option473);
	                    	        	untyped_option38 = untyped_option();
	                    	        	state._fsp--;
	
	                    	        	adaptor.AddChild(root_0, untyped_option38.Tree);
	
	                    	        }
	                    	        break;
	
	                    	}
	
	                    	// The false argument records that no equals sign was written. For
	                    	// BLOCKSIZE 512, the keyword and the integer literal are kept, and any
	                    	// following option is chained after them.
	                    	retval.value = new RawKeywordArgumentOption((identifier35 != null ? identifier35.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawIdentifier)),
	                    					false,
	                    					(literal37 != null ? literal37.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawLiteral)),
	                    					(untyped_option38 != null ? untyped_option38.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption)));
	
	                    }
	                    break;
	                case 3 :
	                    // Command.g:480:5: TO literal ( untyped_option )?
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	TO36=(Antlr.Runtime.IToken)Match(input,TO,FOLLOW_TO_in_untyped_option489); 
	                    		TO36_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(TO36));
	                    		adaptor.AddChild(root_0, TO36_tree);
	                    	
	                    	PushFollow(FOLLOW_literal_in_untyped_option493);
	                    	literal40 = literal();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, literal40.Tree);
	                    	// Command.g:480:15: ( untyped_option )?
	                    	int alt15 = 2;
	                    	int LA15_0 = input.LA(1);
	                    	
	                    	if ( ((LA15_0 >= BASIC_IDENTIFIER && LA15_0 <= QUOTED_IDENTIFIER)) )
	                    	{
	                    	    alt15 = 1;
	                    	}
	                    	else if ( (LA15_0 == TO) )
	                    	{
	                    	    int LA15_2 = input.LA(2);
	                    	    
	                    	    if ( ((LA15_2 >= DECIMAL_LITERAL && LA15_2 <= UNICODE_STRING_LITERAL)) )
	                    	    {
	                    	        alt15 = 1;
	                    	    }
	                    	}
	                    	switch (alt15) 
	                    	{
	                    	    case 1 :
	                    	        // Command.g:480:16: untyped_option
	                    	        {
	                    	        	PushFollow(FOLLOW_untyped_option_in_untyped_option497);
	                    	        	untyped_option41 = untyped_option();
	                    	        	state._fsp--;
	
	                    	        	adaptor.AddChild(root_0, untyped_option41.Tree);
	
	                    	        }
	                    	        break;
	
	                    	}
	
	                    	// TO is given an identifier node built from its own token text and
	                    	// Span. Downstream code therefore sees TO 'f' in the same shape as a
	                    	// keyword argument option without an equals sign.
	                    	retval.value = new RawKeywordArgumentOption(new RawBasicIdentifier(SpanFromToken(TO36), (TO36 != null ? TO36.Text : null)),
	                    					false,
	                    					(literal40 != null ? literal40.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawLiteral)),
	                    					(untyped_option41 != null ? untyped_option41.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption)));
	
	                    }
	                    break;
	                case 4 :
	                    // Command.g:485:5: identifier EQUALS literal ( untyped_option )?
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_identifier_in_untyped_option510);
	                    	identifier44 = identifier();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, identifier44.Tree);
	                    	// Branch 4 was chosen because LA(2) was EQUALS, so this match does not
	                    	// fail. The matched sign is recorded only as the true flag in the
	                    	// result.
	                    	EQUALS39=(Antlr.Runtime.IToken)Match(input,EQUALS,FOLLOW_EQUALS_in_untyped_option512); 
	                    		EQUALS39_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(EQUALS39));
	                    		adaptor.AddChild(root_0, EQUALS39_tree);
	                    	
	                    	PushFollow(FOLLOW_literal_in_untyped_option516);
	                    	literal45 = literal();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, literal45.Tree);
	                    	// Command.g:485:30: ( untyped_option )?
	                    	int alt16 = 2;
	                    	int LA16_0 = input.LA(1);
	                    	
	                    	if ( ((LA16_0 >= BASIC_IDENTIFIER && LA16_0 <= QUOTED_IDENTIFIER)) )
	                    	{
	                    	    alt16 = 1;
	                    	}
	                    	else if ( (LA16_0 == TO) )
	                    	{
	                    	    int LA16_2 = input.LA(2);
	                    	    
	                    	    if ( ((LA16_2 >= DECIMAL_LITERAL && LA16_2 <= UNICODE_STRING_LITERAL)) )
	                    	    {
	                    	        alt16 = 1;
	                    	    }
	                    	}
	                    	switch (alt16) 
	                    	{
	                    	    case 1 :
	                    	        // Command.g:485:31: untyped_option
	                    	        {
	                    	        	PushFollow(FOLLOW_untyped_option_in_untyped_option520);
	                    	        	untyped_option46 = untyped_option();
	                    	        	state._fsp--;
	
	                    	        	adaptor.AddChild(root_0, untyped_option46.Tree);
	
	                    	        }
	                    	        break;
	
	                    	}
	
	                    	// Passes true for the equals sign. NAME = 'x' INIT becomes
	                    	// RawKeywordArgumentOption(NAME, true, 'x', RawKeywordOption(INIT,
	                    	// null)).
	                    	retval.value = new RawKeywordArgumentOption((identifier44 != null ? identifier44.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawIdentifier)),
	                    					true,
	                    					(literal45 != null ? literal45.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawLiteral)),
	                    					(untyped_option46 != null ? untyped_option46.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawOption)));
	
	                    }
	                    break;
	
	            }
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "untyped_option"
	    public class literal_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawLiteral value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "literal"
	    // Command.g:494:1: literal returns [RawLiteral value] : ( integer_literal | string_literal );
	    public CommandParser.literal_return literal() {
	        // Chooses between integer and string literals from one token, and returns the
	        // subrule's value typed as the common base RawLiteral.
	        CommandParser.literal_return retval = new CommandParser.literal_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        CommandParser.integer_literal_return integer_literal47 = default(CommandParser.integer_literal_return);
	        CommandParser.string_literal_return string_literal48 = default(CommandParser.string_literal_return);
	
	        

	        try {
	            int alt21 = 2;
	            int LA21_0 = input.LA(1);
	            
	            // Types 24 to 26 are the integer forms and 27 to 28 the string forms. A new
	            // literal token type must fall inside the right range, or be tested separately
	            // here.
	            if ( ((LA21_0 >= DECIMAL_LITERAL && LA21_0 <= SUFFIXED_DECIMAL_LITERAL)) )
	            {
	                alt21 = 1;
	            }
	            else if ( ((LA21_0 >= ASCII_STRING_LITERAL && LA21_0 <= UNICODE_STRING_LITERAL)) )
	            {
	                alt21 = 2;
	            }
	            else 
	            {
	                NoViableAltException nvae_d21s0 =
	                    new NoViableAltException("", 18, 0, input);
	
	                throw nvae_d21s0;
	            }
	            switch (alt21) 
	            {
	                case 1 :
	                    // Command.g:495:3: integer_literal
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_integer_literal_in_literal1351);
	                    	integer_literal47 = integer_literal();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, integer_literal47.Tree);
	                    	retval.value = (integer_literal47 != null ? integer_literal47.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawIntegerLiteral));
	
	                    }
	                    break;
	                case 2 :
	                    // Command.g:496:5: string_literal
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_string_literal_in_literal1361);
	                    	string_literal48 = string_literal();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, string_literal48.Tree);
	                    	retval.value = (string_literal48 != null ? string_literal48.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawStringLiteral));
	
	                    }
	                    break;
	
	            }
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "literal"
	    public class integer_literal_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawIntegerLiteral value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "integer_literal"
	    // Command.g:498:1: integer_literal returns [RawIntegerLiteral value] : ( DECIMAL_LITERAL | HEX_LITERAL | SUFFIXED_DECIMAL_LITERAL );
	    public CommandParser.integer_literal_return integer_literal() {
	        // Turns one numeric token into a RawIntegerLiteral whose digits and NumberStyles tell
	        // later code how to parse the text. The text is not converted to a number in this
	        // rule, so overflow can only surface where the digits are parsed.
	        CommandParser.integer_literal_return retval = new CommandParser.integer_literal_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken DECIMAL_LITERAL49 = null;
	        Antlr.Runtime.IToken HEX_LITERAL50 = null;
	        Antlr.Runtime.IToken SUFFIXED_DECIMAL_LITERAL51 = null;
	
	        Antlr.Runtime.Tree.CommonTree DECIMAL_LITERAL49_tree=null;
	        Antlr.Runtime.Tree.CommonTree HEX_LITERAL50_tree=null;
	        Antlr.Runtime.Tree.CommonTree SUFFIXED_DECIMAL_LITERAL51_tree=null;

	        try {
	            int alt22 = 3;
	            switch ( input.LA(1) ) 
	            {
	            case DECIMAL_LITERAL:
	            	{
	                alt22 = 1;
	                }
	                break;
	            case HEX_LITERAL:
	            	{
	                alt22 = 2;
	                }
	                break;
	            case SUFFIXED_DECIMAL_LITERAL:
	            	{
	                alt22 = 3;
	                }
	                break;
	            	default:
	            	    NoViableAltException nvae_d22s0 =
	            	        new NoViableAltException("", 19, 0, input);
	
	            	    throw nvae_d22s0;
	            }
	
	            switch (alt22) 
	            {
	                case 1 :
	                    // Command.g:499:3: DECIMAL_LITERAL
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	DECIMAL_LITERAL49=(Antlr.Runtime.IToken)Match(input,DECIMAL_LITERAL,FOLLOW_DECIMAL_LITERAL_in_integer_literal1384); 
	                    		DECIMAL_LITERAL49_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(DECIMAL_LITERAL49));
	                    		adaptor.AddChild(root_0, DECIMAL_LITERAL49_tree);
	                    	
	                    	// The whole token text is kept, and AllowLeadingSign permits a sign if
	                    	// the token text contains one.
	                    	retval.value = new RawIntegerLiteral(SpanFromToken(DECIMAL_LITERAL49), (DECIMAL_LITERAL49 != null ? DECIMAL_LITERAL49.Text : null), NumberStyles.AllowLeadingSign);
	
	                    }
	                    break;
	                case 2 :
	                    // Command.g:501:5: HEX_LITERAL
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	HEX_LITERAL50=(Antlr.Runtime.IToken)Match(input,HEX_LITERAL,FOLLOW_HEX_LITERAL_in_integer_literal1394); 
	                    		HEX_LITERAL50_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(HEX_LITERAL50));
	                    		adaptor.AddChild(root_0, HEX_LITERAL50_tree);
	                    	
	                    	// Drops the first two characters and passes only the digits with
	                    	// AllowHexSpecifier. The .NET parsers accept no prefix under that
	                    	// style, so 0x1F must become 1F. The text must have at least two
	                    	// characters.
	                    	retval.value = new RawIntegerLiteral(SpanFromToken(HEX_LITERAL50), (HEX_LITERAL50 != null ? HEX_LITERAL50.Text : null).Substring(2, (HEX_LITERAL50 != null ? HEX_LITERAL50.Text : null).Length - 2), NumberStyles.AllowHexSpecifier);
	
	                    }
	                    break;
	                case 3 :
	                    // Command.g:502:5: SUFFIXED_DECIMAL_LITERAL
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	SUFFIXED_DECIMAL_LITERAL51=(Antlr.Runtime.IToken)Match(input,SUFFIXED_DECIMAL_LITERAL,FOLLOW_SUFFIXED_DECIMAL_LITERAL_in_integer_literal1404); 
	                    		SUFFIXED_DECIMAL_LITERAL51_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(SUFFIXED_DECIMAL_LITERAL51));
	                    		adaptor.AddChild(root_0, SUFFIXED_DECIMAL_LITERAL51_tree);
	                    	
	                    	// Splits the text at its last character. For 100K, the digits are 100
	                    	// and the suffix character is K, and the digits are parsed with
	                    	// AllowLeadingSign. The span still covers all of the original text,
	                    	// suffix included.
	                    	retval.value = new RawSuffixedIntegerLiteral(SpanFromToken(SUFFIXED_DECIMAL_LITERAL51), (SUFFIXED_DECIMAL_LITERAL51 != null ? SUFFIXED_DECIMAL_LITERAL51.Text : null).Substring(0, (SUFFIXED_DECIMAL_LITERAL51 != null ? SUFFIXED_DECIMAL_LITERAL51.Text : null).Length - 1), NumberStyles.AllowLeadingSign, (SUFFIXED_DECIMAL_LITERAL51 != null ? SUFFIXED_DECIMAL_LITERAL51.Text : null)[(SUFFIXED_DECIMAL_LITERAL51 != null ? SUFFIXED_DECIMAL_LITERAL51.Text : null).Length - 1]);
	
	                    }
	                    break;
	
	            }
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "integer_literal"
	    public class string_literal_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawStringLiteral value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "string_literal"
	    // Command.g:504:1: string_literal returns [RawStringLiteral value] : ( ASCII_STRING_LITERAL | UNICODE_STRING_LITERAL );
	    public CommandParser.string_literal_return string_literal() {
	        // Produces the content of an ASCII or Unicode string literal with its delimiters
	        // removed and quote escapes undone. Both kinds yield the same RawStringLiteral type,
	        // so later code cannot tell which form was written.
	        CommandParser.string_literal_return retval = new CommandParser.string_literal_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken ASCII_STRING_LITERAL52 = null;
	        Antlr.Runtime.IToken UNICODE_STRING_LITERAL53 = null;
	
	        Antlr.Runtime.Tree.CommonTree ASCII_STRING_LITERAL52_tree=null;
	        Antlr.Runtime.Tree.CommonTree UNICODE_STRING_LITERAL53_tree=null;

	        try {
	            int alt23 = 2;
	            int LA23_0 = input.LA(1);
	            
	            if ( (LA23_0 == ASCII_STRING_LITERAL) )
	            {
	                alt23 = 1;
	            }
	            else if ( (LA23_0 == UNICODE_STRING_LITERAL) )
	            {
	                alt23 = 2;
	            }
	            else 
	            {
	                NoViableAltException nvae_d23s0 =
	                    new NoViableAltException("", 20, 0, input);
	
	                throw nvae_d23s0;
	            }
	            switch (alt23) 
	            {
	                case 1 :
	                    // Command.g:505:3: ASCII_STRING_LITERAL
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	ASCII_STRING_LITERAL52=(Antlr.Runtime.IToken)Match(input,ASCII_STRING_LITERAL,FOLLOW_ASCII_STRING_LITERAL_in_string_literal1521); 
	                    		ASCII_STRING_LITERAL52_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(ASCII_STRING_LITERAL52));
	                    		adaptor.AddChild(root_0, ASCII_STRING_LITERAL52_tree);
	                    	
	                    	// Removes the first and last characters, then turns each doubled
	                    	// single quote into one. 'it''s' gives it's. The text needs at least
	                    	// two characters, or Substring throws ArgumentOutOfRangeException.
	                    	// That exception is not a RecognitionException and passes straight
	                    	// through the catch below.
	                    	retval.value = new RawStringLiteral(SpanFromToken(ASCII_STRING_LITERAL52), (ASCII_STRING_LITERAL52 != null ? ASCII_STRING_LITERAL52.Text : null).Substring(1, (ASCII_STRING_LITERAL52 != null ? ASCII_STRING_LITERAL52.Text : null).Length - 2).Replace("\'\'", "\'"));
	
	                    }
	                    break;
	                case 2 :
	                    // Command.g:507:5: UNICODE_STRING_LITERAL
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	UNICODE_STRING_LITERAL53=(Antlr.Runtime.IToken)Match(input,UNICODE_STRING_LITERAL,FOLLOW_UNICODE_STRING_LITERAL_in_string_literal1531); 
	                    		UNICODE_STRING_LITERAL53_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(UNICODE_STRING_LITERAL53));
	                    		adaptor.AddChild(root_0, UNICODE_STRING_LITERAL53_tree);
	                    	
	                    	// Removes the first two characters and the last one, then collapses
	                    	// doubled quotes. N'abc' gives abc. The span is computed from the full
	                    	// token, so it covers the prefix and the quotes as well.
	                    	retval.value = new RawStringLiteral(SpanFromToken(UNICODE_STRING_LITERAL53), (UNICODE_STRING_LITERAL53 != null ? UNICODE_STRING_LITERAL53.Text : null).Substring(2, (UNICODE_STRING_LITERAL53 != null ? UNICODE_STRING_LITERAL53.Text : null).Length - 3).Replace("\'\'", "\'"));
	
	                    }
	                    break;
	
	            }
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "string_literal"
	    public class identifier_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawIdentifier value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "identifier"
	    // Command.g:509:1: identifier returns [RawIdentifier value] : ( basic_identifier | bracketed_identifier | quoted_identifier );
	    public CommandParser.identifier_return identifier() {
	        // Dispatches on the token type, one of three identifier forms, and returns the
	        // subrule's value typed as RawIdentifier. Callers therefore receive a
	        // RawBasicIdentifier, RawBracketedIdentifier or RawQuotedIdentifier.
	        CommandParser.identifier_return retval = new CommandParser.identifier_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        CommandParser.basic_identifier_return basic_identifier54 = default(CommandParser.basic_identifier_return);
	        CommandParser.bracketed_identifier_return bracketed_identifier55 = default(CommandParser.bracketed_identifier_return);
	        CommandParser.quoted_identifier_return quoted_identifier56 = default(CommandParser.quoted_identifier_return);

	        try {
	            int alt24 = 3;
	            switch ( input.LA(1) ) 
	            {
	            case BASIC_IDENTIFIER:
	            	{
	                alt24 = 1;
	                }
	                break;
	            case BRACKETED_IDENTIFIER:
	            	{
	                alt24 = 2;
	                }
	                break;
	            case QUOTED_IDENTIFIER:
	            	{
	                alt24 = 3;
	                }
	                break;
	            	default:
	            	    NoViableAltException nvae_d24s0 =
	            	        new NoViableAltException("", 21, 0, input);
	
	            	    throw nvae_d24s0;
	            }
	
	            switch (alt24) 
	            {
	                case 1 :
	                    // Command.g:510:3: basic_identifier
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_basic_identifier_in_identifier1622);
	                    	basic_identifier54 = basic_identifier();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, basic_identifier54.Tree);
	                    	retval.value = (basic_identifier54 != null ? basic_identifier54.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawBasicIdentifier));
	
	                    }
	                    break;
	                case 2 :
	                    // Command.g:511:5: bracketed_identifier
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_bracketed_identifier_in_identifier1632);
	                    	bracketed_identifier55 = bracketed_identifier();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, bracketed_identifier55.Tree);
	                    	retval.value = (bracketed_identifier55 != null ? bracketed_identifier55.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawBracketedIdentifier));
	
	                    }
	                    break;
	                case 3 :
	                    // Command.g:512:5: quoted_identifier
	                    {
	                    	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	                    	PushFollow(FOLLOW_quoted_identifier_in_identifier1642);
	                    	quoted_identifier56 = quoted_identifier();
	                    	state._fsp--;
	
	                    	adaptor.AddChild(root_0, quoted_identifier56.Tree);
	                    	retval.value = (quoted_identifier56 != null ? quoted_identifier56.value : default(ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawQuotedIdentifier));
	
	                    }
	                    break;
	
	            }
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "identifier"
	    public class basic_identifier_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawBasicIdentifier value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "basic_identifier"
	    // Command.g:516:1: basic_identifier returns [RawBasicIdentifier value] : BASIC_IDENTIFIER ;
	    public CommandParser.basic_identifier_return basic_identifier() {
	        // Keeps the token text unchanged together with its span. No case folding or trimming
	        // happens here.
	        CommandParser.basic_identifier_return retval = new CommandParser.basic_identifier_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken BASIC_IDENTIFIER57 = null;
	
	        Antlr.Runtime.Tree.CommonTree BASIC_IDENTIFIER57_tree=null;

	        try {
	            // Command.g:517:3: ( BASIC_IDENTIFIER )
	            // Command.g:517:5: BASIC_IDENTIFIER
	            {
	            	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	            	BASIC_IDENTIFIER57=(Antlr.Runtime.IToken)Match(input,BASIC_IDENTIFIER,FOLLOW_BASIC_IDENTIFIER_in_basic_identifier1665); 
	            		BASIC_IDENTIFIER57_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(BASIC_IDENTIFIER57));
	            		adaptor.AddChild(root_0, BASIC_IDENTIFIER57_tree);
	            	
	            	retval.value = new RawBasicIdentifier(SpanFromToken(BASIC_IDENTIFIER57), (BASIC_IDENTIFIER57 != null ? BASIC_IDENTIFIER57.Text : null));
	
	            }
	
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "basic_identifier"
	    public class bracketed_identifier_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawBracketedIdentifier value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "bracketed_identifier"
	    // Command.g:519:1: bracketed_identifier returns [RawBracketedIdentifier value] : BRACKETED_IDENTIFIER ;
	    public CommandParser.bracketed_identifier_return bracketed_identifier() {
	        // Removes the surrounding brackets and turns each doubled closing bracket into one.
	        // [a]]b] gives a]b. Opening brackets inside the name need no escape and are left as
	        // they are.
	        CommandParser.bracketed_identifier_return retval = new CommandParser.bracketed_identifier_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken BRACKETED_IDENTIFIER58 = null;
	
	        Antlr.Runtime.Tree.CommonTree BRACKETED_IDENTIFIER58_tree=null;

	        try {
	            // Command.g:520:3: ( BRACKETED_IDENTIFIER )
	            // Command.g:520:5: BRACKETED_IDENTIFIER
	            {
	            	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	            	BRACKETED_IDENTIFIER58=(Antlr.Runtime.IToken)Match(input,BRACKETED_IDENTIFIER,FOLLOW_BRACKETED_IDENTIFIER_in_bracketed_identifier1688); 
	            		BRACKETED_IDENTIFIER58_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(BRACKETED_IDENTIFIER58));
	            		adaptor.AddChild(root_0, BRACKETED_IDENTIFIER58_tree);
	            	
	            	retval.value = new RawBracketedIdentifier(SpanFromToken(BRACKETED_IDENTIFIER58), (BRACKETED_IDENTIFIER58 != null ? BRACKETED_IDENTIFIER58.Text : null).Substring(1, (BRACKETED_IDENTIFIER58 != null ? BRACKETED_IDENTIFIER58.Text : null).Length - 2).Replace("]]", "]"));
	
	            }
	
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "bracketed_identifier"
	    public class quoted_identifier_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.IToken> {
	        private Antlr.Runtime.Tree.CommonTree tree;
	        public ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate.RawQuotedIdentifier value;
	        
	        public object Tree {
	            get { return this.tree; }
	            set { this.tree = (Antlr.Runtime.Tree.CommonTree) value; }
	        }
	    }
	    // $ANTLR start "quoted_identifier"
	    // Command.g:522:1: quoted_identifier returns [RawQuotedIdentifier value] : QUOTED_IDENTIFIER ;
	    public CommandParser.quoted_identifier_return quoted_identifier() {
	        // Removes the surrounding double quotes and turns each doubled double quote into one.
	        // "a""b" gives a"b. stored_procedure_parameter_contents reuses this rule.
	        CommandParser.quoted_identifier_return retval = new CommandParser.quoted_identifier_return();
	        retval.Start = input.LT(1);
	
	        Antlr.Runtime.Tree.CommonTree root_0 = null;
	
	        Antlr.Runtime.IToken QUOTED_IDENTIFIER59 = null;
	
	        Antlr.Runtime.Tree.CommonTree QUOTED_IDENTIFIER59_tree=null;

	        try {
	            // Command.g:523:3: ( QUOTED_IDENTIFIER )
	            // Command.g:523:5: QUOTED_IDENTIFIER
	            {
	            	root_0 = (Antlr.Runtime.Tree.CommonTree) adaptor.Nil();
	
	
	            	QUOTED_IDENTIFIER59=(Antlr.Runtime.IToken)Match(input,QUOTED_IDENTIFIER,FOLLOW_QUOTED_IDENTIFIER_in_quoted_identifier1711); 
	            		QUOTED_IDENTIFIER59_tree = ((Antlr.Runtime.Tree.CommonTree)adaptor.Create(QUOTED_IDENTIFIER59));
	            		adaptor.AddChild(root_0, QUOTED_IDENTIFIER59_tree);
	            	
	            	retval.value = new RawQuotedIdentifier(SpanFromToken(QUOTED_IDENTIFIER59), (QUOTED_IDENTIFIER59 != null ? QUOTED_IDENTIFIER59.Text : null).Substring(1, (QUOTED_IDENTIFIER59 != null ? QUOTED_IDENTIFIER59.Text : null).Length - 2).Replace("\"\"", "\""));
	
	            }
	
	            retval.Stop = input.LT(-1);
	
	            	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.RulePostProcessing(root_0);
	            	adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
	
	        } catch (Antlr.Runtime.RecognitionException re) {
	            ReportError(re);
	            Recover(input,re);
	    	retval.Tree = (Antlr.Runtime.Tree.CommonTree) adaptor.ErrorNode(input, (Antlr.Runtime.IToken) retval.Start, input.LT(-1), re);
	        }
	        finally {
	        }
	        return retval;
	    }
	    // $ANTLR end "quoted_identifier"

	    private static Span SpanFromToken(Antlr.Runtime.IToken token)
	    {
	        int line = token.Line - 1;
	        // Start and end share one line, and the end column is the start column plus the text
	        // length. The span assumes the token text contains no line break.
	        return new Span(line, token.CharPositionInLine, line, token.CharPositionInLine + token.Text.Length);
	    }

	    
	    private void InitializeCyclicDFAs()
	    {
	    }
	 

	    /// <summary>
	    /// Each set marks, by bit index, the token types that may follow a given match or rule call
	    /// inside a rule. Match and PushFollow hand them to the runtime's recovery code. Each field
	    /// name records the element and rule it belongs to, so these sets must change together with
	    /// the rule code that refers to them.
	    /// </summary>
	    public static readonly Antlr.Runtime.BitSet FOLLOW_string_literal_in_stored_procedure_parameter98 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_DASH_in_stored_procedure_parameter_contents122 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000020UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_SQL_in_stored_procedure_parameter_contents124 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000080000000UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_quoted_identifier_in_stored_procedure_parameter_contents126 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_backup_command_in_command149 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_restore_command_in_command159 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_BACKUP_in_backup_command182 = new Antlr.Runtime.BitSet(new ulong[]{0x000000000003F000UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_type_and_database_selection_in_backup_command184 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000182UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_TO_in_backup_command187 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000080UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_options_in_backup_command191 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000102UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_WITH_in_backup_command196 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000080UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_options_in_backup_command200 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_RESTORE_in_restore_command225 = new Antlr.Runtime.BitSet(new ulong[]{0x000000000003F000UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_type_and_database_selection_in_restore_command227 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000502UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_FROM_in_restore_command230 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000080UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_options_in_restore_command234 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000102UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_WITH_in_restore_command239 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000080UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_options_in_restore_command243 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_type_single_in_type_and_database_selection269 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000000UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_identifier_in_type_and_database_selection271 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000082UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_options_in_type_and_database_selection275 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_type_multiple_in_type_and_database_selection286 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000800UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_EXCLUDE_in_type_and_database_selection288 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000000UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_identifier_in_type_and_database_selection291 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000082UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_options_in_type_and_database_selection295 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_DATABASE_in_type_single319 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_LOG_in_type_single329 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_TRANSACTION_in_type_single339 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_DATABASES_in_type_multiple362 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_LOGS_in_type_multiple372 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_TRANSACTIONS_in_type_multiple382 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    /// <summary>
	    /// The same follow sets serve the first option and every option after a comma in
	    /// untyped_options, because both positions accept the same continuation.
	    /// </summary>
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_option_in_untyped_options412 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000040002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_COMMA_in_untyped_options417 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000080UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_option_in_untyped_options421 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000040002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_identifier_in_untyped_option448 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000082UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_option_in_untyped_option452 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_identifier_in_untyped_option465 = new Antlr.Runtime.BitSet(new ulong[]{0x000000001F000000UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_literal_in_untyped_option469 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000082UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_option_in_untyped_option473 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_TO_in_untyped_option489 = new Antlr.Runtime.BitSet(new ulong[]{0x000000001F000000UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_literal_in_untyped_option493 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000082UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_option_in_untyped_option497 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_identifier_in_untyped_option510 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000080000UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_EQUALS_in_untyped_option512 = new Antlr.Runtime.BitSet(new ulong[]{0x000000001F000000UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_literal_in_untyped_option516 = new Antlr.Runtime.BitSet(new ulong[]{0x00000000E0000082UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_untyped_option_in_untyped_option520 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_integer_literal_in_literal1351 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_string_literal_in_literal1361 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_DECIMAL_LITERAL_in_integer_literal1384 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_HEX_LITERAL_in_integer_literal1394 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_SUFFIXED_DECIMAL_LITERAL_in_integer_literal1404 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_ASCII_STRING_LITERAL_in_string_literal1521 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_UNICODE_STRING_LITERAL_in_string_literal1531 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_basic_identifier_in_identifier1622 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_bracketed_identifier_in_identifier1632 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_quoted_identifier_in_identifier1642 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_BASIC_IDENTIFIER_in_basic_identifier1665 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    public static readonly Antlr.Runtime.BitSet FOLLOW_BRACKETED_IDENTIFIER_in_bracketed_identifier1688 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	    /// <summary>
	    /// Last entry, for the QUOTED_IDENTIFIER match in quoted_identifier, which is used both by
	    /// identifier and by stored_procedure_parameter_contents.
	    /// </summary>
	    public static readonly Antlr.Runtime.BitSet FOLLOW_QUOTED_IDENTIFIER_in_quoted_identifier1711 = new Antlr.Runtime.BitSet(new ulong[]{0x0000000000000002UL});
	}
}
