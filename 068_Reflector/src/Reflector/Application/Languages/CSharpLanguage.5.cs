/*
 * Renders code-model expressions, query syntax, literals, type and member references, and
 * statements as C# text through an IFormatter, as one part of CSharpLanguage.LanguageWriter. Most
 * methods write StringTable2 fragments and keywords and hand sub-parts back to WriteExpression,
 * WriteType or WriteStatement, so output nests by recursion. The writer keeps shared state on the
 * instance. The brackets flag tells an expression whether to wrap itself, and each method that
 * changes it saves it and restores it before writing its closing fragment. The scoper opens
 * IL-offset and anonymous-method scopes, and settings such as m_IntegerLiteralFormat,
 * fullyQualifiedTypeNames, nameTable and ambiguousTypeNames decide how numbers and type names
 * appear.
 */
using System;
using System.Globalization;
using Reflector;
using Reflector.CodeModel;
using App.Resources;

namespace Reflector.Application.Languages
{
 internal partial class CSharpLanguage : ILanguage
 {
  private partial class LanguageWriter : ILanguageWriter
  {
   /// <summary>
   /// Writes left operand, operator and right operand, padding the operator on both sides with the
   /// same fragment. The whole expression is wrapped in opening and closing fragments only when the
   /// caller has set this.brackets, and each operand gets the dynamic-cast fragment when its
   /// position needs it.
   /// </summary>
   private void WriteDynamicBinaryExpression(IDynamicBinaryExpression expression, IFormatter formatter)
   {
    // Runs before any text is written, so the elided points come ahead of this expression's
    // output.
    this.EmitElidedPoints(expression as IElidedOffsetInfo);

    // useBrackets becomes this.brackets while the operands are written, so a nested binary operand
    // wraps itself unless the flag case below clears it.
    bool useBrackets = true;
    IFieldReferenceExpression expressionLeft = expression.Left as IFieldReferenceExpression;
    IBinaryExpression right = expression.Right as IBinaryExpression;
    if (expressionLeft != null && right != null && expression.Operator == BinaryOperator.BitwiseOr && right.Operator == BinaryOperator.BitwiseOr)
    {
     //for flags, binary "or" between 1 flag and an expression doesn't need brackets around the whole expression.
     useBrackets = false;
    }

    // The opening fragment depends on the caller's flag, not on useBrackets. The matching close is
    // written after that flag is restored.
    if (this.brackets)
     formatter.Write(StringTable2.ReadFragment86Len2());

    // Saved so the operands' setting does not leak into the caller. Without the restore at the
    // end, the closing check would test useBrackets and could leave the opening fragment
    // unmatched.
    bool saveBrackets = this.brackets;
    this.brackets = useBrackets;

    // Position 0 in CompileTimeTypePositions is the left operand and position 1 is the right. The
    // cast is skipped when the operand is already dynamic, so it is never wrapped twice.
    bool needDynamicCast = DynamicCastNeeded(expression.CompileTimeTypePositions, 0) && !TargetAlreadyDynamic(expression.Left);
    if (needDynamicCast)
     formatter.Write(StringTable2.DynamicCast());
    this.WriteExpression(expression.Left, formatter);
    if (needDynamicCast)
     formatter.Write(StringTable2.ReadFragment204Len2());

    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteBinaryOperator(expression.Operator, formatter);
    formatter.Write(StringTable2.ReadFragment356Len2());

    bool needRightDynamicCast = DynamicCastNeeded(expression.CompileTimeTypePositions, 1) && !TargetAlreadyDynamic(expression.Right);
    if (needRightDynamicCast)
     formatter.Write(StringTable2.DynamicCast());
    this.WriteExpression(expression.Right, formatter);
    if (needRightDynamicCast)
     formatter.Write(StringTable2.ReadFragment204Len2());

    this.brackets = saveBrackets;

    if (this.brackets)
     formatter.Write(StringTable2.ReadFragment204Len2());
   }

   /// <summary>
   /// Maps each supported BinaryOperator to one StringTable2 fragment. Identity and value equality
   /// share a fragment, as do the two inequality kinds. Any other operator throws
   /// NotSupportedException with the operator's name as the message.
   /// </summary>
   private void WriteBinaryOperator(BinaryOperator operatorType, IFormatter formatter)
   {
    switch (operatorType)
    {
     case BinaryOperator.Add:
      formatter.Write(StringTable2.DecodeAt298Len2());
      return;

     case BinaryOperator.Subtract:
      formatter.Write(StringTable2.ReadSegment574x2());
      return;

     case BinaryOperator.Multiply:
      formatter.Write(StringTable2.ReadFragment84Len2());
      return;

     case BinaryOperator.Divide:
      formatter.Write(StringTable2.ReadFragment1188Len2());
      return;

     case BinaryOperator.Modulus:
      formatter.Write(StringTable2.TextAt7736Len2());
      return;

     case BinaryOperator.ShiftLeft:
      formatter.Write(StringTable2.DecodeSpan105262x4());
      return;

     case BinaryOperator.ShiftRight:
      formatter.Write(StringTable2.DecodeSpan161654x4());
      return;

     case BinaryOperator.IdentityEquality:
     case BinaryOperator.ValueEquality:
      formatter.Write(StringTable2.StringSegment188());
      return;

     case BinaryOperator.IdentityInequality:
     case BinaryOperator.ValueInequality:
      formatter.Write(StringTable2.DecodeSpan161438x4());
      return;

     case BinaryOperator.BitwiseOr:
      formatter.Write(StringTable2.DecodeSpan104x2());
      return;

     case BinaryOperator.BitwiseAnd:
      formatter.Write(StringTable2.ReadFragment14344Len2());
      return;

     case BinaryOperator.BitwiseExclusiveOr:
      formatter.Write(StringTable2.DecodeSpan78x2());
      return;

     case BinaryOperator.BooleanOr:
      formatter.Write(StringTable2.DecodeSpan146110x4());
      return;

     case BinaryOperator.BooleanAnd:
      formatter.Write(StringTable2.DecodeSpan25034x4());
      return;

     case BinaryOperator.LessThan:
      formatter.Write(StringTable2.TextAt2666Len2());
      return;

     case BinaryOperator.LessThanOrEqual:
      formatter.Write(StringTable2.DecodeSpan28834x4());
      return;

     case BinaryOperator.GreaterThan:
      formatter.Write(StringTable2.TextAt2680Len2());
      return;

     case BinaryOperator.GreaterThanOrEqual:
      formatter.Write(StringTable2.DecodeSpan28890x4());
      return;

     default:
      throw new NotSupportedException(operatorType.ToString());
    }
   }

   /// <summary>
   /// Writes the parameter part, a padded separator fragment, then the body. Zero parameters
   /// produce one fixed fragment, one parameter is written bare, and two or more are wrapped in
   /// bracket fragments and separated by the list separator.
   /// </summary>
   private void WriteLambdaExpression(ILambdaExpression value, IFormatter formatter)
   {
    int count = value.Parameters.Count;
    IMethodDeclaration m = value.CapturedMethodDeclaration;
    // A using block with a null resource disposes nothing, so an anonymous-method scope is opened
    // only when the lambda carries a captured method declaration. Parameter names are then
    // resolved inside that scope.
    using (m != null ? this.scoper.StartAnonymousMethod(m) : null)
    {
     if (count == 0)
     {
      formatter.Write(StringTable2.ReadFragment89618Len4());
     }
     else
     {
      if (count > 1)
       formatter.Write(StringTable2.ReadFragment86Len2());
      for (int i = 0; i < count; i++)
      {
       if (i != 0)
        formatter.Write(StringTable2.ReadFragment932Len4());
       // Each parameter is written as its identifier followed by its declared name.
       this.WriteVariableIdentifier(value.Parameters[i].Identifier, formatter);
       this.WriteDeclaration(value.Parameters[i].Name, formatter);
      }
      if (count > 1)
       formatter.Write(StringTable2.ReadFragment204Len2());
     }
     formatter.Write(StringTable2.ReadFragment356Len2());
     formatter.Write(StringTable2.TextAt23454Len4());
     formatter.Write(StringTable2.ReadFragment356Len2());
     // The body is written under a weak IL offset of 0 inside the lambda's scope.
     using (this.scoper.IlOffsetWeak(0))
     {
      this.WriteExpression(value.Body, formatter);
     }
    }
   }

   /// <summary>
   /// Writes the from clause, then either a line break with indent or a single space fragment, then
   /// the body, all under the query's start IL offset.
   /// </summary>
   private void WriteQueryExpression(IQueryExpression value, IFormatter formatter)
   {
    using(this.scoper.IlOffset(value.StartIlOffset))
    {
     if(this.brackets)
      formatter.Write(StringTable2.ReadFragment86Len2());

     bool saveBrackets = this.brackets;
     // Brackets are turned off while the clauses are written and restored before the closing
     // check, so the close matches the opening written above.
     this.brackets = false;

     this.WriteFromClause(value.From, formatter);

     // A query with clauses or a continuation goes on several lines. One with only a final select
     // or group stays on one line after the from clause, e.g. from, then a space, then select.
     if((value.Body.Clauses.Count > 0) || (value.Body.Continuation != null))
     {
      formatter.WriteLine();
      formatter.WriteIndent();
     }
     else
     {
      formatter.Write(StringTable2.ReadFragment356Len2());
     }

     this.WriteQueryBody(value.Body, formatter);

     this.brackets = saveBrackets;

     if(this.brackets)
      formatter.Write(StringTable2.ReadFragment204Len2());
    }

    // Tested with the same condition as the indent above, so every WriteIndent gets exactly one
    // WriteOutdent.
    if((value.Body.Clauses.Count > 0) || (value.Body.Continuation != null))
    {
     formatter.WriteOutdent();
    }
   }

   /// <summary>
   /// Each clause ends with a line break, then the closing select or group operation is written. A
   /// continuation recurses back into this method through WriteQueryContinuation, so chained
   /// continuations nest with no fixed depth.
   /// </summary>
   private void WriteQueryBody(IQueryBody value, IFormatter formatter)
   {
    foreach(IQueryClause clause in value.Clauses)
    {
     this.WriteQueryClause(clause, formatter);
     formatter.WriteLine();
    }

    this.WriteQueryOperation(value.Operation, formatter);

    if(value.Continuation != null)
    {
     formatter.Write(StringTable2.ReadFragment356Len2());
     this.WriteQueryContinuation(value.Continuation, formatter);
    }
   }

   /// <summary>
   /// Writes the continuation keyword, the new range variable's name and a line break, then the
   /// continued body. The same keyword fragment is used for a join clause's into part.
   /// </summary>
   private void WriteQueryContinuation(IQueryContinuation value, IFormatter formatter)
   {
    formatter.WriteKeyword(StringTable2.DecodeSpan23572x8());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteDeclaration(value.Variable.Name, formatter);
    formatter.WriteLine();
    this.WriteQueryBody(value.Body, formatter);
   }

   /// <summary>
   /// Dispatches on the clause's runtime interface, testing where, let, from, join and order in
   /// that order. The first match wins, and any other clause kind throws NotSupportedException.
   /// </summary>
   private void WriteQueryClause(IQueryClause value, IFormatter formatter)
   {
    if(value is IWhereClause)
    {
     this.WriteWhereClause(value as IWhereClause, formatter);
    }
    else if(value is ILetClause)
    {
     this.WriteLetClause(value as ILetClause, formatter);
    }
    else if(value is IFromClause)
    {
     this.WriteFromClause(value as IFromClause, formatter);
    }
    else if(value is IJoinClause)
    {
     this.WriteJoinClause(value as IJoinClause, formatter);
    }
    else if(value is IOrderClause)
    {
     this.WriteOrderClause(value as IOrderClause, formatter);
    }
    else
    {
     throw new NotSupportedException();
    }
   }

   /// <summary>
   /// Only select and group operations are supported. Anything else throws NotSupportedException.
   /// </summary>
   private void WriteQueryOperation(IQueryOperation value, IFormatter formatter)
   {
    if(value is ISelectOperation)
    {
     this.WriteSelectOperation(value as ISelectOperation, formatter);
    }
    else if(value is IGroupOperation)
    {
     this.WriteGroupOperation(value as IGroupOperation, formatter);
    }
    else
    {
     throw new NotSupportedException();
    }
   }

   /// <summary>
   /// Writes the keyword, the range variable's identifier and name, a second keyword, then the
   /// source expression. That second keyword fragment is reused after the variable in a join
   /// clause.
   /// </summary>
   private void WriteFromClause(IFromClause value, IFormatter formatter)
   {
    formatter.WriteKeyword(StringTable2.GetTextAt4596());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteVariableIdentifier(value.Variable.Identifier, formatter);
    this.WriteDeclaration(value.Variable.Name, formatter);
    formatter.Write(StringTable2.ReadFragment356Len2());
    formatter.WriteKeyword(StringTable2.GetTextAt42());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteExpression(value.Expression, formatter);
   }

   private void WriteWhereClause(IWhereClause value, IFormatter formatter)
   {
    formatter.WriteKeyword(StringTable2.GetTextAt20400());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteExpression(value.Expression, formatter);
   }

   /// <summary>
   /// Writes the keyword, the variable name, a fixed fragment, then the bound expression. Unlike
   /// the from clause, no variable identifier is written first.
   /// </summary>
   private void WriteLetClause(ILetClause value, IFormatter formatter)
   {
    formatter.WriteKeyword(StringTable2.GetTextAt70());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteDeclaration(value.Variable.Name, formatter);
    formatter.Write(StringTable2.DecodeSpan1000x6());
    this.WriteExpression(value.Expression, formatter);
   }

   /// <summary>
   /// Writes the parts in fixed order: variable, In source, On expression, then Equality
   /// expression, each introduced by its own keyword. The into part is added only when Into is not
   /// null.
   /// </summary>
   private void WriteJoinClause(IJoinClause value, IFormatter formatter)
   {
    formatter.WriteKeyword(StringTable2.GetTextAt24058());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteDeclaration(value.Variable.Name, formatter);
    formatter.Write(StringTable2.ReadFragment356Len2());
    formatter.WriteKeyword(StringTable2.GetTextAt42());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteExpression(value.In, formatter);
    formatter.Write(StringTable2.ReadFragment356Len2());
    formatter.WriteKeyword(StringTable2.GetTextAt12());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteExpression(value.On, formatter);
    formatter.Write(StringTable2.ReadFragment356Len2());
    formatter.WriteKeyword(StringTable2.GetTextAt23810());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteExpression(value.Equality, formatter);
    
    if (value.Into != null)
    {
     formatter.Write(StringTable2.ReadFragment356Len2());
     formatter.WriteKeyword(StringTable2.DecodeSpan23572x8());
     formatter.Write(StringTable2.ReadFragment356Len2());
     this.WriteDeclaration(value.Into.Name, formatter);
    }
   }

   /// <summary>
   /// The first flag keeps the list separator off the first entry. For two keys, the output is
   /// expression, separator, expression.
   /// </summary>
   private void WriteOrderClause(IOrderClause value, IFormatter formatter)
   {
    bool first = true;
    formatter.WriteKeyword(StringTable2.GetTextAt183520());
    formatter.Write(StringTable2.ReadFragment356Len2());

    foreach(IExpressionAndDirection expressionAndDirection in value.ExpressionAndDirections)
    {
     if(!first)
      formatter.Write(StringTable2.ReadFragment932Len4());
     first = false;

     this.WriteExpression(expressionAndDirection.Expression, formatter);
     // Only a Descending direction adds a trailing keyword. Any other direction writes the
     // expression alone.
     if(expressionAndDirection.Direction == OrderDirection.Descending)
     {
      formatter.Write(StringTable2.ReadFragment356Len2());
      formatter.WriteKeyword(StringTable2.GetTextAt183280());
     }
    }
   }

   private void WriteSelectOperation(ISelectOperation value, IFormatter formatter)
   {
    formatter.WriteKeyword(StringTable2.GetTextAt13432());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteExpression(value.Expression, formatter);
   }

   /// <summary>
   /// Writes the grouped item, then a keyword, then the key expression.
   /// </summary>
   private void WriteGroupOperation(IGroupOperation value, IFormatter formatter)
   {
    formatter.WriteKeyword(StringTable2.GetTextAt30760());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteExpression(value.Item, formatter);

    formatter.Write(StringTable2.ReadFragment356Len2());
    formatter.WriteKeyword(StringTable2.GetTextAt358());
    formatter.Write(StringTable2.ReadFragment356Len2());
    this.WriteExpression(value.Key, formatter);
   }

   private void WriteSnippetExpression(ISnippetExpression value, IFormatter formatter)
   {
    // The snippet's text goes out through WriteComment rather than as code.
    formatter.WriteComment(value.Value);
   }

   /// <summary>
   /// Picks the output form from the runtime type of the boxed value, testing null first and then
   /// each type in turn. A type not tested here throws ArgumentException.
   /// </summary>
   private void WriteLiteralExpression(ILiteralExpression value, IFormatter formatter)
   {
    if(value.Value == null)
    {
     formatter.WriteLiteral(StringTable2.ReadTextAt25474Len8());
     return;
    }

    if(value.Value is char)
    {
     this.WriteChar((char) value.Value, formatter);
     return;
    }

    if(value.Value is string)
    {
     this.WriteString((string) value.Value, formatter);
     return;
    }

    if(value.Value is byte)
    {
     this.WriteNumber((byte) value.Value, formatter);
     return;
    }

    if(value.Value is sbyte)
    {
     this.WriteNumber((sbyte) value.Value, formatter);
     return;
    }

    if(value.Value is short)
    {
     this.WriteNumber((short) value.Value, formatter);
     return;
    }

    if(value.Value is ushort)
    {
     this.WriteNumber((ushort) value.Value, formatter);
     return;
    }

    if(value.Value is int)
    {
     this.WriteNumber((int) value.Value, formatter);
     return;
    }

    if(value.Value is uint)
    {
     this.WriteNumber((uint) value.Value, formatter);
     return;
    }

    // Only long and ulong get an extra suffix fragment after the number. The narrower integral
    // types are written by WriteNumber alone.
    if(value.Value is long)
    {
     this.WriteNumber((long) value.Value, formatter);
     formatter.WriteLiteral(StringTable2.DecodeSpan796x2());
     return;
    }

    if(value.Value is ulong)
    {
     this.WriteNumber((ulong) value.Value, formatter);
     formatter.WriteLiteral(StringTable2.DecodeSpan796x2());
     return;
    }

    // NaN and the two infinities have no plain literal, so they are written as a division through
    // WriteSpecialFloat. NaN passes the same fragment as dividend and divisor.
    if (value.Value is float)
    {
     float floatValue = (float)value.Value;
     if (Single.IsNaN(floatValue))
     {
      WriteSpecialFloat(formatter, StringTable2.ZeroFloat(), StringTable2.ZeroFloat(), StringTable2.ReadFragment118254Len10());
      return;
     }
     if (Single.IsPositiveInfinity(floatValue))
     {
      WriteSpecialFloat(formatter, StringTable2.ReadTextAt32440Len6(), StringTable2.ZeroFloat(), StringTable2.ReadFragment118254Len10());
      return;
     }
     if (Single.IsNegativeInfinity(floatValue))
     {
      WriteSpecialFloat(formatter, StringTable2.NegativeOne(), StringTable2.ZeroFloat(), StringTable2.ReadFragment118254Len10());
      return;
     }
     // Finite floats use the invariant culture, so the decimal separator never follows the user's
     // locale, followed by the float suffix fragment.
     formatter.WriteLiteral(floatValue.ToString(CultureInfo.InvariantCulture) + StringTable2.FloatSuffix());
     return;
    }

    if (value.Value is double)
    {
     double doubleValue = (double)value.Value;
     if (Double.IsNaN(doubleValue))
     {
      WriteSpecialFloat(formatter, StringTable2.ZeroFloat(), StringTable2.ZeroFloat(), StringTable2.ReadFragment163680Len12());
      return;
     }
     if (Double.IsPositiveInfinity(doubleValue))
     {
      WriteSpecialFloat(formatter, StringTable2.ReadTextAt32440Len6(), StringTable2.ZeroFloat(), StringTable2.ReadFragment163680Len12());
      return;
     }
     if (Double.IsNegativeInfinity(doubleValue))
     {
      WriteSpecialFloat(formatter, StringTable2.NegativeOne(), StringTable2.ZeroFloat(), StringTable2.ReadFragment163680Len12());
      return;
     }
     // A fragment is appended only when the value equals its int cast. For example 3.0 equals
     // (int)3.0 and gets it, while 3.5 does not.
     formatter.WriteLiteral(doubleValue.ToString(StringTable2.TextAt0Len2(), CultureInfo.InvariantCulture) + (doubleValue == (int) doubleValue ? StringTable2.TextAt1018Len4() : string.Empty));
     return;
    }
   
    if(value.Value is decimal)
    {
     decimal decimalValue = (decimal) value.Value;
     // A decimal is written in invariant form followed by the decimal suffix fragment as a second
     // literal.
     formatter.WriteLiteral(decimalValue.ToString(CultureInfo.InvariantCulture));
     formatter.WriteLiteral(StringTable2.DecimalSuffix());
     return;
    }

    if(value.Value is bool)
    {
     bool boolValue = (bool) value.Value;
     formatter.WriteLiteral(boolValue ? StringTable2.TextAt11400Len8() : StringTable2.StringSegment206());
     return;
    }

    throw new ArgumentException(StringTable2.TextAt89508Len26(), StringTable2.TextAt2098Len10());
   }

   /// <summary>
   /// Every integral value passed in also implements IFormattable. Hexadecimal output is a prefix
   /// fragment plus ToString with a fixed format fragment, and Decimal output uses the general
   /// format in the invariant culture.
   /// </summary>
   private void WriteNumber(IConvertible value, IFormatter formatter)
   {
    IFormattable formattable = (IFormattable) value;
    IntegerLiteralFormat format = this.GetNumberFormat(value);
    switch (format)
    {
     case IntegerLiteralFormat.Hexadecimal:
      formatter.WriteLiteral(StringTable2.Text28934Len4() + formattable.ToString(StringTable2.GetTextAt318(), CultureInfo.InvariantCulture));
      return;
     case IntegerLiteralFormat.Decimal:
      formatter.WriteLiteral(formattable.ToString(null, CultureInfo.InvariantCulture));
      return;
     default:
      break;
    }
   }

   /// <summary>
   /// Returns the configured m_IntegerLiteralFormat unless it is Infer. For Infer, values below 16
   /// and multiples of 10 below 1000 are written in decimal, and everything else in hexadecimal.
   /// For example, 7 and 100 give Decimal, while 255 and 1000 give Hexadecimal.
   /// </summary>
   private IntegerLiteralFormat GetNumberFormat(IConvertible value)
   {
    IntegerLiteralFormat format = this.m_IntegerLiteralFormat;
    if (format == IntegerLiteralFormat.Infer)
    {
     // ulong is cast without a checked conversion because it cannot go through ToInt64 for values
     // above long.MaxValue. Every other integral type converts through IConvertible.
     long number = (value is ulong ? (long)(ulong)value : value.ToInt64(CultureInfo.InvariantCulture));

     if (number < 16)
      return IntegerLiteralFormat.Decimal;

     if ((number % 10 == 0) && number < 1000)
      return IntegerLiteralFormat.Decimal;

     return IntegerLiteralFormat.Hexadecimal;
    }
    return format;
   }

   /// <summary>
   /// Writes an opening fragment, then type, fragment, dividend, a division fragment, type,
   /// fragment and divisor. The type is written as a reference with an empty description and a null
   /// target each time.
   /// </summary>
   private void WriteSpecialFloat(IFormatter formatter, string dividend, string divisor, string type)
   {
    formatter.Write(StringTable2.ReadFragment86Len2());
    formatter.WriteReference(type, string.Empty, null);
    formatter.Write(StringTable2.DecodeSpan12996x4());
    formatter.WriteLiteral(dividend);
    formatter.Write(StringTable2.Divide());
    formatter.WriteReference(type, string.Empty, null);
    formatter.Write(StringTable2.DecodeSpan12996x4());
    formatter.WriteLiteral(divisor);
   }

   /// <summary>
   /// Starts a top-level reference with no generic arguments supplied and the type itself as the
   /// outer context for generic argument lists.
   /// </summary>
   private void WriteTypeReference(ITypeReference value, IFormatter formatter, string description, object target)
   {
    this.WriteTypeReference(value, formatter, description, target, null, value);
   }

   /// <summary>
   /// Picks the display name first, then writes the reference and any generic argument list.
   /// Special names are used for the types listed in specialTypeNames within one namespace.
   /// Otherwise the name is fully qualified when the settings or a member-name clash call for it. A
   /// nested type outside the declaring type, or one whose name nameTable rejects, is written after
   /// its owner. Other types are qualified only when their name clashes.
   /// </summary>
   private void WriteTypeReference(ITypeReference value, IFormatter formatter, string description, object target, IType[] genericArguments, ITypeReference outerContext)
   {
    string name = value.Name;
    if (value.Namespace == StringTable2.TextAt448Len12() && specialTypeNames.Contains(name))
     name = (string)specialTypeNames[name];
    else
    {
     ITypeReference namespaceOrTypeReference = value.Owner as ITypeReference;
     if (this.fullyQualifiedTypeNames || (this.IsAmbiguousMemberName(name) && value.GenericArguments.Count == 0))
     {
      // Only non-generic names are qualified on a member-name clash; generic ones keep the short
      // name. One fragment in the scoped name is replaced by the separator used elsewhere in this
      // method.
      name = Helper.GetNameWithResolutionScope(value).Replace(StringTable2.DecodeAt298Len2(), StringTable2.TextAt480Len2());
     }
     else if (namespaceOrTypeReference != null && (!namespaceOrTypeReference.Equals(this.declaringType) || (this.nameTable != null && !this.nameTable.IsValid(value.Name))))
     {
      // On the first call the arguments come from the reference itself. Recursive calls for owners
      // receive only the slice meant for them.
      if (genericArguments == null)
      {
       ITypeCollection typeCollection = value.GenericArguments;
       genericArguments = new IType[typeCollection.Count];
       typeCollection.CopyTo(genericArguments, 0);
      }
      // The owner's argument count comes from the reference, or from its resolved declaration when
      // the reference lists none. For Outer<T>.Inner<U> with [int, string], the count is 1, so
      // Outer is written with [int] and Inner keeps [string].
      int outerGenericArgumentCount = 0;
      if (genericArguments.Length > 0)
      {
       outerGenericArgumentCount = namespaceOrTypeReference.GenericArguments.Count;
       if (outerGenericArgumentCount == 0)
       {
        ITypeDeclaration outerReferenceDeclaration = namespaceOrTypeReference.Resolve();
        if (outerReferenceDeclaration != null)
         outerGenericArgumentCount = outerReferenceDeclaration.GenericArguments.Count;
       }
      }
      IType[] outerGenericArguments = null;
      // If the owner claims more arguments than are available, outerGenericArguments stays null.
      // The owner is then written without a list, and this type keeps the full array.
      if (outerGenericArgumentCount <= genericArguments.Length)
      {
       outerGenericArguments = new IType[outerGenericArgumentCount];
       Array.Copy(genericArguments, 0, outerGenericArguments, 0, outerGenericArguments.Length);
      }

      // The owner is written recursively before the separator, so a chain such as A.B.C is printed
      // from the outermost type inward.
      this.WriteTypeReference(namespaceOrTypeReference, formatter, string.Empty, namespaceOrTypeReference, outerGenericArguments, outerContext);
      formatter.Write(StringTable2.TextAt480Len2());

      if (outerGenericArguments != null)
      {
       IType[] newGenericArguments = new IType[genericArguments.Length - outerGenericArguments.Length];
       Array.Copy(genericArguments, outerGenericArguments.Length, newGenericArguments, 0, newGenericArguments.Length);
       genericArguments = newGenericArguments;
      }
     }
     else
     {
      string simpleName = name;
      int genericArgumentCount = value.GenericArguments.Count;
      // simpleName has the arity appended, e.g. a type with 2 arguments gets the fragment plus
      // "2". That is the form looked up in ambiguousTypeNames, so only top-level types are
      // checked.
      if (genericArgumentCount != 0)
       simpleName = simpleName + StringTable2.DecodeSpan20936x2() + genericArgumentCount.ToString(CultureInfo.InvariantCulture);
      if (namespaceOrTypeReference == null && this.ambiguousTypeNames != null && this.ambiguousTypeNames.Contains(simpleName))
      {
       name = Helper.GetNameWithResolutionScopeNoGenericParameters(value).Replace(StringTable2.DecodeAt298Len2(), StringTable2.TextAt480Len2());
      }
      else
      {
       string typeNamespace = value.Namespace;
       if (!string.IsNullOrEmpty(typeNamespace))
       {
        // When the last namespace segment equals the type name, the namespace is prefixed. For
        // example, namespace A.B.Foo with type Foo has last separator at index 3, the segment is
        // Foo, and the name becomes the full namespace, the separator and Foo. A namespace with no
        // dot counts as a single segment.
        int lastSeparator = typeNamespace.LastIndexOf('.');
        string namespaceIdentifier = (lastSeparator == -1) ? typeNamespace : typeNamespace.Substring(lastSeparator + 1);
        if (namespaceIdentifier == name)
        {
         name = typeNamespace + StringTable2.TextAt480Len2() + name;
        }
       }
      }
     }
    }
    ITypeReference genericReference = value.GenericType;
    if (genericReference != null)
    {
     // A generic instance with this name and namespace and exactly one argument is written as that
     // argument followed by a reference fragment, not as the name plus an argument list.
     if (value.Name == StringTable2.DecodeAt35504Len16() && value.Namespace == StringTable2.TextAt448Len12() && value.GenericArguments.Count == 1)
     {
      this.WriteType(value.GenericArguments[0], formatter);
      formatter.WriteReference(StringTable2.ReadTextAt15332Len2(), description, genericReference);
     }
     else
     {
      // Generic instances link to their generic type definition, not to the instance.
      formatter.WriteReference(name, description, genericReference);
      if (genericArguments == null)
      {
       ITypeCollection typeCollection = value.GenericArguments;
       genericArguments = new IType[typeCollection.Count];
       typeCollection.CopyTo(genericArguments, 0);
      }
      this.WriteGenericArgumentList(genericArguments, formatter, outerContext);
     }
    }
    else
    {
     // A non-generic type still writes an argument list when a nested child passed it the owner's
     // share of arguments.
     formatter.WriteReference(name, description, target);
     if (genericArguments != null)
      this.WriteGenericArgumentList(genericArguments, formatter, outerContext);
    }
   }

   private void WriteFieldReference(IFieldReference value, IFormatter formatter)
   {
    this.WriteIdentifier(value.Name, this.GetFieldReferenceDescription(value), value, formatter);
   }

   /// <summary>
   /// A generic method instance links its identifier to the generic method definition. The explicit
   /// argument list is left out if any argument is an anonymous type. For example, [int, anonymous]
   /// writes no list at all.
   /// </summary>
   private void WriteMethodReference(IMethodReference value, IFormatter formatter)
   {
    IMethodReference genericMethod = value.GenericMethod;
    if (genericMethod != null)
    {
     this.WriteIdentifier(value.Name, this.GetMethodReferenceDescription(value), genericMethod, formatter);
     bool containsAnonymous = false;
     ITypeCollection typeCollection = value.GenericArguments;
     for (int i = 0; i < typeCollection.Count; i++)
     {
      if (this.IsAnonymousType(typeCollection[i]))
      {
       containsAnonymous = true;
       break;
      }
     }
     if (!containsAnonymous)
     {
      this.WriteGenericArgumentList(typeCollection, formatter);
     }
    }
    else
    {
     this.WriteIdentifier(value.Name, this.GetMethodReferenceDescription(value), value, formatter);
    }
   }

   private void WritePropertyReference(IPropertyReference value, IFormatter formatter)
   {
    this.WriteIdentifier(value.Name, this.GetPropertyReferenceDescription(value), value, formatter);
   }

   private void WriteEventReference(IEventReference value, IFormatter formatter)
   {
    this.WriteIdentifier(value.Name, this.GetEventReferenceDescription(value), value, formatter);
   }

   /// <summary>
   /// The public overload writes to the writer's own formatter field.
   /// </summary>
   public void WriteStatement(IStatement value)
   {
    this.WriteStatement(value, this.formatter);
   }

   /// <summary>
   /// Dispatches on the statement's runtime interface in a fixed order, and the first match wins.
   /// That order matters for any object implementing several of these interfaces. An unsupported
   /// statement throws ArgumentException with its type name formatted into the message.
   /// </summary>
   private void WriteStatement(IStatement value, IFormatter formatter)
   {
    if(value is IBlockStatement)
    {
     this.WriteBlockStatement(value as IBlockStatement, formatter);
     return;
    }

    if(value is IExpressionStatement)
    {
     this.WriteExpressionStatement(value as IExpressionStatement, formatter);
     return;
    }

    if(value is IGotoStatement)
    {
     this.WriteGotoStatement(value as IGotoStatement, formatter);
     return;
    }

    if(value is ILabeledStatement)
    {
     this.WriteLabeledStatement(value as ILabeledStatement, formatter);
     return;
    }

    if(value is IConditionStatement)
    {
     this.WriteConditionStatement(value as IConditionStatement, formatter);
     return;
    }

    if(value is IMethodReturnStatement)
    {
     this.WriteMethodReturnStatement(value as IMethodReturnStatement, formatter);
     return;
    }

				if (value is IMethodYieldReturnStatement)
				{
					this.WriteMethodYieldReturnStatement(value as IMethodYieldReturnStatement, formatter);
					return;
				}

				if (value is IMethodYieldBreakStatement)
				{
					this.WriteMethodYieldBreakStatement(value as IMethodYieldBreakStatement, formatter);
					return;
				}

				if (value is IForStatement)
    {
     this.WriteForStatement(value as IForStatement, formatter);
     return;
    }

    if(value is IForEachStatement)
    {
     this.WriteForEachStatement(value as IForEachStatement, formatter);
     return;
    }

    if(value is IUsingStatement)
    {
     this.WriteUsingStatement(value as IUsingStatement, formatter);
     return;
    }

    if(value is IFixedStatement)
    {
     this.WriteFixedStatement(value as IFixedStatement, formatter);
     return;
    }

    if(value is IWhileStatement)
    {
     this.WriteWhileStatement(value as IWhileStatement, formatter);
     return;
    }

    if(value is IDoStatement)
    {
     this.WriteDoStatement(value as IDoStatement, formatter);
     return;
    }

    if(value is ITryCatchFinallyStatement)
    {
     this.WriteTryCatchFinallyStatement(value as ITryCatchFinallyStatement, formatter);
     return;
    }

    if(value is IThrowExceptionStatement)
    {
     this.WriteThrowExceptionStatement(value as IThrowExceptionStatement, formatter);
     return;
    }

    if(value is IAttachEventStatement)
    {
     this.WriteAttachEventStatement(value as IAttachEventStatement, formatter);
     return;
    }

    if(value is IRemoveEventStatement)
    {
     this.WriteRemoveEventStatement(value as IRemoveEventStatement, formatter);
     return;
    }

    if(value is ISwitchStatement)
    {
     this.WriteSwitchStatement(value as ISwitchStatement, formatter);
     return;
    }

    if(value is IBreakStatement)
    {
     this.WriteBreakStatement(value as IBreakStatement, formatter);
     return;
    }

    if(value is IContinueStatement)
    {
     this.WriteContinueStatement(value as IContinueStatement, formatter);
     return;
    }

    if(value is ICommentStatement)
    {
     this.WriteCommentStatement(value as ICommentStatement, formatter);
     return;
    }

    if(value is ILockStatement)
    {
     this.WriteLockStatement(value as ILockStatement, formatter);
     return;
    }

    if(value is IMemoryCopyStatement)
    {
     this.WriteMemoryCopyStatement(value as IMemoryCopyStatement, formatter);
     return;
    }

    if(value is IMemoryInitializeStatement)
    {
     this.WriteMemoryInitializeStatement(value as IMemoryInitializeStatement, formatter);
     return;
    }

    if(value is IDebugBreakStatement)
    {
     this.WriteDebugBreakStatement(value as IDebugBreakStatement, formatter);
     return;
    }

    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringTable2.GetTextAt104886(), value.GetType().Name), StringTable2.TextAt2098Len10());
   }
  }
 }
}
