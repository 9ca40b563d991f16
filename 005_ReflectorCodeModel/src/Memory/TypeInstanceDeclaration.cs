/*
 * Presents a generic type definition as if its type arguments were filled in, by wrapping the
 * definition in genericType and the arguments in genericArguments. Names, flags, token, owner,
 * attributes and documentation are read straight from the definition, and their setters throw
 * NotSupportedException. Base type, interfaces, methods, fields, properties and events are rebuilt
 * on every read: each item is copied from the definition, and its types go through
 * InstantiateType.BindGenericType with this instance as the type-level provider and null for the
 * method level. The private MethodBodyInstance applies the same binding to a method body's locals,
 * handlers and instruction operands.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
   /// <summary>A C# type that has been instantiated to use specific type arguments.</summary>
   public class TypeInstanceDeclaration : ITypeDeclaration
   {
      #region IType --------------------------------------------------
      public int CompareTo(object obj)
      {
         // Ordering and equality reuse the static helpers of TypeInstanceReference, so a
         // declaration and a reference are judged by the same rules. An argument that is not a
         // type reference, null included, sorts first with -1.
         ITypeReference rhs = obj as ITypeReference;
         if (rhs != null)
            return TypeInstanceReference.CompareTo(this, rhs);
         else
            return -1;
      }

      public override bool Equals(object obj)
      {
         ITypeReference rhs = obj as ITypeReference;
         return rhs != null && TypeInstanceReference.Equals(this, rhs);
      }

      public override int GetHashCode()
      {
         // Hashes by the definition's name only, so all instances of one generic definition share
         // a hash code and are told apart only by Equals.
         return Name.GetHashCode();
      }

      public ITypeReference GenericType
      {
         get {return genericType;}
         // The definition is stored in resolved form, so a reference passed in is turned into its
         // declaration first. GenericType must be set before nearly any other member is read,
         // since they read through it.
         set {genericType = value.Resolve();}
      }

      public ITypeCollection GenericArguments
      {
         // Arguments are supplied by adding to this collection after construction, as
         // TypeInstanceReference.Resolve does.
         get {if (genericArguments == null) genericArguments = new TypeCollection(); return genericArguments;}
      }
      #endregion
      
      #region ITypeDeclaration ---------------------------------------
      #region IHasOwner  --------------
      public object Owner
      {
         get {return genericType.Owner;}
         set {throw new NotSupportedException();}
      }
      #endregion

      #region IMetadataItem -----------
      public string Namespace
      {
         get {return genericType.Namespace;}
         set {throw new NotSupportedException();}
      }

      public int Token
      {
         // Has only a getter, because the token is always the definition's.
         get {return genericType.Token;}
      }
      #endregion

      #region ITypeReference  --------
      public string Name
      {
         get {return genericType.Name;}
         set {throw new NotSupportedException();}
      }

      public bool ValueType
      {
         get {return genericType.ValueType;}
         set {throw new NotSupportedException("Unable to set value type of type instance declaration.");}
      }
      
      public ITypeDeclaration Resolve()
      {
         // The instance is already a declaration, so it resolves to itself.
         return this;
      }
      #endregion

      #region ICustomAttributeProvider -
      public ICustomAttributeCollection Attributes
      {
         get {return genericType.Attributes;}
      }
      #endregion

      #region IDocumentationProvider -
      public string Documentation
      {
         get {return genericType.Documentation;} 
         set {throw new NotSupportedException();}
      }
      #endregion

      #region ITypeDeclaration ----
      /// <remarks>All types have parent types so we need special logic to handle this.
      /// Hopefully this is a rare case so we aren't killing performance.</remarks>
      public ITypeReference BaseType
      {
         get 
         {
            // A definition with no base type yields null. Otherwise the base goes through
            // BindGenericType with this instance, and a new object comes back on each read.
            ITypeReference type = genericType.BaseType;            
            if (type != null)
               type = (ITypeReference) InstantiateType.BindGenericType(type, this, null);
            return type;
         }
         
         set {throw new NotSupportedException();}
      }
      
      /// <remarks>All types have parent types so we need special logic to handle this.
      /// Hopefully this is a rare case so we aren't killing performance.</remarks>
      public ITypeReferenceCollection Interfaces
      {
         get 
         {  
            ITypeReferenceCollection source = genericType.Interfaces;
            // A fresh collection is built on each read, so adding to the result changes neither
            // this instance nor its definition.
            ITypeReferenceCollection dest = new TypeReferenceCollection();
               for (int i = 0; i < source.Count; ++i)
               {                  
                  ITypeReference inter = (ITypeReference) InstantiateType.BindGenericType(source[i], this, null);
                  dest.Add(inter);
               }
               
            return dest;
         }
      }
      
      /// <summary>
      /// Nested types are not offered on an instance; reading this property always throws.
      /// </summary>
      public ITypeDeclarationCollection NestedTypes
      {
         get {throw new NotSupportedException("Unable to get nested types of type instance declaration.");}
      }
      
      /// <remarks>All methods have parent types so we need special logic to handle this.
      /// Hopefully this is a rare case so we aren't killing performance.</remarks>
      public IMethodDeclarationCollection Methods
      {
         get 
         {
            // Each definition method becomes a new MethodInstanceDeclaration whose GenericMethod
            // points back at it and whose DeclaringType is this instance. The list is rebuilt on
            // each read, so two reads return different objects.
            IMethodDeclarationCollection dest = new MethodDeclarationCollection();
            IMethodDeclarationCollection source = genericType.Methods;
            
               for (int i = 0; i < source.Count; ++i)
               {
                  IMethodDeclaration item = new MethodInstanceDeclaration();
                  
                  item.DeclaringType = this;
                  item.GenericMethod = source[i];
                  // The method's own generic arguments are bound here, again with this instance as
                  // the type-level provider.
                  for (int j = 0; j < source[i].GenericArguments.Count; ++j)
                  {
                     IType type = InstantiateType.BindGenericType(source[i].GenericArguments[j], this, null);
                     item.GenericArguments.Add(type);
                  }
                  
                  dest.Add(item);
               }

            return dest;
         }
      }
      
      /// <remarks>All fields have parent types so we need special logic to handle this.
      /// Hopefully this is a rare case so we aren't killing performance.</remarks>
      public IFieldDeclarationCollection Fields
      {
         get 
         {
            IFieldDeclarationCollection dest = new FieldDeclarationCollection();
            IFieldDeclarationCollection source = genericType.Fields;
            
               for (int i = 0; i < source.Count; ++i)
               {
                  // Each field is copied member by member into a new FieldDeclaration. Only
                  // FieldType is bound; the name, initializer, flags and construction IL offset
                  // are taken over as they are.
                  IFieldDeclaration item = new FieldDeclaration();
                  item.DeclaringType = this;
                  
                  item.GenericField  = source[i];
                  item.FieldType     = InstantiateType.BindGenericType(source[i].FieldType, this, null);
                  item.Name          = source[i].Name;
                  item.Initializer   = source[i].Initializer;
                  
                  item.Visibility        = source[i].Visibility;
                  item.Static            = source[i].Static;
                  item.ReadOnly          = source[i].ReadOnly;
                  item.Literal           = source[i].Literal;
                  item.SpecialName       = source[i].SpecialName;
                  item.RuntimeSpecialName   = source[i].RuntimeSpecialName;
                  item.ConstructionIlOffset = source[i].ConstructionIlOffset;
                  
                  // The definition's attributes are added to the new field's own collection, so
                  // adding to or removing from that collection later affects only this copy.
                  item.Attributes.AddRange(source[i].Attributes);
                  dest.Add(item);
               }

            return dest;
         }
      }
      
      /// <remarks>All properties have parent types so we need special logic to handle this.
      /// Hopefully this is a rare case so we aren't killing performance.</remarks>
      public IPropertyDeclarationCollection Properties
      {
         get 
         {
            IPropertyDeclarationCollection dest = new PropertyDeclarationCollection();
            IPropertyDeclarationCollection source = genericType.Properties;
            
               for (int i = 0; i < source.Count; ++i)
               {
                  IPropertyDeclaration item = new PropertyDeclaration();
                  // GenericProperty and DeclaringType link the copy to its definition and to this
                  // instance. PropertyType and each parameter's type are bound, while the getter
                  // and setter methods are taken from the definition without binding.
                  item.GenericProperty = source[i];                  
                  item.DeclaringType = this;                  
                  
                  item.PropertyType        = InstantiateType.BindGenericType(source[i].PropertyType, this, null);
                  item.Name                = source[i].Name;
                  item.SetMethod           = source[i].SetMethod;
                  item.GetMethod           = source[i].GetMethod;
                  item.SpecialName         = source[i].SpecialName;
                  item.RuntimeSpecialName  = source[i].RuntimeSpecialName;
                  
                  item.Attributes.AddRange(source[i].Attributes);
                  // Index parameters are rebuilt one by one with the definition's name and
                  // attributes and a bound type, so an indexer keeps its parameter count and
                  // order.
                  for (int j = 0; j < source[i].Parameters.Count; ++j)
                  {
                     IParameterDeclaration param = new ParameterDeclaration();
                     param.Name = source[i].Parameters[j].Name;
                     param.ParameterType = InstantiateType.BindGenericType(source[i].Parameters[j].ParameterType, this, null);
                     param.Attributes.AddRange(source[i].Parameters[j].Attributes);
                     item.Parameters.Add(param);
                  }
                  dest.Add(item);
               }

            return dest;
         }
      }
      
      /// <remarks>All events have parent types so we need special logic to handle this.
      /// Hopefully this is a rare case so we aren't killing performance.</remarks>
      public IEventDeclarationCollection Events
      {
         get 
         {
            IEventDeclarationCollection dest = new EventDeclarationCollection();
            IEventDeclarationCollection source = genericType.Events;
            
               for (int i = 0; i < source.Count; ++i)
               {
                  // Events get the same treatment: EventType is bound and cast back to a type
                  // reference, while the add, remove and invoke methods are taken from the
                  // definition without binding.
                  IEventDeclaration ev = new EventDeclaration();
                  
                  ev.DeclaringType = this;
                  ev.GenericEvent = source[i];  
                  ev.Name = source[i].Name;
                  ev.EventType = (ITypeReference) InstantiateType.BindGenericType(source[i].EventType, this, null);
                  ev.AddMethod = source[i].AddMethod;
                  ev.RemoveMethod = source[i].RemoveMethod;
                  ev.InvokeMethod = source[i].InvokeMethod;
                  ev.SpecialName = source[i].SpecialName;
                  ev.RuntimeSpecialName = source[i].RuntimeSpecialName;
                  ev.Attributes.AddRange(source[i].Attributes);

                  dest.Add(ev);
               }

            return dest;
         }
      }
      
      /// <summary>
      /// Visibility and the boolean attributes all read the definition and can't be set on an
      /// instance.
      /// </summary>
      public TypeVisibility Visibility
      {
         get {return genericType.Visibility;}
         set {throw new NotSupportedException();}
      }
      
      public bool Interface
      {
         get {return genericType.Interface;}
         set {throw new NotSupportedException();}
      }
      
      public bool Abstract
      {
         get {return genericType.Abstract;}
         set {throw new NotSupportedException();}
      }
      
      public bool Sealed
      {
         get {return genericType.Sealed;}
         set {throw new NotSupportedException();}
      }
      
      public bool SpecialName
      {
         get {return genericType.SpecialName;}
         set {throw new NotSupportedException();}
      }
      
      public bool RuntimeSpecialName
      {
         get {return genericType.RuntimeSpecialName;}
         set {throw new NotSupportedException();}
      }
      
      public bool BeforeFieldInit
      {
         get {return genericType.BeforeFieldInit;}
         set {throw new NotSupportedException();}
      }
      #endregion
      #endregion

      #region Object Overrides ------------------------------------
      public override string ToString()
      {
         using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
         {
            // Writes the definition's name, then the arguments separated by a comma and a space,
            // so a definition named Map with arguments printing K and V gives Map<K, V>. With no
            // arguments only the name is written.
            writer.Write(GenericType.Name.ToString());
            
            ITypeCollection args = GenericArguments;
            if (args.Count > 0)
            {
               writer.Write("<");
                  for (int i = 0; i < args.Count; ++i)
                  {
                     if (i != 0) writer.Write(", ");
                     writer.Write(args[i].ToString());
                  }
               writer.Write(">");
            }
            
            return writer.ToString();
         }
      }
      #endregion

      #region Private Types ---------------------------------------
      /// <summary>
      /// Wraps a method body and two argument providers, one for the type and one for the method,
      /// and presents a copy of the body in which every type it mentions is bound through them.
      /// Stack size and the local-initialization flag pass through and are read-only; locals,
      /// handlers and instructions are rebuilt on each read.
      /// </summary>
      private class MethodBodyInstance : IMethodBody
      {
         public MethodBodyInstance(IMethodBody methodBody, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
         {
            this.methodBody = methodBody;
            this.genericType = genericType;
            this.genericMethod = genericMethod;
         }
         
         public int MaxStack
         {
            get {return methodBody.MaxStack;}
            set {throw new NotSupportedException();}
         }

         public bool InitializeLocalVariables
         {
            get {return methodBody.InitializeLocalVariables;}
            set {throw new NotSupportedException();}
         }

         public IVariableDeclarationCollection LocalVariables
         {
            get 
            {
               IVariableDeclarationCollection dest = new VariableDeclarationCollection();
               // Each local keeps its name, identifier, pinned flag and token; only the variable
               // type is bound.
               foreach (IVariableDeclaration local in methodBody.LocalVariables)
               {
                  VariableDeclaration item = new VariableDeclaration();
                  item.Name = local.Name;
                  item.Identifier = local.Identifier;
                  item.Pinned = local.Pinned;
                  item.Token = local.Token;   
                                    
                  item.VariableType = InstantiateType.BindGenericType(local.VariableType, genericType, genericMethod); 
                  
                  IDynamicVariableDeclaration dynamicValue = local as IDynamicVariableDeclaration;
                  // Dynamic is true only when the source local implements
                  // IDynamicVariableDeclaration and reports true; any other local becomes
                  // non-dynamic.
                  item.Dynamic = dynamicValue != null && dynamicValue.Dynamic;
                  
                  dest.Add(item);
               }

               return dest;
            }
         }

         public IExceptionHandlerCollection ExceptionHandlers
         {
            get 
            {
               IExceptionHandlerCollection dest = new ExceptionHandlerCollection();
               foreach (IExceptionHandler source in methodBody.ExceptionHandlers)
               {
                  // Offsets and lengths are copied as they are, so handlers still line up with the
                  // instruction offsets, which are also copied unchanged. Only the catch type is
                  // bound.
                  ExceptionHandler handler = new ExceptionHandler();
                  handler.Type = source.Type;
                  handler.TryOffset = source.TryOffset;
                  handler.TryLength = source.TryLength;
                  handler.HandlerOffset = source.HandlerOffset;
                  handler.HandlerLength = source.HandlerLength;
                  handler.FilterOffset = source.FilterOffset;
                  handler.CatchType = InstantiateType.BindGenericType(source.CatchType, genericType, genericMethod);                        
            
                  dest.Add(handler);
               }
               
               return dest;
            }
         }

         public IInstructionCollection Instructions
         {
            get 
            {
               IInstructionCollection dest = new InstructionCollection();
               foreach (IInstruction source in methodBody.Instructions)
               {
                  Instruction instruction = new Instruction();
                  instruction.Offset = source.Offset;
                  instruction.Code = source.Code;

                  // Type, field and method operands are bound. Any other operand is passed through
                  // as the original object.
                  object value = source.Value;
                  // The order of the checks decides the binding for an operand that matches more
                  // than one interface: IType is tested before field and method references.
                  if (value is IType)
                     value = InstantiateType.BindGenericType((IType) value, genericType, genericMethod);
                  else if (value is IFieldReference)
                     value = InstantiateFieldReference((IFieldReference) value, genericType, genericMethod);
                  else if (value is IMethodReference)
                     value = InstantiateMethodReference((IMethodReference) value, genericType, genericMethod);
                  instruction.Value = value;

                  dest.Add(instruction);
               }
               
               return dest;
            }
         }
         
         private static IFieldReference InstantiateFieldReference(IFieldReference value, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
         {
            // Builds a new field reference that keeps GenericField and Name and binds both the
            // declaring type and the field type with the same two providers.
            IFieldReference dest = new FieldReference();
            
            dest.GenericField = value.GenericField;  
            dest.DeclaringType = InstantiateType.BindGenericType(value.DeclaringType, genericType, genericMethod);  
            dest.Name = value.Name;
            dest.FieldType = InstantiateType.BindGenericType(value.FieldType, genericType, genericMethod);
            
            return dest;
         }
         
         private static IMethodReference InstantiateMethodReference(IMethodReference value, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
         {
            // Copies the name, token, calling convention and this-flags of a method reference. It
            // rebuilds the return type and the parameters with bound types, and each parameter
            // carries only a name and a type. The method's own generic arguments are bound last.
            MethodReference dest = new MethodReference();
            
            dest.GenericMethod = value.GenericMethod;
            dest.DeclaringType = InstantiateType.BindGenericType(value.DeclaringType, genericType, genericMethod); 
            dest.Name = value.Name;
            dest.CallingConvention = value.CallingConvention;
            dest.ExplicitThis = value.ExplicitThis;
            dest.HasThis = value.HasThis;
            dest.Token = value.Token;  
                        
            // A new MethodReturnType is created before its Type is assigned, so the copy has its
            // own return type object.
            dest.ReturnType = new MethodReturnType();
            dest.ReturnType.Type = InstantiateType.BindGenericType(value.ReturnType.Type, genericType, genericMethod); 
            
            for (int i = 0; i < value.Parameters.Count; ++i)
            {
               IParameterDeclaration param = new ParameterDeclaration();
               param.Name = value.Parameters[i].Name;
               param.ParameterType = InstantiateType.BindGenericType(value.Parameters[i].ParameterType, genericType, genericMethod);
               dest.Parameters.Add(param);
            }
               
            for (int i = 0; i < value.GenericArguments.Count; ++i)            
               dest.GenericArguments.Add(InstantiateType.BindGenericType(value.GenericArguments[i], genericType, genericMethod));            
            
            return dest;
         }
         
         /// <summary>
         /// Set once in the constructor and never reassigned.
         /// </summary>
         private IMethodBody methodBody;
         private IGenericArgumentProvider genericType;
         private IGenericArgumentProvider genericMethod;
      }
      #endregion
      
      #region Fields ---------------------------------------
      /// <summary>
      /// The resolved generic definition that almost every member reads through; it is null until
      /// GenericType is set.
      /// </summary>
      private ITypeDeclaration genericType;
      private ITypeCollection genericArguments;
      #endregion
   }
}
