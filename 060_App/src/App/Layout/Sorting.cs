/*
 * Members are declared out of value order: Reversed is 0, NonReversed is 1 and Self is 2.
 */
namespace App.Layout
{
	internal enum Sorting : sbyte
	{
		Reversed    = 0,
		Self        = 2,
		NonReversed	= 1,
	}
}
