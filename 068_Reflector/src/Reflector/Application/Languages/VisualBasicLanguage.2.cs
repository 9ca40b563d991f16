/*
 * Renders method modifier keywords and code-model expression trees as Visual Basic text through an
 * IFormatter. WriteExpression is the hub: it records the expression's IL offset with the scoper,
 * then hands the node to a writer for its kind, and most writers call back into it for their
 * operands, so output is built recursively, left to right. Argument and variable references first
 * render their declaration into a scratch TextFormatter and pass that text, with the name, to
 * WriteReference. The showDimKeyword and showBrackets flags are shared writer state, which some
 * writers set for the length of one nested call and then restore.
 */
using Reflector;
using Reflector.CodeModel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;


namespace Reflector.Application.Languages
{
    internal partial class VisualBasicLanguage : ILanguage
    {
        internal partial class LanguageWriter : ILanguageWriter
        {
            /// <summary>
            /// Writes the modifier keywords that come before a method declaration, each followed by
            /// a space, in a fixed order: visibility, Shared, Final, then the virtual keywords.
            /// Members of an interface get no modifiers at all, because the whole body is guarded
            /// by the interface test.
            /// </summary>
            private void WriteMethodAttributes(IMethodDeclaration value, IFormatter formatter)
            {
                // The declaring type is cast to ITypeReference and resolved, and the result is
                // used at once, so the declaring type must resolve to a declaration here.
                ITypeDeclaration td = ((ITypeReference)value.DeclaringType).Resolve();
                if (td.Interface == false)
                {
                    // Visibility is left out only for a method that is both a constructor and
                    // static, that is a shared constructor. Instance constructors and all other
                    // methods always get a visibility keyword.
                    if (!IsConstructor(value) || value.Static == false)
                    {
                        // Several IL visibilities map to one keyword: PrivateScope and Private
                        // both print "Private", and Family, FamilyAndAssembly and FamilyOrAssembly
                        // all print "Protected". Any value not listed throws NotSupportedException
                        // before anything else is written for the method.
                        switch (value.Visibility)
                        {
                            case MethodVisibility.PrivateScope:
                                formatter.WriteKeyword("Private");
                                break;
                            case MethodVisibility.Private:
                                formatter.WriteKeyword("Private");
                                break;
                            case MethodVisibility.FamilyAndAssembly:
                                formatter.WriteKeyword("Protected");
                                break;
                            case MethodVisibility.Assembly:
                                formatter.WriteKeyword("Friend");
                                break;
                            case MethodVisibility.Family:
                                formatter.WriteKeyword("Protected");
                                break;
                            case MethodVisibility.FamilyOrAssembly:
                                formatter.WriteKeyword("Protected");
                                break;
                            case MethodVisibility.Public:
                                formatter.WriteKeyword("Public");
                                break;
                            default:
                                throw new NotSupportedException();
                        }
                        formatter.Write(" ");
                    }
                    if (value.Static == true)
                    {
                        formatter.WriteKeyword("Shared");
                        formatter.Write(" ");
                    }
                    // Final is printed only for a final method that reuses an existing slot. A
                    // final method that opens a new slot gets no Final keyword from this test.
                    if (value.Final == true && value.NewSlot == false)
                    {
                        formatter.WriteKeyword("Final");
                        formatter.Write(" ");
                    }
                    // Among virtual methods, an abstract one prints "MustOverride"; a non-abstract
                    // one that opens a new slot and is not final prints "Overridable"; and any
                    // virtual method that reuses a slot also prints "Overrides".
                    if (value.Virtual == true)
                    {
                        // Worked cases: virtual, final and not new slot gives "Final Overrides ";
                        // abstract with a new slot gives "MustOverride "; abstract reusing a slot
                        // gives "MustOverride Overrides "; virtual with a new slot and not final
                        // gives "Overridable ".
                        if (value.Abstract == true)
                        {
                            formatter.WriteKeyword("MustOverride");
                            formatter.Write(" ");
                        }
                        else
                        {
                            if (value.NewSlot == true && value.Final == false)
                            {
                                formatter.WriteKeyword("Overridable");
                                formatter.Write(" ");
                            }
                        }
                        if (value.NewSlot == false)
                        {
                            formatter.WriteKeyword("Overrides");
                            formatter.Write(" ");
                        }
                    }
                }
            }
            #region Expression Writing

            /// <summary>
            /// Writes through the writer's own formatter field. The private overload takes a
            /// formatter so callers can send the text elsewhere, such as a scratch TextFormatter.
            /// </summary>
            public void WriteExpression(IExpression value)
            {
                WriteExpression(value, this.formatter);
            }

            /// <summary>
            /// Dispatches on the runtime interface of the expression. The tests run in sequence and
            /// the first one that matches wins. If a node implemented more than one of these
            /// interfaces, reordering the tests would change its output.
            /// </summary>
            private void WriteExpression(IExpression value, IFormatter formatter)
            {
                // The offset is recorded before any text is written. Because nested expressions
                // come back through here, each subexpression records its own start, in the order
                // it appears in the output. A null expression fails at this line with a
                // NullReferenceException.
                scoper.AddConstituentExpressionStart(value.IlOffset);
                if (value is ILiteralExpression)
                {
                    WriteLiteralExpression(value as ILiteralExpression, formatter);
                    return;
                }
                if (value is IAssignExpression)
                {
                    WriteAssignExpression(value as IAssignExpression, formatter);
                    return;
                }
                if (value is ITypeOfExpression)
                {
                    WriteTypeOfExpression(value as ITypeOfExpression, formatter);
                    return;
                }
                if (value is IFieldOfExpression)
                {
                    WriteFieldOfExpression(value as IFieldOfExpression, formatter);
                    return;
                }
                if (value is IMethodOfExpression)
                {
                    WriteMethodOfExpression(value as IMethodOfExpression, formatter);
                    return;
                }
                if (value is IMemberInitializerExpression)
                {
                    WriteMemberInitializerExpression(value as IMemberInitializerExpression, formatter);
                    return;
                }
                if (value is ITypeReferenceExpression)
                {
                    WriteTypeReferenceExpression(value as ITypeReferenceExpression, formatter);
                    return;
                }
                if (value is IFieldReferenceExpression)
                {
                    WriteFieldReferenceExpression(value as IFieldReferenceExpression, formatter);
                    return;
                }
                if (value is IEventReferenceExpression)
                {
                    WriteEventReferenceExpression(value as IEventReferenceExpression, formatter);
                    return;
                }
                if (value is IMethodReferenceExpression)
                {
                    WriteMethodReferenceExpression(value as IMethodReferenceExpression, formatter);
                    return;
                }
                if (value is IArgumentListExpression)
                {
                    WriteArgumentListExpression(value as IArgumentListExpression, formatter);
                    return;
                }
                if (value is IStackAllocateExpression)
                {
                    WriteStackAllocateExpression(value as IStackAllocateExpression, formatter);
                    return;
                }
                if (value is IPropertyReferenceExpression)
                {
                    WritePropertyReferenceExpression(value as IPropertyReferenceExpression, formatter);
                    return;
                }
                if (value is IArrayCreateExpression)
                {
                    WriteArrayCreateExpression(value as IArrayCreateExpression, formatter);
                    return;
                }
                if (value is IBlockExpression)
                {
                    WriteBlockExpression(value as IBlockExpression, formatter);
                    return;
                }
                if (value is IBaseReferenceExpression)
                {
                    WriteBaseReferenceExpression(value as IBaseReferenceExpression, formatter);
                    return;
                }
                if (value is IUnaryExpression)
                {
                    WriteUnaryExpression(value as IUnaryExpression, formatter);
                    return;
                }
                if (value is IDynamicUnaryExpression)
                {
                    WriteDynamicUnaryExpression(value as IDynamicUnaryExpression, formatter);
                    return;
                }
                if (value is IBinaryExpression)
                {
                    WriteBinaryExpression(value as IBinaryExpression, formatter);
                    return;
                }
                if (value is IDynamicBinaryExpression)
                {
                    WriteDynamicBinaryExpression(value as IDynamicBinaryExpression, formatter);
                    return;
                }
                // The try-cast and can-cast tests come before the plain cast test. Given the
                // first-match rule, a node that also implemented ICastExpression would still be
                // written by its more specific writer.
                if (value is ITryCastExpression)
                {
                    WriteTryCastExpression(value as ITryCastExpression, formatter);
                    return;
                }
                if (value is ICanCastExpression)
                {
                    WriteCanCastExpression(value as ICanCastExpression, formatter);
                    return;
                }
                if (value is ICastExpression)
                {
                    WriteCastExpression(value as ICastExpression, formatter);
                    return;
                }
                if (value is IConditionExpression)
                {
                    WriteConditionExpression(value as IConditionExpression, formatter);
                    return;
                }
                if (value is INullCoalescingExpression)
                {
                    WriteNullCoalescingExpression(value as INullCoalescingExpression, formatter);
                    return;
                }
                if (value is IDelegateCreateExpression)
                {
                    WriteDelegateCreateExpression(value as IDelegateCreateExpression, formatter);
                    return;
                }
                if (value is IAnonymousMethodExpression)
                {
                    WriteAnonymousMethodExpression(value as IAnonymousMethodExpression, formatter);
                    return;
                }
                if (value is IArgumentReferenceExpression)
                {
                    WriteArgumentReferenceExpression(value as IArgumentReferenceExpression, formatter);
                    return;
                }
                if (value is IVariableDeclarationExpression)
                {
                    WriteVariableDeclarationExpression(value as IVariableDeclarationExpression, formatter);
                    return;
                }
                if (value is IVariableReferenceExpression)
                {
                    WriteVariableReferenceExpression(value as IVariableReferenceExpression, formatter);
                    return;
                }
                if (value is IPropertyIndexerExpression)
                {
                    WritePropertyIndexerExpression(value as IPropertyIndexerExpression, formatter);
                    return;
                }
                if (value is IArrayIndexerExpression)
                {
                    WriteArrayIndexerExpression(value as IArrayIndexerExpression, formatter);
                    return;
                }
                if (value is IMethodInvokeExpression)
                {
                    WriteMethodInvokeExpression(value as IMethodInvokeExpression, formatter);
                    return;
                }
                if (value is IDelegateInvokeExpression)
                {
                    WriteDelegateInvokeExpression(value as IDelegateInvokeExpression, formatter);
                    return;
                }
                if (value is IObjectCreateExpression)
                {
                    WriteObjectCreateExpression(value as IObjectCreateExpression, formatter);
                    return;
                }
                if (value is IThisReferenceExpression)
                {
                    WriteThisReferenceExpression(value as IThisReferenceExpression, formatter);
                    return;
                }
                if (value is IAddressOfExpression)
                {
                    WriteAddressOfExpression(value as IAddressOfExpression, formatter);
                    return;
                }
                if (value is IAddressReferenceExpression)
                {
                    WriteAddressReferenceExpression(value as IAddressReferenceExpression, formatter);
                    return;
                }
                if (value is IAddressOutExpression)
                {
                    WriteAddressOutExpression(value as IAddressOutExpression, formatter);
                    return;
                }
                if (value is IAddressDereferenceExpression)
                {
                    WriteAddressDereferenceExpression(value as IAddressDereferenceExpression, formatter);
                    return;
                }
                if (value is ISizeOfExpression)
                {
                    WriteSizeOfExpression(value as ISizeOfExpression, formatter);
                    return;
                }
                if (value is ITypeOfTypedReferenceExpression)
                {
                    WriteTypeOfTypedReferenceExpression(value as ITypeOfTypedReferenceExpression, formatter);
                    return;
                }
                if (value is IValueOfTypedReferenceExpression)
                {
                    WriteValueOfTypedReferenceExpression(value as IValueOfTypedReferenceExpression, formatter);
                    return;
                }
                if (value is ITypedReferenceCreateExpression)
                {
                    WriteTypedReferenceCreateExpression(value as ITypedReferenceCreateExpression, formatter);
                    return;
                }
                if (value is IGenericDefaultExpression)
                {
                    WriteGenericDefaultExpression(value as IGenericDefaultExpression, formatter);
                    return;
                }
                if (value is IQueryExpression)
                {
                    WriteQueryExpression(value as IQueryExpression, formatter);
                    return;
                }
                if (value is ILambdaExpression)
                {
                    WriteLambdaExpression(value as ILambdaExpression, formatter);
                    return;
                }
                if (value is ISnippetExpression)
                {
                    WriteSnippetExpression(value as ISnippetExpression, formatter);
                    return;
                }
                if (value is IDynamicMethodReferenceExpression)
                {
                    WriteDynamicMethodReferenceExpression(value as IDynamicMethodReferenceExpression, formatter);
                    return;
                }
                if (value is IDynamicPropertyReferenceExpression)
                {
                    WriteDynamicPropertyReferenceExpression(value as IDynamicPropertyReferenceExpression, formatter);
                    return;
                }
                if (value is IDynamicPropertyIndexerExpression)
                {
                    WriteDynamicPropertyIndexerExpression(value as IDynamicPropertyIndexerExpression, formatter);
                    return;
                }
                // Reached only when no test above matched, so any new expression kind needs its
                // own branch, or rendering it throws ArgumentException naming "value".
                throw new ArgumentException(SR.GetString(SR.NotRecognized), "value");
            }

            /// <summary>
            /// Writes the items separated by ", " with no brackets, so callers add their own. For
            /// a, b and c the output is "a, b, c". An empty collection writes nothing.
            /// </summary>
            private void WriteExpressionList(IExpressionCollection expressions, IFormatter formatter)
            {
                for (int i = 0; i < expressions.Count; i++)
                {
                    if (i != 0) formatter.Write(", ");
                    WriteExpression(expressions[i], formatter);
                }
            }

            /// <summary>
            /// Renders a generic default value as "GetDefault(Of T)", where T is written from the
            /// generic argument.
            /// </summary>
            private void WriteGenericDefaultExpression(IGenericDefaultExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("GetDefault");
                formatter.Write("(");
                formatter.WriteKeyword("Of");
                formatter.Write(" ");
                WriteType(expression.GenericArgument, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Chooses between two forms. A non-empty initializer is written after "New Type" in
            /// place of any dimensions; otherwise the dimension list is written in parentheses.
            /// </summary>
            private void WriteArrayCreateExpression(IArrayCreateExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("New");
                formatter.Write(" ");
                this.WriteType(expression.Type, formatter);
                IBlockExpression initializer = expression.Initializer;
                // An initializer that is present but has no expressions is treated like a missing
                // one, so the dimension form is used.
                if ((initializer != null) && (initializer.Expressions.Count > 0))
                {
                    formatter.Write(" With ");
                    formatter.Write(" ");
                    this.WriteExpression(initializer, formatter);
                }
                else
                {
                    formatter.Write("(");
                    for (int i = 0; i < expression.Dimensions.Count; i++)
                    {
                        if (i != 0)
                        {
                            formatter.Write(", ");
                            formatter.Write(" ");
                        }
                        // This overload writes through the formatter passed in.
                        this.WriteExpression(expression.Dimensions[i], formatter);
                        // A Visual Basic array bound is the upper index, not the length, so each
                        // dimension is followed by " - 1". A dimension of 10 prints as "10 - 1",
                        // the last index of a ten-element array.
                        formatter.Write(" ");
                        formatter.Write("-");
                        formatter.WriteLiteral("1");
                    }
                    formatter.Write(")");
                    formatter.Write(" ");
                    formatter.Write("Object");
                }
            }

            /// <summary>
            /// Writes a brace-wrapped list such as "{ a, b }". An empty block comes out as "{  }",
            /// because both padding spaces are written whether or not there are items.
            /// </summary>
            private void WriteBlockExpression(IBlockExpression value, IFormatter formatter)
            {
                formatter.Write("{");
                formatter.Write(" ");
                WriteExpressionList(value.Expressions, formatter);
                formatter.Write(" ");
                formatter.Write("}");
            }

            /// <summary>
            /// A base reference prints as the MyBase keyword, with no other text.
            /// </summary>
            private void WriteBaseReferenceExpression(IBaseReferenceExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("MyBase");
            }

            /// <summary>
            /// Every binary expression is wrapped in its own parentheses, so the tree's nesting is
            /// kept without any precedence table. For example, a + (b * c) prints "(a + (b * c))".
            /// </summary>
            private void WriteBinaryExpression(IBinaryExpression expression, IFormatter formatter)
            {
                // Identity inequality is written as a negated Is test, so a and b print "(Not a Is
                // b)". All other operators go through WriteBinaryOperator in the infix form below.
                if (expression.Operator == BinaryOperator.IdentityInequality)
                {
                    formatter.Write("(");
                    formatter.WriteKeyword("Not");
                    formatter.Write(" ");
                    WriteExpression(expression.Left, formatter);
                    formatter.Write(" ");
                    formatter.WriteKeyword("Is");
                    formatter.Write(" ");
                    WriteExpression(expression.Right, formatter);
                    formatter.Write(")");
                    return;
                }
                formatter.Write("(");
                WriteExpression(expression.Left, formatter);
                formatter.Write(" ");
                WriteBinaryOperator(expression.Operator, formatter);
                formatter.Write(" ");
                WriteExpression(expression.Right, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Dynamic binary expressions are rendered exactly like static ones, including the
            /// "(Not a Is b)" form for identity inequality.
            /// </summary>
            private void WriteDynamicBinaryExpression(IDynamicBinaryExpression expression, IFormatter formatter)
            {
                if (expression.Operator == BinaryOperator.IdentityInequality)
                {
                    formatter.Write("(");
                    formatter.WriteKeyword("Not");
                    formatter.Write(" ");
                    WriteExpression(expression.Left, formatter);
                    formatter.Write(" ");
                    formatter.WriteKeyword("Is");
                    formatter.Write(" ");
                    WriteExpression(expression.Right, formatter);
                    formatter.Write(")");
                    return;
                }
                formatter.Write("(");
                WriteExpression(expression.Left, formatter);
                formatter.Write(" ");
                WriteBinaryOperator(expression.Operator, formatter);
                formatter.Write(" ");
                WriteExpression(expression.Right, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Maps a unary operator to the text written before and after its operand. Both outputs
            /// are reset to "", so only one side carries text: prefix operators fill before, and
            /// postfix operators fill after. PostIncrement on x yields "" and "++", giving "x++".
            /// </summary>
            private void GetUnaryOperation(UnaryOperator unaryOperator, out string before, out string after)
            {
                before = "";
                after = "";
                switch (unaryOperator)
                {
                    case UnaryOperator.Negate:
                        before = "-";
                        break;
                    // Boolean and bitwise negation share the same text, and the trailing space
                    // keeps "Not" from running into the operand.
                    case UnaryOperator.BooleanNot:
                        before = "Not ";
                        break;
                    case UnaryOperator.BitwiseNot:
                        before = "Not ";
                        break;
                    case UnaryOperator.PreIncrement:
                        before = "++";
                        break;
                    case UnaryOperator.PreDecrement:
                        before = "--";
                        break;
                    case UnaryOperator.PostIncrement:
                        after = "++";
                        break;
                    case UnaryOperator.PostDecrement:
                        after = "--";
                        break;
                    // Any operator not mapped above throws NotSupportedException carrying the
                    // operator's name, before the caller writes anything.
                    default:
                        throw new NotSupportedException(unaryOperator.ToString());
                }
            }

            /// <summary>
            /// Writes the prefix text, then the operand through the dispatcher, then the postfix
            /// text. No parentheses are added around the operand.
            /// </summary>
            private void WriteUnaryExpression(IUnaryExpression value, IFormatter formatter)
            {
                string before, after;
                GetUnaryOperation(value.Operator, out before, out after);
                formatter.Write(before);
                WriteExpression(value.Expression, formatter);
                formatter.Write(after);
            }

            /// <summary>
            /// Same prefix, operand, postfix rendering as the static unary case, sharing
            /// GetUnaryOperation.
            /// </summary>
            private void WriteDynamicUnaryExpression(IDynamicUnaryExpression value, IFormatter formatter)
            {
                string before, after;
                GetUnaryOperation(value.Operator, out before, out after);
                formatter.Write(before);
                WriteExpression(value.Expression, formatter);
                formatter.Write(after);
            }

            /// <summary>
            /// A null target writes only the field reference. Otherwise the target expression, a
            /// dot and the field are written.
            /// </summary>
            private void WriteFieldReferenceExpression(IFieldReferenceExpression value, IFormatter formatter)
            {
                if (value.Target != null)
                {
                    WriteTargetExpression(value.Target, formatter);
                    formatter.Write(".");
                }
                WriteFieldReference(value.Field, formatter);
            }

            /// <summary>
            /// Renders the parameter's declaration into a fresh TextFormatter and adds a trailing
            /// space. That text and the parameter name are then passed to WriteReference, which
            /// writes to the real formatter; the scratch text never reaches the output by itself.
            /// </summary>
            private void WriteArgumentReferenceExpression(IArgumentReferenceExpression value, IFormatter formatter)
            {
                VisualBasicLanguage.LanguageWriter.TextFormatter standardFormatter = new VisualBasicLanguage.LanguageWriter.TextFormatter();
                this.WriteParameterDeclaration(value.Parameter.Resolve(), standardFormatter, null);
                standardFormatter.Write(" ");
                // When the parameter has no name, nothing at all is written to the formatter, even
                // though its declaration was already rendered into the scratch formatter.
                if (value.Parameter.Name != null) this.WriteReference(value.Parameter.Name, standardFormatter.ToString(), null, formatter);
            }

            /// <summary>
            /// An argument-list expression prints only the __arglist keyword.
            /// </summary>
            private void WriteArgumentListExpression(IArgumentListExpression value, IFormatter formatter)
            {
                formatter.WriteKeyword("__arglist");
            }

            private void WriteVariableReferenceExpression(IVariableReferenceExpression value, IFormatter formatter)
            {
                WriteVariableReference(value.Variable, formatter);
            }

            /// <summary>
            /// Follows the same pattern as argument references: the resolved declaration is
            /// rendered into a scratch TextFormatter and passed as text to WriteReference.
            /// showDimKeyword is forced to true only while this runs, so the declaration text
            /// includes Dim whatever the surrounding setting, and then the previous value is put
            /// back.
            /// </summary>
            private void WriteVariableReference(IVariableReference value, IFormatter formatter)
            {
                bool legacy = showDimKeyword;
                showDimKeyword = true;

                // The name written comes from the resolved declaration, not from the reference, so
                // the reference must resolve.
                IVariableDeclaration variable = value.Resolve();

                VisualBasicLanguage.LanguageWriter.TextFormatter standardFormatter = new VisualBasicLanguage.LanguageWriter.TextFormatter();
                WriteVariableDeclaration(variable, standardFormatter);
                standardFormatter.Write(" ");

                WriteReference(variable.Name, standardFormatter.ToString(), null, formatter);

                showDimKeyword = legacy;
            }

            /// <summary>
            /// Property indexers use parentheses, as Visual Basic does, with comma-separated
            /// indices, e.g. "t(i, j)". With no indices the output is "t()".
            /// </summary>
            private void WritePropertyIndexerExpression(IPropertyIndexerExpression value, IFormatter formatter)
            {
                WriteTargetExpression(value.Target, formatter);
                formatter.Write("(");
                for (int i = 0; i < value.Indices.Count; i++)
                {
                    if (i != 0) formatter.Write(", ");
                    WriteExpression(value.Indices[i], formatter);
                }
                formatter.Write(")");
            }

            /// <summary>
            /// Rendered the same way as a static property indexer: target, then the indices in
            /// parentheses.
            /// </summary>
            private void WriteDynamicPropertyIndexerExpression(IDynamicPropertyIndexerExpression value, IFormatter formatter)
            {
                WriteTargetExpression(value.Target, formatter);
                formatter.Write("(");
                for (int i = 0; i < value.Indices.Count; i++)
                {
                    if (i != 0) formatter.Write(", ");
                    WriteExpression(value.Indices[i], formatter);
                }
                formatter.Write(")");
            }

            /// <summary>
            /// Array indexing also uses parentheses, so in the output an array element looks the
            /// same as an indexed property.
            /// </summary>
            private void WriteArrayIndexerExpression(IArrayIndexerExpression value, IFormatter formatter)
            {
                WriteTargetExpression(value.Target, formatter);
                formatter.Write("(");
                for (int i = 0; i < value.Indices.Count; i++)
                {
                    if (i != 0) formatter.Write(", ");
                    WriteExpression(value.Indices[i], formatter);
                }
                formatter.Write(")");
            }

            /// <summary>
            /// Picks one of several renderings. For a method-reference target the order is:
            /// explicit value-type conversion, Enumerable.Cast, extension-method call, then a plain
            /// call. Any other target is written after a CType prefix.
            /// </summary>
            private void WriteMethodInvokeExpression(IMethodInvokeExpression value, IFormatter formatter)
            {
                IMethodReferenceExpression method = value.Method as IMethodReferenceExpression;
                if (method != null)
                {
                    IMethodReference mr = method.Method;
                    // An op_Explicit special-name operator on a value type is written as the
                    // target followed by ".New Type(args)", a constructor-style call on the
                    // declaring type.
                    if (mr.Name == "op_Explicit" && Helper.IsValueType(mr.DeclaringType as ITypeReference) && mr.Resolve().SpecialName)
                    {
                        this.WriteExpression(method.Target, formatter);
                        formatter.Write(".");
                        formatter.WriteKeyword("New");
                        formatter.Write(" ");
                        this.WriteType(mr.DeclaringType, formatter);
                        formatter.Write("(");
                        this.WriteExpressionList(value.Arguments, formatter);
                        formatter.Write(")");
                        return;
                    }
                    else if (mr.Name == "Cast" && IsType(mr.DeclaringType, "System.Linq", "Enumerable"))
                    {
                        // Cast is a candidate only when the argument count equals the parameter
                        // count, or the method uses variable arguments.
                        bool isCast = value.Arguments.Count == mr.Parameters.Count || mr.CallingConvention == MethodCallingConvention.VariableArguments;
                        if (isCast)
                        {
                            // Any parameter whose type is neither System.Linq Enumerable nor
                            // IEnumerable`1 clears the flag, so every parameter must pass.
                            for (int i = 0; i < mr.Parameters.Count; i++)
                            {
                                IType tPara = mr.Parameters[i].ParameterType;
                                if (!IsType(tPara, "System.Linq", "Enumerable") && !IsType(tPara, "System.Linq", "IEnumerable`1"))
                                    isCast = false;
                            }
                        }
                        // When the test holds, only the arguments are written, in parentheses, and
                        // the method name and target are dropped. A call Cast(xs) prints "(xs)".
                        if (isCast)
                        {
                            formatter.Write("(");
                            for (int i = 0; i < value.Arguments.Count; i++)
                            {
                                if (i != 0) formatter.Write(", ");
                                WriteExpression(value.Arguments[i], formatter);
                            }
                            formatter.Write(")");
                            return;
                        }
                    }

                    // The extension-call form needs all of the following: the 3.5 optimization
                    // level, a static method, at least one parameter, and a resolved declaration
                    // carrying ExtensionAttribute from System.Core.
                    if (Optimization35OrGreater && (!mr.HasThis) && mr.Parameters.Count > 0)
                    {
                        IMethodDeclaration md = mr.Resolve();
                        if (md != null)
                        {
                            ICustomAttribute ca = GetCustomAttribute(md, "System.Runtime.CompilerServices", "ExtensionAttribute", "System.Core");
                            if (ca != null)
                            {
                                // The first argument becomes the receiver, and the remaining
                                // arguments, from index 1, go in the parentheses. Where(xs, f)
                                // prints "xs.Where(f)", and a single-argument call prints
                                // "xs.M()".
                                this.WriteExpression(value.Arguments[0], formatter);
                                formatter.Write(".");
                                WriteMethodReference(mr, formatter);
                                formatter.Write("(");
                                for (int i = 1; i < value.Arguments.Count; i++)
                                {
                                    if (i != 1) formatter.Write(", ");
                                    WriteExpression(value.Arguments[i], formatter);
                                }
                                formatter.Write(")");

                                return;
                            }
                        }
                    }

                    // showBrackets is set to true only while the method reference is written, and
                    // then the caller's value is restored.
                    bool legacyparams = showBrackets;
                    showBrackets = true;
                    WriteMethodReferenceExpression(method, formatter);
                    showBrackets = legacyparams;
                    // Parentheses are written only when there are arguments, so a call with no
                    // arguments prints the bare member reference, e.g. "obj.Run".
                    if (value.Arguments.Count > 0)
                    {
                        formatter.Write("(");
                        WriteExpressionList(value.Arguments, formatter);
                        formatter.Write(")");
                    }
                    return;
                }

                // When the invoked expression is not a method reference, "CType" is written as
                // plain text unless the expression is a dynamic method reference. After that come
                // the expression and any parenthesized arguments.
                if (!(value.Method is IDynamicMethodReferenceExpression))
                    formatter.Write("CType");
                WriteExpression(value.Method, formatter);
                if (value.Arguments.Count > 0)
                {
                    formatter.Write("(");
                    WriteExpressionList(value.Arguments, formatter);
                    formatter.Write(")");
                }
            }

            /// <summary>
            /// Records the IL offsets of expressions folded into this one as extra constituent
            /// starts, so those offsets are still reported to the scoper. A null argument, meaning
            /// the node does not implement IElidedOffsetInfo, records nothing.
            /// </summary>
            private void EmitElidedPoints(IElidedOffsetInfo elided)
            {
                if (elided != null)
                {
                    int[] offsets = elided.GetElidedOffsets();
                    for (int i = 0; i < offsets.Length ; ++i)
                    {
                        int offset = offsets[i];
                        scoper.AddConstituentExpressionStart(offset);
                    }
                }
            }

            /// <summary>
            /// Elided offsets are recorded before any text is written. Then "target." is written if
            /// there is a target, and finally the method reference.
            /// </summary>
            private void WriteMethodReferenceExpression(IMethodReferenceExpression value, IFormatter formatter)
            {
                EmitElidedPoints(value as IElidedOffsetInfo);

                if (value.Target != null)
                    this.WriteMethodReferenceExpressionShared(value.Target, formatter);
                this.WriteMethodReference(value.Method, formatter);
            }

            /// <summary>
            /// A dynamic method reference has no resolved method, so its name is written as plain
            /// text through Write rather than as a reference.
            /// </summary>
            private void WriteDynamicMethodReferenceExpression(IDynamicMethodReferenceExpression value, IFormatter formatter)
            {
                EmitElidedPoints(value as IElidedOffsetInfo);

                if (value.Target != null)
                    this.WriteMethodReferenceExpressionShared(value.Target, formatter);
                formatter.Write(value.MethodName);
            }

            /// <summary>
            /// Writes a call target followed by a dot. Both the static and dynamic method-reference
            /// writers use it.
            /// </summary>
            private void WriteMethodReferenceExpressionShared(IExpression value, IFormatter formatter)
            {
                this.WriteTargetExpression(value, formatter);
                formatter.Write(".");
            }

            /// <summary>
            /// A null target writes only the event reference. Any other target, including a this
            /// reference, is written and followed by a dot.
            /// </summary>
            private void WriteEventReferenceExpression(IEventReferenceExpression value, IFormatter formatter)
            {
                if (value.Target != null)
                {
                    this.WriteTargetExpression(value.Target, formatter);
                    formatter.Write(".");
                }
                WriteEventReference(value.Event, formatter);
            }

            /// <summary>
            /// Differs from WriteEventReferenceExpression only in leaving out a this-reference
            /// target. An event raised on the current instance prints as the bare event name, with
            /// no "Me." before it.
            /// </summary>
            private void WriteFormalEventReferenceExpression(IEventReferenceExpression value, IFormatter formatter)
            {
                if (value.Target != null)
                    if (!(value.Target is IThisReferenceExpression))
                    {
                        this.WriteTargetExpression(value.Target, formatter);
                        formatter.Write(".");
                    }
                WriteEventReference(value.Event, formatter);
            }

            /// <summary>
            /// Writes the CType keyword and a space, then the target. An event target goes through
            /// the formal writer, so a this target is dropped, and other targets go through
            /// WriteTargetExpression. A null target writes nothing after the keyword. Arguments are
            /// wrapped in parentheses only when there are any.
            /// </summary>
            private void WriteDelegateInvokeExpression(IDelegateInvokeExpression value, IFormatter formatter)
            {
                formatter.WriteKeyword("CType");
                formatter.Write(" ");
                if (value.Target != null)
                {
                    IEventReferenceExpression eventReferenceExpression = value.Target as IEventReferenceExpression;
                    if (eventReferenceExpression != null)
                        this.WriteFormalEventReferenceExpression(eventReferenceExpression, formatter);
                    else
                        this.WriteTargetExpression(value.Target, formatter);
                }
                if (value.Arguments.Count > 0)
                {
                    formatter.Write("(");
                    this.WriteExpressionList(value.Arguments, formatter);
                    formatter.Write(")");
                }
            }

            #endregion
        }
    }
}
