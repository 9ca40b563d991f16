namespace GraphLayout
{
	/// <summary>
	/// Marks a list whose elements are reached by index as cheaply as by iteration.
	/// </summary>
	internal interface IRandomAccessList
	{
	}
}
