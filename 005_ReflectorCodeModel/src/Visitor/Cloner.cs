/*
 * Deep-copies a Reflector code model into new in-memory objects by overriding the Transformer's
 * per-node methods. Each override builds a fresh Memory node, copies scalar properties and
 * recurses into children through the matching Transform method. Five flags chosen at construction
 * decide how far the copy reaches: from an assembly's modules down through types, members, method
 * bodies and documentation. Tables keyed by source object map assemblies, modules, types, methods
 * and variables to their clones, so module references, resources, accessors and variable
 * references can point into the copy instead of the source. The declaringType field holds the type
 * clone currently being filled, so that members and nested types attach to it.
 */
using System;
using System.Collections;

using Reflector;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;

namespace Reflector.CodeModel.Visitor
{
	/// <summary>
	/// A Cloner keeps its state from one call to the next. Apart from the variable table, which
	/// each method copy clears, its tables are only ever added to. Cloning the same source assembly
	/// or module twice with one instance therefore throws ArgumentException from Hashtable.Add, and
	/// mappings made for an earlier tree stay in place for the next one.
	/// </summary>
	internal class Cloner : Transformer
	{
		/// <summary>
		/// When true, types, methods, fields, properties and events copy their Documentation. It is
		/// false unless the five-argument constructor sets it.
		/// </summary>
		private bool cloneDocumentation;
		/// <summary>
		/// Holds the type clone whose members and nested types are being copied, or null outside
		/// any type. It is typed as object and cast to IType where members read it.
		/// TransformTypeDeclaration saves it and restores it around each nesting level.
		/// </summary>
		private object declaringType;
		/// <summary>
		/// These true initializers have no lasting effect, because both constructors assign all
		/// five flags.
		/// </summary>
		private bool cloneModuleList = true;
		private bool cloneTypeList = true;
		private bool cloneMemberList = true;
		private bool cloneMethodBody = true;
		/// <summary>
		/// Maps each source assembly to its clone, so TransformModule can point a copied module at
		/// the cloned assembly.
		/// </summary>
		private IDictionary assemblyTable = new Hashtable();
		/// <summary>
		/// Maps each source module to its clone. References and resources use it to set Context or
		/// Module to the clone instead of the source.
		/// </summary>
		private IDictionary moduleTable = new Hashtable();
		/// <summary>
		/// An entry is added before the type's interfaces, members and nested types are copied, so
		/// a repeated request for the same source type returns the partly built clone.
		/// </summary>
		private IDictionary typeDeclarationTable = new Hashtable();
		private IDictionary fieldDeclarationTable = new Hashtable();
		/// <summary>
		/// TransformAssembly reads this table to find the cloned entry point. Property and event
		/// accessors reuse clones already made from the type's Methods list through the cache check
		/// in TransformMethodDeclaration.
		/// </summary>
		private IDictionary methodDeclarationTable = new Hashtable();
		/// <summary>
		/// Maps source variable declarations to their clones. TransformMethodDeclaration clears it
		/// on entry, so a variable reference can only map to a declaration cloned since the current
		/// method copy began.
		/// </summary>
		private IDictionary variableDeclarationTable = new Hashtable();

		/// <summary>
		/// Gives a shallow cloner. Assemblies get no modules or resources, modules get no types,
		/// types get no members or nested types, and methods get no body or documentation. Module
		/// references and attributes are still copied.
		/// </summary>
		public Cloner()
		{
			this.cloneModuleList = false;
			this.cloneTypeList = false;
			this.cloneMemberList = false;
			this.cloneMethodBody = false;
			this.cloneDocumentation = false;
		}

		/// <summary>
		/// Each flag gates one level. cloneModuleList covers an assembly's modules, resources and
		/// entry point. cloneTypeList covers a module's types and unmanaged resources and a type's
		/// nested types. cloneMemberList covers methods, fields, properties and events, and
		/// cloneMethodBody covers method bodies. A level is reached only through the levels above
		/// it. For example, (true, false, true, true, false) copies modules but no types, so no
		/// members are copied either.
		/// </summary>
		public Cloner(bool cloneModuleList, bool cloneTypeList, bool cloneMemberList, bool cloneMethodBody, bool cloneDocumentation)
		{
			this.cloneModuleList = cloneModuleList;
			this.cloneTypeList = cloneTypeList;
			this.cloneMemberList = cloneMemberList;
			this.cloneMethodBody = cloneMethodBody;
			this.cloneDocumentation = cloneDocumentation;
		}

		/// <summary>
		/// Copies the assembly's identity and attributes and registers the clone. With
		/// cloneModuleList set, it then copies modules and resources and wires the entry point to
		/// its cloned method.
		/// </summary>
		public override IAssembly TransformAssembly(IAssembly value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			// An assembly with a non-empty Status is rejected with InvalidOperationException
			// before anything is built. Both null and empty pass.
			if (value.Status != null && value.Status != String.Empty)
			{
				throw new InvalidOperationException();
			}
			IAssembly assembly = new Reflector.CodeModel.Memory.Assembly();
			// The identity values and AssemblyManager are assigned directly rather than passed
			// through any Transform method.
			assembly.AssemblyManager = value.AssemblyManager;
			assembly.Location = value.Location;
			assembly.Type = value.Type;
			assembly.Name = value.Name;
			assembly.Version = value.Version;
			assembly.Culture = value.Culture;
			assembly.PublicKey = value.PublicKey;
			assembly.PublicKeyToken = value.PublicKeyToken;
			assembly.HashValue = value.HashValue;
			assembly.HashAlgorithm = value.HashAlgorithm;
			assembly.Attributes.AddRange(TransformCustomAttributeCollection(value.Attributes));
			// Registration comes before the modules are copied, so each module clone finds this
			// assembly in assemblyTable and points at it.
			assemblyTable.Add(value, assembly);
			if (this.cloneModuleList)
			{
				assembly.Modules.AddRange(TransformModuleCollection(value.Modules));
				assembly.Resources.AddRange(TransformResourceCollection(value.Resources));
				if (value.EntryPoint != null)
				{
					// The entry point is looked up among method clones this instance has made,
					// normally during the module copy just above, which also needs cloneTypeList
					// and cloneMemberList. If it is missing, the Hashtable indexer returns null
					// and EntryPoint becomes null.
					assembly.EntryPoint = (IMethodDeclaration)this.methodDeclarationTable[value.EntryPoint];
				}
			}
			return assembly;
		}

		/// <summary>
		/// Copies module metadata and links the clone to the cloned assembly when there is one. It
		/// then copies assembly and module references and, with cloneTypeList, types and unmanaged
		/// resources.
		/// </summary>
		public override IModule TransformModule(IModule value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			IModule module = new Reflector.CodeModel.Memory.Module();
			module.Name = value.Name;
			module.Location = value.Location;
			module.Version = value.Version;
			module.TargetRuntimeVersion = value.TargetRuntimeVersion;
			module.FileAlignment = value.FileAlignment;
			module.Attributes.AddRange(TransformCustomAttributeCollection(value.Attributes));
			module.Pe32Plus = value.Pe32Plus;
			module.Required32Bit = value.Required32Bit;
			// When the module is cloned on its own, or its assembly was never cloned by this
			// instance, the clone keeps pointing at the source assembly.
			module.Assembly = this.assemblyTable.Contains(value.Assembly) ? (IAssembly)this.assemblyTable[value.Assembly] : value.Assembly;
			// The module is registered before its references and types are copied, so that
			// resources and references created later can find this clone through moduleTable.
			this.moduleTable.Add(value, module);
			// References are copied after the module is registered, so Context can map to this
			// clone as well as to modules registered earlier.
			module.AssemblyReferences.AddRange(TransformAssemblyReferenceCollection(value.AssemblyReferences));
			module.ModuleReferences.AddRange(TransformModuleReferenceCollection(value.ModuleReferences));
			if (this.cloneTypeList)
			{
				// With cloneMemberList set, the methods of these types land in
				// methodDeclarationTable, which TransformAssembly reads for the entry point once
				// all modules have returned.
				module.Types.AddRange(TransformTypeDeclarationCollection(value.Types));
				module.UnmanagedResources.AddRange(TransformUnmanagedResourceCollection(value.UnmanagedResources));
			}
			return module;
		}

		/// <summary>
		/// Context resolves to a module clone when the source module has been registered, as it has
		/// while that module's own reference list is being copied. A reference to a module this
		/// instance never cloned keeps the source module.
		/// </summary>
		public override IAssemblyReference TransformAssemblyReference(IAssemblyReference value)
		{
			IAssemblyReference assemblyReference = new Reflector.CodeModel.Memory.AssemblyReference();
			assemblyReference.Name = value.Name;
			assemblyReference.Version = value.Version;
			assemblyReference.Culture = value.Culture;
			assemblyReference.PublicKeyToken = value.PublicKeyToken;
			assemblyReference.HashValue = value.HashValue;
			assemblyReference.Retargetable = value.Retargetable;
			assemblyReference.Context = this.moduleTable.Contains(value.Context) ? (IModule)this.moduleTable[value.Context] : value.Context;
			return assemblyReference;
		}

		/// <summary>
		/// Uses the same Context mapping as assembly references and copies only the name besides.
		/// </summary>
		public override IModuleReference TransformModuleReference(IModuleReference value)
		{
			IModuleReference moduleReference = new Reflector.CodeModel.Memory.ModuleReference();
			moduleReference.Name = value.Name;
			moduleReference.Context = this.moduleTable.Contains(value.Context) ? (IModule)this.moduleTable[value.Context] : value.Context;
			return moduleReference;
		}

		/// <summary>
		/// Namespaces go into no table, so two calls on one source namespace produce two separate
		/// clones.
		/// </summary>
		public override INamespace TransformNamespace(INamespace value)
		{
			INamespace namespaceDeclaration = new Reflector.CodeModel.Memory.Namespace();
			namespaceDeclaration.Name = value.Name;
			namespaceDeclaration.Types.AddRange(TransformTypeDeclarationCollection(value.Types));
			return namespaceDeclaration;
		}

		/// <summary>
		/// Builds the clone of a type declaration, or returns the existing one. The cache check
		/// means repeated requests for one source type yield a single clone.
		/// </summary>
		public override ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (this.typeDeclarationTable.Contains(value))
			{
				return (ITypeDeclaration)this.typeDeclarationTable[value];
			}
			TypeDeclaration typeDeclaration = new TypeDeclaration();
			// A nested type gets the enclosing type's clone as Owner, because declaringType is set
			// while nested types are copied. A top-level type keeps the source Owner object.
			typeDeclaration.Owner = (this.declaringType == null) ? value.Owner : this.declaringType;
			typeDeclaration.Name = value.Name;
			typeDeclaration.Token = value.Token;
			typeDeclaration.Namespace = value.Namespace;
			if (value.BaseType != null)
			{
				// BaseType goes through TransformTypeReference, which this class leaves to the
				// base Transformer.
				typeDeclaration.BaseType = TransformTypeReference(value.BaseType);
			}
			typeDeclaration.Visibility = value.Visibility;
			typeDeclaration.Interface = value.Interface;
			typeDeclaration.Abstract = value.Abstract;
			typeDeclaration.Sealed = value.Sealed;
			typeDeclaration.SpecialName = value.SpecialName;
			typeDeclaration.RuntimeSpecialName = value.RuntimeSpecialName;
			typeDeclaration.BeforeFieldInit = value.BeforeFieldInit;
			typeDeclaration.GenericArguments.AddRange(TransformTypeCollection(value.GenericArguments));
			// The clone is registered after its generic arguments but before its interfaces,
			// members and nested types. Any TransformTypeDeclaration call for this source type
			// made during those steps returns this clone instead of starting a second copy.
			this.typeDeclarationTable.Add(value, typeDeclaration);
			typeDeclaration.Interfaces.AddRange(TransformTypeReferenceCollection(value.Interfaces));
			// The outer declaringType is saved here and restored below. After a nested type
			// returns, the enclosing type's remaining members still attach to the enclosing clone.
			object obj = declaringType;
			this.declaringType = typeDeclaration;
			if (this.cloneMemberList)
			{
				// Methods are copied before properties and events, so accessor lookups in
				// methodDeclarationTable can find these clones and share them.
				typeDeclaration.Methods.AddRange(TransformMethodDeclarationCollection(value.Methods));
				typeDeclaration.Fields.AddRange(TransformFieldDeclarationCollection(value.Fields));
				typeDeclaration.Properties.AddRange(TransformPropertyDeclarationCollection(value.Properties));
				typeDeclaration.Events.AddRange(TransformEventDeclarationCollection(value.Events));
			}
			if (this.cloneTypeList)
			{
				typeDeclaration.NestedTypes.AddRange(TransformTypeDeclarationCollection(value.NestedTypes));
			}
			this.declaringType = obj;
			typeDeclaration.Attributes.AddRange(TransformCustomAttributeCollection(value.Attributes));
			if (this.cloneDocumentation)
			{
				typeDeclaration.Documentation = value.Documentation;
			}
			return typeDeclaration;
		}

		/// <summary>
		/// Builds a method clone. DeclaringType follows declaringType during a type copy and falls
		/// back to the source DeclaringType otherwise.
		/// </summary>
		public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
		{
			// The table is cleared on every call, before the null and cache checks, so variable
			// mappings never carry over from one method copy into the next.
			variableDeclarationTable.Clear();

			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (this.methodDeclarationTable.Contains(value))
			{
				return (IMethodDeclaration)this.methodDeclarationTable[value];
			}

			// Only a special-name method named .ctor becomes a ConstructorDeclaration. Every other
			// method, including one named .cctor, becomes a plain MethodDeclaration.
			Reflector.CodeModel.Memory.MethodDeclaration methodDeclaration = (value.SpecialName && value.Name == ".ctor") ? new ConstructorDeclaration() : new Reflector.CodeModel.Memory.MethodDeclaration();
			methodDeclaration.DeclaringType = (declaringType != null) ? ((IType)declaringType) : value.DeclaringType;
			methodDeclaration.Name = value.Name;
			methodDeclaration.CallingConvention = value.CallingConvention;
			methodDeclaration.ExplicitThis = value.ExplicitThis;
			methodDeclaration.HasThis = value.HasThis;
			methodDeclaration.Visibility = value.Visibility;
			methodDeclaration.Abstract = value.Abstract;
			methodDeclaration.Final = value.Final;
			methodDeclaration.HideBySignature = value.HideBySignature;
			methodDeclaration.NewSlot = value.NewSlot;
			methodDeclaration.RuntimeSpecialName = value.RuntimeSpecialName;
			methodDeclaration.SpecialName = value.SpecialName;
			methodDeclaration.Static = value.Static;
			methodDeclaration.Virtual = value.Virtual;
			methodDeclaration.Token = value.Token;
			// Return type, attributes, generic arguments, parameters and overrides are copied
			// whatever the flags are. Only the body and documentation are gated.
			methodDeclaration.ReturnType = TransformMethodReturnType(value.ReturnType);
			methodDeclaration.Attributes.AddRange(TransformCustomAttributeCollection(value.Attributes));
			methodDeclaration.GenericArguments.AddRange(TransformTypeCollection(value.GenericArguments));
			methodDeclaration.Parameters.AddRange(TransformParameterDeclarationCollection(value.Parameters));
			methodDeclaration.Overrides.AddRange(TransformMethodReferenceCollection(value.Overrides));

			if (this.cloneMethodBody == true)
			{
				// A body that is not an IMethodBody leaves Body unset on the clone.
				IMethodBody methodBody = value.Body as IMethodBody;
				if (methodBody != null)
				{
					methodDeclaration.Body = TransformMethodBody(methodBody);
				}
			}

			if (this.cloneDocumentation == true)
			{
				methodDeclaration.Documentation = value.Documentation;
			}

			// The method is registered only after its body has been copied. Later calls for the
			// same source return this clone, but the entry is absent while the body itself is
			// being copied.
			this.methodDeclarationTable.Add(value, methodDeclaration);

			return methodDeclaration;
		}

		/// <summary>
		/// Copies a field declaration. FieldType and Initializer are assigned directly rather than
		/// passed through TransformType or TransformExpression, while attributes are transformed.
		/// </summary>
		public override IFieldDeclaration TransformFieldDeclaration(IFieldDeclaration value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (this.fieldDeclarationTable.Contains(value))
			{
				return (IFieldDeclaration)this.fieldDeclarationTable[value];
			}
			IFieldDeclaration fieldDeclaration = new Reflector.CodeModel.Memory.FieldDeclaration();
			fieldDeclaration.DeclaringType = (this.declaringType != null) ? ((IType)this.declaringType) : value.DeclaringType;
			fieldDeclaration.Name = value.Name;
			fieldDeclaration.Initializer = value.Initializer;
			fieldDeclaration.FieldType = value.FieldType;
			fieldDeclaration.Literal = value.Literal;
			fieldDeclaration.ReadOnly = value.ReadOnly;
			fieldDeclaration.RuntimeSpecialName = value.RuntimeSpecialName;
			fieldDeclaration.SpecialName = value.SpecialName;
			fieldDeclaration.Static = value.Static;
			fieldDeclaration.Visibility = value.Visibility;
			fieldDeclaration.ConstructionIlOffset = value.ConstructionIlOffset;
			fieldDeclaration.Attributes.AddRange(TransformCustomAttributeCollection(value.Attributes));
			if (cloneDocumentation == true)
			{
				fieldDeclaration.Documentation = value.Documentation;
			}
			return fieldDeclaration;
		}

		/// <summary>
		/// This override has no null check. A null value fails with NullReferenceException on its
		/// first property read.
		/// </summary>
		public override IPropertyDeclaration TransformPropertyDeclaration(IPropertyDeclaration value)
		{
			IPropertyDeclaration propertyDeclaration = new Reflector.CodeModel.Memory.PropertyDeclaration();
			propertyDeclaration.DeclaringType = (this.declaringType != null) ? ((IType)this.declaringType) : value.DeclaringType;
			propertyDeclaration.Name = value.Name;
			propertyDeclaration.SpecialName = value.SpecialName;
			propertyDeclaration.RuntimeSpecialName = value.RuntimeSpecialName;
			propertyDeclaration.HasThis = value.HasThis;
			// PropertyType is assigned directly, while parameters and attributes are transformed.
			propertyDeclaration.PropertyType = value.PropertyType;
			propertyDeclaration.Parameters.AddRange(TransformParameterDeclarationCollection(value.Parameters));
			propertyDeclaration.Attributes.AddRange(TransformCustomAttributeCollection(value.Attributes));
			if (value.SetMethod != null)
			{
				// Each accessor is resolved to a declaration and sent through
				// TransformMethodDeclaration. When Resolve yields the same source object that was
				// cloned from the type's Methods list, the cache hands back that existing clone.
				// The setter is handled before the getter.
				propertyDeclaration.SetMethod = TransformMethodDeclaration(value.SetMethod.Resolve());
			}
			if (value.GetMethod != null)
			{
				propertyDeclaration.GetMethod = TransformMethodDeclaration(value.GetMethod.Resolve());
			}
			if (this.cloneDocumentation)
			{
				propertyDeclaration.Documentation = value.Documentation;
			}
			return propertyDeclaration;
		}

		/// <summary>
		/// Follows the property pattern for the add, remove and invoke accessors, each resolved and
		/// sent through the method cache. EventType is assigned directly.
		/// </summary>
		public override IEventDeclaration TransformEventDeclaration(IEventDeclaration value)
		{
			IEventDeclaration eventDeclaration = new Reflector.CodeModel.Memory.EventDeclaration();
			eventDeclaration.DeclaringType = (declaringType != null) ? ((IType)declaringType) : value.DeclaringType;
			eventDeclaration.Name = value.Name;
			eventDeclaration.EventType = value.EventType;
			eventDeclaration.RuntimeSpecialName = value.RuntimeSpecialName;
			eventDeclaration.SpecialName = value.SpecialName;
			eventDeclaration.Attributes.AddRange(TransformCustomAttributeCollection(value.Attributes));
			if (value.AddMethod != null)
			{
				eventDeclaration.AddMethod = TransformMethodDeclaration(value.AddMethod.Resolve());
			}
			if (value.RemoveMethod != null)
			{
				eventDeclaration.RemoveMethod = TransformMethodDeclaration(value.RemoveMethod.Resolve());
			}
			if (value.InvokeMethod != null)
			{
				eventDeclaration.InvokeMethod = TransformMethodDeclaration(value.InvokeMethod.Resolve());
			}
			if (this.cloneDocumentation == true)
			{
				eventDeclaration.Documentation = value.Documentation;
			}
			return eventDeclaration;
		}

		/// <summary>
		/// Copies MaxStack and InitializeLocalVariables, then instructions, exception handlers and
		/// locals in that order. Each local is registered in the variable table cleared at the
		/// start of the enclosing method copy.
		/// </summary>
		public override IMethodBody TransformMethodBody(IMethodBody value)
		{
			IMethodBody methodBody = new Reflector.CodeModel.Memory.MethodBody();
			methodBody.MaxStack = value.MaxStack;
			methodBody.InitializeLocalVariables = value.InitializeLocalVariables;
			methodBody.Instructions.AddRange(TransformInstructionCollection(value.Instructions));
			methodBody.ExceptionHandlers.AddRange(TransformExceptionHandlerCollection(value.ExceptionHandlers));
			methodBody.LocalVariables.AddRange(TransformVariableDeclarationCollection(value.LocalVariables));
			return methodBody;
		}

		/// <summary>
		/// Copies the offset and opcode, then the operand according to its runtime kind. A null
		/// operand leaves Value unset.
		/// </summary>
		public override IInstruction TransformInstruction(IInstruction value)
		{
			IInstruction instruction = new Reflector.CodeModel.Memory.Instruction();
			instruction.Offset = value.Offset;
			instruction.Code = value.Code;

			object obj = value.Value;
			if (obj != null)
			{
				// The checks run in order and the first match wins. An operand that is both a
				// field or method reference and an IType is therefore treated as a reference.
				if (obj is IFieldReference)
				{
					instruction.Value = TransformFieldReference(obj as IFieldReference);
				}
				else if (obj is IMethodReference)
				{
					instruction.Value = TransformMethodReference(obj as IMethodReference);
				}
				else if (obj is string || obj is ValueType)
				{
					// Strings and boxed value types are placed on the clone as the same object.
					instruction.Value = obj;
				}
				else if (obj is IType)
				{
					instruction.Value = TransformType(obj as IType);
				}
				else if (obj is int[])
				{
					// The int[] operand is copied element by element into a fresh array of the
					// same length. For branches {10, 20, 30}, result is a separate {10, 20, 30},
					// so edits to the clone's array leave the source's alone.
					int[] branches = (int[])obj;
					int[] result = new int[branches.Length];
					branches.CopyTo(result, 0);
					instruction.Value = result;
				}
				else
				{
					// Any other operand type stops the whole copy with NotSupportedException.
					throw new NotSupportedException("Invalid instruction type in cloner.");
				}
			}
			return instruction;
		}

		public override IExceptionHandler TransformExceptionHandler(IExceptionHandler value)
		{
			// Offsets and lengths are copied as plain values. Only CatchType is transformed.
			IExceptionHandler exceptionHandler = new Reflector.CodeModel.Memory.ExceptionHandler();
			exceptionHandler.Type = value.Type;
			exceptionHandler.TryOffset = value.TryOffset;
			exceptionHandler.TryLength = value.TryLength;
			exceptionHandler.HandlerOffset = value.HandlerOffset;
			exceptionHandler.HandlerLength = value.HandlerLength;
			exceptionHandler.FilterOffset = value.FilterOffset;
			exceptionHandler.CatchType = TransformType(value.CatchType);
			return exceptionHandler;
		}

		/// <summary>
		/// These three overrides only call the base Transformer, so type, field and method
		/// references are transformed exactly as the base class does it.
		/// </summary>
		public override ITypeReference TransformTypeReference(ITypeReference value)
		{
			return base.TransformTypeReference(value);
		}

		public override IFieldReference TransformFieldReference(IFieldReference value)
		{
			return base.TransformFieldReference(value);
		}

		public override IMethodReference TransformMethodReference(IMethodReference value)
		{
			return base.TransformMethodReference(value);
		}

		/// <summary>
		/// Module points at the module clone when one is registered, otherwise at the source
		/// module. Value is assigned directly.
		/// </summary>
		public override IResource TransformEmbeddedResource(IEmbeddedResource value)
		{
			IEmbeddedResource resource = new Reflector.CodeModel.Memory.EmbeddedResource();
			resource.Visibility = value.Visibility;
			resource.Name = value.Name;
			resource.Value = value.Value;
			resource.Module = this.moduleTable.Contains(value.Module) ? (IModule)this.moduleTable[value.Module] : value.Module;
			return resource;
		}

		/// <summary>
		/// Module is mapped the same way as for embedded resources. The location, offset and hash
		/// are copied as they stand.
		/// </summary>
		public override IResource TransformFileResource(IFileResource value)
		{
			IFileResource resource = new Reflector.CodeModel.Memory.FileResource();
			resource.Visibility = value.Visibility;
			resource.Name = value.Name;
			resource.Location = value.Location;
			resource.Offset = value.Offset;
			resource.HashValue = value.HashValue;
			resource.Module = this.moduleTable.Contains(value.Module) ? (IModule)this.moduleTable[value.Module] : value.Module;
			return resource;
		}

		public override IMethodReturnType TransformMethodReturnType(IMethodReturnType value)
		{
			IMethodReturnType returnType = new Reflector.CodeModel.Memory.MethodReturnType();
			returnType.Type = TransformType(value.Type);
			// The type is transformed, but the return type's custom attributes are added as the
			// source objects. Parameter attributes, by contrast, go through
			// TransformCustomAttributeCollection.
			returnType.Attributes.AddRange(value.Attributes);
			return returnType;
		}

		/// <summary>
		/// Only Name, ParameterType and Attributes are carried over to the clone.
		/// </summary>
		public override IParameterDeclaration TransformParameterDeclaration(IParameterDeclaration value)
		{
			IParameterDeclaration parameterDeclaration = new Reflector.CodeModel.Memory.ParameterDeclaration();
			parameterDeclaration.Name = value.Name;
			parameterDeclaration.ParameterType = TransformType(value.ParameterType);
			parameterDeclaration.Attributes.AddRange(TransformCustomAttributeCollection(value.Attributes));
			return parameterDeclaration;
		}

		/// <summary>
		/// The constructor reference goes through the base method-reference transform, and the
		/// argument expressions are copied in order.
		/// </summary>
		public override ICustomAttribute TransformCustomAttribute(ICustomAttribute value)
		{
			ICustomAttribute attribute = new Reflector.CodeModel.Memory.CustomAttribute();
			attribute.Constructor = TransformMethodReference(value.Constructor);
			attribute.Arguments.AddRange(TransformExpressionCollection(value.Arguments));
			return attribute;
		}

		#region IExpression

		/// <summary>
		/// Member becomes the transformed field or property reference. The property check runs
		/// second, so an object that is both ends up as a property reference, and one that is
		/// neither leaves Member unset.
		/// </summary>
		public override IExpression TransformMemberInitializerExpression(IMemberInitializerExpression value)
		{
			IMemberInitializerExpression expression = new Reflector.CodeModel.Memory.MemberInitializerExpression();
			IFieldReference fieldReference = value.Member as IFieldReference;
			if (fieldReference != null)
			{
				expression.Member = TransformFieldReference(fieldReference);
			}
			IPropertyReference propertyReference = value.Member as IPropertyReference;
			if (propertyReference != null)
			{
				expression.Member = TransformPropertyReference(propertyReference);
			}
			expression.Value = TransformExpression(value.Value);
			expression.IlOffset = value.IlOffset;
			return expression;
		}

		/// <summary>
		/// The expression and statement overrides below share one pattern: a new Memory node, each
		/// child passed through its matching Transform method, and IlOffset copied so the clone
		/// keeps the source's IL position.
		/// </summary>
		public override IExpression TransformCastExpression(ICastExpression value)
		{
			ICastExpression expression = new Reflector.CodeModel.Memory.CastExpression();
			expression.TargetType = TransformType(value.TargetType);
			expression.Expression = TransformExpression(value.Expression);
			expression.IlOffset = value.IlOffset;
			return expression;
		}

		public override IExpression TransformTryCastExpression(ITryCastExpression value)
		{
			ITryCastExpression expression = new Reflector.CodeModel.Memory.TryCastExpression();
			expression.TargetType = TransformType(value.TargetType);
			expression.Expression = TransformExpression(value.Expression);
			expression.IlOffset = value.IlOffset;
			return expression;
		}

		public override IExpression TransformBinaryExpression(IBinaryExpression value)
		{
			IBinaryExpression binaryOperatorExpression = new Reflector.CodeModel.Memory.BinaryExpression();
			binaryOperatorExpression.Operator = value.Operator;
			binaryOperatorExpression.Left = TransformExpression(value.Left);
			binaryOperatorExpression.Right = TransformExpression(value.Right);
			binaryOperatorExpression.IlOffset = value.IlOffset;
			return binaryOperatorExpression;
		}

		/// <summary>
		/// Dynamic nodes also carry CompileTimeTypePositions, assigned directly, and the source's
		/// elided offsets. The expression value as IElidedOffsetInfo is null when the source does
		/// not implement that interface.
		/// </summary>
		public override IExpression TransformDynamicBinaryExpression(IDynamicBinaryExpression value)
		{
			DynamicBinaryExpression binaryOperatorExpression = new DynamicBinaryExpression();
			binaryOperatorExpression.Operator = value.Operator;
			binaryOperatorExpression.Left = TransformExpression(value.Left);
			binaryOperatorExpression.Right = TransformExpression(value.Right);
			binaryOperatorExpression.IlOffset = value.IlOffset;
			binaryOperatorExpression.CompileTimeTypePositions = value.CompileTimeTypePositions;
			binaryOperatorExpression.CopyElidedOffsets(value as IElidedOffsetInfo);
			return binaryOperatorExpression;
		}

		public override IExpression TransformUnaryExpression(IUnaryExpression value)
		{
			IUnaryExpression unaryOperatorExpression = new Reflector.CodeModel.Memory.UnaryExpression();
			unaryOperatorExpression.Operator = value.Operator;
			unaryOperatorExpression.Expression = TransformExpression(value.Expression);
			unaryOperatorExpression.IlOffset = value.IlOffset;
			return unaryOperatorExpression;
		}

		public override IExpression TransformDynamicUnaryExpression(IDynamicUnaryExpression value)
		{
			DynamicUnaryExpression unaryOperatorExpression = new DynamicUnaryExpression();
			unaryOperatorExpression.Operator = value.Operator;
			unaryOperatorExpression.Expression = TransformExpression(value.Expression);
			unaryOperatorExpression.IlOffset = value.IlOffset;
			unaryOperatorExpression.CompileTimeTypePositions = value.CompileTimeTypePositions;
			unaryOperatorExpression.CopyElidedOffsets(value as IElidedOffsetInfo);
			return unaryOperatorExpression;
		}

		public override IExpression TransformLiteralExpression(ILiteralExpression value)
		{
			ILiteralExpression literalExpression = new Reflector.CodeModel.Memory.LiteralExpression();
			// The literal Value is assigned directly, not transformed.
			literalExpression.Value = value.Value;
			literalExpression.IlOffset = value.IlOffset;
			return literalExpression;
		}

		/// <summary>
		/// Has no children, so only IlOffset is copied.
		/// </summary>
		public override IExpression TransformThisReferenceExpression(IThisReferenceExpression value)
		{
			IExpression thisReferenceExpression = new Reflector.CodeModel.Memory.ThisReferenceExpression();
			thisReferenceExpression.IlOffset = value.IlOffset;
			return thisReferenceExpression;
		}

		public override IExpression TransformBaseReferenceExpression(IBaseReferenceExpression value)
		{
			IExpression thisReferenceExpression = new Reflector.CodeModel.Memory.BaseReferenceExpression();
			thisReferenceExpression.IlOffset = value.IlOffset;
			return thisReferenceExpression;
		}

		public override IStatement TransformMethodReturnStatement(IMethodReturnStatement statement)
		{
			IMethodReturnStatement returnStatement = new Reflector.CodeModel.Memory.MethodReturnStatement();
			returnStatement.Expression = TransformExpression(statement.Expression);
			returnStatement.IlOffset = statement.IlOffset;
			return returnStatement;
		}

		public override IExpression TransformAddressOfExpression(IAddressOfExpression value)
		{
			IAddressOfExpression e = new Reflector.CodeModel.Memory.AddressOfExpression();
			e.Expression = TransformExpression(value.Expression);
			e.IlOffset = value.IlOffset;
			return e;
		}

		public override IExpression TransformAddressDereferenceExpression(IAddressDereferenceExpression value)
		{
			IAddressDereferenceExpression e = new Reflector.CodeModel.Memory.AddressDereferenceExpression();
			e.Expression = TransformExpression(value.Expression);
			e.IlOffset = value.IlOffset;
			return e;
		}

		public override IExpression TransformArgumentReferenceExpression(IArgumentReferenceExpression value)
		{
			IArgumentReferenceExpression argumentReferenceExpression = new Reflector.CodeModel.Memory.ArgumentReferenceExpression();
			// Parameter is assigned the source parameter object, not a clone from
			// TransformParameterDeclaration. Argument references in a cloned body therefore point
			// at the source method's parameters.
			argumentReferenceExpression.Parameter = value.Parameter;
			argumentReferenceExpression.IlOffset = value.IlOffset;
			return argumentReferenceExpression;
		}

		/// <summary>
		/// Field is assigned as it is and shared with the source expression, while the target
		/// subtree is copied.
		/// </summary>
		public override IExpression TransformFieldReferenceExpression(IFieldReferenceExpression value)
		{
			IFieldReferenceExpression fieldReferenceExpression = new Reflector.CodeModel.Memory.FieldReferenceExpression();
			fieldReferenceExpression.Field = value.Field;
			fieldReferenceExpression.Target = TransformExpression(value.Target);
			fieldReferenceExpression.IlOffset = value.IlOffset;
			return fieldReferenceExpression;
		}

		public override IExpression TransformVariableReferenceExpression(IVariableReferenceExpression value)
		{
			IVariableReferenceExpression variableReferenceExpression = new Reflector.CodeModel.Memory.VariableReferenceExpression();
			// The variable goes through TransformVariableReference, which maps it to a clone
			// registered during the current method copy when one exists.
			variableReferenceExpression.Variable = TransformVariableReference(value.Variable);
			variableReferenceExpression.IlOffset = value.IlOffset;
			return variableReferenceExpression;
		}

		public override IStatement TransformBlockStatement(IBlockStatement value)
		{
			IBlockStatement blockStatement = new Reflector.CodeModel.Memory.BlockStatement();
			// Statements are copied in their original order.
			blockStatement.Statements.AddRange(TransformStatementCollection(value.Statements));
			blockStatement.IlOffset = value.IlOffset;
			return blockStatement;
		}

		public override IStatement TransformConditionStatement(IConditionStatement value)
		{
			IConditionStatement conditionStatement = new Reflector.CodeModel.Memory.ConditionStatement();
			conditionStatement.Condition = TransformExpression(value.Condition);
			// Then and Else go straight to this class's TransformBlockStatement, which returns a
			// BlockStatement, so the casts hold.
			conditionStatement.Then = (IBlockStatement)TransformBlockStatement(value.Then);
			conditionStatement.Else = (IBlockStatement)TransformBlockStatement(value.Else);
			conditionStatement.IlOffset = value.IlOffset;
			return conditionStatement;
		}

		public override IStatement TransformTryCatchFinallyStatement(ITryCatchFinallyStatement value)
		{
			ITryCatchFinallyStatement tryCatchFinallyStatement = new Reflector.CodeModel.Memory.TryCatchFinallyStatement();
			// Try, Fault and Finally each become new blocks through the same override, and the
			// catch clauses follow.
			tryCatchFinallyStatement.Try = (IBlockStatement)TransformBlockStatement(value.Try);
			tryCatchFinallyStatement.Fault = (IBlockStatement)TransformBlockStatement(value.Fault);
			tryCatchFinallyStatement.Finally = (IBlockStatement)TransformBlockStatement(value.Finally);
			tryCatchFinallyStatement.CatchClauses.AddRange(TransformCatchClauseCollection(value.CatchClauses));
			tryCatchFinallyStatement.IlOffset = value.IlOffset;
			return tryCatchFinallyStatement;
		}

		public override IExpression TransformAssignExpression(IAssignExpression value)
		{
			IAssignExpression assignExpression = new Reflector.CodeModel.Memory.AssignExpression();
			// Target is copied before the assigned expression. Both go through
			// TransformExpression.
			assignExpression.Target = TransformExpression(value.Target);
			assignExpression.Expression = TransformExpression(value.Expression);
			assignExpression.IlOffset = value.IlOffset;
			return assignExpression;
		}

		public override IStatement TransformExpressionStatement(IExpressionStatement value)
		{
			IExpressionStatement expressionStatement = new Reflector.CodeModel.Memory.ExpressionStatement();
			expressionStatement.Expression = TransformExpression(value.Expression);
			expressionStatement.IlOffset = value.IlOffset;
			return expressionStatement;
		}

		public override IStatement TransformForStatement(IForStatement value)
		{
			IForStatement forStatement = new Reflector.CodeModel.Memory.ForStatement();
			// Body and Condition are always transformed. Initializer and Increment are transformed
			// only when present and stay unset otherwise.
			forStatement.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			forStatement.Condition = TransformExpression(value.Condition);
			if (value.Initializer != null)
			{
				forStatement.Initializer = TransformStatement(value.Initializer);
			}
			if (value.Increment != null)
			{
				forStatement.Increment = TransformStatement(value.Increment);
			}
			forStatement.IlOffset = value.IlOffset;
			return forStatement;
		}

		public override IStatement TransformForEachStatement(IForEachStatement value)
		{
			ForEachStatement forEachStatementImpl = value as ForEachStatement;
			// NextOffset is reachable only on the concrete ForEachStatement, and any other
			// IForEachStatement gets -1. The loop variable is declared before Expression and Body
			// are copied, so references to it in the body map to the new declaration.
			IForEachStatement forEachStatement = new ForEachStatement((forEachStatementImpl != null) ? forEachStatementImpl.NextOffset : -1);
			forEachStatement.Variable = TransformVariableDeclaration(value.Variable);
			forEachStatement.Expression = TransformExpression(value.Expression);
			forEachStatement.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			forEachStatement.IlOffset = value.IlOffset;
			return forEachStatement;
		}

		/// <summary>
		/// Like the other statements, the cloned using statement keeps the source IlOffset.
		/// </summary>
		public override IStatement TransformUsingStatement(IUsingStatement value)
		{
			IUsingStatement usingStatement = new Reflector.CodeModel.Memory.UsingStatement();
			usingStatement.Expression = TransformExpression(value.Expression);
			usingStatement.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			usingStatement.IlOffset = value.IlOffset;
			return usingStatement;
		}

		public override IStatement TransformFixedStatement(IFixedStatement value)
		{
			IFixedStatement fixedStatement = new Reflector.CodeModel.Memory.FixedStatement();
			// The pinned variable is declared first, so references to it in Body resolve to its
			// clone.
			fixedStatement.Variable = TransformVariableDeclaration(value.Variable);
			fixedStatement.Expression = TransformExpression(value.Expression);
			fixedStatement.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			fixedStatement.IlOffset = value.IlOffset;
			return fixedStatement;
		}

		public override IStatement TransformLockStatement(ILockStatement value)
		{
			ILockStatement syncronizedBlockStatement = new Reflector.CodeModel.Memory.LockStatement();
			// The locked expression and the body are each copied into the new node.
			syncronizedBlockStatement.Expression = TransformExpression(value.Expression);
			syncronizedBlockStatement.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			syncronizedBlockStatement.IlOffset = value.IlOffset;
			return syncronizedBlockStatement;
		}

		public override IStatement TransformWhileStatement(IWhileStatement value)
		{
			IWhileStatement whileStatement = new Reflector.CodeModel.Memory.WhileStatement();
			// Condition and Body are copied independently. The do statement below follows the same
			// order.
			whileStatement.Condition = TransformExpression(value.Condition);
			whileStatement.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			whileStatement.IlOffset = value.IlOffset;
			return whileStatement;
		}

		public override IStatement TransformDoStatement(IDoStatement value)
		{
			IDoStatement doStatement = new Reflector.CodeModel.Memory.DoStatement();
			doStatement.Condition = TransformExpression(value.Condition);
			doStatement.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			doStatement.IlOffset = value.IlOffset;
			return doStatement;
		}

		public override IStatement TransformBreakStatement(IBreakStatement value)
		{
			// Break and continue have no children, so only IlOffset is copied.
			IStatement breakStatement = new Reflector.CodeModel.Memory.BreakStatement();
			breakStatement.IlOffset = value.IlOffset;
			return breakStatement;
		}

		public override IStatement TransformContinueStatement(IContinueStatement value)
		{
			IStatement continueStatement = new Reflector.CodeModel.Memory.ContinueStatement();
			continueStatement.IlOffset = value.IlOffset;
			return continueStatement;
		}

		public override IStatement TransformThrowExceptionStatement(IThrowExceptionStatement value)
		{
			IThrowExceptionStatement throwExceptionStatement = new Reflector.CodeModel.Memory.ThrowExceptionStatement();
			throwExceptionStatement.Expression = TransformExpression(value.Expression);
			throwExceptionStatement.IlOffset = value.IlOffset;
			return throwExceptionStatement;
		}

		public override IExpression TransformVariableDeclarationExpression(IVariableDeclarationExpression value)
		{
			IVariableDeclarationExpression variableDeclarationExpression = new Reflector.CodeModel.Memory.VariableDeclarationExpression();
			// Declares the variable in the method-scoped table, so later references in the same
			// method map to this clone.
			variableDeclarationExpression.Variable = TransformVariableDeclaration(value.Variable);
			variableDeclarationExpression.IlOffset = value.IlOffset;
			return variableDeclarationExpression;
		}

		public override IStatement TransformAttachEventStatement(IAttachEventStatement value)
		{
			IAttachEventStatement attachEventStatement = new Reflector.CodeModel.Memory.AttachEventStatement();
			// The cast holds because TransformEventReferenceExpression in this class returns an
			// EventReferenceExpression. The remove statement below relies on the same override.
			attachEventStatement.Event = (IEventReferenceExpression)TransformEventReferenceExpression(value.Event);
			attachEventStatement.Listener = TransformExpression(value.Listener);
			attachEventStatement.IlOffset = value.IlOffset;
			return attachEventStatement;
		}

		public override IStatement TransformRemoveEventStatement(IRemoveEventStatement value)
		{
			IRemoveEventStatement removeEventStatement = new Reflector.CodeModel.Memory.RemoveEventStatement();
			removeEventStatement.Event = (IEventReferenceExpression)TransformEventReferenceExpression(value.Event);
			removeEventStatement.Listener = TransformExpression(value.Listener);
			removeEventStatement.IlOffset = value.IlOffset;
			return removeEventStatement;
		}

		public override IStatement TransformSwitchStatement(ISwitchStatement value)
		{
			ISwitchStatement switchStatement = new Reflector.CodeModel.Memory.SwitchStatement();
			switchStatement.Expression = TransformExpression(value.Expression);
			// Cases are copied through the collection transform. The condition and default case
			// overrides below rebuild each case's body as a new block.
			switchStatement.Cases.AddRange(TransformSwitchCaseCollection(value.Cases));
			switchStatement.IlOffset = value.IlOffset;
			return switchStatement;
		}

		public override IStatement TransformGotoStatement(IGotoStatement value)
		{
			IGotoStatement goToStatement = new Reflector.CodeModel.Memory.GotoStatement();
			// Only the label Name is copied. In the clone, a goto and its labeled statement are
			// linked by nothing but the matching Name string.
			goToStatement.Name = value.Name;
			goToStatement.IlOffset = value.IlOffset;
			return goToStatement;
		}

		public override IStatement TransformLabeledStatement(ILabeledStatement value)
		{
			ILabeledStatement labeledStatement = new Reflector.CodeModel.Memory.LabeledStatement();
			// The labeled statement keeps its Name and gets a transformed inner statement.
			labeledStatement.Name = value.Name;
			labeledStatement.Statement = TransformStatement(value.Statement);
			labeledStatement.IlOffset = value.IlOffset;
			return labeledStatement;
		}

		public override IStatement TransformMemoryCopyStatement(IMemoryCopyStatement value)
		{
			IMemoryCopyStatement memoryCopyStatement = new Reflector.CodeModel.Memory.MemoryCopyStatement();
			// Destination, source and length are each independent expressions copied in this
			// order.
			memoryCopyStatement.Destination = TransformExpression(value.Destination);
			memoryCopyStatement.Source = TransformExpression(value.Source);
			memoryCopyStatement.Length = TransformExpression(value.Length);
			memoryCopyStatement.IlOffset = value.IlOffset;
			return memoryCopyStatement;
		}

		public override IStatement TransformMemoryInitializeStatement(IMemoryInitializeStatement value)
		{
			IMemoryInitializeStatement memoryInitializeStatement = new Reflector.CodeModel.Memory.MemoryInitializeStatement();
			// Offset, value and length expressions are each copied.
			memoryInitializeStatement.Offset = TransformExpression(value.Offset);
			memoryInitializeStatement.Value = TransformExpression(value.Value);
			memoryInitializeStatement.Length = TransformExpression(value.Length);
			memoryInitializeStatement.IlOffset = value.IlOffset;
			return memoryInitializeStatement;
		}

		public override IStatement TransformDebugBreakStatement(IDebugBreakStatement value)
		{
			// Has no children, so only IlOffset is copied.
			IDebugBreakStatement debugAssertStatement = new Reflector.CodeModel.Memory.DebugBreakStatement();
			debugAssertStatement.IlOffset = value.IlOffset;
			return debugAssertStatement;
		}

		public override IExpression TransformTypeOfExpression(ITypeOfExpression value)
		{
			ITypeOfExpression typeOfExpression = new Reflector.CodeModel.Memory.TypeOfExpression();
			typeOfExpression.Type = TransformType(value.Type);
			typeOfExpression.IlOffset = value.IlOffset;
			return typeOfExpression;
		}

		public override IExpression TransformFieldOfExpression(IFieldOfExpression value)
		{
			IFieldOfExpression fieldOfExpression = new Reflector.CodeModel.Memory.FieldOfExpression();
			// Field is assigned directly, and Type is transformed only when present. The methodof
			// override below treats Method the same way.
			fieldOfExpression.Field = value.Field;
			if (value.Type != null)
			{
				fieldOfExpression.Type = TransformTypeReference(value.Type);
			}
			fieldOfExpression.IlOffset = value.IlOffset;
			return fieldOfExpression;
		}

		public override IExpression TransformMethodOfExpression(IMethodOfExpression value)
		{
			IMethodOfExpression methodOfExpression = new Reflector.CodeModel.Memory.MethodOfExpression();
			methodOfExpression.Method = value.Method;
			if (value.Type != null)
			{
				methodOfExpression.Type = TransformTypeReference(value.Type);
			}
			methodOfExpression.IlOffset = value.IlOffset;
			return methodOfExpression;
		}

		public override IExpression TransformArrayCreateExpression(IArrayCreateExpression value)
		{
			IArrayCreateExpression arrayCreateExpression = new Reflector.CodeModel.Memory.ArrayCreateExpression();
			arrayCreateExpression.Type = TransformType(value.Type);
			// The transformed initializer is cast to IBlockExpression. Dimension expressions are
			// copied after the element type and initializer.
			arrayCreateExpression.Initializer = (IBlockExpression)TransformExpression(value.Initializer);
			arrayCreateExpression.Dimensions.AddRange(TransformExpressionCollection(value.Dimensions));
			arrayCreateExpression.IlOffset = value.IlOffset;
			return arrayCreateExpression;
		}

		public override IExpression TransformBlockExpression(IBlockExpression value)
		{
			IBlockExpression blockExpression = new Reflector.CodeModel.Memory.BlockExpression();
			blockExpression.Expressions.AddRange(TransformExpressionCollection(value.Expressions));
			blockExpression.IlOffset = value.IlOffset;
			return blockExpression;
		}

		public override IExpression TransformCanCastExpression(ICanCastExpression value)
		{
			ICanCastExpression canCastExpression = new Reflector.CodeModel.Memory.CanCastExpression();
			canCastExpression.TargetType = TransformType(value.TargetType);
			canCastExpression.Expression = TransformExpression(value.Expression);
			canCastExpression.IlOffset = value.IlOffset;
			return canCastExpression;
		}

		public override IExpression TransformConditionExpression(IConditionExpression value)
		{
			IConditionExpression conditionExpression = new Reflector.CodeModel.Memory.ConditionExpression();
			conditionExpression.Condition = TransformExpression(value.Condition);
			conditionExpression.Then = TransformExpression(value.Then);
			conditionExpression.Else = TransformExpression(value.Else);
			conditionExpression.IlOffset = value.IlOffset;
			return conditionExpression;
		}

		public override IExpression TransformNullCoalescingExpression(INullCoalescingExpression value)
		{
			// Condition and the fallback Expression are both copied.
			INullCoalescingExpression conditionExpression = new Reflector.CodeModel.Memory.NullCoalescingExpression();
			conditionExpression.Condition = TransformExpression(value.Condition);
			conditionExpression.Expression = TransformExpression(value.Expression);
			conditionExpression.IlOffset = value.IlOffset;
			return conditionExpression;
		}

		public override IExpression TransformDelegateCreateExpression(IDelegateCreateExpression value)
		{
			IDelegateCreateExpression delegateCreateExpression = new Reflector.CodeModel.Memory.DelegateCreateExpression();
			// Target is transformed as an expression. Method and DelegateType go through the base
			// reference transforms.
			delegateCreateExpression.Target = TransformExpression(value.Target);
			delegateCreateExpression.Method = TransformMethodReference(value.Method);
			delegateCreateExpression.DelegateType = TransformTypeReference(value.DelegateType);
			delegateCreateExpression.IlOffset = value.IlOffset;
			return delegateCreateExpression;
		}

		public override IExpression TransformTypeReferenceExpression(ITypeReferenceExpression value)
		{
			ITypeReferenceExpression typeReferenceExpression = new Reflector.CodeModel.Memory.TypeReferenceExpression();
			typeReferenceExpression.Type = TransformTypeReference(value.Type);
			typeReferenceExpression.IlOffset = value.IlOffset;
			return typeReferenceExpression;
		}

		public override IExpression TransformArgumentListExpression(IArgumentListExpression value)
		{
			// Only IlOffset is copied; the node carries no arguments.
			IExpression argumentList = new Reflector.CodeModel.Memory.ArgumentListExpression();
			argumentList.IlOffset = value.IlOffset;
			return argumentList;
		}

		public override IExpression TransformPropertyIndexerExpression(IPropertyIndexerExpression value)
		{
			IPropertyIndexerExpression propertyIndexerExpression = new Reflector.CodeModel.Memory.PropertyIndexerExpression();
			// The cast holds because TransformPropertyReferenceExpression in this class returns a
			// PropertyReferenceExpression.
			propertyIndexerExpression.Target = (IPropertyReferenceExpression)TransformPropertyReferenceExpression(value.Target);
			propertyIndexerExpression.Indices.AddRange(TransformExpressionCollection(value.Indices));
			propertyIndexerExpression.IlOffset = value.IlOffset;
			return propertyIndexerExpression;
		}

		public override IExpression TransformDynamicPropertyIndexerExpression(IDynamicPropertyIndexerExpression value)
		{
			DynamicPropertyIndexerExpression propertyIndexerExpression = new DynamicPropertyIndexerExpression();
			// The cast holds because TransformDynamicPropertyReferenceExpression returns a
			// DynamicPropertyReferenceExpression. Elided offsets are copied as for the other
			// dynamic nodes.
			propertyIndexerExpression.Target = (IDynamicPropertyReferenceExpression)TransformDynamicPropertyReferenceExpression(value.Target);
			propertyIndexerExpression.Indices.AddRange(TransformExpressionCollection(value.Indices));
			propertyIndexerExpression.IlOffset = value.IlOffset;
			propertyIndexerExpression.CopyElidedOffsets(value as IElidedOffsetInfo);
			return propertyIndexerExpression;
		}

		public override IExpression TransformArrayIndexerExpression(IArrayIndexerExpression value)
		{
			IArrayIndexerExpression arrayIndexerExpression = new Reflector.CodeModel.Memory.ArrayIndexerExpression();
			arrayIndexerExpression.Target = TransformExpression(value.Target);
			arrayIndexerExpression.Indices.AddRange(TransformExpressionCollection(value.Indices));
			arrayIndexerExpression.IlOffset = value.IlOffset;
			return arrayIndexerExpression;
		}

		public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
		{
			IMethodInvokeExpression methodInvokeExpression = new Reflector.CodeModel.Memory.MethodInvokeExpression();
			// Method is itself an expression and is transformed as one. The arguments follow in
			// order.
			methodInvokeExpression.Method = TransformExpression(value.Method);
			methodInvokeExpression.Arguments.AddRange(TransformExpressionCollection(value.Arguments));
			methodInvokeExpression.IlOffset = value.IlOffset;
			return methodInvokeExpression;
		}

		public override IExpression TransformMethodReferenceExpression(IMethodReferenceExpression value)
		{
			// The concrete type is kept in methodReferenceExpressionImpl for the CopyElidedOffsets
			// call, while the properties are set through the interface.
			MethodReferenceExpression methodReferenceExpressionImpl = new Reflector.CodeModel.Memory.MethodReferenceExpression();
			IMethodReferenceExpression methodReferenceExpression = methodReferenceExpressionImpl;
			methodReferenceExpression.Method = TransformMethodReference(value.Method);
			methodReferenceExpression.Target = TransformExpression(value.Target);
			methodReferenceExpression.IlOffset = value.IlOffset;
			methodReferenceExpressionImpl.CopyElidedOffsets(value as IElidedOffsetInfo);
			return methodReferenceExpression;
		}

		public override IExpression TransformDynamicMethodReferenceExpression(IDynamicMethodReferenceExpression value)
		{
			DynamicMethodReferenceExpression methodReferenceExpression = new DynamicMethodReferenceExpression();
			// MethodName is a plain string and is copied as is. Only Target is transformed.
			methodReferenceExpression.MethodName = value.MethodName;
			methodReferenceExpression.Target = TransformExpression(value.Target);
			methodReferenceExpression.IlOffset = value.IlOffset;
			methodReferenceExpression.CopyElidedOffsets(value as IElidedOffsetInfo);
			methodReferenceExpression.CompileTimeTypePositions = value.CompileTimeTypePositions;
			return methodReferenceExpression;
		}

		public override IExpression TransformEventReferenceExpression(IEventReferenceExpression value)
		{
			IEventReferenceExpression eventReferenceExpression = new Reflector.CodeModel.Memory.EventReferenceExpression();
			// The event reference goes through the base transform, and Target is copied as an
			// expression.
			eventReferenceExpression.Event = TransformEventReference(value.Event);
			eventReferenceExpression.Target = TransformExpression(value.Target);
			eventReferenceExpression.IlOffset = value.IlOffset;
			return eventReferenceExpression;
		}

		public override IExpression TransformDelegateInvokeExpression(IDelegateInvokeExpression value)
		{
			IDelegateInvokeExpression delegateInvokeExpression = new Reflector.CodeModel.Memory.DelegateInvokeExpression();
			delegateInvokeExpression.Target = TransformExpression(value.Target);
			delegateInvokeExpression.Arguments.AddRange(TransformExpressionCollection(value.Arguments));
			delegateInvokeExpression.IlOffset = value.IlOffset;
			return delegateInvokeExpression;
		}

		public override IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
		{
			IObjectCreateExpression objectCreateExpression = new Reflector.CodeModel.Memory.ObjectCreateExpression();
			objectCreateExpression.Type = TransformType(value.Type);
			objectCreateExpression.Arguments.AddRange(TransformExpressionCollection(value.Arguments));
			// Type and Arguments are always copied. Constructor and Initializer stay unset when
			// the source has none.
			if (value.Constructor != null)
			{
				objectCreateExpression.Constructor = TransformMethodReference(value.Constructor);
			}
			if (value.Initializer != null)
			{
				objectCreateExpression.Initializer = (IBlockExpression)TransformExpression(value.Initializer);
			}
			objectCreateExpression.IlOffset = value.IlOffset;
			return objectCreateExpression;
		}

		public override IExpression TransformPropertyReferenceExpression(IPropertyReferenceExpression value)
		{
			IPropertyReferenceExpression propertyReferenceExpression = new Reflector.CodeModel.Memory.PropertyReferenceExpression();
			propertyReferenceExpression.Target = TransformExpression(value.Target);
			propertyReferenceExpression.Property = TransformPropertyReference(value.Property);
			propertyReferenceExpression.IlOffset = value.IlOffset;
			return propertyReferenceExpression;
		}

		public override IExpression TransformDynamicPropertyReferenceExpression(IDynamicPropertyReferenceExpression value)
		{
			DynamicPropertyReferenceExpression propertyReferenceExpression = new DynamicPropertyReferenceExpression();
			propertyReferenceExpression.Target = TransformExpression(value.Target);
			// PropertyName is copied as a string. Unlike the static property reference, there is
			// no property reference object to transform.
			propertyReferenceExpression.PropertyName = value.PropertyName;
			propertyReferenceExpression.IlOffset = value.IlOffset;
			propertyReferenceExpression.CopyElidedOffsets(value as IElidedOffsetInfo);
			propertyReferenceExpression.CompileTimeTypePositions = value.CompileTimeTypePositions;
			return propertyReferenceExpression;
		}

		public override IExpression TransformAddressReferenceExpression(IAddressReferenceExpression value)
		{
			IAddressReferenceExpression addressReferenceExpression = new Reflector.CodeModel.Memory.AddressReferenceExpression();
			addressReferenceExpression.Expression = TransformExpression(value.Expression);
			addressReferenceExpression.IlOffset = value.IlOffset;
			return addressReferenceExpression;
		}

		public override IExpression TransformAddressOutExpression(IAddressOutExpression value)
		{
			IAddressOutExpression addressOutExpression = new Reflector.CodeModel.Memory.AddressOutExpression();
			addressOutExpression.Expression = TransformExpression(value.Expression);
			addressOutExpression.IlOffset = value.IlOffset;
			return addressOutExpression;
		}

		public override IExpression TransformSizeOfExpression(ISizeOfExpression value)
		{
			ISizeOfExpression sizeOfExpression = new Reflector.CodeModel.Memory.SizeOfExpression();
			// The measured type is transformed. The stackalloc override below also copies its
			// element count expression.
			sizeOfExpression.Type = TransformType(value.Type);
			sizeOfExpression.IlOffset = value.IlOffset;
			return sizeOfExpression;
		}

		public override IExpression TransformStackAllocateExpression(IStackAllocateExpression value)
		{
			IStackAllocateExpression stackAllocateExpression = new Reflector.CodeModel.Memory.StackAllocateExpression();
			stackAllocateExpression.Type = TransformType(value.Type);
			stackAllocateExpression.Expression = TransformExpression(value.Expression);
			stackAllocateExpression.IlOffset = value.IlOffset;
			return stackAllocateExpression;
		}

		public override IExpression TransformGenericDefaultExpression(IGenericDefaultExpression value)
		{
			IGenericDefaultExpression defaultOfExpression = new Reflector.CodeModel.Memory.GenericDefaultExpression();
			// The transformed type is cast back to IGenericArgument.
			defaultOfExpression.GenericArgument = (IGenericArgument)TransformType(value.GenericArgument);
			defaultOfExpression.IlOffset = value.IlOffset;
			return defaultOfExpression;
		}

		public override IExpression TransformTypeOfTypedReferenceExpression(ITypeOfTypedReferenceExpression value)
		{
			ITypeOfTypedReferenceExpression typeOfTypedReferenceExpression = new Reflector.CodeModel.Memory.TypeOfTypedReferenceExpression();
			typeOfTypedReferenceExpression.Expression = TransformExpression(value.Expression);
			typeOfTypedReferenceExpression.IlOffset = value.IlOffset;
			return typeOfTypedReferenceExpression;
		}

		public override IExpression TransformAnonymousMethodExpression(IAnonymousMethodExpression value)
		{
			// Body and parameters are copied. CapturedMethodDeclaration, DelegateType and
			// ReturnType are assigned directly. The parameters are copied after the body.
			IAnonymousMethodExpression anonymousMethodExpression = new Reflector.CodeModel.Memory.AnonymousMethodExpression();
			anonymousMethodExpression.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			anonymousMethodExpression.CapturedMethodDeclaration = value.CapturedMethodDeclaration;
			anonymousMethodExpression.DelegateType = value.DelegateType;
			anonymousMethodExpression.ReturnType = value.ReturnType;
			anonymousMethodExpression.Parameters.AddRange(TransformParameterDeclarationCollection(value.Parameters));
			anonymousMethodExpression.IlOffset = value.IlOffset;
			return anonymousMethodExpression;
		}

		public override IExpression TransformLambdaExpression(ILambdaExpression value)
		{
			ILambdaExpression lambdaExpression = new Reflector.CodeModel.Memory.LambdaExpression();
			// Lambda parameters are copied before Body, so references to them inside the body
			// resolve to the cloned parameters.
			lambdaExpression.Parameters.AddRange(TransformVariableDeclarationCollection(value.Parameters));
			lambdaExpression.Body = TransformExpression(value.Body);
			lambdaExpression.IlOffset = value.IlOffset;
			// CapturedMethodDeclaration is assigned directly, as in anonymous methods.
			lambdaExpression.CapturedMethodDeclaration = value.CapturedMethodDeclaration;
			return lambdaExpression;
		}

		public override IExpression TransformQueryExpression(IQueryExpression value)
		{
			IQueryExpression queryExpression = new Reflector.CodeModel.Memory.QueryExpression();
			// From is copied before Body, so the range variable is already in the variable table
			// when references to it in the body are transformed.
			queryExpression.From = TransformFromClause(value.From);
			queryExpression.Body = TransformQueryBody(value.Body);
			queryExpression.IlOffset = value.IlOffset;
			return queryExpression;
		}

		public override IQueryBody TransformQueryBody(IQueryBody value)
		{
			IQueryBody queryBody = new Reflector.CodeModel.Memory.QueryBody();
			queryBody.Clauses.AddRange(TransformQueryClauseCollection(value.Clauses));
			queryBody.Operation = TransformQueryOperation(value.Operation);
			// A continuation is copied only when present.
			if (value.Continuation != null)
			{
				queryBody.Continuation = TransformQueryContinuation(value.Continuation);
			}
			return queryBody;
		}

		public override IFromClause TransformFromClause(IFromClause value)
		{
			IFromClause fromClause = new Reflector.CodeModel.Memory.FromClause();
			// Registers the range variable in the variable table before copying its source
			// expression.
			fromClause.Variable = TransformVariableDeclaration(value.Variable);
			fromClause.Expression = TransformExpression(value.Expression);
			return fromClause;
		}

		public override IWhereClause TransformWhereClause(IWhereClause value)
		{
			IWhereClause whereClause = new Reflector.CodeModel.Memory.WhereClause();
			whereClause.Expression = TransformExpression(value.Expression);
			return whereClause;
		}

		public override ILetClause TransformLetClause(ILetClause value)
		{
			ILetClause letClause = new Reflector.CodeModel.Memory.LetClause();
			// The let variable is registered before its expression is copied, so later clauses
			// that refer to it map to the clone.
			letClause.Variable = TransformVariableDeclaration(value.Variable);
			letClause.Expression = TransformExpression(value.Expression);
			return letClause;
		}

		public override ISelectOperation TransformSelectOperation(ISelectOperation value)
		{
			ISelectOperation selectOperation = new Reflector.CodeModel.Memory.SelectOperation();
			selectOperation.Expression = TransformExpression(value.Expression);
			return selectOperation;
		}

		public override IGroupOperation TransformGroupOperation(IGroupOperation value)
		{
			IGroupOperation groupOperation = new Reflector.CodeModel.Memory.GroupOperation();
			// Item is copied before Key. Both are independent expressions.
			groupOperation.Item = TransformExpression(value.Item);
			groupOperation.Key = TransformExpression(value.Key);
			return groupOperation;
		}

		public override IConditionCase TransformConditionCase(IConditionCase value)
		{
			IConditionCase conditionCase = new Reflector.CodeModel.Memory.ConditionCase();
			conditionCase.Condition = TransformExpression(value.Condition);
			conditionCase.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			return conditionCase;
		}

		public override IDefaultCase TransformDefaultCase(IDefaultCase value)
		{
			IDefaultCase conditionCase = new Reflector.CodeModel.Memory.DefaultCase();
			conditionCase.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			return conditionCase;
		}

		public override ICatchClause TransformCatchClause(ICatchClause value)
		{
			CatchClause catchClause = new Reflector.CodeModel.Memory.CatchClause();
			catchClause.Condition = TransformExpression(value.Condition);
			catchClause.Variable = TransformVariableDeclaration(value.Variable);
			catchClause.Body = (IBlockStatement)TransformBlockStatement(value.Body);
			// IlOffset is copied only when the source is the concrete CatchClause. Otherwise the
			// new clause keeps its default.
			CatchClause impl = value as CatchClause;
			if (impl != null)
			{
				catchClause.IlOffset = impl.IlOffset;
			}
			return catchClause;
		}

		public override IArrayDimension TransformArrayDimension(IArrayDimension value)
		{
			// Both bounds are copied directly.
			Reflector.CodeModel.Memory.ArrayDimension arrayDimension = new Reflector.CodeModel.Memory.ArrayDimension();
			arrayDimension.LowerBound = value.LowerBound;
			arrayDimension.UpperBound = value.UpperBound;
			return arrayDimension;
		}

		public override IVariableReference TransformVariableReference(IVariableReference value)
		{
			// The lookup key is the reference object itself. It hits only when that object equals
			// a declaration cloned since the last clear. Otherwise the reference resolves to the
			// source declaration.
			IVariableDeclaration variable = variableDeclarationTable.Contains(value) ? (IVariableDeclaration) variableDeclarationTable[value] : value.Resolve();
			// Each call wraps the chosen declaration in a new VariableReference.
			return new VariableReference(variable);
		}

		public override IVariableDeclaration TransformVariableDeclaration(IVariableDeclaration value)
		{
			VariableDeclaration variableDeclaration = new Reflector.CodeModel.Memory.VariableDeclaration();
			variableDeclaration.Name = value.Name;
			variableDeclaration.Identifier = value.Identifier;
			variableDeclaration.Pinned = value.Pinned;
			variableDeclaration.VariableType = TransformType(value.VariableType);
			variableDeclaration.Symbol = value.Symbol;
			variableDeclaration.Token = value.Token;
			variableDeclaration.IntroducedViaAnonymousMethod = value.IntroducedViaAnonymousMethod;

			// Registered under the source declaration. Because the table is cleared per method,
			// cloning the same source declaration twice within one method throws ArgumentException
			// from Hashtable.Add.
			variableDeclarationTable.Add(value, variableDeclaration);

			IDynamicVariableDeclaration dynamicVariableDecleration = value as IDynamicVariableDeclaration;
			// Dynamic is true only for an IDynamicVariableDeclaration whose Dynamic flag is set.
			// Every other declaration gets false.
			variableDeclaration.Dynamic = dynamicVariableDecleration != null && dynamicVariableDecleration.Dynamic;
			return variableDeclaration;
		}

		public override IType TransformOptionalModifier(IOptionalModifier value)
		{
			// Modifier wrappers are rebuilt with a transformed element type, and Modifier goes
			// through TransformTypeReference. The required modifier below follows the same
			// pattern.
			Reflector.CodeModel.Memory.OptionalModifier modifier = new Reflector.CodeModel.Memory.OptionalModifier();
			modifier.ElementType = TransformType(value.ElementType);
			modifier.Modifier = TransformTypeReference(value.Modifier);
			return modifier;
		}

		public override IType TransformRequiredModifier(IRequiredModifier value)
		{
			Reflector.CodeModel.Memory.RequiredModifier modifier = new Reflector.CodeModel.Memory.RequiredModifier();
			modifier.ElementType = TransformType(value.ElementType);
			modifier.Modifier = TransformTypeReference(value.Modifier);
			return modifier;
		}

		public override IType TransformPointerType(IPointerType value)
		{
			Reflector.CodeModel.Memory.PointerType pointerType = new Reflector.CodeModel.Memory.PointerType();
			// Pointer, reference and array types are rebuilt around a transformed element type.
			pointerType.ElementType = TransformType(value.ElementType);
			return pointerType;
		}

		public override IType TransformReferenceType(IReferenceType value)
		{
			Reflector.CodeModel.Memory.ReferenceType referenceType = new Reflector.CodeModel.Memory.ReferenceType();
			referenceType.ElementType = TransformType(value.ElementType);
			return referenceType;
		}

		public override IType TransformArrayType(IArrayType value)
		{
			Reflector.CodeModel.Memory.ArrayType arrayType = new Reflector.CodeModel.Memory.ArrayType();
			arrayType.ElementType = TransformType(value.ElementType);
			// Array dimensions are rebuilt through TransformArrayDimension, so the clone's bounds
			// are independent objects.
			arrayType.Dimensions.AddRange(TransformArrayDimensionCollection(value.Dimensions));
			return arrayType;
		}

		public override IUnmanagedResource TransformUnmanagedResource(IUnmanagedResource value)
		{
			// Every value is assigned directly. Unmanaged resources hold no module link, so no
			// table lookup is needed.
			IUnmanagedResource unmanagedResource = new Reflector.CodeModel.Memory.UnmanagedResource();
			unmanagedResource.CodePage = value.CodePage;
			unmanagedResource.Language = value.Language;
			unmanagedResource.Name = value.Name;
			unmanagedResource.Type = value.Type;
			unmanagedResource.Value = value.Value;
			return unmanagedResource;
		}

		#endregion
	}
}
