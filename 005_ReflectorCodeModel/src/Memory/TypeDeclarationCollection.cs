/*
 * Keeps type declarations in a plain array that is replaced by a new, exactly sized copy on every
 * add, insert or removal. Count is therefore always the array length, and each change costs time
 * in proportion to the size. Lookups and removal use Array.IndexOf, which matches elements by
 * their Equals rather than by reference.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Memory
{
   /// <summary>Array of TypeDeclaration.</summary>
   public class TypeDeclarationCollection : ITypeDeclarationCollection
   {
      public IEnumerator GetEnumerator()
      {
         return array.GetEnumerator();
      }

      public int Count
      { 
         get {return array.Length;} 
      }

      public void CopyTo(Array array, int index)
      {
         // Copies every element into the target starting at index, so the target must have room
         // for Count items from that point.
         Array.Copy(this.array, 0, array, index, this.array.Length);
      }
      
      public void CopyTo(ITypeDeclaration[] array, int index)   //NOTE: not part of IList so the caller has to cast if they want to use this
      {
         Array.Copy(this.array, 0, array, index, this.array.Length);
      } 

      public bool IsSynchronized
      {
         get {return false;}
      }
      
      public object SyncRoot
      {
         get {return this;}
      }

      public void Clear()
      {
         array = new ITypeDeclaration[0];
      }

      public void Add(ITypeDeclaration value)
      {
         int size = array.Length;

         // Grows by exactly one slot, copying the old elements and putting the new one last.
         ITypeDeclaration[] dest = new ITypeDeclaration[size + 1];
         Array.Copy(array, 0, dest, 0, size);
         dest[size] = value;

         array = dest;
      }

      public void AddRange(ICollection value)
      {
         int size = array.Length;

         ITypeDeclaration[] dest = new ITypeDeclaration[size + value.Count];
         Array.Copy(array, 0, dest, 0, size);
         // Each item of value must be an ITypeDeclaration, or copying into the typed array fails.
         value.CopyTo(dest, size);

         array = dest;
      }

      public void Remove(ITypeDeclaration value)
      {
         // Only the first equal element is removed; if none matches, nothing changes.
         int index = Array.IndexOf(array, value, 0, array.Length);
         if (index >= 0) 
            this.RemoveAt(index);
      }

      public void RemoveAt(int index)
      {
         // Index must lie within the array. The two copies close the gap, so removing index 1 from
         // [a,b,c] gives [a,c].
         ITypeDeclaration[] dest = new ITypeDeclaration[array.Length - 1];

         Array.Copy(array, 0, dest, 0, index);
         Array.Copy(array, index + 1, dest, index, array.Length - index - 1);

         array = dest;
      }

      public void Insert(int index, ITypeDeclaration value)
      {
         ITypeDeclaration[] dest = new ITypeDeclaration[array.Length + 1];
         
         // Index may equal Count, which appends. Inserting x at 1 into [a,b] copies a, places x,
         // then shifts b, giving [a,x,b].
         if (index > 0) Array.Copy(array, 0, dest, 0, index);

         dest[index] = value;

         if (array.Length - index > 0) Array.Copy(array, index, dest, index + 1, array.Length - index);

         array = dest;
      }

      public bool Contains(ITypeDeclaration value)
      {
         return Array.IndexOf(array, value, 0, array.Length) != -1;
      }
      
      public int IndexOf(ITypeDeclaration value)
      {
         return Array.IndexOf(array, value, 0, array.Length);
      }

      public ITypeDeclaration this[int index] 
      {
         get {return (ITypeDeclaration) array[index];} 
         set {array[index] = (ITypeDeclaration) value;}
      }

      private ITypeDeclaration[] array = new ITypeDeclaration[0];
   }
}
