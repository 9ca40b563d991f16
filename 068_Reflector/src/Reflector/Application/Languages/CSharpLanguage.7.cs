/*
 * Turns code-model elements into formatted C# text for the language writer. It covers labeled
 * statements, documentation comments, declaring-type and declaring-assembly properties, and method
 * bodies. One-line descriptions of field, method, property and event references are built in a
 * separate TextFormatter, and char and string literals share one escaping routine. The remaining
 * members are predicates over declarations, types and expressions, plus a decoder that folds the
 * arguments of the attribute GetMethodImplAttribute finds into an integer flag set, which
 * IsInternalCall tests. Method bodies swap in a fresh NameTable and set the methodBody flag while
 * they are written, then restore both.
 */
using App.Resources;
using Reflector;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Reflector.Application.Languages
{
	internal partial class CSharpLanguage : ILanguage
	{
		private partial class LanguageWriter : ILanguageWriter
		{
			/// <summary>
			/// Writes the label one level outdented, then a separator fragment. With an inner
			/// statement, that statement follows on the next line after re-indenting; without one,
			/// a terminator fragment is written. Both branches call WriteIndent, so the outdent is
			/// always balanced.
			/// </summary>
			private void WriteLabeledStatement(ILabeledStatement statement, IFormatter formatter)
			{
				formatter.WriteOutdent();
				this.WriteDeclaration(statement.Name, formatter);
				formatter.Write(StringTable2.ReadFragment294Len2());
				if (statement.Statement != null)
				{
					formatter.WriteLine();
					formatter.WriteIndent();
					this.WriteStatement(statement.Statement, formatter);
				}
				else
				{
					formatter.Write(StringTable2.ReadFragment1268Len2());
					formatter.WriteIndent();
					formatter.WriteLine();
				}
			}

			/// <summary>
			/// Writes nothing unless the configuration entry matches the table value; null or empty
			/// documentation also writes nothing. Each text line becomes its own comment line: the
			/// prefix, then the line.
			/// </summary>
			private void WriteDocumentation(IDocumentationProvider value, IFormatter formatter)
			{
				if (this.configuration[StringTable2.ReadSegment884x34()] == StringTable2.TextAt11400Len8())
				{
					string documentation = value.Documentation;
					if (documentation != null && documentation.Length > 0)
					{
						using (StringReader reader = new StringReader(documentation))
						{
							// Peek returns -1 only at the end of the text, so "a\n" yields one
							// comment line while "a\n\n" yields two, the second empty.
							while (reader.Peek() != -1)
							{
								string text = reader.ReadLine();
								// TrimStart with an empty array strips leading white space, so
								// source indentation is dropped; trailing spaces stay.
								text = text.TrimStart(new char[0]);
								formatter.WriteComment(StringTable2.DocumentationCommentPrefix());
								formatter.WriteComment(text);
								formatter.WriteLine();
							}
						}
					}
				}
			}

			/// <summary>
			/// Writes the type's name with its resolution scope as one property.
			/// WriteDeclaringAssembly then adds the assembly property, or writes nothing when
			/// Helper finds no assembly reference.
			/// </summary>
			private void WriteDeclaringType(ITypeReference value, IFormatter formatter)
			{
				formatter.WriteProperty(StringTable2.Text171782Len28(), Helper.GetNameWithResolutionScope(value));
				this.WriteDeclaringAssembly(Helper.GetAssemblyReference(value), formatter);
			}

			private void WriteDeclaringAssembly(IAssemblyReference value, IFormatter formatter)
			{
				if (value != null)
				{
					// Name and version are joined with a separator only when both are non-null;
					// otherwise the reference's own ToString is used.
					string valueText = ((value.Name != null) && (value.Version != null)) ? value.Name + StringTable2.ReadFragment23602Len20() + value.Version.ToString() : value.ToString();
					formatter.WriteProperty(StringTable2.TextAt3592Len16(), valueText);
				}
			}

			/// <summary>
			/// Gives the description builders one shared way to render declaring types.
			/// </summary>
			private static string GetTypeReferenceDescription(ITypeReference value)
			{
				return Helper.GetNameWithResolutionScope(value);
			}

			/// <summary>
			/// Builds the text in a fresh TextFormatter, so nothing reaches the writer's main
			/// output; the result is that formatter's ToString. The order is field type, separator,
			/// declaring type, member separator, field name, terminator.
			/// </summary>
			private string GetFieldReferenceDescription(IFieldReference value)
			{
				IFormatter formatter = new LanguageWriter.TextFormatter();
				this.WriteType(value.FieldType, formatter);
				formatter.Write(StringTable2.ReadFragment356Len2());
				formatter.Write(LanguageWriter.GetTypeReferenceDescription(value.DeclaringType as ITypeReference));
				formatter.Write(StringTable2.TextAt480Len2());
				formatter.WriteDeclaration(value.Name);
				formatter.Write(StringTable2.ReadFragment1268Len2());
				return formatter.ToString();
			}

			/// <summary>
			/// Constructors omit the return type and use the declaring type's short name from
			/// Helper.GetName as the method name. Other methods write the return type, the
			/// declaring type with resolution scope, and the method name. Both then share the
			/// generic arguments, the parameter list between two fragments, and the terminator.
			/// </summary>
			private string GetMethodReferenceDescription(IMethodReference value)
			{
				IFormatter formatter = new LanguageWriter.TextFormatter();
				if (IsConstructor(value))
				{
					formatter.Write(LanguageWriter.GetTypeReferenceDescription(value.DeclaringType as ITypeReference));
					formatter.Write(StringTable2.TextAt480Len2());
					formatter.Write(Helper.GetName(value.DeclaringType as ITypeReference));
				}
				else
				{
					this.WriteType(value.ReturnType.Type, formatter);
					formatter.Write(StringTable2.ReadFragment356Len2());
					formatter.Write(Helper.GetNameWithResolutionScope(value.DeclaringType as ITypeReference));
					formatter.Write(StringTable2.TextAt480Len2());
					formatter.Write(value.Name);
				}
				this.WriteGenericArgumentList(value.GenericArguments, formatter);
				formatter.Write(StringTable2.ReadFragment86Len2());
				this.WriteParameterDeclarationList(value.Parameters, formatter, null);
				// Variable-argument methods get an extra keyword after the parameters. The
				// separator before it is written only when at least one parameter exists, so a
				// parameterless method shows just the keyword.
				if (value.CallingConvention == MethodCallingConvention.VariableArguments)
				{
					if (value.Parameters.Count > 0) formatter.Write(StringTable2.ReadFragment932Len4());
					formatter.WriteKeyword(StringTable2.DecodeSpan171070x18());
				}
				formatter.Write(StringTable2.ReadFragment204Len2());
				formatter.Write(StringTable2.ReadFragment1268Len2());
				return formatter.ToString();
			}

			/// <summary>
			/// Same shape as the field description, with the property type first. Indexed
			/// properties add their parameters, and the text ends with a separator and a fixed
			/// table text.
			/// </summary>
			private string GetPropertyReferenceDescription(IPropertyReference propertyReference)
			{
				IFormatter formatter = new LanguageWriter.TextFormatter();
				this.WriteType(propertyReference.PropertyType, formatter);
				formatter.Write(StringTable2.ReadFragment356Len2());
				string name = propertyReference.Name;
				// Only a property whose name equals this one table value is shown under the
				// replacement name; all others keep their own name.
				if (name == StringTable2.DecodeAt874Len8()) name = StringTable2.ReadTextAt11202Len8();
				formatter.Write(LanguageWriter.GetTypeReferenceDescription(propertyReference.DeclaringType as ITypeReference));
				formatter.Write(StringTable2.TextAt480Len2());
				formatter.WriteDeclaration(name);
				IParameterDeclarationCollection parameters = propertyReference.Parameters;
				// Parameters are written only when Count > 0, so ordinary properties get no empty
				// bracketing pair.
				if (parameters.Count > 0)
				{
					formatter.Write(StringTable2.ReadFragment290Len2());
					this.WriteParameterDeclarationList(parameters, formatter, null);
					formatter.Write(StringTable2.ReadFragment296Len2());
				}
				formatter.Write(StringTable2.ReadFragment356Len2());
				formatter.Write(StringTable2.GetTextAt170552());
				return formatter.ToString();
			}

			/// <summary>
			/// Starts with a keyword and separator before the event type; otherwise it matches the
			/// field description.
			/// </summary>
			private string GetEventReferenceDescription(IEventReference eventReference)
			{
				IFormatter formatter = new LanguageWriter.TextFormatter();
				formatter.WriteKeyword(StringTable2.DecodeAt91948Len10());
				formatter.Write(StringTable2.ReadFragment356Len2());
				this.WriteType(eventReference.EventType, formatter);
				formatter.Write(StringTable2.ReadFragment356Len2());
				formatter.Write(LanguageWriter.GetTypeReferenceDescription(eventReference.DeclaringType as ITypeReference));
				formatter.Write(StringTable2.TextAt480Len2());
				formatter.WriteDeclaration(eventReference.Name);
				formatter.Write(StringTable2.ReadFragment1268Len2());
				return formatter.ToString();
			}

			/// <summary>
			/// Wraps the char in a one-char string to reuse EscapeStringLiteral with '\'' as the
			/// active quote. A single quote therefore gets its escaped form, while a double quote
			/// is written plainly.
			/// </summary>
			private void WriteChar(char ch, IFormatter formatter)
			{
				string text = new string(new char[] { ch });
				text = LanguageWriter.EscapeStringLiteral(text, '\'');
				formatter.WriteLiteral(StringTable2.ReadSegment1230x2() + text + StringTable2.ReadSegment1230x2());
			}

			/// <summary>
			/// Escapes with '"' as the active quote, then chooses between two literal wrappings.
			/// </summary>
			private void WriteString(string text, IFormatter formatter)
			{
				text = LanguageWriter.EscapeStringLiteral(text, '"');
				// The alternate form applies only when the escaped text contains the TextAt80Len2
				// fragment and none remains after removing every Text89290Len4 fragment. Each
				// Text89290Len4 is then replaced by TextAt80Len2, and the text is framed by
				// VerbatimStringStart and StringSegment047. Anything else is framed by
				// StringSegment047 on both sides.
				if (text.IndexOf(StringTable2.TextAt80Len2()) != -1 && text.Replace(StringTable2.Text89290Len4(), "").IndexOf(StringTable2.TextAt80Len2()) == -1) text = StringTable2.VerbatimStringStart() + text.Replace(StringTable2.Text89290Len4(), StringTable2.TextAt80Len2()) + StringTable2.StringSegment047();
				else text = StringTable2.StringSegment047() + text + StringTable2.StringSegment047();
				formatter.WriteLiteral(text);
			}

			/// <summary>
			/// Walks the text one UTF-16 unit at a time into an invariant-culture StringWriter.
			/// Units with a switch case get fixed replacements, and their continue skips the range
			/// checks below.
			/// </summary>
			private static string EscapeStringLiteral(string text, char quote)
			{
				string text2;
				using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
				{
					for (int i = 0; i < text.Length; i++)
					{
						char ch = text[i];
						switch (ch)
						{
							case '\0':
							{
								writer.Write(StringTable2.DecodeSpan140820x4());
								continue;
							}
							case '\a':
							{
								writer.Write(StringTable2.GetTextAt110794());
								continue;
							}
							case '\b':
							{
								writer.Write(StringTable2.GetTextAt140714());
								continue;
							}
							case '\t':
							{
								writer.Write(StringTable2.GetTextAt140648());
								continue;
							}
							case '\n':
							{
								writer.Write(StringTable2.Text53692Len4());
								continue;
							}
							case '\v':
							{
								writer.Write(StringTable2.GetTextAt25112());
								continue;
							}
							case '\f':
							{
								writer.Write(StringTable2.GetTextAt110866());
								continue;
							}
							case '\r':
							{
								writer.Write(StringTable2.GetTextAt53686());
								continue;
							}
							// A double quote is escaped only when it is the active quote; inside a
							// char literal it is written plain. The single-quote case mirrors
							// this.
							case '"':
							{
								writer.Write((quote == '"') ? StringTable2.GetTextAt142322() : StringTable2.StringSegment047());
								continue;
							}
							case '\'':
							{
								writer.Write((quote == '\'') ? StringTable2.GetTextAt79554() : StringTable2.ReadSegment1230x2());
								continue;
							}
							case '\\':
							{
								writer.Write(StringTable2.Text89290Len4());
								continue;
							}
							// U+2028 and U+2029 become a prefix plus the code unit formatted with
							// the table format string under the invariant culture.
							case '\x2028':
							case '\x2029':
							{
								writer.Write(StringTable2.GetTextAt110964() + ((ushort)ch).ToString(StringTable2.ReadTextAt3968Len4(), CultureInfo.InvariantCulture));
								continue;
							}
						}
						// The remaining units below 0x20 or in 0x7F–0xFF get the GetTextAt126726
						// prefix plus the formatted code. For example, U+00E9 takes this path,
						// while 'A' (0x41) falls to the plain write at the end.
						ushort num2 = ch;
						if (num2 < 0x20 || (num2 > 0x7e && num2 < 0x100))
						{
							writer.Write(StringTable2.GetTextAt126726() + ((ushort)ch).ToString(StringTable2.ReadTextAt3968Len4(), CultureInfo.InvariantCulture));
						}
						else if (num2 >= 0xd800 && num2 <= 0xdfff)
						{
							writer.Write(StringTable2.GetTextAt110964() + ((ushort)ch).ToString(StringTable2.ReadTextAt3968Len4(), CultureInfo.InvariantCulture));
							i++;
							if (i >= text.Length)
							{
								break;
							}
							ch = text[i];
							writer.Write(StringTable2.GetTextAt110964() + ((ushort)ch).ToString(StringTable2.ReadTextAt3968Len4(), CultureInfo.InvariantCulture));
						}
						else
						{
							writer.Write(ch);
						}
					}
					text2 = writer.ToString();
				}
				return text2;
			}

			/// <summary>
			/// Saves the caller's brackets flag, forces it true for this expression, then restores
			/// it, so nested writes see the right value.
			/// </summary>
			private void WriteTargetExpression(IExpression expression, IFormatter formatter)
			{
				bool brackets = this.brackets;
				this.brackets = true;
				this.WriteExpression(expression, formatter);
				this.brackets = brackets;
			}

			/// <summary>
			/// When the target is a variable reference whose resolved type is a pointer, writes the
			/// GetTextAt5958 separator. Every other case writes TextAt480Len2, the same separator
			/// the description builders use.
			/// </summary>
			private void WriteTargetSeparator(IExpression expression, IFormatter formatter)
			{
				IVariableReferenceExpression item = expression as IVariableReferenceExpression;
				if (item != null)
				{
					IPointerType variableType = item.Variable.Resolve().VariableType as IPointerType;
					if (variableType != null)
					{
						formatter.Write(StringTable2.GetTextAt5958());
						return;
					}
				}
				formatter.Write(StringTable2.TextAt480Len2());
			}

			private void WriteVariableIdentifier(int identifier, IFormatter formatter)
			{
			}


			/// <summary>
			/// Array.IndexOf is an exact, case-sensitive match against keywords; a matching name
			/// gets the prefix fragment before it.
			/// </summary>
			private void WriteIdentifier(string name, IFormatter formatter)
			{
				if (Array.IndexOf<string>(keywords, name) != -1) formatter.Write(StringTable2.ReadFragment23226Len2());
				formatter.Write(name);
			}

			/// <summary>
			/// Same keyword rule, but the name goes out through WriteReference together with its
			/// description and target.
			/// </summary>
			private void WriteIdentifier(string name, string description, object target, IFormatter formatter)
			{
				if (Array.IndexOf<string>(keywords, name) != -1) formatter.Write(StringTable2.ReadFragment23226Len2());
				formatter.WriteReference(name, description, target);
			}

			/// <summary>
			/// Same keyword rule, for plain declarations.
			/// </summary>
			private void WriteDeclaration(string name, IFormatter formatter)
			{
				if (Array.IndexOf<string>(keywords, name) != -1) formatter.Write(StringTable2.ReadFragment23226Len2());
				formatter.WriteDeclaration(name);
			}

			/// <summary>
			/// Same keyword rule, for declarations that carry a target object.
			/// </summary>
			private void WriteDeclaration(string name, object target, IFormatter formatter)
			{
				if (Array.IndexOf<string>(keywords, name) != -1) formatter.Write(StringTable2.ReadFragment23226Len2());
				formatter.WriteDeclaration(name, target);
			}

			/// <summary>
			/// Needs the same configuration entry that HasMethodBody checks, plus a non-null body;
			/// otherwise it writes a terminator fragment and returns. When Optimization4OrGreater
			/// holds, ComByRefFinder walks the whole block and fills m_ComRefTable before any
			/// statement is written.
			/// </summary>
			private void WriteMethodBody(IBlockStatement statement, IMethodDeclaration context)
			{
				LanguageWriter.ComByRefFinder comByRefFinder;
				if (this.configuration[StringTable2.ReadSegment14134x50()] == StringTable2.TextAt11400Len8() && statement != null)
				{
					// needed for optimization 4+
					if (this.Optimization4OrGreater)
					{
						comByRefFinder = new LanguageWriter.ComByRefFinder();
						comByRefFinder.VisitBlockStatement(statement);
						comByRefFinder.AddComRefVariables(this.m_ComRefTable);
					}
					formatter.WriteLine();
					// The opening fragment is written inside the scope from scoper.IlOffsetWeak(0)
					// only if the body is empty or its first statement does not start at IL offset
					// 0. Otherwise the using receives null, which C# allows and disposes nothing.
					using ((statement.Statements.Count == 0 || statement.Statements[0].StartIlOffset != 0) ? scoper.IlOffsetWeak(0) : null)
					{
						formatter.Write(StringTable2.ReadFragment442Len2());
					}
				}
				else
				{
					formatter.Write(StringTable2.ReadFragment1268Len2());
					return;
				}
				this.formatter.WriteLine();
				this.formatter.WriteIndent();
				// The body is written with a fresh NameTable for this method and methodBody set
				// true; both prior values are restored afterward so enclosing output is
				// unaffected.
				NameTable oldNameTable = this.nameTable;
				this.nameTable = new NameTable(context);
				bool methodBody = this.methodBody;
				this.methodBody = true;
				this.WriteStatement(statement, this.formatter);
				this.nameTable = oldNameTable;
				this.methodBody = methodBody;
				formatter.WriteOutdent();
				// The closing fragment is written inside the scope returned by
				// scoper.DefinitionEnd().
				using (scoper.DefinitionEnd())
				{
					formatter.Write(StringTable2.TextAt446Len2());
				}
				formatter.WriteLine();
			}

			/// <summary>
			/// Applies only to a Family-visibility method with the table name and exactly one body
			/// statement; every other case returns null to mean no rewrite. A lone base call
			/// becomes an empty block. A try whose finally holds only that call is unwrapped. For
			/// example, try { A(); } finally { base call } becomes { A(); }. With catch clauses or
			/// a non-empty fault block, a new try keeps the try, fault and catches but gets an
			/// empty finally.
			/// </summary>
			private IBlockStatement TranslateFinalizeBody(IBlockStatement value, IMethodDeclaration methodDeclaration)
			{
				if ((methodDeclaration.Visibility == MethodVisibility.Family) && (methodDeclaration.Name == StringTable2.GetTextAt85620()) && (value != null) && (value.Statements.Count == 1))
				{
					if (this.IsBaseFinalizeInvoke(value.Statements[0]))
					{
						return new BlockStatement();
					}
					ITryCatchFinallyStatement statement = value.Statements[0] as ITryCatchFinallyStatement;
					if ((statement != null) && (statement.Finally != null) && (statement.Finally.Statements.Count == 1) && this.IsBaseFinalizeInvoke(statement.Finally.Statements[0]))
					{
						BlockStatement item = new BlockStatement();
						if ((statement.CatchClauses.Count == 0) && (statement.Fault.Statements.Count == 0))
						{
							item.Statements.AddRange(statement.Try.Statements);
							return item;
						}
						TryCatchFinallyStatement statement3 = new TryCatchFinallyStatement();
						statement3.Try = statement.Try;
						statement3.Fault = statement.Fault;
						statement3.Finally = new BlockStatement();
						foreach (ICatchClause clause in statement.CatchClauses)
						{
							statement3.CatchClauses.Add(clause);
						}
						item.Statements.Add(statement3);
						return item;
					}
				}
				return null;
			}

			/// <summary>
			/// True only for an expression statement that invokes, with zero arguments, a method on
			/// a base reference whose name equals the table name TranslateFinalizeBody checks.
			/// </summary>
			private bool IsBaseFinalizeInvoke(IStatement statement)
			{
				IExpressionStatement statement2 = statement as IExpressionStatement;
				if (statement2 != null)
				{
					IMethodInvokeExpression expression = statement2.Expression as IMethodInvokeExpression;
					if ((expression != null) && (expression.Arguments.Count == 0))
					{
						IMethodReferenceExpression method = expression.Method as IMethodReferenceExpression;
						if (method != null)
						{
							IBaseReferenceExpression target = method.Target as IBaseReferenceExpression;
							if ((target != null) && (method.Method.Name == StringTable2.GetTextAt85620()))
							{
								return true;
							}
						}
					}
				}
				return false;
			}

			/// <summary>
			/// A null value counts as a null target. A type reference counts when it matches the
			/// table name in the empty namespace. It also counts when it equals the declaring type
			/// being written and the identifier is valid in the name table, or no name table is
			/// active. Every other expression is false.
			/// </summary>
			private bool IsNullTarget(IExpression value, string identifier)
			{
				if (value != null)
				{
					ITypeReferenceExpression expression = value as ITypeReferenceExpression;
					if (expression != null)
					{
						if (LanguageWriter.IsType(expression.Type, string.Empty, StringTable2.ReadTextAt11272Len16()))
						{
							return true;
						}
						if ((this.declaringType != null) && this.declaringType.Equals(expression.Type))
						{
							if ((this.nameTable == null) || this.nameTable.IsValid(identifier))
							{
								return true;
							}
						}
					}
					return false;
				}
				return true;
			}

			/// <summary>
			/// True when any attribute's constructor type matches the table namespace and name.
			/// </summary>
			private bool IsDllImport(IMethodDeclaration value)
			{
				return (LanguageWriter.GetCustomAttribute(value, StringTable2.DecodeAt72980Len60(), StringTable2.DecodeAt72238Len36()) != null);
			}

			/// <summary>
			/// Tests bit 0x1000 of the combined flags, which GetMethodImplAttributeValue yields as
			/// 4096 for one recognised field name or via a literal. No attribute gives 0, so the
			/// result is false.
			/// </summary>
			private bool IsInternalCall(IMethodDeclaration value)
			{
				return ((LanguageWriter.GetMethodImplAttribute(value) & 0x1000) == 0x1000);
			}

			/// <summary>
			/// Runs UnsafeVisitor over the whole declaration and returns its flag; a null
			/// declaration is not unsafe.
			/// </summary>
			private bool IsUnsafe(IMethodDeclaration value)
			{
				if (value != null)
				{
					LanguageWriter.UnsafeVisitor visitor = new LanguageWriter.UnsafeVisitor();
					visitor.VisitMethodDeclaration(value);
					return visitor.IsUnsafe;
				}
				return false;
			}

			/// <summary>
			/// The field counterpart, with the same visitor.
			/// </summary>
			private bool IsUnsafe(IFieldDeclaration value)
			{
				LanguageWriter.UnsafeVisitor visitor = new LanguageWriter.UnsafeVisitor();
				visitor.VisitFieldDeclaration(value);
				return visitor.IsUnsafe;
			}

			/// <summary>
			/// The method must sit on a non-interface type and have special and runtime-special
			/// names, the table name, no parameters, no abstract flag and no body. It is then true
			/// if any attribute on the declaring type matches the table type.
			/// </summary>
			private bool IsComImportConstructor(IMethodDeclaration methodDeclaration, ITypeDeclaration typeDeclaration)
			{
				ITypeDeclaration declaration = (methodDeclaration.DeclaringType as ITypeReference).Resolve();
				if ((!declaration.Interface && methodDeclaration.SpecialName) && (methodDeclaration.RuntimeSpecialName && (methodDeclaration.Name == StringTable2.ReadFragment74750Len10())) && ((methodDeclaration.Parameters.Count == 0) && (!methodDeclaration.Abstract && (methodDeclaration.Body == null))))
				{
					foreach (ICustomAttribute attribute in declaration.Attributes)
					{
						if (LanguageWriter.IsType(attribute.Constructor.DeclaringType, StringTable2.DecodeAt72980Len60(), StringTable2.DecodeSpan139440x36()))
						{
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Only a type reference that resolves to an interface is true; unresolvable references
			/// and any other IType give false.
			/// </summary>
			private static bool IsInterface(IType value)
			{
				ITypeReference reference = value as ITypeReference;
				if (reference != null)
				{
					ITypeDeclaration declaration = reference.Resolve();
					if (declaration == null)
					{
						return false;
					}
					return declaration.Interface;
				}
				return false;
			}

			/// <summary>
			/// Needs exactly one override and a '.' at index 1 or later. Starting the search at 1
			/// means a dot only at index 0 does not count: "IDisposable.Dispose" matches, ".ctor"
			/// does not.
			/// </summary>
			private static bool IsInterfaceImplementation(IMethodDeclaration value)
			{
				return ((value.Overrides.Count == 1) && (value.Name.IndexOf('.', 1) != -1));
			}

			/// <summary>
			/// True when the visitor counts zero references to the catch variable inside its
			/// clause.
			/// </summary>
			private bool IsEmptyCatchClauseName(ICatchClause catchClause)
			{
				LanguageWriter.VariableReferenceCountVisitor visitor = new LanguageWriter.VariableReferenceCountVisitor();
				visitor.VisitCatchClause(catchClause);
				return visitor.GetVariableReferenceCount(catchClause.Variable) == 0;
			}

			/// <summary>
			/// For each matching attribute that has arguments, the first argument must be the table
			/// field on the table type, or a literal equal to boxed int 0. Equals(0) fails for a
			/// boxed short or long zero; attributes without arguments are skipped.
			/// </summary>
			private bool IsSequentialLayout(ITypeDeclaration typeDeclaration)
			{
				foreach (ICustomAttribute attribute in typeDeclaration.Attributes)
				{
					if (LanguageWriter.IsType(attribute.Constructor.DeclaringType, StringTable2.DecodeAt72980Len60(), StringTable2.DecodeSpan20682x42()))
					{
						if (attribute.Arguments.Count > 0)
						{
							IFieldReferenceExpression expression = attribute.Arguments[0] as IFieldReferenceExpression;
							if (((expression != null) && (expression.Field.Name == StringTable2.DecodeSpan138562x20())) && LanguageWriter.IsType(expression.Field.DeclaringType, StringTable2.DecodeAt72980Len60(), StringTable2.DecodeSpan138242x20()))
							{
								return true;
							}
							ILiteralExpression expression2 = attribute.Arguments[0] as ILiteralExpression;
							if ((expression2 != null) && (expression2.Value != null) && expression2.Value.Equals(0))
							{
								return true;
							}
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Non-interfaces return false without scanning attributes.
			/// </summary>
			private bool IsComInterface(ITypeDeclaration typeDeclaration)
			{
				if (typeDeclaration.Interface)
				{
					foreach (ICustomAttribute attribute in typeDeclaration.Attributes)
					{
						if (LanguageWriter.IsType(attribute.Constructor.DeclaringType, StringTable2.DecodeAt72980Len60(), StringTable2.TextAt138048Len26()))
						{
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Only sbyte, short, int and long literals are checked: int -5 is true, double -1.0 is
			/// false, and non-literals are false.
			/// </summary>
			private bool IsNegativeNumber(IExpression expression)
			{
				ILiteralExpression expression2 = expression as ILiteralExpression;
				if (expression2 != null)
				{
					if (expression2.Value is sbyte)
					{
						sbyte num = (sbyte) expression2.Value;
						return (num < 0);
					}
					if (expression2.Value is short)
					{
						short num2 = (short) expression2.Value;
						return (num2 < 0);
					}
					if (expression2.Value is int)
					{
						int num3 = (int) expression2.Value;
						return (num3 < 0);
					}
					if (expression2.Value is long)
					{
						long num4 = (long) expression2.Value;
						return (num4 < 0L);
					}
				}
				return false;
			}

			/// <summary>
			/// Only the pre-increment and pre-decrement operators count; post forms and other
			/// operators are false.
			/// </summary>
			private bool IsPreUnaryExpression(IExpression expression)
			{
				IUnaryExpression expression2 = expression as IUnaryExpression;
				if (expression2 != null)
				{
					switch (expression2.Operator)
					{
						case UnaryOperator.PreDecrement:
						case UnaryOperator.PreIncrement:
						{
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// The same test for dynamic unary expressions.
			/// </summary>
			private bool IsPreDynamicUnaryExpression(IExpression expression)
			{
				IDynamicUnaryExpression expression2 = expression as IDynamicUnaryExpression;
				if (expression2 != null)
				{
					switch (expression2.Operator)
					{
						case UnaryOperator.PreDecrement:
						case UnaryOperator.PreIncrement:
						{
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Compares name first, then namespace, both exact. Required and optional modifiers are
			/// unwrapped recursively, so a wrapped type matches like its element type; any other
			/// IType is false.
			/// </summary>
			private static bool IsType(IType value, string namespaceName, string name)
			{
				ITypeReference reference = value as ITypeReference;
				if (reference != null)
				{
					if (reference.Name != name)
					{
						return false;
					}
					return (reference.Namespace == namespaceName);
				}
				IRequiredModifier modifier = value as IRequiredModifier;
				if (modifier != null)
				{
					return LanguageWriter.IsType(modifier.ElementType, namespaceName, name);
				}
				IOptionalModifier modifier2 = value as IOptionalModifier;
				if (modifier2 != null)
				{
					return LanguageWriter.IsType(modifier2.ElementType, namespaceName, name);
				}
				return false;
			}

			/// <summary>
			/// A reference is anonymous if its name has the first prefix and contains the fragment,
			/// or has the second prefix. Generic arguments and array element types are searched
			/// recursively, so an array or generic of such a type also counts.
			/// </summary>
			private static bool IsAnonymousType(IType value)
			{
				ITypeReference reference = value as ITypeReference;
				if (reference != null)
				{
					if (reference.Name.StartsWith(StringTable2.DecodeAt137582Len24()) && (reference.Name.IndexOf(StringTable2.ReadTextAt1672Len4()) >= 0)) return true;
					if (reference.Name.StartsWith(StringTable2.DecodeAt137058Len36())) return true;

					if (reference.GenericArguments.Count > 0)
					{
						for (int i = 0; i < reference.GenericArguments.Count; i++)
						{
							if (LanguageWriter.IsAnonymousType(reference.GenericArguments[i])) return true;
						}
					}
				}

				IArrayType arrayType = value as IArrayType;
				if ((arrayType != null) && LanguageWriter.IsAnonymousType(arrayType.ElementType)) return true;

				return false;
			}

			/// <summary>
			/// Returns the first matching attribute in collection order, or null when none matches.
			/// </summary>
			private static ICustomAttribute GetCustomAttribute(ICustomAttributeProvider value, string namespaceName, string name)
			{
				foreach (ICustomAttribute attribute in value.Attributes)
				{
					IType declaringType = attribute.Constructor.DeclaringType;
					if (LanguageWriter.IsType(declaringType, namespaceName, name))
					{
						return attribute;
					}
				}
				return null;
			}

			/// <summary>
			/// False whenever the configuration entry does not match, even if the method has a
			/// body.
			/// </summary>
			private bool HasMethodBody(IMethodDeclaration value)
			{
				if (this.configuration[StringTable2.ReadSegment14134x50()] == StringTable2.TextAt11400Len8())
				{
					return (value.Body != null);
				}
				return false;
			}

			/// <summary>
			/// ORs the flags from the first argument with the code type from named arguments; 0
			/// when the attribute is absent.
			/// </summary>
			private static int GetMethodImplAttribute(IMethodDeclaration value)
			{
				ICustomAttribute customAttribute = LanguageWriter.GetCustomAttribute(value, StringTable2.ReadSegment80902x62(), StringTable2.ReadSegment136800x38());
				if (customAttribute != null)
				{
					return (LanguageWriter.GetMethodImplAttributeValue(customAttribute.Arguments[0]) | LanguageWriter.GetMethodImplAttributeMethodCodeType(customAttribute));
				}
				return 0;
			}

			/// <summary>
			/// Literals are cast to int, bitwise-or nodes are combined recursively, recognised
			/// field names map to fixed values, and casts are unwrapped. For example, fields
			/// mapping to 4 and 128 joined by | give 132. An unrecognised field name falls through
			/// to the cast check, then throws NotSupportedException naming the expression type.
			/// </summary>
			private static int GetMethodImplAttributeValue(IExpression expression)
			{
				ILiteralExpression expression2 = expression as ILiteralExpression;
				if (expression2 != null)
				{
					return (int) expression2.Value;
				}
				IBinaryExpression expression3 = expression as IBinaryExpression;
				if ((expression3 != null) && (expression3.Operator == BinaryOperator.BitwiseOr))
				{
					return (LanguageWriter.GetMethodImplAttributeValue(expression3.Left) | LanguageWriter.GetMethodImplAttributeValue(expression3.Right));
				}
				IFieldReferenceExpression expression4 = expression as IFieldReferenceExpression;
				if (expression4 != null)
				{
					string fieldName = expression4.Field.Name;
					if (fieldName != null)
					{
						if (fieldName == StringTable2.ReadSegment67304x18())
							return 4;
						if (fieldName == StringTable2.ReadSegment136226x24())
							return 32;
						if (fieldName == StringTable2.ReadSegment91158x22())
							return 128;
						if (fieldName == StringTable2.ReadSegment135794x20())
							return 8;
						if (fieldName == StringTable2.ReadSegment71496x14())
							return 0;
						if (fieldName == StringTable2.ReadSegment78476x24())
							return 4096;
						if (fieldName == StringTable2.ReadSegment134838x20())
							return 16;
						if (fieldName == StringTable2.MethodImplOptionName())
							return 64;
					}
				}
				ICastExpression expression5 = expression as ICastExpression;
				if (expression5 != null)
				{
					return LanguageWriter.GetMethodImplAttributeValue(expression5.Expression);
				}
				throw new NotSupportedException(expression.GetType().Name);
			}

			/// <summary>
			/// Scans every argument for a member initializer on the table-named field and maps its
			/// value's field name to 3, 1, 2 or 0. The first recognised match wins, unrecognised
			/// names keep the scan going, and no match yields 0. With flags 4096 and code type 3,
			/// the caller's OR gives 4099, which still has bit 0x1000 set.
			/// </summary>
			private static int GetMethodImplAttributeMethodCodeType(ICustomAttribute customAttribute)
			{
				for (int i = 0; i < customAttribute.Arguments.Count; i++)
				{
					IMemberInitializerExpression expression = customAttribute.Arguments[i] as IMemberInitializerExpression;
					if (expression != null)
					{
						IFieldReference member = expression.Member as IFieldReference;
						if ((member != null) && (member.Name == StringTable2.ReadSegment133910x28()))
						{
							IFieldReferenceExpression expression2 = expression.Value as IFieldReferenceExpression;
							if (expression2 != null)
							{
								string fieldName = expression2.Field.Name;
								if (fieldName != null)
								{
									if (fieldName == StringTable2.ReadSegment15620x14())
										return 3;

									if (fieldName == StringTable2.TextAt133406Len12())
										return 1;

									if (fieldName == StringTable2.ReadSegment133370x10())
										return 2;

									if (fieldName == StringTable2.ReadSegment5390x4())
										return 0;
								}
							}
						}
					}
				}
				return 0;
			}
		}
	}
}
