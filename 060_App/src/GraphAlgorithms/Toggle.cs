namespace GraphAlgorithms
{
	/// <summary>
	/// Symmetric is 0, so a zero-initialised field is already Symmetric.
	/// </summary>
	internal enum Toggle
	{
		Original = 1,
		Symmetric = 0,
	}
}
