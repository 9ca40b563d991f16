/*
 * Renders code-model expression nodes as Visual Basic source text through an IFormatter, as one
 * part of the nested LanguageWriter class. Each Write method emits keywords (most read from
 * StringTable2), punctuation and spacing, then recurses into WriteExpression, WriteType or
 * WriteStatement for child nodes. Names of types, fields and methods go through WriteReference
 * with a description and a target object, so the formatter can tie the text to its definition. The
 * methods share the writer's configuration, scoper, showBrackets, fullyQualifiedTypeNames and
 * specialTypeNames state. Query expressions pass from WriteQueryExpression to the body, then to
 * each clause and the final operation, and may recurse through a continuation.
 */
namespace Reflector.Application.Languages;

using System;
using App.Resources;
using Reflector;
using Reflector.CodeModel;

internal partial class VisualBasicLanguage
{
	internal partial class LanguageWriter
	{
		#region Write functions

		/// <summary>
		/// Writes an object creation with optional constructor arguments and an optional object or
		/// collection initializer. For an anonymous type that has initializers the type name is
		/// left out, because the member list alone describes the type.
		/// </summary>
		private void WriteObjectCreateExpression(IObjectCreateExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.ReadFragment5280Len6());
			bool anonymousType = IsAnonymousType(value.Type);
			bool hasArguments = value.Arguments.Count > 0;
			bool hasInitializers = value.Initializer != null && value.Initializer.Expressions.Count > 0;

			if (!anonymousType || !hasInitializers)
			{
				formatter.Write(" ");

				if (value.Constructor != null)
				{
					// With a resolved constructor, the type name is written as a reference whose
					// description and target are the constructor rather than the type.
					WriteTypeReference((ITypeReference) value.Type, formatter, GetMethodReferenceDescription(value.Constructor), value.Constructor);
				}
				else
				{
					WriteType(value.Type, formatter);
				}
			}

			// showBrackets forces an empty "()" even when there are no arguments; without it a
			// parameterless creation has no parentheses.
			if (hasArguments || showBrackets)
			{
				formatter.Write("(");
				WriteExpressionList(value.Arguments, formatter);
				formatter.Write(")");
			}

			if (hasInitializers)
			{
				formatter.Write(" ");

				// Object initializers list members; any other initializer is written as a
				// collection after "From ".
				if (IsObjectInitializer(value))
				{
					formatter.Write("{");

					formatter.WriteLine();
					formatter.WriteIndent();

					for (int i = 0; i < value.Initializer.Expressions.Count; i++)
					{
						// The cast assumes that every initializer of an object initializer is a
						// member assignment; any other node type throws InvalidCastException here.
						IMemberInitializerExpression expression = (IMemberInitializerExpression) value.Initializer.Expressions[i];
						formatter.Write(".");
						WriteMemberReference(expression.Member, formatter);
						formatter.Write(" = ");
						WriteExpression(expression.Value, formatter);

						// A comma goes after each member except the last, so three members give
						// two commas.
						if (i != value.Initializer.Expressions.Count - 1)
						{
							formatter.Write(",");
						}

						// Each member line ends with " _", the line-continuation marker, so the
						// multi-line initializer still parses as one logical line.
						formatter.Write(" _");
						formatter.WriteLine();
					}
					
					formatter.WriteOutdent();
					formatter.Write("}");
				}
				else
				{
					formatter.Write("From ");
					WriteExpression(value.Initializer, formatter);
				}
			}
		}

		/// <summary>
		/// Writes a type-of expression, adding an open generic argument list when the type has
		/// generic parameters but is not a constructed instance.
		/// </summary>
		private void WriteTypeOfExpression(ITypeOfExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt34386Len14());
			formatter.Write("(");
			WriteType(value.Type, formatter);

			ITypeReference tr = value.Type as ITypeReference;
			// A reference with generic arguments but no GenericType is the generic definition
			// itself, not an instantiation of it.
			if (tr != null && tr.GenericArguments.Count > 0 && tr.GenericType == null)
			{
				// open-generic type reference.
				formatter.Write("(");
				formatter.WriteKeyword((string) StringTable2.TextAt28822Len4());
				formatter.Write(" ");
				// Writes one comma fewer than the argument count, the form for unbound type
				// arguments: two arguments give one comma and three give two.
				for (int i = 0; i < tr.GenericArguments.Count - 1; i++)
				{
					// Write an empty space for each generic arg int list
					formatter.Write(",");
				}
				formatter.Write(")");
			}

			formatter.Write(")");
		}

		/// <summary>
		/// Writes the declaring type, a dot and a linked field name, followed by the optional type
		/// after a comma.
		/// </summary>
		private void WriteFieldOfExpression(IFieldOfExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt21448Len16());
			formatter.Write("(");
			WriteType(value.Field.DeclaringType, formatter);
			formatter.Write(".");
			formatter.WriteReference(value.Field.Name, GetFieldReferenceDescription(value.Field), value.Field);

			if (value.Type != null)
			{
				formatter.Write(", ");
				WriteType(value.Type, formatter);
			}

			formatter.Write(")");
		}

		/// <summary>
		/// Same layout as WriteFieldOfExpression, but for a method; the method name links to the
		/// method so the formatter can resolve it.
		/// </summary>
		private void WriteMethodOfExpression(IMethodOfExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt20898Len18());
			formatter.Write("(");
			WriteType(value.Method.DeclaringType, formatter);
			formatter.Write(".");
			formatter.WriteReference(value.Method.Name, GetMethodReferenceDescription(value.Method), value.Method);

			if (value.Type != null)
			{
				formatter.Write(", ");
				WriteType(value.Type, formatter);
			}

			formatter.Write(")");
		}

		private void WriteTypeOfTypedReferenceExpression(ITypeOfTypedReferenceExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt188278Len18());
			formatter.Write("(");
			WriteExpression(value.Expression, formatter);
			formatter.Write(")");
		}

		/// <summary>
		/// Takes two operands, the typed-reference expression and the target type, whereas the
		/// type-of variant takes only the expression.
		/// </summary>
		private void WriteValueOfTypedReferenceExpression(IValueOfTypedReferenceExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt2510Len20());
			formatter.Write("(");
			WriteExpression(value.Expression, formatter);
			formatter.Write(", ");
			WriteType(value.TargetType, formatter);
			formatter.Write(")");
		}

		private void WriteTypedReferenceCreateExpression(ITypedReferenceCreateExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt147518Len18());
			formatter.Write("(");
			WriteExpression(value.Expression, formatter);
			formatter.Write(")");
		}

		/// <summary>
		/// The member is written without a leading dot and joined to its value by " := ".
		/// </summary>
		private void WriteMemberInitializerExpression(IMemberInitializerExpression value, IFormatter formatter)
		{
			WriteMemberReference(value.Member, formatter);
			formatter.Write(" := ");
			WriteExpression(value.Value, formatter);
		}

		/// <summary>
		/// Chooses the writer by the runtime interface of the reference; a reference that is none
		/// of the four kinds writes nothing.
		/// </summary>
		private void WriteMemberReference(IMemberReference value, IFormatter formatter)
		{
			IFieldReference fr = value as IFieldReference;
			if (fr != null)
			{
				WriteFieldReference(fr, formatter);
			}

			IMethodReference mr = value as IMethodReference;
			if (mr != null)
			{
				WriteMethodReference(mr, formatter);
			}

			IPropertyReference pr = value as IPropertyReference;
			if (pr != null)
			{
				WritePropertyReference(pr, formatter);
			}

			IEventReference er = value as IEventReference;
			if (er != null)
			{
				WriteEventReference(er, formatter);
			}
		}

		/// <summary>
		/// Writes a delegate creation as the keyword and delegate type, then "AddressOf" and the
		/// target and method in parentheses, so the target expression qualifies the method name.
		/// </summary>
		private void WriteDelegateCreateExpression(IDelegateCreateExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt31738Len8());
			WriteTypeReference(value.DelegateType, formatter);
			formatter.Write("(");
			formatter.WriteKeyword("AddressOf");
			formatter.WriteKeyword(" ");
			WriteTargetExpression(value.Target, formatter);
			formatter.Write(".");
			WriteMethodReference(value.Method, formatter);
			formatter.Write(")");
		}

		/// <summary>
		/// Opens an anonymous-method scope on the scoper for the captured declaration; it is
		/// disposed after the closing keyword is written.
		/// </summary>
		private void WriteAnonymousMethodExpression(IAnonymousMethodExpression value, IFormatter formatter)
		{
			using (scoper.StartAnonymousMethod(value.CapturedMethodDeclaration))
			{
				bool hasNamedParameters = false;

				// Parameters are written only when at least one has a non-empty name; a list whose
				// names are all null or empty writes no parentheses.
				for (int i = 0; i < value.Parameters.Count; i++)
				{
					if ((value.Parameters[i].Name != null) && (value.Parameters[i].Name.Length > 0))
					{
						hasNamedParameters = true;
					}
				}

				formatter.WriteKeyword((string) StringTable2.TextAt770Len16());
				formatter.Write(" ");

				if (hasNamedParameters)
				{
					formatter.Write("(");
					WriteParameterDeclarationList(value.Parameters, formatter, this.configuration);
					formatter.Write(")");
					formatter.Write(" ");
				}

				formatter.WriteLine();
				formatter.WriteIndent();
				// The body is written as a statement between WriteIndent and WriteOutdent, so it
				// starts on its own indented line.
				WriteStatement(value.Body);
				formatter.WriteOutdent();
				scoper.DefinitionEnd();
				// The closing keyword is written inside the scope returned by DefinitionEnd, which
				// is disposed right after that keyword.
				using (scoper.DefinitionEnd())
				{
					formatter.WriteKeyword((string) StringTable2.TextAt210720Len24());
				}
			}
		}

		/// <summary>
		/// Writes a member-access target; for now it just delegates to WriteExpression.
		/// </summary>
		private void WriteTargetExpression(IExpression value, IFormatter formatter)
		{
			WriteExpression(value, formatter);
		}

		private void WriteThisReferenceExpression(IThisReferenceExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt1326Len4());
		}

		private void WriteAddressOfExpression(IAddressOfExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt198410Len20());
			WriteExpression(value.Expression, formatter);
		}

		/// <summary>
		/// Only the inner expression is written, so the by-reference mark does not show at the call
		/// site.
		/// </summary>
		private void WriteAddressReferenceExpression(IAddressReferenceExpression value, IFormatter formatter)
		{
			WriteExpression(value.Expression, formatter);
		}

		/// <summary>
		/// As with by-reference arguments, an out argument is written as its bare expression.
		/// </summary>
		private void WriteAddressOutExpression(IAddressOutExpression value, IFormatter formatter)
		{
			WriteExpression(value.Expression, formatter);
		}

		private void WriteAddressDereferenceExpression(IAddressDereferenceExpression value, IFormatter formatter)
		{
			// A dereference of an address-of collapses to the inner operand, so the code-model
			// form *(&x) is written as just x.
			if (value.Expression is IAddressOfExpression)
			{
				WriteExpression(((IAddressOfExpression) value.Expression).Expression, formatter);
			}
			else
			{
				WriteExpression(value.Expression, formatter);
			}
		}

		/// <summary>
		/// Writes the keyword, then the expression and the target type in parentheses;
		/// WriteArrayPostfix adds the array part of the target type.
		/// </summary>
		private void WriteTryCastExpression(ITryCastExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt197208Len14());
			formatter.Write("(");
			WriteExpression(value.Expression, formatter);
			formatter.Write(",");
			WriteType(value.TargetType, formatter);
			WriteArrayPostfix(value.TargetType, formatter);
			formatter.Write(")");
		}

		private void WriteCanCastExpression(ICanCastExpression value, IFormatter formatter)
		{
			// The keyword that separates expression and type is the same string-table entry used
			// for the identity-equality operator.
			formatter.WriteKeyword((string) StringTable2.TextAt197076Len12());
			formatter.Write(" ");
			WriteExpression(value.Expression, formatter);
			formatter.Write(" ");
			formatter.WriteKeyword((string) StringTable2.DecodeAt4846Len4());
			formatter.Write(" ");
			WriteType(value.TargetType, formatter);
			WriteArrayPostfix(value.TargetType, formatter);
		}

		/// <summary>
		/// Looks for a dedicated conversion function for the target type; the first System type
		/// that matches in this chain picks it, and no match leaves conversionFunction null.
		/// </summary>
		private void WriteCastExpression(ICastExpression value, IFormatter formatter)
		{
			string conversionFunction = null;
			if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment115686Len14()))
			{
				conversionFunction = (string) StringTable2.TextAt196950Len10();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment196868Len10()))
			{
				conversionFunction = (string) StringTable2.TextAt196866Len12();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment93486Len8()))
			{
				conversionFunction = (string) StringTable2.TextAt196780Len10();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment69712Len10()))
			{
				conversionFunction = (string) StringTable2.TextAt196630Len12();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment126238Len12()))
			{
				conversionFunction = (string) StringTable2.TextAt196510Len14();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment90410Len10()))
			{
				conversionFunction = (string) StringTable2.TextAt196442Len8();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment30592Len10()))
			{
				conversionFunction = (string) StringTable2.TextAt196252Len8();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment176354Len12()))
			{
				conversionFunction = (string) StringTable2.TextAt196076Len10();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment63132Len12()))
			{
				conversionFunction = (string) StringTable2.TextAt196054Len8();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment92012Len12()))
			{
				conversionFunction = (string) StringTable2.TextAt195914Len8();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment46316Len14()))
			{
				conversionFunction = (string) StringTable2.TextAt195852Len8();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment22370Len12()))
			{
				conversionFunction = (string) StringTable2.TextAt195764Len8();
			}
			else if (IsType(value.TargetType, "System", (string) StringTable2.ReadFragment26588Len16()))
			{
				conversionFunction = (string) StringTable2.TextAt195558Len10();
			}
			
			// A matched conversion writes a one-argument call; otherwise a general two-argument
			// cast writes the expression and the full target type with its array postfix.
			if (conversionFunction != null)
			{
				formatter.WriteKeyword(conversionFunction);
				formatter.Write("(");
				WriteExpression(value.Expression, formatter);
				formatter.Write(")");
			}
			else
			{
				formatter.WriteKeyword((string) StringTable2.TextAt132878Len20());
				formatter.Write("(");
				WriteExpression(value.Expression, formatter);
				formatter.Write(", ");
				WriteType(value.TargetType, formatter);
				WriteArrayPostfix(value.TargetType, formatter);
				formatter.Write(")");
			}
		}

		/// <summary>
		/// Picks the conditional keyword from a configuration setting. An empty setting or one
		/// equal to the compared string gives the first form; any other value, null included, gives
		/// the second.
		/// </summary>
		private string ConditionalToUse()
		{
			string setting = this.configuration[(string) StringTable2.ReadSegment6736x24()];
			if (setting == "" || setting == (string) StringTable2.ReadTextAt32440Len6())
			{
				return (string) StringTable2.TextAt195292Len8();
			}

			return (string) StringTable2.TextAt195294Len6();
		}

		/// <summary>
		/// Writes the condition, then and else operands as three comma-separated arguments after
		/// the chosen keyword, which supplies the opening text before the condition.
		/// </summary>
		private void WriteConditionExpression(IConditionExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword(ConditionalToUse());
			WriteExpression(value.Condition, formatter);
			formatter.Write(", ");
			WriteExpression(value.Then, formatter);
			formatter.Write(", ");
			WriteExpression(value.Else, formatter);
			formatter.Write(")");
		}

		/// <summary>
		/// Written as a conditional test for null: the Condition operand appears twice, first in
		/// the test and then as the result when it is not null, with Expression as the fallback.
		/// </summary>
		private void WriteNullCoalescingExpression(INullCoalescingExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword(ConditionalToUse());
			WriteExpression(value.Condition, formatter);
			formatter.Write(" Is ");
			formatter.WriteKeyword((string) StringTable2.TextAt195274Len18());
			formatter.Write(", ");
			WriteExpression(value.Condition, formatter);
			formatter.Write(", ");
			WriteExpression(value.Expression, formatter);
			formatter.Write(")");
		}

		private void WriteTypeReferenceExpression(ITypeReferenceExpression value, IFormatter formatter)
		{
			WriteTypeReference(value.Type, formatter);
		}

		private void WriteSizeOfExpression(ISizeOfExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt194920Len12());
			formatter.Write("(");
			WriteType(value.Type, formatter);
			formatter.Write(")");
		}

		/// <summary>
		/// The size expression goes between two string-table fragments written after the element
		/// type.
		/// </summary>
		private void WriteStackAllocateExpression(IStackAllocateExpression value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt185054Len20());
			formatter.Write(" ");
			WriteType(value.Type, formatter);
			formatter.Write((string) StringTable2.ReadFragment290Len2());
			WriteExpression(value.Expression, formatter);
			formatter.Write((string) StringTable2.ReadFragment296Len2());
		}

		/// <summary>
		/// Writes a lambda as its parameter names, " =&gt; " and the body expression. A scope is
		/// opened only when there is a captured method; using on null is allowed and disposes
		/// nothing.
		/// </summary>
		private void WriteLambdaExpression(ILambdaExpression value, IFormatter formatter)
		{
			IMethodDeclaration capturedMethod = value.CapturedMethodDeclaration;
			using (capturedMethod != null ? scoper.StartAnonymousMethod(capturedMethod) : null)
			{
				// Parentheses are written only for more than one parameter: one parameter gives "x
				// => ...", and zero gives " => ..." with nothing before it.
				if (value.Parameters.Count > 1)
				{
					formatter.Write("(");
				}

				for (int i = 0; i < value.Parameters.Count; i++)
				{
					if (i != 0)
					{
						formatter.Write(", ");
					}

					WriteDeclaration(value.Parameters[i].Name, formatter);
				}

				if (value.Parameters.Count > 1)
				{
					formatter.Write(")");
				}

				formatter.Write(" ");
				formatter.Write("=>");
				formatter.Write(" ");

				// The body is written inside a weak IL-offset scope at offset zero on the scoper.
				using (scoper.IlOffsetWeak(0))
				{
					WriteExpression(value.Body, formatter);
				}
			}
		}

		/// <summary>
		/// The whole query is enclosed in parentheses inside an IL-offset scope that starts at the
		/// query's first offset.
		/// </summary>
		private void WriteQueryExpression(IQueryExpression value, IFormatter formatter)
		{
			using (scoper.IlOffset(value.StartIlOffset))
			{
				formatter.Write("(");
				WriteFromClause(value.From, formatter);
				// A query with no clauses and no continuation stays on one line; otherwise a new
				// line and an indent come before the body.
				if (value.Body.Clauses.Count <= 0 && value.Body.Continuation == null)
				{
					formatter.Write(" ");
				}
				else
				{
					formatter.WriteLine();
					formatter.WriteIndent();
				}

				WriteQueryBody(value.Body, formatter);
				formatter.Write(")");
			}

			// Matches the earlier test, so the outdent happens only when an indent was written,
			// and it comes after the closing parenthesis.
			if (value.Body.Clauses.Count > 0 || value.Body.Continuation != null)
			{
				formatter.WriteOutdent();
			}
		}

		private void WriteQueryBody(IQueryBody value, IFormatter formatter)
		{
			// Each clause is followed by a line break, so the final select or group operation
			// starts on its own line.
			for (int i = 0; i < value.Clauses.Count; ++i)
			{
				WriteQueryClause(value.Clauses[i], formatter);
				formatter.WriteLine();
			}

			WriteQueryOperation(value.Operation, formatter);
			if (value.Continuation != null)
			{
				// A continuation follows the operation on the same line and then recurses into its
				// own body, so chained continuations nest.
				formatter.Write(" ");
				WriteQueryContinuation(value.Continuation, formatter);
			}
		}

		private void WriteQueryContinuation(IQueryContinuation value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt194912Len8());
			formatter.Write(" ");
			WriteDeclaration(value.Variable.Name, formatter);
			formatter.WriteLine();
			WriteQueryBody(value.Body, formatter);
		}

		/// <summary>
		/// Dispatches on the clause's runtime type; a clause of any other kind throws
		/// NotSupportedException.
		/// </summary>
		private void WriteQueryClause(IQueryClause value, IFormatter formatter)
		{
			if (value is IWhereClause)
			{
				WriteWhereClause(value as IWhereClause, formatter);
			}
			else if (value is ILetClause)
			{
				WriteLetClause(value as ILetClause, formatter);
			}
			else if (value is IFromClause)
			{
				WriteFromClause(value as IFromClause, formatter);
			}
			else if (value is IJoinClause)
			{
				WriteJoinClause(value as IJoinClause, formatter);
			}
			else if (value is IOrderClause)
			{
				WriteOrderClause(value as IOrderClause, formatter);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Only select and group operations are supported; any other kind throws
		/// NotSupportedException.
		/// </summary>
		private void WriteQueryOperation(IQueryOperation value, IFormatter formatter)
		{
			if (value is ISelectOperation)
			{
				WriteSelectOperation(value as ISelectOperation, formatter);
			}
			else if (value is IGroupOperation)
			{
				WriteGroupOperation(value as IGroupOperation, formatter);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Writes the range variable as a declaration, then the source expression, separated by the
		/// string-table keyword.
		/// </summary>
		private void WriteFromClause(IFromClause value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt20916Len8());
			formatter.Write(" ");
			WriteDeclaration(value.Variable.Name, formatter);
			formatter.Write(" ");
			formatter.WriteKeyword((string) StringTable2.TextAt1410Len4());
			formatter.Write(" ");
			WriteExpression(value.Expression, formatter);
		}

		private void WriteWhereClause(IWhereClause value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.DecodeAt194724Len10());
			formatter.Write(" ");
			WriteExpression(value.Expression, formatter);
		}

		private void WriteLetClause(ILetClause value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt194438Len6());
			formatter.Write(" ");
			WriteDeclaration(value.Variable.Name, formatter);
			formatter.Write(" = ");
			WriteExpression(value.Expression, formatter);
		}

		/// <summary>
		/// Writes the join variable, source, the two key expressions with their keywords, and an
		/// optional into-variable, which reuses the continuation keyword.
		/// </summary>
		private void WriteJoinClause(IJoinClause value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.DecodeAt125546Len8());
			formatter.Write(" ");
			WriteDeclaration(value.Variable.Name, formatter);
			formatter.Write(" ");
			formatter.WriteKeyword((string) StringTable2.TextAt1410Len4());
			formatter.Write(" ");
			WriteExpression(value.In, formatter);
			formatter.Write(" ");
			formatter.WriteKeyword((string) StringTable2.TextAt918Len4());
			formatter.Write(" ");
			WriteExpression(value.On, formatter);
			formatter.Write(" ");
			formatter.WriteKeyword((string) StringTable2.TextAt194104Len12());
			formatter.Write(" ");
			WriteExpression(value.Equality, formatter);
			if (value.Into != null)
			{
				formatter.Write(" ");
				formatter.WriteKeyword((string) StringTable2.TextAt194912Len8());
				formatter.Write(" ");
				WriteDeclaration(value.Into.Name, formatter);
			}
		}

		/// <summary>
		/// Keys are separated by ", " with the first flag; only a descending key gets a direction
		/// keyword, and ascending is left implicit.
		/// </summary>
		private void WriteOrderClause(IOrderClause value, IFormatter formatter)
		{
			bool first = true;
			formatter.WriteKeyword((string) StringTable2.TextAt194050Len16());
			formatter.Write(" ");
			foreach (IExpressionAndDirection expd in value.ExpressionAndDirections)
			{
				if (!first)
				{
					formatter.Write(", ");
				}
				first = false;

				WriteExpression(expd.Expression, formatter);
				if (expd.Direction == OrderDirection.Descending)
				{
					formatter.Write(" ");
					formatter.WriteKeyword((string) StringTable2.TextAt124596Len20());
				}
			}
		}

		private void WriteSelectOperation(ISelectOperation value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.DecodeAt4706Len12());
			formatter.Write(" ");
			WriteExpression(value.Expression, formatter);
		}

		private void WriteGroupOperation(IGroupOperation value, IFormatter formatter)
		{
			formatter.WriteKeyword((string) StringTable2.TextAt28430Len10());
			formatter.Write(" ");
			WriteExpression(value.Item, formatter);
			formatter.Write(" ");
			formatter.WriteKeyword((string) StringTable2.TextAt40012Len4());
			formatter.Write(" ");
			WriteExpression(value.Key, formatter);
		}

		private void WriteSnippetExpression(ISnippetExpression value, IFormatter formatter)
		{
			// source code comment - always inline
			formatter.WriteComment(value.Value);
		}

		/// <summary>
		/// Writes the target and a dot, or nothing when the target is null; it takes no formatter
		/// parameter and uses the writer's formatter field.
		/// </summary>
		private void WritePropertyReferenceExpressionShared(IExpression value)
		{
			if (value != null)
			{
				WriteTargetExpression(value, formatter);
				formatter.Write(".");
			}
		}

		private void WritePropertyReferenceExpression(IPropertyReferenceExpression value, IFormatter formatter)
		{
			WritePropertyReferenceExpressionShared(value.Target);
			WritePropertyReference(value.Property, formatter);
		}

		/// <summary>
		/// A dynamic property has only a name string, so it is written as plain text rather than as
		/// a linked reference.
		/// </summary>
		private void WriteDynamicPropertyReferenceExpression(IDynamicPropertyReferenceExpression value, IFormatter formatter)
		{
			WritePropertyReferenceExpressionShared(value.Target);
			formatter.Write(value.PropertyName);
		}

		/// <summary>
		/// Maps each binary operator to its symbol or keyword; symbols use Write and word operators
		/// use WriteKeyword so they are styled as keywords.
		/// </summary>
		private void WriteBinaryOperator(BinaryOperator value, IFormatter formatter)
		{
			switch (value)
			{
			case BinaryOperator.Add:
				formatter.Write("+");
				break;

			case BinaryOperator.Subtract:
				formatter.Write("-");
				break;

			case BinaryOperator.Multiply:
				formatter.Write("*");
				break;

			case BinaryOperator.Divide:
				formatter.Write("/");
				break;

			case BinaryOperator.Modulus:
				formatter.WriteKeyword((string) StringTable2.TextAt11274Len6());
				break;

			case BinaryOperator.ShiftLeft:
				formatter.Write("<<");
				break;

			case BinaryOperator.ShiftRight:
				formatter.Write(">>");
				break;

			case BinaryOperator.IdentityEquality:
				formatter.WriteKeyword((string) StringTable2.DecodeAt4846Len4());
				break;

			case BinaryOperator.IdentityInequality:
				formatter.WriteKeyword((string) StringTable2.TextAt193372Len10());
				break;

			case BinaryOperator.ValueEquality:
				formatter.Write("=");
				break;

			case BinaryOperator.ValueInequality:
				formatter.Write("<>");
				break;

			case BinaryOperator.BitwiseOr:
				formatter.WriteKeyword((string) StringTable2.DecodeAt20864Len4());
				break;

			case BinaryOperator.BitwiseAnd:
				formatter.WriteKeyword((string) StringTable2.DecodeAt84978Len6());
				break;

			case BinaryOperator.BitwiseExclusiveOr:
				formatter.WriteKeyword((string) StringTable2.TextAt161658Len6());
				break;

			case BinaryOperator.BooleanOr:
				formatter.WriteKeyword((string) StringTable2.DecodeAt193360Len12());
				break;

			case BinaryOperator.BooleanAnd:
				formatter.WriteKeyword((string) StringTable2.DecodeAt193186Len14());
				break;

			case BinaryOperator.LessThan:
				formatter.Write("<");
				break;

			case BinaryOperator.LessThanOrEqual:
				formatter.Write("<=");
				break;

			case BinaryOperator.GreaterThan:
				formatter.Write(">");
				break;

			case BinaryOperator.GreaterThanOrEqual:
				formatter.Write(">=");
				break;

			default:
				// An operator with no case here throws, and the message carries the enum value's
				// name.
				throw new NotSupportedException(value.ToString());
			}
		}

		#endregion

		private void WriteTypeReference(ITypeReference value, IFormatter formatter)
		{
			WriteType(value, formatter);
		}

		/// <summary>
		/// True when the configured setting is empty or sorts at or above the compared string; a
		/// missing configuration or a null setting gives false. The test is a string comparison,
		/// not a numeric one.
		/// </summary>
		private bool Optimization35OrGreater
		{
			get
			{
				if (this.configuration == null)
				{
					return false;
				}

				string setting = this.configuration[(string) StringTable2.ReadSegment6736x24()];
				if (setting == null)
				{
					return false;
				}

				return setting == "" || setting.CompareTo((string) StringTable2.ReadSegment42364x6()) >= 0;
			}
		}

		/// <summary>
		/// Writes a type name as a reference. System types listed in specialTypeNames use their
		/// mapped name, and other types may be fully qualified.
		/// </summary>
		private void WriteTypeReference(ITypeReference value, IFormatter formatter, string description, object target)
		{
			string name = value.Name;

			if (value.Namespace == "System" && specialTypeNames.Contains(name))
			{
				name = (string) specialTypeNames[name];
			}
			else
			{
				if (fullyQualifiedTypeNames)
				{
					// Nested types come back with '+' separators, so a name like Outer+Inner
					// becomes Outer.Inner.
					name = Helper.GetNameWithResolutionScope(value).Replace("+", ".");
				}
			}

			ITypeReference genericType = value.GenericType;
			if (genericType != null)
			{
				// For a constructed Nullable of one argument, when the optimization setting
				// allows, Nullable of Integer is written as the argument type followed by "?",
				// linked to the generic definition.
				if ((value.Name == "Nullable`1") && (value.Namespace == "System") && (value.GenericArguments.Count == 1) && this.Optimization35OrGreater)
				{
					WriteType(value.GenericArguments[0], formatter);
					formatter.WriteReference("?", description, genericType);
				}
				else
				{
					// A constructed generic links its name to the generic definition, and its type
					// arguments are written after it.
					formatter.WriteReference(name, description, genericType);
					WriteGenericArgumentList(value.GenericArguments, formatter);
				}
			}
			else
			{
				formatter.WriteReference(name, description, target);
			}
		}

		private void WriteFieldReference(IFieldReference value, IFormatter formatter)
		{
			formatter.WriteReference(value.Name, GetFieldReferenceDescription(value), value);
		}

		/// <summary>
		/// A generic method instance links its name to the generic definition and then writes its
		/// type arguments; a non-generic method links to itself.
		/// </summary>
		private void WriteMethodReference(IMethodReference value, IFormatter formatter)
		{
			IMethodReference genericMethod = value.GenericMethod;
			if (genericMethod != null)
			{
				formatter.WriteReference(value.Name, GetMethodReferenceDescription(value), genericMethod);
				WriteGenericArgumentList(value.GenericArguments, formatter);
			}
			else
			{
				formatter.WriteReference(value.Name, GetMethodReferenceDescription(value), value);
			}
		}
	}
}
