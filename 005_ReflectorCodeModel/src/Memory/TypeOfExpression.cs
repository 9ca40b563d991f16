/*
 * Represents a typeof expression holding the type it names. Two such expressions are equal when
 * their types are equal, and the text is typeof followed by the type's text in parentheses.
 */
using System;

namespace Reflector.CodeModel.Memory
{
   /// <summary>Gets a runtime type handle.</summary>
   public class TypeOfExpression : Expression, ITypeOfExpression
   {
      #region ITypeOfExpression  ------------------------------      
      public IType Type
      {
         get {return type;}
         set {type = value;}
      }
      #endregion

      #region Object Overrides -----------------------
      public override bool Equals(object obj)
      {
         if (this == obj)
            return true;

         ITypeOfExpression rhs = obj as ITypeOfExpression;
         if (rhs != null)
         {
            // Type must be non-null before comparing or hashing, as both read it directly.
            if (!Type.Equals(rhs.Type)) return false;
            return true;
         }

         return false;
      }

      public override int GetHashCode()
      {
         return Type.GetHashCode();
      }

      public override string ToString()
      {
         return "typeof(" + Type.ToString() + ")";
      }
      #endregion
      
      #region Fields --------------------------------------------------
      private IType type;
      #endregion
   }
}
