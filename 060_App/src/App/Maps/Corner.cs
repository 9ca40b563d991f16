namespace App.Maps
{
	/// <summary>
	/// Starts at 1, so a default value matches no member.
	/// </summary>
	internal enum Corner : int
	{
		First       = 1,
		Left        = 2,
		Right       = 3,
		Last        = 4,
		// Row alignments of LayoutUtilities.PackRows besides Left and Right.
		Justify     = 5,
		Center      = 6,
	}
}
