namespace App.Grid.Layout
{
	/// <summary>
	/// Append is 0.
	/// </summary>
	internal enum Level : sbyte
	{
		Append         = 0,
		NodeLabel      = 1,
		NodePort       = 2,
		NodePortLabel  = 3,
	}
}
