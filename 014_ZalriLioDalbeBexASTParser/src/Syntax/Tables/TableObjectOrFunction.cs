/*
 * Models a FROM entry that could be either a table with hints or a table-valued function call.
 * RewriteAsFunction builds a detached Function node from the same name and hint list, turning each
 * hint into one argument expression. CheckStructure accepts this node only when that rewritten
 * function would also pass its own structure check. IsProbablyFunction is a heuristic over the
 * first hint.
 */
using antlr.collections;
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public class TableObjectOrFunction : TableObject
	{
		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
			{
				// The base check runs first, so TableName is already known to be a Name before the
				// rewrite uses it.
				if (this.RewriteAsFunction().CheckStructure() != null) return this;
				ret = base.CheckStructure();
			}
			return ret;
		}

		public bool IsProbablyFunction
		{
			get
			{
				Element hints = TableHints.getFirstChild();
				if (hints == null) return true; // TableObjectNames like object.dbo.schema don't have hints
				// because we don't have the possible expressions tagged it could be either a with hint or
				// a parameter.  This is good enough for now.
				if (hints.Type == ZalriLioTSqlParser.TK_TABLE_HINT) return true;
				return false;
			}
		}
		
		protected static Expression RewriteHintAsExpression(Element hint)
		{
			Expression ret = new Expression();
			ret.Type = ZalriLioTSqlParser.K_EXPRESSION;
			ret.TreeStart = hint.TreeStart;
			ret.TreeEnd = hint.TreeEnd;

			// A TK_TABLE_HINT becomes a string constant holding the text of its first child. Any
			// other hint becomes a column reference named by the hint's text, for example hint "a"
			// becomes Expression(Column(Name(Identifier "a"))).
			if (hint.Type == ZalriLioTSqlParser.TK_TABLE_HINT)
			{
				Constant value = new Constant();
				Element withText = hint.getFirstChild(); // always 'with' text.
				value.Type = ZalriLioTSqlParser.K_STRING;
				value.setText(withText.getText());
				value.TreeStart = withText.TreeStart;
				value.TreeEnd = withText.TreeEnd;
				ret.addChild(value);
			}
			else
			{
				Column column = new Column();
				column.Type = ZalriLioTSqlParser.K_COLUMN;
				Name name = new Name();
				name.Type = ZalriLioTSqlParser.TK_ID;
				Element id = new Element();
				id.Type = ZalriLioTSqlParser.TK_IDENTIFIER;
				id.setText(hint.getText());

				ret.addChild(column);
				column.addChild(name);
				name.addChild(id);
				// The three synthetic nodes all share the hint's source span.
				id.TreeStart = name.TreeStart = column.TreeStart = hint.TreeStart;
				id.TreeEnd = name.TreeEnd = column.TreeEnd = hint.TreeEnd;
			}
			return ret;
		}
		
		public Function RewriteAsFunction()
		{
			Function func = new Function();
			func.Type = ZalriLioTSqlParser.K_FUNCTION;
			func.TreeStart = TreeStart;
			func.TreeEnd = TreeEnd;
			func.Start = Start;
			func.End = End;

			Name funcName = new Name();

			// Copies each name part's type and source span into a fresh node, using a Dot for dot
			// separators; the part's text is not set on the copy.
			foreach (Element element in TableName.GetChildren())
			{
				Element el;
				if (element.Type == ZalriLioTSqlParser.TK_DTDOT)
				{
					el = new Dot();
					el.Type = ZalriLioTSqlParser.TK_DTDOT;
				}
				else
				{
					el = new Element();
					el.Type = element.Type;
				}
				el.TreeStart = element.TreeStart;
				el.TreeEnd = element.TreeEnd;
				funcName.addChild(el);
			}
			funcName.Type = TableName.Type;
			funcName.TreeStart = TableName.TreeStart;
			funcName.TreeEnd = TableName.TreeEnd;
			func.addChild(funcName);

			// The K_EXPLIST node is added even when there are no hints, so the function always has
			// an argument-list child.
			Element parameters = new Element();
			parameters.Type = ZalriLioTSqlParser.K_EXPLIST;
			func.addChild(parameters);

			// When TableHints has no first child the function gets no arguments; this path is
			// reached only through CheckStructure.
			Element hintList = TableHints.getFirstChild();
			if (hintList != null)
			{
				foreach (Element hint in hintList.GetChildren())
				{
					parameters.addChild(RewriteHintAsExpression(hint));
				}
			}
			return func;
		}
	}
}
