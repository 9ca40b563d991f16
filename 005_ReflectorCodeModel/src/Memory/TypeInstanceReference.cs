/*
 * Refers to a generic definition with a specific argument list, and can be named and compared
 * before its declaration exists. Name, namespace, owner, token and the value-type flag come from
 * genericType, and their setters throw; only GenericType and the argument list can be changed.
 * Resolve builds a TypeInstanceDeclaration on demand and keeps it only through a weak reference.
 * The static CompareTo and Equals at the end are also used by TypeInstanceDeclaration.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
   /// <summary>A C# type that has been instantiated to use specific type arguments.</summary>
   /// <remarks>This is different from a lazy-loaded instantiated type declaration because this type can
   /// be used before it is declared.</remarks>
   public class TypeInstanceReference : ITypeReference
   {
      #region IType --------------------------------------------------
      public int CompareTo(object obj)
      {
         ITypeReference rhs = obj as ITypeReference;
         if (rhs != null)
            return CompareTo(this, rhs);
         else
            return -1;
      }

      public override bool Equals(object obj)
      {
         ITypeReference rhs = obj as ITypeReference;
         if (rhs != null)
            return Equals(this, rhs);
            
         IGenericArgument arg = obj as IGenericArgument;
         if (arg != null)
         {
            // A generic argument is compared by what it resolves to. The exception is an argument
            // owned by a method reference whose GenericMethod is null, which never equals an
            // instance reference.
            IMethodReference owner = arg.Owner as IMethodReference;
            if (owner != null && owner.GenericMethod == null)
               return false;
               
            rhs = arg.Resolve() as ITypeReference;
            if (rhs != null)
               return Equals(this, rhs);
         }

         return false;
      }

      public override int GetHashCode()
      {
         // The hash uses only the definition's name, so instances with different arguments share a
         // hash code.
         return Name.GetHashCode();
      }

      public ITypeReference GenericType
      {
         get {return genericType;}
         // Unlike in TypeInstanceDeclaration, the reference is stored as given, without resolving
         // it.
         set {genericType = value;}
      }

      public int Token
      {
         get {return genericType.Token;}
      }

      public ITypeCollection GenericArguments
      {
         get {if (genericArguments == null) genericArguments = new TypeCollection(); return genericArguments;}
      }
      #endregion
            
      #region ITypeReference --------------------------------------
      #region ITypeReference -----------
      public object Owner
      {
         get {return genericType.Owner;}
         set {throw new NotSupportedException("Unable to set owner of type instance reference.");}
      }
      
      public string Namespace
      {
         get {return genericType.Namespace;}
         set {throw new NotSupportedException("Unable to set namespace of type instance reference.");}
      }
      
      public string Name
      {
         get {return genericType.Name;}
         set {throw new NotSupportedException("Unable to set name of type instance reference.");}
      }

      public bool ValueType
      {
         get {return genericType.ValueType;}
         set {throw new NotSupportedException("Unable to set value type of type instance reference.");}
      }

      public ITypeDeclaration Resolve()
      {
         // The weak reference lets the built declaration be collected. On the first call, or after
         // that happens, a new declaration is built from the resolved definition and the current
         // arguments. If the definition can't be resolved, null is returned and nothing is cached,
         // so a later call tries again.
         ITypeDeclaration instance = (weakReference == null) ? null : (ITypeDeclaration) weakReference.Target;
         if (instance == null)
         {
            ITypeDeclaration resolvedType = GenericType.Resolve();
            if (resolvedType == null)
               return null;
            else
            {
               instance = new TypeInstanceDeclaration();
               instance.GenericType = resolvedType;
               instance.GenericArguments.AddRange(GenericArguments);
               weakReference = new WeakReference(instance);
            }
         }

         return instance;
      }
      #endregion
      #endregion
      
      #region Object Overrides ------------------------------------
      public override string ToString()
      {
         StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            // Prints the definition name and then the arguments separated by a comma and a space,
            // the same text TypeInstanceDeclaration produces.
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
      #endregion
      
      #region Private Methods -----------------------------------------
      internal static int CompareTo(ITypeReference typeInstanceReference1, ITypeReference typeInstanceReference2)
      {
         // compare the generic types first so that instances of the same generic type
         // are grouped together
         int result = typeInstanceReference1.GenericType.CompareTo(typeInstanceReference2.GenericType);
         if (result != 0) return result;

         // With equal definitions, the shorter argument list sorts first, so one argument against
         // two returns -1. Equal lengths go on to a pairwise comparison, where the first
         // difference decides.
         if (typeInstanceReference1.GenericArguments.Count != typeInstanceReference2.GenericArguments.Count)
         {
            if (typeInstanceReference1.GenericArguments.Count < typeInstanceReference2.GenericArguments.Count)
               return -1;
            else
               return 1;
         }

         for (int i = 0; i < typeInstanceReference1.GenericArguments.Count; ++i)
         {
            int temp = typeInstanceReference1.GenericArguments[i].CompareTo(typeInstanceReference2.GenericArguments[i]);
            if (temp != 0) return temp;
         }
         
         return 0;
      }

      internal static bool Equals(ITypeReference typeReference1, ITypeReference typeReference2)
      {
         // The two sides must first be equal as plain types under Equality.TypeEquals, then have
         // the same number of arguments, each equal in order. A length mismatch, such as one
         // argument against two, returns false.
         if (!Equality.TypeEquals(typeReference1, typeReference2))
            return false;

         if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
            return false;

         for (int i = 0; i < typeReference1.GenericArguments.Count; ++i)
            if (!typeReference1.GenericArguments[i].Equals(typeReference2.GenericArguments[i]))
               return false;

         return true;
      }
      #endregion
      
      #region Fields ---------------------------------------
      /// <summary>
      /// Holds the cached resolved declaration. It is null until Resolve succeeds, and its target
      /// may be collected at any time.
      /// </summary>
      WeakReference weakReference;
      ITypeReference genericType;
      ITypeCollection genericArguments;
      #endregion
   }
}
