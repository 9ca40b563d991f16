using System;
using System.Collections;
using System.Security.Permissions;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	internal partial class Optimizer : Transformer
	{
		partial class VariableNameOptimizer :  ContextTransformer
		{
			/// <summary>
			/// Maps each variable declaration to one suggested name; every write first checks
			/// Contains, so the first suggestion found for a variable is kept.
			/// </summary>
			class ArgumentListVisitor : Visitor
			{
				/// <summary>
				/// Returns the recorded name, or null when nothing suggested one.
				/// </summary>
				public string this[IVariableDeclaration variable]
				{
					get 
					{
						if (this.table.Contains(variable))
							return (string) this.table[variable];
						return null;
					}
				}

				/// <summary>
				/// Only calls made through a method reference give names; other call targets are
				/// just traversed.
				/// </summary>
				public override void VisitMethodInvokeExpression(IMethodInvokeExpression value)
				{
					if (value.Method is IMethodReferenceExpression)
					{
						IMethodReference methodReference = ((IMethodReferenceExpression) value.Method).Method;
                        
						if (!SkipMethod(methodReference))
    						ProcessArgumentList(methodReference, value.Arguments);
					}
					
					// The base call descends into target and arguments, so nested calls also
					// contribute names.
					base.VisitMethodInvokeExpression(value);
				}

				public override void VisitObjectCreateExpression(IObjectCreateExpression value)
				{
					IMethodReference constructor = value.Constructor;
                    
                    // A missing constructor reference gives no names, but the arguments are still
                    // visited below.
                    if (constructor != null)
					{
						if (!SkipMethod(constructor))
							ProcessArgumentList(constructor, value.Arguments);
					}

					base.VisitObjectCreateExpression(value);
				}

				/// <summary>
				/// A variable that is the sole index of an array access, as in a[i], is named
				/// "index" unless it already has a name; multi-index accesses are ignored.
				/// </summary>
				public override void VisitArrayIndexerExpression(IArrayIndexerExpression value)
				{
					if (value.Indices.Count == 1 && value.Indices[0] is IVariableReferenceExpression)
					{
						IVariableDeclaration variable = ((IVariableReferenceExpression) value.Indices[0]).Variable.Resolve();

						if (!this.table.Contains(variable))
							this.table[variable] = "index";
					}
					base.VisitArrayIndexerExpression(value);
				}

				/// <summary>
				/// Names each variable argument after the callee parameter at the same position,
				/// with the first letter lowercased: Foo(x) with parameter "Value" records "value"
				/// for x.
				/// </summary>
				private void ProcessArgumentList(IMethodReference methodReference, IExpressionCollection arguments)
				{
					IMethodDeclaration memberDeclaration = null;

					for (int i = 0; i < arguments.Count; i++)
					{
						IExpression expression = arguments[i];

						// out, ref and address-of wrappers are peeled in that order, each at most
						// once, so Foo(out x) still names x.
						IAddressOutExpression outAddress = expression as IAddressOutExpression;
						if (outAddress != null)
							expression = outAddress.Expression;

						IAddressReferenceExpression refAddress = expression as IAddressReferenceExpression;
						if (refAddress != null)
							expression = refAddress.Expression;

						IAddressOfExpression addressOf = expression as IAddressOfExpression;
						if (addressOf != null)
							expression = addressOf.Expression;

						if (expression is IVariableReferenceExpression)
						{
							IVariableDeclaration variableDeclaration = ((IVariableReferenceExpression) expression).Variable.Resolve();
							
							// Variables with the Symbol flag set get no name here.
							if (variableDeclaration != null && !variableDeclaration.Symbol)
							{
								// The callee is resolved lazily, only once a variable argument
								// appears; if it resolves to null it is tried again on the next
								// variable argument.
								if (memberDeclaration == null)
    								memberDeclaration = methodReference.Resolve();
                                
								// Arguments past the end of the parameter list get no name.
								if (memberDeclaration != null && i < memberDeclaration.Parameters.Count)
								{
									IParameterDeclaration parameter = memberDeclaration.Parameters[i];
									// The non-empty check keeps key[0] below in range; variables
									// already in the table keep their first name.
									if (parameter != null && parameter.Name != null && parameter.Name.Length > 0 && !this.table.Contains(variableDeclaration))
									{
										string key = parameter.Name;
										key = Char.ToLower(key[0]) + key.Substring(1);
										this.table[variableDeclaration] = key;
									}
								}
							}
						}
					}
				}

				/// <summary>
				/// Calls named CurrentThread on System.Threading.Thread supply no parameter names.
				/// </summary>
				private bool SkipMethod(IMethodReference value)
				{
					if (Helper.IsType(value.DeclaringType, "System.Threading", "Thread") && value.Name == "CurrentThread")
						return true;
					return false;
				}

				/// <summary>
				/// Keyed by variable declaration; values are name strings.
				/// </summary>
				IDictionary table = new Hashtable();
			}

			/// <summary>
			/// Records every declaration the base visitor reaches, at any depth.
			/// </summary>
			class VariableTreeVisitor : Visitor
			{
				/// <summary>
				/// Each read builds a new array in visit order.
				/// </summary>
				public IVariableDeclaration[] VariableDeclarationList
				{
					get 
					{
						IVariableDeclaration[] list = new IVariableDeclaration[this.list.Count];
						this.list.CopyTo(list, 0);
						return list;
					}
				}
				public override void VisitVariableDeclaration(IVariableDeclaration value)
				{
					this.list.Add(value);
				}

				ArrayList list = new ArrayList();
			}

			/// <summary>
			/// Collects only declarations at the current level: the statement overrides visit
			/// headers (initializers, conditions, loop variables, resources) but never bodies, so
			/// variables declared in nested blocks are left out.
			/// </summary>
			class VariableListVisitor : Visitor
			{
				public IVariableDeclaration[] VariableDeclarationList
				{
					get 
					{
						IVariableDeclaration[] list = new IVariableDeclaration[this.list.Count];
						this.list.CopyTo(list, 0);
						return list;
					}
				}
				public override void VisitVariableDeclaration(IVariableDeclaration value)
				{
					this.list.Add(value);
				}
				/// <summary>
				/// The initializer is visited, so for (int i = 0; ...) puts i in this level's list
				/// while the loop body is skipped.
				/// </summary>
				public override void VisitForStatement(IForStatement value)
				{
					VisitStatement(value.Initializer);
					VisitExpression(value.Condition);
					VisitStatement(value.Increment);
				}
				public override void VisitForEachStatement(IForEachStatement value)
				{
					VisitVariableDeclaration(value.Variable);
					VisitExpression(value.Expression);
				}
				/// <summary>
				/// Then and Else blocks are skipped; only the condition is scanned.
				/// </summary>
				public override void VisitConditionStatement(IConditionStatement value)
				{
					VisitExpression(value.Condition);
				}
				public override void VisitWhileStatement(IWhileStatement value)
				{
					VisitExpression(value.Condition);
				}
				public override void VisitDoStatement(IDoStatement value)
				{
					VisitExpression(value.Condition);
				}
				public override void VisitUsingStatement(IUsingStatement value)
				{
					VisitExpression(value.Expression);
				}
				
				public override void VisitFixedStatement(IFixedStatement value)
				{
					VisitVariableDeclaration(value.Variable);
					VisitExpression(value.Expression);
				}
                
				ArrayList list = new ArrayList();
			}

			/// <summary>
			/// A stack of name scopes; a candidate name is valid only when it passes the character
			/// test and no scope rejects it.
			/// </summary>
			class NameTable
			{
				/// <summary>
				/// Holds declared variables and plain reserved names such as parameter names.
				/// </summary>
				class NameScope
				{
					public NameScope(IVariableDeclaration[] value)
					{
						variables.AddRange(value);
					}

					public NameScope(string[] value)
					{
						names.AddRange(value);
					}

					public void Add(IVariableDeclaration value)
					{
						variables.Add(value);
					}

					/// <summary>
					/// Merges another scope's variables and names into this one; PopScope relies on
					/// it.
					/// </summary>
					public void Add(NameScope scope)
					{
						variables.AddRange(scope.variables);
						names.AddRange(scope.names);
					}

					public bool Contains(IVariableDeclaration value)
					{
						return variables.Contains(value);
					}

					/// <summary>
					/// Rejects a value found among the plain names or equal to the current Name of
					/// any held variable; names are read at call time, so renaming a variable
					/// changes later answers.
					/// </summary>
					public bool IsValid(string value)
					{
						if (!names.Contains(value))
						{
							for (int i = 0; i < variables.Count; i++)
							{
								IVariableDeclaration variable = (IVariableDeclaration) variables[i];
								if (variable.Name == value)
									return false;
							}

							return true;
						}

						return false;
					}

					ArrayList variables = new ArrayList();
					ArrayList names = new ArrayList();
				}
				/// <summary>
				/// Index 0 is the innermost scope; pushes insert at the front.
				/// </summary>
				ArrayList scopes = new ArrayList();

				public void PushScope(IVariableDeclaration[] value)
				{
					this.scopes.Insert(0, new NameScope(value));
				}

				public void PushScope(string[] value)
				{
					this.scopes.Insert(0, new NameScope(value));
				}

				/// <summary>
				/// Removes the innermost scope and merges its contents into the next one, so a name
				/// used in a closed inner block stays taken for the rest of the outer block. On an
				/// empty stack the scopes[0] read throws.
				/// </summary>
				public void PopScope()
				{
					NameScope first = (NameScope) scopes[0];
					scopes.RemoveAt(0);

					if (scopes.Count > 0)
					{
						NameScope nextScope = (NameScope) scopes[0];
						nextScope.Add(first);
					}
				}

				/// <summary>
				/// Accepts only characters between 'A' and 'z' in code order, excluding '_'; a
				/// digit rejects the name, so "item2" is invalid. An empty string passes this test.
				/// </summary>
				public bool IsValid(string value)
				{
					for (int i = 0; i < value.Length; i++)
						if ((value[i] < 'A' || value[i] > 'z') || value[i] == '_')
							return false;

					for (int i = 0; i < scopes.Count; i++)
					{
						NameScope scope = (NameScope) scopes[i];
						if (!scope.IsValid(value))
							return false;
					}

					return true;
				}
			}

			/// <summary>
			/// Fills the shared keywords array with C# keywords and built-in type names.
			/// </summary>
			static VariableNameOptimizer()
			{
				keywords = new string[] 
					{
						"this", "true", "false", "void", "base", "null", "new", "default", "delegate", "typeof", "sizeof", "true", "false", 

						"byte", "short", "int", "long", "float", "double", "object", "string" 
					};
			}

			/// <summary>
			/// Casts and try-casts are looked through recursively. Property and field names lose a
			/// leading "__" and get a lowercase first letter; calls with at most two arguments
			/// whose name starts with Get, Is, Has or Can yield the rest with a lowercase first
			/// letter. Examples: a field "__Count" gives "count", GetValue() gives "value",
			/// IsEmpty() gives "empty". Anything else returns null.
			/// </summary>
			string GetMemberReferenceName(IExpression value)
			{
				if (value is ICastExpression)
    				return GetMemberReferenceName(((ICastExpression) value).Expression);

				if (value is ITryCastExpression)
    				return GetMemberReferenceName(((ITryCastExpression) value).Expression);

				// A skipped property, or a name that is empty after stripping, falls through the
				// later checks and ends at null.
				if (value is IPropertyReferenceExpression)
				{
					IPropertyReference property = ((IPropertyReferenceExpression) value).Property;
					if (!SkipProperty(property))
					{
						string name = property.Name;
                        
						if (name != null)
						{
							// Only a double underscore is removed; a single leading underscore
							// stays.
							if (name.StartsWith("__"))
								name = name.Substring(2);

							if (name.Length > 0)
							{
								name = Char.ToLower(name[0]) + name.Substring(1);
								return name;
							}
						}
					}
				}

				if (value is IFieldReferenceExpression)
				{
					IFieldReference field = ((IFieldReferenceExpression) value).Field;
					if (!SkipField(field))
					{
						string name = field.Name;
                        
						if (name != null)
						{
							if (name.StartsWith("__"))
								name = name.Substring(2);

							if (name.Length > 0)
							{
								name = Char.ToLower(name[0]) + name.Substring(1);
								return name;
							}
						}
					}
				}

				if (value is IMethodInvokeExpression)
				{
					IMethodInvokeExpression invokeExpression = (IMethodInvokeExpression) value;
					// Calls with more than two arguments never give a name.
					if (invokeExpression.Arguments.Count <= 2 && invokeExpression.Method is IMethodReferenceExpression)
					{
						string name = ((IMethodReferenceExpression) invokeExpression.Method).Method.Name;

						if (name != null)
						{
							string[] optimizedPrefixList = new string[] {"Get", "Is", "Has", "Can" };

							for (int i = 0; i < optimizedPrefixList.Length; i++)
							{
								string optimizedPrefix = optimizedPrefixList[i];
								// The strict length test guarantees a character after the prefix,
								// so a method named just "Get" gives nothing; prefixes are tried
								// in list order and the first match wins.
								if (name.Length > optimizedPrefix.Length && name.StartsWith(optimizedPrefix))
								{
									name = Char.ToLower(name[optimizedPrefix.Length]) + name.Substring(optimizedPrefix.Length + 1);
									return name;
								}
							}

							if (name == "GetType")
								return "type";
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Collects the non-empty parameter names in declaration order as an array, the form
			/// PushScope(string[]) takes.
			/// </summary>
			private static string[] GetParameterNameList(IMethodDeclaration value)
			{
				ArrayList list = new ArrayList();
				for (int i = 0; i < value.Parameters.Count; i++)
				{
					IParameterDeclaration parameter = value.Parameters[i];
					if (parameter != null && parameter.Name != null && parameter.Name.Length > 0)
						list.Add(parameter.Name);
				}
				string[] localList = new string[list.Count];
				list.CopyTo(localList, 0);
				return localList;
			}

			/// <summary>
			/// No property is excluded, so every property reference may supply a name.
			/// </summary>
			bool SkipProperty(IPropertyReference value)
			{
				return false;
			}

			/// <summary>
			/// Environment.NewLine gives no name.
			/// </summary>
			bool SkipField(IFieldReference value)
			{
				if (Helper.IsType(value.DeclaringType, "System", "Environment") && value.Name == "NewLine")
					return true;
				return false;
			}

            NameTable nameTable = new NameTable();
			ArrayList excludeTable = new ArrayList();
		}

		/// <summary>
		/// Removes null entries from each block before the base transformer descends into it;
		/// iterating backwards keeps RemoveAt from shifting indices not yet checked.
		/// </summary>
		class NullStatementOptimizer : Transformer
		{
			public override IStatement TransformBlockStatement(IBlockStatement statement)
			{
				for (int i = statement.Statements.Count - 1; i >= 0; i--)
				{
					if (statement.Statements[i] == null)
						statement.Statements.RemoveAt(i);
				}
				
				return base.TransformBlockStatement(statement);
			}
		}

		class LabeledStatementOptimizer : ContextTransformer
		{
			GotoStatementCounter visitor;

			/// <summary>
			/// Goto counts are taken for the whole method before any block is transformed, because
			/// TransformBlockStatement reads them.
			/// </summary>
			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				this.visitor = new GotoStatementCounter();
				this.visitor.VisitMethodDeclaration(value);

				return base.TransformMethodDeclaration(value);
			}

			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				// Labels no goto targets are unwrapped to their statement, or deleted when they
				// label nothing; backward iteration keeps indices valid.
				for (int i = value.Statements.Count - 1; i >= 0; i--)
				{
					ILabeledStatement labeledStatement;

					labeledStatement = value.Statements[i] as ILabeledStatement;
					if (labeledStatement != null && this.visitor.GetGotoCount(labeledStatement) == 0)
    					if (labeledStatement.Statement != null)
    						value.Statements[i] = labeledStatement.Statement;
    					else
    						value.Statements.RemoveAt(i);
				}

				// An empty label ending the block right after an if moves to the end of the Then
				// (or Else) block when every goto to it lies inside that branch, as the
				// method-wide count equal to the branch count shows.
				if (value.Statements.Count > 1)
				{
					ILabeledStatement lastLabel = value.Statements[value.Statements.Count - 1] as ILabeledStatement;
					if (lastLabel != null && lastLabel.Statement == null)
					{
						IConditionStatement conditionStatement = value.Statements[value.Statements.Count - 2] as IConditionStatement;
						if (conditionStatement != null)
						{
							if (this.visitor.GetGotoCount(lastLabel) == GetGotoCount(conditionStatement.Then, lastLabel))
							{
								conditionStatement.Then.Statements.Add(lastLabel);
								value.Statements.RemoveAt(value.Statements.Count - 1);
							}

							if (this.visitor.GetGotoCount(lastLabel) == GetGotoCount(conditionStatement.Else, lastLabel))
							{
								conditionStatement.Else.Statements.Add(lastLabel);
								value.Statements.RemoveAt(value.Statements.Count - 1);
							}
						}
					}

					// A label wrapping a statement right after a lock, with all its gotos in the
					// lock body, becomes an empty label at the end of the body, and its statement
					// takes the label's place in the block.
					if (lastLabel != null && lastLabel.Statement != null)
					{
						ILockStatement lockStatement = value.Statements[value.Statements.Count - 2] as ILockStatement;
						if (lockStatement != null && this.visitor.GetGotoCount(lastLabel) == GetGotoCount(lockStatement.Body, lastLabel))
						{
							lockStatement.Body.Statements.Add(lastLabel);
							value.Statements[value.Statements.Count - 1] = lastLabel.Statement;
							lastLabel.Statement = null;
						}
					}
				}

				// A label wrapping a try whose Try block holds all gotos to it moves onto the
				// first Try statement; SetFirstLabel refuses when that statement is already
				// labeled.
				for (int i = 0; i < value.Statements.Count; i++)
				{
					ILabeledStatement labeledStatement = value.Statements[i] as ILabeledStatement;
					if (labeledStatement != null)
					{
						IStatement statement = labeledStatement.Statement;
						ITryCatchFinallyStatement tryStatement = statement as ITryCatchFinallyStatement;
						if (tryStatement != null && tryStatement.Try.Statements.Count > 0 && this.visitor.GetGotoCount(labeledStatement) == GetGotoCount(tryStatement.Try, labeledStatement) && SetFirstLabel(tryStatement.Try, labeledStatement))
							value.Statements[i] = statement;
					}
				}

				// The reverse move: a label heading a try or do body that no goto inside that body
				// targets is hoisted to wrap the whole statement, so do { L: x; } while (c)
				// becomes L: do { x; } while (c).
				for (int i = 0; i < value.Statements.Count; i++)
				{
					ITryCatchFinallyStatement tryStatement = value.Statements[i] as ITryCatchFinallyStatement;
					if (tryStatement != null && tryStatement.Try.Statements.Count > 0)
					{
						ILabeledStatement labeledStatement = tryStatement.Try.Statements[0] as ILabeledStatement;
						if (labeledStatement != null)
						{
							GotoStatementCounter counter = new GotoStatementCounter();
							counter.VisitStatement(tryStatement.Try);
							if (counter.GetGotoCount(labeledStatement) == 0)
							{
								tryStatement.Try.Statements[0] = labeledStatement.Statement;
								labeledStatement.Statement = tryStatement;
								value.Statements[i] = labeledStatement;
							}
						}
					}

					IDoStatement doStatement = value.Statements[i] as IDoStatement;
					if (doStatement != null && doStatement.Body.Statements.Count > 0)
					{
						ILabeledStatement labeledStatement = doStatement.Body.Statements[0] as ILabeledStatement;
						if (labeledStatement != null)
						{
							GotoStatementCounter counter = new GotoStatementCounter();
							counter.VisitStatement(doStatement.Body);
							if (counter.GetGotoCount(labeledStatement) == 0)
							{
								doStatement.Body.Statements[0] = labeledStatement.Statement;
								labeledStatement.Statement = doStatement;
								value.Statements[i] = labeledStatement;
							}
						}
					}
				}

				// An empty label directly followed by another label is redundant: it is removed,
				// every goto to it in the method is renamed to the second label, counts are
				// rebuilt, and i-- rechecks the same index after the shift. MemberDeclaration must
				// be a method declaration for the cast.
				for (int i = 0; i < value.Statements.Count - 1; i++)
				{
					ILabeledStatement firstLabel, secondLabel;

					firstLabel = value.Statements[i] as ILabeledStatement;
					secondLabel = value.Statements[i + 1] as ILabeledStatement;
					if (firstLabel != null && firstLabel.Statement == null && secondLabel != null)
					{
						value.Statements.RemoveAt(i);

						IMethodDeclaration method = (IMethodDeclaration) MemberDeclaration;
						LabeledStatementOptimizer.GotoRenameTransformer transformer = new LabeledStatementOptimizer.GotoRenameTransformer(firstLabel.Name, secondLabel.Name);
						transformer.TransformMethodDeclaration(method);

						this.visitor = new GotoStatementCounter();
						this.visitor.VisitMethodDeclaration(method);
						
						i--;
					}
				}

				// An empty label at the end of an if's Then block is moved to directly follow the
				// if; inserting after index i leaves the if itself at i.
				for (int i = 0; i < value.Statements.Count; i++)
				{
					IConditionStatement conditionStatement = value.Statements[i] as IConditionStatement;
					if (conditionStatement != null && conditionStatement.Then.Statements.Count > 0)
					{
						ILabeledStatement label = Helper.GetLastStatement(conditionStatement.Then) as ILabeledStatement;
						if (label != null && label.Statement == null)
						{
							value.Statements.Insert(i + 1, label);
							conditionStatement.Then.Statements.Remove(label);
						}
					}
				}
				
				return base.TransformBlockStatement(value);
			}

			/// <summary>
			/// Counts gotos to the label inside one block only, with a fresh counter; callers
			/// compare this with the method-wide count to see whether all gotos come from that
			/// block.
			/// </summary>
			private static int GetGotoCount(IBlockStatement blockStatement, ILabeledStatement label)
			{
				GotoStatementCounter visitor = new GotoStatementCounter();
				visitor.VisitBlockStatement(blockStatement);

				return visitor.GetGotoCount(label);
			}

			/// <summary>
			/// Only an unlabeled first statement is wrapped: the label takes it as its body and
			/// replaces it. Callers ensure the block is not empty.
			/// </summary>
			private static bool SetFirstLabel(IBlockStatement blockStatement, ILabeledStatement label)
			{
				ILabeledStatement first = blockStatement.Statements[0] as ILabeledStatement;
				if (first == null)
				{
					label.Statement = blockStatement.Statements[0];
					blockStatement.Statements[0] = label;
					return true;
				}

				return false;
			}

			/// <summary>
			/// Retargets every goto named from to to; labels are not renamed.
			/// </summary>
			class GotoRenameTransformer : Transformer
			{
				string from;
				string to;

				public GotoRenameTransformer(string from, string to)
				{
					this.from = from;
					this.to = to;
				}

				public override IStatement TransformGotoStatement(IGotoStatement value)
				{
					if (value.Name == this.from)
						value.Name = this.to;
					return base.TransformGotoStatement(value);
				}
			}
		}

		partial class GotoStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// Per-label goto counts, rebuilt after each inline so later checks see the new counts.
			/// </summary>
			GotoStatementCounter visitor = new GotoStatementCounter();

			partial class LabeledStatementInlineTransformer : Transformer
			{
				/// <summary>
				/// The label whose single goto is replaced by the label's content.
				/// </summary>
				private ILabeledStatement labeledStatement;

				public LabeledStatementInlineTransformer(ILabeledStatement value)
				{
					this.labeledStatement = value;
				}
			}

			/// <summary>
			/// Counts are gathered before blocks are rewritten, since the rewrites read them.
			/// </summary>
			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				this.visitor.VisitMethodDeclaration(value);

				return base.TransformMethodDeclaration(value);
			}

			/// <summary>
			/// Repeats passes until none changes the block: each pass first transforms nested
			/// blocks through the base, then applies five rewrites. Goto targets are resolved
			/// against the whole method body, not just this block.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				IMethodDeclaration method = (IMethodDeclaration) MemberDeclaration;
				IBlockStatement blockStatement = (IBlockStatement) method.Body;

				bool optimized = true;

				while (true)
				{
					optimized = false;
					value = (IBlockStatement) base.TransformBlockStatement(value);

					// An unlabeled jump, return, throw, break or continue right after another such
					// statement is unreachable and removed: return x; goto L; loses the goto. The
					// loop stops at 1 because a predecessor is needed.
					for (int i = value.Statements.Count - 1; i >= 1; i--)
					{
						ILabeledStatement label = value.Statements[i] as ILabeledStatement;
						if (label == null && IsControlFlow(value.Statements[i]) && IsControlFlow(Helper.UnlabeledStatement(value, i - 1)))
						{
							value.Statements.RemoveAt(i);
							optimized = true;
						}
					}
					
					// Collapses goto chains: goto A where A: goto B becomes goto B. The name check
					// stops a self-targeting A: goto A from marking the pass as changed forever.
					for (int i = 0; i < value.Statements.Count; i++)
					{
						IGotoStatement statement = Helper.UnlabeledStatement(value, i) as IGotoStatement;
						if (statement != null)
						{
							ILabeledStatement target = Helper.ResolveGotoStatement(statement, blockStatement);
							if (target != null)
							{
								IGotoStatement test = target.Statement as IGotoStatement;
								if (test != null && statement.Name != test.Name)
								{
									statement.Name = test.Name;
									optimized = true;
								}
							}
						}
					}

					// A goto immediately followed by its own label is removed, unless the goto
					// carries a label that is still targeted.
					for (int i = 0; i < value.Statements.Count - 1; i++)
					{
						ILabeledStatement label = value.Statements[i] as ILabeledStatement;
						if (label == null || visitor.GetGotoCount(label) == 0)
						{
							IGotoStatement gotoStatement = Helper.UnlabeledStatement(value, i) as IGotoStatement;
							ILabeledStatement next = value.Statements[i + 1] as ILabeledStatement;
							if (gotoStatement != null && next != null && gotoStatement.Name == next.Name)
							{
								value.Statements.RemoveAt(i);
								optimized = true;
							}
						}
					}

					// Of two adjacent jumps the second is unreachable by fall-through: if it is
					// labeled and targeted by exactly one goto, the label is inlined at that goto
					// and then removed; an unlabeled one is simply deleted; other labels are kept.
					for (int i = 0; i < value.Statements.Count - 1; i++)
					{
						if (IsControlFlow(value.Statements[i]) && IsControlFlow(value.Statements[i + 1]))
						{
							ILabeledStatement labeledStatement = value.Statements[i + 1] as ILabeledStatement;
							if (labeledStatement != null)
							{
								if (this.visitor.GetGotoCount(labeledStatement) != 1) 
									continue;

								string labelStatementName = labeledStatement.Name;
								new GotoStatementOptimizer.LabeledStatementInlineTransformer(labeledStatement).TransformMethodDeclaration(method);

								// Inlining can reshape this block, so the label is looked for at i
								// + 1 first and otherwise found by name.
								LabeledStatement label1 = i + 1 < value.Statements.Count ? value.Statements[i + 1] as LabeledStatement : null;
								if (label1 != null && label1.Name == labelStatementName)
								{
									value.Statements.RemoveAt(i + 1);
								}
								else
								{
									for (int k = 0; k < value.Statements.Count; k++)
									{
										LabeledStatement label2 = value.Statements[k] as LabeledStatement;
										if (label2 != null && label2.Name == labelStatementName)
										{
											value.Statements.RemoveAt(k);
											break;
										}
									}
								}

								optimized = true;
								this.visitor = new GotoStatementCounter();
								this.visitor.VisitMethodDeclaration(method);
							}
							else
							{
								value.Statements.RemoveAt(i + 1);
								optimized = true;
							}
						}
					}

					// A trailing unlabeled jump is removed when the statement before it can never
					// complete: while (true) { ... } with no break, then return; drops the return.
					if (value.Statements.Count > 1)
					{
						IStatement statement = value.Statements[value.Statements.Count - 1];
						ILabeledStatement label = statement as ILabeledStatement;
						if (label == null && IsControlFlow(statement) && !HasExitPath(value.Statements[value.Statements.Count - 2]))
						{
							value.Statements.RemoveAt(value.Statements.Count - 1);
							optimized = true;
						}
					}
				
					if (!optimized)
    					return value;
				}
			}

			/// <summary>
			/// Looks through one label; a label with no statement yields false.
			/// </summary>
			private static bool IsControlFlow(IStatement statement)
			{
				if (statement is ILabeledStatement)
					statement = ((ILabeledStatement) statement).Statement;

				if (statement is IMethodReturnStatement) return true;
				if (statement is IThrowExceptionStatement) return true;
				if (statement is IGotoStatement) return true;
				if (statement is IContinueStatement) return true;
				if (statement is IBreakStatement) return true;

				return false;
			}


			/// <summary>
			/// False only for statements that cannot complete normally: return, goto, throw, a
			/// while with literal true condition and no break found in its body, or a using whose
			/// last body statement is one of these. An empty using body and any labeled statement
			/// count as having an exit.
			/// </summary>
			private static bool HasExitPath(IStatement statement)
			{
				if (statement is IUsingStatement)
				{
					IUsingStatement usingStatement = (IUsingStatement) statement;

					if (usingStatement.Body.Statements.Count > 0)
						return HasExitPath(usingStatement.Body.Statements[usingStatement.Body.Statements.Count - 1]);
				}

				if (statement is IMethodReturnStatement) return false;
				if (statement is IGotoStatement) return false;
				if (statement is IThrowExceptionStatement) return false;
				if (statement is IWhileStatement)
				{
					IWhileStatement whileStatement = (IWhileStatement) statement;

					if (whileStatement.Condition is ILiteralExpression)
					{
						ILiteralExpression c = (ILiteralExpression)  whileStatement.Condition;
						if (c.Value != null && (c.Value is bool) && c.Value.Equals(true))
						{
							UtilityVisitors.BreakStatementCounter counter = new UtilityVisitors.BreakStatementCounter();
							counter.VisitBlockStatement(whileStatement.Body);
							if (counter.Count == 0)
								return false;
						}
					}
				}

				return true;
			}
		}
	}
}
