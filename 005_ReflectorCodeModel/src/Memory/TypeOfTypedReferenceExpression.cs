/*
 * Represents an expression that takes the type out of a typed reference by wrapping an inner
 * expression. Equality and hashing follow the inner expression, and the start IL offset is the
 * earlier of the node's own and the inner one's.
 */
using System;

namespace Reflector.CodeModel.Memory
{
   /// <summary>Gets the type associated with a TypedReference.</summary>
   public class TypeOfTypedReferenceExpression : Expression, ITypeOfTypedReferenceExpression
   {
      #region ITypeOfTypedReferenceExpression  --------------------------      
      public IExpression Expression
      {
         get {return expression;}
         set {expression = value;}
      }
      #endregion
      
      #region Object Overrides --------------------------------
      public override bool Equals(object obj)
      {
         if (this == obj)
            return true;

         ITypeOfTypedReferenceExpression rhs = obj as ITypeOfTypedReferenceExpression;
         // Both sides need a non-null Expression, except that an object reference-equal to this
         // one is accepted before the inner expression is read.
         return rhs != null && this.Expression.Equals(rhs.Expression);
      }

      public override int GetHashCode()
      {
         return this.Expression.GetHashCode();
      }
      #endregion
     
      #region IHasIlOffset -------------------------------------
      public override int StartIlOffset
      {
         get
         {
            int first = base.StartIlOffset;
            int child = expression.StartIlOffset;
            
            // Picks the earlier IL offset of this node and its inner expression and treats a
            // negative value as none. Own -1 and child 12 gives 12, own 8 and child 4 gives 4, and
            // own 8 with child -1 stays 8. The && binds before the ||.
            if (first < 0 || child >= 0 && child < first)
               first = child;
            
            return first;
         } 
      }
      #endregion

      #region Fields --------------------------------------------------
      private IExpression expression;
      #endregion
   }
}
