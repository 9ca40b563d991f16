namespace Layouts
{
	/// <summary>
	/// Sequential values from 0: the orthogonal layouter's layout styles.
	/// </summary>
	internal enum Scale : sbyte
	{
		Normal         = 0,
		Uniform        = 1,
		Box            = 2,
		Mixed          = 3,
		NormalTree     = 4,
		FixedMixed     = 5,
		FixedBox       = 6,
	}
}
