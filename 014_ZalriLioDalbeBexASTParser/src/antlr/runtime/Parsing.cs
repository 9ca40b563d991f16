// Stands in for the antlr 2 runtime's parser classes (TokenBuffer, ParserSharedInputState,
// Parser, LLkParser), which the shipped source uses but does not hold; written from what the
// generated parser calls.
using System;
using System.Collections.Generic;
using antlr.collections;
using antlr.collections.impl;

namespace antlr
{
	/// <summary>Buffers tokens read from a TokenStream so the parser can look ahead and rewind.</summary>
	public class TokenBuffer
	{
		protected internal TokenStream input;
		protected internal int nMarkers = 0;
		protected internal int markerOffset = 0;
		protected internal int numToConsume = 0;
		private readonly List<IToken> queue = new List<IToken>();

		public TokenBuffer(TokenStream input_)
		{
			input = input_;
		}

		public virtual void reset()
		{
			nMarkers = 0;
			markerOffset = 0;
			numToConsume = 0;
			queue.Clear();
		}

		public virtual void consume()
		{
			numToConsume++;
		}

		private void fill(int amount)
		{
			syncConsume();
			while (queue.Count < amount + markerOffset)
			{
				queue.Add(input.nextToken());
			}
		}

		public virtual TokenStream getInput()
		{
			return input;
		}

		public virtual int LA(int i)
		{
			fill(i);
			return queue[markerOffset + i - 1].Type;
		}

		public virtual IToken LT(int i)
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

		private void syncConsume()
		{
			while (numToConsume > 0)
			{
				if (nMarkers > 0)
				{
					markerOffset++;
				}
				else
				{
					queue.RemoveAt(0);
				}
				numToConsume--;
			}
		}
	}

	public class ParserSharedInputState
	{
		protected internal TokenBuffer input;
		public int guessing = 0;
		protected internal string filename;

		public virtual void reset()
		{
			guessing = 0;
			filename = null;
			input.reset();
		}
	}

	public abstract class Parser
	{
		protected internal ParserSharedInputState inputState;
		protected internal string[] tokenNames;
		protected internal AST returnAST;
		protected internal ASTFactory astFactory = new ASTFactory();
		private bool ignoreInvalidDebugCalls = false;
		protected internal int traceDepth = 0;

		public Parser() : this(new ParserSharedInputState()) { }

		public Parser(ParserSharedInputState state)
		{
			inputState = state;
		}

		public virtual void consume()
		{
			inputState.input.consume();
		}

		public virtual void consumeUntil(int tokenType)
		{
			while (LA(1) != Token.EOF_TYPE && LA(1) != tokenType) consume();
		}

		public virtual void consumeUntil(BitSet bset)
		{
			while (LA(1) != Token.EOF_TYPE && !bset.member(LA(1))) consume();
		}

		public virtual AST getAST() { return returnAST; }
		public virtual ASTFactory getASTFactory() { return astFactory; }
		public virtual string getFilename() { return inputState.filename; }
		public virtual void setFilename(string f) { inputState.filename = f; }
		public virtual ParserSharedInputState getInputState() { return inputState; }
		public virtual void setInputState(ParserSharedInputState state) { inputState = state; }
		public virtual string[] getTokenNames() { return tokenNames; }

		public virtual string getTokenName(int num)
		{
			return tokenNames[num];
		}

		public abstract int LA(int i);
		public abstract IToken LT(int i);

		public virtual int mark() { return inputState.input.mark(); }
		public virtual void rewind(int pos) { inputState.input.rewind(pos); }

		public virtual void match(int t)
		{
			if (LA(1) != t)
				throw new MismatchedTokenException(tokenNames, LT(1), t, false, getFilename());
			consume();
		}

		public virtual void match(BitSet b)
		{
			if (!b.member(LA(1)))
				throw new MismatchedTokenException(tokenNames, LT(1), b, false, getFilename());
			consume();
		}

		public virtual void matchNot(int t)
		{
			if (LA(1) == t)
				throw new MismatchedTokenException(tokenNames, LT(1), t, true, getFilename());
			consume();
		}

		public virtual void recover(RecognitionException ex, BitSet tokenSet)
		{
			consume();
			consumeUntil(tokenSet);
		}

		public virtual void reportError(RecognitionException ex)
		{
			Console.Error.WriteLine(ex);
		}

		public virtual void reportError(string s)
		{
			if (getFilename() == null) Console.Error.WriteLine("error: " + s);
			else Console.Error.WriteLine(getFilename() + ": error: " + s);
		}

		public virtual void reportWarning(string s)
		{
			if (getFilename() == null) Console.Error.WriteLine("warning: " + s);
			else Console.Error.WriteLine(getFilename() + ": warning: " + s);
		}

		public virtual void setASTFactory(ASTFactory f) { astFactory = f; }

		public virtual void setASTNodeClass(Type nodeType)
		{
			astFactory.setASTNodeClass(nodeType);
		}

		public virtual void setASTNodeType(string nodeType)
		{
			astFactory.setASTNodeType(nodeType);
		}

		public virtual void setTokenBuffer(TokenBuffer t) { inputState.input = t; }

		public virtual void setIgnoreInvalidDebugCalls(bool value) { ignoreInvalidDebugCalls = value; }

		public virtual void traceIn(string rname)
		{
			traceDepth++;
			Console.Out.WriteLine(new string(' ', traceDepth) + "> " + rname + "; LA(1)==" + LT(1).getText() +
			                      (inputState.guessing > 0 ? " [guessing]" : ""));
		}

		public virtual void traceOut(string rname)
		{
			Console.Out.WriteLine(new string(' ', traceDepth) + "< " + rname + "; LA(1)==" + LT(1).getText() +
			                      (inputState.guessing > 0 ? " [guessing]" : ""));
			traceDepth--;
		}

		public virtual void panic()
		{
			throw new ANTLRPanicException("Parser::panic");
		}
	}

	public class LLkParser : Parser
	{
		internal int k;

		public LLkParser(int k_) { k = k_; }

		public LLkParser(ParserSharedInputState state, int k_) : base(state) { k = k_; }

		public LLkParser(TokenBuffer tokenBuf, int k_)
		{
			k = k_;
			setTokenBuffer(tokenBuf);
		}

		public LLkParser(TokenStream lexer, int k_)
		{
			k = k_;
			setTokenBuffer(new TokenBuffer(lexer));
		}

		public override void consume() { inputState.input.consume(); }
		public override int LA(int i) { return inputState.input.LA(i); }
		public override IToken LT(int i) { return inputState.input.LT(i); }
	}
}
