namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Auto {
	using System;
	using System.Collections.Generic;
	using Antlr.Runtime;

	/// <summary>
	/// The lexer of the Command.g grammar that CommandParser reads: keywords (any letter case),
	/// identifiers (plain, [bracketed], "quoted"), integer literals (decimal, 0x hex, and decimal with
	/// a one-letter b or h suffix), string literals ('ascii' and N'unicode', quotes doubled inside),
	/// punctuation, and whitespace and comments on the hidden channel. Token types are the parser's.
	/// Like the parser, it rethrows every recognition error, so lexing stops at the first one.
	/// </summary>
	class CommandLexer : Antlr.Runtime.Lexer
	{
	    private static readonly Dictionary<string, int> keywords = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase) {
	        { "SQL", CommandParser.SQL },
	        { "BACKUP", CommandParser.BACKUP },
	        { "TO", CommandParser.TO },
	        { "WITH", CommandParser.WITH },
	        { "RESTORE", CommandParser.RESTORE },
	        { "FROM", CommandParser.FROM },
	        { "EXCLUDE", CommandParser.EXCLUDE },
	        { "DATABASE", CommandParser.DATABASE },
	        { "LOG", CommandParser.LOG },
	        { "TRANSACTION", CommandParser.TRANSACTION },
	        { "DATABASES", CommandParser.DATABASES },
	        { "LOGS", CommandParser.LOGS },
	        { "TRANSACTIONS", CommandParser.TRANSACTIONS }
	    };

	    public CommandLexer(Antlr.Runtime.ICharStream input)
	        : base(input, new Antlr.Runtime.RecognizerSharedState()) {
	    }

	    public override string GrammarFileName {
	        get { return "Command.g"; }
	    }

	    public override void ReportError(Antlr.Runtime.RecognitionException e) {
	        throw e;
	    }

	    public override void mTokens() {
	        int c = input.LA(1);
	        if (c == ' ' || c == '\t' || c == '\r' || c == '\n') {
	            while (c == ' ' || c == '\t' || c == '\r' || c == '\n') {
	                input.Consume();
	                c = input.LA(1);
	            }
	            Hide(CommandParser.WHITESPACE);
	        } else if (c == '-' && input.LA(2) == '-') {
	            while (input.LA(1) != '\r' && input.LA(1) != '\n' && input.LA(1) != CharStreamConstants.EndOfFile)
	                input.Consume();
	            Hide(CommandParser.SL_COMMENT);
	        } else if (c == '/' && input.LA(2) == '*') {
	            Match("/*");
	            while (!(input.LA(1) == '*' && input.LA(2) == '/')) {
	                if (input.LA(1) == CharStreamConstants.EndOfFile)
	                    throw new MismatchedTokenException('*', input);
	                input.Consume();
	            }
	            Match("*/");
	            Hide(CommandParser.ML_COMMENT);
	        } else if ((c == '-' || c == '+') && IsDigit(input.LA(2))) {
	            input.Consume();
	            Number();
	        } else if (c == '-') {
	            Single(CommandParser.DASH);
	        } else if (c == ',') {
	            Single(CommandParser.COMMA);
	        } else if (c == '=') {
	            Single(CommandParser.EQUALS);
	        } else if (c == '0' && (input.LA(2) == 'x' || input.LA(2) == 'X') && IsHexDigit(input.LA(3))) {
	            input.Consume();
	            input.Consume();
	            while (IsHexDigit(input.LA(1)))
	                input.Consume();
	            state.type = CommandParser.HEX_LITERAL;
	        } else if (IsDigit(c)) {
	            Number();
	        } else if (c == '\'') {
	            Delimited('\'', '\'');
	            state.type = CommandParser.ASCII_STRING_LITERAL;
	        } else if ((c == 'N' || c == 'n') && input.LA(2) == '\'') {
	            input.Consume();
	            Delimited('\'', '\'');
	            state.type = CommandParser.UNICODE_STRING_LITERAL;
	        } else if (c == '"') {
	            Delimited('"', '"');
	            state.type = CommandParser.QUOTED_IDENTIFIER;
	        } else if (c == '[') {
	            Delimited('[', ']');
	            state.type = CommandParser.BRACKETED_IDENTIFIER;
	        } else if (IsFirstIdentifierSymbol(c)) {
	            int start = input.Index;
	            while (IsIdentifierSymbol(input.LA(1)))
	                input.Consume();
	            int type;
	            state.type = keywords.TryGetValue(input.Substring(start, input.Index - start), out type) ? type : CommandParser.BASIC_IDENTIFIER;
	        } else {
	            throw new NoViableAltException("", 0, 0, input);
	        }
	    }

	    private void Hide(int type) {
	        state.type = type;
	        state.channel = TokenChannels.Hidden;
	    }

	    private void Single(int type) {
	        input.Consume();
	        state.type = type;
	    }

	    // Digits, then one optional b or h suffix (a count of backups, or hours).
	    private void Number() {
	        while (IsDigit(input.LA(1)))
	            input.Consume();
	        int c = input.LA(1);
	        if ((c == 'b' || c == 'B' || c == 'h' || c == 'H') && !IsIdentifierSymbol(input.LA(2))) {
	            input.Consume();
	            state.type = CommandParser.SUFFIXED_DECIMAL_LITERAL;
	        } else {
	            state.type = CommandParser.DECIMAL_LITERAL;
	        }
	    }

	    // From the opening to the closing delimiter; a doubled closing delimiter stands for itself.
	    private void Delimited(char open, char close) {
	        Match(open);
	        while (true) {
	            int c = input.LA(1);
	            if (c == CharStreamConstants.EndOfFile)
	                throw new MismatchedTokenException(close, input);
	            input.Consume();
	            if (c == close) {
	                if (input.LA(1) != close)
	                    return;
	                input.Consume();
	            }
	        }
	    }

	    private static bool IsDigit(int c) {
	        return c >= '0' && c <= '9';
	    }

	    private static bool IsHexDigit(int c) {
	        return IsDigit(c) || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
	    }

	    private static bool IsFirstIdentifierSymbol(int c) {
	        return c > 0 && (char.IsLetter((char)c) || c == '_' || c == '@' || c == '#');
	    }

	    private static bool IsIdentifierSymbol(int c) {
	        return IsFirstIdentifierSymbol(c) || IsDigit(c) || c == '$';
	    }
	}
}
