/*
 * Writes statements, literals, declarations and member descriptions from the code model to an
 * IFormatter, taking keywords and punctuation from StringTable2. Statement writers wrap their
 * leading tokens in scopes from scoper and nest bodies with WriteIndent and WriteOutdent, so each
 * indent must be matched by an outdent. The loopType field is saved and restored around switch
 * case bodies so nested writers see the enclosing construct. Helper predicates match types and
 * custom attributes by namespace, name and one of two assembly names. Member descriptions are
 * rendered into the nested TextFormatter, a plain-text IFormatter that only tracks indentation.
 */
using System;
using System.IO;
using Reflector;
using Reflector.CodeModel;
using System.Collections.Generic;
using System.Globalization;
using App.Resources;

namespace Reflector.Application.Languages
{
  partial class VisualBasicLanguage
  {
    internal partial class LanguageWriter
    {
      /// <summary>
      /// Kinds of enclosing construct, held in the loopType field. In this file only
      /// SwitchStatement is assigned, and the previous value is restored after each case body.
      /// </summary>
      private enum LoopType
      {
        None,
        WhileStatement,
        ForStatement,
        DoStatement,
        SwitchStatement
      }

      /// <summary>
      /// The header keyword and selector are written inside the scoper.IlOffset scope, but the line
      /// break comes after it. Cases sit one level below the header, and each case body one level
      /// further down. The final WriteOutdent undoes the header's indent before the closing
      /// keyword.
      /// </summary>
      void WriteSwitchStatement(ISwitchStatement value, IFormatter formatter)
      {
        using (scoper.IlOffset(value.StartIlOffset))
        {
          formatter.WriteKeyword(StringTable2.TextAt185808Len24());
          WriteExpression(value.Expression, formatter);
        }
        formatter.WriteLine();
        formatter.WriteIndent();

        // A case that is neither an IConditionCase nor an IDefaultCase writes nothing.
        foreach(ISwitchCase switchCase in value.Cases)
        {
          IConditionCase conditionCase = switchCase as IConditionCase;
          if (conditionCase != null)
          {
            // A statement written inside the body sees SwitchStatement. Restoring the saved value
            // afterwards brings back the outer kind, for example WhileStatement when the switch
            // sits in a loop.
            LoopType parentLoopType = loopType;
            loopType = LoopType.SwitchStatement;

            formatter.WriteKeyword(StringTable2.TextAt185582Len10());
            WriteSwitchCaseCondition(conditionCase.Condition, formatter);
            formatter.WriteLine();
            formatter.WriteIndent();
            // A null body leaves only the case header line, but the indent/outdent pair still
            // runs, so the level stays balanced.
            if (conditionCase.Body != null) WriteStatement(conditionCase.Body, formatter);
            formatter.WriteOutdent();

            loopType = parentLoopType;
          }

          IDefaultCase defaultCase = switchCase as IDefaultCase;
          if (defaultCase != null)
          {
            LoopType parentLoopType = loopType;
            loopType = LoopType.SwitchStatement;

            formatter.WriteKeyword(StringTable2.TextAt185582Len18());
            formatter.WriteLine();
            formatter.WriteIndent();
            if (defaultCase.Body != null) WriteStatement(defaultCase.Body, formatter);
            formatter.WriteOutdent();

            loopType = parentLoopType;
          }
        }

        formatter.WriteOutdent();
        formatter.WriteKeyword(StringTable2.TextAt185356Len20());
        formatter.WriteLine();
      }

      /// <summary>
      /// Flattens a chain of BooleanOr into one list joined by a separator fragment. For example,
      /// (a || b) || c writes a, b and c in order, with the separator between each pair. Any other
      /// expression, including an AND, is passed whole to WriteExpression.
      /// </summary>
      void WriteSwitchCaseCondition(IExpression value, IFormatter formatter)
      {
        IBinaryExpression binaryExpression = value as IBinaryExpression;
        if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.BooleanOr)
        {
          WriteSwitchCaseCondition(binaryExpression.Left, formatter);
          formatter.Write(StringTable2.ReadFragment932Len4());
          WriteSwitchCaseCondition(binaryExpression.Right, formatter);
        }
        else
        {
          WriteExpression(value);
        }
      }

      /// <summary>
      /// Unlike the switch header, the line break here is written inside the offset scope.
      /// </summary>
      void WriteGotoStatement(IGotoStatement value, IFormatter formatter)
      {
        using (this.scoper.IlOffset(value.StartIlOffset))
        {
          formatter.WriteKeyword(StringTable2.TextAt142798Len8());
          formatter.Write(StringTable2.ReadFragment356Len2());
          formatter.Write(value.Name);
          formatter.WriteLine();
        }
      }

      /// <summary>
      /// The outdent before the label and the indent after it cancel out. Only the label line is
      /// shifted one level left of the statement it labels.
      /// </summary>
      void WriteLabeledStatement(ILabeledStatement value, IFormatter formatter)
      {
        formatter.WriteOutdent();
        formatter.WriteDeclaration(value.Name);
        formatter.Write(StringTable2.ReadFragment294Len2());
        formatter.WriteLine();
        formatter.WriteIndent();
        // A label with no statement leaves just the label line.
        if (value.Statement != null) WriteStatement(value.Statement, formatter);
      }

      /// <summary>
      /// When Expression is null, only the keyword is written. When it is present, a spacing
      /// fragment separates the keyword from the value.
      /// </summary>
      void WriteMethodReturnStatement(IMethodReturnStatement value, IFormatter formatter)
      {
        using (scoper.IlOffsetWeak(value.StartIlOffset))
        {
          formatter.WriteKeyword(StringTable2.TextAt42770Len12());
          if (value.Expression != null)
          {
            formatter.Write(StringTable2.ReadFragment356Len2());
            WriteExpression(value.Expression, formatter);
          }
        }
        formatter.WriteLine();
      }

      /// <summary>
      /// Recurses into the element type first, so an array of arrays writes the inner element's
      /// suffix before its own. For each array level, a Dimensions.Count of 3 writes the opening
      /// fragment, two separators and the closing fragment. Zero dimensions, or a type that is not
      /// an array, write nothing.
      /// </summary>
      void WriteArrayPostfix(IType value, IFormatter formatter)
      {
        IArrayType arrayType = value as IArrayType;
        if (arrayType != null)
        {
          if (arrayType.ElementType != null) WriteArrayPostfix(arrayType.ElementType, formatter);
          if (arrayType.Dimensions.Count > 0)
          {
            formatter.Write(StringTable2.ReadFragment86Len2());
            for (int i = 1; i < arrayType.Dimensions.Count; i++)
            {
              formatter.Write(StringTable2.ReadFragment932Len2());
            }
            formatter.Write(StringTable2.ReadFragment204Len2());
          }
        }
      }

      /// <summary>
      /// Emits the declaring type's name and assembly as formatter properties. TextFormatter
      /// discards these.
      /// </summary>
      void WriteDeclaringType(ITypeReference value, IFormatter formatter)
      {
        formatter.WriteProperty(StringTable2.Text171782Len28(), Helper.GetNameWithResolutionScope(value));
        WriteDeclaringAssembly(Helper.GetAssemblyReference(value), formatter);
      }

      void WriteDeclaringAssembly(IAssemblyReference value, IFormatter formatter)
      {
        if (value != null)
        {
          // When both a name and a version are present, they are joined by a table fragment.
          // Otherwise the reference's own ToString is used.
          string name = (value.Name != null && value.Version != null) ? value.Name + StringTable2.ReadFragment23602Len20() + value.Version.ToString() : value.ToString();
          formatter.WriteProperty(StringTable2.TextAt3592Len16(), name);
        }
      }

      /// <summary>
      /// Dispatches on the runtime type of the boxed literal. Every integral type goes through
      /// WriteNumber, which may choose hexadecimal. The floating and decimal types are formatted
      /// with the invariant culture, so the output does not depend on the machine's decimal
      /// separator. Any other boxed type, such as a DateTime, throws ArgumentException.
      /// </summary>
      void WriteLiteralExpression(ILiteralExpression value, IFormatter formatter)
      {
        if (value.Value == null)
        {
          WriteNull(formatter);
        }
        else if (value.Value is char)
        {
          WriteChar((char)value.Value, formatter);
        }
        else if (value.Value is string)
        {
          WriteString((string)value.Value, formatter);
        }
        else if (value.Value is byte)
        {
          WriteNumber((IConvertible)value.Value, formatter);
        }
        else if (value.Value is sbyte)
        {
          WriteNumber((IConvertible)value.Value, formatter);
        }
        else if (value.Value is short)
        {
          WriteNumber((IConvertible)value.Value, formatter);
        }
        else if (value.Value is ushort)
        {
          WriteNumber((IConvertible)value.Value, formatter);
        }
        else if (value.Value is int)
        {
          WriteNumber((IConvertible)value.Value, formatter);
        }
        else if (value.Value is uint)
        {
          WriteNumber((IConvertible)value.Value, formatter);
        }
        else if (value.Value is long)
        {
          WriteNumber((IConvertible)value.Value, formatter);
        }
        else if (value.Value is ulong)
        {
          WriteNumber((IConvertible)value.Value, formatter);
        }
        else if (value.Value is float)
        {
          // A float gets a suffix fragment after its digits. A double gets none, but is formatted
          // with a format string from the table.
          formatter.WriteLiteral(((float)value.Value).ToString(CultureInfo.InvariantCulture));
          formatter.WriteLiteral(StringTable2.ReadTextAt2860Len2());
        }
        else if (value.Value is double)
        {
          formatter.WriteLiteral(((double)value.Value).ToString(StringTable2.TextAt0Len2(), CultureInfo.InvariantCulture));
        }
        else if (value.Value is decimal)
        {
          formatter.WriteLiteral(((decimal)value.Value).ToString(CultureInfo.InvariantCulture));
        }
        else if (value.Value is bool)
        {
          bool boolValue = (bool)value.Value;
          formatter.WriteLiteral(boolValue ? StringTable2.TextAt79064Len8() : StringTable2.TextAt156372Len10());
        }
        else
        {
          throw new ArgumentException(StringTable2.TextAt89508Len26(), StringTable2.TextAt2098Len10());
        }
      }

      /// <summary>
      /// Characters with codes 32 through 126 are written quoted and followed by a suffix fragment,
      /// with a double quote replaced by its escape fragment. Any other code is written as a
      /// keyword call on the numeric code. For example, a tab writes the keyword, the opening
      /// fragment, "9" and the closing fragment.
      /// </summary>
      void WriteChar(char value, IFormatter formatter)
      {
        ushort code = (ushort)value;
        if (code >= 32 && code < 127)
        {
          formatter.WriteLiteral(StringTable2.StringSegment047());
          formatter.WriteLiteral(value == '"' ? StringTable2.TextAt89200Len4() : value.ToString(CultureInfo.InvariantCulture));
          formatter.WriteLiteral(StringTable2.StringSegment047());
          formatter.WriteLiteral(StringTable2.Text98Len2());
        }
        else
        {
          formatter.WriteKeyword(StringTable2.TextAt184826Len8());
          formatter.Write(StringTable2.ReadFragment86Len2());
          formatter.WriteLiteral(code.ToString(CultureInfo.InvariantCulture));
          formatter.Write(StringTable2.ReadFragment204Len2());
        }
      }

      /// <summary>
      /// Splits the text into runs of codes 32 through 126, which are quoted, and single other
      /// characters, which are written as keyword calls on their codes. The pieces are joined by a
      /// concatenation fragment. For example, "a", newline, "b" writes quoted a, join, keyword(10),
      /// join, quoted b.
      /// </summary>
      void WriteString(string text, IFormatter formatter)
      {
        if (text != null && text.Length > 0)
        {
          string buffer = String.Empty;

          // chr is true once a keyword call has just been written, so the next piece needs a join
          // first. Two adjacent control characters give keyword(10), join, keyword(10).
          bool chr = false;
          for(int i = 0; i < text.Length; i++)
          {
            char value = (char)text[i];
            ushort code = (ushort)value;
            if (code >= 32 && code <= 126)
            {
              if (value == '"')
              {
                buffer += StringTable2.TextAt89200Len4();
              }
              else
              {
                buffer += value;
              }
            }
            else
            {
              if (chr)
              {
                formatter.Write(StringTable2.TextAt200188Len6());
                chr = false;
              }

              // A pending printable run is flushed as a quoted literal and joined before the
              // keyword call. buffer is then cleared so the run is not written twice.
              if (buffer.Length > 0)
              {
                formatter.WriteLiteral(StringTable2.StringSegment047() + buffer + StringTable2.StringSegment047());
                formatter.Write(StringTable2.TextAt200188Len6());
              }

              formatter.WriteKeyword(StringTable2.TextAt184826Len8());
              formatter.Write(StringTable2.ReadFragment86Len2());
              formatter.WriteLiteral(code.ToString(CultureInfo.InvariantCulture));
              formatter.Write(StringTable2.ReadFragment204Len2());

              buffer = String.Empty;
              chr = true;
            }
          }

          // Flushes a trailing printable run. It is preceded by a join only when a keyword call
          // came before it.
          if (buffer.Length > 0)
          {
            if (chr)
            {
              formatter.Write(StringTable2.TextAt200188Len6());
            }
            formatter.WriteLiteral(StringTable2.StringSegment047() + buffer + StringTable2.StringSegment047());
          }
          return;
        }

        // A null or empty string writes the same fragment that WriteChar and WriteString use to
        // escape a double quote.
        formatter.WriteLiteral(StringTable2.TextAt89200Len4());
      }

      void WriteNumber(IConvertible value, IFormatter formatter)
      {
        // Every primitive numeric type reaching here implements IFormattable, so the cast holds
        // for all the integral cases in WriteLiteralExpression.
        IFormattable number = (IFormattable)value;
        switch (GetNumberFormat(value))
        {
          case IntegerLiteralFormat.Hexadecimal:
            // Hexadecimal output is a prefix fragment followed by the value formatted with a table
            // format string, using the invariant culture.
            formatter.WriteLiteral(StringTable2.TextAt184772Len4() + number.ToString(StringTable2.TextAt4866Len2(), CultureInfo.InvariantCulture));
            break;
          case IntegerLiteralFormat.Decimal:
            formatter.WriteLiteral(number.ToString(null, CultureInfo.InvariantCulture));
            break;
        }
      }

      /// <summary>
      /// A configured m_IntegerLiteralFormat other than None is returned as is. None means
      /// automatic: values below 16, and multiples of 10 below 1000, are decimal, and all others
      /// are hexadecimal. For example, 9 and 500 give decimal, while 255 and 1000 give hexadecimal.
      /// </summary>
      private IntegerLiteralFormat GetNumberFormat(IConvertible value)
      {
        IntegerLiteralFormat format = this.m_IntegerLiteralFormat;
        switch (format)
        {
          case IntegerLiteralFormat.None:
          {
            // A ulong is cast rather than passed to ToInt64, because ToInt64 throws
            // OverflowException above long.MaxValue. In an unchecked context such a value becomes
            // negative and so is written in decimal. Negative values of every type likewise fall
            // under 16 and pick decimal.
            long longValue = (value is ulong) ? (long)((ulong)value) : value.ToInt64(CultureInfo.InvariantCulture);
            if ((longValue < 16) || ((longValue % 10 == 0) && (longValue < 1000)))
            {
              return IntegerLiteralFormat.Decimal;
            }
            else
            {
              return IntegerLiteralFormat.Hexadecimal;
            }
          }
        }
        return format;
      }
      
      void WriteNull(IFormatter formatter)
      {
        formatter.WriteLiteral(StringTable2.TextAt70368Len14());
      }

      /// <summary>
      /// Runs only when the configuration entry equals one specific table value. A missing entry
      /// reads as an empty string and so disables the output.
      /// </summary>
      void WriteDocumentation(IDocumentationProvider value, IFormatter formatter)
      {
        if (configuration[StringTable2.ReadSegment884x34()] == StringTable2.TextAt11400Len8())
        {
          string documentation = value.Documentation;
          if (documentation != null && documentation.Length > 0)
          {
            using (StringReader reader = new StringReader(documentation))
            {
              // Reads line by line until Peek reports end of text. Each line is trimmed of leading
              // whitespace and written as a comment after a prefix fragment, one formatter line
              // per source line. A blank line still produces the prefix.
              while (reader.Peek() != -1)
              {
                string line = reader.ReadLine();
                line = line.TrimStart(null);
                
                formatter.WriteComment(StringTable2.TextAt184632Len8());
                formatter.WriteComment(line);
                formatter.WriteLine();
              }
            }
          }
        }
      }

      string GetTypeReferenceDescription(ITypeReference value)
      {
        return Helper.GetNameWithResolutionScope(value);
      }

      /// <summary>
      /// Renders into a fresh TextFormatter and returns its text: the field name, a keyword
      /// fragment, then the field type.
      /// </summary>
      string GetFieldReferenceDescription(IFieldReference value)
      {
        IFormatter formatter = new TextFormatter();
        formatter.Write(value.Name);
        formatter.WriteKeyword(StringTable2.ReadFragment105976Len8());
        this.WriteType(value.FieldType, formatter);
        return formatter.ToString();
      }

      /// <summary>
      /// Writes the declaring type, a separator, the name, generic arguments and the parameter list
      /// in brackets. A VariableArguments method appends a marker, preceded by a separator only
      /// when there are other parameters.
      /// </summary>
      string GetMethodReferenceDescription(IMethodReference value)
      {
        IFormatter formatter = new TextFormatter();
        formatter.Write(GetTypeReferenceDescription(value.DeclaringType as ITypeReference));
        formatter.Write(StringTable2.TextAt480Len2());
        formatter.Write(value.Name);
        WriteGenericArgumentList(value.GenericArguments, formatter);
        formatter.Write(StringTable2.ReadFragment86Len2());
        WriteParameterDeclarationList(value.Parameters, formatter, null);
        if (value.CallingConvention == MethodCallingConvention.VariableArguments)
        {
          if (value.Parameters.Count > 0) formatter.Write(StringTable2.ReadFragment932Len4());
          formatter.Write(StringTable2.ReadTextAt12720Len6());
        }
        formatter.Write(StringTable2.ReadFragment204Len2());
        return formatter.ToString();
      }

      /// <summary>
      /// The bracketed parameter list is written only when the property takes parameters. Otherwise
      /// the name is followed directly by the type.
      /// </summary>
      string GetPropertyReferenceDescription(IPropertyReference propertyReference)
      {
        IFormatter formatter = new TextFormatter();
        formatter.WriteKeyword(StringTable2.DecodeAt11026Len16());
        formatter.Write(StringTable2.ReadFragment356Len2());
        formatter.Write(GetTypeReferenceDescription(propertyReference.DeclaringType as ITypeReference));
        formatter.Write(StringTable2.TextAt480Len2());
        formatter.WriteDeclaration(propertyReference.Name);
        IParameterDeclarationCollection parameters = propertyReference.Parameters;
        if (parameters.Count > 0)
        {
          formatter.Write(StringTable2.ReadFragment86Len2());
          WriteParameterDeclarationList(parameters, formatter, null);
          formatter.Write(StringTable2.ReadFragment204Len2());
        }
        formatter.WriteKeyword(StringTable2.ReadFragment105976Len8());
        this.WriteType(propertyReference.PropertyType, formatter);
        return formatter.ToString();
      }

      /// <summary>
      /// Same layout as the property description, with the event keyword and the event type and no
      /// parameter list.
      /// </summary>
      string GetEventReferenceDescription(IEventReference eventReference)
      {
        IFormatter formatter = new TextFormatter();
        formatter.WriteKeyword(StringTable2.TextAt4718Len10());
        formatter.Write(StringTable2.ReadFragment356Len2());
        formatter.Write(GetTypeReferenceDescription(eventReference.DeclaringType as ITypeReference));
        formatter.Write(StringTable2.TextAt480Len2());
        formatter.WriteDeclaration(eventReference.Name);
        formatter.WriteKeyword(StringTable2.ReadFragment105976Len8());
        this.WriteType(eventReference.EventType, formatter);
        return formatter.ToString();
      }

      /// <summary>
      /// Tries the first table assembly name and then the second, returning true if either matches.
      /// </summary>
      static bool IsType(IType value, string namespaceName, string name)
      {
        if (!IsType(value, namespaceName, name, StringTable2.ReadFragment28214Len16()))
        {
          return IsType(value, namespaceName, name, StringTable2.DecodeAt44100Len16());
        }
        return true;
      }

      /// <summary>
      /// A type reference must match name, namespace and assembly. Required and optional modifiers
      /// are unwrapped recursively through the three-argument overload, which retries both assembly
      /// names. Any other type, such as an array, yields false.
      /// </summary>
      static bool IsType(IType value, string namespaceName, string name, string assemblyName)
      {
        ITypeReference typeReference = value as ITypeReference;
        if (typeReference != null)
        {
          if (typeReference.Name == name && typeReference.Namespace == namespaceName)
          {
            return IsAssemblyReference(typeReference, assemblyName);
          }
          return false;
        }

        IRequiredModifier requiredModifier = value as IRequiredModifier;
        if (requiredModifier != null) return IsType(requiredModifier.ElementType, namespaceName, name);

        IOptionalModifier optionalModifier = value as IOptionalModifier;
        if (optionalModifier != null) return IsType(optionalModifier.ElementType, namespaceName, name);

        return false;
      }

      static bool IsAssemblyReference(ITypeReference value, string assemblyName)
      {
        return Helper.GetAssemblyReference(value).Name == assemblyName;
      }

      /// <summary>
      /// Looks for the attribute under the first assembly name, and falls back to the second only
      /// when none is found.
      /// </summary>
      ICustomAttribute GetCustomAttribute(ICustomAttributeProvider value, string namespaceName, string name)
      {
        ICustomAttribute customAttribute = GetCustomAttribute(value, namespaceName, name, StringTable2.ReadFragment28214Len16());
        if (customAttribute == null)
        {
          customAttribute = GetCustomAttribute(value, namespaceName, name, StringTable2.DecodeAt44100Len16());
        }
        return customAttribute;
      }

      /// <summary>
      /// Returns the first matching attribute in attribute order, or null if none match.
      /// </summary>
      ICustomAttribute GetCustomAttribute(ICustomAttributeProvider value, string namespaceName, string name, string assemblyName)
      {
        foreach (ICustomAttribute customAttribute in value.Attributes)
        {
          if (IsType(customAttribute.Constructor.DeclaringType, namespaceName, name, assemblyName))
          {
            return customAttribute;
          }
        }
        return null;
      }

      /// <summary>
      /// Yields a value only when the matching attribute has exactly one argument and that argument
      /// is a literal. A non-literal argument gives null through the as cast.
      /// </summary>
      ILiteralExpression GetDefaultParameterValue(IParameterDeclaration value)
      {
        ICustomAttribute customAttribute = GetCustomAttribute(value, StringTable2.DecodeAt72980Len60(), StringTable2.DecodeSpan189882x60(), StringTable2.TextAt448Len12());
        if (customAttribute != null && customAttribute.Arguments.Count == 1)
        {
          return customAttribute.Arguments[0] as ILiteralExpression;
        }
        return null;
      }

      /// <summary>
      /// A type reference matches when its name has one of two table prefixes, the first also
      /// requiring a table substring in the name. It also matches when any generic argument matches
      /// recursively. An array matches when its element type does, so nested generics and arrays
      /// are searched all the way down.
      /// </summary>
      static bool IsAnonymousType(IType value)
      {
        ITypeReference typeReference = value as ITypeReference;
        if (typeReference != null)
        {
          if (typeReference.Name.StartsWith(StringTable2.DecodeAt137582Len24()) && typeReference.Name.IndexOf(StringTable2.ReadTextAt1672Len4()) >= 0) return true;
          if (typeReference.Name.StartsWith(StringTable2.DecodeAt137058Len36())) return true;
          if (typeReference.GenericArguments.Count > 0)
          {
            for (int i = 0; i < typeReference.GenericArguments.Count; i++)
            {
              if (IsAnonymousType(typeReference.GenericArguments[i])) return true;
            }
          }
        }

        IArrayType arrayType = value as IArrayType;
        if (arrayType != null && IsAnonymousType(arrayType.ElementType)) return true;

        return false;
      }

      /// <summary>
      /// True only for a field whose type equals its declaring type, when that type is an
      /// enumeration according to Helper.
      /// </summary>
      bool IsEnumerationElement(IFieldDeclaration value)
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
      /// A nested type's generic arguments begin with those of its owner, so the owner's count is
      /// skipped. For example, an owner with 2 arguments and a nested type listing 3 returns only
      /// the last one. When the owner is not a type reference, all arguments are returned.
      /// </summary>
      IType[] GetNestedGenericArgumentList(ITypeDeclaration value)
      {
        int ownerArgumentCount = 0;
        ITypeReference owner = value.Owner as ITypeReference;
        if (owner != null) ownerArgumentCount = owner.GenericArguments.Count;

        ITypeCollection genericArguments = value.GenericArguments;
        IType[] allArguments = new IType[genericArguments.Count];
        genericArguments.CopyTo(allArguments, 0);

        int count = allArguments.Length - ownerArgumentCount;
        IType[] nestedArguments = new IType[count];
        Array.Copy(allArguments, ownerArgumentCount, nestedArguments, 0, count);
        return nestedArguments;
      }

      /// <summary>
      /// Requires the method to be both virtual and abstract, and its declaring type not to be an
      /// interface. Interface members therefore never count.
      /// </summary>
      static bool IsAbstract(IMethodDeclaration value)
      {
        ITypeDeclaration declaringType = (value.DeclaringType as ITypeReference).Resolve();
        if (!declaringType.Interface && value.Virtual && value.Abstract)
        {
          return true;
        }
        return false;
      }

      /// <summary>
      /// True when there is no initializer, when it is empty, or when every expression is a member
      /// initializer. It returns false at the first expression of any other kind.
      /// </summary>
      static bool IsObjectInitializer(IObjectCreateExpression value)
      {
        if (value.Initializer != null && value.Initializer.Expressions.Count > 0)
        {
          for (int i = 0; i < value.Initializer.Expressions.Count; i++)
          {
            IMemberInitializerExpression memberInitializer = value.Initializer.Expressions[i] as IMemberInitializerExpression;
            if (memberInitializer == null) return false;
          }
        }
        return true;
      }

      /// <summary>
      /// Matches either of two table method names, compared case-sensitively.
      /// </summary>
      bool IsConstructor(IMethodDeclaration value)
      {
        return value.Name == StringTable2.ReadFragment74750Len10() || value.Name == StringTable2.ReadTextAt92896Len12();
      }

      /// <summary>
      /// Only interfaces can match. Any one attribute of the table namespace and name, from either
      /// assembly, is enough.
      /// </summary>
      bool IsComInterface(ITypeDeclaration typeDeclaration)
      {
        if (typeDeclaration.Interface)
        {
          foreach (ICustomAttribute customAttribute in typeDeclaration.Attributes)
          {
            if (IsType(customAttribute.Constructor.DeclaringType, StringTable2.DecodeAt72980Len60(), StringTable2.TextAt138048Len26()))
            {
              return true;
            }
          }
        }
        return false;
      }

      bool IsDllImport(IMethodDeclaration value)
      {
        return GetCustomAttribute(value, StringTable2.DecodeAt72980Len60(), StringTable2.DecodeAt72238Len36()) != null;
      }

      /// <summary>
      /// Needs a matching attribute with at least one argument, whose first argument is either a
      /// reference to one specific table field on one table type or a literal equal to 0. Arguments
      /// beyond the first are ignored.
      /// </summary>
      bool IsSequentialLayout(ITypeDeclaration typeDeclaration)
      {
        foreach (ICustomAttribute customAttribute in typeDeclaration.Attributes)
        {
          if (IsType(customAttribute.Constructor.DeclaringType, StringTable2.DecodeAt72980Len60(), StringTable2.DecodeSpan20682x42()) && customAttribute.Arguments.Count >= 1)
          {
            IFieldReferenceExpression fieldReference = customAttribute.Arguments[0] as IFieldReferenceExpression;
            if (fieldReference != null && fieldReference.Field.Name == StringTable2.DecodeSpan138562x20() && IsType(fieldReference.Field.DeclaringType, StringTable2.DecodeAt72980Len60(), StringTable2.DecodeSpan138242x20()))
            {
              return true;
            }

            ILiteralExpression literal = customAttribute.Arguments[0] as ILiteralExpression;
            if (literal != null && literal.Value != null && literal.Value.Equals(0))
            {
              return true;
            }
          }
        }
        return false;
      }

      /// <summary>
      /// Returns false whenever the configuration entry is not the expected table value, even if
      /// the method has a body.
      /// </summary>
      bool HasMethodBody(IMethodDeclaration value)
      {
        if (configuration[StringTable2.ReadSegment14134x50()] == StringTable2.TextAt11400Len8())
        {
          return value.Body != null;
        }
        return false;
      }

      /// <summary>
      /// The name is lowercased with the invariant culture before lookup, so only lowercase entries
      /// in keywords can match. A matching name is wrapped in two escape fragments.
      /// </summary>
      void WriteDeclaration(string name, IFormatter formatter)
      {
        if (Array.IndexOf<string>(keywords, name.ToLower(CultureInfo.InvariantCulture)) != -1)
        {
          formatter.Write(StringTable2.ReadFragment290Len2());
          formatter.WriteDeclaration(name);
          formatter.Write(StringTable2.ReadFragment296Len2());
        }
        else
        {
          formatter.WriteDeclaration(name);
        }
      }

      /// <summary>
      /// Same keyword escaping as the overload without a target, with the target passed on to the
      /// formatter.
      /// </summary>
      void WriteDeclaration(string name, object target, IFormatter formatter)
      {
        if (Array.IndexOf<string>(keywords, name.ToLower(CultureInfo.InvariantCulture)) != -1)
        {
          formatter.Write(StringTable2.ReadFragment290Len2());
          formatter.WriteDeclaration(name, target);
          formatter.Write(StringTable2.ReadFragment296Len2());
        }
        else
        {
          formatter.WriteDeclaration(name, target);
        }
      }

      /// <summary>
      /// Applies the same keyword escaping to a reference, passing the description and target on to
      /// the formatter.
      /// </summary>
      void WriteReference(string name, string description, object target, IFormatter formatter)
      {
        if (Array.IndexOf<string>(keywords, name.ToLower(CultureInfo.InvariantCulture)) != -1)
        {
          formatter.Write(StringTable2.ReadFragment290Len2());
          formatter.WriteReference(name, description, target);
          formatter.Write(StringTable2.ReadFragment296Len2());
        }
        else
        {
          formatter.WriteReference(name, description, target);
        }
      }

      #region class TextFormatter
      /// <summary>
      /// An IFormatter that builds plain text in a StringWriter. Declarations, comments, literals,
      /// keywords and references are all written as bare text, and WriteProperty writes nothing.
      /// Indentation is added lazily at the first write after a line break.
      /// </summary>
      class TextFormatter : IFormatter
      {
        public override string ToString()
        {
          return writer.ToString();
        }

        #region IFormatter Members
        public void Write(string text)
        {
          ApplyIndent();
          writer.Write(text);
        }

        public void WriteDeclaration(string text)
        {
          WriteBold(text);
        }

        public void WriteDeclaration(string text, object target)
        {
          WriteBold(text);
        }

        public void WriteComment(string text)
        {
          WriteColor(text, 0x808080);
        }

        public void WriteLiteral(string text)
        {
          WriteColor(text, 0x800000);
        }

        public void WriteKeyword(string text)
        {
          WriteColor(text, 0x000080);
        }

        /// <summary>
        /// Only changes the counter; it takes effect at the start of the next line.
        /// </summary>
        public void WriteIndent()
        {
          indent++;
        }

        /// <summary>
        /// Sets newLine so that the next write of any kind emits the current indentation first.
        /// </summary>
        public void WriteLine()
        {
          writer.WriteLine();
          newLine = true;
        }

        /// <summary>
        /// A negative level writes no indentation, since the loop in ApplyIndent does not run.
        /// </summary>
        public void WriteOutdent()
        {
          indent--;
        }

        public void WriteReference(string text, string toolTip, object reference)
        {
          ApplyIndent();
          writer.Write(text);
        }

        public void WriteProperty(string propertyName, string propertyValue)
        {
        }
        #endregion

        void WriteBold(string text)
        {
          ApplyIndent();
          writer.Write(text);
        }

        void WriteColor(string text, int color)
        {
          ApplyIndent();
          writer.Write(text);
        }

        /// <summary>
        /// Writes the indent fragment once per level, at most once per line. For example, a level
        /// of 2 puts two fragments before the first text on the line. Because newLine starts false,
        /// the very first line is never indented.
        /// </summary>
        void ApplyIndent()
        {
          if (newLine)
          { 
            for(int i = 0; i < indent; i++)
            {
              writer.Write(StringTable2.TextAt5670Len8());
            }
            newLine = false;
          }
        }

        /// <summary>
        /// Uses the invariant culture, so any culture-sensitive formatting through the writer is
        /// stable across machines.
        /// </summary>
        StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
        bool newLine = false;
        int indent = 0;
      }
      #endregion
    }
  }
}
