/*
 * Holds a type definition in memory. Name, namespace, owner, token, base type and documentation
 * are kept as plain fields, and each member list starts empty the first time it is read.
 * Visibility and the boolean type attributes share one integer bit field: each property masks out
 * its own bits when read and replaces only those bits when written. ValueType is not stored but
 * worked out from BaseType and the type's own name. Comparison and equality go through the
 * Equality helpers, while hashing and display use Name and the generic arguments.
 */
using System;

namespace Reflector.CodeModel.Memory
{
   /// <summary>Resolvable type that the developer typed.</summary>
   public class TypeDeclaration : ITypeDeclaration
   {  
      #region ITypeDeclaration ---------------------------------------

      /// <summary>
      /// A declaration is already the resolved form of itself, so no lookup is made.
      /// </summary>
      public ITypeDeclaration Resolve()
      {                     
         return this;
      }
   
      public int Token
      {
         get {return token;}
         set {token = value;}
      }

      public object Owner      
      {
         get {return owner;}
         set {owner = value;}
      }

      public string Name
      {
         get {return name;}
         set {name = value;}
      }
      
      public string Namespace
      {
         get {return namespaceName;}
         set {namespaceName = value;}
      }

      /// <summary>
      /// The value is derived on each read rather than stored, so the setter refuses any value; to
      /// change the result, change BaseType.
      /// </summary>
      public bool ValueType
      {
         get
         {
            ITypeReference baseType = BaseType;
            // Yields true when the base is the non-generic System.ValueType or System.Enum, except
            // for the non-generic System.Enum itself. So a type whose base is System.Enum yields
            // true, while System.Enum, whose base is System.ValueType, yields false. The final
            // else belongs to the innermost if. No base type, or any other base, yields false.
            if (baseType != null)
               if (baseType.Name == "ValueType" || baseType.Name == "Enum")
                  if (baseType.Namespace == "System" && baseType.GenericArguments.Count == 0)
                     if (Name == "Enum" && this.Namespace == "System" && GenericArguments.Count == 0)
                        return false;
                     else
                        return true;
                        
            return false;
         }
         
         set {throw new NotSupportedException("Unable to set value type of type declaration.");}
      }

      public ITypeReference BaseType
      {
         get {return baseType;}
         set {baseType = value;}
      }

      public IMethodDeclarationCollection Methods
      {
         // Each member collection is created on first read and then reused, so members are added
         // through the returned collection; no setter exists to replace it.
         get {if (methods == null) methods = new MethodDeclarationCollection(); return methods;}
      }

      public IFieldDeclarationCollection Fields
      {
         get {if (fields == null) fields = new FieldDeclarationCollection(); return fields;}
      }

      public IPropertyDeclarationCollection Properties
      {
         get {if (properties == null) properties = new PropertyDeclarationCollection(); return properties;}
      }

      public IEventDeclarationCollection Events
      {
         get {if (events == null) events = new EventDeclarationCollection(); return events;}
      }

      public ITypeReferenceCollection Interfaces
      {
         get {if (interfaces == null) interfaces = new TypeReferenceCollection(); return interfaces;}
      }

      public ITypeDeclarationCollection NestedTypes
      {
         get {if (nestedTypes == null) nestedTypes = new TypeDeclarationCollection(); return nestedTypes;}
      }

      public ICustomAttributeCollection Attributes
      {
         get {if (attributes == null) attributes = new CustomAttributeCollection(); return attributes;}
      }
         
      public ITypeReference GenericType
      {
         // A declaration is the generic definition itself, so it reports no generic type it was
         // made from, and that can't be set.
         get {return null;}
         set {throw new NotSupportedException("Unable to set generic type of type declaration.");}
      }

      public ITypeCollection GenericArguments
      {
         get {if (genericArguments == null) genericArguments = new TypeCollection(); return genericArguments;}
      }

      public TypeVisibility Visibility
      {
         // The low three bits hold the visibility value. Writing masks the value to those bits and
         // keeps every other flag, so with flags 0x80 and a value of 5 the result is 0x85.
         get {return (TypeVisibility) (flags & 0x00000007);}
         set {flags = unchecked((flags & ~0x00000007) | ((int) value & 0x00000007));}
      }
      
      public bool Interface
      {
         get {return (flags & 0x00000020) != 0;}
         // Each boolean clears its single bit and sets it again only when true, leaving the rest
         // of flags untouched.
         set {flags = unchecked((flags & ~0x00000020) | (value ? 0x00000020 : 0));}         
      }
      
      public bool Abstract
      {
         get {return (flags & 0x00000080) != 0;}
         set {flags = unchecked((flags & ~0x00000080) | (value ? 0x00000080 : 0));}         
      }
      
      public bool Sealed
      {
         get {return (flags & 0x00000100) != 0;}
         set {flags = unchecked((flags & ~0x00000100) | (value ? 0x00000100 : 0));}         
      }
      
      public bool SpecialName
      {
         get {return (flags & 0x00000400) != 0;}
         set {flags = unchecked((flags & ~0x00000400) | (value ? 0x00000400 : 0));}         
      }
      
      public bool RuntimeSpecialName
      {
         get {return (flags & 0x00000800) != 0;}
         set {flags = unchecked((flags & ~0x00000800) | (value ? 0x00000800 : 0));}         
      }
      
      public bool BeforeFieldInit
      {
         get {return (flags & 0x00100000) != 0;}
         set {flags = unchecked((flags & ~0x00100000) | (value ? 0x00100000 : 0));}         
      }

      public string Documentation
      {
         get {return documentation;}
         set {documentation = value;}
      }
      #endregion

      #region IType --------------------------------------------------
      public int CompareTo(object obj)
      {
         // Anything that is not a type reference, null included, sorts before this type with -1.
         ITypeReference rhs = obj as ITypeReference;
         if (rhs != null)
            return Equality.TypeReferenceCompareTo(this, rhs);
         else
            return -1;
      }

      public override bool Equals(object obj)
      {
         IType rhs = obj as IType;
         return rhs != null && Equality.TypeEquals(this, rhs);
      }

      public override int GetHashCode()
      {
         // Hashing uses Name only, so Name must be non-null before the declaration is hashed.
         // Types that differ only in namespace or generic arguments share a hash code.
         return Name.GetHashCode();
      }

      public override string ToString()
      {
         string name;
         ITypeCollection genericArgs = GenericArguments;
         // Generic arguments are joined with a comma and no space, so a type named Map with
         // arguments printing K and V gives Map<K,V>. With no arguments the plain Name is
         // returned.
         if (genericArgs.Count > 0)
         {
            using (System.IO.StringWriter writer = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
               for (int count = 0; count < genericArgs.Count; ++count)
               {
                  if (count != 0) writer.Write(",");
                  writer.Write(genericArgs[count].ToString());
               }
               name = Name + "<" + writer.ToString() + ">";
            }
         }
         else
            name = Name;
            
         return name;
      }
      #endregion
      
      #region Fields --------------------------------------------------      
      /// <summary>
      /// Stays -1 until a token is assigned.
      /// </summary>
      private int token = -1;
      private ICustomAttributeCollection attributes;

      private object owner;
      private string name;
      private string namespaceName;
      /// <summary>
      /// Holds Visibility and the boolean attributes together as bits. It starts at zero: no
      /// attribute set and visibility value 0.
      /// </summary>
      private int flags;

      private ITypeReference baseType;
      private IMethodDeclarationCollection methods;
      private IFieldDeclarationCollection fields;      
      private IPropertyDeclarationCollection properties;
      private IEventDeclarationCollection events;
      private ITypeDeclarationCollection nestedTypes;      
      private ITypeReferenceCollection interfaces;
      private ITypeCollection genericArguments;
   
      private string documentation;
      #endregion
   }
}
