/*
 * Names a type by namespace, name and generic arguments, and stores its own token, owner and
 * value-type flag. Resolve finds the matching declaration through Equality.ResolveTypeReference
 * and keeps it only through a weak reference. Comparison and equality use the same Equality
 * helpers as TypeDeclaration, and hashing uses Name alone.
 */
using System;
using System.IO;

using Reflector;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
   /// <summary>This defines a type in terms of a name, namespace, and generic arguments.</summary>
   public class TypeReference : ITypeReference
   {
      #region ITypeReference --------------------------------------------------
      public ITypeDeclaration Resolve()
      {
         // A failed lookup returns null without caching, so the next call searches again. A found
         // declaration is held weakly and searched for anew once it has been collected.
         object declaration = weakReference == null ? null : weakReference.Target;
         if (declaration == null)
         {
            declaration = Equality.ResolveTypeReference(this);
            if (declaration == null)
               return null;
            weakReference = new WeakReference(declaration);
         }
            
         return (ITypeDeclaration) declaration;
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

      public ITypeReference GenericType
      {
         // Reports no generic type it was made from, and refuses any attempt to set one.
         get {return null;}        
         set {throw new NotSupportedException("Unable to set generic type of lazy loaded type reference.");}
      }

      public ITypeCollection GenericArguments
      {
         get {if (genericArguments == null) genericArguments = new TypeCollection(); return genericArguments;}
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

      public bool ValueType
      {
         // The flag is stored as set and is false until assigned, unlike TypeDeclaration, which
         // works the value out from its base type.
         get {return valueType;}           
         set {valueType = value;}
      }
      #endregion

      #region Object Overrides ------------------------------------      

      public int CompareTo(object obj)
      {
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
         return Name.GetHashCode();
      }
      
      public override string ToString()
      {
         // Arguments are joined by a comma without a space, as in TypeDeclaration and unlike the
         // instance classes.
         ITypeCollection genericArgs = GenericArguments;
         if (genericArgs.Count > 0)
         {
            using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
               for (int count = 0; count < genericArgs.Count; ++count)
               {
                  if (count != 0) writer.Write(",");
                  writer.Write(genericArgs[count].ToString());
               }
               return Name + "<" + writer.ToString() + ">";
            }
         }
         else
            return Name;
      }
      #endregion

      #region Private Fields -----------------------------------
      WeakReference weakReference;

      /// <summary>
      /// Stays -1 until a token is assigned.
      /// </summary>
      int token = -1;
      object owner;
      string name;
      string namespaceName;
      ITypeCollection genericArguments;
      bool valueType;
      #endregion
   }    
}
