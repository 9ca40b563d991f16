/*
 * Rebuilds higher-level C# forms from the expression trees the disassembler produces. Anonymous
 * methods whose body reduces to one expression become lambda expressions, and LINQ method call
 * chains become query expressions with from, join, let and continuation clauses. Each nested
 * optimizer is a context transformer that walks a method declaration. Its
 * TransformMethodDeclaration override first seeds a lastIdentifier counter from
 * Helper.AllocateVariableIdentifier, and each variable declaration synthesized afterwards takes
 * the next number from it. The Decode helpers return null when a pattern does not match, so a
 * caller can try another pattern or fall back to the base transformer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Reflector.Disassembler
{
    internal partial class Optimizer : Reflector.CodeModel.Visitor.Transformer
    {
        private partial class LambdaExpressionOptimizer : Optimizer.ContextTransformer
        {
            /// <summary>
            /// Turns an anonymous method whose body is, or can be reduced to, a single expression
            /// into a LambdaExpression, and redeclares its parameters as fresh symbol variables.
            /// </summary>
            private class AnonymousMethodExpressionOptimizer : Optimizer.ContextTransformer
            {
                /// <summary>
                /// Next identifier to give a lambda parameter declaration; seeded per method and
                /// incremented once for each parameter converted.
                /// </summary>
                private int lastIdentifier;

                public override Reflector.CodeModel.IMethodDeclaration TransformMethodDeclaration(Reflector.CodeModel.IMethodDeclaration value)
                {
                    // Seeding has to happen before base.TransformMethodDeclaration, because the
                    // base walk reaches the anonymous methods inside the body and they draw
                    // identifiers from this counter.
                    this.lastIdentifier = Optimizer.Helper.AllocateVariableIdentifier(value);
                    value = base.TransformMethodDeclaration(value);
                    return value;
                }

                /// <summary>
                /// Rewrites only when Helper.CanGetFuncAndExpressionTreeTypes accepts the enclosing
                /// type declaration; otherwise, or when the body matches neither pattern below, the
                /// base transformer handles the anonymous method.
                /// </summary>
                public override Reflector.CodeModel.IExpression TransformAnonymousMethodExpression(Reflector.CodeModel.IAnonymousMethodExpression value)
                {
                    Reflector.CodeModel.IMethodDeclaration currentMethodDeclaration = (Reflector.CodeModel.IMethodDeclaration)this.MemberDeclaration;
                    if (Optimizer.Helper.CanGetFuncAndExpressionTreeTypes(this.TypeDeclaration))
                    {
                        // Two-statement pattern: a variable declared with an initializer, followed
                        // by a return that uses it. For example `T t = a + b; return t * 2;` is
                        // folded into `return (a + b) * 2;`, which the single-statement step below
                        // then picks up.
                        if (value.Body.Statements.Count == 2)
                        {
                            Reflector.CodeModel.IAssignExpression assignExpression = Optimizer.Helper.GetAssignExpression(value.Body.Statements[0]);
                            Reflector.CodeModel.IMethodReturnStatement returnStatement = value.Body.Statements[1] as Reflector.CodeModel.IMethodReturnStatement;
                            // Helper.GetAssignExpression must find an assignment in the first
                            // statement, and the second must be a return that carries a value; a
                            // bare return leaves the body alone.
                            if (assignExpression != null && returnStatement != null && returnStatement.Expression != null)
                            {
                                Reflector.CodeModel.IVariableDeclarationExpression variableDeclarationExpression = assignExpression.Target as Reflector.CodeModel.IVariableDeclarationExpression;
                                if (variableDeclarationExpression != null)
                                {
                                    UtilityVisitors.VariableReferenceCounter variableReferenceCounter = new UtilityVisitors.VariableReferenceCounter();
                                    variableReferenceCounter.VisitStatement(returnStatement);
                                    // Inlining happens only when the variable is referenced
                                    // exactly once in the return statement. With zero or several
                                    // uses the declaration stays, the body keeps two statements,
                                    // and the single-statement step is skipped.
                                    if (variableReferenceCounter.GetVariableReferenceCount(variableDeclarationExpression.Variable) == 1)
                                    {
                                        // Every reference to the declared variable inside the
                                        // return expression is replaced by the assigned
                                        // expression.
                                        UtilityVisitors.ExpressionTransformer expressionTransformer = new UtilityVisitors.ExpressionTransformer(Optimizer.Helper.CreateVariableReferenceExpression(variableDeclarationExpression.Variable), assignExpression.Expression);
                                        returnStatement.Expression = expressionTransformer.TransformExpression(returnStatement.Expression);
                                        // Removing the declaration leaves a single return with a
                                        // non-null expression, so the next block always builds a
                                        // lambda in this case.
                                        value.Body.Statements.RemoveAt(0);
                                    }
                                }
                            }
                        }
                        // Single-statement pattern: the lambda body is the value of a return
                        // statement, or the expression of an expression statement.
                        if (value.Body.Statements.Count == 1)
                        {
                            Reflector.CodeModel.IExpression expression = null;
                            Reflector.CodeModel.IMethodReturnStatement methodReturnStatement = value.Body.Statements[0] as Reflector.CodeModel.IMethodReturnStatement;
                            if (methodReturnStatement != null)
                            {
                                expression = methodReturnStatement.Expression;
                            }
                            Reflector.CodeModel.IExpressionStatement expressionStatement = value.Body.Statements[0] as Reflector.CodeModel.IExpressionStatement;
                            if (expressionStatement != null)
                            {
                                // The expression-statement case is used only when the return type
                                // of the method being walked (MemberDeclaration, not the anonymous
                                // method) has the namespace and name read from the string table.
                                Reflector.CodeModel.IMethodDeclaration methodDeclaration = this.MemberDeclaration as Reflector.CodeModel.IMethodDeclaration;
                                if (methodDeclaration != null)
                                {
                                    Reflector.CodeModel.ITypeReference returnType = methodDeclaration.ReturnType.Type as Reflector.CodeModel.ITypeReference;
                                    if (returnType != null && returnType.Namespace == (string)App.Resources.StringTable2.TextAt448Len12() && returnType.Name == (string)App.Resources.StringTable2.TextAt77900Len8())
                                    {
                                        expression = expressionStatement.Expression;
                                    }
                                }
                            }
                            // A statement of any other kind, or an expression statement that fails
                            // the return-type test, leaves expression null, so the anonymous
                            // method goes to the base transformer unchanged.
                            if (expression != null)
                            {
                                Reflector.CodeModel.Memory.LambdaExpression lambdaExpression = new Reflector.CodeModel.Memory.LambdaExpression();
                                lambdaExpression.IlOffset = value.StartIlOffset;
                                lambdaExpression.CapturedMethodDeclaration = value.CapturedMethodDeclaration;
                                // Each parameter becomes a new symbol variable with the same name
                                // and type and the next identifier. For example, with
                                // lastIdentifier at 5, parameters x and y get identifiers 5 and 6,
                                // and the counter ends at 7.
                                for (int i = 0; i < value.Parameters.Count; i++)
                                {
                                    Reflector.CodeModel.Memory.VariableDeclaration variableDeclaration = new Reflector.CodeModel.Memory.VariableDeclaration();
                                    variableDeclaration.VariableType = value.Parameters[i].ParameterType;
                                    variableDeclaration.Name = value.Parameters[i].Name;
                                    int identifier = this.lastIdentifier;
                                    int num = identifier;
                                    this.lastIdentifier = identifier + 1;
                                    variableDeclaration.Identifier = num;
                                    variableDeclaration.Symbol = true;
                                    // Argument references to the parameter inside the body are
                                    // rewritten to refer to the new variable, so the lambda body
                                    // uses its own parameter declarations.
                                    UtilityVisitors.VariableReferenceTransformer variableReferenceTransformer = new UtilityVisitors.VariableReferenceTransformer(Optimizer.Helper.CreateArgumentReferenceExpression(value.Parameters[i]), Optimizer.Helper.CreateVariableReferenceExpression(variableDeclaration));
                                    expression = variableReferenceTransformer.TransformExpression(expression);
                                    lambdaExpression.Parameters.Add(variableDeclaration);
                                }
                                lambdaExpression.Body = expression;
                                return lambdaExpression;
                            }
                        }
                    }
                    return base.TransformAnonymousMethodExpression(value);
                }
            }

            /// <summary>
            /// Walks code that builds expression-tree parameters and recovers their declarations.
            /// Each listed variable must be assigned exactly once, from a call that
            /// Helper.IsLambdaParameter accepts, before any other use; otherwise tracking stops and
            /// no parameters are produced.
            /// </summary>
            private class LambdaParameterTransformer : Reflector.CodeModel.Visitor.Transformer
            {
                /// <summary>
                /// The references given to the constructor, kept in order so GetParameters returns
                /// declarations in that same order.
                /// </summary>
                private Reflector.CodeModel.IVariableReferenceExpression[] parameters;

                /// <summary>
                /// Identifier counter for the declarations created here. It is exposed through
                /// LastIdentifier so the numbering can be set before a walk and read back after it.
                /// </summary>
                private int lastIdentifier;

                /// <summary>
                /// Turned off by a duplicate parameter, a second assignment, or a use before
                /// assignment. Once false, no further assignments are recorded.
                /// </summary>
                private bool tracking = true;

                /// <summary>
                /// Maps each parameter reference to its created IVariableDeclaration, or to null
                /// until its defining assignment is seen.
                /// </summary>
                private Hashtable parameterDeclarationTable = new Hashtable();

                /// <summary>
                /// Maps each parameter reference to a reference expression for its created
                /// declaration; this is the table GetVariableTable hands out.
                /// </summary>
                private Hashtable parameterReferenceTable = new Hashtable();

                public int LastIdentifier
                {
                    get
                    {
                        return this.lastIdentifier;
                    }
                    set
                    {
                        this.lastIdentifier = value;
                    }
                }

                /// <summary>
                /// Registers every given reference with a null entry in both tables before any walk
                /// begins.
                /// </summary>
                public LambdaParameterTransformer(Reflector.CodeModel.IVariableReferenceExpression[] parameters)
                {
                    this.parameters = parameters;
                    Reflector.CodeModel.IVariableReferenceExpression[] array = parameters;
                    foreach (Reflector.CodeModel.IVariableReferenceExpression parameter in array)
                    {
                        // A parameter listed twice turns tracking off from the start, so no
                        // declaration is ever recorded and GetParameters returns null. The repeat
                        // is skipped rather than added, because Hashtable.Add throws on an
                        // existing key.
                        if (this.parameterDeclarationTable.Contains(parameter))
                        {
                            this.tracking = false;
                            continue;
                        }
                        this.parameterDeclarationTable.Add(parameter, null);
                        this.parameterReferenceTable.Add(parameter, null);
                    }
                }

                public override Reflector.CodeModel.IExpression TransformAssignExpression(Reflector.CodeModel.IAssignExpression value)
                {
                    if (this.tracking)
                    {
                        Reflector.CodeModel.IVariableReferenceExpression variableReferenceExpression = value.Target as Reflector.CodeModel.IVariableReferenceExpression;
                        // Only assignments whose target is a tracked parameter and whose value
                        // Helper.IsLambdaParameter accepts are considered; all other assignments
                        // pass straight to the base.
                        if (variableReferenceExpression != null && this.parameterDeclarationTable.Contains(variableReferenceExpression) && Optimizer.Helper.IsLambdaParameter(value.Expression))
                        {
                            if (this.parameterDeclarationTable[variableReferenceExpression] == null)
                            {
                                // The value is read as a method invocation: its first argument is
                                // a typeof expression supplying the variable type, and its second
                                // is a literal supplying the name. A different shape makes these
                                // casts throw.
                                Reflector.CodeModel.IMethodInvokeExpression methodInvokeExpression = (Reflector.CodeModel.IMethodInvokeExpression)value.Expression;
                                Reflector.CodeModel.ITypeOfExpression typeOfExpression = (Reflector.CodeModel.ITypeOfExpression)methodInvokeExpression.Arguments[0];
                                Reflector.CodeModel.ILiteralExpression literalExpression = (Reflector.CodeModel.ILiteralExpression)methodInvokeExpression.Arguments[1];
                                Reflector.CodeModel.IVariableDeclaration variableDeclaration = new Reflector.CodeModel.Memory.VariableDeclaration();
                                variableDeclaration.Name = (string)literalExpression.Value;
                                variableDeclaration.VariableType = typeOfExpression.Type;
                                variableDeclaration.Pinned = false;
                                Reflector.CodeModel.IVariableDeclaration variableDeclaration2 = variableDeclaration;
                                // Identifiers follow assignment order, not parameter order. For
                                // example, with LastIdentifier at 3, assigning y before x gives y
                                // identifier 3 and x identifier 4.
                                int identifier = this.lastIdentifier;
                                int num = identifier;
                                this.lastIdentifier = identifier + 1;
                                variableDeclaration2.Identifier = num;
                                variableDeclaration.Symbol = true;
                                // The declaration is recorded before
                                // base.TransformAssignExpression runs. A visit of the assignment
                                // target during the base walk therefore finds a non-null entry and
                                // does not trip the use-before-assignment check.
                                this.parameterDeclarationTable[variableReferenceExpression] = variableDeclaration;
                                this.parameterReferenceTable[variableReferenceExpression] = Optimizer.Helper.CreateVariableReferenceExpression(variableDeclaration);
                            }
                            else
                            {
                                // A second assignment to the same parameter leaves no single
                                // declaration to use. Everything recorded is discarded, so
                                // GetParameters returns null and GetVariableTable returns an empty
                                // table.
                                this.tracking = false;
                                this.parameterDeclarationTable.Clear();
                                this.parameterReferenceTable.Clear();
                            }
                        }
                    }
                    return base.TransformAssignExpression(value);
                }

                public override Reflector.CodeModel.IExpression TransformVariableReferenceExpression(Reflector.CodeModel.IVariableReferenceExpression value)
                {
                    // A reference to a parameter whose entry is still null is a use before its
                    // defining assignment, so tracking stops and both tables are emptied.
                    if (this.tracking && this.parameterDeclarationTable.Contains(value) && this.parameterDeclarationTable[value] == null)
                    {
                        this.tracking = false;
                        this.parameterDeclarationTable.Clear();
                        this.parameterReferenceTable.Clear();
                    }
                    return base.TransformVariableReferenceExpression(value);
                }

                /// <summary>
                /// Returns the declarations in constructor order. It returns null when tracking was
                /// abandoned by clearing, or when any parameter never received an assignment. An
                /// empty parameter array gives an empty collection.
                /// </summary>
                public Reflector.CodeModel.IVariableDeclarationCollection GetParameters()
                {
                    Reflector.CodeModel.IVariableDeclarationCollection variableDeclarationCollection = new Reflector.CodeModel.Memory.VariableDeclarationCollection();
                    Reflector.CodeModel.IVariableReferenceExpression[] array = this.parameters;
                    foreach (Reflector.CodeModel.IVariableReferenceExpression iVariableReferenceExpression in array)
                    {
                        if (!this.parameterDeclarationTable.Contains(iVariableReferenceExpression))
                        {
                            return null;
                        }
                        Reflector.CodeModel.IVariableDeclaration iVariableDeclaration = (Reflector.CodeModel.IVariableDeclaration)this.parameterDeclarationTable[iVariableReferenceExpression];
                        if (iVariableDeclaration == null)
                        {
                            return null;
                        }
                        variableDeclarationCollection.Add(iVariableDeclaration);
                    }
                    return variableDeclarationCollection;
                }

                /// <summary>
                /// Returns the parameterReferenceTable field itself rather than a copy. The table
                /// maps each parameter reference to its replacement reference expression.
                /// </summary>
                public IDictionary GetVariableTable()
                {
                    return this.parameterReferenceTable;
                }
            }

            private IDictionary variableTable = new Hashtable();

            private int lastIdentifier = -1;

            /// <summary>
            /// Decodes a binary-operator node from its argument list. The first two arguments are
            /// decoded recursively with DecodeExpression and indexed before Count is checked, so at
            /// least two arguments are required. Any failed decode or unmatched shape yields null.
            /// </summary>
            private Reflector.CodeModel.IExpression DecodeBinaryExpression(Reflector.CodeModel.BinaryOperator binaryOperator, Reflector.CodeModel.IExpressionCollection arguments)
            {
                Reflector.CodeModel.IExpression expression = DecodeExpression(arguments[0]);
                Reflector.CodeModel.IExpression expression2 = DecodeExpression(arguments[1]);
                // Two decoded arguments give a plain binary expression; for example, operator Add
                // with left a and right b becomes a + b. The node gets IlOffset -2, like the other
                // nodes built in this file.
                if (arguments.Count == 2 && expression != null && expression2 != null)
                {
                    Reflector.CodeModel.IBinaryExpression expression3 = new Reflector.CodeModel.Memory.BinaryExpression();
                    expression3.Operator = binaryOperator;
                    expression3.Left = expression;
                    expression3.Right = expression2;
                    expression3.IlOffset = -2;
                    return expression3;
                }
                // A third argument that is a cast of a method-of expression means the operator is
                // bound to a method. The result is then a call to that method instead of a binary
                // expression.
                if (arguments.Count == 3 && expression != null && expression2 != null)
                {
                    Reflector.CodeModel.ICastExpression castExpression = arguments[2] as Reflector.CodeModel.ICastExpression;
                    // The cast's target type must match the namespace and name pair read from the
                    // string table, as checked by Helper.IsType.
                    if (castExpression != null && Helper.IsType(castExpression.TargetType, (string)App.Resources.StringTable2.ReadSegment159476x34(), (string)App.Resources.StringTable2.DecodeAt132360Len20()))
                    {
                        Reflector.CodeModel.IMethodOfExpression iMethodOfExpression = castExpression.Expression as Reflector.CodeModel.IMethodOfExpression;
                        // The method must be static and take exactly two parameters, one for each
                        // operand.
                        if (iMethodOfExpression != null && iMethodOfExpression.Method.Parameters.Count == 2 && !iMethodOfExpression.Method.HasThis)
                        {
                            // Builds DeclaringType.Method(left, right). A type reference
                            // expression serves as the call target because the method has no
                            // instance; the method reference keeps the cast's IL offset.
                            Reflector.CodeModel.ITypeReferenceExpression iTypeReferenceExpression = new Reflector.CodeModel.Memory.TypeReferenceExpression();
                            iTypeReferenceExpression.Type = (Reflector.CodeModel.ITypeReference)iMethodOfExpression.Method.DeclaringType;
                            Reflector.CodeModel.IMethodReferenceExpression iMethodReferenceExpression = new Reflector.CodeModel.Memory.MethodReferenceExpression();
                            iMethodReferenceExpression.Method = iMethodOfExpression.Method;
                            iMethodReferenceExpression.Target = iTypeReferenceExpression;
                            iMethodReferenceExpression.IlOffset = castExpression.IlOffset;
                            Reflector.CodeModel.IMethodInvokeExpression iMethodInvokeExpression = new Reflector.CodeModel.Memory.MethodInvokeExpression();
                            iMethodInvokeExpression.Method = iMethodReferenceExpression;
                            iMethodInvokeExpression.IlOffset = -2;
                            iMethodInvokeExpression.Arguments.Add(expression);
                            iMethodInvokeExpression.Arguments.Add(expression2);
                            return iMethodInvokeExpression;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Decodes an object-creation node. A typeof first argument gives a creation of that
            /// type with no constructor and no arguments. A cast of a method-of expression gives a
            /// creation through that constructor. Any other shape returns null.
            /// </summary>
            private Reflector.CodeModel.IObjectCreateExpression DecodeObjectCreateExpression(Reflector.CodeModel.IMethodInvokeExpression value)
            {
                Reflector.CodeModel.ITypeOfExpression typeOfExpression = value.Arguments[0] as Reflector.CodeModel.ITypeOfExpression;
                if (typeOfExpression != null)
                {
                    Reflector.CodeModel.IObjectCreateExpression result = new Reflector.CodeModel.Memory.ObjectCreateExpression();
                    result.Type = typeOfExpression.Type;
                    result.IlOffset = value.IlOffset;
                    return result;
                }
                // The cast's target type must match a second string-table namespace and name pair;
                // the method-of expression inside it supplies both the created type and the
                // constructor.
                Reflector.CodeModel.ICastExpression castExpression = value.Arguments[0] as Reflector.CodeModel.ICastExpression;
                if (castExpression != null && Helper.IsType(castExpression.TargetType, (string)App.Resources.StringTable2.ReadSegment159476x34(), (string)App.Resources.StringTable2.DecodeAt126302Len30()))
                {
                    Reflector.CodeModel.IMethodOfExpression methodOfExpression = castExpression.Expression as Reflector.CodeModel.IMethodOfExpression;
                    if (methodOfExpression != null)
                    {
                        Reflector.CodeModel.IObjectCreateExpression objectCreateExpression = new Reflector.CodeModel.Memory.ObjectCreateExpression();
                        objectCreateExpression.Type = methodOfExpression.Method.DeclaringType;
                        objectCreateExpression.Constructor = methodOfExpression.Method;
                        objectCreateExpression.IlOffset = value.IlOffset;
                        // Arguments are decoded only for constructors that have parameters, so a
                        // parameterless constructor never reads a second argument. If the argument
                        // list cannot be decoded, the whole creation is rejected with null.
                        if (methodOfExpression.Method.Parameters.Count > 0)
                        {
                            Reflector.CodeModel.IExpression[] array = DecodeExpressionCollection(value.Arguments[1]);
                            if (array == null)
                            {
                                return null;
                            }
                            objectCreateExpression.Arguments.AddRange(array);
                        }
                        return objectCreateExpression;
                    }
                }
                return null;
            }

            /// <summary>
            /// Decodes the instance expression of a member access. A null literal target marks a
            /// static member and becomes a reference to targetType, which must be an ITypeReference
            /// for the cast to succeed. Any other target is decoded normally.
            /// </summary>
            private Reflector.CodeModel.IExpression DecodeTargetExpression(Reflector.CodeModel.IExpression targetExpression, Reflector.CodeModel.IType targetType)
            {
                if (Helper.IsLiteral(targetExpression, null))
                {
                    return Helper.CreateTypeReferenceExpression((Reflector.CodeModel.ITypeReference)targetType);
                }
                return DecodeExpression(targetExpression);
            }
        }

        private partial class QueryExpressionOptimizer : Optimizer.ContextTransformer
        {
            /// <summary>
            /// Seeds the identifier counter for this method before the base walk reaches the query
            /// patterns that create into and let variables from it.
            /// </summary>
            public override Reflector.CodeModel.IMethodDeclaration TransformMethodDeclaration(Reflector.CodeModel.IMethodDeclaration value)
            {
                this.lastIdentifier = Helper.AllocateVariableIdentifier(value);
                return base.TransformMethodDeclaration(value);
            }

            /// <summary>
            /// Tries each query decoder in a fixed order (select, group, join, where, order) and
            /// returns the first non-null result, so a call that several decoders accept goes to
            /// the earliest. When none match, the call is transformed as an ordinary invocation.
            /// </summary>
            public override Reflector.CodeModel.IExpression TransformMethodInvokeExpression(Reflector.CodeModel.IMethodInvokeExpression value)
            {
                Reflector.CodeModel.IQueryExpression queryExpression = null;
                queryExpression = DecodeSelectOperation(value);
                if (queryExpression != null)
                {
                    return queryExpression;
                }
                queryExpression = DecodeGroupOperation(value);
                if (queryExpression != null)
                {
                    return queryExpression;
                }
                queryExpression = DecodeJoinClause(value);
                if (queryExpression != null)
                {
                    return queryExpression;
                }
                queryExpression = DecodeWhereClause(value);
                if (queryExpression != null)
                {
                    return queryExpression;
                }
                queryExpression = DecodeOrderClause(value);
                if (queryExpression != null)
                {
                    return queryExpression;
                }
                return base.TransformMethodInvokeExpression(value);
            }

            /// <summary>
            /// Tidies a query after the base class has transformed its parts by applying up to five
            /// rewrites in sequence. Each rewrite re-reads expression, so it sees the result of the
            /// ones before it.
            /// </summary>
            public override Reflector.CodeModel.IExpression TransformQueryExpression(Reflector.CodeModel.IQueryExpression value)
            {
                Reflector.CodeModel.IMethodDeclaration iMethodDeclaration = (Reflector.CodeModel.IMethodDeclaration)MemberDeclaration;
                // The base transform runs first, so nested queries and clauses are already
                // rewritten when the patterns below inspect this one.
                Reflector.CodeModel.IExpression expression = base.TransformQueryExpression(value);
                Reflector.CodeModel.IQueryExpression queryExpression = null;
                queryExpression = expression as Reflector.CodeModel.IQueryExpression;
                if (queryExpression != null)
                {
                    // Rewrite 1: when the from source is itself a query without a continuation,
                    // the outer query becomes that query's continuation. For example, from x in
                    // (from y in s select f(y)) select g(x) becomes from y in s select f(y) into x
                    // select g(x).
                    Reflector.CodeModel.IQueryExpression queryExpression2 = queryExpression.From.Expression as Reflector.CodeModel.IQueryExpression;
                    if (queryExpression2 != null && queryExpression2.Body.Continuation == null)
                    {
                        Reflector.CodeModel.IQueryContinuation iQueryContinuation = new Reflector.CodeModel.Memory.QueryContinuation();
                        iQueryContinuation.Variable = queryExpression.From.Variable;
                        iQueryContinuation.Body = queryExpression.Body;
                        queryExpression2.Body.Continuation = iQueryContinuation;
                        expression = queryExpression2;
                    }
                }
                queryExpression = expression as Reflector.CodeModel.IQueryExpression;
                if (queryExpression != null)
                {
                    Reflector.CodeModel.ISelectOperation selectOperation = queryExpression.Body.Operation as Reflector.CodeModel.ISelectOperation;
                    // Rewrite 2: the select-new-into shape a join leaves behind. It applies only
                    // when the body has a select with a continuation and every clause is a join,
                    // with at least one join present.
                    if (selectOperation != null && queryExpression.Body.Continuation != null)
                    {
                        int num = 0;
                        for (int i = 0; i < queryExpression.Body.Clauses.Count; i++)
                        {
                            if (queryExpression.Body.Clauses[i] is Reflector.CodeModel.IJoinClause)
                            {
                                num++;
                            }
                        }
                        // num counts join clauses. Equality with Clauses.Count means no other
                        // clause kind is present, and num > 0 excludes an empty clause list.
                        if (num > 0 && num == queryExpression.Body.Clauses.Count)
                        {
                            Reflector.CodeModel.IObjectCreateExpression iObjectCreateExpression = selectOperation.Expression as Reflector.CodeModel.IObjectCreateExpression;
                            // The select must build an anonymous type purely through an
                            // initializer with more than one member, with no constructor
                            // arguments.
                            if (iObjectCreateExpression != null && Helper.IsAnonymousType(iObjectCreateExpression.Type) && iObjectCreateExpression.Arguments.Count == 0 && iObjectCreateExpression.Initializer != null && iObjectCreateExpression.Initializer.Expressions.Count > 1)
                            {
                                Reflector.CodeModel.IMemberInitializerExpression[] array = new Reflector.CodeModel.IMemberInitializerExpression[iObjectCreateExpression.Initializer.Expressions.Count];
                                for (int j = 0; j < array.Length; j++)
                                {
                                    Reflector.CodeModel.IMemberInitializerExpression iMemberInitializerExpression = iObjectCreateExpression.Initializer.Expressions[j] as Reflector.CodeModel.IMemberInitializerExpression;
                                    // Any initializer entry that is not a member initializer with
                                    // a variable-reference value cancels the rewrite by setting
                                    // the array to null.
                                    if (iMemberInitializerExpression == null || !(iMemberInitializerExpression.Value is Reflector.CodeModel.IVariableReferenceExpression))
                                    {
                                        array = null;
                                        break;
                                    }
                                    array[j] = iMemberInitializerExpression;
                                }
                                if (array != null)
                                {
                                    Reflector.CodeModel.IPropertyReference[] array2 = new Reflector.CodeModel.IPropertyReference[array.Length];
                                    for (int k = 0; k < array2.Length; k++)
                                    {
                                        Reflector.CodeModel.IPropertyReference iPropertyReference = array[k].Member as Reflector.CodeModel.IPropertyReference;
                                        // A member that is not a parameterless property cannot be
                                        // matched as t.Name in the continuation, so it cancels the
                                        // rewrite the same way.
                                        if (iPropertyReference == null || iPropertyReference.Parameters.Count != 0)
                                        {
                                            array2 = null;
                                            break;
                                        }
                                        array2[k] = iPropertyReference;
                                    }
                                    if (array2 != null)
                                    {
                                        Reflector.CodeModel.IJoinClause joinClause = (Reflector.CodeModel.IJoinClause)queryExpression.Body.Clauses[queryExpression.Body.Clauses.Count - 1];
                                        // Only the last join is considered, and only if it has no
                                        // into variable yet.
                                        if (joinClause.Into == null)
                                        {
                                            Reflector.CodeModel.IVariableReferenceExpression iVariableReferenceExpression = null;
                                            int num2 = -1;
                                            // Finds which anonymous-type member carries the last
                                            // join's range variable. num2 stays -1, and nothing
                                            // changes, when no member does.
                                            for (int l = 0; l < array.Length; l++)
                                            {
                                                iVariableReferenceExpression = array[l].Value as Reflector.CodeModel.IVariableReferenceExpression;
                                                if (iVariableReferenceExpression != null && iVariableReferenceExpression.Variable.Resolve().Equals(joinClause.Variable))
                                                {
                                                    num2 = l;
                                                    break;
                                                }
                                            }
                                            if (num2 != -1)
                                            {
                                                // Builds t.P for every member P, where t is the
                                                // continuation variable. Every member except the
                                                // join member is rewritten in the continuation from
                                                // t.P back to the original variable it was copied
                                                // from.
                                                Reflector.CodeModel.IPropertyReferenceExpression[] array3 = new Reflector.CodeModel.IPropertyReferenceExpression[array2.Length];
                                                for (int m = 0; m < array3.Length; m++)
                                                {
                                                    array3[m] = new Reflector.CodeModel.Memory.PropertyReferenceExpression();
                                                    array3[m].Target = Helper.CreateVariableReferenceExpression(queryExpression.Body.Continuation.Variable);
                                                    array3[m].Property = array2[m];
                                                    array3[m].IlOffset = -2;
                                                    if (m != num2)
                                                    {
                                                        Reflector.CodeModel.IVariableReferenceExpression iVariableReferenceExpression2 = (Reflector.CodeModel.IVariableReferenceExpression)array[m].Value;
                                                        queryExpression.Body.Continuation = new UtilityVisitors.VariableReferenceTransformer(array3[m], Helper.CreateVariableReferenceExpression(iVariableReferenceExpression2.Variable.Resolve())).TransformQueryContinuation(queryExpression.Body.Continuation);
                                                    }
                                                }
                                                // The join member becomes the join's into variable,
                                                // named and typed after its property and given the
                                                // next identifier; its t.P reads are then rewritten
                                                // to that variable. For members a and b where b is
                                                // the join variable, t.a becomes a and t.b becomes
                                                // the new into variable b.
                                                Reflector.CodeModel.IVariableDeclaration iVariableDeclaration = new Reflector.CodeModel.Memory.VariableDeclaration();
                                                iVariableDeclaration.Name = array2[num2].Name;
                                                iVariableDeclaration.VariableType = array2[num2].PropertyType;
                                                Reflector.CodeModel.IVariableDeclaration iVariableDeclaration2 = iVariableDeclaration;
                                                int identifier = this.lastIdentifier;
                                                int num3 = identifier;
                                                this.lastIdentifier = identifier + 1;
                                                iVariableDeclaration2.Identifier = num3;
                                                joinClause.Into = iVariableDeclaration;
                                                queryExpression.Body.Continuation = new UtilityVisitors.VariableReferenceTransformer(array3[num2], Helper.CreateVariableReferenceExpression(iVariableDeclaration)).TransformQueryContinuation(queryExpression.Body.Continuation);
                                                // The continuation's operation and clauses are moved
                                                // into the outer body and the continuation is
                                                // dropped, merging the two halves into one query.
                                                queryExpression.Body.Operation = queryExpression.Body.Continuation.Body.Operation;
                                                queryExpression.Body.Clauses.AddRange(queryExpression.Body.Continuation.Body.Clauses);
                                                queryExpression.Body.Continuation = null;
                                                expression = queryExpression;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                queryExpression = expression as Reflector.CodeModel.IQueryExpression;
                if (queryExpression != null)
                {
                    // Rewrite 3: a two-member anonymous type that pairs the from variable with one
                    // other value, as produced for a let. It requires a select with a continuation
                    // and an anonymous type built only through an object initializer with exactly
                    // two members.
                    Reflector.CodeModel.ISelectOperation selectOperation2 = queryExpression.Body.Operation as Reflector.CodeModel.ISelectOperation;
                    if (selectOperation2 != null && queryExpression.Body.Continuation != null)
                    {
                        Reflector.CodeModel.IObjectCreateExpression iObjectCreateExpression2 = selectOperation2.Expression as Reflector.CodeModel.IObjectCreateExpression;
                        if (iObjectCreateExpression2 != null && Helper.IsAnonymousType(iObjectCreateExpression2.Type) && iObjectCreateExpression2.Arguments.Count == 0 && iObjectCreateExpression2.Initializer != null && iObjectCreateExpression2.Initializer.Expressions.Count == 2 && Helper.IsObjectInitializer(iObjectCreateExpression2.Initializer))
                        {
                            Reflector.CodeModel.IMemberInitializerExpression iMemberInitializerExpression2 = null;
                            Reflector.CodeModel.IMemberInitializerExpression iMemberInitializerExpression3 = null;
                            Reflector.CodeModel.IMemberInitializerExpression iMemberInitializerExpression4 = (Reflector.CodeModel.IMemberInitializerExpression)iObjectCreateExpression2.Initializer.Expressions[0];
                            Reflector.CodeModel.IMemberInitializerExpression iMemberInitializerExpression5 = (Reflector.CodeModel.IMemberInitializerExpression)iObjectCreateExpression2.Initializer.Expressions[1];
                            Reflector.CodeModel.IVariableReferenceExpression iVariableReferenceExpression3 = iMemberInitializerExpression4.Value as Reflector.CodeModel.IVariableReferenceExpression;
                            Reflector.CodeModel.IVariableReferenceExpression iVariableReferenceExpression4 = iMemberInitializerExpression5.Value as Reflector.CodeModel.IVariableReferenceExpression;
                            // Whichever initializer holds the from variable becomes
                            // iMemberInitializerExpression3, and the other becomes
                            // iMemberInitializerExpression2. When neither holds the from variable,
                            // both stay null and the rewrite is skipped.
                            if (iVariableReferenceExpression3 != null && iVariableReferenceExpression3.Variable.Resolve().Equals(queryExpression.From.Variable))
                            {
                                iMemberInitializerExpression2 = iMemberInitializerExpression5;
                                iMemberInitializerExpression3 = iMemberInitializerExpression4;
                            }
                            else if (iVariableReferenceExpression4 != null && iVariableReferenceExpression4.Variable.Resolve().Equals(queryExpression.From.Variable))
                            {
                                iMemberInitializerExpression2 = iMemberInitializerExpression4;
                                iMemberInitializerExpression3 = iMemberInitializerExpression5;
                            }
                            // Both members must be parameterless properties so they can be matched
                            // as t.Name reads in the continuation.
                            if (iMemberInitializerExpression2 != null && iMemberInitializerExpression2.Member is Reflector.CodeModel.IPropertyReference && iMemberInitializerExpression3 != null && iMemberInitializerExpression3.Member is Reflector.CodeModel.IPropertyReference)
                            {
                                Reflector.CodeModel.IPropertyReference iPropertyReference = (Reflector.CodeModel.IPropertyReference)iMemberInitializerExpression2.Member;
                                Reflector.CodeModel.IPropertyReference iPropertyReference2 = (Reflector.CodeModel.IPropertyReference)iMemberInitializerExpression3.Member;
                                if (iPropertyReference.Parameters.Count == 0 && iPropertyReference2.Parameters.Count == 0)
                                {
                                    Reflector.CodeModel.IVariableReferenceExpression iVariableReferenceExpression5 = iMemberInitializerExpression3.Value as Reflector.CodeModel.IVariableReferenceExpression;
                                    if (iVariableReferenceExpression5 != null && iVariableReferenceExpression5.Variable.Resolve().Equals(queryExpression.From.Variable))
                                    {
                                        // t.Other and t.From, where t is the continuation
                                        // variable, are the two member reads to be replaced.
                                        Reflector.CodeModel.IPropertyReferenceExpression iPropertyReferenceExpression = new Reflector.CodeModel.Memory.PropertyReferenceExpression();
                                        iPropertyReferenceExpression.Target = Helper.CreateVariableReferenceExpression(queryExpression.Body.Continuation.Variable);
                                        iPropertyReferenceExpression.Property = iPropertyReference;
                                        iPropertyReferenceExpression.IlOffset = -2;
                                        Reflector.CodeModel.IPropertyReferenceExpression iPropertyReferenceExpression2 = new Reflector.CodeModel.Memory.PropertyReferenceExpression();
                                        iPropertyReferenceExpression2.Target = Helper.CreateVariableReferenceExpression(queryExpression.Body.Continuation.Variable);
                                        iPropertyReferenceExpression2.Property = iPropertyReference2;
                                        iPropertyReferenceExpression2.IlOffset = -2;
                                        Reflector.CodeModel.IVariableReferenceExpression iVariableReferenceExpression7 = iMemberInitializerExpression2.Value as Reflector.CodeModel.IVariableReferenceExpression;
                                        // When the other value is already a variable, no let is
                                        // needed: t.Other becomes that variable and t.From becomes
                                        // the from variable.
                                        if (iVariableReferenceExpression7 != null)
                                        {
                                            Reflector.CodeModel.IQueryContinuation iQueryContinuation = new UtilityVisitors.VariableReferenceTransformer(iPropertyReferenceExpression, iVariableReferenceExpression7).TransformQueryContinuation(queryExpression.Body.Continuation);
                                            iQueryContinuation = new UtilityVisitors.VariableReferenceTransformer(iPropertyReferenceExpression2, Helper.CreateVariableReferenceExpression(queryExpression.From.Variable)).TransformQueryContinuation(iQueryContinuation);
                                            queryExpression.Body.Continuation = iQueryContinuation;
                                        }
                                        else
                                        {
                                            // Otherwise a let variable is created, named and typed
                                            // after the other property, with the next identifier.
                                            // For example, from x in xs select new { x, y = x * 2
                                            // } into t where t.y > 3 select t.x becomes from x in
                                            // xs let y = x * 2 where y > 3 select x.
                                            Reflector.CodeModel.IVariableDeclaration iVariableDeclaration = new Reflector.CodeModel.Memory.VariableDeclaration();
                                            iVariableDeclaration.Name = iPropertyReference.Name;
                                            iVariableDeclaration.VariableType = iPropertyReference.PropertyType;
                                            Reflector.CodeModel.IVariableDeclaration iVariableDeclaration2 = iVariableDeclaration;
                                            int identifier = this.lastIdentifier;
                                            int num = identifier;
                                            this.lastIdentifier = identifier + 1;
                                            iVariableDeclaration2.Identifier = num;
                                            Reflector.CodeModel.ILetClause letClause = new Reflector.CodeModel.Memory.LetClause();
                                            letClause.Variable = iVariableDeclaration;
                                            // The let value is transformed by this optimizer so
                                            // that query patterns nested inside it are rewritten
                                            // too.
                                            letClause.Expression = this.TransformExpression(iMemberInitializerExpression2.Value);
                                            Reflector.CodeModel.IQueryContinuation iQueryContinuation2 = new UtilityVisitors.VariableReferenceTransformer(iPropertyReferenceExpression, Helper.CreateVariableReferenceExpression(iVariableDeclaration)).TransformQueryContinuation(queryExpression.Body.Continuation);
                                            iQueryContinuation2 = new UtilityVisitors.VariableReferenceTransformer(iPropertyReferenceExpression2, Helper.CreateVariableReferenceExpression(queryExpression.From.Variable)).TransformQueryContinuation(iQueryContinuation2);
                                            // The let clause is added before the continuation
                                            // clauses are appended below, so it precedes them in
                                            // the merged query.
                                            queryExpression.Body.Continuation = this.TransformQueryContinuation(iQueryContinuation2);
                                            queryExpression.Body.Clauses.Add(letClause);
                                        }
                                        // Both branches finish by transforming the continuation's
                                        // clauses and operation, splicing them into the outer
                                        // body, and dropping the continuation.
                                        queryExpression.Body.Clauses.AddRange(this.TransformQueryClauseCollection(queryExpression.Body.Continuation.Body.Clauses));
                                        queryExpression.Body.Operation = this.TransformQueryOperation(queryExpression.Body.Continuation.Body.Operation);
                                        queryExpression.Body.Continuation = null;
                                        expression = queryExpression;
                                    }
                                }
                            }
                        }
                    }
                }
                // Rewrite 4: a query with clauses and no continuation that selects a nested query
                // with no clauses of its own. The nested from clause is appended as another clause
                // and the nested operation replaces the select. For example, from a in A where
                // p(a) select (from b in B select f(a, b)) becomes from a in A where p(a) from b
                // in B select f(a, b).
                queryExpression = expression as Reflector.CodeModel.IQueryExpression;
                if (queryExpression != null && queryExpression.Body.Continuation == null && queryExpression.Body.Clauses.Count > 0)
                {
                    Reflector.CodeModel.ISelectOperation selectOperation3 = queryExpression.Body.Operation as Reflector.CodeModel.ISelectOperation;
                    if (selectOperation3 != null)
                    {
                        Reflector.CodeModel.IQueryExpression queryExpression3 = selectOperation3.Expression as Reflector.CodeModel.IQueryExpression;
                        if (queryExpression3 != null && queryExpression3.Body.Clauses.Count == 0)
                        {
                            queryExpression.Body.Clauses.Add(queryExpression3.From);
                            queryExpression.Body.Operation = queryExpression3.Body.Operation;
                        }
                    }
                }
                // Rewrite 5: a continuation that only selects, with no clauses and no further
                // continuation, following a select of a plain variable v. It is folded away by
                // replacing the continuation variable with v. For example, ... select v into t
                // select g(t) becomes ... select g(v).
                queryExpression = expression as Reflector.CodeModel.IQueryExpression;
                if (queryExpression != null && queryExpression.Body.Continuation != null && queryExpression.Body.Continuation.Body.Clauses.Count == 0 && queryExpression.Body.Continuation.Body.Continuation == null)
                {
                    Reflector.CodeModel.ISelectOperation selectOperation4 = queryExpression.Body.Operation as Reflector.CodeModel.ISelectOperation;
                    Reflector.CodeModel.ISelectOperation iSelectOperation = queryExpression.Body.Continuation.Body.Operation as Reflector.CodeModel.ISelectOperation;
                    if (selectOperation4 != null && iSelectOperation != null)
                    {
                        Reflector.CodeModel.IVariableReferenceExpression iVariableReferenceExpression6 = selectOperation4.Expression as Reflector.CodeModel.IVariableReferenceExpression;
                        if (iVariableReferenceExpression6 != null)
                        {
                            queryExpression.Body.Continuation = new UtilityVisitors.VariableReferenceTransformer(Helper.CreateVariableReferenceExpression(queryExpression.Body.Continuation.Variable), iVariableReferenceExpression6).TransformQueryContinuation(queryExpression.Body.Continuation);
                            queryExpression.Body.Operation = queryExpression.Body.Continuation.Body.Operation;
                            queryExpression.Body.Continuation = null;
                        }
                    }
                }
                // Returns the rewritten query, the inner query produced by rewrite 1, or whatever
                // the base transform returned when that is not a query.
                return expression;
            }

            /// <summary>
            /// Recognizes two shapes of LINQ method call and builds a query expression for them; it
            /// returns null so the next decoder can try.
            /// </summary>
            private Reflector.CodeModel.IQueryExpression DecodeSelectOperation(Reflector.CodeModel.IExpression expression)
            {
                Reflector.CodeModel.IMethodDeclaration iMethodDeclaration = (Reflector.CodeModel.IMethodDeclaration)MemberDeclaration;
                Reflector.CodeModel.IMethodInvokeExpression iMethodInvokeExpression = expression as Reflector.CodeModel.IMethodInvokeExpression;
                // First shape: either of two method names from the string table, accepted by
                // Helper.IsLinqMethodExpression with bounds 2 and 2. For example, source.M(x =>
                // f(x)) becomes from x in source select f(x).
                if (iMethodInvokeExpression != null && (Helper.IsLinqMethodExpression(iMethodInvokeExpression, (string)App.Resources.StringTable2.DecodeAt4706Len12(), 2, 2) || Helper.IsLinqMethodExpression(iMethodInvokeExpression, (string)App.Resources.StringTable2.DecodeAt125666Len20(), 2, 2)))
                {
                    Reflector.CodeModel.ILambdaExpression iLambdaExpression = DecodeLambdaExpression(iMethodInvokeExpression.Arguments[1]);
                    // The second argument must decode to a lambda with exactly one parameter,
                    // which becomes the range variable.
                    if (iLambdaExpression != null && iLambdaExpression.Parameters.Count == 1)
                    {
                        Reflector.CodeModel.IFromClause fromClause = new Reflector.CodeModel.Memory.FromClause();
                        fromClause.Expression = iMethodInvokeExpression.Arguments[0];
                        fromClause.Variable = iLambdaExpression.Parameters[0];
                        Reflector.CodeModel.ISelectOperation selectOperation = new Reflector.CodeModel.Memory.SelectOperation();
                        selectOperation.Expression = iLambdaExpression.Body;
                        Reflector.CodeModel.IQueryBody queryBody = new Reflector.CodeModel.Memory.QueryBody();
                        queryBody.Operation = selectOperation;
                        // The from clause and body pass through OptimizeFromExpression before the
                        // body is transformed and attached.
                        OptimizeFromExpression(fromClause, queryBody);
                        Reflector.CodeModel.IQueryExpression queryExpression = new Reflector.CodeModel.Memory.QueryExpression();
                        queryExpression.From = fromClause;
                        queryExpression.Body = TransformQueryBody(queryBody);
                        queryExpression.IlOffset = iMethodInvokeExpression.IlOffset;
                        return queryExpression;
                    }
                }
                // Second shape: the second name with bounds 3 and 3, taking a one-parameter
                // collection lambda and a two-parameter result lambda. For example, source.M(x =>
                // x.Items, (x, i) => g(x, i)) becomes from x in source from i in x.Items select
                // g(x, i).
                if (iMethodInvokeExpression != null && Helper.IsLinqMethodExpression(iMethodInvokeExpression, (string)App.Resources.StringTable2.DecodeAt125666Len20(), 3, 3))
                {
                    Reflector.CodeModel.IExpression sourceExpression = iMethodInvokeExpression.Arguments[0];
                    Reflector.CodeModel.ILambdaExpression iLambdaExpression = DecodeLambdaExpression(iMethodInvokeExpression.Arguments[1]);
                    Reflector.CodeModel.ILambdaExpression iLambdaExpression2 = DecodeLambdaExpression(iMethodInvokeExpression.Arguments[2]);
                    if (sourceExpression != null && iLambdaExpression != null && iLambdaExpression.Parameters.Count == 1 && iLambdaExpression2 != null && iLambdaExpression2.Parameters.Count == 2)
                    {
                        Reflector.CodeModel.IFromClause fromClause = new Reflector.CodeModel.Memory.FromClause();
                        fromClause.Variable = iLambdaExpression2.Parameters[0];
                        fromClause.Expression = sourceExpression;
                        Reflector.CodeModel.IFromClause fromClause2 = new Reflector.CodeModel.Memory.FromClause();
                        fromClause2.Variable = iLambdaExpression2.Parameters[1];
                        // The collection lambda's parameter is replaced with the first result
                        // parameter, so both from clauses refer to one range variable.
                        fromClause2.Expression = new UtilityVisitors.VariableReferenceTransformer(Helper.CreateVariableReferenceExpression(iLambdaExpression.Parameters[0]), Helper.CreateVariableReferenceExpression(fromClause.Variable)).TransformExpression(iLambdaExpression.Body);
                        Reflector.CodeModel.ISelectOperation selectOperation = new Reflector.CodeModel.Memory.SelectOperation();
                        selectOperation.Expression = iLambdaExpression2.Body;
                        Reflector.CodeModel.IQueryBody queryBody = new Reflector.CodeModel.Memory.QueryBody();
                        queryBody.Operation = selectOperation;
                        OptimizeFromExpression(fromClause, queryBody);
                        // The second from clause is added to the body only after
                        // OptimizeFromExpression has run on the first.
                        queryBody.Clauses.Add(fromClause2);
                        Reflector.CodeModel.IQueryExpression queryExpression = new Reflector.CodeModel.Memory.QueryExpression();
                        queryExpression.From = fromClause;
                        queryExpression.Body = queryBody;
                        queryExpression.IlOffset = iMethodInvokeExpression.IlOffset;
                        return queryExpression;
                    }
                }
                return null;
            }
        }
    }
}
