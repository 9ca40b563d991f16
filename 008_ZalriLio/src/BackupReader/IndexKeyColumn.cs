namespace ZalriLio.BackupReader
{
	/// <summary>
	/// A single column of an index key. This structure is intended to be populated with column
	/// names and then handed to the index provider for lookup.
	/// </summary>
	internal struct IndexKeyColumn
	{
		/// <summary>
		/// Create an IndexKeyColumn.
		/// </summary>
		/// <param name="name">The name of this column.</param>
		/// <param name="descending">The direction of this column, true for descending, false for ascending.</param>
		public IndexKeyColumn(string name, bool descending)
		{
			Name = name;
			Descending = descending;
			// -1 marks the column as not yet looked up; a lookup replaces it with the real ColID.
			ColID = -1;
		}

		/// <summary>
		/// The name of this index key column
		/// </summary>
		public string Name;
		/// <summary>
		/// The direction of this column, true for descending, false for ascending.
		/// </summary>
		public bool Descending;
		/// <summary>
		/// After a lookup, contains the ColID of the column.
		/// </summary>
		public int ColID;
	}
}
