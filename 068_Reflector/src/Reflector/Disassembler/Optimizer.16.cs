using System;
using Reflector;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
    partial class Optimizer : Transformer
    {
        /// <summary>
        /// Rewrites conditional expressions. Boolean ones whose Then is a true or false literal
        /// become &amp;&amp; or || expressions, and a ?: compared with != against an int literal
        /// collapses to its condition. Any ?: left over gets casts so that both branches fit
        /// TargetType.
        /// </summary>
        class ConditionExpressionOptimizer : TypeContextOptimizer
        {
            public override IExpression TransformConditionExpression(IConditionExpression value)
            {
                // The boolean rewrites need Then to be a Boolean literal and Else to have type
                // System.Boolean in this type context; otherwise the expression goes straight to
                // the cast handling below.
                ILiteralExpression literalExpression = value.Then as ILiteralExpression;
                if ((literalExpression != null) && (literalExpression.Value is Boolean) && Helper.IsType(Helper.GetExpressionType(value.Else, TypeDeclaration), "System", "Boolean"))
                {
                    // Else always becomes the right operand, and the IL offset is copied so the
                    // new node keeps the source position of the conditional.
                    IBinaryExpression binaryExpression = new BinaryExpression();
                    binaryExpression.Right = value.Else;
                    binaryExpression.IlOffset = value.IlOffset;

                    // c ? false : e equals !c && e, with the condition negated by
                    // Helper.InverseBooleanExpression. When that returns null, no && node is
                    // built; since the literal is not true either, the conditional falls through
                    // to the cast step unchanged.
                    if (literalExpression.Value.Equals(false))
                    {
                        IExpression condition = Helper.InverseBooleanExpression(value.Condition);
                        if (condition != null)
                        {
                            binaryExpression.Operator = BinaryOperator.BooleanAnd;
                            binaryExpression.Left = condition;
                            // The new node goes through TransformBinaryExpression, which finds no
                            // inequality pattern for && or || and hands it on to the base
                            // transform.
                            return TransformBinaryExpression(binaryExpression);
                        }
                    }

                    // c ? true : e equals c || e.
                    if (literalExpression.Value.Equals(true))
                    {
                        ILiteralExpression right = value.Else as ILiteralExpression;
                        // c ? true : false is just c, so the condition is returned without
                        // building an operator node.
                        if ((right != null) && (right.Value is Boolean) && right.Value.Equals(false))
                            return value.Condition;

                        binaryExpression.Operator = BinaryOperator.BooleanOr;
                        binaryExpression.Left = value.Condition;
                        return TransformBinaryExpression(binaryExpression);
                    }
                }

                // Cast handling runs only when the context gives a target type; a reference type
                // is first reduced to its ElementType, and each branch type is reduced the same
                // way by GetExpressionType below.
                IType targetType = TargetType;
                if (targetType != null)
                {
                    IReferenceType targetReferenceType = targetType as IReferenceType;
                    if (targetReferenceType != null)
                        targetType = targetReferenceType.ElementType;

                    IType thenType = GetExpressionType(value.Then, TypeDeclaration, targetType);
                    IType elseType = GetExpressionType(value.Else, TypeDeclaration, targetType);
                    // When neither branch type is assignable to the other, both branches are cast
                    // to the target type so that the ?: has one common type. For example, int and
                    // string branches under an object target each get an (object) cast.
                    if (!Helper.IsAssignable(thenType, elseType) && !Helper.IsAssignable(elseType, thenType))
                    {
                        value.Then = Helper.CreateCastExpression(targetType, value.Then);
                        value.Else = Helper.CreateCastExpression(targetType, value.Else);
                    }
                    else
                    {
                        // Otherwise, only a branch that is not assignable to the target type gets
                        // a cast; a branch that already fits is left as it is.
                        if (!Helper.IsAssignable(targetType, thenType))
                            value.Then = Helper.CreateCastExpression(targetType, value.Then);

                        if (!Helper.IsAssignable(targetType, elseType))
                            value.Else = Helper.CreateCastExpression(targetType, value.Else);
                    }
                }

                // The base transform runs last, after the branches may have been wrapped in casts.
                return base.TransformConditionExpression(value);
            }

            /// <summary>
            /// Gives the type used for the cast decision. An expression that Helper.IsLiteral
            /// matches against null takes the target type itself, so it never forces a cast. Any
            /// other expression gets its type from Helper.GetExpressionType, with a reference type
            /// reduced to its ElementType.
            /// </summary>
            static IType GetExpressionType(IExpression expression, ITypeDeclaration typeDeclaration, IType targetType)
            {
                IType expressionType = null;
                if (Helper.IsLiteral(expression, null))
                    expressionType = targetType;
                else
                {
                    expressionType = Helper.GetExpressionType(expression, typeDeclaration);
                    IReferenceType referenceType = expressionType as IReferenceType;
                    if (referenceType != null)
                        expressionType = referenceType.ElementType;
                }
                return expressionType;
            }

            public override IExpression TransformBinaryExpression(IBinaryExpression value)
            {
                // Folds (c ? a : b) != k, where a, b and k are Int32 literals. Example: in (c ? 1
                // : 0) != 0, b equals k and a differs from it, so the comparison is true exactly
                // when c is true and the whole expression becomes c.
                if (value.Operator == BinaryOperator.ValueInequality)
                {
                    IConditionExpression left = value.Left as IConditionExpression;
                    ILiteralExpression right = value.Right as ILiteralExpression;
                    if ((left != null) && (right != null) && (right.Value is Int32))
                    {
                        ILiteralExpression then = left.Then as ILiteralExpression;
                        ILiteralExpression otherwise = left.Else as ILiteralExpression;
                        if ((then != null) && (otherwise != null) && (then.Value is Int32) && (otherwise.Value is Int32))
                        {
                            Int32 constant = (Int32)right.Value;
                            // The Else value must equal the constant and the Then value must
                            // differ from it.
                            if ((constant == (Int32)otherwise.Value) && (constant != (Int32)then.Value))
                                return TransformExpression(left.Condition);
                        }
                    }
                }

                // Any other binary expression, including a ?: comparison that does not fit the
                // pattern, goes to the base transform unchanged.
                return base.TransformBinaryExpression(value);
            }
        }

        /// <summary>
        /// Turns null assignments that follow a block's leading declarations into initializers; for
        /// example, object a; a = null; becomes object a = null;. The override returns the block
        /// without calling the base transform, so it does not visit statements nested inside the
        /// block.
        /// </summary>
        class VariableAssignInitializerOptimizer : Transformer
        {
            public override IStatement TransformBlockStatement(IBlockStatement value)
            {
                Int32 i;

                // First finds where the leading run of declaration-only statements ends. index
                // becomes the first statement that is not such a declaration, or Count when the
                // whole block is declarations.
                Int32 index = 0;
                while (true)
                {
                    if (index >= value.Statements.Count)
                        break;

                    IExpressionStatement expressionStatement = value.Statements[index] as IExpressionStatement;
                    if (expressionStatement == null)
                        break;

                    IVariableDeclarationExpression variableDeclarationExpression = expressionStatement.Expression as IVariableDeclarationExpression;
                    if (variableDeclarationExpression == null)
                        break;

                    index++;
                }

                // From index onward, each statement must assign a null literal to a variable
                // reference. The first statement that does not ends the loop, so only an unbroken
                // run directly after the declarations is handled.
                for (i = index; i < value.Statements.Count; i++)
                {
                    IAssignExpression assignExpression = Helper.GetAssignExpression(value.Statements[i]);
                    if (assignExpression == null)
                        break;

                    IVariableReferenceExpression variableReferenceExpression = assignExpression.Target as IVariableReferenceExpression;
                    if (variableReferenceExpression == null)
                        break;

                    ILiteralExpression literalExpression = assignExpression.Expression as ILiteralExpression;
                    if (literalExpression == null)
                        break;

                    // Only a literal whose Value is null qualifies; a literal such as 0 or false
                    // stops the run.
                    if (literalExpression.Value != null)
                        break;

                    // If the variable's declaration is not found as a direct statement of this
                    // block, the assignment is kept and the run ends.
                    if (!LiftVariableInitializer(value, variableReferenceExpression, literalExpression))
                        break;

                    // After lifting, the assignment is removed and i steps back, so the statement
                    // that shifted into slot i is examined next. Example: with a = null; b = null;
                    // at slots 2 and 3, both are lifted, i finishes at 2 and Count drops by two.
                    value.Statements.RemoveAt(i);

                    i--;
                }

                return value;
            }

            /// <summary>
            /// Searches the whole block, not just the leading run, for the declaration statement of
            /// the resolved variable, matched by reference with ==. It replaces that statement's
            /// expression with an assignment of the literal to the declaration. It returns false
            /// when the reference does not resolve or no matching declaration statement exists.
            /// </summary>
            bool LiftVariableInitializer(IBlockStatement value, IVariableReferenceExpression variableReferenceExpression, ILiteralExpression literalExpression)
            {
                IVariableDeclaration variableDeclaration = variableReferenceExpression.Variable.Resolve();
                if (variableDeclaration != null)
                {
                    for (int i = 0; i < value.Statements.Count; i++)
                    {
                        IExpressionStatement expressionStatement = value.Statements[i] as IExpressionStatement;
                        if (expressionStatement != null)
                        {
                            IVariableDeclarationExpression variableDeclarationExpression = expressionStatement.Expression as IVariableDeclarationExpression;
                            if ((variableDeclarationExpression != null) && (variableDeclarationExpression.Variable == variableDeclaration))
                            {
                                IAssignExpression assignExpression = new AssignExpression();
                                assignExpression.Target = variableDeclarationExpression;
                                assignExpression.Expression = literalExpression;
                                // The lifted initializer is given IlOffset -2 rather than the
                                // offset of the assignment it replaces.
                                assignExpression.IlOffset = -2;

                                expressionStatement.Expression = assignExpression;

                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Removes literal assignments to variables of a literal type when those variables are
        /// otherwise neither referenced nor assigned a non-literal. It runs the method through the
        /// base transform twice: stage 0 collects candidates, and stage 1 deletes their literal
        /// assignments.
        /// </summary>
        class RemoveVariableOptimizer : ContextTransformer
        {
            /// <summary>
            /// Candidate declarations. Each declaration seen in stage 0 is added, and it is taken
            /// out once a reference to it is visited or it is assigned a non-literal value.
            /// </summary>
            System.Collections.ArrayList table = new System.Collections.ArrayList();
            int stage = 0;

            public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
            {
                // stage must be 0 during the first pass so that candidates are collected. It is 1
                // during the second pass, so removals happen only after every reference in the
                // method has been seen.
                stage = 0;
                value = base.TransformMethodDeclaration(value);
                stage = 1;
                value = base.TransformMethodDeclaration(value);
                return value;
            }

            public override IVariableDeclaration TransformVariableDeclaration(IVariableDeclaration value)
            {
                // Only the first pass adds candidates; in stage 1, declarations are passed on
                // untouched.
                if (stage == 0)
                    table.Add(value);

                return base.TransformVariableDeclaration(value);
            }

            public override IVariableReference TransformVariableReference(IVariableReference value)
            {
                // Any visited reference, in either stage, removes its declaration from the
                // candidates, so a variable that is read anywhere keeps its literal assignments.
                IVariableDeclaration variableDeclaration = value.Resolve();
                if ((variableDeclaration != null) && table.Contains(variableDeclaration))
                    table.Remove(variableDeclaration);

                return base.TransformVariableReference(value);
            }

            /// <summary>
            /// Examines each statement, looking through a label, for an assignment to a variable
            /// whose declared type Helper.IsLiteralType accepts. An assignment with a non-literal
            /// right side is handled like any other statement, while an assignment of a literal is
            /// never passed to TransformStatement.
            /// </summary>
            public override IStatement TransformBlockStatement(IBlockStatement value)
            {
                for (int i = 0; i < value.Statements.Count; i++)
                {
                    IExpressionStatement expressionStatement = Helper.UnlabeledStatement(value, i) as IExpressionStatement;
                    if (expressionStatement != null)
                    {
                        IAssignExpression assignExpression = expressionStatement.Expression as IAssignExpression;
                        if (assignExpression != null)
                        {
                            IVariableReferenceExpression variableReferenceExpression = assignExpression.Target as IVariableReferenceExpression;
                            if (variableReferenceExpression != null)
                            {
                                IVariableDeclaration variableDeclaration = variableReferenceExpression.Variable.Resolve();
                                if ((variableDeclaration != null) && Helper.IsLiteralType(variableDeclaration.VariableType))
                                {
                                    ILiteralExpression literalExpression = assignExpression.Expression as ILiteralExpression;
                                    if (literalExpression == null)
                                    {
                                        // A non-literal assignment takes the variable out of the
                                        // candidates; this happens only in stage 0, while the
                                        // table is being built.
                                        if ((stage == 0) && table.Contains(variableDeclaration))
                                            table.Remove(variableDeclaration);
                                    }
                                    else
                                    {
                                        // In stage 1, a surviving candidate's literal assignment
                                        // is dropped. A labeled statement keeps its label, with
                                        // its inner statement set to null, so the label stays in
                                        // the block. An unlabeled statement is removed, and i is
                                        // decremented in the same expression.
                                        if ((stage == 1) && table.Contains(variableDeclaration))
                                        {
                                            ILabeledStatement labeledStatement = value.Statements[i] as ILabeledStatement;
                                            if (labeledStatement != null)
                                                labeledStatement.Statement = null;
                                            else
                                                value.Statements.RemoveAt(i--);
                                        }

                                        // Literal assignments skip TransformStatement. Their
                                        // target therefore never counts as a reference, which is
                                        // why a variable that is only written with literals stays
                                        // a candidate. In stage 1, after RemoveAt, the index steps
                                        // back so the statement that shifted into slot i is visited.
                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    // All remaining statements, including non-literal assignments, go through
                    // TransformStatement; that is how the variable references inside them reach
                    // TransformVariableReference and leave the table.
                    value.Statements[i] = TransformStatement(value.Statements[i]);
                }

                return value;
            }
        }

        /// <summary>
        /// Tightens declarations within a block. A declaration is merged with a later assignment to
        /// it, folded into a using expression, or moved into the one nested block that holds all
        /// its references. After that, an initialized declaration whose only use is the next
        /// assignment is inlined into it.
        /// </summary>
        class VariableInitializerOptimizer : ContextTransformer
        {
            /// <summary>
            /// Whole-method reference counts, built on first use by GetVariableReferenceCount and
            /// then reused. They reflect the method as it stood at that moment and do not follow
            /// edits made later in this pass.
            /// </summary>
            UtilityVisitors.VariableReferenceCounter variableReferenceCounter;

            public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
            {
                return base.TransformMethodDeclaration(value);
            }

            public override IStatement TransformBlockStatement(IBlockStatement value)
            {
                IMethodDeclaration methodDeclaration = (IMethodDeclaration)MemberDeclaration;

                // Declarations are processed from last to first, so removing or moving the
                // statement at i does not shift declarations that have not been visited yet.
                for (int i = value.Statements.Count - 1; i >= 0; i--)
                {
                    IExpressionStatement declarationExpressionStatement = value.Statements[i] as IExpressionStatement;
                    if (declarationExpressionStatement != null)
                    {
                        IVariableDeclarationExpression variableDeclarationExpression = declarationExpressionStatement.Expression as IVariableDeclarationExpression;
                        if (variableDeclarationExpression != null)
                        {
                            // For each declaration, the statements from i onward, including the
                            // declaration itself, are scanned until one can take the declaration
                            // or one first mentions the variable.
                            for (int j = i; j < value.Statements.Count; j++)
                            {
                                IAssignExpression assignExpression1 = Helper.GetAssignExpression(value.Statements[j]);
                                if (assignExpression1 == null)
                                {
                                    IForStatement forStatement = Helper.UnlabeledStatement(value, j) as IForStatement;
                                    // A for statement is treated as holding the assignment
                                    // candidate when every reference to the variable in the method
                                    // lies inside it and its initializer assigns a variable. For
                                    // example, int k; for (k = 0; k < n; k++) can become for (int
                                    // k = 0; ...).
                                    if ((forStatement != null) && (GetVariableReferenceCount(variableDeclarationExpression.Variable) == GetVariableReferenceCount(variableDeclarationExpression.Variable, forStatement)))
                                    {
                                        IAssignExpression assignExpression2 = Helper.GetAssignExpression(forStatement.Initializer);
                                        if (assignExpression2 != null)
                                        {
                                            IVariableReferenceExpression variableReferenceExpression2 = assignExpression2.Target as IVariableReferenceExpression;
                                            if (variableReferenceExpression2 != null)
                                                assignExpression1 = assignExpression2;
                                        }
                                    }

                                    // A using statement whose expression assigns the declared
                                    // variable: if every method reference to the variable is
                                    // inside the using, the assignment's target becomes the
                                    // declaration itself and the separate declaration statement is
                                    // removed.
                                    IUsingStatement usingStatement = Helper.UnlabeledStatement(value, j) as IUsingStatement;
                                    if (usingStatement != null)
                                    {
                                        IAssignExpression assignUsigExpression = usingStatement.Expression as IAssignExpression;
                                        if ((assignUsigExpression != null) && assignUsigExpression.Target.Equals(variableDeclarationExpression))
                                        {
                                            int assignUsingReferenceCount = GetVariableReferenceCount(variableDeclarationExpression.Variable, usingStatement);
                                            int variableDeclarationReferenceCount = GetVariableReferenceCount(variableDeclarationExpression.Variable);
                                            if (variableDeclarationReferenceCount == assignUsingReferenceCount)
                                            {
                                                assignUsigExpression.Target = variableDeclarationExpression;
                                                value.Statements.RemoveAt(i);
                                                continue;
                                            }
                                            else
                                            {
                                                // Otherwise, when the using holds one reference and
                                                // its expression is a chained x = (y = e) with y a
                                                // variable, the outer assignment is dropped so that
                                                // the using keeps y = e. If x then has no references
                                                // left in the block, its declaration is removed as
                                                // well; for example, using (x = (y = Open()))
                                                // becomes using (y = Open()).
                                                if (assignUsingReferenceCount == 1)
                                                {
                                                    IAssignExpression middleAssignExpression = assignUsigExpression.Expression as IAssignExpression;
                                                    if (middleAssignExpression != null)
                                                    {
                                                        IVariableReferenceExpression middleProp = middleAssignExpression.Target as IVariableReferenceExpression;
                                                        if (middleProp != null)
                                                        {
                                                            usingStatement.Expression = middleAssignExpression;
                                                            if (GetVariableReferenceCount(variableDeclarationExpression.Variable, value) == 0)
                                                            {
                                                                value.Statements.RemoveAt(i);
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // The candidate is used only when its right side does not mention
                                // the variable itself. x = x + 1 cannot become a declaration, so
                                // the scan stops.
                                if (assignExpression1 != null)
                                {
                                    UtilityVisitors.VariableReferenceCounter middleVisitor = new UtilityVisitors.VariableReferenceCounter();
                                    middleVisitor.VisitExpression(assignExpression1.Expression);

                                    if (middleVisitor.GetVariableReferenceCount(variableDeclarationExpression.Variable) != 0)
                                        break;

                                    IVariableReferenceExpression variableReferenceExpression1 = assignExpression1.Target as IVariableReferenceExpression;
                                    // When the assignment targets this variable, it takes the
                                    // declaration as its target and the IL offset where the old
                                    // target started, and the standalone declaration statement is
                                    // removed. int a; a = f(); thus becomes int a = f();.
                                    // Statements passed over between i and j never used the
                                    // variable, because the check below stops at the first one
                                    // that does.
                                    if ((variableReferenceExpression1 != null) && variableReferenceExpression1.Equals(variableDeclarationExpression))
                                    {
                                        assignExpression1.IlOffset = variableReferenceExpression1.StartIlOffset;
                                        assignExpression1.Target = variableDeclarationExpression;
                                        value.Statements.RemoveAt(i);
                                        break;
                                    }
                                }

                                // Any other statement that mentions the variable ends the scan.
                                // Before that, the declaration is offered to the nested blocks of
                                // compound statements in turn; MoveVariable moves it only into a
                                // block that holds all of the method's references, so at most one
                                // block receives it.
                                IStatement unlabeledStatement = Helper.UnlabeledStatement(value, j);
                                if (unlabeledStatement != null)
                                {
                                    UtilityVisitors.VariableReferenceCounter visitor = new UtilityVisitors.VariableReferenceCounter();
                                    visitor.VisitStatement(unlabeledStatement);

                                    int localVariableReferenceCount = visitor.GetVariableReferenceCount(variableDeclarationExpression.Variable);
                                    if (localVariableReferenceCount != 0)
                                    {
                                        IConditionStatement conditionStatement = unlabeledStatement as IConditionStatement;
                                        if (conditionStatement != null)
                                        {
                                            // The Then branch is tried before the Else branch.
                                            if (MoveVariable(conditionStatement.Then, value, i) || MoveVariable(conditionStatement.Else, value, i))
                                                break;
                                        }

                                        IForStatement forStatement = unlabeledStatement as IForStatement;
                                        if (forStatement != null)
                                        {
                                            if (MoveVariable(forStatement.Body, value, i))
                                                break;
                                        }

                                        IForEachStatement forEachStatement = unlabeledStatement as IForEachStatement;
                                        if (forEachStatement != null)
                                        {
                                            if (MoveVariable(forEachStatement.Body, value, i))
                                                break;
                                        }

                                        IWhileStatement whileStatement = unlabeledStatement as IWhileStatement;
                                        if (whileStatement != null)
                                        {
                                            if (MoveVariable(whileStatement.Body, value, i))
                                                break;
                                        }

                                        IDoStatement doStatement = unlabeledStatement as IDoStatement;
                                        if (doStatement != null)
                                        {
                                            if (MoveVariable(doStatement.Body, value, i))
                                                break;
                                        }

                                        ILockStatement lockStatement = unlabeledStatement as ILockStatement;
                                        if (lockStatement != null)
                                        {
                                            if (MoveVariable(lockStatement.Body, value, i))
                                                break;
                                        }

                                        IUsingStatement usingStatement = unlabeledStatement as IUsingStatement;
                                        if (usingStatement != null)
                                        {
                                            if (MoveVariable(usingStatement.Body, value, i))
                                                break;
                                        }

                                        IFixedStatement fixedStatement = unlabeledStatement as IFixedStatement;
                                        if (fixedStatement != null)
                                        {
                                            if (MoveVariable(fixedStatement.Body, value, i))
                                                break;
                                        }

                                        ISwitchStatement switchStatement = unlabeledStatement as ISwitchStatement;
                                        if (switchStatement != null)
                                        {
                                            // In a switch, this break leaves only the loop over
                                            // cases; the break after the whole chain then ends the
                                            // scan.
                                            foreach (ISwitchCase switchCase in switchStatement.Cases)
                                            {
                                                if (MoveVariable(switchCase.Body, value, i))
                                                    break;
                                            }
                                        }

                                        // The try, finally and fault blocks are tried in that
                                        // order, and then each catch body.
                                        ITryCatchFinallyStatement tryCatchFinallyStatement = unlabeledStatement as ITryCatchFinallyStatement;
                                        if (tryCatchFinallyStatement != null)
                                        {
                                            if (MoveVariable(tryCatchFinallyStatement.Try, value, i))
                                                break;

                                            if (MoveVariable(tryCatchFinallyStatement.Finally, value, i))
                                                break;

                                            if (MoveVariable(tryCatchFinallyStatement.Fault, value, i))
                                                break;

                                            foreach (ICatchClause catchClause in tryCatchFinallyStatement.CatchClauses)
                                            {
                                                if (MoveVariable(catchClause.Body, value, i))
                                                    break;
                                            }
                                        }

                                        // The scan ends at this first statement that uses the
                                        // variable, whether or not the declaration was moved.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass over adjacent pairs: T a = e; x = a; becomes x = e; when a has a
                // single reference in the whole method and RequireExtraCast returns false. Unlike
                // the cached counter, the method is recounted for each candidate pair, so this
                // pass sees the edits made above.
                for (int i = 0; i < value.Statements.Count - 1; i++)
                {
                    IAssignExpression firstAssignExpression = Helper.GetAssignExpression(value.Statements[i]);
                    IAssignExpression secondAssignExpression = Helper.GetAssignExpression(value.Statements[i + 1]);
                    if ((firstAssignExpression != null) && (secondAssignExpression != null))
                    {
                        IVariableDeclarationExpression variableDeclarationExpression = firstAssignExpression.Target as IVariableDeclarationExpression;
                        if (variableDeclarationExpression != null)
                        {
                            UtilityVisitors.VariableReferenceCounter counter = new UtilityVisitors.VariableReferenceCounter();
                            counter.VisitMethodDeclaration(methodDeclaration);

                            if (variableDeclarationExpression.Equals(secondAssignExpression.Expression) && (counter.GetVariableReferenceCount(variableDeclarationExpression.Variable) == 1) && !RequireExtraCast(firstAssignExpression, secondAssignExpression))
                            {
                                secondAssignExpression.Expression = firstAssignExpression.Expression;
                                // Removing the first statement pulls the rewritten assignment into
                                // slot i, and the loop's i++ then moves past it.
                                value.Statements.RemoveAt(i);
                            }
                        }
                    }
                }

                // The base transform runs only after both passes have edited this block.
                return base.TransformBlockStatement(value);
            }

            /// <summary>
            /// Returns false, which allows the inline, only when the first value is a literal, an
            /// array creation or a field reference and both assignment targets have equal types;
            /// every other case returns true. Example: int a = 5; long b = a; has int and long
            /// targets, so it returns true and the pair is kept.
            /// </summary>
            bool RequireExtraCast(IAssignExpression assign1, IAssignExpression assign2)
            {
                ILiteralExpression literal = assign1.Expression as ILiteralExpression;
                if (literal != null)
                {
                    IType firstAssignType = Helper.GetExpressionType(assign1.Target, TypeDeclaration);
                    IType secondAssignType = Helper.GetExpressionType(assign2.Target, TypeDeclaration);

                    if (firstAssignType.Equals(secondAssignType))
                        return false;
                }

                IArrayCreateExpression array = assign1.Expression as IArrayCreateExpression;
                if (array != null)
                {
                    IType firstAssignType = Helper.GetExpressionType(assign1.Target, TypeDeclaration);
                    IType secondAssignType = Helper.GetExpressionType(assign2.Target, TypeDeclaration);

                    if (firstAssignType.Equals(secondAssignType))
                        return false;
                }

                IFieldReferenceExpression field = assign1.Expression as IFieldReferenceExpression;
                if (field != null)
                {
                    IType firstAssignType = Helper.GetExpressionType(assign1.Target, TypeDeclaration);
                    IType secondAssignType = Helper.GetExpressionType(assign2.Target, TypeDeclaration);

                    if (firstAssignType.Equals(secondAssignType))
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Moves the declaration statement at source[index] to the front of target when target
            /// holds as many references to the variable as the cached whole-method count. A
            /// variable with IntroducedViaAnonymousMethod set is never moved. Returns false and
            /// changes nothing when the statement at index is not a declaration or the counts
            /// differ.
            /// </summary>
            bool MoveVariable(IBlockStatement target, IBlockStatement source, int index)
            {
                IExpressionStatement expressionStatement = source.Statements[index] as IExpressionStatement;
                if (expressionStatement != null)
                {
                    IVariableDeclarationExpression variableDeclarationExpression = expressionStatement.Expression as IVariableDeclarationExpression;
                    if (variableDeclarationExpression != null)
                    {
                        if (variableDeclarationExpression.Variable.IntroducedViaAnonymousMethod)
                            return false;

                        UtilityVisitors.VariableReferenceCounter visitor = new UtilityVisitors.VariableReferenceCounter();
                        visitor.VisitStatement(target);

                        int sourceReferenceCount = GetVariableReferenceCount(variableDeclarationExpression.Variable);
                        int targetReferenceCount = visitor.GetVariableReferenceCount(variableDeclarationExpression.Variable);
                        if (sourceReferenceCount == targetReferenceCount)
                        {
                            source.Statements.RemoveAt(index);
                            // Inserting at position 0 places the declaration before every use
                            // inside the target block.
                            target.Statements.Insert(0, expressionStatement);
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Whole-method count, taken from the counter that is built over MemberDeclaration on
            /// the first call and cached.
            /// </summary>
            int GetVariableReferenceCount(IVariableDeclaration value)
            {
                if (variableReferenceCounter == null)
                {
                    IMethodDeclaration methodDeclaration = (IMethodDeclaration)MemberDeclaration;
                    variableReferenceCounter = new UtilityVisitors.VariableReferenceCounter();
                    variableReferenceCounter.VisitMethodDeclaration(methodDeclaration);
                }

                return variableReferenceCounter.GetVariableReferenceCount(value);
            }

            /// <summary>
            /// Count for a single statement only, from a fresh counter that visits that statement
            /// on each call.
            /// </summary>
            int GetVariableReferenceCount(IVariableDeclaration value, IStatement statement)
            {
                UtilityVisitors.VariableReferenceCounter counter = new UtilityVisitors.VariableReferenceCounter();
                counter.VisitStatement(statement);
                return counter.GetVariableReferenceCount(value);
            }
        }

        /// <summary>
        /// Deletes declaration statements of variables that have no references. It also deletes
        /// declarations initialized with a literal-like value or this when the variable is
        /// unreferenced. T v = (C)this; is deleted without any reference check when the GenericType
        /// of C equals the method's declaring type.
        /// </summary>
        class VariableDeclarationOptimizer : Transformer
        {
            /// <summary>
            /// Counts are taken over the whole method in TransformMethodDeclaration, before any
            /// block is edited, so removals made here do not change them.
            /// </summary>
            UtilityVisitors.VariableReferenceCounter visitor = new UtilityVisitors.VariableReferenceCounter();
            IType declaringType;

            public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
            {
                // declaringType must be set before the base transform reaches the blocks, because
                // the cast-of-this check compares against it.
                declaringType = value.DeclaringType;
                visitor.VisitMethodDeclaration(value);
                return base.TransformMethodDeclaration(value);
            }

            public override IStatement TransformBlockStatement(IBlockStatement statement)
            {
                // The loop runs backward so that RemoveAt at i does not shift statements that are
                // still to be checked.
                for (int i = statement.Statements.Count - 1; i >= 0; i--)
                {
                    IExpressionStatement expressionStatement = statement.Statements[i] as IExpressionStatement;
                    if (expressionStatement != null)
                    {
                        IVariableDeclarationExpression declarationExpression = expressionStatement.Expression as IVariableDeclarationExpression;
                        if (declarationExpression != null)
                        {
                            if (visitor.GetVariableReferenceCount(declarationExpression.Variable) == 0)
                                statement.Statements.RemoveAt(i);
                        }
                        else
                        {
                            IAssignExpression assignExpression = expressionStatement.Expression as IAssignExpression;
                            if (assignExpression != null)
                            {
                                declarationExpression = assignExpression.Target as IVariableDeclarationExpression;
                                if (declarationExpression != null)
                                {
                                    ICastExpression castExpression = assignExpression.Expression as ICastExpression;
                                    if ((castExpression != null) && (castExpression.Expression is IThisReferenceExpression))
                                    {
                                        ITypeReference castType = castExpression.TargetType as ITypeReference;
                                        // The cast type must be a generic instance whose
                                        // GenericType equals the declaring type; for a class C<T>,
                                        // an initializer (C<T>)this qualifies.
                                        if ((castType != null) && (castType.GenericType != null) && castType.GenericType.Equals(declaringType))
                                            statement.Statements.RemoveAt(i);
                                    }

                                    // A literal-like value or this is dropped only when the
                                    // variable has no references in the method.
                                    if (IsLiteral(assignExpression.Expression) || (assignExpression.Expression is IThisReferenceExpression))
                                        if (visitor.GetVariableReferenceCount(declarationExpression.Variable) == 0)
                                            statement.Statements.RemoveAt(i);
                                }
                            }
                        }
                    }
                }

                return base.TransformBlockStatement(statement);
            }

            /// <summary>
            /// Extends Helper.IsLiteral with three field reads that count as literals:
            /// String.Empty, and the field named Value on IntPtr or UIntPtr.
            /// </summary>
            bool IsLiteral(IExpression value)
            {
                if (Helper.IsLiteral(value))
                    return true;

                IFieldReferenceExpression fieldReferenceExpression = value as IFieldReferenceExpression;
                if (fieldReferenceExpression != null)
                {
                    IFieldReference field = fieldReferenceExpression.Field;
                    if ((field.Name == "Empty") && Helper.IsType(field.DeclaringType, "System", "String"))
                        return true;

                    if (field.Name == "Value")
                        if (Helper.IsType(field.DeclaringType, "System", "IntPtr") || Helper.IsType(field.DeclaringType, "System", "UIntPtr"))
                            return true;
                }

                return false;
            }
        }

        partial class VariableNameOptimizer : ContextTransformer
        {
            /// <summary>
            /// Built afresh for each method by ArgumentListVisitor. Its indexer gives a name for a
            /// variable, or null, and is the fallback source in ProcessExpressionStatement.
            /// </summary>
            ArgumentListVisitor argumentListTable;
            /// <summary>
            /// C# keywords, pushed as the outermost name scope of every method so that they are in
            /// scope whenever a candidate name is checked.
            /// </summary>
            static string[] keywords = {
                "bool", "byte", "sbyte", "char", "decimal", "double", "float", "int", "uint", "long", "ulong", "object", "short", "ushort", "string", "void",
                "abstract", "as", "base", "break", "case", "catch", "checked", "class", "const", "continue", "default", "delegate", "do", "else", 
                "enum", "event", "explicit", "extern", "false", "finally", "fixed", "for", "foreach", "goto", "if", "implicit", "in", "interface", 
                "internal", "is", "lock", "namespace", "new", "null", "operator", "out", "override", "params", "private", "protected", "public", "readonly", 
                "return", "sealed", "sizeof", "stackalloc", "static", "struct", "switch", "this", "throw", "true", "try", "typeof", "unchecked", "unsafe", "using", 
                "virtual", "while"
            };

            /// <summary>
            /// Scopes are pushed as keywords first, then parameter names, and popped after the base
            /// transform. The two pops must match the two pushes so that nameTable is balanced for
            /// the next method.
            /// </summary>
            public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
            {
                argumentListTable = new ArgumentListVisitor();
                argumentListTable.VisitMethodDeclaration(value);

                nameTable.PushScope(keywords);
                nameTable.PushScope(GetParameterNameList(value));
                value = base.TransformMethodDeclaration(value);
                nameTable.PopScope();
                nameTable.PopScope();
                return value;
            }

            /// <summary>
            /// An anonymous method adds its own parameter names as a scope while its body is
            /// transformed, and pops that scope afterwards.
            /// </summary>
            public override IExpression TransformAnonymousMethodExpression(IAnonymousMethodExpression value)
            {
                nameTable.PushScope(GetParameterNameList(value.CapturedMethodDeclaration));
                IExpression result = base.TransformAnonymousMethodExpression(value);
                nameTable.PopScope();
                return result;
            }

            /// <summary>
            /// Naming happens in two steps. First, with the declarations found by
            /// VariableTreeVisitor in scope, ProcessBlockStatement renames variables declared by
            /// this block's direct statements. Then that scope is replaced by VariableListVisitor's
            /// list while the base transform runs. Each push is paired with a pop before the method
            /// returns.
            /// </summary>
            public override IStatement TransformBlockStatement(IBlockStatement value)
            {
                VariableTreeVisitor treeVisitor = new VariableTreeVisitor();
                treeVisitor.VisitBlockStatement(value);

                nameTable.PushScope(treeVisitor.VariableDeclarationList);
                ProcessBlockStatement(value);
                nameTable.PopScope();

                VariableListVisitor listVisitor = new VariableListVisitor();
                listVisitor.VisitBlockStatement(value);

                nameTable.PushScope(listVisitor.VariableDeclarationList);
                IStatement result = base.TransformBlockStatement(value);
                nameTable.PopScope();

                return result;
            }

            /// <summary>
            /// Looks only at the block's direct statements; nested blocks are renamed when
            /// TransformBlockStatement runs for them.
            /// </summary>
            void ProcessBlockStatement(IBlockStatement value)
            {
                for (int i = 0; i < value.Statements.Count; i++)
                {
                    IForStatement forStatement = value.Statements[i] as IForStatement;
                    if (forStatement != null)
                        value.Statements[i] = ProcessForStatement(forStatement);

                    // Each statement is checked both as a for and as an expression statement; at
                    // most one of the two casts can succeed.
                    IExpressionStatement expressionStatement = value.Statements[i] as IExpressionStatement;
                    if (expressionStatement != null)
                        value.Statements[i] = ProcessExpressionStatement(expressionStatement);
                }
            }

            /// <summary>
            /// Gives a numeric loop variable declared in a for initializer the first name from i,
            /// j, k, l, m that nameTable accepts; if it rejects i but accepts j, the variable
            /// becomes j. If none is accepted, the name is left unchanged.
            /// </summary>
            IStatement ProcessForStatement(IForStatement value)
            {
                IExpressionStatement expressionStatement = value.Initializer as IExpressionStatement;
                if (expressionStatement != null)
                {
                    IAssignExpression assignExpression = expressionStatement.Expression as IAssignExpression;
                    if (assignExpression != null)
                    {
                        IVariableDeclarationExpression variableDeclarationExpression = assignExpression.Target as IVariableDeclarationExpression;
                        if (variableDeclarationExpression != null)
                        {
                            IVariableDeclaration variableDeclaration = variableDeclarationExpression.Variable;
                            // Symbol variables and those already in excludeTable keep their names.
                            // Adding the variable to excludeTable after renaming stops any later
                            // step from renaming it again.
                            if ((variableDeclaration != null) && !variableDeclaration.Symbol && !excludeTable.Contains(variableDeclaration) && Helper.IsNumberType(variableDeclaration.VariableType))
                            {
                                string[] names = new string[] { "i", "j", "k", "l", "m" };
                                foreach (string name in names)
                                {
                                    if (nameTable.IsValid(name))
                                    {
                                        variableDeclaration.Name = name;
                                        excludeTable.Add(variableDeclaration);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                return value;
            }

            /// <summary>
            /// Names a variable after the value assigned to it. For T v = e, the name from
            /// GetMemberReferenceName(e) is used when nameTable accepts it. Otherwise the name
            /// argumentListTable holds for the variable is used, if there is one and it is
            /// accepted.
            /// </summary>
            public IStatement ProcessExpressionStatement(IExpressionStatement value)
            {
                IAssignExpression assignExpression = value.Expression as IAssignExpression;
                if (assignExpression != null)
                {
                    IVariableDeclarationExpression variableDeclarationExpression = assignExpression.Target as IVariableDeclarationExpression;
                    if (variableDeclarationExpression != null)
                    {
                        IVariableDeclaration variableDeclaration = variableDeclarationExpression.Variable;
                        if ((variableDeclaration != null) && !variableDeclaration.Symbol && !excludeTable.Contains(variableDeclaration))
                        {
                            String name = GetMemberReferenceName(assignExpression.Expression);
                            if ((name != null) && nameTable.IsValid(name))
                            {
                                variableDeclaration.Name = name;
                                excludeTable.Add(variableDeclaration);
                            }
                            else
                            {
                                name = argumentListTable[variableDeclaration];
                                if (name != null)
                                {
                                    if (nameTable.IsValid(name))
                                    {
                                        variableDeclaration.Name = name;
                                        excludeTable.Add(variableDeclaration);
                                    }
                                }
                            }
                        }
                    }

                    // A plain assignment v = e can also rename v's resolved declaration, but only
                    // from the member reference name, with no argument-list fallback, and only if
                    // no earlier step has renamed it.
                    IVariableReferenceExpression variableReferenceExpression = assignExpression.Target as IVariableReferenceExpression;
                    if (variableReferenceExpression != null)
                    {
                        IVariableDeclaration variableDeclaration = variableReferenceExpression.Variable.Resolve();
                        if ((variableDeclaration != null) && !variableDeclaration.Symbol)
                        {
                            String name = GetMemberReferenceName(assignExpression.Expression);
                            if (!excludeTable.Contains(variableDeclaration) && (name != null) && nameTable.IsValid(name))
                            {
                                variableDeclaration.Name = name;
                                excludeTable.Add(variableDeclaration);
                            }
                        }
                    }
                }

                return value;
            }
        }
    }
}
