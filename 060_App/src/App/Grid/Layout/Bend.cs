/*
 * Bend kinds stored as sbyte, with Invalid as -1. The Termination values are 4 plus 0, 1 and 2, so
 * TerminationSameOrigin is SameOrigin with bit 4 set and TerminationLessThan is LessThan with bit
 * 4 set.
 */
namespace App.Grid.Layout
{
	internal enum Bend : sbyte
	{
		Invalid                 = -1,
		SameOrigin              = 0,
		LessThan                = 1,
		TerminationSameOrigin   = 4,
		TerminationLessThan     = 5,
		TerminationGreaterThan  = 6,
	}
}
