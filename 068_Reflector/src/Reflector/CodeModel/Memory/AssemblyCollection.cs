/*
 * Wraps an ArrayList of assemblies; every member forwards to the list.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Memory
{
public class AssemblyCollection : IAssemblyCollection, ICollection, IEnumerable
{
	private ArrayList list = new ArrayList(0);

	public IEnumerator GetEnumerator() 
	{ 
		return this.list.GetEnumerator(); 
	}

	public int Count { get { return this.list.Count; } }
	
	public void CopyTo(Array array, int index) 
	{ 
		this.list.CopyTo(array, index);
	}
	
	public void CopyTo(IAssembly[] array, int index) 
	{ 
		this.list.CopyTo(array, index);
	}

	public bool IsSynchronized { get { return this.list.IsSynchronized; } }

	public object SyncRoot { get { return this.list.SyncRoot; } }

	public void Clear () 
	{ 
		// Removes items one at a time from the end through RemoveAt, not through a single list
		// clear.
		for(int i = this.list.Count - 1; i >= 0; i--)
			RemoveAt(i);
	}

	public void Add(IAssembly value) 
	{
		this.list.Add(value);
	}
	
	public void AddRange(ICollection value) 
	{
		this.list.AddRange(value);
	}

	public void Remove(IAssembly value)
	{
		this.list.Remove(value);
	}
	
	public void RemoveAt(int index) 
	{
		this.list.RemoveAt(index);
	}
	
	public void Insert(int index, IAssembly value) 
	{
		this.list.Insert(index, value);
	}
	
	/// <summary>
	/// ArrayList.Contains and IndexOf match by Equals, which for Assembly can consult the assembly
	/// manager's comparer.
	/// </summary>
	public bool Contains(IAssembly value) { return this.list.Contains(value); }
	
	public int IndexOf(IAssembly value) { return this.list.IndexOf(value); }
	
	public IAssembly this[int index] 
	{ 
		get { return (IAssembly) this.list[index]; } 
		set { this.list[index] = value; } 
	}
}
}
