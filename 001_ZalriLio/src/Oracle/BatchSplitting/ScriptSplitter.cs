using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.BatchSplitting.ContextStates;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.BatchSplitting
{
	/// <summary>
	/// One statement of a script: its text (without a closing slash, and without the semicolon
	/// where the statement does not keep it), where it starts, and whether it is a SQL*Plus command.
	/// </summary>
	public sealed class ScriptStatement
	{
		public string Text { get; }
		public ScriptPosition Start { get; }
		public bool IsSqlPlus { get; }

		public ScriptStatement(string text, ScriptPosition start, bool isSqlPlus)
		{
			Text = text;
			Start = start;
			IsSqlPlus = isSqlPlus;
		}

		public override string ToString() => Text;
	}

	/// <summary>
	/// Splits an Oracle script into statements by driving the context states (StatementStates and
	/// the contexts it opens) over the tokens of SimpleSqlLexer.
	/// </summary>
	public static class ScriptSplitter
	{
		public static IEnumerable<ScriptStatement> Split(string script)
		{
			var lexer = new SimpleSqlLexer(script, SqlLexerOptions.SkipUnknownStrings);
			var contexts = new Stack<ScriptContext>();
			Token<ScriptPosition>? first = null;
			Token<ScriptPosition> last = default(Token<ScriptPosition>);
			bool isSqlPlus = false;

			while (lexer.MoveNext())
			{
				bool complete = false;
				bool include = false;
				if (contexts.Count == 0)
					contexts.Push(new ScriptContext(new StatementStates()));

				while (true)
				{
					var context = contexts.Peek();
					var update = context.HandleCurrentToken(lexer);
					include = update.IncludeToken;
					if (update.Change == StateChange.EnteredInnerContext)
					{
						var inner = (ScriptContext)update.InnerContext;
						isSqlPlus |= inner.IsSqlPlus;
						contexts.Push(inner);
					}
					else if (update.Change == StateChange.Exited)
					{
						// A closing context hands its return state to the one around it, which
						// closes too when that state is None.
						var closed = contexts.Pop();
						while (contexts.Count > 0 && closed.ReturnState != null)
						{
							contexts.Peek().Current = closed.ReturnState;
							if (closed.ReturnState != State.None)
								break;
							closed = contexts.Pop();
						}
						if (contexts.Count == 0)
						{
							complete = true;
						}
						else if (!include)
						{
							// A terminator the closed context does not keep goes on to the outer one.
							continue;
						}
					}
					else if (contexts.Count == 1 && context.Current == StatementStates.EmptyStatementState)
					{
						contexts.Clear();
						complete = true;
						include = false;
					}
					break;
				}

				if (include)
				{
					if (first == null)
						first = lexer.Current;
					last = lexer.Current;
				}

				if (complete)
				{
					if (first != null)
						yield return Make(script, first.Value, last, isSqlPlus);
					first = null;
					isSqlPlus = false;
				}
			}

			if (first != null)
				yield return Make(script, first.Value, last, isSqlPlus);
		}

		static ScriptStatement Make(string script, Token<ScriptPosition> first, Token<ScriptPosition> last, bool isSqlPlus)
		{
			int start = first.Start.Offset;
			int length = System.Math.Min(last.End.Offset + 1, script.Length) - start;
			return new ScriptStatement(script.Substring(start, length), first.Start, isSqlPlus);
		}
	}
}
