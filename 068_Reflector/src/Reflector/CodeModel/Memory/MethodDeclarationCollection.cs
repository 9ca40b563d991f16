/*
 * Stores method declarations in one array that each Add, AddRange, Insert and RemoveAt replaces
 * with a freshly copied array, so each change costs time proportional to Count. Search, Contains
 * and Remove go through Array.IndexOf, which uses the declarations' Equals, so a distinct but
 * equal declaration also counts as present.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Reflector.CodeModel.Memory
{
	public class MethodDeclarationCollection : IMethodDeclarationCollection
	{
		#region Collection
		/// <summary>
		/// Iterates the array in place at the call. Structural changes afterwards install a new
		/// array and are not seen, but indexer writes change the array in place and are seen.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return array.GetEnumerator();
		}

		public int Count
		{
			get { return array.Length; }
		}

		public void CopyTo(Array array, int index)
		{
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(IMethodDeclaration[] array, int index)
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
		#endregion

		#region IMethodDeclarationCollection
		private IMethodDeclaration[ ] array = new IMethodDeclaration[ 0 ];

		public void Clear( )
		{
			this.array = new IMethodDeclaration[ 0 ];
		}

		public void Add( IMethodDeclaration value )
		{
			int length = this.array.Length;
			IMethodDeclaration[ ] result = new IMethodDeclaration[ length + 1 ];
			Array.Copy( this.array, 0, result, 0, length );
			result[ length ] = value;
			this.array = result;
		}

		public void AddRange( ICollection value )
		{
			int length = this.array.Length;
			IMethodDeclaration[ ] result = new IMethodDeclaration[ length + value.Count ];
			Array.Copy( this.array, 0, result, 0, length );
			// The incoming collection writes directly into the new array after the existing items,
			// so its elements must be assignable to IMethodDeclaration.
			value.CopyTo( result, length );
			this.array = result;
		}

		public void Remove( IMethodDeclaration value )
		{
			// Only the first equal declaration is removed; if none is found, nothing changes.
			int index = Array.IndexOf( this.array, value, 0, this.array.Length );
			if ( index >= 0 )
				this.RemoveAt( index );
		}

		public void RemoveAt( int index )
		{
			// Index must lie in 0..Count-1, otherwise allocation or Array.Copy throws. For
			// example, RemoveAt(0) on [m, n] skips m and copies n, leaving [n].
			IMethodDeclaration[ ] result = new IMethodDeclaration[ this.array.Length - 1 ];
			Array.Copy( this.array, 0, result, 0, index );
			Array.Copy( this.array, index + 1, result, index, this.array.Length - index - 1 );
			this.array = result;
		}

		/// <summary>
		/// Index may equal Count, which appends. For example, Insert(2, z) on [m, n] copies both,
		/// then puts z last, giving [m, n, z].
		/// </summary>
		public void Insert( int index, IMethodDeclaration value )
		{
			IMethodDeclaration[ ] result = new IMethodDeclaration[ this.array.Length + 1 ];
			if ( index > 0 )
				Array.Copy( this.array, 0, result, 0, index );
			result[ index ] = value;
			if ( this.array.Length - index > 0 )
				Array.Copy( this.array, index, result, index + 1 , this.array.Length - index );
			this.array = result;
		}

		public bool Contains( IMethodDeclaration value )
		{
			return Array.IndexOf( this.array, value, 0, this.array.Length ) != -1;
		}

		public int IndexOf( IMethodDeclaration value )
		{
			return Array.IndexOf( this.array, value, 0, this.array.Length );
		}

		public IMethodDeclaration this[ int index ]
		{
			get { return this.array[ index ]; }
			set { this.array[ index ] = value; }
		}
		#endregion
	}
}
