/*
 * Represents a generic type with its arguments bound, as a view over the generic definition held
 * in genericType. Name, namespace, owner, token, flags, attributes and documentation are read
 * straight from the definition, and their setters throw. Base type, interfaces, methods, fields,
 * properties and events are rebuilt on every read: each type is passed through
 * InstantiateType.BindGenericType with this instance as the type-argument provider. GenericType
 * must be set before any of these members are read. The nested MethodBodyInstance does the same
 * for a method body, binding against both a type provider and a method provider.
 */
using System;
using Reflector.Application.Util;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	/// <summary>
	/// Instance of a generic type.
	/// </summary>
	public class TypeInstanceDeclaration : ITypeDeclaration
	{
        public int CompareTo(object obj)
        {
            // Ordering and equality go through the TypeInstanceReference helpers. A non-reference
            // sorts as -1 and is never equal.
            ITypeReference typeReference = obj as ITypeReference;
            if (typeReference != null)
                return TypeInstanceReference.CompareTo(this, typeReference);
            return -1;
        }

        public override bool Equals(object obj)
        {
            ITypeReference typeReference = obj as ITypeReference;
            if (typeReference != null)
                return TypeInstanceReference.Equals(this, typeReference);
            return false;
        }

        public override int GetHashCode()
        {
            // Name comes from the definition, so all instances of one generic definition share a
            // hash whatever their arguments; Equals tells them apart.
            return this.Name.GetHashCode();
        }

        private ITypeDeclaration genericType;

		public ITypeReference GenericType
		{
			get { return this.genericType; }
			// The setter stores value.Resolve(), which turns a reference into its declaration, so
			// value must be non-null.
			set { this.genericType = value.Resolve(); }
		}

        private ITypeCollection genericArguments;

		public ITypeCollection GenericArguments
		{
            get
            {
                // Besides genericType, this is the only state the instance holds; callers fill it
                // with the bound arguments.
                if (this.genericArguments == null)
                    this.genericArguments = new TypeCollection();
                return this.genericArguments;
            }
		}

		public object Owner
		{
			get { return this.genericType.Owner; }
			set { throw new NotSupportedException(); }
		}

		public string Namespace
		{
			get { return this.genericType.Namespace; }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// The token is read-only here and always comes from the definition.
		/// </summary>
		public int Token
		{
			get { return this.genericType.Token; }
		}

		public string Name
		{
			get { return this.genericType.Name; }
			set { throw new NotSupportedException(); }
		}

		public bool ValueType
		{
			get { return this.genericType.ValueType; }
			set { throw new NotSupportedException(Resources.TypeCannotBeConvertedToValueType); }
		}

		public ITypeDeclaration Resolve()
		{
			return this;
		}

		public ICustomAttributeCollection Attributes
		{
			get { return this.genericType.Attributes; }
		}

		public string Documentation
		{
			get { return this.genericType.Documentation; }
			set { throw new NotSupportedException(); }
		}

		#region TypeDeclaration
		
		public ITypeReference BaseType
		{
			get 
			{ 
				ITypeReference baseType = this.genericType.BaseType;
				// A missing base type stays null; otherwise it is bound against this instance's
				// arguments on each read.
				if (baseType != null)
					baseType = (ITypeReference) InstantiateType.BindGenericType(baseType, this, null);
				return baseType; 
			}
			set { throw new NotSupportedException();  }
		}
		
		public ITypeReferenceCollection Interfaces
		{
			get 
			{ 
				ITypeReferenceCollection interfaceTypes = this.genericType.Interfaces;
				// A new collection is built on each read, so adding to it does not change this
				// type.
				ITypeReferenceCollection generateTypes = new TypeReferenceCollection(); 
		        for (int index = 0; index < interfaceTypes.Count; index ++)
		        {
					// The result is converted with as, so a binding result that is not an
					// ITypeReference is added as null.
					ITypeReference generateType = InstantiateType.BindGenericType(interfaceTypes[index], this, null) as ITypeReference;
			        generateTypes.Add(generateType);
		        }
		        return generateTypes; 
			}
		}
		
		public ITypeDeclarationCollection NestedTypes
		{
			// Nested types are not offered for instances; reading this always throws.
			get { throw new NotSupportedException(Resources.NestedGenericTypesAreNotSupported); }
		}
		
		public IMethodDeclarationCollection Methods
		{
			get
			{
				// Every read returns new wrapper objects, so items from two reads are different
				// instances.
				IMethodDeclarationCollection methods = new MethodDeclarationCollection();
				IMethodDeclarationCollection genericMethods = this.genericType.Methods;
		        for (int index = 0; index < genericMethods.Count; index ++)
		        {
					// Each method becomes a MethodInstanceDeclaration that points to this type and
					// to the definition's method.
					MethodInstanceDeclaration method = new MethodInstanceDeclaration();
					method.DeclaringType = this;
					method.GenericMethod = genericMethods[index];
					for (int argumentIndex = 0; argumentIndex < genericMethods[index].GenericArguments.Count; argumentIndex ++)
					{
						// The method's generic arguments are bound with this type as the provider
						// and no method provider.
						IType argumentType = InstantiateType.BindGenericType(genericMethods[index].GenericArguments[argumentIndex], this, null) as IType;
						method.GenericArguments.Add(argumentType);
					}
					methods.Add(method);
		        }
		        return methods;
			}
		}
		
		public IFieldDeclarationCollection Fields
		{
			get
			{
				IFieldDeclarationCollection fields = new FieldDeclarationCollection();
				IFieldDeclarationCollection genericFields = this.genericType.Fields;
		        for (int index = 0; index < genericFields.Count; index ++)
		        {
					// Each field is copied with its type bound; the name, initializer, flags, IL
					// offset and attributes are copied unchanged, and GenericField links back to
					// the definition's field.
					FieldDeclaration @field = new FieldDeclaration();
					@field.DeclaringType = this;
					@field.GenericField = genericFields[index];
					@field.FieldType = InstantiateType.BindGenericType(genericFields[index].FieldType, this, null) as IType;
					@field.Name = genericFields[index].Name;
					@field.Initializer = genericFields[index].Initializer;
					@field.Visibility = genericFields[index].Visibility;
					@field.Static = genericFields[index].Static;
					@field.ReadOnly = genericFields[index].ReadOnly;
					@field.Literal = genericFields[index].Literal;
					@field.SpecialName = genericFields[index].SpecialName;
					@field.RuntimeSpecialName = genericFields[index].RuntimeSpecialName;
					@field.ConstructionIlOffset = genericFields[index].ConstructionIlOffset;
					@field.Attributes.AddRange(genericFields[index].Attributes);

					fields.Add(@field);
		        }
		        return fields;
			}
		}
		
		public IPropertyDeclarationCollection Properties
		{
			get
			{
				IPropertyDeclarationCollection properties = new PropertyDeclarationCollection();
				IPropertyDeclarationCollection genericProperties = this.genericType.Properties;
		        for (int index = 0; index < genericProperties.Count; index ++)
		        {
					PropertyDeclaration property = new PropertyDeclaration();
					property.GenericProperty = genericProperties[index];
					property.DeclaringType = this;
					// Only the property type and the parameter types are bound; the get and set
					// methods are the definition's own, unbound.
					property.PropertyType = InstantiateType.BindGenericType(genericProperties[index].PropertyType, this, null) as IType;
					property.Name = genericProperties[index].Name;
					property.SetMethod = genericProperties[index].SetMethod;
					property.GetMethod = genericProperties[index].GetMethod;
					property.SpecialName = genericProperties[index].SpecialName;
					property.RuntimeSpecialName = genericProperties[index].RuntimeSpecialName;
					property.Attributes.AddRange(genericProperties[index].Attributes);

					for (int parameterIndex = 0; parameterIndex < genericProperties[index].Parameters.Count; parameterIndex ++)
					{
						// Parameters are rebuilt so that their types can be bound; names and
						// attributes are copied.
						ParameterDeclaration parameter = new ParameterDeclaration();
						parameter.Name = genericProperties[index].Parameters[parameterIndex].Name;
						parameter.ParameterType = InstantiateType.BindGenericType(genericProperties[index].Parameters[parameterIndex].ParameterType, this, null) as IType;
						parameter.Attributes.AddRange(genericProperties[index].Parameters[parameterIndex].Attributes);
						property.Parameters.Add(parameter);
					}

					properties.Add(property);
		        }
		        return properties;
			}
		}
		
		public IEventDeclarationCollection Events
		{
			get
			{
				IEventDeclarationCollection events = new EventDeclarationCollection();
				IEventDeclarationCollection genericEvents = this.genericType.Events;
		        for (int index = 0; index < genericEvents.Count; index ++)
		        {
					EventDeclaration eventDeclaration = new EventDeclaration();
					eventDeclaration.DeclaringType = this;
					eventDeclaration.GenericEvent = genericEvents[index];
					eventDeclaration.Name = genericEvents[index].Name;
					// Only the event type is bound; the add, remove and invoke methods stay those
					// of the definition.
					eventDeclaration.EventType = InstantiateType.BindGenericType(genericEvents[index].EventType, this, null) as ITypeReference;
					eventDeclaration.AddMethod = genericEvents[index].AddMethod;
					eventDeclaration.RemoveMethod = genericEvents[index].RemoveMethod;
					eventDeclaration.InvokeMethod = genericEvents[index].InvokeMethod;
					eventDeclaration.SpecialName = genericEvents[index].SpecialName;
					eventDeclaration.RuntimeSpecialName = genericEvents[index].RuntimeSpecialName;
					eventDeclaration.Attributes.AddRange(genericEvents[index].Attributes);
					events.Add(eventDeclaration);
		        }
		        return events;
			}
		}
		
		public TypeVisibility Visibility
		{
			// This flag and the ones below are read from the definition; each setter throws.
			get { return this.genericType.Visibility; }
			set { throw new NotSupportedException(); }
		}

		public bool Interface
		{
			get { return this.genericType.Interface; }
			set { throw new NotSupportedException(); }
		}

		public bool Abstract
		{
			get { return this.genericType.Abstract; }
			set { throw new NotSupportedException(); }
		}

		public bool Sealed
		{
			get { return this.genericType.Sealed; }
			set { throw new NotSupportedException(); }
		}

		public bool SpecialName
		{
			get { return this.genericType.SpecialName; }
			set { throw new NotSupportedException(); }
		}

		public bool RuntimeSpecialName
		{
			get { return this.genericType.RuntimeSpecialName; }
			set { throw new NotSupportedException(); }
		}

		public bool BeforeFieldInit
		{
			get { return this.genericType.BeforeFieldInit; }
			set { throw new NotSupportedException(); }
		}

		#endregion

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
			{
				// The name is the definition's name; the arguments follow inside the generic
				// prefix and suffix. For example, name L with arguments A and B gives L, prefix,
				// A, comma-space, B, suffix.
				writer.Write(this.GenericType.Name.ToString());
				ITypeCollection arguments = this.GenericArguments;
				if (arguments.Count > 0)
				{
					writer.Write(Resources.GenericPrefix);
					for (int index = 0; index < arguments.Count; index ++)
					{
						if (index != 0)
							writer.Write(Resources.CommaSpace);
						writer.Write(arguments[index].ToString());
					}
					writer.Write(Resources.GenericSuffix);
				}
				return writer.ToString();
			}
		}

		#region MethodBodyInstance
		
		/// <summary>
		/// Wraps a generic method body. The scalar members read through to it and their setters
		/// throw, while each collection is rebuilt on every read with its types bound against
		/// genericType and genericMethod.
		/// </summary>
		private class MethodBodyInstance : IMethodBody
		{
			private IMethodBody methodBody;
			private IGenericArgumentProvider genericType;
			private IGenericArgumentProvider genericMethod;

			public MethodBodyInstance(IMethodBody methodBody, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
			{
				this.methodBody = methodBody;
				this.genericType = genericType;
				this.genericMethod = genericMethod;
			}

			public int MaxStack
			{
				get { return this.methodBody.MaxStack; }
				set { throw new NotSupportedException(); }
			}

			public bool InitializeLocalVariables
			{
				get { return this.methodBody.InitializeLocalVariables; }
				set { throw new NotSupportedException(); }
			}

			public IVariableDeclarationCollection LocalVariables
			{
				get
				{
					IVariableDeclarationCollection variables = new VariableDeclarationCollection();
					foreach (IVariableDeclaration genericVariable in this.methodBody.LocalVariables)
					{
						VariableDeclaration variable = new VariableDeclaration();
						variable.Name = genericVariable.Name;
						variable.Identifier = genericVariable.Identifier;
						variable.Pinned = genericVariable.Pinned;
						variable.Token = genericVariable.Token;
						variable.VariableType = (IType) InstantiateType.BindGenericType(genericVariable.VariableType, this.genericType, this.genericMethod);
						// The Dynamic flag comes from the source variable only when it implements
						// IDynamicVariableDeclaration; otherwise it is false.
						IDynamicVariableDeclaration dynamicVariable = genericVariable as IDynamicVariableDeclaration;
						variable.Dynamic = (dynamicVariable != null && dynamicVariable.Dynamic);
						variables.Add(variable);
					}
					return variables;
				}
			}

			public IExceptionHandlerCollection ExceptionHandlers
			{
				get
				{
					IExceptionHandlerCollection handlers = new ExceptionHandlerCollection();
					foreach (IExceptionHandler genericHandler in this.methodBody.ExceptionHandlers)
					{
						ExceptionHandler handler = new ExceptionHandler();
						// Handler kinds, offsets and lengths are copied unchanged; only CatchType
						// is bound.
						handler.Type = genericHandler.Type;
						handler.TryOffset = genericHandler.TryOffset;
						handler.TryLength = genericHandler.TryLength;
						handler.HandlerOffset = genericHandler.HandlerOffset;
						handler.HandlerLength = genericHandler.HandlerLength;
						handler.FilterOffset = genericHandler.FilterOffset;
						handler.CatchType = (IType) InstantiateType.BindGenericType(genericHandler.CatchType, this.genericType, this.genericMethod);
						handlers.Add(handler);
					}
					return handlers;
				}
			}

			public IInstructionCollection Instructions
			{
				get
				{
					IInstructionCollection instructions = new InstructionCollection();
					foreach (IInstruction genericInstruction in this.methodBody.Instructions)
					{
						Instruction instruction = new Instruction();
						// Offsets and opcodes are copied unchanged, so instruction positions match
						// the generic body.
						instruction.Offset = genericInstruction.Offset;
						instruction.Code = genericInstruction.Code;
						object value = genericInstruction.Value;
						// Type, field and method operands are bound; other operands are kept as they
						// are.
						if (value is IType) value = InstantiateType.BindGenericType((IType) value, this.genericType, this.genericMethod);
						else if (value is IFieldReference) value = InstantiateFieldReference((IFieldReference) value, this.genericType, this.genericMethod);
						else if (value is IMethodReference) value = InstantiateMethodReference((IMethodReference) value, this.genericType, this.genericMethod);
						instruction.Value = value;
						instructions.Add(instruction);
					}
					return instructions;
				}
			}

			private static IFieldReference InstantiateFieldReference(IFieldReference value, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
			{
				// A new reference is built with its declaring type and field type bound; the name
				// and GenericField are copied.
				FieldReference result = new FieldReference();
				result.GenericField = value.GenericField;
				result.DeclaringType = InstantiateType.BindGenericType(value.DeclaringType, genericType, genericMethod);
				result.Name = value.Name;
				result.FieldType = InstantiateType.BindGenericType(value.FieldType, genericType, genericMethod);
				return result;
			}

			private static IMethodReference InstantiateMethodReference(IMethodReference value, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
			{
				MethodReference result = new MethodReference();
				result.GenericMethod = value.GenericMethod;
				result.DeclaringType = InstantiateType.BindGenericType(value.DeclaringType, genericType, genericMethod);
				result.Name = value.Name;
				result.CallingConvention = value.CallingConvention;
				result.ExplicitThis = value.ExplicitThis;
				result.HasThis = value.HasThis;
				result.Token = value.Token;
				// A new MethodReturnType is created, and only its Type is set, from the bound
				// return type.
				result.ReturnType = new MethodReturnType();
				result.ReturnType.Type = InstantiateType.BindGenericType(value.ReturnType.Type, genericType, genericMethod);
				for (int index = 0; index < value.Parameters.Count; index ++)
				{
					// Parameters are rebuilt with their names and bound types only; the generic
					// arguments are bound below.
					ParameterDeclaration param = new ParameterDeclaration();
					param.Name = value.Parameters[index].Name;
					param.ParameterType = InstantiateType.BindGenericType(value.Parameters[index].ParameterType, genericType, genericMethod);
					result.Parameters.Add(param);
				}
				for (int index = 0; index < value.GenericArguments.Count; index ++)
					result.GenericArguments.Add(InstantiateType.BindGenericType(value.GenericArguments[index], genericType, genericMethod));
				return result;
			}
		}
		#endregion
	}
}
