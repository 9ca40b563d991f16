/*
 * Keeps an ordered list of field declarations in an array sized exactly to its contents. Add,
 * AddRange, Insert, RemoveAt and Clear each allocate a replacement array and assign it to the
 * field, so each costs time linear in Count. The indexer setter instead overwrites a slot of the
 * current array. Enumerators and copies taken earlier keep seeing the array they started from.
 */
namespace Reflector.CodeModel.Memory
{
	using System;
	using System.Collections;

	public class FieldDeclarationCollection : IFieldDeclarationCollection
	{
		/// <summary>
		/// Begins as a zero-length array so Count is 0 and enumeration yields nothing without null
		/// checks.
		/// </summary>
		private IFieldDeclaration[] array = new IFieldDeclaration[0];
		
		#region ICollection Members

		public IEnumerator GetEnumerator()
		{
			return this.array.GetEnumerator();
		}

		public int Count
		{
			get
			{
				return this.array.Length;
			}
		}

		public void CopyTo(Array array, int index)
		{
			// The whole collection goes to the target at index; a target shorter than index +
			// Count cannot take it.
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(IFieldDeclaration[] array, int index)
		{
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IList Members

		public void Clear()
		{
			this.array = new IFieldDeclaration[0];
		}

		public void Add(IFieldDeclaration value)
		{
			int count = this.array.Length;
			// Appending to [F, G] builds a 3-slot array holding F, G and then the value in slot 2.
			IFieldDeclaration[] newArray = new IFieldDeclaration[count + 1];
			Array.Copy(this.array, 0, newArray, 0, count);
			newArray[count] = value;
			this.array = newArray;
		}

		public void AddRange(ICollection value)
		{
			int count = this.array.Length;
			// The combined size is fixed from value.Count up front. value.CopyTo then writes the
			// new fields starting just past the old ones, so those elements must be
			// IFieldDeclaration instances.
			IFieldDeclaration[] newArray = new IFieldDeclaration[count + value.Count];
			Array.Copy(this.array, 0, newArray, 0, count);
			value.CopyTo(newArray, count);
			this.array = newArray;
		}

		public void Remove(IFieldDeclaration value)
		{
			// Matching goes through Equals, so the first field that FieldDeclaration.Equals
			// considers equal is the one removed. A field not found leaves the array untouched.
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		public void RemoveAt(int index)
		{
			// Removing the last of [F, G, H] copies F and G, and the second copy has length 0.
			IFieldDeclaration[] newArray = new IFieldDeclaration[this.array.Length - 1];
			Array.Copy(this.array, 0, newArray, 0, index);
			Array.Copy(this.array, index + 1, newArray, index, this.array.Length - index - 1);
			this.array = newArray;
		}

		public void Insert(int index, IFieldDeclaration value)
		{
			IFieldDeclaration[] newArray = new IFieldDeclaration[this.array.Length + 1];
			// Inserting X at 0 into [F, G] skips the leading copy, stores X in slot 0 and shifts F
			// and G to slots 1 and 2.
			if (index > 0)
			{
				Array.Copy(this.array, 0, newArray, 0, index);
			}
			newArray[index] = value;
			if (this.array.Length - index > 0)
			{
				Array.Copy(this.array, index, newArray, index + 1, this.array.Length - index);
			}
			this.array = newArray;
		}

		public bool Contains(IFieldDeclaration value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length) != -1;
		}

		public int IndexOf(IFieldDeclaration value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		/// <summary>
		/// The setter overwrites a slot in place; the array keeps its length.
		/// </summary>
		public IFieldDeclaration this[int index]
		{
			get
			{
				return this.array[index];
			}
			set
			{
				this.array[index] = value;
			}
		}

		#endregion
	}
}
