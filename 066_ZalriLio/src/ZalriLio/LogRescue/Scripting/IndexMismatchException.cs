namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// An index was to be migrated into another of a different name (in no file: written from its
	/// one thrower, TableIndex).
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class IndexMismatchException : IndexException
	{
		internal IndexMismatchException(string message) : base(message)
		{
		}
	}
}
