/*
 * Splits T-SQL source text into tokens for an ANTLR 2 parser. nextToken looks at one or two
 * characters of lookahead and hands off to one Scan method, which consumes the characters, picks a
 * token type and leaves the result in returnToken_. Words are scanned first as KEYWORD_OR_ID and
 * then looked up in the case-insensitive literals table built by _initialize_, so keywords come
 * out with their own numbers. Whitespace and comments set the type to SKIP, which leaves
 * returnToken_ null and makes nextToken loop on to the next token. Flags set through the public
 * Enable and Disable methods change how double-quoted text is typed and whether 'go' at column 1
 * becomes a GO token, while static BitSets built at class load decide which characters may start
 * or continue each kind of token.
 */
using System;

using antlr;
using antlr.collections.impl;

/// <summary>
/// Derives from antlr.CharScanner, so it shares the base class's text buffer, lookahead fields
/// cached_LA1 and cached_LA2, line and column counters and guessing depth. Every Scan method
/// appends what it matches to that shared text, which is why a nested call with _createToken false
/// simply extends the caller's token.
/// </summary>
internal 	class TSqlLexer : antlr.CharScanner
	, antlr.TokenStream
 {
	/// <summary>
	/// Token type numbers that the Scan methods stamp onto tokens. Keyword tokens take their number
	/// from the literals table instead, and some of these constants are only the nominal types of
	/// helper rules whose callers pass false and build no token from them.
	/// </summary>
	private const int LPAREN = 7;
	private const int RPAREN = 8;
	private const int DCOLON = 9;
	private const int DOT = 10;
	private const int STAR = 13;
	private const int COMMA = 16;
	private const int DIVIDE = 17;
	private const int PERCENT = 18;
	private const int PLUS = 19;
	private const int MINUS = 20;
	private const int LOCAL_VAR_OR_LABEL = 22;
	private const int ESCAPE = 23;
	private const int TILDE = 25;
	private const int NUM_INT = 34;
	private const int NUM_FLOAT = 47;
	private const int V_BINARY = 49;
	private const int MONEY = 50;
	private const int KEYWORD_OR_ID = 63;
	private const int CHAR_STRING = 208;
	private const int N_CHAR_STRING = 209;
	private const int EQUAL = 210;
	private const int BANG = 211;
	private const int LESSTHAN = 212;
	private const int GREATERTHAN = 213;
	private const int STARX = 214;
	private const int EQUALX = 215;
	private const int AMPERSAND = 350;
	private const int COLON = 351;
	private const int SEMI = 352;
	private const int CARET = 353;
	private const int PIPE = 354;
	private const int DIGIT = 355;
	private const int LETTER = 356;
	private const int LOCAL_LABEL_CHAR = 357;
	private const int CURRENCY_CHAR = 358;
	private const int WS = 359;
	private const int GO = 360;
	private const int NUM = 361;
	private const int EXPONENT = 362;
	private const int ID_OR_KEYWORD = 363;
	private const int CHAR_STRING_VERBATIM = 364;
	private const int COMMENT = 365;
	private const int COMMENT_M = 366;

	/// <summary>
	/// Called from the LexerSharedInputState constructor, which every other constructor chains
	/// into. Turning case sensitivity off makes the base scanner lowercase lookahead characters, so
	/// the lowercase-only tests throughout, such as match("go"), matchRange('a','z') and the 'n'
	/// before a quote, also accept uppercase input.
	/// </summary>
	private void _initialize_()
	{
		caseSensitiveLiterals = false;
		setCaseSensitive(false);
		// Maps keyword text to token type and compares keys case-insensitively, so 'SELECT',
		// 'Select' and 'select' all find 323. Hashtable.Add throws ArgumentException on a key that
		// is already present, so adding a keyword twice makes construction fail; capacity 100 and
		// load factor 0.4 only size the initial table.
		literals = new System.Collections.Hashtable(100, 0.4f, System.Collections.CaseInsensitiveHashCodeProvider.Default, System.Collections.CaseInsensitiveComparer.Default);
		// Only text that goes through testLiteralsTable, in ScanWord and ScanGo, is looked up
		// here; a bracketed or double-quoted name such as [select] keeps KEYWORD_OR_ID.
		literals.Add("send", 168);
		literals.Add("executable", 107);
		literals.Add("apply", 71);
		literals.Add("plan", 301);
		literals.Add("distinct", 15);
		literals.Add("stop", 180);
		literals.Add("try", 194);
		literals.Add("proc", 304);
		literals.Add("reconfigure", 310);
		literals.Add("session_user", 39);
		literals.Add("identitycol", 11);
		literals.Add("at", 74);
		literals.Add("cross", 238);
		literals.Add("restrict", 314);
		literals.Add("distributed", 251);
		literals.Add("active", 66);
		literals.Add("ignore_constraints", 114);
		literals.Add("exit", 259);
		literals.Add("is", 55);
		literals.Add("identity", 274);
		literals.Add("disable", 100);
		literals.Add("endpoint", 104);
		literals.Add("as", 6);
		literals.Add("end", 30);
		literals.Add("create", 4);
		literals.Add("owner", 137);
		literals.Add("receive", 151);
		literals.Add("top", 332);
		literals.Add("trigger", 335);
		literals.Add("language", 61);
		literals.Add("backup", 221);
		literals.Add("execute", 257);
		literals.Add("checkpoint", 229);
		literals.Add("primary", 302);
		literals.Add("none", 131);
		literals.Add("truncate", 336);
		literals.Add("declare", 246);
		literals.Add("webmethod", 202);
		literals.Add("related_conversation_group", 154);
		literals.Add("waitfor", 345);
		literals.Add("readcommitted", 146);
		literals.Add("in", 59);
		literals.Add("option", 297);
		literals.Add("dialog", 99);
		literals.Add("catch", 81);
		literals.Add("keepidentity", 118);
		literals.Add("message", 126);
		literals.Add("regenerate", 152);
		literals.Add("close", 230);
		literals.Add("service", 172);
		literals.Add("left", 42);
		literals.Add("default_schema", 96);
		literals.Add("symmetric", 182);
		literals.Add("nowait", 133);
		literals.Add("fulltext", 112);
		literals.Add("clustered", 231);
		literals.Add("tablock", 186);
		literals.Add("encryption", 103);
		literals.Add("where", 346);
		literals.Add("group", 271);
		literals.Add("deny", 248);
		literals.Add("description", 98);
		literals.Add("grant", 270);
		literals.Add("lineno", 285);
		literals.Add("catalog", 80);
		literals.Add("assembly", 72);
		literals.Add("openquery", 294);
		literals.Add("object", 134);
		literals.Add("connect", 85);
		literals.Add("union", 338);
		literals.Add("unsafe", 197);
		literals.Add("from", 266);
		literals.Add("service_broker", 173);
		literals.Add("continue", 237);
		literals.Add("to", 331);
		literals.Add("errlvl", 254);
		literals.Add("right", 43);
		literals.Add("cascade", 227);
		literals.Add("any", 218);
		literals.Add("empty", 101);
		literals.Add("out", 135);
		literals.Add("readpast", 148);
		literals.Add("update", 46);
		literals.Add("identity_insert", 275);
		literals.Add("index", 277);
		literals.Add("enable", 102);
		literals.Add("rowlock", 164);
		literals.Add("force", 111);
		literals.Add("definition", 97);
		literals.Add("by", 226);
		literals.Add("if", 276);
		literals.Add("remove", 156);
		literals.Add("or", 52);
		literals.Add("while", 347);
		literals.Add("holdlock", 273);
		literals.Add("database_mirroring", 92);
		literals.Add("inner", 278);
		literals.Add("offsets", 291);
		literals.Add("select", 323);
		literals.Add("returns", 161);
		literals.Add("server", 171);
		literals.Add("national", 32);
		literals.Add("readcommittedlock", 147);
		literals.Add("status", 179);
		literals.Add("rule", 320);
		literals.Add("serializable", 170);
		literals.Add("column", 232);
		literals.Add("current_timestamp", 37);
		literals.Add("escape", 57);
		literals.Add("system", 184);
		literals.Add("commit", 233);
		literals.Add("xmlnamespaces", 207);
		literals.Add("user", 41);
		// 'percent' maps to 18, the same number as the PERCENT constant used for '%', so the word
		// and the symbol come out with one token type.
		literals.Add("percent", 18);
		literals.Add("activation", 65);
		literals.Add("order", 298);
		literals.Add("textsize", 330);
		literals.Add("between", 58);
		literals.Add("certificate", 82);
		literals.Add("login", 122);
		literals.Add("use", 342);
		literals.Add("dataspace", 93);
		literals.Add("on", 292);
		literals.Add("setuser", 325);
		literals.Add("table", 329);
		literals.Add("constraint", 235);
		literals.Add("revoke", 317);
		literals.Add("coalesce", 45);
		literals.Add("credential", 91);
		literals.Add("timeout", 191);
		literals.Add("not", 53);
		literals.Add("browse", 224);
		literals.Add("retention", 160);
		literals.Add("queue", 144);
		literals.Add("name", 128);
		literals.Add("begin_dialog", 76);
		literals.Add("reorganize", 157);
		literals.Add("nonclustered", 288);
		literals.Add("cast", 21);
		literals.Add("aggregate", 68);
		literals.Add("procedure", 305);
		literals.Add("drop", 252);
		literals.Add("break", 223);
		literals.Add("alter", 217);
		literals.Add("private", 142);
		literals.Add("start", 178);
		literals.Add("subscribe", 181);
		literals.Add("range", 145);
		literals.Add("master", 123);
		literals.Add("nolock", 129);
		literals.Add("paglock", 139);
		literals.Add("route", 163);
		literals.Add("dump", 253);
		literals.Add("values", 343);
		literals.Add("tablesample", 185);
		literals.Add("anonymous", 69);
		literals.Add("cursor", 242);
		literals.Add("bulk", 225);
		literals.Add("related_conversation", 153);
		literals.Add("delete", 247);
		literals.Add("open", 293);
		literals.Add("counter", 90);
		literals.Add("authorization", 220);
		literals.Add("error", 105);
		literals.Add("fastfirstrow", 110);
		literals.Add("log", 121);
		literals.Add("contains", 60);
		literals.Add("mirror", 127);
		literals.Add("varying", 33);
		literals.Add("desc", 249);
		literals.Add("tablockx", 187);
		literals.Add("cleanup", 83);
		literals.Add("some", 327);
		literals.Add("asymmetric", 73);
		literals.Add("max", 124);
		literals.Add("references", 311);
		literals.Add("trace", 193);
		literals.Add("decryption", 95);
		literals.Add("updatetext", 341);
		literals.Add("opendatasource", 51);
		literals.Add("external", 108);
		literals.Add("load", 286);
		literals.Add("readuncommitted", 149);
		literals.Add("of", 289);
		literals.Add("secret", 167);
		literals.Add("authenticate", 75);
		literals.Add("then", 28);
		literals.Add("remote", 155);
		literals.Add("ddl", 94);
		literals.Add("nullif", 44);
		literals.Add("insert", 279);
		literals.Add("max_queue_readers", 125);
		literals.Add("caller", 79);
		literals.Add("validation", 201);
		literals.Add("asc", 219);
		literals.Add("transaction", 334);
		literals.Add("keepdefaults", 117);
		literals.Add("tcp", 190);
		literals.Add("fan_in", 109);
		literals.Add("pivot", 64);
		literals.Add("kill", 284);
		literals.Add("save", 321);
		literals.Add("raiserror", 307);
		literals.Add("tsql", 195);
		literals.Add("rollback", 318);
		literals.Add("rowcount", 319);
		literals.Add("schemabinding", 165);
		literals.Add("public", 306);
		literals.Add("valid_xml", 200);
		literals.Add("settings", 174);
		literals.Add("join", 282);
		literals.Add("linked", 120);
		literals.Add("collate", 24);
		literals.Add("when", 27);
		literals.Add("containstable", 236);
		literals.Add("goto", 269);
		literals.Add("current_time", 241);
		literals.Add("current", 239);
		literals.Add("set", 324);
		literals.Add("synonym", 183);
		literals.Add("well_formed_xml", 203);
		literals.Add("administer", 67);
		literals.Add("foreign", 264);
		literals.Add("sent", 169);
		literals.Add("current_user", 38);
		literals.Add("unpivot", 340);
		literals.Add("shutdown", 326);
		literals.Add("view", 344);
		literals.Add("and", 54);
		literals.Add("return", 315);
		literals.Add("writetext", 349);
		literals.Add("showplan", 175);
		literals.Add("convert", 31);
		literals.Add("work", 204);
		literals.Add("signature", 176);
		literals.Add("password", 141);
		literals.Add("database", 243);
		literals.Add("lifetime", 119);
		literals.Add("freetext", 62);
		literals.Add("like", 56);
		literals.Add("check", 228);
		literals.Add("partition", 140);
		literals.Add("control", 88);
		literals.Add("contract", 87);
		literals.Add("disk", 250);
		literals.Add("impersonate", 115);
		literals.Add("print", 303);
		literals.Add("for", 263);
		literals.Add("default", 5);
		literals.Add("unique", 339);
		literals.Add("fillfactor", 262);
		literals.Add("deallocate", 245);
		literals.Add("case", 26);
		literals.Add("dbcc", 244);
		literals.Add("initiator", 116);
		literals.Add("target", 189);
		literals.Add("openrowset", 295);
		literals.Add("scheme", 166);
		literals.Add("application", 70);
		literals.Add("repeatableread", 158);
		literals.Add("into", 281);
		literals.Add("null", 48);
		literals.Add("xml", 206);
		literals.Add("resources", 159);
		literals.Add("read", 308);
		literals.Add("all", 14);
		literals.Add("using", 199);
		literals.Add("having", 272);
		literals.Add("role", 162);
		literals.Add("connection", 86);
		literals.Add("exists", 258);
		literals.Add("revert", 316);
		literals.Add("ownership", 138);
		literals.Add("current_date", 240);
		literals.Add("soap", 177);
		literals.Add("system_user", 40);
		literals.Add("updlock", 198);
		literals.Add("key", 283);
		literals.Add("double", 35);
		literals.Add("event", 106);
		literals.Add("precision", 36);
		literals.Add("take", 188);
		literals.Add("intersect", 280);
		literals.Add("schema", 322);
		literals.Add("fetch", 260);
		literals.Add("except", 255);
		literals.Add("called", 78);
		literals.Add("output", 136);
		literals.Add("openxml", 296);
		literals.Add("restore", 313);
		literals.Add("statistics", 328);
		literals.Add("conversation", 89);
		literals.Add("binding", 77);
		literals.Add("exec", 256);
		literals.Add("xlock", 205);
		literals.Add("timer", 192);
		literals.Add("outer", 299);
		literals.Add("full", 267);
		literals.Add("nocheck", 287);
		literals.Add("noexpand", 130);
		literals.Add("collection", 84);
		literals.Add("tsequal", 337);
		literals.Add("type", 196);
		literals.Add("begin", 222);
		literals.Add("freetexttable", 265);
		literals.Add("procedure_name", 143);
		literals.Add("notification", 132);
		literals.Add("function", 268);
		literals.Add("replication", 312);
		literals.Add("readtext", 309);
		literals.Add("http", 113);
		literals.Add("file", 261);
		literals.Add("off", 290);
		literals.Add("add", 216);
		literals.Add("with", 348);
		literals.Add("else", 29);
		literals.Add("over", 300);
		literals.Add("rowguidcol", 12);
		literals.Add("rebuild", 150);
		literals.Add("tran", 333);
		literals.Add("compute", 234);
	}

	/// <summary>
	/// Raw bytes are wrapped in a ByteBuffer. All three convenience constructors end in the
	/// LexerSharedInputState one, so _initialize_ runs once for each lexer whichever entry point is
	/// used.
	/// </summary>
	public TSqlLexer(System.IO.Stream ins) : this(new antlr.ByteBuffer(ins))
	{
	}

	public TSqlLexer(System.IO.TextReader r) : this(new antlr.CharBuffer(r))
	{
	}

	public TSqlLexer(antlr.InputBuffer ib) : this(new antlr.LexerSharedInputState(ib))
	{
	}

	/// <summary>
	/// quotedIdentifier starts on, so double-quoted text is a name by default, and expectingGOs
	/// starts off, so 'go' is an ordinary word until EnableGoBatch is called.
	/// </summary>
	bool quotedIdentifier = true;	bool expectingGOs = false;	bool strictMode = false;
	public TSqlLexer(antlr.LexerSharedInputState state) : base(state)
	{
		_initialize_();
	}

	/// <summary>
	/// ScanQuotedIdentifier reads this flag when it finishes a double-quoted token, so switching
	/// between tokens affects only tokens scanned afterwards.
	/// </summary>
	public void EnableQuotedIdentifier()
 	{
		quotedIdentifier = true;
	}

	public void DisableQuotedIdentifier()
 	{
		quotedIdentifier = false;
	}

	/// <summary>
	/// nextToken and ScanGo both test this flag together with column 1 before treating 'go' as a GO
	/// token.
	/// </summary>
	public void EnableGoBatch()
 	{
		expectingGOs = true;
	}

	public void DisableGoBatch()
 	{
		expectingGOs = false;
	}

	public void EnableStrictMode()
 	{
		strictMode = true;
	}

	public void DisableStrictMode()
 	{
		strictMode = false;
	}

	/// <summary>
	/// Called after each character consumed inside a string, quoted name or brace literal, and at
	/// the top of each block-comment step. If the next character is end of input it runs uponEOF
	/// and throws NoViableAltForCharException at the current line and column, so an unterminated
	/// construct fails with a position.
	/// </summary>
	private void FailOnEndOfFile()
	{
		if (LA(1) == antlr.CharScanner.EOF_CHAR)
		{
			uponEOF();
			throw new antlr.NoViableAltForCharException(LA(1), getFilename(), getLine(), getColumn());
		}
	}

	/// <summary>
	/// Loops until some rule produces a token: the switch on cached_LA1 routes characters that
	/// settle the token kind on their own, and the default branch resolves characters that need a
	/// second lookahead character or set membership.
	/// </summary>
	override public antlr.IToken nextToken()
	{
		for(;;) {
			int _ttype = antlr.Token.INVALID_TYPE;
			// Clears the text left by the previous pass, including any skipped whitespace or
			// comment, so each token's text starts empty.
			resetText();
			try {   // for char stream error handling
				try {   // for lexical error handling
					switch ( cached_LA1 )
					{
					case '!': 
					{
						ScanBang(true);
						break;
					}
					case '%': 
					{
						ScanPercent(true);
						break;
					}
					case '&': 
					{
						ScanAmpersand(true);
						break;
					}
					case '(': 
					{
						ScanLeftParen(true);
						break;
					}
					case ')': 
					{
						ScanRightParen(true);
						break;
					}
					case '+': 
					{
						ScanPlus(true);
						break;
					}
					case ',': 
					{
						ScanComma(true);
						break;
					}
					case ';': 
					{
						ScanSemicolon(true);
						break;
					}
					case '<': 
					{
						ScanLess(true);
						break;
					}
					case '>': 
					{
						ScanGreater(true);
						break;
					}
					case '^': 
					{
						ScanCaret(true);
						break;
					}
					case '|': 
					{
						ScanPipe(true);
						break;
					}
					case '~': 
					{
						ScanTilde(true);
						break;
					}
					case '\u0004':
					case '\t':
					case '\n':
					case '\u000b':
					case '\u000c':
					case '\r':
					case ' ': 
					{
						ScanWhitespace(true);
						break;
					}
					// A period goes to ScanNumber, which returns DOT for a lone '.' and NUM_FLOAT
					// for '.5'.
					case '.':
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9': 
					{
						ScanNumber(true);
						break;
					}
					case '\'': 
					{
						ScanStringLiteral(true);
						break;
					}
					// Both '"' and '[' open a quoted name; only the double-quote form is affected
					// by quotedIdentifier.
					case '"':
					case '[': 
					{
						ScanQuotedIdentifier(true);
						break;
					}
					// Both '@name' and '@@name' start here; see ScanVariable.
					case '@': 
					{
						ScanVariable(true);
						break;
					}
					case '{': 
					{
						ScanBraceLiteral(true);
						break;
					}
					default:
					{
						if ((cached_LA1=='*') && (cached_LA2=='=')) {
							ScanStarEquals(true);
						}
						else if ((cached_LA1==':') && (cached_LA2==':')) {
							ScanDoubleColon(true);
						}
						else if ((cached_LA1=='=') && (cached_LA2=='*')) {
							ScanEqualsStar(true);
						}
						else if ((cached_LA1=='g') && (cached_LA2=='o') && ((expectingGOs && getColumn()==1))) {
							ScanGo(true);
						}
						else if ((cached_LA1=='n') && (cached_LA2=='\'')) {
							ScanNationalStringLiteral(true);
						}
						else if ((cached_LA1=='-') && (cached_LA2=='-')) {
							ScanLineComment(true);
						}
						else if ((cached_LA1=='/') && (cached_LA2=='*')) {
							ScanBlockComment(true);
						}
						else if ((cached_LA1=='*')) {
							ScanStar(true);
						}
						else if ((cached_LA1=='-')) {
							ScanMinus(true);
						}
						else if ((cached_LA1=='/')) {
							ScanSlash(true);
						}
						else if ((cached_LA1==':')) {
							ScanColon(true);
						}
						else if ((cached_LA1=='=')) {
							ScanEquals(true);
						}
						else if ((TokenStartSet.member(cached_LA1))) {
							ScanWord(true);
						}
						else if ((cached_LA1==antlr.CharScanner.EOF_CHAR)) {
							// Every later call also lands here while the input stays at its end,
							// returning another EOF token.
							uponEOF(); returnToken_ = makeToken(antlr.Token.EOF_TYPE);
						}
						else {
							throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
						}
						break; }
					}
					// Null means the rule set SKIP for whitespace or a comment, so nothing is
					// returned and scanning restarts with a fresh text buffer.
					if ( null==returnToken_ ) {
						continue;
					}
					_ttype = returnToken_.Type;
					returnToken_.Type = _ttype;
					return returnToken_;
				}
				catch (antlr.RecognitionException e) {
					// Lexical errors are rethrown wrapped in TokenStreamRecognitionException, the
					// form the TokenStream interface reports.
					throw new antlr.TokenStreamRecognitionException(e);
				}
			}
			catch (antlr.CharStreamException cse) {
				// I/O failures keep their underlying io exception; any other character-stream
				// error passes on only its message.
				if ( cse is antlr.CharStreamIOException ) {
					throw new antlr.TokenStreamIOException(((antlr.CharStreamIOException)cse).io);
				}
				else {
					throw new antlr.TokenStreamException(cse.Message);
				}
			}
		}
	}

	/// <summary>
	/// Each single-character rule follows one pattern: _begin records where the shared text stood
	/// on entry, match consumes the character or throws, and with _createToken true a token is
	/// built whose text is only what this rule appended. With false no token is built and
	/// returnToken_ becomes null, while the consumed character stays in the caller's text.
	/// </summary>
	public void ScanBang(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = BANG;
		match('!'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanPercent(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = PERCENT;
		match('%'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanAmpersand(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = AMPERSAND;
		match('&'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanLeftParen(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = LPAREN;
		match('('); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanRightParen(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = RPAREN;
		match(')'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanStar(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = STAR;
		match('*'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Reached only once nextToken has seen '=' after '*'; both characters become one STARX token.
	/// </summary>
	public void ScanStarEquals(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = STARX;
		match("*="); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanPlus(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = PLUS;
		match('+'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanComma(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = COMMA;
		match(','); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Besides serving the '-' operator from nextToken, ScanWord calls this with false to take the
	/// sign of a money amount, so the '-' becomes part of the MONEY text.
	/// </summary>
	public void ScanMinus(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = MINUS;
		match('-'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	protected void ScanEmpty(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = DOT;
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanSlash(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = DIVIDE;
		match('/'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanColon(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = COLON;
		match(':'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Chosen over ScanColon by nextToken's two-character test, so 'a::b' yields one DCOLON between
	/// the words rather than two COLON tokens.
	/// </summary>
	public void ScanDoubleColon(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = DCOLON;
		match("::"); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanSemicolon(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = SEMI;
		match(';'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanLess(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = LESSTHAN;
		match('<'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanEquals(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = EQUAL;
		match('='); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanEqualsStar(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = EQUALX;
		match("=*"); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanGreater(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = GREATERTHAN;
		match('>'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanCaret(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = CARET;
		match('^'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanPipe(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = PIPE;
		match('|'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanTilde(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = TILDE;
		match('~'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Matches one character in '0'..'9'; the number, variable, money and name loops call it with
	/// false so the digit joins their token text.
	/// </summary>
	protected void ScanDigit(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = DIGIT;
		matchRange('0','9'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	protected void ScanIdentifierStart(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = LETTER;
		switch ( cached_LA1 )
		{
		case 'a':
		case 'b':
		case 'c':
		case 'd':
		case 'e':
		case 'f':
		case 'g':
		case 'h':
		case 'i':
		case 'j':
		case 'k':
		case 'l':
		case 'm':
		case 'n':
		case 'o':
		case 'p':
		case 'q':
		case 'r':
		case 's':
		case 't':
		case 'u':
		case 'v':
		case 'w':
		case 'x':
		case 'y':
		case 'z':
		{
			// With case sensitivity off the lookahead is lowercased, so 'A' to 'Z' in the input
			// also land in this arm.
			matchRange('a','z');
			break;
		}
		case '_':
		{
			match('_');
			break;
		}
		case '#':
		{
			match('#');
			break;
		}
		default:
			if ((cached_LA1>='\u0080' && cached_LA1<='\ufffe')) {
				matchRange('\u0080','\ufffe');
			}
			else {
				throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
			}
			break; }
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Accepts the characters allowed after the first one of a name: the start characters plus '@'
	/// and '$'. Digits are not handled here, which is why every loop over name parts also tests
	/// '0'..'9' and calls ScanDigit.
	/// </summary>
	protected void ScanIdentifierPart(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = LOCAL_LABEL_CHAR;
		switch ( cached_LA1 )
		{
		case 'a':
		case 'b':
		case 'c':
		case 'd':
		case 'e':
		case 'f':
		case 'g':
		case 'h':
		case 'i':
		case 'j':
		case 'k':
		case 'l':
		case 'm':
		case 'n':
		case 'o':
		case 'p':
		case 'q':
		case 'r':
		case 's':
		case 't':
		case 'u':
		case 'v':
		case 'w':
		case 'x':
		case 'y':
		case 'z':
		{
			matchRange('a','z');
			break;
		}
		case '_':
		{
			match('_');
			break;
		}
		case '#':
		{
			match('#');
			break;
		}
		case '@':
		{
			match('@');
			break;
		}
		case '$':
		{
			match('$');
			break;
		}
		default:
			if ((cached_LA1>='\u0080' && cached_LA1<='\ufffe')) {
				matchRange('\u0080','\ufffe');
			}
			else {
				throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
			}
			break; }
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Matches exactly one character from a fixed list beginning with '$' and throws for anything
	/// else. ScanWord first calls it in guessing mode to test whether the current character is on
	/// the list before consuming it for real.
	/// </summary>
	protected void ScanCurrencySymbol(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = CURRENCY_CHAR;
		switch ( cached_LA1 )
		{
		case '$':
		{
			match('$');
			break;
		}
		case '\u00a3':
		{
			match('\u00a3');
			break;
		}
		case '\u00a4':
		{
			match('\u00a4');
			break;
		}
		case '\u00a5':
		{
			match('\u00a5');
			break;
		}
		case '\u09f2':
		{
			match('\u09f2');
			break;
		}
		case '\u09f3':
		{
			match('\u09f3');
			break;
		}
		case '\u0e3f':
		{
			match('\u0e3f');
			break;
		}
		case '\u20ac':
		{
			match('\u20ac');
			break;
		}
		case '\u20a1':
		{
			match('\u20a1');
			break;
		}
		case '\u20a2':
		{
			match('\u20a2');
			break;
		}
		case '\u20a3':
		{
			match('\u20a3');
			break;
		}
		case '\u20a4':
		{
			match('\u20a4');
			break;
		}
		case '\u20a6':
		{
			match('\u20a6');
			break;
		}
		case '\u20a7':
		{
			match('\u20a7');
			break;
		}
		case '\u20a8':
		{
			match('\u20a8');
			break;
		}
		case '\u20a9':
		{
			match('\u20a9');
			break;
		}
		case '\u20aa':
		{
			match('\u20aa');
			break;
		}
		case '\u20ab':
		{
			match('\u20ab');
			break;
		}
		default:
		{
			throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
		}
		}
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Consumes a run of one or more whitespace characters, counting '\r\n', a lone '\r' and a lone
	/// '\n' each as one line. An empty run throws; nextToken calls here only on a whitespace
	/// character, and ScanGo only after checking for one.
	/// </summary>
	public void ScanWhitespace(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = WS;
		// Records the column where the run began; it stays -1 while guessing, because a guess is
		// rewound and must not move line or column state.
		int _col = -1;
		if ( inputState.guessing == 0 )
		{
			_col = getColumn();
		}
		int _cnt=0;
		for(;;)
		{
			if (cached_LA1==' ') {
				match(' ');
			}
			else if (cached_LA1=='\t') {
				match('\t');
			}
			else if (cached_LA1=='\u000c') {
				match('\u000c');
			}
			else if (cached_LA1=='\u000b') {
				match('\u000b');
			}
			else if (cached_LA1=='\u0004') {
				match('\u0004');
			}
			else if ((cached_LA1=='\n') || (cached_LA1=='\r')) {
				// '\r\n' is tested first so the pair counts as one newline, not two.
				if ((cached_LA1=='\r') && (cached_LA2=='\n')) {
					match("\r\n");
				}
				else if ((cached_LA1=='\n')) {
					match('\n');
				}
				else {
					match('\r');
				}
				if ( inputState.guessing==0 ) {
					newline();
				}
			}
			else {
				if ( _cnt >= 1 ) { break; }
				throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
			}
			_cnt++;
		}
		if ( inputState.guessing == 0 )
		{
			// If the run began at column 1 the column is put back to 1 after it, so a word after
			// leading blanks still counts as being at column 1. With GO handling on, '   go' at
			// the very start of a line therefore still reaches ScanGo.
			if (_col == 1)
			setColumn(1);
			
			// Outside guessing the type is SKIP, so whitespace never reaches the parser and
			// nextToken loops on.
			_ttype = antlr.Token.SKIP;
		}
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Reached from nextToken after 'g','o' with GO handling on at column 1; the same condition is
	/// checked again here and a SemanticException is thrown if it does not hold.
	/// </summary>
	public void ScanGo(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = GO;
		if (!( expectingGOs && getColumn() == 1 ))
			throw new antlr.SemanticException(" (expectingGOs) && (getColumn()==1) ");
		match("go"); 
		// What follows 'go' decides the result. Whitespace is swallowed into the same token, so
		// 'go\r\n' is one GO token whose text includes the line break and whose newline is
		// counted. Identifier characters or digits continue the word instead: 'gold' at column 1
		// becomes KEYWORD_OR_ID and is then checked against literals. Any other character also
		// lands in the default arm, so 'go;' yields KEYWORD_OR_ID with text 'go'.
		switch ( cached_LA1 )
		{
		case '\u0004':
		case '\t':
		case '\n':
		case '\u000b':
		case '\u000c':
		case '\r':
		case ' ':
		{
			ScanWhitespace(false);
			break;
		}
		case '\uffff':
		{
			match('\uffff');
			break;
		}
		default:
		{
			while (true)
			{
				if ((IdentifierPartSet.member(cached_LA1))) {
					ScanIdentifierPart(false);
				}
				else if (((cached_LA1 >= '0' && cached_LA1 <= '9'))) {
					ScanDigit(false);
				}
				else {
					break;
				}
			}
			if ( inputState.guessing==0 ) {
				_ttype = KEYWORD_OR_ID;
			}
			break;
		}
		}
		// testLiteralsTable returns the table's number when the token text is a keyword and the
		// given type otherwise; 'go' and 'go' plus whitespace are not in the table, so they keep
		// GO.
		_ttype = testLiteralsTable(_ttype);
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	protected void ScanIntegerLiteral(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = NUM_INT;
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	protected void ScanRealLiteral(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = NUM_FLOAT;
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	protected void ScanHexLiteral(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = V_BINARY;
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Handles three shapes chosen by lookahead: a '0x' hex value, a digit run with optional
	/// fraction and exponent, or a leading '.'. The type starts as NUM and is replaced in each
	/// branch outside guessing: '42' gives NUM_INT, '4.2' and '4e2' give NUM_FLOAT, '0x1F' gives
	/// V_BINARY, '.5' gives NUM_FLOAT and '.' alone gives DOT.
	/// </summary>
	public void ScanNumber(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = NUM;
		// Checked first because '0' would otherwise start an ordinary digit run; '0X' works too
		// since lookahead is lowercased.
		if ((cached_LA1=='0') && (cached_LA2=='x')) {
			match("0x"); 
			bool _more = true;
			while (_more)
			{
				// Hex digits are taken until any other character appears; no digit is required
				// after the prefix, so '0x' alone is also typed V_BINARY.
				switch ( cached_LA1 )
				{
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
				{
					ScanDigit(false);
					break;
				}
				case 'a':
				case 'b':
				case 'c':
				case 'd':
				case 'e':
				case 'f':
				{
					matchRange('a','f');
					break;
				}
				// A backslash must be followed by a line break ('\r\n', '\n' or '\r'); both are
				// kept in the token and the line count advances, so a hex value can continue on
				// the next line. A backslash followed by anything else throws.
				case '\\':
				{
					match('\\'); 
					if ((cached_LA1=='\r') && (cached_LA2=='\n')) {
						match("\r\n");
					}
					else if ((cached_LA1=='\n')) {
						match("\n");
					}
					else if ((cached_LA1=='\r')) {
						match("\r");
					}
					else {
						throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
					}
					if ( inputState.guessing==0 ) {
						newline();
					}
					break;
				}
				default:
				{
					_more = false;
					break;
				}
				}
			}
			if ( inputState.guessing==0 ) {
				_ttype = V_BINARY;
			}
		}
		else if (((cached_LA1 >= '0' && cached_LA1 <= '9'))) {
			int _cnt=0;
			for(;;)
			{
				if (((cached_LA1 >= '0' && cached_LA1 <= '9')) ) {
					ScanDigit(false);
				}
				else
				{
					if ( _cnt >= 1 ) { break; }
					throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
				}
				_cnt++;
			}
			if ( inputState.guessing==0 ) {
				_ttype = NUM_INT;
			}
			// After the digits, '.' starts a fraction with zero or more digits, so '12.' is
			// NUM_FLOAT, and 'e' starts an exponent; any other character leaves the token as
			// NUM_INT.
			switch ( cached_LA1 )
			{
			case '.':
			{
				match('.'); 
				while (((cached_LA1 >= '0' && cached_LA1 <= '9'))) {
					ScanDigit(false);
				}
				if ((cached_LA1=='e')) {
					ScanExponent(false);
				}
				if ( inputState.guessing==0 ) {
					_ttype = NUM_FLOAT;
				}
				break;
			}
			case 'e':
			{
				ScanExponent(false);
				if ( inputState.guessing==0 ) {
					_ttype = NUM_FLOAT;
				}
				break;
			}
			default:
				break;
			}
		}
		else if ((cached_LA1=='.')) {
			// A leading '.' stays DOT unless a digit follows, so in 'dbo.t' the period is its own
			// DOT token while '.25e1' is one NUM_FLOAT.
			match('.'); 
			if ( inputState.guessing==0 ) {
				_ttype = DOT;
			}
			if (((cached_LA1 >= '0' && cached_LA1 <= '9'))) {
				int _cnt=0;
				for(;;)
				{
					if (((cached_LA1 >= '0' && cached_LA1 <= '9')) ) {
						ScanDigit(false);
					}
					else
					{
						if ( _cnt >= 1 ) { break; }
						throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
					}
					_cnt++;
				}
				if ((cached_LA1=='e')) {
					ScanExponent(false);
				}
				if ( inputState.guessing==0 ) {
					_ttype = NUM_FLOAT;
				}
			}
		}
		else {
			throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
		}
		
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Requires 'e', an optional sign and at least one digit: '1e5' and '1e+5' succeed, while '1e'
	/// or '1e+' throw NoViableAltForCharException.
	/// </summary>
	protected void ScanExponent(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = EXPONENT;
		match('e'); 
		if (cached_LA1=='+') {
			match('+'); 
		}
		else if (cached_LA1=='-') {
			match('-'); 
		}
		else if (!(cached_LA1 >= '0' && cached_LA1 <= '9')) {
			throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
		}
		int _cnt=0;
		for(;;)
		{
			if (((cached_LA1 >= '0' && cached_LA1 <= '9'))) {
				ScanDigit(false);
			}
			else
			{
				if ( _cnt >= 1 ) { break; }
				throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
			}
			_cnt++;
		}
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	protected void ScanMoneyLiteral(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = MONEY;
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Keeps the quotes and any doubled quotes in the token text, so 'it''s' comes back unchanged
	/// as seven characters of CHAR_STRING text.
	/// </summary>
	public void ScanStringLiteral(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = CHAR_STRING;
		match('\''); 
		while (true)
		{
			// A doubled quote is taken as content before a closing quote is considered, so the
			// string ends only at a single quote not followed by another.
			if (((cached_LA1=='\'') && (cached_LA2=='\''))) {
				match('\''); 
				match('\''); 
			}
			else if ((QuoteBodySet.member(cached_LA1))) {
				// Body characters come from QuoteBodySet; after each one FailOnEndOfFile throws if
				// input ends before the closing quote.
				matchNot('\''); 
				if ( inputState.guessing==0 ) {
					FailOnEndOfFile();
				}
			}
			else {
				break;
			}
		}
		match('\''); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Same body rules as ScanStringLiteral; the leading n stays in the token text ahead of the
	/// quoted part, and the type is N_CHAR_STRING.
	/// </summary>
	public void ScanNationalStringLiteral(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = N_CHAR_STRING;
		match('n'); 
		match('\''); 
		while (true)
		{
			if (((cached_LA1=='\'') && (cached_LA2=='\''))) {
				match('\''); 
				match('\''); 
			}
			else if ((QuoteBodySet.member(cached_LA1))) {
				matchNot('\''); 
				if ( inputState.guessing==0 ) {
					FailOnEndOfFile();
				}
			}
			else {
				break;
			}
		}
		match('\''); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Produces either a MONEY literal or a name. The money path needs MoneyLeadSet on the first
	/// lookahead character, MoneyFollowSet on the second and a successful trial of
	/// ScanCurrencySymbol; otherwise the text is scanned as a name. Both results then go through
	/// testLiteralsTable, so a plain name that is a keyword gets the keyword's number.
	/// </summary>
	public void ScanWord(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = KEYWORD_OR_ID;
		bool isMoney = false;
		if ((MoneyLeadSet.member(cached_LA1)) && (MoneyFollowSet.member(cached_LA2))) {
			// The trial runs in guessing mode between mark and rewind, so the character is
			// examined but not consumed and no line or column state changes; a
			// RecognitionException only clears isMoney.
			int _m = mark();
			isMoney = true;
			inputState.guessing++;
			try {
				ScanCurrencySymbol(false);
			}
			catch (antlr.RecognitionException)
			{
				isMoney = false;
			}
			rewind(_m);
			inputState.guessing--;
		}
		if (isMoney) {
			// The amount is an optional '-', at least one digit, then an optional fraction and
			// exponent, the same shape ScanNumber accepts; for '$-12.50' reaching this point, the
			// symbol, sign, digits and fraction all join one MONEY token.
			ScanCurrencySymbol(false);
			if (cached_LA1=='-') {
				ScanMinus(false);
			}
			else if (!(cached_LA1 >= '0' && cached_LA1 <= '9')) {
				// Anything but '-' or a digit after the symbol throws, so once isMoney is set the
				// symbol cannot stand as a token on its own.
				throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
			}
			int _cnt=0;
			for(;;)
			{
				if (((cached_LA1 >= '0' && cached_LA1 <= '9'))) {
					ScanDigit(false);
				}
				else
				{
					if ( _cnt >= 1 ) { break; }
					throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
				}
				_cnt++;
			}
			if (cached_LA1=='.') {
				match('.'); 
				while (((cached_LA1 >= '0' && cached_LA1 <= '9'))) {
					ScanDigit(false);
				}
				if ((cached_LA1=='e')) {
					ScanExponent(false);
				}
			}
			else if (cached_LA1=='e') {
				ScanExponent(false);
			}
			if ( inputState.guessing==0 ) {
				_ttype = MONEY;
			}
		}
		else if ((IdentifierStartSet.member(cached_LA1))) {
			// Name path: one start character, then any mix of part characters and digits, so
			// 'Order_2#' reaching here is scanned whole and, not being a literal, stays
			// KEYWORD_OR_ID.
			ScanIdentifierStart(false);
			while (true)
			{
				if ((IdentifierPartSet.member(cached_LA1))) {
					ScanIdentifierPart(false);
				}
				else if (((cached_LA1 >= '0' && cached_LA1 <= '9'))) {
					ScanDigit(false);
				}
				else {
					break;
				}
			}
		}
		else {
			throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
		}
		_ttype = testLiteralsTable(_ttype);
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Drops the delimiters from the token text by cutting the shared buffer back to _saveIndex
	/// after each delimiter match, and keeps one character of each doubled closing delimiter:
	/// [a]]b] yields text a]b and "x""y" yields x"y.
	/// </summary>
	public void ScanQuotedIdentifier(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = ID_OR_KEYWORD;
		int _saveIndex;
		if (cached_LA1=='[') {
			_saveIndex = text.Length;
			match('[');
			text.Length = _saveIndex;
			while (true)
			{
				// ']]' inside brackets stands for one ']': the first is kept, the second removed
				// from the text, and scanning continues.
				if ((cached_LA1==']') && (cached_LA2==']')) {
					match(']');
					_saveIndex = text.Length;
					match(']');
					text.Length = _saveIndex;
				}
				else if ((BracketBodySet.member(cached_LA1))) {
					matchNot(']');
					if ( inputState.guessing==0 ) {
						FailOnEndOfFile();
					}
				}
				else {
					break;
				}
			}
			_saveIndex = text.Length;
			match(']');
			text.Length = _saveIndex;
			// Bracketed names are KEYWORD_OR_ID and do not go through the literals table, so
			// [select] is a name, not the keyword.
			if ( inputState.guessing==0 ) {
				_ttype = KEYWORD_OR_ID;
			}
		}
		else if (cached_LA1=='"') {
			_saveIndex = text.Length;
			match('"');
			text.Length = _saveIndex;
			while (true)
			{
				if ((cached_LA1=='"') && (cached_LA2=='"')) {
					match('"');
					_saveIndex = text.Length;
					match('"');
					text.Length = _saveIndex;
				}
				else if ((DoubleQuoteBodySet.member(cached_LA1))) {
					matchNot('"');
					if ( inputState.guessing==0 ) {
						FailOnEndOfFile();
					}
				}
				else {
					break;
				}
			}
			_saveIndex = text.Length;
			match('"');
			text.Length = _saveIndex;
			if ( inputState.guessing==0 ) {
				// With quotedIdentifier off the same delimiter-stripped text is typed CHAR_STRING,
				// so "abc" becomes a string token with text abc, without the quotes a
				// single-quoted string keeps.
				_ttype = quotedIdentifier ? KEYWORD_OR_ID : CHAR_STRING;
			}
		}
		else {
			throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
		}
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanVariable(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = LOCAL_VAR_OR_LABEL;
		match('@'); 
		int _cnt=0;
		for(;;)
		{
			if ((IdentifierPartSet.member(cached_LA1))) {
				ScanIdentifierPart(false);
			}
			else if (((cached_LA1 >= '0' && cached_LA1 <= '9'))) {
				ScanDigit(false);
			}
			else
			{
				if ( _cnt >= 1 ) { break; }
				throw new antlr.NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
			}
			_cnt++;
		}
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Called from ScanBraceLiteral; a double quote ends it with no doubled-quote escape, and the
	/// quotes stay in the text.
	/// </summary>
	protected void ScanDoubleQuotedString(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = CHAR_STRING_VERBATIM;
		match('"'); 
		while ((DoubleQuoteBodySet.member(cached_LA1))) {
			matchNot('"'); 
			if ( inputState.guessing==0 ) {
				FailOnEndOfFile();
			}
		}
		match('"'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Takes everything from '{' to its matching '}' as one ESCAPE token: a nested '{' recurses so
	/// braces balance, and a double-quoted run is consumed whole, so a '}' inside quotes does not
	/// close the literal. For {fn f("}")} the quoted '}' is skipped and the final '}' closes one
	/// token; the nested calls pass false so their text extends this token.
	/// </summary>
	public void ScanBraceLiteral(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = ESCAPE;
		match('{'); 
		while (true)
		{
			if (cached_LA1=='"') {
				ScanDoubleQuotedString(false);
			}
			else if (cached_LA1=='{') {
				ScanBraceLiteral(false);
			}
			else if ((BraceBodySet.member(cached_LA1))) {
				matchNot('}'); 
				if ( inputState.guessing==0 ) {
					FailOnEndOfFile();
				}
			}
			else {
				break;
			}
		}
		match('}'); 
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Consumes '--' and then characters from LineCommentSet; the loop ends at the first character
	/// outside the set or at end of input, and outside guessing the token is SKIP.
	/// </summary>
	public void ScanLineComment(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = COMMENT;
		match("--"); 
		do
		{
			if (!(LineCommentSet.member(cached_LA1))) {
				break;
			}
			match(LineCommentSet); 
		} while (inputState.guessing != 0 || LA(1) != antlr.CharScanner.EOF_CHAR);
		if ( inputState.guessing==0 ) {
			newline();
		}
		if ( inputState.guessing==0 ) {
			_ttype = antlr.Token.SKIP;
		}
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	public void ScanBlockComment(bool _createToken)
	{
		int _ttype; antlr.IToken _token=null; int _begin=text.Length;
		_ttype = COMMENT_M;
		match("/*"); 
		while (true)
		{
			FailOnEndOfFile();
			if ((cached_LA1=='*') && (LA(2) != '/')) {
				match('*'); 
			}
			else if ((cached_LA1=='/') && (LA(2) != '*')) {
				match('/'); 
			}
			else if ((cached_LA1=='\r') && (cached_LA2=='\n')) {
				match('\r'); 
				match('\n'); 
				if ( inputState.guessing==0 ) {
					newline();
				}
			}
			else if (cached_LA1=='\r') {
				match('\r'); 
				if ( inputState.guessing==0 ) {
					newline();
				}
			}
			else if ((cached_LA1=='/') && (cached_LA2=='*')) {
				ScanBlockComment(false);
			}
			else if (cached_LA1=='\n') {
				match('\n'); 
				if ( inputState.guessing==0 ) {
					newline();
				}
			}
			else if ((BlockCommentSet.member(cached_LA1))) {
				match(BlockCommentSet); 
			}
			else {
				break;
			}
		}
		match("*/"); 
		if ( inputState.guessing==0 ) {
			_ttype = antlr.Token.SKIP;
		}
		if (_createToken && (null == _token) && (_ttype != antlr.Token.SKIP)) {
			_token = makeToken(_ttype);
			_token.setText(text.ToString(_begin, text.Length-_begin));
		}
		returnToken_ = _token;
	}

	/// <summary>
	/// Each BitSet is built from an array of longs in which data[i] holds the membership bits for
	/// characters 64*i through 64*i+63, and member(c) tests one bit. Here blocks 2 through 1022 are
	/// -1L, so every character from 128 to 65471 is a member, and blocks from 1024 on are 0L.
	/// nextToken uses this set to decide whether a character may start ScanWord.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet TokenStartSet = new antlr.collections.impl.BitSet(BuildTokenStartSet());
	private static long[] BuildTokenStartSet() 
	{
		long[] data = new long[3072];
		data[0]=103079215104L;
		data[1]=576460745860972544L;
		for (int i = 2; i<=1022; i++) { data[i]=-1L; }
		data[1023]=9223372036854775807L;
		for (int i = 1024; i<=3071; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// Same layout. ScanGo, ScanWord and ScanVariable test it before calling ScanIdentifierPart, so
	/// it must not admit a character that ScanIdentifierPart's switch rejects, or that call throws.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet IdentifierPartSet = new antlr.collections.impl.BitSet(BuildIdentifierPartSet());
	private static long[] BuildIdentifierPartSet() 
	{
		long[] data = new long[3072];
		data[0]=103079215104L;
		data[1]=576460745860972545L;
		for (int i = 2; i<=1022; i++) { data[i]=-1L; }
		data[1023]=9223372036854775807L;
		for (int i = 1024; i<=3071; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// Tested by both string rules before matchNot('\''). Block 0 covers characters 0 to 63, and
	/// blocks 1 to 1023 are -1L, admitting every character from 64 to 65535.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet QuoteBodySet = new antlr.collections.impl.BitSet(BuildQuoteBodySet());
	private static long[] BuildQuoteBodySet() 
	{
		long[] data = new long[2048];
		data[0]=-549755813889L;
		for (int i = 1; i<=1023; i++) { data[i]=-1L; }
		for (int i = 1024; i<=2047; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// Gate for the money path in ScanWord on the first lookahead character; the trial
	/// ScanCurrencySymbol call runs only when this set and MoneyFollowSet both match.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet MoneyLeadSet = new antlr.collections.impl.BitSet(BuildMoneyLeadSet());
	private static long[] BuildMoneyLeadSet() 
	{
		long[] data = new long[1025];
		data[0]=68719476736L;
		data[1]=0L;
		data[2]=240518168576L;
		for (int i = 3; i<=38; i++) { data[i]=0L; }
		data[39]=3377699720527872L;
		for (int i = 40; i<=55; i++) { data[i]=0L; }
		data[56]=-9223372036854775808L;
		for (int i = 57; i<=129; i++) { data[i]=0L; }
		data[130]=35038343200768L;
		for (int i = 131; i<=1024; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// Tested on the second lookahead character; only block 0, characters 0 to 63, has any members.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet MoneyFollowSet = new antlr.collections.impl.BitSet(BuildMoneyFollowSet());
	private static long[] BuildMoneyFollowSet() 
	{
		long[] data = new long[1025];
		data[0]=287984085547089920L;
		for (int i = 1; i<=1024; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// Checked in ScanWord before ScanIdentifierStart, so it must agree with that method's switch;
	/// a member the switch rejects would throw.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet IdentifierStartSet = new antlr.collections.impl.BitSet(BuildIdentifierStartSet());
	private static long[] BuildIdentifierStartSet() 
	{
		long[] data = new long[3072];
		data[0]=34359738368L;
		data[1]=576460745860972544L;
		for (int i = 2; i<=1022; i++) { data[i]=-1L; }
		data[1023]=9223372036854775807L;
		for (int i = 1024; i<=3071; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// Body test for bracketed names; the closing ']' and doubled ']]' are handled by the checks
	/// ahead of it in ScanQuotedIdentifier.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet BracketBodySet = new antlr.collections.impl.BitSet(BuildBracketBodySet());
	private static long[] BuildBracketBodySet() 
	{
		long[] data = new long[2048];
		data[0]=-1L;
		data[1]=-536870913L;
		for (int i = 2; i<=1023; i++) { data[i]=-1L; }
		for (int i = 1024; i<=2047; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// Shared by the double-quoted branch of ScanQuotedIdentifier and by ScanDoubleQuotedString.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet DoubleQuoteBodySet = new antlr.collections.impl.BitSet(BuildDoubleQuoteBodySet());
	private static long[] BuildDoubleQuoteBodySet() 
	{
		long[] data = new long[2048];
		data[0]=-17179869185L;
		for (int i = 1; i<=1023; i++) { data[i]=-1L; }
		for (int i = 1024; i<=2047; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// Used by ScanBraceLiteral after its '"' and '{' checks, for characters consumed with
	/// matchNot('}').
	/// </summary>
	public static readonly antlr.collections.impl.BitSet BraceBodySet = new antlr.collections.impl.BitSet(BuildBraceBodySet());
	private static long[] BuildBraceBodySet() 
	{
		long[] data = new long[2048];
		data[0]=-17179869185L;
		data[1]=-2882303761517117441L;
		for (int i = 2; i<=1023; i++) { data[i]=-1L; }
		for (int i = 1024; i<=2047; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// match(LineCommentSet) consumes one character that must be in this set; ScanLineComment tests
	/// membership first, so the match itself cannot fail there.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet LineCommentSet = new antlr.collections.impl.BitSet(BuildLineCommentSet());
	private static long[] BuildLineCommentSet() 
	{
		long[] data = new long[2048];
		data[0]=-9217L;
		for (int i = 1; i<=1023; i++) { data[i]=-1L; }
		for (int i = 1024; i<=2047; i++) { data[i]=0L; }
		return data;
	}
	/// <summary>
	/// Tested last in ScanBlockComment's loop, after the '*', '/', line break and nesting cases.
	/// </summary>
	public static readonly antlr.collections.impl.BitSet BlockCommentSet = new antlr.collections.impl.BitSet(BuildBlockCommentSet());
	private static long[] BuildBlockCommentSet() 
	{
		long[] data = new long[2048];
		data[0]=-145135534875649L;
		for (int i = 1; i<=1023; i++) { data[i]=-1L; }
		for (int i = 1024; i<=2047; i++) { data[i]=0L; }
		return data;
	}
	}
