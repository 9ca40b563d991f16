/*
 * Holds three nested transformers of the optimizer. The first records the method being transformed
 * while the base traversal runs, then removes each collected variable declaration. The second
 * rebuilds query syntax from chains of GroupBy, Join/GroupJoin, Where, OrderBy and ThenBy calls.
 * Its Decode methods each return a new QueryExpression or null, and OptimizeFromExpression peels
 * further Where and ordering calls off a from clause's source, recursing so the innermost call's
 * clause is added first. The third turns anonymous-type constructor calls into object initializers
 * when every argument lines up with a property.
 */
using System;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;
using UtilityVisitors = Reflector.Disassembler.Utility;

namespace Reflector.Disassembler
{
	internal partial class Optimizer: Transformer
	{
		private partial class TryCatchFinallyStatementOptimizer: Transformer
		{
			/// <summary>
			/// Set only for the duration of TransformMethodDeclaration so code reached during the
			/// base traversal can see the current method; null outside that call.
			/// </summary>
			private IMethodDeclaration methodDeclaration;

			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				// Must be assigned before the base traversal, because the traversal is what runs
				// the code that reads it.
				methodDeclaration = value;
				
				value = base.TransformMethodDeclaration(value);
				
				// Declarations are removed only after the whole method has been traversed.
				foreach (IVariableDeclaration variableDeclaration in variableDeclarations)
				{
					RemoveVariableDeclaration(variableDeclaration);
				}
				
				// Cleared so a later traversal does not see a stale method.
				methodDeclaration = null;
				return value;
			}
		}

		private partial class QueryExpressionOptimizer: ContextTransformer
		{
			/// <summary>
			/// Seeds identifiers for variables created in DecodeWhereClause. The post-increment
			/// hands out -1 first, then 0, then 1, and so on.
			/// </summary>
			private int lastIdentifier = -1;

			/// <summary>
			/// Decodes a group by clause from a method invoke expression back to a QueryExpress.
			/// </summary>
			private IQueryExpression DecodeGroupOperation(IExpression expression)
			{
				IMethodDeclaration method = (IMethodDeclaration) MemberDeclaration;
				
				// Anything other than a method call cannot be a GroupBy, so it falls through to
				// return null.
				IMethodInvokeExpression invokeExpression = expression as IMethodInvokeExpression;
				if (invokeExpression != null)
				{
					#region x.GroupBy(y => z)
					// Single key selector form. The lambda's parameter becomes the range variable,
					// and the grouped item is that variable itself.
					if (Helper.IsLinqMethodExpression(invokeExpression, "GroupBy", 2, 2))
					{
						ILambdaExpression lambda = DecodeLambdaExpression(invokeExpression.Arguments[1]);
						if (lambda != null && lambda.Parameters.Count == 1)
						{
							IFromClause fromClause = new FromClause
							{
								Expression = invokeExpression.Arguments[0],
								Variable = lambda.Parameters[0],
							};
							
							IMethodReferenceExpression methodReference = invokeExpression.Method as IMethodReferenceExpression;
							// The group operation takes its DeclaringType from the called method's
							// declaring type. It stays null when the call target is not a method
							// reference.
							IType itemType = methodReference != null ? methodReference.Method.DeclaringType : null;
							
							IGroupOperation groupOperation = new GroupOperation
							{
								Item = Helper.CreateVariableReferenceExpression(fromClause.Variable),
								Key = lambda.Body,
								DeclaringType = itemType
							};
							
							IQueryBody queryBody = new QueryBody
							{
								Operation = groupOperation,
							};
							
							// Peels any Where or ordering calls off the source and adds their
							// clauses to this body before the group operation is emitted.
							OptimizeFromExpression(fromClause, queryBody);
							
							IQueryExpression queryExpression = new QueryExpression();
							queryExpression.From = fromClause;
							queryExpression.Body = queryBody;
							queryExpression.IlOffset = invokeExpression.IlOffset;
							
							return queryExpression;
						}
					}
					#endregion
					
					#region x.GroupBy(a => b, c => d)
					// Key plus element selector form. The key lambda's parameter becomes the range
					// variable.
					if (Helper.IsLinqMethodExpression(invokeExpression, "GroupBy", 3, 3))
					{
						IExpression collection = invokeExpression.Arguments[0];
						ILambdaExpression keyLambda = DecodeLambdaExpression(invokeExpression.Arguments[1]);
						// Despite its name, this is the element selector lambda. Its body becomes
						// the group item.
						ILambdaExpression itemListExpression = DecodeLambdaExpression(invokeExpression.Arguments[2]);
						
						if (collection != null
							&& keyLambda != null && keyLambda.Parameters.Count == 1
							&& itemListExpression != null && itemListExpression.Parameters.Count == 1)
						{
							IFromClause fromClause = new FromClause
							{
								Variable = keyLambda.Parameters[0],
								Expression = collection,
							};
							
							// The element selector body is rewritten so references to its own
							// parameter point at the range variable from the key lambda. For
							// example, g.GroupBy(a => a.K, b => b.V) yields the item a.V grouped
							// by a.K.
							IGroupOperation groupOperation = new GroupOperation
							{
								Key = keyLambda.Body,
								Item = new UtilityVisitors.VariableReferenceTransformer(Helper.CreateVariableReferenceExpression(itemListExpression.Parameters[0]), Helper.CreateVariableReferenceExpression(fromClause.Variable)).TransformExpression(itemListExpression.Body)
							};
							
							IQueryBody queryBody = new QueryBody
							{
								Operation = groupOperation,
							};
							
							IQueryExpression queryExpression = new QueryExpression();
							queryExpression.From = fromClause;
							queryExpression.Body = queryBody;
							queryExpression.IlOffset = invokeExpression.IlOffset;
							return queryExpression;
						}
					}
					#endregion
				}
				
				// Returned when the expression is not a call, or no GroupBy form matched with
				// one-parameter lambdas.
				return null;
			}

			/// <summary>
			/// Decodes a join clause from a method invoke expression back to a QueryExpress.
			/// </summary>
			private IQueryExpression DecodeJoinClause(IExpression expression)
			{
				IMethodDeclaration method = (IMethodDeclaration) MemberDeclaration;
				
				IMethodInvokeExpression invokeExpression = expression as IMethodInvokeExpression;
				// Join and GroupJoin share one shape: Arguments[0] is the outer source, [1] the
				// inner source, [2] and [3] the outer and inner key selectors, and [4] the result
				// selector.
				if (invokeExpression != null &&
					(Helper.IsLinqMethodExpression(invokeExpression, "Join", 4, 5) ||
					 Helper.IsLinqMethodExpression(invokeExpression, "GroupJoin", 4, 5)))
				{
					//(new int[] {1, 2, 3}).Join(new int[] {1, 2, 3}, value => value, value => value, (value1, value2) => {
					//    return value1;
					//});

					ILambdaExpression onLambdaExpression = invokeExpression.Arguments[2] as ILambdaExpression;
					// Unlike the other decoders, these arguments are matched directly as lambdas,
					// so a lambda wrapped in a cast does not match here.
					ILambdaExpression equalityLambdaExpression = invokeExpression.Arguments[3] as ILambdaExpression;
					ILambdaExpression executeLambdaExpression = invokeExpression.Arguments[4] as ILambdaExpression;
					// The key selectors must take one parameter each and the result selector must
					// take two; otherwise the call is left undecoded.
					if (onLambdaExpression != null && onLambdaExpression.Parameters.Count == 1 &&
							equalityLambdaExpression != null && equalityLambdaExpression.Parameters.Count == 1 &&
							executeLambdaExpression != null && executeLambdaExpression.Parameters.Count == 2)
					{
						IFromClause fromClause = new FromClause();
						fromClause.Expression = invokeExpression.Arguments[0];
						// The outer key selector's parameter serves as the range variable of the
						// from clause.
						fromClause.Variable = onLambdaExpression.Parameters[0];
						
						IJoinClause joinClause = new JoinClause();
						// The inner key selector's parameter becomes the join variable, and the
						// two key bodies form the on/equals pair.
						joinClause.Variable = equalityLambdaExpression.Parameters[0];
						joinClause.In = invokeExpression.Arguments[1];
						joinClause.On = onLambdaExpression.Body;
						joinClause.Equality = equalityLambdaExpression.Body; 

						// The key types are compared. When they differ and Helper.IsAssignable
						// accepts the pair, the equals side is cast to the on side's type so both
						// sides of the join print with one type.
						IType onType = Helper.GetExpressionType(joinClause.On,TypeDeclaration);
						IType equalityType = Helper.GetExpressionType(joinClause.Equality,TypeDeclaration);

						if (!onType.Equals(equalityType) && Helper.IsAssignable(onType,equalityType))
							joinClause.Equality = Helper.CreateCastExpression(onType,joinClause.Equality);

						// The result selector's first parameter is replaced with the outer range
						// variable. The next line replaces its second parameter with the join
						// variable, so the select expression refers only to query variables.
						executeLambdaExpression.Body = new UtilityVisitors.VariableReferenceTransformer(Helper.CreateVariableReferenceExpression(executeLambdaExpression.Parameters[0]), Helper.CreateVariableReferenceExpression(onLambdaExpression.Parameters[0])).TransformExpression(executeLambdaExpression.Body);
						executeLambdaExpression.Body = new UtilityVisitors.VariableReferenceTransformer(Helper.CreateVariableReferenceExpression(executeLambdaExpression.Parameters[1]), Helper.CreateVariableReferenceExpression(equalityLambdaExpression.Parameters[0])).TransformExpression(executeLambdaExpression.Body);
						
						ISelectOperation selectOperation = new SelectOperation();
						selectOperation.Expression = executeLambdaExpression.Body;
						
						IQueryBody queryBody = new QueryBody();
						queryBody.Operation = selectOperation;
						// The join is the only clause. The rewritten result selector body becomes
						// the select.
						queryBody.Clauses.Add(joinClause);

						IQueryExpression queryExpression = new QueryExpression();
						queryExpression.From = fromClause;
						queryExpression.Body = queryBody;
						queryExpression.IlOffset = invokeExpression.IlOffset;
						return queryExpression;
					}
				}

				return null;
			}

			/// <summary>
			/// Decodes a where clause from a method invoke expression back to a QueryExpress.
			/// </summary>
			private IQueryExpression DecodeWhereClause(IExpression expression)
			{
				IMethodDeclaration method = (IMethodDeclaration) MemberDeclaration;
				
				IMethodInvokeExpression invokeExpression = expression as IMethodInvokeExpression;
				// Two argument shapes are tried in turn: an anonymous method whose body is a
				// single return statement, then a lambda, possibly wrapped in casts.
				if (invokeExpression != null && Helper.IsLinqMethodExpression(invokeExpression, "Where", 1, 2))
				{
					#region function
					#region (new Int32[] { 1, 2, 3 }).Where<Int32>(function (Int32 item) {
					//    return (item > 1);
					//});
					IAnonymousMethodExpression anonymousMethodExpression = invokeExpression.Arguments[1] as IAnonymousMethodExpression;
					// Only a one-parameter anonymous method with exactly one statement is
					// accepted, and that statement must be a return with a value.
					if (anonymousMethodExpression != null && anonymousMethodExpression.Parameters.Count == 1 && anonymousMethodExpression.Body.Statements.Count == 1)
					{
						IMethodReturnStatement statement = anonymousMethodExpression.Body.Statements[0] as IMethodReturnStatement;
						if (statement != null && statement.Expression != null)
						{
							IParameterDeclaration decl = anonymousMethodExpression.Parameters[0];
							// The anonymous method's parameter is an argument, not a variable, so
							// a new variable is made from its type and name to act as the range
							// variable.
							IVariableDeclaration variableDeclaration = new VariableDeclaration
																	   {
																		   VariableType = decl.ParameterType, Name = decl.Name, Identifier = lastIdentifier++,
																	   };
							
							// Argument references to the parameter inside the return statement are
							// redirected to the new variable before its expression is used as the
							// where condition.
							new UtilityVisitors.VariableReferenceTransformer(Helper.CreateArgumentReferenceExpression(decl), Helper.CreateVariableReferenceExpression(variableDeclaration)).TransformStatement(statement);
							//new[] {1,2,3}
							IFromClause fromClause = new FromClause
													 {
													 	Expression = invokeExpression.Arguments[0], Variable = variableDeclaration,
													 };
							IWhereClause whereClause = new WhereClause {Expression = statement.Expression};
							
							// The select just yields the range variable, giving the identity
							// projection from x in s where c select x.
							ISelectOperation selectOperation = new SelectOperation {Expression = Helper.CreateVariableReferenceExpression(fromClause.Variable)};
							
							IQueryBody queryBody = new QueryBody
												   {
													   Operation = selectOperation
												   };
							IQueryExpression queryExpression = new QueryExpression();
							queryExpression.Body = queryBody;
							queryExpression.From = fromClause;
							queryExpression.IlOffset = invokeExpression.IlOffset;
							
							// Runs before the where clause is added, so clauses from calls deeper
							// in the source chain come first, matching their execution order.
							OptimizeFromExpression(fromClause, queryBody);
							queryBody.Clauses.Add(whereClause);

							return queryExpression;
						}
					}
					#endregion
					#endregion

					#region lambda
					#region (new Int32[] { 1, 2, 3 }).Where<Int32>(item => item > 1);
					// Fallback for the lambda shape. The lambda's own parameter becomes the range
					// variable, so its body needs no rewriting.
					ILambdaExpression lambdaExpression = DecodeLambdaExpression(invokeExpression.Arguments[1]);
					if (lambdaExpression != null && lambdaExpression.Parameters.Count == 1)
					{
						IFromClause fromClause = new FromClause();
						fromClause.Expression = invokeExpression.Arguments[0];
						fromClause.Variable = lambdaExpression.Parameters[0];

						ISelectOperation selectOperation = new SelectOperation();
						selectOperation.Expression = Helper.CreateVariableReferenceExpression(fromClause.Variable);
						
						IWhereClause whereClause = new WhereClause {Expression = lambdaExpression.Body};

						IQueryBody queryBody = new QueryBody();
						queryBody.Operation = selectOperation;
						// Same ordering rule as above: inner source clauses first, then this
						// where.
						OptimizeFromExpression(fromClause, queryBody);
						queryBody.Clauses.Add(whereClause);

						IQueryExpression queryExpression = new QueryExpression();
						queryExpression.From = fromClause;
						queryExpression.Body = queryBody;
						queryExpression.IlOffset = invokeExpression.IlOffset;
						return queryExpression;
					}
					#endregion
					#endregion
				}

				// Reached when neither shape matched or the expression is not a Where call.
				return null;
			}
			/// <summary>
			/// Decodes a orderby clause from a method invoke expression back to a QueryExpress.
			/// </summary>
			private IQueryExpression DecodeOrderClause(IExpression expression)
			{
				IMethodInvokeExpression invokeExpression = expression as IMethodInvokeExpression;
				
				if (invokeExpression != null)
				{
					// The flag is captured by the lambda passed to GenerateQueryClause and picks
					// the direction of the single order item.
					bool orderByAscending = Helper.IsLinqMethodExpression(invokeExpression, "OrderBy", 2, 2);
					
					bool orderByDescending = Helper.IsLinqMethodExpression(invokeExpression, "OrderByDescending", 2, 2);
					if (orderByAscending || orderByDescending)
					{
						IQueryExpression orderByQueryExpression = GenerateQueryClause(invokeExpression,
							(IExpression x) => (new OrderClause
							{
								ExpressionAndDirections = { new ExpressionAndDirection{Expression = x, Direction = orderByAscending ? OrderDirection.Ascending : OrderDirection.Descending}}
							}));
						if (orderByQueryExpression != null)
							return orderByQueryExpression;
					}
					
					bool thenByAscending = Helper.IsLinqMethodExpression(invokeExpression, "ThenBy", 2, 2);
					bool thenByDescending = Helper.IsLinqMethodExpression(invokeExpression, "ThenByDescending", 2, 2);
					if (thenByAscending || thenByDescending)
					{
						// ThenBy must sit on an OrderBy or ThenBy chain, so the receiver is
						// decoded recursively first. For xs.OrderBy(a => a.X).ThenBy(b => b.Y),
						// the recursion yields from a in xs orderby a.X.
						IQueryExpression thenByQueryExpression = DecodeOrderClause(invokeExpression.Arguments[0]);
						
						// If the receiver is not a decodable ordering, the whole ThenBy is
						// abandoned.
						if (thenByQueryExpression == null)
							return null;
						
						ILambdaExpression lambdaExpression = DecodeLambdaExpression(invokeExpression.Arguments[1]);
						
						if (lambdaExpression != null && lambdaExpression.Parameters.Count == 1)
						{
							IVariableReferenceExpression variableReference = Helper.CreateVariableReferenceExpression(thenByQueryExpression.From.Variable);
							IVariableDeclaration variableDeclaration = lambdaExpression.Parameters[0];
							IVariableReferenceExpression oldReference = Helper.CreateVariableReferenceExpression(variableDeclaration);
							// The ThenBy key's parameter is rewritten to the range variable of the
							// decoded query, turning b.Y into a.Y in the example above.
							IExpression body = new UtilityVisitors.VariableReferenceTransformer(oldReference, variableReference).TransformExpression(lambdaExpression.Body);
							
							IOrderClause orderClause = null;
							
							// The new key is appended to the last clause when that clause is an
							// order clause, so the chain becomes one orderby a.X, a.Y clause.
							IQueryClauseCollection clauses = thenByQueryExpression.Body.Clauses;
							if (clauses.Count > 0)
								orderClause = clauses[clauses.Count - 1] as IOrderClause;
							
							if (orderClause == null)
								new InvalidOperationException(".NET Reflector assertion faded");
							
							orderClause.ExpressionAndDirections.Add(new ExpressionAndDirection{Expression = body, Direction = (thenByAscending ? OrderDirection.Ascending : OrderDirection.Descending)});

							// Returns the receiver's query object, now extended, rather than a new
							// one.
							return thenByQueryExpression;
						}
					}
				}

				return null;
			}

			/// <summary>
			/// Helper method dedicated to generating queries when an order by or order by descending clause is detected. To avoid duplication among the two. 
			/// </summary>
			private IQueryExpression GenerateQueryClause(IMethodInvokeExpression methodInvokeExpression, Func<IExpression, IQueryClause> objectGenerator)
			{
				// Stays null unless the key selector decodes to a one-parameter lambda.
				IQueryExpression queryAnonymousExpression = null;

				// Arguments[1] is the key selector. Casts around it are stripped by
				// DecodeLambdaExpression.
				ILambdaExpression lambdaExpression = DecodeLambdaExpression(methodInvokeExpression.Arguments[1]);
				if (lambdaExpression != null && lambdaExpression.Parameters.Count == 1)
				{
					IFromClause fromClause = new FromClause();
					fromClause.Expression = methodInvokeExpression.Arguments[0];
					fromClause.Variable = lambdaExpression.Parameters[0];

					ISelectOperation selectOperation = new SelectOperation();
					selectOperation.Expression = Helper.CreateVariableReferenceExpression(fromClause.Variable);

					IQueryBody queryBody = new QueryBody();
					queryBody.Operation = selectOperation;

					// The Order Clause Header
					IQueryClause clause = objectGenerator(lambdaExpression.Body);
					
					// Inner Where or ordering calls on the source are peeled first, so their
					// clauses precede this one.
					OptimizeFromExpression(fromClause, queryBody);
					
					// The ExpresssionAndDirections in the Clauses
					queryBody.Clauses.Add(clause);
					#region QueryAnonymousExpression01

					IQueryExpression queryExpression = new QueryExpression();
					queryExpression.From = fromClause;
					queryExpression.Body = queryBody;
					queryExpression.IlOffset = methodInvokeExpression.IlOffset;
					queryAnonymousExpression = queryExpression;

					#endregion
				}
				return queryAnonymousExpression;
			}

			/// <summary>
			/// Creates a query clause out of the fromClause Expression.
			/// </summary>
			/// <param name="fromClause"></param>
			/// <param name="queryBody"></param>
			private void OptimizeFromExpression(IFromClause fromClause, IQueryBody queryBody)
			{
				// The order matters: Where is checked first, then ordering. Each helper recurses
				// back here after peeling one call, so a whole chain of such calls is unwound down
				// to its innermost source.
				OptimizeWhereClause(fromClause, queryBody);
				OptimizeOrderClause(fromClause, queryBody);
			}


			/// <summary>
			/// This is the default check called from the OptimizeFromExpression. It checks the MethodReferenceExpressions from the FromClause's Expression
			/// and if it detects a method, that matches the where clause, it will retype the information inside of the Query Expression properly.
			/// </summary>
			private void OptimizeWhereClause(IFromClause fromClause, IQueryBody queryBody)
			{
				// Works on the from clause in place, changing its Expression as calls are peeled.
				IMethodInvokeExpression methodInvokeExpression = (fromClause.Expression as IMethodInvokeExpression);
				
				if (methodInvokeExpression != null && Helper.IsLinqMethodExpression(methodInvokeExpression, "Where",1,2))
				{
					ILambdaExpression lambdaWhereExpression = DecodeLambdaExpression(methodInvokeExpression.Arguments[1]);
					
					// Only a one-parameter key lambda can be rebound to the single range variable.
					if (lambdaWhereExpression != null && lambdaWhereExpression.Parameters.Count == 1)
					{
						IVariableReferenceExpression variableReference = Helper.CreateVariableReferenceExpression(fromClause.Variable);
						IVariableDeclaration variableDeclaration = lambdaWhereExpression.Parameters[0];
						IVariableReferenceExpression oldReference = Helper.CreateVariableReferenceExpression(variableDeclaration);
						
						// The lambda's parameter is replaced with the existing range variable,
						// since the from clause keeps its own variable while its source changes.
						var body = new UtilityVisitors.VariableReferenceTransformer(oldReference, variableReference).TransformExpression(lambdaWhereExpression.Body);
						
						IWhereClause whereClause = new WhereClause {Expression = body};
						// The source becomes the Where call's receiver, and the recursion then
						// examines that receiver. For s.OrderBy(k).Where(p), this yields the
						// orderby clause first and the where clause after it.
						fromClause.Expression = methodInvokeExpression.Arguments[0];

						OptimizeFromExpression(fromClause, queryBody);

						// Added after the recursion returns, so this clause follows every clause
						// from deeper calls.
						queryBody.Clauses.Add(whereClause);
					}
				}
			}

			/// <summary>
			/// This is the default check called from the OptimizeFromExpression. It checks the MethodReferenceExpressions from the FromClause's Expression
			/// and if it detects a method, that matches any of the 4 ORDER Clauses, it will retype the information inside of the Query Expression properly.
			/// It is also coded to add all the ThenBy together onto a single ORDER Clause.
			/// </summary>
			private void OptimizeOrderClause(IFromClause fromClause, IQueryBody queryBody)
			{
				// (new [] {1,2,3,}).OrderBy(item => item).ThenByDescending(item => item).OrderBy(item => item);

				IMethodInvokeExpression invokeExpression = fromClause.Expression as IMethodInvokeExpression;
				if (invokeExpression != null)
				{
					// Delegates are created lazily on first use via the ?? assignment below. Each
					// captures queryBody and the direction flag of this call.
					Action<IExpression, IQueryClauseCollection> orderByGenerator = null;
					Action<IExpression, IQueryClauseCollection> thenByGenerator = null;

					// OrderByClause detection
					bool orderBy = Helper.IsLinqMethodExpression(invokeExpression, "OrderBy", 2, 2);
					if (orderBy || Helper.IsLinqMethodExpression(invokeExpression, "OrderByDescending", 2, 2))
					{
						// GenerateClause peels this call, recurses into its receiver, then invokes
						// the generator with the rebound key.
						GenerateClause(fromClause, invokeExpression, queryBody,
							orderByGenerator ?? (orderByGenerator = delegate(IExpression x, IQueryClauseCollection clauses)
							{
								IOrderClause newOrderClause = new OrderClause();
								
								newOrderClause.ExpressionAndDirections.Add(new ExpressionAndDirection
								{
								 	Expression = x,
								 	Direction = (orderBy ? OrderDirection.Ascending : OrderDirection.Descending)
								});

								// Adds to queryBody.Clauses, the same collection GenerateClause
								// passes in as clauses. A new order clause is started for every
								// OrderBy.
								queryBody.Clauses.Add(newOrderClause);
							}));
					}

					// ThenBy detection
					bool thenBy = Helper.IsLinqMethodExpression(invokeExpression, "ThenBy", 2, 2);
					// ThenBy extends an existing order clause instead of starting a new one.
					if (thenBy || Helper.IsLinqMethodExpression(invokeExpression, "ThenByDescending", 2, 2))
					{
						GenerateClause(fromClause, invokeExpression, queryBody,
						               thenByGenerator ?? (thenByGenerator =
						                                   delegate(IExpression x, IQueryClauseCollection clauses)
						                                   {
						                                   	// The clause to extend must already be the last one.
						                                   	// That holds when the ThenBy's receiver was an
						                                   	// OrderBy or ThenBy, because the recursion in
						                                   	// GenerateClause added it before this delegate runs.
						                                   	IOrderClause clause = null;
						                                   	
						                                   	if (clauses.Count > 0)
						                                   		clause = clauses[clauses.Count - 1] as IOrderClause;
						                                   	
						                                   	// A ThenBy with no preceding order clause cannot be
						                                   	// expressed in the query, so an
						                                   	// InvalidOperationException is thrown.
						                                   	if (clause == null)
						                                   		throw new InvalidOperationException(".NET Reflector assertion faded");

						                                   	clause.ExpressionAndDirections.Add(new ExpressionAndDirection
						                                   	{
						                                   	 	Expression = x,
						                                   	 	Direction = (thenBy ? OrderDirection.Ascending : OrderDirection.Descending)
						                                   	});
						                                   }));
					}
				}
			}

			/// <summary>
			/// Shared by OrderBy and ThenBy. The key lambda is decoded from Arguments[1]; if it
			/// does not take exactly one parameter, nothing is changed and the call stays in the
			/// from source.
			/// </summary>
			private void GenerateClause(IFromClause fromClause, IMethodInvokeExpression methodInvokeExpression, IQueryBody queryBody, Action<IExpression, IQueryClauseCollection> generator)
			{
				ILambdaExpression lambdaOrderByExpression = DecodeLambdaExpression(methodInvokeExpression.Arguments[1]);
				if (lambdaOrderByExpression != null && lambdaOrderByExpression.Parameters.Count == 1)
				{
					// inner most new and on top
					IVariableDeclaration variableDeclaration = lambdaOrderByExpression.Parameters[0];
					IVariableReferenceExpression oldReference = Helper.CreateVariableReferenceExpression(variableDeclaration);
					IVariableReferenceExpression variableReference = Helper.CreateVariableReferenceExpression(fromClause.Variable);
					// The receiver of the ordering call becomes the from source, and it is
					// optimized recursively before this clause is generated, so deeper clauses are
					// added first.
					fromClause.Expression = methodInvokeExpression.Arguments[0];
					OptimizeFromExpression(fromClause, queryBody);

					IExpression body = lambdaOrderByExpression.Body;
					// The key selector's parameter is rewritten to the from clause's variable, so
					// every clause refers to one range variable.
					body = new UtilityVisitors.VariableReferenceTransformer(oldReference, variableReference).TransformExpression(body);
					generator(body, queryBody.Clauses);
				}
			}

			/// <summary>
			/// This method is designed to create a similar LambdaExpression as the first Enum, but from a different type of Expression. Normally the Object is cast to ICastExpression, however, 
			/// the LambdaExpression is a large aspect of the jigsaw when it comes to decoding the LinqOverSql decompilation.
			/// </summary>
			/// <returns>Either Null or the LambdaExpression.</returns>
			private ILambdaExpression DecodeLambdaExpression(IExpression expression)
			{
				// Casts may wrap a lambda any number of times and are stripped recursively. For
				// example, a lambda inside two casts decodes to that lambda; anything that is not
				// a lambda at the bottom yields null.
				ICastExpression castExpression = expression as ICastExpression;
				if (castExpression != null)
					return DecodeLambdaExpression(castExpression.Expression);

				return expression as ILambdaExpression;
			}
		}


		/// <summary>
		/// Turns new T(a, b) on an anonymous type into new T { P = a, Q = b }. The argument at
		/// index i is matched against the property at index i, and any mismatch leaves the
		/// expression untouched.
		/// </summary>
		private class ObjectInitializerOptimizer : ContextTransformer
		{
			public override IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
			{
				// Only anonymous types without an existing initializer qualify, with a resolved
				// constructor and at least one argument, where the argument count equals the
				// parameter count.
				if (Helper.IsAnonymousType(value.Type) && 
					value.Initializer == null && 
					value.Constructor != null && 
					value.Arguments.Count > 0 && 
					value.Constructor.Parameters.Count == value.Arguments.Count)
				{
					ITypeReference typeReference = value.Type as ITypeReference;
					
					// The type reference must be a constructed generic type with one generic
					// argument per constructor argument.
					if (typeReference != null && typeReference.GenericArguments.Count == value.Arguments.Count && typeReference.GenericType != null)
					{
						// Both the constructed type and its generic definition must resolve. The
						// definition supplies the generic parameter names, and the constructed
						// type supplies the properties.
						ITypeDeclaration typeDeclaration = typeReference.Resolve();
						
						if (typeDeclaration != null)
						{
							ITypeDeclaration genericTypeDeclaration = typeDeclaration.GenericType.Resolve();
							
							if (genericTypeDeclaration != null)
							{
								IBlockExpression blockExpression = new BlockExpression();
								// The block and every member initializer put into it are given the
								// same IlOffset of -2.
								blockExpression.IlOffset = -2;
								
								for (int i = 0; i < value.Constructor.Parameters.Count; i++)
								{
									// Each constructor parameter must have exactly the type given
									// by the matching generic argument, and the definition's
									// argument at that index must be a generic parameter.
									if (typeReference.GenericArguments[i].Equals(value.Constructor.Parameters[i].ParameterType) && 
										genericTypeDeclaration.GenericArguments[i] is IGenericParameter)
									{
										string genericTypeName = ((IGenericParameter)genericTypeDeclaration.GenericArguments[i]).Name;

										// Only generic parameter names of the form
										// <Name>__TypeToken are accepted. Any other name cancels
										// the rewrite for the whole expression.
										if (!genericTypeName.StartsWith("<") || !genericTypeName.EndsWith(">__TypeToken"))
										{
											blockExpression = null;
											break;
										}
										// Removes the leading < and the 12-character >__TypeToken
										// suffix, 13 characters in all. For example,
										// <Age>__TypeToken has length 16, so Substring(1, 3) gives
										// Age.
										string propertyName = genericTypeName.Substring(1, genericTypeName.Length - 13);
										IPropertyDeclaration genericTypeProperty = typeDeclaration.Properties[i];
										
										// The name taken from the generic parameter must match the
										// property at the same index, which ties argument order to
										// property order.
										if (propertyName != genericTypeProperty.Name)
										{
											blockExpression = null;
											break;
										}
										
										IMemberInitializerExpression memberInitializerExpression = new MemberInitializerExpression();
										memberInitializerExpression.Member = genericTypeProperty;
										// The constructor argument at this index becomes the value
										// assigned to the property.
										memberInitializerExpression.Value = value.Arguments[i];
										memberInitializerExpression.IlOffset = -2;
										blockExpression.Expressions.Add(memberInitializerExpression);
									}
									else
									{
										blockExpression = null;
										break;
									}
								}
								
								// The block survives only if every parameter matched. The
								// arguments are then cleared so they are not emitted both as
								// constructor arguments and as initializers.
								if (blockExpression != null)
								{
									value.Arguments.Clear();
									value.Initializer = blockExpression;
								}
							}
						}
					}
				}

				// The base transform runs whether or not the rewrite happened, so nested
				// expressions, including the moved argument values, are still visited.
				return base.TransformObjectCreateExpression(value);
			}
		}
	}
}
