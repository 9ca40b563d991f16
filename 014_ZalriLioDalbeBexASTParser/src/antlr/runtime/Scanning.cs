// Stands in for the antlr 2 runtime's lexer classes (InputBuffer, CharBuffer,
// LexerSharedInputState, CharScanner), which the shipped source uses but does not hold; written
// from what the shipped Scanner and the lexer call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace antlr
{
	/// <summary>Characters read ahead from the input, with mark and rewind.</summary>
	public abstract class InputBuffer
	{
		protected internal int nMarkers = 0;
		protected internal int markerOffset = 0;
		protected internal int numToConsume = 0;
		protected readonly List<char> queue = new List<char>();

		public virtual void consume()
		{
			numToConsume++;
		}

		public abstract void fill(int amount);

		public virtual bool isMarked()
		{
			return nMarkers != 0;
		}

		public virtual char LA(int i)
		{
			fill(i);
			return queue[markerOffset + i - 1];
		}

		public virtual int mark()
		{
			syncConsume();
			nMarkers++;
			return markerOffset;
		}

		public virtual void rewind(int mark)
		{
			syncConsume();
			markerOffset = mark;
			nMarkers--;
		}

		public virtual void reset()
		{
			nMarkers = 0;
			markerOffset = 0;
			numToConsume = 0;
			queue.Clear();
		}

		protected internal virtual void syncConsume()
		{
			while (numToConsume > 0)
			{
				if (nMarkers > 0)
					markerOffset++;
				else
					queue.RemoveAt(0);
				numToConsume--;
			}
		}
	}

	/// <summary>An InputBuffer over a TextReader; the end of input reads as CharScanner.EOF_CHAR.</summary>
	public class CharBuffer : InputBuffer
	{
		protected internal TextReader input;

		public CharBuffer(TextReader input_)
		{
			input = input_;
		}

		public override void fill(int amount)
		{
			try
			{
				syncConsume();
				while (queue.Count < amount + markerOffset)
				{
					int c = input.Read();
					queue.Add(c == -1 ? CharScanner.EOF_CHAR : (char) c);
				}
			}
			catch (IOException io)
			{
				throw new CharStreamIOException(io);
			}
		}
	}

	public class LexerSharedInputState
	{
		protected internal int column = 1;
		protected internal int line = 1;
		protected internal int tokenStartColumn = 1;
		protected internal int tokenStartLine = 1;
		protected internal InputBuffer input;
		protected internal string filename;
		public int guessing = 0;

		public LexerSharedInputState(InputBuffer inbuf)
		{
			input = inbuf;
		}

		public LexerSharedInputState(TextReader inReader) : this(new CharBuffer(inReader))
		{
		}

		public virtual InputBuffer getInput() { return input; }

		public virtual void reset()
		{
			column = 1;
			line = 1;
			tokenStartColumn = 1;
			tokenStartLine = 1;
			guessing = 0;
			filename = null;
			input.reset();
		}
	}

	/// <summary>
	/// Base of hand-written and generated lexers: reads characters with look-ahead, keeps the text
	/// of the token being built, its line and column, and a case-insensitive keyword table.
	/// </summary>
	public abstract class CharScanner : TokenStream
	{
		public const char EOF_CHAR = (char) 0xFFFF;

		protected internal char[] bufferedText = new char[64];
		protected internal int bufferedTextLen = 0;
		protected internal bool saveConsumedInput = true;
		protected internal Type tokenObjectClass;
		protected internal bool caseSensitive = true;
		protected internal bool caseSensitiveLiterals = true;
		protected internal Hashtable literals;
		protected internal int tabsize = 8;
		protected internal IToken returnToken_ = null;
		protected internal LexerSharedInputState inputState;
		protected internal bool commitToPath = false;

		protected CharScanner()
		{
			literals = new Hashtable();
			tokenObjectClass = typeof (CommonToken);
		}

		protected CharScanner(InputBuffer cb) : this()
		{
			inputState = new LexerSharedInputState(cb);
		}

		protected CharScanner(LexerSharedInputState sharedState) : this()
		{
			inputState = sharedState;
		}

		public virtual IToken nextToken() { return null; }

		public virtual void append(char c)
		{
			if (bufferedTextLen == bufferedText.Length)
			{
				var grown = new char[bufferedText.Length * 2];
				Array.Copy(bufferedText, grown, bufferedTextLen);
				bufferedText = grown;
			}
			bufferedText[bufferedTextLen++] = c;
		}

		public virtual void append(string s)
		{
			foreach (char c in s) append(c);
		}

		public virtual void consume()
		{
			if (inputState.guessing == 0)
			{
				char c = LA(1);
				if (saveConsumedInput && c != EOF_CHAR) append(inputState.input.LA(1));
				if (c == '\t')
					tab();
				else
					inputState.column++;
			}
			inputState.input.consume();
		}

		public virtual void consumeUntil(int c)
		{
			while (LA(1) != EOF_CHAR && LA(1) != c) consume();
		}

		public virtual char LA(int i)
		{
			char c = inputState.input.LA(i);
			return caseSensitive ? c : toLower(c);
		}

		public virtual int getColumn() { return inputState.column; }
		public virtual void setColumn(int c) { inputState.column = c; }
		public virtual int getLine() { return inputState.line; }
		public virtual void setLine(int line) { inputState.line = line; }
		public virtual string getFilename() { return inputState.filename; }
		public virtual void setFilename(string f) { inputState.filename = f; }
		public virtual InputBuffer getInputBuffer() { return inputState.input; }
		public virtual LexerSharedInputState getInputState() { return inputState; }
		public virtual bool getCaseSensitive() { return caseSensitive; }
		public virtual void setCaseSensitive(bool t) { caseSensitive = t; }
		public bool getCaseSensitiveLiterals() { return caseSensitiveLiterals; }
		public virtual IToken getTokenObject() { return returnToken_; }

		public virtual string getText()
		{
			return new string(bufferedText, 0, bufferedTextLen);
		}

		public virtual void setText(string s)
		{
			resetText();
			append(s);
		}

		public virtual void resetText()
		{
			bufferedTextLen = 0;
			inputState.tokenStartColumn = inputState.column;
			inputState.tokenStartLine = inputState.line;
		}

		public virtual void setTokenObjectClass(Type t)
		{
			tokenObjectClass = t;
		}

		protected virtual IToken makeToken(int t)
		{
			var tok = (IToken) Activator.CreateInstance(tokenObjectClass);
			tok.Type = t;
			tok.setColumn(inputState.tokenStartColumn);
			tok.setLine(inputState.tokenStartLine);
			tok.setFilename(inputState.filename);
			return tok;
		}

		public virtual int mark()
		{
			return inputState.input.mark();
		}

		public virtual void rewind(int pos)
		{
			inputState.input.rewind(pos);
		}

		public virtual void match(char c)
		{
			if (LA(1) != c)
				throw new NoViableAltForCharException(LA(1), getFilename(), getLine(), getColumn());
			consume();
		}

		public virtual void match(string s)
		{
			foreach (char c in s) match(c);
		}

		public virtual void matchNot(char c)
		{
			if (LA(1) == c)
				throw new NoViableAltForCharException(LA(1), getFilename(), getLine(), getColumn());
			consume();
		}

		public virtual void match(antlr.collections.impl.BitSet b)
		{
			if (!b.member(LA(1)))
				throw new NoViableAltForCharException(LA(1), getFilename(), getLine(), getColumn());
			consume();
		}

		/// <summary>The generated rules' names for the look-ahead and the token text so far.</summary>
		protected internal char cached_LA1 { get { return LA(1); } }
		protected internal char cached_LA2 { get { return LA(2); } }
		protected internal TokenText text { get { return new TokenText(this); } }

		protected internal sealed class TokenText
		{
			private readonly CharScanner m_Scanner;
			public TokenText(CharScanner scanner) { m_Scanner = scanner; }
			public int Length { get { return m_Scanner.bufferedTextLen; } set { m_Scanner.bufferedTextLen = value; } }
			public string ToString(int start, int length) { return new string(m_Scanner.bufferedText, start, length); }
		}

		public virtual void matchRange(char c1, char c2)
		{
			if (LA(1) < c1 || LA(1) > c2)
				throw new NoViableAltForCharException(LA(1), getFilename(), getLine(), getColumn());
			consume();
		}

		public virtual void newline()
		{
			inputState.line++;
			inputState.column = 1;
		}

		public virtual void tab()
		{
			int c = getColumn();
			int nc = (((c - 1) / tabsize) + 1) * tabsize + 1;
			setColumn(nc);
		}

		public virtual void setTabSize(int size) { tabsize = size; }
		public virtual int getTabSize() { return tabsize; }

		public virtual void resetState(InputBuffer ib)
		{
			bufferedTextLen = 0;
			inputState = new LexerSharedInputState(ib);
		}

		public virtual void uponEOF()
		{
		}

		/// <summary>Looks the token's text up in the keyword table; ttype when it is no keyword.</summary>
		public virtual int testLiteralsTable(int ttype)
		{
			return testLiteralsTable(getText(), ttype);
		}

		public virtual int testLiteralsTable(string someText, int ttype)
		{
			object literalsIndex = literals[caseSensitiveLiterals ? someText : someText.ToLowerInvariant()];
			return literalsIndex == null ? ttype : (int) literalsIndex;
		}

		public virtual char toLower(int c)
		{
			return char.ToLowerInvariant((char) c);
		}

		public virtual void reportError(RecognitionException e)
		{
			Console.Error.WriteLine(e);
		}

		public virtual void panic(string s)
		{
			throw new ANTLRPanicException("CharScanner::panic: " + s);
		}
	}

	/// <summary>Joins several lexers; only its name is used by the shipped source.</summary>
	public class TokenStreamSelector : TokenStream
	{
		protected internal TokenStream input;

		public TokenStreamSelector(TokenStream input_)
		{
			input = input_;
		}

		public virtual IToken nextToken()
		{
			return input.nextToken();
		}
	}
}
