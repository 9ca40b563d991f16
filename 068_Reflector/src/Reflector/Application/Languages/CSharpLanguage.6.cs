/*
 * Renders C# statements, and a few expressions, from the Reflector code model as text through an
 * IFormatter. Each writer emits header text through WriteKeyword and Write and operands through
 * WriteExpression or WriteType. The body goes between an opening and a closing fragment, inside a
 * WriteIndent/WriteOutdent pair, by recursing into WriteStatement or WriteBlockStatement. Two
 * instance flags are shared and are saved, overridden and restored around nested writes: brackets,
 * which makes WriteAssignExpression wrap itself, and statementLineBreak, which makes
 * WriteExpressionStatement end with its terminator and a new line. Header text is written inside
 * disposable scoper scopes keyed to the statement's IL offsets, and the body is written only after
 * that scope closes.
 */
using System;

using System.CodeDom.Compiler;
using Reflector.CodeModel;
using App.Resources;

namespace Reflector.Application.Languages
{
    internal partial class CSharpLanguage : ILanguage
    {
        private partial class LanguageWriter : ILanguageWriter
        {
            /// <summary>
            /// Writes only the contained statements, with no opening or closing fragment of its
            /// own. Callers that want a delimited body write those fragments and the indentation
            /// themselves.
            /// </summary>
            void WriteBlockStatement(IBlockStatement statement, IFormatter formatter)
            {
                // An empty block produces no output at all, so a parent such as a lock or using
                // statement prints just its two bracketing fragments with nothing between them.
                if (statement.Statements.Count > 0)
                    WriteStatementList(statement.Statements, formatter);
            }

            /// <summary>
            /// Emits a keyword followed by three operands in the fixed order Destination, Source,
            /// Length, then the statement terminator and a new line. The statement is not wrapped
            /// in a scoper IL-offset scope.
            /// </summary>
            void WriteMemoryCopyStatement(IMemoryCopyStatement statement, IFormatter formatter)
            {
                formatter.WriteKeyword(StringTable2.TextAt178640Len12());
                formatter.Write(StringTable2.ReadFragment86Len2());
                WriteExpression(statement.Destination, formatter);
                // The same fragment separates each pair of operands here and in
                // WriteMemoryInitializeStatement.
                formatter.Write(StringTable2.ReadFragment932Len4());
                WriteExpression(statement.Source, formatter);
                formatter.Write(StringTable2.ReadFragment932Len4());
                WriteExpression(statement.Length, formatter);
                formatter.Write(StringTable2.ReadFragment204Len2());
                formatter.Write(StringTable2.ReadFragment1268Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// Same shape as WriteMemoryCopyStatement, but the three operands are Offset, Value and
            /// Length, in that order.
            /// </summary>
            void WriteMemoryInitializeStatement(IMemoryInitializeStatement statement, IFormatter formatter)
            {
                formatter.WriteKeyword(StringTable2.TextAt178392Len14());
                formatter.Write(StringTable2.ReadFragment86Len2());
                WriteExpression(statement.Offset, formatter);
                formatter.Write(StringTable2.ReadFragment932Len4());
                WriteExpression(statement.Value, formatter);
                formatter.Write(StringTable2.ReadFragment932Len4());
                WriteExpression(statement.Length, formatter);
                formatter.Write(StringTable2.ReadFragment204Len2());
                formatter.Write(StringTable2.ReadFragment1268Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// The statement carries no operands, so only its keyword and the terminator are
            /// written.
            /// </summary>
            void WriteDebugBreakStatement(IDebugBreakStatement value, IFormatter formatter)
            {
                formatter.WriteKeyword(StringTable2.GetTextAt32618());
                formatter.Write(StringTable2.ReadFragment1268Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// Writes a keyword followed by the generic argument type between two fragments.
            /// Because this is an expression writer it ends without a terminator or a line break.
            /// </summary>
            void WriteGenericDefaultExpression(IGenericDefaultExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword(StringTable2.TextAt30986Len14());
                formatter.Write(StringTable2.ReadFragment86Len2());
                WriteType(expression.GenericArgument, formatter);
                formatter.Write(StringTable2.ReadFragment204Len2());
            }

            /// <summary>
            /// Only the header (keyword, spacing and the locked expression) falls inside the scope
            /// keyed to the expression's start offset. The closing fragment gets its own scope
            /// keyed to ReleaseIlOffset, so the start and the release of the lock map to different
            /// offsets.
            /// </summary>
            void WriteLockStatement(ILockStatement statement, IFormatter formatter)
            {
                using (scoper.IlOffset(statement.Expression.StartIlOffset))
                {
                    formatter.WriteKeyword(StringTable2.GetTextAt5726());
                    formatter.Write(StringTable2.ReadFragment356Len2());

                    formatter.Write(StringTable2.ReadFragment86Len2());
                    WriteExpression(statement.Expression, formatter);
                    formatter.Write(StringTable2.ReadFragment204Len2());
                }

                // Every block-bodied writer in this class lays out its body the same way: new
                // line, opening fragment, new line, indent, body, outdent, closing fragment, new
                // line.
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();

                if (statement.Body != null)
                    WriteBlockStatement(statement.Body, formatter);

                // WriteOutdent must come before the closing fragment so that the fragment lines up
                // with the header and not with the body.
                formatter.WriteOutdent();

                // The closing fragment is written alone inside this scope; the line break after it
                // falls outside the scope.
                using (scoper.IlOffset(statement.ReleaseIlOffset))
                {
                    formatter.Write(StringTable2.TextAt446Len2());
                }
                formatter.WriteLine();
            }

            /// <summary>
            /// Writes the header with the loop variable declaration, a keyword and the source
            /// expression, then the body.
            /// </summary>
            void WriteForEachStatement(IForEachStatement statement, IFormatter formatter)
            {
                // The flag is turned off for the whole header and restored before the body is
                // written, so the statements in the body still end with their terminators and line
                // breaks.
                bool statementLineBreak = this.statementLineBreak;
                this.statementLineBreak = false;

                formatter.WriteKeyword(StringTable2.GetTextAt141566());
                formatter.Write(StringTable2.ReadFragment356Len2());
                formatter.Write(StringTable2.ReadFragment86Len2());

                using (scoper.IlOffset(statement.IlOffset))
                {
                    WriteVariableDeclaration(statement.Variable, formatter);
                }

                formatter.Write(StringTable2.ReadFragment356Len2());
                // Only the concrete CodeModel.Memory.ForEachStatement exposes NextOffset. Any
                // other IForEachStatement implementation passes -1 as the offset for the keyword
                // scope.
                using (scoper.IlOffset(statement is CodeModel.Memory.ForEachStatement ? ((CodeModel.Memory.ForEachStatement)statement).NextOffset : -1))
                {
                    formatter.WriteKeyword(StringTable2.GetTextAt42());
                }
                formatter.Write(StringTable2.ReadFragment356Len2());

                // Turning brackets off stops an assignment used as the source expression from
                // adding its own pair of wrapping fragments inside the header.
                bool brackets = this.brackets;
                this.brackets = false;
                WriteExpression(statement.Expression, formatter);
                this.brackets = brackets;

                formatter.Write(StringTable2.ReadFragment204Len2());
                // The flag is restored before the body, not at the end of the method, so that the
                // nested statements are written with the caller's setting.
                this.statementLineBreak = statementLineBreak;
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();

                if (statement.Body != null)
                    WriteBlockStatement(statement.Body, formatter);

                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// Follows the same save, clear and restore pattern as WriteForEachStatement, but the
            /// header holds a single resource expression and no variable declaration.
            /// </summary>
            void WriteUsingStatement(IUsingStatement value, IFormatter formatter)
            {
                bool statementLineBreak = this.statementLineBreak;
                this.statementLineBreak = false;

                formatter.WriteKeyword(StringTable2.GetTextAt2580());
                formatter.Write(StringTable2.ReadFragment356Len2());
                formatter.Write(StringTable2.ReadFragment86Len2());
                bool brackets = this.brackets;
                this.brackets = false;

                // The scope covers only the resource expression. The keyword and the fragments
                // before it are written outside the scope.
                using (scoper.IlOffset(value.Expression.StartIlOffset))
                    WriteExpression(value.Expression, formatter);

                // Both flags are put back before the body, in the same order the caller relies on
                // in the other block writers.
                this.brackets = brackets;
                formatter.Write(StringTable2.ReadFragment204Len2());
                this.statementLineBreak = statementLineBreak;
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();

                if (value.Body != null)
                    WriteBlockStatement(value.Body, formatter);

                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// Writes the pinned variable declaration, a keyword and the initializing expression in
            /// the header, then the body as a bracketed block.
            /// </summary>
            void WriteFixedStatement(IFixedStatement statement, IFormatter formatter)
            {
                bool statementLineBreak = this.statementLineBreak;
                this.statementLineBreak = false;

                formatter.WriteKeyword(StringTable2.GetTextAt32222());
                formatter.Write(StringTable2.ReadFragment356Len2());
                formatter.Write(StringTable2.ReadFragment86Len2());

                // Here the variable declaration and the expression share one scope keyed to the
                // expression's start offset, unlike WriteForEachStatement, which scopes the
                // variable by the statement's own offset.
                using (scoper.IlOffset(statement.Expression.StartIlOffset))
                {
                    WriteVariableDeclaration(statement.Variable, formatter);
                    formatter.Write(StringTable2.ReadFragment356Len2());
                    // The keyword fragment between the variable and the expression is written
                    // through WriteKeyword, not through Write like the other separators.
                    formatter.WriteKeyword(StringTable2.DecodeSpan1002x2());
                    formatter.Write(StringTable2.ReadFragment356Len2());
                    WriteExpression(statement.Expression, formatter);
                }

                formatter.Write(StringTable2.ReadFragment204Len2());
                this.statementLineBreak = statementLineBreak;
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();

                if (statement.Body != null)
                    WriteBlockStatement(statement.Body, formatter);

                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// Dispatches each statement in collection order to WriteStatement. An empty collection
            /// writes nothing.
            /// </summary>
            void WriteStatementList(IStatementCollection statements, IFormatter formatter)
            {
                foreach (IStatement statement in statements)
                {
                    WriteStatement(statement, formatter);
                }
            }

            void WriteCommentStatement(ICommentStatement statement, IFormatter formatter)
            {
                WriteComment(statement.Comment, formatter);
            }

            /// <summary>
            /// Chooses between two layouts based on how many newline-separated pieces the comment
            /// text has.
            /// </summary>
            void WriteComment(IComment comment, IFormatter formatter)
            {
                // Splitting on '\n' alone leaves any '\r' at the end of each piece, so CRLF text
                // is written with those characters still in place.
                string[] lines = comment.Text.Split('\n');

                // Split always returns at least one element, so an empty text takes this branch
                // and writes the prefix fragment followed by an empty line. For example, "abc"
                // gives one element and one prefixed line.
                if (lines.Length <= 1)
                {
                    foreach (string line in lines)
                    {
                        formatter.WriteComment(StringTable2.DecodeSpan23946x6());
                        formatter.WriteComment(line);
                        formatter.WriteLine();
                    }
                }
                else
                {
                    // Text with two or more pieces, such as "a\nb", is written as an opening
                    // fragment, each piece on its own line without a prefix, and then a closing
                    // fragment.
                    formatter.WriteComment(StringTable2.GetTextAt47002());
                    formatter.WriteLine();
                    foreach (string line in lines)
                    {
                        formatter.WriteComment(line);
                        formatter.WriteLine();
                    }
                    formatter.WriteComment(StringTable2.GetTextAt78966());
                    formatter.WriteLine();
                }
            }

            /// <summary>
            /// Ordinary returns and yield returns share one writer and differ only in the keyword
            /// text passed in.
            /// </summary>
            void WriteMethodReturnStatement(IMethodReturnStatement statement, IFormatter formatter)
            {
                ReturnHelper(statement.Expression, statement.StartIlOffset, StringTable2.DecodeAt1284Len12());
            }

            void WriteMethodYieldReturnStatement(IMethodYieldReturnStatement statement, IFormatter formatter)
            {
                ReturnHelper(statement.Expression, statement.StartIlOffset, StringTable2.DecodeSpan141676x24());
            }

            /// <summary>
            /// Writes through the writer's own formatter member; the method takes no formatter
            /// parameter, and its callers do not pass theirs. A null expression gives the bare
            /// keyword followed by the terminator.
            /// </summary>
            void ReturnHelper(IExpression expression, int startIlOffset, String token)
            {
                // Uses the IlOffsetWeak scope kind, unlike the IlOffset scope used by most other
                // statement writers here.
                using (scoper.IlOffsetWeak(startIlOffset))
                {
                    formatter.WriteKeyword(token);
                    if (expression != null)
                    {
                        formatter.Write(StringTable2.ReadFragment356Len2());
                        bool brackets = this.brackets;
                        // Bracket wrapping is switched off only when the returned value is a cast
                        // expression. Any other expression keeps the caller's brackets setting,
                        // and the original setting is restored right after.
                        if (expression as ICastExpression != null)
                            this.brackets = false;
                        WriteExpression(expression, formatter);
                        this.brackets = brackets;
                    }
                    formatter.Write(StringTable2.ReadFragment1268Len2());
                }
                formatter.WriteLine();
            }
            /// <summary>
            /// Writes the condition header, the Then block, and then an else part when Else holds
            /// at least one statement.
            /// </summary>
            void WriteConditionStatement(IConditionStatement value, IFormatter formatter)
            {
                // The whole header, from keyword to closing fragment, is inside the scope keyed to
                // the condition's start offset.
                using (scoper.IlOffset(value.Condition.StartIlOffset))
                {
                    formatter.WriteKeyword(StringTable2.GetTextAt17066());
                    formatter.Write(StringTable2.ReadFragment356Len2());
                    formatter.Write(StringTable2.ReadFragment86Len2());
                    // Clearing brackets keeps an assignment used as the condition from adding a
                    // second pair of wrapping fragments inside the header's own pair.
                    bool brackets = this.brackets;
                    this.brackets = false;
                    WriteExpression(value.Condition, formatter);
                    this.brackets = brackets;
                    formatter.Write(StringTable2.ReadFragment204Len2());
                }
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();

                // Then is passed as a whole block statement to WriteStatement, not unpacked with
                // WriteStatementList.
                if (value.Then != null)
                    WriteStatement(value.Then as IStatement, formatter);

                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();

                // A null Else or an empty Else block writes nothing after the closing fragment, so
                // no empty else section appears.
                if (value.Else != null && value.Else.Statements.Count > 0)
                {
                    formatter.WriteKeyword(StringTable2.DecodeSpan20392x8());
                    // Only the first statement is inspected here. The chained form also needs it
                    // to be the only statement, which is checked on the next line.
                    IConditionStatement elseDotIf = value.Else.Statements[0] as IConditionStatement;
                    // When Else holds exactly one condition statement, that statement is written
                    // straight after the else keyword and a separator, giving a chained form. For
                    // example, Else = [inner condition] gives a chained header, while Else =
                    // [inner condition, other] falls through to the bracketed block.
                    if (elseDotIf != null && value.Else.Statements.Count == 1)
                    {
                        formatter.Write(StringTable2.ReadFragment356Len2());
                        WriteStatement(elseDotIf, formatter);
                    }
                    else
                    {
                        formatter.WriteLine();
                        formatter.Write(StringTable2.ReadFragment442Len2());
                        formatter.WriteLine();
                        formatter.WriteIndent();

                        if (value.Else != null)
                            WriteStatement(value.Else as IStatement, formatter);

                        formatter.WriteOutdent();
                        formatter.Write(StringTable2.TextAt446Len2());
                        formatter.WriteLine();
                    }
                }
            }

            /// <summary>
            /// Writes the try block, then each catch clause, then an optional fault block, then a
            /// finally block when one is needed.
            /// </summary>
            void WriteTryCatchFinallyStatement(ITryCatchFinallyStatement statement, IFormatter formatter)
            {
                // Stays true only if no catch clause and no non-empty fault block were written. In
                // that case a finally section is emitted even when Finally is empty, so the try
                // block is never left with nothing after it.
                bool writtenSomething = true;

                formatter.WriteKeyword(StringTable2.DecodeSpan33520x6());
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();

                if (statement.Try != null)
                    WriteStatement(statement.Try as IStatement, formatter);

                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();

                // Clauses are written in collection order, each with its own header and bracketed
                // body.
                foreach (ICatchClause catchClause in statement.CatchClauses)
                {
                    var catchIl = catchClause as CodeModel.Memory.CatchClause;
                    // A clause that is not the concrete CodeModel.Memory.CatchClause gets a null
                    // resource, which a using statement accepts and never disposes, so its header
                    // is written without any IL scope.
                    using (catchIl == null ? null : scoper.IlOffsetWeak(catchIl.StartIlOffset))
                    {
                        writtenSomething = false;
                        formatter.WriteKeyword(StringTable2.DecodeSpan167436x10());
                        IType type = catchClause.Variable.VariableType;
                        // The type is left out only when both tests hold. For example, a named
                        // variable always prints its type and name, while a nameless variable of
                        // another type prints only the type.
                        bool isEmptyCatchClauseName = IsEmptyCatchClauseName(catchClause);
                        bool isTypeException = IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment30712Len12());
                        if (!isEmptyCatchClauseName || !isTypeException) // skip the printing of the type if it is Exception and the variable has no name
                        {
                            formatter.Write(StringTable2.ReadFragment356Len2());
                            formatter.Write(StringTable2.ReadFragment86Len2());
                            WriteType(catchClause.Variable.VariableType, formatter);
                            if (!isEmptyCatchClauseName)
                            {
                                formatter.Write(StringTable2.ReadFragment356Len2());
                                WriteDeclaration(catchClause.Variable.Name, formatter);
                            }
                            formatter.Write(StringTable2.ReadFragment204Len2());
                        }

                        // An optional filter condition follows the header as a keyword and a
                        // parenthesized-style expression, written inside the same scope as the
                        // clause header.
                        if (catchClause.Condition != null)
                        {
                            formatter.Write(StringTable2.ReadFragment356Len2());
                            formatter.WriteKeyword(StringTable2.GetTextAt3718());
                            formatter.Write(StringTable2.ReadFragment356Len2());
                            formatter.Write(StringTable2.ReadFragment86Len2());
                            WriteExpression(catchClause.Condition, formatter);
                            formatter.Write(StringTable2.ReadFragment204Len2());
                        }
                    }
                    formatter.WriteLine();
                    formatter.Write(StringTable2.ReadFragment442Len2());
                    formatter.WriteLine();
                    formatter.WriteIndent();

                    if (catchClause.Body != null)
                        WriteStatement(catchClause.Body as IStatement, formatter);

                    formatter.WriteOutdent();
                    formatter.Write(StringTable2.TextAt446Len2());
                    formatter.WriteLine();
                }

                // The fault section is written only when the block has at least one statement.
                if (statement.Fault != null && statement.Fault.Statements.Count > 0)
                {
                    writtenSomething = false;
                    formatter.WriteKeyword(StringTable2.DecodeSpan29236x10());
                    formatter.WriteLine();
                    formatter.Write(StringTable2.ReadFragment442Len2());
                    formatter.WriteLine();
                    formatter.WriteIndent();

                    if (statement.Fault != null)
                    {
                        // The body is written inside a scope from StartInsideFault, so statements
                        // in it are written while that scope is active.
                        using (scoper.StartInsideFault())
                        {
                            WriteStatement(statement.Fault as IStatement, formatter);
                        }
                    }

                    formatter.WriteOutdent();
                    formatter.Write(StringTable2.TextAt446Len2());
                    formatter.WriteLine();
                }

                // && binds tighter than ||, so this reads as writtenSomething || (Finally non-null
                // and non-empty).
                if (writtenSomething || statement.Finally != null && statement.Finally.Statements.Count > 0)
                {
                    formatter.WriteKeyword(StringTable2.DecodeSpan176968x14());
                    formatter.WriteLine();
                    formatter.Write(StringTable2.ReadFragment442Len2());
                    formatter.WriteLine();
                    formatter.WriteIndent();

                    // The null check is still needed because writtenSomething can force this
                    // section while Finally is null, and then only the empty bracketed block is
                    // written.
                    if (statement.Finally != null)
                        WriteStatement(statement.Finally as IStatement, formatter);

                    formatter.WriteOutdent();
                    formatter.Write(StringTable2.TextAt446Len2());
                    formatter.WriteLine();
                }
            }

            /// <summary>
            /// Writes an assignment either in compound form, when the right side is a binary
            /// expression whose left operand equals the target, or as a plain target, separator and
            /// value.
            /// </summary>
            void WriteAssignExpression(IAssignExpression value, IFormatter formatter)
            {
                bool brackets = this.brackets;
                // The caller's brackets flag decides whether this assignment wraps itself in the
                // pair of fragments. The matching closing fragment is written on each of the two
                // return paths.
                if (brackets) formatter.Write(StringTable2.ReadFragment86Len2());

                IBinaryExpression right = value.Expression as IBinaryExpression;
                // The match relies on the code model's Equals. For example, target x with value x
                // + 1 becomes the compound form with the Add operator text and right operand 1,
                // while x = y + 1 stays a plain assignment.
                if (right != null && value.Target.Equals(right.Left))
                {
                    string op = string.Empty;
                    // Only the seven listed operators have a compound form. Any other operator
                    // leaves op empty and falls through to the plain assignment.
                    switch (right.Operator)
                    {
                        case BinaryOperator.BitwiseOr:
                            op = StringTable2.GetTextAt144212();
                            break;
                        case BinaryOperator.BitwiseAnd:
                            op = StringTable2.GetTextAt144132();
                            break;
                        case BinaryOperator.BitwiseExclusiveOr:
                            op = StringTable2.GetTextAt144092();
                            break;
                        case BinaryOperator.Add:
                            op = StringTable2.GetTextAt142966();
                            break;
                        case BinaryOperator.Subtract:
                            op = StringTable2.GetTextAt114680();
                            break;
                        case BinaryOperator.Multiply:
                            op = StringTable2.GetTextAt143962();
                            break;
                        case BinaryOperator.Divide:
                            op = StringTable2.GetTextAt143860();
                            break;
                    }

                    // An empty op means no compound operator was chosen, so the code drops to the
                    // plain form below.
                    if (op.Length != 0)
                    {
                        this.WriteExpression(value.Target, formatter);
                        formatter.Write(StringTable2.ReadFragment356Len2());
                        formatter.Write(op);
                        formatter.Write(StringTable2.ReadFragment356Len2());
                        this.WriteExpression(right.Right, formatter);
                        if (brackets) formatter.Write(StringTable2.ReadFragment204Len2());
                        this.brackets = brackets;
                        return;
                    }
                }

                // The target is written with the caller's brackets setting still in effect; the
                // flag is cleared only for the value.
                WriteExpression(value.Target, formatter);
                formatter.Write(StringTable2.DecodeSpan1000x6());
                // Clearing brackets stops a nested assignment on the right side from wrapping
                // itself again. The flag is restored on the next lines.
                this.brackets = false;
                WriteExpression(value.Expression, formatter);

                if (brackets) formatter.Write(StringTable2.ReadFragment204Len2());
                this.brackets = brackets;
            }

            /// <summary>
            /// Returns true when the declaration's name begins with the ComRefPrefix text. A
            /// declaration with a null Name throws a NullReferenceException here.
            /// </summary>
            private static bool VariableIsComRef(IVariableDeclaration decl)
            {
                return decl.Name.StartsWith(StringTable2.ComRefPrefix());
            }

            /// <summary>
            /// Writes an expression statement. It gives object-creation assignments their own path
            /// and leaves the terminator and the line break to the statementLineBreak flag.
            /// </summary>
            void WriteExpressionStatement(IExpressionStatement value, IFormatter formatter)
            {
                // Under this optimization setting, assignments that declare a variable found in
                // m_ComRefTable are skipped entirely: no text, no terminator and no line break.
                if (Optimization4OrGreater)
                {
                    IAssignExpression assignExpression = value.Expression as IAssignExpression;
                    if (assignExpression != null)
                    {
                        IVariableDeclarationExpression varDecl = assignExpression.Target as IVariableDeclarationExpression;
                        if (varDecl != null && m_ComRefTable.ContainsKey(varDecl.Variable))
                            return;
                    }
                }

                // Brackets are off for the top-level expression so that a plain assignment
                // statement is not wrapped.
                using (scoper.IlOffset(value.StartIlOffset))
                {
                    bool brackets = this.brackets;
                    this.brackets = false;

                    IAssignExpression aexp = value.Expression as IAssignExpression;
                    // An object creation assigned to a variable reference or declaration is
                    // written through WriteObjectCreateExpression with its extra argument set to
                    // true instead of through the general expression writer.
                    if (aexp != null
                        && (aexp.Target is IVariableReferenceExpression || aexp.Target is IVariableDeclarationExpression)
                        && aexp.Expression is IObjectCreateExpression)
                    {
                        WriteExpression(aexp.Target, formatter);
                        formatter.Write(StringTable2.DecodeSpan1000x6());
                        WriteObjectCreateExpression(aexp.Expression as IObjectCreateExpression, formatter, true);
                   }
                    else WriteExpression (value.Expression, formatter);

                    this.brackets = brackets;
                    // When a header writer such as WriteForStatement has cleared
                    // statementLineBreak, the statement is written inline with no terminator. This
                    // lets initializers and increments sit inside a header.
                    if (this.statementLineBreak) formatter.Write(StringTable2.ReadFragment1268Len2());
                }

                // The line break is written after the scope closes, so it falls outside the
                // IL-offset scope.
                if (this.statementLineBreak) formatter.WriteLine();
            }

            /// <summary>
            /// Writes the header as keyword, initializer, separator, condition, separator and
            /// increment, with each of the three parts optional, then the body.
            /// </summary>
            void WriteForStatement(IForStatement value, IFormatter formatter)
            {
                formatter.WriteKeyword(StringTable2.GetTextAt2396());
                formatter.Write(StringTable2.ReadFragment356Len2());
                formatter.Write(StringTable2.ReadFragment86Len2());

                // With statementLineBreak off, the initializer and increment statements passed to
                // WriteStatement are written inline by WriteExpressionStatement, without their own
                // terminator or new line.
                bool b = this.statementLineBreak;
                this.statementLineBreak = false;
                if (value.Initializer != null)
                    WriteStatement(value.Initializer, formatter);

                // The separators are written even when the initializer or condition is null, so an
                // empty header part still keeps its place.
                formatter.Write(StringTable2.DecodeSpan1268x4());

                if (value.Condition != null)
                {
                    bool brackets = this.brackets;
                    this.brackets = false;

                    using (scoper.IlOffset(value.Condition.StartIlOffset))
                    {
                        WriteExpression(value.Condition, formatter);
                    }
                    this.brackets = brackets;
                }

                formatter.Write(StringTable2.DecodeSpan1268x4());

                if (value.Increment != null)
                    WriteStatement(value.Increment, formatter);

                // The flag is restored before the body so that the body's statements end their
                // lines normally.
                this.statementLineBreak = b;
                formatter.Write(StringTable2.ReadFragment204Len2());
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();
                if (value.Body != null)
                    WriteStatement(value.Body as IStatement, formatter);
                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// A null condition means there is no expression to scope, so the using gets a null
            /// resource and the fixed literal is written in its place.
            /// </summary>
            void WriteWhileStatement(IWhileStatement value, IFormatter formatter)
            {
                // The keyword, the fragments and the condition all fall inside the condition's
                // scope when a condition exists.
                using (value.Condition != null ? scoper.IlOffset(value.Condition.StartIlOffset) : null)
                {
                    formatter.WriteKeyword(StringTable2.DecodeSpan376x10());
                    formatter.Write(StringTable2.ReadFragment356Len2());
                    formatter.Write(StringTable2.ReadFragment86Len2());
                    if (value.Condition != null)
                    {
                        bool brackets = this.brackets;
                        this.brackets = false;
                        WriteExpression(value.Condition, formatter);
                        this.brackets = brackets;
                    }
                    else
                        formatter.WriteLiteral(StringTable2.TextAt11400Len8());

                    // This closing fragment is written whether or not the condition was null.
                    formatter.Write(StringTable2.ReadFragment204Len2());
                }
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();
                if (value.Body != null)
                    WriteStatement(value.Body as IStatement, formatter);
                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// Writes the body first and the trailing condition after it, ending with the
            /// terminator, which the other loop forms do not write.
            /// </summary>
            void WriteDoStatement(IDoStatement value, IFormatter formatter)
            {
                formatter.WriteKeyword(StringTable2.DecodeSpan1352x4());
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();

                if (value.Body != null)
                    WriteStatement(value.Body as IStatement, formatter);

                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();
                // The trailing condition reuses the same keyword text as WriteWhileStatement.
                formatter.WriteKeyword(StringTable2.DecodeSpan376x10());
                formatter.Write(StringTable2.ReadFragment356Len2());
                formatter.Write(StringTable2.ReadFragment86Len2());
                // Only the condition expression is inside the IL scope here; the keyword before it
                // is written outside any scope.
                if (value.Condition != null)
                {
                    bool brackets = this.brackets;
                    this.brackets = false;

                    using (scoper.IlOffset(value.Condition.StartIlOffset))
                    {
                        WriteExpression(value.Condition, formatter);
                    }

                    this.brackets = brackets;
                }
                else
                    formatter.WriteLiteral(StringTable2.TextAt11400Len8());
                formatter.Write(StringTable2.ReadFragment204Len2());
                formatter.Write(StringTable2.ReadFragment1268Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// A null Expression writes the keyword and terminator alone, with no operand and no IL
            /// scope.
            /// </summary>
            void WriteThrowExceptionStatement(IThrowExceptionStatement statement, IFormatter formatter)
            {
                using (statement.Expression != null ? scoper.IlOffset(statement.Expression.StartIlOffset) : null)
                {
                    formatter.WriteKeyword(StringTable2.TextAt5020Len10());
                    if (statement.Expression != null)
                    {
                        formatter.Write(StringTable2.ReadFragment356Len2());
                        WriteExpression(statement.Expression, formatter);
                    }
                    formatter.Write(StringTable2.ReadFragment1268Len2());
                }
                formatter.WriteLine();
            }

            /// <summary>
            /// Uses the IlOffsetIfBranchOrNop scope kind, the same one WriteContinueStatement uses,
            /// instead of a plain IlOffset scope.
            /// </summary>
            void WriteBreakStatement(IBreakStatement statement, IFormatter formatter)
            {
                using (scoper.IlOffsetIfBranchOrNop(statement.StartIlOffset))
                {
                    formatter.WriteKeyword(StringTable2.ReadTextAt30282Len10());
                    formatter.Write(StringTable2.ReadFragment1268Len2());
                }
                formatter.WriteLine();
            }

            /// <summary>
            /// Unlike the yield-return path through ReturnHelper, this uses a plain IlOffset scope.
            /// </summary>
            void WriteMethodYieldBreakStatement(IMethodYieldBreakStatement statement, IFormatter formatter)
            {
                using (scoper.IlOffset(statement.StartIlOffset))
                {
                    formatter.WriteKeyword(StringTable2.YieldBreakKeyword());
                    formatter.Write(StringTable2.ReadFragment1268Len2());
                }
                formatter.WriteLine();
            }

            void WriteContinueStatement(IContinueStatement statement, IFormatter formatter)
            {
                using (scoper.IlOffsetIfBranchOrNop(statement.StartIlOffset))
                {
                    formatter.WriteKeyword(StringTable2.DecodeAt40910Len16());
                    formatter.Write(StringTable2.ReadFragment1268Len2());
                }
                formatter.WriteLine();
            }

            /// <summary>
            /// Simply forwards the wrapped variable to WriteVariableDeclaration, with no terminator
            /// of its own.
            /// </summary>
            void WriteVariableDeclarationExpression(IVariableDeclarationExpression value, IFormatter formatter)
            {
                WriteVariableDeclaration(value.Variable, formatter);
            }

            /// <summary>
            /// Writes a declaration as type-or-keyword, separator, an optional pinned keyword, then
            /// the identifier and the name.
            /// </summary>
            void WriteVariableDeclaration(IVariableDeclaration value, IFormatter formatter)
            {
                // The alias between identifier and name is registered with the scoper before
                // anything is written for the declaration.
                scoper.LocalVariableAlias(value.Identifier, value.Name);

                // An anonymous variable type takes priority: it writes the VarKeyword text even
                // when the declaration is also marked Dynamic.
                if (IsAnonymousType(value.VariableType))
                {
                    formatter.WriteKeyword(StringTable2.VarKeyword());
                }
                else 
                {
                    // Only declarations that implement IDynamicVariableDeclaration and have
                    // Dynamic set get the DynamicKeyword text; all others fall back to their real
                    // type.
                    if (value as IDynamicVariableDeclaration != null && ((IDynamicVariableDeclaration)value).Dynamic)
                    {
                        formatter.WriteKeyword(StringTable2.DynamicKeyword());
                    }
                    else
                    {
                        WriteType(value.VariableType, formatter);
                    }
                }
                
                formatter.Write(StringTable2.ReadFragment356Len2());
                // The pinned keyword goes between the type and the identifier, with its own
                // trailing separator.
                if (value.Pinned)
                {
                    formatter.WriteKeyword(StringTable2.GetTextAt56958());
                    formatter.Write(StringTable2.ReadFragment356Len2());
                }
                WriteVariableIdentifier(value.Identifier, formatter);
                WriteDeclaration(value.Name, formatter);
            }

            /// <summary>
            /// Writes the event reference, an operator fragment and the listener, all inside one
            /// scope keyed to the statement's start offset.
            /// </summary>
            void WriteAttachEventStatement(IAttachEventStatement statement, IFormatter formatter)
            {
                using (scoper.IlOffset(statement.StartIlOffset))
                {
                    WriteEventReferenceExpression(statement.Event, formatter);
                    formatter.Write(StringTable2.TextAt142964Len8());
                    WriteExpression(statement.Listener, formatter);
                    formatter.Write(StringTable2.ReadFragment1268Len2());
                }
                formatter.WriteLine();
            }

            /// <summary>
            /// Mirrors WriteAttachEventStatement, using a different operator fragment between the
            /// event and the listener.
            /// </summary>
            void WriteRemoveEventStatement(IRemoveEventStatement statement, IFormatter formatter)
            {
                using (scoper.IlOffset(statement.StartIlOffset))
                {
                    WriteEventReferenceExpression(statement.Event, formatter);
                    formatter.Write(StringTable2.TextAt114678Len8());
                    WriteExpression(statement.Listener, formatter);
                    formatter.Write(StringTable2.ReadFragment1268Len2());
                }
                formatter.WriteLine();
            }

            /// <summary>
            /// Writes the switch header and then each case in order inside one indented block.
            /// </summary>
            void WriteSwitchStatement(ISwitchStatement statement, IFormatter formatter)
            {
                using (scoper.IlOffset(statement.Expression.StartIlOffset))
                {
                    formatter.WriteKeyword(StringTable2.ReadTextAt20122Len12());
                    formatter.Write(StringTable2.Text2146Len4());
                    WriteExpression(statement.Expression, formatter);
                    formatter.Write(StringTable2.ReadFragment204Len2());
                }
                formatter.WriteLine();
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();

                // isLast is true only for the final entry, and it only controls the blank line
                // between cases in WriteSwitchCaseBody.
                for (int i = 0; i < statement.Cases.Count; i++)
                {
                    bool isLast = i == statement.Cases.Count - 1;

                    IConditionCase condition = statement.Cases[i] as IConditionCase;
                    if (condition != null)
                    {
                        WriteConditionCase(condition.Condition, formatter);

                        WriteSwitchCaseBody(condition.Body, formatter, isLast);
                    }

                    // A case that is neither a condition case nor a default case writes nothing
                    // and is silently skipped.
                    IDefaultCase defaultCase = statement.Cases[i] as IDefaultCase;
                    if (defaultCase != null)
                    {
                        formatter.WriteKeyword(StringTable2.TextAt30986Len14());
                        formatter.Write(StringTable2.ReadFragment294Len2());
                        formatter.WriteLine();

                        WriteSwitchCaseBody(defaultCase.Body, formatter, isLast);
                    }
                }

                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// Flattens a BooleanOr tree into one label per leaf. For example, Or(1, Or(2, 3))
            /// produces three labels, for 1, 2 and 3, in left-to-right order.
            /// </summary>
            void WriteConditionCase(IExpression condition, IFormatter formatter)
            {
                // Any other operator, including other binary operators, is written as a single
                // label expression.
                if ((condition as IBinaryExpression != null) && ((IBinaryExpression)condition).Operator == BinaryOperator.BooleanOr)
                {
                    WriteConditionCase(((IBinaryExpression)condition).Left, formatter);
                    WriteConditionCase(((IBinaryExpression)condition).Right, formatter);
                }
                else
                {
                    formatter.WriteKeyword(StringTable2.GetTextAt35136());
                    formatter.Write(StringTable2.ReadFragment356Len2());
                    WriteExpression(condition, formatter);
                    formatter.Write(StringTable2.ReadFragment294Len2());
                    formatter.WriteLine();
                }
            }

            /// <summary>
            /// Writes a case body without the bracketing fragments when it ends in a jump and
            /// declares no variable; otherwise it writes the body as a bracketed block.
            /// </summary>
            void WriteSwitchCaseBody(IBlockStatement blockStatement, IFormatter formatter, bool lastSwitchCase)
            {
                bool multipleStatements = false;

                // if this is a return, goto, break, or throw go ahead and write the statement out
                if (blockStatement.Statements.Count > 0)
                {
                    // Only the last statement decides whether the body ends in a jump. An empty
                    // block skips this test and takes the bracketed path below.
                    IStatement lastStatement = blockStatement.Statements[blockStatement.Statements.Count - 1];
                    if (lastStatement is IMethodReturnStatement ||
                        lastStatement is IGotoStatement ||
                        lastStatement is IBreakStatement ||
                        lastStatement is IThrowExceptionStatement)
                    {
                        // Any assignment whose target is a variable declaration, at any position
                        // in the block, forces the bracketed form. For example, [x = 1; break] is
                        // written unbracketed, while [int y = 2; break] is bracketed.
                        for (int i = 0; i < blockStatement.Statements.Count; i++)
                        {
                            IExpressionStatement expressionStatement = blockStatement.Statements[i] as IExpressionStatement;
                            if (expressionStatement != null)
                            {
                                IAssignExpression assignExpression = expressionStatement.Expression as IAssignExpression;
                                if (assignExpression != null)
                                {
                                    IVariableDeclarationExpression variableDeclarationExpression = assignExpression.Target as IVariableDeclarationExpression;
                                    if (variableDeclarationExpression != null)
                                        multipleStatements = true;
                                }
                            }
                        }
                        // On the unbracketed path the block is only indented, and a blank line
                        // separates it from the next case unless this is the last one.
                        if (!multipleStatements)
                        {
                            formatter.WriteIndent();
                            WriteStatement(blockStatement as IStatement, formatter);
                            formatter.WriteOutdent();

                            // this if for formatting only, so that case statements are separated by a newline
                            if (!lastSwitchCase)
                                formatter.WriteLine();

                            return;
                        }
                    }
                }

                // The bracketed path adds no blank line after the closing fragment, whether or not
                // the case is the last one.
                formatter.Write(StringTable2.ReadFragment442Len2());
                formatter.WriteLine();
                formatter.WriteIndent();

                if (blockStatement != null)
                    WriteStatement(blockStatement as IStatement, formatter);

                formatter.WriteOutdent();
                formatter.Write(StringTable2.TextAt446Len2());
                formatter.WriteLine();
            }

            /// <summary>
            /// Writes the keyword text and the label name with nothing written between them here,
            /// then the terminator. No scoper scope is used.
            /// </summary>
            void WriteGotoStatement(IGotoStatement statement, IFormatter formatter)
            {
                formatter.WriteKeyword(StringTable2.DecodeSpan142798x10());
                formatter.Write(statement.Name);
                formatter.Write(StringTable2.ReadFragment1268Len2());
                formatter.WriteLine();
            }
        }
    }
}
