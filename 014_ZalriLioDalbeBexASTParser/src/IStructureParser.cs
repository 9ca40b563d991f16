/*
 * Describes the rule-driven parser that turns a token stream into an ANTLR tree. Callers set
 * ObjectsOnly, ObjectReceiver and UseErrorRecovery, call one entry rule such as statementBatch or
 * parseExpression, then read the tree through getAST and the problems through Errors. The rule
 * methods return nothing, so the tree is only reachable through getAST. The three settings are
 * write-only, so they can be given but not read back through this interface.
 */
using System.Collections;
using System.Collections.Generic;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Factory;

using antlr;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser
{
	public interface IStructureParser
	{
		#region proptotypes
		#region ObjectsOnly
		bool ObjectsOnly
		{
			set;
		}

		#endregion

		#region ObjectReceiver
		ISqlObjectReceiver ObjectReceiver
		{
			set;
		}

		#endregion
		#region Errors
		ICollection<Error> Errors
		{
			get;
		}

		#endregion
		#region useErrorRecovery
		bool UseErrorRecovery
		{
			set;
		}

		#endregion
		#region LA
		/// <summary>
		/// ANTLR-style lookahead: LA(1) gives the type number of the next token, LT(1) gives that
		/// token itself, and consume moves past it.
		/// </summary>
		int LA(int p0);

		#endregion
		#region LT
		IToken LT(int p0);

		#endregion
		#region consume
		void consume();

		#endregion
		#region ClearErrors
		void ClearErrors();

		#endregion
		#region statementFirstInBatch
		void statementFirstInBatch();

		#endregion
		#region statement
		void statement();

		#endregion
		#region getAST
		AST getAST();

		#endregion
		#region parseConstraint
		void parseConstraint();

		#endregion
		#region searchSubclause
		void searchSubclause();

		#endregion
		#region expr
		void expr();

		#endregion
		#region parseComputedColumnExpression
		void parseComputedColumnExpression();

		#endregion
		#region parseExpression
		void parseExpression();

		#endregion
		#region parseSearchCondition
		void parseSearchCondition();

		#endregion
		#region statementBatch
		void statementBatch();
		#endregion
		#endregion
	}
}
