/*
 * Wraps a RecognitionException, keeping its message, file name, line and column, and adds one AST
 * value. The constructor is internal, so only this assembly can create it.
 */
using antlr;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Errors
{
	public class PartialASTException : RecognitionException
	{
		#region Properties
		public AST PartialAST { get; }

	    #endregion
		#region Constructor
		internal PartialASTException(RecognitionException e, AST partialAST) : base(e.Message, e.fileName, e.line, e.column)
		{
			PartialAST = partialAST;
		}
		#endregion
	}
}
