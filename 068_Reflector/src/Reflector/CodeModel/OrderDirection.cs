namespace Reflector.CodeModel
{
	/// <summary>
	/// Sort direction of one key of a query's order by clause.
	/// </summary>
	public enum OrderDirection
	{
		Ascending,
		Descending,
	}
}
