using System;
using App.Resources;
using Reflector;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;

namespace Reflector.Application.Languages
{
	internal partial class VisualBasicLanguage : ILanguage
	{
		internal partial class LanguageWriter : ILanguageWriter
		{
			/// <summary>
			/// Writes the property name as a reference whose description comes from
			/// GetPropertyReferenceDescription, with the reference object as its target.
			/// </summary>
			private void WritePropertyReference(IPropertyReference value, IFormatter formatter)
			{
				formatter.WriteReference(value.Name, GetPropertyReferenceDescription(value), value);
				return;
			}

			/// <summary>
			/// Same as WritePropertyReference, but the description comes from
			/// GetEventReferenceDescription.
			/// </summary>
			private void WriteEventReference(IEventReference value, IFormatter formatter)
			{
				formatter.WriteReference(value.Name, GetEventReferenceDescription(value), value);
				return;
			}

			/// <summary>
			/// Public entry point that writes to the writer's own formatter field.
			/// </summary>
			public void WriteStatement(IStatement value)
			{
				WriteStatement(value, formatter);
				return;
			}

			/// <summary>
			/// Tests the statement against each supported interface in a fixed order and calls the
			/// matching writer; the first match wins, so an object that implements several
			/// interfaces goes to the earliest one listed. Any type not listed throws an
			/// ArgumentException.
			/// </summary>
			private void WriteStatement(IStatement value, IFormatter formatter)
			{
				if ((object) value is IBlockStatement) {
					WriteBlockStatement((object) value as IBlockStatement, formatter);
					return;
				}
				if ((object) value is IExpressionStatement) {
					WriteExpressionStatement((object) value as IExpressionStatement, formatter);
					return;
				}
				if ((object) value is IGotoStatement) {
					WriteGotoStatement((object) value as IGotoStatement, formatter);
					return;
				}
				if ((object) value is ILabeledStatement) {
					WriteLabeledStatement((object) value as ILabeledStatement, formatter);
					return;
				}
				if ((object) value is IConditionStatement) {
					WriteConditionStatement((object) value as IConditionStatement, formatter);
					return;
				}
				if ((object) value is IMethodReturnStatement) {
					WriteMethodReturnStatement((object) value as IMethodReturnStatement, formatter);
					return;
				}
				if ((object) value is IForStatement) {
					WriteForStatement((object) value as IForStatement, formatter);
					return;
				}
				if ((object) value is IWhileStatement) {
					WriteWhileStatement((object) value as IWhileStatement, formatter);
					return;
				}
				if ((object) value is IDoStatement) {
					WriteDoStatement((object) value as IDoStatement, formatter);
					return;
				}
				if ((object) value is ITryCatchFinallyStatement) {
					WriteTryCatchFinallyStatement((object) value as ITryCatchFinallyStatement, formatter);
					return;
				}
				if ((object) value is IThrowExceptionStatement) {
					WriteThrowExceptionStatement((object) value as IThrowExceptionStatement, formatter);
					return;
				}
				if ((object) value is IAttachEventStatement) {
					WriteAttachEventStatement((object) value as IAttachEventStatement, formatter);
					return;
				}
				if ((object) value is IRemoveEventStatement) {
					WriteRemoveEventStatement((object) value as IRemoveEventStatement, formatter);
					return;
				}
				if ((object) value is ISwitchStatement) {
					WriteSwitchStatement((object) value as ISwitchStatement, formatter);
					return;
				}
				if ((object) value is ICommentStatement) {
					WriteCommentStatement((object) value as ICommentStatement, formatter);
					return;
				}
				if ((object) value is IBreakStatement) {
					WriteBreakStatement((object) value as IBreakStatement, formatter);
					return;
				}
				if ((object) value is IContinueStatement) {
					WriteContinueStatement((object) value as IContinueStatement, formatter);
					return;
				}
				if ((object) value is IForEachStatement) {
					WriteForEachStatement((object) value as IForEachStatement, formatter);
					return;
				}
				if ((object) value is IUsingStatement) {
					WriteUsingStatement((object) value as IUsingStatement, formatter);
					return;
				}
				if ((object) value is IFixedStatement) {
					WriteFixedStatement((object) value as IFixedStatement, formatter);
					return;
				}
				if ((object) value is IMemoryCopyStatement) {
					WriteMemoryCopyStatement((object) value as IMemoryCopyStatement, formatter);
					return;
				}
				if ((object) value is IMemoryInitializeStatement) {
					WriteMemoryInitializeStatement((object) value as IMemoryInitializeStatement, formatter);
					return;
				}
				if ((object) value is IDebugBreakStatement) {
					WriteDebugBreakStatement((object) value as IDebugBreakStatement, formatter);
					return;
				}
				if ((object) value is ILockStatement) {
					WriteLockStatement((object) value as ILockStatement, formatter);
					return;
				}
				// Yield return and yield break statements have no writer here, so each is written
				// as a fixed comment.
				if ((object) value is IMethodYieldReturnStatement) {
					formatter.WriteComment(StringTable2.TextAt193032Len58());
					return;
				}
				if ((object) value is IMethodYieldBreakStatement) {
					formatter.WriteComment(StringTable2.TextAt192278Len56());
					return;
				}
				throw new ArgumentException(StringTable2.TextAt179376Len46(), StringTable2.TextAt2098Len10());
			}

			/// <summary>
			/// Writes each statement in collection order; an empty collection writes nothing.
			/// </summary>
			private void WriteStatementList(IStatementCollection value, IFormatter formatter)
			{
				IStatement a;
				foreach (object current in value) {
					a = (IStatement) current;
					WriteStatement(a, formatter);
				}
				return;
			}

			/// <summary>
			/// Adds no keyword, indentation or line of its own, so an empty block produces no
			/// output.
			/// </summary>
			private void WriteBlockStatement(IBlockStatement value, IFormatter formatter)
			{
				if (value.Statements.Count > 0) {
					WriteStatementList(value.Statements, formatter);
				}
				return;
			}

			/// <summary>
			/// Writes a keyword, an opening fragment, then destination, source and length separated
			/// by the same fragment, then a closing fragment. The line break comes after the
			/// IL-offset scope ends.
			/// </summary>
			private void WriteMemoryCopyStatement(IMemoryCopyStatement value, IFormatter formatter)
			{
				using (scoper.IlOffset(value.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt178640Len12());
					formatter.Write(StringTable2.ReadFragment86Len2());
					WriteExpression(value.Destination, formatter);
					formatter.Write(StringTable2.ReadFragment932Len4());
					WriteExpression(value.Source, formatter);
					formatter.Write(StringTable2.ReadFragment932Len4());
					WriteExpression(value.Length, formatter);
					formatter.Write(StringTable2.ReadFragment204Len2());
				}
				formatter.WriteLine();
				return;
			}

			/// <summary>
			/// Unlike most writers here, this one ends its line inside the IL-offset scope.
			/// </summary>
			private void WriteDebugBreakStatement(IDebugBreakStatement value, IFormatter formatter)
			{
				using (scoper.IlOffset(value.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt190950Len20());
					formatter.WriteLine();
				}
				return;
			}

			/// <summary>
			/// Same layout as WriteMemoryCopyStatement, with offset, value and length as the three
			/// arguments.
			/// </summary>
			private void WriteMemoryInitializeStatement(IMemoryInitializeStatement value, IFormatter formatter)
			{
				using (scoper.IlOffset(value.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt178392Len14());
					formatter.Write(StringTable2.ReadFragment86Len2());
					WriteExpression(value.Offset, formatter);
					formatter.Write(StringTable2.ReadFragment932Len4());
					WriteExpression(value.Value, formatter);
					formatter.Write(StringTable2.ReadFragment932Len4());
					WriteExpression(value.Length, formatter);
					formatter.Write(StringTable2.ReadFragment204Len2());
				}
				formatter.WriteLine();
				return;
			}

			private void WriteCommentStatement(ICommentStatement value, IFormatter formatter)
			{
				WriteComment(value.Comment, formatter);
				return;
			}

			/// <summary>
			/// Splits the comment text on '\n' and writes each piece as its own prefixed comment
			/// line; for example "a\nb" gives two lines. Empty text still splits into one empty
			/// piece, so it produces one line that holds only the prefix.
			/// </summary>
			private void WriteComment(IComment value, IFormatter formatter)
			{
				string[] a = value.Text.Split('\n');
				string b;
				foreach (string current in a) {
					b = current;
					formatter.WriteComment(StringTable2.TextAt2206Len4());
					formatter.WriteComment(b);
					formatter.WriteLine();
				}
			}

			/// <summary>
			/// Writes the condition header inside a scope keyed by the condition's IL offset, then
			/// writes the Then branch indented. An empty or null Else writes only the closing
			/// keyword.
			/// </summary>
			private void WriteConditionStatement(IConditionStatement value, IFormatter formatter)
			{
				using (scoper.IlOffset(value.Condition.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt13020Len4());
					formatter.Write(StringTable2.ReadFragment356Len2());
					WriteExpression(value.Condition, formatter);
					formatter.Write(StringTable2.ReadFragment356Len2());
					formatter.WriteKeyword(StringTable2.TextAt40004Len8());
				}
				formatter.WriteLine();
				formatter.WriteIndent();
				if (value.Then != null) {
					WriteStatement(value.Then, formatter);
				}
				formatter.WriteOutdent();
				if (value.Else != null && value.Else.Statements.Count > 0) {
					formatter.WriteKeyword(StringTable2.TextAt185592Len8());
					// When Else holds exactly one statement and that statement is a condition, it
					// is written right after the else keyword as a chained branch. The early
					// return skips this statement's closing keyword, so the whole chain ends with
					// the single closing keyword that the last nested condition writes.
					IConditionStatement a = ((object) value.Else.Statements[0]) as IConditionStatement;
					if (a != null && value.Else.Statements.Count == 1) {
						WriteStatement(a, formatter);
						return;
					}
					formatter.WriteLine();
					formatter.WriteIndent();
					WriteStatement(value.Else, formatter);
					formatter.WriteOutdent();
				}
				formatter.WriteKeyword(StringTable2.TextAt190562Len12());
				formatter.WriteLine();
				return;
			}

			/// <summary>
			/// Writes the try keyword, the indented Try body, each catch clause, then the fault and
			/// finally blocks only if they hold statements, and finally the closing keyword.
			/// </summary>
			private void WriteTryCatchFinallyStatement(ITryCatchFinallyStatement value, IFormatter formatter)
			{
				formatter.WriteKeyword(StringTable2.TextAt98454Len6());
				formatter.Write(StringTable2.ReadFragment356Len2());
				formatter.WriteLine();
				formatter.WriteIndent();
				if (value.Try != null) {
					WriteStatement(value.Try, formatter);
				}
				formatter.WriteOutdent();
				ICatchClause a;
				CatchClause b;
				foreach (object current in value.CatchClauses) {
					a = (ICatchClause) current;
					// Only a concrete CatchClause carries StartIlOffset. For any other type the
					// using gets null, which C# allows, so nothing is scoped or disposed.
					b = ((object) a) as CatchClause;
					using ((b == null) ? null : scoper.IlOffsetWeak(b.StartIlOffset)) {
						formatter.WriteKeyword(StringTable2.TextAt98460Len10());
						// A catch variable with an empty name writes neither the name nor the
						// keyword that follows it, and the type is written alone.
						if (a.Variable.Name.Length != 0) {
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteDeclaration(a.Variable.Name);
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.DecodeAt3592Len4());
						}
						formatter.Write(StringTable2.ReadFragment356Len2());
						WriteType(a.Variable.VariableType, formatter);
						// A clause with a Condition adds a keyword and the condition in the
						// opening and closing fragments after the type.
						if (a.Condition != null) {
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.TextAt1126Len8());
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.Write(StringTable2.ReadFragment86Len2());
							WriteExpression(a.Condition, formatter);
							formatter.Write(StringTable2.ReadFragment204Len2());
						}
					}
					formatter.WriteLine();
					formatter.WriteIndent();
					if (a.Body != null) {
						WriteStatement(a.Body, formatter);
					}
					formatter.WriteOutdent();
				}
				if (value.Fault != null && value.Fault.Statements.Count > 0) {
					formatter.WriteKeyword(StringTable2.TextAt190000Len10());
					formatter.WriteLine();
					formatter.WriteIndent();
					if (value.Fault != null) {
						// The fault body is written inside scoper.StartInsideFault, so the scoper
						// knows its output comes from a fault handler.
						using (scoper.StartInsideFault()) {
							WriteStatement(value.Fault, formatter);
						}
					}
					formatter.WriteOutdent();
				}
				if (value.Finally != null && value.Finally.Statements.Count > 0) {
					formatter.WriteKeyword(StringTable2.TextAt98470Len14());
					formatter.WriteLine();
					formatter.WriteIndent();
					if (value.Finally != null) {
						WriteStatement(value.Finally, formatter);
					}
					formatter.WriteOutdent();
				}
				formatter.WriteKeyword(StringTable2.TextAt189672Len14());
				formatter.WriteLine();
				return;
			}

			/// <summary>
			/// When a variable declaration is assigned a new object, this writes one declaration
			/// line: the declaration keyword, the name, any array postfix, a keyword, then the
			/// creation expression. All other assignments write target, assignment fragment and
			/// value.
			/// </summary>
			private void WriteAssignExpression(IAssignExpression value, IFormatter formatter)
			{
				IVariableDeclarationExpression a = value.Target as IVariableDeclarationExpression;
				IObjectCreateExpression b = value.Expression as IObjectCreateExpression;
				if (a != null && b != null) {
					IVariableDeclaration c = a.Variable;
					formatter.WriteKeyword(StringTable2.TextAt189564Len6());
					formatter.Write(StringTable2.ReadFragment356Len2());
					formatter.WriteDeclaration(c.Name);
					WriteArrayPostfix(c.VariableType, formatter);
					formatter.WriteKeyword(StringTable2.ReadFragment105976Len8());
					// The variable type is written before the creation only when it differs from
					// the created type. For example, a variable declared as an interface but
					// created as a class names both types; if they match, the creation stands
					// alone.
					if (!c.VariableType.Equals(b.Type)) {
						WriteType(c.VariableType, formatter);
						formatter.Write(StringTable2.DecodeSpan1000x6());
					}
					WriteExpression(b, formatter);
					return;
				}
				WriteExpression(value.Target, formatter);
				formatter.Write(StringTable2.DecodeSpan1000x6());
				WriteExpression(value.Expression, formatter);
				return;
			}

			/// <summary>
			/// Rewrites increment and decrement statements as the target, an operator fragment and
			/// a literal. Pre and post forms give the same text, because as a whole statement their
			/// result is not used.
			/// </summary>
			private void WriteExpressionStatement(IExpressionStatement value, IFormatter formatter)
			{
				bool a;
				IUnaryExpression b;
				using (scoper.IlOffset(value.StartIlOffset)) {
					a = false;
					b = value.Expression as IUnaryExpression;
					if (b != null) {
						if (b.Operator == UnaryOperator.PostIncrement || b.Operator == UnaryOperator.PreIncrement) {
							WriteExpression(b.Expression, formatter);
							formatter.Write(StringTable2.TextAt142964Len8());
							formatter.WriteLiteral(StringTable2.ReadFragment3286Len2());
							a = true;
						}
						if (b.Operator == UnaryOperator.PostDecrement || b.Operator == UnaryOperator.PreDecrement) {
							WriteExpression(b.Expression, formatter);
							formatter.Write(StringTable2.TextAt114678Len8());
							formatter.WriteLiteral(StringTable2.ReadFragment3286Len2());
							a = true;
						}
					}
					// The flag keeps an increment or decrement from also being written as a plain
					// expression.
					if (!a) {
						WriteExpression(value.Expression, formatter);
					}
				}
				// Other writers clear statementLineBreak while they emit an inline header, so that
				// an expression statement written there does not end the line.
				if (statementLineBreak) {
					formatter.WriteLine();
				}
				return;
			}

			/// <summary>
			/// The header is scoped to the lock expression's IL offset. The closing keyword is
			/// scoped separately to ReleaseIlOffset, so each part maps to its own IL position.
			/// </summary>
			private void WriteLockStatement(ILockStatement value, IFormatter formatter)
			{
				using (scoper.IlOffset(value.Expression.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt189304Len16());
					formatter.Write(StringTable2.ReadFragment356Len2());
					WriteExpression(value.Expression, formatter);
				}
				formatter.WriteLine();
				formatter.WriteIndent();
				if (value.Body != null) {
					WriteBlockStatement(value.Body, formatter);
				}
				formatter.WriteOutdent();
				using (scoper.IlOffset(value.ReleaseIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt189296Len24());
				}
				formatter.WriteLine();
				return;
			}

			/// <summary>
			/// Uses a counted-loop form only when three things hold: the initializer assigns a
			/// target, the condition is target &lt; bound, and the increment is target++, all on a
			/// target that compares equal by Equals. For example, i = 0; i &lt; 10; i++ gives a
			/// header with i, start 0 and bound 10. Any other shape falls back to a
			/// conditional-loop form.
			/// </summary>
			private void WriteForStatement(IForStatement value, IFormatter formatter)
			{
				IExpressionStatement a = value.Initializer as IExpressionStatement;
				IBinaryExpression b = value.Condition as IBinaryExpression;
				IExpressionStatement c = value.Increment as IExpressionStatement;
				IUnaryExpression d;
				IAssignExpression e;
				LoopType i;
				if (a != null && b != null && c != null) {
					d = c.Expression as IUnaryExpression;
					if (b.Operator == BinaryOperator.LessThan && d != null && d.Operator == UnaryOperator.PostIncrement) {
						e = a.Expression as IAssignExpression;
						if (e != null && e.Target.Equals(b.Left) && e.Target.Equals(d.Expression)) {
							// The outer loopType is saved here and restored before the early
							// return, so Break and Continue in the body use the ForStatement
							// qualifier and outer loops keep theirs.
							i = loopType;
							loopType = LoopType.ForStatement;
							// The target expression is written on its own line before the header,
							// then again inside the header.
							WriteExpression(e.Target, formatter);
							formatter.WriteLine();
							formatter.WriteKeyword(StringTable2.TextAt7200Len6());
							formatter.Write(StringTable2.ReadFragment356Len2());
							WriteExpression(b.Left, formatter);
							formatter.Write(StringTable2.DecodeSpan1000x6());
							WriteExpression(e.Expression, formatter);
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.TextAt5880Len4());
							formatter.Write(StringTable2.ReadFragment356Len2());
							using (scoper.IlOffset(value.Condition.StartIlOffset)) {
								// The bound is scoped to the condition's IL offset because the
								// condition is not written as a whole in this form.
								WriteExpression(b.Right, formatter);
							}
							formatter.Write(StringTable2.ReadFragment356Len2());
							// The bound is followed by a fragment and a literal instead of being
							// written as-is.
							formatter.Write(StringTable2.ReadSegment574x2());
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteLiteral(StringTable2.ReadFragment3286Len2());
							formatter.WriteLine();
							formatter.WriteIndent();
							if (value.Body != null) {
								WriteStatement(value.Body, formatter);
							}
							formatter.WriteOutdent();
							formatter.WriteKeyword(StringTable2.TextAt148468Len8());
							formatter.Write(StringTable2.ReadFragment356Len2());
							WriteExpression(b.Left, formatter);
							formatter.WriteLine();
							loopType = i;
							return;
						}
					}
				}
				// Fallback form: the initializer as a statement, a conditional-loop header, then
				// the body followed by the increment inside the loop, and a closing keyword. Break
				// and Continue here use the DoStatement qualifier.
				LoopType m = loopType;
				loopType = LoopType.DoStatement;
				if (value.Initializer != null) {
					WriteStatement(value.Initializer, formatter);
				}
				formatter.WriteKeyword(StringTable2.TextAt188954Len16());
				formatter.Write(StringTable2.ReadFragment356Len2());
				using (scoper.IlOffset(value.Condition.StartIlOffset)) {
					WriteExpression(value.Condition, formatter);
				}
				formatter.WriteLine();
				formatter.WriteIndent();
				if (value.Body != null) {
					WriteStatement(value.Body, formatter);
				}
				if (value.Increment != null) {
					WriteStatement(value.Increment, formatter);
				}
				formatter.WriteOutdent();
				formatter.WriteKeyword(StringTable2.TextAt187466Len8());
				formatter.WriteLine();
				loopType = m;
				return;
			}

			/// <summary>
			/// loopType is set to DoStatement, not WhileStatement, so any Break or Continue inside
			/// the body takes the DoStatement branch.
			/// </summary>
			private void WriteWhileStatement(IWhileStatement value, IFormatter formatter)
			{
				LoopType a = loopType;
				loopType = LoopType.DoStatement;
				using (scoper.IlOffset(value.Condition.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt188954Len16());
					formatter.Write(StringTable2.ReadFragment356Len2());
					WriteExpression(value.Condition, formatter);
				}
				formatter.WriteLine();
				formatter.WriteIndent();
				if (value.Body != null) {
					WriteStatement(value.Body, formatter);
				}
				formatter.WriteOutdent();
				formatter.WriteKeyword(StringTable2.TextAt187466Len8());
				formatter.WriteLine();
				loopType = a;
				return;
			}

			/// <summary>
			/// Writes the loop variable's declaration as a separate line first. It then renders the
			/// same declaration into a TextFormatter, whose text becomes the description of the
			/// variable reference in the header. WriteVariableDeclaration runs twice, so
			/// scoper.LocalVariableAlias is called twice for the variable.
			/// </summary>
			private void WriteForEachStatement(IForEachStatement value, IFormatter formatter)
			{
				WriteVariableDeclaration(value.Variable, formatter);
				formatter.WriteLine();
				TextFormatter a = new TextFormatter();
				using (scoper.IlOffset(value.IlOffset)) {
					WriteVariableDeclaration(value.Variable, a);
				}
				bool b = statementLineBreak;
				statementLineBreak = false;
				LoopType c = loopType;
				loopType = LoopType.ForStatement;
				formatter.WriteKeyword(StringTable2.TextAt188486Len16());
				formatter.Write(StringTable2.ReadFragment356Len2());
				formatter.WriteReference(value.Variable.Name, a.ToString(), null);
				formatter.Write(StringTable2.ReadFragment356Len2());
				ForEachStatement d = value as ForEachStatement;
				// The keyword is scoped to NextOffset only for a concrete ForEachStatement; for
				// any other type -1 is passed.
				using (scoper.IlOffset((d != null) ? d.NextOffset : -1)) {
					formatter.WriteKeyword(StringTable2.TextAt1410Len4());
				}
				formatter.Write(StringTable2.ReadFragment356Len2());
				WriteExpression(value.Expression, formatter);
				// statementLineBreak is restored before the header's own line break, so statements
				// in the body end their lines as usual.
				statementLineBreak = b;
				formatter.WriteLine();
				formatter.WriteIndent();
				if (value.Body != null) {
					WriteBlockStatement(value.Body, formatter);
				}
				formatter.WriteOutdent();
				formatter.WriteKeyword(StringTable2.TextAt148468Len8());
				formatter.WriteLine();
				loopType = c;
				return;
			}

			/// <summary>
			/// Every write in this method goes to the writer's formatter field, not to the
			/// formatter parameter.
			/// </summary>
			private void WriteUsingStatement(IUsingStatement value, IFormatter formatter)
			{
				bool a = statementLineBreak;
				statementLineBreak = false;
				this.formatter.WriteKeyword(StringTable2.TextAt38Len10());
				this.formatter.Write(StringTable2.ReadFragment356Len2());
				IAssignExpression b;
				bool c;
				using (scoper.IlOffset(value.Expression.StartIlOffset)) {
					b = value.Expression as IAssignExpression;
					if (b != null) {
						// showDimKeyword is cleared while the target is written, so the resource
						// declaration is written without the declaration keyword, then the field
						// is restored.
						c = showDimKeyword;
						showDimKeyword = false;
						WriteExpression(b.Target);
						showDimKeyword = c;
						this.formatter.Write(StringTable2.ReadFragment356Len2());
						this.formatter.WriteKeyword(StringTable2.DecodeSpan1002x2());
						this.formatter.Write(StringTable2.ReadFragment356Len2());
						WriteExpression(b.Expression, this.formatter);
					} else {
						WriteExpression(value.Expression, this.formatter);
					}
				}
				statementLineBreak = a;
				this.formatter.WriteLine();
				this.formatter.WriteIndent();
				if (value.Body != null) {
					WriteBlockStatement(value.Body, this.formatter);
				}
				this.formatter.WriteOutdent();
				this.formatter.WriteKeyword(StringTable2.TextAt188260Len18());
				this.formatter.WriteLine();
				return;
			}

			/// <summary>
			/// Writes the pinned variable's declaration on its own line, then a header that refers
			/// to the variable and assigns the expression. The reference description is taken from
			/// a second rendering of the declaration into a TextFormatter.
			/// </summary>
			private void WriteFixedStatement(IFixedStatement value, IFormatter formatter)
			{
				bool a = statementLineBreak;
				statementLineBreak = false;
				WriteVariableDeclaration(value.Variable, formatter);
				TextFormatter b = new TextFormatter();
				WriteVariableDeclaration(value.Variable, b);
				formatter.WriteLine();
				using (scoper.IlOffset(value.Expression.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt50180Len10());
					formatter.Write(StringTable2.ReadFragment356Len2());
					formatter.WriteReference(value.Variable.Name, b.ToString(), null);
					formatter.Write(StringTable2.ReadFragment356Len2());
					formatter.WriteKeyword(StringTable2.DecodeSpan1002x2());
					formatter.Write(StringTable2.ReadFragment356Len2());
					WriteExpression(value.Expression, formatter);
				}
				statementLineBreak = a;
				formatter.WriteLine();
				formatter.WriteIndent();
				if (value.Body != null) {
					WriteBlockStatement(value.Body, formatter);
				}
				formatter.WriteOutdent();
				formatter.WriteKeyword(StringTable2.TextAt187622Len18());
				formatter.WriteLine();
				return;
			}

			/// <summary>
			/// The body is written before the condition, and the condition is scoped to its own IL
			/// offset. This keeps the post-test order of the loop.
			/// </summary>
			private void WriteDoStatement(IDoStatement value, IFormatter formatter)
			{
				LoopType a = loopType;
				loopType = LoopType.DoStatement;
				formatter.WriteKeyword(StringTable2.TextAt892Len4());
				formatter.WriteLine();
				formatter.WriteIndent();
				if (value.Body != null) {
					WriteStatement(value.Body, formatter);
				}
				formatter.WriteOutdent();
				using (scoper.IlOffset(value.Condition.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt187466Len20());
					formatter.Write(StringTable2.ReadFragment356Len2());
					WriteExpression(value.Condition, formatter);
				}
				formatter.WriteLine();
				loopType = a;
				return;
			}

			/// <summary>
			/// Writes the break keyword, then a qualifier chosen by the enclosing loopType. Any
			/// value not in the switch writes the bare keyword.
			/// </summary>
			private void WriteBreakStatement(IBreakStatement value, IFormatter formatter)
			{
				using (scoper.IlOffsetIfBranchOrNop(value.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.DecodeAt27506Len8());
					switch (loopType) {
						case LoopType.WhileStatement:
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.TextAt187076Len10());
							break;
						case LoopType.ForStatement:
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.TextAt7200Len6());
							break;
						case LoopType.DoStatement:
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.TextAt892Len4());
							break;
						case LoopType.SwitchStatement:
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.DecodeAt4706Len12());
							break;
					}
				}
				formatter.WriteLine();
				return;
			}

			/// <summary>
			/// Same as WriteBreakStatement, except that a SwitchStatement loopType gets no
			/// qualifier.
			/// </summary>
			private void WriteContinueStatement(IContinueStatement value, IFormatter formatter)
			{
				using (scoper.IlOffsetIfBranchOrNop(value.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt31002Len16());
					switch (loopType) {
						case LoopType.WhileStatement:
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.TextAt187076Len10());
							break;
						case LoopType.ForStatement:
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.TextAt7200Len6());
							break;
						case LoopType.DoStatement:
							formatter.Write(StringTable2.ReadFragment356Len2());
							formatter.WriteKeyword(StringTable2.TextAt892Len4());
							break;
					}
				}
				formatter.WriteLine();
				return;
			}

			private void WriteThrowExceptionStatement(IThrowExceptionStatement value, IFormatter formatter)
			{
				// With a null Expression no scope is opened, because using accepts null, and only
				// the keyword is written.
				using (value.Expression != null ? scoper.IlOffset(value.Expression.StartIlOffset) : null) {
					formatter.WriteKeyword(StringTable2.TextAt91046Len10());
					if (value.Expression != null) {
						formatter.Write(StringTable2.ReadFragment356Len2());
						WriteExpression(value.Expression, formatter);
					}
				}
				formatter.WriteLine();
				return;
			}

			private void WriteVariableDeclarationExpression(IVariableDeclarationExpression value, IFormatter formatter)
			{
				WriteVariableDeclaration(value.Variable, formatter);
				return;
			}

			/// <summary>
			/// Registers the identifier-to-name alias with the scoper before anything is written.
			/// The declaration keyword is written only while showDimKeyword is set.
			/// </summary>
			private void WriteVariableDeclaration(IVariableDeclaration value, IFormatter formatter)
			{
				scoper.LocalVariableAlias(value.Identifier, value.Name);
				if (showDimKeyword) {
					formatter.WriteKeyword(StringTable2.TextAt189564Len6());
					formatter.Write(StringTable2.ReadFragment356Len2());
				}
				formatter.WriteDeclaration(value.Name);
				// For an anonymous type the array postfix and the type clause are omitted, so only
				// the name is written.
				if (!IsAnonymousType(value.VariableType)) {
					WriteArrayPostfix(value.VariableType, formatter);
					formatter.Write(StringTable2.ReadFragment356Len2());
					formatter.WriteKeyword(StringTable2.DecodeAt3592Len4());
					formatter.Write(StringTable2.ReadFragment356Len2());
					WriteType(value.VariableType, formatter);
				}
				if (value.Pinned) {
					formatter.Write(StringTable2.ReadFragment356Len2());
					formatter.WriteKeyword(StringTable2.TextAt186562Len12());
				}
				return;
			}

			/// <summary>
			/// Writes a keyword, the formal event reference, a separator fragment and the listener,
			/// all scoped to the statement's IL offset; WriteRemoveEventStatement uses the same
			/// layout with a different keyword.
			/// </summary>
			private void WriteAttachEventStatement(IAttachEventStatement value, IFormatter formatter)
			{
				using (scoper.IlOffset(value.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt186490Len22());
					WriteFormalEventReferenceExpression(value.Event, formatter);
					formatter.Write(StringTable2.ReadFragment932Len4());
					WriteExpression(value.Listener, formatter);
				}
				formatter.WriteLine();
				return;
			}

			private void WriteRemoveEventStatement(IRemoveEventStatement value, IFormatter formatter)
			{
				using (scoper.IlOffset(value.StartIlOffset)) {
					formatter.WriteKeyword(StringTable2.TextAt186178Len28());
					WriteFormalEventReferenceExpression(value.Event, formatter);
					formatter.Write(StringTable2.ReadFragment932Len4());
					WriteExpression(value.Listener, formatter);
				}
				formatter.WriteLine();
				return;
			}
		}
	}
}
