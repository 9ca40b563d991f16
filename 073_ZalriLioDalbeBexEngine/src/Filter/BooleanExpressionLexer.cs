/*
 * Turns filter text into a stream of tokens for a boolean-expression parser: the keywords and, or,
 * not, like and escape, the markers @type, @schema and @name, round brackets, = and !=, and
 * single-quoted strings, with whitespace runs dropped. Each call to nextToken clears the shared
 * text buffer, picks a rule method from the next one or two characters, and reads back the token
 * that method left in returnToken_. Rule methods consume input with match calls that append to the
 * text buffer, and a token's text is whatever was appended since the method began. Lexical and
 * input failures reach callers as token stream exceptions.
 */
namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using antlr;
    using antlr.collections.impl;

    /// <summary>
    ///     Lexer used by the BooleanExpression antlr parser to convert
    ///     filter text into a token stream
    /// </summary>
    public class BooleanExpressionLexer : CharScanner, TokenStream
    {
        /// <summary>
        /// Numeric token types that makeToken stamps on each token; consumers of the stream tell
        /// tokens apart only by these numbers, so changing one changes what they see.
        /// </summary>
        public const int EOF = 1;
        public const int NULL_TREE_LOOKAHEAD = 3;
        public const int NotLike = 4;
        public const int OR = 5;
        public const int AND = 6;
        public const int NOT = 7;
        public const int EQ = 8;
        public const int String = 9;
        public const int NEQ = 10;
        public const int LIKE = 11;
        public const int ESCAPE = 12;
        public const int LBRACKET = 13;
        public const int RBRACKET = 14;
        public const int TYPE = 15;
        public const int SCHEMA = 16;
        public const int NAME = 17;
        public const int WS = 18;

        /// <summary>
        /// The constructors chain Stream to StreamReader to CharBuffer to LexerSharedInputState, so
        /// every entry point ends in the last one and runs initialize.
        /// </summary>
        public BooleanExpressionLexer(Stream ins)
            : this(new StreamReader(ins))
        {
        }

        public BooleanExpressionLexer(System.IO.TextReader r)
            : this(new CharBuffer(r))
        {
        }

        public BooleanExpressionLexer(InputBuffer ib)
            : this(new LexerSharedInputState(ib))
        {
        }

        public BooleanExpressionLexer(LexerSharedInputState state)
            : base(state)
        {
            initialize();
        }

        private void initialize()
        {
            // Turning case sensitivity off makes the scanner compare characters in lowercase,
            // which is why nextToken and the rule methods test only lowercase letters and why AND,
            // And and and give the same token type.
            caseSensitiveLiterals = false;
            setCaseSensitive(false);
            // The literals table is replaced with a case-insensitive one, but nothing is added to
            // it here.
            literals = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the next token other than whitespace, looping past whitespace runs because they
        /// produce no token. Only the first character picks a keyword rule, so input starting with
        /// a keyword letter commits to that keyword: "order" matches "or" and then fails at 'd',
        /// which no rule starts with, and "null" fails inside mNOT at 'u'. Bare words are never
        /// tokens; values must be quoted.
        /// </summary>
        public override antlr.IToken nextToken()
        {
            IToken returnToken = null;
            for (; ; )
            {
                IToken _token = null;
                int _ttype = antlr.Token.INVALID_TYPE;
                // Empties the shared text buffer so each rule method can take its token text from
                // the offset it records on entry.
                resetText();
                try   // for char stream error handling
                {
                    try     // for lexical error handling
                    {
                        switch (cached_LA1)
                        {
                            case 'a':
                                {
                                    mAND(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            case 'o':
                                {
                                    mOR(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            case 'n':
                                {
                                    mNOT(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            case 'l':
                                {
                                    mLIKE(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            case 'e':
                                {
                                    mESCAPE(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            case '(':
                                {
                                    mLBRACKET(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            case ')':
                                {
                                    mRBRACKET(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            case '=':
                                {
                                    mEQ(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            case '!':
                                {
                                    mNEQ(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            case '\'':
                                {
                                    mString(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            // These are the same characters mWS accepts; a character listed here
                            // but not there would make mWS throw on its first step.
                            case '\u0004':
                            case '\t':
                            case '\n':
                            case '\u000b':
                            case '\u000c':
                            case '\r':
                            case '\u000f':
                            case '\u0012':
                            case '\u0015':
                            case '\u001c':
                            case ' ':
                                {
                                    mWS(true);
                                    returnToken = returnToken_;
                                    break;
                                }
                            default:
                                {
                                    // A leading '@' needs the second character to choose between
                                    // @type, @schema and @name; any other character after '@'
                                    // falls through to the error below.
                                    if ((cached_LA1 == '@') && (cached_LA2 == 't'))
                                    {
                                        mTYPE(true);
                                        returnToken = returnToken_;
                                    }
                                    else if ((cached_LA1 == '@') && (cached_LA2 == 's'))
                                    {
                                        mSCHEMA(true);
                                        returnToken = returnToken_;
                                    }
                                    else if ((cached_LA1 == '@') && (cached_LA2 == 'n'))
                                    {
                                        mNAME(true);
                                        returnToken = returnToken_;
                                    }
                                    else if ((cached_LA1 == CharScanner.EOF_CHAR))
                                    {
                                        // At end of input uponEOF runs and an EOF-typed token is
                                        // made, which is not null, so the loop ends and it is
                                        // returned.
                                        uponEOF();
                                        returnToken_ = makeToken(EOF);
                                    }
                                    else
                                    {
                                        // Reached for any character no rule can start, such as a
                                        // digit or a letter other than a, o, n, l or e.
                                        throw new NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
                                    }
                                    break;
                                }
                        }
                        // Only mWS leaves returnToken_ null, because it marks its type as SKIP, so
                        // the loop goes round to read the next token.
                        if (returnToken_ == null)
                            continue; // found SKIP token
                        _ttype = returnToken_.Type;
                        returnToken_.Type = _ttype;
                        returnToken = returnToken_;
                        break;
                    }
                    catch (RecognitionException e)
                    {
                        // A mismatch inside a rule, such as "li" followed by anything but "ke",
                        // raises a RecognitionException, which is wrapped so callers see a token
                        // stream exception.
                        throw new TokenStreamRecognitionException(e);
                    }
                }
                catch (CharStreamException cse)
                {
                    // An I/O failure keeps its underlying exception inside TokenStreamIOException;
                    // any other character stream failure keeps only its message.
                    if (cse is CharStreamIOException)
                    {
                        throw new TokenStreamIOException(((CharStreamIOException)cse).io);
                    }
                    else
                    {
                        throw new TokenStreamException(cse.Message);
                    }
                }
            }
            return returnToken;
        }

        /// <summary>
        /// Pattern shared by every rule method below: note where the text buffer ends, consume the
        /// expected characters with match, which throws on the first mismatch, and when
        /// _createToken is set make a token whose text is what was appended. The token goes in
        /// returnToken_ rather than a return value, and nextToken reads it from there.
        /// </summary>
        public void mAND(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = AND;
            // No check follows the keyword, so "andx" yields AND and the next call fails on 'x'.
            match("and");
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mOR(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = OR;
            // Like mAND, the keyword needs no word boundary, so "or(" gives OR and then LBRACKET.
            match("or");
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mNOT(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = NOT;
            match("not");
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mLIKE(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = LIKE;
            // The like and escape rules are reached only from the 'l' and 'e' cases in nextToken,
            // so any word starting with those letters must be exactly the keyword.
            match("like");
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mESCAPE(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = ESCAPE;
            match("escape");
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mTYPE(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = TYPE;
            // The '@' is matched along with the word, so it is part of the token text.
            match("@type");
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mSCHEMA(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = SCHEMA;
            // nextToken has already checked the first two characters, so a mismatch here comes
            // from a later one, as in "@sch" followed by a space.
            match("@schema");
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mNAME(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = NAME;
            match("@name");
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mLBRACKET(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = LBRACKET;
            // Brackets and = are single characters and use the char overload of match.
            match('(');
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mRBRACKET(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = RBRACKET;
            match(')');
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mEQ(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = EQ;
            match('=');
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mNEQ(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = NEQ;
            // A lone '!' is not a token; unless '=' follows, match throws and nextToken reports a
            // token stream exception.
            match("!=");
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        /// <summary>
        /// Character set that mString's loop checks to decide which characters may continue a
        /// quoted string; built once from mk_tokenSet_0_.
        /// </summary>
        public static readonly BitSet tokenSet_0_ = new BitSet(mk_tokenSet_0_());

        public void mString(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = String;
            int _saveIndex = 0;
            // Saving the length before the opening quote and cutting back to it afterwards drops
            // the quote from the token text; the closing quote is dropped the same way.
            _saveIndex = text.Length;
            match('\'');
            text.Length = _saveIndex;
            for (; ; )
            {
                // The doubled-quote test comes first so a pair of quotes inside the string is
                // consumed together instead of ending it; both quotes stay in the text, so 'it''s'
                // gives the text it''s.
                if ((cached_LA1 == '\'') && (cached_LA2 == '\''))
                {
                    match('\'');
                    match('\'');
                }
                else if (tokenSet_0_.member(cached_LA1))
                {
                    // matchNot consumes one character that is not a quote and appends it to the
                    // text.
                    matchNot('\'');
                }
                else
                {
                    // Any other character, including a single closing quote, ends the loop.
                    break;
                }
            }
            _saveIndex = text.Length;
            // If the loop stopped at end of input or at a character outside the set, this match
            // throws, so an unterminated string is a lexical error.
            match('\'');
            text.Length = _saveIndex;
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        public void mWS(Boolean _createToken)
        {
            int _ttype;
            antlr.IToken _token = null;
            int _begin = text.Length;
            _ttype = WS;
            // _cnt35 counts characters consumed so the rule can insist on at least one.
            int _cnt35 = 0;
            bool done = false;
            for (; ; )
            {
                // Each case consumes one whitespace character; the break inside default leaves
                // only the switch, so the done flag is what stops the loop.
                switch (cached_LA1)
                {
                    case ' ':
                        {
                            match(' ');
                            break;
                        }
                    case '\t':
                        {
                            match('\t');
                            break;
                        }
                    case '\u000c':
                        {
                            match('\u000c');
                            break;
                        }
                    case '\n':
                        {
                            match('\n');
                            break;
                        }
                    case '\r':
                        {
                            match('\r');
                            break;
                        }
                    case '\u000b':
                        {
                            match('\u000b');
                            break;
                        }
                    case '\u0012':
                        {
                            match('\u0012');
                            break;
                        }
                    case '\u0004':
                        {
                            match('\u0004');
                            break;
                        }
                    case '\u000f':
                        {
                            match('\u000f');
                            break;
                        }
                    case '\u0015':
                        {
                            match('\u0015');
                            break;
                        }
                    case '\u001c':
                        {
                            match('\u001c');
                            break;
                        }
                    default:
                        {
                            // Stops at the first other character once at least one was read; with
                            // none read the rule fails, which nextToken avoids by calling it only
                            // on these characters.
                            if (_cnt35 >= 1)
                            {
                                done = true;
                                break;
                            }
                            throw new NoViableAltForCharException(cached_LA1, getFilename(), getLine(), getColumn());
                        }
                }
                if (done)
                    break;
                _cnt35++;
            }
            // Setting SKIP means no token is made and returnToken_ stays null, which tells
            // nextToken to discard the run and read again.
            _ttype = antlr.Token.SKIP;
            if ((_createToken) && (_token == null) && (_ttype != antlr.Token.SKIP))
            {
                _token = makeToken(_ttype);
                _token.setText(text.ToString(_begin, text.Length - _begin));
            }
            returnToken_ = _token;
        }

        /// <summary>
        /// Builds the words for tokenSet_0_: 2048 words of 64 bits give 131072 bits, one per
        /// character code, and BitSet.member tests the bit for a character. Words 1 to 1022 have
        /// every bit set, words from 1024 on have none, and the first and 1024th words get their
        /// own values.
        /// </summary>
        private static long[] mk_tokenSet_0_()
        {
            long[] data = new long[2048];
            data[0] = -549755813889;
            for (int i = 1; i <= 1022; i++) { data[i] = -1; }
            data[1023] = 9223372036854775807;
            for (int i = 1024; i <= 2047; i++) { data[i] = 0; }
            return data;
        }
    }
}
