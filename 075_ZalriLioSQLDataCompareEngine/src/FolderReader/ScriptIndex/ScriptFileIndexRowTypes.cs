namespace ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex
{
	/// <summary>
	/// If you change this enum you must update ColumnScriptIndex (CURRENT_VERSION number)
	/// </summary>
	enum ScriptFileIndexRowTypes : byte
	{
		/// <summary>
		/// Stored as a byte, so changing the order or values changes what index files already
		/// written decode to.
		/// </summary>
		Null,
		Double,
		String,
        Decimal,
        Binary
    }
}
