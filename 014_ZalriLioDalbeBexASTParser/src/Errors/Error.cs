/*
 * Holds one parse error as five read-only values that the constructor sets once: two tokens, two
 * AST fragments and the exception behind them.
 */
using System;
using antlr;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Errors
{
	public class Error
	{
		public Error(IToken errorToken, IToken lookAhead, AST skippedValues, AST partialAST, Exception cause)
		{
			ErrorToken = errorToken;
			LookAhead = lookAhead;
			SkippedValues = skippedValues;
			PartialAST = partialAST;
			ErrorCause = cause;
		}

		public IToken LookAhead { get; }

		public IToken ErrorToken { get; }

		public AST SkippedValues { get; }

		public AST PartialAST { get; }

		public Exception ErrorCause { get; }
	}
}
