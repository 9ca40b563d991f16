/*
 * The same copy-on-change array list as the IType collection, but for ITypeDeclaration. Every
 * mutating call raises CollectionChanged after the new array is stored, so handlers see the
 * updated contents. Search, copy and enumeration raise nothing.
 */
using System;
using Reflector.Application.Util;

namespace Reflector.CodeModel.Memory
{
	public class TypeDeclarationCollection : ITypeDeclarationCollection2
    {
		private ITypeDeclaration[] array = new ITypeDeclaration[0];

		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.array.GetEnumerator();
		}

		public int Count
		{
			get { return this.array.Length; }
		}

		public void CopyTo(Array array, int index)
		{
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(ITypeDeclaration[] array, int index)
		{
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public void Clear()
		{
			this.array = new ITypeDeclaration[0];
			// The event is raised even when the collection was already empty.
			this.OnCollectionChanged();
		}

		public void Add(ITypeDeclaration value)
		{
			int arrayLength = this.array.Length;
			ITypeDeclaration[] copyArray = new ITypeDeclaration[arrayLength + 1];
			Array.Copy(this.array, 0, copyArray, 0, arrayLength);
			copyArray[arrayLength] = value;
			this.array = copyArray;
			this.OnCollectionChanged();
		}

		public void AddRange(System.Collections.ICollection value)
		{
			int arrayLength = this.array.Length;
			ITypeDeclaration[] copyArray = new ITypeDeclaration[arrayLength + value.Count];
			Array.Copy(this.array, 0, copyArray, 0, arrayLength);
			// A whole range raises the event once, and it is raised even when value is empty.
			value.CopyTo(copyArray, arrayLength);
			this.array = copyArray;
			this.OnCollectionChanged();
		}

		/// <summary>
		/// RemoveAt raises CollectionChanged, so one removal raises it once.
		/// </summary>
		public void Remove(ITypeDeclaration value)
		{
            int index = Array.IndexOf(this.array, value, 0, this.array.Length);
            if (index >= 0)
            {
                this.RemoveAt(index);
            }
		}

		public void RemoveAt(int index)
		{
			// index must be in range. The event follows the swap, so handlers see the item already
			// gone.
			ITypeDeclaration[] copyArray = new ITypeDeclaration[this.array.Length - 1];
			Array.Copy(this.array, 0, copyArray, 0, index);
			Array.Copy(this.array, index + 1, copyArray, index, this.array.Length - index - 1);
			this.array = copyArray;
			this.OnCollectionChanged();
		}

		public void Insert(int index, ITypeDeclaration value)
		{
			ITypeDeclaration[] copyArray = new ITypeDeclaration[this.array.Length + 1];
			// index may be 0 through Count, and Count appends.
			if (index > 0) Array.Copy(this.array, 0, copyArray, 0, index);
			copyArray[index] = value;
			if (this.array.Length - index > 0) Array.Copy(this.array, index, copyArray, index + 1, this.array.Length - index);
			this.array = copyArray;
			this.OnCollectionChanged();
		}

		public bool Contains(ITypeDeclaration value)
		{
			return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1);
		}

		public int IndexOf(ITypeDeclaration value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		/// <summary>
		/// The setter replaces an item in place and raises CollectionChanged.
		/// </summary>
		public ITypeDeclaration this[int index]
		{
			get { return this.array[index]; }
			set { this.array[index] = value; this.OnCollectionChanged(); }
		}

		/// <summary>
		/// Raised once for each Clear, Add, AddRange, Insert, RemoveAt and indexer set, with no
		/// details of what changed.
		/// </summary>
		public event EventHandler CollectionChanged;
	
		protected virtual void OnCollectionChanged()
		{
			// Protected and virtual so that subclasses can extend it. It hands this instance as
			// the sender, together with the current handlers, to EventHelper.
			EventHelper.FireIndescribablyBoringEvent(this, this.CollectionChanged);
		}
	}
}
