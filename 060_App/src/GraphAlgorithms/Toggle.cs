namespace GraphAlgorithms
{
	/// <summary>
	/// Where an edge goes next to another: Before is 0, so a zero-initialised field is already Before.
	/// On and Off are the same two values under the names some callers use.
	/// </summary>
	internal enum Toggle
	{
		After = 1,
		Before = 0,
		On = After,
		Off = Before,
	}
}
