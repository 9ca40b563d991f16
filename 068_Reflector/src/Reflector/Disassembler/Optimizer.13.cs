namespace Reflector.Disassembler {
   using App.Resources;
   using Reflector.CodeModel;
   using Reflector.CodeModel.Memory;
   using Reflector.CodeModel.Visitor;
   using System;
   using System.Collections;
   internal partial class Optimizer : Transformer {
      private partial class VariableInlineOptimizer : Optimizer.ContextTransformer {
         /// <summary>
         /// Runs the passes in a fixed order on this block's own statement list, then hands the
         /// block to the base transformer. Because every pass removes or inserts statements while
         /// it loops, each pass adjusts its index so that neighbouring statements still form pairs.
         /// </summary>
         public override IStatement TransformBlockStatement(IBlockStatement value) {
            // The explicit cast requires the current member to be a method; any other member kind
            // makes the cast throw InvalidCastException.
            IMethodDeclaration methodDeclaration = (IMethodDeclaration)this.MemberDeclaration;
            // Only the first pass sets this flag, and it alone decides whether the
            // array-initializer cleanup runs at the end.
            bool modified = false;
            // Pass 1 stops one short of the end because every check reads statement i+1. For
            // example, "x = a; return new T(x);" becomes "return new T(a);".
            for (int i = 0; i < value.Statements.Count - 1; i++) {
               IAssignExpression assignExpression = Helper.GetAssignExpression(value.Statements[i]);
               if (assignExpression != null) {
                  IVariableReferenceExpression variableReferenceExpression = assignExpression.Target as IVariableReferenceExpression;
                  if (variableReferenceExpression != null) {
                     IMethodReturnStatement methodReturnStatement = value.Statements[i + 1] as IMethodReturnStatement;
                     if (methodReturnStatement != null) {
                        IObjectCreateExpression objectCreateExpression = methodReturnStatement.Expression as IObjectCreateExpression;
                        // IsValidVariable requires x to occur exactly once in the return statement
                        // and to have no further use, so removing its assignment loses nothing.
                        if (objectCreateExpression != null && this.IsValidVariable(variableReferenceExpression, methodReturnStatement)) {
                           for (int j = 0; j < objectCreateExpression.Arguments.Count; j++) {
                              // Only the first argument equal to the variable is replaced, and
                              // break ends the scan. The assignment at i is removed, so the return
                              // statement slides into slot i.
                              if (variableReferenceExpression.Equals(objectCreateExpression.Arguments[j])) {
                                 objectCreateExpression.Arguments[j] = assignExpression.Expression;
                                 value.Statements.RemoveAt(i);
                                 modified = true;
                                 break;
                              }
                           }
                        }
                     }
                     else {
                        // When the next statement is not a return, it must be a bare call such as
                        // "M(...);" or an assignment whose right side is a call, such as "y =
                        // M(...);".
                        IExpressionStatement expressionStatement = value.Statements[i + 1] as IExpressionStatement;
                        if (expressionStatement != null) {
                           IMethodInvokeExpression methodInvokeExpression = expressionStatement.Expression as IMethodInvokeExpression;
                           IAssignExpression assignExpression2 = expressionStatement.Expression as IAssignExpression;
                           if (assignExpression2 != null) {
                              // For "y = x.M()" the call on the right side becomes the candidate,
                              // and y itself plays no part.
                              methodInvokeExpression = (assignExpression2.Expression as IMethodInvokeExpression);
                           }
                           if (methodInvokeExpression != null) {
                              IMethodReferenceExpression methodReferenceExpression = methodInvokeExpression.Method as IMethodReferenceExpression;
                              if (methodReferenceExpression != null) {
                                 // Delegate invocations are left alone; only ordinary method calls
                                 // qualify.
                                 if (!Helper.IsDelegateInvoke(methodReferenceExpression.Method)) {
                                    IExpression target = methodReferenceExpression.Target;
                                    // The call's target must be one of these plain reference
                                    // forms; calls made on any other target expression are never
                                    // rewritten.
                                    if (target is IVariableReferenceExpression || target is IArgumentReferenceExpression || target is IFieldReferenceExpression || target is ITypeReferenceExpression || target is IThisReferenceExpression || target is IBaseReferenceExpression) {
                                       if (this.IsValidVariable(variableReferenceExpression, expressionStatement)) {
                                          // Kind 1 means the temp is the call target, kind 2 means
                                          // it is the first argument of an extension method called
                                          // through its type, and kind 0 covers everything else.
                                          int variableKind = this.GetVariableKind(variableReferenceExpression, methodInvokeExpression);
                                          bool flag = false;
                                          // For kinds 1 and 2 the temp is kept when its declared
                                          // type is an interface that differs from the assigned
                                          // expression's type. Inlining it would make the call
                                          // operate on the expression's own type instead of the
                                          // interface.
                                          if (variableKind == 1 || variableKind == 2) {
                                             ITypeReference typeReference = Helper.GetExpressionType(assignExpression.Target, this.TypeDeclaration) as ITypeReference;
                                             IType expressionType = Helper.GetExpressionType(assignExpression.Expression, this.TypeDeclaration);
                                             if (typeReference != null && !typeReference.Equals(expressionType)) {
                                                ITypeDeclaration typeDeclaration = typeReference.Resolve();
                                                if (typeDeclaration != null && typeDeclaration.Interface) {
                                                   flag = true;
                                                }
                                             }
                                          }
                                          if (!flag) {
                                             switch (variableKind) {
                                                case 0:
                                                   // Kind 0 does not replace a bare argument.
                                                   // TransformInlineMethod only rewrites the temp where
                                                   // it appears inside nested calls that fit its
                                                   // patterns, and it stops at the first argument it
                                                   // changes.
                                                   for (int j = 0; j < methodInvokeExpression.Arguments.Count; j++) {
                                                      if (this.TransformInlineMethod(methodInvokeExpression.Arguments[j], variableReferenceExpression, assignExpression.Expression)) {
                                                         value.Statements.RemoveAt(i);
                                                         modified = true;
                                                         if (i > 0) {
                                                            // Stepping back by two, followed by the loop's i++,
                                                            // lands on i-1. The statement before the removed one
                                                            // is then paired again with the call that is now
                                                            // next to it. For example, removing at i=3 re-checks
                                                            // statements 2 and 3. At i=0 no step back is taken.
                                                            i -= 2;
                                                         }
                                                         break;
                                                      }
                                                   }
                                                   break;
                                                case 1:
                                                   // Kind 1: "x = e; x.M(...);" becomes "e.M(...);",
                                                   // and the assignment is dropped.
                                                   methodReferenceExpression.Target = assignExpression.Expression;
                                                   value.Statements.RemoveAt(i);
                                                   modified = true;
                                                   break;
                                                case 2:
                                                   // Kind 2: "x = e; T.Ext(x, ...);" becomes "T.Ext(e,
                                                   // ...);". GetVariableKind has already confirmed that
                                                   // argument 0 exists and is x.
                                                   methodInvokeExpression.Arguments[0] = assignExpression.Expression;
                                                   value.Statements.RemoveAt(i);
                                                   modified = true;
                                                   break;
                                             }
                                          }
                                       }
                                    }
                                 }
                              }
                           }
                        }
                     }
                  }
               }
            }
            // Pass 2: "t = e; a[k] = t;" becomes "a[k] = e;". The array must have a single index,
            // the array and index must both be atomic and not t itself, and t must have no later
            // use.
            for (int i = 0; i < value.Statements.Count - 1; i++) {
               IAssignExpression assignExpression8 = Helper.GetAssignExpression(value.Statements[i]);
               IAssignExpression assignExpression9 = Helper.GetAssignExpression(value.Statements[i + 1]);
               if (assignExpression8 != null && assignExpression9 != null) {
                  IVariableReferenceExpression variableReferenceExpression7 = assignExpression8.Target as IVariableReferenceExpression;
                  if (variableReferenceExpression7 != null && variableReferenceExpression7.Equals(assignExpression9.Expression)) {
                     IArrayIndexerExpression arrayIndexerExpression = assignExpression9.Target as IArrayIndexerExpression;
                     if (arrayIndexerExpression != null && arrayIndexerExpression.Indices.Count == 1 && this.IsAtomicExpression(arrayIndexerExpression.Target) && !arrayIndexerExpression.Target.Equals(variableReferenceExpression7) && this.IsAtomicExpression(arrayIndexerExpression.Indices[0]) && !arrayIndexerExpression.Indices[0].Equals(variableReferenceExpression7) && !UtilityVisitors.VariableReferenceUsage.IsUsed(variableReferenceExpression7.Variable.Resolve(), assignExpression9, methodDeclaration)) {
                        assignExpression9.Expression = assignExpression8.Expression;
                        value.Statements.RemoveAt(i);
                        // Stepping back one re-pairs the rewritten store, now at i, with the
                        // statement that follows it.
                        i--;
                     }
                  }
               }
            }
            // Pass 3: "t = v; if (t == 1 || t == 2) { ... }" with an empty else becomes a switch
            // on v with one case. The case condition is the literal tree that GetTempCondition
            // builds.
            for (int i = 0; i < value.Statements.Count - 1; i++) {
               IAssignExpression assignExpression7 = Helper.GetAssignExpression(value.Statements[i]);
               IConditionStatement conditionStatement3 = value.Statements[i + 1] as IConditionStatement;
               if (assignExpression7 != null && conditionStatement3 != null && conditionStatement3.Else.Statements.Count == 0) {
                  IVariableReferenceExpression variableReferenceExpression5 = assignExpression7.Target as IVariableReferenceExpression;
                  IVariableReferenceExpression variableReferenceExpression6 = assignExpression7.Expression as IVariableReferenceExpression;
                  if (variableReferenceExpression5 != null && variableReferenceExpression6 != null) {
                     IExpression tempCondition = Optimizer.VariableInlineOptimizer.GetTempCondition(conditionStatement3.Condition, variableReferenceExpression5);
                     // GetTempCondition must accept every leaf, and t must have no other use
                     // relative to the condition. Otherwise dropping t's assignment would lose a
                     // value that is still read.
                     if (tempCondition != null && !UtilityVisitors.VariableReferenceUsage.IsUsed(variableReferenceExpression5.Variable.Resolve(), conditionStatement3.Condition, methodDeclaration)) {
                        IConditionCase conditionCase = new ConditionCase();
                        conditionCase.Condition = tempCondition;
                        conditionCase.Body = new BlockStatement();
                        // The Then statements are copied into a fresh block for the case body; the
                        // original Then block is not reused.
                        conditionCase.Body.Statements.AddRange(conditionStatement3.Then.Statements);
                        ISwitchStatement switchStatement = new SwitchStatement();
                        switchStatement.Expression = variableReferenceExpression6;
                        switchStatement.Cases.Add(conditionCase);
                        // The switch takes the assignment's slot and the if statement is removed,
                        // so two statements collapse into one.
                        value.Statements[i] = switchStatement;
                        value.Statements.RemoveAt(i + 1);
                     }
                  }
               }
            }
            // Pass 4: "t = M(); return t.N(...);" becomes "return M().N(...);". The assigned value
            // and the returned value must both be method calls.
            for (int i = 0; i < value.Statements.Count - 1; i++) {
               IAssignExpression assignExpression6 = Helper.GetAssignExpression(value.Statements[i]);
               if (assignExpression6 != null) {
                  IVariableReferenceExpression variableReferenceExpression4 = assignExpression6.Target as IVariableReferenceExpression;
                  if (variableReferenceExpression4 != null) {
                     IMethodReturnStatement methodReturnStatement2 = value.Statements[i + 1] as IMethodReturnStatement;
                     if (assignExpression6 != null && methodReturnStatement2 != null && methodReturnStatement2.Expression != null) {
                        IMethodInvokeExpression methodInvokeExpression2 = assignExpression6.Expression as IMethodInvokeExpression;
                        IMethodInvokeExpression methodInvokeExpression3 = methodReturnStatement2.Expression as IMethodInvokeExpression;
                        if (methodInvokeExpression2 != null && methodInvokeExpression3 != null) {
                           IMethodReferenceExpression methodReferenceExpression2 = methodInvokeExpression3.Method as IMethodReferenceExpression;
                           if (methodReferenceExpression2 != null && variableReferenceExpression4.Equals(methodReferenceExpression2.Target)) {
                              UtilityVisitors.VariableReferenceCounter variableReferenceCounter4 = new UtilityVisitors.VariableReferenceCounter();
                              variableReferenceCounter4.VisitStatement(methodReturnStatement2);
                              // t must appear exactly once in the return statement, as the target
                              // of the returned call, so that dropping the assignment removes its
                              // only read there.
                              if (variableReferenceCounter4.GetVariableReferenceCount(variableReferenceExpression4.Variable.Resolve()) == 1) {
                                 // A non-negative IL offset on the removed variable reference is
                                 // recorded as elided on the method reference, when that reference
                                 // supports IElidedOffsetInfo. Negative offsets are ignored.
                                 int ilOffset = methodReferenceExpression2.Target.IlOffset;
                                 if (ilOffset >= 0) {
                                    IElidedOffsetInfo elidedOffsetInfo = methodReferenceExpression2 as IElidedOffsetInfo;
                                    if (elidedOffsetInfo != null) {
                                       elidedOffsetInfo.AddElidedOffset(ilOffset);
                                    }
                                 }
                                 methodReferenceExpression2.Target = assignExpression6.Expression;
                                 value.Statements.RemoveAt(i);
                              }
                           }
                        }
                     }
                  }
               }
            }
            // Pass 5: "t = a; if (t op b) ..." becomes "if (a op b) ...". Only atomic expressions
            // or property reads are moved into the condition.
            for (int i = 0; i < value.Statements.Count - 1; i++) {
               IAssignExpression assignExpression5 = Helper.GetAssignExpression(value.Statements[i]);
               if (assignExpression5 != null) {
                  IVariableReferenceExpression variableReferenceExpression3 = assignExpression5.Target as IVariableReferenceExpression;
                  if (variableReferenceExpression3 != null) {
                     IConditionStatement conditionStatement2 = value.Statements[i + 1] as IConditionStatement;
                     if (conditionStatement2 != null) {
                        IBinaryExpression binaryExpression2 = conditionStatement2.Condition as IBinaryExpression;
                        if (binaryExpression2 != null && variableReferenceExpression3.Equals(binaryExpression2.Left)) {
                           IExpression expression = assignExpression5.Expression;
                           if (this.IsAtomicExpression(expression) || expression is IPropertyReferenceExpression) {
                              UtilityVisitors.VariableReferenceCounter variableReferenceCounter3 = new UtilityVisitors.VariableReferenceCounter();
                              variableReferenceCounter3.VisitMethodDeclaration(methodDeclaration);
                              // A count of exactly two across the whole method means the
                              // assignment and the comparison are t's only references. Any third
                              // reference blocks the rewrite.
                              if (variableReferenceCounter3.GetVariableReferenceCount(variableReferenceExpression3.Variable.Resolve()) == 2) {
                                 binaryExpression2.Left = expression;
                                 value.Statements.RemoveAt(i);
                              }
                           }
                        }
                     }
                  }
               }
            }
            // Pass 6 works in the opposite direction: "if ((x = e) == lit)" becomes "x = e; if (x
            // == lit)". Only variable or field targets compared against a literal are split.
            for (int i = 0; i < value.Statements.Count; i++) {
               IConditionStatement conditionStatement = value.Statements[i] as IConditionStatement;
               if (conditionStatement != null) {
                  IBinaryExpression binaryExpression = conditionStatement.Condition as IBinaryExpression;
                  if (binaryExpression != null) {
                     IAssignExpression assignExpression4 = binaryExpression.Left as IAssignExpression;
                     ILiteralExpression literalExpression2 = binaryExpression.Right as ILiteralExpression;
                     if (assignExpression4 != null && literalExpression2 != null && (assignExpression4.Target is IVariableReferenceExpression || assignExpression4.Target is IFieldReferenceExpression)) {
                        IExpressionStatement expressionStatement3 = new ExpressionStatement();
                        expressionStatement3.Expression = assignExpression4;
                        // Inserting at i pushes the condition to i+1. The loop then reaches it
                        // again, but it no longer matches because its left side is now a plain
                        // reference.
                        value.Statements.Insert(i, expressionStatement3);
                        // A clone of the target is used so that the same expression node does not
                        // appear both in the new assignment and in the comparison.
                        binaryExpression.Left = new Cloner().TransformExpression(assignExpression4.Target);
                        // The rebuilt comparison no longer corresponds to one IL instruction, so
                        // its offset is cleared to -1.
                        binaryExpression.IlOffset = -1;
                     }
                  }
               }
            }
            // Pass 7: when "t = lit;" is followed later by a final "return t;", the return gets
            // the literal and the assignment is removed. Only the block's last statement is
            // checked for the return.
            for (int i = 0; i < value.Statements.Count; i++) {
               IExpressionStatement expressionStatement2 = value.Statements[i] as IExpressionStatement;
               if (expressionStatement2 != null) {
                  IAssignExpression assignExpression3 = expressionStatement2.Expression as IAssignExpression;
                  if (assignExpression3 != null) {
                     ILiteralExpression literalExpression = assignExpression3.Expression as ILiteralExpression;
                     if (literalExpression != null) {
                        IVariableReferenceExpression variableReferenceExpression2 = assignExpression3.Target as IVariableReferenceExpression;
                        if (variableReferenceExpression2 != null) {
                           IVariableDeclaration variableDeclaration = variableReferenceExpression2.Variable.Resolve();
                           if (variableDeclaration != null) {
                              UtilityVisitors.VariableReferenceCounter variableReferenceCounter = new UtilityVisitors.VariableReferenceCounter();
                              variableReferenceCounter.VisitMethodDeclaration(methodDeclaration);
                              // For a plain variable reference, a count of two means only the
                              // assignment and the return refer to it.
                              if (variableReferenceCounter.GetVariableReferenceCount(variableDeclaration) == 2 && this.TranslateMethodReturnStatement(value, variableDeclaration, literalExpression)) {
                                 value.Statements.RemoveAt(i);
                              }
                           }
                        }
                        IVariableDeclarationExpression variableDeclarationExpression = assignExpression3.Target as IVariableDeclarationExpression;
                        if (variableDeclarationExpression != null) {
                           IVariableDeclaration variable = variableDeclarationExpression.Variable;
                           if (variable != null) {
                              UtilityVisitors.VariableReferenceCounter variableReferenceCounter2 = new UtilityVisitors.VariableReferenceCounter();
                              variableReferenceCounter2.VisitMethodDeclaration(methodDeclaration);
                              // When the target is a declaration expression, the required count is
                              // one instead of two.
                              if (variableReferenceCounter2.GetVariableReferenceCount(variable) == 1 && this.TranslateMethodReturnStatement(value, variable, literalExpression)) {
                                 value.Statements.RemoveAt(i);
                              }
                           }
                        }
                     }
                  }
               }
            }
            if (modified) {
               // Array-initializer cleanup runs only when pass 1 changed the block.
               Translator.OptimizeArrayCreateInitializerExpression(value);
            }
            // Nested statements are handed to the base transformer only after all the passes on
            // this block have finished.
            return base.TransformBlockStatement(value);
         }

         /// <summary>
         /// Replaces the block's last statement with "return literal" only when it currently
         /// returns exactly the given variable. The result tells the caller whether it may delete
         /// the literal assignment.
         /// </summary>
         private bool TranslateMethodReturnStatement(IBlockStatement value, IVariableDeclaration variableDeclaration, ILiteralExpression literalExpression) {
            IMethodReturnStatement methodReturnStatement = Helper.GetLastStatement(value) as IMethodReturnStatement;
            if (methodReturnStatement != null) {
               IVariableReferenceExpression variableReferenceExpression = methodReturnStatement.Expression as IVariableReferenceExpression;
               if (variableReferenceExpression != null && variableDeclaration.Equals(variableReferenceExpression.Variable.Resolve())) {
                  methodReturnStatement.Expression = literalExpression;
                  return true;
               }
            }
            return false;
         }

         /// <summary>
         /// Treats variable, argument and field references as atomic. Every other expression,
         /// including literals and property reads, returns false.
         /// </summary>
         private bool IsAtomicExpression(IExpression value) {
            if (value is IVariableReferenceExpression) {
               return true;
            }
            if (value is IArgumentReferenceExpression) {
               return true;
            }
            if (value is IFieldReferenceExpression) {
               return true;
            }
            return false;
         }

         /// <summary>
         /// For example, "x.M()" gives 1, and "T.Ext(x, y)" gives 2 when Ext resolves to an
         /// extension method. "y.M(x)", or a static call whose method does not resolve, gives 0.
         /// </summary>
         private int GetVariableKind(IVariableReferenceExpression variable, IMethodInvokeExpression methodInvokeExpression) {
            IMethodReferenceExpression methodReferenceExpression = methodInvokeExpression.Method as IMethodReferenceExpression;
            if (methodReferenceExpression != null) {
               if (variable.Equals(methodReferenceExpression.Target)) {
                  return 1;
               }
               if (methodReferenceExpression.Target is ITypeReferenceExpression && methodInvokeExpression.Arguments.Count > 0 && variable.Equals(methodInvokeExpression.Arguments[0])) {
                  IMethodDeclaration methodDeclaration = methodReferenceExpression.Method.Resolve();
                  if (methodDeclaration != null && Helper.IsExtensionMethod(methodDeclaration)) {
                     return 2;
                  }
               }
            }
            return 0;
         }

         /// <summary>
         /// Searches one argument for the temp inside nested calls and substitutes the expression
         /// at the first match, returning true. A plain variable argument or any non-call argument
         /// returns false.
         /// </summary>
         private bool TransformInlineMethod(IExpression argument, IVariableReferenceExpression variable, IExpression expression) {
            IMethodInvokeExpression methodInvokeExpression = argument as IMethodInvokeExpression;
            if (methodInvokeExpression != null) {
               IMethodReferenceExpression methodReferenceExpression = methodInvokeExpression.Method as IMethodReferenceExpression;
               if (methodReferenceExpression != null) {
                  // A call with this particular name made on the temp gets the expression as its
                  // new target, for example "F(t.N())" becomes "F(e.N())".
                  if (methodReferenceExpression.Method.Name == (string)StringTable2.DecodeAt29094Len16() && methodReferenceExpression.Target.Equals(variable)) {
                     methodReferenceExpression.Target = expression;
                     return true;
                  }
                  // Any call with no arguments made on the temp is also retargeted.
                  if (methodInvokeExpression.Arguments.Count == 0 && methodReferenceExpression.Target.Equals(variable)) {
                     methodReferenceExpression.Target = expression;
                     return true;
                  }
                  ITypeReferenceExpression typeReferenceExpression = methodReferenceExpression.Target as ITypeReferenceExpression;
                  // For a static call with this name on this type, the search either replaces a
                  // direct argument equal to the temp or recurses into each argument. It stops at
                  // the first success.
                  if (methodReferenceExpression.Method.Name == (string)StringTable2.ReadSegment99124x12() && typeReferenceExpression != null && Helper.IsType(typeReferenceExpression.Type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment22370Len12())) {
                     for (int i = 0; i < methodInvokeExpression.Arguments.Count; i++) {
                        IVariableReferenceExpression variableReferenceExpression = methodInvokeExpression.Arguments[i] as IVariableReferenceExpression;
                        if (variableReferenceExpression != null && variableReferenceExpression.Equals(variable)) {
                           methodInvokeExpression.Arguments[i] = expression;
                           return true;
                        }
                        if (this.TransformInlineMethod(methodInvokeExpression.Arguments[i], variable, expression)) {
                           return true;
                        }
                     }
                  }
               }
            }
            return false;
         }

         /// <summary>
         /// Returns a literal, or an &amp;&amp;/|| tree of literals, that mirrors the condition
         /// when every leaf compares the variable for equality against a literal. If any leaf does
         /// not fit, it returns null. The original equality operators are not kept in the leaves.
         /// </summary>
         private static IExpression GetTempCondition(IExpression expression, IVariableReferenceExpression tempVariable) {
            IBinaryExpression binaryExpression = expression as IBinaryExpression;
            if (binaryExpression != null) {
               // A leaf "t == literal" contributes just its literal, so "t == 1 || t == 2" yields
               // the tree "1 || 2".
               if (binaryExpression.Operator == BinaryOperator.ValueEquality && tempVariable.Equals(binaryExpression.Left) && Helper.IsLiteral(binaryExpression.Right)) {
                  return binaryExpression.Right;
               }
               // Both sides must convert; a single unmatched leaf makes the whole condition null
               // and leaves the if statement untouched.
               if (binaryExpression.Operator == BinaryOperator.BooleanAnd || binaryExpression.Operator == BinaryOperator.BooleanOr) {
                  IExpression left = Optimizer.VariableInlineOptimizer.GetTempCondition(binaryExpression.Left, tempVariable);
                  IExpression right = Optimizer.VariableInlineOptimizer.GetTempCondition(binaryExpression.Right, tempVariable);
                  if (left != null && right != null) {
                     IBinaryExpression condition = new BinaryExpression();
                     condition.Operator = binaryExpression.Operator;
                     condition.Left = left;
                     condition.Right = right;
                     // The combined node keeps the original operator and IL offset so that the
                     // case condition still maps to the same place.
                     condition.IlOffset = binaryExpression.IlOffset;
                     return condition;
                  }
               }
            }
            return null;
         }

         /// <summary>
         /// Counts references only inside the start statement and requires exactly one.
         /// VariableReferenceUsage must also report no use of the variable measured from that
         /// statement.
         /// </summary>
         private bool IsValidVariable(IVariableReferenceExpression variable, IStatement startStatement) {
            IMethodDeclaration methodDeclaration = (IMethodDeclaration)this.MemberDeclaration;
            IVariableDeclaration variableDeclaration = variable.Variable.Resolve();
            UtilityVisitors.VariableReferenceCounter variableReferenceCounter = new UtilityVisitors.VariableReferenceCounter();
            variableReferenceCounter.VisitStatement(startStatement);
            return variableReferenceCounter.GetVariableReferenceCount(variableDeclaration) == 1 && !UtilityVisitors.VariableReferenceUsage.IsUsed(variableDeclaration, startStatement, methodDeclaration);
         }
      }

      /// <summary>
      /// Hides the backing storage behind automatic properties when asked to transform a type, and,
      /// when asked to transform a property, simplifies its accessors.
      /// </summary>
      private class AutomaticPropertyDeclarationOptimizer : Transformer {
         public override ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value) {
            // Iterating from the end lets RemoveAt shift only entries that have already been
            // checked.
            for (int i = value.Fields.Count - 1; i >= 0; i--) {
               if (this.IsAutomaticFieldDeclaration(value.Fields[i], value)) {
                  value.Fields.RemoveAt(i);
               }
            }
            // Nested types are processed recursively; this method returns the same type instance
            // it received.
            for (int i = 0; i < value.NestedTypes.Count; i++) {
               this.TransformTypeDeclaration(value.NestedTypes[i]);
            }
            return value;
         }

         /// <summary>
         /// Both accessors must exist and carry exactly the single marker attribute that
         /// IsCompilerGenerated accepts.
         /// </summary>
         public override IPropertyDeclaration TransformPropertyDeclaration(IPropertyDeclaration value) {
            IMethodDeclaration methodDeclaration = value.GetMethod as IMethodDeclaration;
            IMethodDeclaration methodDeclaration2 = value.SetMethod as IMethodDeclaration;
            if (methodDeclaration != null && methodDeclaration2 != null && AutomaticPropertyDeclarationOptimizer.IsCompilerGenerated(methodDeclaration) && AutomaticPropertyDeclarationOptimizer.IsCompilerGenerated(methodDeclaration2)) {
               // The flag starts true, so accessors without block bodies are accepted on the
               // attribute check alone.
               bool flag = true;
               IBlockStatement blockStatement = methodDeclaration.Body as IBlockStatement;
               IBlockStatement blockStatement2 = methodDeclaration2.Body as IBlockStatement;
               if (blockStatement != null && blockStatement2 != null) {
                  flag = false;
                  // With bodies present, the getter must be exactly "return this.f;" and the
                  // setter exactly "this.f = p;". Here p is the setter's first parameter, and f is
                  // the same field and passes IsAutomaticFieldReference.
                  if (blockStatement.Statements.Count == 1 && blockStatement2.Statements.Count == 1) {
                     IMethodReturnStatement methodReturnStatement = blockStatement.Statements[0] as IMethodReturnStatement;
                     if (methodReturnStatement != null) {
                        IFieldReferenceExpression fieldReferenceExpression = methodReturnStatement.Expression as IFieldReferenceExpression;
                        if (fieldReferenceExpression != null && fieldReferenceExpression.Target is IThisReferenceExpression) {
                           IExpressionStatement expressionStatement = blockStatement2.Statements[0] as IExpressionStatement;
                           if (expressionStatement != null) {
                              IAssignExpression assignExpression = expressionStatement.Expression as IAssignExpression;
                              if (assignExpression != null) {
                                 IArgumentReferenceExpression argumentReferenceExpression = assignExpression.Expression as IArgumentReferenceExpression;
                                 if (argumentReferenceExpression != null && argumentReferenceExpression.Parameter.Resolve() == methodDeclaration2.Parameters[0]) {
                                    IFieldReferenceExpression fieldReferenceExpression2 = assignExpression.Target as IFieldReferenceExpression;
                                    if (fieldReferenceExpression2 != null && fieldReferenceExpression2.Target is IThisReferenceExpression && fieldReferenceExpression.Field.Equals(fieldReferenceExpression2.Field) && AutomaticPropertyDeclarationOptimizer.IsAutomaticFieldReference(fieldReferenceExpression.Field, value.DeclaringType)) {
                                       flag = true;
                                    }
                                 }
                              }
                           }
                        }
                     }
                  }
               }
               if (flag) {
                  // Each accessor is replaced by a clone with its attributes cleared, while the
                  // original method declarations stay as they were.
                  methodDeclaration = new Cloner(false, false, false, false, false).TransformMethodDeclaration(methodDeclaration);
                  methodDeclaration.Attributes.Clear();
                  value.GetMethod = methodDeclaration;
                  methodDeclaration2 = new Cloner(false, false, false, false, false).TransformMethodDeclaration(methodDeclaration2);
                  methodDeclaration2.Attributes.Clear();
                  value.SetMethod = methodDeclaration2;
               }
            }
            return base.TransformPropertyDeclaration(value);
         }

         /// <summary>
         /// The field must be declared on the given type, and its name must match either one
         /// prefix, or a second prefix together with a suffix, all taken from the string table.
         /// </summary>
         private static bool IsAutomaticFieldReference(IFieldReference value, IType declaringType) {
            if (value.DeclaringType.Equals(declaringType)) {
               string name = value.Name;
               if (name.StartsWith((string)StringTable2.DecodeAt113862Len80())) {
                  return true;
               }
               if (name.StartsWith((string)StringTable2.TextAt2666Len2()) && value.Name.EndsWith((string)StringTable2.DecodeAt112598Len32())) {
                  return true;
               }
            }
            return false;
         }

         /// <summary>
         /// A field counts as backing storage only if all four checks hold: the marker attribute, a
         /// matching name, private visibility and no initializer.
         /// </summary>
         private static bool IsAutomaticFieldDeclaration(IFieldDeclaration value, IType declaringType) {
            return AutomaticPropertyDeclarationOptimizer.IsCompilerGenerated(value) && AutomaticPropertyDeclarationOptimizer.IsAutomaticFieldReference(value, declaringType) && value.Visibility == FieldVisibility.Private && value.Initializer == null;
         }

         /// <summary>
         /// Exactly one attribute is allowed; a second attribute, or any constructor argument,
         /// makes the result false.
         /// </summary>
         private static bool IsCompilerGenerated(ICustomAttributeProvider value) {
            if (value.Attributes.Count == 1) {
               ICustomAttribute customAttribute = value.Attributes[0];
               if (customAttribute.Arguments.Count == 0 && Helper.IsType(customAttribute.Constructor.DeclaringType, (string)StringTable2.ReadSegment80902x62(), (string)StringTable2.DecodeAt80106Len52())) {
                  return true;
               }
            }
            return false;
         }
      }

      private partial class OverloadExpressionOptimizer : Optimizer.ContextTransformer {
         /// <summary>
         /// Runs only when there are at least as many arguments as constructor parameters. The
         /// per-parameter loops read just the first Parameters.Count arguments.
         /// </summary>
         public override ICustomAttribute TransformCustomAttribute(ICustomAttribute value) {
            if (value.Arguments.Count >= value.Constructor.Parameters.Count) {
               this.ProcessExpressionCollection(value.Arguments, value.Constructor);
            }
            return base.TransformCustomAttribute(value);
         }

         /// <summary>
         /// Checks overload casts only when the argument count equals the parameter count. The
         /// target is examined either way.
         /// </summary>
         public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value) {
            IMethodReferenceExpression methodReferenceExpression = value.Method as IMethodReferenceExpression;
            if (methodReferenceExpression != null) {
               IMethodReference method = methodReferenceExpression.Method;
               if (value.Arguments.Count == method.Parameters.Count) {
                  this.ProcessExpressionCollection(value.Arguments, method);
               }
               IType expressionType = Helper.GetExpressionType(methodReferenceExpression.Target, this.TypeDeclaration);
               IType declaringType = method.DeclaringType;
               // When the target's computed type differs from the method's declaring type, and
               // that type is a number type or one specific named type, the target is wrapped, for
               // example as "((T)x).M()".
               if (!expressionType.Equals(declaringType) && (Helper.IsNumberType(declaringType) || Helper.IsType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8()))) {
                  methodReferenceExpression.Target = Helper.CreateCastExpression(declaringType, methodReferenceExpression.Target);
               }
            }
            return base.TransformMethodInvokeExpression(value);
         }

         /// <summary>
         /// Works in three stages. First, every parameter position must have at least one overload
         /// whose type equals the called type or whose type would need a cast; otherwise the method
         /// returns with no change. Next, only the overloads that need a cast somewhere are kept.
         /// Finally, each argument is cast to the called method's parameter type where the kept
         /// overloads would otherwise compete for it.
         /// </summary>
         private void ProcessExpressionCollection(IExpressionCollection value, IMethodReference methodReference) {
            if (this.IsCheckRequired(value, methodReference)) {
               IMethodDeclaration[] array = this.GetMethodDeclarationOverloadList(methodReference);
               if (array.Length > 0) {
                  int i = 0;
                  while (i < methodReference.Parameters.Count) {
                     // The flag is reset for each parameter, and one overload that matches or
                     // needs a cast is enough to move to the next position.
                     bool flag = false;
                     for (int j = 0; j < array.Length; j++) {
                        IMethodDeclaration methodDeclaration = array[j];
                        IType type = methodReference.Parameters[i].ParameterType;
                        IType type2 = methodDeclaration.Parameters[i].ParameterType;
                        if (type != null && type2 != null && type2.Equals(type)) {
                           flag = true;
                        }
                        else if (this.IsCastRequired(value[i], methodReference.Parameters[i].ParameterType, new IType[]{
                           methodDeclaration.Parameters[i].ParameterType
                        })) {
                           flag = true;
                        }
                        if (flag) {
                           break;
                        }
                     }
                     if (!flag) {
                        return;
                     }
                     i++;
                  }
                  // An overload is kept as soon as any single argument would need a cast against
                  // it.
                  ArrayList arrayList = new ArrayList();
                  for (int j = 0; j < array.Length; j++) {
                     IMethodDeclaration methodDeclaration2 = array[j];
                     for (int i2 = 0; i2 < methodReference.Parameters.Count; i2++) {
                        if (this.IsCastRequired(value[i2], methodReference.Parameters[i2].ParameterType, new IType[]{
                           methodDeclaration2.Parameters[i2].ParameterType
                        })) {
                           arrayList.Add(methodDeclaration2);
                           break;
                        }
                     }
                  }
                  array = new IMethodDeclaration[arrayList.Count];
                  arrayList.CopyTo(array, 0);
                  if (array.Length > 0) {
                     for (int k = 0; k < methodReference.Parameters.Count; k++) {
                        IType type3 = methodReference.Parameters[k].ParameterType;
                        IType[] parameterTypeOverloadList = this.GetParameterTypeOverloadList(array, k);
                        // For example, a null literal passed for type S against kept overload
                        // types [A, B] becomes "(S)null", unless S is the excluded named type or
                        // both A and B equal S.
                        if (this.IsCastRequired(value[k], type3, parameterTypeOverloadList) && !Helper.IsType(type3, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12()) && !Optimizer.OverloadExpressionOptimizer.CompareTypeList(type3, parameterTypeOverloadList)) {
                           value[k] = Helper.CreateCastExpression(methodReference.Parameters[k].ParameterType, value[k]);
                        }
                     }
                  }
               }
            }
         }

         /// <summary>
         /// Returns true only when every entry equals the type, and an empty list also gives true.
         /// A true result means no overload differs at that position, so no cast is added.
         /// </summary>
         private static bool CompareTypeList(IType type, IType[] list) {
            for (int i = 0; i < list.Length; i++) {
               if (!list[i].Equals(type)) {
                  return false;
               }
            }
            return true;
         }

         /// <summary>
         /// A null literal always needs a cast. Another literal needs one only when the parameter
         /// is a number type other than one specific named type. A binary expression needs one
         /// whenever the parameter is numeric.
         /// </summary>
         private bool IsCastRequired(IExpression value, IType parameterType, IType[] overloadTypes) {
            ILiteralExpression literalExpression = value as ILiteralExpression;
            if (literalExpression != null) {
               if (literalExpression.Value == null) {
                  return true;
               }
               if (!Helper.IsType(parameterType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10()) && Helper.IsNumberType(parameterType)) {
                  return true;
               }
               return false;
            }
            else {
               IBinaryExpression binaryExpression = value as IBinaryExpression;
               if (binaryExpression != null && Helper.IsNumberType(parameterType)) {
                  return true;
               }
               // Otherwise a cast is required only when the type declaration is known, the
               // expression's computed type differs from the parameter type, and
               // Helper.IsAssignable accepts some overload type paired with that expression type.
               if (this.TypeDeclaration != null) {
                  IType expressionType = Helper.GetExpressionType(value, this.TypeDeclaration);
                  if (parameterType != null && !expressionType.Equals(parameterType)) {
                     for (int i = 0; i < overloadTypes.Length; i++) {
                        if (Helper.IsAssignable(overloadTypes[i], expressionType)) {
                           return true;
                        }
                     }
                  }
               }
               return false;
            }
         }
      }
   }
}
