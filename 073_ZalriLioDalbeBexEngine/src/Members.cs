namespace ZalriLio.DalbeBex.Engine {
	
	/// <summary>
	/// A collection of members.
	/// </summary>
	public sealed class Members : KeyedCollection<IOwner> {
		internal Members(bool caseSensitive) : 
			base( caseSensitive ) {
		}

		internal Members(bool caseSensitive, int count) : 
			base( caseSensitive, count ) {
		}

		/// <summary>
		/// When sub-classed this method provides the method for 
		/// returning the key for a value. The key is used as the 
		/// key for the underlying dictionary.
		/// </summary>
		/// <param name="value">The value the key is to be taken from.</param>
		/// <returns>The key to use.</returns>
		protected internal override string GetKey(IOwner value) {
			// Members are keyed by fully qualified name, so two owners with the same qualified
			// name collide in the dictionary.
			return value.FullyQualifiedName;
		}

		internal void Sort() {
			// Only the ordered list is re-sorted; lookups by key go through the dictionary and are
			// unaffected.
			InnerList.Sort(new DatabaseObjectNameComparer<IOwner>());
		}
	}
}
