/*
 * Keeps array dimensions in a plain array that is replaced with a new copy on every add, insert or
 * remove. Reads and the enumerator work on whichever array is current, so an enumerator obtained
 * earlier keeps walking the old array after a change. Lookups go through Array.IndexOf, which
 * matches items by Equals; for ArrayDimension that means by bounds.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Memory
{
public class ArrayDimensionCollection : IArrayDimensionCollection, ICollection, IEnumerable
{
	/// <summary>
	/// Starts as an empty array, never null, so Count is 0 and enumeration works before any add.
	/// </summary>
	private IArrayDimension[] array = new IArrayDimension[0];
	
	public IEnumerator GetEnumerator() 
	{ 
		return this.array.GetEnumerator(); 
	}

	public int Count { get { return this.array.Length; } }
	
	public void CopyTo(Array array, int index)
	{
		Array.Copy(this.array, 0, array, index, this.array.Length);
	}
	
	public void CopyTo(IArrayDimension[] array, int index)
	{
		Array.Copy(this.array, 0, array, index, this.array.Length);
	}

	public bool IsSynchronized { get { return false; } }

	public object SyncRoot { get { return this; } }

	public void Clear () 
	{ 
		this.array = new IArrayDimension[0]; 
	}

	public void Add(IArrayDimension value) 
	{
		// Each add allocates length + 1 slots and copies the old items, so n adds cost O(n²)
		// copying.
		int length = this.array.Length; 
		IArrayDimension[] array = new IArrayDimension[length + 1]; 
		Array.Copy(this.array, 0, array, 0, length); 
		array[length] = value; 
		this.array = array; 
	}
	
	public void AddRange(ICollection value) 
	{
		int length = this.array.Length; 
		IArrayDimension[] array = new IArrayDimension[length + value.Count]; 
		Array.Copy(this.array, 0, array, 0, length); 
		// The source collection fills the new slots itself, so its items must fit IArrayDimension
		// or the copy throws.
		value.CopyTo(array, length); 
		this.array = array; 
	}

	public void Remove(IArrayDimension value)
	{
		// Only the first match is removed; when nothing matches, the collection is left unchanged.
		int index = Array.IndexOf(this.array, value, 0, this.array.Length); 
		if (index >= 0) RemoveAt(index);
	}
	
	public void RemoveAt(int index) 
	{
		// Removing index 1 from [a, b, c] copies a, then c, giving [a, c].
		IArrayDimension[] array = new IArrayDimension[this.array.Length - 1]; 
		Array.Copy(this.array, 0, array, 0, index); 
		Array.Copy(this.array, index + 1, array, index, this.array.Length - index - 1); 
		this.array = array; 
	}
	
	public void Insert(int index, IArrayDimension value) 
	{
		IArrayDimension[] array = new IArrayDimension[this.array.Length + 1]; 
		// The guards skip zero-length copies at the front (index 0) and at the back (index equal
		// to Count, which appends).
		if (index > 0) Array.Copy(this.array, 0, array, 0, index); 
		array[index] = value; 
		if (this.array.Length - index > 0) Array.Copy(this.array, index, array, index + 1, this.array.Length - index); 
		this.array = array; 
	}
	
	public bool Contains(IArrayDimension value) { return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1); }
	
	public int IndexOf(IArrayDimension value) { return Array.IndexOf(this.array, value, 0, this.array.Length); }
	
	public IArrayDimension this[int index] 
	{ 
		get { return (IArrayDimension) this.array[index]; } 
		set { this.array[index] = value; } 
	}
}
}
