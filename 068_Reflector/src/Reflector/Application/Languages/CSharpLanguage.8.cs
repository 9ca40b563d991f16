/*
 * Helpers for the C# writer that decide how enum members, string concatenation, object and
 * collection initializers and constructors are printed, plus small visitors and a plain-text
 * formatter. The visitors walk a code-model tree once and record facts that are queried
 * afterwards: reference counts, declared names, pointer use, and by-ref arguments to COM class
 * methods. AmbiguousTypeNameCollection scans the assemblies reachable from a namespace's modules
 * and reports type names declared more than once within a given set of namespaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Application.Languages
{
	internal partial class CSharpLanguage : ILanguage
	{
		private partial class LanguageWriter : ILanguageWriter
		{
			/// <summary>
			/// Returns the fields ordered by value only when their int literal initializers are
			/// exactly 0, 1, …, n-1. For example, values 1, 0, 2 come back as 0, 1, 2, while values
			/// 0, 2 give null because key 2 sits at index 1. Empty input gives an empty array, not
			/// null.
			/// </summary>
			private static IFieldDeclaration[] GetSequentialEnumerationList(IEnumerable value)
			{
				// SortedList keeps its keys ascending, which lets the second loop compare each key
				// with its position.
				SortedList dictionary = new SortedList();
				foreach (IFieldDeclaration fieldDeclaration in value)
				{
					if (fieldDeclaration.Attributes.Count != 0)
					{
						return null; // attributes not supported
					}
					ILiteralExpression literalExpression = fieldDeclaration.Initializer as ILiteralExpression;
					// A single field without a boxed int literal, such as a computed or non-int
					// value, rejects the whole list.
					if (literalExpression == null || literalExpression.Value == null || !(literalExpression.Value is int))
					{
						return null;
					}
					int key = (int)literalExpression.Value;
					if (dictionary.Contains(key))
					{
						return null; // duplicate found
					}
					dictionary.Add(key, fieldDeclaration);
				}

				IFieldDeclaration[] result = new IFieldDeclaration[dictionary.Count];
				int index = 0;
				foreach (DictionaryEntry entry in dictionary)
				{
					// Both sides are boxed ints, so Equals compares values; any gap or a start
					// above zero fails here.
					if (!entry.Key.Equals(index))
					{
						return null;
					}
					result[index] = (IFieldDeclaration)entry.Value;
					index++;
				}
				return result;
			}
			/// <summary>
			/// A null name list means that no name counts as ambiguous.
			/// </summary>
			private bool IsAmbiguousMemberName(string name)
			{
				if (this.ambiguousMemberNames != null)
				{
					return this.ambiguousMemberNames.Contains(name);
				}
				return false;
			}
			/// <summary>
			/// A field counts as an enum member only when its type is the declaring type itself and
			/// that type is an enumeration. A field of an enum type declared in another class gives
			/// false.
			/// </summary>
			private bool IsEnumerationElement(IFieldDeclaration value)
			{
				IType fieldType = value.FieldType;
				IType declaringType = value.DeclaringType;
				if (fieldType.Equals(declaringType))
				{
					ITypeReference typeReference = fieldType as ITypeReference;
					if (typeReference != null)
					{
						return Helper.IsEnumeration(typeReference);
					}
				}
				return false;
			}
			/// <summary>
			/// A nested type's generic arguments start with the owner's arguments, and this drops
			/// that prefix. For Outer&lt;T&gt;.Inner&lt;U&gt;, the arguments [T, U] with an owner
			/// count of 1 give [U]. If the owner is not a type reference, every argument is
			/// returned.
			/// </summary>
			private static IType[] GetNestedGenericArgumentList(ITypeDeclaration value)
			{
				int baseCount = 0;
				ITypeReference typeReference = value.Owner as ITypeReference;
				if (typeReference != null)
				{
					baseCount = typeReference.GenericArguments.Count;
				}
				ITypeCollection genericArguments = value.GenericArguments;
				IType[] genericArgumentsArray = new IType[genericArguments.Count];
				genericArguments.CopyTo(genericArgumentsArray, 0);
				int count = genericArgumentsArray.Length - baseCount;
				IType[] nestedGenericArguments = new IType[count];
				Array.Copy(genericArgumentsArray, baseCount, nestedGenericArguments, 0, count);
				return nestedGenericArguments;
			}
			/// <summary>
			/// Returns the operands to print as a + chain when the call is String.Concat over
			/// string/object parameters, or the initializer elements of an inline string array
			/// passed to Concat(string[]). Otherwise it returns null.
			/// </summary>
			private static IExpressionCollection GetStringConcatArgumentList(IMethodInvokeExpression value)
			{
				IMethodReferenceExpression methodReferenceExpression = value.Method as IMethodReferenceExpression;
				if (methodReferenceExpression != null)
				{
					IMethodReference method = methodReferenceExpression.Method;
					if (method.Name == "Concat" && IsType(method.DeclaringType, "System", "String"))
					{
						// number of arguments are equal with the method defination of String.Concat
						if (value.Arguments.Count == method.Parameters.Count || method.CallingConvention == MethodCallingConvention.VariableArguments)
						{
							// Any parameter that is neither String nor Object clears the flag.
							// Concat(string[]) also fails here, because its parameter is an array
							// type, and so it drops through to the array check.
							bool result = true;
							for (int index = 0; index < method.Parameters.Count; index++)
							{
								// check that the parameter type of the method is a string or object
								IType parameterType = method.Parameters[index].ParameterType;
								if (!IsType(parameterType, "System", "String") && !IsType(parameterType, "System", "Object"))
								{
									result = false;
								}
							}
							if (result)
							{
								return value.Arguments;
							}
						}

						// number of arguments are not equal the method defination of String.Concat, 
						// check for possibale usage of String.Concat(String[])
						if (value.Arguments.Count == method.Parameters.Count && method.Parameters.Count == 1)
						{
							// Only a string-array parameter qualifies, so Concat(object[]) is not
							// unfolded by this branch.
							IArrayType parameterType = method.Parameters[0].ParameterType as IArrayType;
							if (parameterType != null && IsType(parameterType.ElementType, "System", "String"))
							{
								IArrayCreateExpression arrayCreate = value.Arguments[0] as IArrayCreateExpression;
								// The argument must create a one-dimensional string array with an
								// initializer. For new string[n] without elements, the method
								// falls through to null.
								if (arrayCreate != null && arrayCreate.Type.Equals(parameterType.ElementType) && arrayCreate.Dimensions.Count == 1)
								{
									IBlockExpression blockExpression = arrayCreate.Initializer;
									if (blockExpression != null)
									{
										return blockExpression.Expressions;
									}
								}
							}
						}
					}
				}
				return null;
			}
			/// <summary>
			/// Returns null unless the DetectMemberNameAmbiguity setting equals the true string.
			/// The list keeps duplicates, so overloaded methods appear once per overload.
			/// </summary>
			private ArrayList BuildAmbiguousMemberNameList(ITypeDeclaration value)
			{
				ArrayList typeReferenceNameList;
				if (this.configuration[ConfigurationPropertyNames.DetectMemberNameAmbiguity] == ConfigurationPropertyValues.TrueString)
				{
					typeReferenceNameList = new ArrayList();
					foreach (IFieldDeclaration fieldDeclaration in value.Fields)
					{
						typeReferenceNameList.Add(fieldDeclaration.Name);
					}
				}
				else
				{
					return null;
				}
				foreach (IMethodDeclaration methodDeclaration in value.Methods)
				{
					typeReferenceNameList.Add(methodDeclaration.Name);
				}
				foreach (IPropertyDeclaration propertyDeclaration in value.Properties)
				{
					// Properties with parameters (indexers) are left out of the list.
					if (propertyDeclaration.Parameters.Count == 0)
						typeReferenceNameList.Add(propertyDeclaration.Name);
				}
				foreach (IEventDeclaration eventDeclaration in value.Events)
				{
					typeReferenceNameList.Add(eventDeclaration.Name);
				}
				return typeReferenceNameList;
			}
			/// <summary>
			/// Also returns true when there is no initializer or it is empty, so true alone does
			/// not prove that an initializer exists.
			/// </summary>
			private static bool IsLiteralCollectionInitializer(IObjectCreateExpression value)
			{
				if (value.Initializer != null && value.Initializer.Expressions.Count > 0)
				{
					for (int i = 0; i < value.Initializer.Expressions.Count; i++)
					{
						ILiteralExpression literalExpression = value.Initializer.Expressions[i] as ILiteralExpression;
						if (literalExpression == null)
						{
							return false;
						}
					}
				}
				return true;
			}
			/// <summary>
			/// As with the literal check, a missing or empty initializer returns true.
			/// </summary>
			private static bool IsObjectInitializer(IObjectCreateExpression value)
			{
				if (value.Initializer != null && value.Initializer.Expressions.Count > 0)
				{
					for (int i = 0; i < value.Initializer.Expressions.Count; i++)
					{
						IMemberInitializerExpression memberExpression = value.Initializer.Expressions[i] as IMemberInitializerExpression;
						if (memberExpression == null)
						{
							return false;
						}
					}
				}
				return true;
			}
			/// <summary>
			/// Matches both the instance and the static constructor names.
			/// </summary>
			private bool IsConstructor(IMethodReference value)
			{
				return value.Name == ConstructorName || value.Name == StaticConstructorName;
			}

			/// <summary>
			/// Finds locals that are declared with a literal, passed only by address to methods of
			/// a type carrying the ComClass attribute, and never referenced any other way. Call
			/// AddComRefVariables after visiting.
			/// </summary>
			private class ComByRefFinder : Visitor
			{
				public ComByRefFinder()
				{
				}
				/// <summary>
				/// Only declarations such as int x = 5 are recorded. The base call still visits the
				/// nested expressions.
				/// </summary>
				public override void VisitAssignExpression(IAssignExpression assignment)
				{
					IVariableDeclarationExpression variableDeclarationExpression = assignment.Target as IVariableDeclarationExpression;
					if (variableDeclarationExpression != null && assignment.Expression is ILiteralExpression)
						m_AssignedByLiteral.Add(variableDeclarationExpression.Variable, assignment.Expression);
					base.VisitAssignExpression(assignment);
				}
				/// <summary>
				/// Each reference adds one per declaration, so a variable read twice ends with 2.
				/// Base is not called because a reference has no children of interest.
				/// </summary>
				public override void VisitVariableReference(IVariableReference value)
				{
					IVariableDeclaration variableDeclaration = value.Resolve();
					int variableUsageCount = 0;
					if (m_VariableUsage.ContainsKey(variableDeclaration))
						variableUsageCount = (int)m_VariableUsage[variableDeclaration];
					m_VariableUsage[variableDeclaration] = variableUsageCount + 1;
				}
				/// <summary>
				/// Only methods whose declaring type is a full declaration are inspected. The
				/// attribute is matched by type name.
				/// </summary>
				public override void VisitMethodInvokeExpression(IMethodInvokeExpression value)
				{
					IMethodReferenceExpression methodReferenceExpression = value.Method as IMethodReferenceExpression;
					if (methodReferenceExpression != null)
					{
						ITypeDeclaration declaringType = methodReferenceExpression.Method.DeclaringType as ITypeDeclaration;
						if (declaringType != null)
						{
							bool isComClass = false;
							foreach (ICustomAttribute attribute in declaringType.Attributes)
							{
								ITypeReference typeReference = attribute.Constructor.DeclaringType as ITypeReference;
								if (typeReference != null && typeReference.Name == Helper.ComClassAttribute)
								{
									isComClass = true;
									break;
								}
							}
							if (!isComClass)
							{
								base.VisitMethodInvokeExpression(value);
								return; // not com class so return
							}

							// go trought and test for ref variable that need to be rewriten.
							foreach (IExpression argument in value.Arguments)
							{
								// A by-ref &x argument is marked and skipped, so it never reaches
								// VisitVariableReference and does not count as usage. This is what
								// lets a variable used only this way qualify.
								IAddressReferenceExpression addressReferenceExpression = argument as IAddressReferenceExpression;
								if (addressReferenceExpression != null)
								{
									IVariableReferenceExpression variableReferenceExpression = addressReferenceExpression.Expression as IVariableReferenceExpression;
									if (variableReferenceExpression != null)
									{
										IVariableDeclaration variableDeclaration = variableReferenceExpression.Variable.Resolve();
										m_RefContext[variableDeclaration] = true;
										continue;
									}
								}
								VisitExpression(argument);
							}
							// The method target is visited separately because calling base here
							// would walk the arguments a second time.
							VisitExpression(value.Method);
							return;
						}
					}
					base.VisitMethodInvokeExpression(value);
				}
				/// <summary>
				/// A variable is added with its literal only if it is by-ref, assigned by literal
				/// and has no counted references.
				/// </summary>
				public void AddComRefVariables(Hashtable comRefTable)
				{
					foreach (IVariableDeclaration variableDeclaration in m_RefContext.Keys)
					{
						if (m_AssignedByLiteral.ContainsKey(variableDeclaration))
							if (!m_VariableUsage.ContainsKey(variableDeclaration))
								comRefTable.Add(variableDeclaration, m_AssignedByLiteral[variableDeclaration]);
					}
				}
				/// <summary>
				/// Maps each declaration to the literal assigned in it.
				/// </summary>
				private readonly Hashtable m_AssignedByLiteral = new Hashtable();
				private readonly Hashtable m_VariableUsage = new Hashtable();
				/// <summary>
				/// Used as a set, since every stored value is true.
				/// </summary>
				private readonly Hashtable m_RefContext = new Hashtable();
			}

			/// <summary>
			/// Writes plain text only. Bold, color, tooltip and reference data are dropped, and the
			/// indentation is three spaces per level.
			/// </summary>
			private class TextFormatter : IFormatter
			{
				private StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
				/// <summary>
				/// This starts false, so text before the first WriteLine is never indented,
				/// whatever the indent level.
				/// </summary>
				private bool newLine;
				private int indent;
				public override string ToString()
				{
					return writer.ToString();
				}
				public void Write(string text)
				{
					this.ApplyIndent();
					writer.Write(text);
				}
				public void WriteDeclaration(string text)
				{
					this.WriteBold(text);
				}
				/// <summary>
				/// The target argument is ignored.
				/// </summary>
				public void WriteDeclaration(string text, object target)
				{
					this.WriteBold(text);
				}
				public void WriteComment(string text)
				{
					// The color argument is not used by WriteColor.
					this.WriteColor(text, 0x808080);
				}
				public void WriteLiteral(string text)
				{
					this.WriteColor(text, 0x800000);
				}
				public void WriteKeyword(string text)
				{
					this.WriteColor(text, 0x000080);
				}
				/// <summary>
				/// Only changes the level, which takes effect at the first write after the next
				/// line break.
				/// </summary>
				public void WriteIndent()
				{
					indent += 1;
				}
				public void WriteLine()
				{
					writer.WriteLine();
					newLine = true;
				}
				public void WriteOutdent()
				{
					// Nothing stops the level from going negative, and a negative level just
					// writes no spaces.
					indent--;
				}
				public void WriteReference(string text, string toolTip, object reference)
				{
					this.ApplyIndent();
					writer.Write(text);
				}
				/// <summary>
				/// Properties produce no output.
				/// </summary>
				public void WriteProperty(string propertyName, string propertyValue)
				{
				}
				private void WriteBold(string text)
				{
					this.ApplyIndent();
					writer.Write(text);
				}
				private void WriteColor(string text, int color)
				{
					this.ApplyIndent();
					writer.Write(text);
				}
				/// <summary>
				/// Spaces are added lazily at the first write after a line break. At indent 2, the
				/// next Write emits six spaces, and later writes on the same line add none.
				/// </summary>
				private void ApplyIndent()
				{
					if (newLine)
					{
						for (int n = 0; n < indent; n++)
						{
							writer.Write("   ");
						}
						newLine = false;
					}
				}
			}

			/// <summary>
			/// Counts references by variable name rather than by declaration, so two variables with
			/// the same name share one count. GetVariableReferenceCount returns 0 for names never
			/// seen.
			/// </summary>
			private class VariableReferenceCountVisitor : Visitor
			{
				private System.Collections.Hashtable table = new System.Collections.Hashtable();
				public int GetVariableReferenceCount(IVariableDeclaration variableDeclaration)
				{
					if (table.Contains(variableDeclaration.Name))
						return (int)table[variableDeclaration.Name];

					return 0;
				}
				public override void VisitVariableReference(IVariableReference value)
				{
					string variableName = value.Resolve().Name;
					if (table.Contains(variableName))
					{
						int count = (int)table[variableName];
						table[variableName] = count + 1;
					}
					else
					{
						table.Add(variableName, 1);
					}
				}
			}

			/// <summary>
			/// Collects the parameter names and local variable names of one method at construction.
			/// IsValid is true only for an identifier not among them.
			/// </summary>
			private class NameTable : Visitor
			{
				private ArrayList table = new ArrayList();

				public NameTable(IMethodDeclaration value)
				{
					// Field initializers run before this body, so the table exists before the
					// virtual visit fills it.
					this.VisitMethodDeclaration(value);
				}

				public bool IsValid(string identifier)
				{
					return !table.Contains(identifier);
				}

				public override void VisitMethodDeclaration(IMethodDeclaration value)
				{
					for (int i = 0; i < value.Parameters.Count; i++)
					{
						IParameterDeclaration parameter = value.Parameters[i];
						// Unnamed parameters are skipped, so an empty string is never stored.
						if (parameter != null && parameter.Name != null && parameter.Name.Length > 0)
						{
							table.Add(parameter.Name);
						}
					}
					base.VisitMethodDeclaration(value);
				}

				public override void VisitVariableDeclaration(IVariableDeclaration value)
				{
					table.Add(value.Name);
				}
			}

			/// <summary>
			/// The flag is set by any pointer type or address-of expression and is never reset, so
			/// one instance reflects everything it has visited.
			/// </summary>
			private class UnsafeVisitor : Visitor
			{
				private bool isUnsafe;
				public bool IsUnsafe
				{
					get
					{
						return isUnsafe;
					}
				}

				public override void VisitPointerType(IPointerType value)
				{
					isUnsafe = true;
				}

				public override void VisitAddressOfExpression(IAddressOfExpression value)
				{
					isUnsafe = true;
				}
			}

			/// <summary>
			/// Enumerates type names declared more than once inside the given namespaces. Lookup
			/// covers every assembly referenced by the modules owning the namespace's types, plus
			/// those modules' own assemblies.
			/// </summary>
			private class AmbiguousTypeNameCollection : IEnumerable
			{
				private ArrayList namespaces = new ArrayList();
				private ArrayList typeNames = new ArrayList();
				private ArrayList ambiguousTypeNames = new ArrayList();

				public AmbiguousTypeNameCollection(ICollection namespaces, INamespace namespaceDeclaration)
				{
					this.namespaces.AddRange(namespaces);

					// collect the assemblies referenced by the modules of the namespace's types
					ArrayList modules = new ArrayList();
					ArrayList assemblyReferences = new ArrayList();
					foreach (ITypeDeclaration typeDeclaration in namespaceDeclaration.Types)
					{
						IModule module = typeDeclaration.Owner as IModule;
						if (module != null)
						{
							if (!modules.Contains(module))
							{
								modules.Add(module);
								foreach (IAssemblyReference assemblyReference in module.AssemblyReferences)
								{
									if (!assemblyReferences.Contains(assemblyReference))
									{
										assemblyReferences.Add(assemblyReference);
									}
								}

								// add the module's own assembly
								if (!assemblyReferences.Contains(module.Assembly))
								{
									assemblyReferences.Add(module.Assembly);
								}
							}
						}
					}

					// If any assembly fails to resolve, the result is emptied and the scan stops,
					// giving no names instead of a partial list.
					foreach (IAssemblyReference assemblyReference in assemblyReferences)
					{
						IAssembly assembly = assemblyReference.Resolve();
						if (assembly == null)
						{
							// resolve failed
							this.ambiguousTypeNames.Clear();
							break;
						}

						foreach (IModule module in assembly.Modules)
						{
							foreach (ITypeDeclaration typeDeclaration in module.Types)
							{
								this.AddTypeDeclaration(typeDeclaration);
							}
						}
					}
				}

				public IEnumerator GetEnumerator()
				{
					return this.ambiguousTypeNames.GetEnumerator();
				}

				/// <summary>
				/// The name includes the generic arity, so List and List`1 stay distinct. Two types
				/// named Timer in listed namespaces put Timer into the ambiguous list on the second
				/// one.
				/// </summary>
				private void AddTypeDeclaration(ITypeDeclaration typeDeclaration)
				{
					if (this.ContainsNamespace(typeDeclaration))
					{
						string typeName = typeDeclaration.Name;
						if (typeDeclaration.GenericArguments.Count != 0)
						{
							typeName = typeName + '`' + typeDeclaration.GenericArguments.Count.ToString(CultureInfo.InvariantCulture);
						}

						if (this.typeNames.Contains(typeName))
						{
							if (!this.ambiguousTypeNames.Contains(typeName))
							{
								this.ambiguousTypeNames.Add(typeName);
							}
						}
						else
						{
							this.typeNames.Add(typeName);
						}
					}

					// Nested types are always recursed into, even when the outer type's namespace
					// is not listed.
					foreach (ITypeDeclaration nestedTypeDeclaration in typeDeclaration.NestedTypes)
					{
						this.AddTypeDeclaration(nestedTypeDeclaration);
					}
				}

				/// <summary>
				/// For a nested type, the check recurses through its declaring types and uses the
				/// outermost type's namespace.
				/// </summary>
				private bool ContainsNamespace(ITypeDeclaration typeDeclaration)
				{
					ITypeReference declaringType = typeDeclaration.Owner as ITypeReference;
					if (declaringType != null)
					{
						return this.ContainsNamespace(declaringType.Resolve());
					}

					return this.namespaces.Contains(typeDeclaration.Namespace);
				}
			}
		}
	}
}
