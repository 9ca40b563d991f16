/*
 * Renders type and field declarations from the code model as C# source text through a formatter,
 * following configuration flags for attributes, method bodies, member order and compiler-generated
 * types. WriteTypeDeclaration writes attributes, modifiers, the kind keyword and the base list.
 * When bodies are enabled it then writes the members, either grouped by kind or in declaration
 * order, and calls itself for each nested type. It calls WriteFieldDeclaration for every field it
 * lists, and that method writes one field. Both methods swap writer state (current type, ambiguous
 * member names, declaring type) and restore it at the end, so a nested call leaves the outer
 * type's state as it was.
 */
using System;
using System.Collections;
using System.Globalization;

using App.Resources;

using Reflector.CodeModel;

namespace Reflector.Application.Languages
{
    partial class CSharpLanguage : ILanguage
    {
        #region LanguageWriter Class
        partial class LanguageWriter : ILanguageWriter
        {
            /// <summary>
            /// Writes one complete type declaration. It writes nothing for the global pseudo-type,
            /// and nothing for a compiler-generated class already converted into code when
            /// compiler-generated display is on.
            /// </summary>
            public void WriteTypeDeclaration(ITypeDeclaration value)
            {
                if (value == null)
                    throw new ArgumentNullException(ParameterNames.Value);

                // Don't process the global fake class
                if (value.Namespace.Length == 0 && value.Name == TypeNames.GlobalType)
                    return;

                // Don't process compiler generated types
                if (configuration[PropertyNames.ShowCompilerGenerated] == Boolean.TrueString && LanguageHelper.IsCompilerGeneratedType(value))
                {
                    ICompilerGeneratedClass compilerGeneratedClass = value as ICompilerGeneratedClass;
                    if (compilerGeneratedClass != null && compilerGeneratedClass.ConvertedIntoCode)
                        return;
                }

                // The outer type is saved because nested types re-enter this method at the end of
                // the body, and the outer value must be put back afterwards.
                ITypeDeclaration oldTypeDeclaration = this.typeDeclaration;
                this.typeDeclaration = value;

            	ArrayList existingAmbiguousMemberNames = this.ambiguousMemberNames;
                // Ambiguous member names are rebuilt for every type, and the enclosing type's list
                // is kept so it can be restored when this declaration is done.
                this.ambiguousMemberNames = BuildAmbiguousMemberNameList(value);

                // The scope started here is disposed when the using block ends, before
                // typeDeclaration and ambiguousMemberNames are restored below.
                using (IDisposable typeScope = this.scoper.StartType(value))
                {
                    WriteDocumentation(value, this.formatter);

                	// Read once before the attribute loop because every attribute is checked
                	// against it.
                	bool optimization35OrGreater = this.Optimization35OrGreater;
                	if (this.configuration[PropertyNames.ShowCustomAttributes] == Boolean.TrueString && value.Attributes.Count != 0)
                    {
                        // Attributes are copied into a mutable list so that some can be filtered
                        // out before writing, without touching value.Attributes.
                        ArrayList listAttributes = new ArrayList();
                        listAttributes.AddRange(value.Attributes);
                        for (int i = 0; i < listAttributes.Count; i++)
                        {
                            ICustomAttribute customAttribute = (ICustomAttribute) listAttributes[i];
                            // An attribute whose type matches the two string-table values is
                            // dropped when its first argument is a literal equal to the name of a
                            // property that takes parameters.
                            if (IsType(customAttribute.Constructor.DeclaringType, StringTable2.ReadSegment159476x34(), StringTable2.DecodeAt158908Len44()))
                            {
                                foreach (IPropertyDeclaration property in value.Properties)
                                {
                                    if (property.Parameters.Count > 0)
                                    {
                                        ILiteralExpression literalExpression = customAttribute.Arguments[0] as ILiteralExpression;
                                        if (literalExpression != null && property.Name.Equals(literalExpression.Value))
                                        {
                                            // The post-decrement undoes the loop's increment, so
                                            // the element that moved into slot i after the removal
                                            // is still examined.
                                            listAttributes.RemoveAt(i--);
                                            break;
                                        }
                                    }
                                }
                            }
                            // With the 3.5-or-greater optimization on, ExtensionAttribute on the
                            // type is hidden.
                            if (optimization35OrGreater && IsType(customAttribute.Constructor.DeclaringType, Namespaces.SystemRuntimeCompilerServices, AttributeNames.ExtensionAttribute))
                            {
                                listAttributes.RemoveAt(i--);
                            }
                        }
                        // All remaining attributes share one bracket pair, separated by commas. If
                        // every attribute was filtered out, no brackets are written.
                        if (listAttributes.Count > 0)
                        {
                            this.formatter.Write(@"[");
                            for (int i = 0; i < listAttributes.Count; i++)
                            {
                                if (i != 0)
                                    this.formatter.Write(@", ");

                                ICustomAttribute customAttribute = (ICustomAttribute) listAttributes[i];
                                WriteCustomAttribute(customAttribute, this.formatter);
                            }
                            this.formatter.Write(@"]");
                            this.formatter.WriteLine();
                        }
                    }
                
                    // Top-level Private maps to internal, because a non-nested non-public type is
                    // assembly-visible. Any visibility not listed throws NotSupportedException.
                    switch (value.Visibility)
                    {
                        case TypeVisibility.Public:
                        case TypeVisibility.NestedPublic:
                            this.formatter.WriteKeyword(Keywords.Public);
                            break;
                        case TypeVisibility.Private:
                        case TypeVisibility.NestedAssembly:
                            this.formatter.WriteKeyword(Keywords.Internal);
                            break;
                        case TypeVisibility.NestedPrivate:
                            this.formatter.WriteKeyword(Keywords.Private);
                            break;
                        case TypeVisibility.NestedFamily:
                            this.formatter.WriteKeyword(Keywords.Protected);
                            break;
                        case TypeVisibility.NestedFamilyOrAssembly:
                            this.formatter.WriteKeyword(Keywords.ProtectedInternal);
                            break;
                        case TypeVisibility.NestedFamilyAndAssembly:
                            this.formatter.WriteKeyword(Keywords.PrivateProtected);
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                    this.formatter.Write(@" ");

                    // Records whether " : " has already been written, so each later base or
                    // interface entry is written with ", " instead.
                    bool useBaseType = false;
                	bool isEnumeration = Helper.IsEnumeration(value);
                    // A delegate's signature comes from its Invoke method: unsafe modifier, return
                    // type, name, generic arguments and parameters. If Invoke cannot be found,
                    // placeholder comments take the place of the return type and the parameters.
                    if (Helper.IsDelegate(value))
                    {
                        IMethodDeclaration invokeMethod = Helper.GetMethod(value, MethodNames.Invoke);
                        if (IsUnsafe(invokeMethod))
                        {
                            this.formatter.WriteKeyword(Keywords.Unsafe);
                            this.formatter.Write(@" ");
                        }

                        this.formatter.WriteKeyword(Keywords.Delegate);
                        this.formatter.Write(@" ");
                        if (invokeMethod != null)
                            WriteType(invokeMethod.ReturnType.Type, this.formatter);
                        else
							this.formatter.WriteComment(CodeModelNames.UnknownMethod);
                        this.formatter.Write(@" ");

                        WriteDeclaration(value.Name, value, this.formatter);
                        WriteGenericArgumentList(GetNestedGenericArgumentList(value), this.formatter);
                        this.formatter.Write(@"(");
                        if (invokeMethod != null)
                            WriteParameterDeclarationList(invokeMethod.Parameters, this.formatter, this.configuration);
                        else
							this.formatter.WriteComment(CodeModelNames.UnknownMethod);
                        this.formatter.Write(@")");

                        // With bodies on, the semicolon is left out here because the body section
                        // writes ";" for delegates itself, so it is never written twice.
                        WriteGenericParameterConstraintList(GetNestedGenericArgumentList(value), this.formatter);
                        if (this.configuration[PropertyNames.UseMethodBodies] != Boolean.TrueString)
                            this.formatter.Write(@";");
                    }
                	else if (isEnumeration)
                	{
                		this.formatter.WriteKeyword(Keywords.Enum);
                		this.formatter.Write(@" ");

                		WriteDeclaration(value.Name, value, this.formatter);

                		// The field flagged both SpecialName and RuntimeSpecialName carries the
                		// enum's underlying type. It is written as " : type" only when it is not
                		// Int32 and not the enum itself, and the first such field ends the loop.
                		for (int i = 0; i < value.Fields.Count; i++)
                        {
                            IFieldDeclaration field = value.Fields[i];
                            if (!field.SpecialName || !field.RuntimeSpecialName || field.FieldType.Equals(value) || IsType(field.FieldType, Namespaces.System, TypeNames.Int32))
                                continue;

                            this.formatter.Write(@" : ");
                            WriteType(field.FieldType, this.formatter);
                            useBaseType = true;
                            break;
                        }
                	}
                	else
                    {
                        // Only a non-abstract value type is written as a struct. An abstract value
                        // type falls through to the interface and class checks.
                        if (Helper.IsValueType(value) && !value.Abstract)
                        {
                            this.formatter.WriteKeyword(Keywords.Struct);
                            this.formatter.Write(@" ");

                            WriteDeclaration(value.Name, value, this.formatter);
                            WriteGenericArgumentList(GetNestedGenericArgumentList(value), this.formatter);
                        }
                        else if (value.Interface)
                        {
                            this.formatter.WriteKeyword(Keywords.Interface);
                            this.formatter.Write(@" ");

                            WriteDeclaration(value.Name, value, this.formatter);
                            WriteGenericArgumentList(GetNestedGenericArgumentList(value), this.formatter);
                        }
                        else
                        {
                            // Abstract together with sealed is the metadata shape of a static
                            // class, so only "static" is written. Otherwise abstract and sealed
                            // are written each on their own.
                            if (value.Abstract && value.Sealed)
                            {
                                this.formatter.WriteKeyword(Keywords.Static);
                                this.formatter.Write(@" ");
                            }
                            else
                            {
                                if (value.Abstract)
                                {
                                    this.formatter.WriteKeyword(Keywords.Abstract);
                                    this.formatter.Write(@" ");
                                }
                                if (value.Sealed)
                                {
                                    this.formatter.WriteKeyword(Keywords.Sealed);
                                    this.formatter.Write(@" ");
                                }
                            }

                            this.formatter.WriteKeyword(Keywords.Class);
                            this.formatter.Write(@" ");

                            WriteDeclaration(value.Name, value, this.formatter);
                            WriteGenericArgumentList(GetNestedGenericArgumentList(value), this.formatter);

                            ITypeReference baseType = value.BaseType;
                            // A base of System.Object is implied in C#, so it is omitted and
                            // useBaseType stays false.
                            if (baseType != null && !IsType(baseType, Namespaces.System, TypeNames.Object))
                            {
                                this.formatter.Write(@" : ");
                                WriteType(baseType, this.formatter);
                                useBaseType = true;
                            }
                        }

                        // Interfaces follow the base type for structs, interfaces and classes
                        // alike. A class with base B and interfaces I1 and I2 gives " : B, I1,
                        // I2", and a struct with I1 gives " : I1".
                        foreach (ITypeReference type in value.Interfaces)
                        {
                            this.formatter.Write((useBaseType) ? @", " : @" : ");
                            WriteType(type, this.formatter);
                            useBaseType = true;
                        }

                        WriteGenericParameterConstraintList(GetNestedGenericArgumentList(value), this.formatter);
                    }

                    // Hands the type's name with its resolution scope to the formatter under a
                    // string-table key, then reports the declaring assembly.
                    this.formatter.WriteProperty(StringTable2.ReadFragment2572Len8(), Helper.GetNameWithResolutionScope(value));
                    WriteDeclaringAssembly(Helper.GetAssemblyReference(value), this.formatter);

                    // Start body area
                    if (this.configuration[PropertyNames.UseMethodBodies] == Boolean.TrueString)
                    {
                        // Delegates have no body, so their declaration is closed with the
                        // semicolon that was held back earlier.
                        if (Helper.IsDelegate(value))
                        {
                            this.formatter.Write(@";");
                            this.formatter.WriteLine();
                        }
                        else
                        {
                            // needsNewLine is false before the first non-empty section. Each
                            // section after it starts with a blank line, so sections are separated
                            // but the body does not start with one.
                            bool needsNewLine = false;

                            this.formatter.WriteLine();
                            this.formatter.Write(@"{");
                            this.formatter.WriteLine();

                            this.formatter.WriteIndent();

                            // Ordinary types get members grouped by kind, each group with a
                            // heading unless IL order is set. Sequential-layout types and COM
                            // interfaces take the else branch, which keeps declaration order.
                            if (!IsSequentialLayout(value) && !IsComInterface(value))
                            {
                                // Fields that back events are collected first so they are not
                                // listed a second time among the fields.
                                ArrayList eventInvokeMethodFields = new ArrayList();

                                foreach (IEventDeclaration eventDeclaration in value.Events)
                                {
                                	IFieldReference underlyingField = SharedBetweenWriters.GetUnderlyingFieldReference(eventDeclaration);
                                	if (underlyingField != null)
                                        eventInvokeMethodFields.Add(underlyingField);
                                }

                                ArrayList fields = new ArrayList();
                                foreach (IFieldDeclaration field in Helper.GetFields(value, this.configuration.Visibility))
                                {
                                    // Special runtime fields are skipped unless their type is the
                                    // containing type. In an enum this drops the underlying-value
                                    // field and keeps the members, which are typed as the enum.
                                    if (field.SpecialName && field.RuntimeSpecialName && !field.FieldType.Equals(value))
                                        continue;

                                    if (!eventInvokeMethodFields.Contains(field))
                                        fields.Add(field);
                                }

                                if (fields.Count > 0)
                                {
                                    if (needsNewLine)
                                        this.formatter.WriteLine();
                                    needsNewLine = true;

                                    IFieldDeclaration[] sortedEnumeration = null;
                                    // Enum members are reordered by GetSequentialEnumerationList
                                    // and written by name only, with a comma after every member
                                    // but the last. Other types get an instance-fields heading
                                    // unless IL order is set.
                                    if (isEnumeration)
                                    {
                                        sortedEnumeration = GetSequentialEnumerationList(fields);
                                    }
                                    else if (this.configuration[PropertyNames.ShowPropertiesAndEventsInIlOrder] != Boolean.TrueString)
                                    {
                                        this.formatter.WriteComment(CodeModelNames.InstanceFields);
                                        this.formatter.WriteLine();
                                    }

                                    if (sortedEnumeration != null)
                                    {
                                        // A three-member enum gives "A," "B," "C", each on its own
                                        // line, because the comma is omitted when j equals Length
                                        // - 1.
                                        for (int j = 0; j < sortedEnumeration.Length; j++)
                                        {
                                            IFieldDeclaration fieldElement = sortedEnumeration[j];
                                            this.formatter.WriteDeclaration(fieldElement.Name, fieldElement);
                                            if (j != sortedEnumeration.Length - 1)
                                                this.formatter.Write(@",");
                                            this.formatter.WriteLine();
                                        }
                                    }
                                    else
                                    {
                                        for (int j = 0; j < fields.Count; j++)
                                        {
                                            IFieldDeclaration field = (IFieldDeclaration) fields[j];
                                            WriteFieldDeclaration(field);

                                            if (isEnumeration && j != fields.Count - 1)
                                                this.formatter.Write(@",");

                                            this.formatter.WriteLine();
                                        }
                                    }
                                }

                                ICollection events = Helper.GetEvents(value, this.configuration.Visibility);
                                if (events.Count > 0)
                                {
                                    if (needsNewLine)
                                        this.formatter.WriteLine();
                                    needsNewLine = true;

                                    if (this.configuration[PropertyNames.ShowPropertiesAndEventsInIlOrder] != Boolean.TrueString)
                                    {
                                        this.formatter.WriteComment(CodeModelNames.Events);
                                        this.formatter.WriteLine();
                                    }

                                    int j = 0;
                                    foreach (IEventDeclaration @event in events)
                                    {
                                        WriteEventDeclaration(@event);
                                        this.formatter.WriteLine();
                                        // When method information is shown, an extra blank line
                                        // separates events, but none follows the last one.
                                        if (this.configuration[PropertyNames.ShowMethodInformation] == Boolean.TrueString && j != events.Count - 1)
                                            this.formatter.WriteLine();
                                        j++;
                                    }
                                }

                                ArrayList methods = new ArrayList();
                                methods.AddRange(Helper.GetMethods(value, this.configuration.Visibility));

                                // Constructors that IsComImportConstructor reports for this type
                                // are taken out before the method section is written.
                                for(int iIndex=0; iIndex< methods.Count; iIndex++)
                                {
                                    IMethodDeclaration methoddecl = (IMethodDeclaration) methods[iIndex];
                                    if (IsComImportConstructor(methoddecl, value))
                                        methods.RemoveAt(iIndex);
                                }

                                if (methods.Count > 0)
                                {
                                    if (needsNewLine)
                                        this.formatter.WriteLine();
                                    needsNewLine = true;

                                    if (this.configuration[PropertyNames.ShowPropertiesAndEventsInIlOrder] != Boolean.TrueString)
                                    {
                                        this.formatter.WriteComment(CodeModelNames.Methods);
                                        this.formatter.WriteLine();
                                    }

                                    int j = 0;
                                    foreach (IMethodDeclaration method in methods)
                                    {
                                        WriteMethodDeclaration(method);
                                        // Every method is followed by a new line except the final
                                        // one when it has a body, so the closing brace is not
                                        // preceded by an extra empty line.
                                        if (j != methods.Count - 1 || !HasMethodBody(method))
                                            this.formatter.WriteLine();
                                        j++;
                                    }
                                }

                                ICollection properties = Helper.GetProperties(value, this.configuration.Visibility);
                                if (properties.Count > 0)
                                {
                                    if (needsNewLine)
                                        this.formatter.WriteLine();
                                    needsNewLine = true;

                                    if (this.configuration[PropertyNames.ShowPropertiesAndEventsInIlOrder] != Boolean.TrueString)
                                    {
                                        this.formatter.WriteComment(CodeModelNames.Properties);
                                        this.formatter.WriteLine();
                                    }

                                    int j = 0;
                                    foreach (IPropertyDeclaration property in properties)
                                    {
                                        WritePropertyDeclaration(property);
                                        this.formatter.WriteLine();
                                        if (this.configuration[PropertyNames.ShowMethodInformation] == Boolean.TrueString && j != properties.Count - 1)
                                            this.formatter.WriteLine();
                                        j++;
                                    }
                                }
                            }
                            else
                            {
                                // In declaration order the list starts as fields, methods,
                                // properties and events. The steps below then replace accessor
                                // methods by their owners.
                                ArrayList list = new ArrayList();
                                list.AddRange(value.Fields);
                                list.AddRange(value.Methods);
                                list.AddRange(value.Properties);
                                list.AddRange(value.Events);

                                foreach (IPropertyDeclaration property in value.Properties)
                                {
                                    IMethodDeclaration getMethodDeclaration = null;
                                    if (property.GetMethod != null)
                                        getMethodDeclaration = property.GetMethod.Resolve();

                                    IMethodDeclaration setMethodDeclaration = null;
                                    if (property.SetMethod != null)
                                        setMethodDeclaration = property.SetMethod.Resolve();

                                    // Each property takes its accessor's slot. For [f, G, S, P]
                                    // with getter G and setter S, the setter step gives [f, G, P]
                                    // and the getter step gives [f, P]. The property ends at its
                                    // getter's position, or at its setter's when there is no
                                    // getter.
                                    int setPropertyMethodIndex = list.IndexOf(setMethodDeclaration);
                                    if (setPropertyMethodIndex != -1)
                                    {
                                        list.Remove(property);
                                        setPropertyMethodIndex = list.IndexOf(setMethodDeclaration);
                                        list[setPropertyMethodIndex] = property;
                                    }

                                    int getPropertyMethodIndex = list.IndexOf(getMethodDeclaration);
                                    if (getPropertyMethodIndex != -1)
                                    {
                                        list.Remove(property);
                                        getPropertyMethodIndex = list.IndexOf(getMethodDeclaration);
                                        list[getPropertyMethodIndex] = property;
                                    }
                                }

                                foreach (IEventDeclaration eventDeclaration in value.Events)
                                {
                                    IMethodDeclaration addMethodDeclaration = null;
                                    if (eventDeclaration.AddMethod != null)
                                        addMethodDeclaration = eventDeclaration.AddMethod.Resolve();

                                    IMethodDeclaration removeMethodDeclaration = null;
                                    if (eventDeclaration.RemoveMethod != null)
                                        removeMethodDeclaration = eventDeclaration.RemoveMethod.Resolve();

                                    IMethodDeclaration invokeMethodDeclaration = null;
                                    if (eventDeclaration.InvokeMethod != null)
                                        invokeMethodDeclaration = eventDeclaration.InvokeMethod.Resolve();

                                    // Event accessors are removed without putting the event in
                                    // their place, so events stay at the end of the list. Removing
                                    // a null or absent item leaves the ArrayList unchanged.
                                    list.Remove(addMethodDeclaration);
                                    list.Remove(removeMethodDeclaration);
                                    list.Remove(invokeMethodDeclaration);
                                }

                                int i = 0;
                                // Each item is tested against all four member kinds, and only the
                                // matching test writes output. The counter i lets the last method
                                // with a body skip its trailing line.
                                foreach (IMemberDeclaration memberItem in list)
                                {
                                    IFieldDeclaration fieldDeclaration = memberItem as IFieldDeclaration;
                                    if (fieldDeclaration != null)
                                    {
                                        WriteFieldDeclaration(fieldDeclaration);
                                        this.formatter.WriteLine();
                                    }

                                    IMethodDeclaration methodDeclaration = memberItem as IMethodDeclaration;
                                    if (methodDeclaration != null)
                                    {
                                        WriteMethodDeclaration(methodDeclaration);
                                        if (i != list.Count - 1 || !HasMethodBody(methodDeclaration))
                                            this.formatter.WriteLine();
                                    }

                                    IPropertyDeclaration propertyDeclaration = memberItem as IPropertyDeclaration;
                                    if (propertyDeclaration != null)
                                    {
                                        WritePropertyDeclaration(propertyDeclaration);
                                        this.formatter.WriteLine();
                                    }

                                    IEventDeclaration eventDeclaration = memberItem as IEventDeclaration;
                                    if (eventDeclaration != null)
                                    {
                                        WriteEventDeclaration(eventDeclaration);
                                        this.formatter.WriteLine();
                                    }

                                    i++;
                                }
                            }

                            // Nested types are written after the members by calling this method
                            // again, with a blank line between consecutive nested types.
                            ICollection nestedTypes = Helper.GetNestedTypes(value, this.configuration.Visibility);
                            if (nestedTypes.Count > 0)
                            {
                                if (needsNewLine)
                                    this.formatter.WriteLine();
                                if (this.configuration[PropertyNames.ShowPropertiesAndEventsInIlOrder] != Boolean.TrueString)
                                {
                                    this.formatter.WriteComment(CodeModelNames.NestedTypes);
                                    this.formatter.WriteLine();
                                }

                                int i = 0;
                                foreach (ITypeDeclaration nestedTypeDeclaration in nestedTypes)
                                {
                                    if (i != 0)
                                        this.formatter.WriteLine();
                                    WriteTypeDeclaration(nestedTypeDeclaration);
                                    i++;
                                }
                            }

                            // Undoes the indent written right after the opening brace, so the
                            // closing brace lines up with the declaration.
                            this.formatter.WriteOutdent();
                            this.formatter.Write(@"}");
                            this.formatter.WriteLine();
                        }
                    }
                    else
                    {
                        // Without bodies the declaration ends on its own line with no braces.
                        this.formatter.WriteLine();
                    }
                }

                // Restores the enclosing type's state so a caller walking nested types continues
                // with correct context.
                this.typeDeclaration = oldTypeDeclaration;
            	this.ambiguousMemberNames = existingAmbiguousMemberNames;
            }

            /// <summary>
            /// Writes one field. Enumeration members get only their name and initializer, while
            /// other fields get visibility, modifiers, type and a closing semicolon.
            /// </summary>
            public void WriteFieldDeclaration(IFieldDeclaration value)
            {
                if (value == null)
                    throw new ArgumentNullException(ParameterNames.Value);

                // declaringType is switched to the field's owner for the duration of the write and
                // put back at the end.
                IType oldDeclaringType = this.declaringType;
                this.declaringType = value.DeclaringType;

                WriteDocumentation(value, this.formatter);

                // Custom attributes are written on their own line above the field, before the
                // field scope starts.
                if (this.configuration[PropertyNames.ShowCustomAttributes] == Boolean.TrueString && value.Attributes.Count != 0)
                {
                    WriteCustomAttributeList(value, this.formatter);
                    this.formatter.WriteLine();
                }

                using (IDisposable fieldScope = this.scoper.StartField(value))
                {
                    // Enum members are written without visibility, modifiers or type, so they look
                    // like C# enum entries.
                    if (!IsEnumerationElement(value))
                    {
                        switch (value.Visibility)
                        {
                            case FieldVisibility.Public:
                                this.formatter.WriteKeyword(Keywords.Public);
                                break;
                            case FieldVisibility.Family:
                                this.formatter.WriteKeyword(Keywords.Protected);
                                break;
                            case FieldVisibility.FamilyAndAssembly:
                                this.formatter.WriteKeyword(Keywords.PrivateProtected);
                                break;
                            case FieldVisibility.FamilyOrAssembly:
                                this.formatter.WriteKeyword(Keywords.ProtectedInternal);
                                break;
                            case FieldVisibility.Assembly:
                                this.formatter.WriteKeyword(Keywords.Internal);
                                break;
                            case FieldVisibility.Private:
                                this.formatter.WriteKeyword(Keywords.Private);
                                break;
                            // PrivateScope has no C# keyword, so it is shown as a comment instead.
                            case FieldVisibility.PrivateScope:
                                this.formatter.WriteComment(CodeModelNames.CompilerControlled);
                                break;
                            default:
                                throw new NotSupportedException();
                        }
                        this.formatter.Write(@" ");
                        if (IsUnsafe(value))
                        {
                            this.formatter.WriteKeyword(Keywords.Unsafe);
                            this.formatter.Write(@" ");
                        }
                        // A static literal field is written as const, and then static and readonly
                        // are not written, since const already implies them.
                        if (value.Static && value.Literal)
                        {
                            this.formatter.WriteKeyword(Keywords.Const);
                            this.formatter.Write(@" ");
                        }
                        else
                        {
                            if (value.Static)
                            {
                                this.formatter.WriteKeyword(Keywords.Static);
                                this.formatter.Write(@" ");
                            }
                            if (value.ReadOnly)
                            {
                                this.formatter.WriteKeyword(Keywords.ReadOnly);
                                this.formatter.Write(@" ");
                            }
                        }

                        WriteType(value.FieldType, this.formatter);
                        this.formatter.Write(@" ");
                    }

                    WriteDeclaration(value.Name, value, this.formatter);

                    // A byte array initializer is not written as an expression. Its length is
                    // reported in a comment after the semicolon, so a 16-byte initializer shows
                    // the data text, 16 in invariant culture, and the end text.
                    byte[] binaryData = null;

                    IExpression initializer = value.Initializer;
                    if (initializer != null)
                    {
                        ILiteralExpression literalExpression = initializer as ILiteralExpression;
                        if (literalExpression != null && literalExpression.Value != null && literalExpression.Value is byte[])
                        {
                            binaryData = (byte[]) literalExpression.Value;
                        }
                        else
                        {
                            this.formatter.Write(@" = ");
                            WriteExpression(initializer, this.formatter);
                        }
                    }

                    // Enum members end without a semicolon. WriteTypeDeclaration writes the
                    // separating commas itself.
                    if (!IsEnumerationElement(value))
                        this.formatter.Write(@";");

                    if (binaryData != null)
                    {
                        this.formatter.WriteComment(CodeModelNames.Data + binaryData.Length.ToString(CultureInfo.InvariantCulture) + CodeModelNames.DataEnd);
                    }

                    // The as-cast passes null when the declaring type is not an ITypeReference.
                    WriteDeclaringType(value.DeclaringType as ITypeReference, this.formatter);
                }

                this.declaringType = oldDeclaringType;
            }
        }
        #endregion
    }
}
