/*
 * Represents an expression that turns a managed pointer into a typed reference by wrapping the
 * pointer expression. Equality and hashing follow the wrapped expression, and the start IL offset
 * is the earlier of the node's own and the inner one's.
 */
using System;

namespace Reflector.CodeModel.Memory
{
   /// <summary>Converts a managed pointer to a TypedReference.</summary>
   public class TypedReferenceCreateExpression : Expression, ITypedReferenceCreateExpression
   {
      #region ITypedReferenceCreateExpression  ------------------------------      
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

         ITypedReferenceCreateExpression rhs = obj as ITypedReferenceCreateExpression;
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
            
            // Takes the smaller non-negative value of the node's own offset and the inner
            // expression's offset. Own 20 and child 16 gives 16, own -1 and child 3 gives 3, and
            // both negative leaves the child's negative value.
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
