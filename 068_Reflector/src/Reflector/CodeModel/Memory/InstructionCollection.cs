/*
 * Stores instructions in a single array that is replaced rather than grown: Add, AddRange, Insert
 * and RemoveAt each allocate a new array and copy into it, so each costs time proportional to
 * Count. Lookups go through Array.IndexOf, which uses the instructions' own Equals, so an equal
 * but distinct instruction is also found.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Reflector.CodeModel.Memory
{
	public class InstructionCollection : IInstructionCollection
	{
		#region Collection
		/// <summary>
		/// Enumerates the array that is current at the call. Later adds or removes swap in a new
		/// array and leave this enumeration untouched, but indexer writes change the array in
		/// place.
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

		public void CopyTo(IInstruction[] array, int index)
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

		#region IInstructionCollection
		private IInstruction[ ] array = new IInstruction[ 0 ];

		public void Clear( )
		{
			this.array = new IInstruction[ 0 ];
		}

		public void Add( IInstruction value )
		{
			int length = this.array.Length;
			IInstruction[ ] result = new IInstruction[ length + 1 ];
			Array.Copy( this.array, 0, result, 0, length );
			result[ length ] = value;
			this.array = result;
		}

		public void AddRange( ICollection value )
		{
			int length = this.array.Length;
			IInstruction[ ] result = new IInstruction[ length + value.Count ];
			Array.Copy( this.array, 0, result, 0, length );
			// The source collection copies itself straight into the new array, so its elements
			// must be assignable to IInstruction.
			value.CopyTo( result, length );
			this.array = result;
		}

		public void Remove( IInstruction value )
		{
			// Only the first equal instruction is removed; a missing instruction leaves the
			// collection unchanged.
			int index = Array.IndexOf( this.array, value, 0, this.array.Length );
			if ( index >= 0 )
				this.RemoveAt( index );
		}

		/// <summary>
		/// Index must lie in 0..Count-1, otherwise the allocation or Array.Copy throws. For
		/// example, RemoveAt(1) on [a, b, c] copies a, then c, giving [a, c].
		/// </summary>
		public void RemoveAt( int index )
		{
			IInstruction[ ] result = new IInstruction[ this.array.Length - 1 ];
			Array.Copy( this.array, 0, result, 0, index );
			Array.Copy( this.array, index + 1, result, index, this.array.Length - index - 1 );
			this.array = result;
		}

		/// <summary>
		/// Index may range from 0 to Count. For example, Insert(1, x) on [a, b, c] copies a, places
		/// x, then shifts b and c to give [a, x, b, c].
		/// </summary>
		public void Insert( int index, IInstruction value )
		{
			IInstruction[ ] result = new IInstruction[ this.array.Length + 1 ];
			if ( index > 0 )
				Array.Copy( this.array, 0, result, 0, index );
			result[ index ] = value;
			if ( this.array.Length - index > 0 )
				Array.Copy( this.array, index, result, index + 1 , this.array.Length - index );
			this.array = result;
		}

		public bool Contains( IInstruction value )
		{
			return Array.IndexOf( this.array, value, 0, this.array.Length ) != -1;
		}

		public int IndexOf( IInstruction value )
		{
			return Array.IndexOf( this.array, value, 0, this.array.Length );
		}

		public IInstruction this[ int index ]
		{
			get { return this.array[ index ]; }
			set { this.array[ index ] = value; }
		}
		#endregion
	}
}
