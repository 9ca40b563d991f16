/*
 * Renders property and event declarations from a code model as text through an IFormatter, along
 * with the helpers they share for types, parameters, custom attributes and generic argument lists.
 * The two public writers work in a set order. They read the writer's configuration, formatter and
 * scoper fields, then write documentation and optional attribute headers, then modifiers, the
 * member name and its type, then accessor bodies, and finish with WriteDeclaringType. The helpers
 * call each other recursively: WriteType walks nested element types, WriteParameterDeclaration and
 * WriteCustomAttribute call WriteType and WriteExpression, and WriteGenericArgumentList passes
 * constraints to WriteGenericParameterConstraint. Fixed keywords and punctuation are read from
 * StringTable2 methods, and the text appears in the order the formatter is called, so reordering
 * calls reorders the output.
 */
using System;
using Reflector.CodeModel;
using System.Globalization;


namespace Reflector.Application.Languages {
    
    
    internal partial class VisualBasicLanguage : Reflector.CodeModel.ILanguage {
        
        internal partial class LanguageWriter : Reflector.CodeModel.ILanguageWriter {

            /// <summary>
            /// Writes one property in this order: documentation, an optional attribute header,
            /// shared modifiers, access and default keywords, the name with any index parameters,
            /// and the property type. Then, when the body switch is on and the accessors are not
            /// abstract, it writes a block for each accessor closed by an end keyword. Accessors
            /// are resolved from their references, so a property with only one accessor takes the
            /// single-accessor paths below.
            /// </summary>
            public void WritePropertyDeclaration(Reflector.CodeModel.IPropertyDeclaration value) {
                // The header-attribute switch is read once and reused for the property, the
                // getter's return type and both accessors. It is on only when the configuration
                // entry named by ReadSegment16272x40 equals TextAt11400Len8.
                bool writeHeaderAttributes = this.configuration[App.Resources.StringTable2.ReadSegment16272x40()] == App.Resources.StringTable2.TextAt11400Len8();
                // Documentation comes before any attribute or keyword, so it sits above the whole
                // declaration.
                this.WriteDocumentation(value, this.formatter);

                if (writeHeaderAttributes) {
                    // An empty attribute list writes nothing, so no empty header line appears.
                    if (value.Attributes.Count != 0) {
                        this.WriteCustomAttributeList(value, this.formatter);
                        this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                        this.formatter.Write(App.Resources.StringTable2.DecodeAt1378Len2());
                        this.formatter.WriteLine();
                    }
                }

                // Resolve turns the stored accessor references into declarations. A property
                // without a get reference keeps getter null, and that null drives every accessor
                // branch below.
                Reflector.CodeModel.IMethodDeclaration getter = null;
                if (value.GetMethod != null) {
                    getter = value.GetMethod.Resolve();
                }

                Reflector.CodeModel.IMethodDeclaration setter = null;
                if (value.SetMethod != null) {
                    setter = value.SetMethod.Resolve();
                }

                // attributesEqual starts true, so a property with zero or one accessor counts as
                // equal. With both accessors it stays true only if all six modifier flags match; a
                // getter and setter with different Visibility values make it false.
                bool attributesEqual = true;
                if ((getter != null) && (setter != null)) {
                    attributesEqual &= (getter.Visibility == setter.Visibility);
                    attributesEqual &= (getter.Static == setter.Static);
                    attributesEqual &= (getter.Final == setter.Final);
                    attributesEqual &= (getter.Virtual == setter.Virtual);
                    attributesEqual &= (getter.Abstract == setter.Abstract);
                    attributesEqual &= (getter.NewSlot == setter.NewSlot);
                }

                bool hasAbstractMethods = false;

                // When the flags agree, they are written once in front of the property, taken from
                // the getter if present and otherwise from the setter. When they differ, nothing
                // is written here, hasAbstractMethods stays false, and each accessor writes its
                // own modifiers further down.
                if (attributesEqual) {
                    if (getter != null) {
                        this.WriteMethodAttributes(getter, this.formatter);
                        hasAbstractMethods = this.IsAbstract(getter);
                    } else if (setter != null) {
                        this.WriteMethodAttributes(setter, this.formatter);
                        hasAbstractMethods = this.IsAbstract(setter);
                    }
                }

                // Exactly one accessor picks one of two keywords: getter-only writes the first and
                // setter-only writes the second. With both accessors or neither, no keyword is
                // written.
                if ((getter != null) && (setter == null)) {
                    this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt166690());
                    this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                }

                if ((getter == null) && (setter != null)) {
                    this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt209892());
                    this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                }

                // Looks up the declaring type's attribute matched by the two StringTable2 names.
                // If it has exactly one argument, that argument is a literal, and its value is a
                // string equal to this property's name, an extra keyword marks the property. Any
                // other argument count, a non-literal or a non-string value skips the keyword.
                Reflector.CodeModel.ICustomAttribute defaultMemberAttribute = this.GetCustomAttribute((Reflector.CodeModel.ITypeDeclaration)value.DeclaringType, App.Resources.StringTable2.ReadSegment159476x34(), App.Resources.StringTable2.DecodeAt158908Len44());
                if (defaultMemberAttribute != null) {
                    if (defaultMemberAttribute.Arguments.Count == 1) {
                        Reflector.CodeModel.ILiteralExpression argumentValue = defaultMemberAttribute.Arguments[0] as Reflector.CodeModel.ILiteralExpression;
                        if (argumentValue != null && argumentValue.Value is string) {
                            string defaultMemberName = (string)argumentValue.Value;
                            if (defaultMemberName == value.Name) {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.Text29232Len14());
                                this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                            }
                        }
                    }
                }

                this.formatter.WriteKeyword(App.Resources.StringTable2.DecodeAt11026Len16());
                this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());

                // The name goes through WriteDeclaration together with the property itself, not as
                // plain text.
                this.WriteDeclaration(value.Name, value, this.formatter);

                Reflector.CodeModel.IParameterDeclarationCollection parameters = value.Parameters;
                // Index parameters are wrapped in delimiters only when there is at least one, so a
                // property with zero parameters gets no empty delimiters.
                if (parameters.Count > 0) {
                    this.formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                    this.WriteParameterDeclarationList(value.Parameters, this.formatter, this.configuration);
                    this.formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                }

                // This keyword introduces the type and follows the name or parameter list. When
                // the header switch is on, attributes on the getter's return type go between it
                // and the type.
                this.formatter.WriteKeyword(App.Resources.StringTable2.ReadFragment105976Len8());

                if (getter != null) {
                    if (writeHeaderAttributes) {
                        if (getter.ReturnType.Attributes.Count != 0) {
                            this.WriteCustomAttributeList(getter.ReturnType, this.formatter);
                            this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                        }
                    }
                }

                this.WriteType(value.PropertyType, this.formatter);

                // Accessor blocks are written only when the configuration entry named by
                // ReadSegment14134x50 equals TextAt11400Len8. Otherwise the declaration ends right
                // after the type.
                if (this.configuration[App.Resources.StringTable2.ReadSegment14134x50()] == App.Resources.StringTable2.TextAt11400Len8()) {
                    this.formatter.WriteLine();

                    // An abstract accessor, as found by IsAbstract above, suppresses everything
                    // after the line break, including the indent, the accessor blocks and the end
                    // keyword.
                    if (!hasAbstractMethods) {
                        this.formatter.WriteIndent();

                        // Getter block: its attributes on their own line, its own modifiers when
                        // the accessors differ, then the accessor keyword and body.
                        if (getter != null) {
                            if (writeHeaderAttributes) {
                                if (getter.Attributes.Count != 0) {
                                    this.WriteCustomAttributeList(getter, this.formatter);
                                    this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                                    this.formatter.Write(App.Resources.StringTable2.DecodeAt1378Len2());
                                    this.formatter.WriteLine();
                                }
                            }

                            if (!attributesEqual) {
                                this.WriteMethodAttributes(getter, this.formatter);
                            }

                            // StartProperty and DefinitionEnd return disposable scopes that the
                            // using blocks limit to the accessor and to its end keyword.
                            // PotentiallyEmitMarkerAtOffsetZero wraps only the opening keyword, so
                            // moving writes in or out of these blocks changes what each scope
                            // covers.
                            using (this.scoper.StartProperty(getter)) {
                                using (this.PotentiallyEmitMarkerAtOffsetZero(getter.Body as Reflector.CodeModel.IBlockStatement)) {
                                    this.formatter.WriteKeyword(App.Resources.StringTable2.ReadSegment20898x6());
                                }
                                this.formatter.WriteLine();

                                // Only a block body is written. Any other body leaves the keyword
                                // line with no statements and no end keyword for this accessor.
                                Reflector.CodeModel.IBlockStatement block = getter.Body as Reflector.CodeModel.IBlockStatement;
                                if (block != null) {
                                    this.formatter.WriteIndent();
                                    this.WriteStatement(block, this.formatter);
                                    this.formatter.WriteOutdent();

                                    using (this.scoper.DefinitionEnd()) {
                                        this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt209526());
                                    }
                                    this.formatter.WriteLine();
                                }
                            }
                        }

                        // Setter block: same steps as the getter, but its opening keyword is
                        // followed by a parameter in delimiters.
                        if (setter != null) {
                            if (writeHeaderAttributes) {
                                if (setter.Attributes.Count != 0) {
                                    this.WriteCustomAttributeList(setter, this.formatter);
                                    this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                                    this.formatter.Write(App.Resources.StringTable2.DecodeAt1378Len2());
                                    this.formatter.WriteLine();
                                }
                            }

                            if (!attributesEqual) {
                                this.WriteMethodAttributes(setter, this.formatter);
                            }

                            using (this.scoper.StartProperty(setter)) {
                                using (this.PotentiallyEmitMarkerAtOffsetZero(setter.Body as Reflector.CodeModel.IBlockStatement)) {
                                    this.formatter.WriteKeyword(App.Resources.StringTable2.ReadSegment10850x6());
                                    this.formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                                    // Writes the setter's last parameter, because CLI setters take
                                    // the assigned value after any index parameters, and those
                                    // were already written in the property header.
                                    this.WriteParameterDeclaration(setter.Parameters[setter.Parameters.Count - 1], this.formatter, this.configuration);
                                    this.formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                                }
                                this.formatter.WriteLine();

                                Reflector.CodeModel.IBlockStatement block = setter.Body as Reflector.CodeModel.IBlockStatement;
                                if (block != null) {
                                    this.formatter.WriteIndent();
                                    this.WriteStatement(block, this.formatter);
                                    this.formatter.WriteOutdent();

                                    using (this.scoper.DefinitionEnd()) {
                                        this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt147380());
                                    }
                                    this.formatter.WriteLine();
                                }
                            }
                        }

                        // The outdent balances the WriteIndent before the getter, and the closing
                        // keyword follows even when neither accessor had a block body. The
                        // trailing line break is added only when at least one did.
                        this.formatter.WriteOutdent();
                        this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt208718());

                        if (
                            ((getter != null) && (getter.Body is Reflector.CodeModel.IBlockStatement))
                            ||
                            ((setter != null) && (setter.Body is Reflector.CodeModel.IBlockStatement))
                            ) {
                            this.formatter.WriteLine();
                        }
                    }
                }

                // The declaring type is written after the declaration is complete, in both the
                // body and no-body cases.
                this.WriteDeclaringType(value.DeclaringType as Reflector.CodeModel.ITypeReference, this.formatter);
            }

            /// <summary>
            /// Writes one event: documentation, the attributes of the event and of its backing
            /// field, visibility and static keywords, a keyword for events that have accessors but
            /// no backing field, then the event keyword, name and type. When there is no backing
            /// field and at least one accessor has a block body, it also writes blocks for the add,
            /// remove and invoke accessors.
            /// </summary>
            public void WriteEventDeclaration(Reflector.CodeModel.IEventDeclaration value) {
                // A null event throws before anything is written, so the formatter is left
                // untouched.
                if (value == null) throw new System.ArgumentNullException(App.Resources.StringTable2.TextAt2098Len10());

                this.WriteDocumentation(value, this.formatter);

                // Event attributes use the same header switch and layout as property attributes:
                // one group followed by a line break.
                if (this.configuration[App.Resources.StringTable2.ReadSegment16272x40()] == App.Resources.StringTable2.TextAt11400Len8()) {
                    if (value.Attributes.Count != 0) {
                        this.WriteCustomAttributeList(value, this.formatter);
                        this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                        this.formatter.Write(App.Resources.StringTable2.DecodeAt1378Len2());
                        this.formatter.WriteLine();
                    }
                }

                // A non-null field reference from SharedBetweenWriters marks the event as
                // field-backed. Its field attributes are written with the TextAt146484Len12
                // target, and later the reference suppresses both the accessor keyword and the
                // accessor blocks. A reference that fails to resolve still counts as backed,
                // because those later checks test only fieldReference.
                Reflector.CodeModel.IFieldReference fieldReference = SharedBetweenWriters.GetUnderlyingFieldReference(value);
                if (fieldReference != null) {
                    Reflector.CodeModel.IFieldDeclaration field = fieldReference.Resolve();
                    if (field != null) {
                        if (this.configuration[App.Resources.StringTable2.ReadSegment16272x40()] == App.Resources.StringTable2.TextAt11400Len8()) {
                            if (field.Attributes.Count != 0) {
                                this.WriteCustomAttributeList(field, this.formatter, App.Resources.StringTable2.TextAt146484Len12());
                                this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                                this.formatter.Write(App.Resources.StringTable2.DecodeAt1378Len2());
                                this.formatter.WriteLine();
                            }
                        }
                    }
                }

                // Each Helper lookup may return null and is tested separately below.
                Reflector.CodeModel.IMethodDeclaration addMethod = Helper.GetAddMethod(value);
                Reflector.CodeModel.IMethodDeclaration removeMethod = Helper.GetRemoveMethod(value);
                Reflector.CodeModel.IMethodDeclaration invokeMethod = Helper.GetInvokeMethod(value);

                // Interface events get no visibility keyword. For other types, the visibility from
                // Helper picks one keyword followed by the separator fragment.
                Reflector.CodeModel.ITypeDeclaration declaringType = (value.DeclaringType as Reflector.CodeModel.ITypeReference).Resolve();
                if (!declaringType.Interface) {
                    // FamilyAndAssembly and Assembly write the same keyword. Any visibility not
                    // listed here throws NotSupportedException after the documentation and
                    // attributes have already gone to the formatter.
                    switch (Helper.GetVisibility(value)) {
                        default:
                            throw new System.NotSupportedException();
                        case Reflector.CodeModel.MethodVisibility.PrivateScope:
                            {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt212594Len24());
                                break;
                            }
                        case Reflector.CodeModel.MethodVisibility.Private:
                            {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt76066Len14());
                                break;
                            }
                        case Reflector.CodeModel.MethodVisibility.FamilyAndAssembly:
                            {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt47176Len12());
                                break;
                            }
                        case Reflector.CodeModel.MethodVisibility.Assembly:
                            {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt47176Len12());
                                break;
                            }
                        case Reflector.CodeModel.MethodVisibility.Family:
                            {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt75934Len18());
                                break;
                            }
                        case Reflector.CodeModel.MethodVisibility.FamilyOrAssembly:
                            {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt217742Len32());
                                break;
                            }
                        case Reflector.CodeModel.MethodVisibility.Public:
                            {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt23674Len12());
                                break;
                            }
                    }

                    this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                }

                if (Helper.IsStatic(value)) {
                    this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt81440Len12());
                    this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                }

                // This keyword appears only for events without a backing field reference that have
                // at least one accessor, such as an event with add and remove methods but no
                // field.
                if ((fieldReference == null) && (
                    (addMethod != null) ||
                    (removeMethod != null) ||
                    (invokeMethod != null)
                    )) {
                    this.formatter.WriteKeyword(App.Resources.StringTable2.Text16280Len12());
                    this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                }

                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt4718Len10());
                this.formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());

                this.WriteDeclaration(value.Name, value, this.formatter);

                this.formatter.WriteKeyword(App.Resources.StringTable2.ReadFragment105976Len8());

                this.WriteType(value.EventType, this.formatter);

                // An accessor counts only when it exists and its body is an IBlockStatement. The
                // blocks below test each accessor the same way, so accessors with other bodies are
                // skipped one by one.
                bool hasAccessorMethodBody = ((addMethod != null) && (addMethod.Body is Reflector.CodeModel.IBlockStatement)) ||
                                             ((removeMethod != null) && (removeMethod.Body is Reflector.CodeModel.IBlockStatement)) ||
                                             ((invokeMethod != null) && (invokeMethod.Body as Reflector.CodeModel.IBlockStatement != null));
                // Blocks are written only for events without a backing field, so a field-backed
                // event ends after its type even when its accessors have bodies.
                if (hasAccessorMethodBody && (fieldReference == null)) {
                    if (hasAccessorMethodBody) {
                        this.formatter.WriteLine();
                        this.formatter.WriteIndent();

                        if ((addMethod != null) && (addMethod.Body is Reflector.CodeModel.IBlockStatement)) {
                            using (this.scoper.StartEvent(addMethod)) {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt145864Len20());
                                this.formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                                // Add and remove write only their first parameter, while the
                                // invoke accessor writes its whole list through
                                // WriteParameterDeclarationList.
                                this.WriteParameterDeclaration(addMethod.Parameters[0], this.formatter, this.configuration);
                                this.formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                                this.formatter.WriteLine();
                                this.formatter.WriteIndent();
                                this.WriteStatement((Reflector.CodeModel.IBlockStatement)addMethod.Body, this.formatter);
                                this.formatter.WriteOutdent();

                                // The end keyword of each accessor is written inside the
                                // DefinitionEnd scope, just as for property accessors.
                                using (this.scoper.DefinitionEnd()) {
                                    this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt145856());
                                }
                                this.formatter.WriteLine();
                            }
                        }

                        if ((removeMethod != null) && (removeMethod.Body is Reflector.CodeModel.IBlockStatement)) {
                            using (this.scoper.StartEvent(removeMethod)) {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt83446());
                                this.formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                                this.WriteParameterDeclaration(removeMethod.Parameters[0], this.formatter, this.configuration);
                                this.formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                                this.formatter.WriteLine();
                                this.formatter.WriteIndent();
                                this.WriteStatement((Reflector.CodeModel.IBlockStatement)removeMethod.Body, this.formatter);
                                this.formatter.WriteOutdent();

                                using (this.scoper.DefinitionEnd()) {
                                    this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt207156());
                                }
                                this.formatter.WriteLine();
                            }
                        }

                        if ((invokeMethod != null) && (invokeMethod.Body is Reflector.CodeModel.IBlockStatement)) {
                            using (this.scoper.StartEvent(invokeMethod)) {
                                this.formatter.WriteKeyword(App.Resources.StringTable2.TextAt206548Len20());
                                this.formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                                this.WriteParameterDeclarationList(invokeMethod.Parameters, this.formatter, this.configuration);
                                this.formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                                this.formatter.WriteLine();
                                this.formatter.WriteIndent();
                                this.WriteStatement((Reflector.CodeModel.IBlockStatement)invokeMethod.Body, this.formatter);
                                this.formatter.WriteOutdent();

                                using (this.scoper.DefinitionEnd()) {
                                    this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt206540());
                                }
                                this.formatter.WriteLine();
                            }
                        }

                        // Balances the WriteIndent before the first accessor, then writes the
                        // closing keyword.
                        this.formatter.WriteOutdent();
                        this.formatter.WriteKeyword(App.Resources.StringTable2.GetTextAt206164());
                    }
                }

                this.WriteDeclaringType(value.DeclaringType as Reflector.CodeModel.ITypeReference, this.formatter);
            }

            /// <summary>
            /// Writes a type by testing its kind in a fixed order and recursing into element types.
            /// Kinds matched by no branch throw NotSupportedException. Type references are written
            /// with the description from GetTypeReferenceDescription and the reference itself.
            /// </summary>
            private void WriteType(Reflector.CodeModel.IType type, Reflector.CodeModel.IFormatter formatter) {
                Reflector.CodeModel.ITypeReference typeReference = type as Reflector.CodeModel.ITypeReference;
                if (typeReference != null) {
                    this.WriteTypeReference(typeReference, formatter, this.GetTypeReferenceDescription(typeReference), typeReference);
                    return;
                }

                // Arrays write the element type, then one entry per dimension inside delimiters,
                // with ReadFragment932Len2 between entries. A bound of -1 means unknown, and a
                // dimension with both bounds at -1 writes nothing, so a two-dimensional array
                // without bounds yields only the separator between the delimiters. Otherwise both
                // sides are written with the keyword between them, and a missing side is replaced
                // by TextAt480Len2. LowerBound 0 and UpperBound 9 write 0 and 9, formatted with
                // the invariant culture.
                Reflector.CodeModel.IArrayType arrayType = type as Reflector.CodeModel.IArrayType;
                if (arrayType != null) {
                    this.WriteType(arrayType.ElementType, formatter);
                    formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                    Reflector.CodeModel.IArrayDimensionCollection dimensions = arrayType.Dimensions;
                    for (int i = 0; i < dimensions.Count; i++) {
                        if (i != 0) {
                            formatter.Write(App.Resources.StringTable2.ReadFragment932Len2());
                        }
                        if ((dimensions[i].LowerBound != -1) || (dimensions[i].UpperBound != -1)) {
                            formatter.Write((dimensions[i].LowerBound != -1) ? dimensions[i].LowerBound.ToString(CultureInfo.InvariantCulture) : App.Resources.StringTable2.TextAt480Len2());
                            formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                            formatter.WriteKeyword(App.Resources.StringTable2.TextAt5880Len4());
                            formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                            formatter.Write((dimensions[i].UpperBound != -1) ? dimensions[i].UpperBound.ToString(CultureInfo.InvariantCulture) : App.Resources.StringTable2.TextAt480Len2());
                        }
                    }
                    formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                    return;
                }

                // A pointer writes its element type followed by a suffix fragment.
                Reflector.CodeModel.IPointerType pointerType = type as Reflector.CodeModel.IPointerType;
                if (pointerType != null) {
                    WriteType(pointerType.ElementType, formatter);
                    formatter.Write(App.Resources.StringTable2.ReadFragment84Len2());
                    return;
                }

                // A reference type writes only its element type. Its by-reference nature is shown
                // by the passing keyword that WriteParameterDeclaration chooses.
                Reflector.CodeModel.IReferenceType referenceType = type as Reflector.CodeModel.IReferenceType;
                if (referenceType != null) {
                    WriteType(referenceType.ElementType, formatter);
                    return;
                }

                // Optional and required modifiers write the element type, a keyword, and the
                // modifier type in delimiters, each part recursing through WriteType.
                Reflector.CodeModel.IOptionalModifier optionalModifier = type as Reflector.CodeModel.IOptionalModifier;
                if (optionalModifier != null) {
                    WriteType(optionalModifier.ElementType, formatter);
                    formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                    formatter.WriteKeyword(App.Resources.StringTable2.TextAt81428Len12());
                    formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                    this.WriteType(optionalModifier.Modifier, formatter);
                    formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                    return;
                }

                Reflector.CodeModel.IRequiredModifier requiredModifier = type as Reflector.CodeModel.IRequiredModifier;
                if (requiredModifier != null) {
                    WriteType(requiredModifier.ElementType, formatter);
                    formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                    formatter.WriteKeyword(App.Resources.StringTable2.TextAt205574Len12());
                    formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                    this.WriteType(requiredModifier.Modifier, formatter);
                    formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                    return;
                }

                // Function pointers write the return type, a keyword, and an opening delimiter
                // with a fixed fragment. Then come the parameter types only, separated by
                // ReadFragment932Len4, and a closing delimiter.
                Reflector.CodeModel.IFunctionPointer functionPointer = type as Reflector.CodeModel.IFunctionPointer;
                if (functionPointer != null) {
                    WriteType(functionPointer.ReturnType.Type, formatter);
                    formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                    formatter.WriteKeyword(App.Resources.StringTable2.TextAt29902Len30());
                    formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                    formatter.Write(App.Resources.StringTable2.TextAt205348Len32());
                    for (int i = 0; i < functionPointer.Parameters.Count; i++) {
                        if (i != 0) {
                            formatter.Write(App.Resources.StringTable2.ReadFragment932Len4());
                        }
                        this.WriteType(functionPointer.Parameters[i].ParameterType, formatter);
                    }
                    formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                    return;
                }

                // A generic parameter is written as a declaration of its own name.
                Reflector.CodeModel.IGenericParameter genericParameter1 = type as Reflector.CodeModel.IGenericParameter;
                if (genericParameter1 != null) {
                    formatter.WriteDeclaration(genericParameter1.Name);
                    return;
                }

                // A generic argument is resolved first. If it resolves to a generic parameter, the
                // name is written as a reference whose target is the name plus a fixed suffix.
                // Otherwise the resolved type is written recursively.
                Reflector.CodeModel.IGenericArgument genericArgument = type as Reflector.CodeModel.IGenericArgument;
                if (genericArgument != null) {
                    Reflector.CodeModel.IType resolvedGenericArgument = genericArgument.Resolve();
                    Reflector.CodeModel.IGenericParameter genericParameter2 = resolvedGenericArgument as Reflector.CodeModel.IGenericParameter;
                    if (genericParameter2 != null) {
                        string reference = genericParameter2.Name + App.Resources.StringTable2.TextAt192460Len40();
                        formatter.WriteReference(genericParameter2.Name, reference, null);
                        return;
                    }

                    this.WriteType(resolvedGenericArgument, formatter);
                    return;
                }

                throw new System.NotSupportedException();
            }

            /// <summary>
            /// Writes parameters separated by ReadFragment932Len4 and writes nothing for an empty
            /// list. A parameter with a null type is skipped only when it is the last one. A
            /// null-typed parameter elsewhere is still written, and WriteParameterDeclaration puts
            /// its fallback text where the type would go.
            /// </summary>
            private void WriteParameterDeclarationList(Reflector.CodeModel.IParameterDeclarationCollection parameters, Reflector.CodeModel.IFormatter formatter, Reflector.CodeModel.ILanguageWriterConfiguration configuration) {
                for (int i = 0; i < parameters.Count; i++) {
                    Reflector.CodeModel.IParameterDeclaration parameter = parameters[i];

                    Reflector.CodeModel.IType parameterType = parameter.ParameterType;
                    if ((parameterType != null) || ((i + 1) != parameters.Count)) {
                        if (i != 0) {
                            formatter.Write(App.Resources.StringTable2.ReadFragment932Len4());
                        }
                        this.WriteParameterDeclaration(parameter, formatter, configuration);
                    }
                }
            }

            /// <summary>
            /// Writes one parameter in this order: the remaining custom attributes, a passing
            /// keyword, keywords standing for the parameter-array and optional attributes, the name
            /// with the type keyword, the type, and a default value.
            /// </summary>
            private void WriteParameterDeclaration(Reflector.CodeModel.IParameterDeclaration value, Reflector.CodeModel.IFormatter formatter, Reflector.CodeModel.ILanguageWriterConfiguration configuration) {
                // The attributes are copied into a new list so the removals below leave
                // value.Attributes unchanged.
                System.Collections.ArrayList attributes = new System.Collections.ArrayList();
                attributes.AddRange(value.Attributes);

                // The loop runs backwards so RemoveAt does not shift the entries still to be
                // checked. Each attribute whose constructor's declaring type matches the three
                // StringTable2 names is dropped.
                for (int i = (attributes.Count - 1); i >= 0; i--) {
                    Reflector.CodeModel.ICustomAttribute attribute = (Reflector.CodeModel.ICustomAttribute)attributes[i];
                    if (this.IsType(attribute.Constructor.DeclaringType, App.Resources.StringTable2.DecodeAt72980Len60(), App.Resources.StringTable2.DecodeSpan189882x60(), App.Resources.StringTable2.TextAt448Len12())) {
                        attributes.RemoveAt(i);
                    }
                }

                // The parameter-array and optional attributes are removed from the list because
                // keywords further down express them instead of attribute syntax.
                Reflector.CodeModel.ICustomAttribute paramArrayAttribute = this.GetCustomAttribute(value, App.Resources.StringTable2.DecodeAt72980Len60(), App.Resources.StringTable2.DecodeSpan151272x34());
                if (paramArrayAttribute != null) {
                    attributes.Remove(paramArrayAttribute);
                }

                Reflector.CodeModel.ICustomAttribute optionalAttribute = this.GetCustomAttribute(value, App.Resources.StringTable2.TextAt448Len12(), App.Resources.StringTable2.TextAt149922Len38());
                if (optionalAttribute != null) {
                    attributes.Remove(optionalAttribute);
                }

                // The attribute group needs a non-null configuration, the header switch on, and at
                // least one attribute left after the removals. It is written as one bracketed
                // group with entries separated by ReadFragment932Len4.
                if ((configuration != null) && (configuration[App.Resources.StringTable2.ReadSegment16272x40()] == App.Resources.StringTable2.TextAt11400Len8()) && (attributes.Count != 0)) {
                    formatter.Write(App.Resources.StringTable2.TextAt2666Len2());
                    for (int i = 0; i < attributes.Count; i++) {
                        if (i != 0) {
                            formatter.Write(App.Resources.StringTable2.ReadFragment932Len4());
                        }
                        Reflector.CodeModel.ICustomAttribute attribute = (Reflector.CodeModel.ICustomAttribute)attributes[i];
                        this.WriteCustomAttribute(attribute, formatter);
                    }
                    formatter.Write(App.Resources.StringTable2.TextAt2680Len2());
                    formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                }

                // A pointer type gets the same passing keyword as a reference type and is then
                // written by its element type, so WriteType's pointer suffix is not emitted. A
                // null type writes no passing keyword.
                Reflector.CodeModel.IType type = value.ParameterType;
                Reflector.CodeModel.IPointerType pointerType = type as Reflector.CodeModel.IPointerType;
                if (type != null) {
                    Reflector.CodeModel.IReferenceType referenceType = type as Reflector.CodeModel.IReferenceType;
                    if ((referenceType == null) && (pointerType == null)) {
                        formatter.WriteKeyword(App.Resources.StringTable2.TextAt114232Len10());
                        formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                    } else {
                        formatter.WriteKeyword(App.Resources.StringTable2.TextAt113632Len10());
                        formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                    }
                }

                if (paramArrayAttribute != null) {
                    formatter.WriteKeyword(App.Resources.StringTable2.TextAt87078Len16());
                    formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                }

                if (optionalAttribute != null) {
                    formatter.WriteKeyword(App.Resources.StringTable2.TextAt149922Len20());
                    formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                }

                // An unnamed parameter, whether the name is null or empty, is written as its type
                // alone without the keyword that separates name and type.
                if ((value.Name != null) && (value.Name.Length > 0)) {
                    this.WriteDeclaration(value.Name, formatter);
                    formatter.WriteKeyword(App.Resources.StringTable2.ReadFragment105976Len8());
                }

                if (pointerType != null) {
                    this.WriteType(pointerType.ElementType, formatter);
                } else if (type != null) {
                    this.WriteType(type, formatter);
                } else {
                    // With no type at all, a fixed fallback fragment stands in its place.
                    formatter.Write(App.Resources.StringTable2.ReadTextAt12720Len6());
                }

                // A literal null default on a parameter whose type is a value-type reference is
                // written with that type between a pair of fixed fragments. Any other default goes
                // through WriteExpression, after the fragment that introduces the default.
                Reflector.CodeModel.IExpression defaultValue = this.GetDefaultParameterValue(value);
                if (defaultValue != null) {
                    formatter.Write(App.Resources.StringTable2.DecodeSpan1000x6());

                    Reflector.CodeModel.ILiteralExpression literalDefaultValue = defaultValue as Reflector.CodeModel.ILiteralExpression;
                    if (((literalDefaultValue != null) && (literalDefaultValue.Value == null)) && ((value.ParameterType is Reflector.CodeModel.ITypeReference) && ((Reflector.CodeModel.ITypeReference)value.ParameterType).ValueType)) {
                        formatter.Write(App.Resources.StringTable2.DecodeSpan60818x8());
                        this.WriteType(value.ParameterType, formatter);
                        formatter.Write(App.Resources.StringTable2.ReadFragment89618Len4());
                    } else {
                        this.WriteExpression(defaultValue, formatter);
                    }
                }
            }

            /// <summary>
            /// Writes one attribute usage: its type name, optionally with its resolution scope and
            /// with a trailing suffix removed, as a reference to the constructor. The arguments
            /// follow in delimiters when there are any.
            /// </summary>
            private void WriteCustomAttribute(Reflector.CodeModel.ICustomAttribute value, Reflector.CodeModel.IFormatter formatter) {
                Reflector.CodeModel.ITypeReference attributeTypeReference = value.Constructor.DeclaringType as Reflector.CodeModel.ITypeReference;

                string attributeName = attributeTypeReference.Name;
                // With fullyQualifiedTypeNames set, the name from
                // Helper.GetNameWithResolutionScope has every DecodeAt298Len2 occurrence replaced
                // by TextAt480Len2.
                if (this.fullyQualifiedTypeNames) {
                    attributeName = Helper.GetNameWithResolutionScope(attributeTypeReference).Replace(App.Resources.StringTable2.DecodeAt298Len2(), App.Resources.StringTable2.TextAt480Len2());
                }

                // The cut is a fixed 9 characters, not the length of the suffix being checked, so
                // the two must stay in step. A 20-character name ending with the suffix becomes
                // its first 11 characters.
                if (attributeName.EndsWith(App.Resources.StringTable2.TextAt16292Len18())) {
                    attributeName = attributeName.Substring(0, attributeName.Length - 9);
                }

                this.WriteReference(attributeName, this.GetMethodReferenceDescription(value.Constructor), value.Constructor, formatter);

                Reflector.CodeModel.IExpressionCollection arguments = value.Arguments;
                // Zero arguments write no delimiters at all, only the name.
                if (arguments.Count != 0) {
                    formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());

                    for (int i = 0; i < arguments.Count; i++) {
                        if (i != 0) {
                            formatter.Write(App.Resources.StringTable2.ReadFragment932Len4());
                        }

                        this.WriteExpression(arguments[i], formatter);
                    }

                    formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                }
            }

            /// <summary>
            /// Shortcut that writes the list with no target keyword.
            /// </summary>
            private void WriteCustomAttributeList(Reflector.CodeModel.ICustomAttributeProvider value, Reflector.CodeModel.IFormatter formatter) {
                this.WriteCustomAttributeList(value, formatter, null);
            }

            /// <summary>
            /// Assemblies and modules get one bracketed group per attribute, each starting with the
            /// target keyword, with a line break between groups but none after the last, so two
            /// attributes give two lines. Other providers get a single group, with the target
            /// written only when it is non-null and entries separated by ReadFragment932Len4. The
            /// second branch writes the brackets even for an empty list, which is why callers check
            /// Attributes.Count first.
            /// </summary>
            private void WriteCustomAttributeList(Reflector.CodeModel.ICustomAttributeProvider value, Reflector.CodeModel.IFormatter formatter, string target) {
                if ((value is Reflector.CodeModel.IAssembly) || (value is Reflector.CodeModel.IModule)) {
                    for (int i = 0; i < value.Attributes.Count; i++) {
                        formatter.Write(App.Resources.StringTable2.TextAt2666Len2());
                        formatter.WriteKeyword(target);
                        formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());

                        this.WriteCustomAttribute(value.Attributes[i], formatter);

                        formatter.Write(App.Resources.StringTable2.TextAt2680Len2());

                        if (i != (value.Attributes.Count - 1)) {
                            formatter.WriteLine();
                        }
                    }
                } else {
                    formatter.Write(App.Resources.StringTable2.TextAt2666Len2());
                    if (target != null) {
                        formatter.WriteKeyword(target);
                        formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                    }
                    for (int i = 0; i < value.Attributes.Count; i++) {
                        if (i != 0) {
                            formatter.Write(App.Resources.StringTable2.ReadFragment932Len4());
                        }
                        this.WriteCustomAttribute(value.Attributes[i], formatter);
                    }
                    formatter.Write(App.Resources.StringTable2.TextAt2680Len2());
                }
            }

            /// <summary>
            /// Writes a generic list as delimiters around a keyword and the types. Each type may be
            /// preceded by a variance fragment and followed by its constraints. An empty collection
            /// writes nothing, and the counter i only decides where separators go.
            /// </summary>
            private void WriteGenericArgumentList(System.Collections.ICollection value, Reflector.CodeModel.IFormatter formatter) {
                if (value.Count > 0) {
                    formatter.Write(App.Resources.StringTable2.ReadFragment86Len2());
                    formatter.WriteKeyword(App.Resources.StringTable2.TextAt28822Len4());
                    formatter.Write(App.Resources.StringTable2.ReadFragment356Len2());
                    int i = 0;
                    foreach (Reflector.CodeModel.IType type in value) {
                        if (i != 0) {
                            formatter.Write(App.Resources.StringTable2.ReadFragment932Len4());
                        }
                        Reflector.CodeModel.IGenericParameter genericParameter = type as Reflector.CodeModel.IGenericParameter;
                        if (genericParameter != null) {
                            // Covariant and contravariant parameters get different prefix
                            // fragments; other variance values get none.
                            switch (genericParameter.Variance) {
                                case Reflector.CodeModel.GenericParameterVariance.Covariant: {
                                    formatter.Write(App.Resources.StringTable2.TextAt203994Len8());
                                    break;
                                }
                                case Reflector.CodeModel.GenericParameterVariance.Contravariant: {
                                    formatter.Write(App.Resources.StringTable2.TextAt74576Len6());
                                    break;
                                }
                            }
                        }
                        this.WriteType(type, formatter);
                        genericParameter = type as Reflector.CodeModel.IGenericParameter;
                        if ((genericParameter != null) && (genericParameter.Constraints.Count > 0)) {
                            // Constraint filtering depends on order. Once a value-type constraint
                            // has been seen, later default-constructor constraints and constraints
                            // on the type named by TextAt448Len12 and TextAt43142Len18 are
                            // dropped, but those listed before it are kept. The type named by
                            // TextAt448Len12 and ReadFragment30712Len12 is dropped wherever it
                            // appears. A value-type constraint followed by a default-constructor
                            // constraint leaves one constraint.
                            bool valueTypeConstraintFound = false;
                            System.Collections.ArrayList constraints = new System.Collections.ArrayList();
                            foreach (Reflector.CodeModel.IType constraint in genericParameter.Constraints) {
                                if (constraint is Reflector.CodeModel.IValueTypeConstraint) {
                                    valueTypeConstraintFound = true;
                                }
                                if (valueTypeConstraintFound) {
                                    if (constraint is Reflector.CodeModel.IDefaultConstructorConstraint) {
                                        continue;
                                    }
                                    if (this.IsType(constraint, App.Resources.StringTable2.TextAt448Len12(), App.Resources.StringTable2.TextAt43142Len18())) {
                                        continue;
                                    }
                                }
                                if (!this.IsType(constraint, App.Resources.StringTable2.TextAt448Len12(), App.Resources.StringTable2.ReadFragment30712Len12())) {
                                    constraints.Add(constraint);
                                }
                            }
                            // A keyword introduces the kept constraints. With more than one, they
                            // are wrapped in the DecodeSpan1872x4 and ReadSegment1862x4 fragments
                            // and separated by ReadFragment932Len4; a single constraint is written
                            // bare, and zero constraints write nothing.
                            if (constraints.Count > 0) {
                                formatter.WriteKeyword(App.Resources.StringTable2.ReadFragment105976Len8());
                                if (constraints.Count > 1) {
                                    formatter.Write(App.Resources.StringTable2.DecodeSpan1872x4());
                                }
                                for (int j = 0; j < constraints.Count; j++) {
                                    if (j != 0) {
                                        formatter.Write(App.Resources.StringTable2.ReadFragment932Len4());
                                    }
                                    Reflector.CodeModel.IType parameterConstraint = (Reflector.CodeModel.IType)constraints[j];
                                    this.WriteGenericParameterConstraint(parameterConstraint, formatter);
                                }
                                if (constraints.Count > 1) {
                                    formatter.Write(App.Resources.StringTable2.ReadSegment1862x4());
                                }
                            }
                        }
                        i++;
                    }
                    formatter.Write(App.Resources.StringTable2.ReadFragment204Len2());
                }
            }

            /// <summary>
            /// Writes one constraint. The default-constructor, reference-type and value-type
            /// constraint kinds each map to their own keyword, and anything else is written as a
            /// type through WriteType.
            /// </summary>
            private void WriteGenericParameterConstraint(Reflector.CodeModel.IType value, Reflector.CodeModel.IFormatter formatter) {
                Reflector.CodeModel.IDefaultConstructorConstraint defaultConstructor = value as Reflector.CodeModel.IDefaultConstructorConstraint;
                if (defaultConstructor != null) {
                    formatter.WriteKeyword(App.Resources.StringTable2.ReadFragment5280Len6());
                    return;
                }

                Reflector.CodeModel.IReferenceTypeConstraint referenceType = value as Reflector.CodeModel.IReferenceTypeConstraint;
                if (referenceType != null) {
                    formatter.WriteKeyword(App.Resources.StringTable2.TextAt7534Len10());
                    return;
                }

                IValueTypeConstraint valueType = value as IValueTypeConstraint;
                if (valueType != null) {
                    formatter.WriteKeyword(App.Resources.StringTable2.TextAt215354Len18());
                    return;
                }

                this.WriteType(value, formatter);
            }
        }
    }
}
